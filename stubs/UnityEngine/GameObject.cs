// Stand-in for the Unity engine: GameObject (components, hierarchy activity, tags and layers, Find,
// SendMessage/BroadcastMessage by reflection).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Component lookups, tag searches and messages walk the object's own component list or its
	/// transform tree, skipping components flagged destroyed. Messages reach MonoBehaviours through
	/// Engine.Call, and activity changes go to Engine.RefreshActivation.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool live;          // Awake/OnEnable state last handed to the components
		internal bool keepOnLoad;
		internal string sceneName;   // the scene that built it
		internal bool isAsset;
		internal bool building;      // created inside Engine.Build, not live until the builder ends
		readonly Transform t;
		string tagName = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			t = new Transform();
			AttachRaw(t);
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components) AddComponent(type);
		}

		internal void AttachRaw(Component c) { c.go = this; components.Add(c); if (c is MonoBehaviour mb) Engine.behaviours.Add(mb); }

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string tag) { return tagName == tag; }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.RefreshActivation(this);
		}
		public void SetActiveRecursively(bool state)
		{
			SetFlagRecursively(t, state);
			Engine.RefreshActivation(this);
		}
		static void SetFlagRecursively(Transform tr, bool state)
		{
			tr.gameObject.activeSelfFlag = state;
			foreach (Transform child in tr.children) SetFlagRecursively(child, state);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachRaw(c);
			if (live) Engine.Activate(c, true);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T found && !c.destroyed) return found;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T found && !c.destroyed) list.Add(found);
			return list.ToArray();
		}
		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() where T : class
		{
			foreach (T c in GetComponentsInChildren<T>(false)) return c;
			return null;
		}
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in t.children) { c = child.gameObject.GetComponentInChildren(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			var list = new List<T>();
			Collect(t, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform tr, bool includeInactive, List<T> list) where T : class
		{
			if (!includeInactive && !tr.gameObject.activeInHierarchy) return;
			foreach (Component c in tr.gameObject.components) if (c is T found && !c.destroyed) list.Add(found);
			foreach (Transform child in tr.children) Collect(child, includeInactive, list);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) found |= Engine.Call(c, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// The options argument is ignored: every object up the chain gets DontRequireReceiver. A
		/// missing receiver therefore logs nothing here, whereas Unity, given RequireReceiver, logs
		/// an error.
		/// </summary>
		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			for (Transform tr = t; tr != null; tr = tr.parent) tr.gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool found = false;
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) found |= Engine.Call(mb, methodName, parameter);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject go in Engine.AllGameObjects)
				{
					if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
					Transform found = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.AllGameObjects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// Any tag is accepted: one that is not defined gives null here, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllGameObjects) if (go.tagName == tag && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// An undefined tag gives an empty array here instead of Unity's exception.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.AllGameObjects) if (go.tagName == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		/// <summary>
		/// Capsule, Cylinder and Plane all get a BoxCollider here, where Unity gives the first two
		/// a CapsuleCollider and the plane a MeshCollider. The mesh is a new empty Mesh rather than
		/// the primitive's shape.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
