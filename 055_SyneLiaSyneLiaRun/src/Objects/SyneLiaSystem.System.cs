/*
 * Reads card numbers from a serial reader on a background thread and reports them as events.
 * OnMessage only queues incoming messages. The worker drains the queue every 100 ms, and an INIT
 * or SET_PARAMS message stores the parameters and builds the card formats, keyed by bit count.
 * Once parameters exist, each pass tries to open the COM port until the link is set, then reads
 * any waiting line. Lines starting with '$' are decoded through the configured bit layouts, and
 * other lines are parsed as decimal. Any read error closes the port so that a later pass
 * reconnects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;

namespace SyneLia.SyneLiaRun.Objects
{
    /// <summary>
    /// One card layout: the total bit count, which is the lookup key, plus the start bit and length
    /// of the number field and of the prefix field, which is reported as the facility code.
    /// </summary>
    internal class CardFormat
    {
        public CardFormat(int bits, int numberStartBit, int numberLenght, int prefixStartBit, int prefixLength)
        {
            Bits = bits;
            NumberStartBit = numberStartBit;
            NumberLenght = numberLenght;
            PrefixStartBit = prefixStartBit;
            PrefixLength = prefixLength;
        }

        internal int Bits { get; private set; }
        internal int NumberStartBit { get; private set; }
        internal int NumberLenght { get; private set; }
        internal int PrefixStartBit { get; private set; }
        internal int PrefixLength { get; private set; }


    }

    internal class CardFormats
    {
        private List<CardFormat> _list;
        public CardFormats(Msg settings)
        {
            _list = new List<CardFormat>();
            CreateFormats(settings);
        }

        public void Update(Msg settings)
        {
            _list.Clear();
            CreateFormats(settings);
        }

        /// <summary>
        /// Reads slots 1 to 5 from keys such as _rdrsBitsConf1 and _rdrsNumStartBitConf1, and skips
        /// a slot whose bit count reads as 0. For example, _rdrsBitsConf2=26 adds a format that
        /// 26-bit reads will find.
        /// </summary>
        private void CreateFormats(Msg settings)
        {
            for (var i = 1; i <= 5; ++i)
            {
                var bits = settings.GetParamAsInt32("_rdrsBitsConf" + i);
                if (bits != 0)
                {
                    var numStart = settings.GetParamAsInt32("_rdrsNumStartBitConf" + i);
                    var numLen = settings.GetParamAsInt32("_rdrsNumLenBitConf" + i);
                    var prxStart = settings.GetParamAsInt32("_rdrsPrxStartBitConf" + i);
                    var prxLen = settings.GetParamAsInt32("_rdrsPrxLenBitConf" + i);
                    _list.Add(new CardFormat(bits, numStart, numLen, prxStart, prxLen));
                }
            }
        }

        /// <summary>
        /// List.Find returns the first match or null. If two slots share a bit count, the
        /// lower-numbered slot wins.
        /// </summary>
        internal CardFormat GetFormatByBitsCount(int bitsCount)
        {
            return _list.Find(x => x.Bits == bitsCount);
        }
    }

    internal class SyneLiaSystem: BaseObject
    {
        internal enum LinkState
        {
            UNLNOWN,
            LINK_SET,
            LINK_LOST,
        }

        readonly Thread _thread;
        /// <summary>
        /// Volatile so that the worker thread sees the flag set by Stop from another thread.
        /// </summary>
        private volatile bool _stopThread;
        /// <summary>
        /// Hands messages from the caller's thread to the worker thread. Only the worker reads the
        /// parameters and the port.
        /// </summary>
        private readonly ConcurrentQueue<Msg> _msgs = new ConcurrentQueue<Msg>();
        private System.IO.Ports.SerialPort _comPort;
        protected CardFormats _cardFormats;
        /// <summary>
        /// Starts as UNLNOWN, the enum default, so the first updateState call to either real state
        /// sends events.
        /// </summary>
        private LinkState _state;

        internal SyneLiaSystem(string intellectId, SharpHandlers.IntellectMessageHandler messageHandler)
            : base(messageHandler)
        {
            // The worker starts at once, but until INIT sets _params it only drains the queue.
            _thread = new Thread(threadFunc);
            _thread.Start();
        }

        internal void OnMessage(Msg msg)
        {
            _msgs.Enqueue(msg);
        }

        /// <summary>
        /// Within one pass, a successful connect is followed by a read in the same pass. A failed
        /// connect is retried on the next pass, about 100 ms later.
        /// </summary>
        private void threadFunc(object data)
        {
            while (!_stopThread)
            {
                Thread.Sleep(100);
                Msg msg;
                while (_msgs.TryDequeue(out msg))
                {
                    handleReaderReact(msg);
                }
                if (_params != null)
                {
                    if (_state != LinkState.LINK_SET)
                        connect();
                    if (_state == LinkState.LINK_SET)
                        readCard();
                }
            }
            
        }

        private void connect()
        {
            try
            {
                // A new port object is built on each attempt: 9600 baud, no parity, one stop bit,
                // and a 2000 ms read timeout.
                _comPort = new System.IO.Ports.SerialPort("COM" + _params.GetParam(ReaderParams.COM_PORT), 9600);
                _comPort.Parity = System.IO.Ports.Parity.None;
                _comPort.StopBits = System.IO.Ports.StopBits.One;
                _comPort.ReadTimeout = 2000;                
                _comPort.Open();                
                updateState(LinkState.LINK_SET);
            }
            catch (System.Exception ex)
            {
                Program.Log.DebugFormat("Failed to open serial port. Exception: {0}", ex);
                updateState(LinkState.LINK_LOST);
            }
        }

        /// <summary>
        /// Errors from Close are only logged, so the port reference is always cleared and the state
        /// always becomes LINK_LOST.
        /// </summary>
        private void disconnect()
        {
            try { _comPort.Close(); }
            catch (System.Exception ex) { Program.Log.InfoFormat("Failed to close port. Exception", ex); }
            _comPort = null;
            updateState(LinkState.LINK_LOST);
        }

        /// <summary>
        /// The early return keeps repeated connect failures, one per pass, from sending events each
        /// time. A real change sends a set-state message and then an event whose action is the
        /// state name, such as "LINK_LOST". It needs _params to be set.
        /// </summary>
        private void updateState(LinkState newState)
        {
            if (_state == newState)
            {
                return;
            }
            _state = newState;
            SendEvent(CoreMessageHelper.GetSetStateMessage(_params.SourceType, _params.SourceId, _state.ToString()));
            SendEvent(new Msg(_params.SourceType, _params.SourceId, _state.ToString()));
        }

        /// <summary>
        /// INIT stores the parameters and creates the formats. SET_PARAMS closes the port, replaces
        /// the parameters and rebuilds the formats in place, so the next pass reconnects using the
        /// new port number. Other actions are ignored.
        /// </summary>
        private void handleReaderReact(Msg react)
        {
            switch (react.Action)
            {
                case "INIT":
                    {
                        _params = react;
                        _cardFormats = new CardFormats(react);
                        readCard();
                        break;
                    }
                case "SET_PARAMS":
                    {
                        disconnect();
                        updateState(LinkState.LINK_LOST);
                        _params = react;
                        _cardFormats.Update(react);
                        break;
                    }
            }
        }

        private void readCard()
        {
            try
            {
                // With no bytes waiting, the pass ends without blocking.
                if (_comPort.BytesToRead == 0)
                    return;
                // Blocks until a line end arrives. If none comes within 2000 ms, the timeout
                // exception reaches the catch below and the port is closed.
                var card = _comPort.ReadLine();
                if(card.Length > 1)
                    card = card.TrimEnd(new char[] { '\r', '\n' });
                long parsedCard = 0, facilityCode = 0;
                
                // An empty line makes card[0] throw, and non-numeric text makes Convert.ToInt64
                // throw. Both end in the catch and a disconnect.
                if (card[0] == '$')
                {
                    if (!analizeCardByFormats(card, out parsedCard, out facilityCode))
                    {
                        Program.Log.ErrorFormat("Failed to parse card!");
                        return;
                    }

                }
                else
                {
                    parsedCard = Convert.ToInt64(card);
                    facilityCode = 0;
                    // When the DONT_INVERT_CARD flag is true, the byte order is reversed through
                    // RevertBytes.
                    if (_params.GetParamAsBool(ReaderParams.DONT_INVERT_CARD))
                        parsedCard = RevertBytes(parsedCard);
                }
                Msg msg = new Msg(_params.SourceType, _params.SourceId, "CARD_PRESENTED_INTERNAL");
                // The "X" format gives uppercase hex and "" gives decimal, so 255 becomes "FF" or
                // "255".
                var hexParam = _params.GetParamAsBool(ReaderParams.CARDS_IN_HEX) ? "X" : "";
                
                msg.SetParam("card", parsedCard.ToString(hexParam));
                msg.SetParam("facility_code", facilityCode.ToString(hexParam));
                msg.SetParamInt("core_global",0);
                SendEvent(msg);
                
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to read card. Exception: {0}", ex);
                disconnect();
            }

        }

        /// <summary>
        /// Splitting on '$', '#' and '*' must give exactly three fields: firmware, bit count and
        /// data, the first two in hex. For example, "$1#1A*0102" gives firmware 1, 26 bits and data
        /// "0102". Bad hex text throws to readCard's catch.
        /// </summary>
        private bool analizeCardByFormats(string card, out long number, out long prefix)
        {
            number = 0;
            prefix = 0;
            var splitedCard = card.Split(new char[] { '$', '#', '*' }, StringSplitOptions.RemoveEmptyEntries);
            // A wrong field count sends an ERROR event with the line text.
            if(splitedCard.Length != 3)
            {
                Msg failure = new Msg(_params.SourceType, _params.SourceId, "ERROR");
                failure.SetParam("param0", string.Format(Properties.Resources.FailedToParseCard, card));
                failure.SetParamInt("core_global", 0);
                SendEvent(failure);
                return false;
            }
            var firmware = Int32.Parse(splitedCard[0], System.Globalization.NumberStyles.HexNumber);
            var bitsReceived = Int32.Parse(splitedCard[1], System.Globalization.NumberStyles.HexNumber);
            var format = _cardFormats.GetFormatByBitsCount(bitsReceived);
            // No format has this bit count, so an INVALID_BITS_NUMBER event carries the count.
            if (format == null)
            {
                Msg failure = new Msg(_params.SourceType, _params.SourceId, "INVALID_BITS_NUMBER");
                failure.SetParam("param0", bitsReceived);
                failure.SetParamInt("core_global", 0);
                SendEvent(failure);
                return false;
            }
            var rawBytes = StringToByteArray(splitedCard[2]);
            Program.Log.InfoFormat("Firmware version: {0}, number of received bits: {1}, raw bytes: {2}: ",
                firmware, bitsReceived, splitedCard[2]);
            Program.Log.InfoFormat("All raw bites: {0}", GetBytesAsString(rawBytes));
            // BitArray numbers bits from the low bit of byte 0, so reversing the bytes makes index
            // i equal bit i of the hex value read big-endian. For "0102", indexes 1 and 8 are set,
            // which is 0x0102.
            var rawBits = new System.Collections.BitArray(rawBytes.Reverse().ToArray());
            number = getLongFromBitArray(rawBits, format.Bits, format.NumberStartBit, format.NumberLenght);

            prefix = getLongFromBitArray(rawBits, format.Bits, format.PrefixStartBit, format.PrefixLength);

            // The byte reversal applies only to 56-bit formats whose number spans all 56 bits.
            if (_params.GetParamAsBool(ReaderParams.DONT_INVERT_CARD) && format.Bits == 56 && format.NumberLenght == 56)
                number = RevertBytes(number);

            Program.Log.InfoFormat("Prefix: {0}, card number: {1}", prefix, number);
            return true;
        }

        /// <summary>
        /// Reverses 4 bytes when the value fits in 32 bits, otherwise 7 bytes. For example,
        /// 0x01020304 becomes 0x04030201, and 0x0102 becomes 0x02010000.
        /// </summary>
        private static long RevertBytes(long number)
        {
            var bits = 56;
            if ((number & 0xffffffff) == number)
                bits = 32;
            var bytes = bits / 8;
            long newNumber = 0;
            for (var i = 0; i < bytes; ++i)
            {
                var lowestByte = (byte)(number & 0xff);
                number >>= 8;
                newNumber <<= 8;
                newNumber += lowestByte;
            }
            number = newNumber;
            return number;
        }
        /// <summary>
        /// Copies bit index+i into result bit i, stopping at the array's end, so a field running
        /// past the data is cut short.
        /// </summary>
        private long getLongFromBitArray(System.Collections.BitArray bitArray, int workingBits, int index, int length)
        {
            var startBit = index;
            long result = 0;
            var endBit = Math.Min(startBit + length, bitArray.Count);
            for (int i = 0; i + startBit < endBit; ++i)
            {
                if (bitArray.Get(i + startBit))
                    result |= (long)1 << i;
            }
            return result;
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte, so "0AFF" becomes {0x0A, 0xFF}. An odd
        /// length makes the last Substring throw.
        /// </summary>
        public static byte[] StringToByteArray(String hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        /// <summary>
        /// Writes each byte as eight binary digits for the log, so 0x05 becomes "00000101".
        /// </summary>
        public static String GetBytesAsString(byte[] bytes)
        {
            return string.Join<string>("",
                bytes.Select<byte, string>(b => Convert.ToString(b, 2).PadLeft(8, '0')));
        }

        /// <summary>
        /// Only sets the flag. The worker exits after its current pass, and this method does not
        /// wait for it.
        /// </summary>
        internal void Stop()
        {
            Program.Log.InfoFormat("Stop communication with USB reader.");
            _stopThread = true;
        }

    }
}
