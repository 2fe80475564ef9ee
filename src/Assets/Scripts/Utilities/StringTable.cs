/*
 * A key-to-text table filled from key=value lines read from a file, a TextAsset or an XML node's
 * inner text; each load adds to what is already held.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class StringTable
{
	private Dictionary<string, string> m_strings = new Dictionary<string, string>();

	public void Load(string filePath)
	{
		Parse(File.ReadAllText(filePath));
	}

	public void Load(TextAsset asset)
	{
		Parse(asset.text);
	}

	public void Load(XmlNode node)
	{
		Parse(node.InnerText);
	}

	public bool HasString(string key)
	{
		return m_strings.ContainsKey(key);
	}

	public string GetString(string key)
	{
		string value;
		if (m_strings.TryGetValue(key, out value))
		{
			return value;
		}
		// Unknown keys give an empty string.
		return string.Empty;
	}

	public string this[string key]
	{
		get {return GetString(key);}
	}

	public Dictionary<string, string>.KeyCollection keys
	{
		get {return m_strings.Keys;}
	}

	private void Parse(string text)
	{
		string[] lines = text.Split('\n');
		foreach (string rawLine in lines)
		{
			string line = rawLine.Trim();
			// Blank lines and lines starting with # or ; are skipped.
			if (line.Length == 0 || line[0] == '#' || line[0] == ';')
			{
				continue;
			}
			int separator = line.IndexOf('=');
			// Lines with no = or with nothing before it are skipped.
			if (separator <= 0)
			{
				continue;
			}
			string key = line.Substring(0, separator).Trim();
			// A literal backslash-n in a value becomes a newline; a repeated key keeps the later
			// value.
			string value = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			m_strings[key] = value;
		}
	}
}
