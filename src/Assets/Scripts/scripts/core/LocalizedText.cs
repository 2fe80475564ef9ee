/*
 * Fills the attached TextMesh with a string looked up by key and table through Localization, and
 * can wrap it to a width. Create builds at once, while a component placed in a scene builds in
 * Start instead. Only the Start path also runs Autoalign, so callers of Create must call Autoalign
 * themselves.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalizedText : GameElement
{
	[SerializeField]
	private string m_key = string.Empty;

	[SerializeField]
	private string m_table = "common";

	[SerializeField]
	private float m_alignWidth = -1f;

	private bool m_built;

	public static LocalizedText Create(string key, string table)
	{
		GameObject obj = new GameObject(key);
		LocalizedText text = obj.AddComponent<LocalizedText>();
		text.m_key = key;
		text.m_table = table;
		text.Build();
		return text;
	}

	private TextMesh textMesh
	{
		get { return GetComponent<TextMesh>(); }
	}

	public string Text
	{
		get { return textMesh.text; }
		set { textMesh.text = value; }
	}

	public override void Start()
	{
		base.Start();
		if (!m_built)
		{
			Build();
			Autoalign();
		}
	}

	public void Build()
	{
		m_built = true;
		// An empty key leaves whatever text the mesh already holds.
		if (!string.IsNullOrEmpty(m_key))
		{
			textMesh.text = Localization.GetString(m_key, m_table);
		}
	}

	public void Autoalign()
	{
		if (m_alignWidth > 0f)
		{
			textMesh.AlignWords(m_alignWidth);
		}
	}
}
