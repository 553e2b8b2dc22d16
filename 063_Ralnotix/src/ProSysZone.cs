using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;



namespace Ralnotix
{

    /// <summary>
    /// Zone object: sends bypass reactions to the panel and keeps only the highest-priority zone
    /// state.
    /// </summary>
    [Intellect("RALNOTIX_PROSYSPLUS_ZONE")]
    class ProSysZone : ProSysTreeBase
    {
        protected override string StatusCmdFmt { get { return "ZSTT{0}"; } }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private enum Masking
        {
            Default = 0,
            FromTrouble = 1,
            FromTamper = 2
        }

        /// <summary>
        /// Read on every call, so a change to the "masking" parameter takes effect with no restart.
        /// A value outside 0..2 acts like Default.
        /// </summary>
        private Masking MaskingHandling => (Masking) DrarerexParams.GetParamAsInt32("masking");

        internal ProSysZone(Msg parms) : base(parms) { }



        protected override async Task OnReactAsync(Msg react)
        {
            switch (react.Action)
            {
                case "ZBYPAS":
                    await Panel.Transport.WriteAsync(react.Action, Number);
                    break;
            }
        }



        /// <summary>
        /// Groups in falling priority. "Y" beats even "ALARM", and the first group with any match
        /// replaces the whole state.
        /// </summary>
        private static readonly string[][] _stateGroupsByPriority =
        {
            new string[] { "Y" },
            new string[] { "ALARM", "T", "L" },
            new string[] { "O" },
            new string[] { "A" },
            new string[] { "R", "B", "C", "S" },
            new string[] { "H", "N", "DISARMED" }
        };



        protected override string statusToState(char status)
        {
            // 'R' or 'T' becomes MASKING, depending on the setting. MASKING is in no priority
            // group, so it only shows when no group matches.
            return status == 'R' && MaskingHandling == Masking.FromTrouble
                       || status == 'T' && MaskingHandling == Masking.FromTamper
                ? "MASKING"
                : base.statusToState(status);
        }

        private static readonly string[] _notArmedStates =
            { "A", "H", "N", "Y", "I" };

        /// <summary>
        /// If no group matches (MASKING alone, for one), the states are passed on as they are, as
        /// the partition does.
        /// </summary>
        protected override void onStateChanged(string[] oldState, string[] newState)
        {
            if (newState != null)
            {
                // Ищем самый приоритетный из тех состояний, что установлены для раздела
                // - получаем массивы только с теми элементами, которые содержат каждая группа ...
                // - ... в результате из тех массивов, длина которых больше 0 ...
                // - ... выбираем первый, приоритетнее которого других нет
                newState = _stateGroupsByPriority
                    .Select(g => newState.Intersect(g).ToArray())
                    .FirstOrDefault(sl => 0 < sl.Length) // поиск самого приоритетного элемента
                    ?? newState;
                // В любом случае, в результате возвращаем набор из одного, самого приоритетного элемента
            }
            base.onStateChanged(oldState, newState);
        }
    }
}
