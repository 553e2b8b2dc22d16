using dralaria.lib.pcsc.apdu;
using Xunit;

namespace Tests.Pcsc
{
    /// <summary>The command bytes the reader class sends and the answers it reads (the PC/SC service itself can't be had).</summary>
    public class ApduTests
    {
        [Fact]
        public void CommandsAndAnswers()
        {
            Assert.Equal(new byte[] { 0xFF, 0xCA, 0, 0, 0 }, APDUProvider.GetUID().Serialize());
            Assert.Equal(new byte[] { 0xFF, 0x82, 0x20, 0, 6, 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 },
                APDUProvider.LoadKey(0, new Key("A0A1A2A3A4A5")).Serialize());
            Assert.Equal(new byte[] { 0xFF, 0x86, 0, 0, 5, 1, 0, 4, 0x61, 0 },
                APDUProvider.Auth(0, new AuthData(1, 4, KeyType.KeyB, 0)).Serialize());
            Assert.Equal(new byte[] { 0xCC, 0, 0, 0, 8, 1, 0, 1, 0, 2, 1, 16, 0 }, APDUProvider.SelectData(1, 0x0102, 16).Serialize());

            var ok = APDUResponse.Parse(new byte[] { 0x04, 0x11, 0x22, 0x90, 0x00 });
            Assert.True(ok.IsOk);
            Assert.Equal(new byte[] { 0x04, 0x11, 0x22 }, ok.Data);
            var refused = APDUResponse.Parse(new byte[] { 0x63, 0x00 });
            Assert.False(refused.IsOk);
            Assert.Empty(refused.Data);
        }
    }
}
