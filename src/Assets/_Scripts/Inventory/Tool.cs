/*
 * Plain data record for an inventory tool: name and texture path, and a display name that starts
 * as the raw name. It also holds piece counts, a zoom setting, an alive or used state and a flying
 * flag. Clone makes a shallow copy, which is enough because every field is a string, int or bool.
 */
using UnityEngine;

public class Tool
{
	public const int STATE_ALIVE = 0;
	public const int STATE_USED = 1;

	private string m_name;
	private string m_texturePath;
	private string m_localizedName;
	private int m_pieces = 1;
	private int m_piecesFound;
	private string m_inventoryZoom;
	private int m_state = STATE_ALIVE;
	private bool m_flying;

	public Tool(string name, string iconTexturePath, string texturePath)
	{
		m_name = name;
		m_texturePath = texturePath;
		m_localizedName = name;
	}

	public string name
	{
		get { return m_name; }
	}

	public string texturePath
	{
		get { return m_texturePath; }
	}

	public string localizedName
	{
		get { return m_localizedName; }
		set { m_localizedName = value; }
	}

	public int pieces
	{
		get { return m_pieces; }
		set { m_pieces = value; }
	}

	public int piecesFound
	{
		get { return m_piecesFound; }
		set { m_piecesFound = value; }
	}

	public string inventoryZoom
	{
		get { return m_inventoryZoom; }
		set { m_inventoryZoom = value; }
	}

	public int state
	{
		get { return m_state; }
		set { m_state = value; }
	}

	public bool flying
	{
		get { return m_flying; }
		set { m_flying = value; }
	}

	public Tool Clone()
	{
		return (Tool)MemberwiseClone();
	}
}
