/*
 * Builds a custom mesh from line strips, circular arcs and filled circle sectors. The Add methods
 * append vertices, UVs, normals and triangle indices to growing lists, and BuildMesh copies them
 * into the Mesh created in Start. An RxBoardingObject created at construction is ticked from
 * Update and decides when the texture is set and the geometry is added and built. Start must
 * therefore run before BuildMesh, which needs mMesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxBoarding : MonoBehaviour
{
	public RxMeshRenderer mRenderer;

	private Mesh mMesh;
	private Vector3[] mVertices;
	private Vector3[] mNormals;
	private Vector2[] mUVs;
	private int[] mTriangles;
	private List<Vector3> mVertexList = new List<Vector3>();
	private List<Vector3> mNormalList = new List<Vector3>();
	private List<Vector2> mUVList = new List<Vector2>();
	private List<int> mTriangleList = new List<int>();

	private RxBoardingObject mObject;

	public float mWidth  = 38f;
	public float mHeight = 54f;

	public RxBoarding() : base()
	{
		// Runs at construction, before the Inspector values are applied; Start hands the applied
		// size on.
		mObject = new RxBoardingObject( this, mWidth, mHeight );
	}

	void Start()
	{
		// The renderer and filter are created when absent, so the component works on a bare
		// GameObject.
		MeshRenderer lRenderer = gameObject.GetComponent<MeshRenderer>();
		if( lRenderer == null )
		{
			gameObject.AddComponent<MeshRenderer>();
			lRenderer = GetComponent<MeshRenderer>();
		}
		lRenderer.material.shader = Shader.Find( "Diffuse" );
		lRenderer.material.color = Color.white;
		lRenderer.material.color = new Color( 1f, 1f, 1f, 1f );
		MeshFilter lMeshFilter = GetComponent<MeshFilter>();
		if( lMeshFilter == null )
		{
			gameObject.AddComponent<MeshFilter>();
			lMeshFilter = GetComponent<MeshFilter>();
		}
		mRenderer = new RxMeshRenderer( lRenderer, lMeshFilter );

		mMesh = new Mesh();

		mRenderer.SetMesh( mMesh );

		// Hands the Inspector-applied size to the helper before it builds anything.
		mObject.mWidth = mWidth;
		mObject.mHeight = mHeight;
		mObject.Start();
	}

	public void AddLine( float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth )
	{
		AddLine( pZ, pFromX, pFromY, pToX, pToY, pWidth, new Vector3( 0f, 1f, 0f ), 1f );
	}

	public void AddLine( float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth, Vector3 pNormal, float pTextureSize )
	{
		// Plane coordinates map to X and Z; pZ becomes the height on Y.
		Vector3 lFrom = new Vector3( pFromX, pZ, pFromY );
		Vector3 lTo = new Vector3( pToX, pZ, pToY );
		Vector3 lDir = lTo - lFrom;
		Vector3 lNormal = pNormal;
		// The side offset is perpendicular to both the line and the normal, and pWidth is applied
		// on each side, so the strip is twice pWidth across. With the default up normal the strip
		// lies flat.
		Vector3 lVertical = Vector3.Cross( lDir.normalized, lNormal );
		// U runs along the strip, scaled by pTextureSize: a 76-unit line at 0.125 spans u from 0
		// to 9.5.
		float lSize = lDir.magnitude * pTextureSize;

		int lCount = mVertexList.Count;
		// The vertex order from-left, from-right, to-right, to-left is what AddLineChunk relies on
		// when it reuses the last two vertices.
		AddVertex( lFrom - lVertical * pWidth, lNormal, new Vector2( 0f, 0f ) );
		AddVertex( lFrom + lVertical * pWidth, lNormal, new Vector2( 0f, 1f ) );
		AddVertex( lTo + lVertical * pWidth, lNormal, new Vector2( lSize, 1f ) );
		AddVertex( lTo - lVertical * pWidth, lNormal, new Vector2( lSize, 0f ) );
		AddTriangle( lCount, lCount+1, lCount+2 );
		AddTriangle( lCount, lCount+2, lCount+3 );
	}

	public void AddLineChunk( float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth )
	{
		AddLineChunk( pZ, pFromX, pFromY, pToX, pToY, pWidth, new Vector3( 0f, 1f, 0f ) );
	}

	public void AddLineChunk( float pZ, float pFromX, float pFromY, float pToX, float pToY, float pWidth, Vector3 pNormal )
	{
		Vector3 lFrom = new Vector3( pFromX, pZ, pFromY );
		Vector3 lTo = new Vector3( pToX, pZ, pToY );
		Vector3 lDir = lTo - lFrom;
		Vector3 lNormal = pNormal;
		Vector3 lVertical = Vector3.Cross( lDir.normalized, lNormal );
		float lSize = lDir.magnitude;

		int lCount = mVertexList.Count;
		// Reuses the previous quad's end edge (its fourth, then third vertex) as this quad's
		// start, so consecutive segments share corners. At least two vertices must already exist,
		// or the index is out of range.
		AddVertex( mVertexList[lCount-1], lNormal, new Vector2( 0f, 0f ) );
		AddVertex( mVertexList[lCount-2], lNormal, new Vector2( 0f, 1f ) );
		AddVertex( lTo + lVertical * pWidth, lNormal, new Vector2( lSize, 1f ) );
		AddVertex( lTo - lVertical * pWidth, lNormal, new Vector2( lSize, 0f ) );
		AddTriangle( lCount, lCount+1, lCount+2 );
		AddTriangle( lCount, lCount+2, lCount+3 );
	}

	public void AddHollowCircle( Vector3 pCenter, float pRadius, float pWidth, float pRadStart, float pRadEnd )
	{
		float lPI = 3.141596f;
		// pRadStart and pRadEnd are fractions of a full turn. The step of pi/20 gives 40 segments
		// per full circle, so 0 to 0.25 yields about ten segments.
		float lRad = pRadStart * lPI * 2f;
		float lChunkStep = lPI / 20f;
		// Angles go through sin for X and cos for Z, so angle 0 points along +Z from the center.
		float lBaseX = pCenter.x + Mathf.Sin( lRad ) * pRadius;
		float lBaseY = pCenter.z + Mathf.Cos( lRad ) * pRadius;
		float lNextX = pCenter.x + Mathf.Sin( lRad + lChunkStep ) * pRadius;
		float lNextY = pCenter.z + Mathf.Cos( lRad + lChunkStep ) * pRadius;

		// The first segment is a full AddLine so that the chunks after it have a start edge to
		// join.
		AddLine( pCenter.y, lBaseX, lBaseY, lNextX, lNextY, pWidth );
		while( lRad + lChunkStep <= pRadEnd * lPI * 2f )
		{
			lRad += lChunkStep;
			lBaseX = pCenter.x + Mathf.Sin( lRad ) * pRadius;
			lBaseY = pCenter.z + Mathf.Cos( lRad ) * pRadius;
			lNextX = pCenter.x + Mathf.Sin( lRad + lChunkStep ) * pRadius;
			lNextY = pCenter.z + Mathf.Cos( lRad + lChunkStep ) * pRadius;
			AddLineChunk( pCenter.y, lBaseX, lBaseY, lNextX, lNextY, pWidth );
		}
	}

	public void AddVertex( Vector3 pVertex, Vector3 pNormal, float pU, float pV )
	{
		Vector2 lUV = new Vector2( pU, pV );
		mVertexList.Add( pVertex );
		mUVList.Add( lUV );
		mNormalList.Add( pNormal );
	}

	public void AddVertex( Vector3 pVertex, Vector3 pNormal, Vector2 pUV )
	{
		mVertexList.Add( pVertex );
		mUVList.Add( pUV );
		mNormalList.Add( pNormal );
	}

	public void AddTriangle( int pV0, int pV1, int pV2 )
	{
		mTriangleList.Add( pV0 );
		mTriangleList.Add( pV1 );
		mTriangleList.Add( pV2 );
	}

	public void AddCircle( Vector3 pCenter, float pRadius, float pRadStart, float pRadEnd, float pTextureSize )
	{
		float lPI = 3.141596f;
		float lRadStart = pRadStart * lPI * 2f;
		float lChunkStep = lPI / 20f;
		Vector3 lNormal = new Vector3( 0f, 1f, 0f );

		// Index of the fan's center vertex, recorded before it is added.
		int lCenterVertex = mVertexList.Count;
		AddVertex( pCenter, lNormal, 0.5f * pTextureSize, 0.5f * pTextureSize );


		float lOutRad = lRadStart;
		while( lOutRad < pRadEnd * lPI * 2f )
		{
			Vector3 lVertex = new Vector3( pCenter.x + Mathf.Sin( lOutRad ) * pRadius, pCenter.y, pCenter.z + Mathf.Cos( lOutRad ) * pRadius );
			// Maps the unit circle into a square of side pTextureSize, with the center vertex at
			// its middle.
			AddVertex( lVertex, lNormal, ( 1f + Mathf.Sin( lOutRad ) ) * 0.5f * pTextureSize, ( 1f + Mathf.Cos( lOutRad ) ) * 0.5f * pTextureSize );
			// With an empty builder, this skips the first rim vertex, which has no neighbor yet.
			// Each later rim vertex forms a fan triangle with the center and the previous rim
			// vertex.
			if( mVertexList.Count > 2 )
			{
				AddTriangle( lCenterVertex, mVertexList.Count - 2, mVertexList.Count - 1 );
			}
			lOutRad += lChunkStep;
		}
	}

	public void BuildMesh()
	{
		// The lists are not cleared, so each call re-uploads all geometry added so far.
		mVertices = new Vector3[ mVertexList.Count ];
		int lIndex = 0;
		foreach( Vector3 lVertex in mVertexList )
		{
			mVertices[ lIndex++ ] = lVertex;
		}

		lIndex = 0;
		mUVs = new Vector2[ mUVList.Count ];
		foreach( Vector2 lUV in mUVList )
		{
			mUVs[ lIndex++ ] = lUV;
		}

		lIndex = 0;
		mTriangles = new int[ mTriangleList.Count ];
		foreach( int lTriangle in mTriangleList )
		{
			mTriangles[ lIndex++ ] = lTriangle;
		}

		lIndex = 0;
		mNormals = new Vector3[ mVertexList.Count ];
		foreach( Vector3 lNormal in mNormalList )
		{
			mNormals[ lIndex++ ] = lNormal;
		}
		// Vertices go in before triangles, since Unity checks triangle indices against the current
		// vertex count.
		mMesh.vertices = mVertices;
		mMesh.uv = mUVs;
		mMesh.normals = mNormals;
		mMesh.triangles = mTriangles;
		mMesh.Optimize();
	}

	public bool SetTexture( string pTextureNameStr, string pExtensionStr )
	{
		Texture lTexture = RxAssetManager.GetTexture( pTextureNameStr, pExtensionStr );
		if( lTexture != null )
		{
			// Returns false when the texture is not available yet, which lets the caller try again
			// on a later frame.
			mRenderer.SetMaterialTexture( 0, lTexture );
			return true;
		}
		return false;

	}

    void Update()
    {
		mObject.Update();
    }

    void OnMouseOver()
    {
	}
}
