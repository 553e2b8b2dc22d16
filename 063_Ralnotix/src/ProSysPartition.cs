using System.Linq;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;



namespace Ralnotix
{

    /// <summary>
    /// Partition object: forwards arm and disarm reactions to the panel by number and collapses the
    /// panel status into one top-priority state.
    /// </summary>
    [Intellect("RALNOTIX_PROSYSPLUS_PARTITION")]
    class ProSysPartition : ProSysTreeBase
    {
        protected override string StatusCmdFmt { get { return "PSTT{0}"; } }

        internal ProSysPartition(Msg parms) : base(parms) { }



        protected override async Task OnReactAsync(Msg react)
        {
            switch (react.Action)
            {
                case "ARMP":
                case "STAYP":
                case "DISARMP":
                case "GARM1":
                case "GARM2":
                case "GARM3":
                case "GARM4":
                    // The reaction name is sent unchanged as the panel command, so these case
                    // labels must match the panel's command names.
                    await Panel.Transport.WriteAsync(react.Action, Number);
                    break;
            }
        }

        /// <summary>
        /// Earlier groups win. For {"A","R"} the result is ["A"], because "A" sits before "R". If
        /// several states in one group are set, all of them stay.
        /// </summary>
        private static readonly string[][] _stateGroupsByPriority =
        {
            new string[] { "ALARM", "D", "C", "F", "P", "M" },
            new string[] { "T" },
            new string[] { "O", "S", "N" },
            new string[] { "A" },
            new string[] { "1", "2", "3", "4" },
            new string[] { "H" },
            new string[] { "R", "NOT_READY" }
        };



        protected override void onStateChanged(string[] oldState, string[] newState)
        {
            if (newState != null)
            {
                // Works on a copy so the array from the caller is left as it was.
                var state = newState.ToList();
                // Удаляем признак 'E'
                if (!state.Remove("E"))
                {
                    // 'E' here means the partition exists. If it is missing, NOT_EXIST is added,
                    // and since that is in no group it only shows when no group matches.
                    state.Add("NOT_EXIST");
                }
                // Если возможные 'шинковки' отсутствуют, добавляем явное указание, что раздел НЕ готов к постановке
                if (!state.Contains("R") && !state.Contains("NOT_EXIST"))
                {
                    // Without 'R' on an existing partition, NOT_READY is added. It is in the last
                    // group, so it appears only when nothing higher is set.
                    state.Add("NOT_READY");
                }
                // Ищем самый приоритетный из тех состояний, что установлены для раздела
                // - получаем массивы только с теми элементами, которые содержат каждая группа ...
                // - ... в результате из тех массивов, длина которых больше 0 ...
                // - ... выбираем первый, приоритетнее которого других нет
                newState = (_stateGroupsByPriority
                    .Select(g => state.Intersect(g).ToList())
                    .FirstOrDefault(sl => sl.Count > 0) // поиск самого приоритетного элемента
                    ?? state) // если ничего не найдено, работаем с исходными данными
                    .ToArray();
            }
            // If no group matches, the whole edited list is passed on, so it is never null or
            // empty unless the input was empty.
            base.onStateChanged(oldState, newState);
        }
    }
}
