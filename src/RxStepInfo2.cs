/*
 * Holds one instructional step of a move, parsed from a parameter string: its id, start and end
 * times in milliseconds, its text and a voice clip URL. A per-step state machine loads the voice,
 * waits until the step is active, plays the voice and waits for it to end, then waits for the step
 * to turn inactive before arming again. An RxAudioDialog2 shows the text once playback time
 * reaches mStart, with OK hidden until IsFinished reports the voice done. The dialog's OK and
 * close callbacks feed back into the state machine or the parent handler. Edited times set a
 * changed flag, and Save sends them to a server script.
 */
using UnityEngine;
using System.Collections;

public class RxStepInfo2 
{
	private	int					mId;
	protected int				mIndex;
			/// <summary>
			/// Step window in milliseconds of playback time; IsActive compares pTime*1000 with
			/// mEnd, and OnGUI shows the text once the time reaches mStart.
			/// </summary>
			public	int			mStart=0;
			public	int			mEnd=1000;
	public	string				mOggExtensionStr=".ogg";
	public	string				mStepExtensionStr="_s";
			/// <summary>
			/// Master switch set by SetOnOff; while it is off, the activity checks return false and
			/// the voice wait states pass straight through.
			/// </summary>
			bool				mStepsOnOff=false;
			bool				mChangedFlag;
			RxHttpAudio			mVoice;
			RxAudioDialog2		mDialog;
			RxMoveHandler2		mParent;
			bool				mSavingData=false;
	
	public	string				mTextStr=string.Empty;
			string				mURLStr=string.Empty;
	
	Hashtable					mVariables=new Hashtable();
	RxStateList					mStates=new RxStateList("RxStepInfo2");
	
	/// <summary>
	/// Creates the dialog before the state list, whereas the other constructor leaves dialog
	/// creation to Set.
	/// </summary>
	public RxStepInfo2(RxMoveHandler2 pParent)
	{
		mParent		= pParent;
		Init();
		InitStates();
	}
	
	public RxStepInfo2(RxMoveHandler2 pParent,string pInfoStr,int pIndex)
	{
		mParent		= pParent;
		InitStates();
		Set(pInfoStr,pIndex);
	}
	
	public	int StateLoadVoice(RxState pState,float pTime)
	{
		Load();
		// Load is called on every tick until the clip reports loaded, and then the machine moves
		// on.
		if (mVoice!=null && mVoice.IsLoaded())
		{
			pState.Next();
		}
		return 0;
	}
	
	public	int WaitActive(RxState pState,float pTime)
	{
		// Jumps by name to StatePlayVoice rather than calling Next.
		if (IsActive(pTime))
		{
			pState.Goto("StatePlayVoice");
		}
		return 0;
	}
	
	public	int WaitInActive(RxState pState,float pTime)
	{
		// Waits for the window to close before re-arming, so a single pass through the step's time
		// range plays the voice once.
		if (!IsActive(pTime))
		{
			pState.Goto("WaitActive");
		}
		return 0;
	}
	
	public int StatePlayVoice(RxState pState,float pTime)
	{
		Debug.Log("Play voice("+pTime+"), voice="+mVoice.ToString());
		mVoice.Play();
		pState.Next();
		return 0;
	}

	public	int StateWaitVoiceStarted(RxState pState,float pTime)
	{
		// With steps switched off, both voice waits pass at once, and the machine drains back to
		// WaitInActive.
		if (!mStepsOnOff || mVoice.IsPlaying())
		{
			pState.Next();
		}
		return 0;
	}

	public	int StateWaitVoiceFinished(RxState pState,float pTime)
	{
		if (!mStepsOnOff || IsFinished(pTime))
		{
			pState.Goto("WaitInActive");
		}
		return 0;
	}
	
	public	int StateExitSteps(RxState pState,float pTime)
	{
		Debug.Log("StateExitSteps("+pTime+"), startime="+StartTime+", EndTime="+EndTime);
		// Reached from the dialog's close button; it silences the voice, then asks the parent's
		// handler to toggle steps.
		mVoice.Reset();
		mVoice.Stop();
		if (mParent!=null)
			mParent.GetHandler().ToggleSteps();
		pState.Goto("WaitInActive");
		return 0;
	}

	public	int StateReplayVoice(RxState pState,float pTime)
	{
		mVoice.Reset();
		pState.Goto("WaitActive");
		return 0;
	}
	
	public void Update(float pTime)
	{
		mStates.Update(pTime);
		if (mDialog!=null && mDialog.Visible)
		{
			mDialog.Update();
		}
	}
	

	public	void InitStates()
	{
		mStates.Add("StateLoadVoice",			new RxState.UpdateFunc(StateLoadVoice));
		mStates.Add("WaitActive",				new RxState.UpdateFunc(WaitActive));
		mStates.Add("WaitInActive",				new RxState.UpdateFunc(WaitInActive));
		mStates.Add("StatePlayVoice",			new RxState.UpdateFunc(StatePlayVoice));
		mStates.Add("StateWaitVoiceStarted",	new RxState.UpdateFunc(StateWaitVoiceStarted));
		mStates.Add("StateWaitVoiceFinished",	new RxState.UpdateFunc(StateWaitVoiceFinished));
		mStates.Add("StateExitSteps",			new RxState.UpdateFunc(StateExitSteps));
		mStates.Add("StateReplayVoice",			new RxState.UpdateFunc(StateReplayVoice));
		mStates.Goto("StateLoadVoice");
	}
	
	public	void Init()
	{
		int		tmpWidth	=300;
		int		tmpHeight	=200;
		int		tmpTopMost	=128;
		int		tmpLeft		=FendaRoGUI.screen.width-tmpWidth-10;
		int		tmpTop		=FendaRoGUI.screen.height-tmpHeight-tmpTopMost;
		bool 	canDrag		=true;
		if (RxApplication.mSettings.IsMobile)
		{
			tmpWidth	=(int)(FendaRoGUI.screen.width*0.8f);
			tmpHeight	=(int)(FendaRoGUI.screen.height*0.8f);
			tmpLeft		=(FendaRoGUI.screen.width-tmpWidth)/2;
			tmpTop		=(int)(0.1f*FendaRoGUI.screen.height);
			canDrag		=false;
			Debug.Log("Mobile size! "+tmpLeft+","+tmpTop+","+tmpWidth+","+tmpHeight);
		}
		else
		{
			tmpWidth	=(int)(FendaRoGUI.screen.width*0.45f);
			tmpHeight	=(int)(FendaRoGUI.screen.height*0.4f);
			tmpLeft		=FendaRoGUI.screen.width-tmpWidth-8;
			tmpTop		=48;
			canDrag		=false;
		}
		
		mDialog=new RxAudioDialog2(tmpLeft,tmpTop,tmpWidth,tmpHeight,RxTranslations.Get("dialog_title","steps"),mTextStr,HandleDialogCloseCB);
		if (RxApplication.mSettings.IsMobile)
		{
			mDialog.mTextArea.mStyle.font=RxAssetManager.mThis.GetAppFont(TAppFont.NORM22);
		}
		mDialog.CanDrag=canDrag;
		mDialog.AddOkButton(HandleDialogOkCB,RxTranslations.Get("button_ok"));
		mDialog.Hide();
    }

	private	void HandleDialogCloseCB(RxGUICtrlButton pButton)
	{
		UnityEngine.Debug.LogWarning("HandleDialogCloseCB");
		mStates.Goto("StateExitSteps");
	}
	
	private	void HandleDialogOkCB(RxGUICtrlButton pButton)
	{
		// A null button means the OK label was clicked, so the parent unpauses and moves to the
		// next step. A non-null button comes from the camera mirror turning off, and it replays
		// the voice only while the mirror stays off.
		if (pButton==null)
		{
			if (mParent!=null)
			{
				mParent.GetHandler().UnPause();
				mParent.ActivateNextStep();
			}
		}
		else
		{
			if (!RxApplication.RxCamera.mMirror)
			{
				mStates.Goto("StateReplayVoice");
			}
		}
	}
	
	public	void SetOnOff(bool pOnOff)
	{
		// Acts only on a change: turning on restarts from StateLoadVoice and shows the dialog with
		// OK hidden, and turning off hides the dialog and silences the voice.
		if (mStepsOnOff!=pOnOff)
		{
			if (!pOnOff)
			{
				mDialog.Hide();
				mVoice.Reset();
				mVoice.Stop();
			}
			else
			{
				mStates.Goto("StateLoadVoice");
				mDialog.HideOk();
				mDialog.Show();
			}
		}
		mStepsOnOff=pOnOff;
	}
	
	public	bool	IsFinished(float pTime)
	{
    	// Mobile and tablet layouts count as finished at once, so OK shows without waiting for the
    	// voice.
    	switch(RxApplication.DeterminePlatformLayOut())
        {
		case TRxAppLayout.IPAD:
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_TABLET:
		case TRxAppLayout.ANDROID_MOBILE:
			return true;
		default:
			if (mVoice!=null)
			{
				// A clip that is still loading is not playing, so loading counts as unfinished.
				if (mStates.IsState("StateLoadVoice"))
					return false;
				return !IsVoicePlaying();
			}
			return true;
			}
		}
	
		public	bool IsVoicePlaying()
		{
			return mVoice!=null && mVoice.IsPlaying();
		}
	
		/// <summary>
		/// Exact complement of IsActive while steps are on; both return false when steps are off.
		/// </summary>
		public	bool IsEndActive(float pTime)
		{
			if (!mStepsOnOff)
				return false;
			int		curTime=(int)(pTime*1000);
			if (mEnd<curTime)
				return true;
			return false;
		}
	
		 /// <summary>
		 /// Checks only the end, so any time up to mEnd counts as active, even before mStart; with
		 /// mEnd=5000, 4.9 s is active and 5.001 s (5001) is not.
		 /// </summary>
		 public bool IsActive(float pTime)
		 {
			if (!mStepsOnOff)
				return false;
			int		curTime=(int)(pTime*1000);
			if (mEnd<curTime)
				return false;
			return true;
		}
	
		public bool IsChanged()
		{
			return mChangedFlag;
		}
	
		public void HandleSaveCallBack(bool pOk,string pUserDataStr,string pMessageStr)
		{
			// Cleared on both outcomes so Save can run again; a failure exits the app through
			// FatalExit.
			mSavingData=false;
			if (pOk)
			{
				Debug.LogError("success:"+pMessageStr);
				mChangedFlag=false;
			}
			else
			{
				RxApplication.FatalExit("**could not save move info ("+mId+","+RxApplication.mURLScriptStr+"rxmovesdb_viewerinfo.php?APP=4097&REGION=1&L="+RxApplication.mLanguageStr+"&MID="+mId+")");
			}
		}
	
	public	void	Play()
	{
		mStates.Goto("StatePlayVoice");
	}
	
	public	void Load()
	{
		mVoice.Load();
	}

	public	void Save()
	{
		// Ignores calls while a save is pending; the request carries the id plus the start and end
		// in milliseconds.
		if (!mSavingData)
		{
			mSavingData=true;
			string strUrl=RxApplication.mURLScriptStr+"rxstepsdb_setparams.php?A=4097&L="+RxApplication.mLanguageStr+"&S="+mId+"&ST="+mStart+"&ET="+mEnd;
			Debug.LogError("Saving:"+strUrl);
			RxHTTPRequester.HandleXmlRequest(RxApplication.mThis,string.Empty,strUrl,HandleSaveCallBack);
		}
	}
	
	public	bool IsSaving()
	{
		return mSavingData;
	}
	
	public void Set(string pInfoStr, int pIndex)
	{
		mVariables	=RxConversion.StringToParams(pInfoStr);
		mId			=RxConversion.ExtractIntParam	 (mVariables,"id"   ,0);

		mStart		=RxConversion.ExtractIntParam	 (mVariables,"start",0);
		
		mEnd		=RxConversion.ExtractIntParam	 (mVariables,"end"  ,0);

		mTextStr		=RxConversion.ExtractStringParam(mVariables,"txt"  ,string.Empty);
		mURLStr		=RxConversion.ExtractStringParam(mVariables,"url"  ,string.Empty);
		mIndex			=pIndex;
		// The voice name appends _r_ and the index for NL, or _ and the index otherwise, after _s
		// and before .ogg; url "step" at index 3 in NL gives "step_s_r_3.ogg".
		if (RxApplication.mLanguageStr=="NL")
		{
			mStepExtensionStr=mStepExtensionStr+"_r_"+pIndex; 
		}
		else
		{
			mStepExtensionStr=mStepExtensionStr+"_"+pIndex; 
		}
		mURLStr=mURLStr+mStepExtensionStr+mOggExtensionStr;
		mChangedFlag	=false;
		// The voice URL is the audio base plus the language code and a slash, ahead of that name.
		mVoice			=new RxHttpAudio(RxApplication.mURLAudioStr+RxApplication.mLanguageStr+"/"+mURLStr,true,true);
		// Init builds the dialog only now, so the dialog receives the parsed text.
		Init();
	}
	
	public void OnGUI(float pTime)
	{
		// OK visibility follows IsFinished on every GUI pass, overriding the HideOk in SetOnOff.
		if (!IsFinished(pTime))
		{
			mDialog.HideOk();
		}
		else
		{
			mDialog.ShowOk();
		}
		int		curTime	 =(int)(pTime*1000);
		// Nothing is drawn before mStart, even while the dialog is visible.
		if (mStart<=curTime)
		{
			mDialog.SetText(RxTools.ReplaceCodecs(mTextStr));
			mDialog.OnGUI();
		}
	}
		
	public override	string ToString()
	{
		// Truncates the text to 20 characters for display in lists.
		if (mTextStr.Length>20)
			return "("+mId+")"+mTextStr.Substring(0,20)+"...";
		return "("+mId+")"+mTextStr;
	}

	public	string ToShortString()
	{
		return "("+mId+")";
	}
	
	public	float	StartTime
	{
		get { return mStart/1000.0f; }
		set 
		{  
			// Converts seconds to milliseconds, rounded to the nearest value: 1.2346 s gives
			// 1235.1 and stores 1235. The changed flag is set only when the stored value moves.
			float tmpTime=value*1000+0.5f;
			Debug.Log("Startime="+tmpTime);
			if ((int)tmpTime!=mStart)
			{
				mChangedFlag	=true;
				mStart			=(int)tmpTime;
			}
		}
	}
	
	public	float	EndTime
	{
		get { return mEnd/1000.0f; }
		set 
		{
			// Uses the same rounding and change test as StartTime.
			float tmpTime=value*1000+0.5f;
			Debug.Log("Endtime="+tmpTime);
			if ((int)tmpTime!=mEnd)
			{
				mChangedFlag	=true;
				mEnd			=(int)tmpTime;
			}
		}
	}
	
	public	string ToFieldString()
	{
		if (mTextStr.Length>20)
			return mId+":"+mTextStr.Substring(0,20)+"...:"+StartTime.ToString()+":"+EndTime.ToString();
		return mId+":"+mTextStr+":"+StartTime.ToString()+":"+EndTime.ToString();
	}
	

	public	string	ToDebugString()
	{
		return StartTime.ToString()+" : "+EndTime.ToString()+", url: "+mURLStr;
	}
}
