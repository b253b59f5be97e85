/*
 * Shows an animated footballer move, loaded from an asset bundle and filmed by a scene camera into
 * a render texture, as a GUI control driven by an RxStateList. Play requests the Play chain:
 * download, read the move's parameters and request its bundle, install model, balls and follow
 * camera once the bundle callback advances the list, light the scene, fade in and loop. Stop runs
 * fade out, lights off and uninstall, ending in Stop.3, which HasStopped reports. Draw feeds the
 * GUI handlers; Play updates the list and renders the disabled camera.
 */
using UnityEngine;
using System;
using System.Collections;

//-------------------------------------------------------------------------------------
public class RxGUIRenderTexture : RxGUIControl 
{
	public RxStateList		mStates;

	public string			mFolderStr = string.Empty;
	public string			mTextureNameStr = string.Empty;
	public string			mExtensionStr = string.Empty;

	/// <summary>
	/// Kept apart from the camera's targetTexture because StateUninstall clears that target and
	/// StateInstall copies this one back.
	/// </summary>
	RenderTexture			mRenderTexture;
	public Texture			mTexture;
	public Rect				mImagePortion;
	public bool				mImageClipFlag;
	public Camera			mCamera;
	public Color			mColor = Color.white;			// tint of texture
	public int				mMoveId = 1;

	public string			mCameraName = "RenderTextureCamera";
	string					mSpotlightName = "Demo Point light";
	string					mSpotlightName2 = "Demo Point light2";
	string					mSunName = "Directional light";
	 
	RxState					mPrevState;
	public string			mMessageStr = string.Empty;

	string					mFilenameStr = string.Empty;

	/// <summary>
	/// Parameters parsed by Set from the move's info string.
	/// </summary>
	Hashtable				mVariables = new Hashtable();
	/// <summary>
	/// Non-null while an asset bundle download is pending.
	/// </summary>
	WWW						mRequest;
	GameObject				mMoveObject;
	string 					mPrimaryPlayerStr = string.Empty;
	string 					mBall1NameStr = string.Empty;
	string 					mBall2NameStr = string.Empty;

	/// <summary>
	/// Placement and animation window read by Set, applied when the bundle arrives and in
	/// StateInstall.
	/// </summary>
	protected float			mMvX;
	protected float			mMvY;
	protected float			mMvZ;
	protected float			mRotationY;
	protected float			mSX;
	protected float			mSY;
	protected float			mSZ;
	protected float			mBallScale;

	protected float			mStartTime;
	protected float			mEndTime;

	protected RxSkinnedMeshObject	mPlayerObject;	// the skinned mesh object containing footballer animation
	RxBallUpdater					mBallObject;
	RxBallUpdater					mBallObject2;

	RxSmoothFollow					mFollowCamera;

	AssetBundle						mMoveAssetBundle;	// the local variable is on stack at usage, so cant destroy it later
	/// <summary>
	/// Seconds taken by each fade in and fade out.
	/// </summary>
	float		 					FADE_DURATION = 0.8f;

	//----------------------------------------------
	public RxGUIRenderTexture(string pNameStr, float pX, float pY, float pWidth, float pHeight) : base( RxMenuGUIStyle.box, TAlignment.NONE, pX,pY,pWidth,pHeight)
	{
		// The camera is found by name, disabled so it renders only when Play calls Render, and
		// given a target: a named texture from RxAssets, otherwise a new 128x128 texture with a
		// 24-bit depth buffer.
		GameObject aObject = GameObject.Find(mCameraName);
		if (aObject != null)
		{
			mCamera = aObject.camera;
			if (mCamera != null) {
				mCamera.enabled = false;
				if (mCamera.targetTexture == null)
				{
					mCamera.targetTexture = RxAssets.GetOrAddRenderTextureDebug("RenderTexture");
					if (mCamera.targetTexture == null)
					{
						mCamera.targetTexture = new RenderTexture(128, 128, 24);
						mCamera.targetTexture.Create();
					}
				}
				mRenderTexture = mCamera.targetTexture;			// we draw the RenderTexture into the GUI

				if (mFollowCamera == null)
				{
					mFollowCamera= mCamera.GetComponent<RxSmoothFollow>();
					if (mFollowCamera != null)
					{
					}
				}
			}
			else
				Debug.Log("Camera not found");
		}
		else
			Debug.Log("NOT Found **** "+mCameraName+" in scene");

		// The state list is built even without a camera; OnGUIStatePlay then draws nothing because
		// mRenderTexture stays null.
		InitStates();
	}

	//----------------------------------------------
	public override bool Draw()
	{
		float aTime = Time.time;	// these GUIs dont receive Updates, so lets get the time from here
		// Only the GUI side of the states runs here; the update side is driven from Play. The
		// result is always false.
		mStates.OnGUI(aTime);
		return false;
	}

	//----------------------------------------------
	public void Play(int pMoveId)
	{
		// The state list advances only here, so the caller must keep calling Play each frame for
		// the chain to progress and the camera to render.
		mStates.Update(Time.time);

		// Any state whose name contains "play", ignoring case, counts as playing, including PlayDL
		// and PlayDL.1; in Idle or any Stop state a call records the move id and requests Play.
		if (mStates.GetCurrentState().ToLower().Contains("play") == false)
		{
			mMoveId = pMoveId;
			mStates.Request("Play");
		}
		else
		{
			if (mPlayerObject != null)
			{
				if (mCamera != null)
				{
					// The camera is disabled, so this explicit call is what refreshes the render
					// texture while playing.
					mCamera.Render();
				}
			}
		}
	}

	//----------------------------------------------
	public void Stop()
	{
		// Only a state whose name contains "play" is stopped; calls while idle or already stopping
		// do nothing.
		if (mStates.GetCurrentState().ToLower().Contains("play"))
		{
			Debug.Log("RequestStop");
			mStates.Request("Stop");
		}
	}

	//----------------------------------------------
	public bool HasStopped()
	{
		// True only once the chain has reached Stop.3, after the fade out, lighting reset and
		// uninstall.
		return mStates.GetCurrentState().ToLower().Contains("stop.3");
	}

	//----------------------------------------------
	public void Dispose()
	{
		// Both teardown handlers take a null state, which they allow by skipping RequestNext; the
		// list is then forced back to Idle.
		StateUninstallLighting(null, 0);
		StateUninstall(null, 0);

		mStates.Goto("Idle");
		// we keep the lightSpot and the renderTexture and the Camera
	}

	//----------------------------------------------
	public void Set(string pInfoStr)
	{
		// Missing keys fall back to the defaults given here, e.g. a string without x, y, z or sx
		// keys puts the model at (0, 0.5, 0) with scale 2.7, and without st or et the window is 0
		// to 1.
		mVariables = RxConversion.StringToParams(pInfoStr);
		mFilenameStr 		= RxConversion.ExtractStringParam(mVariables,  "fname", string.Empty);
		mPrimaryPlayerStr	= RxConversion.ExtractStringParam(mVariables, "pm", string.Empty);
		mBall1NameStr		= RxConversion.ExtractStringParam(mVariables, "ball1", "Sphere01");
		mBall2NameStr		= RxConversion.ExtractStringParam(mVariables, "ball2", string.Empty);

		mMvX		= RxConversion.ExtractFloatParam(mVariables,  "x", 0.0f);
		mMvY		= RxConversion.ExtractFloatParam(mVariables,  "y", 0.5f);
		mMvZ		= RxConversion.ExtractFloatParam(mVariables,  "z", 0.0f);
		mRotationY	= RxConversion.ExtractFloatParam(mVariables,  "ry", 90.0f);

		mSX		= RxConversion.ExtractFloatParam(mVariables,  "sx", 2.70f);
		mSY		= RxConversion.ExtractFloatParam(mVariables,  "sy", 2.70f);
		mSZ		= RxConversion.ExtractFloatParam(mVariables,  "sz", 2.70f);

		mBallScale	= RxConversion.ExtractFloatParam(mVariables,  "bscale",	0.25f);
		mStartTime	= RxConversion.ExtractFloatParam(mVariables,  "st", 0.0f);
		mEndTime	= RxConversion.ExtractFloatParam(mVariables,  "et", 1.0f);
	}

	//----------------------------------------------
	public string GetUnity3dURLStr()
	{
		 string aUrlStr = string.Empty;
		 // On failure an error is logged and an empty string returned.
		 if (RxMoveInfo.MakePath(mFilenameStr, out aUrlStr))
		 {
			 return aUrlStr;
		 }
		 Debug.LogError("FAILED getting Move urlstr : "+mFilenameStr);
		return string.Empty;
	}

	//---------------------------------------------------------------------
	public void LoadAssetBundle(string pURLStr, string pTypeStr)
	{
		// A second request while one is pending ends the application through FatalExit.
		if (mRequest != null) 
		{
			RxApplication.FatalExit(" error : already loading assetbundle.. ("+pURLStr+")");
			return;
		}

		mRequest = RxHTTPRequester.LoadAssetBundleRequest(RxApplication.mThis, pTypeStr, pURLStr, HandleAssetBundleCallBack);
	}

	//---------------------------------------------------------------------
	private void HandleAssetBundleCallBack(bool pOk, string pUserDataStr, AssetBundle pBundle, byte[] pData)
	{
		// Cleared first so a later LoadAssetBundle is allowed whether this load succeeded or not.
		mRequest = null;

		if (pOk == false || pBundle == null)
		{
			// A failed load requests StateError instead of advancing.
			Debug.Log(pOk+": Failed to load:" +pUserDataStr);
			mStates.Request("StateError");
			return;
		}

		// The previous move object is destroyed, then its bundle unloaded with its assets, before
		// the new main asset is instantiated, so one move is in the scene at a time.
		if (mMoveObject != null)
		{
			GameObject.DestroyImmediate(mMoveObject);
			mMoveObject = null;
		}
		if (mMoveAssetBundle != null)
		{
			mMoveAssetBundle.Unload(true);
			mMoveAssetBundle = null;		// important - its been destroyed..
		}

		mMoveObject= (GameObject) GameObject.Instantiate(pBundle.mainAsset);

		if (mMoveObject != null)
		{
			mMoveObject.transform.position		= new Vector3(mMvX, mMvY, mMvZ);
			mMoveObject.transform.localScale 	= new Vector3(mSX, mSY, mSZ);

			// The primary mesh name is Footballer_High plus the optional pm suffix; the model's
			// own ball child is hidden, the scene ball objects being set up in StateInstall.
			mPlayerObject = mMoveObject.AddComponent<RxSkinnedMeshObject>();
			mPlayerObject.SetPrimaryMesh("Footballer_High"+mPrimaryPlayerStr);

			GameObject aBallObject = mPlayerObject.FindObject("ball");
			if (aBallObject != null)
			{
				aBallObject.renderer.enabled = false;
			}
		}

		// The bundle is kept so StateUninstall or the next load can unload it; RequestNext then
		// moves the list past its waiting state.
		mMoveAssetBundle = pBundle;
		mStates.RequestNext();
	}

	//----------------------------------------------------------
	public void SetAnimTime(float pTime, bool pResetFlag)
	{
		// Does nothing until a move has been installed.
		if (mPlayerObject != null)
		{
			mPlayerObject.SetNormalizedAnimationTime(pTime);

			if (pResetFlag)
			{
			}
		}

		return;
	}

	//-----------------------------------------------------
	RxBallUpdater SetBallObject(string pName, string pNodeName)
	{
		// Returns null when the named scene object or its RxBallUpdater is missing; the node
		// lookup result is handed on even if no node was found.
		RxBallUpdater aBallObject = null;
		GameObject aObj = GameObject.Find(pName);
		if (aObj != null)
		{
			GameObject aNodeObj = GameObject.Find(pNodeName);
			aBallObject = aObj.GetComponent<RxBallUpdater>();
			if (aBallObject != null)
			{
				aBallObject.SetSphere(aNodeObj);
			}
		}
		return aBallObject;
	}

	//---------------------------------------------------------------------
	private int StateIdle(RxState pState, float pTime)
	{
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateDownload(RxState pState, float pTime)
	{
		// Next is called exactly once on every path, so the list moves on right after asking the
		// download manager to start.
		if (RxMoveDownloadMgr.mThis != null)
		{
			RxMoveDownloadMgr.mThis.StartDownload(mMoveId);
			if (RxMoveDownloadMgr.mThis.isReady == false)
			{
				pState.Next();
				return 0;
			}
		}

		pState.Next();
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateWaitDownload(RxState pState, float pTime)
	{
		// Stays here until the manager reports ready, advancing, or failed, returning to Idle;
		// without a manager the list waits here.
		if (RxMoveDownloadMgr.mThis != null)
		{
			if (RxMoveDownloadMgr.mThis.isReady)
			{
				pState.Next();
			}

			if (RxMoveDownloadMgr.mThis.hasFailed)
			{
				pState.Goto("Idle");
			}
		}
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateLoad(RxState pState, float pTime)
	{
		string aContentStr = RxTranslations.GetXML("move", mMoveId.ToString());
		if (string.IsNullOrEmpty(aContentStr))
		{
			mStates.Request("StateError");
			return 0;	
		}

		string aChannelStr = RxConversion.ExtractXmlSegment("CHANNEL", aContentStr);
		string aInfoStr = RxConversion.ExtractXmlVariable("I", aChannelStr);

		Set(aInfoStr);

		string aUrlStr = GetUnity3dURLStr();

		LoadAssetBundle(aUrlStr, "Move");

		pState.RequestNext();
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateWait(RxState pState, float pTime)
	{
		// Does nothing; its states are left by the bundle callback, a fade GUI handler, or a new
		// Play request.
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateInstall(RxState pState, float pTime)
	{
		// Each scene ball is tied to the node named by the ball1 or ball2 parameter and scaled,
		// 0.25 by default, when the scale is positive.
		mBallObject = SetBallObject("StandardBallObject",  mBall1NameStr);
		if (mBallObject != null && mBallScale > 0)
		{
			mBallObject.SetScale(mBallScale);
		}

		mBallObject2 = SetBallObject("StandardBallObject2",  mBall2NameStr);
		if (mBallObject2 != null && mBallScale > 0)
		{
			mBallObject2.SetScale(mBallScale);
		}

		if (mMoveObject != null && mPlayerObject != null)
		{
			//-- set mesh, and default dummy texture, 
			if (mPlayerObject.SetQualityMesh("High") == 0)
			{
				if (mPlayerObject.SetQualityMesh("Med") == 0)
					mPlayerObject.SetQualityMesh("Low");
			}
			
			mPlayerObject.SetAnimationMode(RxSkinnedMeshObject.AnimationMode.Freeze);
			// The playback window comes from st and et, 0 and 1 by default, and playback starts at
			// normalized time 0.
			mPlayerObject.SetAnimationBeginEnd(mStartTime,mEndTime);			// set and play animation
			mPlayerObject.SetAnimationSpeed(1);

			mPlayerObject.mObject.SetTexture( Resources.Load("billboard0_512") as Texture);		//- BillboardTexture

			SetAnimTime(0.0f, true);

	 		if (mFollowCamera != null)
			{
				// The model's transform is inverted before the follow camera takes the transform
				// from GetBipTransform as its target.
				mPlayerObject.InvertTransform();
				mFollowCamera.target = mPlayerObject.GetBipTransform();
			}
			else
				Debug.LogError("Finding RenderTextureCamera NOT FOUND");
		}

		if (mCamera != null)
		{
			// Restores the target that StateUninstall cleared on the previous stop.
			mCamera.targetTexture = mRenderTexture;
		}

		pState.RequestNext();
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateInstallLighting(RxState pState, float pTime)
	{
		Light aSpotLight = null;
		Light aSpotLight2 = null;
		Light aSunLight = null;

		// Turns on both point lights and dims the directional light to 0.3; StateUninstallLighting
		// reverses this with 0.6. Lights absent from the scene are skipped.
		GameObject aObj = GameObject.Find(mSpotlightName);
		if (aObj != null)
		{
			aSpotLight = aObj.GetComponent<Light>();
			aSpotLight.enabled = true;
		}
		aObj = GameObject.Find(mSpotlightName2);
		if (aObj != null)
		{
			aSpotLight2 = aObj.GetComponent<Light>();
			aSpotLight2.enabled = true;
		}
		aObj = GameObject.Find(mSunName);
		if (aObj != null)
		{
			aSunLight = aObj.GetComponent<Light>();
			aSunLight.intensity = 0.3f;
		}

		pState.RequestNext();
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateRun(RxState pState, float pTime)
	{
		if (mPlayerObject != null)
		{
			float aTime = mPlayerObject.GetNormalizedAnimationTime();

			// Wraps back by one once past 1, e.g. 1.25 becomes 0.25, and writes back only when the
			// value changed.
			if (aTime > 1)
				aTime-=1;

			if (aTime != mPlayerObject.GetNormalizedAnimationTime())
			{
				mPlayerObject.SetNormalizedAnimationTime(aTime);
			}
		}
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateUninstallLighting(RxState pState, float pTime)
	{
		Light aSpotLight = null;
		Light aSpotLight2 = null;
		Light aSunLight = null;

		GameObject aObj = GameObject.Find(mSpotlightName);
		if (aObj != null)
		{
			aSpotLight = aObj.GetComponent<Light>();
			aSpotLight.enabled = false;
		}
		aObj = GameObject.Find(mSpotlightName2);
		if (aObj != null)
		{
			aSpotLight2 = aObj.GetComponent<Light>();
			aSpotLight2.enabled = false;

		}
		aObj = GameObject.Find(mSunName);
		if (aObj != null)
		{
			aSunLight = aObj.GetComponent<Light>();
			aSunLight.intensity = 0.6f;
		}

		// pState is null when called from Dispose.
		if (pState != null)
		{
			pState.RequestNext();
		}
		return 0;
	}

	//---------------------------------------------------------------------
	private int StateUninstall(RxState pState, float pTime)
	{
		// Undoes StateInstall and the bundle load: clears camera and follow targets, drops the
		// player reference, destroys the move object and unloads its bundle with its assets.
		if (mCamera != null)
		{
			mCamera.targetTexture = null;
			mCamera.enabled = false;
		}
		if (mFollowCamera != null)
		{
			mFollowCamera.target = null;
		}
		if (mPlayerObject != null)
		{
			mPlayerObject = null;
		}
		if (mMoveObject != null)
		{
			GameObject.DestroyImmediate(mMoveObject);
			mMoveObject = null;
		}

		if (mMoveAssetBundle != null)
		{
			mMoveAssetBundle.Unload(true);
			mMoveAssetBundle = null;		// important - its been destroyed..
		}

		if (pState != null)
		{
			pState.RequestNext();
		}

		return 0;
	}
	//---------------------------------------------------------------------
	private int StateGotoIdle(RxState pState, float pTime)
	{
		// Jumps straight to Idle.
		mStates.Goto("Idle");
		return 0;
	}

	//---------------------------------------------------------------------
	private int OnGUIStateIdle(RxState pState, float pTime)
	{
		return 0;
	}

	//---------------------------------------------------------------------
	private int OnGUIStatePlayFadeIn(RxState pState, float pTime)
	{
		// Alpha rises linearly over FADE_DURATION, e.g. 0.4 s into the state gives 0.5; at 1 the
		// list moves on to looping play.
		mAlpha = Mathf.Clamp01(pState.GetTimeActive()/FADE_DURATION);
		OnGUIStatePlay( pState, pTime);

		if (mAlpha >= 1)
		{
			mAlpha = 1;
			pState.RequestNext();
		}

		return 0;
	}

	//---------------------------------------------------------------------
	private int OnGUIStatePlayFadeOut(RxState pState, float pTime)
	{
		// Alpha falls from 1 to 0 over FADE_DURATION, then the list moves on to turning off the
		// lights.
		mAlpha = 1 - Mathf.Clamp01(pState.GetTimeActive()/FADE_DURATION);
		OnGUIStatePlay( pState, pTime);

		if (mAlpha <= 0)
		{
			mAlpha = 0;
			pState.RequestNext();
		}

		return 0;
	}

	//---------------------------------------------------------------------
	private int OnGUIStatePlay(RxState pState, float pTime)
	{
		if (mRenderTexture != null)
		{
			Color savedColor = GUI.color;

			// The tint's alpha is multiplied by the current GUI alpha and the fade alpha;
			// GUI.color is restored afterwards so later controls are not tinted.
			GUI.color = new Color(mColor.r, mColor.g, mColor.b, mColor.a * savedColor.a * mAlpha ); 

			GUI.DrawTexture(mRect, mRenderTexture);

			GUI.color = savedColor;
		}

		return 0;
	}

	//---------------------------------------------------------------------
	private void InitStates()
	{
		mStates = new RxStateList("RxGUIRenderTexture");

		// Each Add pairs a state name with the handler run from Play's Update and the one run from
		// Draw's OnGUI.
		mStates.Add("Idle",			StateIdle,		OnGUIStateIdle);

		mStates.Add("Play",			StateDownload,	OnGUIStateIdle);	// if internet needed = movie download/info GET

		mStates.Add("PlayDL.1",		StateWaitDownload,	OnGUIStateIdle);	// if downloaded.. 
		mStates.Add("PlayDL",		StateLoad,	OnGUIStateIdle);	// if not downloaded.. 

		mStates.Add("Play.1",		StateWait,	OnGUIStateIdle);		// wait for assetbundle
		mStates.Add("Play.2",		StateInstall,	OnGUIStateIdle);	// move character/ball to position, copy texture
		mStates.Add("Play.3",		StateInstallLighting,	OnGUIStateIdle);	// activate spotlight
		mStates.Add("Play.4",		StateWait,		OnGUIStatePlayFadeIn);
		mStates.Add("Play.5",		StateRun,	OnGUIStatePlay);	// loop the animation and draw the render texture

		mStates.Add("Stop",			StateWait,	OnGUIStatePlayFadeOut);
		mStates.Add("Stop.1",		StateUninstallLighting,		OnGUIStateIdle);	// disable spotlight
		mStates.Add("Stop.2",		StateUninstall,		OnGUIStateIdle);	// remove the move object and unload the assetbundle
		mStates.Add("Stop.3",		StateWait,		OnGUIStateIdle);	// mark ready, for next play

		// The control starts idle; nothing loads until Play is called.
		mStates.Goto("Idle");
	}
}
