// Stand-in for the Unity engine (not rebuilt): AudioSource and AudioClip. Nothing is heard; a source keeps its settings
// and says whether it is playing: from Play until Stop, or until a non-looping clip's length has passed in real time
// (the next frame for a clip with no data).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; 0 for a placeholder with no data.</summary>
		public float length { get; internal set; }

		internal AudioClip() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float spatialBlend;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;

		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] float m_Played;
		[NonSerialized] int m_Since;

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused) return false;
				float length = clip != null ? clip.length : 0f;
				if (!loop && (length > 0f ? Played() >= length - 1e-4f : EngineCore.frame > m_Since))
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		/// <summary>Starts the clip from the beginning; nothing happens without a clip or on an inactive source.</summary>
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			m_Playing = true;
			m_Paused = false;
			m_Played = 0f;
			m_Since = EngineCore.frame;
		}

		public void Stop() { m_Playing = false; m_Paused = false; }

		public void Pause()
		{
			if (!isPlaying) return;
			m_Played = Played();
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			m_Since = EngineCore.frame;
		}

		/// <summary>Seconds of real time played: frames since the last start, 0.02 s each.</summary>
		float Played() { return m_Played + (EngineCore.frame - m_Since) * Time.FrameSeconds; }

		/// <summary>A temporary "One shot audio" object at the point, playing the clip and destroyed after its length.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.spatialBlend = 1f;
			source.Play();
			Destroy(go, clip.length);
		}

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
	}
}
