/*
 * Reads string values from the Windows registry through advapi32 under the current-user or
 * local-machine root. It returns an empty string when the key cannot be opened or the value cannot
 * be read.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
public sealed class RegistryReader
{
    // Methods
    [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int RegOpenKeyEx(UIntPtr rootKey, string subKey, uint options, int access, out UIntPtr openedKey);
    [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
    private static extern int RegCloseKey(UIntPtr key);
    [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int RegQueryValueExW(UIntPtr key, string valueName, IntPtr reserved, out uint valueType, StringBuilder data, ref uint dataSize);

    private static string ReadValue(UIntPtr rootKey, string path, string key)
    {
        string text = string.Empty;
        UIntPtr uintptr;
        // The key handle is closed only when opening succeeded.
        if (RegistryReader.RegOpenKeyEx(rootKey, path, 0, RegistryReader.keyRead | 0x100, out uintptr) == 0)
        {
            // RegQueryValueExW measures dataSize in bytes, so at most 1024 bytes (512 UTF-16
            // characters) are read; a longer value fails the query and yields the empty string.
            uint uint_ = 0x400;
            StringBuilder stringBuilder_ = new StringBuilder(0x400);
            uint num;
            // The returned value type is ignored, and the data is read as text either way.
            if (RegistryReader.RegQueryValueExW(uintptr, key, IntPtr.Zero, out num, stringBuilder_, ref uint_) == 0)
            {
                text = stringBuilder_.ToString();
            }
            RegistryReader.RegCloseKey(uintptr);
        }
        return text;
    }

    public static string ReadLocalMachineValue(string path, string key)
    {
        return RegistryReader.ReadValue(RegistryReader.localMachineKey, path, key);
    }

    public static string ReadCurrentUserValue(string path, string key)
    {
        return RegistryReader.ReadValue(RegistryReader.currentUserKey, path, key);
    }

    // Fields
    private static UIntPtr currentUserKey = (UIntPtr)0x80000001;
    private static UIntPtr localMachineKey = (UIntPtr)0x80000002;
    private static int keyRead = 0x20019;
}
