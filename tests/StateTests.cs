/*
 * Checks the state list and the page manager directly, without the menu: how Next, Goto and Update
 * move between and run states, when a Goto made during OnGUI takes hold, how state time is
 * counted, and the order in which pages are initialised, entered and left.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The state lists that drive every screen, and the page manager.
public class StateTests
{
	/// <summary>
	/// Builds states A, B and C in that order; each callback logs its own name and returns 0, so
	/// the log shows which states Update ran.
	/// </summary>
	static RxStateList MakeList(List<string> pLog)
	{
		RxStateList lList = new RxStateList("test");
		foreach (string lName in new string[] { "A", "B", "C" })
		{
			string lState = lName;
			lList.Add(lState, (pState, pTime) => { pLog.Add(lState); return 0; });
		}
		return lList;
	}

	[Fact]
	public void NextStepsInOrderAndStopsAtTheLastState()
	{
		List<string> lLog = new List<string>();
		RxStateList lList = MakeList(lLog);
		Assert.True(lList.Goto("A"));
		// Next moves A to B, and the single Update then runs B's callback, the only entry the log
		// ever gets.
		lList.Next();
		lList.Update(0);
		Assert.Equal("B", lList.GetCurrentState());
		Assert.True(lList.Goto("C"));
		// C is the last state, so Next leaves it active.
		lList.Next();
		Assert.Equal("C", lList.GetCurrentState());
		Assert.False(lList.Goto("Unknown"));
		Assert.Equal("C", lList.GetCurrentState());
		Assert.Equal(new[] { "B" }, lLog);
		// A list with no states answers Update with -2.
		Assert.Equal(-2, new RxStateList("empty").Update(0));
	}

	class GotoOnGUI : MonoBehaviour
	{
		public RxStateList mList;
		void OnGUI() { mList.Goto("C"); }
	}

	[Fact]
	public void GotoDuringOnGUITakesEffectOnTheNextUpdate()
	{
		TestApp.Start();
		List<string> lLog = new List<string>();
		RxStateList lList = MakeList(lLog);
		lList.Goto("A");
		GameObject lObject = new GameObject("GotoOnGUI");
		lObject.AddComponent<GotoOnGUI>().mList = lList;
		// One frame runs OnGUI, which asks for C; the asserts expect the switch to wait for the
		// list's next Update, which then runs C's callback.
		Player.Frame();
		Object.DestroyImmediate(lObject);

		Assert.Equal("A", lList.GetCurrentState());
		lList.Update(0);
		Assert.Equal("C", lList.GetCurrentState());
		Assert.Equal(new[] { "C" }, lLog);
	}

	[Fact]
	public void StateTimeCountsFromActivation()
	{
		TestApp.Start();
		RxStateList lList = MakeList(new List<string>());
		lList.Goto("A");
		Player.Run(0.3f);
		Assert.InRange(lList.ActiveState.GetTimeActive(), 0.25f, 2f);
		lList.Goto("B");
		Assert.InRange(lList.ActiveState.GetTimeActive(), 0f, 0.1f);
	}

	class Page : RxMenuPage
	{
		public List<string> mLog;
		public Page(string pName, List<string> pLog) : base(pName) { mLog = pLog; }
		protected override void OnInit(float pTime) { mLog.Add("init " + mNameStr); }
		protected override void OnEnter(float pTime) { mLog.Add("enter " + mNameStr); }
		protected override void OnLeave(float pTime) { mLog.Add("leave " + mNameStr); }
	}

	[Fact]
	public void PageManagerKeepsOnePageActiveLeavingBeforeEntering()
	{
		TestApp.Start();
		List<string> lLog = new List<string>();
		RxMenuPageManager lManager = new RxMenuPageManager();
		lManager.Add(new Page("Menu", lLog));
		lManager.Add(new Page("Viewer", lLog));
		Assert.Equal("Menu", lManager.mActivePage.mNameStr);

		Assert.True(lManager.Goto("viewer"));
		Assert.Equal("Viewer", lManager.mActivePage.mNameStr);
		Assert.Equal("Menu", lManager.PreviousPageName);
		// The first page added is entered at once, a later one is only initialised; Goto("viewer")
		// finds Viewer regardless of case and leaves Menu before entering it.
		Assert.Equal(new[] { "init Menu", "enter Menu", "init Viewer", "leave Menu", "enter Viewer" }, lLog);

		// A name with no page still leaves the active page and leaves none active.
		Assert.False(lManager.Goto("Nowhere"));
		Assert.Null(lManager.mActivePage);
		Assert.Equal("leave Viewer", lLog[lLog.Count - 1]);
	}
}
