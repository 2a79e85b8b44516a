// Stand-in for the Unity engine (UnityEngine): objects, components and the scene hierarchy.
// Unity cannot run here; only the members that the game scripts call are kept, and the parts
// that simulate (wheels, bodies, sound, meshes) are plain data that the host reads and sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		/// <summary>
		/// Gives true for any non-null reference. Unity's operator also gives false for a destroyed
		/// object.
		/// </summary>
		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null); }
		public override string ToString () { return name; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		internal readonly List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			transform = (Transform)AddComponent(typeof(Transform));
			PlayerLoop.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		/// <summary>
		/// Only sets the flag, so no OnEnable or OnDisable is sent, unlike Unity's SetActive.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		// Adds what a [RequireComponent] asks for first, then runs Awake, as the engine does.
		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			// Awake is sent at once even when the object is inactive, while Unity puts it off
			// until the object becomes active.
			PlayerLoop.Send(c, "Awake");
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent (Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }

		public static GameObject Find (string name) {
			return PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Component GetComponent (Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }

		// Hierarchy order, this object first; inactive objects are left out.
		public Component[] GetComponentsInChildren (Type type) {
			List<Component> found = new List<Component>();
			transform.Collect(type, found);
			return found.ToArray();
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		// Keeps the world position, as the engine does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public Quaternion rotation { get { return (parentTransform == null ? Quaternion.identity : parentTransform.rotation) * Quaternion.Euler(localEulerAngles); } }
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Vector3 InverseTransformPoint (Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }

		// Adds the angles to localEulerAngles: exact for a turn about one axis.
		public void Rotate (float xAngle, float yAngle, float zAngle) { localEulerAngles += new Vector3(xAngle, yAngle, zAngle); }

		internal void Collect (Type type, List<Component> found) {
			if (!gameObject.activeInHierarchy) return;
			found.AddRange(gameObject.components.Where(type.IsInstanceOfType));
			foreach (Transform child in children) child.Collect(type, found);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public static void print (object message) { Debug.Log(message); }
	}

	// An axis-aligned box of the given size around its object, sized by the host.
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		public Rigidbody attachedRigidbody {
			get {
				Rigidbody body = null;
				for (Transform t = transform; t != null && !body; t = t.parent) body = t.GetComponent<Rigidbody>();
				return body;
			}
		}
	}

	public class Rigidbody : Component {
		public Vector3 centerOfMass;
		public Vector3 velocity;
	}

	public class WheelCollider : Component {
		public float radius;
		public float suspensionDistance;
		public float steerAngle;
		public float motorTorque;
		public float brakeTorque;
		public float rpm;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying;
		public AudioClip lastOneShot;
		public void PlayOneShot (AudioClip clip) { lastOneShot = clip; }
		/// <summary>
		/// Plays no sound, so isPlaying stays true from then on. In Unity it turns false when the
		/// clip ends.
		/// </summary>
		public void Play () { isPlaying = true; }
	}

	public class Renderer : Component {
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear () {
			vertices = normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class Material : Object { }
	public class Texture : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}

	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent (Type requiredComponent) { type = requiredComponent; }
	}
}
