/*
 * Holds one player profile and persists it as an XML file named after the profile in
 * Profiles.GetSavePath(). The profile carries a name, a last level, a current flag, option values,
 * a tool inventory keyed by tool name, the named states inherited from State, and a map. Save
 * writes the XML, computes a checksum over the written bytes and appends it as a trailing checksum
 * element. Load strips that element, re-serializes the document to a temporary file and compares
 * checksums before reading any values. Tools read back are clones of the registered tools, and
 * Apply pushes the options into the audio system and App.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class Profile : State
{
	private string m_name;
	private bool m_IsCurrent;
	private string m_lastLevel = string.Empty;

	/// <summary>
	/// The options setter can replace this instance wholesale, and Save, Load and Apply all read
	/// through the options property, so they use whichever instance is set at that time.
	/// </summary>
	private ProfileOptions m_options = new ProfileOptions();
	/// <summary>
	/// Keyed by Tool.name; AddTool keeps the first tool stored under a name, so a later tool with
	/// the same name is ignored rather than replacing it.
	/// </summary>
	private Dictionary<string, Tool> m_inventory = new Dictionary<string, Tool>();

	/// <summary>
	/// Map.Save and Map.Load write and read this inside the same Profile element, after the
	/// inventory and the states.
	/// </summary>
	public Map map = new Map();

	public Profile()
	{
	}

	public Profile(string name)
	{
		m_name = name;
	}

	public string name
	{
		get {return m_name;}
		set {m_name = value;}
	}

	public string lastLevel
	{
		get {return m_lastLevel;}
		set {m_lastLevel = value;}
	}

	public bool isCurrent
	{
		get {return m_IsCurrent;}
		set {m_IsCurrent = value;}
	}

	public ProfileOptions options
	{
		get {return m_options;}
		set {m_options = value;}
	}

	/// <summary>
	/// Empties the inventory as well as the named states; options, name, last level and map are
	/// left untouched.
	/// </summary>
	public override void ResetStates()
	{
		base.ResetStates ();
		m_inventory.Clear ();
	}

	public string[] GetTools()
	{
		// Returns a snapshot array of tool names that later inventory changes do not affect; an
		// empty inventory gives a zero-length array.
		Dictionary<string, Tool>.KeyCollection dictKeys = m_inventory.Keys;
		string[] toolsArray = new string[dictKeys.Count];
		dictKeys.CopyTo(toolsArray, 0);
		return toolsArray;
	}

	public Tool GetTool(string name)
	{
		if (m_inventory.ContainsKey(name))
		{
			return m_inventory[name];
		}
		return null;
	}

	public void AddTool(Tool tool)
	{
		// A tool whose name is already present is dropped silently, so the caller cannot tell
		// whether it was stored.
		if (GetTool (tool.name) == null)
			m_inventory.Add (tool.name, tool);
	}

	public void RemoveTool(string toolName)
	{
		if (m_inventory.ContainsKey (toolName))
		{
			m_inventory.Remove (toolName);
		}
	}

	/// <summary>
	/// Modifies the stored Tool instance itself; returns false and changes nothing when no tool of
	/// that name is in the inventory.
	/// </summary>
	public bool SetToolState(string toolName, int state)
	{
		Tool tool = GetTool (toolName);
		if (tool != null)
		{
			tool.state = state;
			return true;
		}
		return false;
	}

	public override void Save()
	{
		// These settings must stay identical to the ones Load uses for its temporary copy, because
		// the checksum only matches if re-serialization yields the same bytes.
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		settings.NewLineChars = "\r\n";
		// The file name is the profile name plus .xml, which is the same rule Profiles.Remove and
		// Profiles.Load use to find the file.
		string filePath = Path.Combine(Profiles.GetSavePath(), name + ".xml");
		XmlWriter writer = XmlWriter.Create(filePath, settings);
						
		writer.WriteStartElement ("Profile");
		// Load rejects the file unless this attribute equals Profiles.Version exactly as text.
		writer.WriteAttributeString ("Version", Profiles.Version.ToString ());
		writer.WriteAttributeString ("Name", m_name);
		writer.WriteAttributeString ("LastLevel", m_lastLevel);
		// bool.ToString writes True or False, which bool.Parse reads back in Load.
		writer.WriteAttributeString ("Current", m_IsCurrent.ToString ());

		writer.WriteStartElement ("Options");
		writer.WriteAttributeString ("SoundVolume", options.soundVolume.ToString ());
		writer.WriteAttributeString ("MusicVolume", options.musicVolume.ToString ());
		writer.WriteAttributeString ("VoiceVolume", options.voiceVolume.ToString ());
		writer.WriteAttributeString ("InterNoiseVolume", options.interNoiseVolume.ToString ());
		writer.WriteAttributeString ("Fullscreen", options.fullScreen.ToString ());
		writer.WriteAttributeString ("CustomCursor", options.customCursor.ToString ());
		writer.WriteAttributeString ("GameType", options.gameType.ToString ());

		writer.WriteAttributeString ("HintTime", options.hintTime.ToString ());
		writer.WriteAttributeString ("SkipTime", options.skipTime.ToString ());
		writer.WriteAttributeString ("ShowTips", options.showTips.ToString ());
		writer.WriteAttributeString ("ShowHint", options.showHint.ToString());
		writer.WriteAttributeString ("ShowSkip", options.showSkip.ToString());
		writer.WriteAttributeString ("ShowSparkles", options.showSparkles.ToString());
		writer.WriteAttributeString ("ShowZones", options.showZones.ToString());
		writer.WriteAttributeString ("ShowCursors", options.showCursors.ToString());
		writer.WriteAttributeString ("ShowTutorial", options.showTutorial.ToString());
		writer.WriteEndElement ();

		// The ToolMap element is omitted for an empty inventory; Load then finds no ToolMap/Tool
		// nodes and adds nothing.
		if (m_inventory.Count > 0)
		{
			writer.WriteStartElement ("ToolMap");

			foreach (KeyValuePair<string, Tool> pair in m_inventory)
			{			
				Tool tool = pair.Value;
				writer.WriteStartElement ("Tool");
				writer.WriteAttributeString ("Name", pair.Key);
				writer.WriteAttributeString ("State", tool.state.ToString ());
				// Pieces and InventoryZoom are optional; when either attribute is missing, Load
				// reads it as empty and keeps the cloned tool's value.
				if (tool.piecesFound > 0)
					writer.WriteAttributeString ("Pieces", tool.piecesFound.ToString ());
				if (tool.inventoryZoom != null)
					writer.WriteAttributeString ("InventoryZoom", tool.inventoryZoom);
				
				writer.WriteEndElement ();
			}
			
			writer.WriteEndElement ();
		}
		
		// States is written only when at least one state exists, and the App.invZooms entries
		// below are written inside it, so they are also skipped when m_states is empty.
		if (m_states.Count > 0)
		{
			writer.WriteStartElement ("States");
			
			foreach (KeyValuePair<string, object> state in m_states)
			{			
				writer.WriteStartElement ("State");
				writer.WriteAttributeString ("Name", state.Key);
				// Values are stored as text, and Load turns each back into a bool, float or string
				// through GetValue, so an int state comes back as a float.
				writer.WriteAttributeString ("Value", state.Value.ToString ());
				writer.WriteEndElement ();
			}
			
			// Each invZooms key is written as a state named key plus _tool, unless GameState
			// already has that name; on the next Load these become ordinary entries in m_states.
			foreach (KeyValuePair<string, string> state in App.invZooms) 
			{
				if (!GameState.Has(state.Key + "_tool"))
				{
					writer.WriteStartElement ("State");
					writer.WriteAttributeString ("Name", state.Key + "_tool");
					writer.WriteAttributeString ("Value", state.Value.ToString ());
					writer.WriteEndElement ();
				}
			}
			
			writer.WriteEndElement ();
		}
	
		// Map.Save gets the open writer, so its output lands inside the Profile element before
		// that element is closed below.
		map.Save(writer);

		writer.WriteEndElement ();

		writer.WriteEndDocument ();
		writer.Flush ();
		writer.Close();

		// calc checksum and write again

		uint checksum = CalcChecksumForFile (filePath);
		// The checksum of the whole closed file is appended as the last child of Profile, and the
		// document is rewritten in place with the same settings. Load hashes a re-serialized copy
		// without this node, so the two values match only when that round trip reproduces the file
		// hashed here.
		XmlDocument xdoc = new XmlDocument();
		// A null resolver keeps the document from resolving external resources such as DTDs while
		// loading; Load does the same.
		xdoc.XmlResolver = null;
		xdoc.Load(filePath);
		XmlNode checksumNode = xdoc.CreateNode(XmlNodeType.Element, "checksum", null);
		checksumNode.InnerText = checksum.ToString();
		xdoc.DocumentElement.AppendChild(checksumNode);

		// XmlWriter.Create overwrites the file from the start with the document that now includes
		// the checksum.
		writer = XmlWriter.Create(filePath, settings);
		xdoc.Save(writer);
		writer.Flush ();
		writer.Close();
	}

	/// <summary>
	/// Returns false instead of throwing on every failure: a missing Profile or checksum, a
	/// checksum or version mismatch, or any exception caught by the outer catch. Fields assigned
	/// before a later failure keep their new values.
	/// </summary>
	public override bool Load(string fileName)
	{
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			// Profiles.Load passes the full paths returned by Directory.GetFiles, and Path.Combine
			// returns its second argument unchanged when that argument is rooted, so bare names
			// and full paths both work.
			string filePath = Path.Combine(Profiles.GetSavePath(), fileName);
			doc.Load(filePath);
		
			XmlNode profileNode = doc.SelectSingleNode ("Profile");
			if (profileNode == null)
			{
				Debug.Log ("file reading error");
				return false;
			}

			XmlNode checksumNode = profileNode.SelectSingleNode ("checksum");
			if (checksumNode == null)
			{
				Debug.Log ("no checksum node");
				return false;
			}

			// uint.Parse throws on non-numeric text, and the outer catch turns that into a false
			// return.
			uint checksum = uint.Parse (checksumNode.InnerText);
			// The node is removed only from the in-memory document, so the file on disk keeps its
			// checksum. The document is then written to a .tmp file beside it and hashed, which
			// reproduces the bytes Save hashed.
			profileNode.RemoveChild (checksumNode);
			
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = System.Text.Encoding.UTF8;
			settings.NewLineChars = "\r\n";
			XmlWriter writer = XmlWriter.Create(filePath + ".tmp", settings);
			doc.Save(writer);
			writer.Close();
				
			uint crc = CalcChecksumForFile (filePath + ".tmp");

			// The temporary file is deleted before the comparison, so a mismatch does not leave it
			// behind.
			File.Delete (filePath + ".tmp");

			if (checksum != crc)
			{
				Debug.Log ("checksum mismatch");
				Debug.Log ("current " + crc);
				Debug.Log ("stored " + checksum);

				return false;
			}
						
			profileNode = doc.SelectSingleNode("Profile");
			if (profileNode == null)
			{
				Debug.Log ("file reading error");
				return false;
			}
			
			// Any other version returns false, and Profiles.Load then treats the file as corrupt
			// and deletes it.
			if (GetSafeNodeAttribute(profileNode, "Version") != Profiles.Version.ToString ())
			{
				doc = null;
				return false;
			}

			m_name = GetSafeNodeAttribute(profileNode, "Name");
			m_lastLevel = GetSafeNodeAttribute(profileNode, "LastLevel");
			// bool.Parse and float.Parse throw on the empty string GetSafeNodeAttribute returns
			// for a missing attribute. A missing Current, volume or boolean option therefore fails
			// the whole load, while the three integer options fall back to defaults through
			// XMLTools.GetAttributeInt.
			m_IsCurrent = bool.Parse(GetSafeNodeAttribute(profileNode, "Current"));

			XmlNode optionsNode = profileNode.SelectSingleNode("Options");
			options.soundVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "SoundVolume"));
			options.musicVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "MusicVolume"));
			options.voiceVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "VoiceVolume"));
			options.interNoiseVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "InterNoiseVolume"));
			options.fullScreen = bool.Parse(GetSafeNodeAttribute(optionsNode, "Fullscreen"));
			options.customCursor = bool.Parse(GetSafeNodeAttribute(optionsNode, "CustomCursor"));
			options.gameType = XMLTools.GetAttributeInt(optionsNode, "GameType", -1);				
			
			options.hintTime = XMLTools.GetAttributeInt(optionsNode, "HintTime", 30);
			options.skipTime = XMLTools.GetAttributeInt(optionsNode, "SkipTime", 70);
			options.showTips = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowTips"));
			options.showHint = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowHint"));
			options.showSkip = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowSkip"));
			options.showSparkles = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowSparkles"));
			options.showZones = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowZones"));
			options.showCursors = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowCursors"));
			options.showTutorial = bool.Parse(GetSafeNodeAttribute(optionsNode, "ShowTutorial"));

			XmlNodeList toolNodes = profileNode.SelectNodes ("ToolMap/Tool");
			
			for(int i = 0; i < toolNodes.Count; i++)
			{
				// Each tool is read in its own try, so an unknown name or a bad number drops only
				// that tool and logs the error.
				try
				{
					string toolName = GetSafeNodeAttribute (toolNodes[i], "Name");
					string toolState = GetSafeNodeAttribute (toolNodes[i], "State");
					
					if (toolName != string.Empty && toolState != string.Empty)
					{				
						// Cloning the registered tool means the state and pieces set here change
						// only this profile's copy.
						Tool tool = Tools.Registered()[toolName].Clone();					
						tool.state = int.Parse (toolState);
						// Pieces and zoom are set after AddTool on the same instance, so the
						// stored tool receives them.
						AddTool(tool);
						
						string pieces = GetSafeNodeAttribute (toolNodes[i], "Pieces");
						if (pieces.Length > 0)
						{
							tool.piecesFound = int.Parse (pieces);
						}
						
						string zoom = GetSafeNodeAttribute (toolNodes[i], "InventoryZoom");
						if (zoom.Length > 0)
						{
							tool.inventoryZoom = zoom;
						}
					}
				}
				catch (Exception ex)
				{
					DebugUtils.Log (ex.ToString ());
				}
			}
			
			XmlNodeList stateNodes = profileNode.SelectNodes ("States/State");
			
			for(int i = 0; i < stateNodes.Count; i++)
			{
				try
				{
					string stateName = GetSafeNodeAttribute (stateNodes[i], "Name");
					string stateValue = GetSafeNodeAttribute (stateNodes[i], "Value");
					
					// Entries with an empty name or value are skipped. m_states is not cleared
					// first, so a name already present makes Dictionary.Add throw, the inner catch
					// logs it, and the earlier value stays.
					if (stateName != string.Empty && stateValue != string.Empty)
					{				
						m_states.Add (stateName, GetValue(stateValue));
					}
				}
				catch (Exception ex)
				{
					DebugUtils.Log (ex.ToString ());
				}
			}
			
			// If Map.Load throws, the outer catch returns false even though everything before it
			// was read.
			map.Load (profileNode);
		}
		catch (Exception ex)
		{
			DebugUtils.Log (ex.ToString ());
			return false;
		}	
		
		return true;
	}

	/// <summary>
	/// Pushes the options into global audio volumes and App display settings without saving
	/// anything; customCursor true sets App.useSystemCursor to false.
	/// </summary>
	public void Apply()
	{
		AudioSystem.SoundVolume = options.soundVolume;
		AudioSystem.MusicVolume = options.musicVolume;
		AudioSystem.InternoiseVolume = options.interNoiseVolume;
		AudioSystem.VoiceVolume = options.voiceVolume;

		App.SetFullscreen(options.fullScreen);
		App.useSystemCursor = !options.customCursor;
	}
}
