/*
 * Maps SDK error values to resource strings through one static lookup table, and GetString is the
 * only way callers reach it. The table is built once, when the class is first used, and every
 * later call only reads it.
 */
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.Properties;
using System.Collections.Generic;

namespace QuadeDor.suprema_run.Utils
{
    /// <summary>
    /// Turns SDK error codes into localized resource text for messages sent to the platform.
    /// </summary>
    class BSSDKErrorHelper
    {
        #region private fields
        /// <summary>
        /// The collection initializer calls Add for each pair, so listing one BSError twice would
        /// throw during type initialization and make every later use of the class fail. Each
        /// resource property is read once here, so later changes in what it returns are never
        /// picked up. Values without an entry go through the fallback in GetString instead of
        /// failing.
        /// </summary>
        static private readonly Dictionary<BSError, string> _errors = new Dictionary<BSError, string>
        {
	        { BSError.NoAvailableChannel, Resources.NO_AVAILABLE_CHANNEL },
	        { BSError.InvalidCommHandle, Resources.INVALID_COMM_HANDLE },
	        { BSError.CannotWriteChannel, Resources.CANNOT_WRITE_CHANNEL },
	        { BSError.WriteChannelTimeout, Resources.WRITE_CHANNEL_TIMEOUT },
	        { BSError.CannotReadChannel, Resources.CANNOT_READ_CHANNEL },
	        { BSError.ReadChannelTimeout, Resources.READ_CHANNEL_TIMEOUT },
	        { BSError.ChannelOverflow, Resources.CHANNEL_OVERFLOW },
	        { BSError.ChannelClosed, Resources.CHANNEL_CLOSED },
	        { BSError.CannotInitSocket, Resources.CANNOT_INIT_SOCKET },
	        { BSError.CannotOpenSocket, Resources.CANNOT_OPEN_SOCKET },
	        { BSError.CannotConnectSocket, Resources.CANNOT_CONNECT_SOCKET },
	        { BSError.SocketClosed, Resources.SOCKET_CLOSED },
	        { BSError.CannotOpenSerial, Resources.CANNOT_OPEN_SERIAL },
	        { BSError.CannotOpenUsb, Resources.CANNOT_OPEN_USB },
	        { BSError.InvalidUsbMemory, Resources.INVALID_USB_MEMORY },
	        { BSError.NoMoreUsbMemory, Resources.NO_MORE_USB_MEMORY },
	        { BSError.CannotFindUsbMemory, Resources.CANNOT_FIND_USB_MEMORY },
	        { BSError.VtExistInMemory, Resources.VT_EXIST_IN_MEMORY },
	        { BSError.UsbMemoryFull, Resources.USB_MEMORY_FULL },
	        { BSError.NoMoreVt, Resources.NO_MORE_VT },
	        { BSError.Busy, Resources.BUSY },
	        { BSError.InvalidPacket, Resources.INVALID_PACKET },
	        { BSError.Checksum, Resources.CHECKSUM },
	        { BSError.Unsupported, Resources.UNSUPPORTED },
	        { BSError.FileIO, Resources.FILE_IO },
	        { BSError.DiskFull, Resources.DISK_FULL },
	        { BSError.NotFound, Resources.NOT_FOUND },
	        { BSError.InvalidParam, Resources.INVALID_PARAM },
	        { BSError.Rtc, Resources.RTC },
	        { BSError.MemFull, Resources.MEM_FULL },
	        { BSError.DbFull, Resources.DB_FULL },
	        { BSError.InvalidId, Resources.INVALID_ID },
	        { BSError.UsbDisabled, Resources.USB_DISABLED },
	        { BSError.ComDisabled, Resources.COM_DISABLED },
	        { BSError.WrongPassword, Resources.WRONG_PASSWORD },
	        { BSError.TryAgain, Resources.TRY_AGAIN },
	        { BSError.ExistFinger, Resources.EXIST_FINGER },
	        { BSError.NoUser, Resources.NO_USER },
            { BSError.CannotChangeImgView, Resources.CANNOT_CHANGE_IMG_VIEW},
            { BSError.NoMoreTerminal, Resources.NO_MORE_TERMINAL},
            { BSError.TerminalNotFound, Resources.TERMINAL_NOT_FOUND },
            { BSError.TerminalCommError, Resources.TERMINAL_COMM_ERROR },
            { BSError.TerminalNotAuthorized, Resources.TERMINAL_NOT_AUTHORIZED },
            { BSError.TerminalBusy, Resources.TERMINAL_BUSY },
            { BSError.DbNotExist, Resources.DB_NOT_EXIST },
            { BSError.CannotConnectToDb, Resources.CANNOT_CONNECT_TO_DB },
            { BSError.DbInternalError, Resources.DB_INTERNAL_ERROR },
            { BSError.CannotInitSsl, Resources.CANNOT_INIT_SSL },
            { BSError.SslInvalidCtx, Resources.SSL_INVALID_CTX },
            { BSError.SslInvalidCertfile, Resources.SSL_INVALID_CERTFILE },
            { BSError.SslInvalidKeyfile, Resources.SSL_INVALID_KEYFILE },
            { BSError.SslInvalidCafile, Resources.SSL_INVALID_CAFILE },
            { BSError.SslInvalidPath, Resources.SSL_INVALID_PATH },
            { BSError.SslCannotConnect, Resources.SSL_CANNOT_CONNECT },
            { BSError.InvalidData, Resources.INVALID_DATA },
	        { BSError.Unknown, Resources.UNKNOWN }
        };
        #endregion
        #region public methods
        /// <summary>
        /// Does a single TryGetValue lookup. Nothing changes the dictionary after initialization,
        /// so concurrent calls only read it and need no lock. Example: BSError.Busy returns the
        /// text of Resources.BUSY as it was when the table was built.
        /// </summary>
        static public string GetString(BSError error)
        {
            // Filled by TryGetValue, which leaves it null when the key is absent; that is why the
            // miss branch returns before message is used.
            string message;

            // A code missing from the table falls back to its enum name, so newly added codes
            // still give readable output.
            if (!_errors.TryGetValue(error, out message))
            {
                // A raw code cast to BSError that matches no named member gives its digits here,
                // so the caller still sees the number.
                return error.ToString();
            }
            // Returned exactly as stored in the table, with no formatting or resource lookup on
            // each call.
            return message;
        }
        #endregion
    }
}
