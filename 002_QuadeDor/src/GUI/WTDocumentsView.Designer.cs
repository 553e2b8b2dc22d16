using System.Linq;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
  internal class WTDocumentsView : StorageViewBase<StorageObjects.WTDocument>
  {
    System.Drawing.Size applyGUIParamsAndGetSize()
    {
      ViewGUIParamsBase viewGuiParams;

      if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out viewGuiParams))
      {
        mainSplitContainer.SplitterMoved += onAnySplitterMoved;

        return new System.Drawing.Size(869, 519);
      }

      ParamsListView.Setup(documentsListView, viewGuiParams.Controls);
      ParamsSplitConatainer.Setup(mainSplitContainer, viewGuiParams.Controls, onAnySplitterMoved);

      return viewGuiParams.ClientSize;
    }

    #region Перегрузка методов для управления GUI-параметрами

    protected override System.Collections.Generic.List<ParamsControl> getParamControls()
    {
      return new System.Collections.Generic.List<ParamsControl>()
      {
        new ParamsListView(documentsListView),
        new ParamsSplitConatainer(mainSplitContainer)
      };
    }

    #endregion

    #region Слой логики представления

    public WTDocumentsView(Objects.Root root, WaitController waitController)
      : base(root, Utils.VIEW_WT_DOCUMENTS_GUID, waitController)
    {
      InitializeComponent();

      #region Устанавливаем сортировщики списка

      setupSortDelegates(new TextListViewSorter(new System.Collections.Generic.Dictionary<int, TextListViewSorter.CompareDelegate>()));

      #endregion

      initializeViewLogic(false, false, false);

      // Учитываем то, что при первичной инициализации форма находится в "неактивном" состоянии.
      updateMenuVisibility();

      _addOvertimeDocButton.Click += onAddOvertimeDoc;
      _addExculpatoryDocButton.Click += onAddExculpatoryDoc;

      // Включаем режим двойной буферизации

      JaldeRen.GUIHelper.SetListViewDoubleBuffered(documentsListView);
    }

    private void onAddExculpatoryDoc(object sender, System.EventArgs e)
    {
      DoCreate(typeof(StorageObjects.WTDocument), null, StorageObjects.WTDocumentTypes.Exculpatory);
    }

    private void onAddOvertimeDoc(object sender, System.EventArgs e)
    {
      DoCreate(typeof(StorageObjects.WTDocument), null, StorageObjects.WTDocumentTypes.Overtime);
    }

    protected override ModifyFormBase GetCreationForm(StorageObjects.StorageObject parent, object exData = null)
    {
      return new WTDocumentModifyForm(StorageObjects.WTDocument.Create(Properties.Resources.WTDocumentCaption, (StorageObjects.WTDocumentTypes)exData));
    }

    protected override System.Windows.Forms.ListView ObjectsListView
    {
      get { return documentsListView; }
    }

    protected override System.Windows.Forms.ListViewItem CreateListViewObjectItem(StorageObjects.StorageObject obj)
    {
      return new WTDocumentListViewItem(obj as StorageObjects.WTDocument);
    }

    protected override StorageObjects.StorageObject GetCurrentlySelectedViewObject()
    {
      if (documentsListView.SelectedItems.Count == 1)
      {
        return (documentsListView.SelectedItems[0] as WTDocumentListViewItem).StorageObject;
      }

      return null;
    }

    protected override ModifyFormBase GetModifyForm(System.Collections.Generic.List<StorageObjects.StorageObject> modifiableObjects, object exData = null)
    {
      return new WTDocumentModifyForm(modifiableObjects.First() as StorageObjects.WTDocument);
    }

    #endregion

    #region Слой данных представления

    internal override void UpdateContent(Storage storage, object extraData)
    {
      documentsListView.BeginUpdate();

      documentsListView.Items.Clear();

      documentsListView.Items.AddRange(
        storage.WTDocuments
          .Select(p => new WTDocumentListViewItem(p))
          .ToArray());

      Utils.ResizeListColumsProperly(documentsListView, false);

      documentsListView.EndUpdate();

      // Выбираем первый элемент

      if (documentsListView.Items.Count == 0)
      {
        UpdateObjectViewProperties(null);
      }
      else
      {
        if (documentsListView.SelectedItems.Count == 0)
        {
          documentsListView.Items[0].Selected = true;
        }
        else
        {
          if (documentsListView.SelectedItems.Count == 1)
          {
            // Если что-то было выбрано, то делаем видимым, несмотря на то, что выполнена полная перерисовка формы

            documentsListView.EnsureVisible(documentsListView.SelectedIndices[0]);
          }
        }
      }
    }

    private CustomType getSchemePropGridObject(StorageObjects.WTDocument document)
    {
      return
        new CustomType
          (new System.Collections.Generic.List<CustomProperty>
          {
           new CustomProperty          (document.CoreId,  Properties.Resources.GUICommonNumber, Properties.Resources.GUIPersonFormCommonProps, false, 1),
           new CustomProperty          (document.Name,    Properties.Resources.GUICommonName, Properties.Resources.GUIPersonFormCommonProps, false, 2),
           new CustomProperty          (document.GetDocTypeName(),    Properties.Resources.WTDocType, Properties.Resources.GUIPersonFormCommonProps, false, 3),
           new CustomProperty          (document.Code,    Properties.Resources.WTDocCode, Properties.Resources.GUIPersonFormCommonProps, false, 4),
           new CustomProperty          (document.DigitCode.ToString(),    Properties.Resources.WTDocDigitCode, Properties.Resources.GUIPersonFormCommonProps, false, 5),
           new CustomProperty          (document.AddToWorktime ? Properties.Resources.GUICustomValueBoolTrue : Properties.Resources.GUICustomValueBoolFalse, document.DocType == StorageObjects.WTDocumentTypes.Exculpatory ? Properties.Resources.WTDocExcTimeFlag : Properties.Resources.WTDocOvrTimeFlag, Properties.Resources.GUIPersonFormCommonProps, false, 6),
           new CustomProperty          (document.Description,    Properties.Resources.WTCommonDescr, Properties.Resources.GUIPersonFormCommonProps, false, 6),
          });
    }

    protected override void UpdateObjectViewProperties(StorageObjects.StorageObject obj)
    {
      if (obj == null)
      {
        cmnSettingsLabel.Text = string.Empty;

        settingsGrid.SelectedObject = null;
      }
      else
      {
        var schedule = obj as StorageObjects.WTDocument;

        cmnSettingsLabel.Text = string.Format("{0} (ID {1})", schedule.Name, schedule.CoreId);

        settingsGrid.SelectedObject = getSchemePropGridObject(schedule);
      }
    }

    #endregion

    #region Работа с поиском объектов

    protected override SearchFormBase<StorageObjects.WTDocument> GetSearchForm()
    {
      return null;
    }

    #endregion

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
      this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
      this.cmnSettingsLabel = new System.Windows.Forms.Label();
      this.documentsListView = new AM.GUI.Theme.ColorizedListView();
      this._idColumn = new System.Windows.Forms.ColumnHeader();
      this._nameColumn = new System.Windows.Forms.ColumnHeader();
      this._docTypeColumn = new System.Windows.Forms.ColumnHeader();
      this._digitCodeColumn = new System.Windows.Forms.ColumnHeader();
      this._codeColumn = new System.Windows.Forms.ColumnHeader();
      this._addExculpatoryDocButton = new AM.GUI.Theme.ColorizedButton();
      this._addOvertimeDocButton = new AM.GUI.Theme.ColorizedButton();
      this.settingsGrid = new AM.GUI.Theme.ColorizedPropertyGrid();
      ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
      this.mainSplitContainer.Panel1.SuspendLayout();
      this.mainSplitContainer.Panel2.SuspendLayout();
      this.mainSplitContainer.SuspendLayout();
      this.settingsLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainSplitContainer
      // 
      this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
      this.mainSplitContainer.MinimumSize = new System.Drawing.Size(400, 200);
      this.mainSplitContainer.Name = "mainSplitContainer";
      this.mainSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // mainSplitContainer.Panel1
      // 
      this.mainSplitContainer.Panel1.Controls.Add(this.documentsListView);
      this.mainSplitContainer.Panel1MinSize = 150;
      // 
      // mainSplitContainer.Panel2
      // 
      this.mainSplitContainer.Panel2.Controls.Add(this.settingsLayout);
      this.mainSplitContainer.Panel2MinSize = 150;
      this.mainSplitContainer.Size = new System.Drawing.Size(915, 481);
      this.mainSplitContainer.SplitterDistance = 287;
      this.mainSplitContainer.TabIndex = 0;
      // 
      // settingsLayout
      // 
      this.settingsLayout.ColumnCount = 3;
      this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
      this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
      this.settingsLayout.Controls.Add(this.cmnSettingsLabel, 0, 0);
      this.settingsLayout.Controls.Add(this._addExculpatoryDocButton, 1, 0);
      this.settingsLayout.Controls.Add(this._addOvertimeDocButton, 2, 0);
      this.settingsLayout.Controls.Add(this.settingsGrid, 0, 1);
      this.settingsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.settingsLayout.Location = new System.Drawing.Point(0, 0);
      this.settingsLayout.Margin = new System.Windows.Forms.Padding(0);
      this.settingsLayout.Name = "settingsLayout";
      this.settingsLayout.RowCount = 2;
      this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
      this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.settingsLayout.Size = new System.Drawing.Size(635, 190);
      this.settingsLayout.TabIndex = 2;
      // 
      // cmnSettingsLabel
      // 
      this.cmnSettingsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.cmnSettingsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.cmnSettingsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.cmnSettingsLabel.Location = new System.Drawing.Point(0, 0);
      this.cmnSettingsLabel.Margin = new System.Windows.Forms.Padding(0);
      this.cmnSettingsLabel.Name = "cmnSettingsLabel";
      this.cmnSettingsLabel.Size = new System.Drawing.Size(605, 30);
      this.cmnSettingsLabel.TabIndex = 1;
      this.cmnSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // documentsListView
      // 
      this.documentsListView.BackColor = AM.GUI.Theme.Settings.Default.ListBackColor;
      this.documentsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameColumn,
            this._idColumn,
            this._docTypeColumn,
            this._digitCodeColumn,
            this._codeColumn});
      this.documentsListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.documentsListView.FullRowSelect = true;
      this.documentsListView.HideSelection = false;
      this.documentsListView.Location = new System.Drawing.Point(0, 0);
      this.documentsListView.Margin = new System.Windows.Forms.Padding(0);
      this.documentsListView.Name = "documentsListView";
      this.documentsListView.Size = new System.Drawing.Size(915, 287);
      this.documentsListView.TabIndex = 0;
      this.documentsListView.UseCompatibleStateImageBehavior = false;
      this.documentsListView.View = System.Windows.Forms.View.Details;
      this.documentsListView.SmallImageList = new System.Windows.Forms.ImageList();
      this.documentsListView.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.documentsListView.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.documentsListView.SmallImageList.Images.Add(Properties.Resources.wt_schedule_any_icon);
      this.documentsListView.SmallImageList.Images.Add(Properties.Resources.wt_doc_exc_small_icon);
      this.documentsListView.SmallImageList.Images.Add(Properties.Resources.wt_doc_ovr_small_icon);
      this.documentsListView.LargeImageList = new System.Windows.Forms.ImageList();
      this.documentsListView.LargeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.documentsListView.LargeImageList.ImageSize = new System.Drawing.Size(64, 64);
      this.documentsListView.LargeImageList.Images.Add(Properties.Resources.wt_schedule_any_icon);
      this.documentsListView.LargeImageList.Images.Add(Properties.Resources.wt_doc_exc_large_icon);
      this.documentsListView.LargeImageList.Images.Add(Properties.Resources.wt_doc_ovr_large_icon);
      // 
      // _idColumn
      // 
      this._idColumn.Text = Properties.Resources.GUICommonID;
      this._idColumn.Width = 50;
      // 
      // _nameColumn
      // 
      this._nameColumn.Text = Properties.Resources.GUICommonName;
      this._nameColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this._nameColumn.Width = 120;
      // 
      // _docTypeColumn
      // 
      this._docTypeColumn.Text = Properties.Resources.WTDocType;
      this._docTypeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this._docTypeColumn.Width = 120;
      // 
      // _digitCodeColumn
      // 
      this._digitCodeColumn.Text = Properties.Resources.WTDocDigitCode;
      this._digitCodeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this._digitCodeColumn.Width = 120;
      // 
      // _codeColumn
      // 
      this._codeColumn.Text = Properties.Resources.WTDocCode;
      this._codeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this._codeColumn.Width = 120;
      // 
      // _addExculpatoryDocButton
      // 
      this._addExculpatoryDocButton.Dock = System.Windows.Forms.DockStyle.Fill;
      this._addExculpatoryDocButton.Image = Properties.Resources.misc_wt_doc_exc_add;
      this._addExculpatoryDocButton.Location = new System.Drawing.Point(605, 0);
      this._addExculpatoryDocButton.Margin = new System.Windows.Forms.Padding(0);
      this._addExculpatoryDocButton.Name = "_addExculpatoryDocButton";
      this._addExculpatoryDocButton.Size = new System.Drawing.Size(30, 30);
      this._addExculpatoryDocButton.TabIndex = 3;
      this._addExculpatoryDocButton.UseVisualStyleBackColor = true;
      // 
      // _addOvertimeDocButton
      // 
      this._addOvertimeDocButton.Dock = System.Windows.Forms.DockStyle.Fill;
      this._addOvertimeDocButton.Image = Properties.Resources.misc_wt_doc_ovr_add;
      this._addOvertimeDocButton.Location = new System.Drawing.Point(605, 0);
      this._addOvertimeDocButton.Margin = new System.Windows.Forms.Padding(0);
      this._addOvertimeDocButton.Name = "_addOvertimeDocButton";
      this._addOvertimeDocButton.Size = new System.Drawing.Size(30, 30);
      this._addOvertimeDocButton.TabIndex = 3;
      this._addOvertimeDocButton.UseVisualStyleBackColor = true;
      // 
      // settingsGrid
      // 
      this.settingsLayout.SetColumnSpan(this.settingsGrid, 3);
      this.settingsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.settingsGrid.HelpVisible = false;
      this.settingsGrid.Location = new System.Drawing.Point(0, 0);
      this.settingsGrid.Margin = new System.Windows.Forms.Padding(0);
      this.settingsGrid.Name = "settingsGrid";
      this.settingsGrid.Size = new System.Drawing.Size(276, 190);
      this.settingsGrid.TabIndex = 4;
      // 
      // WTDocumentsView
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.mainSplitContainer);
      this.ClientSize = applyGUIParamsAndGetSize();
      this.Name = "WTDocumentsView";
      this.mainSplitContainer.Panel1.ResumeLayout(false);
      this.mainSplitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
      this.mainSplitContainer.ResumeLayout(false);
      this.settingsLayout.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.SplitContainer mainSplitContainer;
    private System.Windows.Forms.TableLayoutPanel settingsLayout;
    private System.Windows.Forms.Label cmnSettingsLabel;
    private System.Windows.Forms.Button _addExculpatoryDocButton;
    private System.Windows.Forms.Button _addOvertimeDocButton;
    private System.Windows.Forms.ListView documentsListView;
    private System.Windows.Forms.ColumnHeader _idColumn;
    private System.Windows.Forms.ColumnHeader _nameColumn;
    private System.Windows.Forms.ColumnHeader _docTypeColumn;
    private System.Windows.Forms.ColumnHeader _digitCodeColumn;
    private System.Windows.Forms.ColumnHeader _codeColumn;
    private System.Windows.Forms.PropertyGrid settingsGrid;
  }
}
