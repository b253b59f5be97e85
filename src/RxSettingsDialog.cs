/*
 * Builds and draws a settings window with a close button, a three-level quality selector, a volume
 * slider, an optional text block, an optional centred OK button and a version line. The window
 * calls HandleDraw each pass to draw the contents, and the caller drives it by calling OnGUI.
 * Volume changes reach the audio system as soon as the slider moves. The chosen quality level is
 * only kept in the public mQualityLevel field for the caller to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxSettingsDialog
{
    private RxWindow mWindow;
    /// <summary>
    /// When null, HandleDraw draws no OK button; AddOkButton or SetOkButton supply one.
    /// </summary>
    private RxGUICtrlButton.HandleClickCallBack mHOkCB = null;
    private RxGUIHorizontalSlider mVolumeSlider = null;
    private RxGUIRadioButton mQualitySettings = null;
    public float mVolume;
    public int mQualityLevel;
    private Rect mRect;
    private Vector3 mScrollPosition = new Vector2(0, 0);
    private string mTextStr = string.Empty;
    private List<RxGUICtrlButton> mButtonList = new List<RxGUICtrlButton>();
    private string mOkButtonStr = string.Empty;
    /// <summary>
    /// Default OK button size; the constructor may change it per platform layout, and the OK
    /// setters set the width again.
    /// </summary>
    private int mButtonWidth = 100;
    private int mButtonHeight = 32;
    private bool mVisible = true;

    public RxSettingsDialog(int pX, int pY, int pWidth, int pHeight, string pTitleStr, string pTextStr,
        RxGUICtrlButton.HandleClickCallBack pCloseCB, float pVolume, int pQualityLevel)
    {
        // HandleDraw is passed as the window's draw callback, so the window's Draw, reached
        // through OnGUI, invokes it.
        mWindow = new RxWindow(pX, pY, pWidth, pHeight, pTitleStr, HandleDraw);

        mButtonList.Add(new RxGUICtrlButton(mWindow, 1.0f, 0, -16 - 26, 8, 32, 32, "btn_close", ".png", false, pCloseCB));

        mTextStr = pTextStr;
        mVolume = pVolume;
        mQualityLevel = pQualityLevel;

        // setup settings
        Rect contentRect = mWindow.ContentRect;
        // Quality takes the top 40 percent of the content area and volume the next 30 percent,
        // e.g. a content rect 300 high at yMin 20 gives quality rows 20 to 140 and volume 140 to
        // 230.
        Rect quality_rect = new Rect(contentRect.xMin, contentRect.yMin, contentRect.width, contentRect.height * 0.4f);
        Rect volume_rect = new Rect(contentRect.xMin, quality_rect.yMax, contentRect.width, contentRect.height * 0.3f);

        mQualitySettings = new RxGUIRadioButton(mWindow, 0, 0, quality_rect, RxTranslations.Get("radio", "quality"), mQualityLevel);
        mQualitySettings.AddLabel(RxTranslations.Get("radio_button", "low"));
        mQualitySettings.AddLabel(RxTranslations.Get("radio_button", "medium"));
        mQualitySettings.AddLabel(RxTranslations.Get("radio_button", "high"));
        mQualitySettings.Format = RxGUIRadioButton.TDrawFormat.LINE;

        mVolumeSlider = new RxGUIHorizontalSlider(mWindow, 0, 0, volume_rect, RxTranslations.Get("slider", "volume"), 0, 0.0f, 1.0f);
        mVolumeSlider.Format = RxGUIHorizontalSlider.TDrawFormat.LINE;

        // Touch and web layouts get 100 by 36 buttons and IPHONE3 gets 50 by 20; other layouts
        // keep the 100 by 32 field defaults.
        switch (RxApplication.DeterminePlatformLayOut())
        {
            case TRxAppLayout.IPAD:
            case TRxAppLayout.IPHONE:
            case TRxAppLayout.ANDROID_TABLET:
            case TRxAppLayout.ANDROID_MOBILE:
            case TRxAppLayout.WEBPLAYER:
            case TRxAppLayout.WEBPLAYER_COMPARE:

                mButtonWidth = 100;
                mButtonHeight = 36;
                break;
            case TRxAppLayout.IPHONE3:
                mButtonWidth = 50;
                mButtonHeight = 20;
                break;
            default:
                break;
        }
    }

    //--------------------------------------------------------------------------------------------------

    public bool Visible
    {
        get { return mVisible; }
    }

    //--------------------------------------------------------------------------------------------------
    public bool CanDrag
    {
        set
        {
            if (mWindow != null)
            {
                mWindow.mDragFlag = value;
            }
        }

        get { return mWindow != null ? mWindow.mDragFlag : false; }
    }

    //--------------------------------------------------------------------------------------------------
    public void AddOkButton(RxGUICtrlButton.HandleClickCallBack pOkCB, string pOkButtonStr)
    {
        mHOkCB = pOkCB;
        mOkButtonStr = pOkButtonStr;

        // Resets the width to 100, discarding any platform width set in the constructor; the
        // height is kept.
        mButtonWidth = 100;
    }

    //--------------------------------------------------------------------------------------------------
    public void SetOkButton(RxGUICtrlButton.HandleClickCallBack pOkCB, string pOkButtonStr)
    {
        mHOkCB = pOkCB;
        mOkButtonStr = pOkButtonStr;
        mButtonWidth = 100;
    }

    //--------------------------------------------------------------------------------------------------
    public void SetOkButton(RxGUICtrlButton.HandleClickCallBack pOkCB, string pOkButtonStr, int pWidth)
    {
        mHOkCB = pOkCB;
        mOkButtonStr = pOkButtonStr;
        // Only this overload lets the caller choose the width.
        mButtonWidth = pWidth;
    }

    //--------------------------------------------------------------------------------------------------
    public void SetText(string pTextStr)
    {
        mTextStr = pTextStr;
    }

    //--------------------------------------------------------------------------------------------------
    public void SetTitle(string pTitleStr)
    {
        if (mWindow != null)
        {
            mWindow.mTitleStr = pTitleStr;
        }
    }

    //--------------------------------------------------------------------------------------------------
    public void HandleDraw(RxWindow pWindow, int windowID)
    {
        // The text block is skipped when the text is empty.
        if (mTextStr.Length > 0)
        {
            Color color = new Color(1.0f, 1.0f, 1.0f, 0.85f);

            Rect drawrect = FendaRoGUI.GetRect(10, 20, mWindow.mWidth - 20, mWindow.mHeight - 60);
            GUIStyle gst = RxGUITools.GetStyle(RxMenuGUIStyle.label);
            GUIStyle contentgst = RxGUITools.GetStyle(RxMenuGUIStyle.label);
            if (gst != null)
            {
                mScrollPosition = RxWindow.DrawShadedTextArea(drawrect, mTextStr.ToString(),
                                    color, mScrollPosition, false, contentgst, gst);
            }
        }

        // Each change is written straight to the audio volume, so dragging the slider is heard
        // immediately.
        float volume = mVolumeSlider.Draw(mVolume);
        if (volume != mVolume)
        {
            mVolume = volume;
            RxApplication.RxAudio.Volume = mVolume;
        }

        int quality = mQualitySettings.Draw(mQualityLevel);
        if (quality != mQualityLevel)
        {
            mQualityLevel = quality;
        }

        // Draws the close button added in the constructor.
        foreach (RxGUICtrlButton button in mButtonList)
        {
            button.Draw();
        }

        Rect rect = mWindow.ContentRect;
        // Centres the OK button: in a 400-wide content area a 100-wide button is offset by 150,
        // and it sits 4 pixels above the content bottom.
        float message_box_x_offset = (rect.width - mButtonWidth) / 2.0f;
        if (mHOkCB != null && GUI.Button(new Rect(rect.xMin + message_box_x_offset, rect.yMax - mButtonHeight - 4.0f, mButtonWidth, mButtonHeight), mOkButtonStr))
        {
            // The callback receives null rather than a button.
            mHOkCB(null);
        }

        /* version */
        {
            Rect shaderect = mVolumeSlider.ViewRect;
            // The version line sits 14 pixels below the slider's view rect and spans the content
            // width, with the label left-aligned and the version number right-aligned in the same
            // rect.
            rect = new Rect(shaderect.xMin, mVolumeSlider.ViewRect.yMax + 14, rect.width, 20.0f);

            GUIStyle style = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
            if (style != null)
            {
                // Alignment is switched between the two strings so that both share one rect.
                style.alignment = TextAnchor.UpperLeft;
                RxWindow.DrawShadedString(Color.white, rect, RxTranslations.Get("menu_version"), style);
                style.alignment = TextAnchor.UpperRight;
                RxWindow.DrawShadedString(Color.white, rect, RxApplication.mVersionStr, style);
            }
        }        
    }

    //--------------------------------------------------------------------------------------------------
    public void OnGUI()
    {
        mWindow.Draw();
    }
};
