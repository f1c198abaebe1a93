/*
 * Converts between byte arrays and uppercase hexadecimal text. ToHexString writes two digits per
 * byte, high nibble first, and can split them into dash-separated groups of four digits.
 * UlongToHexString passes it the bytes of a ulong. ParseHex decodes pairs of digits in either case
 * and reports how many pairs it could not decode.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
public sealed class HexConverter
{
    public static string ToHexString(byte[] bytes, bool grouped)
    {
        char[] digits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        StringBuilder builder = new StringBuilder(bytes.Length * 2);
        // Setting Length fills the builder with placeholder characters, so the indexer below can
        // write each position directly.
        builder.Length = bytes.Length * 2;
        for (int index = 0; index < bytes.Length; index++)
        {
            builder[index * 2] = digits[bytes[index] >> 4];
            builder[index * 2 + 1] = digits[bytes[index] & 15];
        }
        if (grouped)
        {
            // Each insertion lengthens the text by one, so stepping by five lands after every next
            // four digits. For example, 8 bytes give 16 digits with dashes at 4, 9 and 14, as in
            // XXXX-XXXX-XXXX-XXXX, while two bytes or fewer get no dash.
            for (int position = 4; position < builder.Length - 1; position += 5)
            {
                builder.Insert(position, '-');
            }
        }
        return builder.ToString();
    }

    public static string UlongToHexString(ulong value, bool grouped)
    {
        // BitConverter uses the platform's byte order, so on little-endian machines the least
        // significant byte comes first and 1 becomes 0100000000000000.
        byte[] bytes = BitConverter.GetBytes(value);
        return ToHexString(bytes, grouped);
    }

    public static int ParseHex(string text, out byte[] bytes)
    {
        // Indexed by character code minus '0': '0' to '9' map to 0 to 9, 'A' to 'F' and 'a' to 'f'
        // map to 10 to 15, and the characters between them map to -1.
        sbyte[] values = new sbyte[]
        {
            0, 1, 2, 3, 4, 5, 6, 7, 8, 9,
            -1, -1, -1, -1, -1, -1, -1,
            10, 11, 12, 13, 14, 15,
            -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
            -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
            10, 11, 12, 13, 14, 15
        };
        // Starts as the number of digit pairs, ignoring a trailing odd character, and drops by one
        // per decoded pair, so a return of 0 means every pair decoded.
        int remaining = text.Length / 2;
        byte lowest = Convert.ToByte('0');
        byte highest = Convert.ToByte('f');
        bytes = new byte[remaining];
        for (int index = 0; index < bytes.Length; index++)
        {
            // Convert.ToByte throws OverflowException for characters above 255.
            byte high = Convert.ToByte(text[index * 2]);
            byte low = Convert.ToByte(text[index * 2 + 1]);
            // A character outside '0'..'f' stops decoding; the bytes after it stay 0 and count as
            // undecoded.
            if (high > highest || high < lowest || low > highest || low < lowest)
            {
                break;
            }
            sbyte highValue = values[high - lowest];
            sbyte lowValue = values[low - lowest];
            // A pair holding an in-range non-hex character such as 'G' is skipped, which leaves
            // that byte 0 and counts it as undecoded. For example, "1A" gives 1 and 10, so the
            // byte is 0x1A (26).
            if (highValue >= 0 && lowValue >= 0)
            {
                bytes[index] = Convert.ToByte((highValue << 4) + lowValue);
                remaining--;
            }
        }
        return remaining;
    }
}
