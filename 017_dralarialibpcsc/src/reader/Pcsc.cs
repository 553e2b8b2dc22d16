/*
 * Drives one named reader through the native smart-card layer. A context is opened once and kept
 * in a field. Each card operation except ReadData closes any earlier card handle, reconnects,
 * sends APDUs built by APDUProvider over T1 and checks the parsed status. ReadData reuses the
 * handle an earlier call left open. Errors come out as CExceptionHandler from the native layer or
 * APDUException for a bad status.
 */
using dralaria.lib.pcsc.apdu;
using dralaria.lib.pcsc.marshall.scard;

namespace dralaria.lib.pcsc.reader
{
    public class Pcsc : IPcsc, IDisposable
    {
        public string Name { get; }
        private nint _context;
        private nint _cardHandle;

        /// <summary>
        /// Passes disposition 0, which leaves the card in place, and zeroes the handle so a repeat
        /// call does nothing. The native result is not checked here.
        /// </summary>
        private void DisconnectCard()
        {
            if (_cardHandle != 0)
            {
                WinSCard.SCardDisconnect(_cardHandle, 0);
                _cardHandle = 0;
            }
        }

        internal Pcsc(string name)
        {
            Name = name;
            _context = IntPtr.Zero;
            _cardHandle = IntPtr.Zero;
        }

        /// <summary>
        /// The constructor is internal, so this is the public way to create an instance. It opens a
        /// user-scope context.
        /// </summary>
        public static Pcsc EstablishConnect(string readerName)
        {
            var r = new Pcsc(readerName);
            r.Connect();
            return r;
        }

        internal void Connect()
        {
            WinSCard.ConnectPCSC(WinSCard.ScardScope.User, out _context);
        }

        /// <summary>
        /// Uses its own short-lived context, which is released before the first name is yielded.
        /// Because this is an iterator, nothing runs until the result is enumerated.
        /// </summary>
        public static IEnumerable<string> GetReadersName()
        {
            WinSCard.ConnectPCSC(WinSCard.ScardScope.User, out var context);
            var s = WinSCard.GetReadersLists(context).ToList();
            WinSCard.ReleaseContext(context);
            foreach (var asin in s)
                yield return asin;
        }

        /// <summary>
        /// Returns the parsed response data, whereas GetData and ReadData return the raw answer
        /// from TransmitData.
        /// </summary>
        public byte[] GetUid()
        {
            DisconnectCard();
            WinSCard.ConnectCard(_context, Name, 0x0000, out _cardHandle, out _);
            var res = APDUResponse.Parse(WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.GetUID()));
            if (!res.IsOk)
                throw new APDUException(res, "Obtaining data has finished with error");
            return res.Data;
        }

        /// <summary>
        /// Runs three exchanges on one connection: it loads the key into slot 0, authenticates the
        /// block with it as key A or B, then reads lenght bytes. A bad status at any step throws.
        /// </summary>
        public byte[] GetData(string key, byte block, bool keyA = true, byte lenght = 16)
        {
            DisconnectCard();
            WinSCard.ConnectCard(_context, Name, 0x0000, out _cardHandle, out _);
            var res = APDUResponse.Parse(WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.LoadKey(0, new Key(key))));
            if (!res.IsOk)
                throw new APDUException(res, "Loading key has finished with error");
            res = APDUResponse.Parse(WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.Auth(0, new AuthData(1, block, keyA ? KeyType.KeyA : KeyType.KeyB, 0))));
            if (!res.IsOk)
                throw new APDUException(res, "Auth has finished with error");
            var resbyt = WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.ReadBinary(block, lenght));
            res = APDUResponse.Parse(resbyt);
            if (!res.IsOk)
                throw new APDUException(res, "Obtaining data has finished with error");

            return resbyt;
        }

        public void UpdateData(string key, byte block, bool keyA = true)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// The answer to GET RESPONSE is discarded, and only the select answer is checked. Its
        /// first two bytes must be 61 05, the ISO 7816 status saying five response bytes are
        /// waiting. An answer shorter than two bytes throws IndexOutOfRangeException.
        /// </summary>
        public void SelectApp(CardApp app)
        {
            DisconnectCard();
            WinSCard.ConnectCard(_context, Name, 0x0000, out _cardHandle, out _);
            var resApp = WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.SelectApp(app));
            WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.GetResponse());
            var res = APDUResponse.Parse(resApp);
            if (resApp[0] != 0x61 || resApp[1] != 0x05)
                throw new APDUException(res, "The card is not MyKad");
        }

        /// <summary>
        /// The set-length and select answers are not checked; only the final read's status is.
        /// Without a prior connecting call, the card handle is zero.
        /// </summary>
        public byte[] ReadData(int fileNum, int offset, byte length)
        {
            WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.SetLength(length));
            WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.SelectData(fileNum, offset, length));
            var resArr = WinSCard.TransmitData(_context, _cardHandle,
                WinSCard.ProtocolT.T1,
                APDUProvider.ReadData(length));
            var res = APDUResponse.Parse(resArr);
            if (!res.IsOk)
                throw new APDUException(res, "Obtaining data has finished with error");
            return resArr;
        }

        /// <summary>
        /// Disconnects the card handle, if any, then releases the context.
        /// </summary>
        public void Dispose()
        {
            DisconnectCard();
            WinSCard.ReleaseContext(_context);
        }
    }
}
