// Stand-in for Unity's engine: legacy Animation, AnimationClip, AnimationState, AudioSource, AudioClip.
// Nothing moves or sounds: a played clip only takes its length (animations in scaled time, audio in real time).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public AnimationClip() { m_Name = ""; }

		/// <summary>Seconds at speed 1 (settable in the stand-in so the host can give its clips their lengths).</summary>
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		internal readonly AnimationClip m_Clip;
		internal bool m_Playing;

		internal AnimationState(AnimationClip clip, string name)
		{
			m_Clip = clip;
			this.name = name;
		}

		public string name { get; private set; }
		public float length { get { return (object)m_Clip == null ? 0f : m_Clip.length; } }
		public float time { get; set; }

		/// <summary>Playback speed; the clip lasts length / speed.</summary>
		public float speed { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		internal static readonly List<Animation> s_All = new List<Animation>();

		readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;

		public Animation() { s_All.Add(this); }

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.m_Playing) return true;
				return false;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null) m_States.Remove(old);
			m_States.Add(new AnimationState(clip, newName));
		}

		public bool Play()
		{
			if ((object)m_Clip == null) return false;
			AnimationState s = null;
			foreach (AnimationState st in m_States) if (ReferenceEquals(st.m_Clip, m_Clip)) { s = st; break; }
			if (s == null) { AddClip(m_Clip, m_Clip.name); s = m_States[m_States.Count - 1]; }
			return Play(s.name);
		}

		/// <summary>Plays that clip from its start (others stop) until its length has passed at the state's speed.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in m_States) other.m_Playing = false;
			s.time = s.speed < 0f ? s.length : 0f;
			s.m_Playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States) { s.m_Playing = false; s.time = 0f; }
		}

		void Advance(float dt)
		{
			foreach (AnimationState s in m_States)
			{
				if (!s.m_Playing) continue;
				float step = dt * s.speed;
				if (float.IsNaN(step)) continue;
				s.time += step;
				if (s.speed >= 0f ? s.time >= s.length : s.time <= 0f) { s.m_Playing = false; s.time = 0f; }
			}
		}

		/// <summary>Each frame: the playing states of live, enabled animations move on by deltaTime.</summary>
		internal static void AdvanceAll(float dt)
		{
			if (dt <= 0f) return;
			s_All.RemoveAll(a => a.m_Destroyed);
			foreach (Animation a in s_All.ToArray())
				if (a.m_EnabledState) a.Advance(dt);
		}

		internal override void AfterClone(Component original)
		{
			Animation src = (Animation)original;
			m_States.Clear();
			foreach (AnimationState s in src.m_States) m_States.Add(new AnimationState(s.m_Clip, s.name) { speed = s.speed });
		}

		internal override void EngineEnabledChanged(bool on) { if (!on) Stop(); }
	}

	public class AudioClip : Object
	{
		public AudioClip() { m_Name = ""; }

		/// <summary>Seconds (settable in the stand-in); 0 means unknown: the source plays until stopped.</summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		internal bool m_Playing;
		internal double m_StartedAt;

		AudioClip m_Clip;

		/// <summary>Setting another clip stops the playing one, as in Unity (Play starts the new one).</summary>
		public AudioClip clip
		{
			get { return m_Clip; }
			set { if ((object)value != (object)m_Clip) m_Playing = false; m_Clip = value; }
		}
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		/// <summary>True from Play until Stop, or until the clip's length has passed (real time) unless it loops.</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || (object)clip == null) return false;
				if (loop || clip.length <= 0f) return true;
				return Time.s_RealTime - m_StartedAt < clip.length;
			}
		}

		public void Play()
		{
			if ((object)clip == null) return;
			if (!m_Enabled || !m_GameObject.IsRunning)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			m_Playing = true;
			m_StartedAt = Time.s_RealTime;
		}

		public void Stop() { m_Playing = false; }

		internal override void AfterClone(Component original) { m_Playing = false; }
		internal override void EngineEnabledChanged(bool on) { if (!on) m_Playing = false; }
	}
}
