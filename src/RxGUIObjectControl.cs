/*
 * Base for immediate-mode GUI controls placed by a relative anchor plus a pixel offset, measured
 * against FendaRoGUI.screen or against an owning RxWindow's size. Every position change runs
 * CheckPosition, which rebuilds the drawn rectangle, the view rectangle and the touch rectangle
 * together, and assigning ViewRect also moves any camera mask rectangle. Show and Hide register
 * and remove that mask with RxApplication.RxCamera. IsTouched and GetTouchedDelta test first-touch
 * or left-mouse input, mapped into GUI coordinates, against the touch rectangle. GetTouchedDelta
 * buffers mouse positions across calls, so it must be called once per frame to yield drag deltas
 * and the deltas that follow a release.
 */
using UnityEngine;
using System.Collections.Generic;


public class RxGUIObjectControl {

	/// <summary>
	/// Assignment goes through SetWindow, so it also switches placement mode and recomputes the
	/// rectangle.
	/// </summary>
	protected RxWindow mWindow {
		get { return mRxWindow; }
		set { SetWindow(value); }
	}

	protected string mNameStr {
		get { return mName; }
		set { mName = value; }
	}

	// public dude:
	public string Name { get { return mName; } }
	public string Text { get { return mName; }
		set { mName = value; } 
	}

	public Rect ViewRect { 
		get { return mViewRect; }
		// With a registered mask, the new rectangle goes to the camera before it is stored, so the
		// mask follows every CheckPosition.
		set {   if (mMaskedRectEnabled && mMaskRectId>=0 ) { RxApplication.RxCamera.UpdateMaskRect(mMaskRectId,value); }
			mViewRect = value; 
		}
	}

	public bool Visible { get { return mVisible; } }

	/// <summary>
	/// Registers ViewRect once; a negative id leaves masking off, so a later call tries again.
	/// </summary>
	public void EnableMaskRect() {
		if (!mMaskedRectEnabled) { 
			mMaskRectId = RxApplication.RxCamera.AddMaskRect(ViewRect);
			mMaskedRectEnabled = mMaskRectId>=0;
		}
	}

	/// <summary>
	/// Clears the flag first, so ViewRect stops forwarding changes to the removed mask id.
	/// </summary>
	public void DisableMaskRect() {
		if (mMaskedRectEnabled) { 
			mMaskedRectEnabled=false;
			RxApplication.RxCamera.RemoveMaskRect(mMaskRectId);
		}
	}

	public virtual void Show() { 
		// A new control starts visible, so the mask is enabled whatever the flag; EnableMaskRect
		// adds it only once.
		EnableMaskRect();
		mVisible=true; 
	}
	public virtual void Hide() { 
		mVisible=false; 
		if (!mVisible) { DisableMaskRect(); }
	}
	/// <summary>
	/// All six values are stored before CheckPosition reads them.
	/// </summary>
	public virtual void SetPosition(float pRelativeX,float pRelativeY,float pX,float pY,float pWidth,float pHeight) {  mX=pX;mY=pY;mWidth=pWidth;mHeight=pHeight;mRelativeX=pRelativeX;mRelativeY=pRelativeY;CheckPosition(); }
	/// <summary>
	/// Absolute placement: the relative anchors reset to 0, so the rect's corner is the offset
	/// itself.
	/// </summary>
	public virtual void SetPosition(Rect pRect)   { mX=pRect.xMin;mY=pRect.yMin;mWidth=pRect.width;mHeight=pRect.height;mRelativeX=0;mRelativeY=0;CheckPosition(); }

	public virtual void SetText(string pText, GUIStyle pStyle) { mName=pText;mStyle=pStyle; }

	/// <summary>
	/// True only while the first touch on mobile, or the left mouse button elsewhere, is held
	/// inside the touch rectangle; an empty rectangle is never touched.
	/// </summary>
	public bool IsTouched() {
		if (mTouchRect.width>0 && mTouchRect.height>0) {
			switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				if (Input.touchCount>0) {
					Touch lTouch = Input.GetTouch(0);
					// Touch y starts at the bottom of the screen and GUI y at the top, so y is
					// flipped, then scaled to FendaRoGUI.screen. For example, on a 1000-high screen
					// with a 500-high GUI, a touch at y 800 maps to (200/1000)*500 = 100.
					return mTouchRect.Contains(new Vector2( (lTouch.position.x/Screen.width)*FendaRoGUI.screen.width, ((Screen.height-lTouch.position.y)/Screen.height)*FendaRoGUI.screen.height ));
				}
				break;

			default:
				if (Input.GetMouseButton(0)) {
					// Same y flip and scaling as the touch branch.
					return mTouchRect.Contains(new Vector2( (Input.mousePosition.x/Screen.width)*FendaRoGUI.screen.width, ((Screen.height-Input.mousePosition.y)/Screen.height)*FendaRoGUI.screen.height ));	
				}
				break; 
			}
		}
		return false;
	}

	/// <summary>
	/// Returns this frame's drag movement, or zero when there is none.
	/// </summary>
	public Vector3 GetTouchedDelta() {
		Vector3 lDelta = Vector3.zero;
		if (mTouchRect.width>0 && mTouchRect.height>0) {
			switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:

				if (Input.touchCount>0) {
					Touch lTouch = Input.GetTouch(0);
					if (lTouch.phase == TouchPhase.Moved) {
						// A moving touch gives its own deltaPosition, doubled.
						lDelta = lTouch.deltaPosition * 2 * 1; 
					} else {
						// Any other phase ends the drag and clears the buffer.
						mPrevButtonPos.Clear();
						mTouchMoved = false;
					}
				}
				else if (mPrevButtonPos.Count>0 && mTouchMoved) {
					// After the fingers lift, buffered positions give the span from oldest to
					// newest, shrinking by one entry per call.
					lDelta = mPrevButtonPos[mPrevButtonPos.Count-1]-mPrevButtonPos[0];
					mPrevButtonPos.RemoveAt(0);
					if (mPrevButtonPos.Count<=0) { mTouchMoved=false; }
				} else {
					mPrevButtonPos.Clear();
					mTouchMoved = false;
				}
				break;

			default:
				// A fresh press resets the buffer so an old drag does not carry over.
				if (Input.GetMouseButtonDown(0)) {
					mPrevButtonPos.Clear();
					mTouchMoved = false;

				} else if (Input.GetMouseButton(0) ) {
					// One position per held frame; once more than MAX_MOUSE_DELAY (10) are
					// buffered, the delta is the span across the newest 11, so moving 5 pixels per
					// frame gives 50.
					mPrevButtonPos.Add(Input.mousePosition);
					if (mPrevButtonPos.Count>MAX_MOUSE_DELAY) {
						mTouchMoved=true;
						lDelta = mPrevButtonPos[mPrevButtonPos.Count-1]-mPrevButtonPos[0];
						mPrevButtonPos.RemoveAt(0);
					}
				} else {
					// After release, each call returns the distance from the oldest buffered
					// position to the current mouse and drops that entry, so deltas keep coming
					// until the buffer empties.
					if (mPrevButtonPos.Count>0 && mTouchMoved) {
						lDelta = Input.mousePosition-mPrevButtonPos[0];
						mPrevButtonPos.RemoveAt(0);
					}
					if (mPrevButtonPos.Count==0 && mTouchMoved) {
						mTouchMoved=false;
					}
				}
				break;
			}
		}
		return lDelta;
	}

	public RxGUIObjectControl() {
		
	}

	/// <summary>
	/// Computed at once in screen placement, since no window is set yet.
	/// </summary>
	protected RxGUIObjectControl( float pRelativeX,float pRelativeY, int pX, int pY, int pWidth, int pHeight, string pNameStr) {
		mX=pX;mY=pY;mWidth=pWidth;mHeight=pHeight;
		mRelativeX = pRelativeX;
		mRelativeY = pRelativeY;
		mName = pNameStr;
		CheckPosition();
	}

	/// <summary>
	/// Null keeps the current mode; a window switches to window mode, and with a null window that
	/// mode falls back to screen size.
	/// </summary>
	protected void SetWindow(RxWindow pWindow) {
		mRxWindow = pWindow;

		if (mRxWindow!=null) {
			mMode = RxGUIObjectMode.Window;
		}
		CheckPosition();
	}

	/// <summary>
	/// Anchor times reference size plus offset: relative 0.5 on an 800-wide screen with mX -50
	/// gives x 350.
	/// </summary>
	protected void CheckPosition() {
		float lWinX=(int)mRect.xMin;
		float lWinY=(int)mRect.yMin;
		switch (mMode) {
		case RxGUIObjectMode.Screen:
		default:
			lWinX = FendaRoGUI.screen.width*mRelativeX + mX;
			lWinY = FendaRoGUI.screen.height*mRelativeY + mY;
			break;

		case RxGUIObjectMode.Window:
			if (mWindow==null) {
				lWinX = FendaRoGUI.screen.width*mRelativeX + mX;
				lWinY = FendaRoGUI.screen.height*mRelativeY + mY;
			} else {
				// Only the window's size is used, so the result is relative to the window's own
				// origin.
				lWinX = mWindow.mWidth*mRelativeX + mX;
				lWinY = mWindow.mHeight*mRelativeY + mY;
			}
			break;
		}
		// Assigning through ViewRect keeps any mask rectangle in step.
		ViewRect = mRect = new Rect(
			lWinX, 
			lWinY,
			mWidth,
			mHeight 
		);

		mTouchRect = mRect;
	}

	RxWindow mRxWindow;
	Rect mViewRect;

	/// <summary>
	/// -1 means no mask registered.
	/// </summary>
	int mMaskRectId=-1;

	bool mMaskedRectEnabled;

	protected string mName = string.Empty;
	protected bool mVisible = true;

	public GUIStyle mStyle;

	protected float mX, mY, mWidth, mHeight;
	protected float mRelativeX, mRelativeY;
	protected Rect mRect;

	protected Rect mTouchRect;

	public GUIStyle TextStyle;

	RxGUIObjectMode mMode;

	private int MAX_MOUSE_DELAY = 10;
	/// <summary>
	/// Mouse positions from recent held frames, oldest first.
	/// </summary>
	private List<Vector3> mPrevButtonPos = new List<Vector3>();
	/// <summary>
	/// Set once a mouse drag fills the buffer; it enables the deltas that follow a release.
	/// </summary>
	private bool mTouchMoved = false;
}
