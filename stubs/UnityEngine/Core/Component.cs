// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Components hand their work to the GameObject and to Engine: name, transform and component
	/// lookups go through m_GameObject, while coroutines, repeating invokes and changes to enabled
	/// are passed to Engine. The yield instructions only carry data, such as WaitForSeconds'
	/// seconds and a Coroutine's wait and resume state, for Engine to act on.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Destroying;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; } }

		internal override string GetName() { return (object)m_GameObject != null ? m_GameObject.m_Name : m_Name; }
		internal override void SetName(string value) { if ((object)m_GameObject != null) m_GameObject.m_Name = value; else m_Name = value; }

		public Renderer renderer { get { return m_GameObject.GetComponent<Renderer>(); } }
		public Collider collider { get { return m_GameObject.GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }

		/// <summary>Called on a fresh Instantiate copy after its fields were copied from `original`.</summary>
		internal virtual void AfterClone(Component original) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_EnabledState;   // OnEnable has run and OnDisable has not (active, live and enabled)

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.UpdateEnabledState(this);
			}
		}

		/// <summary>For engine behaviours (no script messages): called when the active-and-enabled state changes.</summary>
		internal virtual void EngineEnabledChanged(bool on) { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal Engine.Messages m_Messages;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate, true);
		}

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Returned by Resources.UnloadUnusedAssets; done at once.</summary>
	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal Engine.Wait m_Wait;
		internal double m_ResumeTime;
		internal int m_YieldFrame;
		internal bool m_YieldedAtEnd;
		internal Coroutine m_WaitingOn;
		internal System.Collections.Generic.List<Coroutine> m_Waiters;
		internal bool m_Done;
		internal Coroutine() { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
