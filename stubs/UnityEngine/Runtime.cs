// Stand-in for the Unity engine's services (not Unity itself): saved preferences, the application,
// assets, input and the camera, with the members the game calls. The host plays the phone's part.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string File { get { return Path.Combine(Application.persistentDataPath ?? ".", "playerprefs.json"); } }
		static Dictionary<string, string> Data
		{
			get
			{
				if (data == null)
					data = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, string>();
				return data;
			}
		}
		internal static void Forget() { data = null; }

		public static void SetInt(string key, int value) { Data[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static int GetInt(string key, int defaultValue)
		{
			return Data.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { Data[key] = value; }
		public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out string s) ? s : defaultValue; }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		public static string persistentDataPath;
		/// <summary>The host stands in for the phone.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>There is no renderer: the name of the last capture is only noted.</summary>
		public static string lastScreenshot;
		public static void CaptureScreenshot(string filename) { lastScreenshot = filename; }
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.assets.TryGetValue(path, out Object o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>Art that nobody registered comes back as a blank sprite named after its path.</summary>
		public static Object Load(string path, System.Type type)
		{
			Object o = Load(path);
			if (o != null && type.IsInstanceOfType(o)) return o;
			return type == typeof(Sprite) ? new Sprite { name = path } : null;
		}
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>The touch screen: the host holds the finger down at a point.</summary>
	public static class Input
	{
		public static bool touching;
		public static Vector3 mousePosition;
		public static bool GetMouseButton(int button) { return button == 0 && touching; }
	}

	/// <summary>Screen points are world points here: the host's taps are given in world units.</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.scene)
					if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera c) return c;
				return null;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, 0); }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public int sortingOrder;
		public Color color = Color.white;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Engine.OneShots.Add(clip.name); }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1;
		/// <summary>Mass 1: the force changes the velocity over this frame.</summary>
		public void AddForce(Vector2 force) { velocity += force * Time.deltaTime; }
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public GameObject gameObject { get; set; }
	}
}
