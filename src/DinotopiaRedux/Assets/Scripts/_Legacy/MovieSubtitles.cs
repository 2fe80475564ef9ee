/*
 * Parses SRT-style subtitle text into timed entries and replays them against a clock. Load parses
 * raw bytes or an XML node's text. Prepare sorts the entries by start time and resets the clock,
 * and it must run before Update. Update advances the clock by each delta, hides the shown entry
 * once its end passes and shows entries whose start has been reached. At most one entry counts as
 * shown at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using UnityEngine;

public class MovieSubtitles
{
	public class Sub
	{
		public float start;
		public float end;
		public string text;
	}

	private List<Sub> m_subs = new List<Sub>();
	private float m_time;
	private int m_next;
	private Sub m_shown;

	public Action<Sub> onSubtitleHide;
	public Action<Sub> onSubtitleShow;

	public bool Load(byte[] data)
	{
		// Decoded as UTF-8 with a leading byte-order mark removed, so the first line parses.
		return Parse(Encoding.UTF8.GetString(data).TrimStart('\uFEFF'));
	}

	public bool Load(XmlNode node)
	{
		return node != null && Parse(node.InnerText);
	}

	public void Prepare()
	{
		m_subs.Sort((a, b) => a.start.CompareTo(b.start));
		m_time = 0f;
		m_next = 0;
		m_shown = null;
	}

	public void Update(float dt)
	{
		m_time += dt;
		// Hiding comes before showing, so when one entry ends as the next starts, the hide event
		// fires before the show event.
		if (m_shown != null && m_time >= m_shown.end)
		{
			Sub hidden = m_shown;
			m_shown = null;
			if (onSubtitleHide != null)
			{
				onSubtitleHide(hidden);
			}
		}
		// An entry whose whole span falls inside one large delta is passed without a show.
		// Example: an entry from 1.0 to 1.5 with time jumping from 0.9 to 1.6. An overlapping
		// later entry replaces the shown one with no hide event.
		while (m_next < m_subs.Count && m_time >= m_subs[m_next].start)
		{
			Sub sub = m_subs[m_next];
			m_next++;
			if (m_time < sub.end)
			{
				m_shown = sub;
				if (onSubtitleShow != null)
				{
					onSubtitleShow(sub);
				}
			}
		}
	}

	private bool Parse(string text)
	{
		m_subs.Clear();
		string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		int i = 0;
		while (i < lines.Length)
		{
			// Lines without "-->", such as index numbers and blank lines, are skipped; after a
			// time line, text runs until the next blank line.
			int arrow = lines[i].IndexOf("-->");
			if (arrow < 0)
			{
				i++;
				continue;
			}
			Sub sub = new Sub();
			// One malformed time fails the whole parse, and the entries parsed so far stay in the
			// list.
			if (!ParseTime(lines[i].Substring(0, arrow), out sub.start) || !ParseTime(lines[i].Substring(arrow + 3), out sub.end))
			{
				return false;
			}
			i++;
			StringBuilder subText = new StringBuilder();
			while (i < lines.Length && lines[i].Trim().Length > 0)
			{
				if (subText.Length > 0)
				{
					subText.Append('\n');
				}
				subText.Append(lines[i].Trim());
				i++;
			}
			sub.text = subText.ToString();
			m_subs.Add(sub);
		}
		// Text with no entries counts as a failure.
		return m_subs.Count > 0;
	}

	// "hh:mm:ss,mmm" to seconds.
	private static bool ParseTime(string text, out float seconds)
	{
		seconds = 0f;
		// The comma becomes a dot for the invariant-culture parse: "00:01:02,500" gives 0, 1 and
		// 2.5, so 62.5 seconds.
		string[] parts = text.Trim().Replace(',', '.').Split(':');
		if (parts.Length != 3)
		{
			return false;
		}
		int hours;
		int minutes;
		float secs;
		if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out hours)
			|| !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes)
			|| !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out secs))
		{
			return false;
		}
		seconds = hours * 3600f + minutes * 60f + secs;
		return true;
	}
}
