// Stand-in for the Unity engine: time, screen, input, log, application, player prefs and downloads.
// The host sets the touch, keys and tilt; the reads are computed from them. PlayerPrefs live in the file
// that PlayerPrefs.FilePath names; WWW downloads for real (http_proxy is honoured; file and relative
// paths are read from disk at once).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, host-settable sizes defaulting to 1280×720, where Unity reports the
		/// real screen.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		static bool _touching, _wasTouching;
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		/// <summary>The host's part: the finger is on the screen (or lifted).</summary>
		public static void Touch(bool down) { _touching = down; }
		/// <summary>The host's part: a key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key) { _keys.Add(key); }

		/// <summary>
		/// Only button 0 is backed, by the host's touch. Other buttons always read false.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _touching; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _touching && !_wasTouching; }
		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }

		internal static void EndFrame()
		{
			_wasTouching = _touching;
			_keys.Clear();
		}

		internal static void Reset()
		{
			_touching = _wasTouching = false;
			_keys.Clear();
			mousePosition = acceleration = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.LoadLevel(name);
			return new AsyncOperation();
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	/// <summary>
	/// Empty here, without the isDone or progress that Unity's has.
	/// </summary>
	public class AsyncOperation { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class PlayerPrefs
	{
		/// <summary>The file the prefs are kept in (a setting of the host).</summary>
		public static string FilePath = "playerprefs.txt";
		static Dictionary<string, int> _values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, int>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
						_values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
				return _values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }

		internal static void Unload() { _values = null; }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<byte[]> _download;

		public WWW(string url)
		{
			var uri = new Uri(new Uri(Directory.GetCurrentDirectory() + "/"), url);
			if (!uri.IsFile) _download = _http.GetByteArrayAsync(uri);
			else try { _download = Task.FromResult(File.ReadAllBytes(uri.LocalPath)); }
			catch (IOException e) { _download = Task.FromException<byte[]>(e); }
		}

		internal bool isDone { get { return _download.IsCompleted; } }
		public string error { get { return _download.IsFaulted ? _download.Exception.GetBaseException().Message : null; } }
		public string text { get { return _download.IsCompletedSuccessfully ? Encoding.UTF8.GetString(_download.Result) : ""; } }
		public Texture2D texture
		{
			get { return _download.IsCompletedSuccessfully ? new Texture2D { bytes = _download.Result } : null; }
		}
		public void Dispose() { }
	}

	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
}
