/*
 * Maps card numbers, written as 8-digit uppercase hex, to the users of an SprParser, behind a
 * process-wide instance. Initialize builds a new index from the parser's current users and
 * subscribes to OnUserDynamic so later user changes keep it updated. Instance throws until
 * Initialize has run. Only cards that pass checkCard are indexed.
 */
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.Utils
{
    internal class SprHexCardIndex
    {
        private static SprHexCardIndex _instance;
        private readonly SprParser _spr;
        private readonly ConcurrentDictionary<string, User> _index;

        internal static SprHexCardIndex Instance
        {
            get
            {
                if (_instance == null)
                    throw new InvalidOperationException($"{typeof(SprHexCardIndex).Name} instance is not initialized.");
                return _instance;
            }
        }

        internal static void Initialize(SprParser spr)
        {
            if (spr == null)
                throw new ArgumentNullException("spr");
            // Calling Initialize again with the same parser does nothing; a different parser
            // builds a fresh index.
            if (_instance != null && object.ReferenceEquals(_instance._spr, spr))
                return;

            var newInstance = new SprHexCardIndex(spr);
            newInstance.initialze();

            // Published only after the index is filled, so Instance never returns a half-built
            // index.
            _instance = newInstance;
        }

        private SprHexCardIndex(SprParser spr)
        {
            _spr = spr;
            _index = new ConcurrentDictionary<string, User>();
        }

        /// <summary>
        /// The key must match the stored form exactly: uppercase and zero-padded to 8 digits. A
        /// lowercase "000000ff" will not be found.
        /// </summary>
        internal bool TryFind(string hexCardNo, out User user) => _index.TryGetValue(hexCardNo, out user);

        private void initialze()
        {
            // Subscribing before the initial scan means changes that arrive during the loop are
            // also applied.
            _spr.OnUserDynamic += _spr_OnUserDynamic;
            foreach (var user in _spr.IntellectUsers.Values)
            {
                processUserCards(null, user);
            }
        }

        private void _spr_OnUserDynamic(object sender, DynamicArgs<User> e)
        {
            processUserCards(e.ObjOld, e.ObjNew);
        }

        private void processUserCards(User userOld, User userNew)
        {
            // Example: card code "255" becomes key "000000FF".
            var oldCards = userOld?.Cards.Where(checkCard).Select(c => uint.Parse(c.Code).ToString("X8")).ToList() ?? new List<string>();
            var newCards = userNew?.Cards.Where(checkCard).Select(c => uint.Parse(c.Code).ToString("X8")).ToList() ?? new List<string>();

            // Keys present in the old user but not the new one are removed, whichever user they
            // currently map to. When userNew is null, all of the old user's keys go. A key shared
            // by two users ends up mapped to whichever was processed last.
            foreach (var toRemove in oldCards.Where(oc => !newCards.Contains(oc)))
            {
                User garbage;
                _index.TryRemove(toRemove, out garbage);
            }
            foreach (var toAdd in newCards)
            {
                _index[toAdd] = userNew;
            }
        }

        /// <summary>
        /// Accepts a card only when its Facility is blank, not a uint, or zero, and its Code parses
        /// as a uint. Facility "12" is rejected, as is Code "4294967296", which overflows.
        /// </summary>
        private bool checkCard(User.Card card)
        {
            if (card != null)
            {
                uint facility;
                if (string.IsNullOrWhiteSpace(card.Facility) || !uint.TryParse(card.Facility, out facility) || facility == 0)
                {
                    uint code;
                    return uint.TryParse(card.Code, out code);
                }
            }

            return false;
        }
    }
}
