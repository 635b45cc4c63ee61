// Stand-in for the engine's script runtime (Unity 4 shapes): MonoBehaviour messages found by name,
// coroutines and the frame loop. The player drives it through Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal bool awoken;

		// Runs the body at once up to its first yield.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public Coroutine StartCoroutine(string method_name)
		{
			return StartCoroutine((IEnumerator)Engine.Send(this, method_name));
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal Coroutine waiting_for;
		internal int stepped_frame = -1;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public class AsyncOperation
	{
	}

	/// <summary>
	/// The frame loop: Start of new scripts, Update, the coroutines, LateUpdate, pending Destroys.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pending_destroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static int frameCount { get; private set; }

		// Empties the scene, for a new run in the same process.
		public static void Reset()
		{
			roots.Clear();
			coroutines.Clear();
			pending_destroy.Clear();
			frameCount = 0;
			Application.Reset();
			Input.Reset();
			Resources.prefabs.Clear();
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			Stack<Transform> todo = new Stack<Transform>();
			for (int i = roots.Count - 1; i >= 0; i--) todo.Push(roots[i]);
			while (todo.Count > 0)
			{
				Transform t = todo.Pop();
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) todo.Push(t.children[i]);
			}
		}

		// Calls the named message on the target if its class has it; returns what it returned.
		public static object Send(Component target, string message)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				m = null;
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[key] = m;
			}
			return m == null ? null : m.Invoke(target, null);
		}

		// Sends the message to every script of the object.
		public static void SendMessage(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Send(c, message);
		}

		internal static void Step(Coroutine co)
		{
			co.stepped_frame = frameCount;
			while (true)
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					coroutines.Remove(co);
					foreach (Coroutine w in co.waiters.ToArray())
					{
						w.waiting_for = null;
						Step(w);
					}
					return;
				}
				Coroutine inner = co.routine.Current as Coroutine;
				// Any yielded value other than a Coroutine, a wait object included, resumes on the
				// next frame; Unity would hold a WaitForSeconds for its time.
				if (inner == null) return;
				if (!inner.done)
				{
					co.waiting_for = inner;
					inner.waiters.Add(co);
					return;
				}
			}
		}

		static List<MonoBehaviour> ActiveScripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		public static void Frame()
		{
			// Time.deltaTime is fixed here at one over Application.frame_rate, or 1/60 when that
			// is 0 or below, unlike Unity, which measures each frame.
			Time.deltaTime = 1.0f / (Application.frame_rate > 0 ? Application.frame_rate : 60);
			foreach (MonoBehaviour s in ActiveScripts())
			{
				if (s.started || s.destroyed) continue;
				s.started = true;
				IEnumerator routine = Send(s, "Start") as IEnumerator;
				if (routine != null) s.StartCoroutine(routine);
			}
			foreach (MonoBehaviour s in ActiveScripts()) if (s.started && !s.destroyed) Send(s, "Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.waiting_for != null || co.stepped_frame == frameCount) continue;
				// Only a destroyed owner drops a coroutine here; Unity also stops an object's
				// coroutines when it is deactivated.
				if (co.owner == null) { coroutines.Remove(co); continue; }
				Step(co);
			}
			foreach (MonoBehaviour s in ActiveScripts()) if (s.started && !s.destroyed) Send(s, "LateUpdate");
			foreach (Object o in pending_destroy.ToArray())
			{
				GameObject go = o as GameObject;
				if (go != null)
				{
					go.MarkDestroyed();
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform); else roots.Remove(go.transform);
				}
				else if (o is Component)
				{
					o.destroyed = true;
					((Component)o).gameObject.components.Remove((Component)o);
				}
				else
				{
					o.destroyed = true;
				}
			}
			pending_destroy.Clear();
			frameCount++;
		}
	}
}
