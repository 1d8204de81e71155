// Stand-in for the Unity engine: animation states with time, length and speed (no curves), written from the scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Animation keeps one AnimationState per named clip, holding only a time, a speed, a playing
	/// flag and a fade countdown. Engine.Step calls Advance with the scaled delta time. Advance
	/// moves each playing state's time by delta times speed and sends the clip events it passed as
	/// messages. It stops a non-looping state at its end, and stops a cross-faded state when its
	/// fade runs out.
	/// </summary>
	public class AnimationClip : Object
	{
		public float length;
		public bool loop;
		// (time, method) pairs sent to the animated object as the clip passes them: Unity's animation events.
		public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

		public AnimationClip(string name, float length, bool loop = false)
		{
			this.name = name;
			this.length = length;
			this.loop = loop;
		}
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		internal bool m_Playing;
		internal float m_FadeOut;
		public string name;
		public float time;
		public float speed = 1;
		public float length { get { return m_Clip.length; } }
		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour
	{
		internal readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;
		public bool playAutomatically = true;

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States)
					if (s.name == name) return s;
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States)
					if (s.m_Playing) return true;
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_States.Add(new AnimationState { name = newName, m_Clip = clip });
		}
		public void RemoveClip(string name)
		{
			AnimationState s = this[name];
			if (s != null) m_States.Remove(s);
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.m_Clip : null; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null || !gameObject.active) return false;
			foreach (AnimationState s in m_States)
				if (s != state) { s.m_Playing = false; s.time = 0; }
			return Start(state);
		}

		static bool Start(AnimationState state)
		{
			if (!state.m_Playing) { state.m_Playing = true; state.time = 0; }
			state.m_FadeOut = 0;
			return true;
		}

		// The others go on playing while they fade out, and stop when faded
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState state = this[name];
			if (state == null || !gameObject.active) return;
			foreach (AnimationState s in m_States)
				if (s != state && s.m_Playing && s.m_FadeOut <= 0) s.m_FadeOut = Math.Max(fadeLength, 1e-4f);
			Start(state);
		}
		public void Stop()
		{
			foreach (AnimationState s in m_States) { s.m_Playing = false; s.time = 0; s.m_FadeOut = 0; }
		}

		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.m_Playing) continue;
				float before = s.time;
				s.time += dt * s.speed;
				if (s.m_FadeOut > 0 && (s.m_FadeOut -= dt) <= 0)
				{
					s.m_Playing = false;
					s.time = 0;
					continue;
				}
				foreach (KeyValuePair<float, string> e in s.m_Clip.events)
					if (before < e.Key && s.time >= e.Key)
						gameObject.SendMessage(e.Value, null, SendMessageOptions.RequireReceiver);
				if (s.length <= 0 || s.speed == 0) continue;
				if (s.m_Clip.loop)
					s.time %= s.length;
				else if (s.time >= s.length)
				{
					s.m_Playing = false;
					s.time = 0;
				}
			}
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			Animation a = (Animation)source;
			playAutomatically = a.playAutomatically;
			foreach (AnimationState s in a.m_States) AddClip(s.m_Clip, s.name);
			m_Clip = a.m_Clip;
		}
	}
}
