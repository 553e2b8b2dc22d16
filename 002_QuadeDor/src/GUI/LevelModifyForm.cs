/*
 * Edits a copy of an access level: its name in a text box, and its settings through a tree view
 * and a list view that both work on that same copy. Switching tabs by mouse refreshes the view
 * being opened so it shows edits made in the other one. A blank name disables Save, and GetResult
 * hands back the edited copy.
 */
using System;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
  internal partial class LevelModifyForm : ModifyFormBase
  {
    private readonly ToolTip _alNameToolTip;
    private readonly AccessLevel _level;

    private TabPage currentPage;

    protected override Guid formGuid
    {
      get { return Utils.LEVEL_MODIFY_GUID; }
    }

    protected override System.Drawing.Size defaultFormClienSize
    {
      get { return new System.Drawing.Size(376, 416); }
    }

    internal LevelModifyForm(AccessLevel level, AccessSetting selectedSetting)
    {
      _level = level.Clone() as AccessLevel;
      // Both settings controls are built here before InitializeComponent, which only configures
      // and places them.
      levelSettingsTreeControl = new LevelSettingsTreeControl(_level, selectedSetting);
      levelSettingsListControl = new LevelSettingsListControl(_level, selectedSetting);
      InitializeComponent();

      presentationTab.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new System.Drawing.Size(18, 18) };
      presentationTab.ImageList.Images.Add(QuadeDor.account_manager_run.Properties.Resources.misc_tree_icon);
      presentationTab.ImageList.Images.Add(QuadeDor.account_manager_run.Properties.Resources.misc_list_icon);
      _alNameToolTip = new ToolTip();

      levelNameEdit.Text = level.Name;
      // Text is set before the handler is attached, so loading the name does not run the
      // empty-name check.
      levelNameEdit.TextChanged += onNameChanged;
      presentationTab.MouseDown += onTabMouseDown;
      alSaveButton.Click += OnSave;
      alCancelButton.Click += OnCancel;

      currentPage = presentationTab.SelectedTab;
    }

    private void onTabMouseDown(object sender, MouseEventArgs e)
    {
      if (presentationTab.GetTabRect(0).Contains(e.Location))
      {
        // Refreshes only on an actual switch, tracked in currentPage, so clicking the tab that is
        // already open does nothing.
        if (currentPage != treePage)
        {
          currentPage = treePage;
          levelSettingsTreeControl.RefreshSettings();
        }

        return;
      }
      if (presentationTab.GetTabRect(1).Contains(e.Location))
      {
        if (currentPage != listPage)
        {
          currentPage = listPage;
          levelSettingsListControl.RefreshSettings();
        }

        return;
      }
    }

    private void onNameChanged(object sender, EventArgs e)
    {
      _level.Name = levelNameEdit.Text;

      var isEmpty = String.IsNullOrWhiteSpace(_level.Name);
      if (isEmpty)
      {
        // Shows the warning 20 pixels below the box's top-left corner for 2000 milliseconds; names
        // made only of whitespace count as empty.
        _alNameToolTip.Show(QuadeDor.account_manager_run.Properties.Resources.GUIALNameIsEmpty, levelNameEdit, 0, 20, 2000);
      }
      levelNameEdit.BackColor = isEmpty ? System.Drawing.Color.MistyRose : System.Drawing.SystemColors.Window;
      alSaveButton.Enabled = !isEmpty;
    }

    internal override StorageObject GetResult()
    {
      return _level;
    }
  }
}
