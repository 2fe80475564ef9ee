/*
 * Builds and lays out Unity TextMesh text: words are wrapped to a width by measuring renderer
 * bounds after trial assignments of the text, optionally shrinking the character size to fit a
 * height. Splitting into wrap units goes through the replaceable LANG_PARSER. A small Fade
 * component animates material alpha and removes itself when done.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TextMeshExtensions
{
	public const float FADE_TIME = 0.5f;

	public static Func<string, List<string>> LANG_PARSER = DoParseLatin;

	public static List<string> DoParseLatin(string text)
	{
		List<string> pieces = new List<string>();
		int start = 0;
		for (int i = 0; i < text.Length; i++)
		{
			// A piece ends at the last space of a run, so spaces stay on the preceding word: "ab
			// cd e" gives "ab  ", "cd ", "e".
			bool endOfWord = text[i] == ' ' && (i + 1 == text.Length || text[i + 1] != ' ');
			if (endOfWord)
			{
				pieces.Add(text.Substring(start, i + 1 - start));
				start = i + 1;
			}
		}
		if (start < text.Length)
		{
			pieces.Add(text.Substring(start));
		}
		return pieces;
	}

	public static List<string> DoParseAsian(string text)
	{
		List<string> pieces = new List<string>();
		foreach (char c in text)
		{
			// Each character is its own piece and spaces join the piece before: "ab c" gives "a",
			// "b ", "c"; a leading space stands alone.
			if (c == ' ' && pieces.Count > 0)
			{
				pieces[pieces.Count - 1] += c;
			}
			else
			{
				pieces.Add(c.ToString());
			}
		}
		return pieces;
	}

	public static TextMesh CreateTextMesh(string text, string fontName, float characterSize, bool align, float alignWidth, string newLinePrefix)
	{
		GameObject obj = new GameObject("text");
		TextMesh textMesh = obj.AddComponent<TextMesh>();
		Font font = Resources.Load("gui/font/" + fontName) as Font;
		if (font != null)
		{
			textMesh.font = font;
		}
		else
		{
			textMesh.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		}
		textMesh.GetComponent<Renderer>().sharedMaterial = new Material(textMesh.font.material);
		textMesh.characterSize = characterSize;
		textMesh.text = text;
		if (align)
		{
			textMesh.AlignWords(alignWidth, newLinePrefix);
		}
		return textMesh;
	}

	public static void AlignWords(this TextMesh textMesh, float width)
	{
		AlignWords(textMesh, width, string.Empty);
	}

	public static void AlignWords(this TextMesh textMesh, float width, string newLinePrefix)
	{
		textMesh.text = Wrap(textMesh, textMesh.text, width, newLinePrefix);
	}

	public static void AlignWords(this TextMesh textMesh, float width, float height)
	{
		string original = textMesh.text;
		textMesh.text = Wrap(textMesh, original, width, string.Empty);
		// At most ten passes; each scales characterSize by height over text height but never below
		// half, then rewraps the original text. Height 2 with text 5 tall gives 0.4, raised to
		// 0.5. A height of zero or less only wraps.
		for (int i = 0; i < 10; i++)
		{
			float textHeight = textMesh.GetComponent<Renderer>().bounds.size.y;
			if (height <= 0f || textHeight <= height)
			{
				break;
			}
			textMesh.characterSize *= Mathf.Max(0.5f, height / textHeight);
			textMesh.text = Wrap(textMesh, original, width, string.Empty);
		}
	}

	private static string Wrap(TextMesh textMesh, string text, float width, string newLinePrefix)
	{
		Renderer textRenderer = textMesh.GetComponent<Renderer>();
		string[] paragraphs = text.Replace("\r", string.Empty).Split('\n');
		StringBuilder result = new StringBuilder();
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0)
			{
				result.Append('\n');
			}
			string line = string.Empty;
			foreach (string piece in LANG_PARSER(paragraphs[p]))
			{
				string candidate = line + piece;
				// Measuring assigns the trial line and reads the renderer bounds, so the mesh text
				// is overwritten here and callers must assign the returned string.
				textMesh.text = candidate.TrimEnd();
				// A piece moves to a new line only when the line already holds something, so a
				// single piece wider than width stays on its own line; continuation lines start
				// with newLinePrefix.
				if (line.Length > 0 && textRenderer.bounds.size.x > width)
				{
					result.Append(line.TrimEnd()).Append('\n');
					line = newLinePrefix + piece;
				}
				else
				{
					line = candidate;
				}
			}
			result.Append(line.TrimEnd());
		}
		return result.ToString();
	}

	public static void FadeInOldWay(this TextMesh textMesh, float to)
	{
		Fade.Begin(textMesh, 0f, to, FADE_TIME);
	}

	public static void FadeOutOldWay(this TextMesh textMesh, float time = FADE_TIME)
	{
		Renderer textRenderer = textMesh.GetComponent<Renderer>();
		// Starts from the material's current alpha, or 1 when there is no shared material.
		float from = textRenderer.sharedMaterial != null ? textRenderer.sharedMaterial.color.a : 1f;
		Fade.Begin(textMesh, from, 0f, time);
	}

	public class Fade : MonoBehaviour
	{
		private Renderer m_renderer;
		private float m_from;
		private float m_to;
		private float m_time;
		private float m_elapsed;

		public static void Begin(TextMesh textMesh, float from, float to, float time)
		{
			// At most one Fade per object: a new fade reuses it and restarts from from, dropping
			// the old target.
			Fade fade = textMesh.GetComponent<Fade>();
			if (fade == null)
			{
				fade = textMesh.gameObject.AddComponent<Fade>();
			}
			fade.m_renderer = textMesh.GetComponent<Renderer>();
			fade.m_from = from;
			fade.m_to = to;
			fade.m_time = time;
			fade.m_elapsed = 0f;
			fade.SetAlpha(time > 0f ? from : to);
		}

		private void Update()
		{
			m_elapsed += Time.deltaTime;
			float progress = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
			SetAlpha(Mathf.Lerp(m_from, m_to, progress));
			if (progress >= 1f)
			{
				Destroy(this);
			}
		}

		private void SetAlpha(float alpha)
		{
			if (m_renderer == null || m_renderer.sharedMaterial == null)
			{
				return;
			}
			Material m = m_renderer.material;
			Color c = m.color;
			c.a = alpha;
			m.color = c;
		}
	}
}
