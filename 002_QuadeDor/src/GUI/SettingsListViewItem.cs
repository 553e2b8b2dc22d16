using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary> Отображение в списке элемента типа AccessSetting
	/// </summary>
	internal class SettingsListViewItem : ListViewItem
	{
		/// <summary> Настройка
		/// </summary>
		internal AccessSetting Setting { get; private set; }
		/// <summary> Отображение в списке элемента типа AccessSetting
		/// </summary>
		/// <remarks>
		/// <para> 0 - считыватель </para>
		/// <para> 1 - таймзона </para>
		/// <para> 2 - постановка (+/-) </para>
		/// <para> 3 - снятие (+/-) </para>
		/// <para> 4 - загрузка пропусков (+/-) </para>
		/// </remarks>
		/// <param name="setting">элемент типа AccessSetting</param>
		internal SettingsListViewItem(AccessSetting setting) :
			base(setting.Reader == null ? account_manager_run.Properties.Resources.GUIInvalidReader : setting.Reader.Name)
		{
			Setting = setting;
			// A setting without a reader uses the "default" image key; otherwise the reader core
			// type must exist as a key in the image list.
			this.ImageKey = setting.Reader == null ? "default" : setting.Reader.CoreType;
			SubItems.Add(new ListViewSubItem(this, setting.Reader == null ? string.Empty : setting.Reader.CoreId));
			// A missing reader or timezone shows a placeholder text rather than failing, so
			// settings that refer to deleted objects still list.
			SubItems.Add(new ListViewSubItem(this, Setting.TimeZone == null ? account_manager_run.Properties.Resources.GUIInvalidTimezone : Setting.TimeZone.Name));
			SubItems.Add(new ListViewSubItem(this, Setting.Arm ? "+" : string.Empty));
			SubItems.Add(new ListViewSubItem(this, Setting.Disarm ? "+" : string.Empty));
			SubItems.Add(new ListViewSubItem(this, Setting.DownloadCards ? "+" : string.Empty));
		}
	}
}
