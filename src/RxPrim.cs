/*
 * Builds a flat, textured line mesh at run time. Callers add quads for segments and arcs, and fans
 * for discs, into parallel lists. BuildMesh then copies the lists into a Unity Mesh. Start sets up
 * the MeshRenderer and MeshFilter, wraps them in an RxMeshRenderer, and creates an RxPrimObject
 * that Update drives each frame to load the texture and add the geometry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxPrim : MonoBehaviour
{
    RxMeshRenderer mRenderer;

    Mesh mMesh;

    Vector3[] mVertices;
    Vector3[] mNormals;
    Vector2[] mUVs;
    int[] mTriangles;
	
	RxPrimObject mObject;
	
    
	#region 'list data containers'
    /// <summary>
    /// Parallel lists: the vertex, normal and UV at one index describe one vertex, and
    /// mTriangleList holds vertex indices in groups of three.
    /// </summary>
    private List<Vector3> mVertexList = new List<Vector3>();
    private List<Vector3> mNormalList = new List<Vector3>();
    private List<Vector2> mUVList = new List<Vector2>();
    private List<int> mTriangleList = new List<int>();
	#endregion
	#region 'public fields'
	
	private float mRepeat = 5f;
	public float mRatio = 0.5f;
	
	public Boolean mLeftSide = true ;
	
	#endregion
	#region 'build mapping'
	#region 'MonoBehaviour Methods'
	void Start()
    {
		// mRatio and mLeftSide are read only here, so changing them later does not change the
		// field layout.
		mObject = new RxPrimObject(this, mRatio, mLeftSide);
		MeshRenderer lMeshRenderer = gameObject.GetComponent<MeshRenderer>();
        if(lMeshRenderer == null)
        {
            gameObject.AddComponent<MeshRenderer>();
            lMeshRenderer = GetComponent<MeshRenderer>();
        }

        MeshFilter lMeshFilter = GetComponent<MeshFilter>();
        if (lMeshFilter == null)
        {
            gameObject.AddComponent<MeshFilter>();
            lMeshFilter = GetComponent<MeshFilter>();
        }
		
        switch (RxApplication.DeterminePlatformLayOut())
        {
			// On iPhone layouts the material is also tinted white at 0.95 alpha. Every layout uses
			// the transparent diffuse shader.
			case TRxAppLayout.IPHONE:
            case TRxAppLayout.IPHONE3:
					lMeshRenderer.castShadows = false;
					lMeshRenderer.material.shader = Shader.Find("Transparent/Diffuse");
					lMeshRenderer.material.color = Color.white;
                lMeshRenderer.material.color = new Color(1f, 1f, 1f, .95f);
				break;
            default:
					lMeshRenderer.material.shader = Shader.Find("Transparent/Diffuse");
					break;
        }

        mRenderer = new RxMeshRenderer(lMeshRenderer, lMeshFilter);
        mMesh = new Mesh();
        mRenderer.SetMesh(mMesh);
		
		lMeshRenderer.castShadows = false;
		
		mObject.Start();
	}
 


   #endregion	
    #region 'building custom mesh'
    /// <summary>
    /// Clears only the lists; the mesh keeps its last build until BuildMesh runs again.
    /// </summary>
    public void ResetMesh()
    {
        mVertexList.Clear();
        mNormalList.Clear();
        mUVList.Clear();
        mTriangleList.Clear();
    }
    public void AddLine(float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth)
    {
        AddLine(pZ, pFromX, pFromY, pToX, pToY, pWidth, new Vector3(0, 1, 0));
    }
    /// <summary>
    /// Adds one quad that extends pWidth to each side of the segment. pZ becomes the world height,
    /// and the From/To Y values become world z. The side vector is the cross product of the segment
    /// direction with pNormal. For example, from (0,0) to (0,10) with the default up normal gives
    /// side (-1,0,0), so the corners lie at x = ±pWidth. A zero-length segment gives a zero side
    /// vector, which collapses the quad.
    /// </summary>
    public void AddLine(float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth, Vector3 pNormal)
    {
        Vector3 lFrom = new Vector3(pFromX,pZ,pFromY);
        Vector3 lTo = new Vector3(pToX, pZ, pToY);
        Vector3 lVec1 = lTo - lFrom;
        Vector3 lVec2 = pNormal;
        Vector3 lVec3 = Vector3.Cross((lVec1).normalized, lVec2);
        float lUVLength = mRepeat * lVec1.magnitude;
        int lIndex = mVertexList.Count;
        AddVertex(lFrom - lVec3 * pWidth, lVec2, new Vector2(0,0));
        AddVertex(lFrom + lVec3 * pWidth, lVec2, new Vector2(1,0));
        AddVertex(lTo + lVec3 * pWidth, lVec2, new Vector2(1, lUVLength));
        AddVertex(lTo - lVec3 * pWidth, lVec2, new Vector2(0,lUVLength));
        // lIndex is the vertex count before the four corners were added, so these indices address
        // this quad.
        AddTriangle(lIndex, lIndex + 1, lIndex + 2);
        AddTriangle(lIndex, lIndex + 2, lIndex + 3);
    }
    public void AddLineChunk(float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth)
    {
        AddLineChunk(pZ, pFromX, pFromY, pToX, pToY, pWidth, new Vector3(0, 1, 0));
    }
    /// <summary>
    /// Continues the quad added just before it. The start edge reuses the last two vertices, which
    /// are the previous end corners, in the same minus-side and plus-side order as AddLine. Only
    /// the far end is computed, so pFromX and pFromY only set the direction. At least two vertices
    /// must already be in the list, or the index lookup throws.
    /// </summary>
    public void AddLineChunk(float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth, Vector3 pNormal)
    {
        Vector3 lFrom = new Vector3(pFromX, pZ, pFromY);
        Vector3 lTo = new Vector3(pToX, pZ, pToY);
        Vector3 lVec1 = lTo - lFrom;
        Vector3 lVec2 = pNormal;
        Vector3 lVec3 = Vector3.Cross((lVec1).normalized, lVec2);
        float lUVLength = mRepeat * lVec1.magnitude;
        int lIndex = mVertexList.Count;
        AddVertex(mVertexList[lIndex - 1], lVec2, new Vector2(0, 0));
        AddVertex(mVertexList[lIndex - 2], lVec2, new Vector2(1, 0));
        AddVertex(lTo + lVec3 * pWidth, lVec2, new Vector2(1, lUVLength));
        AddVertex(lTo - lVec3 * pWidth, lVec2, new Vector2(0, lUVLength));
        AddTriangle(lIndex, lIndex + 1, lIndex + 2);
        AddTriangle(lIndex, lIndex + 2, lIndex + 3);
    }
    /// <summary>
    /// Draws an arc as a chain of segments of pi/20 radians each. The first segment uses AddLine
    /// and the rest use AddLineChunk, so neighbouring segments share edge vertices. pRadStart and
    /// pRadEnd are fractions of a turn, and angle 0 points along +z from the centre.
    /// </summary>
    public void AddHollowCircle(Vector3 pCenter, float pRadius, float pWidth, float pRadStart, float pRadEnd)
    {
        float vPI = 3.141596f;
        float lA = pRadStart * vPI * 2;
        float lB = vPI / 20;
        float lX1 = pCenter.x + Mathf.Sin(lA) * pRadius;
        float lY1 = pCenter.z + Mathf.Cos(lA) * pRadius;
        float lX2 = pCenter.x + Mathf.Sin(lA + lB) * pRadius;
        float lY2 = pCenter.z + Mathf.Cos(lA + lB) * pRadius;
        
        AddLine(pCenter.y, lX1, lY1, lX2,lY2, pWidth);
        // The loop goes on while the start of the next segment stays within pRadEnd, so the last
        // segment can reach up to one step past it.
        while (lA + lB <= pRadEnd * vPI * 2)
        {
            lA += lB;
            lX1 = pCenter.x + Mathf.Sin(lA) * pRadius;
            lY1 = pCenter.z + Mathf.Cos(lA) * pRadius;
            lX2 = pCenter.x + Mathf.Sin(lA + lB) * pRadius;
            lY2 = pCenter.z + Mathf.Cos(lA + lB) * pRadius;
            AddLineChunk(pCenter.y, lX1, lY1, lX2, lY2, pWidth);
        }
    }
    public void AddVertex(Vector3 pVertex, Vector3 pNormal, float pU, float pV)
    {
        mVertexList.Add(pVertex);
        mUVList.Add(new Vector2(pU, pV));
        mNormalList.Add(pNormal);
    }
    public void AddVertex(Vector3 pVertex, Vector3 pNormal, Vector2 pUV)
    {
        mVertexList.Add(pVertex);
        mUVList.Add(pUV);
        mNormalList.Add(pNormal);
    }
    public void AddTriangle(int pV0, int pV1, int pV2)
    {
        mTriangleList.Add(pV0);
        mTriangleList.Add(pV1);
        mTriangleList.Add(pV2);
    }
    /// <summary>
    /// Adds a filled disc as a triangle fan around a centre vertex, stepping pi/20 radians. Rim
    /// vertices lie at angles from pRadStart up to, but not including, pRadEnd, both given as
    /// fractions of a turn. UVs map the disc onto a square of side pTextureSize, with the centre at
    /// half of it.
    /// </summary>
    public void AddCircle(Vector3 pCenter, float pRadius, float pRadStart, float pRadEnd, float pTextureSize)
    {
        float vPI = 3.141596f;
        float lA = pRadStart * vPI * 2;
        float lB = vPI / 20;
        Vector3 lNormal = new Vector3(0, 1, 0);
        int lStart = mVertexList.Count;
        AddVertex(pCenter, lNormal, (0.5f * pTextureSize), (0.5f * pTextureSize));
        while (lA < pRadEnd * vPI * 2)
        {
            Vector3 lPoint = new Vector3(pCenter.x + Mathf.Sin(lA) * pRadius, pCenter.y, pCenter.z + Mathf.Cos(lA) * pRadius);
            AddVertex(lPoint, lNormal, (1 + Mathf.Sin(lA))*0.5f * pTextureSize, (1 + Mathf.Cos(lA)) * 0.5f * pTextureSize);
            // The test counts the whole list. Each triangle joins the centre, the vertex before
            // the new one and the new vertex.
            if (mVertexList.Count > 2) AddTriangle(lStart, mVertexList.Count - 2, mVertexList.Count - 1);
            lA += lB;
        }
    }

    public void BuildMesh()
    {
        // The normal array is sized from the vertex count. The two always match because every
        // AddVertex adds to both lists.
        mVertices = new Vector3[mVertexList.Count];
        int lIndex = 0;
        foreach (Vector3 mVert in mVertexList)
        {
            mVertices[lIndex++] = mVert;
        }
        lIndex = 0;
        mUVs = new Vector2[mUVList.Count];
        foreach (Vector2 mUV in mUVList)
        {
            mUVs[lIndex++] = mUV;
        }
        lIndex = 0;
        mTriangles = new int[mTriangleList.Count];
        foreach (int mTri in mTriangleList)
        {
            mTriangles[lIndex++] = mTri;
        }
        lIndex = 0;
        mNormals = new Vector3[mVertexList.Count];
        foreach (Vector3 mNor in mNormalList)
        {
            mNormals[lIndex++] = mNor;
        }
        // Cleared first, so triangles of an earlier, larger build never index past the new vertices.
        mMesh.Clear();
        mMesh.vertices = mVertices;
        mMesh.uv = mUVs;
        mMesh.normals = mNormals;
        mMesh.triangles = mTriangles;
        mMesh.Optimize();
    }

    /// <summary>
    /// Returns false and changes nothing when the asset manager has no such texture; RxPrimObject
    /// calls this every frame until it returns true. Layouts other than iPhone also put
    /// "grass-detail" in the "_Detail" slot.
    /// </summary>
    public bool SetTexture(string pTextureNameStr, string pExtensionStr)
    {
        Texture lTexture = RxAssetManager.GetTexture(pTextureNameStr, pExtensionStr);
        if (lTexture)
        {
            switch (RxApplication.DeterminePlatformLayOut())
            {
                case TRxAppLayout.IPHONE:
                case TRxAppLayout.IPHONE3:
					mRenderer.SetMaterialTexture(0, lTexture);
                        return true;
                default:	
						mRenderer.SetMaterialTexture(0, lTexture);
                        mRenderer.SetMaterialTexture("_Detail", RxAssets.GetTexture("grass-detail"));
                        return true;
            }
        }
        return false;
    }
	
	#region 'local callbacks'
    /// <summary>
    /// mObject is null until Start has run.
    /// </summary>
    void Update()
    {		
		if(mObject != null){
			mObject.Update();
		}
	}
	
	void OnMouseOver(){
		}
	#endregion	
	#endregion
	#endregion
}
