/*
 * Drives a one-time setup of an RxBoarding mesh as a small state machine stepped from the parent's
 * Update. It waits for the application to report it is ready, then retries setting the billboard
 * texture every frame until that succeeds. Finally it adds four boards and builds the mesh once.
 */
using UnityEngine;

public class RxBoardingObject
{
    private RxBoarding mParent;
    private bool mInit;

    private int mState;

    public float mWidth = 38f;
    public float mHeight = 54f;

    public RxBoardingObject( RxBoarding pParent, float pWidth, float pHeight )
    {
        mParent = pParent;
        mInit = true;

        mWidth  = pWidth;
        mHeight = pHeight;
    }

    /// <summary>
    /// Defaults to the same 38 by 54 size as the fields.
    /// </summary>
    public RxBoardingObject( RxBoarding pParent ) : this( pParent, 38f, 54f )
    {
    }

    public void Start()
    {

    }

    public void Update()
    {
        if( !mInit )
        {
            return;
        }
        switch( mState )
        {
        case 0:
            if( RxApplication.InitOk() )
            {
                mState++;
            }
            break;
        case 1:
            if( mParent.SetTexture( RxApplication.mBillboardReplaceStr + "2", RxApplication.mBillboardReplaceExtensionStr ) )
            {
                mState++;
            }
            break;
        case 2:
            BuildBoardingMesh( mWidth, mHeight );
            mParent.BuildMesh();
            // Moving to state 3, which has no case, leaves the object idle, so the mesh is built
            // only once.
            mState++;
            break;

        }
    }

    private void BuildBoardingMesh( float pWidth, float pHeight )
    {
        // Each board is a vertical strip: lWidth is applied above and below height lZ, so it spans
        // y from about -0.36 to 1.24.
        float lWidth = 0.8f;
        float lZ = lWidth / 2f + 0.0425f;
        float lHeight = -pHeight;

        // The four strips trace a rectangle 2*pWidth by 2*pHeight centered on the origin, 76 by
        // 108 at the defaults, each with its normal facing the center.
        mParent.AddLine( lZ, pWidth, lHeight, -pWidth, lHeight, lWidth, new Vector3( 0f, 0f, 1f ), 0.125f );
        mParent.AddLine( lZ, -pWidth, -lHeight, pWidth, -lHeight, lWidth, new Vector3( 0f, 0f, -1f ), 0.125f );
        mParent.AddLine( lZ, -pWidth, lHeight, -pWidth, -lHeight, lWidth, new Vector3( 1f, 0f, 0f ), 0.125f );
        mParent.AddLine( lZ, pWidth, -lHeight, pWidth, lHeight, lWidth, new Vector3( -1f, 0f, 0f ), 0.125f );
    }

    public void LateUpdate()
    {
        if( !mInit )
        {
            return;
        }
    }

    public void HandleGUI()
    {
        if( !mInit )
        {
            return;
        }
    }
}
