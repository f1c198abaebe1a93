/*
 * Computes 32-bit CRC checksums of byte arrays or strings through a shared 256-entry lookup table
 * built from the reflected polynomial 0xEDB88320. The first constructor call fills the static
 * table, and both compute methods then fold one byte per step into a register that starts at all
 * ones.
 */
using System;
using System.Runtime.InteropServices;

namespace PrilaRo
{
    /// <summary>
    /// CRC32 checksum
    /// </summary>
    [ComVisible(false)]
    public sealed class Crc32Calculator
    {
        /// <summary>
        /// CRC32 checksum
        /// </summary>
        public Crc32Calculator()
        {
            if (!tableBuilt)
            {
                BuildTable();
            }
        }

        // Calculate Table
        private void BuildTable()
        {
            for (uint i = 0; i < 256; i++)
            {
                uint j = i;
                for (int k = 8; k > 0; k--)
                {
                    if ((j & 1) != 0)
                    {
                        // When the low bit is set, shift and XOR in the polynomial; eight rounds
                        // give the table entry for byte value i.
                        j = (j >> 1) ^ 0xEDB88320;
                    }
                    else
                    {
                        j >>= 1;
                    }
                }
                table[i] = j;
            }
            // Later instances see this flag and skip rebuilding the shared table.
            tableBuilt = true;
        }
        /// <summary>
        /// Calculate CRC32 value
        /// </summary>
        /// <param name="bytes">byte array</param>
        /// <returns>CRC32 value</returns>
        public uint ComputeCrc(byte[] bytes)
        {
            // An empty array skips the loop and returns 0xFFFFFFFF.
            uint result = 0xFFFFFFFF;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Because & binds tighter than ^, the shifted register is masked first and then
                // XORed with the entry selected by the register's low byte XOR the input byte.
                result = (result >> 8) & 0xffffff ^ table[(result ^ bytes[i]) & 0xff];
            }
            return result;
        }
        /// <summary>
        /// Calculate CRC32 value
        /// </summary>
        /// <param name="text">string</param>
        /// <returns>CRC32 value</returns>
        public uint ComputeStringCrc(string text)
        {
            uint result = 0xFFFFFFFF;
            byte b;
            for (int i = 0; i < text.Length; i++)
            {
                // Convert.ToByte throws OverflowException for characters above 255, so each
                // character must fit in one byte.
                b = Convert.ToByte(text[i]);
                result = (result >> 8) & 0xffffff ^ table[(result ^ b) & 0xff];
            }
            return result;
        }

        private static bool tableBuilt = false;
        private static uint[] table = new uint[256];
    }
}
