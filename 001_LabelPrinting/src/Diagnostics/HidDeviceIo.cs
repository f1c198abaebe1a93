/*
 * Finds USB HID devices whose vendor and product IDs match a fixed set, by enumerating them
 * through SetupAPI and HID.dll, and exchanges commands with them through HID feature reports. Each
 * command helper opens a fresh handle with OpenDevice, sends a request whose second byte is a
 * command number through SetFeatureReport, reads the reply through GetFeatureReport, closes the
 * handle and maps failures to negative codes. The public wrappers hold a named, cross-process
 * semaphore for the duration of one helper call or one multi-step sequence. On top of that sit
 * chunked flash reads and writes on a 2048-byte address space, an 8-byte access key built from two
 * hex strings, block and string helpers for the TEA cipher, and round-trip checks that compare
 * device replies with local results. No handle or device state is kept between calls; the only
 * instance field is the pointer-size flag set by the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Diagnostics
{
	/// <summary>
	/// Every device operation takes a device path; an empty path makes OpenDevice pick the first
	/// matching device, so callers can omit the path when only one device is present.
	/// </summary>
	internal class HidDeviceIo
	{
		/// <summary>
		/// Set once in the constructor and read only by FindDevice to pick the enumeration variant
		/// whose SetupAPI structure layout matches the process pointer size.
		/// </summary>
		private bool is32Bit;

		/// <summary>
		/// Returns the length of the ANSI form of the string, not counting its terminator; callers
		/// add 1 when the zero byte must be carried along.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "lstrlenA")]
		public static extern int lstrlenA(string text);

		/// <summary>
		/// Copies length bytes from the ANSI copy of source that the marshaller builds, which is
		/// how text becomes raw bytes for TEA blocks, flash writes and device commands.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		public static extern void RtlMoveMemory(byte[] destination, string source, int length);

		/// <summary>
		/// Copies raw bytes into the native buffer behind a StringBuilder; after marshalling back,
		/// the resulting text stops at the first zero byte.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		public static extern void RtlMoveMemory(StringBuilder destination, byte[] source, int length);

		/// <summary>
		/// Handles are passed as int and tested against -1, the value CreateFile returns on
		/// failure.
		/// </summary>
		[DllImport("HID.dll", EntryPoint = "HidD_GetAttributes")]
		private static extern bool HidD_GetAttributes(int deviceHandle, ref VelvoLix.HIDD_ATTRIBUTES attributes);

		[DllImport("HID.dll", EntryPoint = "HidD_GetHidGuid")]
		private static extern int HidD_GetHidGuid(ref VelvoLix.GUID hidGuid);

		/// <summary>
		/// The preparsed data from this call must be released with HidD_FreePreparsedData on every
		/// path, which the feature report helpers do before returning.
		/// </summary>
		[DllImport("HID.dll", EntryPoint = "HidD_GetPreparsedData")]
		private static extern bool HidD_GetPreparsedData(int deviceHandle, ref IntPtr preparsedData);

		[DllImport("HID.dll", EntryPoint = "HidP_GetCaps")]
		private static extern int HidP_GetCaps(IntPtr preparsedData, ref VelvoLix.HIDP_CAPS capabilities);

		[DllImport("HID.dll", EntryPoint = "HidD_FreePreparsedData")]
		private static extern bool HidD_FreePreparsedData(IntPtr preparsedData);

		/// <summary>
		/// The report buffer's first byte is the report ID; SetFeatureReport writes 2 there and
		/// GetFeatureReport writes 1.
		/// </summary>
		[DllImport("HID.dll", EntryPoint = "HidD_SetFeature")]
		private static extern bool HidD_SetFeature(int deviceHandle, byte[] report, int reportLength);

		[DllImport("HID.dll", EntryPoint = "HidD_GetFeature")]
		private static extern bool HidD_GetFeature(int deviceHandle, byte[] report, int reportLength);

		/// <summary>
		/// Called with flags 0x12, the SetupAPI combination of DIGCF_PRESENT and
		/// DIGCF_DEVICEINTERFACE, so only present devices exposing the HID interface class are
		/// listed.
		/// </summary>
		[DllImport("SetupApi.dll", EntryPoint = "SetupDiGetClassDevsA")]
		private static extern IntPtr SetupDiGetClassDevs(ref VelvoLix.GUID classGuid, int enumerator, int parentWindow, int flags);

		[DllImport("SetupApi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList")]
		private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

		/// <summary>
		/// This overload takes the 32-bit interface data layout and is used by FindDevice32.
		/// </summary>
		[DllImport("SetupApi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailA")]
		private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref VelvoLix.SP_INTERFACE_DEVICE_DATA interfaceData, ref VelvoLix.SP_DEVICE_INTERFACE_DETAIL_DATA detailData, int detailDataSize, ref int requiredSize, int deviceInfoData);

		/// <summary>
		/// This overload takes the 64-bit interface data layout and is used by FindDevice64.
		/// </summary>
		[DllImport("SetupApi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailA")]
		private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref VelvoLix.SP_INTERFACE_DEVICE_DATA_64 interfaceData, ref VelvoLix.SP_DEVICE_INTERFACE_DETAIL_DATA detailData, int detailDataSize, ref int requiredSize, int deviceInfoData);

		[DllImport("SetupApi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces")]
		private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, int deviceInfoData, ref VelvoLix.GUID interfaceClassGuid, int memberIndex, ref VelvoLix.SP_INTERFACE_DEVICE_DATA interfaceData);

		[DllImport("SetupApi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces")]
		private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, int deviceInfoData, ref VelvoLix.GUID interfaceClassGuid, int memberIndex, ref VelvoLix.SP_INTERFACE_DEVICE_DATA_64 interfaceData);

		/// <summary>
		/// Callers pass 0xC0000000 (GENERIC_READ with GENERIC_WRITE), share mode 3 (read and write
		/// sharing) and creation disposition 3 (OPEN_EXISTING).
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFileA")]
		private static extern int CreateFile(string fileName, uint desiredAccess, uint shareMode, uint securityAttributes, uint creationDisposition, uint flagsAndAttributes, uint templateFile);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
		private static extern int CloseHandle(int handle);

		[DllImport("kernel32.dll", EntryPoint = "GetLastError")]
		private static extern int GetLastError();

		/// <summary>
		/// Every wrapper creates or opens a semaphore with initial and maximum count 1, so it acts
		/// as a cross-process lock keyed by its name.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateSemaphoreA")]
		private static extern int CreateSemaphore(int semaphoreAttributes, int initialCount, int maximumCount, string name);

		/// <summary>
		/// Wrappers wait at most 65535 milliseconds.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
		private static extern int WaitForSingleObject(int handle, uint milliseconds);

		[DllImport("kernel32.dll", EntryPoint = "ReleaseSemaphore")]
		private static extern int ReleaseSemaphore(int semaphore, int releaseCount, int previousCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HidDeviceIo()
		{
			// SetupAPI structures contain pointer-sized members, so the enumeration code needs to
			// know whether pointers are 4 or 8 bytes.
			is32Bit = IntPtr.Size == 4;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BytesToString(byte[] bytes)
		{
			// Decodes the fixed-size device path buffer with the system ANSI code page and strips
			// the trailing zero bytes left after the path.
			return Encoding.Default.GetString(bytes).TrimEnd('\0');
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private uint HexToUInt(string hex)
		{
			// Position in this table is the digit value, so the inner loop below turns a character
			// into 0 to 15 by finding its index.
			string[] digits = new string[16]
			{
				"0",
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9",
				"A",
				"B",
				"C",
				"D",
				"E",
				"F"
			};
			// Upper-casing lets lower-case digits match the table entries A to F.
			hex = hex.ToUpper();
			int weight = 1;
			int result = 0;
			// Walks the string from its last character to its first, so weight grows 1, 16, 256
			// and so on; for "1F" the loop adds 15*1 then 1*16, giving 31.
			for (int position = hex.Length; position > 0; position--)
			{
				string digit = hex.Substring(position - 1, 1);
				int digitValue = 0;
				// A character that matches no table entry leaves digitValue at 0, so it counts as
				// the digit 0 instead of raising an error.
				for (int j = 0; j < 16; j++)
				{
					if (digit == digits[j])
					{
						digitValue = j;
					}
				}
				result = result + digitValue * weight;
				weight *= 16;
			}
			return (uint)result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int HexToBytes(string hex, ref byte[] bytes)
		{
			// Expects an even number of hex digits; each pair becomes one byte, so "0A10" yields
			// the two bytes 10 and 16.
			int hexLength = hex.Length;
			int result = hexLength / 2;
			// The caller's array is replaced by a new one sized to half the string length, so any
			// array the caller passed in is discarded.
			bytes = new byte[result];
			int byteIndex = 0;
			for (int i = 0; i < hexLength; i += 2)
			{
				string text = hex.Substring(i, 2);
				bytes[byteIndex] = (byte)HexToUInt(text);
				byteIndex++;
			}
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void TeaEncrypt(byte[] input, byte[] output, string keyHex)
		{
			// Holds up to 16 key bytes, so keyHex must have an even length of at most 32 hex
			// digits; key bytes not supplied stay zero.
			uint[] keyBytes = new uint[16];
			// The standard TEA delta constant, added to sum once per round.
			uint delta = 2654435769u;
			uint sum = 0u;
			int keyLength = keyHex.Length;
			int keyIndex = 0;
			// Parses keyHex two characters at a time into successive key bytes.
			for (int i = 1; i <= keyLength; i += 2)
			{
				string text = keyHex.Substring(i - 1, 2);
				keyBytes[keyIndex] = HexToUInt(text);
				keyIndex++;
			}
			uint key0 = 0u;
			uint key1 = 0u;
			uint key2 = 0u;
			uint key3 = 0u;
			// Packs each group of four key bytes little-endian into one 32-bit word, so bytes 01
			// 02 03 04 give key0 = 0x04030201.
			for (int i = 0; i <= 3; i++)
			{
				key0 = (keyBytes[i] << i * 8) | key0;
				key1 = (keyBytes[i + 4] << i * 8) | key1;
				key2 = (keyBytes[i + 4 + 4] << i * 8) | key2;
				key3 = (keyBytes[i + 4 + 4 + 4] << i * 8) | key3;
			}
			uint left = 0u;
			uint right = 0u;
			// Reads the 8-byte input block as two little-endian 32-bit halves; input must hold at
			// least 8 bytes.
			for (int i = 0; i <= 3; i++)
			{
				left = ((uint)input[i] << i * 8) | left;
				right = ((uint)input[i + 4] << i * 8) | right;
			}
			// Thirty-two TEA rounds, each updating left from right with key0 and key1, then right
			// from the new left with key2 and key3; unsigned arithmetic wraps modulo 2^32.
			for (int i = 32; i > 0; i--)
			{
				sum = delta + sum;
				left = left + (((right << 4) + key0) ^ (right + sum) ^ ((right >> 5) + key1));
				right = right + (((left << 4) + key2) ^ (left + sum) ^ ((left >> 5) + key3));
			}
			// Writes the halves back little-endian, so output uses the same byte order as the
			// input; output must hold at least 8 bytes.
			for (int i = 0; i <= 3; i++)
			{
				output[i] = Convert.ToByte(left >> i * 8 & 0xFFu);
				output[i + 4] = Convert.ToByte(right >> i * 8 & 0xFFu);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void TeaDecrypt(byte[] input, byte[] output, string keyHex)
		{
			uint[] keyBytes = new uint[16];
			uint delta = 2654435769u;
			// 32 times the delta wrapped to 32 bits, which is the sum value TeaEncrypt reaches
			// after its last round.
			uint sum = 3337565984u;
			int keyLength = keyHex.Length;
			int keyIndex = 0;
			for (int i = 1; i <= keyLength; i += 2)
			{
				string text = keyHex.Substring(i - 1, 2);
				keyBytes[keyIndex] = HexToUInt(text);
				keyIndex++;
			}
			uint key0 = 0u;
			uint key1 = 0u;
			uint key2 = 0u;
			uint key3 = 0u;
			for (int i = 0; i <= 3; i++)
			{
				key0 = (keyBytes[i] << i * 8) | key0;
				key1 = (keyBytes[i + 4] << i * 8) | key1;
				key2 = (keyBytes[i + 4 + 4] << i * 8) | key2;
				key3 = (keyBytes[i + 4 + 4 + 4] << i * 8) | key3;
			}
			uint left = 0u;
			uint right = 0u;
			for (int i = 0; i <= 3; i++)
			{
				left = ((uint)input[i] << i * 8) | left;
				right = ((uint)input[i + 4] << i * 8) | right;
			}
			// Undoes the rounds in reverse: right before left, each subtraction using the sum of
			// the matching encryption round, and the sum then stepping back by delta.
			for (int i = 32; i > 0; i--)
			{
				right = right - (((left << 4) + key2) ^ (left + sum) ^ ((left >> 5) + key3));
				left = left - (((right << 4) + key0) ^ (right + sum) ^ ((right >> 5) + key1));
				sum = sum - delta;
			}
			for (int i = 0; i <= 3; i++)
			{
				output[i] = Convert.ToByte(left >> i * 8 & 0xFFu);
				output[i + 4] = Convert.ToByte(right >> i * 8 & 0xFFu);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string TeaEncryptString(string plainText, string keyHex)
		{
			byte[] block = new byte[8];
			byte[] encryptedBlock = new byte[8];
			// The extra byte carries the zero terminator, which TeaDecryptString relies on to end
			// the recovered text.
			int textLength = lstrlenA(plainText) + 1;
			int bufferLength;
			// Shorter inputs are zero-padded to one full 8-byte block so at least one block is
			// encrypted.
			if (textLength < 8)
			{
				bufferLength = 8;
			}
			else
			{
				bufferLength = textLength;
			}
			byte[] source = new byte[bufferLength];
			byte[] target = new byte[bufferLength];
			// Both buffers start as the plain bytes, so any tail after the last full 8-byte block
			// is copied out unencrypted.
			RtlMoveMemory(source, plainText, textLength);
			source.CopyTo(target, 0);
			// Only whole blocks are encrypted; for an 11-character string textLength is 12, the
			// buffer is 12 bytes, bytes 0 to 7 are encrypted and bytes 8 to 11 stay plain.
			for (int i = 0; i <= bufferLength - 8; i += 8)
			{
				for (int j = 0; j < 8; j++)
				{
					block[j] = source[j + i];
				}
				TeaEncrypt(block, encryptedBlock, keyHex);
				for (int j = 0; j < 8; j++)
				{
					target[j + i] = encryptedBlock[j];
				}
			}
			string text = "";
			// The result is two upper-case hex digits per buffer byte, so the 12-byte example
			// above gives a 24-character string.
			for (int i = 0; i <= bufferLength - 1; i++)
			{
				text += target[i].ToString("X2");
			}
			return text;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string TeaDecryptString(string cipherHex, string keyHex)
		{
			byte[] block = new byte[8];
			byte[] decryptedBlock = new byte[8];
			int i;
			int hexLength = cipherHex.Length;
			// Each pair of hex digits is one byte, so a 24-digit input gives a 12-byte buffer.
			int bufferLength = hexLength / 2;
			byte[] source = new byte[bufferLength];
			byte[] target = new byte[bufferLength];
			int byteIndex = 0;
			// Converts each digit pair through HexToUInt; the checked conversion to byte cannot
			// fail because two digits never exceed 255.
			for (i = 1; i <= hexLength; i += 2)
			{
				string s = cipherHex.Substring(i - 1, 2);
				source[byteIndex] = Convert.ToByte(HexToUInt(s));
				byteIndex++;
			}
			source.CopyTo(target, 0);
			// Mirrors the encryption loop: full 8-byte blocks are decrypted, and a trailing
			// partial block is left as it was, which matches the plain tail TeaEncryptString
			// emits.
			for (i = 0; i <= bufferLength - 8; i += 8)
			{
				for (int j = 0; j < 8; j++)
				{
					block[j] = source[j + i];
				}
				TeaDecrypt(block, decryptedBlock, keyHex);
				for (int j = 0; j < 8; j++)
				{
					target[j + i] = decryptedBlock[j];
				}
			}
			// The text is read out of the buffer up to the first zero byte, normally the
			// terminator that TeaEncryptString included before encrypting.
			StringBuilder stringBuilder = new StringBuilder("", bufferLength);
			RtlMoveMemory(stringBuilder, target, bufferLength);
			return stringBuilder.ToString();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool FindDevice(int targetIndex, ref int matchIndex, ref string devicePath)
		{
			// Both variants share the same logic and differ only in the interface data structure
			// they pass to SetupAPI.
			if (is32Bit)
			{
				return FindDevice32(targetIndex, ref matchIndex, ref devicePath);
			}
			return FindDevice64(targetIndex, ref matchIndex, ref devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool FindDevice64(int targetIndex, ref int matchIndex, ref string devicePath)
		{
			// Returns true when the device matching at position targetIndex (counting from 0)
			// among matching devices is found, leaving its path in devicePath; matchIndex ends as
			// the number of matching devices seen before it.
			VelvoLix.SP_INTERFACE_DEVICE_DATA_64 interfaceData = default(VelvoLix.SP_INTERFACE_DEVICE_DATA_64);
			VelvoLix.GUID hidGuid = default(VelvoLix.GUID);
			VelvoLix.SP_DEVICE_INTERFACE_DETAIL_DATA detailData = default(VelvoLix.SP_DEVICE_INTERFACE_DETAIL_DATA);
			VelvoLix.HIDD_ATTRIBUTES attributes = default(VelvoLix.HIDD_ATTRIBUTES);
			checked
			{
				int memberIndex = 0;
				matchIndex = 0;
				HidD_GetHidGuid(ref hidGuid);
				// A return of -1 is SetupAPI's invalid handle value; nothing is allocated then, so
				// no cleanup is needed.
				IntPtr deviceInfoSet = SetupDiGetClassDevs(ref hidGuid, 0, 0, 0x12);
				if (deviceInfoSet == new IntPtr(-1))
				{
					return false;
				}
				// SetupAPI requires cbSize to be set to the structure size before enumeration.
				interfaceData.cbSize = Marshal.SizeOf(interfaceData);
				// memberIndex advances once per enumerated interface whether or not it matched, so
				// every HID interface is visited in order.
				while (SetupDiEnumDeviceInterfaces(deviceInfoSet, 0, ref hidGuid, memberIndex, ref interfaceData))
				{
					// 259 is ERROR_NO_MORE_ITEMS; if it is the last error, the loop ends as at the
					// end of the enumeration.
					if (GetLastError() != 259)
					{
						// SetupAPI expects cbSize to be the size of the fixed header for the
						// platform, not the whole buffer; the 64-bit header is 8 bytes.
						detailData.cbSize = 8;
						int requiredSize = 0;
						// A failure here ends the whole search and returns false, after the device
						// list is released.
						if (!SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, ref detailData, 300, ref requiredSize, 0))
						{
							SetupDiDestroyDeviceInfoList(deviceInfoSet);
							return false;
						}
						// devicePath is overwritten for every interface examined, so when the
						// search fails it holds the last path enumerated, not an empty string.
						devicePath = BytesToString(detailData.DevicePath);
						// The probe handle is opened for read and write with shared access; a
						// device that cannot be opened is skipped without counting as a match.
						int deviceHandle = CreateFile(devicePath, 3221225472u, 3u, 0u, 3u, 0u, 0u);
						if (-1 != deviceHandle)
						{
							// A device counts as a match only if its attributes can be read and
							// its product and vendor IDs form one of the three accepted pairs.
							if (HidD_GetAttributes(deviceHandle, ref attributes) && ((attributes.ProductID == 13961 && attributes.VendorID == 13961) || (attributes.ProductID == 16448 && attributes.VendorID == 13961) || (attributes.ProductID == 16448 && attributes.VendorID == 8224)))
							{
								// When targetIndex is 1, the first matching device raises
								// matchIndex to 1 and the second one returns true.
								if (targetIndex == matchIndex)
								{
									SetupDiDestroyDeviceInfoList(deviceInfoSet);
									CloseHandle(deviceHandle);
									return true;
								}
								matchIndex++;
							}
							// The probe handle is closed for every opened device that is not the
							// one returned; the returned device's handle is also closed, so
							// callers reopen by path.
							CloseHandle(deviceHandle);
						}
						memberIndex++;
						continue;
					}
					break;
				}
				SetupDiDestroyDeviceInfoList(deviceInfoSet);
				return false;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool FindDevice32(int targetIndex, ref int matchIndex, ref string devicePath)
		{
			VelvoLix.SP_INTERFACE_DEVICE_DATA interfaceData = default(VelvoLix.SP_INTERFACE_DEVICE_DATA);
			VelvoLix.GUID hidGuid = default(VelvoLix.GUID);
			VelvoLix.SP_DEVICE_INTERFACE_DETAIL_DATA detailData = default(VelvoLix.SP_DEVICE_INTERFACE_DETAIL_DATA);
			VelvoLix.HIDD_ATTRIBUTES attributes = default(VelvoLix.HIDD_ATTRIBUTES);
			checked
			{
				int memberIndex = 0;
				matchIndex = 0;
				HidD_GetHidGuid(ref hidGuid);
				IntPtr deviceInfoSet = SetupDiGetClassDevs(ref hidGuid, 0, 0, 0x12);
				if (deviceInfoSet == new IntPtr(-1))
				{
					return false;
				}
				interfaceData.cbSize = Marshal.SizeOf(interfaceData);
				while (SetupDiEnumDeviceInterfaces(deviceInfoSet, 0, ref hidGuid, memberIndex, ref interfaceData))
				{
					if (GetLastError() != 259)
					{
						// Here the header size is taken from the marshalled structure size minus
						// 255, instead of the fixed 8 used on 64-bit.
						detailData.cbSize = Marshal.SizeOf(detailData) - 255;
						int requiredSize = 0;
						if (!SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, ref detailData, 300, ref requiredSize, 0))
						{
							SetupDiDestroyDeviceInfoList(deviceInfoSet);
							return false;
						}
						devicePath = BytesToString(detailData.DevicePath);
						int deviceHandle = CreateFile(devicePath, 3221225472u, 3u, 0u, 3u, 0u, 0u);
						if (-1 != deviceHandle)
						{
							if (HidD_GetAttributes(deviceHandle, ref attributes) && ((attributes.ProductID == 13961 && attributes.VendorID == 13961) || (attributes.ProductID == 16448 && attributes.VendorID == 13961) || (attributes.ProductID == 16448 && attributes.VendorID == 8224)))
							{
								if (targetIndex == matchIndex)
								{
									SetupDiDestroyDeviceInfoList(deviceInfoSet);
									CloseHandle(deviceHandle);
									return true;
								}
								matchIndex++;
							}
							CloseHandle(deviceHandle);
						}
						memberIndex++;
						continue;
					}
					break;
				}
				SetupDiDestroyDeviceInfoList(deviceInfoSet);
				return false;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetFeatureReport(int deviceHandle, byte[] buffer, int length)
		{
			VelvoLix.HIDP_CAPS capabilities = default(VelvoLix.HIDP_CAPS);
			checked
			{
				// A 512-byte scratch buffer receives the whole feature report, whose length comes
				// from the device capabilities.
				byte[] report = new byte[512];
				IntPtr preparsedData = IntPtr.Zero;
				if (!HidD_GetPreparsedData(deviceHandle, ref preparsedData))
				{
					return false;
				}
				// HidP_GetCaps returns a positive status on success; anything else is treated as
				// failure after the preparsed data is released.
				if (HidP_GetCaps(preparsedData, ref capabilities) <= 0)
				{
					HidD_FreePreparsedData(preparsedData);
					return false;
				}
				report[0] = 1;
				// Requests exactly the device's feature report length, so the read does not depend
				// on the caller's length.
				bool success = HidD_GetFeature(deviceHandle, report, capabilities.FeatureReportByteLength);
				if (success)
				{
					// Copies only the first length bytes starting at index 0, and only when the
					// read succeeded; buffer must hold at least length bytes.
					for (int i = 0; i < length; i++)
					{
						buffer[i] = report[i];
					}
				}
				HidD_FreePreparsedData(preparsedData);
				return success;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SetFeatureReport(int deviceHandle, byte[] buffer, int length)
		{
			VelvoLix.HIDP_CAPS capabilities = default(VelvoLix.HIDP_CAPS);
			checked
			{
				byte[] report = new byte[512];
				IntPtr preparsedData = IntPtr.Zero;
				if (!HidD_GetPreparsedData(deviceHandle, ref preparsedData))
				{
					return false;
				}
				if (HidP_GetCaps(preparsedData, ref capabilities) <= 0)
				{
					HidD_FreePreparsedData(preparsedData);
					return false;
				}
				// Callers build their requests with the command byte at index 1; index 0 is
				// replaced here by report ID 2.
				report[0] = 2;
				// Copies buffer indices 1 to length, so length counts the bytes after the report
				// ID; for a request with the command at 1 and four data bytes at 2 to 5, length is
				// 5.
				for (int i = 0; i < length; i++)
				{
					report[i + 1] = buffer[i + 1];
				}
				// The full feature report length is sent, so bytes beyond the caller's data go out
				// as zeros from the fresh 512-byte buffer.
				bool success = HidD_SetFeature(deviceHandle, report, capabilities.FeatureReportByteLength);
				HidD_FreePreparsedData(preparsedData);
				return success;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetDevicePath(int index, ref string devicePath)
		{
			int matchIndex = 0;
			if (!FindDevice(index, ref matchIndex, ref devicePath))
			{
				// -92 is the code used throughout when no device is found or one cannot be opened.
				return -92;
			}
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SearchDevicesWithBlockKey(int startIndex, int writeValue, int expectedValue, ref string devicePath)
		{
			int matchIndex = 0;
			checked
			{
				int readValue = 0;
				for (int i = startIndex; i < 256; i++)
				{
					// When fewer devices exist than the current index, the search stops with -92
					// at once instead of running to 256.
					if (!FindDevice(i, ref matchIndex, ref devicePath))
					{
						return -92;
					}
					// Write or read failures on one device are not returned; the loop moves on to
					// the next device.
					int result = WritePackedCommand3(writeValue, devicePath);
					if (result == 0)
					{
						result = ReadPackedValue(ref readValue, devicePath);
						if (result == 0 && readValue == expectedValue)
						{
							// On success devicePath names the device that answered, because
							// FindDevice filled it for this index.
							return 0;
						}
					}
				}
				return -92;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SearchDevicesWithKey(int startIndex, int writeValue, int expectedValue, ref string devicePath)
		{
			int matchIndex = 0;
			checked
			{
				int readValue = 0;
				for (int i = startIndex; i < 256; i++)
				{
					if (!FindDevice(i, ref matchIndex, ref devicePath))
					{
						return -92;
					}
					int result = WritePackedCommand10(writeValue, devicePath);
					if (result == 0)
					{
						result = ReadPackedValue(ref readValue, devicePath);
						if (result == 0 && readValue == expectedValue)
						{
							return 0;
						}
					}
				}
				return -92;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int OpenDevice(ref int deviceHandle, string devicePath)
		{
			int matchIndex = 0;
			if (devicePath.Length < 1)
			{
				string firstPath = "";
				// Looks up the device's path through FindDevice with index 0, so the first
				// matching device in enumeration order is used.
				if (!FindDevice(0, ref matchIndex, ref firstPath))
				{
					return -92;
				}
				// 0x80 is FILE_ATTRIBUTE_NORMAL; the other arguments match those used while
				// probing.
				deviceHandle = CreateFile(firstPath, 3221225472u, 3u, 0u, 3u, 0x80u, 0u);
				if (deviceHandle == -1)
				{
					return -92;
				}
				return 0;
			}
			deviceHandle = CreateFile(devicePath, 3221225472u, 3u, 0u, 3u, 0x80u, 0u);
			if (deviceHandle == -1)
			{
				return -92;
			}
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadPackedBytes(ref byte byte0, ref byte byte1, ref byte byte2, ref byte byte3, string devicePath)
		{
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			// Five bytes are copied from the report but only indices 0 to 3 are used.
			if (!GetFeatureReport(deviceHandle, response, 5))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			byte0 = response[0];
			byte1 = response[1];
			byte2 = response[2];
			byte3 = response[3];
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand3Bytes(byte byte0, byte byte1, byte byte2, byte byte3, string devicePath)
		{
			byte[] request = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			// Index 0 is left for the report ID that SetFeatureReport writes.
			request[1] = 3;
			request[2] = byte0;
			request[3] = byte1;
			request[4] = byte2;
			request[5] = byte3;
			if (!SetFeatureReport(deviceHandle, request, 5))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand4Bytes(byte byte0, byte byte1, byte byte2, byte byte3, string devicePath)
		{
			byte[] request = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 4;
			request[2] = byte0;
			request[3] = byte1;
			request[4] = byte2;
			request[5] = byte3;
			if (!SetFeatureReport(deviceHandle, request, 5))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand10Bytes(byte byte0, byte byte1, byte byte2, byte byte3, string devicePath)
		{
			byte[] request = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 10;
			request[2] = byte0;
			request[3] = byte1;
			request[4] = byte2;
			request[5] = byte3;
			if (!SetFeatureReport(deviceHandle, request, 5))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand11Bytes(byte byte0, byte byte1, byte byte2, byte byte3, string devicePath)
		{
			byte[] request = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 11;
			request[2] = byte0;
			request[3] = byte1;
			request[4] = byte2;
			request[5] = byte3;
			if (!SetFeatureReport(deviceHandle, request, 5))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadStateCommand1(ref short state, string devicePath)
		{
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 1;
			if (!SetFeatureReport(deviceHandle, request, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			if (!GetFeatureReport(deviceHandle, response, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			// The byte is widened to short, so state ranges from 0 to 255.
			state = response[0];
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadStateCommand5(ref short state, string devicePath)
		{
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 5;
			if (!SetFeatureReport(deviceHandle, request, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			if (!GetFeatureReport(deviceHandle, response, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			state = response[0];
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadCounterPair(ref int first, ref int second, string devicePath)
		{
			int[] values = new int[8];
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 2;
			if (!SetFeatureReport(deviceHandle, request, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			if (!GetFeatureReport(deviceHandle, response, 8))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			values[0] = response[0];
			values[1] = response[1];
			values[2] = response[2];
			values[3] = response[3];
			values[4] = response[4];
			values[5] = response[5];
			values[6] = response[6];
			values[7] = response[7];
			// Assembled big-endian, unlike ReadPackedValue: bytes 00 00 01 02 give first = 258.
			first = values[3] | (values[2] << 8) | (values[1] << 16) | (values[0] << 24);
			second = values[7] | (values[6] << 8) | (values[5] << 16) | (values[4] << 24);
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadFlashBlock(byte[] destination, int address, int length, byte[] accessKey, string devicePath, int destinationOffset)
		{
			byte[] request = new byte[512];
			byte[] response = new byte[512];
			// Addresses above 2031 or below 0 return -81, lengths above 255 return -87, and a
			// range whose end passes 2031 returns -88.
			if (address > 2031)
			{
				return -81;
			}
			if (address < 0)
			{
				return -81;
			}
			if (length > 255)
			{
				return -87;
			}
			if (length + address > 2031)
			{
				return -88;
			}
            // The address is split into a high byte that is doubled and a low byte; address 752
            // gives high 2*2 = 4 and low 240.
            int addressHigh = checked((address >> 8) * 2);
            int addressLow = checked(address & 0xFF);
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			// Request layout: command 16 at index 1, address bytes at 2 and 3, length at 4, access
			// key at 5 to 12.
			request[1] = 16;
			request[2] = (byte)addressHigh;
			request[3] = (byte)addressLow;
			request[4] = (byte)length;
			checked
			{
				for (int i = 0; i <= 7; i++)
				{
					request[5 + i] = accessKey[i];
				}
				if (!SetFeatureReport(deviceHandle, request, 13))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				// The reply is one status byte followed by the data, so length + 1 bytes are read.
				if (!GetFeatureReport(deviceHandle, response, unchecked(length + 1)))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// A nonzero status byte returns -83 without touching destination.
				if (response[0] != 0)
				{
					return -83;
				}
				// destination must hold at least destinationOffset + length bytes.
				for (int j = 0; j < length; j++)
				{
					destination[j + destinationOffset] = response[j + 1];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WriteFlashBlock(byte[] source, int address, int length, byte[] accessKey, string devicePath, int sourceOffset)
		{
			byte[] request = new byte[512];
			byte[] response = new byte[512];
			// The address bound here allows a last byte up to 2048, above the 2031 limit of the
			// chunked public writers, which is what lets the two key-slot writers reach 2032 and
			// 2040.
			if (length > 255)
			{
				return -87;
			}
			if (address + length - 1 > 2048)
			{
				return -81;
			}
			if (address < 0)
			{
				return -81;
			}
            int addressHigh = checked((address >> 8) * 2);
            int addressLow = checked(address & 0xFF);
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			// Command 17 uses the same header as the read command 16, followed by the data from
			// index 13.
			request[1] = 17;
			request[2] = (byte)addressHigh;
			request[3] = (byte)addressLow;
			request[4] = (byte)length;
			checked
			{
				for (int i = 0; i <= 7; i++)
				{
					request[5 + i] = accessKey[i];
				}
				for (int i = 0; i < length; i++)
				{
					request[13 + i] = source[i + sourceOffset];
				}
				// 13 + length covers indices 1 to 13 + length, enough for the header, the key and
				// all data bytes.
				if (!SetFeatureReport(deviceHandle, request, 13 + length))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 2))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// A nonzero status byte returns -82.
				if (response[0] != 0)
				{
					return -82;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ExchangeKeyBlock8(byte[] input, byte[] output, string devicePath, int offset)
		{
			int deviceHandle;
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			checked
			{
				deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 8;
				for (int i = 2; i <= 9; i++)
				{
					request[i] = input[i - 2 + offset];
				}
				if (!SetFeatureReport(deviceHandle, request, 9))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 9))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				CloseHandle(deviceHandle);
				// output is filled before the trailer is checked, so on -20 it still holds the
				// device's bytes.
				for (int i = 0; i < 8; i++)
				{
					output[i + offset] = response[i];
				}
				// The ninth reply byte must be 85; any other value returns -20.
				if (response[8] != 85)
				{
					return -20;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WriteKeyBlock9(byte[] key, byte half, string devicePath, short offset)
		{
			int deviceHandle;
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			checked
			{
				deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 9;
				request[2] = half;
				for (int i = 0; i < 8; i++)
				{
					request[3 + i] = key[i + offset];
				}
				if (!SetFeatureReport(deviceHandle, request, 11))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 2))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				if (response[0] != 0)
				{
					return -82;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ExchangeKeyBlock12(byte[] input, byte[] output, string devicePath, int offset)
		{
			int deviceHandle;
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			checked
			{
				deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 12;
				for (int i = 2; i <= 9; i++)
				{
					request[i] = input[i - 2 + offset];
				}
				if (!SetFeatureReport(deviceHandle, request, 9))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 9))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				CloseHandle(deviceHandle);
				for (int i = 0; i < 8; i++)
				{
					output[i + offset] = response[i];
				}
				if (response[8] != 85)
				{
					return -20;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WriteKeyBlock13(byte[] key, byte half, string devicePath, short offset)
		{
			int deviceHandle;
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			checked
			{
				deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 13;
				request[2] = half;
				for (int i = 0; i < 8; i++)
				{
					request[3 + i] = key[i + offset];
				}
				if (!SetFeatureReport(deviceHandle, request, 11))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 2))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				if (response[0] != 0)
				{
					return -82;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadPackedValue(ref int value, string devicePath)
		{
			byte byte0 = 0;
			byte byte1 = 0;
			byte byte2 = 0;
			byte byte3 = 0;
			checked
			{
				// value is assembled even when the read failed, in which case it is 0 because the
				// bytes start at zero.
				int result = ReadPackedBytes(ref byte0, ref byte1, ref byte2, ref byte3, devicePath);
				int part0 = byte0;
				int part1 = byte1;
				int part2 = byte2;
				int part3 = byte3;
				value = part0 | (part1 << 8) | (part2 << 16) | (part3 << 24);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WritePackedCommand10(int value, string devicePath)
		{
			// Splits value little-endian; masking with 0xFF keeps each checked cast in range,
			// including for negative values.
			byte byte0 = checked((byte)(value & 0xFF));
			byte byte1 = checked((byte)((value >> 8) & 0xFF));
			byte byte2 = checked((byte)((value >> 16) & 0xFF));
			byte byte3 = checked((byte)((value >> 24) & 0xFF));
			return SendCommand10Bytes(byte0, byte1, byte2, byte3, devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WritePackedCommand11(int value, string devicePath)
		{
			byte byte0 = checked((byte)(value & 0xFF));
			byte byte1 = checked((byte)((value >> 8) & 0xFF));
			byte byte2 = checked((byte)((value >> 16) & 0xFF));
			byte byte3 = checked((byte)((value >> 24) & 0xFF));
			return SendCommand11Bytes(byte0, byte1, byte2, byte3, devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WritePackedCommand3(int value, string devicePath)
		{
			byte byte0 = checked((byte)(value & 0xFF));
			byte byte1 = checked((byte)((value >> 8) & 0xFF));
			byte byte2 = checked((byte)((value >> 16) & 0xFF));
			byte byte3 = checked((byte)((value >> 24) & 0xFF));
			return SendCommand3Bytes(byte0, byte1, byte2, byte3, devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WritePackedCommand4(int value, string devicePath)
		{
			byte byte0 = checked((byte)(value & 0xFF));
			byte byte1 = checked((byte)((value >> 8) & 0xFF));
			byte byte2 = checked((byte)((value >> 16) & 0xFF));
			byte byte3 = checked((byte)((value >> 24) & 0xFF));
			return SendCommand4Bytes(byte0, byte1, byte2, byte3, devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadStateCommand1Locked(ref short state, string devicePath)
		{
			// The named semaphore serializes callers of this wrapper across processes; the
			// wrappers each use their own name, so different wrappers do not wait on each other.
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\YD");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadStateCommand1(ref state, devicePath);
			// Released and closed after the helper returns, on success and failure alike.
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadStateCommand5Locked(ref short state, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\Ec");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadStateCommand5(ref state, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadCounterPairLocked(ref int first, ref int second, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\x-f");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadCounterPair(ref first, ref second, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadPackedValueLocked(ref int value, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\k&f");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadPackedValue(ref value, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WritePackedValueCommand3Locked(int value, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\Qt");
			WaitForSingleObject(semaphore, 65535u);
			int result = WritePackedCommand3(value, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteFlashBuffer(byte[] buffer, int address, int length, string keyHigh, string keyLow, string devicePath)
		{
			int result = 0;
			byte[] accessKey = new byte[8];
			int firstLength = 0;
			checked
			{
				int chunkSize = 0;
				// The whole range must lie within 0 to 2031, otherwise -81 is returned before any
				// device access.
				if (address + length - 1 > 2031)
				{
					return -81;
				}
				if (address < 0)
				{
					return -81;
				}
				// chunkSize is the device's feature report length minus 5; below 100 it falls back
				// to 16, and 8 is then subtracted, so a 256-byte report gives 251 - 8 = 243.
				result = QueryChunkSize(devicePath, ref chunkSize);
				if (chunkSize < 100)
				{
					chunkSize = 16;
				}
				chunkSize -= 8;
				// The query result is checked only after chunkSize has been adjusted; on failure
				// the method returns before taking the semaphore.
				if (result != 0)
				{
					return result;
				}
				BuildAccessKey(keyHigh, keyLow, accessKey);
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\op");
				WaitForSingleObject(semaphore, 65535u);
				// firstLength is the distance to the next chunk boundary, capped at length: with
				// chunk size 243, address 100 and length 500 it is 143.
				int alignment = address % chunkSize;
				firstLength = chunkSize - alignment;
				if (firstLength > length)
				{
					firstLength = length;
				}
				if (firstLength > 0)
				{
					int chunkIndex = 0;
					// firstLength never exceeds chunkSize, so this loop runs at most once, when
					// address is already aligned.
					while (chunkIndex < firstLength / chunkSize)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, chunkSize, accessKey, devicePath, chunkSize * chunkIndex);
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
						chunkIndex++;
					}
					// In the example the remainder of 143 bytes is written at address 100 from
					// buffer offset 0.
					if (firstLength - chunkSize * chunkIndex > 0)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, firstLength - chunkIndex * chunkSize, accessKey, devicePath, chunkSize * chunkIndex);
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
					}
				}
				// After the first piece the address is chunk-aligned: in the example 357 bytes
				// remain starting at address 243.
				length -= firstLength;
				address += firstLength;
				if (length > 0)
				{
					int chunkIndex = 0;
					while (chunkIndex < length / chunkSize)
					{
						// Source offsets continue after firstLength: the example writes 243 bytes
						// at address 243 from offset 143, then the tail of 114 bytes at 486 from
						// offset 386.
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, chunkSize, accessKey, devicePath, unchecked(firstLength + chunkSize * chunkIndex));
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
						chunkIndex++;
					}
					if (length - chunkSize * chunkIndex > 0)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, length - chunkIndex * chunkSize, accessKey, devicePath, unchecked(firstLength + chunkSize * chunkIndex));
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
					}
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteFlashRange(byte[] buffer, short address, short length, string keyHigh, string keyLow, string devicePath)
		{
			int result = 0;
			byte[] accessKey = new byte[8];
			checked
			{
				int chunkSize = 0;
				if (address + length - 1 > 2031)
				{
					return -81;
				}
				if (address < 0)
				{
					return -81;
				}
				// Unlike the write paths, 8 is not subtracted here, so a 256-byte report gives
				// chunks of 251 bytes; length 300 is then read as 251 bytes and 49 bytes.
				result = QueryChunkSize(devicePath, ref chunkSize);
				if (chunkSize < 100)
				{
					chunkSize = 16;
				}
				if (result != 0)
				{
					return result;
				}
				BuildAccessKey(keyHigh, keyLow, accessKey);
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\pr");
				WaitForSingleObject(semaphore, 65535u);
				int chunkIndex = 0;
				while (chunkIndex < length / chunkSize)
				{
					result = ReadFlashBlock(buffer, address + chunkIndex * chunkSize, chunkSize, accessKey, devicePath, chunkIndex * chunkSize);
					if (result != 0)
					{
						ReleaseSemaphore(semaphore, 1, 0);
						CloseHandle(semaphore);
						return result;
					}
					chunkIndex++;
				}
				if (length - chunkSize * chunkIndex > 0)
				{
					// The tail read lands at buffer offset chunkSize * chunkIndex, directly after
					// the full chunks.
					result = ReadFlashBlock(buffer, address + chunkIndex * chunkSize, length - chunkSize * chunkIndex, accessKey, devicePath, chunkSize * chunkIndex);
					if (result != 0)
					{
						ReleaseSemaphore(semaphore, 1, 0);
						CloseHandle(semaphore);
						return result;
					}
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SearchDevicesWithBlockKeyLocked(int startIndex, int writeValue, int expectedValue, ref string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\mS");
			WaitForSingleObject(semaphore, 65535u);
			int result = SearchDevicesWithBlockKey(startIndex, writeValue, expectedValue, ref devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SearchDevicesWithKeyLocked(int startIndex, int writeValue, int expectedValue, ref string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\ap");
			WaitForSingleObject(semaphore, 65535u);
			int result = SearchDevicesWithKey(startIndex, writeValue, expectedValue, ref devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetDevicePathLocked(int index, ref string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\ES");
			WaitForSingleObject(semaphore, 65535u);
			int result = GetDevicePath(index, ref devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WritePackedValueCommand4Locked(int value, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\Pn");
			WaitForSingleObject(semaphore, 65535u);
			int result = WritePackedCommand4(value, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string PadHex8(string hex)
		{
			int length = hex.Length;
			checked
			{
				int position = length;
				while (position <= 7)
				{
					hex = "0" + hex;
					position++;
				}
				return hex;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BuildAccessKey(string keyHigh, string keyLow, byte[] accessKey)
		{
			keyHigh = PadHex8(keyHigh);
			keyLow = PadHex8(keyLow);
			checked
			{
				// Only the first 8 hex digits of each padded string are used.
				for (int i = 0; i <= 3; i++)
				{
					accessKey[i] = (byte)HexToUInt(keyHigh.Substring(i * 2, 2));
				}
				for (int i = 0; i <= 3; i++)
				{
					accessKey[i + 4] = (byte)HexToUInt(keyLow.Substring(i * 2, 2));
				}
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteSecureFlashConfigA(string oldKeyHigh, string oldKeyLow, string newKeyHigh, string newKeyLow, string devicePath)
		{
			byte[] accessKey = new byte[8];
			byte[] newKey = new byte[8];
			BuildAccessKey(oldKeyHigh, oldKeyLow, accessKey);
			BuildAccessKey(newKeyHigh, newKeyLow, newKey);
			// 2032 lies above the 2031 limit of WriteFlashBuffer, so this area is reachable only
			// through WriteFlashBlock's own bound of 2048.
			short address = 2032;
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\dE");
			WaitForSingleObject(semaphore, 65535u);
			int result = WriteFlashBlock(newKey, address, 8, accessKey, devicePath, 0);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteSecureFlashConfigB(string oldKeyHigh, string oldKeyLow, string newKeyHigh, string newKeyLow, string devicePath)
		{
			byte[] accessKey = new byte[8];
			byte[] newKey = new byte[8];
			BuildAccessKey(oldKeyHigh, oldKeyLow, accessKey);
			BuildAccessKey(newKeyHigh, newKeyLow, newKey);
			short address = 2040;
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\Yd");
			WaitForSingleObject(semaphore, 65535u);
			int result = WriteFlashBlock(newKey, address, 8, accessKey, devicePath, 0);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteSecureFlashString(string text, int address, string keyHigh, string keyLow, string devicePath)
		{
			int result = 0;
			byte[] accessKey = new byte[8];
			checked
			{
				int chunkSize = 0;
				if (address < 0)
				{
					return -81;
				}
				// The chunk size is queried before the text length is known, so a missing device
				// returns -92 even for an empty string.
				result = QueryChunkSize(devicePath, ref chunkSize);
				if (chunkSize < 100)
				{
					chunkSize = 16;
				}
				chunkSize -= 8;
				if (result != 0)
				{
					return result;
				}
				BuildAccessKey(keyHigh, keyLow, accessKey);
				// The terminator is not counted, so text "AB" writes two bytes and an empty string
				// writes nothing and returns 0.
				int length = lstrlenA(text);
				byte[] buffer = new byte[length];
				RtlMoveMemory(buffer, text, length);
				int endAddress = address + length;
				// A range ending past 2031 returns -47, not the -81 used by WriteFlashBuffer.
				if (endAddress > 2031)
				{
					return -47;
				}
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\OB");
				WaitForSingleObject(semaphore, 65535u);
				int alignment = address % chunkSize;
				int firstLength = chunkSize - alignment;
				if (firstLength > length)
				{
					firstLength = length;
				}
				if (firstLength > 0)
				{
					int chunkIndex = 0;
					while (chunkIndex < firstLength / chunkSize)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, chunkSize, accessKey, devicePath, chunkIndex * chunkSize);
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
						chunkIndex++;
					}
					if (firstLength - chunkSize * chunkIndex > 0)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, firstLength - chunkIndex * chunkSize, accessKey, devicePath, chunkSize * chunkIndex);
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
					}
				}
				length -= firstLength;
				address += firstLength;
				if (length > 0)
				{
					int chunkIndex = 0;
					while (chunkIndex < length / chunkSize)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, chunkSize, accessKey, devicePath, unchecked(firstLength + chunkIndex * chunkSize));
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
						chunkIndex++;
					}
					if (length - chunkSize * chunkIndex > 0)
					{
						result = WriteFlashBlock(buffer, address + chunkIndex * chunkSize, length - chunkIndex * chunkSize, accessKey, devicePath, unchecked(firstLength + chunkSize * chunkIndex));
						if (result != 0)
						{
							ReleaseSemaphore(semaphore, 1, 0);
							CloseHandle(semaphore);
							return result;
						}
					}
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadFlashRange(ref string text, int address, int length, string keyHigh, string keyLow, string devicePath)
		{
			int result = 0;
			byte[] accessKey = new byte[8];
			checked
			{
				int chunkSize = 0;
				// buffer is allocated before any checks, so a negative length throws instead of
				// returning an error code.
				byte[] buffer = new byte[length];
				BuildAccessKey(keyHigh, keyLow, accessKey);
				if (address < 0)
				{
					return -81;
				}
				result = QueryChunkSize(devicePath, ref chunkSize);
				if (chunkSize < 100)
				{
					chunkSize = 16;
				}
				if (result != 0)
				{
					return result;
				}
				// The end address is address + length, so a range ending past 2031 returns -47.
				int endAddress = address + length;
				if (endAddress > 2031)
				{
					return -47;
				}
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\x-z");
				WaitForSingleObject(semaphore, 65535u);
				int chunkIndex = 0;
				while (chunkIndex < length / chunkSize)
				{
					result = ReadFlashBlock(buffer, address + chunkIndex * chunkSize, chunkSize, accessKey, devicePath, chunkIndex * chunkSize);
					if (result != 0)
					{
						ReleaseSemaphore(semaphore, 1, 0);
						CloseHandle(semaphore);
						return result;
					}
					chunkIndex++;
				}
				if (length - chunkSize * chunkIndex > 0)
				{
					result = ReadFlashBlock(buffer, address + chunkIndex * chunkSize, length - chunkSize * chunkIndex, accessKey, devicePath, chunkSize * chunkIndex);
					if (result != 0)
					{
						ReleaseSemaphore(semaphore, 1, 0);
						CloseHandle(semaphore);
						return result;
					}
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				// The semaphore is already released here, so the string conversion runs outside
				// the lock.
				StringBuilder stringBuilder = new StringBuilder("", length);
				int fillIndex = 0;
				while (fillIndex < length)
				{
					// Append with the integer 0 adds the character '0', so the builder's content
					// length equals length before the native copy.
					stringBuilder.Append(0);
					fillIndex++;
				}
				RtlMoveMemory(stringBuilder, buffer, length);
				// The text stops at the first zero byte in the data read.
				text = stringBuilder.ToString();
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteKeyBlock9Locked(string keyHex, string devicePath)
		{
			byte[] key = new byte[16];
			HexToBytes(keyHex, ref key);
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\tT");
			WaitForSingleObject(semaphore, 65535u);
			// The second 8 bytes go first with half 0, then the first 8 bytes with half 1; the
			// second transfer runs only if the first one succeeded.
			int result = WriteKeyBlock9(key, 0, devicePath, 8);
			if (result == 0)
			{
				result = WriteKeyBlock9(key, 1, devicePath, 0);
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadKeyBlock8Locked(byte[] input, byte[] output, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\T4");
			WaitForSingleObject(semaphore, 65535u);
			int result = ExchangeKeyBlock8(input, output, devicePath, 0);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadKeyBlock8AsString(string text, ref string resultHex, string devicePath)
		{
			int semaphore;
			byte[] source;
			byte[] target;
			int textLength;
			checked
			{
				int result = 0;
				textLength = lstrlenA(text) + 1;
				int copyLength = textLength;
				int bufferLength;
				if (textLength < 8)
				{
					bufferLength = 8;
				}
				else
				{
					bufferLength = textLength;
				}
				source = new byte[bufferLength];
				target = new byte[bufferLength];
				RtlMoveMemory(source, text, copyLength);
				source.CopyTo(target, 0);
				semaphore = CreateSemaphore(0, 1, 1, "Universal\\Pt");
				WaitForSingleObject(semaphore, 65535u);
				int offset = 0;
				// Only whole blocks are sent; a tail shorter than 8 bytes stays as the plain
				// input, as in TeaEncryptString.
				while (offset <= bufferLength - 8)
				{
					result = ExchangeKeyBlock8(source, target, devicePath, offset);
					if (result != 0)
					{
						// On the first failed block the loop stops, and blocks after it keep their
						// plain bytes in the hex result.
						break;
					}
					offset += 8;
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				// resultHex is built even when result is nonzero, so callers must check the return
				// code before trusting it.
				resultHex = "";
				int index = 0;
				while (index < bufferLength)
				{
					resultHex = resultHex + target[index].ToString("X2");
					index++;
				}
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteKeyBlock13Locked(string keyHex, string devicePath)
		{
			byte[] key = new byte[16];
			HexToBytes(keyHex, ref key);
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\XH");
			WaitForSingleObject(semaphore, 65535u);
			int result = WriteKeyBlock13(key, 0, devicePath, 8);
			if (result == 0)
			{
				result = WriteKeyBlock13(key, 1, devicePath, 0);
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadKeyBlock12Locked(byte[] input, byte[] output, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\1:");
			WaitForSingleObject(semaphore, 65535u);
			int result = ExchangeKeyBlock12(input, output, devicePath, 0);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadKeyBlock12AsString(string text, ref string resultHex, string devicePath)
		{
			int semaphore;
			byte[] source;
			byte[] target;
			int textLength;
			checked
			{
				int result = 0;
				textLength = lstrlenA(text) + 1;
				int copyLength = textLength;
				int bufferLength;
				if (textLength < 8)
				{
					bufferLength = 8;
				}
				else
				{
					bufferLength = textLength;
				}
				source = new byte[bufferLength];
				target = new byte[bufferLength];
				RtlMoveMemory(source, text, copyLength);
				source.CopyTo(target, 0);
				semaphore = CreateSemaphore(0, 1, 1, "Universal\\0>");
				WaitForSingleObject(semaphore, 65535u);
				int offset = 0;
				while (offset <= bufferLength - 8)
				{
					result = ExchangeKeyBlock12(source, target, devicePath, offset);
					if (result != 0)
					{
						break;
					}
					offset += 8;
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				resultHex = "";
				int index = 0;
				while (index < bufferLength)
				{
					resultHex = resultHex + target[index].ToString("X2");
					index++;
				}
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WritePackedSerialCommand3Locked(int value, ref int serial, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\=A");
			WaitForSingleObject(semaphore, 65535u);
			int result = WritePackedCommand3(value, devicePath);
			if (result == 0)
			{
				result = ReadPackedValue(ref serial, devicePath);
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WritePackedSerialCommand4Locked(int value, ref int serial, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\?B");
			WaitForSingleObject(semaphore, 65535u);
			int result = WritePackedCommand4(value, devicePath);
			if (result == 0)
			{
				result = ReadPackedValue(ref serial, devicePath);
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WritePackedSerialCommand10Locked(int value, ref int serial, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\@C");
			WaitForSingleObject(semaphore, 65535u);
			int result = WritePackedCommand10(value, devicePath);
			if (result == 0)
			{
				result = ReadPackedValue(ref serial, devicePath);
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WritePackedSerialCommand11Locked(int value, ref int serial, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\IC");
			WaitForSingleObject(semaphore, 65535u);
			int result = WritePackedCommand11(value, devicePath);
			if (result == 0)
			{
				result = ReadPackedValue(ref serial, devicePath);
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadStateWithRetry(string devicePath)
		{
			short state = 0;
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\JC");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadStateCommand1(ref state, devicePath);
			if (result == 0)
			{
				result = SendCommand32(devicePath);
				if (result == 0)
				{
					result = SendCommand32(devicePath);
					if (result == 0)
					{
						result = SendCommand32(devicePath);
						if (result == 0)
						{
							result = SendCommand32(devicePath);
						}
					}
				}
			}
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand32(string devicePath)
		{
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 32;
			if (!SetFeatureReport(deviceHandle, request, 2))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			if (!GetFeatureReport(deviceHandle, response, 2))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			if (response[0] != 0)
			{
				return -82;
			}
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int WriteFlagLocked(bool enabled, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\9E");
			WaitForSingleObject(semaphore, 65535u);
			int result = WriteFlag(enabled, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WriteFlag(bool enabled, string devicePath)
		{
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 85;
			if (enabled)
			{
				request[2] = 0;
			}
			else
			{
				request[2] = byte.MaxValue;
			}
			if (!SetFeatureReport(deviceHandle, request, 3))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			if (!GetFeatureReport(deviceHandle, response, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			if (response[0] != 0)
			{
				return -82;
			}
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ProbeCommand86Locked(string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\X?");
			WaitForSingleObject(semaphore, 65535u);
			int result = ProbeCommand86(devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ProbeCommand86(string devicePath)
		{
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			request[1] = 86;
			// Length 3 sends indices 1 to 3, the command byte followed by two zero bytes.
			if (!SetFeatureReport(deviceHandle, request, 3))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			if (!GetFeatureReport(deviceHandle, response, 1))
			{
				CloseHandle(deviceHandle);
				return -93;
			}
			CloseHandle(deviceHandle);
			if (response[0] != 0)
			{
				return -82;
			}
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetFeatureChunkSize(int deviceHandle, ref int chunkSize)
		{
			IntPtr preparsedData = IntPtr.Zero;
			VelvoLix.HIDP_CAPS capabilities = default(VelvoLix.HIDP_CAPS);
			if (!HidD_GetPreparsedData(deviceHandle, ref preparsedData))
			{
				return -93;
			}
			if (HidP_GetCaps(preparsedData, ref capabilities) <= 0)
			{
				HidD_FreePreparsedData(preparsedData);
				return -93;
			}
			HidD_FreePreparsedData(preparsedData);
			// The preparsed data is already freed, but capabilities is a copied structure, so it
			// stays valid.
			chunkSize = capabilities.FeatureReportByteLength - 5;
			return 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int QueryChunkSize(string devicePath, ref int chunkSize)
		{
			int deviceHandle = 0;
			if (OpenDevice(ref deviceHandle, devicePath) != 0)
			{
				return -92;
			}
			int result = GetFeatureChunkSize(deviceHandle, ref chunkSize);
			CloseHandle(deviceHandle);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand50(byte[] first, byte[] second, byte[] third, byte[] text, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[25];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 50;
				// Layout: first at 2 to 33, second at 34 to 65, third at 66 to 97, text at 98 to
				// 177, so 178 bytes follow the report ID.
				for (int i = 0; i < 32; i++)
				{
					request[2 + i] = first[i];
					request[2 + i + 32] = second[i];
					request[2 + i + 64] = third[i];
				}
				for (int i = 0; i < 80; i++)
				{
					request[2 + i + 96] = text[i];
				}
				if (!SetFeatureReport(deviceHandle, request, 178))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 2))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// A status byte other than 32 returns -50.
				if (response[0] != 32)
				{
					return -50;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadCommand55(byte[] first, byte[] second, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				response[0] = 251;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 55;
				if (!SetFeatureReport(deviceHandle, request, 2))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 98))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// This command reports a bad status as -21 instead of -50.
				if (response[0] != 32)
				{
					return -21;
				}
				for (int i = 0; i < 32; i++)
				{
					first[i] = response[1 + i];
				}
				for (int i = 0; i < 65; i++)
				{
					second[i] = response[33 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadCommand51(byte[] first, byte[] second, byte[] text, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 51;
				if (!SetFeatureReport(deviceHandle, request, 2))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 146))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				if (response[0] != 32)
				{
					return -50;
				}
				for (int i = 0; i < 32; i++)
				{
					first[i] = response[1 + i];
					second[i] = response[33 + i];
				}
				for (int i = 0; i < 80; i++)
				{
					text[i] = response[65 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand54Pair(string first, string second, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 54;
				byte[] firstBytes = new byte[16];
				RtlMoveMemory(firstBytes, first, 16);
				byte[] secondBytes = new byte[16];
				RtlMoveMemory(secondBytes, second, 16);
				for (int i = 0; i < 16; i++)
				{
					request[2 + i] = firstBytes[i];
					request[18 + i] = secondBytes[i];
				}
				if (!SetFeatureReport(deviceHandle, request, 34))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 2))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// Two status bytes are checked: the first must be 32 (else -50) and the second
				// must be 32 (else -24).
				if (response[0] != 32)
				{
					return -50;
				}
				if (response[1] != 32)
				{
					return -24;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand52(byte[] input, byte[] output, byte length, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 52;
				request[2] = length;
				int index = 0;
				while (index < length)
				{
					request[3 + index] = input[index];
					index++;
				}
				// length + 3 covers the command at 1, the length at 2 and the data at 3 onward.
				if (!SetFeatureReport(deviceHandle, request, length + 1 + 2))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, unchecked(length + 97 + 3)))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				if (response[0] != 32)
				{
					return -50;
				}
				// A zero second status byte returns -22 even when the first one was 32.
				if (response[1] == 0)
				{
					return -22;
				}
				for (int i = 0; i < length + 97; i++)
				{
					output[i] = response[2 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand53(byte[] input, byte[] output, byte length, string key, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 53;
				byte[] keyBytes = new byte[16];
				RtlMoveMemory(keyBytes, key, 16);
				for (int i = 0; i < 16; i++)
				{
					request[2 + i] = keyBytes[i];
				}
				// The length byte sits after the key at index 18, and the data follows from 19.
				request[18] = length;
				for (int i = 0; i < length; i++)
				{
					request[19 + i] = input[i];
				}
				if (!SetFeatureReport(deviceHandle, request, unchecked(length + 1 + 2 + 16)))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, unchecked(length - 97 + 4)))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// Status is checked in the order third byte (-24), second byte (-22), first byte
				// (-50), so the first failing check decides the code.
				if (response[2] != 32)
				{
					return -24;
				}
				if (response[1] == 0)
				{
					return -22;
				}
				if (response[0] != 32)
				{
					return -50;
				}
				for (int i = 0; i < length - 97; i++)
				{
					output[i] = response[3 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand81(byte[] input, byte[] output, string key, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 81;
				byte[] keyBytes = new byte[16];
				RtlMoveMemory(keyBytes, key, 16);
				for (int i = 0; i < 16; i++)
				{
					request[2 + i] = keyBytes[i];
				}
				for (int i = 0; i < 32; i++)
				{
					request[18 + i] = input[i];
				}
				if (!SetFeatureReport(deviceHandle, request, 50))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 67))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// The second status byte is checked before the first, so -24 wins when both are
				// wrong.
				if (response[1] != 32)
				{
					return -24;
				}
				if (response[0] != 32)
				{
					return -50;
				}
				for (int i = 0; i < 64; i++)
				{
					output[i] = response[2 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand83(byte[] input, byte[] output, string key, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 83;
				byte[] keyBytes = new byte[16];
				RtlMoveMemory(keyBytes, key, 16);
				for (int i = 0; i < 16; i++)
				{
					request[2 + i] = keyBytes[i];
				}
				for (int i = 0; i < 32; i++)
				{
					request[18 + i] = input[i];
				}
				if (!SetFeatureReport(deviceHandle, request, 50))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 67))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				if (response[1] != 32)
				{
					return -24;
				}
				if (response[0] != 32)
				{
					return -50;
				}
				for (int i = 0; i < 64; i++)
				{
					output[i] = response[2 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SendCommand82(byte[] data, byte[] signature, ref bool verified, string devicePath)
		{
			byte[] request = new byte[256];
			byte[] response = new byte[256];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 82;
				for (int i = 0; i < 32; i++)
				{
					request[2 + i] = data[i];
				}
				for (int i = 0; i < 64; i++)
				{
					request[34 + i] = signature[i];
				}
				if (!SetFeatureReport(deviceHandle, request, 98))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 3))
				{
					CloseHandle(deviceHandle);
					return -94;
				}
				CloseHandle(deviceHandle);
				// verified is set from the second reply byte before the status check, so it is
				// updated even when -50 is returned.
				verified = (response[1] != 0);
				if (response[0] != 32)
				{
					return -50;
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadCommand83Tag(byte[] tag, string devicePath)
		{
			byte[] request = new byte[25];
			byte[] response = new byte[25];
			checked
			{
				int deviceHandle = 0;
				if (OpenDevice(ref deviceHandle, devicePath) != 0)
				{
					return -92;
				}
				request[1] = 83;
				if (!SetFeatureReport(deviceHandle, request, 1))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				if (!GetFeatureReport(deviceHandle, response, 17))
				{
					CloseHandle(deviceHandle);
					return -93;
				}
				CloseHandle(deviceHandle);
				if (response[0] != 32)
				{
					return -50;
				}
				for (int i = 0; i < 16; i++)
				{
					tag[i] = response[1 + i];
				}
				return 0;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string BytesToHex(byte[] bytes, int length)
		{
			string text = "";
			int index = 0;
			while (index < length)
			{
				text = text + bytes[index].ToString("X2");
				index++;
			}
			return text;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadSignedKeysLocked(ref string firstHex, ref string secondHex, ref string thirdHex, string devicePath)
		{
			byte[] first = new byte[32];
			byte[] second = new byte[65];
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\jj");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadCommand55(first, second, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			// Hex strings are built even when the read failed, in which case they contain only
			// zeros.
			firstHex = BytesToHex(first, 32);
			secondHex = "";
			thirdHex = "";
			checked
			{
				for (int i = 0; i < 32; i++)
				{
					secondHex = secondHex + second[i + 1].ToString("X2");
					thirdHex = thirdHex + second[i + 1 + 32].ToString("X2");
				}
			}
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SendSignedRequestLocked(string firstHex, string secondHex, string thirdHex, string text, string devicePath)
		{
			byte[] first = new byte[32];
			byte[] second = new byte[32];
			byte[] third = new byte[32];
			byte[] textBytes = new byte[80];
			HexToBytes(firstHex, ref first);
			HexToBytes(secondHex, ref second);
			HexToBytes(thirdHex, ref third);
			// Copies 80 bytes from the ANSI form of text, the size of the text field in the
			// command.
			RtlMoveMemory(textBytes, text, 80);
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\MD");
			WaitForSingleObject(semaphore, 65535u);
			int result = SendCommand50(first, second, third, textBytes, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadSignedResponseLocked(ref string firstHex, ref string secondHex, ref string text, string devicePath)
		{
			byte[] first = new byte[32];
			byte[] second = new byte[32];
			byte[] textBytes = new byte[80];
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\LD");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadCommand51(first, second, textBytes, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			firstHex = BytesToHex(first, 32);
			secondHex = BytesToHex(second, 32);
			StringBuilder stringBuilder = new StringBuilder("", 80);
			RtlMoveMemory(stringBuilder, textBytes, 80);
			text = stringBuilder.ToString();
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadSignedTagLocked(ref string tagHex, string devicePath)
		{
			byte[] tag = new byte[16];
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\sD");
			WaitForSingleObject(semaphore, 65535u);
			int result = ReadCommand83Tag(tag, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			tagHex = BytesToHex(tag, 16);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SendCommand52Chunks(byte[] input, byte[] output, int length, string devicePath)
		{
			int result = 0;
			checked
			{
				int inputOffset = 0;
				int outputOffset = 0;
				byte[] chunk = new byte[128];
				// Sized for the largest reply, 128 + 97 = 225 bytes.
				byte[] encrypted = new byte[225];
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\jD");
				WaitForSingleObject(semaphore, 65535u);
				while (length > 0)
				{
					int chunkLength;
					if (length > 128)
					{
						chunkLength = 128;
					}
					else
					{
						chunkLength = length;
					}
					for (int i = 0; i < chunkLength; i++)
					{
						chunk[i] = input[inputOffset + i];
					}
					result = SendCommand52(chunk, encrypted, unchecked((byte)chunkLength), devicePath);
					// Output is copied before the result is checked, so a failing chunk's bytes
					// are still written; for length 300 the chunks are 128, 128 and 44, giving
					// 225, 225 and 141 bytes at offsets 0, 225 and 450.
					for (int i = 0; i < chunkLength + 97; i++)
					{
						output[outputOffset + i] = encrypted[i];
					}
					if (result != 0)
					{
						break;
					}
					// Subtracting a full 128 even on the last chunk drives length to zero or below
					// and ends the loop.
					length -= 128;
					inputOffset += 128;
					outputOffset += 225;
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SendCommand53Chunks(byte[] input, byte[] output, int length, string key, string devicePath)
		{
			int result = 0;
			checked
			{
				int inputOffset = 0;
				int outputOffset = 0;
				byte[] chunk = new byte[225];
				byte[] decrypted = new byte[128];
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\sc");
				WaitForSingleObject(semaphore, 65535u);
				while (length > 0)
				{
					int chunkLength;
					if (length > 225)
					{
						chunkLength = 225;
					}
					else
					{
						chunkLength = length;
					}
					for (int i = 0; i < chunkLength; i++)
					{
						chunk[i] = input[inputOffset + i];
					}
					result = SendCommand53(chunk, decrypted, unchecked((byte)chunkLength), key, devicePath);
					// A 141-byte last chunk yields 44 bytes, so 591 input bytes give 128, 128 and
					// 44 bytes at offsets 0, 128 and 256.
					for (int i = 0; i < chunkLength - 97; i++)
					{
						output[outputOffset + i] = decrypted[i];
					}
					if (result != 0)
					{
						break;
					}
					length -= 225;
					inputOffset += 225;
					outputOffset += 128;
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SendCommand52HexChunks(string text, ref string resultHex, string devicePath)
		{
			checked
			{
				int inputOffset = 0;
				int outputOffset = 0;
				byte[] chunk = new byte[128];
				byte[] encrypted = new byte[225];
				int remaining = lstrlenA(text) + 1;
				// Reserves 97 extra bytes per chunk: an 11-character text gives 12 bytes, one
				// chunk and an output of 109 bytes; 300 bytes give 3 chunks and 591 bytes.
				int chunkCount = remaining / 128 + 1;
				int outputLength = chunkCount * 97 + remaining;
				byte[] output = new byte[outputLength];
				byte[] input = new byte[remaining];
				RtlMoveMemory(input, text, remaining);
				int result = 0;
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\aV");
				WaitForSingleObject(semaphore, 65535u);
				while (remaining > 0)
				{
					int chunkLength;
					if (remaining > 128)
					{
						chunkLength = 128;
					}
					else
					{
						chunkLength = remaining;
					}
					for (int i = 0; i < chunkLength; i++)
					{
						chunk[i] = input[inputOffset + i];
					}
					result = SendCommand52(chunk, encrypted, unchecked((byte)chunkLength), devicePath);
					for (int i = 0; i < chunkLength + 97; i++)
					{
						output[outputOffset + i] = encrypted[i];
					}
					if (result != 0)
					{
						break;
					}
					remaining -= 128;
					inputOffset += 128;
					outputOffset += 225;
				}
				// The hex is built from the whole output buffer even after a failed chunk.
				resultHex = BytesToHex(output, outputLength);
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SendCommand53HexChunks(string hexText, ref string resultText, string key, string devicePath)
		{
			checked
			{
				int inputOffset = 0;
				int outputOffset = 0;
				byte[] chunk = new byte[225];
				byte[] decrypted = new byte[128];
				int remaining = lstrlenA(hexText) / 2;
				// Removes 97 bytes for each started 225-byte chunk: 591 bytes give (591 + 224) /
				// 225 = 3 chunks and 591 - 291 = 300 output bytes.
				int outputLength = remaining - (remaining + 224) / 225 * 97;
				byte[] input = new byte[remaining];
				byte[] output = new byte[outputLength];
				int result = 0;
				HexToBytes(hexText, ref input);
				int semaphore = CreateSemaphore(0, 1, 1, "Universal\\XG");
				WaitForSingleObject(semaphore, 65535u);
				while (remaining > 0)
				{
					int chunkLength;
					if (remaining > 225)
					{
						chunkLength = 225;
					}
					else
					{
						chunkLength = remaining;
					}
					for (int i = 0; i < chunkLength; i++)
					{
						chunk[i] = input[inputOffset + i];
					}
					result = SendCommand53(chunk, decrypted, (byte)chunkLength, key, devicePath);
					for (int i = 0; i < chunkLength - 97; i++)
					{
						output[outputOffset + i] = decrypted[i];
					}
					if (result != 0)
					{
						break;
					}
					remaining -= 225;
					inputOffset += 225;
					outputOffset += 128;
				}
				ReleaseSemaphore(semaphore, 1, 0);
				CloseHandle(semaphore);
				StringBuilder stringBuilder = new StringBuilder("", outputLength);
				RtlMoveMemory(stringBuilder, output, outputLength);
				resultText = stringBuilder.ToString();
				return result;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SendCommand54PairLocked(string first, string second, string devicePath)
		{
			int semaphore = CreateSemaphore(0, 1, 1, "Universal\\Wo");
			WaitForSingleObject(semaphore, 65535u);
			int result = SendCommand54Pair(first, second, devicePath);
			ReleaseSemaphore(semaphore, 1, 0);
			CloseHandle(semaphore);
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SearchDevicesDefault()
		{
			string devicePath = "";
			return SearchDevicesWithBlockKeyLocked(0, 1, 502918807, ref devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int SearchDevicesWithKeyDefault()
		{
			string devicePath = "";
			return SearchDevicesWithKeyLocked(0, 1, -528288721, ref devicePath);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadIdentityString(int address, ref string text, string devicePath)
		{
			byte[] lengthBuffer = new byte[1];
			int result = WriteFlashRange(lengthBuffer, (short)address, 1, "A5EFCCDA", "6EBBF7BB", devicePath);
			checked
			{
				if (result != 0)
				{
					return result;
				}
				// The length byte ranges from 0 to 255, which stays within the per-block limit of
				// ReadFlashBlock.
				int length = lengthBuffer[0];
				return ReadFlashRange(ref text, address + 1, length, "6C50DAC3", "74425B19", devicePath);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int FindMatchingDevice()
		{
			string devicePath = "";
			string identity = "";
			checked
			{
				for (int i = 0; i < 255; i++)
				{
					int result = GetDevicePathLocked(i, ref devicePath);
					// Once the index passes the last device, GetDevicePathLocked returns -92,
					// which ends the search.
					if (result != 0)
					{
						return result;
					}
					result = ReadIdentityString(0, ref identity, devicePath);
					// A device whose identity read fails is skipped instead of ending the search.
					if (result == 0 && identity.CompareTo("st&SmartCardPlus") == 0)
					{
						return 0;
					}
				}
				return -92;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int RunRandomRoundTrip()
		{
			string devicePath = "";
			string challenge;
			using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
			{
				// The challenge is the same for every device tried; "123.4567." would be 9
				// characters, so one full block is encrypted and 2 bytes stay plain.
				challenge = NextChallengeValue(generator) + "." + NextChallengeValue(generator) + ".";
			}
			checked
			{
				for (int i = 0; i < 255; i++)
				{
					int result = GetDevicePathLocked(i, ref devicePath);
					if (result != 0)
					{
						return result;
					}
					if (VerifyRoundTrip(challenge, devicePath) == 0)
					{
						return 0;
					}
				}
				return -92;
			}
		}

        private static int NextChallengeValue(RandomNumberGenerator generator)
		{
			// Takes 4 random bytes as an unsigned integer and reduces it modulo 32767, giving a
			// value from 0 to 32766.
			byte[] bytes = new byte[4];
			generator.GetBytes(bytes);
			return (int)(BitConverter.ToUInt32(bytes, 0) % 32767u);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int VerifyRoundTrip(string challenge, string devicePath)
		{
			string deviceResult = "";
			int result = ReadKeyBlock8AsString(challenge, ref deviceResult, devicePath);
			if (result != 0)
			{
				return result;
			}
			string expected = TeaEncryptString(challenge, "92PRYJ0P-56%V");
			// A mismatch returns -92, the same code used when no device is found.
			if (expected.CompareTo(deviceResult) == 0)
			{
				result = 0;
			}
			else
			{
				result = -92;
			}
			return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int RunFixedRoundTrip()
		{
			string devicePath = "";
			string deviceResult = "";
			checked
			{
				for (int i = 0; i < 255; i++)
				{
					int result = GetDevicePathLocked(i, ref devicePath);
					if (result != 0)
					{
						return result;
					}
					result = ReadKeyBlock12AsString("188790063691944456\\l\\8.8.8.8", ref deviceResult, devicePath);
					// Failed exchanges and mismatches both move on to the next device; -92 is
					// returned after 255 devices or from GetDevicePathLocked when devices run out.
					if (result == 0 && deviceResult.CompareTo("m6|n2P2V!^H~92tq") == 0)
					{
						return 0;
					}
				}
				return -92;
			}
		}
	}
}
