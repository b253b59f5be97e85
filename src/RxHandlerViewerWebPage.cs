/*
 * A menu page with a single state, "Init", whose update returns 0; OnInit builds the state list
 * and, like OnEnter, goes to Init.
 */
using UnityEngine;

public class RxHandlerViewerWebPage : RxMenuPage
{
	public RxHandlerViewerWebPage() : base("RxHandlerViewerWebPage"){}
	protected override void OnInit(float pTime) 
	{
		InitStates();
		InitGUI();
		mStates.Goto("Init");
	}
	protected override void OnEnter(float pTime) 
	{
		mStates.Goto("Init");
	}
	protected override void OnLeave(float pTime) 
	{
	}
	private int Init(RxState pState, float pTime) 
	{
		return 0;
	}
	private void InitStates() 
	{
		mStates = new RxStateList("RxHandlerViewerWebPage");
		mStates.Add("Init", new RxState.UpdateFunc(this.Init));
	}
	private void InitGUI() 
	{
	}
}
