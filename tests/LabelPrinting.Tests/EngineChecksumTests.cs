using PrilaRo;
using Xunit;

namespace LabelPrinting.Tests
{
    // The licence key is checked through Crc32Calculator (Registration) and written in hex (HexConverter).
    public class EngineChecksumTests
    {
        [Fact]
        public void Crc32KeepsTheRegisterUninverted()
        {
            Crc32Calculator crc = new Crc32Calculator();
            byte[] ascii = System.Text.Encoding.ASCII.GetBytes("123456789");
            // the standard check value is 0xCBF43926 after the final inversion, which this code leaves out
            Assert.Equal(~0xCBF43926u, crc.ComputeCrc(ascii));
            Assert.Equal(crc.ComputeCrc(ascii), crc.ComputeStringCrc("123456789"));
        }

        [Fact]
        public void HexTextParsesBackAndCountsBadPairs()
        {
            byte[] bytes = { 0x00, 0x7F, 0xA5, 0xFF };
            string text = HexConverter.ToHexString(bytes, false);
            Assert.Equal("007FA5FF", text);
            Assert.Equal("007F-A5FF", HexConverter.ToHexString(bytes, true));
            Assert.Equal(0, HexConverter.ParseHex(text.ToLowerInvariant(), out byte[] parsed));
            Assert.Equal(bytes, parsed);
            Assert.Equal(1, HexConverter.ParseHex("00zz", out parsed));
        }
    }
}
