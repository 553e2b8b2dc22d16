/*
 * Adds a biometric enrolment step to a host person-editing flow. ExtentionMain reports which
 * reader types it handles. ProcessExtension picks a face or palm-vein dialog by the reader's core
 * type, hands it a string stored earlier in the parameter dictionary, and on OK writes the new
 * data and its count back into that dictionary. PVSWrapper binds palmveinsdk5.dll through
 * P/Invoke, with enums for errors, parameters and scanner messages and helpers that allocate
 * unmanaged buffers for enrolment, candidate search and parameter setting and free them before
 * returning. None of these helpers creates the SDK handle; pbpvssdk5_init_library returns it
 * through its out parameter.
 */
using ArmyDefender;
using DebugForm;
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ExtensionLib
{
    /// <summary>
    /// Exposes fixed metadata through the interface properties and does all its work in
    /// ProcessExtension; it keeps no state between calls.
    /// </summary>
    public class ExtentionMain : AM.Extension.Infrastructure.IPersonExtension
    {
        /// <summary>
        /// Always false, for every caller; the class itself never reads this flag.
        /// </summary>
        public bool OnlyForExistedUsers
        {
            get { return false; }
        }

        public string VisibleName
        {
            get { return "Torlarel Biometrics"; }
        }

        /// <summary>
        /// A new set is built on every read, so a caller that changes the set it gets does not
        /// affect later reads. BSVEINS and BSVEINS_QUASAR are also the two values that
        /// ProcessExtension branches on.
        /// </summary>
        public HashSet<string> SuitableReaders 
        {
            get { return new HashSet<string> { "BSVEINS_WTC", "BSVEINS_PALM_SCANNER", "BSVEINS_QUASAR", "BSVEINS", 
                                               "BSVEINS_PALM_JET", "BSVEINS_PALM_JET_2", "BSVEINS_AIR_PALM", "TORLAREL_AIRPALM" }; }
        }

        public System.Drawing.Image ExtensionImage
        {
            get { return Properties.Resources.ext_img_finger; }
        }

        /// <summary>
        /// Returns true for any reader type; the argument is not examined.
        /// </summary>
        public bool IsNotifySessionStatus(string readerType)
        {
            return true;
        }

        /// <summary>
        /// Returns true only when a dialog closes with OK, after storing its data and count under
        /// the reader's keys; on any other dialog result the dictionary is left as it was and false
        /// is returned. Example: a BSVEINS_PALM_JET reader opens the palm-vein dialog with the
        /// palm_veins value and, on OK, fills palm_veins and palm_veins_info.
        /// </summary>
        public bool ProcessExtension(AM.Extension.Infrastructure.IExtensionData extentionData, ref Dictionary<string, object> extentionParams)
        {
            // Runs on every call, before either dialog is created, with the type of this
            // assembly's resource class.
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Properties.Resources));

            Utility.EnableDumpCollector();

            // Stays null when the key is missing or its value is not a string, because the as
            // operator yields null on a type mismatch; the dialog is then given null.
            string person_photo_blob = null;

            if (extentionParams.ContainsKey("palm_veins"))
            {
                person_photo_blob = extentionParams["palm_veins"] as string;
            }

            string bsteq_photo_blob = null;

            if (extentionParams.ContainsKey("torlarel_face"))
            {
                bsteq_photo_blob = extentionParams["torlarel_face"] as string;
            }
            // A BSVEINS reader gets the face dialog and its results always go under the
            // torlarel_face keys.
            if (extentionData.CoreConnector.ReaderCoreType == "BSVEINS")
            {
                TemplateFromPhotoForm mainForm = new TemplateFromPhotoForm(extentionData, bsteq_photo_blob);
                if (mainForm.ShowDialog() == DialogResult.OK)
                {
                    // Both getters are read only after OK, and their results overwrite any earlier
                    // values under these keys.
                    extentionParams["torlarel_face"] = mainForm.GetPersonBiometricsData();
                    extentionParams["torlarel_face_info"] = mainForm.GetPersonBiometricsCount();
                    return true;
                }
            }
            else
            {
                // Every other reader gets the palm-vein dialog, fed with the stored data from the
                // same keys its results are saved under.
                Extension.MainExtentionForm mainForm = new Extension.MainExtentionForm(extentionData,
                    extentionData.CoreConnector.ReaderCoreType == "BSVEINS_QUASAR" ? bsteq_photo_blob : person_photo_blob);
                if (mainForm.ShowDialog() == DialogResult.OK)
                {
                    // This key choice has to mirror the blob choice made when the dialog was
                    // built, or a reader would be seeded from one entry and save to another.
                    if (extentionData.CoreConnector.ReaderCoreType == "BSVEINS_QUASAR")
                    {
                        extentionParams["torlarel_face"] = mainForm.GetPersonBiometricsData();
                        extentionParams["torlarel_face_info"] = mainForm.GetPersonBiometricsCount();
                    }
                    else
                    {
                        extentionParams["palm_veins"] = mainForm.GetPersonBiometricsData();
                        extentionParams["palm_veins_info"] = mainForm.GetPersonBiometricsCount();
                    }
                    return true;
                }
            }
            // Reached when the chosen dialog returns anything but OK.
            return false;
        }
    }

    /// <summary>
    /// Static P/Invoke layer over palmveinsdk5.dll; every import uses the Cdecl convention, and
    /// most take the handle that pbpvssdk5_init_library returns.
    /// </summary>
    internal class PVSWrapper
    {
        #region PVS_SDK
        /// <summary>
        /// Return type of the imports declared as Errors; codes 1 and 2 have no name here, so
        /// casting them gives unnamed enum values.
        /// </summary>
        internal enum Errors
        {
            OK = 0,
            ALREADY_OPENED = 3,
            DEVICE_NOT_FOUND = 4,
            SCANNER_ERROR = 5,
            DEVICE_NOT_OPENED = 6,
            MEM = 7,
            NOT_SUPPORTED = 8,
            NOT_FOUND = 9,
            BUSY = 10,
            ENROLL_FAILED = 11,
            INVALID_ARGUMENT = 12,
            DEVICE_UNPLUGGED = 13,
            CANCELED = 14,
            INIT_LIBRARY_ERROR = 15,
        }

        /// <summary>
        /// Members take the implicit values 0 to 5, in order from HIGHEST to LOWEST2.
        /// </summary>
        internal enum MatchLevel
        {
            HIGHEST,
            HIGH,
            NORMAL,
            LOW,
            LOWEST,
            LOWEST2,
        }

        /// <summary>
        /// Identifiers passed as int to pbpvssdk5_set_parameter through SetParameter; 16, 32 and 64
        /// are each a single bit.
        /// </summary>
        internal enum Parameters
        {
            ENROLL_TRY_COUNT = 1,   // Количество попыток энроллинга
            MATCHING_LEVEL = 2,     // Уровень сравнения (HIGHEST - HIGH - NORMAL - LOW - LOWEST - LOWEST2)
            USE_PRESELECT_MATCH = 16,
            USE_ANTIFAKE = 32,
            TEMPLATE_QUALITY = 64,
        }

        /// <summary>
        /// NoHands is 4096 (1 &lt;&lt; 12) and each later member counts up by one, so BadImage is
        /// 4097 and ModeNoStand, forty places on, is 4136.
        /// </summary>
        internal enum PalmMessage
        {
            Unknown = 0,
            NoHands = 1 << 12,
            BadImage,
            DontMove,
            LessInfo,
            PalmMoveRight,
            PalmMoveLeft,
            PalmMoveDown,
            PalmMoveUp,
            PalmMoveFar,
            PalmMoveNear,
            Capturing,
            PalmRound,
            PalmPitchUp,
            PalmPitchDown,
            PalmRollLeft,
            PalmRollRight,
            PalmYawRight,
            PalmYawLeft,
            PhaseEnd,
            Finished,
            EnrollError,
            SenseError,
            MatchError,
            EnrollCancelled,
            SenseCancelled,
            MatchCancelled,
            CaptureError,
            CaptureCancelled,
            PalmMoveUpLeft,
            PalmMoveUpRight,
            PalmMoveDownLeft,
            PalmMoveDownRight,
            PalmThumbConnected,
            PalmTurn,
            LowQuality,
            UnsetYourHand,
            WrongPalm,
            LiftPalmOverStand,
            MoveUpCheckError,
            ModeUseStand,
            ModeNoStand
        }

        internal enum PalmTypes
        {
            Undefined,
            PalmLeft,
            PalmRight
        }

        /// <summary>
        /// Managed copy of a template: data is a byte array whose length enroll sets to size,
        /// filled from the unmanaged buffer.
        /// </summary>
        internal struct BSSDK_TEMPLATE_DATA
        {
            internal uint id;       // template id
            internal uint user_id;  // id of user
            internal int size;      // template size
            internal int quality;   // quality of template
            internal byte[] data;   // template data
        };

        /// <summary>
        /// Sequential layout mirrors the native struct passed by ref; data points to unmanaged
        /// memory that the caller allocates and frees, as enroll does with AllocHGlobal and
        /// FreeHGlobal.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TemplateDataPrivate
        {
            public uint id;       // template id
            public uint user_id;  // id of user
            public int size;      // template size
            public int quality;   // quality of template
            public IntPtr data;   // template data
        };

        /// <summary>
        /// Element layout of the candidate buffer that Identify allocates; Marshal.SizeOf of this
        /// struct sets the byte size of each of the five slots.
        /// </summary>
        internal struct IdentifyCandidate
        {
            internal int index;
            internal Int32 distance;
        }

        /// <summary>
        /// A delegate handed to native code must stay referenced on the managed side for as long as
        /// the SDK may call it, or the garbage collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void torlarelsdk5_image_callback_func(IntPtr ctx, IntPtr ptr, UInt32 length);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void torlarelsdk5_state_callback_func(IntPtr ctx, UInt32 message);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Errors pbpvssdk5_init_library(out IntPtr handle);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Errors pbpvssdk5_init_scanners(IntPtr handle);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Errors pbpvssdk5_uninit(out IntPtr handle);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pbpvssdk5_image_width(IntPtr handle);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pbpvssdk5_image_height(IntPtr handle);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pbpvssdk5_template_size();

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pbpvssdk5_set_image_callback(IntPtr handle, IntPtr ctx, [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk5_image_callback_func callback);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pbpvssdk5_set_state_callback(IntPtr handle, IntPtr ctx, [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk5_state_callback_func callback);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Errors pbpvssdk5_cancel(IntPtr handle);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pbpvssdk5_enroll(IntPtr handle, IntPtr templ);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pbpvssdk5_enroll_palm(IntPtr handle, ref TemplateDataPrivate t);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int pbpvssdk5_identify(IntPtr handle, ref TemplateDataPrivate t, ref TemplateDataPrivate templs, int templs_size, ref int index);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pbpvssdk5_identify_dist(IntPtr handle, ref TemplateDataPrivate t, ref TemplateDataPrivate templs, int templs_size, ref int index, ref int distance);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int pbpvssdk5_identify_candidates(IntPtr handle, ref TemplateDataPrivate t, ref TemplateDataPrivate templs, int templs_size, IntPtr candidates, int max_count, ref int count);

        [DllImport("palmveinsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Errors pbpvssdk5_set_parameter(IntPtr handle, int id, IntPtr value);

        /// <summary>
        /// Allocates a buffer of pbpvssdk5_template_size bytes, lets pbpvssdk5_enroll_palm fill it,
        /// and on a zero return copies the bytes and the quality into templ; id and user_id are not
        /// copied. The finally block frees the buffer on every path. If the native call throws, ret
        /// keeps SCANNER_ERROR (5) and templ is untouched. For example, a template size of 1024
        /// gives templ.data a new 1024-byte array.
        /// </summary>
        internal static int enroll(IntPtr handle, ref BSSDK_TEMPLATE_DATA templ)
        {
            int t_len = pbpvssdk5_template_size();

            TemplateDataPrivate templ_t = new TemplateDataPrivate();
            templ_t.size = t_len;
            templ_t.data = Marshal.AllocHGlobal(t_len);

            int ret = (int)Errors.SCANNER_ERROR;

            try
            {
                ret = pbpvssdk5_enroll_palm(handle, ref templ_t);
                if (ret == 0)
                {
                    templ.quality = templ_t.quality;
                    templ.size = t_len;
                    templ.data = new byte[t_len];
                    Marshal.Copy(templ_t.data, templ.data, 0, t_len);
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.WriteLine("palm scanner 'palm catch'...");
            }
            finally
            {
                Marshal.FreeHGlobal(templ_t.data);
            }
            return ret;
        }
        /// <summary>
        /// Returns false at once for an empty array. Because TemplateDataPrivate is blittable,
        /// passing the first element by ref lets the native side read the whole array in place. Up
        /// to five candidates are requested into a buffer of five IdentifyCandidate slots, which is
        /// freed straight after the call. Only count decides the result: true when it ends above
        /// zero.
        /// </summary>
        internal static bool Identify(IntPtr handle, ref TemplateDataPrivate source, TemplateDataPrivate[] templates)
        {
            if (templates.Length == 0)
            {
                return false;
            }

            int count = 0;
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PVSWrapper.IdentifyCandidate)) * 5);
            pbpvssdk5_identify_candidates(handle, ref source, ref templates[0], templates.Length, p, 5, ref count);
            Marshal.FreeHGlobal(p);

            return count > 0;
        }

        /// <summary>
        /// Copies value into a new 4-byte unmanaged block and passes its address, so the SDK reads
        /// the value by pointer; the block is freed before the SDK's error code is returned.
        /// Example: SetParameter(h, Parameters.MATCHING_LEVEL, (int)MatchLevel.NORMAL) passes id 2
        /// and a pointer to the value 2.
        /// </summary>
        internal static Errors SetParameter(IntPtr handle, Parameters parameter, int value)
        {
            IntPtr v = Marshal.AllocHGlobal(4);
            Marshal.Copy(new int[] { value }, 0, v, 1);

            Errors e = pbpvssdk5_set_parameter(handle, (int)parameter, v);
            Marshal.FreeHGlobal(v);

            return e;
        }
        #endregion
    }
}
