/*
 * Shows a WTDocumentLink as a ListView row. The base class fills the columns with the name,
 * document type, begin date and end date. The two subclasses put the link number in place of the
 * type and add a duration column. The constructor stores the link and then calls the virtual
 * setupSecondaryColumns, so a subclass override runs before that subclass's constructor body.
 * Update swaps in the new link and calls the virtual update to rewrite the existing cells. Date
 * cells are struck out unless the current moment lies strictly between begin and end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using System.Globalization;

namespace QuadeDor.GUI
{
	/// <summary> Отображение в списке элемента типа PersonDocumentListViewItem
	/// </summary>
	internal class PersonDocumentListViewItem : ListViewItem
	{
		/// <summary> Документ
		/// </summary>
		internal WTDocumentLink DocumentLink { get; private set; }

		protected static string getDurationString(DateTime? dur)
		{
			// A missing duration shows as a dash, the same text as a zero duration.
			if (dur == null)
				return "-";
			// Only the time of day is read and the date part is dropped. For example, 01:30:00
			// gives hours 1 and minutes 30, while seconds are 0 and skipped. That yields two parts
			// joined by a space, each followed by its resource suffix.
			var timeOfDay=dur.Value.TimeOfDay;
			var timeList = new List<string>();
			if (timeOfDay.Hours > 0)
				timeList.Add($"{timeOfDay.Hours}{account_manager_run.Properties.Resources.GUICommonHoursShort}");
			if (timeOfDay.Minutes > 0)
				timeList.Add($"{timeOfDay.Minutes}{account_manager_run.Properties.Resources.GUICommonMinutesShort}");
			if (timeOfDay.Seconds > 0)
				timeList.Add($"{timeOfDay.Seconds}{account_manager_run.Properties.Resources.GUICommonSecondsShort}");
			return timeList.Count > 0 ? string.Join(" ", timeList) : "-";
		}

		protected virtual void setupSecondaryColumns()
		{
			SubItems.Add(new ListViewSubItem(this, DocumentLink.Document.GetDocTypeName()));
			SubItems.Add(new ListViewSubItem(this, DocumentLink.DateBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			SubItems.Add(new ListViewSubItem(this, DocumentLink.DateEnd.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			// Strikeout applies when the link has not started yet or has already ended. Indices 2
			// and 3 are the date cells, because subitem 0 is the item text.
			if (DocumentLink.DateBegin >= DateTime.Now || DocumentLink.DateEnd <= DateTime.Now)
			{
				// The new font derives from the item's own font. It only shows because the
				// constructor turns off UseItemStyleForSubItems before this runs.
				SubItems[2].Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Strikeout);
				SubItems[3].Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Strikeout);
			}	
		}

		protected virtual void update(WTDocumentLink prev)
		{
			// Rewrites the same four cells that setupSecondaryColumns created, and passes the
			// strikeout flag built with the same date rule.
			this.UpdateSubitem(0, DocumentLink.Document.Name);
			this.UpdateSubitem(1, DocumentLink.Document.GetDocTypeName());
			var strikeout = DocumentLink.DateBegin >= DateTime.Now || DocumentLink.DateEnd <= DateTime.Now;
			this.UpdateSubitem(2, DocumentLink.DateBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), strikeout);
			this.UpdateSubitem(3, DocumentLink.DateEnd.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), strikeout);
		}

		internal void Update(WTDocumentLink link)
		{
			// The old link is kept before it is overwritten so that overrides of update receive
			// it.
			var prev = DocumentLink;
			DocumentLink = link;
			update(prev);
		}

		/// <summary> Отображение в списке элемента типа PersonDocumentListViewItem
		/// </summary>
		/// <remarks>
		/// <para> 0 - наименование документа </para>
		/// <para> 1 - вид документа </para>
		/// <para> 2 - начало действия </para>
		/// <para> 3 - окончание действия </para>
		/// </remarks>
		/// <param name="document">документ</param>
		internal PersonDocumentListViewItem(WTDocumentLink document) : base(document.Document.Name)
		{
			DocumentLink = document;
			// Image 0 marks exculpatory documents; every other type gets image 1.
			ImageIndex = DocumentLink.Document.DocType == WTDocumentTypes.Exculpatory ? 0 : 1;
			// Must come before setupSecondaryColumns, or per-cell fonts would be replaced by the
			// item's style.
			UseItemStyleForSubItems = false;
			// Overrides can rely only on DocumentLink, which is set just above.
			setupSecondaryColumns();
		}
	}

	/// <summary> Отображение оправдательного документа в списке элемента типа PersonDocumentListViewItem
	/// </summary>
	internal class ExculpatoryDocListItem : PersonDocumentListViewItem
	{
		/// <summary> Отображение в списке элемента типа ExculpatoryDocListItem
		/// </summary>
		/// <param name="document">документ</param>
		internal ExculpatoryDocListItem(WTDocumentLink document) : base(document)
		{
		}

		protected override void update(WTDocumentLink prev)
		{
			this.UpdateSubitem(0, DocumentLink.Document.Name);
			// Column 1 shows the link number here instead of the document type.
			this.UpdateSubitem(1, DocumentLink.Number);
			var strikeout = DocumentLink.DateBegin >= DateTime.Now || DocumentLink.DateEnd <= DateTime.Now;
			this.UpdateSubitem(2, DocumentLink.DateBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), strikeout);
			this.UpdateSubitem(3, DocumentLink.DateEnd.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), strikeout);
			// Column 4 exists only in this subclass, because its setupSecondaryColumns adds the
			// duration cell last.
			this.UpdateSubitem(4, getDurationString(DocumentLink.Duration));
		}
		
		protected override void setupSecondaryColumns()
		{
			SubItems.Add(new ListViewSubItem(this, DocumentLink.Number));
			SubItems.Add(new ListViewSubItem(this, DocumentLink.DateBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			SubItems.Add(new ListViewSubItem(this, DocumentLink.DateEnd.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			if (DocumentLink.DateBegin >= DateTime.Now || DocumentLink.DateEnd <= DateTime.Now)
			{
				SubItems[2].Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Strikeout);
				SubItems[3].Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Strikeout);
			}
			// The duration cell is appended after the strikeout step, so indices 2 and 3 still
			// point at the date cells.
			SubItems.Add(new ListViewSubItem(this, getDurationString(DocumentLink.Duration)));
		}
	}

	/// <summary> Отображение переработки в списке элемента типа PersonDocumentListViewItem
	/// </summary>
	internal class OvertimeDocListItem : PersonDocumentListViewItem
	{
		/// <summary> Отображение в списке элемента типа OvertimeDocListItem
		/// </summary>
		/// <param name="document">документ</param>
		internal OvertimeDocListItem(WTDocumentLink document) : base(document)
		{
		}

		protected override void update(WTDocumentLink prev)
		{
			this.UpdateSubitem(0, DocumentLink.Document.Name);
			this.UpdateSubitem(1, DocumentLink.Number);
			var strikeout = DocumentLink.DateBegin >= DateTime.Now || DocumentLink.DateEnd <= DateTime.Now;
			this.UpdateSubitem(2, DocumentLink.DateBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), strikeout);
			// This row has no end-date column, so column 3 holds the duration.
			this.UpdateSubitem(3, getDurationString(DocumentLink.Duration));
		}
		
		protected override void setupSecondaryColumns()
		{
			SubItems.Add(new ListViewSubItem(this, DocumentLink.Number));
			SubItems.Add(new ListViewSubItem(this, DocumentLink.DateBegin.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)));
			// The end date still takes part in the check, but only the begin-date cell at index 2
			// is struck out.
			if (DocumentLink.DateBegin >= DateTime.Now || DocumentLink.DateEnd <= DateTime.Now)
			{
				SubItems[2].Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Strikeout);
			}
			SubItems.Add(new ListViewSubItem(this, getDurationString(DocumentLink.Duration)));
		}
	}
}
