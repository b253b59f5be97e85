/// <summary>
/// The subscription check of a texture request (see RxHTTPRequest).
/// </summary>
public partial class RxTextureRequest
{
    /// <summary>
    /// True when the same user data is already subscribed with the same callback.
    /// </summary>
    public bool AlreadyIn(object pUserData, HandleTextureCallBack pHTCB)
    {
        foreach (RxTextureCBItem lItem in mSubscriptionList)
        {
            if (lItem.mUserData == pUserData && lItem.mHTCB == pHTCB)
            {
                return true;
            }
        }
        return false;
    }
}
