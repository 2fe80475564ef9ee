// Stand-in for the Unity engine: TextAsset (a text or binary file of the Resources folder).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string m_text;
		byte[] m_bytes;

		// The file's bytes; `text` reads them as UTF-8 (or the encoding a byte-order mark names), the mark left out.
		public TextAsset(byte[] bytes)
		{
			m_bytes = bytes ?? new byte[0];
		}

		public string text
		{
			get
			{
				if (m_text == null)
				{
					using (System.IO.StreamReader reader = new System.IO.StreamReader(new System.IO.MemoryStream(m_bytes), Encoding.UTF8, true))
						m_text = reader.ReadToEnd();
				}
				return m_text;
			}
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}
	}
}
