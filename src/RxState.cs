/*
 * A named state machine driven by callbacks. RxState wraps update, GUI and resize delegates, each
 * returning an int, with -1 when the delegate is absent. RxStateList holds states by name and in
 * insertion order, tracks the active and previous state and a newest-first history, and changes
 * state directly, by deferred request, by index step, or through a push/pop stack. Update applies
 * any pending request, runs the active state's update, and records that state so the following
 * OnGUI draws the same one. Changes made during GUI events are meant to go through Request, and an
 * immediate change there is logged as an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RxState {
	/// <summary>
	/// The int results pass straight back through RxStateList's Update, OnGUI and OnResize.
	/// </summary>
	public delegate int OnGUIFunc(RxState pCallerState, float pTime);
	public delegate int UpdateFunc(RxState pCallerState, float pTime);
	public delegate int OnResizeFunc(RxState pCallerState, float pTime);
	public delegate bool FinishedFunc(RxState pCallerState, float pTime);

	public RxState(RxStateList pList, int pLevel, string pNameStr, UpdateFunc pUpdateFunc, OnGUIFunc pOnGUIFunc, OnResizeFunc pOnResizeFunc) {
		mStateList = pList;
		mLevel = pLevel;
		mNameStr = pNameStr;
		// mIndex is static and shared by every state in every list: the first state built gets 0,
		// the next 1.
		mGUID = mIndex++;
		mUpdateFunc = pUpdateFunc;
		mOnGUIFunc = pOnGUIFunc;
		mOnResizeFunc = pOnResizeFunc;
	}

	public RxState(RxStateList pList, string pNameStr, UpdateFunc pUpdateFunc, OnGUIFunc pOnGUIFunc)
		: this(pList, 0, pNameStr, pUpdateFunc, pOnGUIFunc, null) {
	}

	public RxState(RxStateList pList, string pNameStr, UpdateFunc pUpdateFunc)
		: this(pList, 0, pNameStr, pUpdateFunc, null, null) {
	}

	public RxStateList Parent { get { return mStateList; } }
	/// <summary>
	/// Read from the owning list, so it is the list's previous state, not one tied to this state.
	/// </summary>
	public RxState PreviousState { get { return mStateList.PreviousState; } }
	public void SetTimeActive(float pTime) { mStateTime = pTime; }
	/// <summary>
	/// Seconds since this state was last made active; Set stamps the start time.
	/// </summary>
	public float GetTimeActive() { return Time.time - mStateTime; }
	public bool HasGUI { get { return (mOnGUIFunc!=null); } }

	public virtual int Update(float pTime) { 
		if (mUpdateFunc != null) { 
			int retValue = mUpdateFunc( this, pTime );
			return retValue;
		}
		return -1; 
	}
	public virtual int OnGUI(float pTime) { 
		if (mOnGUIFunc != null) { 
			int retValue = mOnGUIFunc( this, pTime );
			// Cleared after the first GUI call, so mFirstFrame is true only for the first OnGUI
			// after each activation.
			mFirstFrame=false;
			return retValue;
		}
		mFirstFrame=false;
		return -1; 
	}
	public virtual int OnResize(float pTime) { 
		if (mOnResizeFunc != null) { 
			return mOnResizeFunc( this, pTime );
		}
		return -1; 
	}

	public bool Goto(string pNameStr) { return mStateList.Goto(pNameStr); }
	public bool Request(string pNameStr) { return mStateList.Request(pNameStr); }
	public bool Next() { return mStateList.Next(); }
	public bool RequestNext() { return mStateList.RequestNext(); }
	public string mNameStr="unknown";
	public static int mIndex=0;
	public int mGUID;
	public object mUserData;
	public UpdateFunc mUpdateFunc;
	public OnGUIFunc mOnGUIFunc;
	public OnResizeFunc mOnResizeFunc;
	public FinishedFunc mFinishedFunc;
	public RxStateList mStateList;
	public int mLevel;
	float mStateTime;
	public bool mFirstFrame;

}

/// <summary>
/// Pairs a state with the time it became active, for display.
/// </summary>
public class RxStateHistory {
	public RxStateHistory(float pTime, RxState pState) {
		mTime = pTime;
		mState = pState;
	}

	public RxStateHistory(RxState pState) {
		mTime = Time.time;
		mState = pState;
	}

	public override string ToString() {
		// Shows as (time): [level] name.
		return "("+mTime+"): ["+mState.mLevel+"] "+mState.mNameStr;
	}
	float mTime;
	RxState mState;

}

public class RxStateList {

	/// <summary>
	/// -1 until a state is set; then the active state's position in insertion order.
	/// </summary>
	public int mStateIndex=-1;
	public RxState PreviousState;

	public RxStateList(string pOriginStr) {
		mOriginStr = pOriginStr;
		mStateList.Clear();

	}

	public int Count { get { return mStateList == null ? 0 : mStateList.Count; } }

	public RxState ActiveState { get { return mState; } }

	/// <summary>
	/// Names must be unique; a duplicate is logged and rejected, keeping the existing state.
	/// </summary>
	public bool Add(int pLevel, string pNameStr, RxState.UpdateFunc pUpdateFunc, RxState.OnGUIFunc pOnGUIFunc, RxState.OnResizeFunc pOnResizeFunc) {
		if (mTable.ContainsKey(pNameStr)) {
			Debug.LogError("RxStateList: re-adding state :" + pNameStr);
			return false;
		}

		RxState lNewState = new RxState(this, pLevel, pNameStr, pUpdateFunc, pOnGUIFunc, pOnResizeFunc);
		mTable.Add(pNameStr, lNewState);
		mStateList.Add(lNewState);
		return true;
	}

	public bool Add(string pNameStr, RxState.UpdateFunc pUpdateFunc) {
		return Add(0, pNameStr, pUpdateFunc, null);
	}

	public bool Add(string pNameStr, RxState.UpdateFunc pUpdateFunc, RxState.OnGUIFunc pOnGUIFunc) {
		return Add(0, pNameStr, pUpdateFunc, pOnGUIFunc, null);
	}

	public bool Add(int pLevel, string pNameStr, RxState.UpdateFunc pUpdateFunc, RxState.OnGUIFunc pOnGUIFunc) {
		return Add(pLevel, pNameStr, pUpdateFunc, pOnGUIFunc, null);
	}

	/// <summary>
	/// The state keeps its own Parent, so its Goto and Request act on the list it was built with.
	/// </summary>
	public bool Add(RxState pState) {
		if (pState == null) {
			Debug.LogError("RxStateList: adding null state ");
			return false;
		}

		if (mTable.ContainsKey(pState.mNameStr)) {
			Debug.LogError("RxStateList: re-adding state :" + pState.mNameStr);
			return false;
		}

		mTable.Add(pState.mNameStr, pState);
		mStateList.Add(pState);
		return true;
	}

	/// <summary>
	/// Lists entries newest first under a count header; the returned scroll position is kept for
	/// the next call.
	/// </summary>
	public void DisplayHistory(int pX, int pY, int pWidth, int pHeight) {
		Rect lRect = new Rect(pX, pY, pWidth, pHeight);
		string lStr;

		lStr = "-Start-:"+mStateHistory.Count+"\n";
		foreach(RxStateHistory lHistory in mStateHistory ) {
			lStr = lStr + lHistory.ToString()+"\n";
		}


		mHistoryScrollPosition = RxWindow.DrawShadedTextArea(lRect, lStr, Color.green, mHistoryScrollPosition, false);
	}

	public void AddHistory(float pTime, RxState pState) {
		if (pState != null) {
			RxStateHistory lHistoryState = new RxStateHistory(pTime, pState);
			int lcount = mStateHistory.Count;
			// Inserting at 0 keeps history newest-first; nothing in this class removes entries, so
			// it grows with every state change.
			mStateHistory.Insert(0, lHistoryState);
			if (lcount==mStateHistory.Count) {
				// something is wrong here...
				RxApplication.FatalExit("Adding:"+lHistoryState.ToString()+": didnt make a difference in count:"+lcount);
			}
			RxApplication.DebugLog("Adding ("+mOriginStr+"):"+lHistoryState.ToString()+":"+lcount+":"+mStateHistory.Count);

		}
	}

	/// <summary>
	/// A placeholder stands in when no state is active.
	/// </summary>
	public string GetCurrentState()  {
		if (mState == null || mState.mNameStr==null) {
			return "Unknown state.";
		}
		return mState.mNameStr;
	}

	public RxState activeState { get { return mState; } }

	public RxState Get(string pNameStr) { 
		if (mTable.ContainsKey(pNameStr)) { return (RxState) mTable[pNameStr]; }
		return null; 
	}


	/// <summary>
	/// Linear search by reference; null, or a state not in this list, logs and returns -1.
	/// </summary>
	public int GetIndex(RxState pState) {
		if (pState == null) { 
			if (mState!=null) {
				RxApplication.DebugLog("GetIndex("+mOriginStr+"): ["+mState.mNameStr+"] State is null");
			} else {
				RxApplication.DebugLog("GetIndex("+mOriginStr+"):State is null");
			}
			return -1; 
		}

		for(int lIndex=0; lIndex<mStateList.Count; lIndex++) {
			if (mStateList[lIndex] == pState) { return lIndex; }
		}

		if (mState!=null) {
			RxApplication.DebugLog("GetIndex("+mOriginStr+"): ["+mState.mNameStr+"] State is not found");
		} else {
			RxApplication.DebugLog("GetIndex("+mOriginStr+"):State is not found");
		}

		return -1;
	}

	/// <summary>
	/// With history inserted at the front, index 0 is the latest entry.
	/// </summary>
	public string GetLastState() { return GetLastState(0);}

	/// <summary>
	/// Out-of-range indexes give "Unknown"; index 1 is the entry before the latest.
	/// </summary>
	public string GetLastState(int pIndex) {
		if (pIndex>=0 && pIndex<mStateHistory.Count && mStateHistory[pIndex]!=null) {
			return mStateHistory[pIndex].ToString();
		}
		return "Unknown";
	}

	/// <summary>
	/// Re-setting the active state does nothing, so neither history nor start time change;
	/// otherwise history, previous state, start time, first-frame flag and index update in that
	/// order.
	/// </summary>
	public void Set(RxState pState) {
		if (mState == pState)  { return; }

		float lTime = Time.time;
		AddHistory( lTime , pState );

		PreviousState = mState;

		mState = pState;
		mState.SetTimeActive(lTime);
		mState.mFirstFrame=true;

		mStateIndex = GetIndex(mState);
	}

	/// <summary>
	/// Out-of-range indexes are logged and ignored.
	/// </summary>
	public void Set(int pIndex) {

		if (pIndex<0 || pIndex>=mStateList.Count) {
			RxApplication.DebugLog("Setting state ("+mOriginStr+"):"+mState.mNameStr+"index out of range:"+pIndex);
			return;
		}

		// Comparing with the cached index avoids re-entering the current state.
		if (pIndex != mStateIndex) {
			mStateIndex = pIndex;
			Set(mStateList[pIndex]);
			RxApplication.DebugLog("Setting state ("+mOriginStr+"):"+mState.mNameStr);
		} else {
			RxApplication.DebugLog("Already set state ("+mOriginStr+"):"+mStateIndex);
		}
	}

	/// <summary>
	/// Steps at once to the state added after the active one; false when there is no active state
	/// or it is not in this list.
	/// </summary>
	public bool Next() {
		int lIndex = GetIndex( mState );
		if (lIndex == -1) { return false; }
		Set(lIndex+1);
		return true;
	}

	/// <summary>
	/// Only records the target; Update applies it on its next call, and a later request before then
	/// replaces this one.
	/// </summary>
	public bool Request(string pNameStr) {
		RxState lState = Get(pNameStr);
		if (lState != null) {
			mRequestState = lState;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adding 1 turns GetIndex's -1 not-found result into 0, which is rejected along with the last
	/// state.
	/// </summary>
	public bool RequestNext() {
		int lIndex = GetIndex(mState)+1;
		if (lIndex==0 || lIndex>=mStateList.Count) {
			Debug.LogWarning("error: state not found : ("+mOriginStr+") N:"+lIndex+","+mStateIndex);
			return false;
		}

		Request(mStateList[lIndex].mNameStr);
		return true;
	}

	/// <summary>
	/// Event.current is set during GUI events, so there the change is deferred through Request;
	/// elsewhere it happens at once.
	/// </summary>
	public bool Goto(string pNameStr) {
		if (Event.current != null) {
			return Request(pNameStr);
		} 

		RxState lState = Get(pNameStr);
		if (lState != null) {
			Set(lState);
			return true;
		}

		Debug.LogError("Unknown State:"+pNameStr);
		return false;
	}

	/// <summary>
	/// The target is entered through Set, and Pop later re-enters the pushed state through Set as
	/// well, so both get fresh history and start times.
	/// </summary>
	public bool Push(string pNameStr) {
		if (mState != null) {
			mStack.Add(mState);
		}

		RxState lState = Get(pNameStr);
		if (lState != null) {
			Set(lState);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns to the most recently pushed state; false when the stack is empty.
	/// </summary>
	public bool Pop() {
		if (mStack.Count>0) {
			RxState lState = mStack[mStack.Count-1];
			if (lState != null) {
				mStack.RemoveAt(mStack.Count-1);
				Set(lState);
				return true;
			}
		}
		return false;				
	}

	/// <summary>
	/// Returns the callback's result, -1 without an update callback, 0 if it threw, or -2 with no
	/// active state.
	/// </summary>
	public int Update(float pTime) {
		// A request made during the previous frame's OnGUI takes effect here, before this frame's
		// update runs.
		if (mRequestState != null) {
			Set(mRequestState);
			mRequestState = null;
		}

		if (mState != null) {
			mGUIState = mState;		// remember which state we are in for OnGUI
			int lResult=0;
			try {
				lResult = mState.Update(pTime);
			} catch  (System.Exception e) {
				string lError = "RxState: "+mOriginStr+":exception in Update state:"+mGUIState.mNameStr;
				Debug.LogError( lError );
				RxApplication.FatalException(lError,e);				
			}
			return lResult;
		}

		return -2;
	}

	/// <summary>
	/// Draws mGUIState, the last updated state, so a state is never drawn before its first Update;
	/// -2 until Update has run once with an active state.
	/// </summary>
	public int OnGUI(float pTime) {
		if (mGUIState != null) {
			// cache state
			RxState lLastState = mState;

			// check
			int lResult=0;
			try { 
				lResult = mGUIState.OnGUI(pTime);
			} catch  (System.Exception e) {
				RxApplication.FatalException("RxState: "+mOriginStr+":exception in OnGUI state:"+mGUIState.mNameStr,e);
			}
		
			// check, if onGUI changes RxState -> hang
			if (lLastState != mState && mState.mNameStr != "StateFatalExit") {
				// A change to the state named StateFatalExit is exempt from this error.
				string lError = "RxState: "+mOriginStr+": illegal state change detected in OnGUI :"+mState.mNameStr+" from "+lLastState.mNameStr;
				Debug.LogError( lError );
			}

			return lResult;
		}
		return -2;
	}

	/// <summary>
	/// Returns the resize result, -1 without a callback, or -2 with no active state.
	/// </summary>
	public int OnResize(float pTime) {
		if (mState != null) {
			int result=0;
			try { 
				Debug.LogError("RxApplication(OnResize)");
				result = mState.OnResize(pTime);
			} catch  (System.Exception e) {
				string strError = "RxState: "+mOriginStr+":exception in OnResize, state:"+mGUIState.mNameStr;
				RxApplication.FatalException(strError,e);
			}
		
			return result;
		}
		return -2;
	}

	/// <summary>
	/// Exact, case-sensitive comparison; false with no active state.
	/// </summary>
	public bool IsState(string pNameStr) {
		if (mState==null) { return false; }
		if (mState.mNameStr == pNameStr) { return true; }
		return false;
	}

	/// <summary>
	/// Origin, index and active name first, then each state with its index.
	/// </summary>
	public override string ToString() {
		string lStr = string.Format("StateList {0} - {1} - {2}\n", mOriginStr, mStateIndex, mState==null ? "null" : mState.mNameStr);

		for(int lIndex=0; lIndex<mStateList.Count; lIndex++) {
			RxState lState = mStateList[lIndex];
			if (lState!=null) {
				lStr += string.Format("{0} - {1}\n", lIndex, lState.mNameStr);}
		}
		return lStr;
	}

	RxState mState;
	/// <summary>
	/// Update applies and then clears this.
	/// </summary>
	public RxState mRequestState;
	/// <summary>
	/// Set only in Update and read by OnGUI.
	/// </summary>
	RxState mGUIState;

	List<RxStateHistory> mStateHistory = new List<RxStateHistory>();
	List<RxState> mStateList = new List<RxState>();
	/// <summary>
	/// Name lookup over the same states as mStateList; both Add overloads fill them together.
	/// </summary>
	Hashtable mTable = new Hashtable();
	string mOriginStr = "unknown";

	// history state:
	Vector2 mHistoryScrollPosition = new Vector2(0,0);

	/// <summary>
	/// Push and Pop use the end of the list as the top.
	/// </summary>
	List<RxState> mStack = new List<RxState>();
}
