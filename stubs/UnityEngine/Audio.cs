// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener and AudioSettings (playing state kept, no sound).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int m_samples;
		int m_channels = 1;
		int m_frequency = 44100;

		AudioClip()
		{
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_samples = lengthSamples;
			clip.m_channels = channels;
			clip.m_frequency = frequency;
			return clip;
		}

		// Seconds.
		public float length
		{
			get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; }
		}

		public int samples
		{
			get { return m_samples; }
		}

		public int channels
		{
			get { return m_channels; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_playing;
		// Playback position when it was last set, paused, stopped or started; while playing, time runs on from there.
		float m_position;
		float m_startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		// Playing from Play or PlayOneShot until Stop or Pause, or until a clip that does not loop has played to its end.
		public bool isPlaying
		{
			get { return m_playing && (loop || clip == null || m_position + Time.unscaledTime - m_startedAt < clip.length); }
		}

		// Seconds into the clip; it advances with unscaled game time while playing, wrapping when looping.
		public float time
		{
			get
			{
				float t = m_position;
				if (m_playing)
					t += Time.unscaledTime - m_startedAt;
				float length = clip != null ? clip.length : 0f;
				if (length <= 0f)
					return 0f;
				if (loop)
					return t % length;
				return t < length ? t : length;
			}
			set
			{
				m_position = value < 0f ? 0f : value;
				m_startedAt = Time.unscaledTime;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			m_position = time;
			m_startedAt = Time.unscaledTime;
			m_playing = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null)
				return;
			if (!m_playing)
			{
				m_startedAt = Time.unscaledTime;
				m_playing = true;
			}
		}

		public void Stop()
		{
			m_playing = false;
			m_position = 0f;
		}

		public void Pause()
		{
			if (!m_playing)
				return;
			m_position = time;
			m_playing = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public static class AudioSettings
	{
		// The mixer's rate; the stand-in's silent output runs at Unity's usual 44.1 kHz.
		public static int outputSampleRate
		{
			get { return 44100; }
		}
	}
}
