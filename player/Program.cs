// The host's part of the Unity player: builds what the scene held, runs the frames, and takes the player's actions from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		List<string> options = new List<string>(args);
		// Remove both tests for the flag and drops it, so it can't later be taken as the mode.
		Application.isEditor = options.Remove("--editor");
		Application.absoluteURL = Option(options, "--webplayer") ?? "";
		Application.isWebPlayer = Application.absoluteURL != "";
		// With --webplayer and no --data, the data path is the URL up to its last slash, without
		// the slash; otherwise it is the program's own folder without a trailing slash.
		Application.dataPath = Option(options, "--data") ?? (Application.isWebPlayer ? Application.absoluteURL.Substring(0, Application.absoluteURL.LastIndexOf('/')) : AppContext.BaseDirectory.TrimEnd('/'));
		PlayerPrefs.file = Option(options, "--prefs") ?? PlayerPrefs.file;
		// Runs after every Option call has removed its name and value, so the first word left is
		// the mode.
		string mode = options.FirstOrDefault() ?? "game";
		nCube cube = null;
		// Only the game mode builds the cube; in the other two modes cube stays null and the scene
		// command prints nothing.
		if (mode == "readxml") new GameObject(mode).AddComponent(typeof(readxml));
		else if (mode == "scores") ((scores) new GameObject(mode).AddComponent(typeof(scores))).skin1 = new GUISkin();
		else cube = BuildScene();
		// One frame runs before any input, so Start has run and screen already lists the first
		// GUI.
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ');
			// Everything after the command word, inner spaces kept: "click  New game" gives "New
			// game".
			string text = line.Trim().Substring(words[0].Length).TrimStart(' ');
			switch (words[0]) {
				case "click": Engine.click = text; break;
				case "type": Engine.typed = text; break;
				case "key": Engine.keyUp = Enum.Parse<KeyCode>(text, true); break;
				case "drag":
					Engine.mouseButton = true;
					Engine.axes["Mouse X"] = Number(words[1]);
					Engine.axes["Mouse Y"] = Number(words[2]);
					break;
				case "scroll": Engine.axes["Mouse ScrollWheel"] = Number(words[1]); break;
				case "touch": Engine.Touch(new Vector3(Number(words[1]), Number(words[2]), Number(words[3]))); break;
				case "wait":
					// Time advances a fixed 0.02 per frame, so "wait 1" runs about fifty frames;
					// continue skips the single frame below.
					float end = Time.time + Number(words[1]);
					while (Time.time < end) Engine.Frame();
					continue;
				case "screen":
					foreach (string control in Engine.screen) Console.WriteLine(control);
					continue;
				case "scene":
					if (cube) PrintScene(cube);
					continue;
				// Unknown commands, like screen and scene above, run no frame and change nothing.
				default: continue;
			}
			// Every action command gets exactly one frame to act in; Frame then clears the input
			// again.
			Engine.Frame();
		}
	}

	static string Option(List<string> options, string name) {
		// Removes the name and the word after it and returns that word, or null when the name is
		// absent.
		int i = options.IndexOf(name);
		if (i < 0) return null;
		string value = options[i + 1];
		options.RemoveRange(i, 2);
		return value;
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static nCube BuildScene() {
		nCube cube = (nCube) new GameObject("cube").AddComponent(typeof(nCube));
		cube.n = 3;
		Color[] colours = {new Color(1, 1, 1), new Color(1, 1, 0), new Color(1, 0, 0), new Color(1, 0.5f, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(0.1f, 0.1f, 0.1f)};
		cube.mats = colours.Select(c => new Material(Shader.Find("Specular")) { color = c }).ToArray();
		cube.textures = new[] {"L", "R", "D", "UP", "TL", "TR", "BR", "BL"}.Select(Blank).ToArray();
		cube.arrowtex = Blank("arrowtex");
		cube.basetex = Blank("basetex");
		cube.basePlane = new GameObject("basePlane");
		// The camera's orbit script is added disabled, so Frame sends it no Start or LateUpdate
		// until something enables it.
		cube.cam = new GameObject("camera");
		((Cameraorbit) cube.cam.AddComponent(typeof(Cameraorbit))).enabled = false;
		cube.skin1 = new GUISkin();
		return cube;
	}

	static Texture2D Blank(string name) => new Texture2D(64, 64) { name = name };

	// Each box of the cube with its world position, its eulerAngles and the _MainTex that its stickers show; then the camera.
	static void PrintScene(nCube cube) {
		foreach (Transform box in cube.transform) {
			IEnumerable<string> textures = box.GetComponentsInChildren(typeof(Renderer)).Select(r => ((Renderer) r).material.GetTexture("_MainTex")).Where(t => t).Select(t => t.name != "" ? t.name : t.width + "x" + t.height);
			Console.WriteLine(box.name + " " + box.position + " " + box.rotation.eulerAngles + " " + string.Join(" ", textures));
		}
		Console.WriteLine("camera " + cube.cam.transform.position);
	}
}
