/*
 * Runs the move viewer page: a named state list built in InitStates loads a move's info, fetches
 * and instantiates its asset bundle, sets up the ball and player objects, loads a background and
 * the camera, and then hands over to normal or step-by-step playback. A closing chain fades out,
 * saves the view time, unloads the move and returns to the menu page. Each state pairs an update
 * handler with a GUI handler, and either one moves the chain on through Next, Goto or Request. The
 * on-screen controls live in mButtonTable, keyed by TRxAppButton: ViewerStart creates them,
 * ViewerUpdateLayout places them for the current platform layout, the normal-state handlers update
 * and draw them, and their click handlers drive playback, the camera and linked-move navigation.
 * Asset bundle results come back through HandleAssetBundleCallBack, which tells move bundles from
 * background bundles by the request's user string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RxHandlerViewerPage : RxMenuPage
{
	/// <summary>
	/// The member order matters. ChangeCamera steps through these values by adding one modulo
	/// COUNT, and UpdateCameraSelection walks them in this order to build its "n/total" label.
	/// COUNT is the end marker, not a target.
	/// </summary>
	public enum TCameraTargetType
	{
		ALL_PLAYERS_BALL = 0,
		BALL,
		PLAYER_MAIN,
		PLAYER2,
		PLAYER3,
		PLAYER4,
		BIRDSEYE,
		//----
		COUNT,
	}
	/// <summary>
	/// UpdateActiveSpeed and PlayActiveSpeed map these values to animation speeds of 1.0, 0.75, 0.5
	/// and 0.25 and to the matching speed button's highlight.
	/// </summary>
	public enum TRxPlayerSpeed
	{
		NORMAL = 0,
		THREE_QUARTER,
		HALF,
		QUARTER,
		//----
		COUNT,
	}
	
	enum TStates
	{
		WAIT_FOR_APPLICATION = 0,
		START,
		UPDATE
	}
	enum TWelcomeTextState
	{
		INTRODUCTION,
		ABOUT,
		COUNT
	}
	
	
	/// <summary>
	/// Holds -1 until a move is chosen. ReLoadMoveInfo treats -1 as an illegal id and calls
	/// FatalExit.
	/// </summary>
	private int mMoveId = -1;
	public RxMoveDatabase mDatabase = new RxMoveDatabase();
	public static float FADE_DURATION  = 0.5f;
	private Dictionary<TRxAppButton, RxGUICtrlButton> mButtonTable = new Dictionary<TRxAppButton, RxGUICtrlButton>();
	public static int mModalResult = -1;
	/// <summary>
	/// The amount, in normalized animation time, that one press of the step-forward or
	/// step-backward button moves the animation.
	/// </summary>
	private static float STEP_SIZE = 0.005f;
	/// <summary>
	/// This is static, so the counter is shared by every instance. ShowNextMove increments it
	/// before use, so the first Return press in the editor asks for move 2.
	/// </summary>
	private static int mCurMoveId = 1;

	private Rect mScreenRect;
	/// <summary>
	/// Set only by LoadAssetBundle for move bundles and cleared by the callback.
	/// WaitLoadMoveAssetBundle reads its progress, and LoadAssetBundle refuses a second request
	/// while it is non-null.
	/// </summary>
	private WWW mRequest    = null;

	public static RxHandlerViewerPage mThis;

	private RxGUIHorizontalSlider mTimeSlider;
	private int mLinkedMovesCount;
	private bool mChangeFooting;
	private bool mMovieMode;
	private bool mWasStepByStep;
	public static RxMenuBar mMenuBarTop;
	/// <summary>
	/// These two flags are reset by LoadAssetBundle and set by HandleAssetBundleCallBack.
	/// WaitLoadMoveAssetBundle polls them to decide between moving on and FatalExit.
	/// </summary>
	private bool mAssetBundleFinished;
	private bool mAssetBundleError;
	/// <summary>
	/// Loaded backgrounds, indexed by mBkgIndex. The callback appends each new background and then
	/// addresses it as mBkgList[mBkgIndex], so backgrounds must arrive in index order;
	/// LoadBkgAssetBundle keeps that order by requesting only when Count &lt;= mBkgIndex.
	/// </summary>
	private List<GameObject> mBkgList = new List<GameObject>();
	/// <summary>
	/// The web and mobile URL lists, mBkgOffset and mBkgScale are parallel arrays indexed by
	/// mBkgIndex. Each has two entries, which is why ChangeBkg's modulo gives the same cycle
	/// whichever URL list it uses.
	/// </summary>
	private string[] mWebBkgURLStrs = new string[]{RxApplication.mURLResourceStr + "stadiumv10.unity3d", RxApplication.mURLResourceStr + "streetsceneV0-02.unity3d"};
	private string[] miPhoneBkgURLStrs = new string[]{RxApplication.mURLResourceStr + "iPhonestadiumv10.unity3d", RxApplication.mURLResourceStr + "streetsceneV0-02.unity3d"};
	private Vector3[] mBkgOffset = new Vector3[]{new Vector3(0.0f, 0.505f, 0.0f), new Vector3(0.0f, 0.34f, 0.0f)};
	private Vector3[] mBkgScale = new Vector3[]{new Vector3(1.0f, 1.0f, 1.0f), new Vector3(6.0f, 6.0f, 6.0f)};
	/// <summary>
	/// Stays zero-sized until ViewerUpdateLayout first computes it from the platform layout and
	/// screen size. After that it is kept, because the layout code recalculates it only while its
	/// width or height is not positive.
	/// </summary>
	private Rect mPlayerBarRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	private float mPlayerBarHeight = 46.0f;
	/// <summary>
	/// Lets InitStepsState start playback the first time only. StateStartAnimation and
	/// InitStepsState both clear it once playback has been started.
	/// </summary>
	private bool mStartPlay = true;
	private float mMenuBarTopHeight = 36.0f;
	/// <summary>
	/// Keeps each background bundle after instantiation. They are never unloaded here, unlike the
	/// move bundle, which UnloadMoveInfo and the "Move" callback branch unload.
	/// </summary>
	private List<AssetBundle> mAssetBundleList = new List<AssetBundle>();

	/// <summary>
	/// Publishes this instance through the static mThis and creates the move handler up front.
	/// Because of this, mMoveInfo is non-null for every method after construction.
	/// </summary>
	public RxHandlerViewerPage() : base("RxHandlerViewerPage")
	{
		mThis = this;
		mMoveInfo = new RxMoveHandler2(this);
	}
	
	public int MoveId
	{
		get
		{
			return mMoveId;
		}
	}
	
	// ######################################################################
	// RxMenuPage
	// ######################################################################
	protected override void OnInit(float pTime)
	{
		InitStates();
		InitGUI();
		mStates.Goto("Init");
	}
	
	protected override void OnEnter(float pTime)
	{
		mStates.Goto("Init");
	}
	
	protected override void OnLeave(float pTime)
	{
	}
	
	
	/// <summary>
	/// mButtonTable is created with the object, so the null branch cannot be reached in practice.
	/// The indexer throws for a button that ViewerStart has not yet created.
	/// </summary>
	public Texture GetTexture(TRxAppButton aBtn)
	{
		if(mButtonTable != null)
			return mButtonTable[aBtn].mTexture;
		return null;
	}

	void HandleClickSettings(RxGUICtrlButton pThis)
	{
		RxApplication.ToggleSettings();
	}
	
	void HandleClickShowInfo(RxGUICtrlButton pThis)
	{
		ToggleDescription();
	}
	
	/// <summary>
	/// On the iPhone, edit mode can only be toggled while the viewer is in HandleNormalState. On
	/// other platforms it can be toggled in any state.
	/// </summary>
	void HandleClickEdit(RxGUICtrlButton pThis)
	{
		if(RxApplication.IsIPhone && mStates.GetCurrentState() != "HandleNormalState")
			return;
		ToggleEditMode();
	}
	
	/// <summary>
	/// The flag makes DrawTitle rewrite the title on its next call, swapping "left" and "right" to
	/// match the new footing. DrawTitle then clears it.
	/// </summary>
	void HandleClickChangeFoot(RxGUICtrlButton pThis)
	{
		ChangeFooting();
		mChangeFooting = true;
	}
	
	void HandleClickToggleLines(RxGUICtrlButton pThis)
	{
		ToggleLines();
	}

	void HandleClickChangeBackground(RxGUICtrlButton pThis)
	{
		ChangeBkg();
	}
	
	void HandleClickChangeShirt(RxGUICtrlButton pThis)
	{
		ChangeShirt();
	}
	
	/// <summary>
	/// Returns the controls to the single Play button, rewinds to time 0 and sets speed 0. The
	/// animation stays rewound and stopped until Play is pressed.
	/// </summary>
	void HandleClickStop(RxGUICtrlButton pThis)
	{
		ResetMovieControls();
		SetAnimTime(0.0f, true);
		SetPlaySpeed(0.0f);
	}

	void HandleClickBack(RxGUICtrlButton pThis)
	{
		SetAnimTime(0.0f, true);
	}
	
	/// <summary>
	/// Paused layout: Play and Pause are hidden, and Continue, Stop, Back and both step buttons are
	/// shown, so the user can scrub frame by frame.
	/// </summary>
	void HandleClickPause(RxGUICtrlButton pThis)
	{
		SetPlaySpeed(0.0f);
		mButtonTable[TRxAppButton.PLAYER_PLAY].Hide();
		mButtonTable[TRxAppButton.PLAYER_PAUSE].Hide();
		mButtonTable[TRxAppButton.PLAYER_STOP].Show();
		mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].Show();
		mButtonTable[TRxAppButton.PLAYER_BACK].Show();
		mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].Show();
		mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].Show();
	}

	/// <summary>
	/// Play always resets the chosen speed to NORMAL, while PlayContinue below keeps the speed
	/// picked earlier. PlayActiveSpeed then starts the animation at that speed.
	/// </summary>
	void HandleClickPlay(RxGUICtrlButton pThis)
	{
		mPlaySpeed = TRxPlayerSpeed.NORMAL;
		mButtonTable[TRxAppButton.PLAYER_PLAY].Hide();
		mButtonTable[TRxAppButton.PLAYER_PAUSE].Show();
		mButtonTable[TRxAppButton.PLAYER_STOP].Show();
		mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].Hide();
		mButtonTable[TRxAppButton.PLAYER_BACK].Show();
		mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].Hide();
		UpdateActiveSpeed();
		PlayActiveSpeed();
	}
	
	void HandleClickPlayContinue(RxGUICtrlButton pThis)
	{
		mButtonTable[TRxAppButton.PLAYER_PLAY].Hide();
		mButtonTable[TRxAppButton.PLAYER_PAUSE].Show();
		mButtonTable[TRxAppButton.PLAYER_STOP].Show();
		mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].Hide();
		mButtonTable[TRxAppButton.PLAYER_BACK].Show();
		mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].Hide();
		UpdateActiveSpeed();
		PlayActiveSpeed();
	}

	/// <summary>
	/// On phone layouts the description panel is closed first, so it does not cover the step view.
	/// The buttons are then set to the running layout, with only Stop and Back next to it.
	/// </summary>
	void HandleClickStepByStep(RxGUICtrlButton pThis)
	{
		switch(RxApplication.DeterminePlatformLayOut())
		{
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_MOBILE:
			CloseDescription();
			break;
		}
		mPlaySpeed = TRxPlayerSpeed.NORMAL;
		ToggleSteps();
		mButtonTable[TRxAppButton.PLAYER_PLAY].Hide();
		mButtonTable[TRxAppButton.PLAYER_PAUSE].Hide();
		mButtonTable[TRxAppButton.PLAYER_STOP].Show();
		mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].Hide();
		mButtonTable[TRxAppButton.PLAYER_BACK].Show();
		mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].Hide();
		UpdateActiveSpeed();
	}
	
	/// <summary>
	/// SetPlaySpeed with a positive value starts the animation even if it was paused, as long as a
	/// player object exists. That is why IsPlaying can already be true when the follow-up check
	/// runs.
	/// </summary>
	void HandleClickPlaySpeed(RxGUICtrlButton pThis)
	{
		mPlaySpeed = TRxPlayerSpeed.NORMAL;
		SetPlaySpeed(1.0f);
		UpdateActiveSpeed();
		if(IsPlaying())
		{
			PlayActiveSpeed();
		}
	}

	void HandleClickPlayThreeQuarter(RxGUICtrlButton pThis)
	{
		mPlaySpeed = TRxPlayerSpeed.THREE_QUARTER;
		SetPlaySpeed(0.75f);
		UpdateActiveSpeed();
		if(IsPlaying())
		{
			PlayActiveSpeed();
		}
	}
	
	void HandleClickPlayHalf(RxGUICtrlButton pThis)
	{
		mPlaySpeed = TRxPlayerSpeed.HALF;
		SetPlaySpeed(0.5f);
		UpdateActiveSpeed();
		if(IsPlaying())
		{
			PlayActiveSpeed();
		}
	}
	
	void HandleClickPlayQuarter(RxGUICtrlButton pThis)
	{
		mPlaySpeed = TRxPlayerSpeed.QUARTER;
		SetPlaySpeed(0.25f);
		UpdateActiveSpeed();
		if(IsPlaying())
		{
			PlayActiveSpeed();
		}
	}
	
	/// <summary>
	/// The new time is clamped to [0, GetAnimDuration()]. For example, at 0.998 with a duration of
	/// 1.0, one step gives 1.003, which is clamped to 1.0.
	/// </summary>
	void HandleClickPlayStepForward(RxGUICtrlButton pThis)
	{
		SetAnimTime(Mathf.Clamp(GetAnimTime() + STEP_SIZE, 0.0f, GetAnimDuration()), true);
	}

	void HandleClickPlayStepBackward(RxGUICtrlButton pThis)
	{
		SetAnimTime(Mathf.Clamp(GetAnimTime() - STEP_SIZE, 0.0f, GetAnimDuration()), true);
	}
	
	/// <summary>
	/// The button's durationRepeat value is passed to the camera. The zoom and arrow buttons are
	/// the ones created with true as their fifth constructor argument in ViewerStart.
	/// </summary>
	void HandleClickZoomIn(RxGUICtrlButton pThis)
	{
		RxCamera lCamera = RxApplication.RxCamera;
		if(lCamera != null)
		{
			lCamera.ZoomIn(pThis.durationRepeat);
		}
	}

	void HandleClickZoomOut(RxGUICtrlButton pThis)
	{
		RxCamera lCamera = RxApplication.RxCamera;
		if(lCamera != null)
		{
			lCamera.ZoomOut(pThis.durationRepeat);
		}
	}
	
	void HandleClickUp(RxGUICtrlButton pThis)
	{
		RxCamera lCamera = RxApplication.RxCamera;
		if(lCamera == null)
			return;
		lCamera.Up();
	}
	
	void HandleClickDown(RxGUICtrlButton pThis)
	{
		RxCamera lCamera = RxApplication.RxCamera;
		if(lCamera == null)
			return;
		lCamera.Down();
	}
	
	void HandleClickRight(RxGUICtrlButton pThis)
	{
		RxCamera lCamera = RxApplication.RxCamera;
		if(lCamera == null)
			return;
		lCamera.Right();
	}
	
	void HandleClickLeft(RxGUICtrlButton pThis)
	{
		RxCamera lCamera = RxApplication.RxCamera;
		if(lCamera == null)
			return;
		lCamera.Left();
	}
	
	void HandleClickChangeCamera(RxGUICtrlButton pThis)
	{
		ChangeCamera();
	}
	
	/// <summary>
	/// Every linked-move handler checks its Has… test before showing the move. The Show… methods go
	/// through ShowMoveId, which acts only in HandleNormalState.
	/// </summary>
	void HandleParentMove(RxGUICtrlButton pThis)
	{
		if(HasParentMove())
		{
			Show2ParentMove();
		}
	}
	
	void Handle2PFriendly(RxGUICtrlButton pThis)
	{
		if(Has2PFriendly())
		{
			Show2PFriendly();
		}
	}
	
	void Handle2POpponent(RxGUICtrlButton pThis)
	{
		if(Has2POpponent())
		{
			Show2POpponent();
		}
	}
	
	void HandleFront(RxGUICtrlButton pThis)
	{
		if(HasFrontMove())
		{
			ShowFrontMove();
		}
	}
	
	void HandleLeft(RxGUICtrlButton pThis)
	{
		if(HasLeftMove())
		{
			ShowLeftMove();
		}
	}
	
	void HandleLeftFlank(RxGUICtrlButton pThis)
	{
		if(HasLeftFlankMove())
		{
			ShowLeftFlankMove();
		}
	}
	
	void HandleRight(RxGUICtrlButton pThis)
	{
		if(HasRightMove())
		{
			ShowRightMove();
		}
	}
	
	void HandleRightFlank(RxGUICtrlButton pThis)
	{
		if(HasRightFlankMove())
		{
			ShowRightFlankMove();
		}
	}
	
	void HandleNextMove(RxGUICtrlButton pThis)
	{
		ShowNextMove();
	}
	
	/// <summary>
	/// Only the mobile and tablet layouts draw the top menu bar here. The footing title swap
	/// replaces every case-sensitive "right" with "left", or otherwise every "left" with "right";
	/// for example, "right instep" becomes "left instep". A name with neither word keeps its old
	/// title.
	/// </summary>
	public void DrawTitle()
	{
		TRxAppLayout lLayout = RxApplication.DeterminePlatformLayOut();
		switch(lLayout)
		{
		case TRxAppLayout.IPAD:
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_TABLET:
		case TRxAppLayout.ANDROID_MOBILE:
		if(mChangeFooting)
		{
			if(mIsLeftFoot)
			{
				string lname = mMoveInfo.mNameStr;
				if(lname.Contains("right"))
				{
					mMenuBarTop.SetTitle(lname.Replace("right", "left"), "");
				}
				else if(lname.Contains("left"))
				{
					mMenuBarTop.SetTitle(lname.Replace("left", "right"), "");
				}
			}
			else
			{
				mMenuBarTop.SetTitle(mMoveInfo.mNameStr.ToString(), "");
			}
			mChangeFooting = false;
		}
		mMenuBarTop.OnGUI();
		break;
		}
		// This label is drawn for every layout, with an empty string and the menu-bar title style,
		// as the background strip behind the player controls.
		GUI.Label(mPlayerBarRect, string.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuBarTitle));
	}
	
	/// <summary>
	/// All four speed highlights are cleared first, so exactly one is left active. The matching
	/// animation speed is then applied through SetPlaySpeed.
	/// </summary>
	void UpdateActiveSpeed()
	{
		mButtonTable[TRxAppButton.PLAYER_SPEED].Active = false;
		mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].Active = false;
		mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].Active = false;
		mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].Active = false;
		switch(mPlaySpeed)
		{
		case TRxPlayerSpeed.NORMAL:
				SetPlaySpeed(1.0f);
				mButtonTable[TRxAppButton.PLAYER_SPEED].Active = true;
			break;
		case TRxPlayerSpeed.THREE_QUARTER:
				SetPlaySpeed(0.75f);
				mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].Active = true;
			break;
		case TRxPlayerSpeed.HALF:
				SetPlaySpeed(0.5f);
				mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].Active = true;
			break;
		case TRxPlayerSpeed.QUARTER:
				SetPlaySpeed(0.25f);
				mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].Active = true;
			break;
		}
	}
	
	/// <summary>
	/// Same mapping as UpdateActiveSpeed but without clearing the other highlights. Callers run
	/// UpdateActiveSpeed first so the highlight set stays consistent.
	/// </summary>
	void PlayActiveSpeed()
	{
		switch(mPlaySpeed)
		{
		case TRxPlayerSpeed.NORMAL:
				SetPlaySpeed(1.0f);
				mButtonTable[TRxAppButton.PLAYER_SPEED].Active = true;
			break;
		case TRxPlayerSpeed.THREE_QUARTER:
				SetPlaySpeed(0.75f);
				mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].Active = true;
			break;
		case TRxPlayerSpeed.HALF:
				SetPlaySpeed(0.5f);
				mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].Active = true;
			break;
		case TRxPlayerSpeed.QUARTER:
				SetPlaySpeed(0.25f);
				mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].Active = true;
			break;
		}
	}
	
	/// <summary>
	/// Lays out every control for the current platform. s is a button size, b a gap, t the step
	/// from one slot to the next, and x and y are running offsets, all reused between sections. The
	/// linked-move row is packed left to right with only the moves that exist, in the same order as
	/// LinkedMovesCount. This method indexes mButtonTable directly, so ViewerStart must have run
	/// first.
	/// </summary>
	void ViewerUpdateLayout()
	{
		float x = 0.0f;
		float y = 0.0f;
		float s = 52.0f;
		float m = 52.0f;
		float b = 4.0f;
		float t = b + s;
		int count = LinkedMovesCount;
		mLinkedMovesCount = count;

		// Every linked-move button is hidden first, so buttons from a previously shown move do not
		// stay on screen. The branches below show again only the ones whose Has… test passes.
		mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].Hide();
		
		mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].Hide();
		mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].Hide();
		// The player bar height depends on the layout: 32 on tablets, 10% of the screen height on
		// phones and 28 for both web layouts. The bar spans the full width at the bottom of the
		// screen.
		if(mPlayerBarRect.width <= 0.0f || mPlayerBarRect.height <= 0.0f)
		{
			switch(RxApplication.DeterminePlatformLayOut())
			{
			case TRxAppLayout.IPAD:
			case TRxAppLayout.ANDROID_TABLET:
				mPlayerBarHeight = 32.0f;
				break;
			case TRxAppLayout.IPHONE:
			case TRxAppLayout.IPHONE3:
			case TRxAppLayout.ANDROID_MOBILE:
				mPlayerBarHeight = Screen.height * 0.1f;
				break;
			case TRxAppLayout.WEBPLAYER:
				mPlayerBarHeight = 28.0f;
				break;
			case TRxAppLayout.WEBPLAYER_COMPARE:
				mPlayerBarHeight = 28.0f;
				break;
			}
			mPlayerBarRect = new Rect(0.0f, FendaRoGUI.screen.height - mPlayerBarHeight, FendaRoGUI.screen.width, mPlayerBarHeight);
		}
		// The same footing-dependent title swap as DrawTitle is applied here, so a reloaded move
		// shows the correct side straight away.
		if(mIsLeftFoot)
		{
			string lname = mMoveInfo.mNameStr;
			if(lname.Contains("right"))
			{
				mMenuBarTop.SetTitle(lname.Replace("right", "left"), "");
			}
			else if(lname.Contains("left"))
			{
				mMenuBarTop.SetTitle(lname.Replace("left", "right"), "");
			}
		}
		else
		{
			mMenuBarTop.SetTitle(mMoveInfo.mNameStr.ToString(), "");
		}
		TRxAppLayout lLayout = RxApplication.DeterminePlatformLayOut();
		switch(lLayout)
		{
		case TRxAppLayout.IPAD:
		case TRxAppLayout.ANDROID_TABLET:
			{
				x = 8.0f;
				s = mPlayerBarRect.height * 1.6f;
				b = 4.0f;
				t = (s+b);
				x = 8.0f + 0 * t;
				y = mPlayerBarRect.height * 0.0f;
				mButtonTable[TRxAppButton.CAMERA_SELECT].SetPosition(1, 1, -1 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_IN].SetPosition(1, 1, -1 * t - 8, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_OUT].SetPosition(1, 1, -1 * t - 8, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN].Hide();
				mButtonTable[TRxAppButton.CAMERA_ARROW_UP].Hide();
				mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT].Hide();
				mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT].Hide();
				mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.padding.top = 11;
				mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD14);
				if(HasDesc() && mButtonTable.ContainsKey(TRxAppButton.OPTIONS_MOVE_INFO) && mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO] != null)
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].SetPosition(0, 1, 8 + 0 * t, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_SHIRTS].SetPosition(0, 1, 8 + 0 * t, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_FOOTING].SetPosition(0, 1, 8 + 0 * t, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_WALKLINES].SetPosition(0, 1, 8 + 0 * t, -(y + 5 * t), s, s);
				// Only the Windows build gets the quality and background buttons in the tablet
				// layout. Other builds hide them.
				if(RxApplication.IsWindowsExe)
				{
					mButtonTable[TRxAppButton.OPTIONS_QUALITY].SetPosition(0, 1, 8 + 0 * t, -(y + 6 * t), s, s);
					mButtonTable[TRxAppButton.OPTIONS_BACKGROUND].SetPosition(0, 1, 8 + 0 * t, -(y + 7 * t), s, s);
				}
				else
				{
					mButtonTable[TRxAppButton.OPTIONS_QUALITY].Hide();
					mButtonTable[TRxAppButton.OPTIONS_BACKGROUND].Hide();
				}
				
				if(HasDesc())
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Show();
				else
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Hide();
				
				// Player bar: every slot is one bar height wide (32 on a tablet). Play, Continue
				// and Pause share slot 1, because the click handlers keep only one of them visible
				// at a time.
				y = 8;
				s = mPlayerBarRect.height;
				t = (int)(s*1.0f);
				mButtonTable[TRxAppButton.PLAYER_STEP_BY_STEP].SetPosition(0, 1, 0 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PAUSE].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STOP].SetPosition(0, 1, 2 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_BACK].SetPosition(0, 1, 3 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].SetPosition(0, 1, 4 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].SetPosition(1, 1, -(7 * t), -(s), t, s);
				
				// The speed label sits at -6t and is 2t wide, so it ends at -4t, right where the
				// quarter-speed button starts.
				mButtonTable[TRxAppButton.PLAYER_SPEED_TEXT].SetPosition(1, 1, -(6 * t), -(s), t * 2.0f, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].SetPosition(1, 1, -(4 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].SetPosition(1, 1, -(3 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].SetPosition(1, 1, -(2 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED].SetPosition(1, 1, -(1 * t), -(s), t, s);
				
				// The slider fills the gap between the step-backward and step-forward buttons,
				// which relies on ViewRect already reflecting the positions just set. If it does,
				// a 1024-wide screen with t = 32 gives a gap from 160 to 800, so the slider is 640
				// wide.
				Rect lR = mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].ViewRect;
				y = lR.xMin - mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].ViewRect.xMax;
				mTimeSlider.SetPosition(0, 1, 5 * t, -(s), y, s);
				
				if(count > 0)
				{
					// The linked-move row sits just under the top menu bar. With a 32 bar, m = 32,
					// s = 41.6 and t = 45.6, and the "Variations" label is 8 + 70.4 = 78.4 wide,
					// starting at x = 0.
					x = 8;
					Rect lMR = mMenuBarTop.ViewRect;
					y = lMR.yMax;
					m = mPlayerBarRect.height;
					s = m * 1.3f;
					b = 4.0f;
					t = b + s;
					
					x = x + m * 2.2f;
					float lWidth = x;

					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].Show();
					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].SetPosition(new Rect(0, y, lWidth, m));
					x = x + b;
					if(HasParentMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].Show();
						x += t;
					}
					
					if(Has2PFriendly())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].Show();
						x += t;
					}
					
					if(Has2POpponent())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].Show();
						x += t;
					}
					
					if(HasFrontMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].Show();
						x += t;
					}
					
					if(HasLeftMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].Show();
						x += t;
					}
					
					if(HasLeftFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].Show();
						x += t;
					}
					
					if(HasRightMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].Show();
						x += t;
					}
					
					if(HasRightFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].Show();
						x += t;
					}
				}
			}
			break;
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_MOBILE:
			{
				// The phone layout scales with screen height. At a height of 640, s = 83.2, b = 4
				// and t = 87.2, so the side columns are larger than on a tablet, and the arrow
				// buttons stay hidden.
				s = 13 * 0.01f * FendaRoGUI.screen.height;
				b = FendaRoGUI.screen.height / 160;
				t = s + b;
				x = 0;
				y = 0;
				mButtonTable[TRxAppButton.CAMERA_SELECT].SetPosition(1, 1, -1 * t - x, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_IN].SetPosition(1, 1, -1 * t - x, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_OUT].SetPosition(1, 1, -1 * t - x, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN].Hide();
				mButtonTable[TRxAppButton.CAMERA_ARROW_UP].Hide();
				mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT].Hide();
				mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT].Hide();
				// The IPHONE3 layout uses a smaller font and less top padding for the camera label
				// than the other phone layouts.
				if(lLayout == TRxAppLayout.IPHONE3)
				{
					mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.padding.top = 9;
					mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD10);
				}
				else
				{
					mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.padding.top = 16;
					mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD14);
				}

				x = b;
				y = 0;
				mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].SetPosition(0, 1, 0 * t + x, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_SHIRTS].SetPosition(0, 1, 0 * t + x, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_FOOTING].SetPosition(0, 1, 0 * t + x, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_WALKLINES].SetPosition(0, 1, 0 * t + x, -(y + 5 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_QUALITY].Hide();
				mButtonTable[TRxAppButton.OPTIONS_BACKGROUND].Hide();
				
				s = mPlayerBarRect.height;
				t = (int)(s*1.0f);
				mButtonTable[TRxAppButton.PLAYER_STEP_BY_STEP].SetPosition(0, 1, 0 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PAUSE].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STOP].SetPosition(0, 1, 2 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_BACK].SetPosition(0, 1, 3 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].SetPosition(0, 1, 4 * t, -(s), t, s);
				// On phones the step-forward button moves in to -6.5t and the speed label shrinks
				// to 1.5t, so the label still ends at -4t next to the quarter-speed button.
				mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].SetPosition(1, 1, -(6.5f * t), -(s), t, s);
				
				mButtonTable[TRxAppButton.PLAYER_SPEED_TEXT].SetPosition(1, 1, -(5.5f * t), -(s), t * 1.5f, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].SetPosition(1, 1, -(4 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].SetPosition(1, 1, -(3 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].SetPosition(1, 1, -(2 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED].SetPosition(1, 1, -(1 * t), -(s), t, s);
				
				Rect lR = mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].ViewRect;
				y = lR.xMin - mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].ViewRect.xMax;
				mTimeSlider.SetPosition(0, 1, 5 * t, -(s), y, s);

				if(HasDesc())
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Show();
				else
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Hide();
				
				// On phones the linked-move row uses the player bar height for its size and its y
				// position. b still holds the screen-height gap set above, so buttons are spaced s
				// + b apart.
				if(count > 0)
				{
					m = s;
					s = m * 1.0f;
					t = s + b;
					y = mPlayerBarRect.height;
					
					x = b + m * 2;
					float lWidth = x;

					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].Show();
					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].SetPosition(new Rect(0, y, lWidth, m));
					x = x + b;
					if(HasParentMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].Show();
						x += t;
					}
					
					if(Has2PFriendly())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].Show();
						x += t;
					}
					
					if(Has2POpponent())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].Show();
						x += t;
					}
					
					if(HasFrontMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].Show();
						x += t;
					}
					
					if(HasLeftMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].Show();
						x += t;
					}
					
					if(HasLeftFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].Show();
						x += t;
					}
					
					if(HasRightMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].Show();
						x += t;
					}
					
					if(HasRightFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].Show();
						x += t;
					}
				}
			}
			break;
		case TRxAppLayout.WEBPLAYER_COMPARE:
			{
				// Compare web layout: s = 32, b = 3, t = 35 and a base offset of y = 8.75. The
				// arrows form a pad to the left of the camera column, with Up above Down and Left
				// and Right beside Down.
				x = 0.0f;
				y = 0.0f;
				s = 32.0f;
				b = 3.0f;
				t = s + b;
				y = 0.25f*t;
				mButtonTable[TRxAppButton.CAMERA_SELECT].SetPosition(1, 1, -1 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_IN].SetPosition(1, 1, -1 * t - 8, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_OUT].SetPosition(1, 1, -1 * t - 8, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_UP].SetPosition(1, 1, -3 * t - 8, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN].SetPosition(1, 1, -3 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT].SetPosition(1, 1, -4 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT].SetPosition(1, 1, -2 * t - 8, -(y + 2 * t), s, s);				

				mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN].Show();
				mButtonTable[TRxAppButton.CAMERA_ARROW_UP].Show();
				mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT].Show();
				mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT].Show();
				mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.padding.top = 8;
				mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD10);
				
				x = 8 + 0 * t;
				mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].SetPosition(0, 1, 8 + 0 * t, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_QUALITY].SetPosition(0, 1, 8 + 0 * t, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_WALKLINES].SetPosition(0, 1, 8 + 0 * t, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_BACKGROUND].SetPosition(0, 1, 8 + 0 * t, -(y + 5 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_SHIRTS].SetPosition(0, 1, 8 + 0 * t, -(y + 6 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_FOOTING].SetPosition(0, 1, 8 + 0 * t, -(y + 7 * t), s, s);
				
				if(HasDesc())
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Show();
				else
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Hide();
				
				// In the compare layout the player bar uses fixed 25-pixel slots.
				y = 8.0f;
				s = 25.0f;
				b = 4.0f;
				t = (int)(s*1.0f);
				mButtonTable[TRxAppButton.PLAYER_STEP_BY_STEP].SetPosition(0, 1, 0 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_PAUSE].SetPosition(0, 1, 1 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STOP].SetPosition(0, 1, 2 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_BACK].SetPosition(0, 1, 3 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].SetPosition(0, 1, 4 * t, -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].SetPosition(1, 1, -(7 * t), -(s), t, s);
				
				mButtonTable[TRxAppButton.PLAYER_SPEED_TEXT].SetPosition(1, 1, -(6 * t), -(s), t * 2.0f, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].SetPosition(1, 1, -(4 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].SetPosition(1, 1, -(3 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].SetPosition(1, 1, -(2 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED].SetPosition(1, 1, -(1 * t), -(s), t, s);
				
				Rect lR = mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].ViewRect;
				y = lR.xMin - mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].ViewRect.xMax;
				mTimeSlider.SetPosition(0, 1, 5 * t, -(s), y, s);
				
				// On the web, the linked-move row runs along the top edge (y = 0) with m = 25, s =
				// 32.5 and t = 34.5. The label is 8 + 62.5 = 70.5 wide.
				if(count > 0)
				{
					x = 8;
					m = 25;
					s = m * 1.3f;
					b = 2.0f;
					t = b + s;
					y = 0;
					x = 8 + m * 2.5f;
					float lWidth = x;
					
					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].Show();
					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].SetPosition(new Rect(0, y, lWidth, m));
					x = x + b;
					if(HasParentMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].Show();
						x += t;
					}
					
					if(Has2PFriendly())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].Show();
						x += t;
					}
					
					if(Has2POpponent())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].Show();
						x += t;
					}
					
					if(HasFrontMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].Show();
						x += t;
					}
					
					if(HasLeftMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].Show();
						x += t;
					}
					
					if(HasLeftFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].Show();
						x += t;
					}
					
					if(HasRightMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].Show();
						x += t;
					}
					
					if(HasRightFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].Show();
						x += t;
					}
				}
			}
			break;
		case TRxAppLayout.WEBPLAYER:
			{
				// Main web layout: s = 34, b = 4, t = 38 and y = 8.5, with the same arrow-pad
				// arrangement as the compare layout.
				x = 8.0f;
				y = 8.0f;
				s = 34.0f;
				b = 4.0f;
				t = s + b;
				y = s * 0.25f;
				
				mButtonTable[TRxAppButton.CAMERA_SELECT].SetPosition(1, 1, -1 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_IN].SetPosition(1, 1, -1 * t - 8, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ZOOM_OUT].SetPosition(1, 1, -1 * t - 8, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_UP].SetPosition(1, 1, -3 * t - 8, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN].SetPosition(1, 1, -3 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT].SetPosition(1, 1, -4 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT].SetPosition(1, 1, -2 * t - 8, -(y + 2 * t), s, s);
				mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN].Show();
				mButtonTable[TRxAppButton.CAMERA_ARROW_UP].Show();
				mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT].Show();
				mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT].Show();
				mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.padding.top = 8;
				mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD10);
				
				x = 8 + 0 * t;
				if(mButtonTable.ContainsKey(TRxAppButton.OPTIONS_MOVE_INFO))
				{
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].SetPosition(0, 1, 8 + 0 * t, -(y + 2 * t), s, s);
				}
				mButtonTable[TRxAppButton.OPTIONS_QUALITY].SetPosition(0, 1, 8 + 0 * t, -(y + 3 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_BACKGROUND].SetPosition(0, 1, 8 + 0 * t, -(y + 4 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_SHIRTS].SetPosition(0, 1, 8 + 0 * t, -(y + 5 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_FOOTING].SetPosition(0, 1, 8 + 0 * t, -(y + 6 * t), s, s);
				mButtonTable[TRxAppButton.OPTIONS_WALKLINES].SetPosition(0, 1, 8 + 0  * t, -(y + 7 * t), s, s);
				
				if(HasDesc())
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Show();
				else
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Hide();
				
				// t is first set to s + b = 29 and then overwritten with 25, so the player buttons
				// are spaced exactly one button width (x = 25) apart.
				s = 25.0f;
				b = 4.0f;
				t = s + b;
				
				x = (int)(s*1.0f);
				t = (int)(s*1.0f);
				mButtonTable[TRxAppButton.PLAYER_STEP_BY_STEP].SetPosition(0, 1, 0 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY].SetPosition(0, 1, 1 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].SetPosition(0, 1, 1 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_PAUSE].SetPosition(0, 1, 1 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_STOP].SetPosition(0, 1, 2 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_BACK].SetPosition(0, 1, 3 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].SetPosition(0, 1, 4 * t, -(s), x, s);
				mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].SetPosition(1, 1, -(7 * t), -(s), x, s);
				
				mButtonTable[TRxAppButton.PLAYER_SPEED_TEXT].SetPosition(1, 1, -(6 * t), -(s), t * 2.0f, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER].SetPosition(1, 1, -(4 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_HALF].SetPosition(1, 1, -(3 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER].SetPosition(1, 1, -(2 * t), -(s), t, s);
				mButtonTable[TRxAppButton.PLAYER_SPEED].SetPosition(1, 1, -(1 * t), -(s), t, s);
				
				Rect lR = mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].ViewRect;
				y = lR.xMin - mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].ViewRect.xMax;
				mTimeSlider.SetPosition(0, 1, 5 * t, -(s), y, s);
				
				if(count > 0)
				{
					x = 8;
					m = 25;
					s = m * 1.3f;
					b = 2.0f;
					t = b + s;
					y = 0;
					
					x = x + m * 2.5f;
					float lWidth = x;
					
					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].Show();
					mButtonTable[TRxAppButton.LINKED_MOVE_LABEL].SetPosition(new Rect(0, y, lWidth, m));
					x = x + b;
					if(HasParentMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_PARENT].Show();
						x += t;
					}
					
					if(Has2PFriendly())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY].Show();
						x += t;
					}
					
					if(Has2POpponent())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT].Show();
						x += t;
					}
					
					if(HasFrontMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT].Show();
						x += t;
					}
					
					if(HasLeftMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT].Show();
						x += t;
					}
					
					if(HasLeftFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK].Show();
						x += t;
					}
					
					if(HasRightMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT].Show();
						x += t;
					}
					
					if(HasRightFlankMove())
					{
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].SetPosition(0, 0, x, y, s, m);
						mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK].Show();
						x += t;
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Used when a step-by-step run completes. HandleClickPlay runs after the visibility reset, so
	/// the end state is Pause, Stop and Back visible, NORMAL speed and the animation running at
	/// 1.0.
	/// </summary>
	void ViewerResetMovieControls()
	{
		mButtonTable[TRxAppButton.PLAYER_PLAY].Show();
		mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].Hide();
		mButtonTable[TRxAppButton.PLAYER_PAUSE].Hide();
		mButtonTable[TRxAppButton.PLAYER_STOP].Hide();
		mButtonTable[TRxAppButton.PLAYER_BACK].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].Hide();
		UpdateActiveSpeed();
		HandleClickPlay(null);
		SetPlaySpeed(1.0f);
	}
	
	/// <summary>
	/// Only changes button visibility: Play becomes the only visible transport button. Animation
	/// time and speed are left to the caller.
	/// </summary>
	void ResetMovieControls()
	{
		mButtonTable[TRxAppButton.PLAYER_PLAY].Show();
		mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE].Hide();
		mButtonTable[TRxAppButton.PLAYER_PAUSE].Hide();
		mButtonTable[TRxAppButton.PLAYER_STOP].Hide();
		mButtonTable[TRxAppButton.PLAYER_BACK].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD].Hide();
		mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD].Hide();
	}

/// <summary>
/// Rebuilds every control from scratch, because the table is cleared first, each time the Init
/// state runs. All buttons start at zero positions; ViewerUpdateLayout gives them their real
/// rectangles afterwards.
/// </summary>
public void ViewerStart()
{
	mButtonTable.Clear();
	
	mButtonTable[TRxAppButton.CAMERA_SELECT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Control_Window", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickChangeCamera);
	mButtonTable[TRxAppButton.CAMERA_ZOOM_IN] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Zoom_In", ".png", true, RxGUICtrlButton.TButtonAnimation.NONE, HandleClickZoomIn);
	mButtonTable[TRxAppButton.CAMERA_ZOOM_OUT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Zoom_Out", ".png", true, RxGUICtrlButton.TButtonAnimation.NONE, HandleClickZoomOut);
	mButtonTable[TRxAppButton.CAMERA_ARROW_DOWN] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Arrow_Down", ".png", true, HandleClickDown);
	mButtonTable[TRxAppButton.CAMERA_ARROW_UP] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Arrow_Up", ".png", true, HandleClickUp);
	mButtonTable[TRxAppButton.CAMERA_ARROW_LEFT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Arrow_Left", ".png", true, HandleClickLeft);
	mButtonTable[TRxAppButton.CAMERA_ARROW_RIGHT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Arrow_Right", ".png", true, HandleClickRight);
	// The camera button shows the "n/total" text from UpdateCameraSelection. HandleNormalState
	// refreshes it every frame, and the layout code later changes its padding and font per
	// platform.
	GUIStyle lCamStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
	lCamStyle.normal.textColor = new Color(0.99f, 1.0f, 0.85f, 1.0f);
	lCamStyle.alignment = TextAnchor.MiddleCenter;
	lCamStyle.padding.top = 5;
	lCamStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD10);
	mButtonTable[TRxAppButton.CAMERA_SELECT].TextStyle = lCamStyle;

	mButtonTable[TRxAppButton.PLAYER_PLAY] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Play_Normal", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlay);
	mButtonTable[TRxAppButton.PLAYER_PLAY_CONTINUE] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Play_Normal", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlayContinue);
	mButtonTable[TRxAppButton.PLAYER_PAUSE] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Pause", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPause);
	mButtonTable[TRxAppButton.PLAYER_STOP] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Stop", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickStop);
	mButtonTable[TRxAppButton.PLAYER_STEP_BY_STEP] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "StepByStep", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickStepByStep);
	mButtonTable[TRxAppButton.PLAYER_BACK] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Back", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickBack);
	// The speed caption is a button with no image and no click handler, used only to draw the
	// translated "txt_speed" text aligned to the right.
	mButtonTable[TRxAppButton.PLAYER_SPEED_TEXT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, string.Empty, string.Empty, false, null);
	GUIStyle lSpeedStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelS);
	lSpeedStyle.alignment = TextAnchor.MiddleRight;
	lSpeedStyle.normal.textColor = new Color(0.99f, 1.0f, 0.85f, 1.0f);
	mButtonTable[TRxAppButton.PLAYER_SPEED_TEXT].SetText(RxTranslations.Get("txt_speed"), lSpeedStyle);
	mButtonTable[TRxAppButton.PLAYER_SPEED] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "play_full", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlaySpeed);
	mButtonTable[TRxAppButton.PLAYER_SPEED_THREE_QUARTER] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "play_threequarter", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlayThreeQuarter);
	mButtonTable[TRxAppButton.PLAYER_SPEED_HALF] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "play_half", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlayHalf);
	mButtonTable[TRxAppButton.PLAYER_SPEED_QUARTER] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "play_quarter", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlayQuarter);
	mButtonTable[TRxAppButton.PLAYER_STEP_FORWARD] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "play_stepfwd", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlayStepForward);
	mButtonTable[TRxAppButton.PLAYER_STEP_BACKWARD] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "play_steprwd", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickPlayStepBackward);

	GUIStyle lMenuBarStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuBarTitle);
	lMenuBarStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.BOLD10);
	lMenuBarStyle.normal.textColor = new Color(0.99f, 1.0f, 0.85f, 1.0f);
	lMenuBarStyle.alignment = TextAnchor.MiddleLeft;
	// The linked-moves caption is built from a Rect and a text style with a null handler, so it
	// acts as a label in front of the linked-move row.
	mButtonTable[TRxAppButton.LINKED_MOVE_LABEL] = new RxGUICtrlButton(0, 0, new Rect(0, 0, 0, 0), RxTranslations.Get("menu_variations")+":", lMenuBarStyle, RxGUICtrlButton.TButtonAnimation.NONE, null);
	mButtonTable[TRxAppButton.LINKED_MOVE_PARENT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_prim", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleParentMove);
	mButtonTable[TRxAppButton.LINKED_MOVE_FRIENDLY] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_frnd", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, Handle2PFriendly);
	mButtonTable[TRxAppButton.LINKED_MOVE_OPPONENT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_opp", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, Handle2POpponent);
	mButtonTable[TRxAppButton.LINKED_MOVE_FROM_FRONT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_f", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleFront);
	mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_l", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleLeft);
	mButtonTable[TRxAppButton.LINKED_MOVE_FROM_LEFT_FLANK] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_lf", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleLeftFlank);
	mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_r", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleRight);
	mButtonTable[TRxAppButton.LINKED_MOVE_FROM_RIGHT_FLANK] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "lm_rf", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleRightFlank);
	
	mButtonTable[TRxAppButton.OPTIONS_QUALITY] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "btn_options", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickSettings);
	mButtonTable[TRxAppButton.OPTIONS_BACKGROUND] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Change_Background", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickChangeBackground);
	mButtonTable[TRxAppButton.OPTIONS_SHIRTS] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Change_Shirt", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickChangeShirt);
	mButtonTable[TRxAppButton.OPTIONS_FOOTING] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Change_Foot", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickChangeFoot);
	mButtonTable[TRxAppButton.OPTIONS_WALKLINES] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "walk_lines", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickToggleLines);
	mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO] = new RxGUICtrlButton(0, 0, 0, 0, 32, 32, "Info", ".png", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickShowInfo);

	GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButton);
	lStyle.font = RxAssetManager.mThis.GetAppFontSmaller(lStyle.font);	
	// This is the only button given a fixed position here, offset from the right edge by its first
	// argument. It is shown only when the application reports an editor.
	mButtonTable[TRxAppButton.OPTIONS_MOVE_EDIT] = new RxGUICtrlButton(1, 0, -104, 32, 96, 32, lStyle, "EDIT", false, RxGUICtrlButton.TButtonAnimation.SHRINK, HandleClickEdit);
	if(!RxApplication.HasEditor)
		mButtonTable[TRxAppButton.OPTIONS_MOVE_EDIT].Hide();

	mTimeSlider = new RxGUIHorizontalSlider(0, 0, 0, 0, 32, 32, string.Empty, 0.0f, 0.0f, 1.0f);
	// Mask rectangles are enabled on every button and on the slider after all of them are created.
	foreach(KeyValuePair<TRxAppButton, RxGUICtrlButton> lButton in mButtonTable)
	{
		lButton.Value.EnableMaskRect();
	}
	mTimeSlider.EnableMaskRect();
}
	
	/// <summary>
	/// The first state. The move id comes from the application database's current selection. The
	/// menu bar must exist before ViewerUpdateLayout sets its title and reads its ViewRect, and
	/// ViewerStart must fill mButtonTable before the layout indexes it.
	/// </summary>
	int Init(RxState pState, float pTime)
	{
		mMoveId = RxApplication.mThis.mDatabase.mSelectedMoveId;
		IOSStartMenuBar();
		ViewerStart();
		ViewerUpdateLayout();
		pState.Next();
		return 0;
	}

int GotoMenu(RxState pState, float pTime)
{
	mManager.Goto("RxHandlerMenuPage");
	return 0;
}
	
	/// <summary>
	/// StateNext and StateWait do nothing, so a state using them stays until its GUI handler (for
	/// example a fade calling RequestNext) or an outside Goto moves it on.
	/// </summary>
	int StateNext(RxState pState, float pTime)
	{
		return 0;
	}
	
	int StateWait(RxState pState, float pTime)
	{
		return 0;
	}
	
	int StateGotoReLoadMoveInfo(RxState pState, float pTime)
	{
		mStates.Goto("ReLoadMoveInfo");
		return 0;
	}
	
	/// <summary>
	/// Reads the move id from the "MID" application parameter, with -1 as the default. A missing
	/// parameter ends the application through FatalExit.
	/// </summary>
	int LoadMoveInfo(RxState pState, float pTime)
	{
		mMoveId = RxConversion.ExtractIntParam(RxApplication.Parameters, "MID", -1);
		Debug.Log("****RxHandler get info (" + mMoveId + ") *****");
		if(mMoveId != -1)
		{
			mMoveInfo.Load(mMoveId);
			pState.Next();
		}
		else
		{
			RxApplication.FatalExit("illegal move id:" + mMoveId);
		}
		return 0;
	}
	
	/// <summary>
	/// Polls each frame until the move handler reports its data loaded, then moves on.
	/// </summary>
	int WaitLoadMoveInfo(RxState pState, float pTime)
	{
		if(mMoveId != -1 && mMoveInfo.IsLoaded())
		{
			pState.Next();
		}
		return 0;
	}
	
	/// <summary>
	/// Registered as "IOSViewer", the entry that ShowMoveIdForced uses. It makes the camera visible
	/// before restarting the load chain at ReLoadMoveInfo.
	/// </summary>
	int GotoReLoadMoveInfo(RxState pState, float pTime)
	{
		RxApplication.mCamera.Show();
		pState.Goto("ReLoadMoveInfo");
		return 0;
	}
	
	int ReLoadMoveInfo(RxState pState, float pTime)
	{
		if(mMoveId != -1)
		{
			mMoveInfo.Load(mMoveId);
			pState.Next();
		}
		else
		{
			RxApplication.FatalExit("illegal move id:" + mMoveId);
		}
		return 0;
	}

	/// <summary>
	/// Advances to the wait state both while a download is in progress and when it is already done
	/// without failure. If no download manager exists, or the download is ready but failed, the
	/// wait is skipped and the bundle is loaded directly.
	/// </summary>
	int DownloadMoveAsset(RxState pState, float pTime)
	{
		if(RxMoveDownloadMgr.mThis != null)
		{
			RxMoveDownloadMgr.mThis.StartDownload(mMoveId);
			if(!RxMoveDownloadMgr.mThis.isReady)
			{
				pState.Next();
				return 0;
			}
			else if(!RxMoveDownloadMgr.mThis.hasFailed)
			{
				pState.Next();
				return 0;
			}
		}
		pState.Goto("ReLoadMoveAssetBundle");
		return 0;
	}

	/// <summary>
	/// With no download manager this state never advances. If the download is both ready and
	/// failed, Next is issued first and the DisplayError Goto second.
	/// </summary>
	int WaitDownloadMoveAsset(RxState pState, float pTime)
	{
		if(RxMoveDownloadMgr.mThis != null)
		{
			if(RxMoveDownloadMgr.mThis.isReady)
			{
				pState.Next();
			}
			if(RxMoveDownloadMgr.mThis.hasFailed)
			{
				pState.Goto("DisplayError");
			}
		}
		return 0;
	}

	/// <summary>
	/// Raises the menu page's internet-error flag and then continues to DisplayError.1, which
	/// closes the viewer.
	/// </summary>
	int StateDisplayError(RxState pState, float pTime)
	{
		RxHandlerMenuPage.mShowInternetError = true;
		pState.Next();
		return 0;
	}

	int OnGUIStateDisplayError(RxState pState, float pTime)
	{
		return 0;
	}
	
	int StateGotoCloseViewer(RxState pState, float pTime)
	{
		pState.Goto("IOSViewerClose");
		return 0;
	}
	
	
	/// <summary>
	/// The "Move" user string selects the move branch of HandleAssetBundleCallBack.
	/// </summary>
	int LoadMoveAssetBundle(RxState pState, float pTime)
	{
		RxApplication.SetInitMessage("Init loading..");
		string lURLStr = mMoveInfo.GetUnity3dURLStr();
		LoadAssetBundle(lURLStr, "Move");
		pState.Next();
		return 0;
	}
	
	int WaitLoadMoveAssetBundle(RxState pState, float pTime)
	{
		if(mRequest != null)
		{
			// Adding 0.5 before the int cast rounds to the nearest percent. A progress of 0.456
			// gives 45.6 + 0.5 = 46.1, shown as 46%.
			int lProgress = (int)(100.0f * mRequest.progress + 0.5f);
			RxApplication.SetInitMessage("Loading move " + lProgress + "%");
		}
		if(mAssetBundleFinished)
		{
			if(!mAssetBundleError)
				pState.Next();
			else
			{
				RxApplication.FatalExit(" error : loading failed [" + mMoveInfo.GetUnity3dURLStr() + "]");
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Waits until the named ball holder exists with an RxBallUpdater component. The move's ball
	/// scale is applied only when it is positive; otherwise the ball keeps its own scale.
	/// </summary>
	int InitBallObject(RxState pState, float pTime)
	{
		mBallObject = SetBallObject("StandardBallObject", mMoveInfo.mBall1NameStr);
		if(mBallObject != null)
		{
			if(mMoveInfo != null && mMoveInfo.mBallScale > 0.0f)
			{
				mBallObject.SetScale(mMoveInfo.mBallScale);
			}
			pState.Next();
		}
		return 0;
	}
	
	int InitBallObject2(RxState pState, float pTime)
	{
		mBallObject2 = SetBallObject("StandardBallObject2", mMoveInfo.mBall2NameStr);
		if(mBallObject2 != null)
		{
			if(mMoveInfo != null && mMoveInfo.mBallScale > 0.0f)
			{
				mBallObject2.SetScale(mMoveInfo.mBallScale);
			}
			pState.Next();
		}
		return 0;
	}
	
	int InitPlayerObject(RxState pState, float pTime)
	{
		// Walk lines are switched off for every newly loaded move.
		mShowBipWalkLine = 0;
		if(mMoveObject != null && mPlayerObject != null)
		{
			// Meshes are tried from high to low quality: when SetQualityMesh("High") returns 0,
			// "Med" is tried, and when that also returns 0, "Low" is used.
			if(mPlayerObject.SetQualityMesh("High") == 0)
			{
				if(mPlayerObject.SetQualityMesh("Med") == 0)
				{
					mPlayerObject.SetQualityMesh("Low");
				}
			}
			// Playback is limited to the move's start and end times and starts at speed 0 and time
			// 0. StateStartAnimation later starts it.
			mPlayerObject.SetAnimationMode((int)RxSkinnedMeshObject.TAnimationMode.PLAY_BEGIN_END);
			mPlayerObject.SetAnimationBeginEnd(mMoveInfo.mStartTime, mMoveInfo.mEndTime);
			mPlayerObject.SetAnimationSpeed(0.0f);
			SetAnimTime(0.0f, true);
		}
		
		// The state advances only once both the player object and the application camera exist.
		// The transform is inverted before the camera targets the skeleton root.
		if(mPlayerObject != null)
		{
			mCamera = RxApplication.RxCamera;
			if (mCamera != null)
			{
				mPlayerObject.InvertTransform();
				mCamera.SetTarget(mPlayerObject.GetBipTransform());
				RxApplication.SetInitMessage("Loading Player Textures..");
				pState.Next();
			}
		}
		return 0;
	}
	
	int LoadBkgAssetBundle(RxState pState, float pTime)
	{
		RxApplication.SetInitMessage("Loading Background..");
		// In the street-style edition, an active scene object named "Paris" counts as the
		// background already, so no bundle is requested.
		if(RxApplication.IsStreetStyleEdition)
		{
			Debug.LogWarning("Loading Background..");
			GameObject lBkgObject = GameObject.Find("Paris");
			if(lBkgObject != null)
			{
				if(lBkgObject.activeSelf)
				{
					pState.Next();
					return 0;
				}
			}
		}
		if(Application.isWebPlayer || Application.isEditor || RxApplication.IsWindowsExe)
		{
			// A new background is requested only when none is loaded at the chosen index yet.
			// Backgrounds already loaded are reused by index.
			if(mBkgList.Count <= mBkgIndex)
			{
				RxHTTPRequester.LoadAssetBundleRequest(RxApplication.mThis, "Bkg Request", mWebBkgURLStrs[mBkgIndex], HandleAssetBundleCallBack);
			}
		}
		else
		{
			if(mBkgList.Count <= mBkgIndex)
			{
				RxHTTPRequester.LoadAssetBundleRequest(RxApplication.mThis, "Bkg Request", miPhoneBkgURLStrs[mBkgIndex], HandleAssetBundleCallBack);
			}
		}
		// Switching to another background fades, keeping the scene visible. The very first
		// background blacks the screen out instead, because nothing is there to show.
		if(mBkgList.Count > 0)
		{
			RxApplication.SetFade(true);
		}
		else
		{
			RxApplication.SetBlackOut(true);
		}
		Debug.LogWarning("Loading Background..");
		// The RxAds component is added by name to the stadium object, but only while that object
		// is active.
		GameObject lStadiumObject = GameObject.Find("SoccerLeague Stadion");
		if(lStadiumObject != null)
		{
			if(lStadiumObject.activeSelf)
			{
				Debug.LogWarning ("Adding script to scene .....");
				lStadiumObject.AddComponent("RxAds");
			}
		}
		pState.Next();
		return 0;
	}
	
	/// <summary>
	/// Waits on mBkgList rather than on the request flags. A failed background request leaves the
	/// list short, so this state keeps waiting.
	/// </summary>
	int WaitLoadBkgAssetBundle(RxState pState, float pTime)
	{
		RxApplication.SetInitMessage("Loading Background....");
		if(mBkgList.Count > mBkgIndex)
		{
			if(mBkgList[mBkgIndex] != null)
			{
				pState.Next();
				SetBkgVisibility();
				RxApplication.SetFade(false);
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Waits for the player mesh to finish loading. If the move is showing steps, it jumps straight
	/// to HandleFindStepsState; otherwise Next continues to ReInitCamera and StartAnimation.
	/// </summary>
	int FinishLoadBkgAssetBundle(RxState pState, float pTime)
	{
		if(mPlayerObject.GetObjectState() >= (int)RxSkinnedMeshObject.TStates.STATE_DONE_LOADING)
		{
			RxApplication.SetBlackOut(false);
			RxApplication.SetInitMessage(string.Empty);
			if(mMoveInfo.IsShowingSteps())
				pState.Goto("HandleFindStepsState");
			else
				pState.Next();
		}
		else
		{
			RxApplication.SetInitMessage("Waiting for object (" + mPlayerObject.GetObjectState() + ")");
		}
		return 0;
	}
	
	/// <summary>
	/// Lowers the quality level, puts the camera into its view state, aims it through UpdateCamera
	/// and rebuilds the "n/total" camera label.
	/// </summary>
	int InitCamera(RxState pState, float pTime)
	{
		QualitySettings.SetQualityLevel(0);
		RxApplication.mCamera.Show();
		RxApplication.mCamera.SetStateView();
		UpdateCamera();
		UpdateCameraSelection();
		pState.Next();
		return 0;
	}
	
	int ExitCamera(RxState pState, float pTime)
	{
		if(mCamera != null)
		{
			mCamera.SetStateIdle();
		}
		RxApplication.mCamera.Hide();
		pState.Next();
		return 0;
	}
	
	/// <summary>
	/// The layout runs again here because the move is now loaded, so the linked-move buttons and
	/// title match it. Stop followed by Play rewinds to 0 and starts at normal speed, and clearing
	/// mStartPlay keeps InitStepsState from restarting playback.
	/// </summary>
	int StateStartAnimation(RxState pState, float pTime)
	{
		ViewerUpdateLayout();
		HandleClickStop(null);
		HandleClickPlay(null);
		mStartPlay = false;
		mWasStepByStep = false;
		pState.Next();
		return 0;
	}

	/// <summary>
	/// The per-frame handler of the main viewing state. On non-mobile layouts the info button's
	/// highlight follows HasVoice. The move handler is updated with the frame time, not the
	/// animation time.
	/// </summary>
	int HandleNormalState(RxState pState, float pTime)
	{
		mButtonTable[TRxAppButton.CAMERA_SELECT].Text = CameraIdStr;
		TRxAppLayout lLayout = RxApplication.DeterminePlatformLayOut();
		switch(lLayout)
		{
		case TRxAppLayout.IPAD:
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_TABLET:
		case TRxAppLayout.ANDROID_MOBILE:
			break;
		default:
			if(mButtonTable.ContainsKey(TRxAppButton.OPTIONS_MOVE_INFO))
			{
				if(HasVoice())
				{
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Active = true;
				}
				else
				{
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Active = false;
				}
			}
			break;
		}
		foreach(KeyValuePair<TRxAppButton, RxGUICtrlButton> lButton in mButtonTable)
		{
			RxGUICtrlButton l = lButton.Value;
			if(l != null)
			{
				l.Update();
			}
		}
		mMoveInfo.Update(pTime);
		// H toggles movie mode, which hides all GUI in OnGUIStateNormal, but only in the Windows
		// build. Return shows the next move only in the editor, and Escape starts the closing
		// chain on every platform.
		if(Input.GetKeyUp(KeyCode.H) && RxApplication.IsWindowsExe)
			mMovieMode = !mMovieMode;
		if(Input.GetKeyUp(KeyCode.Return) && RxApplication.IsEditor)
			HandleNextMove(null);
		if(Input.GetKeyUp(KeyCode.Escape)) 
			HandleClickQuit(null);
		return 0;
	}

int GotoHandleNormalState(RxState pState, float pTime)
{
	RxApplication.SetInitMessage("");
	pState.Goto("HandleNormalState");
	return 0;
}

int StateSaveShowTime(RxState pState, float pTime)
{
	RxMoveDatabase.EndViewTime();
	pState.Next();
	return 0;
}
	
int StateCloseWindows(RxState pState, float pTime)
{
	QualitySettings.SetQualityLevel(0);
	CloseDescription();
	CloseSteps();
	pState.Next();
	return 0;
}
	
	/// <summary>
	/// Releases the move: the instantiated object is destroyed, its bundle is unloaded together
	/// with its loaded assets, and the player component reference is dropped. mMoveId is kept, so
	/// the same move can be reloaded.
	/// </summary>
	int UnloadMoveInfo(RxState pState, float pTime)
	{
		mMoveInfo.ShowSteps(false);
		if (mMoveObject != null)
		{
			GameObject.DestroyImmediate(mMoveObject);
			mMoveObject = null;
		}
		if(mMoveAssetBundle != null)
		{
			mMoveAssetBundle.Unload(true);
			mMoveAssetBundle = null;
		}
		if(mPlayerObject != null)
		{
			mPlayerObject = null;
		}
		pState.Next();
		return 0;
	}

	/// <summary>
	/// With steps, the animation is rewound, the step display is shown and playback runs at 1.0.
	/// mWasStepByStep lets OnGUIStateSteps reset the controls once the steps complete. Without
	/// steps, the animation is rewound, stopped and returned to normal viewing.
	/// </summary>
	int InitStepsState(RxState pState, float pTime)
	{
		if(mMoveInfo.HasSteps())
		{
			SetAnimTime(0.0f, true);
			mMoveInfo.ShowSteps(true);
			SetPlaySpeed(1.0f);
			if(mStartPlay)
			{
				HandleClickStop(null);
				HandleClickPlay(null);
				mStartPlay = false;
			}
			mWasStepByStep = true;
			pState.Next();
		}
		else
		{
			SetAnimTime(0.0f, true);
			mMoveInfo.ShowSteps(false);
			SetPlaySpeed(0.0f);
			pState.Goto("HandleNormalState");
		}
		return 0;
	}

	/// <summary>
	/// Drives the move handler with the animation time. When the step at that time is no longer
	/// active, playback pauses and the chain moves to HandleResumeStepsState. From 0.98 normalized
	/// time onward, the step sequence ends.
	/// </summary>
	int HandleFindStepsState(RxState pState, float pTime)
	{
		float lTime = GetAnimTime();
		mMoveInfo.Update(lTime);
		RxStepInfo2 lStep = mMoveInfo.GetStep(lTime);
		if(lStep != null)
		{
			if(!lStep.IsActive(lTime))
			{
				Pause();
				pState.Next();
			}
		}
		if(GetAnimTime() >= 0.98f)
		{
			pState.Goto("ExitStepsState");
		}
		return 0;
	}
	
	/// <summary>
	/// Waits until playback resumes, which happens when the user presses Continue or a speed
	/// button, and then goes back to finding the next step. The same 0.98 end check applies here.
	/// </summary>
	int HandleResumeStepsState(RxState pState, float pTime)
	{
		float lTime = GetAnimTime();
		mMoveInfo.Update(lTime);
		if(IsPlaying())
		{
			pState.Goto("HandleFindStepsState");
		}
		if(GetAnimTime() >= 0.98f)
		{
			pState.Goto("ExitStepsState");
		}
		return 0;
	}

	/// <summary>
	/// Hides the steps and restarts normal playback. HandleNormalState is entered through Request
	/// rather than Goto.
	/// </summary>
	int ExitStepsState(RxState pState, float pTime)
	{
		mMoveInfo.ShowSteps(false);
		HandleClickPlay(null);
		pState.Request("HandleNormalState");
		return 0;
	}
	
	int FadeOut(RxState pState, float pTime)
	{
		Debug.Log("Viewer State." + pState.mNameStr);
		pState.Next();
		return 0;
	}
	
	int FadeIn(RxState pState, float pTime)
	{
		Debug.Log("Viewer State." + pState.mNameStr);
		pState.Next();
		return 0;
	}
	
	/// <summary>
	/// Waits while the application's own state list is in any of its fade states, then moves on.
	/// </summary>
	int WaitFade(RxState pState, float pTime)
	{
		switch(RxApplication.mStates.GetCurrentState())
		{
		case "StateInitFadeIn":
		case "StateWaitFadeIn":
		case "StateInitFadeOut":
		case "StateWaitFadeOut":
			break;
		default:
			pState.Next();
			break;
		}
		return 0;
	}
	
	int BlackOut(RxState pState, float pTime)
	{
		RxApplication.SetBlackOut(true);
		pState.Next();
		return 0;
	}
	
	int OnGUIStateBlank(RxState pState, float pTime)
	{
		FendaRoGUI.DrawBlackScreen(1.0f);
		return 0;
	}
	
	/// <summary>
	/// The normal GUI is drawn first and then covered by a black overlay whose strength falls with
	/// time. The fraction is the time active divided by FADE_DURATION, clamped to 0..1; after 0.25
	/// s the fraction is 0.5 and the overlay is half strength. At 1 the state asks for its
	/// successor.
	/// </summary>
	int OnGUIStateFadeIn(RxState pState, float pTime)
	{
		OnGUIStateNormal(pState, pTime);
		float lP =  Mathf.Clamp01(pState.GetTimeActive()/FADE_DURATION);
		FendaRoGUI.DrawBlackScreen(1.0f - lP);
		if(lP >= 1.0f)
			pState.RequestNext();
		return 0;
	}
	
	/// <summary>
	/// The mirror of the fade-in: the overlay grows from clear to full black over FADE_DURATION,
	/// then the next state is requested. The ReLoad and closing chains use it.
	/// </summary>
	int OnGUIStateFadeOut(RxState pState, float pTime)
	{
		OnGUIStateNormal(pState, pTime);
		float lP =  Mathf.Clamp01(pState.GetTimeActive()/FADE_DURATION);
		FendaRoGUI.DrawBlackScreen(lP);
		if(lP >= 1.0f)
			pState.RequestNext();
		return 0;
	}

	int OnGUIStateNormal(RxState pState, float pTime)
	{
		if(!mMovieMode)
		{
			DrawTitle();
			foreach(KeyValuePair<TRxAppButton, RxGUICtrlButton> lButton in mButtonTable)
			{
				RxGUICtrlButton l = lButton.Value;
				if(l != null)
				{
					l.Draw();
				}
			}
			if (mTimeSlider != null)
			{
				// The slider returns a time, and a value above 1 wraps by subtracting 1 once; for
				// example, 1.2 becomes 0.2. The animation time is set only when the slider value
				// differs, so an idle slider does not fight the running animation.
				float lTime = mTimeSlider.Draw(GetAnimTime());
				if (lTime > 1.0f)
					lTime -= 1.0f;
				if (lTime != GetAnimTime())
				{
					SetAnimTime(lTime, false);
				}
			}
		}
		// The slider scale follows the animation duration every frame, even in movie mode.
		mTimeSlider.SetScale(GetAnimDuration());
		
		mMoveInfo.OnGUI(pTime);

		// When the current move is found in the move database, the total view time is drawn near
		// the top right corner, 130 pixels in from the right edge.
		RxMoveInfo lRxMove = RxMoveDatabase.mThis.GetMove(mMoveId);
		if(lRxMove != null)
		{
			GUIStyle lStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabel);
			lStyle.alignment = TextAnchor.MiddleCenter;
			// Time Tracking***************************
			GUI.Label(new Rect(FendaRoGUI.screen.width-130, 0, 100, 56), RxTools.ConvertToDateTimeString(RxMoveDatabase.totalViewTimeDuration()), lStyle);

		}

		return 0;
	}
	
	/// <summary>
	/// A GUI handler for the steps flow. Once the move handler reports the steps completed after a
	/// step-by-step run, the controls are reset to normal playback once, and both flags are cleared
	/// so that it does not repeat.
	/// </summary>
	int OnGUIStateSteps(RxState pState, float pTime)
	{
		mButtonTable[TRxAppButton.CAMERA_SELECT].Text = CameraIdStr;
		if(mMoveInfo != null && mMoveInfo.StepsCompleted && mWasStepByStep)
		{
			ViewerResetMovieControls();
			mMoveInfo.StepsCompleted = false;
			mWasStepByStep = false;
		}
		TRxAppLayout lLayout = RxApplication.DeterminePlatformLayOut();
		switch(lLayout)
		{
		case TRxAppLayout.IPAD:
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_TABLET:
		case TRxAppLayout.ANDROID_MOBILE:
			break;
		default:
			if(mButtonTable.ContainsKey(TRxAppButton.OPTIONS_MOVE_INFO))
			{
				if(HasVoice())
				{
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Active = true;
				}
				else
				{
					mButtonTable[TRxAppButton.OPTIONS_MOVE_INFO].Active = false;
				}
			}
			break;
		}
		foreach(KeyValuePair<TRxAppButton, RxGUICtrlButton> lButton in mButtonTable)
		{
			RxGUICtrlButton l = lButton.Value;
			if(l != null)
			{
				l.Update();
			}
		}
		mTimeSlider.SetScale(GetAnimDuration());
		if(Input.GetKeyUp(KeyCode.H) && RxApplication.IsWindowsExe)
			mMovieMode = !mMovieMode;
		if(Input.GetKeyUp(KeyCode.Return) && RxApplication.IsEditor)
			HandleNextMove(null);
		if(Input.GetKeyUp(KeyCode.Escape)) 
			HandleClickQuit(null);
		return 0;
	}
	
	// ######################################################################
	// member functions
	// ######################################################################
	
	
	void InitStates()
	{
		// States are added in chain order: each handler's Next is laid out to move to the entry
		// registered after it. Numbered names such as "IOSViewerClose.1" to ".5" continue their
		// base state. The load chain runs from ReLoadMoveInfo to ReLoadFadeIn; HandleNormalState
		// and the step states are the interactive part.
		mStates = new RxStateList("RxMenuHandlerPage");
		mStates.Add("Init", Init, OnGUIStateBlank);
		
		mStates.Add("ReLoadMoveInfo", ReLoadMoveInfo, OnGUIStateBlank);
		mStates.Add("WaitReloadLoadMoveInfo", WaitLoadMoveInfo, OnGUIStateBlank);
		mStates.Add("DownloadMoveAsset", DownloadMoveAsset, OnGUIStateBlank);
		mStates.Add("WaitDownloadMoveAsset", WaitDownloadMoveAsset, OnGUIStateBlank);
		
		mStates.Add("ReLoadMoveAssetBundle", LoadMoveAssetBundle, OnGUIStateBlank);
		mStates.Add("WaitReLoadMoveAssetBundle", WaitLoadMoveAssetBundle, OnGUIStateBlank);
		
		mStates.Add("ReInitBallObject", InitBallObject, OnGUIStateBlank);
		mStates.Add("ReInitBallObject2", InitBallObject2, OnGUIStateBlank);
		
		mStates.Add("ReInitPlayerObject", InitPlayerObject, OnGUIStateBlank);
		mStates.Add("LoadBkgAssetBundle", LoadBkgAssetBundle, OnGUIStateBlank);
		mStates.Add("WaitLoadBkgAssetBundle", WaitLoadBkgAssetBundle, OnGUIStateBlank);
		mStates.Add("FinishLoadBkgAssetBundle", FinishLoadBkgAssetBundle, OnGUIStateBlank);
		
		mStates.Add("ReInitCamera", InitCamera, OnGUIStateBlank);
		
		mStates.Add("StartAnimation", StateStartAnimation, OnGUIStateBlank);
		mStates.Add("ReLoadFadeIn", StateWait, OnGUIStateFadeIn);
		
		// Handle viewer state
		mStates.Add("HandleNormalState", HandleNormalState, OnGUIStateNormal);
		
		mStates.Add("InitStepsState", InitStepsState, OnGUIStateNormal);
		mStates.Add("HandleFindStepsState", HandleFindStepsState, OnGUIStateNormal);
		mStates.Add("HandleResumeStepsState", HandleResumeStepsState, OnGUIStateNormal);
		mStates.Add("ExitStepsState", ExitStepsState, OnGUIStateNormal);
		
		// ShowMoveIdForced enters the chain here and restarts it from ReLoadMoveInfo, whatever
		// state the viewer is in.
		mStates.Add("IOSViewer", GotoReLoadMoveInfo, OnGUIStateBlank);
		
		// Closing chain: close the panels, fade out, save the view time, hide the camera, unload
		// the move and switch to the menu page.
		mStates.Add("IOSViewerClose", StateCloseWindows, OnGUIStateNormal);
		mStates.Add("IOSViewerClose.1", StateWait, OnGUIStateFadeOut);
		mStates.Add("IOSViewerClose.2", StateSaveShowTime, OnGUIStateBlank);
		mStates.Add("IOSViewerClose.3", ExitCamera, OnGUIStateBlank);
		mStates.Add("IOSViewerClose.4", UnloadMoveInfo, OnGUIStateBlank);
		mStates.Add("IOSViewerClose.5", GotoMenu, OnGUIStateBlank);
		
		// ShowMoveId enters here. It fades out over the current move, then ReLoad.1 restarts the
		// load chain with the new mMoveId. Backgrounds already in mBkgList are reused.
		mStates.Add("ReLoad", StateWait, OnGUIStateFadeOut);
		mStates.Add("ReLoad.1", StateGotoReLoadMoveInfo, OnGUIStateBlank);	
		mStates.Add("DisplayError", StateDisplayError, OnGUIStateDisplayError);	
		mStates.Add("DisplayError.1", StateGotoCloseViewer, OnGUIStateBlank);	

}

/// <summary>
/// Shared by the menu bar's back button, the Escape key and the error path. It starts the closing
/// chain directly.
/// </summary>
void HandleClickQuit(RxGUICtrlButton pThis)
{
	mStates.Goto("IOSViewerClose");
}
	
/// <summary>
/// The bar height is 48 on tablets and 10% of the screen height on phones; the web layouts keep the
/// current value. mMenuBarTop is static and created only once, so its height is fixed by the first
/// call. The back button's rectangle comes from the style's background texture, at 90% of its
/// height.
/// </summary>
public void IOSStartMenuBar()
{
	TRxAppLayout lLayout = RxApplication.DeterminePlatformLayOut();
	switch(lLayout)
	{
	case TRxAppLayout.WEBPLAYER:
	case TRxAppLayout.WEBPLAYER_COMPARE:
		break;
	case TRxAppLayout.IPAD:
	case TRxAppLayout.ANDROID_TABLET:
		mMenuBarTopHeight = 48.0f;
		break;
	case TRxAppLayout.IPHONE:
	case TRxAppLayout.ANDROID_MOBILE:
		mMenuBarTopHeight = FendaRoGUI.screen.height * 0.1f;
		break;
	case TRxAppLayout.IPHONE3:
		mMenuBarTopHeight = FendaRoGUI.screen.height * 0.1f;
		break;
	}
	
	if(mMenuBarTop == null)
		mMenuBarTop = new RxMenuBar(TextAnchor.UpperCenter, mMenuBarTopHeight);
	GUIStyle lStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuBarBackBtn);
	Rect lRect = new Rect(0, 0, lStyle.normal.background.width, lStyle.normal.background.height * 0.9f);
	mMenuBarTop.AddBackButton(lRect, string.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuBarBackBtn), HandleClickQuit);
}

void InitGUI()
{
}
	
	/// <summary>
	/// Handles both request types. mRequest is cleared and the finished flag set before the success
	/// check, so a failed request still ends the wait in WaitLoadMoveAssetBundle, which then sees
	/// the error flag.
	/// </summary>
	void HandleAssetBundleCallBack(bool pOk, string pUserDataStr, AssetBundle pBundle, byte[] pData)
	{
		mRequest = null;
		mAssetBundleFinished = true;
		if(!pOk || pBundle == null)
		{
			Debug.Log(pOk + ": Failed to load:" + pUserDataStr);
			mAssetBundleError = true;
			return;
		}
		mAssetBundleError = false;
		switch(pUserDataStr)
		{
		// The background is placed and scaled from the parallel arrays at mBkgIndex. It is
		// mirrored straight away when the camera is already mirrored, so it matches the current
		// footing. The bundle is renamed after the instantiated object and kept in
		// mAssetBundleList.
		case "Bkg Request":
			{
				GameObject lBkg;
				lBkg = (GameObject)UnityEngine.Object.Instantiate(pBundle.mainAsset);
				StripBkg(lBkg);
				mBkgList.Add(lBkg);
				mBkgList[mBkgIndex].transform.position = mBkgOffset[mBkgIndex];
				mBkgList[mBkgIndex].transform.localScale = mBkgScale[mBkgIndex];
				if(RxApplication.RxCamera.mMirror)
				{
					Debug.Log ("Mirroring bkg:"+ mBkgIndex);
					MirrorBkg(mBkgList[mBkgIndex]);
				}
				pBundle.name = lBkg.name;
				mAssetBundleList.Add(pBundle);
			}
			break;
		case "Move":
			{
				// The previous move object and its bundle are released before the new one is
				// instantiated, so only one move is loaded at a time.
				if (mMoveObject != null)
				{
					GameObject.DestroyImmediate(mMoveObject);
					mMoveObject = null;
				}
				if(mMoveAssetBundle != null)
				{
					mMoveAssetBundle.Unload(true);
					mMoveAssetBundle = null;
				}
				
				mMoveObject = (GameObject)UnityEngine.Object.Instantiate(pBundle.mainAsset);

				if (mMoveObject != null)
				{
					// The move object takes its position, Y rotation and scale from the move info.
					// The skinned mesh component added here becomes mPlayerObject, which the later
					// states wait on.
					mMoveObject.transform.position = new Vector3(mMoveInfo.mX, mMoveInfo.mY, mMoveInfo.mZ);
					mMoveObject.transform.Rotate(0.0f, mMoveInfo.mRotationY, 0.0f);
					mMoveObject.transform.localScale = new Vector3(mMoveInfo.mSX, mMoveInfo.mSY, mMoveInfo.mSZ);
					mPlayerObject = mMoveObject.AddComponent<RxSkinnedMeshObject>();
					mPlayerObject.SetPrimaryMesh("Footballer_High" + mMoveInfo.mPrimaryPlayerStr);
					// The "ball" node inside the move is hidden.
					GameObject lBall = mPlayerObject.FindObject("ball");
					if(lBall != null)
					{
						lBall.renderer.enabled = false;
					}
				}
				mMoveAssetBundle = pBundle;
			}
			break;
		}
	}
	
	// ##################################
	//  public functions
	// ##################################
	
	public RxCamera 		mCamera;
	public RxSkinnedMeshObject mPlayerObject;
	private GameObject 		mMoveObject;
	private RxBallUpdater	mBallObject;
	private RxBallUpdater	mBallObject2;
	private GameObject 		mBoardingObject;
	private int				mBoardingIndex;
	/// <summary>
	/// Index into the background arrays and mBkgList. It starts at 0, and ChangeBkg cycles it.
	/// </summary>
	private int				mBkgIndex;
	public RxMoveHandler2 mMoveInfo;
	private AssetBundle 	mMoveAssetBundle;

	/// <summary>
	/// 0 means walk lines are off, -1 means the lines of every player are shown, and a positive
	/// value selects a single player's line for SelectLine.
	/// </summary>
	public int				mShowBipWalkLine;
	public bool				mIsLeftFoot;
	public bool 			EditMode;

	/// <summary>
	/// Only one move bundle can load at a time; a second call while mRequest is set ends the
	/// application. The flags are reset before the request is issued, so the wait state cannot read
	/// stale results.
	/// </summary>
	public void LoadAssetBundle(string pURLStr, string pTypeStr)
	{
		if(mRequest != null)
		{
			RxApplication.FatalExit(" error : already loading assetbundle.. (" + pURLStr + ")");
			return; // lets wait this one
		}
		mAssetBundleFinished = false;
		mAssetBundleError = false;
		mRequest = RxHTTPRequester.LoadAssetBundleRequest(RxApplication.mThis, pTypeStr, pURLStr, HandleAssetBundleCallBack);
	}
	
	/// <summary>
	/// Stores the id as the last move id and enters the reload chain through "IOSViewer" without
	/// checking the current state, unlike ShowMoveId.
	/// </summary>
	public void ShowMoveIdForced(int pId)
	{
		if(mMoveInfo == null)
			return;
		mMoveId = pId;
		RxMoveDatabase.StoreLastMoveId(pId);
		Debug.Log("Save Last MoveId " + PlayerPrefs.GetInt("LastMoveId", -1) + ", loaded=" + RxMoveDatabase.lastMoveId);
		mStates.Goto("IOSViewer");
	}
	
	/// <summary>
	/// Acts only in HandleNormalState, so that a reload cannot start in the middle of loading or
	/// closing. In other states the request is logged and dropped.
	/// </summary>
	public void ShowMoveId(int pId)
	{
		if(mMoveInfo == null)
			return;
		if(mStates.IsState("HandleNormalState"))
		{
			mMoveId = pId;
			mStates.Goto("ReLoad");
		}
		else
		{
			Debug.LogError("Ignoring request, cause current state state:" + mStates.GetCurrentState());
		}
	}
	
	/// <summary>
	/// Returns null when the named holder object or its RxBallUpdater component is missing, which
	/// keeps InitBallObject waiting. The node found by name is passed to SetSphere even when it was
	/// not found.
	/// </summary>
	RxBallUpdater SetBallObject(string pName, string pNodeName)
	{
		RxBallUpdater lBallObject = null;
		
		GameObject lObject = GameObject.Find(pName);
		if (lObject != null)
		{
			GameObject lNodeObject = GameObject.Find(pNodeName);
			
			lBallObject = lObject.GetComponent<RxBallUpdater>();
			if (lBallObject != null)
			{
				lBallObject.SetSphere(lNodeObject);
			}
		}
		return lBallObject;
	}
	
	/// <summary>
	/// Flipping the foot mirrors the camera, backgrounds and player through MirrorCamera. The ad
	/// object, when present, switches to its mirrored or normal ad to match.
	/// </summary>
	public void ChangeFooting()
	{
		mIsLeftFoot = !mIsLeftFoot;
		MirrorCamera();
		if(mIsLeftFoot)
		{
			if(RxAds.mThis != null)
			{
				RxAds.mThis.UpdateMirrorAd();
			}
		}
		else
		{
			if(RxAds.mThis != null)
			{
				RxAds.mThis.UpdateAd();
			}
		}
	}
	
	#region ANIM_CONTROL
	// ****************************************
	// TIME CONTROL
	public float GetAnimDuration()
	{
		// Without a player object, the duration defaults to 1.0 and the time to 0. This keeps the
		// slider and the step clamps in range before a move is loaded.
		if (mPlayerObject != null)
		{
			return mPlayerObject.GetNormalizedAnimationDuration ();
		}
		return 1.0f;
	}	
	
	// ------------------------------------------------		
	public float GetAnimRealNormTime()
	{
		if (mPlayerObject != null)
		{
			return mPlayerObject.GetAnimationTime ();
		}
		return 0;
	}		
	
	// ------------------------------------------------
	public float GetAnimTime ()
	{
		if (mPlayerObject != null)
		{
			return mPlayerObject.GetNormalizedAnimationTime ();
		}
		return 0;
	}
	
	// ------------------------------------------------
	public void SetAnimTime (float pTime, bool pResetFlag)
	{
		if (mPlayerObject != null)
		{
			mPlayerObject.SetNormalizedAnimationTime(pTime);
		}			
	}		
	#endregion ANIM_CONTROL
	
	// ----------------------------------------
	float mPlaySpeedTime = 0;
	float mOldPlaySpeed	 = 1;
	
	/// <summary>
	/// Without a player object this method does nothing, so IsPlaying keeps its previous answer.
	/// Every positive speed is also remembered in mOldPlaySpeed for UnPause.
	/// </summary>
	public void SetPlaySpeed(float pSpeed)
	{			
		if(mPlayerObject != null)
		{
			mPlaySpeedTime = pSpeed;
					
			if(mPlaySpeedTime > 0.0f)
			{	
				mOldPlaySpeed = mPlaySpeedTime;
			}
       	    
			mPlayerObject.SetAnimationSpeed(pSpeed);
		}
	}
	
	TRxPlayerSpeed mPlaySpeed = TRxPlayerSpeed.NORMAL;
    
	/// <summary>
	/// Playing means that the last speed set was positive. It reflects what this page asked for,
	/// not the animation's own state.
	/// </summary>
	public bool IsPlaying()
	{
		return (mPlaySpeedTime > 0.0f);
	}
	
	
	// ----------------------------------------
	public void TogglePlayer()
	{
		if(IsPlaying())
		{
			Pause();
		}
		else
		{
			UnPause();
		}
	}
	
	/// <summary>
	/// Remembers the current non-zero speed before stopping, so that UnPause brings it back.
	/// Pausing at 0.5 and unpausing resumes at 0.5.
	/// </summary>
	public void Pause()
	{
		if(mPlaySpeedTime != 0)
		{
			mOldPlaySpeed = mPlaySpeedTime;
		}
		
		SetPlaySpeed(0.0f);
	}
	
	public void UnPause()
	{
		SetPlaySpeed(mOldPlaySpeed);
	}
	
	// ----------------------------------------
	public void ChangeShirt()
	{
		if(mPlayerObject != null)
		{
			mPlayerObject.mObject.ToggleTextureId();
		}
	}
	
	public void SetStepsOnOff(bool pOnOff)
	{
		if(mMoveInfo == null)
			return;
		Debug.LogError("SetStepsOnOff:" + pOnOff);
		if(pOnOff)
		{
			mStates.Goto("InitStepsState");
		}
		else
		{
			mStates.Goto("ExitStepsState");
		}
	}
	
	/// <summary>
	/// Normal viewing and ExitStepsState both go to InitStepsState, and the two step states go to
	/// ExitStepsState. Any other state is only logged.
	/// </summary>
	public void ToggleSteps()
	{
		if(mMoveInfo == null)
			return;
		if(mStates.IsState("HandleNormalState"))
		{
			mStates.Goto("InitStepsState");
		}
		else if(mStates.IsState("ExitStepsState"))
		{
			mStates.Goto("InitStepsState");
		}
		else if(mStates.IsState("HandleFindStepsState") || mStates.IsState("HandleResumeStepsState"))
		{
			Debug.LogWarning("Handler toggles steps - ExitStepsState, current state = " + mStates.GetCurrentState());
			mStates.Goto("ExitStepsState");
		}
		else
		{
			Debug.LogError("Unknown steps state:" + mStates.GetCurrentState());
		}
	}
	
	public void CloseSteps()
	{
		mMoveInfo.ShowSteps(false);
	}
	
	/// <summary>
	/// True only while one of the two step-driving states is current.
	/// </summary>
	public bool StepsActive()
	{
		if(mMoveInfo == null)
			return false;
		if(!mStates.IsState("HandleNormalState"))
		{
			if(mStates.IsState("HandleFindStepsState") || mStates.IsState("HandleResumeStepsState"))
				return true;
		}
		return false;
	}
	
	public bool ViewerActive()
	{
		if(mMoveInfo == null)
			return false;
		return (mStates.IsState("HandleNormalState"));
	}
	
	public bool HasDesc()
	{
		return (mMoveInfo != null)? mMoveInfo.HasDesc():false;
	}
	
	public bool HasVoice()
	{
		return (mMoveInfo != null)? mMoveInfo.HasVoice():false;
	}
	
	public void ToggleDescription()
	{
		if(mMoveInfo == null)
			return;
		mMoveInfo.ToggleDescription();
	}
	
	/// <summary>
	/// A y of -1000 marks a position that has not been captured yet. ToggleEditMode checks it
	/// before it first swaps camera positions.
	/// </summary>
	private Vector3 mEditCamPos = new Vector3(0, -1000, 0);
	private Vector3 mEditCamTarget = new Vector3(0, -1000, 0);
	private Vector3 mViewCamPos = new Vector3(0, -1000, 0);
	private Vector3 mViewCamTarget = new Vector3(0, -1000, 0);
	
	/// <summary>
	/// Keeps two camera poses and swaps between them. Entering edit mode for the first time places
	/// the edit camera 15 units above the current view and turns on bird's-eye view. Leaving
	/// restores the saved view pose and turns bird's-eye view off unless BIRDSEYE is the selected
	/// target.
	/// </summary>
	public void ToggleEditMode()
	{
		if(EditMode)
		{
			if(mViewCamPos.y <= -1000 || mViewCamTarget.y <= -1000)
			{
				mViewCamPos = mCamera.mPosition;
				mViewCamTarget = mCamera.mCurrentTarget;
			}
			mEditCamPos = mCamera.mPosition;
			mEditCamTarget = mCamera.mCurrentTarget;
			mCamera.mPosition = mViewCamPos;
			mCamera.mCurrentTarget = mViewCamTarget;
			if(mCamera.BirdsEyeView && mCameraTarget != TCameraTargetType.BIRDSEYE)
				mCamera.ToggleBirdsEyeView();
		}
		
		else
		{
			if(mEditCamPos.y <= -1000 || mEditCamTarget.y <= -1000)
			{
				mEditCamPos = mCamera.mPosition + new Vector3(0, 15, 0);
				mEditCamTarget = mCamera.mCurrentTarget;
			}
			mViewCamPos = mCamera.mPosition;
			mViewCamTarget = mCamera.mCurrentTarget;
			mCamera.mPosition = mEditCamPos;
			mCamera.mCurrentTarget = mEditCamTarget;
			if(!mCamera.BirdsEyeView)
				mCamera.ToggleBirdsEyeView();
		}
		EditMode = !EditMode;
	}
	
	public void CloseDescription()
	{
		if(mMoveInfo == null)
			return;
		mMoveInfo.CloseDescription();
	}
	
	/// <summary>
	/// Only the background at mBkgIndex keeps its renderers enabled. Shadows are turned off
	/// everywhere, except that renderers using the grass materials both cast and receive them. The
	/// boarding object is shown only when its own background is the current one.
	/// </summary>
	public void SetBkgVisibility()
	{
		int ix = 0;
		foreach(GameObject lObject in mBkgList)
		{
			Debug.Log ("*****************I=" + ix + ".mBkgIndex=" + mBkgIndex);
			MeshRenderer[] lRendererList = lObject.GetComponentsInChildren<MeshRenderer>();
			for (int i=0; i<lRendererList.Length; i++)
			{
				lRendererList[i].enabled = (mBkgIndex == ix);
				lRendererList[i].castShadows = false;
				lRendererList[i].receiveShadows = false;
				Material[] lMaterials = lRendererList[i].sharedMaterials;
				if(lMaterials != null) 
				{
					foreach(Material lMaterial in lMaterials)
					{
						if(lMaterial != null)
						{
							if(lMaterial.name.Contains("imggrass01") || lMaterial.name.Contains("Veld Material"))
							{
								lRendererList[i].castShadows = true;
								lRendererList[i].receiveShadows = true;
							}
						}
					}
				}
			}
			ix++;
		}
		if(mBoardingObject != null)
		{
			Debug.Log ("Setting boarding object:" + mBkgIndex + "," + mBoardingIndex);
			if(mBkgIndex == mBoardingIndex)
			{
				Debug.Log ("Setting boarding object true");
				mBoardingObject.renderer.enabled = true;
			}
			else
			{
				Debug.Log ("Setting boarding object false");
				mBoardingObject.renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Mirrors a background by negating the horizontal scale of each material's main texture, so
	/// calling it twice restores the original. It works on shared materials, so every renderer
	/// using the same material changes with it.
	/// </summary>
	public void MirrorBkg(GameObject pObject)
	{
		if(pObject == null)
			return;
		MeshRenderer[] lRendererList = pObject.GetComponentsInChildren<MeshRenderer>();
		for (int i=0; i<lRendererList.Length; i++)
		{
			Material[] lMaterials = lRendererList[i].sharedMaterials;
			if(lMaterials != null)
			{
				foreach(Material lMaterial in lMaterials)
				{
					if(lMaterial != null)
					{
						if(lMaterial.HasProperty("_MainTex"))
						{
							Vector2 lOffset = lMaterial.GetTextureScale("_MainTex");
							lOffset.x = -lOffset.x;
							lMaterial.SetTextureScale("_MainTex", lOffset);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Prepares a freshly loaded background: "billboard" in texture names is replaced with the
	/// application's replacement string and extension, shadows are turned off, and colors are set
	/// to alpha 0.4 for grass, 1.0 for the logo and 0.75 for everything else.
	/// </summary>
	public void StripBkg(GameObject pObject)
	{
		if(pObject == null)
			return;
		RxTexturedMeshObject[] lTextureObjectList = pObject.GetComponentsInChildren<RxTexturedMeshObject>();
		int i;
		for (i=0; i<lTextureObjectList.Length; i++)
		{
			lTextureObjectList[i].mTextureStr = lTextureObjectList[i].mTextureStr.Replace("billboard", RxApplication.mBillboardReplaceStr);
			lTextureObjectList[i].mExtensionStr = RxApplication.mBillboardReplaceExtensionStr;
		}
		
		MeshRenderer[] lRendererList = pObject.GetComponentsInChildren<MeshRenderer>();
		for (i=0; i<lRendererList.Length; i++)
		{
			lRendererList[i].castShadows = false;
			lRendererList[i].receiveShadows = false;
			Material[] lMaterials = lRendererList[i].sharedMaterials;
			if(lMaterials != null)
			{
				foreach(Material lMaterial in lMaterials)
				{
					if(lMaterial != null)
					{
						if(lMaterial.name.Contains("imggras") || lMaterial.name.Contains("Veld Material"))
						{
							lMaterial.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.4f));
						}
						else if(lMaterial.name.Contains("logo_wos"))
							lMaterial.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
						else
							lMaterial.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 0.75f ));
					}
				}
			}
		}
		// The big screens are looked up by name across the scene. Any that lack a textured-mesh
		// component get one that shows the replacement texture with "1" appended. Exceptions here
		// are logged so that the background still loads.
		try
		{
			foreach(string lID in new string[]{"Bigscreen01", "Bigscreen02", "Bigscreen03", "Bigscreen04"})
			{
				GameObject lObject = GameObject.Find(lID);
				if(lObject != null)
				{
					RxTexturedMeshObject lTexturedMeshObject;
					lTexturedMeshObject = lObject.GetComponent<RxTexturedMeshObject>();
					if(lTexturedMeshObject != null)
						continue;
					lTexturedMeshObject = lObject.AddComponent<RxTexturedMeshObject>();
					if(lTexturedMeshObject != null)
					{
						lTexturedMeshObject.mTextureStr = RxApplication.mBillboardReplaceStr + "1";
						lTexturedMeshObject.mExtensionStr = RxApplication.mBillboardReplaceExtensionStr;
					}
					// The boarding object is tied to the background index being prepared, so
					// SetBkgVisibility shows it only with that background.
					mBoardingObject = GameObject.Find("RxBoarding");
					if(mBoardingObject != null)
						mBoardingIndex = mBkgIndex;
				}
			}
		}
		catch(Exception e)
		{
			Debug.LogError("exception:" + e.ToString());
		}
	}
	
	public void MirrorBkg()
	{
		foreach(GameObject lObject in mBkgList)
		{
			MirrorBkg(lObject);
		}
	}
	
	//*************************************
	
	public void ChangeBkg()
	{
		// With two entries, the index alternates 0, 1, 0. Jumping to LoadBkgAssetBundle runs the
		// rest of the load chain from there, through the camera set-up and StartAnimation, so
		// playback restarts.
		if(Application.isWebPlayer || Application.isEditor)
		{
			mBkgIndex = (mBkgIndex + 1) % mWebBkgURLStrs.Length;
		}
		else
		{
			mBkgIndex = (mBkgIndex + 1) % miPhoneBkgURLStrs.Length;
		}
		mStates.Goto("LoadBkgAssetBundle");
	}
	
	public void ToggleLines()
	{
		// With walk lines starting at 0, calls alternate: -1 + 1 = 0, which matches no case and
		// leaves the camera alone; 0 + 1 = 1 is greater than 0, so it becomes -1 and the camera
		// frames all players and the ball. The value thus flips between 0 and -1.
		mShowBipWalkLine++;
		if(mShowBipWalkLine > 0)
			mShowBipWalkLine = -1;
		else if(mShowBipWalkLine > mPlayerObject.BipObjectCount)
			mShowBipWalkLine = -1;
		switch(mShowBipWalkLine)
		{
		case -1:
			SetCamera(TCameraTargetType.ALL_PLAYERS_BALL);
			break;
		case 1:
			SetCamera(TCameraTargetType.PLAYER_MAIN);
			break;
		case 2:
			SetCamera(TCameraTargetType.PLAYER2);
			break;
		case 3:
			SetCamera(TCameraTargetType.PLAYER3);
			break;
		case 4:
			SetCamera(TCameraTargetType.PLAYER4);
			break;
		}
	}
	
	/// <summary>
	/// Ignored while lines are off. Selecting the player already shown returns to all lines (-1);
	/// any other id selects that player, and the camera follows the choice.
	/// </summary>
	public void SelectLine(int pBipId)
	{
		if(mShowBipWalkLine == 0)
			return;
		if(mShowBipWalkLine == pBipId)
			mShowBipWalkLine = -1;
		else
			mShowBipWalkLine = pBipId;
		switch(mShowBipWalkLine)
		{
		case -1:
			SetCamera(TCameraTargetType.ALL_PLAYERS_BALL);
			break;
		case 1:
			SetCamera(TCameraTargetType.PLAYER_MAIN);
			break;
		case 2:
			SetCamera(TCameraTargetType.PLAYER2);
			break;
		case 3:
			SetCamera(TCameraTargetType.PLAYER3);
			break;
		case 4:
			SetCamera(TCameraTargetType.PLAYER4);
			break;
		}
	}
	
	/// <summary>
	/// Besides toggling the camera mirror, this clears the database's mirror texts, mirrors every
	/// loaded background and the player, and mutes sound while the view is mirrored.
	/// </summary>
	public void MirrorCamera()
	{
		RxCamera lCamera = RxApplication.RxCamera;
		lCamera.ToggleMirror();
		mDatabase.ClearMirrorTexts();
		MirrorBkg();
		RxApplication.mSoundOnOff = !(RxApplication.RxCamera.mMirror);
		if(mPlayerObject != null)
		{
			mPlayerObject.Mirror();
		}
	}
	
	/// <summary>
	/// Prefers the first ball and falls back to the second. Returns null when neither was found.
	/// </summary>
	public Transform GetBallTransform()
	{
		if(mBallObject != null)
			return mBallObject.transform;
		if(mBallObject2 != null)
			return mBallObject2.transform;
		return null;
	}
	
	TCameraTargetType mCameraTarget;
	/// <summary>
	/// Static recursion guard for UpdateCamera's fallback to the next target.
	/// </summary>
	static int mTryCamera;
	
	/// <summary>
	/// Steps to the next target and wraps around: BIRDSEYE (6) + 1 gives 7 % 7 = 0, which is
	/// ALL_PLAYERS_BALL.
	/// </summary>
	public void ChangeCamera()
	{
		TCameraTargetType lCameraTarget = (TCameraTargetType)(((int)mCameraTarget + 1) % (int)TCameraTargetType.COUNT);
		SetCamera(lCameraTarget);
	}
	
	/// <summary>
	/// Ignored until a player object exists, because UpdateCamera reads the player's skeleton
	/// transforms.
	/// </summary>
	public void SetCamera(TCameraTargetType pType)
	{
		if(mPlayerObject != null)
		{
			mCameraTarget = pType;
			UpdateCamera();
			UpdateCameraSelection();
		}
	}
	
	/// <summary>
	/// Bird's-eye view is first brought in line with the chosen target, and then the camera target
	/// is set. ALL_PLAYERS_BALL and BIRDSEYE frame the ball plus every player transform.
	/// </summary>
	public void UpdateCamera()
	{
		if((mCameraTarget == TCameraTargetType.BIRDSEYE && !mCamera.BirdsEyeView)
		   || (mCameraTarget != TCameraTargetType.BIRDSEYE && mCamera.BirdsEyeView))
		{
			mCamera.ToggleBirdsEyeView();
		}
		switch(mCameraTarget)
		{
		case TCameraTargetType.BALL:
			mCamera.SetTarget(GetBallTransform());
			break;
		case TCameraTargetType.PLAYER_MAIN:
			mCamera.SetTarget(mPlayerObject.GetBipObjectTransform(0));
			break;
		case TCameraTargetType.PLAYER2:
			mCamera.SetTarget(mPlayerObject.GetBipObjectTransform(1));
			break;
		case TCameraTargetType.PLAYER3:
			mCamera.SetTarget(mPlayerObject.GetBipObjectTransform(2));
			break;
		case TCameraTargetType.PLAYER4:
			mCamera.SetTarget(mPlayerObject.GetBipObjectTransform(3));
			break;
		case TCameraTargetType.ALL_PLAYERS_BALL:
		case TCameraTargetType.BIRDSEYE:
			if(mPlayerObject.BipObjectCount >= 1)
			{
				mCamera.SetTarget(GetBallTransform());
				for(int i = 0; i < mPlayerObject.BipObjectCount; i++)
				{
					mCamera.AddTarget(mPlayerObject.GetBipObjectTransform(i));
				}
			}
			else
			{
				mCamera.SetTarget(null);
			}
			break;
		}
		// When the chosen target gives the camera nothing to follow, the next target is tried. The
		// counter is raised before each nested attempt and reset only on the way out, so the
		// nesting stops after COUNT tries.
		if(mCamera.GetTargetCount() <= 0 && mTryCamera < (int)TCameraTargetType.COUNT)
		{
			mTryCamera++;
			ChangeCamera();
		}
		mTryCamera = 0;
	}	
	
	string mCameraIdStr = string.Empty;
	/// <summary>
	/// Counts the targets available in enum order and records the current target's position among
	/// them. With a ball and two players, ALL, BALL, MAIN, PLAYER2 and BIRDSEYE count, so PLAYER2
	/// shows "4/5". An unavailable current target shows the count reached before it.
	/// </summary>
	public void UpdateCameraSelection()
	{
		int ix = 0;
		int idy = 0;
		for(int i = 0; i < (int)TCameraTargetType.COUNT; i++)
		{
			TCameraTargetType lTypeOfCamera = (TCameraTargetType)i;
			switch(lTypeOfCamera)
			{
			case TCameraTargetType.BALL:
				if(GetBallTransform() != null)
				{
					ix++;
				}
				break;
			case TCameraTargetType.PLAYER_MAIN:
				if(mPlayerObject.GetBipObjectTransform(0) != null)
				{
					ix++;
				}
				break;
			case TCameraTargetType.PLAYER2:
				if(mPlayerObject.GetBipObjectTransform(1) != null)
				{
					ix++;
				}
				break;
			case TCameraTargetType.PLAYER3:
				if(mPlayerObject.GetBipObjectTransform(2) != null)
				{
					ix++;
				}
				break;
			case TCameraTargetType.PLAYER4:
				if(mPlayerObject.GetBipObjectTransform(3) != null)
				{
					ix++;
				}
				break;
			case TCameraTargetType.ALL_PLAYERS_BALL:
				if(GetBallTransform() != null && mPlayerObject.BipObjectCount >= 1)
				{
					ix++;
				}
				break;
			case TCameraTargetType.BIRDSEYE:
				ix++;
				break;
			}
			if(lTypeOfCamera == mCameraTarget)
			{
				idy = ix;
			}
		}
		mCameraIdStr = idy.ToString() + "/" + ix.ToString();
	}
	
	public string CameraIdStr
	{
		get
		{
			return mCameraIdStr;
		}
	}
	
	/// <summary>
	/// Counts the linked moves in the same order that ViewerUpdateLayout places their buttons. The
	/// layout only builds the row when this count is above zero.
	/// </summary>
	public int LinkedMovesCount
	{
		get
		{
			int lCount = 0;
			if(HasParentMove())
			{
				lCount++;
			}
			if(Has2PFriendly())
			{
				lCount++;
			}
			if(Has2POpponent())
			{
				lCount++;
			}
			if(HasFrontMove())
			{
				lCount++;
			}
			if(HasLeftMove())
			{
				lCount++;
			}
			if(HasLeftFlankMove())
			{
				lCount++;
			}
			if(HasRightMove())
			{
				lCount++;
			}
			if(HasRightFlankMove())
			{
				lCount++;
			}
			return lCount;
		}
	}
	
	/// <summary>
	/// Parent, friendly and opponent links count from id 0 upward, while the directional links
	/// below require an id above 0.
	/// </summary>
	public bool HasParentMove()
	{
		return (mMoveInfo.mParentMoveId >= 0);
	}
	
	/// <summary>
	/// Each Show… method skips only the id -1 before handing the id to ShowMoveId, which also
	/// enforces the normal-state rule.
	/// </summary>
	public void Show2ParentMove()
	{
		if(mMoveInfo != null && mMoveInfo.mParentMoveId != -1)
			ShowMoveId(mMoveInfo.mParentMoveId);
	}
	
	public bool Has2PFriendly()
	{
		return (mMoveInfo.mFriendlyMoveId >= 0);
	}

	public void Show2PFriendly()
	{
		if(mMoveInfo != null && mMoveInfo.mFriendlyMoveId != -1)
			ShowMoveId(mMoveInfo.mFriendlyMoveId);
	}

	public bool Has2POpponent()
	{
		return (mMoveInfo.mOpponentMoveId >= 0);
	}

	public void Show2POpponent()
	{
		if(mMoveInfo != null && mMoveInfo.mOpponentMoveId != -1)
			ShowMoveId(mMoveInfo.mOpponentMoveId);
	}	

	
	public bool HasFrontMove()
	{
		return (mMoveInfo.mFrontMoveId > 0);
	}

	public void ShowFrontMove()
	{
		if(mMoveInfo != null && mMoveInfo.mFrontMoveId != -1)
			ShowMoveId(mMoveInfo.mFrontMoveId);
	}
	
	public bool HasLeftMove()
	{
		return (mMoveInfo.mLeftMoveId > 0);
	}
	
	public void ShowLeftMove()
	{
		if(mMoveInfo != null && mMoveInfo.mLeftMoveId != -1)
			ShowMoveId(mMoveInfo.mLeftMoveId);
	}

	public bool HasLeftFlankMove()
	{
		return (mMoveInfo.mLeftFlankMoveId > 0);
	}
	
	public void ShowLeftFlankMove()
	{
		if(mMoveInfo != null && mMoveInfo.mLeftFlankMoveId != -1)
			ShowMoveId(mMoveInfo.mLeftFlankMoveId);
	}
	public bool HasRightMove()
	{
		return (mMoveInfo.mRightMoveId > 0);
	}
	
	public void ShowRightMove()
	{
		if(mMoveInfo != null && mMoveInfo.mRightMoveId != -1)
			ShowMoveId(mMoveInfo.mRightMoveId);
	}

	public bool HasRightFlankMove()
	{
		return (mMoveInfo.mRightFlankMoveId > 0);
	}
	
	public void ShowRightFlankMove()
	{
		if(mMoveInfo != null && mMoveInfo.mRightFlankMoveId != -1)
			ShowMoveId(mMoveInfo.mRightFlankMoveId);
	}
	
	public int mFrontMoveId = -1;
	public int mLeftMoveId = -1;
	public int mLeftFlankMoveId = -1;
	public int mRightMoveId = -1;
	public int mRightFlankMoveId = -1;


	/// <summary>
	/// Uses the static counter rather than the current move id, so repeated presses walk through
	/// ids 2, 3, 4 and so on. Presses outside normal viewing still advance the counter.
	/// </summary>
	public void ShowNextMove()
	{
		if(mMoveInfo != null)
		{
			mCurMoveId++;
			ShowMoveId(mCurMoveId);
		}
	}
}
