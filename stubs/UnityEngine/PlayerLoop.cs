// Stand-in for the Unity engine's player loop. Unity cannot run here: the host (the example or a
// test) builds the scene from GameObjects and calls Frame() for each frame, as the engine would.
// Order in a frame: Start for behaviours that are newly enabled and active, then Update,
// FixedUpdate, the trigger messages, LateUpdate and OnGUI. An exception in one script's callback
// is printed and the frame goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerLoop {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static float frameTime = 1 / 30f;
		static List<Collider[]> touching = new List<Collider[]>();

		// A fresh start of the player: no objects, no saved settings, time at zero.
		public static void Reset () {
			objects.Clear();
			touching.Clear();
			PlayerPrefs.DeleteAll();
			Time.timeScale = 1;
			Time.deltaTime = Time.timeSinceLevelLoad = 0;
			Application.loadedLevel = 0;
			Application.levelLoading = -1;
			AudioListener.volume = 1;
			GUI.drawn.Clear();
			GUI.click = null;
			Gizmos.lines.Clear();
		}

		public static void Frame () {
			Time.deltaTime = frameTime * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
				b.started = true;
				Send(b, "Start");
			}
			Call("Update");
			Call("FixedUpdate");
			Triggers();
			Call("LateUpdate");
			GUI.drawn.Clear();
			Call("OnGUI");
			GUI.click = null;
		}

		public static void Frames (int count) {
			for (int i = 0; i < count; i++) Frame();
		}

		static List<MonoBehaviour> Behaviours () {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
		}

		// A script disabled or hidden earlier in the same pass is not called.
		static void Call (string message) {
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
				if (b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
		}

		internal static void Send (Component target, string message, params object[] args) {
			MethodInfo m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine("{0}: {1} in {2}.{3}", e.InnerException.GetType().Name, e.InnerException.Message, target.GetType().Name, message);
			}
		}

		internal static List<Collider> Colliders () {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();
		}

		static bool Overlap (Collider a, Collider b) {
			Vector3 d = a.transform.position - b.transform.position, s = (a.size + b.size) / 2;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}

		// Pairs of boxes with a trigger among them that start, keep on and stop overlapping.
		static void Triggers () {
			List<Collider> all = Colliders();
			List<Collider[]> now = new List<Collider[]>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && Overlap(all[i], all[j])) now.Add(new Collider[] { all[i], all[j] });
			foreach (Collider[] pair in now)
				Message(pair, touching.Any(p => p[0] == pair[0] && p[1] == pair[1]) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (Collider[] pair in touching)
				if (!now.Any(p => p[0] == pair[0] && p[1] == pair[1])) Message(pair, "OnTriggerExit");
			touching = now;
		}

		static void Message (Collider[] pair, string message) {
			Deliver(pair[0], pair[1], message);
			Deliver(pair[1], pair[0], message);
		}

		// To the collider's own object and, for a child collider, to its Rigidbody's object too.
		// As in the engine, disabled scripts get trigger messages as well.
		static void Deliver (Collider self, Collider other, string message) {
			Rigidbody body = self.attachedRigidbody;
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			if (body && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (GameObject go in targets.Where(t => t.activeInHierarchy))
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, message, other);
		}
	}
}
