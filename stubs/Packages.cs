// Stand-ins for the analytics, tween and car-controller packages: events are reported, nothing is drawn or driven.
using System;
using System.Collections;
using UnityEngine;

public static class Analytics {
	static void Report(params object[] values) => Console.WriteLine("analytics: " + string.Join(" ", values));
	public static void LogScreen(string screen) => Report("screen", screen);
	public static void LogLevelStart(int level) => Report("level start", level);
	public static void LogLevelFail(int level) => Report("level fail", level);
	public static void LogLevelComplete(int level) => Report("level complete", level);
	public static void LogEvent(string category, string action, float value) => Report(category, action, value);
}

public class iTween {
	/// <summary>
	/// Empty here, while iTween's CameraFadeAdd creates the overlay that later fades act on.
	/// </summary>
	public static void CameraFadeAdd() { }
	public static void CameraFadeTo(Hashtable args) => Console.WriteLine("camera fade to " + args["amount"] + " over " + args["time"] + " s");
	public static Hashtable Hash(params object[] args) {
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}
}

public class RCCCarControllerV2 : MonoBehaviour {
	public bool steeringWheelControl;
}
