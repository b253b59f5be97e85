/*
 * Stands in visually for another ball object. SetSphere takes the ball, turns off its renderer and
 * snaps this transform onto it. Each LateUpdate then copies the ball's position plus
 * mAdjustVector, can hold back implausible jumps, and spins this transform so it looks like it is
 * rolling. mState picks the mode: 0 means parked out of view by Hide, 1 means following. Start
 * begins parked with no ball.
 */
using UnityEngine;

public class RxBallUpdater : MonoBehaviour
{
    public GameObject mBallObject;
    public string mBallStr
    {
        get { return ( mBallObject != null )? mBallObject.name : string.Empty; }
    }
    public Vector3 mOldBallPosition = new Vector3();
    public Vector3 mBallPosition = new Vector3();
    /// <summary>
    /// Displacement of this transform over the latest frame; its direction sets the rolling axis.
    /// </summary>
    public Vector3 mDiff = new Vector3();
    public Vector3 mAdjustVector = new Vector3();

    /// <summary>
    /// Accumulated roll angle in degrees, kept in the range [0, 360).
    /// </summary>
    public float mCounter2; 
    public int mCounter;
    public int mState;
    private float mPrevTime;
    private float mSpeed;


    // Use this for initialization
    void Start ()
    {
        SetSphere( null );
    }

    public void SetSphere( GameObject pSphere )
    {
        mBallObject = pSphere;

        if( mBallObject == null ){
            Hide();
            return;
        }

        // The source ball is hidden so that only this object is drawn in its place.
        mBallObject.renderer.enabled = false;
        Show();
    }

    public void SetScale( float pScale )
    {
        if( pScale <= 0f )
        {
            return;
        }
        // A scale of 0.5 becomes a uniform 1.391; a zero or negative scale leaves the old scale in
        // place.
        pScale *= 2.782f;
        transform.localScale = new Vector3( pScale, pScale, pScale );
    }

    public void Hide()
    {
        // Parks the object far below the scene instead of disabling it, so LateUpdate keeps
        // running.
        transform.position = new Vector3( 0f, -200f, 0f );
        mState = 0;
    }

    public void Show()
    {
        if( mBallObject == null ){
            Hide();
        }else{
            mBallPosition = mBallObject.transform.position;
            transform.position = mBallPosition;
        }
        // State 1 is set even with no ball; the next LateUpdate then finds the ball missing and
        // calls Hide, which drops back to 0.
        mState = 1;
    }

    void LateUpdate ()
    {
        Vector3 lDiff;
        Vector3 lOrg;
        float lOldBallSpeed;
        float lBallSpeed;
        float lMaxSpeed;

        switch( mState ){
        case 0:
            break;
        case 1:
            if( mBallObject != null ){
                mOldBallPosition = mBallPosition;
                Vector3 pos = mBallObject.transform.position;

                // jitter control
                if( RxMoveHandler2.mThis != null && RxMoveHandler2.mThis.mCapBallPositionJitter && Time.time > mPrevTime ){
                    // transform.position still carries mAdjustVector, so this measures the jump
                    // from the displayed spot. For example, 1 unit since the previous LateUpdate
                    // 0.016 s ago gives 62.5, above the default limit of 50.
                    lDiff = pos -  transform.position;
                    lOldBallSpeed = lDiff.magnitude / ( Time.time - mPrevTime );
                    lMaxSpeed = 50f;
                    switch( RxMoveHandler2.mThis.mId ){
                    case 182:
                    case 194:
                    case 195:
                    case 201:
                    case 203:
                    case 204:
                    case 205:
                    case 209:
                        lMaxSpeed = 40f;
                        break;
                    case 188:
                        lMaxSpeed = 30f;
                        break;
                    default:
                        break;
                    }
                    if( lOldBallSpeed > lMaxSpeed || pos.y < 0f ){
                        // Subtracting mAdjustVector here means the add below leaves the follower
                        // where it was, ignoring the jump or a ball below y = 0.
                        pos = transform.position - mAdjustVector;
                    }
                }
                transform.position = pos + mAdjustVector;
                mBallPosition = transform.position;

                // calc ball counter
                lDiff = mBallPosition - mOldBallPosition;
                lBallSpeed = mDiff.magnitude;
                mDiff = lDiff;
                mCounter = 0;
                lBallSpeed = mDiff.magnitude;

                // Lerp with 0.9 keeps 90% of this frame's speed and 10% of the old one, a light
                // smoothing. The result is turned back into a per-frame distance and capped at 10.
                mSpeed = Mathf.Lerp( mSpeed, lBallSpeed / Time.deltaTime, 0.9f );
                lBallSpeed = mSpeed * Time.deltaTime;
                if( Mathf.Abs( lBallSpeed ) > 10f ) {
                    lBallSpeed = 10f;
                }
                if( lBallSpeed > 0.005f )
                {
                    transform.up = new Vector3( 0f, 1f, 0f );
                    lOrg = mDiff.normalized;
                    transform.forward = lOrg;
                    lOrg = transform.right;

                    // Forward was just reset to the travel direction, so the full accumulated
                    // angle is applied each frame; moving 0.1 units adds 48 degrees.
                    mCounter2 += ( 60f * 8f ) * lBallSpeed;
                    mCounter2 %= 360f;
                    transform.RotateAround( mBallPosition, transform.right, mCounter2 );
                }

            }else{
                Hide();
            }
            break;
        }
        // Recorded in every state, so the jitter rate after a hidden period is measured over the
        // last frame only.
        mPrevTime = Time.time;
    }

    void OnGUI ()
    {
    }
}
