/*
 * Lazily created singleton owning one AudioSystem GameObject and an AudioHost, through which it
 * plays one-shot sounds, one current music track and one current looping ambient track called
 * internoise. Volumes are static fields clamped to 0..1 and exist before the instance. Music
 * either loops or, given a random list, plays once and on finishing picks another from the list;
 * stopping clears the current field before fading out.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSystem
{
	private const float MUSIC_FADE_TIME = 1f;

	private static AudioSystem s_instance;

	private static float s_soundVolume = 1f;
	private static float s_musicVolume = 1f;
	private static float s_internoiseVolume = 1f;
	private static float s_voiceVolume = 1f;

	public static List<string> m_musicRandomList;

	private GameObject m_root;
	private AudioHost m_audioHost;
	private AudioItem m_currentMusic;
	private AudioItem m_currentInternoise;

	private AudioSystem()
	{
		m_root = new GameObject("AudioSystem");
		m_audioHost = new AudioHost(m_root);
	}

	public static AudioSystem Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AudioSystem();
			}
			return s_instance;
		}
	}

	public AudioItem currentMusic
	{
		get { return m_currentMusic; }
	}

	public AudioItem currentInternoise
	{
		get { return m_currentInternoise; }
	}

	public static bool AudioEnabled
	{
		get { return AudioSettings.outputSampleRate > 0; }
	}

	public static float SoundVolume
	{
		get { return s_soundVolume; }
		set { s_soundVolume = Mathf.Clamp01(value); }
	}

	// The playing items read their volume each frame, so a change is heard at once.
	public static float MusicVolume
	{
		get { return s_musicVolume; }
		set { s_musicVolume = Mathf.Clamp01(value); }
	}

	public static float InternoiseVolume
	{
		get { return s_internoiseVolume; }
		set { s_internoiseVolume = Mathf.Clamp01(value); }
	}

	public static float VoiceVolume
	{
		get { return s_voiceVolume; }
		set { s_voiceVolume = Mathf.Clamp01(value); }
	}

	public static AudioItem PlaySound(string name, bool loop = false)
	{
		return Instance.m_audioHost.PlaySound(name, loop);
	}

	public static void PlayMusic(string name, List<string> randomList = null)
	{
		// Stored before playing, since DoPlayMusic reads it to choose looping (null) or play once
		// then pick the next (list).
		m_musicRandomList = randomList;
		Instance.DoPlayMusic(name);
	}

	public static void StopMusic()
	{
		Instance.DoStopMusic();
	}

	public static void PlayInternoise(string name)
	{
		Instance.DoPlayInternoise(name);
	}

	public static void StopInternoise()
	{
		Instance.DoStopInternoise();
	}

	public static void Mute()
	{
		// Silences the whole listener; stored volumes are untouched, and UnMute restores full
		// listener volume, not an earlier value.
		AudioListener.volume = 0f;
	}

	public static void UnMute()
	{
		AudioListener.volume = 1f;
	}

	public static void UnloadUnusedData()
	{
		Instance.m_audioHost.Clear();
	}

	private void DoPlayMusic(string name)
	{
		// Asking for the track already current does not restart it; only its looping is updated
		// for the new list.
		if (m_currentMusic != null && m_currentMusic.name == name)
		{
			m_currentMusic.cyclic = m_musicRandomList == null;
			return;
		}
		DoStopMusic();
		AudioItem music = m_audioHost.GetMusicItem(name);
		// The old track is already fading out, so an unknown name leaves music silent.
		if (music == null)
		{
			return;
		}
		music.cyclic = m_musicRandomList == null;
		music.onFinish = OnMusicFinish;
		music.FadeIn(MUSIC_FADE_TIME);
		music.Play();
		m_currentMusic = music;
	}

	private void DoStopMusic()
	{
		if (m_currentMusic != null)
		{
			AudioItem music = m_currentMusic;
			m_currentMusic = null;
			music.FadeOut(MUSIC_FADE_TIME);
		}
	}

	private void OnMusicFinish(AudioItem music)
	{
		// Finishes from a replaced or stopped item are ignored, because stopping clears
		// m_currentMusic first.
		if (music != m_currentMusic)
		{
			return;
		}
		m_currentMusic = null;
		if (m_musicRandomList == null || m_musicRandomList.Count == 0)
		{
			return;
		}
		string next = m_musicRandomList[Random.Range(0, m_musicRandomList.Count)];
		// Avoids an immediate repeat: with list [a, b, c], finishing b and drawing b moves on to
		// c; a one-item list repeats.
		if (next == music.name && m_musicRandomList.Count > 1)
		{
			next = m_musicRandomList[(m_musicRandomList.IndexOf(next) + 1) % m_musicRandomList.Count];
		}
		DoPlayMusic(next);
	}

	private void DoPlayInternoise(string name)
	{
		// The current item's name is compared with a "sounds/" prefix added, so the same ambient
		// name does not restart.
		if (m_currentInternoise != null && m_currentInternoise.name == "sounds/" + name)
		{
			return;
		}
		DoStopInternoise();
		AudioItem internoise = m_audioHost.GetInternoiseItem(name);
		if (internoise == null)
		{
			return;
		}
		internoise.cyclic = true;
		internoise.FadeIn();
		internoise.Play();
		m_currentInternoise = internoise;
	}

	private void DoStopInternoise()
	{
		if (m_currentInternoise != null)
		{
			AudioItem internoise = m_currentInternoise;
			m_currentInternoise = null;
			internoise.FadeOut();
		}
	}
}
