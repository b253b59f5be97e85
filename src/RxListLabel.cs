/// <summary>
/// Holds a width and a label string as two public mutable fields.
/// </summary>
public struct RxListLabel
{
    public int mWidth;
    public string mLabelStr;
    public RxListLabel(int pWidth, string pLabelStr)
    {
        mWidth = pWidth;
        mLabelStr = pLabelStr;
    }
}
