// Stand-in of the Prime31 Etcetera plug-in's native Android web view: no view is shown, it keeps
// whether a view is open and which URL it shows.
public static class EtceteraAndroid
{
	static bool mViewOpened;
	static string mURLStr = string.Empty;

	public static bool viewOpened { get { return mViewOpened; } }

	/// The URL that the open view shows; empty when closed.
	public static string URL { get { return mURLStr; } }

	public static void showWebView(string pURLStr)
	{
		mURLStr = pURLStr;
		mViewOpened = true;
	}

	public static void inlineWebViewClose()
	{
		mURLStr = string.Empty;
		mViewOpened = false;
	}
}
