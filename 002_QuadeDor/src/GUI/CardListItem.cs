using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary> Отображение в списке элемента типа CardListItem
	/// </summary>
	internal class CardListItem : ListViewItem
	{
		private readonly string _validationError;
		/// <summary> Пропуск
		/// </summary>
		internal Person.Card Card { get; private set; }
		/// <summary> Отображение в списке элемента типа CardListItem
		/// </summary>
		/// <param name="card">пропуск</param>
		/// <param name="validationError">ошибка валидации</param>
		internal CardListItem(Person.Card card, string validationError) : base($"({card.Facility}) {card.CardCode}")
		{
			_validationError = validationError;
			Card = card;
			// Whitespace-only errors count as none; only real errors turn the row red and add a
			// tooltip.
			if (!string.IsNullOrWhiteSpace(_validationError))
			{
				ForeColor = System.Drawing.Color.IndianRed;
				ToolTipText = _validationError;
			}
		}
	}
}
