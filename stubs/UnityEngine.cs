// Stand-in for the Unity engine: only the members this project calls. Nothing is rendered or played;
// what a player would see change is printed. Engine does Unity's own part: messages sent by name, frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		public static T FindObjectOfType<T>() => GameObject.Components().OfType<T>().FirstOrDefault();
	}

	public class Sprite : Object { }

	public class Component : Object {
		public GameObject gameObject;
	}

	public class Behaviour : Component {
		bool on = true;
		public bool enabled { get => on; set { if (on != value) Console.WriteLine(gameObject.name + (value ? " on" : " off")); on = value; } }
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));
		public static void print(object message) => Debug.Log(message);
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour {
		float v = 1;
		public float volume { get => v; set { v = value; Console.WriteLine(gameObject.name + " volume " + value); } }
		/// <summary>
		/// Empty here, while Unity's AudioSource.Play starts the clip.
		/// </summary>
		public void Play() { }
	}

	public class GameObject : Object {
		public static List<GameObject> all = new();
		public List<Component> components = new();
		public string tag;
		public bool activeSelf { get; private set; }
		/// <summary>
		/// Unity's GameObject constructor has no active flag; here an object can start inactive.
		/// </summary>
		public GameObject(string name, bool active = true) { this.name = name; activeSelf = active; all.Add(this); }
		public void SetActive(bool value) { if (value != activeSelf) Console.WriteLine(name + (value ? " shown" : " hidden")); activeSelf = value; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public static IEnumerable<Component> Components() => all.Where(g => g.activeSelf).SelectMany(g => g.components);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.activeSelf && g.tag == tag);
	}

	public static class Time {
		// time: scaled seconds since start.
		public static float timeScale = 1, time;
	}

	// Kept in a file in the working directory, read back at the next run.
	public static class PlayerPrefs {
		const string Path = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs = System.IO.File.Exists(Path) ? System.IO.File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => prefs.GetValueOrDefault(key, defaultValue);
		public static void Save() {
			var lines = prefs.Select(p => p.Key + "=" + p.Value).ToArray();
			System.IO.File.WriteAllLines(Path, lines);
			Console.WriteLine("prefs saved: " + string.Join(", ", lines));
		}
	}

	public static class Application {
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static void OpenURL(string url) => Console.WriteLine("open URL " + url);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("error: " + message);
	}

	public static class Engine {
		public static List<(float at, MonoBehaviour target, string method)> invokes = new();

		public static void Send(string message) {
			foreach (var b in GameObject.Components().OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
				Call(b, message);
		}

		static void Call(MonoBehaviour target, string method) =>
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);

		// One frame: the scaled clock, the due Invokes, then each Update.
		public static void Frame(float seconds) {
			Time.time += seconds * Time.timeScale;
			foreach (var i in invokes.Where(i => i.at <= Time.time).ToList()) {
				invokes.Remove(i);
				Call(i.target, i.method);
			}
			Send("Update");
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		static Scene active;
		// The host builds the scene here.
		public static Action<Scene> sceneLoaded;
		public static Scene GetActiveScene() => active;
		/// <summary>
		/// Loads at once here; Unity completes LoadScene in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) {
			Console.WriteLine("load scene " + sceneName);
			GameObject.all.Clear();
			Engine.invokes.Clear();
			active.name = sceneName;
			sceneLoaded?.Invoke(active);
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		Sprite s;
		public Sprite sprite { get => s; set { s = value; Console.WriteLine(gameObject.name + " sprite " + value.name); } }
	}

	public class Text : Behaviour {
		string t;
		public string text { get => t; set { t = value; Console.WriteLine(gameObject.name + ": " + value); } }
	}
}
