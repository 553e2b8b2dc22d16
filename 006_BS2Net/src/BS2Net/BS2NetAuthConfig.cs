/*
 * Holds authentication settings as one mutable object. It keeps an 11-slot uint schedule array, a
 * set of on/off flags, a global anti-passback fail action, a face detection level, two byte
 * timeouts and up to ten operators. Each operator pairs a user id string with a level. The
 * operator count is a separate byte, and the arrays are created in the constructor and exposed
 * get-only, so callers fill them in place.
 */
using System.Runtime.InteropServices;

namespace BS2Net
{
    /// <summary>
    /// A user id string, empty by default rather than null, and a level that starts at None.
    /// </summary>
    public class BS2NetOperator
    {
        public BS2NetOperator()
        {
            _userID = string.Empty;
            _level = BS2NetOperatorLevel.None;
        }

        private string _userID;
        private BS2NetOperatorLevel _level;
        public string UserID
        {
            get
            {
                return _userID;
            }
            set
            {
                _userID = value;
            }
        }
        public BS2NetOperatorLevel Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }
    }

    public class BS2NetAuthConfig
    {
        public BS2NetAuthConfig()
        {
            // Eleven uint slots, all zero. The property has no setter, so the indexer is the only
            // way to change them.
            _authSchedule = new BS2NetValueArray<uint>(11);
            _useGlobalAPB = false;
            _globalAPBFailAction = BS2NetGlobalApbFailActionType.None;
            _useGroupMatching = false;
            _usePrivateAuth = false;
            _faceDetectionLevel = BS2NetFaceDetectionLevel.None;
            _useServerMatching = false;
            _useFullAccess = false;
            _matchTimeout = 0;
            _authTimeout = 0;
            _numOperators = 0;
            // Ten pre-built operators, each with an empty UserID, so iterating Operators never
            // meets a null entry.
            _operators = new BS2NetRefArray<BS2NetOperator>(10);
        }

        private BS2NetValueArray<uint> _authSchedule;
        /// <summary>
        /// Every flag below starts false and is a one-byte bool under its U1 accessor attributes.
        /// </summary>
        private bool _useGlobalAPB;
        private BS2NetGlobalApbFailActionType _globalAPBFailAction;
        private bool _useGroupMatching;
        private bool _usePrivateAuth;
        private BS2NetFaceDetectionLevel _faceDetectionLevel;
        private bool _useServerMatching;
        private bool _useFullAccess;
        /// <summary>
        /// Both timeouts are bytes, so 0 to 255, and they are stored exactly as given with no unit
        /// conversion.
        /// </summary>
        private byte _matchTimeout;
        private byte _authTimeout;
        /// <summary>
        /// Not linked to Operators: setting NumOperators to 3 leaves all ten entries in place, and
        /// Operators.Count stays 10.
        /// </summary>
        private byte _numOperators;
        private BS2NetRefArray<BS2NetOperator> _operators;
        public BS2NetValueArray<uint> AuthSchedule
        {
            get
            {
                return _authSchedule;
            }
        }
        public bool UseGlobalAPB
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _useGlobalAPB;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _useGlobalAPB = value;
            }
        }
        /// <summary>
        /// Starts at None while UseGlobalAPB starts false. The two are stored independently and
        /// never checked against each other.
        /// </summary>
        public BS2NetGlobalApbFailActionType GlobalAPBFailAction
        {
            get
            {
                return _globalAPBFailAction;
            }
            set
            {
                _globalAPBFailAction = value;
            }
        }
        public bool UseGroupMatching
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _useGroupMatching;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _useGroupMatching = value;
            }
        }
        public bool UsePrivateAuth
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _usePrivateAuth;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _usePrivateAuth = value;
            }
        }
        public BS2NetFaceDetectionLevel FaceDetectionLevel
        {
            get
            {
                return _faceDetectionLevel;
            }
            set
            {
                _faceDetectionLevel = value;
            }
        }
        public bool UseServerMatching
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _useServerMatching;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _useServerMatching = value;
            }
        }
        public bool UseFullAccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _useFullAccess;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _useFullAccess = value;
            }
        }
        public byte MatchTimeout
        {
            get
            {
                return _matchTimeout;
            }
            set
            {
                _matchTimeout = value;
            }
        }
        public byte AuthTimeout
        {
            get
            {
                return _authTimeout;
            }
            set
            {
                _authTimeout = value;
            }
        }
        public byte NumOperators
        {
            get
            {
                return _numOperators;
            }
            set
            {
                _numOperators = value;
            }
        }
        /// <summary>
        /// Get-only. With NumOperators set to 2, a caller sets Operators[0].UserID and
        /// Operators[1].UserID on the existing objects.
        /// </summary>
        public BS2NetRefArray<BS2NetOperator> Operators
        {
            get
            {
                return _operators;
            }
        }
    }
}
