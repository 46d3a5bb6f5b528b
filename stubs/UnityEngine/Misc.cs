// Stand-in for the Unity engine's static services: Debug, Time, PlayerPrefs, Application and
// the small helpers the scripts call. PlayerPrefs live in memory; Save writes them to the file that
// the setting PLAYER_PREFS names, and that file is read at start.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>
		/// Reads the clock on every call, so the value moves on within a frame, unlike Unity, whose
		/// Time.time stays fixed for the whole frame.
		/// </summary>
		public static float time
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> prefs = Load();

		static Dictionary<string, string[]> Load()
		{
			string file = Environment.GetEnvironmentVariable("PLAYER_PREFS");
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) {
				return new Dictionary<string, string[]>();
			}
			return JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file));
		}

		/// <summary>
		/// Prefs reach the file only when Save is called in this stub, while Unity also writes them
		/// when the application quits.
		/// </summary>
		public static void Save()
		{
			string file = Environment.GetEnvironmentVariable("PLAYER_PREFS");
			if (!string.IsNullOrEmpty(file)) {
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
			}
		}

		static string Get(string key, string type)
		{
			return prefs.TryGetValue(key, out string[] entry) && entry[0] == type ? entry[1] : null;
		}

		public static void SetInt(string key, int value)
		{
			prefs[key] = new[] { "int", value.ToString() };
		}

		public static int GetInt(string key)
		{
			return int.Parse(Get(key, "int") ?? "0");
		}

		public static void SetFloat(string key, float value)
		{
			prefs[key] = new[] { "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) };
		}

		public static float GetFloat(string key)
		{
			return float.Parse(Get(key, "float") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			prefs[key] = new[] { "string", value };
		}

		public static string GetString(string key)
		{
			return Get(key, "string") ?? string.Empty;
		}

		public static bool HasKey(string key)
		{
			return prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			prefs.Remove(key);
		}

		public static void DeleteAll()
		{
			prefs.Clear();
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>Reachable unless a test sets it.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Console.WriteLine("Vibrate");
		}
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets()
		{
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	// Calls into Android through JNI, which needs an Android device.
	public class AndroidJavaObject
	{
		public T Call<T>(string methodName, params object[] args)
		{
			throw new NotSupportedException("AndroidJavaObject needs an Android device");
		}

		public T GetStatic<T>(string fieldName)
		{
			throw new NotSupportedException("AndroidJavaObject needs an Android device");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
