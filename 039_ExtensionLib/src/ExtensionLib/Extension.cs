/*
 * Defines the shared vocabulary of the extension: enums that describe a fingerprint template and
 * string constants naming the event actions, parameters and reactions exchanged with the core
 * connector. MainExtentionForm sends and matches GET_PERSON_FINGERS from ExtEvents. Template
 * stores the enums, so their numeric values become part of the serialized fingerprint data.
 */
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using System.Windows.Forms;

namespace ExtensionLib
{
    /// <summary>
    /// Values run 1 to 10 from the left little finger to the right little finger, the same numbers
    /// that Utils.GetNumberFinger returns for a selected combo box item.
    /// </summary>
    public enum Finger
    {
        LeftLittle = 1,
        LeftRing,
        LeftMiddle,
        LeftIndex,
        LeftThumb,
        RightThumb,
        RightIndex,
        RightMiddle,
        RightRing,
        RightLittle,
    };

    public enum Bio_status
    {
        safe = 0x00,
        amputated = 0x01,
        bandaged = 0x02,
    };

    /// <summary>
    /// Only no_bio_template is pinned, to -1; every later member counts up from 0, so pkcompv2 is 0
    /// and face_v3 is 20. Inserting or reordering members shifts the integers that are stored for
    /// existing templates.
    /// </summary>
    public enum Bio_template_type
    {
        no_bio_template = -1,
        pkcompv2,
        pkmat,
        ansi378_2004,
        iso19794_2_fmc_cs,
        iso19794_2_fmc_ns,
        iso19794_2_fmr,
        iso19794_2_fmc_cs_aa,
        minex_a,
        din_v66400_cs,
        din_v66400_cs_aa,
        multimodal,
        bioscrypt,
        pklite,
        ansi378_2009,
        iso19794_2_fmr_2011,
        face_v1,
        epklite,
        face_v2,
        face_v1_light_comp,
        face_v2_light_comp,
        face_v3,
    };

    /// <summary>
    /// GET_PERSON_FINGERS serves as both the action sent to request a person's templates and the
    /// action matched when the reply comes back.
    /// </summary>
    static class ExtEvents
    {
        internal const string START_CAPTURE     = "START_CAPTURE";
        internal const string SECOND_CAPTURE    = "SECOND_CAPTURE";
        internal const string GET_CAPTURE_RESULT= "GET_CAPTURE_RESULT";
        internal const string GET_PERSON_FINGERS= "GET_PERSON_FINGERS";
    }

    static class ExtParams
    {
        internal const string MORPHOLITE_FINGERPRINT    = "morpholite_fingerprint";
        internal const string QUALITY                   = "quality";

        internal const string RESULT                    = "result";
        internal const string RESULT_DESCRIPTION        = "result_description";

        internal const string FIRST_TEMPLATE            = "first_template";
        internal const string SECOND_TEMPLATE           = "second_template";
        internal const string THIRD_TEMPLATE            = "third_template";
        /// <summary>
        /// MainExtentionForm reads this same key as the literal "fingerprints_data" from the
        /// GET_PERSON_FINGERS reply.
        /// </summary>
        internal const string FINGERPRINTS_DATA         = "fingerprints_data";
        internal const string COUNT_FINGERPRINT         = "count_fingerprint";
        internal const string FIRST_FINGERPRINT         = "first_fingerprint";
    }

    static class ExtReacts
    {
        internal const string CAPTURE_DONE              = "CAPTURE_DONE";
        internal const string CAPTURE_RESULT            = "CAPTURE_RESULT";
        internal const string GET_PERSON_FINGERS        = "GET_PERSON_FINGERS";
        internal const string CAPTURE_FAILED            = "CAPTURE_FAILED";
    }
}
