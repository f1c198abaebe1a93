using System;
using System.Text;

/// <summary>
/// Хеш строки для проверки ключа (CRC32 её байт UTF-8).
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class HashCalculator
{
	/// <summary>
	/// Хеш строки.
	/// </summary>
	public static ulong HashString(string text)
	{
		Crc32Calculator crc = new Crc32Calculator();
		return crc.ComputeCrc(Encoding.UTF8.GetBytes(text));
	}
}
