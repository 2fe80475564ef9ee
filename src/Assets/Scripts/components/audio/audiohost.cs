/*
 * Caches audio clips by resource path. It creates each AudioItem lazily under a single "AudioHost"
 * child object and reuses it on later requests for the same key. The sound, voice and internoise
 * getters prepend "sounds/" to the name, while music names are used as given. Each category passes
 * its own volume getter, which reads the matching AudioSystem level at call time. The Play and
 * Stop helpers all go through this cache, so the first play of a name creates its item. Clear
 * destroys and drops only the items whose sources are not playing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AudioHost
{
	/// <summary>
	/// Keys are full resource paths, such as "sounds/x" for sounds and voices, or the clip name for
	/// items added from a clip.
	/// </summary>
	private Dictionary<string, AudioItem> m_audioItems = new Dictionary<string,AudioItem>();
	
	public Dictionary<string, AudioItem> audioItems
	{
		get { return m_audioItems; }
	}
	
	private GameObject m_root;
	
	/// <summary>
	/// The new "AudioHost" object is parented to root, and every item is created as a child of that
	/// object rather than of root itself.
	/// </summary>
	public AudioHost(GameObject root)
	{
		m_root = new GameObject("AudioHost");
		m_root.transform.parent = root.transform;
	}

	/// <summary>
	/// Returns the cached item or creates one. A failed load returns null and is not cached, so the
	/// next request calls Resources.Load again.
	/// </summary>
	private AudioItem GetAudioItem(string soundResourceName, Func<float> volumeGetter)
	{
		AudioItem result = null;
		if (!m_audioItems.TryGetValue(soundResourceName, out result)) 
		{
			result = AudioItem.Create(soundResourceName, m_root, volumeGetter);
			if (result != null) 
			{
				m_audioItems.Add(soundResourceName, result);
			}
		}
		return result;
	}
	
	public AudioItem GetSoundItem(string soundResourceName)
	{
		return GetAudioItem("sounds/" + soundResourceName, GetSoundVolume);
	}

	/// <summary>
	/// Unlike the Get methods, this skips the cache check, so Dictionary.Add throws if an item with
	/// the same clip name is already stored.
	/// </summary>
	public MusicItem AddMusicItem(AudioClip clip)
	{
		MusicItem result = MusicItem.Create(clip, m_root, GetMusicVolume);
		m_audioItems.Add(clip.name, result);
		return result;
	}
	
	public AudioItem GetInternoiseItem(string soundResourceName)
	{
		return GetAudioItem("sounds/" + soundResourceName, GetInternoiseVolume);
	}

	/// <summary>
	/// No "sounds/" prefix is added here, so music resource names must include their own folder.
	/// </summary>
	public AudioItem GetMusicItem(string musicResourceName)
	{
		return GetAudioItem(musicResourceName, GetMusicVolume);
	}
	
	public AudioItem GetVoiceItem(string voiceResourceName)
	{
		return GetAudioItem("sounds/" + voiceResourceName, GetVoiceVolume);
	}
	
	private void RemoveItem(string soundResourceName)
	{
		if (m_audioItems.ContainsKey(soundResourceName))
		{
			m_audioItems.Remove(soundResourceName);
		}
	}

	/// <summary>
	/// The loop flag is set on the source after Play has already started it.
	/// </summary>
	public AudioItem PlaySound(string soundResourceName, bool cyclic)
	{
		AudioItem soundItem = GetSoundItem(soundResourceName);
		if(soundItem != null)
		{
			soundItem.Play();
			soundItem.cyclic = cyclic;
			return soundItem;
		}
		return null;
	}

	/// <summary>
	/// time is a delay in seconds before the item starts; AudioItem.PlayAt counts it down.
	/// </summary>
	public AudioItem PlaySoundAt(string soundResourceName, float time)
	{
		AudioItem soundItem = GetSoundItem(soundResourceName);
		if(soundItem != null)
		{
			soundItem.PlayAt(time);
			return soundItem;
		}

		return null;
	}

	/// <summary>
	/// time is an offset into the clip; AudioItem.PlayFrom clamps and wraps it.
	/// </summary>
	public AudioItem PlaySoundFrom(string soundResourceName, float time)
	{
		AudioItem soundItem = GetSoundItem(soundResourceName);
		if(soundItem != null)
		{
			soundItem.PlayFrom(time);
			return soundItem;
		}	

		return null;
	}

	public AudioItem PlaySoundMultiShot(string soundResourceName)
	{
		AudioItem soundItem = GetSoundItem(soundResourceName);
		if(soundItem != null)
		{
			soundItem.PlayMultiShot();
			return soundItem;
		}			

		return null;
	}

	/// <summary>
	/// Starts playback only if the source is not already playing, so a running sound is not
	/// restarted.
	/// </summary>
	public AudioItem ContinueSound(string soundResourceName)
	{
		AudioItem soundItem = GetSoundItem(soundResourceName);
		if(soundItem != null)
		{
			soundItem.Continue();
			return soundItem;
		}			

		return null;
	}


	/// <summary>
	/// Looking the item up may load and create it just so it can be stopped.
	/// </summary>
	public void StopSound(string soundResourceName)
	{
		AudioItem soundItem = GetSoundItem(soundResourceName);
		if(soundItem != null)
		{
			soundItem.Stop();
		}			
	}
	
	public AudioItem PlayVoice(string voiceResourceName)
	{
		AudioItem voiceItem = GetVoiceItem(voiceResourceName);
		if (voiceItem != null)
		{
			voiceItem.Play();
			return voiceItem;
		}
		return null;
	}

	public void StopVoice(string voiceResourceName)
	{
		AudioItem voiceItem = GetVoiceItem(voiceResourceName);
		if (voiceItem != null)
		{
			voiceItem.Stop();
		}
	}
	
	/// <summary>
	/// The getters are passed as delegates and read the current setting each update, so later
	/// volume changes also reach items that already exist.
	/// </summary>
	private static float GetSoundVolume()
	{
		return AudioSystem.SoundVolume;
	}
	
	private static float GetMusicVolume()
	{
		return AudioSystem.MusicVolume;
	}
	
	private static float GetInternoiseVolume()
	{
		return AudioSystem.InternoiseVolume;
	}
	
	private static float GetVoiceVolume()
	{
		return AudioSystem.VoiceVolume;
	}

	/// <summary>
	/// The keys are copied first because removing entries while enumerating the live Keys
	/// collection would invalidate the enumerator.
	/// </summary>
	public void Clear()
	{
		string[] audioItemsKeys = new string[m_audioItems.Keys.Count];
		m_audioItems.Keys.CopyTo(audioItemsKeys, 0);
		foreach (string itemKey in audioItemsKeys)
		{
			if (m_audioItems[itemKey].UnloadIfUnused())
			{
				m_audioItems.Remove(itemKey);
			}
		}
	}
}
