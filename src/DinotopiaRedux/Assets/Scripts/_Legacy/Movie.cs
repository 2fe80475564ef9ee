/*
 * Abstract base for movie players: subclasses supply playback and subtitle display. This class
 * advances loaded subtitles from DoUpdate only while playing, so freezing the object also pauses
 * them.
 */
using System;
using UnityEngine;

public abstract class Movie : MonoBehaviourEx
{
	protected static string moviePath = "movie";

	protected bool m_isPlaying;
	protected Action m_onStart;
	protected Action m_onFinish;
	protected MovieSubtitles m_subtitles;

	public abstract void Play();

	public abstract void Stop();

	public void Skipped()
	{
		m_isPlaying = false;
	}

	public abstract void SetSubtitles(string text);

	public abstract void ClearSubtitles();

	public abstract bool LoadSubtitles(string fileName);

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (m_isPlaying && m_subtitles != null)
		{
			m_subtitles.Update(timeDelta);
		}
	}

	public override void Destroy()
	{
		// Cleared before the base Destroy, so WillDestroy overrides already see a stopped movie.
		m_isPlaying = false;
		m_subtitles = null;
		base.Destroy();
	}
}
