// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture and their enums (sizes and pixels kept, nothing drawn).
using System;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24,
		RGBA32,
	}

	public enum RenderTextureFormat
	{
		ARGB32,
	}

	public class Texture : Object
	{
		// The size, which each kind of texture sets.
		internal int m_width;
		internal int m_height;

		protected Texture()
		{
		}

		public int width
		{
			get { return m_width; }
		}

		public int height
		{
			get { return m_height; }
		}

		public int anisoLevel { get; set; } = 1;
	}

	// RGBA32 with a mip chain; LoadImage may make it RGB24.
	public sealed class Texture2D : Texture
	{
		TextureFormat m_format = TextureFormat.RGBA32;
		// Made on first use; until then every pixel is m_fill (clear).
		Color32[] m_pixels;
		Color32 m_fill;

		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		public TextureFormat format
		{
			get { return m_format; }
		}

		Color32[] Pixels()
		{
			if (m_pixels == null)
			{
				m_pixels = new Color32[m_width * m_height];
				for (int i = 0; i < m_pixels.Length; i++)
					m_pixels[i] = m_fill;
			}
			return m_pixels;
		}

		// Row by row from the bottom-left corner, as Unity lays them out.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
				throw new ArgumentException("Texture2D: the block " + x + "," + y + " " + blockWidth + "x" + blockHeight + " is outside the " + m_width + "x" + m_height + " texture.");
			Color32[] pixels = Pixels();
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = pixels[(y + j) * m_width + x + i];
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			Color32[] pixels = Pixels();
			if (colors == null || colors.Length < pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels: not enough pixels in the array.");
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = colors[i];
		}

		// Uploading to the GPU: nothing to do here.
		public void Apply()
		{
		}

		// Takes the size from a PNG's or JPG's header; the pixels are not decoded and stay blank (clear).
		// As in Unity, data that is neither leaves an 8x8 texture and returns false.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool png;
			bool ok = ReadImageSize(data, out w, out h, out png);
			m_pixels = null;
			if (!ok)
			{
				m_width = 8;
				m_height = 8;
				m_fill = new Color32(255, 0, 0, 255);
				return false;
			}
			m_width = w;
			m_height = h;
			m_format = png ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			m_fill = new Color32(0, 0, 0, 0);
			return true;
		}

		internal static bool ReadImageSize(byte[] data, out int width, out int height, out bool png)
		{
			width = height = 0;
			png = false;
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'
				&& data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
			{
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				png = true;
				return width > 0 && height > 0;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int p = 2;
				while (p + 3 < data.Length)
				{
					if (data[p] != 0xFF)
					{
						p++;
						continue;
					}
					byte marker = data[p + 1];
					if (marker == 0xFF)
					{
						p++;
						continue;
					}
					if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD9))
					{
						p += 2;
						continue;
					}
					int length = BigEndian(data, p + 2, 2);
					bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if (sof && p + 8 < data.Length)
					{
						height = BigEndian(data, p + 5, 2);
						width = BigEndian(data, p + 7, 2);
						return width > 0 && height > 0;
					}
					p += 2 + length;
				}
			}
			return false;
		}

		static int BigEndian(byte[] data, int offset, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
				v = (v << 8) | data[offset + i];
			return v;
		}

		// A valid 8-bit RGBA PNG of the texture's pixels.
		public byte[] EncodeToPNG()
		{
			Color32[] pixels = Pixels();
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + m_width * 4];
				// PNG rows run from the top; Unity's from the bottom.
				for (int y = m_height - 1; y >= 0; y--)
				{
					row[0] = 0;
					for (int x = 0; x < m_width; x++)
					{
						Color32 c = pixels[y * m_width + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutBigEndian(ihdr, 0, m_width);
			PutBigEndian(ihdr, 4, m_height);
			ihdr[8] = 8;
			// Always colour type 6, with alpha. Unity writes no alpha channel for an RGB24
			// texture, such as the one LoadImage makes from a JPG.
			ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutBigEndian(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutBigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			Crc32 crc = new Crc32();
			crc.Append(new ReadOnlySpan<byte>(head, 4, 4));
			crc.Append(data);
			byte[] tail = new byte[4];
			PutBigEndian(tail, 0, (int)crc.GetCurrentHashAsUInt32());
			s.Write(tail, 0, 4);
		}

		internal int BytesPerPixel()
		{
			switch (m_format)
			{
				case TextureFormat.RGB24: return 3;
				default: return 4;
			}
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
		}

		public int depth { get; }

		// The default format, as the platform resolves it.
		public RenderTextureFormat format
		{
			get { return RenderTextureFormat.ARGB32; }
		}
	}
}
