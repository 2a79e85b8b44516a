// The start: plays the engine's part for one race. It builds the race scene from the game's own
// scripts with the values a scene would hold, runs its frames through the stand-in player loop,
// moves the cars in place of the physics engine, and prints what the screen shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program {
	static GameObject Box (string name, string tag, Vector3 at, Vector3 size, bool trigger, Transform parent = null) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent;
		go.transform.position = at;
		Collider box = go.AddComponent<Collider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	static WheelCollider Wheel (GameObject car, string name) {
		GameObject wheel = new GameObject(name);
		wheel.transform.parent = car.transform;
		wheel.transform.position = car.transform.position;
		WheelCollider collider = wheel.AddComponent<WheelCollider>();
		collider.radius = 0.4f;
		return collider;
	}

	// A computer car as its prefab holds it: body box on the root and a child box tagged "AI".
	static AICarScript AICar (string name, float z, float topSpeed, Counter counter, CalcPosition calc, Transform route) {
		GameObject car = Box(name, name, new Vector3(-10, 0, z), new Vector3(3, 1.5f, 3), false);
		car.transform.localEulerAngles = new Vector3(0, 90, 0);
		Box("Body", "AI", car.transform.position, new Vector3(2.5f, 1, 2.5f), false, car.transform);
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		AICarScript ai = car.AddComponent<AICarScript>();
		ai.enabled = false;
		ai.CounterScript = counter;
		ai.PosScript = calc;
		ai.pathGroup = route;
		ai.topSpeed = topSpeed;
		ai.wheelFL = Wheel(car, "WheelFL");
		ai.wheelFR = Wheel(car, "WheelFR");
		ai.wheelRL = Wheel(car, "WheelRL");
		ai.wheelRR = Wheel(car, "WheelRR");
		ai.breakingMesh = car.AddComponent<MeshRenderer>();
		ai.idleBreakLight = new Material { name = "BrakeLightOff" };
		ai.activeBreakLight = new Material { name = "BrakeLightOn" };
		ai.gearRatio = new int[] { 20, 40, 60, 80, 100, 120, 140, 160, 180, 200 };
		ai.isControll = true;
		return ai;
	}

	// What DisableCollider hides of a finished car: its parts, while the root stays for finish to find.
	static GameObject[] Parts (AICarScript ai) {
		return ai.GetComponentsInChildren(typeof(Transform)).Skip(1).Select(t => t.gameObject).ToArray();
	}

	// Physics in place of the engine's: torque speeds the car up, brakes slow it, and it heads
	// for the waypoint that its own script targets.
	static void Drive (AICarScript ai, float dt) {
		if (!ai.gameObject.activeInHierarchy || ai.path == null) return;
		Rigidbody body = ai.GetComponent<Rigidbody>();
		float torque = ai.wheelRL.motorTorque - ai.wheelRL.brakeTorque - ai.wheelFL.brakeTorque;
		float speed = body.velocity.magnitude * 3.6f;
		speed = Math.Max(0, speed + (0.4f * torque - 0.1f * speed) * dt);
		Vector3 to = ((Transform)ai.path[ai.currentPathObj]).position - ai.transform.position;
		ai.transform.localEulerAngles = new Vector3(0, (float)(Math.Atan2(to.x, to.z) * 180 / Math.PI), 0);
		ai.transform.position += to.normalized * Math.Min(to.magnitude, speed / 3.6f * dt);
		body.velocity = to.normalized * (speed / 3.6f);
		ai.wheelRL.rpm = ai.wheelRR.rpm = speed * 1000 / (6 * ai.wheelRL.radius * 60);
	}

	static string Clock () {
		return string.Format("[{0}:{1:00.0}]", (int)Time.timeSinceLevelLoad / 60, Time.timeSinceLevelLoad % 60);
	}

	static int Main () {
		Debug.console = TextWriter.Null; // the engine's console (print, Debug.Log) is not the screen
		// What the menu saves before it loads the first track, scene 3.
		PlayerPrefs.SetInt("Vehicle", 0);
		PlayerPrefs.SetInt("Tracks", 1);
		PlayerPrefs.SetInt("Laps", 1);
		PlayerPrefs.SetFloat("SoundVol", 1);
		PlayerPrefs.SetFloat("MusicVol", 1);
		Application.loadedLevel = 3;

		// The route: the group itself is path[0], on the start line, and its children the corners.
		Transform route = new GameObject("Waypoints").transform;
		Vector3[] corners = { new Vector3(150, 0, 0), new Vector3(200, 0, 50), new Vector3(150, 0, 100),
			new Vector3(-150, 0, 100), new Vector3(-200, 0, 50), new Vector3(-150, 0, 0) };
		foreach (Vector3 corner in corners) {
			Transform waypoint = new GameObject("Waypoint").transform;
			waypoint.parent = route;
			waypoint.position = corner;
		}
		Vector3[] checks = { new Vector3(50, 0, 0), new Vector3(100, 0, 0), new Vector3(100, 0, 100),
			new Vector3(0, 0, 100), new Vector3(-100, 0, 100), new Vector3(-100, 0, 0), new Vector3(-50, 0, 0) };
		GameObject[] points = checks.Select((at, i) => Box("Point" + i, "CheckPoint", at, new Vector3(2, 10, 40), true)).ToArray();

		// The finish line, named as the point that follows the last checkpoint; its box is off
		// until finish turns it on.
		GameObject line = Box("Point" + checks.Length, "Untagged", new Vector3(0, 0, 0), new Vector3(2, 10, 40), true);
		line.collider.enabled = false;
		finish fin = line.AddComponent<finish>();
		line.AddComponent<laps>();
		DisableCollider hide = line.AddComponent<DisableCollider>();
		GUISkin skin = new GUISkin { customStyles = Enumerable.Range(0, 10).Select(i => new GUIStyle()).ToArray() };

		CalcPosition calc = new GameObject("HUD").AddComponent<CalcPosition>();
		GameObject counterObject = new GameObject("Counter");
		counterObject.AddComponent<AudioSource>();
		Counter counter = counterObject.AddComponent<Counter>();
		GameObject[] digits = { new GameObject("3"), new GameObject("2"), new GameObject("1"), new GameObject("GO") };
		foreach (GameObject digit in digits) digit.SetActive(false);
		counter.Digit3Object = digits[0];
		counter.Digit2Object = digits[1];
		counter.Digit1Object = digits[2];
		counter.TexGO = digits[3];
		counter.clip = new string[] { "Three", "Two", "One", "Go" }.Select(n => new AudioClip { name = n }).ToArray();

		AICarScript ai1 = AICar("AI1", -9, 125, counter, calc, route);
		AICarScript ai2 = AICar("AI2", -3, 121, counter, calc, route);
		AICarScript ai3 = AICar("AI3", 3, 117, counter, calc, route);
		AI1Position pos1 = ai1.gameObject.AddComponent<AI1Position>();
		AI2Position pos2 = ai2.gameObject.AddComponent<AI2Position>();
		AI3Position pos3 = ai3.gameObject.AddComponent<AI3Position>();
		pos1.ChkPoint = pos2.ChkPoint = pos3.ChkPoint = points[0];
		pos1.FinishScript = pos2.FinishScript = pos3.FinishScript = fin;

		// The player's four vehicles; the saved Vehicle 0 is the one in the race.
		GameObject player = Box("Car", "Player", new Vector3(-10, 0, 9), new Vector3(3, 1.5f, 3), false);
		Box("Body", "PlayerCar", player.transform.position, new Vector3(2.5f, 1, 2.5f), false, player.transform);
		player.AddComponent<Rigidbody>();
		CarControl[] cars = { player.AddComponent<CarControl>(), new GameObject("Pouche").AddComponent<CarControl>(),
			new GameObject("Oldcar").AddComponent<CarControl>(), new GameObject("Audi").AddComponent<CarControl>() };
		foreach (CarControl car in cars) {
			car.enabled = false;
			car.gameObject.SetActive(car.gameObject == player);
		}
		CarPosition carPos = player.AddComponent<CarPosition>();
		carPos.ChkPoint = points[0];
		carPos.finishScript = fin;
		carPos.checkPointFlag = new bool[23]; // Start clears 18; scene 3 has room for 22 points

		counter.AI1 = ai1;
		counter.AI2 = ai2;
		counter.AI3 = ai3;
		counter.Car = cars[0];
		counter.Pouche = cars[1];
		counter.Oldcar = cars[2];
		counter.Audi = cars[3];
		calc.AI1Pos = pos1;
		calc.AI2Pos = pos2;
		calc.AI3Pos = pos3;
		calc.CarPos = new CarPosition[] { carPos };
		calc.FinishScript = fin;
		calc.MenuSkin = skin;
		calc.PosFont = new GUIStyle();
		calc.TimeFont = new GUIStyle();
		fin.AI1 = ai1;
		fin.AI2 = ai2;
		fin.AI3 = ai3;
		fin.CarCtrl = cars;
		fin.PosScript = calc;
		fin.GameOver = new Texture { name = "GameOver" };
		fin.MenuSkin = skin;
		fin.Posfont = new GUIStyle();
		fin.RaceFont = new GUIStyle();
		hide.AI1 = Parts(ai1);
		hide.AI2 = Parts(ai2);
		hide.AI3 = Parts(ai3);
		GameObject finishingLine = new GameObject("finishing line");
		new GameObject("Start").AddComponent<startpoint>().FinishingLine = finishingLine;
		new GameObject("Analytics").AddComponent<GoogleAnalyticsV3>();

		// The race: the player's car drives the corners of the route at a steady speed.
		GameObject[] shown = digits.Concat(new[] { finishingLine }).ToArray();
		bool[] wasShown = new bool[shown.Length];
		string[] names = { "Player", "AI1", "AI2", "AI3" };
		int[] lapCounts = new int[4];
		int target = 0;
		float nextHud = 5;
		while (Time.timeScale > 0) {
			if (Time.timeSinceLevelLoad > 300) {
				Console.WriteLine("The race did not end in five minutes.");
				return 1;
			}
			float dt = PlayerLoop.frameTime * Time.timeScale;
			foreach (AICarScript ai in new[] { ai1, ai2, ai3 }) Drive(ai, dt);
			if (cars[0].enabled && cars[0].brakeInput == 0) {
				Vector3 to = (target < corners.Length ? corners[target] : route.position) - player.transform.position;
				float step = 150 / 3.6f * dt;
				player.transform.position += to.normalized * Math.Min(step, to.magnitude);
				if (to.magnitude <= step) target = (target + 1) % (corners.Length + 1);
			}
			PlayerLoop.Frame();

			for (int i = 0; i < shown.Length; i++) {
				if (shown[i].activeSelf && !wasShown[i]) Console.WriteLine("{0} shows {1}", Clock(), shown[i].name);
				wasShown[i] = shown[i].activeSelf;
			}
			int[] counts = { fin.CarLaps, fin.AI1Laps, fin.AI2Laps, fin.AI3Laps };
			for (int i = 0; i < 4; i++) {
				if (counts[i] > lapCounts[i] && lapCounts[i] > 0) Console.WriteLine("{0} {1} crosses the line, lap count {2}", Clock(), names[i], counts[i]);
				lapCounts[i] = counts[i];
			}
			if (Time.timeSinceLevelLoad >= nextHud && !fin.CarEnd) {
				Console.WriteLine("{0} HUD: {1}", Clock(), string.Join("  ", GUI.drawn));
				nextHud += 5;
			}
		}
		PlayerLoop.Frame(); // the prize is paid in the Update after the results appear
		Console.WriteLine("Results screen: {0}", string.Join(" | ", GUI.drawn));
		Console.WriteLine("AvailCash: {0}", PlayerPrefs.GetInt("AvailCash"));
		foreach (var e in GoogleAnalyticsV3.instance.events.GroupBy(e => e))
			Console.WriteLine("Analytics event: {0} (x{1})", e.Key, e.Count());
		GUI.click = new Vector2(Screen.width * 0.74f, Screen.height * 0.68f); // the Main Menu button
		PlayerLoop.Frame();
		Console.WriteLine("Main Menu clicked: level {0} loads", Application.levelLoading);
		return 0;
	}
}
