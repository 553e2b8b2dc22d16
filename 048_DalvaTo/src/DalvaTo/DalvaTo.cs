/*
 * Wraps access-control device operations (capturing face and fingerprint data, deleting biometric
 * data, writing card and face records, reading external-device configuration) as SDKAction
 * subclasses whose DoAction receives a logged-in userId and reports through a bool result plus an
 * out userData object. Most DoAction methods follow one pattern: fill a condition structure with
 * GetSizedStruct, copy it to unmanaged memory with GetStructurePtr, and open a remote-config
 * session with the inherited callback. They then wait on the inherited resetEvent with a timeout,
 * stop the session, and free every unmanaged buffer. Capture actions collect results in
 * onCallbackData into a private field that DoAction reads after the wait, so that field is the
 * state shared between the callback and the calling thread. ClearFaceDataAction, GetITSExDevCfg
 * and EmptyAction make a single call or no device call at all.
 */
using System;

namespace DalvaTo
{
    /// <summary>
    /// Managed copy of one face-capture result: up to two face templates with their quality bytes,
    /// plus the captured picture. Everything is copied out of unmanaged buffers during
    /// construction, so the object stays usable after the session that produced the structure has
    /// stopped.
    /// </summary>
    internal class CapturedFaceData
    {
        internal CapturedFaceData.FaceData FaceData1 { get; private set; }

        internal CapturedFaceData.FaceData FaceData2 { get; private set; }

        internal byte[] PictureData { get; private set; }

        /// <summary>
        /// Takes the marshalled capture structure by ref and copies both templates and the picture.
        /// Any of the three can be absent: a zero size gives a null FaceData or a null PictureData
        /// rather than an empty array.
        /// </summary>
        internal CapturedFaceData(ref NET_DVR_CAPTURE_FACE_CFG captureFaceData)
        {
            this.FaceData1 = CapturedFaceData.FaceData.Extract(captureFaceData.dwFaceTemplate1Size, captureFaceData.pFaceTemplate1Buffer, captureFaceData.byFaceQuality1);
            this.FaceData2 = CapturedFaceData.FaceData.Extract(captureFaceData.dwFaceTemplate2Size, captureFaceData.pFaceTemplate2Buffer, captureFaceData.byFaceQuality2);
            // A zero picture size means no picture was sent; the pointer is not read in that case.
            if (captureFaceData.dwFacePicSize == 0U)
            {
                this.PictureData = null;
            }
            else
            {
                // The uint size is cast to int for the array length. In an unchecked context, a
                // size above int.MaxValue becomes negative and the allocation throws.
                this.PictureData = new byte[(int)captureFaceData.dwFacePicSize];
                System.Runtime.InteropServices.Marshal.Copy(captureFaceData.pFacePicBuffer, this.PictureData, 0, this.PictureData.Length);
            }
        }

        /// <summary>
        /// One face template and its quality byte. Instances come only from Extract, because the
        /// constructor is private.
        /// </summary>
        internal class FaceData
        {
            internal byte Quality { get; private set; }

            internal byte[] TemplateData { get; private set; }

            private FaceData(byte quality, byte[] templateData)
            {
                this.Quality = quality;
                this.TemplateData = templateData;
            }

            /// <summary>
            /// Copies templateSize bytes from templateBuffer into a new array. For example, a size
            /// of 512 yields a 512-byte TemplateData together with the given quality.
            /// </summary>
            internal static CapturedFaceData.FaceData Extract(
              uint templateSize,
              IntPtr templateBuffer,
              byte quality)
            {
                // A zero size returns null without touching the pointer, so callers must handle a
                // missing FaceData1 or FaceData2.
                if (templateSize == 0U)
                    return (CapturedFaceData.FaceData)null;
                byte[] destination = new byte[(int)templateSize];
                System.Runtime.InteropServices.Marshal.Copy(templateBuffer, destination, 0, destination.Length);
                return new CapturedFaceData.FaceData(quality, destination);
            }
        }
    }

    /// <summary>
    /// Starts a face-capture session and waits up to 15 seconds for a completed capture. On
    /// success, userData is a CapturedFaceData.
    /// </summary>
    internal class CaptureFaceDataAction : SDKAction
    {
        private CapturedFaceData _capturedData;

        /// <summary>
        /// Overridden to true so that an error reported through the callback can also end
        /// DoAction's wait, instead of the wait running the full 15 seconds.
        /// </summary>
        protected override bool setEventOnError
        {
            get
            {
                return true;
            }
        }

        internal CaptureFaceDataAction(IActionInitiator initiator, string echo = "")
          : base(initiator, TransportAction.FaceCapture, echo)
        {
            this._capturedData = (CapturedFaceData)null;
        }

        /// <summary>
        /// Runs on the SDK callback for each data report. It parses the buffer as a
        /// capture-progress structure and records a result only once capture is complete.
        /// </summary>
        protected override void onCallbackData(IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
            NET_DVR_CAPTURE_FACE_CFG structure = MarshalUtils.GetStructure<NET_DVR_CAPTURE_FACE_CFG>(lpBuffer);
            // Reports below 100 percent progress are ignored. Only a finished capture creates the
            // CapturedFaceData that DoAction returns.
            if (structure.byCaptureProgress != 100)
                return;
            this._capturedData = new CapturedFaceData(ref structure);
        }

        /// <summary>
        /// Sends an empty sized condition structure, waits for the callback, then returns true only
        /// if a completed capture was stored before the wait ended.
        /// </summary>
        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_CAPTURE_FACE_COND sizedStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_CAPTURE_FACE_COND>(out sizedStruct);
            IntPtr structurePtr = MarshalUtils.GetStructurePtr<NET_DVR_CAPTURE_FACE_COND>(ref sizedStruct);
            // The delegate is created here from the inherited callback method, and the native side
            // reports capture data through it. A handle of -1 means the session did not open.
            int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_CAPTURE_FACE_INFO, structurePtr, sizedStruct.dwSize, new DalvaTo.fRemoteConfigCallback(this.callback), IntPtr.Zero);
            // On a failed start only the condition buffer exists, so it is freed and the method
            // returns false with userData still null.
            if (handle == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
                return false;
            }
            // The WaitOne result is not checked. A timeout simply leaves _capturedData null, which
            // makes the method return false.
            this.resetEvent.WaitOne(15000);
            userData = this._capturedData;
            // The session is stopped before the condition buffer is freed, so the native side is
            // done with that memory before it is released.
            DalvaTo.NET_DVR_StopRemoteConfig(handle);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
            return userData != null;
        }
    }

    /// <summary>
    /// Managed copy of one fingerprint-capture result, bundled with the session object it was taken
    /// for.
    /// </summary>
    internal class CapturedFingerprintData
    {
        internal readonly byte[] PictureData;
        internal readonly byte Quality;
        internal readonly uint TemplateLength;
        internal readonly byte FingerNumber;
        internal readonly byte[] TemplateData;
        internal readonly SharpHandlers.ISession ExtSession;

        internal CapturedFingerprintData(
          ref NET_DVR_CAPTURE_FINGERPRINT_CFG captureFingerprintData,
          SharpHandlers.ISession extSession)
        {
            this.Quality = captureFingerprintData.byFingerPrintQuality;
            this.TemplateLength = captureFingerprintData.dwFingerPrintDataSize;
            // The template array is the one marshalled into the structure, not a fresh copy.
            // TemplateLength records the size reported by the device separately from the array
            // length.
            this.TemplateData = captureFingerprintData.byFingerData;
            // The picture is copied only when both the pointer is non-zero and the size is
            // positive. Otherwise PictureData is null.
            if (captureFingerprintData.pFingerPrintPicBuffer != IntPtr.Zero && captureFingerprintData.dwFingerPrintPicSize > 0U)
            {
                this.PictureData = new byte[(int)captureFingerprintData.dwFingerPrintPicSize];
                System.Runtime.InteropServices.Marshal.Copy(captureFingerprintData.pFingerPrintPicBuffer, this.PictureData, 0, this.PictureData.Length);
            }
            else
                this.PictureData = null;
            this.ExtSession = extSession;
        }
    }

    /// <summary>
    /// Captures a fingerprint for a given finger number and returns a CapturedFingerprintData as
    /// userData, tagged with the supplied session.
    /// </summary>
    internal class CaptureFingerprintDataAction : SDKAction
    {
        private readonly SharpHandlers.ISession _extSession;
        private CapturedFingerprintData _capturedData;
        private byte _fingerNumber;

        protected override bool setEventOnError
        {
            get
            {
                return true;
            }
        }

        internal CaptureFingerprintDataAction(
          IActionInitiator initiator,
          SharpHandlers.ISession extSession,
          byte fingerNumber,
          string echo = "")
          : base(initiator, TransportAction.FingerprintCapture, echo)
        {
            this._extSession = extSession;
            this._fingerNumber = fingerNumber;
            this._capturedData = (CapturedFingerprintData)null;
        }

        /// <summary>
        /// Unlike face capture, there is no progress check: each callback replaces _capturedData,
        /// so the last report before the wait ends is the one returned.
        /// </summary>
        protected override void onCallbackData(IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
            NET_DVR_CAPTURE_FINGERPRINT_CFG structure = MarshalUtils.GetStructure<NET_DVR_CAPTURE_FINGERPRINT_CFG>(lpBuffer);
            this._capturedData = new CapturedFingerprintData(ref structure, this._extSession);
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_CAPTURE_FINGERPRINT_COND sizedStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_CAPTURE_FINGERPRINT_COND>(out sizedStruct);
            // The requested finger number goes into the condition structure before it is copied to
            // unmanaged memory. Setting it after GetStructurePtr would not reach the device.
            sizedStruct.byFingerNo = this._fingerNumber;
            IntPtr structurePtr = MarshalUtils.GetStructurePtr<NET_DVR_CAPTURE_FINGERPRINT_COND>(ref sizedStruct);
            int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_CAPTURE_FINGERPRINT_INFO, structurePtr, sizedStruct.dwSize, new DalvaTo.fRemoteConfigCallback(this.callback), IntPtr.Zero);
            if (handle == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
                return false;
            }
            // Same 15-second wait as face capture. Success depends only on whether any callback
            // data arrived, not on the WaitOne result.
            this.resetEvent.WaitOne(15000);
            userData = this._capturedData;
            DalvaTo.NET_DVR_StopRemoteConfig(handle);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
            return userData != null;
        }
    }

    /// <summary>
    /// Deletes face data through the per-reader delete mode on card reader 1, either for one card
    /// or for all cards. The choice is fixed by which constructor was used.
    /// </summary>
    internal class ClearFaceDataAction : SDKAction
    {
        private bool _totalRemoveAll;
        private string _card;

        /// <summary>
        /// Targets a single card: _totalRemoveAll is false, so DoAction encodes this card number.
        /// </summary>
        internal ClearFaceDataAction(IActionInitiator initiator, string card, string echo = "")
          : base(initiator, TransportAction.ClearFaceData, echo)
        {
            this._card = card;
            this._totalRemoveAll = false;
        }

        /// <summary>
        /// Targets every card: the card string is left empty and DoAction sets the clear-all flag
        /// instead.
        /// </summary>
        internal ClearFaceDataAction(IActionInitiator initiator, string echo = "")
          : base(initiator, TransportAction.ClearFaceData, echo)
        {
            this._card = string.Empty;
            this._totalRemoveAll = true;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_FACE_PARAM_CTRL sizedStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_FACE_PARAM_CTRL>(out sizedStruct);
            // Reader mode is used in both cases, with the reader number fixed at 1.
            sizedStruct.byMode = BIODeleteModes.BY_READER;
            sizedStruct.struProcessMode.dwCardReaderNo = 1U;
            if (this._totalRemoveAll)
            {
                sizedStruct.struProcessMode.byClearAllCard = ByteToBoolEnum.YES;
            }
            else
            {
                sizedStruct.struProcessMode.byClearAllCard = ByteToBoolEnum.NO;
                // The card string is converted into a fixed-length byte field of ACS_CARD_NO_LEN
                // bytes, the form the structure expects.
                sizedStruct.struProcessMode.byCardNo = QuadeDor.Extension.StringToByteArray(this._card, SDKConsts.ACS_CARD_NO_LEN);
            }
            IntPtr structurePtr = MarshalUtils.GetStructurePtr<NET_DVR_FACE_PARAM_CTRL>(ref sizedStruct);
            // A single synchronous remote-control call with no session or callback; a non-zero
            // return counts as cleared. The size passed is Marshal.SizeOf of the structure type,
            // not its dwSize field.
            bool cleared = DalvaTo.NET_DVR_RemoteControl(userId, SDKConsts.NET_DVR_DEL_FACE_PARAM_CFG, structurePtr, (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NET_DVR_FACE_PARAM_CTRL))) != 0;
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
            return cleared;
        }
    }

    /// <summary>
    /// Deletes fingerprints of one employee number on the listed card readers through a
    /// delete-fingerprint session.
    /// </summary>
    internal class ClearFingersDataByEmployeeAction : SDKAction
    {
        private readonly System.Collections.Generic.List<int> _suitableReaderNumbers;
        private readonly int _employee;

        internal ClearFingersDataByEmployeeAction(IActionInitiator initiator,
        System.Collections.Generic.IEnumerable<int> suitableReaderNumbers, int employee, string echo = "")
          : base(initiator, TransportAction.ClearFingerprintsData, echo)
        {
            _employee = employee;
            _suitableReaderNumbers = new System.Collections.Generic.List<int>(suitableReaderNumbers);
        }

        internal override bool DoAction(int userId, out object userData)
        {
            NET_DVR_FINGER_PRINT_INFO_CTRL_V50_BY_CARD sizedStruct;

            userData = null;
            MarshalUtils.GetSizedStruct(out sizedStruct);
            sizedStruct.byMode = BIODeleteModes.BY_CARD;
            // The integer employee number is converted to its decimal string and then into a
            // fixed-length field of NET_SDK_EMPLOYEE_NO_LEN bytes.
            sizedStruct.struProcessMode.byEmployeeNo = QuadeDor.Extension.StringToByteArray(_employee.ToString(), SDKConsts.NET_SDK_EMPLOYEE_NO_LEN);
            sizedStruct.struProcessMode.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
            // Each listed reader number is used directly as an index. A number outside 0 to
            // MAX_CARD_READER_NUM_512 minus 1 makes the lambda throw IndexOutOfRangeException.
            _suitableReaderNumbers.ForEach(number => { sizedStruct.struProcessMode.byEnableCardReader[number] = ByteToValidEnum.Valid; });
            sizedStruct.struProcessMode.byFingerPrintID = new ByteToValidEnum[SDKConsts.MAX_FINGER_PRINT_NUM];
            // Marks fingerprint slots 0 through 9 as valid, so all ten finger IDs are selected for
            // deletion. This needs MAX_FINGER_PRINT_NUM to be at least 10.
            System.Linq.Enumerable.ToList<int>(System.Linq.Enumerable.Range(0, 10)).ForEach(l => { sizedStruct.struProcessMode.byFingerPrintID[l] = ByteToValidEnum.Valid; });
            var buffer = MarshalUtils.GetStructurePtr(ref sizedStruct);
            var response = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_DEL_FINGERPRINT_CFG_V50, buffer, sizedStruct.dwSize, callback, IntPtr.Zero);
            if (response == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                return false;
            }
            // The wait result is ignored and the method returns true whenever the session started,
            // so a timeout is not reported as failure.
            resetEvent.WaitOne(15000);
            DalvaTo.NET_DVR_StopRemoteConfig(response);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            return true;
        }
    }

    /// <summary>
    /// Same deletion as the employee variant, but the person is selected by a raw card-number byte
    /// array instead of an employee number.
    /// </summary>
    internal class ClearFingersDataByCardAction : SDKAction
    {
        private readonly System.Collections.Generic.List<int> _suitableReaderNumbers;
        private readonly byte[] _personCardNo;

        internal ClearFingersDataByCardAction(IActionInitiator initiator,
        System.Collections.Generic.IEnumerable<int> suitableReaderNumbers, byte[] cardNo, string echo = "")
          : base(initiator, TransportAction.ClearFingerprintsData, echo)
        {
            _personCardNo = cardNo;
            _suitableReaderNumbers = new System.Collections.Generic.List<int>(suitableReaderNumbers);
        }

        internal override bool DoAction(int userId, out object userData)
        {
            NET_DVR_FINGER_PRINT_INFO_CTRL_V50_BY_CARD sizedStruct;

            userData = null;
            MarshalUtils.GetSizedStruct(out sizedStruct);
            sizedStruct.byMode = BIODeleteModes.BY_CARD;
            // The card bytes are assigned as given, with no length adjustment. The caller must
            // supply an array that fits the structure's card field.
            sizedStruct.struProcessMode.byCardNo = _personCardNo;
            sizedStruct.struProcessMode.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
            _suitableReaderNumbers.ForEach(number => { sizedStruct.struProcessMode.byEnableCardReader[number] = ByteToValidEnum.Valid; });
            sizedStruct.struProcessMode.byFingerPrintID = new ByteToValidEnum[SDKConsts.MAX_FINGER_PRINT_NUM];
            System.Linq.Enumerable.ToList<int>(System.Linq.Enumerable.Range(0, 10)).ForEach(l => { sizedStruct.struProcessMode.byFingerPrintID[l] = ByteToValidEnum.Valid; });
            var buffer = MarshalUtils.GetStructurePtr(ref sizedStruct);
            var response = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_DEL_FINGERPRINT_CFG_V50, buffer, sizedStruct.dwSize, callback, IntPtr.Zero);
            if (response == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                return false;
            }
            resetEvent.WaitOne(15000);
            DalvaTo.NET_DVR_StopRemoteConfig(response);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            return true;
        }
    }

    /// <summary>
    /// Deletes fingerprints for all cards on a single card reader.
    /// </summary>
    internal class ClearAllFingersDataAction : SDKAction
    {
        private uint _reader;

        internal ClearAllFingersDataAction(IActionInitiator initiator, uint reader, string echo = "")
          : base(initiator, TransportAction.ClearFingerprintsData, echo)
        {
            _reader = reader;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            NET_DVR_FINGER_PRINT_INFO_CTRL_V50_BY_READER sizedStruct;

            userData = null;
            MarshalUtils.GetSizedStruct(out sizedStruct);
            sizedStruct.byMode = BIODeleteModes.BY_READER;
            // The reader number from the constructor is used as given, and clear-all makes card
            // and finger selection unnecessary.
            sizedStruct.struProcessMode.dwCardReaderNo = _reader;
            sizedStruct.struProcessMode.byClearAllCard = ByteToBoolEnum.YES;
            var buffer = MarshalUtils.GetStructurePtr(ref sizedStruct);
            var response = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_DEL_FINGERPRINT_CFG_V50, buffer, sizedStruct.dwSize, callback, IntPtr.Zero);
            if (response == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                return false;
            }
            // As with the other delete actions, only a failed start returns false; completion or
            // timeout both return true.
            resetEvent.WaitOne(15000);
            DalvaTo.NET_DVR_StopRemoteConfig(response);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            return true;
        }
    }

    /// <summary>
    /// Performs no device call and always succeeds with an empty string as userData. The echo
    /// action uses it to return through the normal action path.
    /// </summary>
    internal class EmptyAction : SDKAction
    {
        internal EmptyAction(IActionInitiator initiator, string echo = "")
          : base(initiator, TransportAction.ServiceEcho, echo)
        {
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Writes face pictures for many people in one session. The dictionary keys are used to look up
    /// cached photos, and the values are the per-person face configuration structures to send.
    /// </summary>
    internal class WriteAcsUsersFaceAction : SDKAction
    {
        private readonly System.Collections.Generic.IReadOnlyDictionary<string, NET_DVR_FACE_PARAM_CFG> _configs;

        internal WriteAcsUsersFaceAction(IActionInitiator initiator, System.Collections.Generic.Dictionary<string, NET_DVR_FACE_PARAM_CFG> configs, string echo = "")
          : base(initiator, TransportAction.WriteFaces, echo)
        {
            this._configs = (System.Collections.Generic.IReadOnlyDictionary<string, NET_DVR_FACE_PARAM_CFG>)configs;
        }

        protected override bool setEventOnProcessing
        {
            get
            {
                return true;
            }
        }

        protected override bool setEventOnError
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Logs each status report and then sets resetEvent. This is what lets each WaitOne in
        /// DoAction finish before its 15-second limit.
        /// </summary>
        protected override void onCallbackData(
          IntPtr lpBuffer,
          uint dwBufLen,
          IntPtr pUserData)
        {
            NET_DVR_FACE_PARAM_STATUS structure = MarshalUtils.GetStructure<NET_DVR_FACE_PARAM_STATUS>(lpBuffer);
            System.Diagnostics.Trace.WriteLine(string.Format("WriteAcsUsersFaceAction: data. Error:'{0}', total status: {1}, faceId:{2}, cardNo: {3}", QuadeDor.Utils.ByteArrayToString(structure.byErrorMsg), structure.byTotalStatus, structure.byFaceID, QuadeDor.Utils.ByteArrayToString(structure.byCardNo)));
            this.resetEvent.Set();
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_FACE_PARAM_COND sizedStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_FACE_PARAM_COND>(out sizedStruct);
            // Only reader index 0 is enabled, and dwFaceNum tells the device how many face records
            // to expect in this session.
            sizedStruct.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
            sizedStruct.byEnableCardReader[0] = ByteToValidEnum.Valid;
            sizedStruct.dwFaceNum = (uint)this._configs.Count;
            sizedStruct.byFaceID = 0;
            sizedStruct.byFaceDataType = FaceDataTypeEnum.TEMPLATE;
            IntPtr structurePtr = MarshalUtils.GetStructurePtr<NET_DVR_FACE_PARAM_COND>(ref sizedStruct);
            int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_SET_FACE_PARAM_CFG, structurePtr, sizedStruct.dwSize, new DalvaTo.fRemoteConfigCallback(this.callback), IntPtr.Zero);
            if (handle == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
                return false;
            }
            bool allWritten = true;
            int written = 0;
            // Each entry is sent and awaited in turn, and one failure does not stop the loop:
            // later entries are still sent and allWritten becomes false.
            foreach (System.Collections.Generic.KeyValuePair<string, NET_DVR_FACE_PARAM_CFG> config in this._configs)
            {
                QuadeDor.IPersonPhotoData personPhotoData = QuadeDor.PhotoCacheHelper.GetPersonPhotoData(config.Key);
                // An entry with no cached photo is skipped silently; it neither counts as written
                // nor clears allWritten.
                if (personPhotoData != null)
                {
                    // The photo bytes are copied into fresh unmanaged memory, and the pointer and
                    // length are set on the structure before the structure itself is marshalled.
                    NET_DVR_FACE_PARAM_CFG structure = config.Value;
                    structure.dwFaceLen = (uint)personPhotoData.DataRaw.Length;
                    IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(personPhotoData.DataRaw.Length);
                    System.Runtime.InteropServices.Marshal.Copy(personPhotoData.DataRaw, 0, ptr, personPhotoData.DataRaw.Length);
                    structure.pFaceBuffer = ptr;
                    IntPtr faceCfgPtr = MarshalUtils.GetStructurePtr<NET_DVR_FACE_PARAM_CFG>(ref structure);
                    int sendResult = DalvaTo.NET_DVR_SendRemoteConfig(handle, LongCfgSendDataTypesEnum.ACS_INTELLIGENT_IDENTITY_DATA, faceCfgPtr, structure.dwSize);
                    System.Diagnostics.Trace.WriteLine(string.Format("{0} . Begin set photo for card {1}.", Action, QuadeDor.Utils.ByteArrayToString(structure.byCardNo)));
                    // A send that returns 0 or a wait that gets no callback within 15 seconds
                    // marks this entry as failed. The wait is skipped when the send already
                    // failed.
                    if (sendResult == 0 || !this.resetEvent.WaitOne(15000))
                    {
                        System.Diagnostics.Trace.WriteLine(string.Format("{0} . Failed write photo {1}, {2}", Action, QuadeDor.Utils.ByteArrayToString(structure.byCardNo), sendResult));
                        allWritten = false;
                    }
                    else
                        ++written;
                    // Both the structure buffer and the photo buffer are freed after each entry,
                    // whether it succeeded or not.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(faceCfgPtr);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                    // Resetting the event makes the next entry's wait depend on a fresh callback
                    // rather than on the signal left by this one.
                    this.resetEvent.Reset();
                }
            }
            System.Diagnostics.Trace.WriteLine(string.Format("WriteAcsUsersFaceAction: end. Count: {0}", written));
            DalvaTo.NET_DVR_StopRemoteConfig(handle);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structurePtr);
            // True only when every entry that had a photo was sent and acknowledged. If all photos
            // were missing it is still true.
            return allWritten;
        }
    }

    /// <summary>
    /// Writes card and user records in one session, sending them one at a time in list order. The
    /// list is copied at construction.
    /// </summary>
    internal class WriteAcsUsersDataAction : SDKAction
    {
        private System.Collections.Generic.List<NET_DVR_CARD_CFG_V50> _configs;

        internal WriteAcsUsersDataAction(IActionInitiator initiator, System.Collections.Generic.IEnumerable<NET_DVR_CARD_CFG_V50> configs, string echo = "")
          : base(initiator, TransportAction.WritePersons, echo)
        {
            this._configs = new System.Collections.Generic.List<NET_DVR_CARD_CFG_V50>(configs);
        }

        protected override bool setEventOnProcessing
        {
            get
            {
                return true;
            }
        }

        protected override bool setEventOnError
        {
            get
            {
                return true;
            }
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_CARD_CFG_COND sizedStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_CARD_CFG_COND>(out sizedStruct);
            // Card-number checking is turned on, and dwCardNum announces how many records will
            // follow.
            sizedStruct.byCheckCardNo = ByteToBoolEnum.YES;
            sizedStruct.dwCardNum = (uint)this._configs.Count;
            IntPtr condPtr = MarshalUtils.GetStructurePtr<NET_DVR_CARD_CFG_COND>(ref sizedStruct);
            int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_SET_CARD_CFG_V50, condPtr, sizedStruct.dwSize, new DalvaTo.fRemoteConfigCallback(this.callback), IntPtr.Zero);
            if (handle == -1)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(condPtr);
                return false;
            }
            bool allWritten = true;
            // Each record is marshalled, sent, and acknowledged before the next one is sent.
            // Nothing in this class sets resetEvent, so each wait relies on the base class
            // signalling it.
            for (int index = 0; index < this._configs.Count; ++index)
            {
                NET_DVR_CARD_CFG_V50 config = this._configs[index];
                IntPtr cardPtr = MarshalUtils.GetStructurePtr<NET_DVR_CARD_CFG_V50>(ref config);
                // A send returning 0 or no signal within 10 seconds ends the loop at once. The
                // record's buffer is freed first, and the remaining records are never sent.
                if (DalvaTo.NET_DVR_SendRemoteConfig(handle, LongCfgSendDataTypesEnum.ACS_SEND_DATA, cardPtr, config.dwSize) == 0 || !this.resetEvent.WaitOne(10000))
                {
                    allWritten = false;
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(cardPtr);
                    break;
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(cardPtr);
                // Reset after each acknowledged record so the next wait needs its own signal.
                this.resetEvent.Reset();
            }
            DalvaTo.NET_DVR_StopRemoteConfig(handle);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(condPtr);
            return allWritten;
        }
    }

    /// <summary>
    /// Reads external-device configuration with a single synchronous get-config call. On success,
    /// userData holds the returned structure.
    /// </summary>
    internal class GetITSExDevCfg : SDKAction
    {
        internal GetITSExDevCfg(IActionInitiator initiator, string echo = "")
          : base(initiator, TransportAction.GetHostAbility, echo)
        {
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_EXTERNAL_DEVCOND sizedStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_EXTERNAL_DEVCOND>(out sizedStruct);
            sizedStruct.byExternalDevTpye = ExtDevTypes.ALL;
            sizedStruct.byRelativeIndex = 7;
            IntPtr condPtr = MarshalUtils.GetStructurePtr<NET_DVR_EXTERNAL_DEVCOND>(ref sizedStruct);
            // Four bytes are set aside for the status value that the call writes for its one
            // requested item, and an output buffer is sized to one result structure.
            IntPtr statusPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            IntPtr outBufferPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(NET_DVR_EXTERNAL_DEVCFG)));
            // The count argument 1 matches the single condition and the single output structure. A
            // non-zero result means the output buffer was filled.
            int result = DalvaTo.NET_DVR_GetDeviceConfig(userId, SDKConsts.NET_DVR_GET_ITS_EXDEVCFG, 1U, condPtr, sizedStruct.dwSize, statusPtr, outBufferPtr, (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NET_DVR_EXTERNAL_DEVCFG)));
            // The structure is copied into managed form before its buffer is freed. On failure,
            // userData stays null.
            if (result != 0)
                userData = MarshalUtils.GetStructure<NET_DVR_EXTERNAL_DEVCFG>(outBufferPtr);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(statusPtr);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(outBufferPtr);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(condPtr);
            return result != 0;
        }
    }

    /// <summary>
    /// Writes one person's face picture, found by person ID, for one card number in its own
    /// session.
    /// </summary>
    internal class WriteAcsUserFaceAction : SDKAction
    {
        private string _personId;
        private string _personCard;

        internal WriteAcsUserFaceAction(IActionInitiator initiator, string personID, string personCard, string echo = "")
          : base(initiator, TransportAction.WriteFace, echo)
        {
            this._personId = personID;
            this._personCard = personCard;
        }

        /// <summary>
        /// Only logs the status report and never sets resetEvent, so DoAction's wait ends either by
        /// a signal from elsewhere or after 10 seconds.
        /// </summary>
        protected override void onCallbackData(IntPtr lpBuffer, uint dwBufLen, IntPtr pUserData)
        {
            NET_DVR_FACE_PARAM_STATUS structure = MarshalUtils.GetStructure<NET_DVR_FACE_PARAM_STATUS>(lpBuffer);
            System.Diagnostics.Trace.WriteLine(string.Format("WriteAcsUserFaceAction: data. Error:'{0}', total status: {1}, faceId:{2}, cardNo: {3}", QuadeDor.Utils.ByteArrayToString(structure.byErrorMsg), structure.byTotalStatus, structure.byFaceID, QuadeDor.Utils.ByteArrayToString(structure.byCardNo)));
        }

        internal override bool DoAction(int userId, out object userData)
        {
            // userData signals whether a photo existed, not whether the write worked. It is true
            // by default, and it stays true even when the session fails to start.
            userData = true;
            using (var personPhotoData = QuadeDor.PhotoCacheHelper.GetPersonPhotoData(this._personId))
            {
                // A missing photo is treated as a successful action with nothing to write: the
                // method returns true with userData false.
                if (personPhotoData == null)
                {
                    userData = false;
                    return true;
                }
                NET_DVR_FACE_PARAM_COND faceCond;
                MarshalUtils.GetSizedStruct<NET_DVR_FACE_PARAM_COND>(out faceCond);
                faceCond.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
                faceCond.byEnableCardReader[0] = ByteToValidEnum.Valid;
                faceCond.dwFaceNum = 1U;
                // The card string becomes a fixed ACS_CARD_NO_LEN byte field. The same conversion
                // is applied to the face configuration below, so both structures name the same
                // card.
                faceCond.byCardNo = QuadeDor.Extension.StringToByteArray(this._personCard, SDKConsts.ACS_CARD_NO_LEN);
                faceCond.byFaceID = 0;
                faceCond.byFaceDataType = FaceDataTypeEnum.TEMPLATE;
                IntPtr condPtr = MarshalUtils.GetStructurePtr(ref faceCond);
                int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_SET_FACE_PARAM_CFG, condPtr, faceCond.dwSize, new DalvaTo.fRemoteConfigCallback(this.callback), IntPtr.Zero);
                if (handle == -1)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(condPtr);
                    return false;
                }
                NET_DVR_FACE_PARAM_CFG faceCfg;
                MarshalUtils.GetSizedStruct<NET_DVR_FACE_PARAM_CFG>(out faceCfg);
                faceCfg.byCardNo = QuadeDor.Extension.StringToByteArray(this._personCard, SDKConsts.ACS_CARD_NO_LEN);
                faceCfg.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
                faceCfg.byEnableCardReader[0] = ByteToValidEnum.Valid;
                // The condition announces one face with ID 0 as template data, while the record
                // sent uses face ID 1 and picture data carrying the raw photo bytes.
                faceCfg.byFaceID = 1;
                faceCfg.byFaceDataType = FaceDataTypeEnum.PICTURE;
                faceCfg.dwFaceLen = (uint)personPhotoData.DataRaw.Length;
                IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(personPhotoData.DataRaw.Length);
                System.Runtime.InteropServices.Marshal.Copy(personPhotoData.DataRaw, 0, ptr, personPhotoData.DataRaw.Length);
                faceCfg.pFaceBuffer = ptr;
                IntPtr faceCfgPtr = MarshalUtils.GetStructurePtr(ref faceCfg);
                int response = DalvaTo.NET_DVR_SendRemoteConfig(handle, LongCfgSendDataTypesEnum.ACS_INTELLIGENT_IDENTITY_DATA, faceCfgPtr, faceCfg.dwSize);
                // A wait that gets no signal within 10 seconds overrides any send result with 0,
                // so the method then returns false.
                if (!this.resetEvent.WaitOne(10000))
                    response = 0;
                // The session is stopped before the buffers are freed.
                DalvaTo.NET_DVR_StopRemoteConfig(handle);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(condPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(faceCfgPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                // True only when the send returned non-zero and the wait was signalled in time.
                return response != 0;
            }
        }
    }
}
