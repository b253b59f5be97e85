/*
 * Keeps a camera orbiting and zooming around the centroid of a list of target transforms, with a
 * top-down bird's-eye mode that pans an offset instead of orbiting, and scripted moves that slerp
 * the child camera between two objects. Mouse and keyboard drive it in editor, web player and
 * Windows builds; touch drives it elsewhere, except inside screen rectangles registered as masks.
 * Input handlers only change shared fields (xDeg, yDeg, mDesiredDistance, mTargetOffsetBE,
 * mHasInput). The state functions registered in InitStates read those fields each frame to place
 * the transform. Awake builds the state list, LateUpdate feeds its update functions and OnGUI
 * feeds its GUI functions.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxCamera : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awoken instance and is null before any
	/// Awake has run.
	/// </summary>
	public static RxCamera		mThis;

	/// <summary>
	/// Found among the children by Init and StateInit; scripted moves and mirroring act on this
	/// camera, while the view states move this component's own transform.
	/// </summary>
	public Camera				mCamera;

	/// <summary>
	/// Null entries are skipped when the centroid is computed, but they still count in
	/// GetTargetCount, mMinDistance and the distances set by AddTarget.
	/// </summary>
	public List<Transform>	mTarget;																	// The target to follow and look at
	/// <summary>
	/// Pose applied to this transform by StateIdleStart; the rotation is given as Euler angles.
	/// </summary>
	public Vector3				mMenuPosition = new Vector3(-0.55f, 7f, -4.5f);
	public Vector3				mMenuRotation = new Vector3(-1f, 5.5f, 0f);

	/// <summary>
	/// In viewer mode this is added to the look-at point and subtracted again from the camera
	/// position, so it shifts where the camera looks without moving the camera itself.
	/// </summary>
	public Vector3				mTargetOffset;
	/// <summary>
	/// Pan offset for bird's-eye mode, changed by the arrow keys and the EditMove methods and added
	/// to the centroid.
	/// </summary>
	public Vector3				mTargetOffsetBE;
	/// <summary>
	/// Smoothed look-at point; the viewer and bird's-eye states share it and each eases it toward
	/// its own goal.
	/// </summary>
	public Vector3				mCurrentTarget;
	public float				mDistance = 3.0f;															// The desired distance between camera and the target
	public float				mMaxDistance = 12.0f;

	public float				xSpeed = 40;
	public float				ySpeed = 40;

	/// <summary>
	/// Pitch limits in degrees, applied through ClampAngle by StateView, Up and Down; yaw has no
	/// limit.
	/// </summary>
	public int					yMinLimit = -80;
	public int					yMaxLimit = 160;

	public float				zoomRate = 50.0f;														// the speed of zooming

	public float				panSpeed = 0.3f;
	/// <summary>
	/// Multiplied by Time.deltaTime in StateView, so at 60 fps each frame covers 5/60, about 8%, of
	/// the remaining distance gap.
	/// </summary>
	public float				zoomDampening = 5;

	/// <summary>
	/// Yaw (xDeg) and pitch (yDeg) accumulated by the input handlers and turned into a rotation by
	/// StateView.
	/// </summary>
	private float				xDeg = 0.0f;
	private float				yDeg = 0.0f;
	
	public float				mStartXDeg = 10f;
	public float				mStartYDeg = 0.0f;

	/// <summary>
	/// mDesiredDistance is the zoom goal written by input; mCurrentDistance eases toward it and is
	/// what positions the camera.
	/// </summary>
	public float				mCurrentDistance = 3f;
	public float				mDesiredDistance= 3f;
	
	private Quaternion			currentRotation;
	private Quaternion			desiredRotation;
	private Quaternion			mRotation;
	/// <summary>
	/// Smoothed camera position; Init starts it 5 units above the transform.
	/// </summary>
	public Vector3				mPosition;
	public Vector3				mPositionOffset = new Vector3(0,0,0);

	/// <summary>
	/// Floor for the camera height in viewer mode; bird's-eye mode does not apply it.
	/// </summary>
	public float				mMinHeight = -5.1f;

	private TState				mState = TState.INIT;
	
	public float				mTouchDeltaXFade = 0.8f;
	public float				mTouchDeltaYFade = 0.8f;
	private float				mTouchDeltaX = 0;
	private float				mTouchDeltaY = 0;

	/// <summary>
	/// Set by any input and cleared at the end of each view frame; while true the position snaps
	/// (Slerp with t = 1) instead of moving 70% of the way.
	/// </summary>
	protected bool				mHasInput = false;
	protected Vector2			mSpeed = Vector2.zero;

	private RxStateList			mStates;
	
	/// <summary>
	/// Touch points used by the Android pinch path; Vector2.zero means no point has been stored
	/// yet.
	/// </summary>
	private Vector2				mPrevPoint0 = Vector2.zero;
	private Vector2				mPrevPoint1 = Vector2.zero;
	/// <summary>
	/// Mask rectangles keyed by the ids from AddMaskRect, in GUI coordinates with the origin at the
	/// top left.
	/// </summary>
	private Dictionary<int, Rect>	mList = new Dictionary<int, Rect>();
	/// <summary>
	/// Only ever increases, so ids start at 1 and are not handed out again after removal.
	/// </summary>
	private int					mMaxId = 0;

	private 					bool mIsBirdsEyeViewMode = false;				// viewer or editor bird's view

	/// <summary>
	/// Viewer mode allows 0.5 more per extra target, e.g. 3 targets give 1.5 + 2 * 0.5 = 2.5;
	/// bird's-eye mode uses a fixed 3, and an empty list gives 1.0.
	/// </summary>
	public float				mMinDistance
	{
		get
		{
			return mState != TState.BIRDSEYE ? 1.5F + (GetTargetCount() - 1) * 0.5F : 3F;
		}
	}

	public float				zoomNearLimit = 1;
	public float				zoomFarLimit = 12;

	public float				zoomScreenToWorldRatio = 3;
	public float				orbitScreenToWorldRatio = 1;
	public float				twistScreenToWorldRatio = 5;

	/// <summary>
	/// Replaces the whole list; a null argument leaves it empty but still resets the distances.
	/// </summary>
	public void SetTarget(Transform pTarget)
	{
		mTarget.Clear();
		AddTarget(pTarget);
	}

	/// <summary>
	/// Up to two targets give distance 3, each further target adds 0.4, e.g. 5 targets give 3 + 3 *
	/// 0.4 = 4.2. Current and desired distance are set together, so the zoom jumps instead of
	/// easing.
	/// </summary>
	public void AddTarget(Transform pTarget)
	{
		if(pTarget != null){
			mTarget.Add(pTarget);			
		}

		if(mTarget.Count > 2){
			mDistance = 3F + (mTarget.Count - 2) * 0.4F;
			mCurrentDistance = mDistance;
			mDesiredDistance = mDistance;
			
		}else{
			mDistance = 3F;
			mCurrentDistance = mDistance;
			mDesiredDistance = mDistance;
		}
	}

	public int	GetTargetCount()
	{
		return mTarget.Count;
	}

	/// <summary>
	/// Returns false only for an empty list; if every entry is null it returns true with the origin
	/// as target.
	/// </summary>
	private bool GetNewCurrentTarget(out Vector3 pTarget)
	{
		pTarget = new Vector3(0F, 0F, 0F);
		if(mTarget.Count <= 0){
			return false;
		}else{
			int lCount = 0;
			for(int i=0;i<mTarget.Count;i++){
				if(mTarget[i] != null){
					// Running mean of the targets that still exist: targets at x = 0, 2, 4 give 0,
					// then (0*1+2)/2 = 1, then (1*2+4)/3 = 2, so one pass yields the centroid.
					pTarget = (pTarget * lCount + mTarget[i].position) / (lCount + 1);	
					lCount++;
				}
			}
			return true;
		}
	}

	void Awake()
	{
		// InitStates runs before mThis is set and already sends the state list to StateInit.
		InitStates();
		mThis = this;
	}

	void Start()
	{
		// Init deactivates the game object, so the camera stays hidden until Show is called.
		Init();
		TRxAppLayout currLayout = RxApplication.DeterminePlatformLayOut();
		if(TRxAppLayout.IPHONE == currLayout || TRxAppLayout.IPHONE3 == currLayout){
			// Either branch scales the rate by screen width relative to 960 pixels, e.g. 1920 wide
			// gives 1920 / 960 * 0.6 = 1.2, turning 50 into 60.
			zoomRate = Screen.width/960F * 0.6F  * zoomRate;
		}else{
			zoomRate = Screen.width/960F * 0.6F  * zoomRate;
		}
	}
	
	public int Update()
	{
		return 0;
	}

	void LateUpdate()
	{
		// Update functions run after every Update, so target positions moved this frame are
		// already in place.
		if (mStates != null)
			mStates.Update(Time.time);
	}

	public int OnGUI()
	{
		// The per-frame view and bird's-eye placement is registered as GUI functions and so runs
		// through this path.
		if (mStates != null)
			return mStates.OnGUI(Time.time);
		else
			return 0;
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}
	
	protected static int mScreenshotNr = 1;
	
	private float				distWeight;
	/// <summary>
	/// Pinch baseline in pixels; -1 means no baseline, and the next two-finger frame takes the
	/// current finger distance as it.
	/// </summary>
	private float 			lastf0f1Dist;
	
	/// <summary>
	/// One touch orbits and two touches pinch-zoom; any other count clears the pinch state. Touches
	/// inside a mask rectangle are ignored.
	/// </summary>
	private void UpdateIPhoneInput(ref Vector3 pTarget)
	{
		switch(Input.touchCount)
		{
			case 1:								// Rotation
			{
				Touch lTouch0 = Input.GetTouch(0);
				if(IsInTouchArea(lTouch0.position))
				{
					mHasInput = true;
					if(RxApplication.IsAndroid){
						if(mPrevPoint0 == Vector2.zero){
							mPrevPoint0 = lTouch0.position;
						}
						mPrevPoint1 = Vector2.zero;
					}
					// A single finger ends any pinch, so the next pinch starts from a fresh
					// baseline.
					lastf0f1Dist = -1F;
				
					float xOrbitSpeed = 1;
					float yOrbitSpeed = 0.3f;							// this is to compensate for iphone retina high resolution
 
					mTouchDeltaX = lTouch0.deltaPosition.x/FendaRoGUI.screenScale.x;
					mTouchDeltaY = lTouch0.deltaPosition.y/FendaRoGUI.screenScale.y;

					if(mMirror){
						// Lerp with t = 0.99 applies 99% of the change, e.g. a drag worth 10
						// degrees adds 9.9. Mirroring inverts the sign so the drag follows the
						// flipped image.
						xDeg = Mathf.Lerp(xDeg,  xDeg - mTouchDeltaX/Screen.width * xSpeed * xOrbitSpeed, 0.99f);
					}else{
						xDeg = Mathf.Lerp(xDeg,  xDeg + mTouchDeltaX/Screen.width * xSpeed * xOrbitSpeed, 0.99f);
					}
					// Pitch is not clamped here; StateView clamps it on its next run.
					yDeg -= mTouchDeltaY/Screen.height * ySpeed * yOrbitSpeed;
				}
				break;
			}

			case 2:								// Pinch
			{
			    Touch finger0 = Input.GetTouch(0);
			    Touch finger1 = Input.GetTouch(1);
				if(IsInTouchArea(finger0.position) && IsInTouchArea(finger1.position)){
					mHasInput = true;
					
					Vector2 finger0Velocity;
					Vector2 finger1Velocity;

				    // A zero deltaTime yields zero velocity, so the division is never by zero.
				    finger0Velocity = !(finger0.deltaTime > 0) ? Vector2.zero : finger0.deltaPosition / finger0.deltaTime;
				    finger1Velocity = !(finger1.deltaTime > 0) ? Vector2.zero : finger1.deltaPosition / finger1.deltaTime;

					Vector3 vFinger0 = new Vector3(finger0Velocity.x, finger0Velocity.y, 0);
					Vector3 vFinger1 = new Vector3(finger1Velocity.x, finger1Velocity.y, 0);

					float f0f1Dist = Vector3.Distance(finger0.position, finger1.position);

					if(lastf0f1Dist < 0){
						lastf0f1Dist = f0f1Dist;
					}
					
					// Off mobile the divisor is 40% of the smaller screen side, making the same
					// finger movement zoom 2.5 times as far.
					float scale = RxApplication.isMobile ? Mathf.Min(Screen.height, Screen.width):0.4F * Mathf.Min(Screen.height, Screen.width);

					if(RxApplication.IsAndroid){
						if(mPrevPoint0 == Vector2.zero){
							mPrevPoint0 = finger0.position;
						}
						if(mPrevPoint1 == Vector2.zero){
							mPrevPoint1 = finger1.position;
						}
						
						float lDelta = f0f1Dist - lastf0f1Dist;
						// A 2 pixel dead zone; the baseline moves only when it is passed, so slow
						// pinches add up until they cross it.
						if(Mathf.Abs(lDelta) > 2F){							
							if(f0f1Dist > lastf0f1Dist){
								// With zoomRate 60, deltaTime 1/60, lDelta 20 and scale 640 the
								// camera moves 1 * 20 / 640 * 6 = 0.1875 units closer.
								mDesiredDistance -= Time.deltaTime * zoomRate * (lDelta/scale) * 6F;
								
								lastf0f1Dist = f0f1Dist;
								mPrevPoint0 = finger0.position;
								mPrevPoint1 = finger1.position;
							}else if(f0f1Dist < lastf0f1Dist){
								mDesiredDistance += Time.deltaTime * zoomRate * (-lDelta/scale) * 6F;
								
								lastf0f1Dist = f0f1Dist;
								mPrevPoint0 = finger0.position;
								mPrevPoint1 = finger1.position;
							}							
						}
					}else{							// this is for iPhone
						// Zooms only while both fingers move in roughly opposite directions (dot
						// below -0.7, more than about 134 degrees apart), so a two-finger drag one
						// way does not zoom.
						if(finger0.phase == TouchPhase.Moved && finger1.phase == TouchPhase.Moved){

							Vector3 v0Norm = vFinger0.normalized;
							Vector3 v1Norm = vFinger1.normalized;
							float lDot = Vector3.Dot(v0Norm, v1Norm);
							
							if(lDot < -0.7F){
								float lDelta = f0f1Dist - lastf0f1Dist;
								if(Mathf.Abs(lDelta) > 2F){
									if(f0f1Dist > lastf0f1Dist){
										mDesiredDistance -= (Time.deltaTime * zoomRate * ((f0f1Dist - lastf0f1Dist)/scale)) * 6;
										lastf0f1Dist = f0f1Dist;
									}else if(f0f1Dist < lastf0f1Dist){
										mDesiredDistance += Time.deltaTime * zoomRate * ((lastf0f1Dist - f0f1Dist) /scale) * 6;
										lastf0f1Dist = f0f1Dist;
									}							
								}
							}
						}				
					}
				}
				break;
			}
			// No touches or three or more: forget the Android points and the pinch baseline.
			default:
				if(RxApplication.IsAndroid){
					mPrevPoint0 = Vector2.zero;
					mPrevPoint1 = Vector2.zero;
				}
				lastf0f1Dist = -1F;
				break;
		}
	}

	/// <summary>
	/// Returns the new id, or -1 when there is no list.
	/// </summary>
	public int	AddMaskRect(Rect pRect)
	{
		if(mList != null){
			mMaxId++;
			mList[mMaxId] = pRect;
			return mMaxId;
		}
		return -1;
	}

	/// <summary>
	/// Unknown ids are ignored.
	/// </summary>
	public void	RemoveMaskRect(int pId)
	{
		if(mList != null && mList.ContainsKey(pId)){
			mList.Remove(pId);
		}
	}

	public void	ClearMaskRects()
	{
		if(mList != null){
			mList.Clear();
		}
	}

	/// <summary>
	/// Unlike removal, an unknown id is logged as an error and nothing is stored.
	/// </summary>
	public void UpdateMaskRect(int pId, Rect pRect)
	{
		if(mList != null){
			if(mList.ContainsKey(pId) == true){
				mList[pId] = pRect;
			}else{
				Debug.LogError("Update Invalid RectId: " + pId + ", list Count=" + mList.Count);
			}
		}
	}
	
	private bool IsInTouchArea(Vector2 pPosition)
	{
		// Screen positions have their origin at the bottom left, so y is flipped to match the GUI
		// rectangles; any hit returns false and the input is dropped.
		Vector2 lPos = new Vector2(pPosition.x, Screen.height - pPosition.y);
		
		foreach(KeyValuePair<int, Rect> lPair in mList){
			if(lPair.Value.Contains(lPos) == true)
				return false;
		}
		return true;
	}
	
	private void UpdateWebplayerInput(ref Vector3 pTarget)
	{
		// Holding the left button over a mask leaves the whole handler, keys and wheel included.
		if(Input.GetMouseButton(0)){		
			if(!IsInTouchArea(new Vector2(Input.mousePosition.x, Input.mousePosition.y))){
				return;
			}
		}

		// Middle button with LeftAlt and LeftControl zooms; LeftAlt alone orbits. Zoom steps scale
		// with the current distance, so they feel the same near and far.
		if(Input.GetMouseButton(2) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl)){			// cam zoom (designers prefer this)
			mHasInput = true;
			mDesiredDistance -= Input.GetAxis("Mouse Y") * Time.deltaTime * zoomRate * 0.125F * Mathf.Abs(mDesiredDistance);
		}else if(Input.GetKey(KeyCode.LeftAlt)){							// cam orbit
			mHasInput = true;
			if(mMirror){
				xDeg -= Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			}else{
				xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			}
			yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
		}
	
		// Arrow keys turn at xSpeed * 0.5, 20 degrees per second with xSpeed 40; Z and A pitch at
		// ySpeed * 0.2, 8 degrees per second.
		if(Input.GetKey (KeyCode.LeftArrow)) {
			mHasInput = true;
			xDeg += Time.deltaTime * xSpeed * 0.5f;
		}
		if(Input.GetKey (KeyCode.RightArrow)) {
			mHasInput = true;
			xDeg -= Time.deltaTime * xSpeed * 0.5f;
		}
		if(Input.GetKey (KeyCode.Z)) {
			mHasInput = true;
			yDeg -= Time.deltaTime * ySpeed * 0.2f;
		}
		if (Input.GetKey (KeyCode.A)) {
			mHasInput = true;
			yDeg += Time.deltaTime * ySpeed * 0.2f;
		}
		// Each second moves zoomRate * 0.1 of the current distance, e.g. with zoomRate 60 about
		// 10% per frame at 60 fps.
		if (Input.GetKey (KeyCode.UpArrow)) {
			mHasInput = true;
			mDesiredDistance -= Time.deltaTime * zoomRate * Mathf.Abs(mDesiredDistance) * 0.1f;	
		}
		if (Input.GetKey (KeyCode.DownArrow)) {
			mHasInput = true;
			mDesiredDistance += Time.deltaTime * zoomRate * Mathf.Abs(mDesiredDistance) * 0.1f;				
		}

		mDesiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(mDesiredDistance);			// zoom with mouse wheel
	}

	/// <summary>
	/// The same mouse zoom and orbit as viewer mode, but arrow keys pan mTargetOffsetBE at xSpeed *
	/// 0.01, 0.4 units per second with xSpeed 40, and Z and A only flag input. No mask check is
	/// made here.
	/// </summary>
	private void UpdateWebplayerBEInput(ref Vector3 pTarget)
	{
		if(Input.GetMouseButton(2) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl)){			// cam zoom (designers prefer this)
			mHasInput = true;
			mDesiredDistance -= Input.GetAxis("Mouse Y") * Time.deltaTime * zoomRate * 0.125F * Mathf.Abs(mDesiredDistance);
		}else if(Input.GetKey(KeyCode.LeftAlt)){							// cam orbit
			mHasInput = true;
			if(mMirror){
				xDeg -= Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			}else{
				xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			}
			yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
		}

		float speedFactor = 0.01f;

		if(Input.GetKey (KeyCode.LeftArrow)) {
			mHasInput = true;
			if(mMirror){
				mTargetOffsetBE.x += Time.deltaTime * (xSpeed * speedFactor);
			}else{
				mTargetOffsetBE.x -= Time.deltaTime * (xSpeed * speedFactor);
			}
		}

		if(Input.GetKey (KeyCode.RightArrow)) {
			mHasInput = true;
			if(!mMirror){
				mTargetOffsetBE.x += Time.deltaTime * (xSpeed * speedFactor);
			}else{
				mTargetOffsetBE.x -= Time.deltaTime * (xSpeed * speedFactor);
			}
		}


		if(Input.GetKey (KeyCode.Z)) {
			mHasInput = true;
		}
		if (Input.GetKey (KeyCode.A)) {
			mHasInput = true;
		}
		
		if (Input.GetKey (KeyCode.UpArrow)) {
			mHasInput = true;
			mTargetOffsetBE.z += Time.deltaTime * (xSpeed * speedFactor);
		}
		if (Input.GetKey (KeyCode.DownArrow)) {
			mHasInput = true;
			mTargetOffsetBE.z -= Time.deltaTime * (xSpeed * speedFactor);
		}
		
		mDesiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(mDesiredDistance);			// zoom with mouse wheel
	}

	private void UpdateCameraWithInput(ref Vector3 pTarget)
	{
		// Editor, web player and Windows builds use mouse and keyboard; every other platform uses
		// touch.
		if(RxApplication.IsEditor || RxApplication.IsWebPlayer || RxApplication.IsWindowsExe){
			UpdateWebplayerInput(ref pTarget);
		}else{
			UpdateIPhoneInput(ref pTarget);
		}
	}

	private void UpdateCameraBEWithInput(ref Vector3 pTarget)
	{
		if(RxApplication.IsEditor || RxApplication.IsWebPlayer || RxApplication.IsWindowsExe){
			UpdateWebplayerBEInput(ref pTarget);
		}else{
			// Touch in bird's-eye mode shares the viewer handler; StateBirdView ignores xDeg and
			// yDeg, so only the pinch zoom changes the view.
			UpdateIPhoneInput(ref pTarget);
		}
	}

	// Use this for initialization
	public void Init() 
	{
		// Repeats StateInit's camera setup so mirroring starts switched off, then stores the start
		// pose and angles.
		mCamera = (Camera)gameObject.GetComponentInChildren(typeof(Camera));
		
		mCamera.ResetWorldToCameraMatrix();
		GL.SetRevertBackfacing(false);
		
		RxApplication.SetCamera(this);
		
		mPosition = transform.position;
		mPosition.y += 5f;

		mRotation = transform.rotation;
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;

		xDeg = mStartXDeg;
		yDeg = mStartYDeg;
		
		mSpeed = Vector2.zero;				// Clear input speed
		
		// While inactive the object gets no LateUpdate or OnGUI calls, so the state list does not
		// advance until Show reactivates it.
		gameObject.SetActive(false);
	}

	public void			Show()
	{
		// Only sets the TState used by mMinDistance; the state list is not changed here.
		mState = mIsBirdsEyeViewMode ? TState.BIRDSEYE : TState.VIEWER;
		if(!gameObject.activeSelf){
			gameObject.SetActive(true);
		}
	}

	public void			Hide()
	{
		mState = TState.WAIT;
		if(gameObject.activeSelf){
			gameObject.SetActive(false);
		}
	}

	public bool			BirdsEyeView{
		get { return mIsBirdsEyeViewMode; }
	}


	public void			ToggleBirdsEyeView()
	{
		// If the camera is visible, Show refreshes the TState; the state list then enters the
		// matching view state.
		mIsBirdsEyeViewMode = !mIsBirdsEyeViewMode;
		if(gameObject.activeSelf){
			Show();
		}
		if(mIsBirdsEyeViewMode){
			SetStateBirdView();
		}else{
			SetStateView();
		}
	}

	public float		Zoom
	{
		// Maps the desired distance onto 0..1, e.g. min 1.5, max 12 and distance 6.75 give 0.5.
		// The setter does not clamp; the view states do.
		get { return (mDesiredDistance - mMinDistance)/(mMaxDistance - mMinDistance); }
		set {  mHasInput = true; mDesiredDistance = value * (mMaxDistance - mMinDistance) + mMinDistance; }
	}

	/// <summary>
	/// pRepeatDuration does not enter the computation; the step matches the Up arrow key.
	/// </summary>
	public void ZoomIn(float pRepeatDuration)
	{
		mHasInput = true;
		mDesiredDistance -= Time.deltaTime * zoomRate * Mathf.Abs(mDesiredDistance) * 0.1f;
	}

	public void ZoomOut(float pRepeatDuration)
	{
		mHasInput = true;
		mDesiredDistance += Time.deltaTime * zoomRate * Mathf.Abs(mDesiredDistance) * 0.1f;
	}

	public void Up()
	{
		// In bird's-eye mode this pans forward; otherwise it raises the pitch at 8 degrees per
		// second and clamps it at once.
		if(mIsBirdsEyeViewMode){
			EditMoveUp();
		}else{
			mHasInput = true;
			yDeg += Time.deltaTime * ySpeed * 0.2f;
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
		}
	}

	public void Down()
	{
		if(mIsBirdsEyeViewMode){
			EditMoveDown();
		}else{
			mHasInput = true;
			yDeg -= Time.deltaTime * ySpeed * 0.2f;
			yDeg = ClampAngle (yDeg, yMinLimit, yMaxLimit);		
		}
	}

	public void HandleLeftRight(bool pLeft)
	{
		mHasInput = true;
		if(pLeft){
			xDeg += Time.deltaTime * xSpeed * 0.5f;
		}else{
			xDeg -= Time.deltaTime * xSpeed * 0.5f;
		}
	}
	
	public void Left()
	{
		if(mIsBirdsEyeViewMode){
			EditMoveLeft();
		}else{
			// Mirroring swaps the turn direction so the screen image still moves the way the
			// button shows.
			HandleLeftRight(!mMirror);
		}
	}

	public void Right()
	{
		if(mIsBirdsEyeViewMode){
			EditMoveRight();
		}else{
			HandleLeftRight(mMirror);
		}
	}

	public void EditMoveUp()
	{
		mHasInput = true;
		// Pans at xSpeed * mEditBtnAccel, 0.4 units per second with the defaults.
		mTargetOffsetBE.z += Time.deltaTime * (xSpeed * mEditBtnAccel);
	}

	public void EditMoveDown()
	{
		mHasInput = true;
		mTargetOffsetBE.z -= Time.deltaTime * (xSpeed * mEditBtnAccel);
	}

	public void EditMoveLeft()
	{
		if(mMirror){
			mTargetOffsetBE.x += Time.deltaTime * (xSpeed * mEditBtnAccel);
		}else{
			mTargetOffsetBE.x -= Time.deltaTime * (xSpeed * mEditBtnAccel);
		}
	}

	public void EditMoveRight()
	{
		mHasInput = true;
		if(!mMirror){
			mTargetOffsetBE.x += Time.deltaTime * (xSpeed * mEditBtnAccel);
		}else{
			mTargetOffsetBE.x -= Time.deltaTime * (xSpeed * mEditBtnAccel);
		}
	}

	/// <summary>
	/// Wraps once by 360 before clamping, e.g. 400 becomes 40 and -370 becomes -10, both within the
	/// default -80..160.
	/// </summary>
	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
			
		if (angle > 360F)
			angle -= 360F;
		
		return Mathf.Clamp (angle, min, max);
	}

	private static float mEditBtnAccel = 0.01f;

	/// <summary>
	/// Created at the screen size of the first screenshot and reused after that.
	/// </summary>
	Texture2D					mSaveScreenTexture = null;
	
	
	/// <summary>
	/// Copies the current screen pixels into the cached texture, encodes them as PNG and writes
	/// them to the path; an exception from the file stream leaves the method without returning.
	/// </summary>
	public bool SaveAlphaScreenShot(string	pFileNameStr) 
	{	
		int lWidth = Screen.width;
		int lHeight = Screen.height;
		
		if(mSaveScreenTexture == null){
			mSaveScreenTexture = new Texture2D(lWidth, lHeight, TextureFormat.ARGB32, false);	
		}
		
		mSaveScreenTexture.ReadPixels(new Rect(0, 0, lWidth, lHeight), 0, 0);
		mSaveScreenTexture.Apply();
		
		byte[] bytes = mSaveScreenTexture.EncodeToPNG();
		
		System.IO.FileStream file = new System.IO.FileStream(pFileNameStr, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
		if(file != null){		
			file.Write(bytes, 0, bytes.Length);
			file.Close();
			return true;
		}
		Debug.Log("Error : couldnt open file:" + pFileNameStr);
		return false;
	}

	

	public			bool mMirror = false;
	
	public void		ToggleMirror()
	{
		mMirror = !mMirror;
	}

	public void		SetMirror(bool pBool)
	{
		mMirror = pBool;
	}

	public void HandleMirror()
	{
		Camera lCamera = mCamera;
		
		// Restores the normal matrix first, so the negation below never builds up over frames.
		lCamera.ResetWorldToCameraMatrix();
		
		// Flipping one axis reverses triangle winding, so backface handling is inverted to keep
		// front faces drawn.
		GL.SetRevertBackfacing(mMirror);
		
		if(mMirror){
			Matrix4x4 matrix = lCamera.worldToCameraMatrix;
			// Negating the first row flips camera-space x, mirroring the image left to right.
			matrix.m00 *= -1.0f;
			matrix.m01 *= -1.0f;
			matrix.m02 *= -1.0f;
			matrix.m03 *= -1.0f;
			
			lCamera.worldToCameraMatrix = matrix;
		}
	}

	/// <summary>
	/// Tracks viewer or bird's-eye mode for mMinDistance; Show and Hide set it, and it is separate
	/// from the named states in mStates.
	/// </summary>
	private enum TState
	{
		INIT = 0,
		VIEWER,
		BIRDSEYE,
		WAIT,
		COUNT,
	};
	
											// --------------------------------------------------------- State	
	private List<string>		mStateHistory = new List<string>();
	/// <summary>
	/// Repeats Init's camera setup, then moves on with Next.
	/// </summary>
	public int					StateInit(RxState pState, float pTime)
	{
		mCamera = (Camera)gameObject.GetComponentInChildren(typeof(Camera));
		
		mCamera.ResetWorldToCameraMatrix();
		GL.SetRevertBackfacing(false);
		
		RxApplication.SetCamera(this);
		
		pState.Next();
		return 0;
	}

	/// <summary>
	/// A value of zero or less makes StateMoveAtoB fall back to StateIdle.
	/// </summary>
	private float 				mMoveAToBDuration = -1F;
	private GameObject			mPointA = null;
	private GameObject			mPointB = null;
	/// <summary>
	/// State entered when a scripted move finishes; if empty the move advances with Next.
	/// </summary>
	private string				mEndMoveAtoBStateStr = "StateIdle";
	public int					StateMoveAtoB(RxState pState, float pTime)
	{
		if(mPointA == null || mPointB == null || mCamera == null || mMoveAToBDuration <= 0F){
			pState.Goto("StateIdle");
			return 0;
		}

		// Progress is time in the state over the duration, e.g. 0.5 s of a 2 s move gives 0.25;
		// both Slerps clamp t to 1.
		float lElapsedPct = pState.GetTimeActive()/mMoveAToBDuration;

		// Vector3.Slerp treats the positions as directions from the world origin, so the path
		// curves around the origin instead of running straight.
		mCamera.transform.position = Vector3.Slerp(mPointA.transform.position, mPointB.transform.position, lElapsedPct);
		mCamera.transform.rotation = Quaternion.Slerp(mPointA.transform.rotation, mPointB.transform.rotation, lElapsedPct);

		if(lElapsedPct >= 1F || mPointA == mPointB){
			if(!string.IsNullOrEmpty(mEndMoveAtoBStateStr)){
				mStates.Goto(mEndMoveAtoBStateStr);
			}else{
				pState.Next();
			}
		}
		
		return 0;
	}	

	public int StateIdleStart(RxState pState, float pTime)
	{
		// Puts this transform at the menu pose; scripted moves change only the child camera.
		transform.position = mMenuPosition;
		transform.localEulerAngles = mMenuRotation;
		
		Debug.Log("StateIdleStart");
		pState.Next();
		return 0;
	}

	public int StateIdle(RxState pState, float pTime)
	{
		return 0;
	}
	
	public int StateNOP(RxState pState, float pTime)
	{
		return 0;
	}

	public int StateDebugRect(RxState pState, float pTime)
	{
		return 0;
	}

	public int StatePop(RxState pState, float pTime)
	{
		// Jumps to the most recent history entry and removes it, or advances with Next when the
		// history is empty.
		if(mStateHistory.Count > 0){
			string lGotoStateStr = mStateHistory[mStateHistory.Count - 1];
			mStateHistory.Remove(lGotoStateStr);
			mStates.Goto(lGotoStateStr);
		}else{
			mStates.Next();
		}
		
		return 0;
	}
	
	public int StateInitView(RxState pState, float pTime)
	{		
		Vector3 lTarget = new Vector3();
		// With no targets it returns without Next, so it retries every frame until a target
		// exists.
		if(GetNewCurrentTarget(out lTarget) == false){
			return 0;
		}
		
		mCurrentTarget = lTarget + mTargetOffset;				// target vector for camera target tracking
		
		lTarget = mCurrentTarget;
		
		// Entering viewer mode resets the angles, so the camera starts at yaw 0 and pitch 0.
		xDeg = 0F;
		yDeg = 0F;
		
		desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
		currentRotation = transform.rotation;
		mRotation = desiredRotation;

		mDesiredDistance = Mathf.Clamp(mDesiredDistance, mMinDistance, mMaxDistance);
		mCurrentDistance = mDesiredDistance;
		
		// mTargetOffset cancels out, leaving the centroid minus forward times distance, e.g.
		// centroid at the origin, identity rotation and distance 3 give (0, 0, -3), plus
		// mPositionOffset.
		Vector3 position = lTarget - ((mRotation * Vector3.forward * mCurrentDistance + mTargetOffset)) + (mPositionOffset);
		if(position.y < mMinHeight){
			position.y = mMinHeight;
		}
		mPosition = Vector3.Slerp(mPosition, position, mHasInput ? 1F : 0.7f);
		transform.position = mPosition;
		
		transform.LookAt(mCurrentTarget, Vector3.up);
		
		mHasInput = false;

		pState.Next();
		return 0;
	}

	public int StateView(RxState pState, float pTime)
	{
		Vector3 lTarget = new Vector3();
		if(GetNewCurrentTarget(out lTarget) == false){
			return 0;
		}
		
		// Moves 20% of the way toward the offset centroid each frame, so target changes are
		// followed smoothly.
		mCurrentTarget = Vector3.Slerp(mCurrentTarget, lTarget + mTargetOffset, 0.2f);				// target vector for camera target tracking
		
		lTarget = mCurrentTarget;
		
		UpdateCameraWithInput(ref lTarget);
		
		yDeg = ClampAngle (yDeg, yMinLimit, yMaxLimit);
		desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
		currentRotation = transform.rotation;
		// currentRotation comes from the transform after the previous frame's LookAt, so the orbit
		// eases from where the camera actually looks.
		mRotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.2f);

		mDesiredDistance = Mathf.Clamp(mDesiredDistance, mMinDistance, mMaxDistance);
		// Eases only while the gap exceeds 0.05, e.g. 3 toward 5 with deltaTime 1/60 gives 3 + 2 *
		// 5/60 ≈ 3.17; a gap under 0.05 is left as it is.
		mCurrentDistance = Mathf.Abs(mCurrentDistance - mDesiredDistance) > 0.05f ? Mathf.Lerp(mCurrentDistance, mDesiredDistance, Time.deltaTime * zoomDampening) : mCurrentDistance;
		
		Vector3 position = lTarget - ((mRotation * Vector3.forward * mCurrentDistance + mTargetOffset)) + (mPositionOffset);
		if(position.y < mMinHeight){
			position.y = mMinHeight;
		}
		
		mPosition = Vector3.Slerp(mPosition, position, mHasInput ? 1F : 0.7f);
		
		transform.position = mPosition;
		
		transform.LookAt(mCurrentTarget, Vector3.up);
		
		// Runs after the transform is placed, so the mirrored matrix is built from this frame's
		// pose.
		HandleMirror();
		
		mHasInput = false;
		return 0;
	}

	public int StateBirdView(RxState pState, float pTime)
	{
		Vector3 lTarget = new Vector3();
		if(GetNewCurrentTarget(out lTarget) == false){
			return 0;
		}

		// The Slerp is skipped once the look-at point already matches the goal.
		mCurrentTarget = Mathf.Approximately((mCurrentTarget - (lTarget + mTargetOffsetBE)).magnitude, 0) ?
			mCurrentTarget : Vector3.Slerp(mCurrentTarget, lTarget + mTargetOffsetBE, 0.2f);				// target vector for camera target tracking
		
		lTarget = mCurrentTarget;

		UpdateCameraBEWithInput(ref lTarget);
		
		mDesiredDistance = Mathf.Clamp(mDesiredDistance, mMinDistance, mMaxDistance);
		// Eases 20% per frame and snaps to the goal once within 0.05.
		mCurrentDistance = Mathf.Abs(mCurrentDistance - mDesiredDistance) > 0.05f ? Mathf.Lerp(mCurrentDistance, mDesiredDistance, 0.2f) : mDesiredDistance;
		
		// The camera sits straight above the target at the current distance, with no rotation,
		// orbit or height floor.
		mPosition = lTarget + new Vector3(0F, mCurrentDistance, 0F);
		
		transform.position = mPosition;
		
		transform.LookAt(lTarget, Vector3.up);
		
		HandleMirror();
		
		mHasInput = false;
		
		return 0;
	}

	public void InitStates()
	{
		// Each name gets an update function and, optionally, a GUI function. Viewer mode runs
		// StateInitView once on entry and StateView as GUI in both of its steps; bird's-eye mode
		// only has the GUI step.
		mStates = new RxStateList("RxCamera");
		mStates.Add("StateInit", new RxState.UpdateFunc(StateInit));
		mStates.Add("StateIdle", new RxState.UpdateFunc(StateIdleStart));
		mStates.Add("StateIdle.1", new RxState.UpdateFunc(StateIdle));
		
		mStates.Add("StateMoveAtoB", new RxState.UpdateFunc(StateMoveAtoB));
		mStates.Add("StateMoveAtoB.1", new RxState.UpdateFunc(StatePop));
		
		mStates.Add("StateView", new RxState.UpdateFunc(StateInitView), new RxState.OnGUIFunc(StateView));
		mStates.Add("StateView.1", new RxState.UpdateFunc(StateNOP), new RxState.OnGUIFunc(StateView));
		
		mStates.Add("StateBirdView", new RxState.UpdateFunc(StateNOP), new RxState.OnGUIFunc(StateBirdView));
		
		mStates.Goto("StateInit");
	}
	
	public void SetStateIdle()
	{
		mStates.Goto("StateIdle");
	}

	public void SetStateView()
	{
		mIsBirdsEyeViewMode = false;
		mStates.Goto("StateView");
	}

	public void SetStateBirdView()
	{
		mStates.Goto("StateBirdView");
	}

	public void ScriptMoveAtoB(GameObject pA, GameObject pB, float pDuration)
	{
		// The move ends in StateIdle, which puts this transform back at the menu pose.
		ScriptMoveAtoB(pA, pB, pDuration, "StateIdle");
	}
	
	public void ScriptMovetoB(GameObject pB, float pDuration)
	{
		ScriptMovetoB(pB, pDuration, "StateIdle");
	}

	public void ScriptMoveAtoB(GameObject pA, GameObject pB, float pDuration, string pEndStateStr)
	{
		mEndMoveAtoBStateStr = pEndStateStr;
		
		// While a move is running, the new move starts from the camera's current object; since
		// that object is the one being moved, each frame's Slerp starts from the pose the previous
		// frame left.
		if(string.Compare(mStates.GetCurrentState(), "statemoveatob", true) != 0){
			if(pA == null){
				// A missing endpoint is replaced by the other one; with both missing, nothing
				// starts.
				pA = pB;
			}
			if(pB == null){
				pB = pA;
			}
			
			if(pA == null || pB == null){
				return;
			}
			
			mPointA = pA;
			mMoveAToBDuration = pDuration;
		}else{
			mPointA = mCamera.gameObject;
			mMoveAToBDuration = pDuration;
		}
		
		mPointB = pB;
					
		mStates.Goto("StateMoveAtoB");
	}

	public void ScriptMovetoB(GameObject pB, float pDuration, string pEndStateStr)
	{
		mEndMoveAtoBStateStr = pEndStateStr;

		// Outside a running move, a null target becomes the camera itself, giving a zero-length
		// move that ends on its first frame.
		if(string.Compare(mStates.GetCurrentState(), "statemoveatob", true) != 0){
			if(pB == null){
				pB = mCamera.gameObject;
			}

		}
  
		mPointA = mCamera.gameObject;
		mPointB = pB;
		mMoveAToBDuration = pDuration;
		
		mStates.Goto("StateMoveAtoB");
	}
	
	public void ScriptSetToObject(GameObject pA)
	{
		if(pA != null){
			// Copies the object's pose onto the child camera at once.
			mCamera.transform.position = pA.transform.position;
			mCamera.transform.rotation = pA.transform.rotation;
		}
		
		string lStateStr = mStates.GetCurrentState();
		if(lStateStr != null){
			switch(lStateStr){
				// Viewer and bird's-eye states keep running; any other state is replaced by
				// StateIdle, which resets this transform to the menu pose.
				case "StateView":
				case "StateView.1":
				case "StateBirdView":
					return;
			}
		}
		
		mStates.Goto("StateIdle");
	}
}
