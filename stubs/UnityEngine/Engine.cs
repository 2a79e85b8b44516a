// Stand-in for the Unity engine (UnityEngine): settings, time, screen, console, GUI and ray casts.
// Unity cannot run here; only the members that the game scripts call are kept. The host (the
// example or a test) sets what the engine would: screen size, the loaded level, GUI clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	// The engine's saved settings, kept in memory; a missing key reads 0 or "".
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt (string key) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat (string key) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString (string key) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt (string key, int value) { prefs[key] = value; }
		public static void SetFloat (string key, float value) { prefs[key] = value; }
		public static void SetString (string key, string value) { prefs[key] = value; }
		public static bool HasKey (string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll () { prefs.Clear(); }
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
		public static float timeSinceLevelLoad;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application {
		public static int loadedLevel;
		// The level that LoadLevel was last asked for, -1 before any; no scene is loaded here.
		public static int levelLoading = -1;
		public static void LoadLevel (int index) { levelLoading = index; }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class Debug {
		// The engine's console; the host may point it elsewhere.
		public static TextWriter console = Console.Out;
		public static void Log (object message) { console.WriteLine(message); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos {
		public static Color color;
		public static readonly List<Vector3[]> lines = new List<Vector3[]>();
		public static void DrawLine (Vector3 from, Vector3 to) { lines.Add(new Vector3[] { from, to }); }
	}

	public static class GUI {
		public static GUISkin skin;
		// What this frame's OnGUI calls drew, in order: label texts and textures.
		public static readonly List<object> drawn = new List<object>();
		// A click that the host places, in screen pixels, for the next OnGUI pass.
		public static Vector2? click;

		public static void Label (Rect position, string text) { drawn.Add(text); }
		public static void Label (Rect position, string text, GUIStyle style) { drawn.Add(text); }
		public static void DrawTexture (Rect position, Texture image) { drawn.Add(image); }
		public static bool Button (Rect position, string text, GUIStyle style) { return click.HasValue && position.Contains(click.Value); }
	}

	public class GUISkin : Object {
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUIStyle {
		public int fontSize;
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Transform transform;
	}

	public static class Physics {
		// The nearest enabled collider box of an active object along the ray; a box that holds
		// the origin is not hit.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 d = direction.normalized;
			float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
			foreach (Collider c in PlayerLoop.Colliders()) {
				Vector3 p = c.transform.position;
				float[] lo = { p.x - c.size.x / 2, p.y - c.size.y / 2, p.z - c.size.z / 2 };
				float[] hi = { p.x + c.size.x / 2, p.y + c.size.y / 2, p.z + c.size.z / 2 };
				if (Enumerable.Range(0, 3).All(i => o[i] > lo[i] && o[i] < hi[i])) continue;
				float near = float.NegativeInfinity, far = distance;
				Vector3 normal = new Vector3(0, 0, 0);
				for (int i = 0; i < 3 && near <= far; i++) {
					if (dir[i] == 0) {
						if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
					float side = dir[i] > 0 ? -1 : 1;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > near) {
						near = t1;
						normal = new Vector3(i == 0 ? side : 0, i == 1 ? side : 0, i == 2 ? side : 0);
					}
					far = Math.Min(far, t2);
				}
				if (near < 0 || near > far || (found && near >= hitInfo.distance)) continue;
				found = true;
				hitInfo = new RaycastHit { point = origin + d * near, normal = normal, distance = near, transform = c.transform };
			}
			return found;
		}
	}
}
