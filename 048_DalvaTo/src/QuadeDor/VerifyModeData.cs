/*
 * Parses a verification mode string such as "cardorfp" into an ordered list of (element, operator)
 * pairs. Each operator links its element to the next one, and the last element carries Eof. Apart
 * from Default, TryParse is the only way to build a value. Equality and hashing look only at that
 * list, not at the original text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuadeDor
{
    /*
      0x00 - Карта               | Card (swipecard)
      0x01 - Пароль              | Password (passwd, pw)
      0x02 - Табельный номер     | Employee (employeeno)
      0x03 - Отпечаток           | Fingerprint (fp, fingerprint)
      0x04 - Лицо                | Face (face)
  */
    internal sealed class VerifyModeData
    {
        internal enum VerifyElements
        {
            Card = 0x00,
            Password = 0x01,
            Employee = 0x02,
            Fingerprint = 0x03,
            Face = 0x04
        }

        internal enum VerifyOperators
        {
            Or = 0x00,
            And = 0x01,
            Eof = 0x02
        }

        /// <summary>
        /// TryParse always yields at least one pair, so only Default has an empty list; its
        /// ToString gives an empty string.
        /// </summary>
        internal static readonly VerifyModeData Default = new VerifyModeData(string.Empty,
            Enumerable.Empty<Tuple<VerifyElements, VerifyOperators>>());

        internal readonly string NativeString;
        internal readonly IReadOnlyList<Tuple<VerifyElements, VerifyOperators>> _sync;

        /// <summary>
        /// The whole lowercased string must match, with no spaces: one mode name, then any number
        /// of or/and followed by a mode name. Each repeat adds one capture to both sep and mode2,
        /// keeping them paired by index.
        /// </summary>
        private static readonly Regex _modeRegex = new Regex("^(?<mode>swipecard|card|face|employeeno|fingerprint|fp|password|passwd|pw)((?<sep>or|and)(?<mode2>swipecard|card|face|employeeno|fingerprint|fp|password|passwd|pw))*$");

        private VerifyModeData(string nativeString, IEnumerable<Tuple<VerifyElements, VerifyOperators>> sync)
        {
            NativeString = nativeString;
            _sync = sync.ToList();
        }

        public override string ToString()
        {
            // For [(Card, And), (Fingerprint, Eof)] this gives "Card And Fingerprint".
            return string.Join(" ", _sync.Select(s => s.Item2 != VerifyOperators.Eof ? $"{s.Item1} {s.Item2}" : $"{s.Item1}"));
        }

        private static VerifyElements getVerifyMode(string source)
        {
            switch (source)
            {
                case "card":
                case "swipecard":
                    return VerifyElements.Card;
                case "face":
                    return VerifyElements.Face;
                case "employeeno":
                    return VerifyElements.Employee;
                case "fp":
                case "fingerprint":
                    return VerifyElements.Fingerprint;
                case "pw":
                case "passwd":
                case "password":
                    return VerifyElements.Password;
                default:
                    throw new InvalidOperationException($"hik: unexpected verify mode: {source}");
            }
        }

        private static VerifyOperators getVerifyOperator(string source)
        {
            switch (source)
            {
                case "or":
                    return VerifyOperators.Or;
                case "and":
                    return VerifyOperators.And;
                default:
                    throw new InvalidOperationException($"hik: unexpected verify operator: {source}");
            }
        }

        internal static bool TryParse(string source, out VerifyModeData result)
        {
            result = null;
            if (string.IsNullOrEmpty(source))
                return false;

            // Worked example: "CardAndFP" lowercases to "cardandfp", so mode captures "card", sep
            // captures "and" and mode2 captures "fp", giving [(Card, And), (Fingerprint, Eof)].
            // NativeString keeps the original "CardAndFP".
            var match = _modeRegex.Match(source.ToLower());
            if (!match.Success)
                return false;

            var elems = new List<VerifyElements> { getVerifyMode(match.Groups["mode"].Value) };
            var operators = new List<VerifyOperators>();

            for (var i = 0; i < match.Groups["mode2"].Captures.Count; ++i)
            {
                operators.Add(getVerifyOperator(match.Groups["sep"].Captures[i].Value));
                elems.Add(getVerifyMode(match.Groups["mode2"].Captures[i].Value));
            }

            // Eof closes the list, so each element is paired with exactly one operator.
            operators.Add(VerifyOperators.Eof);
            if (elems.Count != operators.Count)
                return false;

            result = new VerifyModeData(source,
                Enumerable.Range(0, elems.Count).Select(i => Tuple.Create(elems[i], operators[i])));

            return true;
        }

        public override bool Equals(object obj)
        {
            // "swipecard" and "card" parse to the same list, so their instances compare equal even
            // though their NativeString values differ.
            return !ReferenceEquals(obj, null) && obj is VerifyModeData && (obj as VerifyModeData)._sync.SequenceEqual(_sync);
        }

        public override int GetHashCode()
        {
            // Each tuple's hash is combined in order with seed 17 and factor 31, matching the
            // ordered comparison in Equals.
            return _sync.Aggregate(17, (hash, s) => hash * 31 + s.GetHashCode());
        }
    }
}
