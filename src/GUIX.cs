/*
 * Draws a scroll view by hand with GUI scrollbars and two nested GUI groups. A Begin call shrinks
 * the given area by the scrollbar thicknesses and draws the chosen scrollbars. It then opens a
 * group clipped to the remaining area and, inside it, a group shifted by minus the scroll
 * position. EndScrollView closes both groups, so each Begin call needs exactly one EndScrollView
 * in the same OnGUI pass. The caller stores the returned scroll position and passes it back on the
 * next frame.
 */
using UnityEngine;

public static class GUIX 
{ 

	// render to screen 0,0 to w,h.. clipped to screen, with scrollrect
	public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect contentRect, bool useHorizontal, bool useVertical, GUIStyle hStyle, GUIStyle vStyle)
	{
		// Null styles fall back to the current skin's scrollbar styles.
		hStyle = hStyle != null? hStyle : GUI.skin.horizontalScrollbar;
		vStyle = vStyle != null ? vStyle : GUI.skin.verticalScrollbar;

		// Component x holds the horizontal bar's height and y the vertical bar's width; e.g. both
		// 15 with a 200x100 position leave a 185x85 content area.
		Vector2 scrollBarSizes = new Vector2(hStyle.CalcSize(GUIContent.none).y, vStyle.CalcSize(GUIContent.none).x);

		Rect contentPosition = position;
		if (useHorizontal) contentPosition.height -= scrollBarSizes.x;
		if (useVertical) contentPosition.width -= scrollBarSizes.y;

		if (useHorizontal) {
			Rect horizontalScrollbarPosition = new Rect(position.x, position.y+contentPosition.height, contentPosition.width, scrollBarSizes.x);
			// The thumb size is the visible width and the range is the full content width, so the
			// value can reach contentRect.width minus the visible width, e.g. 500-185 = 315.
			scrollPosition.x = GUI.HorizontalScrollbar			(horizontalScrollbarPosition, scrollPosition.x, contentPosition.width, 0, contentRect.width);
		}

		if (useVertical) {
			Rect verticalScrollbarPosition = new Rect(position.x+contentPosition.width, position.y, scrollBarSizes.y, contentPosition.height);
			scrollPosition.y = GUI.VerticalScrollbar			(verticalScrollbarPosition, scrollPosition.y, contentPosition.height, 0, contentRect.height);
		}

		// Calculate content scroll
		GUI.BeginGroup(contentPosition);
		// Offsetting the inner group by the negative scroll moves the content under the outer
		// group's clip, so content drawn at (0,0) appears scrolled.
		contentRect.x = -scrollPosition.x;
		contentRect.y = -scrollPosition.y;
		GUI.BeginGroup(contentRect);
		return scrollPosition;
	}

	// render to screen, endup at -w,-h
	public static Vector2 BeginScrollViewReversed(Rect position, Vector2 scrollPosition, Rect contentRect, bool useHorizontal, bool useVertical, GUIStyle hStyle, GUIStyle vStyle)
	{
		hStyle = hStyle != null? hStyle : GUI.skin.horizontalScrollbar;
		vStyle = vStyle != null ? vStyle : GUI.skin.verticalScrollbar;

		Vector2 scrollBarSizes = new Vector2(hStyle.CalcSize(GUIContent.none).y, vStyle.CalcSize(GUIContent.none).x);

		Rect contentPosition = position;
		if (useHorizontal) contentPosition.height -= scrollBarSizes.x;
		if (useVertical) contentPosition.width -= scrollBarSizes.y;

		if (useHorizontal) {
			Rect horizontalScrollbarPosition = new Rect(position.x, position.y+contentPosition.height, contentPosition.width, scrollBarSizes.x);
			scrollPosition.x = GUI.HorizontalScrollbar			(horizontalScrollbarPosition, scrollPosition.x, contentPosition.width, 0, contentRect.width);
		}

		if (useVertical) {
			// Unlike BeginScrollView, the vertical bar sits at the left edge of position, at the
			// same x as the content area.
			Rect verticalScrollbarPosition = new Rect(position.x, position.y, scrollBarSizes.y, contentPosition.height);		// not from -w.. moving in
			scrollPosition.y = GUI.VerticalScrollbar			(verticalScrollbarPosition, scrollPosition.y, contentPosition.height, 0, contentRect.height);
		}

		// Calculate content scroll
		GUI.BeginGroup(contentPosition);

		contentRect.x = -scrollPosition.x;
		contentRect.y = -scrollPosition.y;
		GUI.BeginGroup(contentRect);
		return scrollPosition;
	}

	public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect contentRect, bool useHorizontal, bool useVertical)
	{
		return BeginScrollView(position, scrollPosition, contentRect, useHorizontal, useVertical, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar);	
	}
	
	public static Vector2 BeginScrollViewReversed(Rect position, Vector2 scrollPosition, Rect contentRect, bool useHorizontal, bool useVertical)
	{
		return BeginScrollViewReversed(	position, scrollPosition, contentRect, useHorizontal, useVertical, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar);	
	}

	
	/// <summary>
	/// Closes the inner scrolled group and then the outer clipping group opened by either Begin
	/// method.
	/// </summary>
	public static void EndScrollView()
	{
		GUI.EndGroup();
		GUI.EndGroup();
	}
}
