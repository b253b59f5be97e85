/*
 * A horizontal slider control drawn with Unity's immediate-mode GUI, placed through
 * RxGUIObjectControl. The constructors load the slider and thumb styles, let a fixed style height
 * replace the requested height, store the range and compute the rectangle. Each frame the caller
 * passes its current value to Draw and keeps the returned value. Draw lays out either a red fill
 * bar with the value text under the slider, or a name label on the left half with the slider and
 * value text on the right half.
 */
using UnityEngine;

public class RxGUIHorizontalSlider : RxGUIObjectControl {

	/// <summary>
	/// Chooses Draw's layout; an unset Format is RXOLD, the enum's first member.
	/// </summary>
	public enum TDrawFormat {
		RXOLD,
		LINE,
	}

	public TDrawFormat Format;

	public RxGUIHorizontalSlider(float pRelativeX,float pRelativeY, int pX, int pY, int pWidth, int pHeight, string pNameStr,float pValueStr, 
		float pMinValue, float pMaxValue) : base(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pNameStr) 
	{
		mStyleSlider = RxGUITools.GetStyleCopy(RxMenuGUIStyle.HorizontalSlider);
		mStyleThumb = RxGUITools.GetStyleCopy(RxMenuGUIStyle.HorizontalSliderThumb);
		// A fixed style height replaces pHeight so the stored height matches what GUI draws.
		if (mStyleSlider!=null && mStyleSlider.fixedHeight > 0 ) {
			mHeight = (int)mStyleSlider.fixedHeight;
		}
		SetMinMax(pMinValue, pMaxValue);
		// Recomputes the rectangle, because the base constructor computed it before the height
		// override.
		CheckPosition();
	}

	/// <summary>
	/// Assigning mWindow goes through SetWindow, which switches to window placement and recomputes
	/// the rectangle.
	/// </summary>
	public RxGUIHorizontalSlider(RxWindow pWindow, float pRelativeX,float pRelativeY, int pX, int pY, int pWidth, int pHeight, string pNameStr,float pValueStr, 
		float pMinValue, float pMaxValue) : this(pRelativeX,pRelativeY,pX,pY,pWidth,pHeight,pNameStr,pValueStr, pMinValue, pMaxValue)
	{
		mWindow = pWindow;
	}

	/// <summary>
	/// Each Rect field is truncated to int, so xMin 10.7 becomes 10.
	/// </summary>
	public RxGUIHorizontalSlider(RxWindow pWindow, float pRelativeX,float pRelativeY, Rect pRect, string pNameStr, float pValueStr, 
		float pMinValue, float pMaxValue) 
		: this(pWindow,pRelativeX,pRelativeY,
			(int)pRect.xMin,
			(int)pRect.yMin,
			(int)pRect.width,
			(int)pRect.height,
			pNameStr,
			pValueStr, pMinValue, pMaxValue ) {
	}

	public void	SetMinMax(float pMinValue, float pMaxValue) { mMinValue=pMinValue; mMaxValue=pMaxValue; }

	/// <summary>
	/// Scales only the displayed number, not the returned value; scale 100 shows 0.25 as 25.
	/// </summary>
	public void SetScale(float pScale) { mScale=pScale; }

	/// <summary>
	/// With a fixed style height the slider is centred in the given band: height 40 and fixed
	/// height 20 move pY down by 10 and use height 20.
	/// </summary>
	public override void SetPosition(float pRelativeX, float pRelativeY, float pX, float pY, float pWidth, float pHeight) {
		if (mStyleSlider!=null && mStyleSlider.fixedHeight > 0 ) {
			pY += (pHeight-mStyleSlider.fixedHeight)*0.5f;
			base.SetPosition(pRelativeX,pRelativeY,pX,pY,pWidth,mStyleSlider.fixedHeight);
		} else {
			base.SetPosition(pRelativeX,pRelativeY,pX,pY,pWidth,pHeight);
		}
	}

	/// <summary>
	/// Returns pValue unchanged under GUI override or when hidden; otherwise returns the slider's
	/// value after this frame's input.
	/// </summary>
	public float Draw(float pValue) {
		if (RxApplication.mGUIOverride) {
			return pValue;
		}

		if (mVisible) {

			float lValue = pValue;

			CheckPosition();
			if (Format==TDrawFormat.RXOLD) {
				// draw the current value as a red bar behind the horizontal slider
				Color lOldColor = GUI.color;
				
				// The bar width is pValue/mMaxValue of the rect width minus 6 pixels of inset:
				// value 0.5, max 1 and width 200 give 94; a width of 0 or less skips drawing.
				Rect lRect = new Rect(mRect.xMin + 2, mRect.yMin + 2, (pValue/mMaxValue) * mRect.width - 6, mRect.height-6);
				if(lRect.width>0) {
					GUI.color = Color.red;
					GUI.DrawTexture(lRect, RxAssetManager.GetTexture("white",".png"));
					GUI.color = lOldColor;
				}

				// Rounds to two decimals by adding 0.5 and truncating: scale 1 and value 0.456
				// give (int)46.1 = 46, shown as 0.46.
				string strTemp = string.Format("{0:0.##}", ((int) ((mScale * lValue) *100 + 0.5f))/100.0f );

				GUIStyle lWhiteStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
				lWhiteStyle.alignment = TextAnchor.MiddleLeft;
				lRect = new Rect(mRect.xMin + 4, mRect.yMin + 1, mRect.width - 4, mRect.height);
				RxWindow.DrawShadedString(new Color(1,1,1,1f),
				                          lRect,
					strTemp,
					null,
					lWhiteStyle
					);

				// Drawn last, so the slider sits over the bar and text.
				lValue = GUI.HorizontalSlider(mRect, pValue,mMinValue,mMaxValue,mStyleSlider,mStyleThumb);
			} else if (Format==TDrawFormat.LINE) {
				// Left half holds the name, right half the slider.
				Rect lTRect = new Rect( mRect.xMin, mRect.yMin, mRect.width * 0.5f,mRect.height);
				Rect lToggleRect = new Rect( lTRect.xMax, mRect.yMin, mRect.width*0.5f, mRect.height);
			
				if (mNameStr.Length>0) {
					GUIStyle lLabelStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
					lLabelStyle.alignment = TextAnchor.UpperLeft;
					RxWindow.DrawShadedString(new Color(1,1,1,0.85f),
						lTRect,
						mNameStr,
						null,
						lLabelStyle
						);
				}

				lValue = GUI.HorizontalSlider(lToggleRect, pValue,mMinValue,mMaxValue,mStyleSlider,mStyleThumb);

				// Uses the value just returned by the slider, so the text shows this frame's
				// input.
				string strTemp = string.Format("{0:0.##}", ((int) ((mScale * lValue) *100 + 0.5f))/100.0f );

				// The value text sits in a 12-pixel strip below the control under the slider half,
				// outside mRect.
				Rect lRect = new Rect(  mRect.x+mRect.width/2,mRect.yMax, 
				                        mRect.width/2, 12 );

				GUIStyle lValueStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxTextureButton);
				lValueStyle.alignment = TextAnchor.LowerLeft;
				RxWindow.DrawShadedString(new Color(1,1,1,0.85f),
					lRect,
					strTemp,
					null,
					lValueStyle
					);

			}

			return lValue;
		}
		return pValue;
	}
	private float mMinValue;
	private float mMaxValue=1;
	private float mScale=1;

	/// <summary>
	/// Draw and SetPosition read these styles on every call, so replacing them takes effect at
	/// once.
	/// </summary>
	public GUIStyle mStyleSlider;
	public GUIStyle mStyleThumb;
}
