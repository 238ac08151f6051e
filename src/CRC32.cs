using System.IO.Hashing;
using System.Text;

/// <summary>
/// The CRC-32 of a text's UTF-8 bytes (System.IO.Hashing).
/// </summary>
public class CRC32
{
	public uint GetCrc32(string text)
	{
		return Crc32.HashToUInt32(Encoding.UTF8.GetBytes(text));
	}
}
