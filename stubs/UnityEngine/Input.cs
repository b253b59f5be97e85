// Stand-in of the Unity engine (UnityEngine): input (mouse, keys, touches) and GUI events, fed by
// the driver (Player) one event a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Return = 13, Escape = 27, A = 97, H = 104, W = 119, Z = 122, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306, LeftAlt = 308 }
	public enum TouchPhase { Began, Moved, Stationary, Ended }
	internal enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, Repaint }

	public struct Touch
	{
		internal Vector2 mPosition, mDelta;
		internal float mDeltaTime;
		internal TouchPhase mPhase;
		public Vector2 position { get { return mPosition; } }
		public Vector2 deltaPosition { get { return mDelta; } }
		public float deltaTime { get { return mDeltaTime; } }
		public TouchPhase phase { get { return mPhase; } }
	}

	public sealed class Event
	{
		internal readonly EventType mType;
		internal readonly Vector2 mMouse;
		internal readonly KeyCode mKey;
		internal bool mUsed;

		internal Event(EventType pType, Vector2 pMouse, KeyCode pKey)
		{
			mType = pType;
			mMouse = pMouse;
			mKey = pKey;
		}

		/// The event of the OnGUI pass that runs; null outside OnGUI.
		public static Event current { get; internal set; }
	}

	public static class Input
	{
		internal static Vector2 mGUIMouse;
		internal static Vector2 mLastGUIMouse;
		static bool mButton, mButtonDown;
		static readonly HashSet<KeyCode> mKeys = new HashSet<KeyCode>();
		static KeyCode mKeyUp;
		static Touch[] mTouches = new Touch[0];
		static float mLastTouchTime;

		internal static void Reset()
		{
			mGUIMouse = mLastGUIMouse = Vector2.zero;
			mButton = mButtonDown = false;
			mKeys.Clear();
			mKeyUp = KeyCode.None;
			mTouches = new Touch[0];
		}

		static bool HasTouchScreen { get { return Player.Platform == RuntimePlatform.Android || Player.Platform == RuntimePlatform.IPhonePlayer; } }

		/// Applies the frame's event: GetMouseButtonDown and GetKeyUp hold for this frame only.
		internal static void BeginFrame(Event pEvent)
		{
			mButtonDown = false;
			mKeyUp = KeyCode.None;
			mLastGUIMouse = mGUIMouse;
			bool lWasPressed = mButton;
			if (pEvent != null)
			{
				switch (pEvent.mType)
				{
					case EventType.MouseMove:
					case EventType.MouseDrag: mGUIMouse = pEvent.mMouse; break;
					case EventType.MouseDown: mGUIMouse = pEvent.mMouse; mButton = true; mButtonDown = true; break;
					case EventType.MouseUp: mGUIMouse = pEvent.mMouse; mButton = false; break;
					case EventType.KeyDown: mKeys.Add(pEvent.mKey); break;
					case EventType.KeyUp: mKeys.Remove(pEvent.mKey); mKeyUp = pEvent.mKey; break;
				}
			}
			// At most one touch is made here, copied from the mouse and only on Android or iPhone;
			// Unity reports real finger touches.
			if (!HasTouchScreen || (!mButton && !lWasPressed))
			{
				mTouches = new Touch[0];
				return;
			}
			Touch lTouch = new Touch();
			lTouch.mPosition = mousePosition;
			lTouch.mDelta = new Vector2(mGUIMouse.x - mLastGUIMouse.x, mLastGUIMouse.y - mGUIMouse.y);
			lTouch.mDeltaTime = mButtonDown ? 0 : Time.time - mLastTouchTime;
			lTouch.mPhase = mButtonDown ? TouchPhase.Began : (!mButton ? TouchPhase.Ended : (lTouch.mDelta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved));
			mLastTouchTime = Time.time;
			mTouches = new Touch[] { lTouch };
		}

		/// Origin at the bottom left of the screen.
		public static Vector3 mousePosition { get { return new Vector3(mGUIMouse.x, Screen.height - mGUIMouse.y, 0); } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always give false here; Unity reports the
		/// right and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int pButton) { return pButton == 0 && mButton; }
		public static bool GetMouseButtonDown(int pButton) { return pButton == 0 && mButtonDown; }
		public static bool GetKey(KeyCode pKey) { return mKeys.Contains(pKey); }
		public static bool GetKeyUp(KeyCode pKey) { return mKeyUp == pKey; }

		/// "Mouse X" and "Mouse Y" are this frame's mouse movement; other axes are at rest.
		public static float GetAxis(string pAxisStr)
		{
			switch (pAxisStr)
			{
				case "Mouse X": return (mGUIMouse.x - mLastGUIMouse.x) * 0.1f;
				case "Mouse Y": return (mLastGUIMouse.y - mGUIMouse.y) * 0.1f;
				// Any other axis gives 0 here; Unity reads Horizontal and Vertical from keys and
				// throws for an axis that is not set up.
				default: return 0f;
			}
		}

		public static int touchCount { get { return mTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])mTouches.Clone(); } }
		public static Touch GetTouch(int pIndex) { return mTouches[pIndex]; }
	}
}
