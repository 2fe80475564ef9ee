/*
 * Base for saved objects: a name-to-value dictionary of states with set, get, remove and reset
 * helpers, plus helpers subclasses use for XML files, namely a file checksum and tolerant
 * attribute and value parsing.
 */
using System;
using System.IO;
using System.Xml;
using system = System;
using System.Collections.Generic;
using UnityEngine;

public abstract class State
{
	protected Dictionary<string, object> m_states = new Dictionary<string, object>();

	public Dictionary<string, object> states
	{
		get {return m_states;}
	}
	
	public abstract void Save();
	public abstract bool Load(string fileName);

	public virtual void SetState(string stateName, object stateValue)
	{
		if (m_states.ContainsKey(stateName))
		{
			m_states[stateName] = stateValue;
		}
		else
		{
			m_states.Add(stateName, stateValue);
		}
	}
	
	public virtual object GetState(string stateName)
	{
		if (m_states.ContainsKey(stateName))
		{
			return m_states[stateName];
		}
		return null;
	}
	
	public virtual bool HasState(string stateName)
	{
		return m_states.ContainsKey(stateName);
	}
	
	public virtual void RemoveState(string stateName)
	{
		if (m_states.ContainsKey(stateName))
		{
			m_states.Remove(stateName);
		}
	}
	
	public virtual void ResetStates()
	{
		m_states.Clear ();
	}

	protected int GetFileSize(string fileName)
	{
		FileInfo info = new FileInfo(fileName);
		return (int)info.Length;
	}
	
	protected uint CalcChecksumForFile(string fileName, int sizeOffset = 0)
	{
		// sizeOffset leaves that many trailing bytes out of the checksum; the default of 0 hashes
		// the whole file.
		int fileSize = GetFileSize (fileName) - sizeOffset;
		uint checksum = 0;
		using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open)))
		{
			checksum = MathUtilities.Crc32 (0, reader.ReadBytes(fileSize), fileSize);
		}
		
		return checksum;
	}

	protected string GetSafeNodeAttribute(XmlNode xNode, string sAttributeName)
	{
		try
		{
			// Searches the node's full markup, children included, for name=". If the match is only
			// in a child, GetNamedItem gives null; the resulting exception is logged, and the
			// method still returns empty.
			if (xNode.OuterXml.IndexOf(sAttributeName + "=\"") > -1)
				return xNode.Attributes.GetNamedItem(sAttributeName).Value;
			else
				return String.Empty;
		}
		catch (System.Exception ex)
		{
			DebugUtils.Log (ex.ToString ());
		}
		
		return String.Empty;
	}

	protected virtual object GetValue(string value)
	{
		try
		{
			return bool.Parse(value);
		}
		catch (System.Exception)
		{
			try
			{
				return float.Parse(value);
			}
			catch (System.Exception)
			{
				return value;
			}
		}
	}
}
