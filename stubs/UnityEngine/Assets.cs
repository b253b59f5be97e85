// Stand-in of the Unity engine (UnityEngine): textures (size, pixels, PNG encoding), audio,
// materials, meshes, renderers, lights, the camera's projection and legacy animation. What a GPU
// would do (drawing, shaders, shadows) is a no-op.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }
	public enum FilterMode { Bilinear = 1 }
	public enum TextureWrapMode { Repeat }
	public enum SkinQuality { Bone1 = 1 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopAll = 4 }

	public class Texture : Object
	{
		internal int mWidth, mHeight;
		public virtual int width { get { return mWidth; } }
		public virtual int height { get { return mHeight; } }
		/// <summary>
		/// anisoLevel, filterMode, mipMapBias and wrapMode are only stored here, since nothing
		/// samples the texture; Unity applies them when the texture is drawn.
		/// </summary>
		public int anisoLevel { get; set; }
		public FilterMode filterMode { get; set; }
		public float mipMapBias { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;

		/// <summary>
		/// The format and mipmap arguments are ignored: every pixel is a Color in one array of
		/// width times height, with no mip levels. Unity allocates storage in the given format,
		/// with a mip chain when one is asked for.
		/// </summary>
		public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipmap)
		{
			mWidth = pWidth;
			mHeight = pHeight;
			mPixels = new Color[pWidth * pHeight];
		}

		/// The size is read from the PNG or JPEG header; the pixels stay blank.
		internal static Texture2D FromBytes(byte[] pData, string pNameStr)
		{
			int w = 0, h = 0;
			if (pData.Length >= 24 && pData[0] == 0x89 && pData[1] == 'P' && pData[2] == 'N' && pData[3] == 'G')
			{
				w = BigEndian(pData, 16);
				h = BigEndian(pData, 20);
			}
			else if (pData.Length > 4 && pData[0] == 0xFF && pData[1] == 0xD8)
			{
				for (int i = 2; i + 9 < pData.Length;)
				{
					if (pData[i] != 0xFF) { i++; continue; }
					byte lMarker = pData[i + 1];
					int lLength = (pData[i + 2] << 8) | pData[i + 3];
					if (lMarker >= 0xC0 && lMarker <= 0xCF && lMarker != 0xC4 && lMarker != 0xC8 && lMarker != 0xCC)
					{
						h = (pData[i + 5] << 8) | pData[i + 6];
						w = (pData[i + 7] << 8) | pData[i + 8];
						break;
					}
					i += 2 + lLength;
				}
			}
			if (w <= 0 || h <= 0) { return null; }
			Texture2D lTexture = new Texture2D(w, h, TextureFormat.ARGB32, false);
			lTexture.name = pNameStr;
			return lTexture;
		}

		static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		internal override void OnCloned() { mPixels = (Color[])mPixels.Clone(); }

		public void SetPixel(int x, int y, Color pColor)
		{
			if (x >= 0 && y >= 0 && x < mWidth && y < mHeight) { mPixels[y * mWidth + x] = pColor; }
		}

		/// <summary>
		/// Does nothing here, because SetPixel already writes the array that EncodeToPNG reads; in
		/// Unity, SetPixel changes only a CPU copy until Apply uploads it to the GPU.
		/// </summary>
		public void Apply() { }

		/// Reads the screen, which nothing draws on here: the pixels read black.
		public void ReadPixels(Rect pSource, int pDestX, int pDestY)
		{
			for (int y = 0; y < (int)pSource.height; y++)
				for (int x = 0; x < (int)pSource.width; x++)
					SetPixel(pDestX + x, pDestY + y, Color.black);
		}

		/// A real PNG (8-bit RGBA), rows from the top.
		public byte[] EncodeToPNG()
		{
			MemoryStream lRaw = new MemoryStream();
			for (int y = mHeight - 1; y >= 0; y--)
			{
				lRaw.WriteByte(0);
				for (int x = 0; x < mWidth; x++)
				{
					Color c = mPixels[y * mWidth + x];
					lRaw.WriteByte(ToByte(c.r)); lRaw.WriteByte(ToByte(c.g)); lRaw.WriteByte(ToByte(c.b)); lRaw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream lZipped = new MemoryStream();
			using (ZLibStream lZip = new ZLibStream(lZipped, CompressionLevel.Optimal, true)) { lRaw.WriteTo(lZip); }
			MemoryStream lPng = new MemoryStream();
			lPng.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] lHeader = new byte[13];
			PutBigEndian(lHeader, 0, mWidth);
			PutBigEndian(lHeader, 4, mHeight);
			lHeader[8] = 8; lHeader[9] = 6;
			WriteChunk(lPng, "IHDR", lHeader);
			WriteChunk(lPng, "IDAT", lZipped.ToArray());
			WriteChunk(lPng, "IEND", new byte[0]);
			return lPng.ToArray();
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		static void PutBigEndian(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		static void WriteChunk(Stream pStream, string pType, byte[] pData)
		{
			byte[] lLength = new byte[4];
			PutBigEndian(lLength, 0, pData.Length);
			pStream.Write(lLength, 0, 4);
			byte[] lBody = new byte[4 + pData.Length];
			for (int i = 0; i < 4; i++) { lBody[i] = (byte)pType[i]; }
			Array.Copy(pData, 0, lBody, 4, pData.Length);
			pStream.Write(lBody, 0, lBody.Length);
			uint lCrc = 0xFFFFFFFF;
			foreach (byte b in lBody)
			{
				lCrc ^= b;
				for (int k = 0; k < 8; k++) { lCrc = (lCrc & 1) != 0 ? 0xEDB88320 ^ (lCrc >> 1) : lCrc >> 1; }
			}
			byte[] lCrcBytes = new byte[4];
			PutBigEndian(lCrcBytes, 0, (int)~lCrc);
			pStream.Write(lCrcBytes, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int pWidth, int pHeight, int pDepth)
		{
			mWidth = pWidth;
			mHeight = pHeight;
		}
		/// <summary>
		/// Always answers true without making anything; Unity creates the GPU render target and
		/// returns whether that worked.
		/// </summary>
		public bool Create() { return true; }
	}

	/// The length comes from a WAV header where the data has one, else 0.
	public class AudioClip : Object
	{
		internal float mLength;

		internal static AudioClip FromBytes(byte[] pData, string pNameStr)
		{
			AudioClip lClip = new AudioClip();
			lClip.name = pNameStr;
			if (pData.Length >= 44 && pData[0] == 'R' && pData[1] == 'I' && pData[2] == 'F' && pData[3] == 'F')
			{
				int lByteRate = BitConverter.ToInt32(pData, 28);
				for (int i = 12; i + 8 <= pData.Length;)
				{
					int lSize = BitConverter.ToInt32(pData, i + 4);
					if (pData[i] == 'd' && pData[i + 1] == 'a' && pData[i + 2] == 't' && pData[i + 3] == 'a')
					{
						if (lByteRate > 0) { lClip.mLength = Math.Min(lSize, pData.Length - i - 8) / (float)lByteRate; }
						break;
					}
					i += 8 + lSize + (lSize & 1);
				}
			}
			return lClip;
		}
	}

	public class AudioSource : Behaviour
	{
		float mEnd = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool ignoreListenerVolume { get; set; }
		public bool isPlaying { get { return mEnd >= 0 && Time.time < mEnd; } }
		/// <summary>
		/// No sound is made, and volume and ignoreListenerVolume have no effect: Play only records
		/// the Time.time at which the clip's length runs out, and isPlaying compares against it,
		/// whereas Unity plays the audio. A null clip or a length of 0 leaves isPlaying false at
		/// once.
		/// </summary>
		public void Play() { mEnd = clip == null ? -1 : Time.time + clip.mLength; }
		public void Stop() { mEnd = -1; }
	}

	/// <summary>
	/// Find below never gives null; Unity's gives null for a shader it cannot find.
	/// </summary>
	public class Shader : Object
	{
		/// Any name is a shader here: nothing draws with it.
		public static Shader Find(string pNameStr) { return new Shader { name = pNameStr }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> mProperties = new Dictionary<string, object>();

		/// Made by the start program for the placeholder assets.
		public Material(Shader pShader)
		{
			shader = pShader;
			mProperties["_Color"] = Color.white;
			mProperties["_MainTex"] = null;
		}

		internal override void OnCloned() { mProperties = new Dictionary<string, object>(mProperties); }

		public Shader shader { get; set; }
		public Color color { get { return (Color)mProperties["_Color"]; } set { mProperties["_Color"] = value; } }
		public Texture mainTexture { get { return mProperties["_MainTex"] as Texture; } set { mProperties["_MainTex"] = value; } }
		public bool HasProperty(string pNameStr) { return mProperties.ContainsKey(pNameStr); }
		public void SetColor(string pNameStr, Color pColor) { mProperties[pNameStr] = pColor; }
		public void SetTexture(string pNameStr, Texture pTexture) { mProperties[pNameStr] = pTexture; }
		public void SetTextureOffset(string pNameStr, Vector2 pOffset) { mProperties[pNameStr + "_ST_Offset"] = pOffset; }
		public void SetTextureScale(string pNameStr, Vector2 pScale) { mProperties[pNameStr + "_ST_Scale"] = pScale; }
		public Vector2 GetTextureScale(string pNameStr)
		{
			object lValue;
			return mProperties.TryGetValue(pNameStr + "_ST_Scale", out lValue) ? (Vector2)lValue : Vector2.one;
		}
	}

	public class Mesh : Object
	{
		public Mesh() { }
		/// <summary>
		/// Unity's mesh array getters return a fresh copy each time; these return the stored array
		/// itself, so writing an element of vertices or another array changes the mesh without
		/// setting the array back.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0];
		}

		/// <summary>
		/// Does nothing; Unity reorders the mesh's data for faster drawing.
		/// </summary>
		public void Optimize() { }

		/// Each vertex's normal is the normalised sum of the faces it belongs to.
		public void RecalculateNormals()
		{
			Vector3[] v = vertices, n = new Vector3[v.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 lFace = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
				n[t[i]] += lFace; n[t[i + 1]] += lFace; n[t[i + 2]] += lFace;
			}
			for (int i = 0; i < n.Length; i++) { n[i] = n[i].normalized; }
			normals = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		/// The filter's own copy, made on first use, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (!mOwnMesh)
				{
					sharedMesh = sharedMesh == null ? new Mesh() : (Mesh)Instantiate(sharedMesh);
					mOwnMesh = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; mOwnMesh = true; }
		}
		bool mOwnMesh;
	}

	public class Renderer : Component
	{
		Material[] mMaterials = new Material[0];
		bool mInstanced;
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material[] sharedMaterials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = (Material[])value.Clone(); mInstanced = false; } }

		/// The renderer's own copies, made on first use, as Unity does.
		public Material[] materials
		{
			get
			{
				if (!mInstanced)
				{
					for (int i = 0; i < mMaterials.Length; i++) { if (mMaterials[i] != null) { mMaterials[i] = (Material)Instantiate(mMaterials[i]); } }
					mInstanced = true;
				}
				return (Material[])mMaterials.Clone();
			}
			set { mMaterials = (Material[])value.Clone(); mInstanced = true; }
		}

		/// A material set here may be shared with other renderers: the getter then uses a copy.
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set
			{
				if (mMaterials.Length == 0) { mMaterials = new Material[1]; }
				mMaterials[0] = value;
				mInstanced = false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Mesh sharedMesh { get; set; }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] mPositions = new Vector3[0];
		internal Color mStartColor, mEndColor;
		internal float mStartWidth, mEndWidth;
		public void SetVertexCount(int pCount) { Array.Resize(ref mPositions, Math.Max(0, pCount)); }
		public void SetPosition(int pIndex, Vector3 pPosition) { mPositions[pIndex] = pPosition; }
		public void SetColors(Color pStart, Color pEnd) { mStartColor = pStart; mEndColor = pEnd; }
		public void SetWidth(float pStart, float pEnd) { mStartWidth = pStart; mEndWidth = pEnd; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public static class GL
	{
		/// <summary>
		/// A no-op here; in Unity it flips which faces are culled while drawing.
		/// </summary>
		public static void SetRevertBackfacing(bool pRevert) { }
	}

	/// A perspective camera (60 degrees vertical, near plane 0.3) looking along its forward.
	public class Camera : Behaviour
	{
		const float FieldOfView = 60f;
		Matrix4x4? mWorldToCamera;

		public RenderTexture targetTexture { get; set; }

		/// Unity's camera space looks down -z.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				if (mWorldToCamera.HasValue) { return mWorldToCamera.Value; }
				Matrix4x4 lFlip = Matrix4x4.Identity;
				lFlip.m22 = -1;
				return Matrix4x4.Mul(lFlip, Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).Inverse());
			}
			set { mWorldToCamera = value; }
		}

		public void ResetWorldToCameraMatrix() { mWorldToCamera = null; }
		/// <summary>
		/// Draws nothing and leaves targetTexture unchanged; Unity renders the camera's view.
		/// </summary>
		public void Render() { }

		/// Pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 pPosition)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint(pPosition);
			float lWidth = targetTexture != null ? targetTexture.width : Screen.width;
			float lHeight = targetTexture != null ? targetTexture.height : Screen.height;
			float f = 1f / (float)Math.Tan(FieldOfView * Math.PI / 360.0);
			float lDepth = -c.z;
			if (Math.Abs(lDepth) < 1E-06f) { lDepth = 1E-06f; }
			float lX = f * (lHeight / lWidth) * c.x / lDepth, lY = f * c.y / lDepth;
			return new Vector3((lX * 0.5f + 0.5f) * lWidth, (lY * 0.5f + 0.5f) * lHeight, lDepth);
		}
	}

	public class AnimationClip : Object
	{
		internal float mLength;
		internal float mFrameRate = 30f;
		/// Made by the asset bundle reader and the start program.
		internal AnimationClip(string pNameStr, float pLength, float pFrameRate)
		{
			name = pNameStr;
			mLength = pLength;
			mFrameRate = pFrameRate;
		}
		public float length { get { return mLength; } }
		public float frameRate { get { return mFrameRate; } }
	}

	public class AnimationState
	{
		internal readonly AnimationClip mClip;
		internal bool mPlaying;
		internal WrapMode mWrapMode;
		internal AnimationState(AnimationClip pClip) { mClip = pClip; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return mClip.length; } }
		public float normalizedTime
		{
			get { return mClip.length > 0 ? time / mClip.length : 0; }
			set { time = value * mClip.length; }
		}
	}

	/// Legacy animation: the default clip plays by itself on the first frame, as Unity's "play
	/// automatically" does; a playing state's time goes on by deltaTime times its speed each frame.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> mStates = new List<AnimationState>();
		bool mAutoPlayed;
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		internal void AddClip(AnimationClip pClip)
		{
			mStates.Add(new AnimationState(pClip));
			if (clip == null) { clip = pClip; }
		}

		internal override void OnCloned()
		{
			List<AnimationState> lStates = new List<AnimationState>();
			foreach (AnimationState lState in mStates) { lStates.Add(new AnimationState(lState.mClip) { time = lState.time, speed = lState.speed, mWrapMode = lState.mWrapMode }); }
			typeof(Animation).GetField("mStates", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(this, lStates);
		}

		public AnimationState this[string pNameStr]
		{
			get
			{
				foreach (AnimationState lState in mStates) { if (lState.mClip.name == pNameStr) { return lState; } }
				return null;
			}
		}

		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }

		public bool Play(string pNameStr, PlayMode pMode)
		{
			AnimationState lState = this[pNameStr];
			if (lState == null) { return false; }
			foreach (AnimationState lOther in mStates)
			{
				if (lOther != lState) { lOther.mPlaying = false; lOther.time = 0; }
			}
			if (!lState.mPlaying) { lState.time = 0; }
			lState.mPlaying = true;
			return true;
		}

		/// Once stops and rewinds at the end; ClampForever holds the last frame; Loop and PingPong go on.
		internal void Advance(float pDeltaTime)
		{
			if (!mAutoPlayed && clip != null)
			{
				mAutoPlayed = true;
				Play(clip.name, PlayMode.StopAll);
				return;
			}
			foreach (AnimationState lState in mStates)
			{
				if (!lState.mPlaying) { continue; }
				lState.time += pDeltaTime * lState.speed;
				WrapMode lMode = lState.mWrapMode != WrapMode.Default ? lState.mWrapMode : wrapMode;
				float lLength = lState.mClip.length;
				if (lMode == WrapMode.ClampForever) { lState.time = Mathf.Clamp(lState.time, 0, lLength); }
				else if ((lMode == WrapMode.Once || lMode == WrapMode.Default) && (lState.time >= lLength || lState.time < 0))
				{
					lState.mPlaying = false;
					lState.time = 0;
				}
			}
		}
	}
}
