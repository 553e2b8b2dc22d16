/*
 * Accepts or rejects a user according to whether the user has cards, fingerprint data, both or
 * neither, as the write option chosen at construction requires.
 */
using System.Collections.Generic;
using QuadeDor.suprema_run.Devices;
using JaldeRen;

namespace QuadeDor.suprema_run.SprHelper.UserFilters
{
    internal class CardTemplateUserFilter : IUserFilter
    {
        private WriteUserOption _writeUserOption;

        public CardTemplateUserFilter(WriteUserOption writeUserOption)
        {
            _writeUserOption = writeUserOption;
        }

        /// <summary>
        /// Returns true unless the selected option's rule fails. A null or empty fingerprints
        /// string counts as no templates, and an option outside the listed values rejects every
        /// user.
        /// </summary>
        public bool IsValid(User user, string fingerprints, List<SupremaDevice> deviceColelction)
        {
            switch (_writeUserOption)
            {
                // Fails only when the user has neither a card nor fingerprint data.
                case WriteUserOption.CardOrTemplates:
                    if (user.Cards.Count == 0 && string.IsNullOrEmpty(fingerprints))
                    {
                        return false;
                    }
                    break;
                case WriteUserOption.Card:
                    if (user.Cards.Count == 0)
                    {
                        return false;
                    }
                    break;
                case WriteUserOption.Templates:
                    if (string.IsNullOrEmpty(fingerprints))
                    {
                        return false;
                    }
                    break;
                // The Only options also require the other kind to be absent: a user with one card
                // and fingerprint data fails both OnlyCard and OnlyTemplates but passes
                // CardAndTemplates.
                case WriteUserOption.OnlyCard:
                    if (user.Cards.Count == 0 || !string.IsNullOrEmpty(fingerprints))
                    {
                        return false;
                    }
                    break;
                case WriteUserOption.OnlyTemplates:
                    if (string.IsNullOrEmpty(fingerprints) || user.Cards.Count > 0)
                    {
                        return false;
                    }
                    break;
                case WriteUserOption.CardAndTemplates:
                    if (user.Cards.Count == 0 || string.IsNullOrEmpty(fingerprints))
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
