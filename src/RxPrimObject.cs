/*
 * Drives a one-time build of soccer field line markings on its RxPrim. Update waits until the line
 * texture loads, then calls BuildSoccerField once and asks the RxPrim to build the mesh. mRatio
 * and mLeftSide choose between the whole field and one part of it. After that the state machine
 * stays idle.
 */
using UnityEngine;

public class RxPrimObject
{
    private RxPrim mParent;

    private bool mInit = false;
    /// <summary>
    /// 0 means waiting for the texture, 1 means building the geometry and 2 means finished.
    /// </summary>
    private int mState = 0;

	private float mRatio = 0.5f;

	private bool mLeftSide = true;

    public RxPrimObject(RxPrim pParent, float pRatio, bool pLeftSide)
    {
        mParent = pParent;
        mInit = true;
		
		mRatio = pRatio;
		mLeftSide = pLeftSide;
    }

    public void Start()
    {
    }

	public void Update()
    {
        if(!mInit)
        {
            return;
        }

        switch (mState)
        {
            case 0:
                if (mParent.SetTexture("linev", ".jpg"))
                {
                    mState++;
                }
                break;
            case 1:
					
				// Field half-extents of 35 by 49.8. ResetMesh is not called first, so these lines
				// are added to whatever the lists already hold.
				BuildSoccerField(35f, 49.8f, mRatio, mLeftSide);
				
				mParent.BuildMesh();
				
				mState++;
				
                break;
        }
    }
	
	//para voet veld x = 70 y = 45 (result of layout calculation in illustrator
	//pWidth corresponds with 'x' field , pHeight corresponds with 'y' field 
	
	void BuildSoccerField(float pWidth, float pHeight, float pRatio, bool pLeftSideFlag){

		// pWidth and pHeight are half-extents: the outline spans -pWidth to pWidth along world x
		// and -pHeight to pHeight along world z. Each line extends 0.085 to each side, so it is
		// 0.17 wide.
		var lHeightOffSet = -0.04525f; 
		var lCenterHeightOffSet = -0.04505f; 
		var lCenterOffSet = -0.04545f;
		var lWidth = 0.085f;

		// Box positions scale from a 70 by 45 layout; e.g. pHeight 49.8 gives 49.8*28.5/45 =
		// 31.54, and pWidth 35 gives 35*39.3/70 = 19.65.
		var lGoalLineY = pHeight * 28.5f / 45f;
		var lGoalLineX = pWidth * 39.3f / 70f;

		// Only a ratio of exactly 1 draws the whole field. Any other value draws one side with
		// lines ending at x = pRatio*pWidth, e.g. 0.5*35 = 17.5, so the left part spans -35 to
		// 17.5.
		if(pRatio == 1f)
		{
			// outside line
			mParent.AddLine(lHeightOffSet, -pWidth, -pHeight, -pWidth, pHeight, lWidth);
			mParent.AddLine(lHeightOffSet, pWidth, -pHeight, pWidth, pHeight, lWidth);
			mParent.AddLine(lHeightOffSet, pWidth, -pHeight, -pWidth, -pHeight, lWidth);
			mParent.AddLine(lHeightOffSet, pWidth, pHeight, -pWidth, pHeight, lWidth);
			// middle line           
			mParent.AddLine(lHeightOffSet, pWidth, 0, -pWidth, 0, lWidth);        
			// goal line
			mParent.AddLine(lHeightOffSet, -lGoalLineX, lGoalLineY, lGoalLineX, lGoalLineY, lWidth);
			mParent.AddLine(lHeightOffSet, -lGoalLineX, -lGoalLineY, lGoalLineX, -lGoalLineY, lWidth);
			mParent.AddLine(lHeightOffSet, lGoalLineX, -lGoalLineY, lGoalLineX, -pHeight, lWidth);
			mParent.AddLine(lHeightOffSet, lGoalLineX, lGoalLineY, lGoalLineX, pHeight, lWidth);
		}
		else
        {
			if(pLeftSideFlag){
				// left outside
				mParent.AddLine(lHeightOffSet, -pWidth, -pHeight, -pWidth, pHeight, lWidth);
				mParent.AddLine(lHeightOffSet, pRatio*pWidth, -pHeight, -pWidth, -pHeight, lWidth);
				mParent.AddLine(lHeightOffSet, pRatio*pWidth, pHeight, -pWidth, pHeight, lWidth);
				// middle line           
				mParent.AddLine(lHeightOffSet, pRatio*pWidth, 0, -pWidth, 0, lWidth);        
				// goal line
				mParent.AddLine(lHeightOffSet, -lGoalLineX, lGoalLineY, pRatio*pWidth, lGoalLineY, lWidth);
				mParent.AddLine(lHeightOffSet, -lGoalLineX, -lGoalLineY, pRatio*pWidth, -lGoalLineY, lWidth);
			}
			else{
				// right side 
				mParent.AddLine(lHeightOffSet, pWidth, -pHeight, pWidth, pHeight, lWidth);
				mParent.AddLine(lHeightOffSet, pWidth, -pHeight, pRatio*pWidth, -pHeight, lWidth);
				mParent.AddLine(lHeightOffSet, pWidth, pHeight, pRatio*pWidth, pHeight, lWidth);
				// middle line           
				mParent.AddLine(lHeightOffSet, pWidth, 0, pRatio*pWidth, 0, lWidth);        
				// goal line
				mParent.AddLine(lHeightOffSet, lGoalLineX, -lGoalLineY, lGoalLineX, -pHeight, lWidth);
				mParent.AddLine(lHeightOffSet, lGoalLineX, lGoalLineY, lGoalLineX, pHeight, lWidth);
				mParent.AddLine(lHeightOffSet, pRatio*pWidth, lGoalLineY, lGoalLineX, lGoalLineY, lWidth);
				mParent.AddLine(lHeightOffSet, pRatio*pWidth, -lGoalLineY, lGoalLineX, -lGoalLineY, lWidth);
				// The right side returns here, so the boxes, circles and spots below are drawn
				// only for the whole field and the left side.
				return;
			}
			
		}

		// first box
		mParent.AddLine(lHeightOffSet, -lGoalLineX, -lGoalLineY, -lGoalLineX, -pHeight, lWidth);
		mParent.AddLine(lHeightOffSet, -lGoalLineX, lGoalLineY, -lGoalLineX, pHeight, lWidth);
		
		// A full circle of radius 10 at the centre. The two arcs below are centred at z =
		// ±(pHeight - 12.322223), e.g. ±37.48 for pHeight 49.8. Their ranges 0.35 to 0.64 and 0.85
		// to 1.14 of a turn each face the middle of the field.
		mParent.AddHollowCircle(new Vector3(0, lCenterHeightOffSet, 0), 10f, lWidth, 0f, 1f);

		var lGoalLineYOffset = 12.322223f;
		
		mParent.AddHollowCircle(new Vector3(0, lCenterHeightOffSet, (pHeight - lGoalLineYOffset)), 10f, lWidth, 0.35f, 0.64f);
		mParent.AddHollowCircle(new Vector3(0, lCenterHeightOffSet, (-pHeight + lGoalLineYOffset)), 10f, lWidth, 0.85f, 1.14f);
		// Small discs of radius 0.25 at the centre and at both arc centres; the last argument
		// scales their UVs.
		mParent.AddCircle(new Vector3(0, lCenterOffSet, 0), 0.25f, 0f, 1f, 1f);
		mParent.AddCircle(new Vector3(0,lCenterOffSet, (-pHeight + lGoalLineYOffset)), 0.25f, 0f, 1f, 1.5f);
		mParent.AddCircle(new Vector3(0,lCenterOffSet, (pHeight - lGoalLineYOffset)), 0.25f, 0f, 1f, 1.5f);

		// e.g. 49.8*39.5/45 = 43.71 and 35*25.8/70 = 12.9.
		var lOuterBoxY = pHeight * 39.5f / 45f;
		var lOuterBoxX = pWidth * 25.8f / 70f;
		
		mParent.AddLine(lHeightOffSet, -lOuterBoxX, lOuterBoxY, lOuterBoxX, lOuterBoxY, lWidth);
		mParent.AddLine(lHeightOffSet,-lOuterBoxX, -lOuterBoxY, lOuterBoxX, -lOuterBoxY, lWidth);
		mParent.AddLine(lHeightOffSet, -lOuterBoxX, -lOuterBoxY, -lOuterBoxX, -pHeight, lWidth);
		mParent.AddLine(lHeightOffSet,lOuterBoxX, -lOuterBoxY, lOuterBoxX, -pHeight, lWidth);
		mParent.AddLine(lHeightOffSet,-lOuterBoxX, lOuterBoxY, -lOuterBoxX, pHeight, lWidth);
		mParent.AddLine(lHeightOffSet,lOuterBoxX, lOuterBoxY, lOuterBoxX, pHeight, lWidth);
		
	}
	
	
	
	public void LateUpdate()
    {
        if(!mInit)
        {
            return;
        }
    }

    public void HandleGUI()
    {
        if(!mInit)
        {
            return;
        }
    }
}
