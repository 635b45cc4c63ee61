// Stand-in for the engine's object model (Unity 4 shapes): objects, components, the hierarchy, the
// lookups and Instantiate/Destroy. It draws nothing. The scene and the prefabs are art and are not
// part of this project, so a lookup that finds nothing makes a blank object of that name there.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	public class Object
	{
		string m_name = "";
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }

		public static void Destroy(Object obj)
		{
			if ((object)obj != null) Engine.pending_destroy.Add(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject or a Component can be copied here; Unity's Instantiate also copies
			// other objects, such as a Material.
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = src.Clone(null);
			copy.name = src.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.AwakeAll();
			return original is Component ? copy.GetComponent(original.GetType()) : copy;
		}

		// Components of that type on objects active in the hierarchy, as a typed array.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		internal Object Copy() { return (Object)MemberwiseClone(); }

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = (object)a == null || a.destroyed;
			bool b_null = (object)b == null || b.destroyed;
			if (a_null || b_null) return a_null && b_null;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active_self = true;

		public Transform transform { get; private set; }
		public string tag { get; set; }
		public int layer { get; set; }

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool in_scene)
		{
			this.name = name;
			tag = "Untagged";
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (in_scene) Engine.roots.Add(transform);
		}

		public bool activeSelf { get { return active_self; } }
		public bool activeInHierarchy
		{
			get { return active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		// Scripts added while the object was inactive wake when it becomes active.
		public void SetActive(bool value)
		{
			active_self = value;
			if (value) AwakeAll();
		}
		public void SetActiveRecursively(bool value)
		{
			active_self = value;
			foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(value);
			if (value) AwakeAll();
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents() { return components.ToArray(); }

		// An engine or NGUI stand-in type that the object lacks is added blank (the art would have
		// carried it); a project class never is.
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			if (type.Assembly != typeof(GameObject).Assembly) return null;
			// Unity's GetComponent never adds anything: a missing component of any type gives null
			// there.
			return AddComponent(type.IsAbstract ? typeof(UISprite) : type);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Awake runs at once, as in the engine, or when an inactive object becomes active.
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) AwakeAll();
			return c;
		}

		// The object that has this name, active ones first; when the scene has none, a blank root.
		public static GameObject Find(string name)
		{
			GameObject inactive = null;
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.name != name) continue;
				if (go.activeInHierarchy) return go;
				if (inactive == null) inactive = go;
			}
			// Unity's GameObject.Find looks only at active objects and gives null when none
			// matches.
			return inactive ?? new GameObject(name);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name, parent == null);
			copy.tag = tag;
			copy.layer = layer;
			copy.active_self = active_self;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			if (parent != null) copy.transform.Attach(parent);
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies fields shallowly, so a copied script still refers to the
				// original's objects and shares its lists and arrays, unlike Unity, which builds
				// each copy from its serialized fields and points references inside the cloned
				// hierarchy at the copies.
				Component cc = (Component)c.Copy();
				cc.gameObject = copy;
				if (cc is MonoBehaviour) ((MonoBehaviour)cc).started = ((MonoBehaviour)cc).awoken = false;
				copy.components.Add(cc);
			}
			foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal void AwakeAll()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour s = c as MonoBehaviour;
				if (s == null || s.awoken) continue;
				s.awoken = true;
				Engine.Send(s, "Awake");
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeAll();
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
		}
	}

	public class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform()
		{
		}

		// Setting the parent keeps the world position and rotation, as in the engine.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
			}
		}

		internal void Attach(Transform p)
		{
			if (m_parent != null) m_parent.children.Remove(this); else Engine.roots.Remove(this);
			m_parent = p;
			if (p != null) p.children.Add(this); else Engine.roots.Add(this);
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }

		// A path of child names; a leading "/" starts at the roots. A name that is not there is
		// made blank there.
		public Transform Find(string path)
		{
			Transform at = this;
			if (path.StartsWith("/"))
			{
				at = null;
				path = path.Substring(1);
			}
			foreach (string part in path.Split('/'))
			{
				List<Transform> list = at == null ? Engine.roots : at.children;
				Transform next = list.Find(t => t.gameObject.name == part);
				// Unity's Transform.Find gives null here instead of making an object.
				if (next == null)
				{
					next = new GameObject(part).transform;
					next.Attach(at);
				}
				at = next;
			}
			return at;
		}
		public Transform FindChild(string name) { return Find(name); }
	}
}
