/*
 * Serial-port exception carrying one of two failure codes, which Message turns into a fixed text
 * each time it is read.
 */
using System;

namespace QuadeDor.Base.ComPort {
    internal class ComPortException : Exception {
        internal enum Code {
            NoConnection,
            TimeOut
        }

        private Code _code;

        public ComPortException(Code code) {
            _code = code;
        }

        /// <summary>
        /// Any code value outside the enum's named members falls through to the default text.
        /// </summary>
        public override string Message {
            get {
                switch(_code) {
                    case Code.NoConnection:
                        return "No connection";
                    case Code.TimeOut:
                        return "Time out get packet";
                    default:
                        return "Unknown error";
                }
            }
        }
    }
}
