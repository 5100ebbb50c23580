// Stand-in for the Unity engine (UnityEngine): Application, Screen, Input, Cursor, SystemInfo, Random, Ping and Debug on a desktop with no devices and no network use.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { Space, Escape, LeftShift, A, C, D, S, V, W, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum CursorMode { Auto }

	public static class Application
	{
		/// <summary>
		/// Always reports LinuxPlayer, whereas Unity reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Fixed at local-area reachability, whereas Unity reports the device's current network
		/// state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isPlaying { get { return true; } }

		// GAME_DATA_DIR if set, else a folder under the user's local application data.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
					dir = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "CardGameData");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		// Opens nothing: the address is only logged.
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static readonly Resolution[] modes =
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};

		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public class Gyroscope
	{
		internal Gyroscope() { }
		/// <summary>
		/// Always the identity rotation, where Unity gives the device's measured attitude.
		/// </summary>
		public Quaternion attitude { get { return Quaternion.identity; } }
		public bool enabled { get; set; }
		public float updateInterval { get; set; }
	}

	// No keyboard, mouse or gyroscope input reaches the game: keys and buttons are up, axes are 0.
	public static class Input
	{
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}

	public static class Cursor
	{
		/// <summary>
		/// Ignores all its arguments and leaves the cursor as it is, where Unity changes the
		/// hardware cursor.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get { return false; } }
	}

	public static class Random
	{
		static readonly System.Random source = new System.Random();
		public static float value { get { return (float)source.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (float)source.NextDouble(); }
	}

	// Sends nothing over the network: done on the next frame with a round trip of 0 ms.
	public sealed class Ping
	{
		readonly int doneFrame;
		public Ping(string address) { doneFrame = EngineLoop.begun + 1; }
		public bool isDone { get { return EngineLoop.begun >= doneFrame; } }
		public int time { get { return isDone ? 0 : -1; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}
}
