// Stand-in for the Unity engine: the application, screen, clock, log, random numbers, saved
// preferences, resources, input, device facts and the phone's Java side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	/// <summary>
	/// Only English, Korean and Unknown are declared, with Unity's numbers for them; Unity's enum
	/// has the other languages in between.
	/// </summary>
	public enum SystemLanguage
	{
		English = 10,
		Korean = 23,
		Unknown = 42
	}

	public static class Application
	{
		/// The folder of the run that persistentDataPath, temporaryCachePath and PlayerPrefs live in.
		internal static string sDataPath_ = Path.Combine(Path.GetTempPath(), "aquarium-run");
		internal static RuntimePlatform ePlatform_ = RuntimePlatform.Android;
		internal static SystemLanguage eLanguage_ = SystemLanguage.Korean;
		internal static string sLevelToLoad_;
		internal static bool bQuit_;

		public static RuntimePlatform platform { get { return ePlatform_; } }
		public static SystemLanguage systemLanguage { get { return eLanguage_; } }
		/// <summary>
		/// This is a fixed value: the network always reads as reachable by local network, where
		/// Unity reports the device's current state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// The value is only stored: nothing here reads it and the frame step stays fDeltaTime_,
		/// where Unity paces frames by it.
		/// </summary>
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; }

		public static string persistentDataPath { get { return folder("files"); } }
		public static string temporaryCachePath { get { return folder("cache"); } }

		private static string folder(string sName)
		{
			string sPath = Path.Combine(sDataPath_, sName);
			Directory.CreateDirectory(sPath);
			return sPath;
		}

		/// The named scene is built once the current frame is over.
		public static void LoadLevel(string name) { sLevelToLoad_ = name; }

		/// <summary>
		/// Only logs the address; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		/// <summary>
		/// Only sets bQuit_; Unity closes the application here, outside the editor.
		/// </summary>
		public static void Quit() { bQuit_ = true; }
	}

	public static class Screen
	{
		internal static int iWidth_ = 960;
		internal static int iHeight_ = 640;

		public static int width { get { return iWidth_; } }
		public static int height { get { return iHeight_; } }
	}

	/// Game time runs on a fixed step that the frame loop advances.
	public static class Time
	{
		internal static float fDeltaTime_ = 1f / 30f;
		internal static float fTime_;
		internal static float fLevelLoadTime_;
		private static float fTimeScale_ = 1f;

		public static float deltaTime { get { return fDeltaTime_ * fTimeScale_; } }
		public static float time { get { return fTime_; } }
		/// <summary>
		/// This gives game time, the same value as time, where Unity gives wall-clock time since
		/// start that timeScale does not affect.
		/// </summary>
		public static float realtimeSinceStartup { get { return fTime_; } }
		public static float timeSinceLevelLoad { get { return fTime_ - fLevelLoadTime_; } }
		public static float timeScale { get { return fTimeScale_; } set { fTimeScale_ = value; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public static class Random
	{
		internal static System.Random pRandom_ = new System.Random();

		public static float value { get { return (float)pRandom_.NextDouble(); } }

		/// A float from min to max, both included.
		public static float Range(float min, float max) { return min + (float)pRandom_.NextDouble() * (max - min); }

		/// An int from min included to max excluded; min itself when max is not above it.
		public static int Range(int min, int max) { return max <= min ? min : pRandom_.Next(min, max); }
	}

	/// Kept in a file of the run's folder, written on every change.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> pValues_;
		private static string sLoadedFrom_;

		private static string file() { return Path.Combine(Application.sDataPath_, "PlayerPrefs.txt"); }

		private static Dictionary<string, string> values()
		{
			if (pValues_ == null || sLoadedFrom_ != file())
			{
				sLoadedFrom_ = file();
				pValues_ = new Dictionary<string, string>();
				if (File.Exists(sLoadedFrom_))
				{
					foreach (string sLine in File.ReadAllLines(sLoadedFrom_, Encoding.UTF8))
					{
						int i = sLine.IndexOf('\t');
						if (i > 0) pValues_[unescape(sLine.Substring(0, i))] = unescape(sLine.Substring(i + 1));
					}
				}
			}
			return pValues_;
		}

		private static string escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		private static string unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.sDataPath_);
			List<string> pLines = new List<string>();
			foreach (KeyValuePair<string, string> p in values()) pLines.Add(escape(p.Key) + "\t" + escape(p.Value));
			File.WriteAllLines(file(), pLines, new UTF8Encoding(false));
		}

		/// <summary>
		/// Each setter writes the whole file at once, unlike Unity, which writes preferences to
		/// disk only on Save or on quit.
		/// </summary>
		private static void set(string key, string value) { values()[key] = value; Save(); }

		public static bool HasKey(string key) { return values().ContainsKey(key); }
		public static void DeleteKey(string key) { if (values().Remove(key)) Save(); }
		public static void DeleteAll() { values().Clear(); Save(); }
		public static void SetInt(string key, int value) { set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int i;
			return values().TryGetValue(key, out s) && int.TryParse(s, out i) ? i : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string s;
			return values().TryGetValue(key, out s) ? s : defaultValue;
		}
	}

	/// Loads text assets from the Assets/Resources folder and the prefabs the host made; any other
	/// asset (the art, the sounds, the fonts) is a blank placeholder of the asked type.
	public static class Resources
	{
		internal static string sRoot_ = findRoot();
		internal static readonly Dictionary<string, GameObject> pPrefabs_ = new Dictionary<string, GameObject>();
		/// Builds the prefab of a path, or null when there is none; the host sets it.
		internal static Func<string, GameObject> pPrefabFactory_;
		private static readonly Dictionary<string, Object> pLoaded_ = new Dictionary<string, Object>();
		private static readonly string[] TEXT_EXTENSIONS = { ".txt", ".xml", ".bytes", ".json", ".html", ".csv" };

		private static string findRoot()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string sPath = Path.Combine(d.FullName, "Assets", "Resources");
				if (Directory.Exists(sPath)) return sPath;
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
		}

		public static Object Load(string path) { return Load(path, null); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject pPrefab;
			if (!pPrefabs_.TryGetValue(path, out pPrefab) && pPrefabFactory_ != null)
			{
				pPrefab = Scene.asset(() => pPrefabFactory_(path));
				if (pPrefab != null) pPrefabs_[path] = pPrefab;
			}
			if (pPrefab != null && (systemTypeInstance == null || systemTypeInstance == typeof(GameObject))) return pPrefab;
			string sKey = path + "|" + (systemTypeInstance == null ? "" : systemTypeInstance.Name);
			Object pAsset;
			if (pLoaded_.TryGetValue(sKey, out pAsset)) return pAsset;
			if (systemTypeInstance == null || systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
			{
				foreach (string sExtension in TEXT_EXTENSIONS)
				{
					string sFile = Path.Combine(sRoot_, path + sExtension);
					if (File.Exists(sFile)) pAsset = new TextAsset(File.ReadAllText(sFile, Encoding.UTF8));
				}
				if (pAsset == null && systemTypeInstance == typeof(TextAsset)) return null;
			}
			// A missing asset still comes back as a blank placeholder, where Unity's Load gives
			// null; only TextAsset or GameObject requests can give null here.
			if (pAsset == null) pAsset = placeholder(path, systemTypeInstance);
			if (pAsset == null) return null;
			pAsset.name = Path.GetFileName(path);
			pLoaded_[sKey] = pAsset;
			return pAsset;
		}

		/// Blank art: a Texture2D unless the type or the folder says a sound or a font. Prefabs only
		/// come from the host.
		private static Object placeholder(string path, Type type)
		{
			if (type == typeof(GameObject)) return null;
			if (type == typeof(AudioClip) || (type == null && path.StartsWith("Sounds/"))) return new AudioClip();
			if (type == typeof(Font) || (type == null && path.StartsWith("Font/"))) return new Font();
			return new Texture2D(2, 2);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> pFound = new List<Object>();
			foreach (Object pAsset in pLoaded_.Values)
			{
				if (type.IsInstanceOfType(pAsset)) pFound.Add(pAsset);
			}
			foreach (Object pObject in Object.FindObjectsOfType(type)) pFound.Add(pObject);
			return pFound.ToArray();
		}

		/// <summary>
		/// Frees nothing: every loaded asset stays in pLoaded_, where Unity unloads the assets
		/// nothing refers to.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	/// The touches and keys of the current frame, which the host sets before it runs the frame.
	public static class Input
	{
		internal static readonly List<Touch> pTouches_ = new List<Touch>();
		internal static readonly HashSet<KeyCode> pKeysDown_ = new HashSet<KeyCode>();
		internal static Vector3 vMousePosition_;
		internal static bool bMouseDown_;
		internal static bool bMouseUp_;

		public static int touchCount { get { return pTouches_.Count; } }
		public static Touch GetTouch(int index) { return pTouches_[index]; }
		public static Vector3 mousePosition { get { return vMousePosition_; } }
		/// <summary>
		/// Only button 0 is tracked, so other buttons never read as pressed, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && bMouseDown_; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && bMouseUp_; }
		public static bool GetKeyDown(KeyCode key) { return pKeysDown_.Contains(key); }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class TouchScreenKeyboard
	{
		public static Rect area { get { return new Rect(); } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These are fixed values, unlike Unity, which reports the device's own model, memory and
		/// system.
		/// </summary>
		public static string deviceModel { get { return "stand-in phone"; } }
		/// Made once for the run's folder, as a phone keeps its own.
		public static string deviceUniqueIdentifier
		{
			get
			{
				Directory.CreateDirectory(Application.sDataPath_);
				string sFile = Path.Combine(Application.sDataPath_, "device-id");
				if (!File.Exists(sFile)) File.WriteAllText(sFile, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(sFile).Trim();
			}
		}
		public static int graphicsMemorySize { get { return 256; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19 (stand-in)"; } }
	}

	/// The phone's Java side: there is none here. Each call is printed and answers its type's
	/// default.
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string sClassName_;

		public AndroidJavaObject(string className) { sClassName_ = className; }

		public void CallStatic(string methodName, params object[] args) { print(methodName, args); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			print(methodName, args);
			return default(ReturnType);
		}

		private void print(string methodName, object[] args)
		{
			List<string> pArgs = new List<string>();
			foreach (object o in args) pArgs.Add(o is byte[] ? "byte[" + ((byte[])o).Length + "]" : Convert.ToString(o));
			Debug.Log("AndroidJava: " + sClassName_ + "." + methodName + "(" + string.Join(", ", pArgs) + ")");
		}

		/// <summary>
		/// Releases nothing, where Unity frees the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
