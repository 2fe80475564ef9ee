/// <summary>
/// Table-driven CRC-32 over the first length bytes of data, with the table built once; since the
/// value is inverted on entry and exit, passing a previous result continues that checksum.
/// </summary>
public static class MathUtilities
{
	private static uint[] s_crcTable = MakeCrcTable();

	public static uint Crc32(uint crc, byte[] data, int length)
	{
		crc = ~crc;
		for (int i = 0; i < length; i++)
		{
			crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		}
		return ~crc;
	}

	private static uint[] MakeCrcTable()
	{
		uint[] table = new uint[256];
		for (uint n = 0; n < 256; n++)
		{
			uint c = n;
			for (int k = 0; k < 8; k++)
			{
				c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			table[n] = c;
		}
		return table;
	}
}
