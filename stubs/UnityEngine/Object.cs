// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, Transform and RectTransform (headless engine, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : o is Object x && this == x; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static GameObject Instantiate(GameObject original) { return HeadlessPlayer.Clone(original); }

		// Destruction happens at the end of the frame (or the start of the next when called between frames), after t seconds.
		public static void Destroy(Object obj, float t = 0f) { if (obj != null) HeadlessPlayer.destroyQueue.Add((obj, Time.now + t)); }
		/// <summary>
		/// Called on a child object, this stub moves that object's whole root hierarchy into the
		/// persistent scene, unlike Unity, where DontDestroyOnLoad works only on root objects.
		/// </summary>
		public static void DontDestroyOnLoad(GameObject go)
		{
			Transform root = go.transform;
			while (root.parentT != null) root = root.parentT;
			root.go.scene.roots.Remove(root.go);
			HeadlessPlayer.ddolScene.roots.Add(root.go);
			foreach (GameObject g in HeadlessPlayer.Tree(root.go)) g.scene = HeadlessPlayer.ddolScene;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal SceneData scene; // null: a prefab (outside every scene)
		internal bool dying;
		bool active = true;
		readonly RectTransform rect;
		public string tag { get; set; } = "Untagged";

		public GameObject(string name) : this(name, HeadlessPlayer.activeScene) { }
		internal GameObject(string name, SceneData scene)
		{
			this.name = name;
			// Every object here gets a RectTransform, even one built in plain code, unlike Unity,
			// where only UI objects have a RectTransform and others get a plain Transform.
			rect = new RectTransform();
			HeadlessPlayer.Register(this, rect);
			this.scene = scene;
			scene?.roots.Add(this);
		}

		public Transform transform { get { return rect; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { for (Transform t = rect; t != null; t = t.parentT) if (!t.go.active) return false; return true; }
		}
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			HeadlessPlayer.Sync(this, false);
		}
		internal void SetActiveRaw(bool value) { active = value; }

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (!c.destroyed && c is T t) return t;
			// Missing art: an engine visual/UI component the object lacks is added blank.
			return HeadlessPlayer.AutoAdded(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default(T);
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			HeadlessPlayer.Register(this, c);
			if (scene != null && scene != HeadlessPlayer.building)
			{
				HeadlessPlayer.Fill(c);
				if (c is MonoBehaviour b) HeadlessPlayer.SyncB(b);
			}
			return c;
		}

		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) received |= HeadlessPlayer.Call(b, methodName, new[] { value });
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool filled;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour b) HeadlessPlayer.SyncB(b);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	// World = parent + local for positions; rotations compose; scale stays local.
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal readonly List<Transform> extras = new List<Transform>(); // placeholders of the components here: hidden from GetChild/childCount
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		/// <summary>
		/// With no initializer this starts at (0, 0, 0) in this stub, unlike Unity, where a new
		/// Transform has a local scale of (1, 1, 1).
		/// </summary>
		public Vector3 localScale { get; set; }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public Transform parent { get { return parentT; } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) { Attach(p, worldPositionStays, false, null); }
		public int childCount { get { return children.Count; } }
		// Missing art: asking past the last child adds blank children.
		public Transform GetChild(int index)
		{
			while (children.Count <= index) new GameObject(name + "/" + children.Count, null).transform.Attach(this, false, false, null);
			return children[index];
		}

		// Moves this object under p (or to the root of rootScene / its own scene); entering a scene from a prefab fills placeholders and wakes it.
		internal void Attach(Transform p, bool worldPositionStays, bool asExtra, SceneData rootScene)
		{
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			if (parentT != null) { parentT.children.Remove(this); parentT.extras.Remove(this); }
			else go.scene?.roots.Remove(go);
			parentT = p;
			SceneData newScene;
			if (p != null) { (asExtra ? p.extras : p.children).Add(this); newScene = p.go.scene; }
			else { newScene = rootScene ?? go.scene; newScene?.roots.Add(go); }
			if (worldPositionStays) { position = worldPos; rotation = worldRot; }
			bool entered = go.scene == null && newScene != null;
			foreach (GameObject g in HeadlessPlayer.Tree(go)) g.scene = newScene;
			HeadlessPlayer.Sync(go, entered);
		}
	}

	// anchoredPosition is the local x,y (anchors at the parent's centre).
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public static class Resources
	{
		// Every object of the type in the loaded scenes and the prefabs, active or not.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in HeadlessPlayer.AllObjects().Concat(HeadlessPlayer.prefabs.SelectMany(HeadlessPlayer.Tree)))
			{
				found.AddRange(g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}
}
