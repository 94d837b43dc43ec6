// Stand-in for the Unity engine's runtime (UnityEngine.dll): time, input, the immediate-mode GUI, application settings, logging, PlayerPrefs, and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public enum KeyCode {
		Return = 13,
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
	}

	public static class Time {
		public static int frameCount { get; internal set; }
		/// <summary>
		/// A fixed step here, where Unity gives the real time of the last frame, so Time.time is
		/// frameCount × 0.02.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => frameCount * deltaTime;
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1000 × 600 here, unlike Unity, which reports the real screen or window size.
		/// </summary>
		public static int width => 1000;
		public static int height => 600;
	}

	public static class Application {
		public static bool isEditor, isWebPlayer;
		public static string absoluteURL = "", dataPath = "";
		public static SystemLanguage systemLanguage {
			get {
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.Parent.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
				return Enum.TryParse(c.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
			}
		}
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard error, leaving standard output to the host's replies.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
	}

	public static class PlayerPrefs {
		public static string file = "PlayerPrefs.json";
		static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs => prefs ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
	}

	public static class Input {
		/// <summary>
		/// Ignores which button is asked for; the host sets one flag for all.
		/// </summary>
		public static bool GetMouseButton(int button) => Engine.mouseButton;
		public static float GetAxis(string axisName) => Engine.axes.GetValueOrDefault(axisName);
		public static bool GetKeyUp(KeyCode key) => Engine.keyUp == key;
	}

	public static class GUI {
		public static GUISkin skin;
		static void Draw(string control, string text) => Engine.drawing.Add(control + ": " + text);
		static bool Clicked(string text) => Engine.click != null && text.Trim() == Engine.click.Trim();
		public static void Label(Rect position, string text) => Draw("label", text);
		/// <summary>
		/// The style is ignored here.
		/// </summary>
		public static void Label(Rect position, string text, string style) => Draw("label", text);
		/// <summary>
		/// A button counts as clicked when the host's click text equals its label, both trimmed,
		/// not by mouse position as in Unity.
		/// </summary>
		public static bool Button(Rect position, string text) {
			Draw("button", text);
			return Clicked(text);
		}
		public static string TextField(Rect position, string text) {
			// The host's typed text replaces the whole field rather than editing it.
			text = Engine.typed ?? text;
			Draw("field", text);
			return text;
		}
		public static bool Toggle(Rect position, bool value, string text) {
			value ^= Clicked(text);
			Draw("toggle", (value ? "[x]" : "[ ]") + text);
			return value;
		}
		public static int Toolbar(Rect position, int selected, string[] texts) => SelectionGrid(position, selected, texts, texts.Length);
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) {
			int clicked = Array.FindIndex(texts, Clicked);
			if (clicked >= 0) selected = clicked;
			Draw("choice", string.Join(" | ", texts.Select((t, i) => i == selected ? "[" + t + "]" : t)));
			return selected;
		}
	}

	// The host's side: it runs the frames and hands in the player's actions, each for the next frame.
	public static class Engine {
		internal static List<Component> components = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static List<string> drawing = new List<string>();
		public static List<string> screen = new List<string>();
		public static string click, typed;
		public static bool mouseButton;
		public static KeyCode? keyUp;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static Coroutine Run(IEnumerator routine) {
			Coroutine c = new Coroutine(routine);
			c.Step();
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static object Call(Component b, string message) {
			string key = b.GetType().FullName + "." + message;
			if (!methods.TryGetValue(key, out MethodInfo m)) methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try {
				return m?.Invoke(b, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		public static void Frame() {
			components.RemoveAll(c => !c);
			List<MonoBehaviour> live = components.OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in live) {
				if (b && b.enabled && !b.started) {
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) Run(routine);
				}
			}
			Send(live, "Update");
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.ready) c.Step();
			coroutines.RemoveAll(c => c.done);
			Send(live, "LateUpdate");
			drawing = new List<string>();
			Send(live, "OnGUI");
			screen = drawing;
			click = typed = null;
			keyUp = null;
			mouseButton = false;
			axes.Clear();
			Time.frameCount++;
		}

		static void Send(List<MonoBehaviour> live, string message) {
			foreach (MonoBehaviour b in live) if (b && b.enabled && b.started) Call(b, message);
		}

		// Points the mouse at the collider whose mesh centre is nearest the point, and clicks it.
		public static void Touch(Vector3 point) {
			Component hit = components.Where(c => c is MeshCollider && c).OrderBy(c => (MeshCentre(c) - point).magnitude).FirstOrDefault();
			if (hit == null) return;
			foreach (string message in new[] {"OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseExit"}) {
				foreach (Component b in hit.gameObject.components.ToArray()) if (b is MonoBehaviour) Call(b, message);
			}
		}

		static Vector3 MeshCentre(Component c) {
			Vector3[] vertices = ((MeshFilter) c.GetComponent(typeof(MeshFilter))).mesh.vertices;
			Vector3 sum = Vector3.zero;
			foreach (Vector3 v in vertices) sum += c.transform.TransformPoint(v);
			return sum / vertices.Length;
		}
	}
}
