/*
 * Shows a person as a list row: the name as text, CoreId in column 1, then one cell for each
 * requested field the person has. UpdateEx rebuilds the whole row. When field colour settings are
 * not default, it also picks the row's font style and its back and fore colours from the locked,
 * begin and expired rules by priority. update refreshes only the name, the icon and the existing
 * field cells, so it depends on the layout UpdateEx built.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using QuadeDor.StorageObjects;
using AM.GUI.Theme;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Класс, описывающий строку со свойствами персонала по всем колонкам.
	/// </summary>
	internal class PersonListItem : StorageViewItem<Person>
	{
		internal PersonListItem(Person person, List<Tuple<PersonField, bool>> fieldsSync) : base(person)
		{
			base.Text = StorageObject.GetPersonFIO();
			UpdateEx(fieldsSync);
		}

		/// <summary>
		/// A setting replaces the current choice when its priority is equal or higher, so among
		/// equal priorities the later rule wins the colours. Font styles at the same priority are
		/// combined with OR: Bold then Italic, both at 2, gives Bold|Italic, and Italic at 3 then
		/// gives Italic alone. Tracking starts at priority 0, so even a priority-0 rule overrides
		/// the defaults.
		/// </summary>
		private static void checkColors(FieldsColorSettings.ColorSetting setting, ref Tuple<int, FontStyle> priorityStyle, ref Tuple<int, Color> priorityBack, 
			ref Tuple<int, Color> priorityFore)
		{
			if (setting.BackColor != null && setting.Priority >= priorityBack.Item1)
			{
				priorityBack = Tuple.Create(setting.Priority, setting.BackColor.Value);
			}
			if (setting.ForeColor != null && setting.Priority >= priorityFore.Item1)
			{
				priorityFore = Tuple.Create(setting.Priority, setting.ForeColor.Value);
			}
			if (setting.Style != FontStyle.Regular && setting.Priority >= priorityStyle.Item1)
			{
				var merge = setting.Priority == priorityStyle.Item1;
				priorityStyle = Tuple.Create(setting.Priority, merge ? priorityStyle.Item2 | setting.Style : setting.Style);
			}
		}

		internal void UpdateEx(List<Tuple<PersonField, bool>> fieldsSync)
		{
			SubItems.Clear();
			SubItems.Add(new ListViewItem.ListViewSubItem(this, StorageObject.CoreId));
			Text = StorageObject.GetPersonFIO();
			base.ImageIndex = Utils.GetDepTypeIconIndex(StorageObject.TypeIndex);
			var personSubItems = new List<PersonListViewSubItem>();

			foreach (var sync in fieldsSync)
			{
				// Fields the person lacks are skipped, so the cells after them move left instead
				// of leaving a blank.
				if (StorageObject.Fields.FirstOrDefault(f => f.Descriptor.DBName == sync.Item1.Descriptor.DBName) != null)
					personSubItems.Add(new PersonListViewSubItem(this, sync.Item1, sync.Item2));
			}

			FieldsColorSettings fcs = CoreSingleton.Get().FiledsColors;

			if (!fcs.IsDefault)
			{
				var priorityStyle = Tuple.Create(0, FontStyle.Regular);
				var priorityBack = Tuple.Create(0, Settings.Default.ListBackColor);
				var priorityFore = Tuple.Create(0, Settings.Default.ListForeColor);

				// Rules are checked in the order locked, begin, expired, and that order settles
				// ties between equal priorities.
				if (!fcs.ISLocked.IsDefault)
				{
					var ISLockedField = StorageObject.Fields.FirstOrDefault(f => f.Descriptor.DBName == "is_locked");
					if (ISLockedField != null && (bool)ISLockedField.Value)
					{
						checkColors(CoreSingleton.Get().FiledsColors.ISLocked, ref priorityStyle, ref priorityBack, ref priorityFore);
					}
				}

				if (!fcs.Begin.IsDefault)
				{
					var BeginField = StorageObject.Fields.FirstOrDefault(f => f.Descriptor.DBName == "begin");
					if (BeginField != null)
					{
						DateTime begin = (DateTime)BeginField.Value;
						// DateTime.MinValue counts as unset. The begin rule fires only for a start
						// date still in the future, and the expired rule only for an end date
						// already reached.
						if (begin != DateTime.MinValue && begin > DateTime.Now)
						{
							checkColors(CoreSingleton.Get().FiledsColors.Begin, ref priorityStyle, ref priorityBack, ref priorityFore);
						}
					}
				}

				if (!fcs.Expired.IsDefault)
				{
					var ExpiredField = StorageObject.Fields.FirstOrDefault(f => f.Descriptor.DBName == "expired");
					if (ExpiredField != null)
					{
						DateTime begin = (DateTime)ExpiredField.Value;
						if (begin != DateTime.MinValue && begin <= DateTime.Now)
						{
							checkColors(CoreSingleton.Get().FiledsColors.Expired, ref priorityStyle, ref priorityBack, ref priorityFore);
						}
					}
				}

				base.Font = new Font(base.Font, priorityStyle.Item2);
				BackColor = priorityBack.Item2;
				ForeColor = priorityFore.Item2;
			}

			base.UseItemStyleForSubItems = false;
			base.SubItems.AddRange(personSubItems.ToArray());
		}

		/// <summary>
		/// Выполняет обновление значения в соответствии ссостоянием экземпляра класса персоны.
		/// </summary>
		protected override void update()
		{
			base.Text = StorageObject.GetPersonFIO();
			base.ImageIndex = Utils.GetDepTypeIconIndex(StorageObject.TypeIndex);

			// Starts at index 2 because index 0 is the name and index 1 is CoreId. Each cell whose
			// field is found by DBName is refreshed; the others keep their old text.
			for (int i = 2; i < SubItems.Count; i++)
			{
				var sItem = SubItems[i] as PersonListViewSubItem;
				var field = StorageObject.Fields.FirstOrDefault(f => f.Descriptor.DBName == sItem.Field.Descriptor.DBName);
				if (field != null)
				{
					sItem.Update(field);
				}
			}
		}
	}
}
