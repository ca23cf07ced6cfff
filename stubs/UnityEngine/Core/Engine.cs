// Stand-in for Unity's engine: the internal core (object registry, lifecycle messages, coroutines, Invoke,
// destruction at the end of the frame, the frame loop that Host.Step drives).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();   // creation order
		internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();   // creation order
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
		internal static readonly List<Object> PendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		internal static bool Loading;
		internal static bool InEndOfFrame;
		internal static string PendingLevel;

		// ---------------------------------------------------------------- messages

		internal sealed class Messages
		{
			internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;
		}

		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>A parameterless instance method by name, public or private, declared in the type or a base script class.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		static Messages GetMessages(MonoBehaviour b)
		{
			if (b.m_Messages != null) return b.m_Messages;
			Type t = b.GetType();
			Messages m;
			if (!s_Messages.TryGetValue(t, out m))
			{
				m = new Messages
				{
					Awake = FindMethod(t, "Awake"), OnEnable = FindMethod(t, "OnEnable"), Start = FindMethod(t, "Start"),
					Update = FindMethod(t, "Update"), LateUpdate = FindMethod(t, "LateUpdate"),
					FixedUpdate = FindMethod(t, "FixedUpdate"), OnGUI = FindMethod(t, "OnGUI"),
					OnDisable = FindMethod(t, "OnDisable"), OnDestroy = FindMethod(t, "OnDestroy"),
					OnApplicationQuit = FindMethod(t, "OnApplicationQuit"),
				};
				s_Messages[t] = m;
			}
			b.m_Messages = m;
			return m;
		}

		/// <summary>Calls a script method; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static void Send(MonoBehaviour b, MethodInfo m)
		{
			if (m == null) return;
			object result;
			try { result = m.Invoke(b, null); }
			catch (TargetInvocationException ex) { LogException(b.GetType().Name, m.Name, ex.InnerException ?? ex); return; }
			IEnumerator routine = result as IEnumerator;   // e.g. IEnumerator Start()
			if (routine != null) StartCoroutine(b, routine);
		}

		internal static void LogException(string type, string method, Exception ex)
		{
			string where = "";
			if (ex.StackTrace != null)
			{
				string first = ex.StackTrace.Split('\n')[0].Trim();
				if (first.Length > 0) where = " (" + first + ")";
			}
			WriteLog("Exception in " + type + "." + method + ": " + ex.GetType().Name + ": " + ex.Message + where);
		}

		internal static void WriteLog(string line)
		{
			if (Host.Log != null) Host.Log.WriteLine(line);
		}

		// ---------------------------------------------------------------- lifecycle

		internal static void Register(Behaviour b) { Behaviours.Add(b); }

		/// <summary>
		/// Brings the given objects' behaviours up to date: Awake for scripts on running objects that never had it,
		/// then OnEnable/OnDisable where the active-and-enabled state changed. Nothing while a scene is being built.
		/// </summary>
		internal static void Refresh(List<GameObject> objects)
		{
			if (Loading) return;
			foreach (GameObject go in objects)
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) Awaken(mb);
				}
			foreach (GameObject go in objects)
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null) UpdateEnabledState(b);
				}
		}

		static void RefreshAll()
		{
			Behaviour[] all = Behaviours.ToArray();
			foreach (Behaviour b in all)
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if ((object)mb != null) Awaken(mb);
			}
			foreach (Behaviour b in all) UpdateEnabledState(b);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb.m_Awoken || mb.m_Destroyed || mb.m_Destroying || !mb.m_GameObject.IsRunning) return;
			mb.m_Awoken = true;
			Send(mb, GetMessages(mb).Awake);
		}

		internal static void UpdateEnabledState(Behaviour b)
		{
			if (Loading || b.m_Destroyed) return;
			bool running = !b.m_Destroying && b.m_GameObject.IsRunning;
			MonoBehaviour mb = b as MonoBehaviour;
			if (!running && (object)mb != null) StopCoroutines(mb);
			bool should = running && b.m_Enabled && ((object)mb == null || mb.m_Awoken);
			if (should == b.m_EnabledState) return;
			b.m_EnabledState = should;
			if ((object)mb != null) Send(mb, should ? GetMessages(mb).OnEnable : GetMessages(mb).OnDisable);
			else b.EngineEnabledChanged(should);
		}

		internal static void LoadScene(Action build)
		{
			Loading = true;
			try { if (build != null) build(); }
			finally { Loading = false; }
			RefreshAll();
		}

		// ---------------------------------------------------------------- destruction

		internal static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (((object)go != null && go.m_IsAsset) || ((object)comp != null && comp.m_GameObject.m_IsAsset))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
		}

		internal static void ProcessDestroys()
		{
			for (int guard = 0; PendingDestroy.Count > 0 && guard < 100; guard++)
			{
				Object[] batch = PendingDestroy.ToArray();
				PendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if ((object)go != null) DestroyGameObject(go);
			else if ((object)comp != null) DestroyComponent(comp);
			else o.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = root.CollectTree();
			foreach (GameObject g in tree) g.m_Destroying = true;
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null) UpdateEnabledState(b);
				}
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed) Send(mb, GetMessages(mb).OnDestroy);
				}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components) Unlink(c);
				g.m_Destroyed = true;
				Objects.Remove(g);
			}
			Transform t = root.m_Transform;
			if ((object)t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
		}

		static void DestroyComponent(Component c)
		{
			c.m_Destroying = true;
			MonoBehaviour mb = c as MonoBehaviour;
			Behaviour b = c as Behaviour;
			if ((object)b != null) UpdateEnabledState(b);
			if ((object)mb != null && mb.m_Awoken) Send(mb, GetMessages(mb).OnDestroy);
			Unlink(c);
			c.m_GameObject.m_Components.Remove(c);
		}

		static void Unlink(Component c)
		{
			c.m_Destroyed = true;
			Behaviour b = c as Behaviour;
			if ((object)b == null) return;
			Behaviours.Remove(b);
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null) return;
			StopCoroutines(mb);
			Invokes.RemoveAll(e => ReferenceEquals(e.Target, mb));
		}

		// ---------------------------------------------------------------- coroutines

		internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner.m_Destroyed || owner.m_Destroying || !owner.m_GameObject.IsRunning)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = MethodName(routine) };
			Coroutines.Add(co);
			StepCoroutine(co);
			return co;
		}

		static string MethodName(IEnumerator routine)
		{
			string n = routine.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
		}

		static void StepCoroutine(Coroutine co)
		{
			if (co.m_Done) return;
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception ex)
			{
				LogException(co.m_Owner.GetType().Name, co.m_Method, ex);
				FinishCoroutine(co);
				return;
			}
			if (!more) { FinishCoroutine(co); return; }

			object y = co.m_Routine.Current;
			co.m_YieldFrame = Time.frameCount;
			co.m_YieldedAtEnd = InEndOfFrame;
			// Only WaitForSeconds, WaitForEndOfFrame, a Coroutine or an IEnumerator gets its own
			// wait here. Null and any other yielded object resume on the next frame after Update,
			// so a WaitForFixedUpdate, which Unity resumes after the next FixedUpdate, is treated
			// as a plain one-frame wait.
			co.m_Wait = Wait.NextFrame;
			WaitForSeconds wfs = y as WaitForSeconds;
			Coroutine inner = y as Coroutine;
			IEnumerator nested = y as IEnumerator;
			if (wfs != null)
			{
				co.m_Wait = Wait.Seconds;
				co.m_ResumeTime = Time.s_Time + wfs.m_Seconds;
			}
			else if (y is WaitForEndOfFrame) co.m_Wait = Wait.EndOfFrame;
			else
			{
				if (inner == null && nested != null && !co.m_Done) inner = StartCoroutine(co.m_Owner, nested);
				if (inner != null && !inner.m_Done && !co.m_Done)
				{
					co.m_Wait = Wait.Coroutine;
					co.m_WaitingOn = inner;
					if (inner.m_Waiters == null) inner.m_Waiters = new List<Coroutine>();
					inner.m_Waiters.Add(co);
				}
			}
		}

		static void FinishCoroutine(Coroutine co)
		{
			if (co.m_Done) return;
			co.m_Done = true;
			Coroutines.Remove(co);
			if (co.m_Waiters == null) return;
			foreach (Coroutine w in co.m_Waiters.ToArray())
			{
				if (w.m_Done || !ReferenceEquals(w.m_WaitingOn, co)) continue;
				w.m_WaitingOn = null;
				StepCoroutine(w);   // the waiting coroutine goes on at once
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in Coroutines.ToArray())
				if (ReferenceEquals(co.m_Owner, mb) && !co.m_Done)
				{
					co.m_Done = true;
					Coroutines.Remove(co);
				}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			InEndOfFrame = endOfFrame;
			try
			{
				foreach (Coroutine co in Coroutines.ToArray())
				{
					if (co.m_Done) continue;
					bool due;
					if (endOfFrame)
						due = co.m_Wait == Wait.EndOfFrame && (!co.m_YieldedAtEnd || Time.frameCount > co.m_YieldFrame);
					else if (co.m_Wait == Wait.NextFrame)
						due = Time.frameCount > co.m_YieldFrame;
					else if (co.m_Wait == Wait.Seconds)
						due = Time.frameCount > co.m_YieldFrame && Time.s_Time >= co.m_ResumeTime;
					else
						due = false;
					if (due) StepCoroutine(co);
				}
			}
			finally { InEndOfFrame = false; }
		}

		// ---------------------------------------------------------------- Invoke

		internal sealed class InvokeEntry
		{
			internal MonoBehaviour Target;
			internal string Method;
			internal double Time;
			internal float Rate;
			internal bool Repeat;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate, bool repeat)
		{
			Invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.s_Time + delay, Rate = rate, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			Invokes.RemoveAll(e => ReferenceEquals(e.Target, target) && e.Method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in Invokes.ToArray())
			{
				for (int n = 0; n < 100 && Invokes.Contains(e) && Time.s_Time >= e.Time; n++)
				{
					if (!e.Target.m_GameObject.IsRunning) break;
					if (e.Repeat) e.Time = e.Rate > 0f ? e.Time + e.Rate : Time.s_Time + 1e-9;
					else Invokes.Remove(e);
					MethodInfo m = FindMethod(e.Target.GetType(), e.Method);
					if (m == null)
					{
						Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
						Invokes.Remove(e);
						break;
					}
					Send(e.Target, m);
				}
			}
		}

		// ---------------------------------------------------------------- frame

		static double s_FixedTime;

		static void RunMessage(Func<Messages, MethodInfo> pick)
		{
			foreach (Behaviour b in Behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if ((object)mb == null || !mb.m_EnabledState || !mb.m_Started || mb.m_Destroyed) continue;
				Send(mb, pick(GetMessages(mb)));
			}
		}

		static void RunStarts()
		{
			foreach (Behaviour b in Behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if ((object)mb == null || !mb.m_EnabledState || mb.m_Started || mb.m_Destroyed) continue;
				mb.m_Started = true;
				Send(mb, GetMessages(mb).Start);
			}
		}

		internal static void Frame()
		{
			float dt = Host.FrameTime * Time.timeScale;
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.s_Time += dt;
			// Real time advances by the host's frame time rather than by the clock, and timeScale
			// does not affect it; Unity measures real time from the system clock.
			Time.s_RealTime += Host.FrameTime;
			Input.BeginFrame();

			RunStarts();
			float fixedDt = Time.fixedDeltaTime;
			for (int n = 0; fixedDt > 0f && s_FixedTime + fixedDt <= Time.s_Time + 1e-9; n++)
			{
				// After 50 fixed steps in one frame, the rest of the backlog is dropped by moving
				// the fixed clock up to the current time. Unity instead limits how much time one
				// frame may add through Time.maximumDeltaTime, which this stub does not use.
				if (n >= 50) { s_FixedTime = Time.s_Time; break; }
				s_FixedTime += fixedDt;
				Time.deltaTime = fixedDt;
				RunMessage(m => m.FixedUpdate);
				Time.deltaTime = dt;
				fixedDt = Time.fixedDeltaTime;
			}
			RunStarts();
			RunMessage(m => m.Update);
			RunCoroutines(false);
			RunInvokes();
			Animation.AdvanceAll(dt);
			RunMessage(m => m.LateUpdate);
			GUI.BeginPass();
			// OnGUI runs once per frame here. Unity calls it at least twice per frame, once for
			// layout and once for repaint, and once more for each input event.
			RunMessage(m => m.OnGUI);
			GUI.EndPass();

			RunCoroutines(true);
			ProcessDestroys();
			if (PendingLevel != null) LoadPendingLevel();
			Input.EndFrame();
		}

		internal static void RequestLevel(string name)
		{
			if (!Levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			PendingLevel = name;
		}

		static void LoadPendingLevel()
		{
			Action build = Levels[PendingLevel];
			PendingLevel = null;
			foreach (GameObject go in Objects.ToArray())
				if ((object)go.m_Transform.m_Parent == null && !go.m_IsAsset && !go.m_DontDestroy && !go.m_Destroyed)
					DestroyNow(go);
			ProcessDestroys();
			LoadScene(build);
		}

		/// <summary>Quit: OnApplicationQuit, then everything destroyed, then all engine state reset.</summary>
		internal static void Clear()
		{
			foreach (Behaviour b in Behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.IsRunning)
					Send(mb, GetMessages(mb).OnApplicationQuit);
			}
			Loading = false;
			foreach (GameObject go in Objects.ToArray())
				if ((object)go.m_Transform.m_Parent == null && !go.m_Destroyed) DestroyNow(go);
			foreach (GameObject go in Objects.ToArray()) DestroyNow(go);
			Objects.Clear();
			Behaviours.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			PendingDestroy.Clear();
			Resources.Clear();
			Levels.Clear();
			PendingLevel = null;
			InEndOfFrame = false;
			s_FixedTime = 0;
			Animation.s_All.Clear();
			GUI.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
		}
	}
}
