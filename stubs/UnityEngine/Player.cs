// Stand-in of the Unity engine (UnityEngine): the player's frame loop and settings (Player, the
// driver that the start program and tests call), time, application, screen, device, logging,
// preferences, quality settings and resources.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	/// The driver: settings of the player, the frame entry point, the input feed and the frame's
	/// draw list. The environment variable RX_SERVER (a base URL) is the host map setting.
	public static class Player
	{
		public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public static bool IsEditor = false;
		public static int ScreenWidth = 1024;
		public static int ScreenHeight = 768;
		public static float Dpi = 132f;
		public static string DataFolder = Path.Combine(Path.GetTempPath(), "drillviewer");
		public static string DeviceId = "device-0001";
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public const string HostMapVariable = "RX_SERVER";

		internal static readonly List<GameObject> mScene = new List<GameObject>();
		internal static readonly List<Object> mDestroyQueue = new List<Object>();
		internal static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
		internal static readonly Queue<Event> mInput = new Queue<Event>();
		internal static readonly List<DrawEntry> mDrawList = new List<DrawEntry>();
		static readonly Stopwatch mClock = Stopwatch.StartNew();
		static double mStart;
		static double mLast;

		/// Empties the scene, input, time and preferences, for a new run in the same process.
		public static void Reset()
		{
			foreach (GameObject lObject in mScene.ToArray()) { lObject.OnDestroyNow(); }
			mScene.Clear();
			mDestroyQueue.Clear();
			mCoroutines.Clear();
			mInput.Clear();
			mDrawList.Clear();
			Input.Reset();
			PlayerPrefs.mValues = null;
			mStart = mClock.Elapsed.TotalSeconds;
			mLast = 0;
			Time.time = 0;
			Time.deltaTime = 0;
		}

		/// A game object outside the scene, as a prefab is: Instantiate copies it into the scene.
		public static GameObject CreatePrefab(string pNameStr) { return new GameObject(pNameStr, false); }

		/// The entries that the last Repaint pass drew.
		public static List<DrawEntry> DrawList { get { return new List<DrawEntry>(mDrawList); } }

		/// The renderers that the frame shows: enabled, in active objects of the scene.
		public static List<Renderer> VisibleRenderers
		{
			get
			{
				List<Renderer> lList = new List<Renderer>();
				foreach (GameObject lObject in mScene.ToArray()) { lList.AddRange(lObject.GetComponentsInChildren<Renderer>()); }
				return lList.FindAll(r => r.isVisible);
			}
		}

		/// Input in GUI coordinates (origin top left), one event a frame.
		public static void MouseMove(float pX, float pY) { Enqueue(EventType.MouseMove, pX, pY, KeyCode.None); }
		public static void MouseDown(float pX, float pY) { Enqueue(EventType.MouseDown, pX, pY, KeyCode.None); }
		public static void MouseDrag(float pX, float pY) { Enqueue(EventType.MouseDrag, pX, pY, KeyCode.None); }
		public static void MouseUp(float pX, float pY) { Enqueue(EventType.MouseUp, pX, pY, KeyCode.None); }
		public static void Key(KeyCode pKey)
		{
			Enqueue(EventType.KeyDown, Input.mGUIMouse.x, Input.mGUIMouse.y, pKey);
			Enqueue(EventType.KeyUp, Input.mGUIMouse.x, Input.mGUIMouse.y, pKey);
		}
		public static void Click(float pX, float pY) { MouseMove(pX, pY); MouseDown(pX, pY); MouseUp(pX, pY); }

		static void Enqueue(EventType pType, float pX, float pY, KeyCode pKey)
		{
			mInput.Enqueue(new Event(pType, new Vector2(pX, pY), pKey));
		}

		/// Runs frames for the given seconds of real time, and on until the input queue is empty.
		public static void Run(float pSeconds)
		{
			double lEnd = mClock.Elapsed.TotalSeconds + pSeconds;
			do
			{
				Frame();
				System.Threading.Thread.Sleep(15);
			}
			while (mClock.Elapsed.TotalSeconds < lEnd || mInput.Count > 0);
		}

		/// One frame: time, input, Start, Update, coroutines, animations, LateUpdate, OnGUI once for
		/// the frame's input event and once for Repaint, then the destroys.
		public static void Frame()
		{
			double lNow = mClock.Elapsed.TotalSeconds - mStart;
			Time.deltaTime = (float)(lNow - mLast);
			Time.time = (float)lNow;
			mLast = lNow;

			Event lEvent = mInput.Count > 0 ? mInput.Dequeue() : null;
			Input.BeginFrame(lEvent);

			foreach (MonoBehaviour lBehaviour in Behaviours())
			{
				if (!lBehaviour.mStarted)
				{
					lBehaviour.mStarted = true;
					lBehaviour.SendMessageNow("Start");
				}
			}
			Send("Update");
			foreach (Coroutine lCoroutine in mCoroutines.ToArray())
			{
				if (!lCoroutine.mDone && !lCoroutine.Waiting) { lCoroutine.Step(); }
				if (lCoroutine.mDone) { mCoroutines.Remove(lCoroutine); }
			}
			foreach (GameObject lObject in mScene.ToArray())
			{
				foreach (Animation lAnimation in lObject.GetComponentsInChildren<Animation>())
				{
					if (lAnimation.enabled && lAnimation.gameObject.activeInHierarchy) { lAnimation.Advance(Time.deltaTime); }
				}
			}
			Send("LateUpdate");

			if (lEvent != null && lEvent.mType != EventType.MouseMove) { GUIPass(lEvent); }
			mDrawList.Clear();
			GUIPass(new Event(EventType.Repaint, Input.mGUIMouse, KeyCode.None));
			foreach (GameObject lObject in mScene.ToArray())
			{
				foreach (GUIElement lElement in lObject.GetComponentsInChildren<GUIElement>())
				{
					if (!lElement.enabled) { continue; }
					Rect r = lElement.GetScreenRect();
					GUIText lText = lElement as GUIText;
					GUITexture lTexture = lElement as GUITexture;
					string lContent = lText != null ? lText.text : (lTexture.texture == null ? string.Empty : "texture:" + lTexture.texture.name);
					if (lContent.Length == 0) { continue; }
					mDrawList.Add(new DrawEntry(lText != null ? "guitext" : "guitexture", new Rect(r.x, Screen.height - r.yMax, r.width, r.height), lContent, string.Empty));
				}
			}

			foreach (Object lObject in mDestroyQueue.ToArray()) { lObject.OnDestroyNow(); }
			mDestroyQueue.Clear();
		}

		static void GUIPass(Event pEvent)
		{
			foreach (MonoBehaviour lBehaviour in Behaviours())
			{
				if (MonoBehaviour.FindMessage(lBehaviour.GetType(), "OnGUI") == null) { continue; }
				GUI.BeginPass(pEvent);
				try
				{
					lBehaviour.SendMessageNow("OnGUI");
				}
				finally
				{
					GUI.EndPass();
				}
			}
		}

		static void Send(string pMessageStr)
		{
			foreach (MonoBehaviour lBehaviour in Behaviours())
			{
				if (lBehaviour.mStarted) { lBehaviour.SendMessageNow(pMessageStr); }
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> lList = new List<MonoBehaviour>();
			foreach (GameObject lObject in mScene.ToArray())
			{
				if (!lObject.activeInHierarchy) { continue; }
				foreach (MonoBehaviour lBehaviour in lObject.GetComponentsInChildren<MonoBehaviour>())
				{
					if (lBehaviour.enabled && lBehaviour.gameObject.activeInHierarchy) { lList.Add(lBehaviour); }
				}
			}
			return lList;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Player.Platform; } }
		public static bool isEditor { get { return Player.IsEditor; } }
		public static bool isWebPlayer { get { return Player.Platform == RuntimePlatform.OSXWebPlayer || Player.Platform == RuntimePlatform.WindowsWebPlayer; } }
		public static NetworkReachability internetReachability { get { return Player.Reachability; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string persistentDataPath { get { return MakeFolder(Player.DataFolder); } }
		public static string temporaryCachePath { get { return MakeFolder(Path.Combine(Player.DataFolder, "cache")); } }
		/// The player holds one level, the scene that the start program builds.
		public static bool CanStreamedLevelBeLoaded(int pIndex) { return pIndex == 0; }
		/// <summary>
		/// This only logs and loads nothing. Unity adds the level's objects to the current scene.
		/// </summary>
		public static void LoadLevelAdditive(int pIndex) { Debug.Log("LoadLevelAdditive(" + pIndex + "): the scene is already loaded"); }

		static string MakeFolder(string pPath)
		{
			Directory.CreateDirectory(pPath);
			return pPath;
		}
	}

	public static class Screen
	{
		public static int width { get { return Player.ScreenWidth; } }
		public static int height { get { return Player.ScreenHeight; } }
		public static float dpi { get { return Player.Dpi; } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This gives the driver's fixed DeviceId setting. Unity reports an identifier of the
		/// actual device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Player.DeviceId; } }
	}

	public static class Debug
	{
		/// <summary>
		/// The messages go to standard error. Unity writes them to its console and log file.
		/// </summary>
		public static void Log(object pMessage) { Console.Error.WriteLine(pMessage); }
		public static void LogWarning(object pMessage) { Console.Error.WriteLine("Warning: " + pMessage); }
		public static void LogError(object pMessage) { Console.Error.WriteLine("Error: " + pMessage); }
	}

	public static class QualitySettings
	{
		static int mLevel;
		public static int GetQualityLevel() { return mLevel; }
		/// <summary>
		/// Only the index is kept, and the overload below ignores its flag. Unlike Unity, no
		/// quality settings are actually applied.
		/// </summary>
		public static void SetQualityLevel(int pIndex) { mLevel = pIndex; }
		public static void SetQualityLevel(int pIndex, bool pApplyExpensiveChanges) { mLevel = pIndex; }
	}

	/// Kept in persistentDataPath/PlayerPrefs.txt, one "key=value" a line, escaped.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> mValues;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (mValues == null)
				{
					mValues = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string lLine in File.ReadAllLines(FilePath))
						{
							int lPos = lLine.IndexOf('=');
							if (lPos > 0) { mValues[Uri.UnescapeDataString(lLine.Substring(0, lPos))] = Uri.UnescapeDataString(lLine.Substring(lPos + 1)); }
						}
					}
				}
				return mValues;
			}
		}

		public static bool HasKey(string pKey) { return Values.ContainsKey(pKey); }
		public static string GetString(string pKey, string pDefault) { string v; return Values.TryGetValue(pKey, out v) ? v : pDefault; }
		/// <summary>
		/// Every value is kept as a string, so GetInt here also reads a whole number stored by
		/// SetString. Unity keeps each value's type and gives the default for a key stored as
		/// another type.
		/// </summary>
		public static int GetInt(string pKey, int pDefault) { int v; return int.TryParse(GetString(pKey, null), out v) ? v : pDefault; }
		public static int GetInt(string pKey) { return GetInt(pKey, 0); }
		public static float GetFloat(string pKey)
		{
			float v;
			return float.TryParse(GetString(pKey, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : 0f;
		}
		public static void SetString(string pKey, string pValue) { Values[pKey] = pValue; }
		public static void SetInt(string pKey, int pValue) { Values[pKey] = pValue.ToString(); }
		public static void SetFloat(string pKey, float pValue) { Values[pKey] = pValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }

		/// <summary>
		/// Preferences reach the file only through this call. Unity also writes them when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			StringBuilder lText = new StringBuilder();
			foreach (KeyValuePair<string, string> lPair in Values)
			{
				lText.Append(Uri.EscapeDataString(lPair.Key)).Append('=').Append(Uri.EscapeDataString(lPair.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, lText.ToString());
		}
	}

	/// Reads the app's Resources folder, copied beside the program: name.txt or name.xml as a
	/// TextAsset, name.png or name.jpg as a Texture2D.
	public static class Resources
	{
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string pNameStr)
		{
			foreach (string lExtension in new string[] { ".txt", ".xml", ".png", ".jpg" })
			{
				string lPath = Path.Combine(Folder, pNameStr + lExtension);
				if (File.Exists(lPath)) { return LoadFile(lPath, pNameStr); }
			}
			return null;
		}

		public static Object[] LoadAll(string pPathStr)
		{
			List<Object> lList = new List<Object>();
			string lFolder = Path.Combine(Folder, pPathStr);
			if (Directory.Exists(lFolder))
			{
				foreach (string lPath in Directory.GetFiles(lFolder))
				{
					Object lObject = LoadFile(lPath, Path.GetFileNameWithoutExtension(lPath));
					if (lObject != null) { lList.Add(lObject); }
				}
			}
			return lList.ToArray();
		}

		static Object LoadFile(string pPath, string pNameStr)
		{
			string lExtension = Path.GetExtension(pPath).ToLowerInvariant();
			if (lExtension == ".txt" || lExtension == ".xml") { return new TextAsset(File.ReadAllText(pPath)) { name = pNameStr }; }
			if (lExtension == ".png" || lExtension == ".jpg") { return Texture2D.FromBytes(File.ReadAllBytes(pPath), pNameStr); }
			return null;
		}

		/// Nothing is held besides the object itself, which the caller drops.
		public static void UnloadAsset(Object pAsset) { }
		public static void UnloadUnusedAssets() { GC.Collect(); }
	}

	public class TextAsset : Object
	{
		readonly string mText;
		internal TextAsset(string pText) { mText = pText; }
		public override string ToString() { return mText; }
	}
}
