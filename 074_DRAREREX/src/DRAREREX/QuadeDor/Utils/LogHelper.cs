/*
 * Reads the panel's event log incrementally. CommandResponseProcess pairs a command with the
 * callback that handles its response. LogHelper is polled through GetNextRequest: it asks for the
 * log pointer until it knows where the panel's log ends, then requests batches of up to ten
 * records from its own position. processLogMessages advances that position, reports it via Root as
 * CURRENT_LOG, and forwards each record to the root or a matching tree node. The caller must route
 * each response to Process on the returned object and call ProcessRequestFailed when a request
 * fails.
 */
using DRAREREX.QuadeDor.Intellect.Objects;
using DRAREREX.QuadeDor.Protocol;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Messages;
using DRAREREX.QuadeDor.Protocol.Messages.Commands;
using System;
using System.Diagnostics;
using System.Linq;
using SharpHandlers;

namespace DRAREREX.QuadeDor.Utils
{
    internal class CommandResponseProcess
    {
        internal CommandMessage Command { get; private set; }

        private ProcessResponse _process;

        internal CommandResponseProcess(CommandMessage command)
        {
            Command = command;
        }

        internal CommandResponseProcess(CommandMessage command, ProcessResponse process)
        {
            Command = command;
            _process = process;
        }

        /// <summary>
        /// For an object built without a callback, responses are ignored.
        /// </summary>
        internal void Process(ResponseMessage responseMessage)
        {
            if(_process != null)
            {
                _process(Command, responseMessage);
            }
        }
    }

    internal sealed class LogHelper
    {
        private readonly Root _root;

        private IProtocol _proto;

        /// <summary>
        /// Next log record to fetch. The initial value comes from the caller, and 0 makes the first
        /// batch start at the panel's current pointer.
        /// </summary>
        private UInt16 _currentLogNumber;
        /// <summary>
        /// The panel's log pointer from the last GetLogPointer reply. It is null until a reply
        /// arrives and again after a failure.
        /// </summary>
        private UInt16? _deviceLogNumber;
        /// <summary>
        /// The outstanding batch request. While it is non-null, no further batch is requested.
        /// </summary>
        private GetRawLogEvent _lastRequestedLogData;

        /// <summary>
        /// A single pointer request, reused for every poll.
        /// </summary>
        private readonly CommandResponseProcess _checkLogPointerProc;

        internal LogHelper(Root root, IProtocol proto, UInt16 initialLogNumber)
        {
            _root = root;
            _proto = null;

            _currentLogNumber = initialLogNumber;
            
            _deviceLogNumber = null;
            _lastRequestedLogData = null;

            _proto = proto;

            _checkLogPointerProc = new CommandResponseProcess(new CommandMessage(Command.GetLogPointer), checkLogPointer);
        }

        internal void SetProtocol(IProtocol proto)
        {
            if (proto == null)
            {
                return;
            }

            // The protocol is replaced only when its type changes, so repeated calls with the same
            // protocol type keep the existing object.
            if (_proto == null || _proto.GetType() != proto.GetType())
            {
                _proto = proto;
            }
        }

        /// <summary>
        /// Clearing both forces the next GetNextRequest to re-read the pointer and allows a new
        /// batch.
        /// </summary>
        internal void ProcessRequestFailed()
        {
            _deviceLogNumber = null;
            _lastRequestedLogData = null;
        }

        /// <summary>
        /// Example: with current 100 and device 125, it requests 10, 10 and then 5 records as each
        /// reply arrives, and at 125 it polls the pointer again. It returns null while a batch is
        /// outstanding.
        /// </summary>
        internal CommandResponseProcess GetNextRequest()
        {
            if (_deviceLogNumber == null || _currentLogNumber == _deviceLogNumber)
            {
                return _checkLogPointerProc;
            }
            else if (_currentLogNumber == 0 || _currentLogNumber > _deviceLogNumber)
            {
                // When the position is 0 or ahead of the pointer, it jumps to the panel's pointer
                // without reading the records before it.
                _currentLogNumber = (UInt16)_deviceLogNumber;
                _root.SendMessage("CURRENT_LOG", _currentLogNumber.ToString());

                return _checkLogPointerProc;
            }
            else
            {
                if(_lastRequestedLogData != null)
                {
                    return null;
                }

                // The count is capped at 10. The pointer is above the position on this path, so
                // the count is positive and fits a byte.
                _lastRequestedLogData = new GetRawLogEvent(_currentLogNumber, (byte)System.Math.Min((UInt16)_deviceLogNumber - _currentLogNumber, 10)); // 10 events or lesss per iteration
                return new CommandResponseProcess(_lastRequestedLogData, processLogMessages);
            }
        }

        private void checkLogPointer(CommandMessage c, ResponseMessage response)
        {
            // Takes the first two data bytes in machine byte order.
            _deviceLogNumber = BitConverter.ToUInt16(response.Data.ToArray(), 0);
        }

        private void processLogMessages(CommandMessage c, ResponseMessage response)
        {
            // Responses that arrive after ProcessRequestFailed has cleared the request are
            // ignored.
            if (_lastRequestedLogData == null || _proto == null)
            {
                return;
            }

            try
            {
                //Чтение полученных данных
                var rawLogMessages = _proto.GetRawLogMessages(response.Data.ToArray()).ToList(); //read raw log messages

                // Advances by the number of records actually parsed, not the number requested. A
                // trailing partial record is not counted.
                _currentLogNumber += (UInt16)rawLogMessages.Count;
                _lastRequestedLogData = null;
                _root.SendMessage("CURRENT_LOG", _currentLogNumber.ToString());

                foreach (var ev in rawLogMessages)
                {
                    try
                    {
                        // Panel-level events go to the root. Other events go to the first node
                        // whose core type and number match the record's source type and parameter,
                        // and are dropped when there is no such node.
                        if (ev.GetSourceType() == "TEXECOM_PANEL")
                        {
                            _root.SendMessage(ev.GetAction(), ev.GetDateTime(), ev.GetParam0());
                        }
                        else
                        {
                            var ch = _root.FindFirstChild<IntegrationTreeBase>(child => child.CoreType == ev.GetSourceType() && child.Number == ev.Parameter, true);
                            ch?.SendMessage(ev.GetAction(), ev.GetDateTime(), ev.GetParam0());
                        }
                    }
                    catch (Exception evEx)
                    {
                        // A failed event is traced and the remaining events are still delivered.
                        Trace.WriteLine("texecom: processLogMessages ex: " + evEx.Message + " ");
                    }
                }
            }
            catch (Exception ex)
            {
                // Clearing the request allows a retry. If the failure came before the position
                // advanced, the same range is requested again.
                _lastRequestedLogData = null;
                Trace.WriteLine("texecom: processLogMessages ex: " + ex.Message + " ");
            }
        }
    }
}
