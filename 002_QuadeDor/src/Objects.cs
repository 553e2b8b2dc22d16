/*
 * Holds settings parsed from core configuration messages. Each class applies a message in its
 * constructor and again in Update, and each apply sets every property anew from the given message.
 */
using System;
using QuadeDor.StorageObjects;

namespace QuadeDor
{
    class PINMaskSettings
    {
        internal MaskModes MaskMode { get; private set; }
        
        private void applyConfiguration(DRAREREX.Misc.Msg msg)
        {
            var maskMode = msg.GetParamAsInt32("pin_mask");

            // A pin_mask value that is not defined in MaskModes falls back to NoMask.
            MaskMode = Enum.IsDefined(typeof(MaskModes), maskMode) ? (MaskModes)maskMode : MaskModes.NoMask;
        }

        internal PINMaskSettings(DRAREREX.Misc.Msg msg)
        {
            applyConfiguration(msg);
        }

        internal void Update(DRAREREX.Misc.Msg msg)
        {
            applyConfiguration(msg);
        }
    }
        
    sealed class DuplicationSettings
    {
        internal enum FIOCriterions
        {
            NotUnique = 0,
            NameSurname,
            NameSurnamePatronymic
        }

        internal FIOCriterions FIOCriterion { get; private set; }
        internal bool AutoNumberIsUnique { get; private set; }
        internal bool ExternalIDIsUnique { get; private set; }
        internal bool PINIsUnique { get; private set; }
        internal bool EmailIsUnique { get; private set; }

        internal bool APInALUnique { get; private set; }

        private void applyConfiguration(DRAREREX.Misc.Msg msg)
        {
            FIOCriterions fioCriterion;
            // Enum.TryParse accepts names or numbers, so "2" gives NameSurnamePatronymic. An
            // unparsable value gives NotUnique.
            if (!Enum.TryParse(msg.GetParam("users_duplicate_crit"), out fioCriterion))
            {
                fioCriterion = FIOCriterions.NotUnique;
            }
            FIOCriterion = fioCriterion;

            // Each flag is true only for the exact string "1"; anything else, such as "true",
            // gives false.
            AutoNumberIsUnique = msg.GetParam("auto_number_dupl") == "1";
            ExternalIDIsUnique = msg.GetParam("external_id_dupl") == "1";
            PINIsUnique = msg.GetParam("pin_dupl") == "1";
            EmailIsUnique = msg.GetParam("email_dupl") == "1";
            APInALUnique = msg.GetParam("apinal_dupl") == "1";
        }

        internal DuplicationSettings(DRAREREX.Misc.Msg msg)
        {
            applyConfiguration(msg);
        }

        internal void Update(DRAREREX.Misc.Msg msg)
        {
            applyConfiguration(msg);
        }
    }
}
