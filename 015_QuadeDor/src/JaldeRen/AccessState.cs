using DRAREREX.DataBaseAccess.Entities;
using DRAREREX.Logging;
using DRAREREX.Time;
using QuadeDor.Security;

namespace JaldeRen
{
    /// <summary>
    /// Перечисление состояния доступа возвращаемого функцией Access
    /// </summary>
    internal enum AccessState
    {
        /// <summary>
        /// No explicit values, so members are numbered 0 to 9 in this order; inserting or
        /// reordering changes any stored or compared numbers. Only AccessAllowed means entry is
        /// granted.
        /// </summary>
        AccessAllowed ,             //Доступ разрешён
        UserBlocked ,               //Пользователь заблокирован
        DateHasNotCome,             //Доступ ещё не наступил
        CardExpired ,               //Срок действия карты истёк
        WrongAccessPoint,           //Неверная точка доступа
        WrongTimezone,              //Неверная временная зона
        NeverLevel,                 //У пользователя уровень не задан
        WrongLevel,                 //Неверный уровень доступа
        NotActive,                  //Уровень доступа не активен
        Antipassback                //Antipassback
    }
}
