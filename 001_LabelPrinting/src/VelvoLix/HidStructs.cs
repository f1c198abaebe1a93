using System;
using System.Runtime.InteropServices;

namespace VelvoLix
{
	// Win32 layouts (hidsdi.h, hidpi.h, setupapi.h) for the HID dongle calls in Diagnostics.HidDeviceIo.

	[StructLayout(LayoutKind.Sequential)]
	public struct HIDD_ATTRIBUTES
	{
		public int Size;
		public ushort VendorID;
		public ushort ProductID;
		public ushort VersionNumber;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct GUID
	{
		public int Data1;
		public ushort Data2;
		public ushort Data3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] Data4;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct HIDP_CAPS
	{
		public ushort Usage;
		public ushort UsagePage;
		public ushort InputReportByteLength;
		public ushort OutputReportByteLength;
		public ushort FeatureReportByteLength;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
		public ushort[] Reserved;
		public ushort NumberLinkCollectionNodes;
		public ushort NumberInputButtonCaps;
		public ushort NumberInputValueCaps;
		public ushort NumberInputDataIndices;
		public ushort NumberOutputButtonCaps;
		public ushort NumberOutputValueCaps;
		public ushort NumberOutputDataIndices;
		public ushort NumberFeatureButtonCaps;
		public ushort NumberFeatureValueCaps;
		public ushort NumberFeatureDataIndices;
	}

	/// <summary>
	/// SP_DEVICE_INTERFACE_DATA with a 32-bit ULONG_PTR Reserved
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SP_INTERFACE_DEVICE_DATA
	{
		public int cbSize;
		public GUID InterfaceClassGuid;
		public int Flags;
		public int Reserved;
	}

	/// <summary>
	/// SP_DEVICE_INTERFACE_DATA with a 64-bit ULONG_PTR Reserved
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SP_INTERFACE_DEVICE_DATA_64
	{
		public int cbSize;
		public GUID InterfaceClassGuid;
		public int Flags;
		public long Reserved;
	}

	/// <summary>
	/// SP_DEVICE_INTERFACE_DETAIL_DATA_A with room for a 256-byte path
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SP_DEVICE_INTERFACE_DETAIL_DATA
	{
		public int cbSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] DevicePath;
	}
}
