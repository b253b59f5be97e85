// Stand-in of the Unity engine (UnityEngine): immediate-mode GUI. Rects go through groups, scroll
// views, windows and GUI.matrix to the screen; controls react to the pass's event inside their
// screen rect while GUI.enabled; in the Repaint pass every drawing call adds an entry to the frame's
// draw list (DrawEntry), which the start program prints as the screen. Text uses a fixed metric.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	/// <summary>
	/// Has no members, so only the default value exists; Unity's FontStyle names Normal, Bold,
	/// Italic and BoldAndItalic.
	/// </summary>
	public enum FontStyle { }
	public enum ScaleMode { StretchToFill = 0, ScaleToFit = 2 }

	/// One drawing call of the Repaint pass: kind, screen rect, text or texture name, style name.
	public sealed class DrawEntry
	{
		public readonly string Kind;
		public readonly Rect Rect;
		public readonly string Text;
		public readonly string Style;

		internal DrawEntry(string pKind, Rect pRect, string pText, string pStyle)
		{
			Kind = pKind;
			Rect = pRect;
			Text = pText ?? string.Empty;
			Style = pStyle ?? string.Empty;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} {1:0} {2:0} {3:0} {4:0} \"{5}\" {6}", Kind, Rect.x, Rect.y, Rect.width, Rect.height, Text.Replace("\n", "\\n"), Style).TrimEnd();
		}
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIContent
	{
		internal string mText = string.Empty;
		internal Texture mImage;
		public GUIContent(string pText) { mText = pText ?? string.Empty; }
		public GUIContent(Texture pImage) { mImage = pImage; }
		GUIContent() { }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public class GUIStyle
	{
		internal const float CharWidth = 8f;
		internal const float LineHeight = 16f;
		internal string mName = string.Empty;

		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset(), padding = new RectOffset();
		public TextAnchor alignment;
		public Font font;
		public FontStyle fontStyle;
		public float fixedWidth, fixedHeight;
		public bool wordWrap;

		public GUIStyle() { }

		public GUIStyle(GUIStyle pOther)
		{
			mName = pOther.mName;
			normal = Copy(pOther.normal); hover = Copy(pOther.hover); active = Copy(pOther.active); focused = Copy(pOther.focused);
			onNormal = Copy(pOther.onNormal); onHover = Copy(pOther.onHover); onActive = Copy(pOther.onActive); onFocused = Copy(pOther.onFocused);
			border = new RectOffset { left = pOther.border.left, right = pOther.border.right, top = pOther.border.top, bottom = pOther.border.bottom };
			padding = new RectOffset { left = pOther.padding.left, right = pOther.padding.right, top = pOther.padding.top, bottom = pOther.padding.bottom };
			alignment = pOther.alignment;
			font = pOther.font;
			fontStyle = pOther.fontStyle;
			fixedWidth = pOther.fixedWidth;
			fixedHeight = pOther.fixedHeight;
			wordWrap = pOther.wordWrap;
		}

		static GUIStyleState Copy(GUIStyleState pState) { return new GUIStyleState { background = pState.background, textColor = pState.textColor }; }

		public Vector2 CalcSize(GUIContent pContent)
		{
			float w, h;
			if (pContent.mImage != null) { w = pContent.mImage.width; h = pContent.mImage.height; }
			else
			{
				string[] lLines = pContent.mText.Split('\n');
				int lLongest = 0;
				foreach (string lLine in lLines) { lLongest = Math.Max(lLongest, lLine.Length); }
				w = lLongest * CharWidth;
				h = lLines.Length * LineHeight;
			}
			w = fixedWidth > 0 ? fixedWidth : w + padding.left + padding.right;
			h = fixedHeight > 0 ? fixedHeight : h + padding.top + padding.bottom;
			return new Vector2(w, h);
		}

		/// With wordWrap, the text breaks at spaces to fit the width.
		public float CalcHeight(GUIContent pContent, float pWidth)
		{
			if (fixedHeight > 0) { return fixedHeight; }
			if (pContent.mImage != null) { return pContent.mImage.height + padding.top + padding.bottom; }
			int lPerLine = Math.Max(1, (int)((pWidth - padding.left - padding.right) / CharWidth));
			int lLines = 0;
			foreach (string lLine in pContent.mText.Split('\n'))
			{
				if (!wordWrap) { lLines++; continue; }
				int lUsed = 0;
				lLines++;
				foreach (string lWord in lLine.Split(' '))
				{
					int lLength = lWord.Length + (lUsed > 0 ? 1 : 0);
					if (lUsed > 0 && lUsed + lLength > lPerLine) { lLines++; lUsed = lWord.Length; }
					else { lUsed += lLength; }
					while (lUsed > lPerLine) { lLines++; lUsed -= lPerLine; }
				}
			}
			return lLines * LineHeight + padding.top + padding.bottom;
		}

		public void CalcMinMaxWidth(GUIContent pContent, out float pMinWidth, out float pMaxWidth)
		{
			pMaxWidth = CalcSize(pContent).x;
			int lLongestWord = 0;
			foreach (string lWord in pContent.mText.Split(' ', '\n')) { lLongestWord = Math.Max(lLongestWord, lWord.Length); }
			pMinWidth = wordWrap ? lLongestWord * CharWidth + padding.left + padding.right : pMaxWidth;
		}
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> mStyles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		/// Made by the start program and tests with the app's named styles.
		public GUISkin() { }
		public void SetStyle(string pNameStr, GUIStyle pStyle)
		{
			pStyle.mName = pNameStr;
			mStyles[pNameStr] = pStyle;
		}

		public GUIStyle horizontalScrollbar { get { return GetStyle("horizontalscrollbar"); } }
		public GUIStyle verticalScrollbar { get { return GetStyle("verticalscrollbar"); } }

		/// An unknown name is logged and answered with an empty style, as Unity does.
		public GUIStyle GetStyle(string pNameStr)
		{
			GUIStyle lStyle;
			if (mStyles.TryGetValue(pNameStr, out lStyle)) { return lStyle; }
			Debug.LogWarning("Unable to find style '" + pNameStr + "' in skin");
			return new GUIStyle { mName = pNameStr };
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 pScale, Vector2 pPivot)
		{
			GUI.matrix = Matrix4x4.Mul(Pivot(pPivot, Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(pScale.x, pScale.y, 1))), GUI.matrix);
		}

		public static void RotateAroundPivot(float pAngle, Vector2 pPivot)
		{
			GUI.matrix = Matrix4x4.Mul(Pivot(pPivot, Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, pAngle), Vector3.one)), GUI.matrix);
		}

		static Matrix4x4 Pivot(Vector2 pPivot, Matrix4x4 pMatrix)
		{
			Vector3 lPivot = GUI.ToScreen(pPivot);
			return Matrix4x4.Mul(Matrix4x4.Mul(Matrix4x4.TRS(lPivot, Quaternion.identity, Vector3.one), pMatrix), Matrix4x4.TRS(-lPivot, Quaternion.identity, Vector3.one));
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static readonly Stack<KeyValuePair<Vector2, Rect>> mGroups = new Stack<KeyValuePair<Vector2, Rect>>();
		static Vector2 mOffset;
		static Rect mClip;
		static Vector2 mDownMouse = new Vector2(-1, -1);
		static int mDragWindow = -1;
		static Rect mWindowRect;
		static int mWindowId;
		static GUISkin mDefaultSkin;
		static GUISkin mSkin;

		public static Matrix4x4 matrix = Matrix4x4.Identity;
		public static bool enabled = true;
		/// <summary>
		/// BeginPass resets this to white, but nothing here reads it, so draw entries carry no
		/// tint; Unity tints the controls it draws with this colour.
		/// </summary>
		public static Color color = Color.white;
		/// <summary>
		/// Without a skin set, this falls back to one empty GUISkin, so every style asked of it
		/// logs a warning and gives a blank style. Unity's default skin holds its built-in styles,
		/// such as button, label and box.
		/// </summary>
		public static GUISkin skin { get { return mSkin ?? (mDefaultSkin ?? (mDefaultSkin = new GUISkin())); } set { mSkin = value; } }

		internal static void BeginPass(Event pEvent)
		{
			Event.current = pEvent;
			matrix = Matrix4x4.Identity;
			enabled = true;
			color = Color.white;
			mGroups.Clear();
			mOffset = Vector2.zero;
			mClip = new Rect(-1E6f, -1E6f, 2E6f, 2E6f);
			GUILayout.Reset();
			if (pEvent.mType == EventType.MouseDown) { mDownMouse = pEvent.mMouse; }
		}

		internal static void EndPass()
		{
			if (Event.current != null && Event.current.mType == EventType.MouseUp) { mDragWindow = -1; }
			Event.current = null;
		}

		static Event Current { get { return Event.current ?? new Event(EventType.Repaint, Input.mGUIMouse, KeyCode.None); } }
		static bool Repainting { get { return Current.mType == EventType.Repaint; } }

		internal static Vector3 ToScreen(Vector2 p) { return matrix.MultiplyPoint(new Vector3(p.x + mOffset.x, p.y + mOffset.y, 0)); }

		internal static Rect ToScreen(Rect r)
		{
			Vector3 a = ToScreen(new Vector2(r.xMin, r.yMin)), b = ToScreen(new Vector2(r.xMax, r.yMin));
			Vector3 c = ToScreen(new Vector2(r.xMin, r.yMax)), d = ToScreen(new Vector2(r.xMax, r.yMax));
			float x0 = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), x1 = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x));
			float y0 = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)), y1 = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		/// The mouse in the local coordinates of the current group.
		static Vector2 LocalMouse(Vector2 pScreen)
		{
			Vector3 p = matrix.Inverse().MultiplyPoint(new Vector3(pScreen.x, pScreen.y, 0));
			return new Vector2(p.x - mOffset.x, p.y - mOffset.y);
		}

		/// A button without text shows its style's background, as Unity draws it.
		internal static void Draw(string pKind, Rect pRect, string pText, GUIStyle pStyle)
		{
			if (pKind == "button" && string.IsNullOrEmpty(pText) && pStyle != null && pStyle.normal.background != null) { pText = TextureName(pStyle.normal.background); }
			Rect lScreen = ToScreen(pRect);
			if (Repainting && Overlaps(lScreen, mClip)) { Player.mDrawList.Add(new DrawEntry(pKind, lScreen, pText, pStyle == null ? string.Empty : pStyle.mName)); }
		}

		static bool Overlaps(Rect a, Rect b) { return a.xMax > b.xMin && a.xMin < b.xMax && a.yMax > b.yMin && a.yMin < b.yMax; }

		/// The part of the rect that the groups around it let show and take input.
		static Rect Visible(Rect pRect)
		{
			Rect r = ToScreen(pRect);
			float x0 = Math.Max(r.xMin, mClip.xMin), y0 = Math.Max(r.yMin, mClip.yMin);
			return new Rect(x0, y0, Math.Min(r.xMax, mClip.xMax) - x0, Math.Min(r.yMax, mClip.yMax) - y0);
		}

		static string TextureName(Texture pTexture) { return pTexture == null ? string.Empty : "texture:" + pTexture.name; }

		/// A click: the mouse went down and came up inside the rect.
		static bool Clicked(Rect pRect)
		{
			Event e = Current;
			if (!enabled || e.mType != EventType.MouseUp || e.mUsed) { return false; }
			Rect lScreen = Visible(pRect);
			if (lScreen.Contains(e.mMouse) && lScreen.Contains(mDownMouse))
			{
				e.mUsed = true;
				return true;
			}
			return false;
		}

		/// Held: the mouse went down inside the rect and is still down inside it.
		static bool Held(Rect pRect)
		{
			Rect lScreen = Visible(pRect);
			return enabled && Input.GetMouseButton(0) && lScreen.Contains(Input.mGUIMouse) && lScreen.Contains(mDownMouse);
		}

		/// Pressed or dragged from inside the rect in this pass; the control takes a mouse-down
		/// inside it.
		static bool Dragging(Rect pRect)
		{
			Event e = Current;
			if (!enabled || (e.mType != EventType.MouseDown && e.mType != EventType.MouseDrag)) { return false; }
			if (!Visible(pRect).Contains(mDownMouse)) { return false; }
			if (e.mType == EventType.MouseDown) { e.mUsed = true; }
			return true;
		}

		/// Children are placed from the group's corner and shown only inside it.
		public static void BeginGroup(Rect pRect) { BeginGroup(pRect, new Vector2(pRect.x, pRect.y)); }

		static void BeginGroup(Rect pClip, Vector2 pOrigin)
		{
			mGroups.Push(new KeyValuePair<Vector2, Rect>(mOffset, mClip));
			Rect lClip = Visible(pClip);
			mOffset = new Vector2(mOffset.x + pOrigin.x, mOffset.y + pOrigin.y);
			mClip = new Rect(lClip.x, lClip.y, Math.Max(0, lClip.width), Math.Max(0, lClip.height));
		}

		public static void EndGroup()
		{
			if (mGroups.Count > 0)
			{
				KeyValuePair<Vector2, Rect> lOuter = mGroups.Pop();
				mOffset = lOuter.Key;
				mClip = lOuter.Value;
			}
		}

		public static Vector2 BeginScrollView(Rect pPosition, Vector2 pScroll, Rect pView) { return BeginScrollView(pPosition, pScroll, pView, false, false); }

		/// Scrollbars show where the view is larger than the position, or where they are asked for.
		public static Vector2 BeginScrollView(Rect pPosition, Vector2 pScroll, Rect pView, bool pAlwaysHorizontal, bool pAlwaysVertical)
		{
			const float Bar = 16f;
			bool lHorizontal = pAlwaysHorizontal || pView.width > pPosition.width;
			bool lVertical = pAlwaysVertical || pView.height > pPosition.height;
			float lWidth = pPosition.width - (lVertical ? Bar : 0), lHeight = pPosition.height - (lHorizontal ? Bar : 0);
			if (lHorizontal) { pScroll.x = HorizontalScrollbar(new Rect(pPosition.x, pPosition.yMax - Bar, lWidth, Bar), pScroll.x, lWidth, 0, pView.width); }
			if (lVertical) { pScroll.y = VerticalScrollbar(new Rect(pPosition.xMax - Bar, pPosition.y, Bar, lHeight), pScroll.y, lHeight, 0, pView.height); }
			pScroll.x = Mathf.Clamp(pScroll.x, 0, Math.Max(0, pView.width - lWidth));
			pScroll.y = Mathf.Clamp(pScroll.y, 0, Math.Max(0, pView.height - lHeight));
			BeginGroup(new Rect(pPosition.x, pPosition.y, lWidth, lHeight), new Vector2(pPosition.x - pScroll.x, pPosition.y - pScroll.y));
			return pScroll;
		}

		public static void EndScrollView() { EndGroup(); }

		/// <summary>
		/// A press or drag anywhere on the bar puts the middle of the thumb under the mouse; Unity
		/// moves the thumb by the drag from the point where it was grabbed.
		/// </summary>
		public static float HorizontalScrollbar(Rect pRect, float pValue, float pSize, float pLeft, float pRight)
		{
			Draw("scrollbar", pRect, pValue.ToString("0", CultureInfo.InvariantCulture), skin.horizontalScrollbar);
			if (!Dragging(pRect)) { return pValue; }
			float lPart = (LocalMouse(Current.mMouse).x - pRect.x) / pRect.width;
			return Mathf.Clamp(pLeft + lPart * (pRight - pLeft) - pSize * 0.5f, pLeft, Math.Max(pLeft, pRight - pSize));
		}

		public static float VerticalScrollbar(Rect pRect, float pValue, float pSize, float pTop, float pBottom)
		{
			Draw("scrollbar", pRect, pValue.ToString("0", CultureInfo.InvariantCulture), skin.verticalScrollbar);
			if (!Dragging(pRect)) { return pValue; }
			float lPart = (LocalMouse(Current.mMouse).y - pRect.y) / pRect.height;
			return Mathf.Clamp(pTop + lPart * (pBottom - pTop) - pSize * 0.5f, pTop, Math.Max(pTop, pBottom - pSize));
		}

		public static float HorizontalSlider(Rect pRect, float pValue, float pLeft, float pRight) { return HorizontalSlider(pRect, pValue, pLeft, pRight, skin.GetStyle("horizontalslider"), skin.GetStyle("horizontalsliderthumb")); }

		/// <summary>
		/// The thumb style is not used: the draw list gets one slider entry holding the value,
		/// whereas Unity also draws the thumb with that style.
		/// </summary>
		public static float HorizontalSlider(Rect pRect, float pValue, float pLeft, float pRight, GUIStyle pSlider, GUIStyle pThumb)
		{
			Draw("slider", pRect, pValue.ToString("0.##", CultureInfo.InvariantCulture), pSlider);
			if (!Dragging(pRect)) { return pValue; }
			float lPart = Mathf.Clamp01((LocalMouse(Current.mMouse).x - pRect.x) / pRect.width);
			return pLeft + lPart * (pRight - pLeft);
		}

		public static void Box(Rect pRect, string pText, GUIStyle pStyle) { Draw("box", pRect, pText, pStyle); }
		public static void Label(Rect pRect, string pText) { Label(pRect, pText, skin.GetStyle("label")); }
		public static void Label(Rect pRect, string pText, GUIStyle pStyle) { Draw("label", pRect, pText, pStyle); }
		public static void Label(Rect pRect, Texture pImage) { Draw("label", pRect, TextureName(pImage), skin.GetStyle("label")); }

		public static bool Button(Rect pRect, string pText) { return Button(pRect, pText, skin.GetStyle("button")); }
		public static bool Button(Rect pRect, string pText, GUIStyle pStyle)
		{
			Draw("button", pRect, pText, pStyle);
			return Clicked(pRect);
		}
		public static bool Button(Rect pRect, Texture pImage, GUIStyle pStyle)
		{
			Draw("button", pRect, TextureName(pImage), pStyle);
			return Clicked(pRect);
		}

		/// True in every pass while held.
		public static bool RepeatButton(Rect pRect, string pText, GUIStyle pStyle)
		{
			Draw("button", pRect, pText, pStyle);
			return Held(pRect);
		}
		public static bool RepeatButton(Rect pRect, Texture pImage, GUIStyle pStyle)
		{
			Draw("button", pRect, TextureName(pImage), pStyle);
			return Held(pRect);
		}

		public static bool Toggle(Rect pRect, bool pValue, string pText) { return Toggle(pRect, pValue, pText, skin.GetStyle("toggle")); }
		public static bool Toggle(Rect pRect, bool pValue, string pText, GUIStyle pStyle)
		{
			Draw(pValue ? "toggle-on" : "toggle", pRect, pText, pStyle);
			return Clicked(pRect) ? !pValue : pValue;
		}

		public static void DrawTexture(Rect pRect, Texture pImage) { DrawTexture(pRect, pImage, ScaleMode.StretchToFill, true, 0); }
		public static void DrawTexture(Rect pRect, Texture pImage, ScaleMode pMode) { DrawTexture(pRect, pImage, pMode, true, 0); }
		public static void DrawTexture(Rect pRect, Texture pImage, ScaleMode pMode, bool pAlphaBlend) { DrawTexture(pRect, pImage, pMode, pAlphaBlend, 0); }

		/// ScaleToFit keeps the image's aspect (or the one given) inside the rect, centred.
		public static void DrawTexture(Rect pRect, Texture pImage, ScaleMode pMode, bool pAlphaBlend, float pAspect)
		{
			if (pImage == null) { return; }
			if (pMode == ScaleMode.ScaleToFit && pImage.height > 0 && pRect.height > 0)
			{
				float lAspect = pAspect > 0 ? pAspect : pImage.width / (float)pImage.height;
				if (pRect.width / pRect.height > lAspect) { float w = pRect.height * lAspect; pRect = new Rect(pRect.x + (pRect.width - w) / 2, pRect.y, w, pRect.height); }
				else { float h = pRect.width / lAspect; pRect = new Rect(pRect.x, pRect.y + (pRect.height - h) / 2, pRect.width, h); }
			}
			Draw("texture", pRect, TextureName(pImage), null);
		}

		/// <summary>
		/// Does nothing, so no control gets a name; in Unity the name lets GUI.FocusControl and
		/// GUI.GetNameOfFocusedControl find the next control.
		/// </summary>
		public static void SetNextControlName(string pNameStr) { }

		/// No typed characters reach the player, so a field keeps its text.
		public static string TextField(Rect pRect, string pText) { return TextField(pRect, pText, skin.GetStyle("textfield")); }
		public static string TextField(Rect pRect, string pText, GUIStyle pStyle)
		{
			Draw("textfield", pRect, pText, pStyle);
			return pText;
		}
		public static string PasswordField(Rect pRect, string pText, char pMask, GUIStyle pStyle)
		{
			Draw("textfield", pRect, new string(pMask, pText.Length), pStyle);
			return pText;
		}
		public static string TextArea(Rect pRect, string pText) { return TextArea(pRect, pText, skin.GetStyle("textarea")); }
		public static string TextArea(Rect pRect, string pText, GUIStyle pStyle)
		{
			Draw("textarea", pRect, pText, pStyle);
			return pText;
		}

		/// The window's function draws inside it; DragWindow moves it with a drag that began in it
		/// on no control.
		public static Rect Window(int pId, Rect pRect, WindowFunction pFunction, string pTitle, GUIStyle pStyle)
		{
			// The window function runs at once, inside this call and in the order of the calls;
			// Unity queues it, calls it after the OnGUI code ends and draws windows above the
			// other controls.
			Draw("window", pRect, pTitle, pStyle);
			Rect lOuter = mWindowRect;
			int lOuterId = mWindowId;
			mWindowRect = pRect;
			mWindowId = pId;
			BeginGroup(pRect);
			try
			{
				pFunction(pId);
			}
			finally
			{
				EndGroup();
			}
			Rect lResult = mWindowRect;
			mWindowRect = lOuter;
			mWindowId = lOuterId;
			return lResult;
		}

		public static void DragWindow()
		{
			Event e = Current;
			Rect lWindow = new Rect(0, 0, mWindowRect.width, mWindowRect.height);
			if (e.mType == EventType.MouseDown && !e.mUsed && enabled && ToScreen(lWindow).Contains(e.mMouse)) { mDragWindow = mWindowId; }
			if (e.mType == EventType.MouseDrag && mDragWindow == mWindowId)
			{
				Vector2 lNow = LocalMouse(e.mMouse), lBefore = LocalMouse(Input.mLastGUIMouse);
				mWindowRect.x += lNow.x - lBefore.x;
				mWindowRect.y += lNow.y - lBefore.y;
			}
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly string mKind;
		internal readonly float mValue;
		internal GUILayoutOption(string pKind, float pValue) { mKind = pKind; mValue = pValue; }
	}

	/// Lays controls out one after the other in areas and vertical or horizontal groups, each
	/// control at its calculated size unless an option gives it.
	public static class GUILayout
	{
		const float Spacing = 4f;

		sealed class Group
		{
			public Rect mRect;
			public bool mHorizontal;
			public float mCursor, mExtent;
			public bool mArea;
		}

		static readonly Stack<Group> mStack = new Stack<Group>();

		internal static void Reset() { mStack.Clear(); }

		static Group Top
		{
			get
			{
				if (mStack.Count == 0) { mStack.Push(new Group { mRect = new Rect(0, 0, Screen.width, Screen.height) }); }
				return mStack.Peek();
			}
		}

		static float Option(GUILayoutOption[] pOptions, string pKind, float pDefault)
		{
			if (pOptions != null) { foreach (GUILayoutOption o in pOptions) { if (o.mKind == pKind) { return o.mValue; } } }
			return pDefault;
		}

		static Rect Next(float pWidth, float pHeight, GUILayoutOption[] pOptions)
		{
			Group g = Top;
			float w = Option(pOptions, "width", g.mHorizontal ? pWidth : Math.Max(pWidth, g.mRect.width));
			float h = Option(pOptions, "height", pHeight);
			w = Math.Max(w, Option(pOptions, "minwidth", 0));
			Rect r = g.mHorizontal ? new Rect(g.mRect.x + g.mCursor, g.mRect.y, w, h) : new Rect(g.mRect.x, g.mRect.y + g.mCursor, w, h);
			g.mCursor += (g.mHorizontal ? w : h) + Spacing;
			g.mExtent = Math.Max(g.mExtent, g.mHorizontal ? h : w);
			return r;
		}

		static Rect NextFor(string pText, GUIStyle pStyle, GUILayoutOption[] pOptions)
		{
			Group g = Top;
			GUIContent lContent = new GUIContent(pText);
			Vector2 lSize = pStyle.CalcSize(lContent);
			float lWidth = Option(pOptions, "width", g.mHorizontal ? lSize.x : g.mRect.width);
			return Next(lSize.x, pStyle.wordWrap ? pStyle.CalcHeight(lContent, lWidth) : lSize.y, pOptions);
		}

		public static GUILayoutOption Width(float pWidth) { return new GUILayoutOption("width", pWidth); }
		public static GUILayoutOption Height(float pHeight) { return new GUILayoutOption("height", pHeight); }
		public static GUILayoutOption MinWidth(float pWidth) { return new GUILayoutOption("minwidth", pWidth); }
		/// <summary>
		/// Next and NextFor read no expandwidth or expandheight option, so these two options have
		/// no effect here; in Unity, an expanding control takes the free room of its group.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool pExpand) { return new GUILayoutOption("expandwidth", pExpand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool pExpand) { return new GUILayoutOption("expandheight", pExpand ? 1 : 0); }

		public static void BeginArea(Rect pRect)
		{
			GUI.BeginGroup(pRect);
			mStack.Push(new Group { mRect = new Rect(0, 0, pRect.width, pRect.height), mArea = true });
		}

		public static void EndArea()
		{
			while (mStack.Count > 0 && !mStack.Pop().mArea) { }
			GUI.EndGroup();
		}

		static void Begin(bool pHorizontal, GUIStyle pStyle, GUILayoutOption[] pOptions)
		{
			Group g = Top;
			Rect r = g.mHorizontal
				? new Rect(g.mRect.x + g.mCursor, g.mRect.y, Option(pOptions, "width", g.mRect.width - g.mCursor), g.mRect.height)
				: new Rect(g.mRect.x, g.mRect.y + g.mCursor, Option(pOptions, "width", g.mRect.width), g.mRect.height - g.mCursor);
			if (pStyle != null) { GUI.Draw("box", r, string.Empty, pStyle); }
			mStack.Push(new Group { mRect = r, mHorizontal = pHorizontal });
		}

		static void End()
		{
			if (mStack.Count < 2) { return; }
			Group lDone = mStack.Pop();
			Group g = Top;
			float lUsed = lDone.mHorizontal ? lDone.mExtent : Math.Max(0, lDone.mCursor - Spacing);
			float lAcross = lDone.mHorizontal ? Math.Max(0, lDone.mCursor - Spacing) : lDone.mExtent;
			g.mCursor += (g.mHorizontal ? lAcross : lUsed) + Spacing;
			g.mExtent = Math.Max(g.mExtent, g.mHorizontal ? lUsed : lAcross);
		}

		public static void BeginHorizontal(params GUILayoutOption[] pOptions) { Begin(true, null, pOptions); }
		public static void EndHorizontal() { End(); }
		public static void BeginVertical(params GUILayoutOption[] pOptions) { Begin(false, null, pOptions); }
		public static void BeginVertical(GUIStyle pStyle, params GUILayoutOption[] pOptions) { Begin(false, pStyle, pOptions); }
		public static void EndVertical() { End(); }

		public static void Space(float pPixels) { Top.mCursor += pPixels; }
		/// Takes no room: the controls after it follow on.
		public static void FlexibleSpace() { }

		public static void Label(string pText, params GUILayoutOption[] pOptions) { Label(pText, GUI.skin.GetStyle("label"), pOptions); }
		public static void Label(string pText, GUIStyle pStyle, params GUILayoutOption[] pOptions) { GUI.Label(NextFor(pText, pStyle, pOptions), pText, pStyle); }

		public static bool Button(string pText, params GUILayoutOption[] pOptions)
		{
			GUIStyle lStyle = GUI.skin.GetStyle("button");
			return GUI.Button(NextFor(pText, lStyle, pOptions), pText, lStyle);
		}

		public static string TextArea(string pText, params GUILayoutOption[] pOptions) { return TextArea(pText, GUI.skin.GetStyle("textarea"), pOptions); }
		public static string TextArea(string pText, GUIStyle pStyle, params GUILayoutOption[] pOptions) { return GUI.TextArea(NextFor(pText, pStyle, pOptions), pText, pStyle); }
	}

	public class GUIElement : Behaviour
	{
		internal virtual Rect PixelRect { get { return new Rect(); } }

		/// In screen pixels, origin at the bottom left.
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Rect r = PixelRect;
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}
	}

	/// Drawn by the player after the scripts' GUI; listed in the draw list.
	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Material material;
		public Vector2 pixelOffset;
		internal override Rect PixelRect
		{
			get
			{
				Vector2 lSize = new GUIStyle().CalcSize(new GUIContent(text));
				return new Rect(pixelOffset.x, pixelOffset.y - lSize.y, lSize.x, lSize.y);
			}
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		internal override Rect PixelRect { get { return pixelInset; } }
	}
}
