using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Form to lookup objects list.
	/// </summary>
	internal partial class ObjListLookupForm<T, I> : ColorizedForm where T : StorageObject where I : StorageViewItem<T>
	{
		/// <summary>
		/// Selected object.
		/// </summary>
		internal T SelectedObject { get; private set; }

		/// <summary>
		///  Main objects list.
		/// </summary>
		private readonly IReadOnlyList<T> _objects;
		/// <summary>
		/// Builds one list row per object. The caller decides what the title and number columns
		/// show.
		/// </summary>
		private readonly Func<T, I> _listItemCtor;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="objects">Objects list.</param>
		internal ObjListLookupForm(List<T> objects, Func<T, I> listItemCtor)
		{
			InitializeComponent();
			_listItemCtor = listItemCtor;
			_objects = objects;
			// This stays null unless a row is double-clicked. Escape or any other close therefore
			// leaves callers with null.
			SelectedObject = null;
		}

		/// <summary>
		/// Double click on group item.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Arguments.</param>
		private void onLevelDoubleClick(object sender, EventArgs e)
		{
			// Each row was built by _listItemCtor as I, so the cast gets back the object the row
			// was made from.
			SelectedObject = (objsListView.SelectedItems[0] as I).StorageObject;
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Load form.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Arguments.</param>
		private void onFormLoad(object sender, EventArgs e)
		{
			// Rows are rebuilt on each Load in _objects order. Repainting is held off until
			// EndUpdate.
			objsListView.BeginUpdate();
			objsListView.SuspendLayout();
			objsListView.Items.Clear();
			objsListView.Items.AddRange(_objects.Select(i => up(i)).ToArray());
			objsListView.ResumeLayout();
			objsListView.EndUpdate();
		}

		/// <summary>
		/// Process command key stroke.
		/// </summary>
		/// <param name="msg">Message.</param>
		/// <param name="keyData">Key data.</param>
		/// <returns>Result.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// <Esc>.
			if (keyData == Keys.Escape)
			{
				// Escape is handled before any control sees it. It always ends with Cancel and
				// leaves SelectedObject unchanged.
				DialogResult = DialogResult.Cancel;
				Close();
				return true;
			}

			// Every other key keeps its normal handling.
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}

namespace QuadeDor.GUI
{
	partial class ObjListLookupForm<T, I>
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			objsListView = new ColorizedListView();
			nameHeader = new ColumnHeader();
			idHeader = new ColumnHeader();
			SuspendLayout();
			// 
			// objsListView
			// 
			objsListView.Columns.AddRange(new ColumnHeader[] { nameHeader, idHeader });
			objsListView.Dock = DockStyle.Fill;
			objsListView.FullRowSelect = true;
			objsListView.GridLines = true;
			objsListView.Location = new Point(0, 0);
			objsListView.Name = "objsListView";
			objsListView.Size = new Size(386, 380);
			objsListView.TabIndex = 0;
			objsListView.UseCompatibleStateImageBehavior = false;
			objsListView.View = View.Details;
			objsListView.DoubleClick += new EventHandler(onLevelDoubleClick);
			// 
			// nameHeader
			// 
			nameHeader.Text = Resources.GUICommonTitle;
			nameHeader.Width = 280;
			// 
			// idHeader
			// 
			idHeader.Text = Resources.GUICommonNumber;
			idHeader.TextAlign = HorizontalAlignment.Center;
			idHeader.Width = 64;
			// 
			// ObjListLookupForm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(386, 380);
			Controls.Add(objsListView);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = Resources.level_small_icon;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ObjListLookupForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.GUIAccessLevelsList;
			Load += new EventHandler(onFormLoad);
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Object list view.
		/// </summary>
		private ListView objsListView;
		
		/// <summary>
		/// Name column header.
		/// </summary>
		private ColumnHeader nameHeader;

		/// <summary>
		/// Id header.
		/// </summary>
		private ColumnHeader idHeader;

		/// <summary>
		/// Used by onFormLoad to turn each object into a row.
		/// </summary>
		private I up(T i) => _listItemCtor(i);
	}
}
