// Stand-in for the Unity engine: one Engine is one running copy of the game, with its objects, input,
// screen, clock, player prefs, GUI record and network identity; its Tick runs one frame as Unity orders it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Engine
	{
		public static Engine Current;
		public static readonly List<Engine> All = new List<Engine>();
		public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
		public static Action<string> Output = Console.WriteLine;

		public readonly string Name;
		public bool Running = true;
		public readonly List<string> Lines = new List<string>();
		public List<string> GuiRecord = new List<string>();

		internal readonly List<GameObject> m_Objects = new List<GameObject>();
		internal readonly List<(Object obj, float at)> m_Destroys = new List<(Object, float)>();
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal float m_Time;
		internal int m_Frame;
		internal bool m_Building;
		internal int m_SceneViews;
		internal readonly HashSet<KeyCode> m_Held = new HashSet<KeyCode>(), m_Down = new HashSet<KeyCode>(), m_Up = new HashSet<KeyCode>();
		internal readonly Dictionary<string, float> m_Axes = new Dictionary<string, float>();
		internal Vector3 m_Mouse;
		internal bool m_LockCursor;
		internal readonly Dictionary<string, string> m_Prefs = new Dictionary<string, string>();
		internal List<string> m_Gui = new List<string>();
		internal string m_Click, m_ClickNow, m_LastLabel;
		internal readonly Dictionary<string, string> m_Typed = new Dictionary<string, string>();
		internal GUISkin m_Skin;
		internal int m_PendingLevel = -1, m_LoadedLevel;
		internal readonly NetState m_Net = new NetState();
		internal HashSet<(Collider, Collider)> m_Touching = new HashSet<(Collider, Collider)>();

		public Engine(string name)
		{
			Name = name;
			All.Add(this);
			Run(() => LoadLevelNow(0));
		}

		public static void Reset()
		{
			All.Clear();
			NetState.s_Servers.Clear();
			Current = null;
		}

		public void Print(string line)
		{
			Lines.Add(line);
			Output(Name + ": " + line);
		}

		// The scripts' static fields belong to a copy, as they would on its own machine: swapped in with it.
		static List<(FieldInfo field, object initial)> s_Statics;
		readonly Dictionary<FieldInfo, object> m_Statics = new Dictionary<FieldInfo, object>();

		void SwapStatics(bool load)
		{
			s_Statics ??= AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")).SelectMany(a => a.GetTypes())
				.Where(t => t.IsSubclassOf(typeof(Object))).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
			foreach (var (field, initial) in s_Statics)
			{
				if (load) field.SetValue(null, m_Statics.TryGetValue(field, out object v) ? v : initial);
				else m_Statics[field] = field.GetValue(null);
			}
		}

		public T Run<T>(Func<T> action)
		{
			Engine previous = Current;
			if (previous != this)
			{
				previous?.SwapStatics(false);
				SwapStatics(true);
			}
			Current = this;
			try { return action(); }
			finally
			{
				if (previous != this)
				{
					SwapStatics(false);
					previous?.SwapStatics(true);
				}
				Current = previous;
			}
		}
		public void Run(Action action) => Run(() => { action(); return 0; });

		internal List<GameObject> LiveObjects() => m_Objects.Where(o => !o.m_Destroyed).ToList();
		internal List<T> Components<T>() => LiveObjects().SelectMany(o => o.m_Components).OfType<T>().ToList();

		IEnumerable<MonoBehaviour> Behaviours(bool started) => Components<MonoBehaviour>().Where(b => b && b.enabled && b.m_Started == started);

		public static void TickAll(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				foreach (Engine e in All.ToArray()) e.Tick();
			}
		}

		public void Tick()
		{
			if (!Running) return;
			Run(() =>
			{
				m_Frame++;
				m_Time += Time.deltaTime;
				m_Net.Deliver(this);
				foreach (MonoBehaviour b in Behaviours(false))
				{
					b.m_Started = true;
					Call(b, "Start");
				}
				// FixedUpdate runs exactly once a frame here, before the physics step. Unity runs
				// it on its fixed timestep, zero or several times a frame.
				foreach (MonoBehaviour b in Behaviours(true)) Call(b, "FixedUpdate");
				Physics.Step(this);
				foreach (MonoBehaviour b in Behaviours(true)) Call(b, "Update");
				RunCoroutines(false);
				m_Gui = new List<string>();
				m_ClickNow = m_Click;
				m_Click = null;
				// OnGUI is called once a frame here, while Unity calls it once per GUI event, such
				// as layout and repaint.
				foreach (MonoBehaviour b in Behaviours(true)) Call(b, "OnGUI");
				GuiRecord = m_Gui;
				m_ClickNow = null;
				RunCoroutines(true);
				m_Down.Clear();
				m_Up.Clear();
				foreach (var d in m_Destroys.ToArray())
				{
					if (d.at <= m_Time + 1e-4f)
					{
						m_Destroys.Remove(d);
						DestroyNow(d.obj);
					}
				}
				if (m_PendingLevel >= 0) LoadLevelNow(m_PendingLevel);
			});
		}

		void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
			{
				if (!co.m_Owner || co.m_Owner.m_GameObject.m_Destroyed) { m_Coroutines.Remove(co); continue; }
				bool due = endOfFrame ? co.m_EndOfFrame : !co.m_EndOfFrame && co.m_Frame < m_Frame && m_Time + 1e-4f >= co.m_Until;
				if (!due) continue;
				try { co.Step(this); }
				catch (Exception ex) { co.m_Done = true; Print("Exception in " + co.m_Owner.GetType().Name + " coroutine: " + ex.Message); }
				if (co.m_Done) m_Coroutines.Remove(co);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			if (!s_Methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name);
				}
				s_Methods[(type, name)] = m;
			}
			return m;
		}

		// Calls the method of that name, of any visibility; an exception is printed and the frame goes on.
		internal static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException ex)
			{
				Current?.Print("Exception in " + b.GetType().Name + "." + name + ": " + ex.InnerException?.GetType().Name + ": " + ex.InnerException?.Message);
			}
			catch (ArgumentException ex)
			{
				Current?.Print("Exception in " + b.GetType().Name + "." + name + ": " + ex.Message);
			}
		}

		internal void Broadcast(string name, params object[] args)
		{
			foreach (GameObject o in LiveObjects()) o.SendMessage(name, args);
		}

		void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				go.transform.SetParentLocal(null);
				m_Objects.Remove(go);
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) c.m_GameObject.m_Components.Remove(c);
			obj.m_Destroyed = true;
		}

		void LoadLevelNow(int index)
		{
			m_PendingLevel = -1;
			foreach (GameObject o in LiveObjects().Where(o => o.transform.m_Parent == null && !o.m_Keep)) DestroyNow(o);
			m_Destroys.Clear();
			m_LoadedLevel = index;
			Print("level loaded: " + Scenes[index].name);
			m_Building = true;
			m_SceneViews = 0;
			try { Scenes[index].build(); }
			finally { m_Building = false; }
		}

		internal void LoadLevel(int index)
		{
			m_PendingLevel = index;
		}

		// The host's input, applied from the next frame on.
		public void Hold(KeyCode key) { m_Held.Add(key); m_Down.Add(key); }
		public void Release(KeyCode key) { m_Held.Remove(key); m_Up.Add(key); }
		public void SetAxis(string axis, float value) => m_Axes[axis] = value;
		public void SetMouse(float x, float y) => m_Mouse = new Vector3(x, y, 0);
		public void Type(string label, string text) => m_Typed[label] = text;
		public bool Click(string text)
		{
			if (!GuiRecord.Contains("Button \"" + text + "\"")) return false;
			m_Click = text;
			return true;
		}

		public bool CursorLocked => m_LockCursor;
		public GameObject Find(string name) => Run(() => GameObject.Find(name));
	}
}
