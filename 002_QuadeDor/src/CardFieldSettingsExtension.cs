/*
 * Checks a text value typed for a card field against that field's settings and reports a localized
 * error message through an out parameter. ValidateValue rejects blank input, then picks exactly
 * one private validator by settings.Mode; unknown modes throw. Each validator sets error to an
 * empty string on success. Min and Max mean different things per mode: inclusive numeric bounds,
 * string length bounds, byte-count bounds, or the exact expected number in FixedDigital mode.
 * Pattern holds either a regular expression or the exact expected text.
 */
using System;
using System.Text.RegularExpressions;
using QuadeDor.StorageObjects;

namespace QuadeDor
{
	public static class CardFieldSettingsExtension
	{
        #region Validators for different modes
        /// <summary>
        /// Parses with decimal.TryParse using the current culture, then applies Min and Max as
        /// inclusive bounds; with Min 1 and Max 10, "10" passes and "10.5" fails the Max check.
        /// </summary>
        private static bool validateDigital(this CardFieldSettings settings, string value, out string error)
        {
            error = string.Empty;
            decimal numValue;
            if (!decimal.TryParse(value, out numValue))
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtAnyDigitWrong;
                return false;
            }
            if (numValue < settings.Min)
            {
                error = string.Format(account_manager_run.Properties.Resources.GUICardsFmtDigitLimitMinFmt,
                    settings.Min);
                return false;
            }
            if (numValue > settings.Max)
            {
                error = string.Format(account_manager_run.Properties.Resources.GUICardsFmtDigitLimitMaxFmt, 
                    settings.Max);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the parsed number with Min only, and decimal equality ignores trailing zeros,
        /// so with Min 5 both "5" and "5.0" match.
        /// </summary>
        private static bool validateFixedDigital(this CardFieldSettings settings, string value, out string error)
        {
            error = string.Empty;
            decimal numValue;
            if (!decimal.TryParse(value, out numValue))
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtAnyDigitWrong;
                return false;
            }
            if (numValue != settings.Min)
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtFDigitMismatch;
                return false;
            }
            return true;
        }

        private static bool validateRegex(this CardFieldSettings settings, string value, out string error)
        {
            // The pattern is built on every call, and Match searches anywhere in the value unless
            // the pattern is anchored, so "\d+" accepts "ab12".
            var match = new Regex(settings.Pattern).Match(value);
            error = match.Success ? string.Empty : account_manager_run.Properties.Resources.GUICardsFmtRegexPatternMismatch;
            return match.Success;
        }

        /// <summary>
        /// Applies Min and Max as inclusive bounds on the character count; both error messages show
        /// the actual length beside the limit.
        /// </summary>
        private static bool validateString(this CardFieldSettings settings, string value, out string error)
        {
            error = string.Empty;
            if (value.Length < settings.Min)
            {
                error = string.Format(account_manager_run.Properties.Resources.GUICardsFmtStringLimitMinFmt,
                    value.Length, settings.Min);
                return false;
            }
            if (value.Length > settings.Max)
            {
                error = string.Format(account_manager_run.Properties.Resources.GUICardsFmtStringLimitMaxFmt,
                    value.Length, settings.Max);
                return false;
            }
            return true;
        }

        private static bool validateFixedChar(this CardFieldSettings settings, string value, out string error)
        {
            error = string.Empty;
            // String inequality here is ordinal and case-sensitive, so the value must equal
            // Pattern character for character.
            if (value != settings.Pattern)
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtFCharMismatch;
                return false;
            }
            return true;
        }

        private static bool validateHEX(this CardFieldSettings settings, string value, out string error)
        {
            error = string.Empty;
            // Sixteen hex digits are the most a 64-bit ulong can hold, so longer input is rejected
            // before parsing.
            if (value.Length > 16)
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtHEXTooLong;
                return false;
            }
            ulong number;
            // HexNumber allows hex digits with surrounding whitespace but no "0x" prefix or sign.
            if (!ulong.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out number))
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtHEXWrong;
                return false;
            }
            // Counts significant bytes by shifting right 8 bits until zero: "1A2B" gives 2, "00FF"
            // gives 1 because leading zeros do not count, and "0" gives 0.
            int byteCapacity = 0;
            while (number > 0)
            {
                ++byteCapacity;
                number >>= 8;
            }
            if (byteCapacity < settings.Min)
            {
                error = string.Format(account_manager_run.Properties.Resources.GUICardsFmtHEXLimitMinFmt,
                    byteCapacity, settings.Min);
                return false;
            }
            if (byteCapacity > settings.Max)
            {
                error = string.Format(account_manager_run.Properties.Resources.GUICardsFmtHEXLimitMaxFmt,
                    byteCapacity, settings.Max);
                return false;
            }
            return true;
        }
        #endregion

        internal static bool ValidateValue(this CardFieldSettings settings, string value, out string error)
        {
            // This check means every validator receives a non-null, non-blank string, so reading
            // value.Length is safe.
            if (string.IsNullOrWhiteSpace(value))
            {
                error = account_manager_run.Properties.Resources.GUICardsFmtAnyEmpty;
                return false;
            }
            switch (settings.Mode)
            {
                case CardFieldModes.FixedChar: return settings.validateFixedChar(value, out error);
                case CardFieldModes.FixedDigital: return settings.validateFixedDigital(value, out error);
                case CardFieldModes.Digital: return settings.validateDigital(value, out error);
                case CardFieldModes.HEX: return settings.validateHEX(value, out error);
                case CardFieldModes.String: return settings.validateString(value, out error);
                case CardFieldModes.RegexPattern: return settings.validateRegex(value, out error);
                default: throw new InvalidOperationException("Unexpected Field mode!");
            }
        }
	}
}
