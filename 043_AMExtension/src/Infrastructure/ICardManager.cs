using System.Collections.Generic;
using AM.Extension.Model;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Card operations return CardOperationResult instead of throwing; failures carry an error code
    /// such as Rights, LimitMin, LimitMax or Duplication.
    /// </summary>
    public interface ICardManager
    {
        bool IsLocked { get; set; }                     // Заблокирование добавления/удаления с уровня расширения (например: редактирование карт только через конкретный считыватель)
        IEnumerable<ICard> Cards { get; }               // Все карты, привязанные к пользователю (в том числе удалённые на уровне расширениея)
        int LimitMin { get; }                           // Минимальное количество карт у пользователя
        int LimitMax { get; }                           // Максимальное количество карт у пользователя
        CardOperationResult AddCard(string facility, string cardCode);          // Добавление карты. Вернет ошибку в случае несоответствия с минимальным/максимальным лимитом, дублирования уже добавленных карт
        /// <summary>
        /// May fail with LimitMin when removal would drop below the minimum.
        /// </summary>
        CardOperationResult RemoveCard(ICard card);                             // Удаление карты
        /// <summary>
        /// Changing to a code already held can fail with Duplication.
        /// </summary>
        CardOperationResult ChangeCard(ICard existedCard, string updatedFacility, string updatedCardCode);     // Смена номера карты
        CardOperationResult CreateCard();               // Опрос считывателя персонала для добавления карты
    }
}
