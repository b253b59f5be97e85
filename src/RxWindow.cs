/*
 * Wraps Unity immediate-mode windows and supplies static helpers for drawing shadowed text,
 * buttons, fields and scrollable text. Create gives each instance the next id from a shared static
 * counter and the window style, and registers it with RxWindowMgr. Draw, called during a GUI pass,
 * hands the stored rectangle to GUI.Window with Draw(int) as the window function; that function
 * runs the stored HandleDrawCB and then the drag handling. The shading helpers draw a black copy
 * of the text one pixel down and right at 85% of the text alpha, then the text itself, and restore
 * GUI.color afterwards. TextAreaEx splits text on backslash escapes that break rows and switch
 * colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxWindow
{
    /// <summary>
    /// Window id passed to GUI.Window; taken from mWindowsId in Create, so each call of Create
    /// yields a new value.
    /// </summary>
    public int mId;
    /// <summary>
    /// Screen position and size; Draw replaces it with the rectangle GUI.Window returns, which is
    /// how a drag carries over to the next frame.
    /// </summary>
    public Rect mRect;
    public GUISkin mSkin;
    /// <summary>
    /// Shared by all instances and only ever incremented, in Create.
    /// </summary>
    private static int mWindowsId = 0;
    public string mTitleStr = string.Empty;
    /// <summary>
    /// Drawing callback run inside the window function on every GUI pass; when null, only the drag
    /// handling runs.
    /// </summary>
    private HandleDrawCB mHDCB;
    public bool mHitTestEnabled;
    /// <summary>
    /// When true the whole window surface acts as a drag handle.
    /// </summary>
    public bool mDragFlag = true;
    public bool mVisible = true;
    /// <summary>
    /// Window style fetched in Create; ContentRect derives the inner area from its border.
    /// </summary>
    public GUIStyle mStyle;
    /// <summary>
    /// Optional TextArea style for StandardDraw; null keeps the skin's default.
    /// </summary>
    public GUIStyle mTextStyle;
    /// <summary>
    /// Text set by Print and shown by StandardDraw and by RxMessageBox.MessageDraw.
    /// </summary>
    public string mWindowTextStr = string.Empty;
    /// <summary>
    /// Shared RGBA colours; the three-argument TextAreaEx builds its default palette from several
    /// of them, where list position plus one is the digit that selects a colour.
    /// </summary>
    public static Color COLOR_YELLOW = new Color(1, 1, 0.2f, 1.0f);
    public static Color COLOR_WHITE = new Color(1, 1, 1.0f, 1.0f);
    public static Color COLOR_BUTTON_TEXT_NORMAL = new Color(1.0f, 1.0f, 0.8f, 1.0f);
    public static Color COLOR_BUTTON_TEXT_BOLD = new Color(0.96f, 0.81f, 0.04f, 1.0f);
    public static Color COLOR_LABEL_TEXT_NORMAL = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static Color COLOR_LABEL_TEXT_BOLD = new Color(1.0f, 0.84f, 0.0f, 1.0f);
    public static Color COLOR_TEXTAREA_NORMAL = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static Color COLOR_CHAT_TEXT_NORMAL = new Color(1.0f, 0.8f, 0.8f, 1.0f);
    public static Color COLOR_LISTBOX_ITALIC = new Color(1.0f, 0.9f, 0.6f, 1.0f);
    public static Color COLOR_LISTBOX_BOLD = new Color(1.0f, 0.8f, 0.0f, 1.0f);
    public static Color COLOR_LISTBOX_NORMAL = new Color(1.0f, 0.5f, 0.0f, 1.0f);
    /// <summary>
    /// Inner area of the window in window-local coordinates, inset by mStyle's border. Example: a
    /// 300x200 window with borders of 8 on every side gives (8, 8, 284, 184). With no style, or
    /// with borders that leave no positive width or height, it is an empty rectangle at the origin.
    /// </summary>
    public Rect ContentRect
    {
        get
        {
            GUIStyle lTmpStyle = mStyle;

            if (lTmpStyle != null)
            {
                float lLeft = lTmpStyle.border.left;
                float lTop = lTmpStyle.border.top;
                float lWidth = mRect.width - (lTmpStyle.border.left + lTmpStyle.border.right);
                float lHeight = mRect.height - (lTmpStyle.border.top + lTmpStyle.border.bottom);

                if (lWidth > 0 && lHeight > 0)
                {
                    return new Rect(lLeft, lTop, lWidth, lHeight);
                }
            }
            return new Rect(0, 0, 0, 0);
        }
    }
    /// <summary>
    /// Draws thick text: a shadow one pixel down and right, then the text four times at offsets
    /// (-1,-1), (0,-1), (0,0) and (-1,0), which spreads each glyph over a 2x2 pixel block.
    /// </summary>
    public static void DrawBoldString(Color pColor, Rect pRect, string pTextStr, GUIStyle pBoxStyle, GUIStyle pTextStyle)
    {
        Color lTmpColor = GUI.color;
        Rect lRect = pRect;

        // Turns the two-character sequence backslash-n into a real line break; the other helpers
        // do the same.
        pTextStr = pTextStr.Replace("\\n", "\n");

        if (pBoxStyle != null)
        {
            // The box covers the whole rectangle while the text is inset by the box style's
            // padding.
            GUI.Box(pRect, string.Empty, pBoxStyle);
            lRect = new Rect(pRect.xMin + pBoxStyle.padding.left, pRect.yMin + pBoxStyle.padding.top,
                             pRect.width - (pBoxStyle.padding.left + pBoxStyle.padding.right),
                             pRect.height - (pBoxStyle.padding.top + pBoxStyle.padding.bottom));
        }

        GUIStyle lStyle = (pTextStyle == null) ? GUI.skin.GetStyle("label") : pTextStyle;
        // Shadow opacity follows the text: alpha 1 gives 0.85, alpha 0.5 gives 0.425.
        var lShadowColor = new Color(0f, 0f, 0f, pColor.a * 0.85f);

        GUI.color = lShadowColor;
        lRect.x += 1;
        lRect.y += 1;
        GUI.Label(lRect, pTextStr, lStyle);
        lRect.x -= 1;
        lRect.y -= 1;
        GUI.color = pColor;
        lRect.x -= 1;
        lRect.y -= 1;
        GUI.Label(lRect, pTextStr, lStyle);
        lRect.x += 1;
        GUI.Label(lRect, pTextStr, lStyle);
        lRect.y += 1;
        GUI.Label(lRect, pTextStr, lStyle);
        lRect.x -= 1;
        GUI.Label(lRect, pTextStr, lStyle);
        // Restores the caller's tint so later GUI calls are not coloured.
        GUI.color = lTmpColor;
    }

    /// <summary>
    /// Same box and padding handling as DrawBoldString, but the text is drawn once at its own
    /// position over the one-pixel shadow.
    /// </summary>
    public static void DrawShadedString(Color pColor, Rect pRect, string pTextStr, GUIStyle pBoxStyle, GUIStyle pTextStyle)
    {
        Color lTmpColor = GUI.color;
        Rect lRect = pRect;

        pTextStr = pTextStr.Replace("\\n", "\n");

        if (pBoxStyle != null)
        {
            GUI.Box(pRect, string.Empty, pBoxStyle);
            lRect = new Rect(pRect.xMin + pBoxStyle.padding.left,
                             pRect.yMin + pBoxStyle.padding.top,
                             pRect.width - (pBoxStyle.padding.left + pBoxStyle.padding.right),
                             pRect.height - (pBoxStyle.padding.top + pBoxStyle.padding.bottom));
        }

        var lShadowColor = new Color(0f, 0f, 0f, pColor.a * 0.85f);
        GUIStyle lStyle = (pTextStyle == null) ? GUI.skin.GetStyle("label") : pTextStyle;

        GUI.color = lShadowColor;
        lRect.x += 1;
        lRect.y += 1;
        GUI.Label(lRect, pTextStr, lStyle);
        lRect.x -= 1;
        lRect.y -= 1;
        GUI.color = pColor;
        GUI.Label(lRect, pTextStr, lStyle);
        GUI.color = lTmpColor;
    }

    public static void DrawShadedString(Color pColor, Rect pRect, string pTextStr, GUIStyle pTextStyle)
    {
        DrawShadedString(pColor, pRect, pTextStr, null, pTextStyle);
    }
    public static void DrawShadedString(Color pColor, Rect pRect, string pTextStr, string pStyleLabelStr, string pTextStyleStr)
    {
        DrawShadedString(pColor, pRect, pTextStr, GUI.skin.GetStyle(pStyleLabelStr), GUI.skin.GetStyle(pTextStyleStr));
    }
    public static void DrawShadedString(Color pColor, Rect pRect, string pTextStr)
    {
        // Passes "Label" as the box style as well, so a label-styled box is drawn behind the text
        // and the text is inset by that style's padding.
        DrawShadedString(pColor, pRect, pTextStr, "Label", "Label");
    }
    /// <summary>
    /// Returns the click state of this GUI pass. The button is drawn with an empty caption and the
    /// shadowed text is laid over it, inset by the button style's padding; null styles fall back to
    /// the skin's button and label styles.
    /// </summary>
    public static bool DrawShadedButton(Rect pRect, string pTextStr, Color pColor, GUIStyle pBtnStyle, GUIStyle pBtnTxtStyle)
    {
        GUIStyle lStyle = (pBtnStyle == null) ? GUI.skin.GetStyle("button") : pBtnStyle;
        GUIStyle lTextStyle = (pBtnTxtStyle == null) ? GUI.skin.GetStyle("label") : pBtnTxtStyle;

        pTextStr = pTextStr.Replace("\\n", "\n");

        bool lRetFlag = GUI.Button(pRect, string.Empty, lStyle);
        Color lTmpColor = GUI.color;
        var lShadowColor = new Color(0f, 0f, 0f, pColor.a * 0.85f);
        GUI.color = lShadowColor;

        Rect lRect = new Rect(pRect.xMin + lStyle.padding.left,
                              pRect.yMin + lStyle.padding.top,
                              pRect.width - (lStyle.padding.left + lStyle.padding.right),
                              pRect.height - (lStyle.padding.top + lStyle.padding.bottom));

        lRect.x += 1;
        lRect.y += 1;
        GUI.Label(lRect, pTextStr, lTextStyle);
        lRect.x -= 1;
        lRect.y -= 1;
        GUI.color = pColor;
        GUI.Label(lRect, pTextStr, lTextStyle);
        GUI.color = lTmpColor;
        return lRetFlag;
    }
    public static bool DrawShadedButton(Rect pRect, string pTitleStr, Color pColor)
    {
        // Text is drawn with the skin style named RxButtonText.
        return DrawShadedButton(pRect, pTitleStr, pColor, GUI.skin.GetStyle("button"), GUI.skin.GetStyle("RxButtonText"));
    }
    public static bool DrawShadedButton(Rect pRect, string pTitleStr, GUIStyle pStyle)
    {
        // Copies the style and drops its normal background, so the text labels drawn with the copy
        // do not paint a second button background; the text colour comes from the style's normal
        // state.
        GUIStyle lNoBGStyle = new GUIStyle(pStyle);
        lNoBGStyle.normal.background = null;
        return DrawShadedButton(pRect, pTitleStr, pStyle.normal.textColor, pStyle, lNoBGStyle);
    }

    /// <summary>
    /// Computes the content rectangle a scroll view needs for the text and, as a side effect, draws
    /// the box when a box style is given. If the measured text fits, the height is stretched to the
    /// visible height and no scrollbar room is taken; otherwise it is remeasured 16 pixels
    /// narrower. Example: a width of 200 inside the padding with text too tall gives (0, 0, 184,
    /// remeasured height). pTextStyle must not be null.
    /// </summary>
    public static Rect CalcShadedTextAreaRect(Rect pRect, string pTextStr, GUIStyle pBoxStyle, GUIStyle pTextStyle)
    {
        int lScrollBarWidth = 16;

        pTextStr = pTextStr.Replace("\\n", "\n");

        if (pBoxStyle != null)
        {
            GUI.Box(pRect, string.Empty, pBoxStyle);
            pRect.x += pBoxStyle.padding.left;
            pRect.y += pBoxStyle.padding.top;
            pRect.width -= pBoxStyle.padding.left + pBoxStyle.padding.right;
            pRect.height -= pBoxStyle.padding.top + pBoxStyle.padding.bottom;
        }

        // The appended line break reserves one empty line below the text.
        float lTextAreaHeight = pTextStyle.CalcHeight(new GUIContent(pTextStr + "\n"), pRect.width);

        if (lTextAreaHeight <= pRect.height)
        {
            lTextAreaHeight = pRect.height;
            lScrollBarWidth = 0;
        }
        else
        {
            lTextAreaHeight = pTextStyle.CalcHeight(new GUIContent(pTextStr + "\n"), pRect.width - lScrollBarWidth);
        }

        return new Rect(0, 0, pRect.width - lScrollBarWidth, lTextAreaHeight);
    }

    /// <summary>
    /// Draws a double line ("Shaded") text area.
    /// </summary>
    /// <returns>
    /// The text area scroll position.
    /// </returns>
    /// <param name='pRect'>
    /// Rectangle of the text area.
    /// </param>
    /// <param name='pTextStr'>
    /// Text string.
    /// </param>
    /// <param name='pColor'>
    /// Text color.
    /// </param>
    /// <param name='pScrollPosition'>
    /// Text area scroll position.
    /// </param>
    /// <param name='pAutoScroll'>
    /// Whether to automatically scroll to the end of the text area.
    /// </param>
    /// <param name='pBoxStyle'>
    /// GUIStyle of the background.
    /// </param>
    /// <param name='pTextStyle'>
    /// GUIStyle of the text.
    /// </param>
    public static Vector2 DrawShadedTextArea(Rect pRect, string pTextStr, Color pColor, Vector2 pScrollPosition, bool pAutoScroll, GUIStyle pBoxStyle, GUIStyle pTextStyle)
    {
        // Fallback scrollbar width when the skin has no vertical scrollbar style.
        int lScrollBarWidth = 16;
        int lScrollBarHeight = 0;
        GUIStyle lHScrollStyle = GUI.skin.GetStyle("horizontalscrollbar");
        GUIStyle lVScrollStyle = GUI.skin.GetStyle("verticalscrollbar");

        pTextStr = pTextStr.Replace("\\n", "\n");

        if (pBoxStyle != null)
        {
            GUI.Box(pRect, string.Empty, pBoxStyle);
            pRect.x += pBoxStyle.padding.left;
            pRect.y += pBoxStyle.padding.top;
            pRect.width -= pBoxStyle.padding.left + pBoxStyle.padding.right;
            pRect.height -= pBoxStyle.padding.top + pBoxStyle.padding.bottom;
        }

        Color lTmpColor = GUI.color;

        // Without a text style the text is measured as the unstyled label below draws it.
        GUIStyle lMeasureStyle = (pTextStyle == null) ? GUI.skin.GetStyle("label") : pTextStyle;
        float lTextAreaHeight = lMeasureStyle.CalcHeight(new GUIContent(pTextStr + "\n"), pRect.width);
        // Short text fills the visible height so the scroll range is empty; longer text is
        // remeasured at the width left beside the vertical scrollbar, because narrower wrapping
        // can add lines.
        if (lTextAreaHeight <= pRect.height)
        {
            lTextAreaHeight = pRect.height;
            lScrollBarWidth = 0;
        }
        else
        {
            lTextAreaHeight =
                lMeasureStyle.CalcHeight(new GUIContent(pTextStr + "\n"), pRect.width - (lVScrollStyle == null ? lScrollBarWidth : lVScrollStyle.fixedWidth));
        }

        // Content width is narrowed by the vertical scrollbar's fixedWidth when the skin supplies
        // that style, otherwise by lScrollBarWidth; the shadow copy sits one pixel down and right
        // inside the same scrolled content.
        Rect lTextAreaRect = new Rect(0, 0, pRect.width - (lVScrollStyle == null ? lScrollBarWidth : lVScrollStyle.fixedWidth), lTextAreaHeight);
        Rect lShadowTextAreaRect = new Rect(1, 1, lTextAreaRect.width, lTextAreaHeight);

        // Keeps an offset carried over from longer text within the scroll range. Example: content
        // 500 high, a view 200 high and a horizontal bar 15 high allow 0 to 285.
        pScrollPosition.y = Mathf.Clamp(pScrollPosition.y, 0, lTextAreaHeight - pRect.height - (lHScrollStyle == null ? lScrollBarHeight : lHScrollStyle.fixedHeight));

        // Auto-scroll pins the view to the bottom when the content is taller than the view plus
        // the horizontal bar, and to the top otherwise; with the numbers above it sets 285.
        if (pAutoScroll)
        {
            if (lTextAreaHeight - (lHScrollStyle == null ? lScrollBarHeight : lHScrollStyle.fixedHeight) > pRect.height)
            {
                pScrollPosition.y = lTextAreaHeight - pRect.height - (lHScrollStyle == null ? lScrollBarHeight : lHScrollStyle.fixedHeight);
            }
            else
            {
                pScrollPosition.y = 0;
            }
        }

        if (lHScrollStyle == null)
        {
            Debug.Log("GUI.Skin." + GUI.skin.name + "has no horizontalscrollbar");
        }
        if (lVScrollStyle == null)
        {
            Debug.Log("GUI.Skin." + GUI.skin.name + "has no verticalscrollbar");
        }

        // The position returned here, including any scrolling done in this pass, is what the
        // method returns; callers keep it and pass it back as pScrollPosition next time.
        Vector2 lPos = GUIX.BeginScrollView(pRect, pScrollPosition, lTextAreaRect, false, false);

        var lShadowColor = new Color(0f, 0f, 0f, pColor.a * 0.85f);

        bool lTmpEnabledFlag = GUI.enabled;

        if (pTextStyle != null)
        {
            GUI.color = lShadowColor;
            GUI.Label(lShadowTextAreaRect, pTextStr, pTextStyle);
            GUI.color = pColor;
            GUI.Label(lTextAreaRect, pTextStr, pTextStyle);
        }
        else
        {
            GUI.color = lShadowColor;
            GUI.Label(lShadowTextAreaRect, pTextStr);
            GUI.color = pColor;
            GUI.Label(lTextAreaRect, pTextStr);
        }
        GUI.enabled = lTmpEnabledFlag;

        GUIX.EndScrollView();

        // Restored after the scroll view is closed, so the tint does not leak out of this call.
        GUI.color = lTmpColor;
        return lPos;
    }

    public static Vector2 DrawShadedTextArea(Rect pRect, string pTextStr, Color pColor, Vector2 pScrollPosition, bool pAutoScroll)
    {
        return DrawShadedTextArea(pRect, pTextStr, pColor, pScrollPosition, pAutoScroll, GUI.skin.GetStyle("textarea"), GUI.skin.GetStyle("RxGUICtrlTextArea"));
    }

    /// <summary>
    /// Draws an optional box, an optional icon and a shadowed title. The icon is offset within
    /// pRect by pIconRect's position, and the text starts at its right edge. Example: pRect x 10
    /// and width 200, with an icon at x 4 and width 16, put the icon at 14 to 30 and the text at 30
    /// with width 180.
    /// </summary>
    public static void DrawWinTitle(Rect pRect, Color pColor, string pTextStr, GUIStyle pBoxStyle, GUIStyle pTextStyle, Texture2D pIcon, Rect pIconRect)
    {
        Color lTmpColor = GUI.color;

        pTextStr = pTextStr.Replace("\\n", "\n");

        if (pBoxStyle != null)
        {
            GUI.Box(pRect, string.Empty, pBoxStyle);
        }

        Rect lRect = pRect;

        if (pIcon != null)
        {
            var lImgRect = new Rect(pRect.xMin + pIconRect.xMin, pRect.yMin + pIconRect.yMin, pIconRect.width, pIconRect.height);
            lRect = new Rect(lImgRect.xMax, pRect.yMin, pRect.width - lImgRect.width - pIconRect.xMin, pRect.height);
            GUI.DrawTexture(lImgRect, pIcon);
        }

        var lShadowColor = new Color(0f, 0f, 0f, pColor.a * 0.85f);

        // Without a text style GUI.Label uses the skin's default label style.
        if (pTextStyle != null)
        {
            GUI.color = lShadowColor;
            lRect.x += 1;
            lRect.y += 1;
            GUI.Label(lRect, pTextStr, pTextStyle);
            lRect.x -= 1;
            lRect.y -= 1;
            GUI.color = pColor;
            GUI.Label(lRect, pTextStr, pTextStyle);
            GUI.color = lTmpColor;
        }
        else
        {
            GUI.color = lShadowColor;
            lRect.x += 1;
            lRect.y += 1;
            GUI.Label(lRect, pTextStr);
            lRect.x -= 1;
            lRect.y -= 1;
            GUI.color = pColor;
            GUI.Label(lRect, pTextStr);
            GUI.color = lTmpColor;
        }
    }
    /// <summary>
    /// Draws a tinted text field without a shadow. FilterString runs on both the shown and the
    /// returned text, so brackets and the sequences it collapses do not survive an edit. A null
    /// text style falls back to the skin's TextField.
    /// </summary>
    public static string DrawShadedTextField(Rect pRect, string pTextStr, Color pColor, GUIStyle a_BoxStyle, GUIStyle a_TextStyle)
    {
        GUIStyle lStyle = (a_TextStyle == null) ? GUI.skin.GetStyle("TextField") : a_TextStyle;
        Rect lRect = pRect;

        pTextStr = pTextStr.Replace("\\n", "\n");

        if (a_BoxStyle != null)
        {
            GUI.Box(pRect, string.Empty, a_BoxStyle);
            lRect = new Rect(pRect.xMin + a_BoxStyle.padding.left, pRect.yMin + a_BoxStyle.padding.top, pRect.width - (a_BoxStyle.padding.left + a_BoxStyle.padding.right), pRect.height - (a_BoxStyle.padding.top + a_BoxStyle.padding.bottom));
        }

        Color lTmpColor = GUI.color;
        GUI.color = pColor;
        string lNewTextStr = GUI.TextField(lRect, FilterString(pTextStr), lStyle);
        GUI.color = lTmpColor;

        return FilterString(lNewTextStr);
    }
    public static string DrawShadedTextField(Rect pRect, string pTextStr, Color pColor)
    {
        // Uses the textarea style for the box and RxGUICtrlTextArea for the field.
        return DrawShadedTextField(pRect, pTextStr, pColor, GUI.skin.GetStyle("textarea"), GUI.skin.GetStyle("RxGUICtrlTextArea"));
    }
    /// <summary>
    /// Layout button forced to the given width and height; returns whether it was clicked in this
    /// pass.
    /// </summary>
    public static bool DrawLayoutButton(string pTitleStr, int pWidth, int pHeight)
    {
        var lLO = new GUILayoutOption[] { GUILayout.Width(pWidth), GUILayout.Height(pHeight) };
        return GUILayout.Button(pTitleStr, lLO);
    }
    /// <summary>
    /// Draws the texture RxApplication returns for the short name, stretched to pRect; nothing is
    /// drawn when that lookup gives null.
    /// </summary>
    public static void DrawBox(Rect pRect, string pShortNameStr)
    {
        Texture lTexture = RxApplication.GetTexture(pShortNameStr);

        if (lTexture != null)
        {
            GUI.DrawTexture(pRect, lTexture);
        }
    }
    /// <summary>
    /// Strips square brackets, then collapses "#+" to "#" and "+#" to "+", in that order. Example:
    /// "[a]#+b+#c" becomes "a#b+c", and "#+#" becomes "##" because the first replacement runs
    /// first.
    /// </summary>
    public static string FilterString(string aString)
    {
        // remove "[" and "]"
        string lString = aString.Replace("[", string.Empty);
        lString = lString.Replace("]", string.Empty);

        // collapse "#+" and "+#"
        lString = lString.Replace("#+", "#");
        lString = lString.Replace("+#", "+");

        return lString;
    }
    /// <summary>
    /// Removes the two-character sequences of a backslash followed by 1 to 8, and turns backslash-n
    /// into a real line break. Example: backslash-2, "Hi", backslash-n, "X" becomes "Hi" and "X" on
    /// two lines; other backslash pairs are kept.
    /// </summary>
    public static string FilterColorCoding(string aString)
    {
        // removes color codings "\\x" from the passed in string and inserts "\n" where needed
        string s = aString.Replace("\\1", string.Empty); ;
        s = s.Replace("\\2", string.Empty);
        s = s.Replace("\\3", string.Empty);
        s = s.Replace("\\4", string.Empty);
        s = s.Replace("\\5", string.Empty);
        s = s.Replace("\\6", string.Empty);
        s = s.Replace("\\7", string.Empty);
        s = s.Replace("\\8", string.Empty);
        s = s.Replace("\\n", "\n");

        return s;
    }
    /// <summary>
    /// Lays out text as labels in rows inside aRect, splitting it into segments that each start at
    /// a backslash escape. Backslash-n starts a new row and backslash-t is dropped. Backslash-1 to
    /// backslash-6 switch to colour index digit minus one for this and the following segments; the
    /// last colour is used when the index is past the list end, and white when the list is empty.
    /// Other escapes are printed as they stand.
    /// </summary>
    public static void TextAreaEx(Rect aRect, string aText, GUIStyle aStyle, List<Color> aColors)
    {
        // Works on a copy so the per-segment text colours do not alter the caller's style.
        GUIStyle lStyle = new GUIStyle(aStyle);

        GUILayout.BeginArea(aRect);
        GUILayout.BeginVertical(GUILayout.ExpandHeight(true), GUILayout.Width(aRect.width), GUILayout.MinWidth(aRect.width));
        // horizontal

        GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true), GUILayout.Width(aRect.width), GUILayout.MinWidth(aRect.width));

        string lOutputText;
        int lColorIndex = 0;
        Color lCurrentColor = aColors.Count > 0 ? aColors[lColorIndex] : COLOR_WHITE;

        // scan for occurrences of escape sequences
        List<string> lStringArray = new List<string>();
        int line_start = 0;
        int line_end = 0;

        // convert real line ends into "\n" escape sequences
        aText = aText.Replace("\n", "\\n");

        // Splits at each backslash after the segment start; searching from line_start + 1 skips
        // the backslash that opened the current segment. Example: a, b, backslash, 1, c, d,
        // backslash, n, e, f yields "ab", backslash-1 "cd" and backslash-n "ef". Empty text yields
        // one empty segment.
        do
        {
            line_end = (line_start >= aText.Length - 1) ? -1 : aText.IndexOf('\\', line_start + 1);
            if (line_end < 0)
            {
                line_end = aText.Length;
            }

            lStringArray.Add(aText.Substring(line_start, line_end - line_start));
            line_start = line_end;
        }

        while (line_start < aText.Length - 1);

        // reset line_start
        line_start = 0;

        foreach (string l_Line in lStringArray)
        {
            // default
            lOutputText = l_Line;

            // Only segments of at least two characters that start with a backslash are treated as
            // escapes; the escape's two characters are removed from the printed text.
            if (l_Line.Length > 1 && l_Line[0] == '\\')
            {
                switch (l_Line[1])
                {
                    case 'n':
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true), GUILayout.Width(aRect.width), GUILayout.MinWidth(aRect.width));

                        lOutputText = l_Line.Length <= 2 ? string.Empty : l_Line.Substring(2);
                        break;
                    case 't':
                        lOutputText = l_Line.Length <= 2 ? string.Empty : l_Line.Substring(2);
                        break;
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                        // Example: backslash-3 gives index 2, which in the default palette is
                        // COLOR_BUTTON_TEXT_BOLD.
                        lColorIndex = l_Line[1] - '1';
                        lCurrentColor = aColors.Count > 0 ? lColorIndex >= aColors.Count ? aColors[aColors.Count - 1] : aColors[lColorIndex] : COLOR_WHITE;
                        lOutputText = l_Line.Length <= 2 ? string.Empty : l_Line.Substring(2);
                        break;
                }
            }

            // Every segment, even an empty one, becomes its own label in the current row, drawn in
            // the colour chosen last.
            lStyle.normal.textColor = lCurrentColor;
            GUILayout.Label(lOutputText, lStyle);
            // Logs each segment on every pass; line_start is reused here as a segment counter.
            Debug.Log("line[" + line_start + "]= " + l_Line + " ColorsCount=" + aColors.Count);
            line_start++;
        }

        GUILayout.EndHorizontal();
        // Pushes the rows to the top of the area.
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
    /// <summary>
    /// Default palette of eight colours; escapes reach only the first six, and the seventh is the
    /// style's onActive text colour.
    /// </summary>
    public static void TextAreaEx(Rect aRect, string aText, GUIStyle aStyle)
    {
        List<Color> lColors = new List<Color>();
        lColors.Add(COLOR_WHITE);
        lColors.Add(COLOR_YELLOW);
        lColors.Add(COLOR_BUTTON_TEXT_BOLD);
        lColors.Add(COLOR_LABEL_TEXT_BOLD);
        lColors.Add(COLOR_BUTTON_TEXT_NORMAL);
        lColors.Add(COLOR_LISTBOX_ITALIC);
        lColors.Add(aStyle.onActive.textColor);
        lColors.Add(COLOR_CHAT_TEXT_NORMAL);

        TextAreaEx(aRect, aText, aStyle, lColors);
    }
    /// <summary>
    /// Position and size read back from mRect, cut to whole numbers: xMin 10.7 gives 10.
    /// </summary>
    public int mX
    {
        get
        {
            return (int)mRect.xMin;
        }
    }
    public int mY
    {
        get
        {
            return (int)mRect.yMin;
        }
    }
    public int mWidth
    {
        get
        {
            return (int)mRect.width;
        }
    }
    public int mHeight
    {
        get
        {
            return (int)mRect.height;
        }
    }
    public void Hide()
    {
        mVisible = false;
    }
    public void Show()
    {
        mVisible = true;
    }
    /// <summary>
    /// Stores the skin, title, bounds and callback, takes the next id, loads the window style and
    /// registers with RxWindowMgr; it always returns true. Calling it again takes a fresh id and
    /// registers again.
    /// </summary>
    public bool Create(GUISkin pSkin, int pX, int pY, int pWidth, int pHeight, string pTitleStr, HandleDrawCB pHDCB)
    {
        mSkin = pSkin;
        mTitleStr = pTitleStr;
        mRect = new Rect(pX, pY, pWidth, pHeight);
        SetDrawCallBack(new HandleDrawCB(pHDCB));
        mId = mWindowsId++;
        mStyle = RxGUITools.GetStyle(RxMenuGUIStyle.window);
        RxWindowMgr.Register(this);

        return true;
    }
    public void UpdateBounds(int pX, int pY, int pWidth, int pHeight)
    {
        mRect = new Rect(pX, pY, pWidth, pHeight);
    }
    public void UpdateBounds(int pWidth, int pHeight)
    {
        UpdateBounds(mX, mY, pWidth, pHeight);
    }
    public void UpdateBounds()
    {
        // Rebuilds mRect from the truncated accessors, dropping fractions: a position of 10.5
        // becomes 10.
        UpdateBounds(mX, mY, mWidth, mHeight);
    }
    public void SetDrawCallBack(HandleDrawCB pHDCB)
    {
        mHDCB = pHDCB;
    }
    /// <summary>
    /// Must run during a GUI pass. A hidden window makes no GUI.Window call, so it neither draws
    /// nor takes input. The rectangle GUI.Window returns is kept so dragging persists.
    /// </summary>
    public void Draw()
    {
        if (!mVisible)
        {
            return;
        }

        mRect = GUI.Window(mId, mRect, Draw, mTitleStr, mStyle);
    }
    /// <summary>
    /// Window function given to GUI.Window; the callback draws first and GUI.DragWindow comes last,
    /// so controls drawn by the callback get their clicks before the drag area.
    /// </summary>
    public void Draw(int pWindowId)
    {
        if (mHDCB != null)
        {
            mHDCB(this, pWindowId);
        }

        if (mDragFlag)
        {
            GUI.DragWindow();
        }
    }
    /// <summary>
    /// Shows mWindowTextStr in a vertical group; the text TextArea returns is not stored, so the
    /// shown text changes only through Print.
    /// </summary>
    public void StandardDraw(RxWindow pWindow, int windowID)
    {
        GUILayout.BeginVertical();
        {
            if (mTextStyle == null)
            {
                GUILayout.TextArea(mWindowTextStr);
            }
            else
            {
                GUILayout.TextArea(mWindowTextStr, mTextStyle);
            }
        }
        GUILayout.EndVertical();
    }
    public void Print(string pMessageStr)
    {
        mWindowTextStr = pMessageStr;
    }
    #region RxWindow.HandleDrawCB Delegate
    /// <summary>
    /// Signature of the draw callbacks: the window being drawn and the id GUI.Window passes in.
    /// </summary>
    public delegate void HandleDrawCB(RxWindow pWindow, int pWindowId);
    #endregion
    #region RxWindow Constructors
    /// <summary>
    /// mSkin and the mX, mY, mWidth and mHeight accessors are read before anything is set, so they
    /// give null and zeros. This constructor makes a 0x0 window at the origin, and only the
    /// constructor taking a GUISkin sets a skin.
    /// </summary>
    public RxWindow()
    {
        Create(mSkin, mX, mY, mWidth, mHeight, string.Empty, new HandleDrawCB(StandardDraw));
    }

    /// <summary>
    /// Placed at the origin because mX and mY are still zero here.
    /// </summary>
    public RxWindow(int pWidth, int pHeight)
    {
        Create(mSkin, mX, mY, pWidth, pHeight, string.Empty, new HandleDrawCB(StandardDraw));
    }

    public RxWindow(int pX, int pY, int pWidth, int pHeight)
    {
        Create(mSkin, pX, pY, pWidth, pHeight, string.Empty, new HandleDrawCB(StandardDraw));
    }

    public RxWindow(int pX, int pY, int pWidth, int pHeight, string pTitleStr)
    {
        Create(mSkin, pX, pY, pWidth, pHeight, pTitleStr, new HandleDrawCB(StandardDraw));
    }

    /// <summary>
    /// Uses the given callback instead of StandardDraw.
    /// </summary>
    public RxWindow(int pX, int pY, int pWidth, int pHeight, string pTitleStr, HandleDrawCB pHDCB)
    {
        Create(mSkin, pX, pY, pWidth, pHeight, pTitleStr, new HandleDrawCB(pHDCB));
    }

    public RxWindow(GUISkin pSkin, int pX, int pY, int pWidth, int pHeight, string pTitleStr, HandleDrawCB pHDCB)
    {
        Create(pSkin, pX, pY, pWidth, pHeight, pTitleStr, new HandleDrawCB(pHDCB));
    }
    #endregion
}
