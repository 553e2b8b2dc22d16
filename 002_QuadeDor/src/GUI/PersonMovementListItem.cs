using System;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary> Отображение в списке элемента типа PersonMovementListItem
	/// </summary>
	internal class PersonMovementListItem : ListViewItem
	{
		/// <summary> Дата/время перемещения
		/// </summary>
		internal DateTime MovementDateTime { get; private set; }
		/// <summary> Сотрудник
		/// </summary>
		internal Person Person { get; private set; }
		/// <summary> Откуда
		/// </summary>
		internal CoreRegion Whence { get; private set; }
		/// <summary> Куда
		/// </summary>
		internal CoreRegion Where { get; private set; }
		/// <summary> Отображение в списке элемента типа PersonMovementListItem
		/// </summary>
		/// <remarks>
		/// <para> 0 - сотрудник </para>
		/// <para> 1 - откуда </para>
		/// <para> 2 - куда </para>
		/// <para> 3 - дата/время перемещения </para>
		/// </remarks>
		/// <param name="person">сотрудник</param>
		/// <param name="whence">откуда</param>
		/// <param name="where">куда</param>
		public PersonMovementListItem(Person person, CoreRegion whence, CoreRegion where) : base(person.GetPersonFIO())
		{
			// The time is taken when the row is created, not when the movement happened, so it is
			// the moment the item is built.
			MovementDateTime = DateTime.Now;
			Person = person;
			Whence = whence;
			Where = where;
			// An unknown zone on either side is shown as "?".
			SubItems.Add(new ListViewSubItem(this, Whence == null ? "?" : Whence.Name));
			SubItems.Add(new ListViewSubItem(this, Where == null ? "?" : Where.Name));
			SubItems.Add(new ListViewSubItem(this, MovementDateTime.ToString()));
		}
	}
}
