using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VelvoLix
{
	/// <summary>
	/// 加密解密 / 机器码: the reversible code for the stored use count and the registration code, MD5, and this machine's number
	/// </summary>
	public class Codec
	{
		private static readonly byte[] desKey = Encoding.ASCII.GetBytes("VelvoLix");
		private static readonly byte[] desIV = Encoding.ASCII.GetBytes("Codec.v1");

		/// <summary>
		/// 加密: DES of the UTF-8 text, as upper-case hex
		/// </summary>
		public static string Encode(string text)
		{
			using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				byte[] code = des.CreateEncryptor(desKey, desIV).TransformFinalBlock(data, 0, data.Length);
				StringBuilder hex = new StringBuilder(code.Length * 2);
				foreach (byte b in code)
				{
					hex.Append(b.ToString("X2"));
				}
				return hex.ToString();
			}
		}

		/// <summary>
		/// 解密: the inverse of Encode
		/// </summary>
		public static string Decode(string text)
		{
			using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			{
				byte[] code = new byte[text.Length / 2];
				for (int i = 0; i < code.Length; i++)
				{
					code[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
				}
				byte[] data = des.CreateDecryptor(desKey, desIV).TransformFinalBlock(code, 0, code.Length);
				return Encoding.UTF8.GetString(data);
			}
		}

		/// <summary>
		/// MD5 of the UTF-8 text, as 32 upper-case hex digits
		/// </summary>
		public static string EncryptMD5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder hex = new StringBuilder(32);
				foreach (byte b in hash)
				{
					hex.Append(b.ToString("X2"));
				}
				return hex.ToString();
			}
		}

		/// <summary>
		/// 机器码: 16 hex digits from the system's machine id (or the machine name where there is none)
		/// </summary>
		public static string getMNum()
		{
			string source = Environment.MachineName;
			foreach (string path in new string[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
			{
				if (File.Exists(path) && File.ReadAllText(path).Trim() != "")
				{
					source = File.ReadAllText(path).Trim();
					break;
				}
			}
			return EncryptMD5(source).Substring(0, 16);
		}
	}
}
