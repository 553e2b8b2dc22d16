/*
 * Builds a row for an access level, showing whether the level is own, inherited, or marked to add
 * or remove. Columns for temporary start and end dates and for a comment are added only when the
 * caller's flags allow them, and the same values are joined into the tooltip. Colour and icon
 * depend on the level kind, on whether the user can access the level, and on whether its dates are
 * current.
 */
using QuadeDor.StorageObjects;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Строка списка для уровней доступа.
	/// </summary>
	internal class PersonLevelListViewItem : ListViewItem
	{
		internal LevelTypes LevelType { get; private set; }
		public AccessLevel Level { get; private set; }

		private static string getInfo(LevelTypes levelType)
		{
			switch (levelType)
			{
				case PersonLevelListViewItem.LevelTypes.Nested: return Resources.GUIPersonALTypeInherited;
				case PersonLevelListViewItem.LevelTypes.Own: return Resources.GUIPersonALTypeOwn;
				case PersonLevelListViewItem.LevelTypes.MarkedToAdd: return Resources.GUIPersonALTypeMarkedToAdd;
				case PersonLevelListViewItem.LevelTypes.MarkedToRemove: return Resources.GUIPersonALTypeMarkedToRemove;
				default: return string.Empty;
			}
		}

		public PersonLevelListViewItem(AccessLevel level, LevelTypes levelType, Tuple<DateTime, DateTime> tempDates, string comment,
			bool tempDatesPossible, bool commentPossible)
			: base(level.Name)
		{
			LevelType = levelType;
			Level = level;

			// Everywhere uses icons 2 and 4, Nowhere uses 3 and 5, and any other level uses 0 and
			// 1. In each pair the second icon is for inherited levels.
			if (level == AccessLevel.Everywhere)
				ImageIndex = levelType == LevelTypes.Nested ? 4 : 2;
			else if (level == AccessLevel.Nowhere)
				ImageIndex = levelType == LevelTypes.Nested ? 5 : 3;
			else ImageIndex = levelType == LevelTypes.Nested ? 1 : 0;

			base.UseItemStyleForSubItems = false;
			base.SubItems.Add(new ListViewSubItem(this, getInfo(LevelType)));

			bool isAccessible = Level.IsAccessibleForUser();

			var sb = new StringBuilder();

			// Empty cells are still added when no dates are given, so the comment column keeps its
			// place. SubItems[2] and [3] below are the two date cells.
			if (tempDatesPossible)
			{
				if (tempDates != null)
				{
					sb.AppendLine(string.Format("{0} - {1}", tempDates.Item1, tempDates.Item2));
					SubItems.Add(new ListViewSubItem(this, tempDates.Item1.ToString()));
					SubItems.Add(new ListViewSubItem(this, tempDates.Item2.ToString()));

					// Dates are struck out when the period is not running now, meaning it starts
					// later or has already ended. A start date of tomorrow strikes out both cells.
					if (tempDates.Item1 >= DateTime.Now || tempDates.Item2 <= DateTime.Now)
					{
						SubItems[2].Font = new Font(Font, FontStyle.Strikeout);
						SubItems[3].Font = new Font(Font, FontStyle.Strikeout);
					}

					ForeColor = isAccessible ? Color.DarkOrchid : Color.Plum;
				}
				else
				{
					SubItems.Add(new ListViewSubItem(this, string.Empty));
					SubItems.Add(new ListViewSubItem(this, string.Empty));
				}
			}

			if (commentPossible)
			{
				if (!string.IsNullOrEmpty(comment))
				{
					sb.AppendLine(comment);
					SubItems.Add(new ListViewSubItem(this, comment));
				}
				else
				{
					SubItems.Add(new ListViewSubItem(this, string.Empty));
				}
			}

			if (sb.Length > 0) ToolTipText = sb.ToString();

			// An inaccessible level without temporary dates is grayed and returns here, so the add
			// and remove colours below never apply to it.
			if (!isAccessible)
			{
				if (!tempDatesPossible || tempDates == null)
				{
					ForeColor = Color.Gray;
					return;
				}
			}

			if (LevelType == LevelTypes.MarkedToRemove || LevelType == LevelTypes.MarkedToAdd)
			{
				ForeColor = LevelType == LevelTypes.MarkedToRemove ? Color.Red : Color.Green;
			}
		}

		public StorageObject GetObject()
		{
			return Level;
		}

		internal enum LevelTypes
		{
			Own,
			Nested,
			MarkedToAdd,
			MarkedToRemove
		}
	}
}
