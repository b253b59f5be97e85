// unity using
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
//prime 31 
using Prime31;


public class RxApplication  : MonoBehaviour
{
    public static RxApplication mThis;
    public static string mVersionStr = "1.00";
    public static RxApplicationSettings mSettings =  new RxApplicationSettings();
    public static RxCamera mCamera = null;
    public static RxAudio mAudio = null;
    public static RxHTTPRequest mHTTPRequest = null;
    private static RxCallbackManager mInitManager = new RxCallbackManager();
    private bool COMPILE_END_WARNING;
    public static int mAppId = 4097;
    public static int mRegionId = 1;
    public static string mErrorStr = string.Empty;
    public static string mMessageStr = string.Empty;
    public static bool mBlackOutScreen = true;
    public GUISkin mGUISkin;
    protected FendaRoGUI mGUI;
    private static string mLanguageString = string.Empty;
    protected RxTranslations mTranslations = null;
    public static bool mInitOk = false;
    public static bool mGUIOverride = false;
    protected float[] mQualityFPS = new float[] 
    { 100.0f, 100.0f, 100.0f, 100.0f, 100.0f, 100.0f, 100.0f, 100.0f };

    private Hashtable mAppSettings = null;
    public static Hashtable mParameters = new Hashtable();
    public static string mURLStr = "http://www.drillviewer.example";
    public static string mURLScriptStr = mURLStr + "/rxdbt2/";
    public static string mURLImagesStr = mURLStr + "/Images/CBQWWW/";
    public static string mURLAudioStr = mURLStr + "/Audio/";
    public static string mURLResourceStr = mURLStr + "/";
    public static string mBillboardReplaceStr = "test";
    public static string mBillboardReplaceExtensionStr = ".jpg";
    public static int mVolume = 0;
    public static bool mSoundOnOff = true;
    public static int mQualityLevel = 0;
    public static bool mDebugOn = false;
    protected RxTrigger mQualityCheckTrigger = new RxTrigger(1.0f);
    private static float FADE_DURATION = 0.8f;
    private static bool mStreamingDataBase = false;
    private static bool mEditorMode = false;
    private static bool mStreetStyleEdition = false;
    public static bool mSmallScreenApp = false;
    public static List<string> mWebParamList = null;
    public static TRxAppLayout mPlatformLayOut = TRxAppLayout.NONE;
    private RxMenuPageManager mMenuPageManager = new RxMenuPageManager();
    public RxMoveDatabase mDatabase = new RxMoveDatabase();
    public static string mSaveResponseStr = string.Empty;
    public static string mLoadResponseStr = string.Empty;
    private RxSettingsDialog mSettingsDialog = null;
    public static bool mShowSettingsDialog = false;
    private static float mFadeDuration = 2f;
    //============= Screen stuff
    private Texture mScreenTexture = null;
    private RxTrigger mFadeTrigger = new RxTrigger(1.0f);
    public static RxStateList mStates = new RxStateList ("RxApplication");
    private Rect mScreenRect = new Rect(0,0,0,0);
    public static string mFatalErrorStr = string.Empty;
    public static string mFatalExceptionStr = string.Empty;
    public static string mDebugStr = string.Empty;


    public RxApplication()
    {
      mThis = this;
    }
    
    //===========
    public static bool isRelease{
      get{ 
        #if UNITY_EDITOR
           return false;
        #else 
        return true;
        #endif
      }
    }

    private static Action<string> mUIWebViewMsgHandler;

    public static event Action<string> UIWebViewMsgEvent
    {
    add
    {
      mUIWebViewMsgHandler = (Action<string>)Delegate.Combine(mUIWebViewMsgHandler, value);
    }
    remove
    {
      mUIWebViewMsgHandler = (Action<string>)Delegate.Remove(mUIWebViewMsgHandler, value);
    }
    }



    public static RxApplication Get()
    {
        return mThis;
    }

    public static bool IsReady
    {
      get { return mThis != null; }
    }
    public static bool StreamingDatabase{
      get { return mStreamingDataBase; }
    }
     public static bool HasEditor{
      get { return mEditorMode; }
    }
    public static bool IsIPhone{
       get{ return mPlatformLayOut  == TRxAppLayout.IPHONE; }
    }
    public static bool IsIPhone3{
       get{ return mPlatformLayOut  == TRxAppLayout.IPHONE3; }
    }
    public static bool IsIPad{
      get { return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer; }
    }
     public static bool IsWebPlayer{
      get { return Application.isWebPlayer; }
    }
    public static bool IsEditor{
      get { return Application.isEditor; }
    }
    public static bool IsWindowsExe{
     get { return Application.platform == RuntimePlatform.WindowsPlayer; }
    }
    public static bool IsAndroid{
      get { return Application.platform == RuntimePlatform.Android; }
    }
    public static bool HasInAppStore{
      get { return IsIPad || IsEditor; }
    }
    public static bool IsStreetStyleEdition{
      get { return mStreetStyleEdition; }
    }
     public static  Hashtable Parameters
    {
       get { return mParameters; }
    }
    public static bool InitOk()                    { return mInitOk; }
   public static string mLanguageStr
   {
     get { return mLanguageString; }
     set
     {
        if((mLanguageString.ToLower() != value.ToLower()) || (RxTranslations.mTranslations.Count <= 0))
        {
        mLanguageString = value;
        RxTranslations.ReloadTranslations();
        }
     }
   }
   public static bool hasInternet
   {
   get
    {
        bool lOnOff;
        lOnOff = false;
        switch(Application.internetReachability)
        {
          case NetworkReachability.NotReachable: lOnOff = false; break;
           case NetworkReachability.ReachableViaLocalAreaNetwork:lOnOff = true; break;
           case NetworkReachability.ReachableViaCarrierDataNetwork:lOnOff = true; break;
           default: lOnOff = false; break;
        }
        if(Application.isEditor) lOnOff = true;
        return lOnOff;
    }
   }

   private  void SetApplicationParameter(string pParameterStr)
   {
    	mParameters = RxConversion.StringToParams(pParameterStr,'&','=');
     	mLanguageStr = RxConversion.ExtractStringParam(mParameters,"LID",mLanguageStr);
      mBillboardReplaceStr = RxConversion.ExtractStringParam(mParameters,"BBB","billboard");
      mBillboardReplaceExtensionStr = RxConversion.ExtractStringParam(mParameters,"BBE",".jpg");
      mStreamingDataBase= RxConversion.ExtractIntParam(mParameters,"FDB",(mStreamingDataBase?1:0))== 1;
      mEditorMode = RxConversion.ExtractIntParam(mParameters,"EDIT",(mEditorMode?1:0))== 1;
      if(mEditorMode)
      {
         mURLResourceStr = "http://devserver.example/drillviewer/";
      }
      // special edtion flags
      mStreetStyleEdition = RxConversion.ExtractIntParam(mParameters,"STRT",0) == 1 || mStreetStyleEdition;
   }

    public void UIWebViewDelegate(string pParameterStr)
    {
       Debug.Log ("UIWebViewDelegate:" +pParameterStr);
       mWebParamList = RxTextMessage.URLToParams(pParameterStr,"xcomapp://"); 
       mUIWebViewMsgHandler.fire(pParameterStr);
    }

  void Awake()
  {
    mThis = this;
  }

  void Start()
  {
      if (UnityEngine.Application.isEditor)
      {
          float lScreenRatio = Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height);
          Debug.Log("lScreenRatio = " + lScreenRatio + ", Screen.w= " + Screen.width + ", h= " + Screen.height);
          if (Mathf.Max(Screen.width, Screen.height) < 1024)
              mSettings.Init(RxApplicationSettings.TSimPlatform.ANDROID_MOBILE);
          else
              mSettings.Init(RxApplicationSettings.TSimPlatform.ANDROID_TABLET);
        }
        else
      {
            mSettings.Init(RxApplicationSettings.TSimPlatform.NONE);
        }
    mGUI = new FendaRoGUI();

    if(mGUISkin !=null)
    {  
       RxGUITools.InitMenuStyles(mGUISkin);
    }
    RxGUITools.InitGUIScaling();



    if(mSettings.Is256Mb) {  QualitySettings.SetQualityLevel(0,true); } else  { QualitySettings.SetQualityLevel(0,false); }

 String lLangStr = PlayerPrefs.GetString("appLang", string.Empty);

            lLangStr = "CH";
  
      mLanguageStr = lLangStr;

     if(Application.isEditor)
     {
        mDebugOn = true;
     }
     InitStates();
  }

  void Update()
  {
   mStates.Update (Time.time);
  }

  public void OnGUI()
  {
       GUI.skin = mGUISkin;
    if(mScreenRect.width <= 0.0f)
    {
         mScreenRect = new Rect(0,0,Screen.width, Screen.height);
    }
    mStates.OnGUI (Time.time);
  }
    public static GUIStyle GetStyle(string pStyleStr)
    {
        return GUI.skin.GetStyle(pStyleStr);
    }
    public static bool isMobile
    {
        get { return mSettings.IsMobile;}
    }
    public static TRxAppLayout DeterminePlatformLayOut()
    {
        if(mSettings.screenSizeInPoints == Vector2.zero)
        {
            mPlatformLayOut = TRxAppLayout.NONE;
        }
        if(mPlatformLayOut != TRxAppLayout.NONE)
        {
            return mPlatformLayOut;
        }
        mPlatformLayOut = isMobile? TRxAppLayout.IPHONE3:  TRxAppLayout.WEBPLAYER;
        return mPlatformLayOut;
    }
     private void HandleSaveSettingsCallBack(bool pOk, string pUserDataStr, string pMessageStr)
     {
        if (pOk)
        {
           Debug.Log("gotten response:" + pMessageStr);  
           mSaveResponseStr = pMessageStr;
        }
       else
      {
       FatalExit("could not save settings (" + mURLScriptStr + "userdb_setsettings.php?RX_SF=" + (mSoundOnOff?1:0) + "&RX_SV=" + mVolume + "&RX_GQ=" + mQualityLevel +")");
      }
     }

    private void HandleLoadSettingsCallBack(bool pOk, string pUserDataStr, string pMessageStr)
    {
        if (pOk)
        {
            Debug.Log("gotten response:" + pMessageStr);
            mLoadResponseStr = pMessageStr;
            ExtractSettings(pMessageStr);
        }
        else
        {
            FatalExit("could not load settings (" + mURLScriptStr + "userdb_getsettings.php)");
        }
    }
   public  void LoadSettings()
  {
     switch(DeterminePlatformLayOut())
     {
       case TRxAppLayout.WEBPLAYER:
       RxHTTPRequester.HandleXmlRequest(this,string.Empty,mURLScriptStr+ "userdb_getsettings.php",  new RxHTTPRequester.HandleMessageCallBack(HandleLoadSettingsCallBack ));
       break;
       case TRxAppLayout.WEBPLAYER_COMPARE: 
       RxHTTPRequester.HandleXmlRequest(this,string.Empty,mURLScriptStr+ "userdb_getsettings.php",  new RxHTTPRequester.HandleMessageCallBack(HandleLoadSettingsCallBack ));
       break;
       default: DefaultSettings();
       break;
     }
  }
  public  void SaveSettings()
  {
    mVolume =  (int)(mSettingsDialog.mVolume*100 + 0.5f);
    mSoundOnOff = true; 
    mQualityLevel = mSettingsDialog.mQualityLevel;
    RxHTTPRequester.HandleXmlRequest(this,string.Empty,mURLScriptStr + "userdb_setsettings.php?SF=" + (mSoundOnOff?1:0) + "&SV=" + mVolume + "&GQ=" + mQualityLevel,  new RxHTTPRequester.HandleMessageCallBack(HandleSaveSettingsCallBack ));
  }
  public void ExtractSettings(string pInfoStr)
  {
    mAppSettings = RxConversion.StringToParams(pInfoStr);
    mVolume = RxConversion.ExtractIntParam(mAppSettings,"vol",50);
    int lSoundFlag = RxConversion.ExtractIntParam(mAppSettings,"sound",1);
    if(lSoundFlag == 0)
    {
        mSoundOnOff = false;
    }
    else
    {
        mSoundOnOff = true;
    }
    mAudio.OnOff = true;
    mAudio.Volume = mVolume/100.0f;
    mQualityLevel = RxConversion.ExtractIntParam(mAppSettings, "quality", mQualityLevel);
   
    InitSettingsDialog();
   }

   public void DefaultSettings()
   {
    mAppSettings = RxConversion.StringToParams(string.Empty);
    mVolume = 50;
    mSoundOnOff = false;
    mAudio.OnOff = true;
    mAudio.Volume = mVolume/100.0f;
    if (isMobile)
    {
        mQualityLevel = 0;
    }

    else
    {
        mQualityLevel = 1;
    }

    InitSettingsDialog();
   }

   public void InitSettingsDialog()
   { 
     int lOffsetX = 300; int lOffsetY = 200;

     int lOffsetFooter = 128; 
     int lPosX = FendaRoGUI.screen.width - lOffsetX -10;
     int lPosY = FendaRoGUI.screen.height - lOffsetY - lOffsetFooter;
    bool lCanDrag = true;
     if(isMobile)
     {
        lOffsetX = (int)(FendaRoGUI.screen.width*0.98f);
        lOffsetY = (int)(FendaRoGUI.screen.height * 4/7.0f);
        lPosX = (FendaRoGUI.screen.width- lOffsetX)/2;
        lPosY = (int)(FendaRoGUI.screen.height * 0.1f);
        lCanDrag = false;
     }
     else
     {
        lOffsetX = (int)(FendaRoGUI.screen.width*0.4f);
        lOffsetY = (int)(FendaRoGUI.screen.height*0.4f);
        lPosX = 8; 
        lPosY = 40; 
     }
     mSettingsDialog = new RxSettingsDialog
     (lPosX,lPosY, // position 
      lOffsetX,lOffsetY,// size
      RxTranslations.Get("dialog_title","settings"),// title
      string.Empty, //  message
      new RxGUICtrlButton.HandleClickCallBack(HandleSettingsDialogCloseCB),// callback
      mVolume,
      mQualityLevel
      );
    mSettingsDialog.mVolume = mVolume/100.0f;
    mSettingsDialog.mQualityLevel = mQualityLevel;
     mSettingsDialog.CanDrag = lCanDrag;
     mSettingsDialog.AddOkButton(new RxGUICtrlButton.HandleClickCallBack(HandleSettingsDialogCloseCB),RxTranslations.Get("button_ok"));
   }

   public static void ToggleSettings()
   {
    mShowSettingsDialog = !mShowSettingsDialog;
   }
   private void HandleSettingsDialogCloseCB(RxGUICtrlButton pButton)
   {
      SaveSettings();  
      mShowSettingsDialog = false;
      // ok just save it .rest will be taken care of by the application  itself. 

   }

  public static void SetCamera(RxCamera pCamera)
  {
    mCamera = pCamera;
  }
  public static Camera Camera{   get { { if(mCamera != null)  {return mCamera.mCamera;} else return null;}  }}
  public static RxCamera RxCamera{   get { { return mCamera; } }}

  public static void SetAudio(RxAudio pAudio)
  {
    mAudio = pAudio;
  }
  public static AudioSource Audio{   get { { if(mAudio != null)  {return mAudio.mAudioSource;} else return null;}  }}
  public static RxAudio RxAudio{   get { { return mAudio; } }}

  public static void InitAdd(string pTagStr,int pPriority,System.Object pUserData ,RxObjectCallback.Callback pCallbackFunc)
  {
     mInitManager.Add(pTagStr,pPriority,pUserData,pCallbackFunc);
  }

  public static void SetInitMessage(string pMeldingStr)
  {
       mMessageStr = pMeldingStr;
  }

  public static void SetBlackOut(bool pOnOff)
  {
      mBlackOutScreen = pOnOff;
  }
  public static void SetFade(bool pOnOff,float pDuration)
  {
    Debug.Log("****** FADE " + pOnOff + " for " + pDuration );
    mFadeDuration = pDuration;
  }
  public static void SetFade(bool pOnOff)
  {
    SetFade(pOnOff,2.0f);
  }
  public static Texture GetTexture(string pNameStr)
  {
     if(mHTTPRequest == null) { return null; }
    return mHTTPRequest.mTextureManager.GetTexture(pNameStr);
  }

  public static void FatalExit(string pMeldingStr)
  {
     mStates.Goto("StateFatalExit");
     mErrorStr = pMeldingStr;
  }
  int StateInitAppData(RxState pState,float pTime)
  {
    RuntimePlatform lPlatform = Application.platform;    
    switch(lPlatform)
    {
       case RuntimePlatform.OSXWebPlayer:
       case RuntimePlatform.WindowsWebPlayer: mScreenTexture =  null; break;
       default:
       {
            mScreenTexture = Resources.Load("loading") as Texture2D;
            if(mScreenTexture == null)
            {
                Debug.Log("*** FAIL Loaded Screen from resource ");
            }
            break;
        }
    }
      pState.Next();
      return 0;
  }
  
  int StateInitMenuPage(RxState pState,float pTime)
  {

     // ====================================================================================
     //         PAGES
     // ====================================================================================
     try
     {
     mMenuPageManager.Clear();
     mMenuPageManager.Add(new RxHandlerMenuPage());
     mMenuPageManager.Add(new RxHandlerViewerPage());
     mMenuPageManager.Goto("RxHandlerMenuPage");
       mMenuPageManager.Init();
     }
     catch (Exception e)
      {
          Debug.Log("e: " + e.ToString());
      }
      pState.Next();
      return 0;
  }
  int StateUnLoadLoading(RxState pState,float pTime)
  {
     if(mScreenTexture != null)
     {
      Resources.UnloadAsset(mScreenTexture);
    }
      pState.Next();
      return 0;
  }

  int StateInitManager(RxState pState,float pTime)
  {
     Debug.Log("**** INIT APPLICATION, FASE 0 *****, " + Screen.width + "," + Screen.height);

     mInitManager.Sort();
     RxClock.StartClockWatch();  
     mDatabase.Create();
     pState.Next();
     return 0;
  }

  int StateInitAssetManager(RxState pState,float pTime)
  {
    if(RxAssetManager.LoadingFinished())
    {
       if(RxClock.GetSeconds() >= 1.0f)
       {
       RxClock.StartClockWatch();
       pState.Next();
       }
    }
     return 0;
  }
    int StateInitParameters(RxState pState,float pTime)
    {
        if (pState.GetTimeActive() > 1)
        {
           SetApplicationParameter("APPID=4097&REGIONID=1&NAME=TESTUSER&MID=1&MNAME=Met%20Aanloop&ID=10&WIDTH=100%&HEIGHT=99%&FILE=rxviewer_test.unity3d&LANGID=" + mLanguageString);

           
        }
        if (mParameters.Count > 0)
       {
        RxClock.StartClockWatch();
        pState.Next();
       }
       return 0;
    }

  int StateHandleInitManager (RxState pState,float pTime)
  {
        mInitManager.Handle();
        if ((Application.CanStreamedLevelBeLoaded(0)) && (pState.GetTimeActive() > 1))
        {
            mInitOk = true;
            pState.Next();
        }
        return 0;
  }


  int StateWaitAudio (RxState pState,float pTime)
  {
    if(mAudio!=null)
    {
        pState.Next();
    }
   return 0;  
  }


    int StateInitSettings (RxState pState,float pTime)
    {
        LoadSettings();
        pState.Next();
        return 0;  
    }
    int StateWaitSettings (RxState pState,float pTime)
    {
     if(mAppSettings!=null)
        {
            pState.Next();
        }
        return 0;  
    }
  int StateWait (RxState pState,float pTime)
  {
    return 0; 
  }
  int StateNormal (RxState pState,float pTime)
  {
     int lRetval = mMenuPageManager.Update(pTime); 
      return lRetval;
  }

  int StateInitFadeIn(RxState pState,float pTime)
  {
    mFadeTrigger.Start(mFadeDuration);
    pState.Next();
    return 0;
  }
  int StateWaitFadeIn(RxState pState,float pTime)
  {
      if(mFadeTrigger.Poll() == true)
      {
          pState.Goto("StateNormal");
      }
     return 0;
  }
   int StateInitFadeOut(RxState pState,float pTime)
  {
    mFadeTrigger.Start(mFadeDuration);
    pState.Next();
    return 0;
  }
  int StateWaitFadeOut(RxState pState,float pTime)
  {
      if(mFadeTrigger.Poll() == true)
      {
          pState.Goto("StateNormal");
      }
     return 0;
  }

  int StateFatalExit(RxState pState,float pTime)
  {
    return 0;
  }



   int OnGUIStateBlank(RxState pState,float pTime)
  {
      FendaRoGUI.DrawBlackScreen(1.0f);
      return 0;
  }   int OnGUIStateLoading(RxState pState,float pTime)
  {
    if(mScreenTexture == null) 
    {
      FendaRoGUI.DrawBlackScreen(1.0f);
    }
    else 
    {
        FendaRoGUI.DrawBlackScreen(1.0f);
        Vector2 lSize  = RxGfxTools.FitTexture(mScreenTexture as Texture2D,mScreenRect.width,mScreenRect.height);
        Rect lRect = new Rect(0.5f*(mScreenRect.width-lSize.x),0.5f*(mScreenRect.height-lSize.y),lSize.x,lSize.y);
      GUI.DrawTexture(lRect,mScreenTexture);
    }
    return 0;
  }
  int OnGUIStateInitManager(RxState pState,float pTime)
  {
    if(mScreenTexture == null) 
    {
      FendaRoGUI.DrawBlackScreen(1.0f);
    }
    else 
    {
      GUI.DrawTexture(mScreenRect,mScreenTexture);
    }
      return 0;
  } 
  int OnGUIStateNormal(RxState pState,float pTime)
  {
     int lRetVal =   mMenuPageManager.OnGUI(pTime); 
    if(mShowSettingsDialog == true)
    {
        mSettingsDialog.OnGUI();
    }
   if(RxApplication.IsWebPlayer && mShowSettingsDialog == true) //WebPlayer
    {
        mSettingsDialog.OnGUI();
    }

    return lRetVal;
  } 

   int OnGUIStateFatalExit(RxState pState,float pTime)
  {
    FendaRoGUI.DrawBlackScreen(1.0f);
    FendaRoGUI.PrintAt(RxTools.GetCenterX(100),RxTools.GetCenterY(20),"Fatal error : (" + mErrorStr + mFatalErrorStr + ")");

    return 0;
  }
   int OnGUIStateLoadingFadeOut(RxState pState,float pTime)
  {
      OnGUIStateLoading(pState,pTime);
    float lProgress = pState.GetTimeActive() / FADE_DURATION;
      FendaRoGUI.DrawBlackScreen(1.0f);
    
    if(lProgress >= 1.0f)
    {
      pState.RequestNext();
    }

      return 0;
  }
  int OnGUIStateInitFadeIn(RxState pState,float pTime)
  {
    FendaRoGUI.DrawBlackScreen(1.0f);
    return 0;
  }
 int OnGUIStateWaitFadeIn(RxState pState,float pTime)
  {
    FendaRoGUI.DrawBlackScreen(mFadeTrigger.GetProgress(false));
    
    return 0;
  }
    int OnGUIStateInitFadeOut(RxState pState,float pTime)
  {
    FendaRoGUI.DrawBlackScreen(0);
    return 0;
  }
 int OnGUIStateWaitFadeOut(RxState pState,float pTime)
  {
    FendaRoGUI.DrawBlackScreen(mFadeTrigger.GetProgress(true));
    return 0;
  }

  //========================================
   public void InitStates()
   {
    mStates.Add("StateInitAppData", new RxState.UpdateFunc(StateInitAppData),new RxState.OnGUIFunc(OnGUIStateLoading));
    mStates.Add("StateInitMenuPage", new RxState.UpdateFunc(StateInitMenuPage),new RxState.OnGUIFunc(OnGUIStateLoading));
    mStates.Add("StateInitManager", new RxState.UpdateFunc(StateInitManager),new RxState.OnGUIFunc(OnGUIStateLoading));
    mStates.Add("StateInitParameters", new RxState.UpdateFunc(StateInitParameters), new RxState.OnGUIFunc(OnGUIStateLoading));

    mStates.Add("StateInitAssetManager", new RxState.UpdateFunc(StateInitAssetManager),new RxState.OnGUIFunc(OnGUIStateLoading));    
    mStates.Add("StateWaitAudio", new RxState.UpdateFunc(StateWaitAudio),new RxState.OnGUIFunc(OnGUIStateLoading));

    mStates.Add("StateInitSettings", new RxState.UpdateFunc(StateInitSettings), new RxState.OnGUIFunc(OnGUIStateLoading));
    mStates.Add("StateWaitSettings", new RxState.UpdateFunc(StateWaitSettings), new RxState.OnGUIFunc(OnGUIStateLoading));
    mStates.Add("StateHandleInitManager", new RxState.UpdateFunc(StateHandleInitManager),new RxState.OnGUIFunc(OnGUIStateLoading));
    mStates.Add("StateFadeOutLoading", new RxState.UpdateFunc(StateWait),new RxState.OnGUIFunc(OnGUIStateLoadingFadeOut));
    mStates.Add("StateUnloadLoading", new RxState.UpdateFunc(StateUnLoadLoading),new RxState.OnGUIFunc(OnGUIStateBlank));

    mStates.Add("StateNormal", new RxState.UpdateFunc(StateNormal),new RxState.OnGUIFunc(OnGUIStateNormal));
    mStates.Add("StateInitFadeIn", new RxState.UpdateFunc(StateInitFadeIn),new RxState.OnGUIFunc(OnGUIStateInitFadeIn));
    mStates.Add("StateWaitFadeIn", new RxState.UpdateFunc(StateWaitFadeIn),new RxState.OnGUIFunc(OnGUIStateWaitFadeIn));
    mStates.Add("StateInitFadeOut", new RxState.UpdateFunc(StateInitFadeOut),new RxState.OnGUIFunc(OnGUIStateInitFadeOut));
    mStates.Add("StateWaitFadeOut", new RxState.UpdateFunc(StateWaitFadeOut),new RxState.OnGUIFunc(OnGUIStateWaitFadeOut));
    mStates.Add("StateFatalExit", new RxState.UpdateFunc(StateFatalExit),new RxState.OnGUIFunc(OnGUIStateFatalExit));

    mStates.Goto("StateInitAppData");
   }
public static void FatalException(string pMeldingStr,System.Exception  pException)
{
 mFatalErrorStr = pMeldingStr + ":" + pException.ToString();
Debug.LogError(pMeldingStr+ " : " + pException.ToString());
 mStates.Goto("StateFatalExit");   
}
public static void FatalException(System.Exception  pException)
{
 mFatalErrorStr = pException.ToString();
    Debug.LogError("Fatal Exception : " +  pException.ToString());
        mStates.Goto("StateFatalExit");   
}

public static void FatalException(string pMeldingStr,string pExceptionStr)
{
 mFatalErrorStr = pMeldingStr + "\n" + pExceptionStr;
    mFatalExceptionStr = pExceptionStr;
Debug.LogError(mFatalErrorStr);
 mStates.Goto("StateFatalExit");   
}

public static void DebugLog(string pDebugStr)
{
mDebugStr += pDebugStr;
}


}
