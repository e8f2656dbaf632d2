// Stand-in for Unity's core services (UnityEngine): PlayerPrefs kept in a plain file, Random,
// Mathf, Debug, colours, Animator (parameters remembered; a clip the host gives a trigger sends its
// end event), AudioSource (no sound device here) and blank AudioClip and Sprite placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>Stand-in: keeps the prefs in this file (lines of kind, key and value, tab-separated).</summary>
		public static void UseFile(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) { return; }
			foreach (string[] row in File.ReadAllLines(path).Select(l => l.Split('\t', 3)))
			{
				values[row[1]] = row[0] == "i" ? int.Parse(row[2]) : (object)row[2];
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}

		public static void Save()
		{
			if (file != null) { File.WriteAllLines(file, values.Select(p => (p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + p.Value)); }
		}

		static void Set(string key, object value)
		{
			values[key] = value;
			// Every change rewrites the whole file at once, whereas Unity keeps changes in memory
			// until Save or quit.
			Save();
		}
	}

	public static class Random
	{
		static System.Random source = new System.Random(Environment.TickCount);

		public static void InitState(int seed) { source = new System.Random(seed); }
		public static int Range(int minInclusive, int maxExclusive) { return maxExclusive > minInclusive ? source.Next(minInclusive, maxExclusive) : minInclusive; }
	}

	public static class Mathf
	{
		public static float PingPong(float t, float length)
		{
			float r = t - (float)Math.Floor(t / (length * 2)) * length * 2;
			return length - Math.Abs(r - length);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
		public static Color black { get { return new Color(0f, 0f, 0f); } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static implicit operator Color32(Color c) { return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a)); }
		static byte Byte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public static Color32 Lerp(Color32 a, Color32 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
		}

		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		readonly Dictionary<string, (float length, string endEvent)> clips = new Dictionary<string, (float, string)>();
		string playing;
		float clipEnd;

		/// <summary>Stand-in: a trigger with a clip plays it; when it ends, endEvent is sent to this object.</summary>
		public void AddClip(string trigger, float length, string endEvent) { clips[trigger] = (length, endEvent); }

		public bool GetBool(string name) { return parameters.TryGetValue(name, out bool v) && v; }
		public void SetBool(string name, bool value) { parameters[name] = value; }

		public void SetTrigger(string name)
		{
			// A trigger with a clip is used up by playing it; one without stays set.
			bool hasClip = clips.TryGetValue(name, out var clip);
			parameters[name] = !hasClip;
			if (hasClip)
			{
				playing = name;
				clipEnd = Time.time + clip.length;
			}
		}

		void Update()
		{
			if (playing == null || Time.time < clipEnd) { return; }
			string endEvent = clips[playing].endEvent;
			playing = null;
			SendMessage(endEvent);
		}

		internal override Component Copy()
		{
			Animator copy = (Animator)base.Copy();
			copy.parameters = new Dictionary<string, bool>(parameters);
			return copy;
		}
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		/// <summary>
		/// These do nothing here, unlike Unity, where they play and stop sound.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}
}
