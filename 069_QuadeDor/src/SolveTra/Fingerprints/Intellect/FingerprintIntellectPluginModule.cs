/*
 * String names of fingerprint events and reactions, the parameter keys that go with them, and two
 * integer-backed enums for capture mode and finger type. Each event and reaction name equals its
 * constant's own name. Keys ending in ".{0}" are format templates for string.Format with an index,
 * so a list of items becomes numbered keys next to a "count" key. The event keys and the reaction
 * keys both use "operation_session_guid" and "count", spelled the same.
 */
using ValdaTor.Common.Extensions;
using SolveTra.Fingerprints.Intellect;
using ValdaTor.Intellect.Logger;
using ValdaTor.Utils;
using TalreVan.log4service;

namespace SolveTra.Fingerprints.Intellect {
	static class FingerprintIntellectModuleConsts {
		/// <summary>
		/// Event names, grouped as process, success and fail variants of each operation, with the
		/// get-data event having only a success form.
		/// </summary>
		internal static class Events {
			internal const string PEXT_FINGERPRINTS_GET_DATA_SUCCESS = "PEXT_FINGERPRINTS_GET_DATA_SUCCESS";

			internal const string PEXT_FINGERPRINTS_CAPTURE_PROCESS = "PEXT_FINGERPRINTS_CAPTURE_PROCESS";
			internal const string PEXT_FINGERPRINTS_CAPTURE_SUCCESS = "PEXT_FINGERPRINTS_CAPTURE_SUCCESS";
			internal const string PEXT_FINGERPRINTS_CAPTURE_FAIL    = "PEXT_FINGERPRINTS_CAPTURE_FAIL";

			internal const string PEXT_FINGERPRINTS_VERIFICATION_SUCCESS = "PEXT_FINGERPRINTS_VERIFICATION_SUCCESS";
			internal const string PEXT_FINGERPRINTS_VERIFICATION_FAIL    = "PEXT_FINGERPRINTS_VERIFICATION_FAIL";

			internal const string PEXT_FINGERPRINTS_AUTENTIFICATION_PROCESS = "PEXT_FINGERPRINTS_AUTENTIFICATION_PROCESS";
			internal const string PEXT_FINGERPRINTS_AUTENTIFICATION_SUCCESS = "PEXT_FINGERPRINTS_AUTENTIFICATION_SUCCESS";
			internal const string PEXT_FINGERPRINTS_AUTENTIFICATION_FAIL    = "PEXT_FINGERPRINTS_AUTENTIFICATION_FAIL";

			internal const string PEXT_SESSION_ACCEPTED = "PEXT_SESSION_ACCEPTED";
			internal const string PEXT_SESSION_REJECTED = "PEXT_SESSION_REJECTED";
		}

		/// <summary>
		/// Keys for event parameters; the plain keys are used as they are, and the keys ending in
		/// ".{0}" need an index.
		/// </summary>
		internal static class EventsParams {
			internal const string OPERATION_SESSION_GUID = "operation_session_guid";
			internal const string TEXT                   = "text";
			internal const string COUNT                  = "count";
			/// <summary>
			/// string.Format(FINGER_TYPE_N, 2) yields "finger_type.2"; the same index fills
			/// TEMPLATE_N, IMAGE_N and the other indexed keys.
			/// </summary>
			internal const string FINGER_TYPE_N          = "finger_type.{0}";
			internal const string TEMPLATE_N             = "template.{0}";
			internal const string IMAGE_N                = "image.{0}";
			/// <summary>
			/// Each HAS_ key is paired by name with the value key after it, and both take the same
			/// index.
			/// </summary>
			internal const string HAS_QUALITY_N          = "has_quality.{0}";
			internal const string QUALITY_N              = "quality.{0}";
			internal const string ERROR                  = "error";
			internal const string HAS_MATCH_RESULT_N     = "has_match_result.{0}";
			internal const string MATCH_RESULT_N         = "match_result.{0}";
			internal const string HAS_MATCH_SCORE_N      = "has_match_score.{0}";
			internal const string MATCH_SCORE_N          = "match_score.{0}";
			/// <summary>
			/// Unindexed forms of the image and quality keys, with no ".{0}" suffix to format.
			/// </summary>
			internal const string IMAGE                  = "image";
			internal const string HAS_QUALITY            = "has_quality";
			internal const string QUALITY                = "quality";
			/// <summary>
			/// Two separate indexed score families, 1 and 2, each with its own HAS_ key, alongside
			/// the single MATCH_SCORE_N.
			/// </summary>
			internal const string HAS_MATCH_SCORE1_N     = "has_match_score1.{0}";
			internal const string MATCH_SCORE1_N         = "match_score1.{0}";
			internal const string HAS_MATCH_SCORE2_N     = "has_match_score2.{0}";
			internal const string MATCH_SCORE2_N         = "match_score2.{0}";
		}

		/// <summary>
		/// Reaction names; each value equals its constant name.
		/// </summary>
		internal static class Reacts {
			internal const string PEXT_FINGERPRINTS_GET_DATA        = "PEXT_FINGERPRINTS_GET_DATA";
			internal const string PEXT_FINGERPRINTS_CAPTURE         = "PEXT_FINGERPRINTS_CAPTURE";
			internal const string PEXT_FINGERPRINTS_VERIFICATION    = "PEXT_FINGERPRINTS_VERIFICATION";
			internal const string PEXT_FINGERPRINTS_AUTENTIFICATION = "PEXT_FINGERPRINTS_AUTENTIFICATION";
			internal const string PEXT_FINGERPRINTS_ACCESS_IN       = "PEXT_FINGERPRINTS_ACCESS_IN";
			internal const string PEXT_FINGERPRINTS_ACCESS_OUT      = "PEXT_FINGERPRINTS_ACCESS_OUT";
		}

		/// <summary>
		/// OPERATION_SESSION_GUID and COUNT repeat the strings in EventsParams, so changing one set
		/// without the other makes them differ.
		/// </summary>
		internal static class ReactsParams {
			internal const string OPERATION_SESSION_GUID = "operation_session_guid";
			internal const string PERSON_ID              = "person_id";
			internal const string QUALITY                = "quality";
			internal const string CAPTURE_MODE           = "capture_mode";
			internal const string COUNT                  = "count";
			/// <summary>
			/// string.Format(TEMPLATE1_N, 0) yields "template1.0"; the 1 and 2 families are indexed
			/// the same way.
			/// </summary>
			internal const string TEMPLATE1_N            = "template1.{0}";
			internal const string TEMPLATE2_N            = "template2.{0}";
		}
	}

    /// <summary>
    /// There are no explicit values, so members run from 0 (OneFinger) to 8 (OneRollFinger) in
    /// declaration order, and inserting or reordering members changes the integers.
    /// </summary>
    enum FingerprintIntellectCaptureMode:int {
        OneFinger,
        TwoFingers,
        TwoThumbFingers,
        LeftFourFingers,
        RightFourFingers,
        TenFingers,
        LeftPalm,
        RightPalm,
        OneRollFinger
    }

    /// <summary>
    /// Undefined is 0, the enum's default value; LeftThumb is 1 through RightLittleFinger at 10, by
    /// declaration order.
    /// </summary>
    enum FingerprintIntellectFingerTypes: int {
        Undefined,
        LeftThumb,
        LeftIndexFinger,
        LeftMiddleFinger,
        LeftRingFinder,
        LeftLittleFinger,
        RightThumb,
        RightIndexFinger,
        RightMiddleFinger,
        RightRingFinder,
        RightLittleFinger,
    }
}
