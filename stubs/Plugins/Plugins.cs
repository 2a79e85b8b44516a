// Stand-ins for the outside plug-ins that the scripts call: the vehicle-physics controller, the
// analytics plug-in and the display-ad SDK. None can be had here; only called members are kept.
using System.Collections.Generic;
using UnityEngine;

// The vehicle-physics controller on the player's cars. It simulates nothing: the host reads its
// inputs and whether it is enabled.
public class CarControl : MonoBehaviour {
	public float brakeInput;
	public float steerInput;
}

// The analytics plug-in: logs each event in memory and sends nothing.
public class GoogleAnalyticsV3 : MonoBehaviour {
	public static GoogleAnalyticsV3 instance;
	public readonly List<string> events = new List<string>();

	public virtual void Awake () {
		instance = this;
	}

	public void LogEvent (string eventCategory, string eventAction, string eventLabel, long value) {
		events.Add(eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
}

// The display-ad SDK: serves no ad, and keeps the calls that it got, in order.
public static class AdController {
	public const string TYPE_DISPLAY = "display";
	public static readonly List<string> calls = new List<string>();

	public static void initAdWithSectionId (string sectionId, string adType) {
		calls.Add("initAdWithSectionId " + sectionId + " " + adType);
	}

	public static void loadAdToCache () {
		calls.Add("loadAdToCache");
	}

	public static void loadAd () {
		calls.Add("loadAd");
	}
}
