/*
 * Shows one access setting as a list-view row. The main text is the reader's name and core id, or
 * a resource message when the setting has no reader. The sub-items show the reader id, the type
 * name, the time zone name and a "*" for each of the arm, disarm and card-download flags. The
 * constructor creates the sub-items once, and Update rewrites their texts from the same setting,
 * so the row can be refreshed without being recreated.
 */
namespace QuadeDor.GUI
{
	using System.Windows.Forms;
	using QuadeDor.StorageObjects;

	internal class SettingsListItem : ListViewItem
	{
		#region Private Properties

		/// <summary>
		/// For example, a reader named Door with core id 7 gives "Door (7)".
		/// </summary>
		private static string generateText( AccessSetting setting ) {
			if( setting.Reader != null )
				return
				 string.Format( "{0} ({1})", setting.Reader.Name, setting.Reader.CoreId );

			return QuadeDor.account_manager_run.Properties.Resources.GUIReaderNotFound;
		}

		private static string generateTypeName( AccessSetting setting ) {
			if( setting.Reader != null )
				return setting.Reader.DBInfo.TypeName;

			return "?";
		}

		#region Sub items

		private readonly ListViewSubItem _idSubitem;
		private readonly ListViewSubItem _typeSubitem;
		private readonly ListViewSubItem _tzSubitem;
		private readonly ListViewSubItem _armSubitem;
		private readonly ListViewSubItem _disarmSubitem;
		private readonly ListViewSubItem _dndSubitem;

		#endregion Sub items

		#endregion

		#region Internal Properties

		internal readonly AccessSetting Settings;

		#endregion

		#region Internal Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsListItem"/> class.
		/// </summary>
		internal SettingsListItem(AccessSetting settings)
			: base( generateText( settings ) ) {
			Settings = settings;

			// Chooses the row icon from the owning list's image list by the reader's core type, or
			// "default" when there is no reader.
			ImageKey = settings.Reader == null ? "default" : settings.Reader.CoreType;

			_typeSubitem = new ListViewSubItem( this, generateTypeName( Settings ) );
			_idSubitem = new ListViewSubItem( this, settings.Reader == null ? string.Empty : settings.Reader.CoreId );
			_tzSubitem = new ListViewSubItem( this, settings.TimeZone.Name );
			_armSubitem = new ListViewSubItem( this, settings.Arm ? "*" : string.Empty );
			_disarmSubitem = new ListViewSubItem( this, settings.Disarm ? "*" : string.Empty );
			_dndSubitem = new ListViewSubItem( this, settings.DownloadCards ? "*" : string.Empty );

			// The AddRange order, not the order of creation above, sets which column each value
			// appears in: id first, then type.
			SubItems.AddRange( new[] { _idSubitem, _typeSubitem, _tzSubitem, _armSubitem, _disarmSubitem, _dndSubitem } );
		}

		internal void Update() {
			Text = generateText( Settings );
			_idSubitem.Text = Settings.Reader == null ? string.Empty : Settings.Reader.CoreId;
			_typeSubitem.Text = generateTypeName( Settings );
			_tzSubitem.Text = Settings.TimeZone.Name;
			_armSubitem.Text = Settings.Arm ? "*" : string.Empty;
			_disarmSubitem.Text = Settings.Disarm ? "*" : string.Empty;
			_dndSubitem.Text = Settings.DownloadCards ? "*" : string.Empty;
		}

		#endregion
	}
}
