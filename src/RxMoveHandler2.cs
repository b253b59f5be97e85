/*
 * Loads one move's data for a viewer page and shows its description, hint and mgf texts with voice
 * clips, plus timed steps and an edit window. Load or ReLoad fetches XML, over HTTP on the web
 * player without a streaming database and otherwise from RxTranslations. HandleCallBack then runs
 * Set, which fills the fields from the "I" parameters and starts the audio, builds the steps from
 * the "S" variables, and creates the dialog with InitDialog. The owner calls Update and OnGUI
 * every frame. OnGUI draws either the dialog and the active step (state 0) or the edit window
 * (state 10).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RxMoveHandler2 {	
	
	/// <summary>
	/// Every constructor call overwrites this, so it points at the most recently constructed
	/// handler.
	/// </summary>
	public static RxMoveHandler2 mThis = null;
	
	public int mId = 0;
	/// <summary>
	/// How many "S" variables HandleCallBack reads. Set fills it from the "count" parameter.
	/// </summary>
	private int mStepCount = 0;
	public string mNameStr = string.Empty;
	private string mDescriptionStr = string.Empty;
	private string mHintStr = string.Empty;
	private string mMgfStr = string.Empty;
	protected string mCategoryStr = string.Empty;
	public string mFilenameStr = string.Empty;
	/// <summary>
	/// Appended to every audio base URL, after any "_l", "_r" or "_a" suffix.
	/// </summary>
	private string mOggExtensionStr = ".ogg";
	
	public float mRotationY = 90.0f;
	public float mX = 0.0f;
	public float mY = 0.0f;
	public float mZ = 0.0f;
	public float mSX = 0.0f;
	public float mSY = 0.0f;
	public float mSZ = 0.0f;
	public float mStartTime = 0.0f;
	public float mEndTime = 1.0f;
	public string mBall1NameStr = string.Empty;
	public string mBall2NameStr = string.Empty;
	
	public string mPrimaryPlayerStr = string.Empty;
	
	public int mParentMoveId = -1;
	public int mFriendlyMoveId = -1;
	public int mOpponentMoveId = -1;
	
	public int mFrontMoveId = -1;
	public int mLeftMoveId = -1;
	public int mLeftFlankMoveId = -1;
	public int mRightMoveId = -1;
	public int mRightFlankMoveId = -1;
	
	/// <summary>
	/// Set replaces this with the "bscale" parameter, or its own default, on every load.
	/// </summary>
	public float mBallScale = 0.26f;
	/// <summary>
	/// Set chooses this from a fixed list of move ids.
	/// </summary>
	public bool mCapBallPositionJitter = false;
	private RxHandlerViewerPage mParent = null;

	private Hashtable mVariables = new Hashtable();

	private List<RxStepInfo2> mSteps = new List<RxStepInfo2>();
	/// <summary>
	/// The only step that DrawSteps draws. SetStepsOnOff resets it to the first step and
	/// ActivateNextStep moves it forward.
	/// </summary>
	private RxStepInfo2 mActiveStep = null;
	
	/// <summary>
	/// 0 draws the dialog and steps, and 10 draws the edit window. ToggleEditSteps flips between
	/// the two.
	/// </summary>
	private int mState = 0;
	
	/// <summary>
	/// One of "desc", "hint" or "mgf". Any other value makes SetDialogText and PlayDialogVoice do
	/// nothing.
	/// </summary>
	private string mModeStr = string.Empty;
	public string mMessageStr = string.Empty;
	public string mDescriptionURLStr = string.Empty;	
	public string mHintURLStr = string.Empty;	
	public string mMistakeURLStr = string.Empty;	
	
	public bool mShowDescription = false;
	public bool mShowSteps = false;
	/// <summary>
	/// These stay null until Set creates them on a supported platform, so every use checks them for
	/// null first.
	/// </summary>
	private RxHttpAudio mVoiceDescription = null;
	private RxHttpAudio mVoiceHint = null;
	private RxHttpAudio mVoiceMistake = null;
	
	private RxAudioDialog2 mDialog = null;
	
	public bool StepsCompleted = false;
	
	/// <summary>
	/// Once set by the anim sliders it stays true, because HandleEditWindowDraw ORs new changes
	/// into it.
	/// </summary>
	private bool mAnimTimeNeedSaving = false;
	/// <summary>
	/// Cleared at the start of Load, ReLoad and UnLoad and set only at the end of Set, so IsLoaded
	/// is false while an HTTP request is pending.
	/// </summary>
	private bool mLoadingFinished = false;

	private RxWindow mEditWindow = null;
	private RxListBox mFaceListBox = null;
	private Vector2 mScrollPosition = new Vector2(0.0f, 0.0f);
	private RxGUIHorizontalSlider mStartTimeSlider = null;
	private RxGUIHorizontalSlider mEndTimeSlider = null;
	private RxGUIHorizontalSlider mAnimStartTimeSlider = null;
	private RxGUIHorizontalSlider mAnimEndTimeSlider = null;

	public RxMoveHandler2(RxHandlerViewerPage pHandler) {
		mParent = pHandler;
		mThis = this;
	}

	public RxHandlerViewerPage GetHandler() {
		return mParent;
	}
	
	/// <summary>
	/// Desktop example, 1280x720 screen: a 576x288 dialog at (8,48). Mobile example, same screen:
	/// 1024x576 at (128,72), centred horizontally and 10% down. The dialog takes mDescriptionStr,
	/// so Set must have run first.
	/// </summary>
	public void InitDialog() {
		int lWidth = 300;
		int lHeight = 200;
		
		int lUpperMargin = 128;
		
		int lX = FendaRoGUI.screen.width - lWidth - 10;
		int lY = FendaRoGUI.screen.height - lHeight - lUpperMargin;
		
		bool lCanDrag = true;
		
		if (RxApplication.mSettings.IsMobile) {
			lWidth = (int)(FendaRoGUI.screen.width * 0.8f);
			lHeight = (int)(FendaRoGUI.screen.height * 0.8f);
			
			lX = (FendaRoGUI.screen.width - lWidth) / 2;
			lY = (int)(0.1f * FendaRoGUI.screen.height);
			lCanDrag = false;
		} else {
			lWidth = (int)(FendaRoGUI.screen.width * 0.45f);
			lHeight = (int)(FendaRoGUI.screen.height * 0.4f);
			
			lX = 8;
			lY = 48;
			lCanDrag = false;
		}
		
		
		mDialog = new RxAudioDialog2(
			lX,
			lY,
			lWidth,
			lHeight,
			string.Empty,
			mDescriptionStr,
			HandleDialogCloseCB);
		

		if (RxApplication.mSettings.IsMobile) {
			mDialog.mTextArea.mStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.NORM22);
		}

		
		mDialog.CanDrag = lCanDrag;
	
		// The dialog starts hidden. ToggleDescription or ShowDescription makes it visible.
		mDialog.Hide();
	}
	
	/// <summary>
	/// Closing goes through the parent page, so the page can update its own state along with this
	/// one.
	/// </summary>
	void HandleDialogCloseCB(RxGUICtrlButton pButton) {
		Debug.Log ("HandleDialogCloseCB:");
		
		mParent.CloseDescription();
	}

	/// <summary>
	/// Stops all three clips so that switching mode never leaves an earlier clip playing.
	/// </summary>
	void StopDialogVoice() {
		if (mVoiceDescription != null) {
			mVoiceDescription.Reset();		
			mVoiceDescription.Stop();
		}
		if (mVoiceHint != null) {
			mVoiceHint.Reset();		
			mVoiceHint.Stop();
		}
		if (mVoiceMistake != null) {
			mVoiceMistake.Reset();		
			mVoiceMistake.Stop();
		}
	}

	void PlayDialogVoice() {
		PlayDialogVoice(mModeStr);
	}
	
	void PlayDialogVoice(string pModeStr) {
		switch (pModeStr)
		{
			case "desc":
			    if (mVoiceDescription != null) {
					mVoiceDescription.Reset();
					mVoiceDescription.Play();
				}
				break;
			case "hint":
			    if (mVoiceHint != null) {
					mVoiceHint.Reset();
					mVoiceHint.Play();
				}
				break;
			case "mgf":
			    if (mVoiceMistake != null) {
					mVoiceMistake.Reset();
					mVoiceMistake.Play();
				}
				break;
		}
	}
	
	void SetDialogText() {
		SetDialogText(mModeStr);
	}
	
	/// <summary>
	/// Text goes through ReplaceCodecs when it is set, so the direction words follow the camera's
	/// mirror state at that moment.
	/// </summary>
	void SetDialogText(string pModeStr) {
		switch (pModeStr)
		{
			case "desc":
			    mDialog.SetTitle(RxTranslations.Get("dialog_title", "desc"));
			    mDialog.SetText(ReplaceCodecs(mDescriptionStr));
				break;
			case "hint":
			    mDialog.SetTitle(RxTranslations.Get("dialog_title", "hint"));
			    mDialog.SetText(ReplaceCodecs(mHintStr));
				break;
			case "mgf":
			    mDialog.SetTitle(RxTranslations.Get("dialog_title", "mgf"));
			    mDialog.SetText(ReplaceCodecs(mMgfStr));
				break;
		}
	}
	
	/// <summary>
	/// Stores the mode first, because the parameterless SetDialogText and PlayDialogVoice read
	/// mModeStr. It then stops the old voice before showing the new text and playing.
	/// </summary>
	void SetDialogInfo(string pModeStr) {		
		mModeStr = pModeStr;
		StopDialogVoice();
		
		SetDialogText();
		PlayDialogVoice();
	}

	/// <summary>
	/// A non-null button replays the current voice. A null button (from ToggleDescription) switches
	/// to desc, and the OK button leads on to hint, or to mgf when there is no hint. With neither,
	/// SetOkButton is not called.
	/// </summary>
	void HandleDialogDescCB(RxGUICtrlButton pButton) {
		if (pButton != null) {
			PlayDialogVoice();
		} else {
			SetDialogInfo("desc");
			
			if (HasHint()) {
				mDialog.SetOkButton(HandleDialogHintCB, RxTranslations.Get("button", "hint"));
			} else if (HasMgf()) {
				mDialog.SetOkButton(HandleDialogMgfCB, RxTranslations.Get("button", "mgf"), 164);
			}
		}
	}
	
	/// <summary>
	/// Continues the cycle desc, hint, mgf, desc, skipping any text that is empty.
	/// </summary>
	void HandleDialogHintCB(RxGUICtrlButton pButton) {
		if (pButton != null) {
			PlayDialogVoice();
		} else {
			SetDialogInfo("hint");

			if (HasMgf()) {
				mDialog.SetOkButton(HandleDialogMgfCB, RxTranslations.Get("button", "mgf"), 164);
			} else if (HasDesc()) {
				mDialog.SetOkButton(HandleDialogDescCB, RxTranslations.Get("button", "desc"));
			}
			
		}
	}
	
	/// <summary>
	/// Last link of the cycle. It returns to desc, or to hint when there is no description.
	/// </summary>
	void HandleDialogMgfCB(RxGUICtrlButton pButton) {
		if (pButton != null) {
			PlayDialogVoice();
		} else {
			SetDialogInfo("mgf");

			if (HasDesc()) {
				mDialog.SetOkButton(HandleDialogDescCB, RxTranslations.Get("button", "desc"));
			} else if (HasHint()) {
				mDialog.SetOkButton(HandleDialogHintCB, RxTranslations.Get("button", "hint"));
			} 
		}
	}
	
	public bool HasMgf() {
		return mMgfStr.Length > 0;
	}
	
	public bool HasHint() {
		return mHintStr.Length > 0;
	}
	
	public bool HasDesc() {
		return mDescriptionStr.Length > 0;
	}
	
	/// <summary>
	/// Checks only the description clip. The hint and mgf clips can exist when this returns false.
	/// </summary>
	public bool HasVoice() {
		return  mVoiceDescription != null;
	}
	
	public bool HasSteps() {
		return (mSteps.Count > 0);
	}
	
	public bool IsShowingSteps() {
		return mShowSteps;
	}
	
	/// <summary>
	/// Unlike ShowSteps, this leaves StepsCompleted untouched.
	/// </summary>
	public void ToggleSteps() {
		mShowSteps = !mShowSteps;
		SetStepsOnOff(mShowSteps);
	}
	
	public void ShowSteps(bool pOnOff) {
		mShowSteps = pOnOff;
		SetStepsOnOff(mShowSteps);
		// Showing steps marks them not completed, and hiding them marks them completed.
		StepsCompleted = !pOnOff;
	}

	public void SetStepsOnOff(bool pOnOff) {
		foreach (RxStepInfo2 lStep in mSteps) {
			lStep.SetOnOff(pOnOff);
		}
	
		// Restarts at the first step each time, or null for an empty list, so DrawSteps then draws
		// nothing.
		mActiveStep = mSteps.Count > 0 ? mSteps[0] : null;
	}

	/// <summary>
	/// With no description, the flag is forced false and the dialog is left as it is. Opening
	/// always restarts in desc mode through HandleDialogDescCB(null).
	/// </summary>
	public void ToggleDescription() {	
		if (HasDesc() == false) {
			mShowDescription = false;
			return;
		}
		
		mShowDescription = !mShowDescription;
	
		
		if (mShowDescription) {
			mDialog.Show();		
			HandleDialogDescCB(null);
		} else {
			mDialog.Hide();
			StopDialogVoice();
		}
	}
	
	public void CloseDescription() {
		if (mShowDescription) {
			StopDialogVoice();		
			mShowDescription = false;
			mDialog.Hide();
		}
	}


	public void CloseSteps() {
		ShowSteps(false);
	}
	
	public void UpdateSteps(float pTime) {
		if (mShowSteps) {
			foreach (RxStepInfo2 lStep in mSteps) {
				lStep.Update(pTime);
			}
		}
	}
	
	/// <summary>
	/// The loop clears the active step when it finds it and takes the next one on the following
	/// iteration. For steps A, B, C with B active, C becomes active. With C active, the result is
	/// null. With none active, A is chosen.
	/// </summary>
	public void ActivateNextStep() {
		foreach (RxStepInfo2 lStep in mSteps) {
			if (mActiveStep == lStep) {
				mActiveStep = null;
			} else if (mActiveStep == null) {
				mActiveStep = lStep;
				break;
			}
		}
	}

	/// <summary>
	/// pTime is ignored. The result depends only on mActiveStep.
	/// </summary>
	public RxStepInfo2 GetStep(float pTime) {
		return mActiveStep;
	}

	/// <summary>
	/// Steps already saving are skipped, so repeated calls do not start duplicate saves.
	/// StepsNeedSaving applies the same test.
	/// </summary>
	public void SaveSteps() {
		foreach (RxStepInfo2 lStep in mSteps) {
			if (lStep.IsChanged() && lStep.IsSaving() == false) {
				lStep.Save();
			}
		}
	}

	public bool StepsNeedSaving() {
		foreach (RxStepInfo2 lStep in mSteps) {
			if (lStep.IsChanged() && lStep.IsSaving() == false) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// mFaceListBox exists only after InitEditWindow, so this must run after it.
	/// </summary>
	public void ResetStepsListbox() {
		mFaceListBox.Clear(false, false);
		foreach (RxStepInfo2 lStep in mSteps) {
			mFaceListBox.Add(lStep.ToFieldString());
		}
	}

	/// <summary>
	/// Unlike ToggleDescription, this shows or hides the dialog without changing mode or playing a
	/// voice.
	/// </summary>
	public void ShowDescription(bool pOnOff) {	
		mShowDescription = pOnOff;
		
		if (mShowDescription) {
			mDialog.Show();
		} else {
			mDialog.Hide();
		}
	}
	
	
	/// <summary>
	/// Success path: it takes the "CHANNEL" segment and passes its "I" variable to Set, which also
	/// sets mStepCount. It then builds the steps and creates a new dialog. Failure ends the
	/// application through FatalExit, with the request URL in the message.
	/// </summary>
	void HandleCallBack(bool pOk, string pUserDataStr, string pMessageStr) {
		
		if (pOk) {
			mMessageStr = pMessageStr;

			string lSegmentStr = RxConversion.ExtractXmlSegment("CHANNEL", pMessageStr);

			string lIdStr = RxConversion.ExtractXmlVariable("I", lSegmentStr);
			
			Set (lIdStr);
			
			// Each pass reads the current "S" variable, then advances the segment so the next pass
			// finds the following one.
			for (int i = 0; i < mStepCount; ++i) {
				string lMessageStr = RxConversion.ExtractXmlVariable("S", lSegmentStr);
				
				lSegmentStr = RxConversion.ExtractXmlNextVariableSegment("S", lSegmentStr);
				
				// Each step gets its own text plus ";url=" and the filename without "_fin_new".
				// The index i keeps its original position even when earlier steps are dropped.
				RxStepInfo2 lStep = new RxStepInfo2(
					this, 
					lMessageStr + ";url="+mFilenameStr.Replace("_fin_new", string.Empty)+";", 
					i);
					
				// Steps with no text are dropped. With count 3 and an empty second step, mSteps
				// holds indexes 0 and 2.
				if (lStep.mTextStr.Length > 0) {
					mSteps.Add(lStep);
				}
			}

			InitDialog();
		} else {
			RxApplication.FatalExit("could not load move info ("+mId+","+RxApplication.mURLScriptStr
				+"rxmovesdb_viewerinfo.php?APP=4097&REGION=1&L="+RxApplication.mLanguageStr+"&MID="+mId+")");
		}
	}

	public string GetUnity3dFilenameStr() {
		return mFilenameStr + ".unity3d";
	}
	
	/// <summary>
	/// When RxMoveInfo.MakePath fails, it falls back to the resource base plus "Moves/" and the
	/// filename with ".unity3d".
	/// </summary>
	public string GetUnity3dURLStr() {
		string lURLStr = string.Empty;
		
		if (RxMoveInfo.MakePath(mFilenameStr, out lURLStr)) {
			return lURLStr;
		} else {
			Debug.LogError("FAILED getting Move urlstr : " + mFilenameStr);
			
			return RxApplication.mURLResourceStr + "Moves/" + mFilenameStr + ".unity3d";
		}
	}

	/// <summary>
	/// The HTTP path finishes later in HandleCallBack. The local path runs HandleCallBack at once,
	/// and an empty XML string takes its FatalExit branch.
	/// </summary>
	public void Load(int pId) {
		mLoadingFinished = false;
		
		mSteps.Clear();
		
		mId = pId;
		
		if (RxApplication.IsWebPlayer && !RxApplication.StreamingDatabase) {
			string lURLStr = RxApplication.mURLScriptStr+"rxmovesdb_viewerinfo.php?APP=4097&REGION=1&L="+RxApplication.mLanguageStr+"&MID="+mId;
						
			Debug.Log ("Loading move from URL:" + lURLStr);
			
			RxHTTPRequester.HandleXmlRequest(RxApplication.mThis, string.Empty, lURLStr, HandleCallBack);
		} else {
			string lXmlStr = RxTranslations.GetXML("move", pId.ToString());
			
			HandleCallBack(lXmlStr.Length > 0, string.Empty, lXmlStr);
		}
	}
	
	/// <summary>
	/// Same as Load, but reuses the current mId.
	/// </summary>
	public void ReLoad() {
		mLoadingFinished = false;
		
		mSteps.Clear();
		
		if (RxApplication.IsWebPlayer && !RxApplication.StreamingDatabase) {
			string lURLStr = RxApplication.mURLScriptStr+"rxmovesdb_viewerinfo.php?APP=4097&REGION=1&L="+RxApplication.mLanguageStr+"&MID="+mId;
			

			RxHTTPRequester.HandleXmlRequest(RxApplication.mThis, string.Empty, lURLStr, HandleCallBack);
		} else {
			string lXmlStr = RxTranslations.GetXML("move", mId.ToString());
			
			HandleCallBack(lXmlStr.Length > 0, string.Empty, lXmlStr);
		}
	}

	/// <summary>
	/// Only the steps and loaded flag are reset. The dialog, texts and voice clips keep their
	/// values.
	/// </summary>
	public void UnLoad() {
		mLoadingFinished = false;
		
		mSteps.Clear();
	}

	/// <summary>
	/// First link of the left-foot fallback. If "_l" fails, it tries "_r", and
	/// PlayDescriptionRightOnLoad falls back to the plain URL.
	/// </summary>
	void PlayDescriptionLeftOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		if (pOk == false) {
			mVoiceDescription = new RxHttpAudio(mDescriptionURLStr+"_r"+mOggExtensionStr, true, true, PlayDescriptionRightOnLoad);
			Debug.LogWarning("Try 2nd... " + mVoiceDescription.mURLStr);
		} else if (mShowDescription && mVoiceDescription != null) {
		}
	}
	
	/// <summary>
	/// If "_r" fails, it tries the URL with no suffix. That clip's callback stores whichever audio
	/// it receives.
	/// </summary>
	void PlayDescriptionRightOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		if (pOk == false) {
			mVoiceDescription = new RxHttpAudio(mDescriptionURLStr+mOggExtensionStr, true, true, PlayDescriptionOnLoad);
			Debug.LogWarning("Try 2nd... " + mVoiceDescription.mURLStr);
		} else if (mShowDescription && mVoiceDescription != null) {
		}
	}
	
	/// <summary>
	/// If the "_a" hint clip fails, it tries the hint URL with no suffix.
	/// </summary>
	void PlayHintRightOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		if (pOk == false) {
			mVoiceHint = new RxHttpAudio(mHintURLStr+mOggExtensionStr, true, true, PlayHintOnLoad);
			Debug.LogWarning("Try 2nd... " + mVoiceHint.mURLStr);
		} else if (mShowDescription && mVoiceHint != null) {
		}
	}
	
	void PlayMistakeRightOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		if (pOk == false) {
			mVoiceMistake = new RxHttpAudio(mMistakeURLStr+mOggExtensionStr, true, true, PlayMistakeOnLoad);
			Debug.LogWarning("Try 2nd... " + mVoiceMistake.mURLStr);
		} else if (mShowDescription && mVoiceMistake != null) {
		}
	}

	/// <summary>
	/// Stores the passed audio as the description clip whether or not pOk is true.
	/// </summary>
	void PlayDescriptionOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		mVoiceDescription = pAudio;
		Debug.Log("PlayDescriptionOnLoad.Play -- " + mVoiceDescription.mURLStr + ", is ok? " + pOk);
		
		if (mShowDescription && mVoiceDescription != null) {
		}
	}

	void PlayHintOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		if (mShowDescription && mVoiceHint != null) {
		}
	}

	void PlayMistakeOnLoad(bool pOk, string pUserDataStr, RxHttpAudio pAudio) {
		if (mShowDescription && mVoiceMistake != null) {
		}
	}

	public static string ReplaceCodecs(string pStr) {
		string lStr;
		
		// The direction words are looked up on every call, so a language change applies to the
		// next call.
		string lLeftStr = RxTranslations.Get("menutxt_left");
		string lRightStr = RxTranslations.Get("menutxt_right");
		string lCwStr = RxTranslations.Get("menutxt_cw");
		string lCcwStr = RxTranslations.Get("menutxt_ccw");
		
		// In the mirrored view, "$$" and "##" are replaced as unmirrored and then swapped, and "#"
		// and "$" are handled after them. Doing the doubles first keeps "##" from being read as
		// two single "#".
		if (RxApplication.RxCamera.mMirror) {
			lStr = pStr.Replace("$$", lCwStr);
			lStr = lStr.Replace("##", lCcwStr);
			
			lStr = lStr.Replace("#", lRightStr);
			
			// The cw and ccw words are swapped through the @@CW@@ and @@CCW@@ placeholders.
			// Replacing one word directly with the other would merge both into one word. This swap
			// also reaches any cw or ccw words that were already in the source text. The ccw word
			// goes first, as it may hold the cw word ("anticlockwise").
			lStr = lStr.Replace(lCcwStr, "@@CCW@@");
			lStr = lStr.Replace(lCwStr, "@@CW@@");
			
			lStr = lStr.Replace("@@CW@@", lCcwStr);
			lStr = lStr.Replace("@@CCW@@", lCwStr);
			
			
			lStr = lStr.Replace("$", lLeftStr);
			
			return lStr;
		} 
		
		// Unmirrored, the doubles are also replaced before the singles. For example, "Turn $$ and
		// step #" becomes the cw word and the left word.
		lStr = pStr.Replace("##", lCcwStr);
		lStr = lStr.Replace("$$", lCwStr);
		
		lStr = lStr.Replace("$", lRightStr);
	
		return lStr.Replace("#", lLeftStr);
	}
	
	
	/// <summary>
	/// Every field is read from the parsed parameter table, with a default when the key is absent:
	/// ball1 "Sphere01", y 0.5, sx, sy and sz 2.7, st 0, et 1, and linked moves -1.
	/// </summary>
	public void Set(string pInfoStr) {
		mVariables = RxConversion.StringToParams(pInfoStr);
		
		mId = RxConversion.ExtractIntParam(mVariables, "id", 0);
		mNameStr = RxConversion.ExtractStringParam(mVariables, "name", string.Empty);
		mDescriptionStr = RxConversion.ExtractStringParam(mVariables, "desc", string.Empty);
		mHintStr = RxConversion.ExtractStringParam(mVariables, "hint", string.Empty);
		mMgfStr = RxConversion.ExtractStringParam(mVariables, "mgf", string.Empty);
		
		mCategoryStr = RxConversion.ExtractStringParam(mVariables, "cat", string.Empty);
		mFilenameStr = RxConversion.ExtractStringParam(mVariables, "fname", string.Empty);


		mBall1NameStr = RxConversion.ExtractStringParam(mVariables, "ball1", "Sphere01");
		mBall2NameStr = RxConversion.ExtractStringParam(mVariables, "ball2", string.Empty);
		
		mPrimaryPlayerStr = RxConversion.ExtractStringParam(mVariables, "pm", string.Empty);
		
		mRotationY = RxConversion.ExtractFloatParam(mVariables, "ry", 90.0f);
		mX = RxConversion.ExtractFloatParam(mVariables, "x", 0.0f);
		mY = RxConversion.ExtractFloatParam(mVariables, "y", 0.5f);
		mZ = RxConversion.ExtractFloatParam(mVariables, "z", 0.0f);
		
		mSX = RxConversion.ExtractFloatParam(mVariables, "sx", 2.7f);
		mSY = RxConversion.ExtractFloatParam(mVariables, "sy", 2.7f);
		mSZ = RxConversion.ExtractFloatParam(mVariables, "sz", 2.7f);
		
		mStartTime = RxConversion.ExtractFloatParam(mVariables, "st", 0.0f);
		mEndTime = RxConversion.ExtractFloatParam(mVariables, "et", 1.0f);
		
		// The "cl" parameter goes to the asset manager to build cones, or an empty string when
		// absent.
		RxAssetManager.mThis.ConeBuildFromString(RxConversion.ExtractStringParam(mVariables, "cl", string.Empty));
		
		mBallScale = RxConversion.ExtractFloatParam(mVariables, "bscale", 0.25f);

		mStepCount = RxConversion.ExtractIntParam(mVariables, "count", 0);

		// With fname "abc_fin_new" and language "EN", the description base becomes the audio root
		// plus "EN/abc_d". Hint and mistake use "_h" and "_m".
		string lFileStr = mFilenameStr.Replace("_fin_new", string.Empty);
		mDescriptionURLStr = RxApplication.mURLAudioStr+RxApplication.mLanguageStr+"/" +lFileStr+"_d";
		mHintURLStr = RxApplication.mURLAudioStr+RxApplication.mLanguageStr+"/" +lFileStr+"_h";
		mMistakeURLStr = RxApplication.mURLAudioStr+RxApplication.mLanguageStr+"/" +lFileStr+"_m";

		// Audio is created only on the web player, in the editor or in a Windows exe. Elsewhere
		// the voice fields keep whatever they held before.
		if (RxApplication.IsWebPlayer || RxApplication.IsEditor || RxApplication.IsWindowsExe) {
			if (mParent != null) {
				// For "NL" with a parent page, the description takes "_l" or "_r" from the
				// parent's mIsLeftFoot, and hint and mistake try "_a" first. Each falls back
				// through the callbacks above.
				if (RxApplication.mLanguageStr == "NL") {
					if (mParent.mIsLeftFoot) {
						mVoiceDescription = new RxHttpAudio(mDescriptionURLStr+"_l"+mOggExtensionStr, true, true, PlayDescriptionLeftOnLoad);
					} else {
						mVoiceDescription = new RxHttpAudio(mDescriptionURLStr+"_r"+mOggExtensionStr, true, true, PlayDescriptionRightOnLoad);
					}
					
					mVoiceHint = new RxHttpAudio(mHintURLStr+"_a"+mOggExtensionStr, true, true, PlayHintRightOnLoad);
					mVoiceMistake = new RxHttpAudio(mMistakeURLStr+"_a"+mOggExtensionStr, true, true, PlayMistakeRightOnLoad);
				} else {
					mVoiceDescription = new RxHttpAudio(mDescriptionURLStr+mOggExtensionStr, true, true, PlayDescriptionOnLoad);
					mVoiceHint = new RxHttpAudio(mHintURLStr+mOggExtensionStr, true, true, PlayHintOnLoad);
					mVoiceMistake = new RxHttpAudio(mMistakeURLStr+mOggExtensionStr, true, true, PlayMistakeOnLoad);
				}
			} else {
				mVoiceDescription = new RxHttpAudio(mDescriptionURLStr+mOggExtensionStr, true, true, PlayDescriptionOnLoad);
				mVoiceHint = new RxHttpAudio(mHintURLStr+mOggExtensionStr, true, true, PlayHintOnLoad);
				mVoiceMistake = new RxHttpAudio(mMistakeURLStr+mOggExtensionStr, true, true, PlayMistakeOnLoad);
			}
			
		}
		
		// Loading is started here, after all three clips exist. The callbacks given to the
		// constructors run when each load finishes.
		if (mVoiceDescription != null) {
			mVoiceDescription.Load();
		}

		if (mVoiceHint != null) {
			mVoiceHint.Load();
		}

		if (mVoiceMistake != null) {
			mVoiceMistake.Load();
		}


		mParentMoveId = RxConversion.ExtractIntParam(mVariables, "plm", -1);
		mFriendlyMoveId = RxConversion.ExtractIntParam(mVariables, "flm", -1);
		mOpponentMoveId = RxConversion.ExtractIntParam(mVariables, "olm", -1);
		
		mFrontMoveId = RxConversion.ExtractIntParam(mVariables, "oflm", -1);
		mLeftMoveId = RxConversion.ExtractIntParam(mVariables, "ollm", -1);
		mLeftFlankMoveId = RxConversion.ExtractIntParam(mVariables, "olflm", -1);
		mRightMoveId = RxConversion.ExtractIntParam(mVariables, "orlm", -1);
		mRightFlankMoveId = RxConversion.ExtractIntParam(mVariables, "orflm", -1);

		
		mLoadingFinished = true;
		
		// Only the listed move ids turn the jitter cap on. Every other id turns it off, so the
		// value from a previous move does not carry over.
		switch (mId) {
			case 201:
			case 203:
			case 204:
			case 205:
			case 209:
			case 188:
			case 194:
			case 195:
			case 182:
				mCapBallPositionJitter = true;
			break;
		default:
			mCapBallPositionJitter = false;
			break;
		}
	}

	public bool IsLoaded() {
		return mLoadingFinished;
	}

	public void DrawDescription() {
		if (mShowDescription) {
			mDialog.OnGUI();
		}
	}
	
	public void DrawSteps(float pTime) {
		if (mShowSteps && mActiveStep != null) {
			mActiveStep.OnGUI(pTime);
		}
	}

	/// <summary>
	/// On a 1280-wide screen, the 460x400 window sits at x = 0.5*(1280-460)-8 = 402, y = 56. Each
	/// slider is 45% of the window width, 207 pixels here.
	/// </summary>
	public void InitEditWindow() {
		int lWidth = 460;
		int lHeight = 400;
		
		int lTopMargin = 8;
		int lUpperMargin = 56;
		
		mEditWindow = new RxWindow((int)(0.5f * (FendaRoGUI.screen.width - lWidth)) - lTopMargin, lUpperMargin, lWidth, lHeight, "Edit Move Info", HandleEditWindowDraw);
		
		mFaceListBox = new RxListBox(10, 50, 360, 120, "Steps", string.Empty);
		mFaceListBox.mSelectedItemIndex = 0;
		
		mFaceListBox.mItemListBoxWidth = 80;
		mFaceListBox.mLabelHeight = 20;
		
		mFaceListBox.AddLabel(30, "Id");
		mFaceListBox.AddLabel(200, "Description xxx");
		mFaceListBox.AddLabel(40, "Start");
		mFaceListBox.AddLabel(40, "End");
		
		// Fills the list box from the current steps straight away, since the list box has just
		// been created.
		ResetStepsListbox();
		
		int lSliderW = (int)(mEditWindow.mRect.width * 0.45f);
	
		mStartTimeSlider = new RxGUIHorizontalSlider(mEditWindow, 0.0f, 1.0f, 10, -96, lSliderW, 30, "Step Start", 0.0f, 0.0f, 1.0f);
		mEndTimeSlider = new RxGUIHorizontalSlider(mEditWindow, 0.0f, 1.0f, 10, -64, lSliderW, 30, "Step End", 0.0f, 0.0f, 1.0f);
	
		mStartTimeSlider.Format = RxGUIHorizontalSlider.TDrawFormat.LINE;
		mEndTimeSlider.Format = RxGUIHorizontalSlider.TDrawFormat.LINE;
	
		mAnimStartTimeSlider = new RxGUIHorizontalSlider(mEditWindow, 1.0f, 1.0f, -10-lSliderW, -96, lSliderW, 30, "Anim Start", 0.0f, 0.0f, 1.0f);
		mAnimEndTimeSlider = new RxGUIHorizontalSlider(mEditWindow, 1.0f, 1.0f, -10-lSliderW, -64, lSliderW, 30, "Anim End", 0.0f, 0.0f, 1.0f);
	
		mAnimStartTimeSlider.Format = RxGUIHorizontalSlider.TDrawFormat.LINE;
		mAnimEndTimeSlider.Format = RxGUIHorizontalSlider.TDrawFormat.LINE;
	}

	public void HandleSaveAnimTimeCallBack(bool pOk, string pUserDataStr, string pMessageStr) {
		if (pOk) {
		} else {
			RxApplication.FatalExit("**could not save move info ("+mId+","+RxApplication.mURLScriptStr
				+"rxmovesdb_viewerinfo.php?APP=4097&REGION=1&L="+RxApplication.mLanguageStr+"&MID="+mId+")");
		}
	}

	/// <summary>
	/// Draws the step list, a shaded text view and step-time sliders for the selected step, and the
	/// move's anim time sliders.
	/// </summary>
	public void HandleEditWindowDraw(RxWindow pWindow, int windowID) {
		mFaceListBox.Draw(pWindow, windowID);
		
		// ReLoad drops the edit window, returns to state 0 and turns the steps off here and on the
		// parent. It returns at once so the remaining controls are not drawn for the steps just
		// cleared.
		if (GUI.Button(new Rect(10, pWindow.mHeight-30, 100, 20), "ReLoad")) {
			ReLoad();
			mEditWindow = null;
			mState = 0;
			mParent.SetStepsOnOff(false);
			SetStepsOnOff(false);
			return;
		}
		
		// Guards the list selection against an empty or shorter step list before indexing into it.
		if (mSteps.Count > 0 && mFaceListBox.mSelectedItemIndex >= 0 && mFaceListBox.mSelectedItemIndex < mSteps.Count) {
			RxStepInfo2 lStep = mSteps[mFaceListBox.mSelectedItemIndex];

			if (lStep != null) {
				Color lColor = new Color(1.0f, 1.0f, 1.0f, 0.85f);
				
				Rect lRect = FendaRoGUI.GetRect(10, (int)(mFaceListBox.mRect.yMax+8), mEditWindow.mWidth-20, mEditWindow.mHeight-300);
				
				GUIStyle lLabelStyle = RxGUITools.GetStyle(RxMenuGUIStyle.label);
				GUIStyle lBoxStyle = RxGUITools.GetStyle(RxMenuGUIStyle.box);
				
				if (lLabelStyle != null) {
					mScrollPosition = RxWindow.DrawShadedTextArea(lRect, RxTools.ReplaceCodecs(lStep.mTextStr).ToString(), lColor, mScrollPosition, false, lBoxStyle, lLabelStyle);
				}
			
				bool lNeedSaving = false;
			
				// New times are kept only while start stays below end. With start 0.2 and end 0.5,
				// dragging start to 0.6 is ignored.
				float lNewStart = mStartTimeSlider.Draw(lStep.StartTime);
				if (lNewStart != lStep.StartTime && lNewStart < lStep.EndTime) {
					lStep.StartTime = lNewStart;
					lNeedSaving = true;
				}
				
				float lNewEnd = mEndTimeSlider.Draw(lStep.EndTime);
				if (lNewEnd != lStep.EndTime && lNewEnd > lStep.StartTime) {
					lStep.EndTime = lNewEnd;
					lNeedSaving = true;
				}
				
				// Refreshes the list box so its Start and End columns show the edited times.
				if (lNeedSaving) {
					ResetStepsListbox();
				}
			}
		}
		
		// Anim times are clamped to 0 to 1 before they are compared and stored.
		float lStartTime = Mathf.Clamp01(mAnimStartTimeSlider.Draw(mStartTime));
		float lEndTime = Mathf.Clamp01(mAnimEndTimeSlider.Draw(mEndTime));
	
		mAnimTimeNeedSaving = mAnimTimeNeedSaving || lStartTime != mStartTime || lEndTime != mEndTime;
		mStartTime = lStartTime;
		mEndTime = lEndTime;
	}
	
	public void ToggleEditSteps() {
		switch (mState) { 
			case 0:
				mState = 10;
			break;
			case 10:
				mState = 0;
			break;
		}
	}

	/// <summary>
	/// Holding W on the web player forces state 10 every frame. The first frame in state 10 only
	/// creates the window, and drawing begins on the next frame.
	/// </summary>
	public void OnGUI(float pTime) {
		if (Input.GetKey(KeyCode.W) && RxApplication.IsWebPlayer) {
			mState = 10;
		}
		
		switch (mState) {
		case 0:
			DrawDescription();
			DrawSteps(pTime);
			break;
		case 10:
			if (mEditWindow == null) {
				InitEditWindow();
			} else {
				mEditWindow.Draw();
			}
			break;
		}
	}
	
	/// <summary>
	/// Steps update first, then the dialog. The dialog is null until the first successful load.
	/// </summary>
	public void Update(float pTime) {
		UpdateSteps(pTime);
		
		if (mDialog != null) {
			mDialog.Update();
		}
	}
}
