/*
 * Uploads a person's fingerprint templates over one SDK long-configuration session. DoAction opens
 * the session with a condition naming the card, employee number and enabled readers. It then sends
 * each FingerprintOption in turn and blocks until fingersWriteCallback signals
 * _oneFingerResetEvent for that finger. The two ManualResetEvents are the state that the callback
 * and DoAction share. A timeout on any finger ends the loop and makes the action fail, after which
 * the session is stopped and the condition buffer freed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using QuadeDor;

namespace DalvaTo
{
    internal class WriteAcsUserFingersAction : SDKAction
    {
        private List<FingerprintOption> _fingers;
        /// <summary>
        /// Each reader number is used directly as an index into arrays of MAX_CARD_READER_NUM_512
        /// entries, so a number outside that range throws IndexOutOfRangeException.
        /// </summary>
        private List<int> _suitableReaderNumbers;
        private string _personCard;
        private uint _personId;

        /// <summary>
        /// Set by the callback when a STATUS report carries SUCCESS.
        /// </summary>
        private ManualResetEvent _fullResetEvent;
        /// <summary>
        /// Set by the callback when a DATA report has byTotalStatus YES. DoAction resets it after
        /// each finger so that the next wait starts unsignalled.
        /// </summary>
        private ManualResetEvent _oneFingerResetEvent;

        internal WriteAcsUserFingersAction(IActionInitiator initiator, IEnumerable<FingerprintOption> fingers, IEnumerable<int> suitableReaderNumbers, string personCard, uint personId, string echo = "")
            : base(initiator, TransportAction.WriteFingerprint, echo)
        {
            _fullResetEvent = new ManualResetEvent(false);
            _oneFingerResetEvent = new ManualResetEvent(false);

            _fingers = new List<FingerprintOption>(fingers);
            _suitableReaderNumbers = new List<int>(suitableReaderNumbers);
            _personCard = personCard;
            _personId = personId;
        }

        /// <summary>
        /// Handed to NET_DVR_StartRemoteConfig. It only traces and sets events, and its catch stops
        /// any marshalling exception from leaving the callback.
        /// </summary>
        private void fingersWriteCallback(NetSDKCallbackTypesEnum dwType, IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
            try
            {
                if (dwType == NetSDKCallbackTypesEnum.DATA)
                {
                    NET_DVR_FINGER_PRINT_STATUS info = MarshalUtils.GetStructure<NET_DVR_FINGER_PRINT_STATUS>(lpBuffer);
                    Trace.WriteLine(string.Format("hik: WriteAcsUserFingersAction: data received. Status: {0}. FP id {1}. Total: {2}, Recv status: {3}, Employee {4}, EError {5}",
                                                  info.byRecvStatus, info.byFingerPrintID, info.byTotalStatus, info.byRecvStatus, _personId, info.dwErrorEmployeeNo));

                    // byTotalStatus YES marks the current finger as finished, which releases the
                    // 30-second WaitOne in DoAction.
                    if (info.byTotalStatus == ByteToBoolEnum.YES)
                    {
                        this._oneFingerResetEvent.Set();
                    }
                }
                else if (dwType == NetSDKCallbackTypesEnum.STATUS)
                {
                    // For STATUS reports, the buffer starts with a 32-bit status code.
                    CallbackStatus status = (CallbackStatus)Marshal.ReadInt32(lpBuffer);
                    Trace.WriteLine("hik: WriteAcsUserFingersAction: status received " + status.ToString());

                    if (status == CallbackStatus.SUCCESS)
                    {
                        this._fullResetEvent.Set();
                    }
                    else
                    {
                        // When the status is not SUCCESS, the next 32-bit value, at byte offset 4,
                        // is read as the error code and only traced.
                        ErrorsEnum errorCode = (ErrorsEnum)Marshal.ReadInt32(lpBuffer + 4);
                        Trace.WriteLine(string.Format("hik: WriteAcsUserFingersAction: status {0} : {1} ", status, errorCode));
                    }
                }
                else
                {
                    Trace.WriteLine("hik: WriteAcsUserFingersAction: " + dwType.ToString());
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("hik: WriteAcsUserFingersAction: CallbackFatal! " + ex.Message);
            }
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            NET_DVR_FINGER_PRINT_INFO_COND fpInfoCondition;
            MarshalUtils.GetSizedStruct<NET_DVR_FINGER_PRINT_INFO_COND>(out fpInfoCondition);

            fpInfoCondition.dwFingerPrintNum = uint.MaxValue;

            fpInfoCondition.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
            // Every listed reader is marked Valid, and all other entries keep the array's default
            // value.
            _suitableReaderNumbers.ForEach(number => fpInfoCondition.byEnableCardReader[number] = ByteToValidEnum.Valid);

            // The card number is converted with StringToByteArray to ACS_CARD_NO_LEN bytes. Each
            // fingerprint record below repeats this conversion.
            fpInfoCondition.byCardNo = _personCard.StringToByteArray(SDKConsts.ACS_CARD_NO_LEN);
            fpInfoCondition.byFingerPrintID = FingerPrintIDEnum.ALL;

            fpInfoCondition.byCallbackMode = DeviceCallbackModesEnum.FINISHED_PARTIALY;
            fpInfoCondition.dwEmployeeNo = _personId;

            IntPtr lpInBuffer = MarshalUtils.GetStructurePtr(ref fpInfoCondition);
            int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_SET_FINGERPRINT_CFG, lpInBuffer, fpInfoCondition.dwSize, fingersWriteCallback, IntPtr.Zero);
            // -1 means no session was opened. Only the condition buffer has been allocated, so it
            // is freed and the action fails before any finger is sent.
            if (handle == -1)
            {
                Marshal.FreeHGlobal(lpInBuffer);
                return false;
            }

            // Cleared only by a finger timeout. An exception while sending is traced but leaves it
            // true.
            bool succeed = true;

            foreach (FingerprintOption fp in this._fingers)
            {
                NET_DVR_FINGER_PRINT_CFG fpConfig;
                MarshalUtils.GetSizedStruct<NET_DVR_FINGER_PRINT_CFG>(out fpConfig);
                // The template goes into a fixed 768-byte array, and Array.Copy moves
                // TemplateLength bytes. A 500-byte template leaves bytes 500 to 767 at zero, while
                // a length above 768 or above fp.Template's own size throws.
                fpConfig.byFingerData = new byte[768];
                Array.Copy(fp.Template, fpConfig.byFingerData, fp.TemplateLength);

                fpConfig.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
                _suitableReaderNumbers.ForEach(number => fpConfig.byEnableCardReader[number] = ByteToValidEnum.Valid);

                fpConfig.dwFingerPrintLen = fp.TemplateLength;
                fpConfig.byCardNo = _personCard.StringToByteArray(SDKConsts.ACS_CARD_NO_LEN);
                // FingerNumber is cast directly, so its value is sent unchanged as the fingerprint
                // ID.
                fpConfig.byFingerPrintID = (FingerPrintIDEnum)fp.FingerNumber;
                fpConfig.byFingerType = FingerTypeEnum.NORMAL;
                fpConfig.dwEmployeeNo = _personId;

                var lpInBufferFP = MarshalUtils.GetStructurePtr(ref fpConfig);
                try
                {
                    DalvaTo.NET_DVR_SendRemoteConfig(handle, LongCfgSendDataTypesEnum.ACS_SEND_DATA, lpInBufferFP, fpConfig.dwSize);
                    // Waits up to 30 seconds per finger. On a timeout the buffer is freed here and
                    // break skips the free at the bottom, so it is released exactly once and the
                    // remaining fingers are not sent.
                    if (!this._oneFingerResetEvent.WaitOne(30000))
                    {
                        succeed = false;
                        Marshal.FreeHGlobal(lpInBufferFP);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("hik: WriteAcsUserFingersAction: FingerFatal! " + ex.Message);
                }

                Marshal.FreeHGlobal(lpInBufferFP);
                // A ManualResetEvent stays signalled until reset, so without this the next
                // finger's WaitOne would return at once.
                this._oneFingerResetEvent.Reset();
            }

            // Reached after the last finger or after the first timeout.
            DalvaTo.NET_DVR_StopRemoteConfig(handle);

            Marshal.FreeHGlobal(lpInBuffer);

            return succeed;
        }
    }
}
