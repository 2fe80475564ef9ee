// Stand-in for the Unity engine: TextMesh, Font and the text enums (values kept; the text's box is estimated, nothing drawn).
using System.Text.RegularExpressions;

namespace UnityEngine
{
	/// <summary>
	/// Unity also has MiddleLeft (3), MiddleRight (5) and LowerCenter (7); GetLocalBounds still
	/// places them.
	/// </summary>
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleCenter = 4,
		LowerLeft = 6,
		LowerRight = 8,
	}

	/// <summary>
	/// Unity also has Right (2).
	/// </summary>
	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
	}

	/// <summary>
	/// Unity also has Bold, Italic and BoldAndItalic.
	/// </summary>
	public enum FontStyle
	{
		Normal = 0,
	}

	public sealed class Font : Object
	{
		static Font s_default;
		Material m_material;

		// The built-in font a TextMesh starts with (Unity's Arial).
		internal static Font defaultFont
		{
			get
			{
				if (s_default == null)
					s_default = new Font { name = "Arial" };
				return s_default;
			}
		}

		// The font's own material (made on first use, like the one a font asset carries).
		public Material material
		{
			get
			{
				if (m_material == null)
				{
					m_material = new Material(Shader.Find("GUI/Text Shader"));
					m_material.name = "Font Material";
				}
				return m_material;
			}
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		static readonly Regex s_tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.Compiled);
		Font m_font;

		// As the editor sets a new TextMesh up (and as a scene holds one): its renderer draws with the font's material.
		public TextMesh()
		{
			MeshRenderer r = gameObject != null ? gameObject.GetComponent<MeshRenderer>() : null;
			if (r != null && r.sharedMaterial == null)
				r.sharedMaterial = font.material;
		}

		public string text { get; set; } = string.Empty;

		public Font font
		{
			get { return m_font != null ? m_font : Font.defaultFont; }
			set { m_font = value; }
		}

		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; } = FontStyle.Normal;
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;

		// The text's box in the object's own space, placed by the anchor. A line is (font size x characterSize / 10) high
		// (fontSize 0: the size the font was imported at, 16 here),
		// as in Unity; a character is taken to be half as wide as a line is high. Rich text tags take no room, a tab four spaces.
		internal Bounds GetLocalBounds()
		{
			string s = s_tags.Replace(text ?? string.Empty, string.Empty);
			string[] lines = s.Replace("\r", string.Empty).Split('\n');
			int size = fontSize > 0 ? fontSize : 16;
			float lineHeight = size * characterSize * 0.1f;
			int longest = 0;
			foreach (string line in lines)
			{
				int n = line.Replace("\t", "    ").Length;
				if (n > longest)
					longest = n;
			}
			float w = longest * lineHeight * 0.5f;
			float h = s.Length == 0 ? 0f : lineHeight * (1f + (lines.Length - 1) * lineSpacing);
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;
			float x = column == 0 ? w / 2f : (column == 1 ? 0f : -w / 2f);
			float y = row == 0 ? -h / 2f : (row == 1 ? 0f : h / 2f);
			return new Bounds(new Vector3(x, y, 0f), new Vector3(w, h, 0f));
		}
	}
}
