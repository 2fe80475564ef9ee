/*
 * Wraps one AudioClip and its AudioSource on a dedicated GameObject and drives the source's volume
 * each frame. The applied volume is the item's own volume times the category level from the volume
 * getter, clamped to 0..1 and then scaled by GLOBAL_VOLUME_FACTOR. Fades scale that value linearly
 * over m_fadeTime. DoUpdate runs delayed starts, detects the end of playback to fire onFinish, and
 * applies fades, so delays, fades and finish callbacks only progress while it is called. Freeze
 * and unfreeze pause and later resume only a source that was playing.
 */
using System;
using UnityEngine;

public class AudioItem : MonoBehaviourEx
{
	public const float DEFAULT_FADE_TIME = 0.5f;
	public const float GLOBAL_VOLUME_FACTOR = 0.8f;
	protected  AudioSource m_source;
	protected  AudioClip m_clip;
	
	/// <summary>
	/// The item's own level, kept in 0..1 by the volume setter.
	/// </summary>
	private float m_volume = 1f;
	/// <summary>
	/// The last value written to the source, used to skip redundant writes.
	/// </summary>
	private float m_actualVolume = 1f;
	private Func<float> m_volumeGetter;
	
	/// <summary>
	/// Seconds left in a fade-in or fade-out; -1 means no fade. m_fadeTime holds the fade's full
	/// length and is used as the ratio's denominator.
	/// </summary>
	private float m_fadingIn = -1f;
	private float m_fadingOut = -1f;
	private float m_fadeTime = -1f;
	/// <summary>
	/// Seconds left before a delayed start; any value of 0 or less means none is pending.
	/// </summary>
	private float m_playDelay = -1f;
	
	private bool m_wasPlayingOnFreeze;
	/// <summary>
	/// Whether the source was playing on the previous update; a change from playing to not playing
	/// fires onFinish.
	/// </summary>
	private bool m_wasPlayingOnLastUpdate;
	public Action<AudioItem> onFinish;
	
	/// <summary>
	/// Returns null and logs when Resources.Load yields no AudioClip, so callers must check for
	/// null. The GameObject is then renamed to the full path.
	/// </summary>
	public static AudioItem Create(string audioResourceName, GameObject parent, Func<float> volumeGetter)
	{
		AudioClip clip = Resources.Load(audioResourceName) as AudioClip;
		
		if (clip == null) 
		{
			Debug.Log("Cannot load audio clip " + audioResourceName);
			return null;
		}
		AudioItem result = Create(clip, parent, volumeGetter);
		result.name = audioResourceName;
		
		return result;
	}
	
	/// <summary>
	/// The AudioSource is created with playOnAwake off, so nothing sounds until a Play method is
	/// called.
	/// </summary>
	public static AudioItem Create(AudioClip clip, GameObject parent, Func<float> volumeGetter)
	{
		if (clip == null) 		return null; 
		
		GameObject go = new GameObject();
		go.transform.parent = parent.transform;
		go.name = clip.name;
		AudioItem audioItem = go.AddComponent<AudioItem>();
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		audioItem.Init(source, clip, volumeGetter);
		return audioItem;
	}
	
	public void Init(AudioSource source, AudioClip clip, Func<float> volumeGetter)
	{
		m_source = source;
		m_clip   = clip;
		m_source.clip = m_clip;
		m_volumeGetter = volumeGetter;
	}

	public float volume
	{
		get { return m_volume; }
		set { m_volume = Mathf.Clamp01(value); }
	}

	public bool cyclic
	{
		get { return m_source.loop; }
		set { m_source.loop = value; }
	}

	public float length
	{
		get { return m_clip.length; }
	}

	public float time
	{
		get { return m_source.time; }
	}

	/// <summary>
	/// PrepareVolume runs first so the source starts at the current level, or silent if a fade-in
	/// is pending, instead of waiting for DoUpdate.
	/// </summary>
	public virtual void Play()
	{  
		PrepareVolume();
		m_source.Play();
	}

	/// <summary>
	/// Negative times become 0, and times past the end wrap by subtracting the clip length: with a
	/// 4 s clip, 9.5 becomes 1.5. Unlike Play, it skips PrepareVolume, so the source keeps its last
	/// volume until DoUpdate.
	/// </summary>
	public void PlayFrom(float time)
	{
		if(time < 0f)
		{
			time = 0;
		}

		while(time > m_clip.length)
		{
			time -= m_clip.length;
		}

		m_source.time = time;
		m_source.Play();
	}

	/// <summary>
	/// A positive time is counted down in DoUpdate; zero or a negative time plays at once.
	/// </summary>
	public void PlayAt(float time)
	{
		m_playDelay = time;
		if (time <= 0f)
		{
			Play();
		}
	}

	public void PlayMultiShot() // it means that multiple instances of this sound item can be played simultaneously!
	{
		PrepareVolume();
		m_source.PlayOneShot(m_clip);
	}

	public void Continue()
	{
		if (!m_source.isPlaying) 
		{
			Play();
		}
	}

	public void Stop()
	{  
		m_wasPlayingOnFreeze = false;
		m_wasPlayingOnLastUpdate = false;
		m_source.Stop();
		m_playDelay = -1f;
	}

	public void Pause()
	{
		m_source.Pause();
		m_wasPlayingOnFreeze = false;
		m_wasPlayingOnLastUpdate = false;
	}
	
	public void FadeIn()
	{
		FadeIn(DEFAULT_FADE_TIME);
	}
	
	/// <summary>
	/// The volume drops to 0 at once and ramps up in DoUpdate; any active fade-out is cancelled.
	/// </summary>
	public void FadeIn(float time)
	{
		m_fadingIn = time;
		m_fadeTime = time;
		SetActualVolume(0f);
		m_fadingOut = -1;
	}
	
	public void FadeOut()
	{
		FadeOut(DEFAULT_FADE_TIME);
	}
	
	/// <summary>
	/// The volume ramps down in DoUpdate, after which the source stops and onFinish fires.
	/// </summary>
	public void FadeOut(float time)
	{
		m_fadingOut = time;
		m_fadeTime = time;
		m_fadingIn = -1;
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);
		// When the countdown crosses zero, the overshoot becomes this frame's delta. For example,
		// 0.05 s left and a 0.2 s delta triggers Play and leaves 0.15 s for the fade step.
		if (m_playDelay > 0f)
		{
			m_playDelay -= timeDelta;
			if (m_playDelay <= 0f)
			{
				Play();
				timeDelta = -m_playDelay;
				m_playDelay = -1f;
			}
			else 
			{ 
				return;	
			}
		}
		// Fires onFinish once, on the first update after playback stops. Stop and Pause clear the
		// flag, so they do not trigger it.
		if (!m_source.isPlaying ) 
		{			
			if (m_wasPlayingOnLastUpdate) 
			{
				OnFinish ();
				m_wasPlayingOnLastUpdate = false;
			}

			return;
		}
		else
		{
			m_wasPlayingOnLastUpdate = true;
		}

		float cureentVolumeFactor = m_volumeGetter();

		if (m_fadingIn > 0f)
		{
			m_fadingIn -= timeDelta;
			if (m_fadingIn <= 0f) 
			{
				SetActualVolume(m_volume * cureentVolumeFactor);
			}
			else 
			{
				// For example, with m_fadeTime 0.5 and 0.2 s left, the ratio is (0.5 - 0.2) / 0.5
				// = 0.6 of the target level.
				SetActualVolume(((m_fadeTime - m_fadingIn) / m_fadeTime) * m_volume * cureentVolumeFactor);
			}
		}
		else if (m_fadingOut > 0f)
		{
			m_fadingOut -= timeDelta;
			if (m_fadingOut <= 0f)
			{
				m_source.Stop();
				// The flag is cleared before OnFinish so the next update does not fire the
				// callback a second time.
				m_wasPlayingOnLastUpdate = false;
				OnFinish();
			}
			else
			{
				SetActualVolume((m_fadingOut / m_fadeTime) * m_volume * cureentVolumeFactor);
			}
		}
		else
		{
			SetActualVolume(m_volume * cureentVolumeFactor);
		}
	}
	
	private void PrepareVolume()
	{
		if (m_fadingIn > 0f)
		{
			SetActualVolume(0f);
		}
		else
		{
			SetActualVolume(volume * m_volumeGetter());
		}
	}

	/// <summary>
	/// Records whether the source was playing so OnUnFreeze resumes only those sources. Stop and
	/// Pause clear this flag, so an item stopped while frozen is not resumed.
	/// </summary>
	public override void OnFreeze()
	{
		base.OnFreeze();
		m_wasPlayingOnFreeze = m_source.isPlaying;
		if (m_wasPlayingOnFreeze)
		{
			m_source.Pause();
		}
	}

	public override void OnUnFreeze()
	{
		base.OnUnFreeze();
		if (m_wasPlayingOnFreeze)
		{
			m_source.Play();
			m_wasPlayingOnFreeze = false;
		}
	}

	/// <summary>
	/// Fades out over one second and schedules a method named "Destroy" one second later. onFinish
	/// is cleared so the fade's completion calls nothing.
	/// </summary>
	public override void WillDestroy ()
	{
		Detach();
        FadeOut(1.0f);
		Invoke("Destroy", 1.0f);
		onFinish = null;
	}
	
	/// <summary>
	/// The value is clamped before scaling, so the source never exceeds 0.8. The stored value is
	/// read back from the source.
	/// </summary>
	private void SetActualVolume(float vol)
	{
		vol = Mathf.Clamp01(vol) * AudioItem.GLOBAL_VOLUME_FACTOR;

		if (m_actualVolume != vol)
		{
			m_source.volume = vol;
			m_actualVolume = m_source.volume;
		}
		
	}

	public virtual void OnFinish()
	{
		if (onFinish != null) onFinish(this);
	}

	/// <summary>
	/// Reports true after destroying an idle item, which tells AudioHost.Clear to drop it from its
	/// cache.
	/// </summary>
	public virtual bool UnloadIfUnused()
	{
		if(m_source == null || !m_source.isPlaying)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			return true;
		}

		return false;
	}
}
