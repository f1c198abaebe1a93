using Xunit;

namespace LabelPrinting.Tests
{
    // The engine's licence (Registration over ProductInfo/LicenseManager): without a key made for this machine or a
    // site key with a matching CRC it keeps the unlicensed limits (100 stock kinds, 1000 part kinds). No key is made here.
    public class LicenceTests
    {
        [Theory]
        [InlineData("")]                     // no key: nothing stored
        [InlineData("ZZZZ-ZZZZ")]             // not hex: reads as 0 (KeyToNumber's catch)
        [InlineData("0123-4567-89AB-CDEF")]   // well formed, not made for this machine (CheckMachineKey)
        public void ComputerKeyNotMadeForThisMachineIsRefused(string key)
        {
            Registration.SetKey(key);
            Assert.Equal(0, Registration.IsRegistered());
            Assert.Equal(100, Registration.GetCountLimit());
            Assert.Equal(1000, Registration.GetUnitLimit());
        }

        [Theory]
        [InlineData("FFFFFFFFFFFFFFFF-1")]    // CRC part does not match
        [InlineData("FFFF-FFFF-1")]           // not two parts
        public void SiteKeyWithoutMatchingCrcIsRefused(string key)
        {
            Registration.ValidateKey(key);
            Assert.Equal(0, Registration.IsRegistered());
            Assert.Equal(100, Registration.GetCountLimit());
            Assert.Equal(1000, Registration.GetUnitLimit());
        }

        [Fact]
        public void HardwareCodeIsStableAndReadsBackAsTheCheckedNumber()
        {
            string code = Registration.GetKey();
            Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){3}$", code);
            Assert.Equal(code, Registration.GetKey());
            // the key is checked against this number: the code the user sends must carry it
            Assert.Equal(MachineIdentity.GetHashValue(), new ProductInfo().KeyToNumber(code));
        }
    }
}
