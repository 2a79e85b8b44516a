using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh player and sets objects up as the game's scenes and prefabs hold them.
public abstract class SceneTest {
	protected SceneTest () {
		PlayerLoop.Reset();
		Debug.console = TextWriter.Null;
		laps.AI1Laps = laps.AI2Laps = laps.AI3Laps = laps.CarLaps = 0;
		CalcPosition.position = 4;
	}

	protected static GameObject Make (string name, float x = 0, float z = 0, string tag = "Untagged", Transform parent = null) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, 0, z);
		return go;
	}

	protected static Collider Box (string name, float x, float z, string tag = "Untagged", bool trigger = false, Transform parent = null, float size = 2) {
		Collider box = Make(name, x, z, tag, parent).AddComponent<Collider>();
		box.isTrigger = trigger;
		box.size = new Vector3(size, size, size);
		return box;
	}

	// A car: a box and a Rigidbody on the root, and a child box with its own tag.
	protected static GameObject Car (string tag, string childTag, float x = 0, float z = 0) {
		GameObject car = Box(tag, x, z, tag).gameObject;
		car.AddComponent<Rigidbody>();
		Box("Body", x, z, childTag, false, car.transform, 1.5f);
		return car;
	}

	// The group is the first waypoint, its children the rest.
	protected static Transform Route (params Vector3[] points) {
		Transform group = Make("Route", points[0].x, points[0].z).transform;
		foreach (Vector3 p in points.Skip(1)) Make("Waypoint", p.x, p.z, parent: group);
		return group;
	}

	protected static AICarScript AICar (string name, Transform route) {
		GameObject car = Car(name, "AI");
		car.AddComponent<AudioSource>();
		AICarScript ai = car.AddComponent<AICarScript>();
		ai.CounterScript = Make("Counter").AddComponent<Counter>();
		ai.CounterScript.enabled = false;
		ai.pathGroup = route;
		WheelCollider[] w = Enumerable.Range(0, 4).Select(i => Make("Wheel", parent: car.transform).AddComponent<WheelCollider>()).ToArray();
		foreach (WheelCollider wheel in w) wheel.radius = 0.4f;
		ai.wheelFL = w[0];
		ai.wheelFR = w[1];
		ai.wheelRL = w[2];
		ai.wheelRR = w[3];
		ai.breakingMesh = car.AddComponent<MeshRenderer>();
		ai.idleBreakLight = new Material();
		ai.activeBreakLight = new Material();
		ai.gearRatio = new int[] { 20, 40, 60 };
		return ai;
	}

	// Drives the car into the box at (x, z) for a frame and back out for another.
	protected static void Cross (GameObject car, float x = 0, float z = 0) {
		Vector3 from = car.transform.position;
		car.transform.position = new Vector3(x, 0, z);
		PlayerLoop.Frame();
		car.transform.position = from;
		PlayerLoop.Frame();
	}

	protected static T Off<T> (T behaviour) where T : Behaviour {
		behaviour.enabled = false;
		return behaviour;
	}
}
