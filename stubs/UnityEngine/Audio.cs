// Stand-in for the Unity engine: audio sources that keep their play state; each sound is told to the host (the speaker stand-in) when it is first heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pan;
		public bool loop;
		public bool playOnAwake;
		internal bool m_Playing;
		internal float m_Time;
		internal bool m_Heard;

		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_Time = 0;
			m_Heard = false;
		}
		public void Stop() { m_Playing = false; m_Time = 0; }
		public void Pause() { m_Playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip != null) Engine.Sound(clip, volume);
		}

		internal void Advance(float dt)
		{
			if (!m_Playing) return;
			// The mixer runs after the frame's scripts: a source is heard once its volume is above nothing
			if (!m_Heard && volume > 0) { m_Heard = true; Engine.Sound(clip, volume); }
			m_Time += dt;
			if (!loop && m_Time >= clip.length) m_Playing = false;
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			AudioSource a = (AudioSource)source;
			clip = a.clip; volume = a.volume; pan = a.pan; loop = a.loop; playOnAwake = a.playOnAwake;
		}
	}
}
