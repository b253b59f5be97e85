/*
 * Downloads missing move asset archives one at a time through a named state machine driven from
 * Unity's Update and OnGUI. In bulk mode, the StartDownload state flags every move lacking its
 * asset. ContinueDownload then requests one flagged move and calls Next, the HTTP callback calls
 * Next again, and StartDownload.2 jumps back to ContinueDownload for the next move. When the
 * network is down or requests remain, WaitForContinue waits 30 seconds and restarts the bulk pass.
 * Single mode, begun by StartDownload(int), requests one move and returns to Idle, reporting
 * through isReady and hasFailed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxMoveDownloadMgr : MonoBehaviour {
	public static	string				RXSTORE_URL			= "https://store.example/apps/";
	protected const string				CONTENT_FILE		= "contents.xml";
	/// <summary>
	/// Built once at type initialisation from the product code and data build number; each move's
	/// archive name is appended to it.
	/// </summary>
	protected static string				CONTENT_URL			= RXSTORE_URL+CurrentBundleVersion.productCode + "/"+CurrentBundleVersion.dataBuildNr+"/android/";


	private	static RxMoveDownloadMgr		mInstance;
			private RxMoveInfo				mCurMoveInfo;
	
	protected List<RxMoveInfo>				mDownloadList;
			public RxStateList				mStates;
			/// <summary>
			/// Cached copy of the current state name, refreshed in Update.
			/// </summary>
			private	string					mCurState=string.Empty;	
	
	/// <summary>
	/// How long WaitForContinue waits before restarting the bulk pass.
	/// </summary>
	private	const	float					MAX_INTERNET_CHECK_DELAY = 30.0f; // in seconds
			public	bool					isReady=false;
			public	bool					hasFailed=false;
			public	string					mErrorMsg=string.Empty;
	
	/// <summary>
	/// Derived through RxTools.mdFiveSum from a fixed prefix, the device identifier and the app
	/// version, so a new app version gives a different folder name.
	/// </summary>
	public string downloadFolder { get { return RxTools.mdFiveSum("Android Moves"+SystemInfo.deviceUniqueIdentifier+RxHandlerMenuPage.appVersion); } }
	
	public static RxMoveDownloadMgr				mThis { get { return mInstance; } }

	private void Awake()
	{
		// The last created instance is the one mThis returns.
		mInstance		= this;
		InitStates();
	}
	
	public void Update()
	{
		if (mCurState!=mStates.GetCurrentState())
		{
			mCurState=mStates.GetCurrentState();
		}
		// Time.time is passed so that states such as WaitForContinue can measure how long they
		// have been active.
		mStates.Update(Time.time);
	}
	
	public void OnGUI()
	{
		mStates.OnGUI(Time.time);
	}	
	
		
	private	int StateIdle(RxState pState,float pTime)
	{
		return 0;
	}

	private	int StateStart(RxState pState,float pTime)
	{
		foreach (KeyValuePair<int,RxMoveInfo> pair in RxMoveDatabase.mCompleteMoveList)
		{
			RxMoveInfo info=pair.Value;
			if (info!=null)
			{
				if (!info.isAssetAvailable)
				{
					// Only flags the move here; the actual request is made in "ContinueDownload",
					// one move per pass. A move whose download failed earlier is tried again.
					info.mDownloadRequest=true;
					info.mDownloading=false;
				}
			}
		}
		pState.Next();
		return 0;
	}
	
	private	int StateContinue(RxState pState,float pTime)
	{
		// Cleared first; it is set again only when this pass issues a request.
		mCurMoveInfo=null;
		if (RxApplication.hasInternet)
		{
			foreach (KeyValuePair<int,RxMoveInfo> pair in RxMoveDatabase.mCompleteMoveList)
			{
				RxMoveInfo info=pair.Value;
				if (info!=null)
				{
					// A move whose download failed in this pass keeps mDownloading and is skipped.
					if (info.mDownloadRequest && !info.mDownloading)
					{
						// The user data carries the archive name and the id, each followed by ';'.
						// HandleRequestDownloadMove splits it and reads the id from the second
						// field, so "a.zip;12;" gives id 12.
						string	urlStr=CONTENT_URL+info.AssetZipNameStr;
						string	userStr=string.Format("{0};{1};",info.AssetZipNameStr,info.Id);
	
						RxHTTPRequester.HandleBinaryRequest(RxApplication.mThis,userStr,urlStr,HandleRequestDownloadMove);
						// Set at once, so a later pass does not request the same move again while
						// this reply is pending.
						info.mDownloading=true;
						mCurMoveInfo=info;
						pState.Next();
						// Returning after one request keeps downloads sequential; the callback's
						// Next resumes the loop.
						return 0;
					}
				}
			}
			// Reached when no move is left to request. Moves that failed keep their request and
			// are flagged again after the wait.
			pState.Goto(RxMoveDatabase.mThis.GetTotalDownloadRequest()>0 ? "WaitForContinue" : "Idle");
		}
		else
		{
			// Without internet nothing is requested; the wait retries after
			// MAX_INTERNET_CHECK_DELAY.
			pState.Goto("WaitForContinue");
		}
		return 0;
	}

	private	int StateStartSingle(RxState pState,float pTime)
	{
		// Needs mCurMoveInfo from StartDownload(int); without it the single download fails at
		// once.
		if (RxApplication.hasInternet && mCurMoveInfo!=null)
		{
			RxMoveInfo info=mCurMoveInfo;
			string	urlStr=CONTENT_URL+info.AssetZipNameStr;
			string	userStr=string.Format("{0};{1};",info.AssetZipNameStr,info.Id);

			RxHTTPRequester.HandleBinaryRequest(RxApplication.mThis,userStr,urlStr,HandleRequestDownloadMove);
			info.mDownloading=true;
			pState.Next();
			return 0;
		}
		else
		{
			hasFailed=true;
			pState.Goto("Idle");
			return 0;
		}
	}

	private	int StateWait(RxState pState,float pTime)
	{
		return 0;
	}
	
	private	int StateGotoIdle(RxState pState,float pTime)
{
		pState.Goto("Idle");
		return 0;
	}
	
	private	int StateGotoContinue(RxState pState,float pTime)
	{
		pState.Goto("ContinueDownload");
		return 0;
	}
	
	private	int StateWaitContinue(RxState pState,float pTime)
	{
		// After 30 seconds active, the bulk pass restarts and flags moves again, which also clears
		// mDownloading on moves whose download failed.
		if (pState.GetTimeActive()>MAX_INTERNET_CHECK_DELAY)
		{
			pState.Goto("StartDownload");
		}
		return 0;
	}
	
	private	int	OnGUIStateIdle(RxState pState,float pTime)
	{
		return 0;
	}

	private	int	OnGUIStateDebug(RxState pState,float pTime)
	{
		return 0;
	}

	/// <summary>
	/// Only sets request flags; unlike the StartDownload state, it leaves mDownloading and the
	/// current state untouched.
	/// </summary>
	public void	StartDownload()
	{
		foreach (KeyValuePair<int,RxMoveInfo> pair in RxMoveDatabase.mCompleteMoveList)
		{
			RxMoveInfo info=pair.Value;
			if (info!=null)
			{
				if (!info.isAssetAvailable)
				{
					info.mDownloadRequest=true;
				}
			}
		}
	}
	
	public void StartDownload(int pMoveId)
	{
		// Both flags are reset so callers can poll them until one turns true.
		isReady=hasFailed=false;
		RxMoveInfo info=RxMoveDatabase.mThis.GetMove(pMoveId);
		// An asset that is already present succeeds at once, without a request.
		if (info!=null && info.isAssetAvailable)
		{
			isReady=true;
			mStates.Goto("Idle");
		}
		else if (RxApplication.hasInternet && info!=null)
		{
			mCurMoveInfo=info;
			mStates.Goto("StartSingleDownload");
		}
		else
		{
			hasFailed=true;
			mStates.Goto("Idle");
		}
	}
	
	/// <summary>
	/// Called by RxHTTPRequester; success and failure both call Next, which ends the wait state
	/// that followed the request.
	/// </summary>
	private	void HandleRequestDownloadMove(bool pOk,string pUserDataStr,byte[] pData,int pSize)
	{
		if (pOk)
		{
			string[] splitInfo=pUserDataStr.Split(';');
			if (splitInfo.Length>=2)
			{
				int		id=RxConversion.ExtractIntParam(splitInfo[1],0);
				RxMoveInfo	info=RxMoveDatabase.mThis.GetMove(id);
				if (info!=null)
				{
					// Hands the archive bytes to the move, then clears both flags so no later pass
					// requests it again.
					info.CreateDlcAsset(pData);
					info.mDownloading=info.mDownloadRequest=false;
					// Also set in bulk mode, so it reports the last successful download rather
					// than a particular move.
					isReady=true;
					mStates.Next();
					return;
				}
			}
		}
		else
		{
			hasFailed=true;
		}
		// Reached on failure and on a reply whose user data or id does not match a move; the move
		// keeps its request flag, so the bulk loop tries it again after its wait.
		mErrorMsg="Fout tijdens het downloaden. Er wordt later geprobeerd";

		UnityEngine.Debug.LogError("Failed downloading "+pUserDataStr);			
		mStates.Next();
	}	
	
	private	void InitStates()
	{
		// Each request state is registered just before its .1 wait state and its .2 jump state.
		mStates=new RxStateList("RxMoveDownloadMgr");
		mStates.Add("Idle",			new RxState.UpdateFunc(StateIdle),				new RxState.OnGUIFunc(OnGUIStateIdle));
		mStates.Add("StartDownload",new RxState.UpdateFunc(StateStart),				new RxState.OnGUIFunc(OnGUIStateIdle));
		mStates.Add("ContinueDownload",new RxState.UpdateFunc(StateContinue),		new RxState.OnGUIFunc(OnGUIStateDebug));
		mStates.Add("StartDownload.1",new RxState.UpdateFunc(StateWait),			new RxState.OnGUIFunc(OnGUIStateDebug));
		mStates.Add("StartDownload.2",new RxState.UpdateFunc(StateGotoContinue),	new RxState.OnGUIFunc(OnGUIStateDebug));

		mStates.Add("WaitForContinue",new RxState.UpdateFunc(StateWaitContinue),	new RxState.OnGUIFunc(OnGUIStateDebug));

		mStates.Add("StartSingleDownload",new RxState.UpdateFunc(StateStartSingle),	new RxState.OnGUIFunc(OnGUIStateIdle));
		mStates.Add("StartSingleDownload.1",new RxState.UpdateFunc(StateWait),		new RxState.OnGUIFunc(OnGUIStateDebug));
		mStates.Add("StartSingleDownload.2",new RxState.UpdateFunc(StateGotoIdle),	new RxState.OnGUIFunc(OnGUIStateDebug));

		// Starts idle; downloads begin only through StartDownload(int) or on reaching the
		// StartDownload state.
		mStates.Goto("Idle");
	}
}
