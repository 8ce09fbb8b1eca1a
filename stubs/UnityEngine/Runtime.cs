// Stand-in for the Unity engine: time, input, screen, application, player prefs, output, the immediate-mode
// GUI record, the camera, and the parts (sound, renderers, lights, particles, meshes, textures) that keep
// their values; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space, Tab, Escape, LeftAlt, LeftShift, F1, Mouse0, Mouse1, R
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 here, so every frame lasts the same and physics steps match it. In Unity
		/// this is the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public static class Input
	{
		public static Vector3 mousePosition => Engine.Current.m_Mouse;
		public static bool GetKey(KeyCode key) => Engine.Current.m_Held.Contains(key);
		public static bool GetKey(string name) => GetKey(Enum.Parse<KeyCode>(name, true));
		public static bool GetKeyDown(KeyCode key) => Engine.Current.m_Down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Engine.Current.m_Up.Contains(key);
		/// <summary>
		/// Any name other than Fire1 or Fire2 reads Space here. Unity looks the name up in the
		/// input settings and throws for a button that is not set up.
		/// </summary>
		public static bool GetButton(string name) => GetKey(name == "Fire1" ? KeyCode.Mouse0 : name == "Fire2" ? KeyCode.Mouse1 : KeyCode.Space);
		public static float GetAxis(string name) => Engine.Current.m_Axes.TryGetValue(name, out float v) ? v : 0;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is always 800 by 600 in this stub, unlike Unity, which reports the real
		/// window size.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
		public static bool lockCursor { get => Engine.Current.m_LockCursor; set => Engine.Current.m_LockCursor = value; }
	}

	public static class Application
	{
		public static bool isEditor => false;
		public static bool isWebPlayer => false;
		public static int loadedLevel => Engine.Current.m_LoadedLevel;
		public static string loadedLevelName => Engine.Scenes[loadedLevel].name;
		public static void LoadLevel(int index) => Engine.Current.LoadLevel(index);
		public static void LoadLevel(string name) => LoadLevel(Engine.Scenes.FindIndex(s => s.name == name));

		public static void Quit()
		{
			Engine e = Engine.Current;
			if (e.m_Net.m_Type != NetworkPeerType.Disconnected) Network.Disconnect();
			e.Running = false;
			e.Print("quit");
		}
	}

	public static class PlayerPrefs
	{
		public static string GetString(string key) => Engine.Current.m_Prefs.TryGetValue(key, out string v) ? v : string.Empty;
		public static void SetString(string key, string value) => Engine.Current.m_Prefs[key] = value;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Current.Print(message?.ToString());
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : ScriptableObject { }

	public sealed class GUILayoutOption
	{
		internal float m_Height;
	}

	// One OnGUI pass a frame here, so the current event is always that frame's repaint.
	public enum EventType { Repaint }
	public sealed class Event
	{
		public static Event current { get; } = new Event();
		public EventType type => EventType.Repaint;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin { get => Engine.Current.m_Skin; set => Engine.Current.m_Skin = value; }
		internal static void Record(string line) => Engine.Current.m_Gui.Add(line);
		public static void Box(Rect position, string text) => Record("Box " + position + " \"" + text + "\"");
		/// <summary>
		/// The style argument is ignored in this stub, so the record is the same as an unstyled
		/// Box.
		/// </summary>
		public static void Box(Rect position, string text, GUIStyle style) => Box(position, text);
		public static void DrawTexture(Rect position, Texture image) => Record("DrawTexture " + position + " " + image.width + "x" + image.height);
	}

	public static class GUILayout
	{
		public static GUILayoutOption Height(float height) => new GUILayoutOption { m_Height = height };
		public static void Space(float pixels) { }

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.Record("Window " + screenRect + " \"" + text + "\"");
			func(id);
			return screenRect;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Engine.Current.m_LastLabel = text;
			GUI.Record("Label \"" + text + "\"");
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Record("Button \"" + text + "\"");
			return Engine.Current.m_ClickNow == text;
		}

		// Returns what the host typed into the field under the last label, once; else the value as it is.
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			Engine e = Engine.Current;
			if (e.m_LastLabel != null && e.m_Typed.Remove(e.m_LastLabel, out string typed)) text = typed;
			GUI.Record("TextField \"" + text + "\"");
			return text;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => Engine.Current.LiveObjects().Where(o => o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>()).LastOrDefault(c => c && c.enabled);

		public Ray ScreenPointToRay(Vector3 p)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			var local = new Vector3((p.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (p.y / Screen.height * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => Engine.Current.Print("sound play " + clip?.name);
		public void Stop() => Engine.Current.Print("sound stop " + clip?.name);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Current.Print("sound " + clip?.name + " at " + position);
	}

	public class Material
	{
		public Color color = Color.white;
		public override string ToString() => color.ToString();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 1, startSpeed = 5, duration = 1;
		public bool isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		readonly Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		/// <summary>
		/// Coordinates are used as given in this stub, so an x past the width writes into another
		/// row and anything outside the array throws. Unity instead clamps or repeats out-of-range
		/// coordinates according to the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color) => m_Pixels[y * width + x] = color;
		public Color GetPixel(int x, int y) => m_Pixels[y * width + x];
		public void Apply() { }

		// A real PNG: RGBA, 8 bits a channel, the top row first, zlib-compressed, each chunk with its CRC.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = GetPixel(x, y);
					foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255));
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);

			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new List<byte>();
			header.AddRange(BigEndian(width));
			header.AddRange(BigEndian(height));
			header.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = type.Select(ch => (byte)ch).Concat(data).ToArray();
			s.Write(BigEndian(data.Length));
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc));
		}
	}
}
