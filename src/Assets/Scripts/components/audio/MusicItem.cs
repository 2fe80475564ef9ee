/*
 * Creates a MusicItem on a new child GameObject named after the clip, with its own AudioSource not
 * playing on awake; null clip gives null.
 */
using UnityEngine;

public class MusicItem : AudioItem
{
	public static new MusicItem Create(AudioClip clip, GameObject parent, System.Func<float> volumeGetter)
	{
		if (clip == null)
		{
			return null;
		}
		GameObject go = new GameObject(clip.name);
		go.transform.parent = parent.transform;
		MusicItem musicItem = go.AddComponent<MusicItem>();
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		musicItem.Init(source, clip, volumeGetter);
		return musicItem;
	}
}
