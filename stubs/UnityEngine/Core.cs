// Stand-in for Unity's value types and engine services that the scripts call: Vector2, Vector3, Quaternion, Color,
// Rect, Debug, Time, Input, Application, SystemInfo, Screen, Random, the inspector attributes, and the small
// components (SpriteRenderer, Animator, BoxCollider, AudioSource).
using System;
using System.IO;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Unity's order: rotate about z, then x, then y.
		public static Quaternion Euler(Vector3 euler)
		{
			Quaternion qx = Axis(euler.x, 1, 0, 0), qy = Axis(euler.y, 0, 1, 0), qz = Axis(euler.z, 0, 0, 1);
			return qy * qx * qz;
		}

		static Quaternion Axis(float degrees, float ax, float ay, float az)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ", " + w + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		static KeyCode sDown, sPressed;
		// The host presses a key; it is down for the next frame only.
		public static void PressKey(KeyCode key) { sPressed = key; }
		/// <summary>
		/// Only one key can be down per frame in this stub, the last one pressed before the frame
		/// ended; Unity reports each key pressed that frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return sDown == key && key != KeyCode.None; }
		internal static void EndFrame() { sDown = sPressed; sPressed = KeyCode.None; }
		internal static void Reset() { sDown = sPressed = KeyCode.None; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isQuitting { get; private set; }
		/// <summary>
		/// The version and product name are fixed in this stub; Unity reads both from the player
		/// settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Dice Game"; } }

		// GAME_OFFLINE=1 cuts the game off from the internet.
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// Folder of the saved preferences and the PlayFab stand-in's store (GAME_DATA_DIR).
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dicegame");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>
		/// Quit here only saves the preferences and sets isQuitting; Unity stops the running
		/// player, except in the Editor.
		/// </summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			isQuitting = true;
		}

		internal static void Reset() { isQuitting = false; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				if (!string.IsNullOrEmpty(id))
					return id;
				return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 in this stub; Unity reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Random
	{
		static readonly System.Random sRandom = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Animator : Behaviour { }

	public class BoxCollider : Component { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets a flag, and isPlaying stays true until Stop; Unity plays the clip and
		/// clears isPlaying when it ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		System.Collections.Generic.List<Action> mListeners = new System.Collections.Generic.List<Action>();
		public void AddListener(Action call) { mListeners.Add(call); }
		public void Invoke() { foreach (Action a in mListeners.ToArray()) a(); }
		internal UnityEvent Copy() { var e = new UnityEvent(); e.mListeners.AddRange(mListeners); return e; }
	}
}
