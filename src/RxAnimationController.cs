/*
 * Plays every Animation under this object by hand: Start collects each clip's state and sets it to
 * loop, and each frame UpdateAnimations freezes the states at speed zero, sets their time to
 * mCurrentTime and, while playing, advances that time and wraps it from mEndTime back to
 * mStartTime. HandleGUI draws a scrub slider and a Play or Pause button below a given rect. Awake
 * finds a skinned mesh, climbs its bone chain and places a camera to look at it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxAnimationController : MonoBehaviour
{
	private enum TState
	{
		PLAY,
		PAUSE,
	};

	private TState mState = TState.PLAY;
	private Camera mCamera;
	private SkinnedMeshRenderer mRenderer;
	private GameObject mBiped;
	private float mDistance = 3f;
	/// <summary>
	/// With mDistance 3 the camera sits at offset (3, 1.8, 3) from the biped.
	/// </summary>
	private Vector3 mVector = new Vector3(1,0.6f,1);
	
	public float mStartTime;
	public float mEndTime;
	public float mCurrentTime;
	public float mCurrentSpeed = 1f;
	
	public float mOverrideTime = 0.0f;
	private int mFrame;
	/// <summary>
	/// Stays -1 until Start; then the largest clip length times frame rate, truncated, e.g. 2 s at
	/// 30 fps gives 60.
	/// </summary>
	private int mMaxFrame = -1;
	
	private List<AnimationState> mAnimationState = new List<AnimationState>();
	
	private TState mRequestState = TState.PLAY;

	public bool HandleGUI(Rect pRegionRect)
	{
		float toolbarHeight = 20;
		float toolbarWidth = toolbarHeight * 2;
		float x = pRegionRect.xMin;
		// The row sits 50 pixels below the rect: a 40 by 20 button at the left and the slider
		// across the remaining width.
		float y = 50 + pRegionRect.yMax;
		Rect toolbarRect = new Rect(x, y, toolbarWidth, toolbarHeight);
		x += toolbarWidth;
		Rect sliderRect = new Rect(x, y, pRegionRect.width-toolbarWidth, toolbarHeight);
		
		float newTime = GUI.HorizontalSlider (sliderRect, mCurrentTime, mStartTime, mEndTime);
		bool changed = false;
		// Dragging the slider pauses playback so the chosen time is held.
		if(newTime != mCurrentTime)
		{
			mState = TState.PAUSE;
			mCurrentTime = newTime;
			changed = true;
		}
		
		if(mState == TState.PAUSE)
		{
			if(GUI.Button(toolbarRect, "Play")){ mState = TState.PLAY; changed = true; }
		}else{
			if(GUI.Button(toolbarRect, "Pause")){ mState = TState.PAUSE; changed = true; }			
		}
		// True if the slider moved or the button was clicked.
		return changed;
	}
	
	private void Awake()
	{
		mRenderer = FindObjectOfType(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		if(mRenderer != null)
		{
			Debug.Log("Rendere found");
			bool loop = false;
			// Starting from bones[0], climbs while the parent's name contains "bip" in any case,
			// stopping at the top of that chain or at bones[0] itself.
			Transform bone = mRenderer.bones[0];
			while(!loop)
			{		
				if(bone && bone.parent && bone.parent.name.ToLower().Contains("bip"))
				{
					bone = bone.parent;
				}else{
					loop = true;
				}
			}
			mBiped = bone.gameObject;
			
			mCamera = FindObjectOfType(typeof(Camera)) as Camera;
			if(mCamera == null)
			{
				// With no camera in the scene one is added to this object and found again.
				gameObject.AddComponent(typeof(Camera));
				mCamera = (FindObjectOfType(typeof(Camera)) as Camera);
			}
			if(mCamera != null)
			{
				mCamera.transform.position = mBiped.transform.position + mDistance*mVector;
				mCamera.transform.LookAt( mBiped.transform.position, Vector3.up );
			}
		}
	}
	
	private void Start()
	{
		mAnimationState.Clear();
		mMaxFrame = -1;
		Animation []animations = gameObject.GetComponentsInChildren<Animation>();
		foreach(Animation animation in animations)
		{
			Debug.Log("Collect Animation: " + animation.name );
			animation.wrapMode = WrapMode.Loop;
			if(animation.clip!=null)
			{
				mMaxFrame = (int)Mathf.Max(mMaxFrame, animation.clip.length * animation.clip.frameRate);
				// Indexing by the clip's name yields the AnimationState of the default clip.
				mAnimationState.Add( animation[animation.clip.name] );
			}
		}
		
		mRequestState = mState = TState.PLAY;
	}
	
	public void UpdateAnimations()
	{
		foreach(AnimationState animationState in mAnimationState )
		{
			if(animationState.time  > mEndTime )
			{
				animationState.time = mStartTime;
			}
			if(animationState.time  < mStartTime )
			{
				animationState.time = mStartTime;
			}
			// Speed zero stops the states advancing by themselves, so only mCurrentTime sets their
			// time.
			animationState.speed = 0;
			animationState.time = mCurrentTime;
		}
		if(mState == TState.PLAY)
		{
			mCurrentTime += mCurrentSpeed * Time.deltaTime;
			// E.g. start 0, end 2: 1.99 plus 0.02 gives 2.01, which wraps to exactly 0, dropping
			// the excess.
			if(mCurrentTime > mEndTime )
			{
				mCurrentTime = mStartTime;
			}
		}
	}
	private void Update () 
	{
		UpdateAnimations();
	}
	
	public static int ToInt32( string pStr, int pDefault )
	{		
		// Null or empty returns pDefault; other non-numeric text makes int.Parse throw.
		return (!string.IsNullOrEmpty(pStr)) ? int.Parse(pStr) : pDefault;
	}
}
