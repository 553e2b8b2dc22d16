using System.Runtime.InteropServices;
using dralaria.lib.pcsc.apdu;

namespace dralaria.lib.pcsc.marshall.scard
{
    static internal class WinSCard
    {
        #region CONST

        private const int NO_ERROR = 0;

        /// <summary>
        /// Group names end with an explicit nul, which together with the marshaller's own
        /// terminator forms a double-nul multi-string.
        /// </summary>
        private const string SCARD_ALL_READERS = "SCard$AllReaders\0";
        private const string SCARD_DEFAULT_READERS = "SCard$DefaultReaders\0";

        private const ushort SCARD_SCOPE_USER = 0;
        private const ushort SCARD_SCOPE_TERMINAL = 1;
        private const ushort SCARD_SCOPE_SYSTEM = 2;
        private const ushort SCARD_SCOPE_GLOBAL = 3;
        private const ushort SCARD_PROTOCOL_T0 = 0x0001;
        private const ushort SCARD_PROTOCOL_T1 = 0x0002;

        private const string PCI_T0 = "g_rgSCardT0Pci";
        private const string PCI_T1 = "g_rgSCardT1Pci";
        private const string PCI_TRAW = "g_rgSCardTrawPci";

        private const string DLL_SCARD = "winscard.dll";
        private const string DLL_KERNEL = "KERNEL32.DLL";

        private const string METHOD_READER_LIST = "SCardListReadersA";

        /// <summary>
        /// A short APDU's answer: up to 256 data bytes and the two status bytes.
        /// </summary>
        private const int MAX_RECV_LENGTH = 258;
        #endregion

        #region NATIVE

#if NET
        /// <summary>
        /// Off Windows the same smart-card API is pcsc-lite's library.
        /// </summary>
        static WinSCard()
        {
            NativeLibrary.SetDllImportResolver(typeof(WinSCard).Assembly, (name, assembly, path) =>
                name == DLL_SCARD && !OperatingSystem.IsWindows() && NativeLibrary.TryLoad("libpcsclite.so.1", out var lib) ? lib : IntPtr.Zero);
        }
#endif

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardEstablishContext(
            [In] int dwScope,
            [In] nint pvReserved1,
            [In] nint pvReserved2,
            [In] [Out] ref nint phContext);

        /// <summary>
        /// Bound to the ANSI entry point because the result is decoded as ASCII in GetMultiString.
        /// </summary>
        [DllImport(DLL_SCARD, EntryPoint = METHOD_READER_LIST, CharSet = CharSet.Auto)]
        private static extern int SCardListReaders(
            [In] nint hContext,
            [In] nint mszGroups,
            out nint mszReaders,
            [In] [Out] ref int lenghtMsg);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardConnect(
            [In] nint hContext,
            [In] byte[] szReader,
            [In] int dwShareMode,
            [In] int dwPreferredProtocols,
            out nint phCard,
            out int pdwActiveProtocol);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardTransmit(
            [In] nint hCard,
            [In] nint pioSendRequest,
            [In] nint SendBuff,
            [In] int SendBuffLen,
            [In] nint pioRecvRequest,
            [Out] byte[] RecvBuff,
            [In] [Out] ref int RecvBuffLen);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardControl(
            [In] nint hCard,
            [In] int dwControlCode,
            [In] nint lpInBuffer,
            [In] int lenghtInBuffer,
            [In][Out] nint lpOutBuffer,
            [In] int lenghtOutBuffer,
            out int lpBytesReturned);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        internal static extern int SCardDisconnect(
            [In] nint hCard,
            [In] int dwDisposition);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardFreeMemory(
            nint hContext,
            nint pvMem);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardGetAttrib(
            [In] nint hCard,
            [In] int dwAttribId,
            [In][Out] ref nint pbAttr,
            [In][Out] ref int pcbAttrLen);

        [DllImport(DLL_SCARD, CharSet = CharSet.Auto)]
        private static extern int SCardReleaseContext(
           [In] nint hContext);

        [DllImport(DLL_KERNEL, CharSet = CharSet.Ansi)]
        private static extern nint LoadLibrary(string fileName);

        [DllImport(DLL_KERNEL, CharSet = CharSet.Ansi)]
        private static extern nint GetProcAddress(nint hModule, string name);

        [DllImport(DLL_KERNEL, CharSet = CharSet.Ansi)]
        private static extern bool FreeLibrary(nint hModule);

        #endregion

        #region MARSHAL

        public static void FreeMemory(
            nint hContext,
            nint m)
        {
            var res = SCardFreeMemory(hContext, m);

            if (res != NO_ERROR)
                throw new CExceptionHandler(res);
        }

        public static void ConnectPCSC(
            ScardScope privalage,
            out nint context)
        {
            context = IntPtr.Zero;
            var res = SCardEstablishContext((int)privalage, IntPtr.Zero, IntPtr.Zero, ref context);

            if (res != NO_ERROR)
                throw new CExceptionHandler(res);
        }

        /// <summary>
        /// A length of -1 asks the API to allocate the result buffer itself, which is why it is
        /// freed with FreeMemory afterwards.
        /// </summary>
        public static IEnumerable<string> GetReadersLists(nint context, GroupReaders gReaders = GroupReaders.None)
        {
            nint mszGroups = IntPtr.Zero;
            nint mszReaders = IntPtr.Zero;
            int pcchReaders = -1;
            string group = "";
            switch (gReaders)
            {
                case GroupReaders.AllReaders:
                    group = SCARD_ALL_READERS;
                    break;
                case GroupReaders.DefaultReaders:
                    group = SCARD_DEFAULT_READERS;
                    break;
            }

            if (!string.IsNullOrEmpty(group))
                mszGroups = Marshal.StringToCoTaskMemAnsi(group);
            else
                mszGroups = IntPtr.Zero;

            var res = SCardListReaders(context, mszGroups, out mszReaders, ref pcchReaders);
            if (res != NO_ERROR)
                throw new CExceptionHandler(res);
            var ret = mszReaders.GetMultiString(Convert.ToInt32(pcchReaders));
            FreeMemory(context, mszReaders);
            return ret;
        }
        public static void ConnectCard(
            nint context,
            string readerName,
            int shareRule,
            out nint cardHandle,
            out int activeProtocol)
        {
            // The share mode argument is ignored and 2 is always passed; both T0 and T1 are
            // offered and the card picks one. The name goes as UTF-16 bytes with a nul terminator
            // added.
            var result = SCardConnect(context, System.Text.Encoding.Unicode.GetBytes(readerName + "\0"),
                2,
                SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1,
                out cardHandle,
                out activeProtocol);

            if (result != NO_ERROR)
                throw new CExceptionHandler(result);
        }

        public static void ControlReader(
            nint cardHandle,
            int controlCode,
            out IEnumerable<byte> outBuffer,
            IEnumerable<byte> inBuffer = default)
        {

            throw new NotImplementedException();
        }

        public static void GetAttribute(nint context, nint cardHandle, int dwAttr, out byte[] attr)
        {
            nint buffPnt = default;
            // -1 again lets the API allocate the attribute buffer, freed on both the error and
            // success paths.
            int buffLen = -1;
            var result = SCardGetAttrib(cardHandle, dwAttr, ref buffPnt, ref buffLen);
            if (result != NO_ERROR)
            {
                if(buffPnt != default)
                    FreeMemory(context, buffPnt);
                throw new CExceptionHandler(result);
            }
            attr = buffPnt.ToArray(buffLen);
            FreeMemory(context, buffPnt);
        }

        public static void ReleaseContext(nint context)
        {
            var result = SCardReleaseContext(context);
            if (result != NO_ERROR)
                throw new CExceptionHandler("Memory error", result);
        }

        public static void DisconnectReader(nint handleCard, int dwDisp)
        {
            var result = SCardDisconnect(handleCard, dwDisp);
            if (result != NO_ERROR)
                throw new CExceptionHandler(result);
        }

        /// <summary>
        /// The send buffer is allocated per call; the answer is read into a buffer of
        /// MAX_RECV_LENGTH bytes and cut to the length the card gave.
        /// </summary>
        public static byte[] TransmitData(nint hContext, nint hCard,
            ProtocolT protocol, APDU sCmnd)
        {
            var (pointer, lenght) = sCmnd.Serialize().GetPointerAndLenght();
            var pbRecvBuffer = new byte[MAX_RECV_LENGTH];
            int pcbRecvLength = pbRecvBuffer.Length;

            var pci = getAddr(protocol);

            var result = SCardTransmit(hCard, pci, pointer, lenght,
                IntPtr.Zero, pbRecvBuffer, ref pcbRecvLength);
            // On this error path the send buffer is not freed.
            if (result != NO_ERROR)
                throw new CExceptionHandler(result);
            var ret = pbRecvBuffer.Take(pcbRecvLength).ToArray();
            pointer.FreeGlobal();

            return ret;
        }

        /// <summary>
        /// Reads the address of the protocol control structure exported by winscard.dll. The
        /// library is already loaded by the process, so FreeLibrary only drops the extra reference
        /// and the address stays valid.
        /// </summary>
        private static IntPtr getAddr(ProtocolT protocol)
        {
            nint pci;
            nint lib = LoadLibrary(DLL_SCARD);
            switch (protocol)
            {
                case ProtocolT.T0:
                    pci = GetProcAddress(lib, PCI_T0);
                    break;
                case ProtocolT.T1:
                    pci = GetProcAddress(lib, PCI_T1);
                    break;
                case ProtocolT.Raw:
                    pci = GetProcAddress(lib, PCI_TRAW);
                    break;
                default:
                    throw new Exception();
            }
            FreeLibrary(lib);
            return pci;
        }
        #endregion MARSHAL

        #region enums
        public enum ScardScope
        {
            User = 0,
            Terminal = 1,
            System = 2
        }
        public enum GroupReaders
        {
            None,
            AllReaders,
            DefaultReaders
        }

        /// <summary>
        /// These values select a PCI export in getAddr and are not the API's protocol flags.
        /// </summary>
        public enum ProtocolT
        {
            T0 = 0,
            T1 = 1,
            Raw = 2
        }

        public enum Disposition
        {
            LeaveCard = 0,
            ResetCard = 1,
            UnpoweredCard = 2,
            EjectCard = 3
        }
        #endregion
    }
}
