// The start: does Unity's part for the GamePlay scene. Typed lines are button clicks and frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
	const float Frame = 0.1f;
	/// <summary>
	/// Each name is a public GamePlayManager field that Build fills by reflection with a new
	/// GameObject of that name. Names containing Panel are created inactive, and all the others
	/// active.
	/// </summary>
	const string Objects = "player pausePanel levelFailPanel levelCompletePanel confirmPanel rateUsPanel unlockPanel unlockPanel2 reverseBtn driveBtn raceBtn brakeBtn nextBtn changeControlsBtn";

	public static void Main(string[] args) {
		Start(args.Length > 0 ? int.Parse(args[0]) : 1);
		// The scene is checked before each read. So a button that loads another scene ends the
		// loop after its line is handled, as does the end of input.
		for (string line; SceneManager.GetActiveScene().name == "GamePlay" && (line = Console.ReadLine()) != null;) {
			try {
				Line(line);
			} catch (Exception e) {
				// MethodInfo.Invoke wraps whatever a button method throws in a
				// TargetInvocationException, so the inner message is printed and reading goes on.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			if (line.Trim() == "quit") break;
		}
	}

	public static void Start(int level) {
		GameConstants.activeLevel = level;
		Time.time = 0;
		// Set before LoadScene, which calls it at once here, so Build has made the manager and car
		// before Status looks them up.
		SceneManager.sceneLoaded = scene => { if (scene.name == "GamePlay") Build(); };
		SceneManager.LoadScene("GamePlay");
		Status();
	}

	static void Build() {
		var gm = new GameObject("GamePlayManager").AddComponent<GamePlayManager>();
		foreach (var name in Objects.Split(' '))
			typeof(GamePlayManager).GetField(name).SetValue(gm, new GameObject(name, !name.Contains("Panel")));
		gm.player.AddComponent<RCCCarControllerV2>().steeringWheelControl = true;
		gm.changeControlsBtn.AddComponent<Image>();
		gm.rewardText = new GameObject("rewardText").AddComponent<Text>();
		gm.steeringBtn = new Sprite { name = "steering" };
		gm.ButtonBtn = new Sprite { name = "buttons" };
		gm.BtnSound = new GameObject("BtnSound").AddComponent<AudioSource>();
		gm.listener = new GameObject("listener").AddComponent<AudioListener>();
		new GameObject("Music") { tag = "Music" }.AddComponent<AudioSource>();
		new GameObject("RewardedVideo").AddComponent<RewardedVideo>();
		// All Awake calls finish before any Start, and each reaches only enabled MonoBehaviours on
		// active objects.
		Engine.Send("Awake");
		Engine.Send("Start");
	}

	// METHOD [ARG] clicks a button and runs a frame, wait SECONDS runs frames, quit ends the game.
	public static void Line(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		if (words[0] == "wait") {
			// Frames of 0.1 s run until their sum reaches the number, so wait 0.5 runs about five.
			// Frame scales each by Time.timeScale, so at scale 0 Update still runs but the clock
			// stands.
			for (float t = 0; t < float.Parse(words[1], CultureInfo.InvariantCulture); t += Frame) Engine.Frame(Frame);
		} else if (words[0] == "quit") {
			Engine.Send("OnApplicationQuit");
			return;
		} else {
			var method = typeof(GamePlayManager).GetMethod(words[0]);
			if (method == null) {
				Console.WriteLine("no button calls " + words[0]);
				return;
			}
			var types = method.GetParameters().Select(p => p.ParameterType).ToArray();
			// Each further word is converted to the parameter at its position, so
			// toggleConfirmPanel true passes the bool true.
			method.Invoke(UnityEngine.Object.FindObjectOfType<GamePlayManager>(), words.Skip(1).Select((word, i) => Convert.ChangeType(word, types[i], CultureInfo.InvariantCulture)).ToArray());
			Engine.Frame(Frame);
		}
		Status();
	}

	static void Status() {
		// After a button loads another scene the objects are gone and no car would be found, so
		// nothing is printed.
		if (SceneManager.GetActiveScene().name != "GamePlay") return;
		var car = UnityEngine.Object.FindObjectOfType<RCCCarControllerV2>();
		Console.WriteLine($"[level {GameConstants.activeLevel}, unlocked {PlayerPrefs.GetInt(GameConstants.unlockedLevels)}, time scale {Time.timeScale}, pauseCheck {GameConstants.pauseCheck}, wheel {car.steeringWheelControl}]");
	}
}
