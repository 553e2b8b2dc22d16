namespace QuadeDor.keywatcher_run
{
    internal static class KWReacts
    {
        // Дополнительные реакции
        internal const string SYNCH_KEYS = "SYNCH_KEYS";       //синхронизация положения объектов на плате
        internal const string SYNCH_TIME = "SYNCH_TIME";       //синхронизация времени
        internal const string CARD_ASSIGN = "CARD_ASSIGN";     //добавление карты пользователю
        /// <summary>
        /// The interpreter performs this action itself and does not pass it on to the system.
        /// </summary>
        internal const string ACTION = "ACTION";               //действие (интерпретатора без передачи системе)
        internal const string GET_ALARMS = "GET_ALARMS";       //состояния аналоговых датчиков
        internal const string RESET_ALARMS = "RESET_ALARMS";       //сбросить аварии
        // Штатные реакции
        internal const string REMOVE_KEYS = "REMOVE_KEYS";     //изъятие ключей
        internal const string RETURN_KEYS = "RETURN_KEYS";     //возврат ключей
        /// <summary>
        /// Withdraws the request option tied to the previous transaction.
        /// </summary>
        internal const string CANCEL = "CANCEL";               //снять возможность запроса по предыдущей транзакции
        internal const string BLOCK = "BLOCK";                //заблокировать пользователя - запретить изятие ключей
        internal const string UNBLOCK = "UNBLOCK";              //разблокировать пользователя
        internal const string TREE_BUILD = "TREE_BUILD"; //обновить интерфейс
    }
}
