/*
 * Builds an Owner record for the key system from a user. After validation it resolves the user's
 * access levels to key IDs, creates one card access for each valid card and one pin access if a
 * pin is set, and fills name, contact and date fields from user parameters. Every access created
 * for a user grants the same deduplicated set of keys. Validation rules come from SprValidator,
 * and level and key lookups rely on the parsed level table and the key object tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using safekey.run.Intellect.Objects;
using safekey.run.Protocol.Impl;
using safekey.run.Utility;

using JaldeRen;

namespace safekey.run.Transport
{
    internal static class SprConverter
    {
        private const String CARD_ACCESS_NAME_FORMAT = "{0} code {1}-{2}";

        internal static Owner ConvertToOwner(User user, Boolean force)
        {
            // A null user, or without force a user lacking a card or pin or a usable level, yields
            // null instead of an Owner.
            if(!SprValidator.CheckUser(user, force))
            {
                return null;
            }

            List<String> levels = new List<String>();
            // Always-level users get every key, never-level users get none, and other users get
            // the keys of each active level that passes validation.
            if(user.IsAlwaysLevel)
            {
                levels.AddRange(ConvertToKeyIds(-1));
            }
            else if(!user.IsNeverLevel)
            {
                levels.AddRange(user.ActiveLevelIds.Where(SprValidator.CheckLevel)
                    .SelectMany(ConvertToKeyIds));
            }

            // Levels that share a key would list it twice; the set keeps one copy of each ID.
            var uniqueKeys = new HashSet<String>(levels);

            // The index counts only cards that passed CheckCard, so for a user with ID 7 the
            // second valid card is named with the suffix 'code 7-1'.
            List<Access> accesses = (user.Cards ?? Enumerable.Empty<User.Card>())
                .Where(SprValidator.CheckCard).Select((card, index) => ConvertToCardInfo(user, card, index))
                .ToList().Select(card => ConvertToCardAccess(card.Item2, card.Item1, uniqueKeys)).ToList();

            if(!String.IsNullOrWhiteSpace(user.PinCode))
            {
                accesses.Add(ConvertToPinAccess(user.PinCode, uniqueKeys));
            }

            // Fields are mapped as coded: LastName takes user.Name, FirstName takes the surname
            // parameter and MidName takes the patronymic.
            return new Owner
            {
                Id = user.Id,
                LastName = user.Name,
                MidName = user.GetUserParam("patronymic"),
                FirstName = user.GetUserParam("surname", " "),
                Address = user.GetUserParam("visit_reg"),
                Phone1 = user.GetUserParam("phone"),
                Phone2 = user.GetUserParam("teleph_work"),
                ExtrInfo1 = user.GetUserParam("email"),
                ExtrInfo2 = user.GetUserParam("safekey_company"),
                ExtrInfo3 = user.GetUserParam("safekey_division"),
                ExtrInfo4 = user.GetUserParam("safekey_any_info"),
                StartDate = user.Begin.ToSQLString(new DateTime(2020, 1, 1)),
                EndDate = user.Expired.ToSQLString(new DateTime(2060, 1, 1)),
                MaxLoginCount = user.GetUserParamAsInt("safekey_max_login"),
                MaxPickUpKeyCount = user.GetUserParamAsInt("safekey_max_pickup"),
                Accesses = accesses.ToArray()
            };
        }
        
        /// <summary>
        /// Resolves a level ID to key IDs. -1 collects every Key in the tree with a non-blank Id. A
        /// known level maps each valid access point to the first Key whose CoreId and CoreType
        /// match and drops points with no match. Any other ID, including -2, gives an empty list.
        /// </summary>
        internal static List<String> ConvertToKeyIds(Int32 id)
        {
            Level item;
            var intkeys = new List<Key>();
            // id == -1 - All levels;
            // id == -2 - No access;
            if(id == -1)
            {
                intkeys = Root.Instance.FindAllChildren<Key>(c => !String.IsNullOrWhiteSpace(c.Id), true);
            }
            else if(SprParser.Get().IntellectLevels.TryGetValue(id, out item))
            {
                intkeys = item.AccessPoints.Where(SprValidator.CheckAccessPoint).Select(p => Root.Instance.FindFirstChild<Key>(k => k.CoreId == p.Id && k.CoreType == p.Type, true)).Where(c => c != null).ToList();
            }
            return intkeys.Select(k => k.Id).ToList();
        }

        /// <summary>
        /// Card and pin accesses have the same shape and differ only in ID, name and type label.
        /// </summary>
        internal static Access ConvertToCardAccess(String card, String name, IEnumerable<String> keys)
        {
            return new Access()
            {
                Id = card,
                Name = name,
                Temporary = "No",
                Type = "Card",
                Keys = keys.Select(k => new KeyIdBase() { Id = k }).ToArray()
            };
        }

        internal static Access ConvertToPinAccess(String pin, IEnumerable<String> keys)
        {
            return new Access()
            {
                Id = pin,
                Name = "Pin",
                Temporary = "No",
                Type = "Access code",
                Keys = keys.Select(k => new KeyIdBase() { Id = k }).ToArray()
            };
        }

        internal static Tuple<String, String> ConvertToCardInfo(User user, User.Card card, Int32 index)
        {
            // The tuple holds the display name first and the card code second, which is why the
            // caller passes Item2 as the access ID.
            return new Tuple<String, String>(
                String.Format(CARD_ACCESS_NAME_FORMAT, user.ConvertToUserFullName(), user.Id, index),
                card.Code
            );
        }

        internal static String ConvertToUserFullName(this User user)
        {
            // Joins surname, patronymic and name with single spaces and skips blank parts, so a
            // user with no patronymic yields 'surname name'.
            return String.Join(" ", new[] 
            { 
                user.GetUserParam("surname"),
                user.GetUserParam("patronymic"),
                user.Name }.Where(part => !String.IsNullOrWhiteSpace(part)));
        }
    }
}
