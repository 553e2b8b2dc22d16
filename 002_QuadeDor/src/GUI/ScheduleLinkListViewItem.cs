using System;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using System.Globalization;
using System.Drawing;

namespace QuadeDor.GUI
{
	/// <summary> Данные о привязке графика к сотруднику для вывода в ListView
	/// </summary>
	internal class ScheduleLinkListViewItem : ListViewItem
	{
		/// <summary> Типы привязок
		/// </summary>
		internal enum LinkTypes
		{
			/// <summary> Общая
			/// </summary>
			Common,
			/// <summary> Персональная
			/// </summary>
			Own,
		}

		/// <summary> Тип привязки
		/// </summary>
		internal LinkTypes LinkType { get; private set; }
		/// <summary> Привязка типа WTScheduleLink
		/// </summary>
		internal WTScheduleLink Link { get; private set; }

		/// <summary>
		/// Any value outside the two known link types yields an empty cell.
		/// </summary>
		private static string getInfo(LinkTypes linkType)
		{
			switch (linkType)
			{
				case LinkTypes.Common: return account_manager_run.Properties.Resources.WTScheduleTypeCmn;
				case LinkTypes.Own: return account_manager_run.Properties.Resources.WTScheduleTypeOwn;
				default: return string.Empty;
			}
		}
		/// <summary> Данные о привязке графика к сотруднику для вывода в ListView
		/// </summary>
		/// <remarks>
		/// <para> 0 - график </para>
		/// <para> 1 - тип привязки (общая/персональная) </para>
		/// <para> 2 - начало действия </para>
		/// <para> 3 - окончание действия </para>
		/// </remarks>
		/// <param name="link">привязка типа WTScheduleLink</param>
		/// <param name="linkType">тип привязки</param>
		internal ScheduleLinkListViewItem(WTScheduleLink link, LinkTypes linkType) : base(link.Schedule.Name)
		{
			LinkType = linkType;
			Link = link;
			// Common links use image 0 and every other type uses image 1.
			ImageIndex = linkType == LinkTypes.Common ? 0 : 1;
			UseItemStyleForSubItems = false;
			SubItems.Add(new ListViewSubItem(this, getInfo(LinkType)));
			SubItems.Add(new ListViewSubItem(this, link.Start.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			SubItems.Add(new ListViewSubItem(this, link.End.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			// A link is struck out unless now lies strictly between start and end; one that starts
			// today after midnight still counts as not yet in force until that moment passes.
			if (link.Start >= DateTime.Now || link.End <= DateTime.Now)
			{
				SubItems[2].Font = new Font(Font, FontStyle.Strikeout);
				SubItems[3].Font = new Font(Font, FontStyle.Strikeout);
			}
		}
		/// <summary> Обновить привязку
		/// </summary>
		/// <param name="link">привязка типа WTScheduleLink</param>
		/// <param name="linkType">тип привязки</param>
		internal void Update(WTScheduleLink link, LinkTypes linkType)
		{
			LinkType = linkType;
			Link = link;
			Text = link.Schedule.Name;
			SubItems[1].Text = getInfo(LinkType);
			SubItems[2].Text = link.Start.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
			SubItems[3].Text = link.End.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
			if (link.Start >= DateTime.Now || link.End <= DateTime.Now)
			{
				SubItems[2].Font = new Font(Font, FontStyle.Strikeout);
				SubItems[3].Font = new Font(Font, FontStyle.Strikeout);
			}
			else
			{
				SubItems[2].Font = Font;
				SubItems[3].Font = Font;
			}
		}
	}
}
