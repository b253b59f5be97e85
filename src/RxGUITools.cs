/*
 * Static helpers for Unity's immediate-mode GUI. They hold shared drawing state: the design
 * resolution, a scaling factor, a cached table of menu styles taken from a skin, one saved skin
 * and a color stack. Around that state they wrap GUI.Label, GUI.Box, GUI.DrawTexture, GUI.Button
 * and scroll views, adding shadowed text, boxed text, tiling, clipping and rotation.
 * InitMenuStyles must run with a non-null skin before any style lookup and before any overload
 * that falls back to the standard text, box or button style, because those fields stay null until
 * then. Colored overloads wrap their drawing in a PushColor/PopColor pair so GUI.color is restored
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class RxGUITools
{
  /// <summary>
  /// Builds a new Rect on every read from the current design width and height fields, so assigning
  /// those fields changes later results.
  /// </summary>
  public static Rect mDesignScreenRect
  {
    get
    {
      return new Rect(0, 0, mDesignScreenWidth, mDesignScreenHeight);
    }
  }

  /// <summary>
  /// Design resolution that layouts are authored against. InitGUIScaling reads these only on its
  /// first run, so any change must come before that call.
  /// </summary>
  public static float mDesignScreenWidth = 1024;
  public static float mDesignScreenHeight = 600;
  public static Vector2 mScaleGUIVector = new Vector2(1.0f, 1.0f);
  /// <summary>
  /// Uniform scale applied by ScaleGUI. It stays 1.0 until InitGUIScaling runs and is never below
  /// 1.0 afterwards.
  /// </summary>
  public static float mScaleGUIFactor = 1.0f;
  /// <summary>
  /// Guard that makes InitGUIScaling run once. Setting it back to false lets the next call
  /// recompute from the current screen size.
  /// </summary>
  public static bool mScaleGUIFactorSet = false;

  [System.Obsolete("Use mDesignScreenWidth instead")]
  public static float ScrWidth() {  return mDesignScreenWidth; }
  [System.Obsolete("Use mDesignScreenHeight instead")]
  public static float ScrHeight() {  return mDesignScreenHeight; }

  /// <summary>
  /// Indexed by the integer value of RxMenuGUIStyle and null until InitMenuStyles succeeds. A slot
  /// is null when the skin lookup threw for that name.
  /// </summary>
  static GUIStyle[] mMenuStyles;
  public static GUIStyle mStdTextStyle;
  public static GUIStyle mStdShadedTextStyle;
  public static GUIStyle mStdBoxStyle;
  public static GUIStyle mStdButtonStyle;

  static Color mPushColor;
  /// <summary>
  /// Holds one saved skin, not a stack, so a second PushSkin before PopSkin overwrites the first
  /// saved skin.
  /// </summary>
  static GUISkin mPushSkin;
  /// <summary>
  /// Non-generic stack of boxed Color values. Every PopColor must match an earlier PushColor,
  /// because popping an empty Stack throws InvalidOperationException.
  /// </summary>
  public static System.Collections.Stack mColorStack = new System.Collections.Stack();

  public static void PushSkin(GUISkin pSkin)
  {
    mPushSkin = GUI.skin;
    GUI.skin = pSkin;
  }

  public static void PopSkin()
  {
    GUI.skin = mPushSkin;
  }

  public static void PushColor(Color pColor)
  {
    mColorStack.Push(GUI.color);
    GUI.color = pColor;
  }

  public static void PopColor()
  {
    // Unboxes the last color saved by PushColor, so calls restore colors in reverse order of
    // pushing.
    GUI.color = (Color)mColorStack.Pop();
  }

  // Inits our helper structures for GUI scaling
  public static void InitGUIScaling()
  {
    // Worked example for a 1920x1080 screen: the smaller side is 1080, so the factor is 1080/600 =
    // 1.8 and the vector is (1920/1024, 1080/600) = (1.875, 1.8). For an 800x480 screen, 480/600 =
    // 0.8 is raised to 1.0, so the vector stays identity.
    if (!mScaleGUIFactorSet)
    {
      // Uses the smaller side so portrait and landscape get the same factor. A 1080x1920 screen
      // also gives 1.8, while its vector is (1.0547, 3.2).
      float aSmallestDimension = Mathf.Min(Screen.width, Screen.height);

      // Figure out the GUI scaling factor, if any.  Normally this will be 1.0 unless we are in a HD / WQHD device.
      mScaleGUIFactor = Mathf.Max(1.0f, aSmallestDimension / mDesignScreenHeight);

      // If we have a scaling factor , set up a scale GUI vector
      if (mScaleGUIFactor > 1.0f)
      {
        mScaleGUIVector.x = Mathf.Max(1.0f, Screen.width / mDesignScreenWidth);
        mScaleGUIVector.y = Mathf.Max(1.0f, Screen.height / mDesignScreenHeight);
      }
      else
      {
        // Otherwise set it to identity
        mScaleGUIVector = Vector2.one;
      }

      // Init only once
      mScaleGUIFactorSet = true;

      // Reads FendaRoGUI.screen, so that must be usable before the first scaling call.
      Debug.Log(Screen.width + ", " + Screen.height + ", InitGUIScaling: " + mScaleGUIFactor + ", vector: " + mScaleGUIVector + ",Rxscreen:" + FendaRoGUI.screen.width +","+FendaRoGUI.screen.height);
    }
  }

  // Invoke this method to get a scaled value to match the
  // current device screen dimensions during a GUI operation
  public static float ScaleGUI(float pValue)
  {
    // Multiplies by the uniform factor. With a factor of 1.8, a 20-pixel value becomes 36; before
    // InitGUIScaling it is returned unchanged.
    return pValue * mScaleGUIFactor;
  }

  /// <summary>
  /// Returns the style unchanged. GetStyle and GetStyleCopy both pass their argument through here
  /// before indexing the cache.
  /// </summary>
  public static RxMenuGUIStyle TranslateStyle(RxMenuGUIStyle pStyle)
  {
    return pStyle;
  }

  /// <summary>
  /// Fills the style cache from the first non-null skin and ignores any skin passed later, because
  /// a non-null cache makes it return at once. It then sets the standard style fields from that
  /// cache.
  /// </summary>
  public static void InitMenuStyles(GUISkin pSkin)
  {
    // Sanity check
    if (pSkin == null)
      return;

    // Just init one time
    if (mMenuStyles != null)
      return;

    // One slot for each RxMenuGUIStyle value, because GetStyle indexes this array directly by the
    // enum value.
    mMenuStyles = new GUIStyle[(int)RxMenuGUIStyle.COUNT];

    // Get all menu styles
    for (int i = 0; i < (int)RxMenuGUIStyle.COUNT; i++)
    {
      if (mMenuStyles[i] == null && pSkin != null)
      {
        RxMenuGUIStyle aGUIStyle = (RxMenuGUIStyle)i;
        try
        {
          // Looks each style up by the enum member's name, so skin entries must be named exactly
          // like the RxMenuGUIStyle members.
          mMenuStyles[i] = pSkin.GetStyle(aGUIStyle.ToString());
        }
        catch
        {
          RxDebug.LogWarning("RxGUITools.InitMenuStyle:Not found:" + aGUIStyle.ToString());
          mMenuStyles[i] = null; // force to be null
        }
      }
    }

    UpdateGUIStyleScaling();

    // Set Menu Standard Text Style
    mStdShadedTextStyle = GetStyle(RxMenuGUIStyle.TextM);

    mStdBoxStyle = GetStyle(RxMenuGUIStyle.box);
    mStdButtonStyle = GetStyle(RxMenuGUIStyle.button);
    // The shaded and plain standard text styles both refer to the same cached TextM object, so
    // editing one changes the other.
    mStdTextStyle = GetStyle(RxMenuGUIStyle.TextM);
  }

  /// <summary>
  /// Returns the shared cached instance, and edits to it affect every caller. It throws
  /// NullReferenceException if InitMenuStyles has not filled the cache yet.
  /// </summary>
  public static GUIStyle GetStyle(RxMenuGUIStyle pStyle)
  {
    // Find style
    int aIndexStyle = (int)TranslateStyle(pStyle);

    // Return the style
    return mMenuStyles[aIndexStyle];
  }

  /// <summary>
  /// Returns an independent copy of the cached style, which callers may modify without touching the
  /// shared one, or null when the slot is empty.
  /// </summary>
  public static GUIStyle GetStyleCopy(RxMenuGUIStyle pStyle)
  {
    // Find style
    int aIndexStyle = (int)TranslateStyle(pStyle);

    GUIStyle aStyle = mMenuStyles[aIndexStyle];
    if (aStyle != null)
    {
      return new GUIStyle(aStyle);
    }
    return null;
  }

  /// <summary>
  /// Copies the style and clears the normal, active and hover backgrounds so only text is drawn.
  /// Other states, such as focused, keep their images. A null input yields a fresh style with white
  /// text in those three states.
  /// </summary>
  public static GUIStyle StripImageStyle(GUIStyle pStyle)
  {
    GUIStyle aStyle;

    if (pStyle != null)
    {
      aStyle = new GUIStyle(pStyle);
      aStyle.normal.background = null;
      aStyle.active.background = null;
      aStyle.hover.background = null;
    }
    else
    {
      aStyle = new GUIStyle();
      aStyle.normal.textColor = Color.white;
      aStyle.active.textColor = Color.white;
      aStyle.hover.textColor = Color.white;
    }

    return aStyle;
  }

  // Goes thru all menu styles, updating those that are font-size related with a scaling
  private static void UpdateGUIStyleScaling()
  {
    for (int i = 0; i < (int)RxMenuGUIStyle.COUNT; i++)
    {
      GUIStyle aStyle = mMenuStyles[i];

      if (aStyle != null)
      {
      }
    }
  }

  /// <summary>
  /// Draws a label from pX to the right edge of the screen using the cached label style.
  /// </summary>
  public static void PrintAt(int pX, int pY, string pTextStr, float pHeight = 20)
  {
    Rect r = new Rect(pX, pY, Screen.width - pX, pHeight);
    GUI.Label(r, pTextStr, GetStyle(RxMenuGUIStyle.label));
  }

  /// <summary>
  /// pDirection is a bit mask. 3 tiles across both axes, 2 alone steps across x with tiles
  /// stretched to the full destination height, and 1 alone steps down y with tiles stretched to the
  /// full width. Any other value draws the texture once over pDestination. The stepped tile size
  /// must be positive or the loop never advances.
  /// </summary>
  public static void DrawTextureTiled(Texture2D pTexture, Rect pDestination, Rect pTile, int pDirection = 1 + 2, ScaleMode scaleMode = ScaleMode.StretchToFill)
  {
    float aX = pDestination.x;
    float aY = pDestination.y;

    // If we are tiling in both directions
    if ((pDirection & 3) == 3)
    {
      // Tiles are drawn whole without clipping. A 100-wide destination with 30-wide tiles draws at
      // offsets 0, 30, 60 and 90, so the last tile ends 20 past the edge.
      for (float yy = pDestination.y; yy < pDestination.y + pDestination.height; yy += pTile.height)
      {
        for (float xx = pDestination.x; xx < pDestination.x + pDestination.width; xx += pTile.width)
        {
          // pTile is a struct copy, so moving it here does not change the caller's Rect.
          pTile.x = xx;
          pTile.y = yy;
          GUI.DrawTexture(pTile, pTexture, scaleMode);
        }
      }
    }
    // Vertical only
    else if ((pDirection & 2) == 2)
    {
      for (float xx = pDestination.x; xx < pDestination.x + pDestination.width; xx += pTile.width)
      {
        pTile.x = xx;
        pTile.y = aY;
        pTile.height = pDestination.height;
        GUI.DrawTexture(pTile, pTexture, scaleMode);
      }
    }
    // Horizontal only
    else if ((pDirection & 1) == 1)
    {
      for (float yy = pDestination.y; yy < pDestination.y + pDestination.height; yy += pTile.height)
      {
        pTile.x = aX;
        pTile.y = yy;
        pTile.width = pDestination.width;
        GUI.DrawTexture(pTile, pTexture, scaleMode);
      }
    }
    else
    {
      GUI.DrawTexture(pDestination, pTexture, scaleMode);
    }
  }

  /// <summary>
  /// Rotates the texture about its own center by pAngle degrees. It tints with white so only the
  /// alpha changes, and restores GUI.matrix and GUI.color so later drawing is not rotated or faded.
  /// </summary>
  public static void DrawTextureRotated(Texture2D pTexture, Rect pDestination, float pAngle, float pAlpha = 1.0f)
  {
    Color aOldColor = GUI.color;
    // Clamps alpha into 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
    pAlpha = Mathf.Clamp(pAlpha, 0, 1);
    Vector2 aPivot = new Vector2(pDestination.xMin + pDestination.width * 0.5f, pDestination.yMin + pDestination.height * 0.5f);
    Matrix4x4 aOldMatrix = GUI.matrix;

    GUI.color = new Color(1.0f, 1.0f, 1.0f, pAlpha);
    // RotateAroundPivot changes GUI.matrix, which is why the matrix is saved beforehand and
    // restored after the draw.
    GUIUtility.RotateAroundPivot(pAngle, aPivot);
    GUI.DrawTexture(pDestination, pTexture, ScaleMode.StretchToFill, true, 0);

    GUI.matrix = aOldMatrix;
    GUI.color = aOldColor;
  }

  // NOTE: We use the pTexturePortion.width/height sent as pivot for scaling purposes by design
  public static void DrawTextureClipped(Texture2D pTexture, float pX, float pY, Rect pTexturePortion)
  {
    // The group clips drawing to the portion's size at (pX, pY). Placing the full-size texture at
    // minus the portion offset lines the portion's corner up with the group origin. For a portion
    // of (32,16,64,64), the texture is drawn at (-32,-16) and only its 64x64 window shows.
    GUI.BeginGroup(new Rect(pX, pY, pTexturePortion.width, pTexturePortion.height));
    GUI.Label(new Rect(-pTexturePortion.x, -pTexturePortion.y, pTexture.width, pTexture.height), pTexture);
    GUI.EndGroup();
  }

  // NOTE: We use the pDestination.width/height as pivot for scaling purposes by design
  public static void DrawTextureClipped(Texture2D pTexture, Rect pDestination, Rect pTexturePortion)
  {
    // Scales the whole texture so the chosen portion fills pDestination. The portion width and
    // height must be nonzero, since they are divisors.
    GUI.BeginGroup(pDestination);

    // Get scale ratios
    float aWidthRatio = pDestination.width / pTexturePortion.width;
    float aHeightRatio = pDestination.height / pTexturePortion.height;

    // Example with a 128x128 destination, a portion of (32,16,64,64) and a 256x256 texture: both
    // ratios are 2, so the texture is drawn at (-64,-32) with size 512x512.
    Rect aNewInnerRect = new Rect(-pTexturePortion.x * aWidthRatio, -pTexturePortion.y * aHeightRatio, pTexture.width * aWidthRatio, pTexture.height * aHeightRatio);
    // Draw resized mInnerRect on top of original size mClipArea, positioned at top left
    GUI.DrawTexture(aNewInnerRect, pTexture, ScaleMode.StretchToFill, true, 0);
    GUI.EndGroup();
  }

  /// <summary>
  /// Returns the padded content area relative to the box's own origin, not to pDestRect's position.
  /// This suits drawing inside a group that starts at the box; ScrBox returns the same area in
  /// absolute coordinates.
  /// </summary>
  public static Rect GetInnerBox(GUIStyle pBoxStyle, Rect pDestRect)
  {
    return new Rect(pBoxStyle.padding.left,
      pBoxStyle.padding.top,
      pDestRect.width - (pBoxStyle.padding.left + pBoxStyle.padding.right),
      pDestRect.height - (pBoxStyle.padding.top + pBoxStyle.padding.bottom));
  }


  #region GUI Scaling

  public static void ScrPrintAt(GUIStyle pTextStyle, Color pColor, Rect pRect, string pTextStr)
  {
    // Scopes the color change to this one print, so GUI.color is the same after the call as
    // before.
    PushColor(pColor);
    ScrPrintAt(pTextStyle, pRect, pTextStr);
    PopColor();
  }

  public static void ScrShadedPrintAt(GUIStyle pTextStyle, Color pColor, Rect pRect, string pTextStr)
  {
    PushColor(pColor);
    ScrShadedPrintAt(pTextStyle, pRect, pTextStr);
    PopColor();
  }

  public static void ScrShadedPrintAt(GUIStyle pTextStyle, Rect pRect, string pTextStr)
  {
    // A null style falls back to mStdTextStyle. The shadow is a copy of the text shifted one pixel
    // right and down, in black at 85% of the current alpha, and it is drawn first so the regular
    // text covers it.
    if (pTextStyle == null)
    {
      // Inner shadow rect
      Rect aInnerRect = new Rect(pRect.x + 1, pRect.y + 1, pRect.width, pRect.height);

      // Inner shadow color
      Color aColor = new Color(0.0f, 0.0f, 0.0f, GUI.color.a * 0.85f);

      // Inner shadow
      PushColor(aColor);
      GUI.Label(aInnerRect, pTextStr, mStdTextStyle);
      PopColor();

      // Regular text
      GUI.Label(pRect, pTextStr, mStdTextStyle);
    }
    else
    {
      // Inner shadow rect
      Rect aInnerRect = new Rect(pRect.x + 1, pRect.y + 1, pRect.width, pRect.height);

      // Inner shadow color
      Color aColor = new Color(0.0f, 0.0f, 0.0f, GUI.color.a * 0.85f);

      // Inner shadow
      PushColor(aColor);
      GUI.Label(aInnerRect, pTextStr, pTextStyle);
      PopColor();

      // Regular text
      GUI.Label(pRect, pTextStr, pTextStyle);
    }
  }

  /// <summary>
  /// A null style falls back to mStdTextStyle; both branches draw the same label otherwise.
  /// </summary>
  public static void ScrPrintAt(GUIStyle pTextStyle, Rect pRect, string pTextStr)
  {
    if (pTextStyle == null)
    {
      GUI.Label(pRect, pTextStr, mStdTextStyle);
    }
    else
    {
      GUI.Label(pRect, pTextStr, pTextStyle);
    }
  }

  public static void ScrPrintAt(GUIStyle pTextStyle, float pX, float pY, float pWidth, float pHeight, string pTextStr)
  {
    Rect r = new Rect(pX, pY, pWidth, pHeight);
    if (pTextStyle == null)
    {
      GUI.Label(r, pTextStr, mStdTextStyle);
    }
    else
    {
      GUI.Label(r, pTextStr, pTextStyle);
    }
  }

  public static void ScrPrintAt(GUIStyle pTextStyle, float pX, float pY, string pTextStr)
  {
    // Stretches the label from (pX, pY) to the bottom-right corner of the screen.
    ScrPrintAt(pTextStyle, pX, pY, Screen.width - pX, Screen.height - pY, pTextStr);
  }

  public static void ScrPrintAt(Color pColor, float pX, float pY, string pTextStr)
  {
    ScrPrintAt(mStdTextStyle, pColor, pX, pY, pTextStr);
  }

  public static void ScrPrintAt(GUIStyle pTextStyle, Color pColor, float pX, float pY, string pTextStr)
  {
    PushColor(pColor);
    ScrPrintAt(pTextStyle, pX, pY, pTextStr);
    PopColor();
  }

  public static void ScrPrintAt(GUIStyle pTextStyle, Color pColor, float pX, float pY, float pWidth, float pHeight, string pTextStr)
  {
    PushColor(pColor);
    ScrPrintAt(pTextStyle, pX, pY, pWidth, pHeight, pTextStr);
    PopColor();
  }

  public static Rect ScrBox(GUIStyle pBoxStyle, Rect pDestRect, string pTitleStr)
  {
    // Draws the box and returns its padded content area in absolute coordinates. With a
    // destination of (10,20,200,100) and padding of left 4, right 4, top 20, bottom 4, the result
    // is (14,40,192,76). The style must not be null because its padding is read.
    GUI.Box(pDestRect, pTitleStr, pBoxStyle);
    return new Rect(pDestRect.xMin + pBoxStyle.padding.left, pDestRect.yMin + pBoxStyle.padding.top, pDestRect.width - (pBoxStyle.padding.left + pBoxStyle.padding.right), pDestRect.height - (pBoxStyle.padding.top + pBoxStyle.padding.bottom));
  }

  public static Rect ScrBox(Rect pDestRect, string pTitleStr)
  {
    // These shorter overloads use mStdBoxStyle, so they depend on InitMenuStyles having run.
    return ScrBox(mStdBoxStyle, pDestRect, pTitleStr);
  }
  public static Rect ScrBox(Rect pDestRect)
  {
    return ScrBox(mStdBoxStyle, pDestRect, string.Empty);
  }
  public static Rect ScrBox(float pX, float pY, float pWidth, float pHeight)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    return ScrBox(mStdBoxStyle, aRect, string.Empty);

  }
  public static Rect ScrBox(float pX, float pY, float pWidth, float pHeight, string pTitleStr)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    return ScrBox(mStdBoxStyle, aRect, pTitleStr);
  }

  public static Rect ScrBox(GUIStyle pBoxStyle, float pX, float pY, float pWidth, float pHeight, string pTitleStr)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    return ScrBox(pBoxStyle, aRect, pTitleStr);
  }

  public static void ScrBoxPrintAt(GUIStyle pTextStyle, GUIStyle pBoxStyle, Rect pDestRect, string pTitleStr, string pTextStr)
  {
    // The title goes to the box and the body text to the padded inner area that ScrBox returns.
    Rect aInnerRect = ScrBox(pBoxStyle, pDestRect, pTitleStr);

    GUI.Label(aInnerRect, pTextStr, pTextStyle);
  }
  public static void ScrBoxPrintAt(Rect pDestRect, string pTitleStr, string pTextStr)
  {
    ScrBoxPrintAt(mStdTextStyle, mStdBoxStyle, pDestRect, pTitleStr, pTextStr);
  }

  public static void ScrBoxPrintAt(Rect pDestRect, string pTextStr)
  {
    ScrBoxPrintAt(mStdTextStyle, mStdBoxStyle, pDestRect, string.Empty, pTextStr);
  }

  /// <summary>
  /// Prints text with a box as background, using the given box and text styles
  /// </summary>
  /// <param name="pTextStyle"></param>
  /// <param name="pBoxStyle"></param>
  /// <param name="pX"></param>
  /// <param name="pY"></param>
  /// <param name="pWidth"></param>
  /// <param name="pHeight"></param>
  /// <param name="pTitleStr"></param>
  /// <param name="pTextStr"></param>
  public static void ScrBoxPrintAt(GUIStyle pTextStyle, GUIStyle pBoxStyle, float pX, float pY, float pWidth, float pHeight, string pTitleStr, string pTextStr)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    ScrBoxPrintAt(pTextStyle, pBoxStyle, aRect, pTitleStr, pTextStr);
  }

  public static void ScrBoxPrintAt(float pX, float pY, float pWidth, float pHeight, string pTitleStr, string pTextStr)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    ScrBoxPrintAt(mStdTextStyle, mStdBoxStyle, aRect, pTitleStr, pTextStr);
  }

  /// <summary>
  /// Just like ScrBoxPrintAt but shadowed
  /// </summary>
  /// <param name="pTextStyle"></param>
  /// <param name="pBoxStyle"></param>
  /// <param name="pDestRect"></param>
  /// <param name="pTitleStr"></param>
  /// <param name="pTextStr"></param>
  public static void ScrBoxShadedPrintAt(GUIStyle pTextStyle, GUIStyle pBoxStyle, Rect pDestRect, string pTitleStr, string pTextStr)
  {
    Rect aInnerRect = ScrBox(pBoxStyle, pDestRect, pTitleStr);

    // Text with a shadow effect
    Rect innerShadowR = new Rect(aInnerRect.x + 1, aInnerRect.y + 1, aInnerRect.width, aInnerRect.height);
    // The shadow alpha follows the current GUI.color, so text inside a faded region gets a
    // matching faded shadow.
    Color innerShadowC = new Color(0.0f, 0.0f, 0.0f, GUI.color.a * 0.85f);
    PushColor(innerShadowC);
    GUI.Label(innerShadowR, pTextStr, pTextStyle);
    PopColor();
    GUI.Label(aInnerRect, pTextStr, pTextStyle);
  }

  public static void ScrBoxShadedPrintAt(Rect pDestRect, string pTitleStr, string pTextStr)
  {
    ScrBoxShadedPrintAt(mStdTextStyle, mStdBoxStyle, pDestRect, pTitleStr, pTextStr);
  }

  public static void ScrBoxShadedPrintAt(Rect pDestRect, string pTextStr)
  {
    ScrBoxShadedPrintAt(mStdTextStyle, mStdBoxStyle, pDestRect, string.Empty, pTextStr);
  }

  public static void ScrBoxShadedPrintAt(GUIStyle pTextStyle, GUIStyle pBoxStyle, float pX, float pY, float pWidth, float pHeight, string pTitleStr, string pTextStr)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    ScrBoxShadedPrintAt(pTextStyle, pBoxStyle, aRect, pTitleStr, pTextStr);
  }

  public static void ScrBoxShadedPrintAt(float pX, float pY, float pWidth, float pHeight, string pTitleStr, string pTextStr)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    ScrBoxShadedPrintAt(mStdTextStyle, mStdBoxStyle, aRect, pTitleStr, pTextStr);
  }

  public static void ScrShadedPrintAt(Color pColor, float pX, float pY, string pTextStr)
  {
    ScrShadedPrintAt(mStdShadedTextStyle, pColor, pX, pY, pTextStr);
  }

  public static void ScrShadedPrintAt(GUIStyle pTextStyle, Color pColor, float pX, float pY, float pWidth, float pHeight, string pTextStr)
  {
    // Turns literal backslash-n sequences, as found in plain data strings, into real line breaks
    // before drawing. The shadow alpha is taken from pColor rather than GUI.color.
    pTextStr = pTextStr.Replace("\\n", "\n");
    Color aShadowColor = new Color(0.0f, 0.0f, 0.0f, pColor.a * 0.85f);
    ScrPrintAt(pTextStyle, aShadowColor, pX + 1, pY + 1, pWidth, pHeight, pTextStr);
    ScrPrintAt(pTextStyle, pColor, pX, pY, pWidth, pHeight, pTextStr);
  }

  public static void ScrShadedPrintAt(GUIStyle pTextStyle, Color pColor, float pX, float pY, string pTextStr)
  {
    pTextStr = pTextStr.Replace("\\n", "\n");
    Color aShadowColor = new Color(0.0f, 0.0f, 0.0f, pColor.a*0.85f);
    ScrPrintAt(pTextStyle, aShadowColor, pX + 1, pY + 1, pTextStr);
    ScrPrintAt(pTextStyle, pColor, pX, pY, pTextStr);
  }

  public static void ScrBlit(float pX, float pY, Texture pTexture)
  {
    // Draws at the texture's native pixel size.
    Rect aRect = new Rect(pX, pY, pTexture.width, pTexture.height);
    GUI.DrawTexture(aRect, pTexture, ScaleMode.StretchToFill, true, 0);
  }

  public static void ScrBlit(float pX, float pY, float pWidth, float pHeight, Texture pTexture)
  {
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);
    GUI.DrawTexture(aRect, pTexture, ScaleMode.StretchToFill, true, 0);
  }

  public static void ScrBlit(Color pColor, float pX, float pY, Texture pTexture)
  {
    PushColor(pColor);
    ScrBlit(pX, pY, pTexture);
    PopColor();
  }

  public static void ScrBlit(Color pColor, float pX, float pY, float pWidth, float pHeight, Texture pTexture)
  {
    PushColor(pColor);
    ScrBlit(pX, pY, pWidth, pHeight, pTexture);
    PopColor();
  }

  public static bool ScrButton(float pX, float pY, float pWidth, float pHeight, Texture pTexture, Texture pTextureHover)
  {
    // Init rects beforehand
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);

    // Works on a copy so that setting per-button backgrounds does not change the shared button
    // style. The button style slot must be filled, and both textures must really be Texture2D,
    // because the explicit casts throw InvalidCastException otherwise.
    GUIStyle aButtonStyle = GetStyleCopy(RxMenuGUIStyle.button);

    aButtonStyle.hover.background = (Texture2D)pTextureHover;
    aButtonStyle.normal.background = (Texture2D)pTexture;

    return GUI.Button(aRect, string.Empty, aButtonStyle);
  }

  public static bool ScrButton(float pX, float pY, float pWidth, float pHeight, Texture pTexture)
  {
    // Init rects beforehand
    Rect aRect = new Rect(pX, pY, pWidth, pHeight);

    return GUI.Button(aRect, pTexture, mStdButtonStyle);
  }

  public static bool ScrButton(float pX, float pY, Texture pTexture)
  {
    // Sizes the button from the texture's own dimensions.
    return ScrButton(pX, pY, pTexture.width, pTexture.height, pTexture);
  }

  /// <summary>
  /// Draws an optional background box, then a vertically scrolling text area inside its padding. It
  /// returns the scroll position, which the caller must store and pass back on the next frame.
  /// </summary>
  public static Vector2 DrawTextArea(Rect pRect, string pTextStr, Color pColor, Vector2 pScrollPosition, bool pAutoScroll, GUIStyle pBoxStyle, GUIStyle pTextStyle)
  {
    pTextStr = pTextStr.Replace("\\n", "\n");

    if (pBoxStyle != null)
    {
      GUI.Box(pRect, string.Empty, pBoxStyle);
      pRect.x += pBoxStyle.padding.left;
      pRect.y += pBoxStyle.padding.top;
      pRect.width -= (pBoxStyle.padding.left + pBoxStyle.padding.right);
      pRect.height -= (pBoxStyle.padding.top + pBoxStyle.padding.bottom);
    }

    // Remember current color
    Color aOldColor = GUI.color;

    // Calculate required height for text
    float aRequiredHeightForText = pTextStyle.CalcHeight(new GUIContent(pTextStr), pRect.width - 16);
    if (aRequiredHeightForText < pRect.height)
      aRequiredHeightForText = pRect.height;

    // Create the text inner rect
    Rect aInnerRect = new Rect(0, 0, pRect.width - 16, aRequiredHeightForText);

    // Auto scroll
    if (pAutoScroll)
    {
      // If inner height is greater then outer height set the y scroll
      if (aRequiredHeightForText - 18 > pRect.height)
        pScrollPosition.y = aRequiredHeightForText - pRect.height - 18;
      else
        pScrollPosition.y = 0;
    }

    // Decided to use "real" Unity scroll text box, removed old implementation altogether.
    Vector2 aNewScrollPosition = GUI.BeginScrollView(pRect, pScrollPosition, aInnerRect, false, true);
    if (pTextStyle != null)
    {
      GUI.color = pColor;
      // The edited string returned by TextArea is not kept, so the area only shows pTextStr.
      // EndScrollView must follow BeginScrollView in each branch to keep GUI layout balanced.
      GUI.TextArea(aInnerRect, pTextStr, pTextStyle);
      GUI.EndScrollView();

      // Reset color back
      GUI.color = aOldColor;
    }
    else
    {
      GUI.color = pColor;
      GUI.TextArea(aInnerRect, pTextStr);
      GUI.EndScrollView();

      // Reset color back
      GUI.color = aOldColor;
    }

    // Return new position
    return aNewScrollPosition;
  }

  public static Vector2 DrawTextArea(Rect pRect, string pTextStr, Color pColor, Vector2 pScrollPosition, bool pAutoScroll)
  {
    // Looks up the box style "textarea" and the text style "RxTextArea" in the skin active at call
    // time, not in the cached menu styles.
    return DrawTextArea(pRect, pTextStr, pColor, pScrollPosition, pAutoScroll, GUI.skin.GetStyle("textarea"), GUI.skin.GetStyle("RxTextArea"));
  }

  #endregion

  #region GUI Techniques internal use

  /// <summary>
  /// We give up rect in screen coordinates but the gui style used for drawing
  /// is sized to points, so we need to perform the conversion
  /// </summary>
  /// <param name="pRect"></param>
  /// <returns></returns>
  public static Rect RectToPoints(Rect pRect)
  {
    // Calc screen to point ratio
    float aWidthSizeInPoints = Mathf.Max(Screen.width, Screen.height);
    float aHeightSizeInPoints = Mathf.Min(Screen.width, Screen.height);

    float aWidthSizeInScreen = (float)Mathf.Max(RxApplication.mSettings.screenSizeInPoints.x, RxApplication.mSettings.screenSizeInPoints.y);
    float aHeightSizeInScreen = (float)Mathf.Min(RxApplication.mSettings.screenSizeInPoints.x, RxApplication.mSettings.screenSizeInPoints.y);

    // Example with a 2048x1536 screen and screenSizeInPoints of 1024x768: both ratios are 0.5, so
    // (100,100,200,50) becomes (50,50,100,25).
    float aWidthRatio = aWidthSizeInScreen / aWidthSizeInPoints;
    float aHeightRatio = aHeightSizeInScreen / aHeightSizeInPoints;

    return new Rect(pRect.xMin * aWidthRatio, pRect.yMin * aHeightRatio, pRect.width * aWidthRatio, pRect.height * aHeightRatio);

  }

  #endregion
}
