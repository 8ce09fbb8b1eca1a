// Stand-in for the Unity engine: objects, components, the transform hierarchy, cloning and destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;
		public virtual string name { get => m_Name; set => m_Name = value; }

		public static implicit operator bool(Object o) => o is not null && !o.m_Destroyed;

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t)
		{
			if (obj is not null && Engine.Current != null) Engine.Current.m_Destroys.Add((obj, Engine.Current.m_Time + t));
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.m_Keep = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			map[source] = clone;
			if (parent != null) clone.transform.SetParentLocal(parent);
			foreach (Component c in source.m_Components)
			{
				map[c] = c is Transform ? clone.transform : clone.AddComponent(c.GetType());
			}
			foreach (Transform child in source.transform.m_Children.ToArray()) CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		// Public fields are copied as serialised data; references into the cloned hierarchy point at the clone.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Unlike Unity, which also copies private fields marked SerializeField along with
			// serialisable arrays, lists and plain classes, this stub copies only public fields
			// that are not readonly. Array, list and other class-typed fields keep whatever the
			// clone's own initialiser gave them. A Material field gets a new Material carrying
			// only the colour.
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object v = f.GetValue(from);
				if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
				else if (v is Material m) v = new Material { color = m.color };
				else if (v != null && !(v is Object) && !f.FieldType.IsValueType && !(v is string)) continue;
				if (!f.IsInitOnly) f.SetValue(to, v);
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return Engine.Current.LiveObjects().ToArray();
			return Engine.Current.Components<Component>().Where(type.IsInstanceOfType).ToArray();
		}

		public override string ToString() => name;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal readonly List<Component> m_Components = new List<Component>();
		internal Engine m_Engine;
		internal bool m_Keep;
		internal int m_NetOwner = -1;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			m_Engine = Engine.Current;
			m_Engine?.m_Objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is NetworkView view && m_Engine != null && m_Engine.m_Building) view.viewID = ++m_Engine.m_SceneViews;
			return c;
		}

		public T GetComponent<T>() where T : Component => m_Components.OfType<T>().FirstOrDefault(c => c);
		public Component[] GetComponents() => m_Components.ToArray();
		public bool CompareTag(string t) => tag == t;

		/// <summary>
		/// The options argument is ignored in this stub, so a message nobody receives passes
		/// silently. Unity, with RequireReceiver (the default for SendMessage), logs an error when
		/// no component has the method.
		/// </summary>
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, new object[0]);
		public void SendMessage(string method, params object[] args)
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour b && b) Engine.Call(b, method, args);
			}
		}

		/// <summary>
		/// Matches the whole name only. Unlike Unity, a name containing '/' is not read as a path
		/// through the hierarchy, and when several objects share the name the last live one is
		/// returned.
		/// </summary>
		public static GameObject Find(string name) => Engine.Current.LiveObjects().LastOrDefault(o => o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Current.LiveObjects().LastOrDefault(o => o.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Current.LiveObjects().Where(o => o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string t) => m_GameObject.tag == t;
		public T GetComponent<T>() where T : Component => m_GameObject.GetComponent<T>();

		public NetworkView networkView => GetComponent<NetworkView>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();
		public AudioSource audio => GetComponent<AudioSource>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { m_Routine = routine, m_Owner = this };
			co.Step(Engine.Current);
			if (!co.m_Done) Engine.Current.m_Coroutines.Add(co);
			return co;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal bool m_Done, m_EndOfFrame;
		internal float m_Until;
		internal int m_Frame;

		internal void Step(Engine engine)
		{
			if (!m_Routine.MoveNext()) { m_Done = true; return; }
			object y = m_Routine.Current;
			m_Frame = engine.m_Frame;
			m_EndOfFrame = y is WaitForEndOfFrame;
			m_Until = y is WaitForSeconds w ? engine.m_Time + w.m_Seconds : 0;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		Vector3 LocalToWorld(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_Parent == null ? q : m_Parent.LocalToWorld(q);
		}

		Vector3 WorldToLocal(Vector3 w)
		{
			Vector3 q = Quaternion.Inverse(localRotation) * ((m_Parent == null ? w : m_Parent.WorldToLocal(w)) - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.LocalToWorld(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.WorldToLocal(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
		public Transform root => m_Parent == null ? this : m_Parent.root;

		public Transform parent
		{
			get => m_Parent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParentLocal(Transform parent)
		{
			m_Parent?.m_Children.Remove(this);
			m_Parent = parent;
			parent?.m_Children.Add(this);
		}

		public Transform FindChild(string name) => m_Children.FirstOrDefault(c => c.name == name);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 forward
		{
			get => rotation * Vector3.forward;
			set => rotation = Quaternion.LookRotation(value);
		}
		public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles);
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
	}
}
