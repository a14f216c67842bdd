/// <summary>
/// CRC-32 (IEEE polynomial) over the key followed by the data.
/// </summary>
internal static class Crc32
{
	public static long Compute(byte[] data, byte[] key)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte[] part in new byte[][] { key, data })
		{
			foreach (byte b in part)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
		}
		return ~crc;
	}
}
