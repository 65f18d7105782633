// Stand-in for the Unity engine (not the engine): time, input, saving, camera, sound, animation and UI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		/// <summary>
		/// Fixed at 0.02 s for every frame in this stub, while in Unity it varies from frame to
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
	}

	public enum KeyCode { F, Mouse0 }

	// Fed by the host: axes and buttons hold until changed, a pressed key is down for one frame.
	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static HashSet<string> buttons = new HashSet<string> ();
		public static HashSet<KeyCode> pressed = new HashSet<KeyCode> ();

		/// <summary>
		/// An axis name that was never set gives 0 here, while Unity throws for an axis it does not
		/// define.
		/// </summary>
		public static float GetAxis (string axisName) { return axes.GetValueOrDefault (axisName); }
		public static bool GetButton (string buttonName) { return buttons.Contains (buttonName); }
		public static bool GetKeyDown (KeyCode key) { return pressed.Contains (key); }
	}

	public static class Cursor {
		public static bool visible = true;
	}

	public static class Application {
		public static void LoadLevel (int index) { Engine.pending = index; }
		public static void Quit () { Engine.quit = true; }
	}

	// Saved as key=value lines in a file outside the checkout.
	public static class PlayerPrefs {
		public static string path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), "unity-stand-in", "prefs.txt");

		static string[] Lines () { return File.Exists (path) ? File.ReadAllLines (path) : new string[0]; }

		public static int GetInt (string key) {
			string line = Lines ().FirstOrDefault (l => l.StartsWith (key + "="));
			return line == null ? 0 : int.Parse (line.Substring (key.Length + 1));
		}

		public static void SetInt (string key, int value) {
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			File.WriteAllLines (path, Lines ().Where (l => !l.StartsWith (key + "=")).Append (key + "=" + value));
		}
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				return Engine.All ().Where (g => g.tag == "MainCamera").Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null);
			}
		}

		// From the camera along its facing.
		public Ray ViewportPointToRay (Vector3 position) { return new Ray (transform.position, transform.forward); }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools;
		public void SetBool (string name, bool value) { (bools = bools ?? new Dictionary<string, bool> ())[name] = value; }
		public bool GetBool (string name) { return bools != null && bools.GetValueOrDefault (name); }
	}

	public class Animation : Behaviour {
		public string playing;
		public bool Play (string animation) { playing = animation; return true; }
	}

	public class Renderer : Behaviour { }
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class AudioClip : Object { }

	// The stand-in speaker prints the clip it plays.
	public class AudioSource : Behaviour {
		public bool playOnAwake = true;
		public AudioClip clip;
		public float volume = 1;
		public void PlayOneShot (AudioClip clip) { Console.WriteLine ("sound: " + clip.name); }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Slider : Behaviour {
		public float minValue, maxValue = 1;
		float current;
		public float value { get { return current; } set { current = Math.Clamp (value, minValue, maxValue); } }
	}
}
