/*
 * Keeps process-wide licence state in static fields: the accepted key text and the two limits that
 * GetCountLimit and GetUnitLimit read. ValidateKey accepts a key of two hyphen-separated parts
 * only when the checksum of the first part's hex bytes, plus a ProductInfo factor, matches the
 * second part as decimal text, and it then derives both limits from those bytes. SetKey asks
 * ProductInfo instead and, when licensed, sets both limits to 1000000.
 */
using System;
using System.Security.Cryptography;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class Registration
{
	private static string key = string.Empty;

	private static ulong countLimit = 100uL;

	private static ulong unitLimit = 1000uL;

	private static ProductInfo productInfo = new ProductInfo();

	public static void ValidateKey(string keyText)
	{
		string[] parts = keyText.Split(new char[]
		{
			'-'
		});
		// A malformed or mismatched key returns early and leaves the current key and limits
		// untouched.
		if (parts.Length != 2)
		{
			return;
		}
		byte[] keyBytes;
		HexConverter.ParseHex(parts[0], out keyBytes);
		Crc32Calculator crc = new Crc32Calculator();
		uint checksum = crc.ComputeCrc(keyBytes);
		if ((checksum + (uint)Registration.productInfo.GetKeyFactor()).ToString() != parts[1])
		{
			return;
		}
		ulong number = 0uL;
		for (int i = 0; i < keyBytes.Length; i++)
		{
			// Assembles the bytes little-endian, with byte i landing at bits 8*i.
			ulong value = (ulong)((long)keyBytes[i]);
			number += value << i * 8;
		}
		Registration.countLimit = number / 1247932341uL;
		number %= 1247932341uL;
		Registration.unitLimit = number / 673uL;
		Registration.key = keyText;
	}

	public static void SetKey(string keyText)
	{
		Registration.productInfo.Suffix = keyText;
		if (Registration.productInfo.IsLicensed())
		{
			Registration.key = keyText;
			Registration.countLimit = 1000000uL;
			Registration.unitLimit = 1000000uL;
			return;
		}
		Registration.key = string.Empty;
	}

	/// <summary>
	/// Returns ProductInfo's hardware identifier, not the stored key.
	/// </summary>
	public static string GetKey()
	{
		return Registration.productInfo.GetHardwareId();
	}

	public static string GetTitle()
	{
		return "Dranenex Software";
	}

	public static int GetTrialDays()
	{
		return 30;
	}

	public static int GetStatusCode()
	{
		if (Registration.productInfo.IsTrialExpired())
		{
			return -2;
		}
		return 10;
	}

	public static int IsRegistered()
	{
		if (Registration.key != string.Empty)
		{
			return 1;
		}
		return 0;
	}

	public static int GetUnitLimit()
	{
		return (int)Registration.unitLimit;
	}

	public static int GetCountLimit()
	{
		return (int)Registration.countLimit;
	}
}
