// Stand-in of the Unity engine (UnityEngine): WWW downloads (http(s) through HttpClient, file://
// from disk, in the background), with the host map setting, and asset bundles.
//
// The asset bundle format of this stand-in is plain text, one entry a line, fields split by '|'
// ('#' starts a comment):
//   UnityBundle                           first line
//   object|PATH                           a game object at PATH (names split by '/', its parent
//                                         listed before it); the first root object is mainAsset
//   component|PATH|TYPE                   a component on it (engine type or script class name)
//   clip|PATH|NAME|SECONDS[|FRAMERATE]    an animation clip on the object's Animation component
//   bones|PATH|BONEPATH[|BONEPATH...]     the bones of the object's SkinnedMeshRenderer
//   mesh|PATH|VERTEXCOUNT                 the renderer's shared mesh, with that many vertices
//   material|PATH|NAME|SHADER             one more material on the object's renderer
//   texture|NAME|WIDTH|HEIGHT             a texture asset
//   audio|NAME|SECONDS                    an audio clip asset
// Objects, textures and clips are found by name with Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal WWWForm() { }
		public Hashtable headers { get; } = new Hashtable();
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly string[] mFixedHosts = { "www.drillviewer.example", "devserver.example", "store.example" };
		readonly Task mTask;
		readonly string mURLStr;
		byte[] mBytes;
		string mError;
		long mReceived, mLength;

		public WWW(string pURLStr) : this(pURLStr, null, null) { }
		public WWW(string pURLStr, WWWForm pForm) : this(pURLStr, new byte[0], pForm == null ? null : pForm.headers) { }

		/// With data the request is a POST.
		public WWW(string pURLStr, byte[] pData, Hashtable pHeaders)
		{
			mURLStr = MapHost(pURLStr);
			mTask = Fetch(pData, pHeaders);
		}

		/// Sends the app's fixed host names to the base URL in RX_SERVER, where it is set.
		internal static string MapHost(string pURLStr)
		{
			string lBase = Environment.GetEnvironmentVariable(Player.HostMapVariable);
			Uri lUri;
			if (string.IsNullOrEmpty(lBase) || !Uri.TryCreate(pURLStr, UriKind.Absolute, out lUri)) { return pURLStr; }
			if (Array.IndexOf(mFixedHosts, lUri.Host.ToLowerInvariant()) < 0) { return pURLStr; }
			return lBase.TrimEnd('/') + lUri.PathAndQuery;
		}

		async Task Fetch(byte[] pData, Hashtable pHeaders)
		{
			try
			{
				if (mURLStr.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string lPath = Uri.UnescapeDataString(mURLStr.Substring("file://".Length));
					if (File.Exists(lPath)) { mBytes = await File.ReadAllBytesAsync(lPath); }
					else { mError = "Couldn't open file " + lPath; }
					return;
				}
				HttpRequestMessage lRequest = new HttpRequestMessage(pData == null ? HttpMethod.Get : HttpMethod.Post, mURLStr);
				if (pData != null) { lRequest.Content = new ByteArrayContent(pData); }
				if (pHeaders != null)
				{
					foreach (DictionaryEntry lHeader in pHeaders)
					{
						if (!lRequest.Headers.TryAddWithoutValidation(lHeader.Key.ToString(), lHeader.Value.ToString()) && lRequest.Content != null)
						{
							lRequest.Content.Headers.TryAddWithoutValidation(lHeader.Key.ToString(), lHeader.Value.ToString());
						}
					}
				}
				using (HttpResponseMessage lResponse = await mClient.SendAsync(lRequest, HttpCompletionOption.ResponseHeadersRead))
				{
					if (!lResponse.IsSuccessStatusCode)
					{
						mError = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
						return;
					}
					mLength = lResponse.Content.Headers.ContentLength ?? 0;
					using (Stream lBody = await lResponse.Content.ReadAsStreamAsync())
					using (MemoryStream lData = new MemoryStream())
					{
						byte[] lChunk = new byte[16384];
						int lRead;
						while ((lRead = await lBody.ReadAsync(lChunk, 0, lChunk.Length)) > 0)
						{
							lData.Write(lChunk, 0, lRead);
							mReceived += lRead;
						}
						mBytes = lData.ToArray();
					}
				}
			}
			catch (Exception e)
			{
				mError = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public bool isDone { get { return mTask.IsCompleted; } }
		/// The share of the body received; 0 while its length is unknown.
		public float progress { get { return isDone ? 1f : (mLength > 0 ? (float)mReceived / mLength : 0f); } }
		public string error { get { return isDone ? mError : null; } }
		public byte[] bytes { get { return isDone ? mBytes : null; } }
		public int size { get { return bytes == null ? 0 : mBytes.Length; } }

		string FileName { get { return Path.GetFileNameWithoutExtension(new Uri(mURLStr, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(mURLStr).AbsolutePath : mURLStr); } }

		/// Data that is no image gives Unity's small placeholder texture.
		public Texture2D texture
		{
			get
			{
				if (bytes == null) { return null; }
				return Texture2D.FromBytes(mBytes, FileName) ?? new Texture2D(8, 8, TextureFormat.ARGB32, false) { name = FileName };
			}
		}

		public AudioClip audioClip { get { return bytes == null ? null : AudioClip.FromBytes(mBytes, FileName); } }
		public AssetBundle assetBundle { get { return bytes == null ? null : AssetBundle.FromBytes(mBytes); } }

		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		readonly List<Object> mObjects = new List<Object>();
		Object mMainAsset;

		public Object mainAsset { get { return mMainAsset; } }

		public Object Load(string pNameStr)
		{
			foreach (Object lObject in mObjects) { if (lObject != null && lObject.name == pNameStr) { return lObject; } }
			return null;
		}

		/// Unload(true) destroys what the bundle loaded; the copies made from it stay.
		public void Unload(bool pUnloadAllLoadedObjects)
		{
			if (pUnloadAllLoadedObjects) { foreach (Object lObject in mObjects) { DestroyImmediate(lObject); } }
			mObjects.Clear();
			mDestroyed = true;
		}

		internal static AssetBundle FromBytes(byte[] pData)
		{
			string lText = Encoding.UTF8.GetString(pData);
			if (!lText.StartsWith("UnityBundle")) { return null; }
			AssetBundle lBundle = new AssetBundle();
			Dictionary<string, GameObject> lPaths = new Dictionary<string, GameObject>();
			foreach (string lRawLine in lText.Split('\n'))
			{
				string lLine = lRawLine.Trim();
				if (lLine.Length == 0 || lLine.StartsWith("#") || lLine.StartsWith("UnityBundle")) { continue; }
				string[] lParts = lLine.Split('|');
				try
				{
					lBundle.Read(lParts, lPaths);
				}
				catch (Exception e)
				{
					Debug.LogError("AssetBundle: bad line '" + lLine + "': " + e.Message);
					return null;
				}
			}
			return lBundle;
		}

		static float Number(string pText) { return float.Parse(pText, CultureInfo.InvariantCulture); }

		void Read(string[] pParts, Dictionary<string, GameObject> pPaths)
		{
			string pFirst = pParts[1];
			string[] lArgs = new string[pParts.Length - 2];
			Array.Copy(pParts, 2, lArgs, 0, lArgs.Length);
			switch (pParts[0])
			{
				case "object":
				{
					int lSlash = pFirst.LastIndexOf('/');
					GameObject lObject = new GameObject(lSlash < 0 ? pFirst : pFirst.Substring(lSlash + 1), false);
					if (lSlash >= 0) { lObject.transform.SetParentRaw(pPaths[pFirst.Substring(0, lSlash)].transform); }
					else
					{
						mObjects.Add(lObject);
						if (mMainAsset == null) { mMainAsset = lObject; }
					}
					pPaths[pFirst] = lObject;
					break;
				}
				case "component":
					pPaths[pFirst].AddComponent(lArgs[0]);
					break;
				case "clip":
				{
					Animation lAnimation = pPaths[pFirst].GetComponent<Animation>() ?? pPaths[pFirst].AddComponent<Animation>();
					AnimationClip lClip = new AnimationClip(lArgs[0], Number(lArgs[1]), lArgs.Length > 2 ? Number(lArgs[2]) : 30f);
					lAnimation.AddClip(lClip);
					mObjects.Add(lClip);
					break;
				}
				case "bones":
				{
					List<Transform> lBones = new List<Transform>();
					foreach (string lBone in lArgs) { lBones.Add(pPaths[lBone.Trim()].transform); }
					pPaths[pFirst].GetComponent<SkinnedMeshRenderer>().bones = lBones.ToArray();
					break;
				}
				case "mesh":
					pPaths[pFirst].GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { vertices = new Vector3[int.Parse(lArgs[0])], name = pFirst };
					break;
				case "material":
				{
					Renderer lRenderer = pPaths[pFirst].GetComponent<Renderer>();
					List<Material> lMaterials = new List<Material>(lRenderer.sharedMaterials);
					lMaterials.Add(new Material(Shader.Find(lArgs[1])) { name = lArgs[0] });
					lRenderer.sharedMaterials = lMaterials.ToArray();
					break;
				}
				case "texture":
					mObjects.Add(new Texture2D(int.Parse(lArgs[0]), int.Parse(lArgs[1]), TextureFormat.ARGB32, false) { name = pFirst });
					break;
				case "audio":
					mObjects.Add(new AudioClip { name = pFirst, mLength = Number(lArgs[0]) });
					break;
				default:
					throw new FormatException("unknown entry " + pParts[0]);
			}
		}
	}
}
