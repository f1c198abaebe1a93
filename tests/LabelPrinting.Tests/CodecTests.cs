using System;
using VelvoLix;
using Xunit;

namespace LabelPrinting.Tests
{
    // The licence code: Codec stores the use count reversibly and derives the registration code from the machine number.
    public class CodecTests
    {
        [Theory]
        [InlineData("1")]
        [InlineData("20")]
        [InlineData("0123456789ABCDEF0123456789ABCDEF")]
        [InlineData("彩平切割 ü")]
        public void DecodeUndoesEncode(string text)
        {
            string code = Codec.Encode(text);
            Assert.NotEqual(text, code);
            Assert.Equal(text, Codec.Decode(code));
        }

        [Fact]
        public void MachineNumberIsStableAndGivesA24CharacterCode()
        {
            string number = Codec.getMNum();
            Assert.False(string.IsNullOrWhiteSpace(number));
            Assert.Equal(number, Codec.getMNum());
            // Program.IsActivated and FrmReg take Substring(0, 24) of such a code (this machine's own is not made here)
            Assert.True(Codec.Encode(Codec.EncryptMD5("another machine")).Length >= 24);
        }

        [Fact]
        public void DongleRoundTripDoesNotPassWithoutADevice()
        {
            // Program.IsAccessAllowed runs the dongle only if this returns 0; here the native calls are absent
            int result = -1;
            try
            {
                result = new Diagnostics.HidDeviceIo().RunRandomRoundTrip();
            }
            catch (Exception ex)
            {
                Assert.True(ex is DllNotFoundException || ex is EntryPointNotFoundException, ex.ToString());
            }
            Assert.NotEqual(0, result);
        }
    }
}
