using System;
using DRAREREX.Misc;
using SyneLia.SyneLiaRun;
using Xunit;

namespace Tests.SyneLiaRun
{
    /// <summary>The reader driver as Program joins it: Handler with the core's messages, a pty as COM5.</summary>
    public class CardReaderTests
    {
        const string Layout = "|_rdrsBitsConf1=26|_rdrsNumStartBitConf1=1|_rdrsNumLenBitConf1=16|_rdrsPrxStartBitConf1=17|_rdrsPrxLenBitConf1=8";

        static void send(Handler handler, string text)
        {
            var msg = new Msg(text);
            handler.OnMessage(ref msg);
        }

        [Fact]
        public void CardsBadDataReconnectAndLinkLoss()
        {
            var core = new CoreProbe();
            var serial = new SerialPair(5);
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = serial.Folder;
            var handler = new Handler("7");
            try
            {
                handler.SetMessageSender(core);
                send(handler, "SYNELIA_READER|7|INIT|_com_port=5" + Layout);
                core.Next("LINK_SET");

                serial.Write("1234567\r\n");
                Assert.Equal("1234567", core.Next("CARD_PRESENTED_INTERNAL").GetParam("card"));
                serial.Write("$01#1A*02468ACF\r\n");
                var card = core.Next("CARD_PRESENTED_INTERNAL");
                Assert.Equal(new[] { "17767", "35" }, new[] { card.GetParam("card"), card.GetParam("facility_code") });
                serial.Write("$01#20*02468ACF\r\n");
                Assert.Equal("32", core.Next("INVALID_BITS_NUMBER").GetParam("param0"));
                serial.Write("$01*02\r\n");
                Assert.Contains("$01*02", core.Next("ERROR").GetParam("param0"));

                send(handler, "SYNELIA_READER|7|SET_PARAMS|_com_port=5|_cards_in_hex=1" + Layout);
                core.Next("LINK_LOST");
                core.Next("LINK_SET");
                serial.Write("255\r\n");
                Assert.Equal("FF", core.Next("CARD_PRESENTED_INTERNAL").GetParam("card"));

                serial.Dispose();
                core.Next("LINK_LOST");
            }
            finally
            {
                handler.Release();
                serial.Dispose();
                Environment.CurrentDirectory = previous;
            }
        }
    }
}
