// Stand-in for the Unity engine's runtime services: Application, PlayerPrefs, Resources, Debug, Time,
// Screen, Input and the small value types. Settings come from environment variables:
// MIVILOR_DATA (persistentDataPath), MIVILOR_SCREEN ("1280x720x96": width, height, dpi).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unity's runtime services reduced to what a desktop host can supply: values come from
	/// environment variables, files beside the program and a frame counter, not from a player or
	/// device.
	/// </summary>
	public static class Application
	{
		public static event Func<bool> wantsToQuit;
		public static int targetFrameRate = -1;

		internal static void Reset()
		{
			wantsToQuit = null;
		}

		public static string persistentDataPath
		{
			get
			{
				string sPath = Environment.GetEnvironmentVariable("MIVILOR_DATA");
				if (string.IsNullOrEmpty(sPath))
				{
					sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "mivilor");
				}
				Directory.CreateDirectory(sPath);
				return sPath;
			}
		}

		public static string dataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "mivilor_Data"); }
		}

		// the version of the scripts' assembly
		public static string version
		{
			// Unity reads this from Player Settings; here it is the Assembly-CSharp version cut to
			// three parts, or 0.0.0 when that assembly is not loaded.
			get
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					if ("Assembly-CSharp" == asm.GetName().Name)
					{
						return asm.GetName().Version.ToString(3);
					}
				}
				return "0.0.0";
			}
		}

		// quits only when no wantsToQuit handler says false
		public static void Quit()
		{
			bool bQuit = true;
			if (null != wantsToQuit)
			{
				foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
				{
					bQuit = handler() && bQuit;
				}
			}
			if (!bQuit)
			{
				return;
			}
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.SendToAll("OnDestroy");
			Engine.bQuit = true;
		}

		public static void CancelQuit()
		{
			Engine.bQuit = false;
		}

		/// <summary>
		/// Only prints the address, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}

	// kept in a file in persistentDataPath, written by Save
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Store Prefs
		{
			get
			{
				if (null == store)
				{
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}

		internal static void Reset()
		{
			store = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int iValue;
			return Prefs.Ints.TryGetValue(key, out iValue) ? iValue : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs.Ints[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string sValue;
			return Prefs.Strings.TryGetValue(key, out sValue) ? sValue : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs.Strings[key] = value;
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}

	public class TextAsset : Object
	{
		readonly string sText;

		public TextAsset(string sText)
		{
			this.sText = sText;
		}

		public string text
		{
			get { return sText; }
		}
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	// loads Resources/<path>.* copied beside the program; images are missing art: null
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(TextAsset));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string sFull = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string sDir = Path.GetDirectoryName(sFull);
			if (typeof(TextAsset) != systemTypeInstance || !Directory.Exists(sDir))
			{
				return null;
			}
			foreach (string sFile in Directory.GetFiles(sDir, Path.GetFileName(sFull) + ".*"))
			{
				TextAsset ta = new TextAsset(File.ReadAllText(sFile));
				ta.name = Path.GetFileName(path);
				return ta;
			}
			return null;
		}
	}

	// the player's log: Player.log in persistentDataPath
	public static class Debug
	{
		public static void Log(object message)
		{
			File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + Environment.NewLine);
		}

		public static void LogError(object message)
		{
			Log("ERROR: " + message);
		}
	}

	public static class Time
	{
		public static float time
		{
			// Time moves with the frame counter by 1/FRAMES_PER_SECOND per frame, not with the
			// real clock as in Unity.
			get { return (float)Engine.lFrame / Engine.FRAMES_PER_SECOND; }
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;

		/// <summary>
		/// The variable is read again on each call, not taken from a window; anything but three
		/// parts, such as "1920x1080", gives 1280, 720 and 96.
		/// </summary>
		static float Setting(int iIndex, float fDefault)
		{
			string[] a = (Environment.GetEnvironmentVariable("MIVILOR_SCREEN") ?? "").Split('x');
			float fValue;
			return (3 == a.Length && float.TryParse(a[iIndex], out fValue)) ? fValue : fDefault;
		}

		public static int width
		{
			get { return (int)Setting(0, 1280); }
		}

		public static int height
		{
			get { return (int)Setting(1, 720); }
		}

		public static float dpi
		{
			get { return Setting(2, 96); }
		}

		public static Rect safeArea
		{
			get { return new Rect(0, 0, width, height); }
		}
	}

	// the host sets the mouse buttons pressed in this frame
	public static class Input
	{
		static bool[] abDown = new bool[3];

		public static bool GetMouseButtonDown(int button)
		{
			return abDown[button];
		}

		public static void SetMouseButtonDown(int button)
		{
			abDown[button] = true;
		}

		internal static void Reset()
		{
			abDown = new bool[3];
		}
	}

	public static class GUIUtility
	{
		/// <summary>
		/// This is a plain field, where Unity uses the system clipboard.
		/// </summary>
		public static string systemCopyBuffer = "";
	}

	// no Android here: answers as on a desktop
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			return 0;
		}
	}

	public enum DeviceOrientation
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y) : this(x, y, 0f)
		{
		}

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 position
		{
			get { return new Vector2(x, y); }
		}

		public Vector2 size
		{
			get { return new Vector2(width, height); }
		}

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color(1f, 1f, 1f, 1f); }
		}

		public static Color black
		{
			get { return new Color(0f, 0f, 0f, 1f); }
		}

		public override string ToString()
		{
			// Trailing zeros are dropped, so white prints RGBA(1, 1, 1, 1) where Unity prints
			// RGBA(1.000, 1.000, 1.000, 1.000).
			return "RGBA(" + r.ToString("0.###") + ", " + g.ToString("0.###") + ", " + b.ToString("0.###") + ", " + a.ToString("0.###") + ")";
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}
}

// namespaces that src imports and uses nothing from
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityEngine.Rendering
{
	public static class GraphicsSettings
	{
	}
}
