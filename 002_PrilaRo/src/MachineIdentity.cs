using System;
using System.IO;
using System.Net.NetworkInformation;

/// <summary>
/// Идентификатор компьютера.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class MachineIdentity
{
	/// <summary>
	/// Код компьютера: хеш в шестнадцатеричном виде, как записывается ключ.
	/// </summary>
	public static string GetHashText()
	{
		return HexConverter.UlongToHexString(MachineIdentity.GetHashValue(), true);
	}

	/// <summary>
	/// Хеш идентификатора компьютера.
	/// </summary>
	public static ulong GetHashValue()
	{
		return HashCalculator.HashString(MachineIdentity.GetMachineId());
	}

	/// <summary>
	/// Идентификатор: machine-id системы, иначе наименьший MAC-адрес, иначе имя компьютера.
	/// </summary>
	private static string GetMachineId()
	{
		string[] files = new string[] { "/etc/machine-id", "/var/lib/dbus/machine-id" };
		for (int i = 0; i < files.Length; i++)
		{
			try
			{
				if (File.Exists(files[i]))
				{
					string text = File.ReadAllText(files[i]).Trim();
					if (text.Length > 0)
					{
						return text;
					}
				}
			}
			catch
			{
			}
		}
		string address = string.Empty;
		try
		{
			foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
				{
					continue;
				}
				string text = networkInterface.GetPhysicalAddress().ToString();
				if (text.Trim('0').Length > 0 && (address.Length == 0 || string.CompareOrdinal(text, address) < 0))
				{
					address = text;
				}
			}
		}
		catch
		{
		}
		if (address.Length > 0)
		{
			return address;
		}
		return Environment.MachineName;
	}
}
