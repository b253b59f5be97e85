/// <summary>
/// Enumerations shared by the GUI and app code; RxMenuGUIStyle values are passed to
/// RxGUITools.GetStyle to fetch the styles the list boxes draw with. Several enums end in a COUNT
/// member which, because the values before it run consecutively from zero, equals the number of
/// members from zero upward.
/// </summary>
public enum RxGUIObjectMode : uint
{
    Screen = 0,
    Window = 1
}

/// <summary>
/// Members after button take implicit values in declaration order, so inserting or reordering one
/// shifts the number of every style after it.
/// </summary>
public enum RxMenuGUIStyle
{
    button = 0,
    toggle,
    label,
    box,
    textfield,
    textarea,
    verticalscrollbar,
    window,

    HorizontalSlider,
    HorizontalSliderThumb,
    VerticalSlider,
    VerticalSliderThumb,

    RxTextureButton,				//	A style for a button with bkg set to MovieType feed to mimic texture button

    RxListboxLabelBkg,				//	List Box
    RxListboxLabelText,

    RxListboxItemBkg,				//	List Box
    RxListboxItemText,

    RxListboxSelectedItemBkg,

    RxLabelXL,
    RxLabelL,
    RxLabel,
    RxLabelS,

    RxTextTitle,

    RxLabelValue,
    RxLabelValueS,

    RxMenuButtonBkg,

    RxIOSPanelBtn,

    RxWindowL,
    RxWindowS,
    RxMenuPanel,
    RxMenuButton,
   	RxMenuButtonS,

	RxMenuPlayButton,
    RxMenuWizardItem,
   	RxMenuWizardItemS,
	RxMenuWizardNext,
	RxMenuWizardPrevious,

    RxMenuBarTitle,
    RxMenuTabBar,
    RxMenuBarBackBtn,
    RxMenuTabBtn,
    RxMenuBarTab,

    TextM,

    RxCategoryLabel,
    RxBlackTrans,

    RxShopBtn,

    RxShopWin,


    RxMenuButtonOrange,
    RxMenuButtonBlue,

    RxMenuWin1,
    RxMenuWin2,
    RxMenuWin3,
    RxIOSPanelShopText,

    COUNT
}

public enum TAppFont
{
    /// <summary>
    /// NONE sits at -1, so the eight sized fonts occupy 0 to 7 and COUNT is 8.
    /// </summary>
    NONE = -1,
    BOLD10 = 0,
    BOLD14,
    BOLD18,
    BOLD22,
    NORM10,
    NORM14,
    NORM18,
    NORM22,
    COUNT,
}

public enum TUserLevel
{
    AMATEUR = 0,
    GEVORDERD,
    PROF,
    SUPERSTER,

    COUNT
}

public enum TGUIAnimateMode
{
    NONE = 0,
    FADE_IN,
    FADE_OUT
}

public enum TMMMType
{
   /// <summary>
   /// Explicit values keep each member's number fixed whatever the order; NONE is 0 and is included
   /// in COUNT's 6.
   /// </summary>
   NONE                 = 0,
   G1_MASTER_THE_BALL   = 1,        
   G2_MASTER_THE_BALL   = 2,
   G3_MASTER_THE_OPPONENT = 3,
   G4_BEAT_THE_OPPONENT = 4,
   G5_PERFECTION        = 5,
   COUNT                = 6
};

public enum GlowBlendMode
{
    Copy = 0,
    Multiply = 1,
    MultiplyDouble = 2,
    Add = 3,
    AddSmoooth = 4,
    Blend = 5,
}

public enum TCategoryCodeType
{
    /// <summary>
    /// NONE at -1 and ANY at 9 both lie outside 0 to COUNT - 1, so a range from 0 up to COUNT
    /// covers only the eight codes CB to SOB.
    /// </summary>
    NONE = -1, // TCATCODE_NONE,
    CB = 0, // TCATCODE_CB,
    TA = 1, // TCATCODE_TA,
    KT = 2, // TCATCODE_TACT,
	P  = 3,
    ET = 4, // TCATCODE_ET,
    PET = 5,
    SBO = 6, // was TCATCODE_SBO,
    SOB = 7, //  was TCATCODE_SOB,
    COUNT = 8, // TCATCODE_COUNT,
    ANY = 9 // TCATCODE_ANY,
};

public enum TCategoryType
{
NONE                                   ,
SNELVOETEN_WERK_WARMING_UP             ,
BAL_CONTROLE                           ,
AAN_EN_MEENEMEN_VAN_DE_BAL             ,
BASIS_BEWEGINGEN_KAP                   ,
BASIS_BEWEGINGEN_WD                    ,
PASSEER_BEWEGINGEN_ENKEL               ,
PASSEER_BEWEGINGEN_DUBBEL              ,
PASSEER_BEWEGINGEN_TEG_RUG             ,
TRAP_TECHNIEK_PASSING                  ,
/// <summary>
/// Counting NONE as 0, INWORP has value 10, and COUNT comes to 16.
/// </summary>
INWORP      /* 10 */                   ,
KOPPEN                                 ,
SLIDING                                ,
STREETSTYLE                            ,
STREETSTYLE_2P                         ,
OEFENVORM                              ,
COUNT
};

/// <summary>
/// None is 0, so a default-initialized value reads as None.
/// </summary>
public enum XMLRegionSubType
{
    None,
    
    PopupImage,
    PopupWeb,
    
    VideoWeb,		
    VideoBundle,	
    VideoDoc,		
    VideoYoutube,
	
    NavigateDown,	
    NavigateScrollBoxLeft,
    NavigateScrollBoxRight,

    RenderCameraFollow,
    RenderCameraCircle,

    PopupBkgImage

};

/// <summary>
/// DONE is the first member and therefore the default value.
/// </summary>
public enum TRxCatSearchState
{
    DONE,
    SEEK_BEST_CATEGORY,
    SEEK_BEST_OPPONENT,
    SEEK_BEST_NR_PLAYERS
};

public enum TTrainingSchedule
{
    WARMING_UP,
	EXERCISE_1,
    PLAYFORM_1,
    EXERCISE_2,
    PLAYFORM_2,
    /// <summary>
    /// COUNT is 5, one per schedule step.
    /// </summary>
    COUNT
};

public enum TRxAppLayout
{
    NONE,

    IPAD,

    IPHONE,
    IPHONE3,
    IPHONE5,

    ANDROID_TABLET,
    ANDROID_MOBILE,

    WEBPLAYER,
    WEBPLAYER_COMPARE
}

public enum TRxAppButton
{
    CAMERA_SELECT = 0,
    CAMERA_ARROW_DOWN,
    CAMERA_ARROW_UP,
    CAMERA_ARROW_LEFT,
    CAMERA_ARROW_RIGHT,
    CAMERA_ZOOM_IN,
    CAMERA_ZOOM_OUT,
    CAMERA_ZOOM_SLIDER,

    PLAYER_PLAY,
    PLAYER_PLAY_CONTINUE,
    PLAYER_PAUSE,
    PLAYER_STOP,
    PLAYER_BACK,
    PLAYER_STEP_BY_STEP,
    PLAYER_SPEED_TEXT,
    PLAYER_SPEED,
    PLAYER_SPEED_THREE_QUARTER,
    PLAYER_SPEED_HALF,
    PLAYER_SPEED_QUARTER,
    PLAYER_STEP_FORWARD,
    PLAYER_STEP_BACKWARD,

    LINKED_MOVE_LABEL,
    LINKED_MOVE_PARENT,
    LINKED_MOVE_FRIENDLY,
    LINKED_MOVE_OPPONENT,
    LINKED_MOVE_FROM_FRONT,
    LINKED_MOVE_FROM_LEFT,
    LINKED_MOVE_FROM_LEFT_FLANK,
    LINKED_MOVE_FROM_RIGHT,
    LINKED_MOVE_FROM_RIGHT_FLANK,

    OPTIONS_QUALITY,
    OPTIONS_BACKGROUND,
    OPTIONS_SHIRTS,
    OPTIONS_FOOTING,
    OPTIONS_WALKLINES,

    OPTIONS_MOVE_INFO,
    OPTIONS_MOVE_EDIT,

    DEV_NEXT_MOVEID
}

/// <summary>
/// Shares member names with TRxAppButton but not values: CAMERA_ZOOM_IN is 9 here and 5 there, so
/// values cannot be converted between the two by number.
/// </summary>
public enum TRxAppEditButton
{
    //-------------------------------------------
    // EDITOR BUTTONS ONLY
    NONE,
    QUIT,
    ADD_PYLON,
    ADD_PYLON_TYPE2,
    DELETE,
    RESET_DATA,
    SAVE_DATA,

    EDIT_STEP,
    SELECT_COLOR,

    CAMERA_ZOOM_IN,
    CAMERA_ZOOM_OUT,
    CAMERA_ARROW_DOWN,
    CAMERA_ARROW_UP,
    CAMERA_ARROW_LEFT,
    CAMERA_ARROW_RIGHT,

    OPTIONS_WALKLINES,

    PLAYER_PLAY,
    PLAYER_PLAY_CONTINUE,
    PLAYER_PAUSE,
    PLAYER_STOP,
    PLAYER_BACK,
    PLAYER_STEP_BY_STEP,
    PLAYER_SPEED_TEXT,
    PLAYER_SPEED,
    PLAYER_SPEED_THREE_QUARTER,
    PLAYER_SPEED_HALF,
    PLAYER_SPEED_QUARTER,
    PLAYER_STEP_FORWARD,
    PLAYER_STEP_BACKWARD,

    DEV_PREV_MOVEID,
    DEV_NEXT_MOVEID
}
