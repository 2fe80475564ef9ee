using System;
using UnityEngine;

// A movie played over the game, with optional subtitles that follow it while it plays.
public class Movie : MonoBehaviourEx
{
	// The Resources folder of movies built into the game.
	protected static string moviePath = "movie";

	protected bool m_isPlaying;
	protected Action m_onStart;
	protected Action m_onFinish;
	protected MovieSubtitles m_subtitles;

	public virtual void Play()
	{
		if (m_onStart != null)
		{
			m_onStart();
		}
		m_isPlaying = true;
	}

	public virtual void Stop()
	{
		m_isPlaying = false;
	}

	// The player skipped the movie.
	public void Skipped()
	{
		m_isPlaying = false;
	}

	public virtual void SetSubtitles(string text)
	{
	}

	public virtual void ClearSubtitles()
	{
	}

	// Loads the subtitles from the localization folder; they show through SetSubtitles and ClearSubtitles.
	public virtual bool LoadSubtitles(string fileName)
	{
		m_subtitles = new MovieSubtitles();
		TextAsset text = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
		bool loaded = text != null && m_subtitles.Load(text.bytes);
		m_subtitles.Prepare();
		m_subtitles.onSubtitleShow = (sub) => { SetSubtitles(sub.text); };
		m_subtitles.onSubtitleHide = (sub) => { ClearSubtitles(); };
		return loaded;
	}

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
		m_isPlaying = false;
		m_subtitles = null;
		base.Destroy();
	}
}
