/*
 * Static helpers for Unity's immediate-mode GUI: full-screen fades drawn with a tinted texture,
 * clipped and scaled texture drawing, shadowed text, and small labelled slider and text-field
 * widgets. Fades and black rectangles share one texture, created on first use, whose baked color
 * is remembered so it is refilled only when a different color is requested. Layout helpers measure
 * against a design-size screen from the screen property rather than the real display. The scale
 * and screenScale properties relate the real display to that design size and cache the result on
 * first read. Every draw method must run inside an OnGUI pass, and each one that changes GUI.color
 * restores it before returning.
 */
using UnityEngine;

public class FendaRoGUI
{
    public static int BORDER_SIZE = 8;
    public static int BORDER_EDGE_SIZE = 3;
	public static bool enabled = true;

    //----------------------------------------------------------
    public static void ClearTexture(Texture2D pTexture, Color pColor)
    {
        if (pTexture == null)
            return;

        for (int i = 0; i < pTexture.width; i++)
        {
            for (int j = 0; j < pTexture.height; j++)
            {
                pTexture.SetPixel(i, j,	pColor);
            }
        }

        pTexture.Apply();
    }

    //----------------------------------------------------------
    static Texture2D mBlackScreenTexture = null;
    static Color mBlackScreenColor;
    /// <summary>
    /// Stretches the texture over the whole real screen with alpha clamped to 0..1. The tint is
    /// white so the texture's own colors pass through, and the previous GUI.color is put back so
    /// later controls are not faded. The alpha replaces, rather than multiplies, any alpha already
    /// in GUI.color.
    /// </summary>
    public static void DrawScreen(Texture aScreenTexture, float pAlpha)
    {
        Color prevColor	= GUI.color;
        Rect textureRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        pAlpha = Mathf.Clamp(pAlpha, 0.0f, 1.0f);
        GUI.color = new Color(1.0f, 1.0f, 1.0f, pAlpha);
        GUI.DrawTexture(textureRect, aScreenTexture, ScaleMode.StretchToFill, false);
        GUI.color = prevColor;
    }

    public static void DrawBlackScreen(float pAlpha)
    {
        DrawBlackScreen(pAlpha, Color.black);
    }

    /// <summary>
    /// Same fade as DrawScreen but with the shared texture, so repeated calls each frame with one
    /// color do no per-pixel work.
    /// </summary>
    public static void DrawBlackScreen(float pAlpha, Color pColor)
    {
        if (mBlackScreenTexture == null)
        {
            mBlackScreenTexture = new Texture2D(16, 16, TextureFormat.RGB24, false);
        }
        // The color is baked in again only when it changes; GUI.color below only sets the alpha.
        if (!pColor.Equals(mBlackScreenColor))
        {
            mBlackScreenColor = pColor;
            ClearTexture(mBlackScreenTexture, pColor);
        }
        Color prevColor = GUI.color;
        Rect textureRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        pAlpha = Mathf.Clamp(pAlpha, 0.0f, 1.0f);
        GUI.color = new Color(1.0f, 1.0f, 1.0f, pAlpha);
        GUI.DrawTexture(textureRect, mBlackScreenTexture, ScaleMode.StretchToFill, false);
        GUI.color = prevColor;
    }
    public static void DrawInitScreen(Texture2D pWaterMarkTexture, float pAlpha)
    {
        DrawBlackScreen(pAlpha);

        // The watermark is skipped once the fade drops to 0.1 or below. DrawBlackScreen has
        // already restored GUI.color, so the watermark is drawn at the caller's opacity,
        // alpha-blended, not at pAlpha.
        if (pWaterMarkTexture != null && pAlpha > 0.1f)
        {
            Rect textureRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            GUI.DrawTexture(textureRect, pWaterMarkTexture, ScaleMode.StretchToFill, true);
        }
    }

    //----------------------------------
    public static void DrawTextureClipped(Texture2D pTexture, float pX, float pY, Rect pTexturePortion)
    {
        // Start a group at the location you want your clipp to appear
        GUI.BeginGroup(new Rect(pX, pY, pTexturePortion.width, pTexturePortion.height));

        // Draw the label offset so that only part of it appears
        GUI.Label(new Rect(-pTexturePortion.x, -pTexturePortion.y, pTexture.width, pTexture.height), pTexture);

        // End the group that we began
        GUI.EndGroup();
    }

    //----------------------------------
    public static void DrawTextureClipped(Texture2D pTexture, Rect pDestination, Rect pTexturePortion)
    {
        // Scale factors from source pixels to destination pixels: the whole texture is scaled by
        // them and shifted so the chosen portion lands at the group origin, and the group clips
        // the rest. Example: destination 200x100 and portion (50,20,100,50) on a 256x128 texture
        // give ratios 2 and 2, so the texture is drawn at (-100,-40) sized 512x256 and only the
        // 200x100 window shows. A portion with zero width or height makes a ratio infinite.
        float ratiox = pDestination.width/pTexturePortion.width;
        float ratioy = pDestination.height/pTexturePortion.height;
        
        /*
         * 表示pTexture为原始texture，ratiox,ratioy为scale后的texture比例
         pTexture.width ->ratiox*pTexture.width
         pTexture.height->ratioy*pTexture.height
         pTexturePortion.x->ratiox*pTexturePortion.x
         pTexturePortion.y ->ratioy*pTexturePortion.y
         
         */
        GUI.BeginGroup(pDestination);
        GUI.DrawTexture(new Rect(-pTexturePortion.x*ratiox, -pTexturePortion.y*ratioy, pTexture.width*ratiox, pTexture.height*ratioy), pTexture);
        GUI.EndGroup();
    }

    //print str on output console on PC
    [System.Diagnostics.Conditional("RXAPP_STORE")]
    public static void DebugStr(string format, params object[] paramlist)
    {
        // The Conditional attribute removes every call, including evaluation of its arguments,
        // unless RXAPP_STORE is defined where the call is compiled.
        Debug.Log("RXAPP_STORE: " + string.Format(format, paramlist));
    }
    //Cspace: current location is screen center
    public static Rect GetRect(int pWidth, int pHeight)
    {
        // Passing -1 for both coordinates tells GetRect to center the rect.
        return GetRect(-1, -1, pWidth, pHeight);
    }

    public static Rect GetRect(int pX, int pY, int pWidth, int pHeight)
    {
        // -1 means center on that axis against the design screen, not the real one: a 200-wide
        // rect on a design width of 960 gets x = 380. Integer division drops the half pixel when
        // the difference is odd, and any other negative value is kept as given.
        if (pX == -1)
            pX = (screen.width - pWidth)/2;

        if (pY == -1)
            pY = (screen.height - pHeight)/2;

        return new Rect(pX, pY, pWidth, pHeight);
    }

    //Cspace: current location is (pX,pY)
    public static void PrintAt(TextAnchor pAlignment, int pX, int pY, int pW, int pH, string pTextStr)
    {
        float fw, fh;

        // Text is drawn twice: first in black, shifted one pixel right and down as a shadow, then
        // at (pX,pY) on top in the current GUI.color. Nothing is drawn when no label style is
        // returned.
        GUIStyle lGUIStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.label);
        if (lGUIStyle != null)
        {
            lGUIStyle.alignment = pAlignment;

            fw = pW;
            fh = pH;

            Rect r = new Rect(pX+1, pY+1, fw, fh);
            Color prevColor = GUI.color;
            GUI.color = Color.black;
            GUI.Label(r, pTextStr, lGUIStyle);
            GUI.color = prevColor;

            r = new Rect(pX, pY, fw, fh);
            GUI.Label(r, pTextStr, lGUIStyle);
        }
    }

    //Cspace: current location is (pX,pY)
    public static void PrintAt(TextAnchor pAlignment, int pX, int pY, string pTextStr)
    {
        // The box runs from the point for a full design-screen width and height, so it can extend
        // past the right and bottom edges; the alignment decides where the text sits inside it.
        PrintAt(pAlignment, pX, pY, screen.width, screen.height, pTextStr);
    }
    //Cspace: current location is (pX,pY)
    public static void PrintAt(int pX, int pY, string pTextStr)
    {
        // Uses the default label style. The box is cut off at the design screen's right and bottom
        // edges, and the shadow box is offset by one pixel.
        Rect r = new Rect(pX+1, pY+1, screen.width-pX, screen.height-pY);
        Color prevColor = GUI.color;
        GUI.color = Color.black;
        GUI.Label(r, pTextStr);
        GUI.color = prevColor;

        r = new Rect(pX, pY, screen.width-pX, screen.height-pY);
        GUI.Label(r, pTextStr);
    }
    //Cspace: current location is (pX,pY)
    public static void PrintAt(Color pColor, int pX, int pY, string pTextStr)
    {
        // Single pass with no shadow; GUI.color multiplies pColor into the style's own text color.
        Rect r = new Rect(pX, pY, screen.width-pX, screen.height-pY);
        Color prevColor = GUI.color;
        GUI.color = pColor;
        GUI.Label(r, pTextStr);
        GUI.color = prevColor;
    }
    ////@Desc: 100x25 slider with its full label(required SkinGUI and labelStyle),Cspace: current location is (pX,pY).
    ////@return: return slider value, in range[mValueBegin, mValueEnd]
    public static float HorizontalSlider(int pX, int pY, string pTextLabelStr, float pValue, float pBeginValue, float pEndValue)
    {
        // The widget is a fixed 100x25, and the label reuses the same rect moved 15 up and 5 right
        // so it sits above the slider. The immediate GUI keeps no state, so the caller must store
        // the returned value and pass it back as pValue on the next pass, or the slider snaps
        // back.
        int lWidth = 100;
        int lHeight = 25;
        Rect r = new Rect(pX, pY, lWidth, lHeight);

        float lValue = GUI.HorizontalSlider(r, pValue, pBeginValue, pEndValue);
        r.y -= 15;
        r.x += 5;
        GUI.Label(r, pTextLabelStr);

        return lValue;
    }
    ////@Desc: TextField with its full label(required SkinGUI and labelStyle),Cspace: current location is (pX,pY).
    ////@return: return input value.
    public static string GetInputStr(int pX, int pY, string pTextLabelStr, string pEditTextStr)
    {
        // Same layout as HorizontalSlider; the caller must keep the returned text and pass it back
        // as pEditTextStr on each pass, or typed characters are lost.
        int lWidth = 100;
        int lHeight = 25;
        Rect r = new Rect(pX, pY, lWidth, lHeight);

        string lInputStr = GUI.TextField(r, pEditTextStr);
        r.y -= 15;
        r.x += 5;

        GUI.Label(r, pTextLabelStr);

        return lInputStr;
    }

    //----------------------------------------------------------
    public static void DrawBlackRect(Rect pRect, float pAlpha)
    {
        Color prevColor = GUI.color;
        GUI.color = new Color(0.0f, 0.0f, 0.0f, Mathf.Clamp(pAlpha, 0.0f, 1.0f));
        // The shared texture is tinted toward black, so its baked color doesn't matter; it is
        // created here when no DrawBlackScreen call has done so yet.
        if (mBlackScreenTexture == null)
        {
            mBlackScreenTexture = new Texture2D(16, 16, TextureFormat.RGB24, false);
        }
        GUI.DrawTexture(pRect, mBlackScreenTexture, ScaleMode.StretchToFill, false);
        GUI.color = prevColor;
    }

    //----------------------------------------------------------
    public static void Label( Rect pRect, string pStr, GUIStyle pStyle )
    {
        GUI.Label(pRect, pStr, pStyle);
    }

    //----------------------------------------------------------
    static float mScale = -1.0f;
	public static float scale
	{
		get
		{
            // A negative value marks the scale as not yet computed. The ratio of the longer real
            // screen side to the design width is computed once and logged, so later resolution
            // changes are not picked up. Example: a 1920x1080 screen with a design width of 960
            // gives 2.
            if (mScale < 0.0f)
			{
                mScale = Mathf.Max(Screen.width, Screen.height) / RxGUITools.mDesignScreenWidth;
                Debug.Log("ScreenScale = " + mScale);
			}
            return mScale;
		}
	}
    static Vector2 mScreenScale = Vector2.zero;
    public static Vector2 screenScale
    {
        get
        {
            // Per-axis ratios of real to design size, capped at 1 so they only ever shrink. They
            // are recomputed while either one is zero or less, for example if the screen reported
            // zero size on an earlier read.
            if (mScreenScale.x <= 0.0f || mScreenScale.y <= 0.0f)
            {
                mScreenScale = new Vector2(Mathf.Min(1.0f, Screen.width / RxGUITools.mDesignScreenWidth), Mathf.Min(1.0f, Screen.height / RxGUITools.mDesignScreenHeight));
            }
            return mScreenScale;
        }
    }
    public static Vector2 screenScaleGUI
    {
        get
        {
            // Returns the same cached value as screenScale.
            return screenScale;
        }
    }

    //----------------------------------------------------------
    static TScreen mScreen = new TScreen();
    public static TScreen screen
    {
        get
        {
            // The shared TScreen is refreshed from the design dimensions, truncated to int, on
            // every read. All callers receive the same object, so a stored reference reflects
            // later reads.
            mScreen.width = (int)RxGUITools.mDesignScreenWidth;
            mScreen.height = (int)RxGUITools.mDesignScreenHeight;
            return mScreen;
        }
    }
    public class TScreen
    {
        public int width;
        public int height;

        public override string ToString()
        {
            return string.Format("[TScreen]({0},{1}", width, height);
        }
    }

}
