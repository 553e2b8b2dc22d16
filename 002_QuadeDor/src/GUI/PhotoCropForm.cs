/*
 * Shows an image scaled to the screen and lets the user mark a crop rectangle on it, returning
 * that rectangle through CropRectangle when the dialog ends with OK. Mouse positions on the form
 * and on the frame label pass through _coordinateSystem into frame coordinates. A CropFrame keeps
 * the rectangle, and updateFrame maps it back to place and size the semi-transparent label.
 * Left-dragging on the form draws a new frame, left-dragging the label moves it, and the context
 * menu picks a preset format, crops or clears. The chosen format's Guid is written to the registry
 * on crop and read back next time to preselect it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	class PhotoCropForm : ColorizedForm
	{
		const float MAX_SCREEN_PERCENT = 0.75f;
		const float MIN_SCREEN_PERCENT = 0.25f;
		/// <summary>
		/// Converted pointer position where the left button went down inside the label;
		/// onLabelMouseMove subtracts it to get how far the label is being dragged.
		/// </summary>
		private Size _anchorOffset;
		private readonly CoordinateSystem _coordinateSystem;
		private ToolStripMenuItem _formatMenuItem;
		private ToolStripMenuItem _cropMenuItem;
		private ToolStripMenuItem _clearMenuItem;
		
		private CropFrame _frame;
		/// <summary>
		/// Never null: until updateFormatMenu assigns _frame, reads fall back to DEFAULT_FRAME.
		/// </summary>
		private CropFrame frame => _frame ?? DEFAULT_FRAME;

		static readonly CropFrame DEFAULT_FRAME = new CropFrame();
		/// <summary>
		/// Presets are static and shared by every instance of the form, so each constructor
		/// overwrites their MaxSize with its own image size, and their state carries across dialogs
		/// until Reset is called.
		/// </summary>
		static readonly List<CropFrame> FRAMES = new List<CropFrame>
		{
		#region Formats
			ProportionateCropFrame.Create("{2D227D17-30D0-4F52-829A-C5F16E39C6C2}", 3, 4, 0),
			ProportionateCropFrame.Create("{7B09789B-7A52-4A5C-BE53-E59BA8D70071}", 3, 4, 240),
			ProportionateCropFrame.Create("{EBFD25BA-416D-4961-B781-4AB12BB85913}", 3, 4, 360),
			ProportionateCropFrame.Create("{13BE812D-C381-40D9-BECC-5405C74EE690}", 3, 4, 480),
			ProportionateCropFrame.Create("{3D8DD7FF-8990-4C43-8AD9-412047B46257}", 3, 4, 600),
			ProportionateCropFrame.Create("{8B645E00-3339-4F93-9A28-AFE12B15E2FB}", 3, 4, 720),
			ProportionateCropFrame.Create("{3F7FDBE7-9797-4A11-97A5-65DD30051F41}", 3, 4, 840),
			ProportionateCropFrame.Create("{84974E50-173A-4EFB-9CE9-02240C52DAE5}", 3, 4, 960),
			ProportionateCropFrame.Create("{326D4D70-A896-492A-B794-0F02E15E8DBA}", 3, 4, 1080),
			ProportionateCropFrame.Create("{5EBAC778-318B-46A6-B510-9813B7142F5C}", 3, 4, 1200),
			ProportionateCropFrame.Create("{A4FA5C58-E6D9-43F8-8431-F47ACBB44FEC}", 3, 4, 1320),
			ProportionateCropFrame.Create("{212CAF5A-E57A-44F9-88BB-254044B4697D}", 3, 4, 1440),
			ProportionateCropFrame.Create("{26104924-0148-4094-A9D1-F249A04B3C9B}", 3, 4, 1560),
			ProportionateCropFrame.Create("{3DDAB44E-38EB-4B6F-B5FA-37B8F973790E}", 3, 4, 1680),
			ProportionateCropFrame.Create("{E128E46B-7C03-4497-9A4C-A283367B6C38}", 3, 4, 1800),
			ProportionateCropFrame.Create("{F7D11D43-CC28-44D8-8ADF-0E6FF7424DAD}", 3, 4, 1920),
			ProportionateCropFrame.Create("{7DB456BE-9E5A-4BB1-AA14-CC0CCDF91848}", 3, 4, 2040),
			ProportionateCropFrame.Create("{A0D2121B-49A5-42CC-9333-9F7FB29494C7}", 3, 4, 2160)
		#endregion
		};
		
		private System.ComponentModel.IContainer components;
		private Label cropFrameLabel;

		/// <summary>
		/// Set only by the Crop menu command; it stays an empty Rectangle if the dialog closes any
		/// other way.
		/// </summary>
		internal Rectangle CropRectangle { get; private set; }
		internal PhotoCropForm(Image image)
		{
			// On a null image InitializeComponent is skipped, so no controls are created, and the
			// dialog closes as Cancel once it loads.
			if (image == null)
			{
				DialogResult = DialogResult.Cancel;
				Load += (sender, e) =>
				{
					DialogResult = DialogResult.Cancel;
					Close();
				};
				return;
			}

			InitializeComponent();

			BackgroundImage = image;

			// The same factor on both axes keeps the image's aspect ratio, and the coordinate
			// system gets no offset.
			var screenScale = GeometryUtils.GetAccommodationScale(image.Size, Screen.PrimaryScreen.Bounds.Size, MIN_SCREEN_PERCENT, MAX_SCREEN_PERCENT);
			_coordinateSystem = new CoordinateSystem(new SizeF(screenScale, screenScale), Size.Empty);

			// The client area is the image size times that factor, and with Stretch layout the
			// background fills it exactly; e.g. a 2000x1500 image at scale 0.4 gives an 800x600
			// client area.
			ClientSize = GeometryUtils.Multiply((SizeF)image.Size, screenScale).ToSize();

			DEFAULT_FRAME.MaxSize = image.Size;
			FRAMES.ForEach(frame => frame.MaxSize = image.Size);
			
			var lastCropFrameGuid = Guid.Empty;
			Guid.TryParse(RegistryGUIHelper.Get().GetLastCropFrame(), out lastCropFrameGuid);

			_formatMenuItem = new ToolStripMenuItem(Resources.GUICropPhotoMenuFormat, Resources.misc_format);
			// Each item's Tag holds its frame's Guid, which onFormatChanged and updateFormatMenu
			// match against; the separator is not a ToolStripMenuItem, so the check loop skips it.
			_formatMenuItem.DropDownItems.Add(new ToolStripMenuItem(DEFAULT_FRAME.Name, null, onFormatChanged) { Tag = DEFAULT_FRAME.Guid });
			_formatMenuItem.DropDownItems.Add(new ToolStripSeparator());
			// Presets whose IsValid is false for this image are listed but disabled, and
			// updateFormatMenu also refuses to select them.
			_formatMenuItem.DropDownItems.AddRange(FRAMES.Select(frame => new ToolStripMenuItem(frame.Name, null, onFormatChanged) { Enabled = frame.IsValid, Tag = frame.Guid }).ToArray());

			_cropMenuItem = new ToolStripMenuItem(Resources.GUICropPhotoMenuCrop, Resources.misc_crop, onFrameLabelMenuCrop);
			_clearMenuItem = new ToolStripMenuItem(Resources.GUICropPhotoMenuClear, Resources.misc_cancel, onFrameLabelMenuClear);

			ContextMenuStrip.Items.Add(_formatMenuItem);
			ContextMenuStrip.Items.Add(_cropMenuItem);
			ContextMenuStrip.Items.Add(_clearMenuItem);

			// Must run last: it needs the menu items, the label and _coordinateSystem, all created
			// above.
			updateFormatMenu(lastCropFrameGuid);
		}

		private void updateFormatMenu(Guid guid)
		{
			// A Guid that matches no valid preset selects DEFAULT_FRAME.
			_frame = FRAMES.Find(frame => frame.IsValid && frame.Guid == guid) ?? DEFAULT_FRAME;
			
			foreach (var item in _formatMenuItem.DropDownItems.OfType<ToolStripMenuItem>())
				item.Checked = frame.Guid == (Guid)item.Tag;

			// Switching format always discards the current rectangle before the label is redrawn.
			frame.Reset();
			updateFrame();
		}

		private void onFormatChanged(object sender, EventArgs e)
		{
			if (sender is ToolStripMenuItem item && item.Tag != null)
			{
				Guid guid = (Guid)item.Tag;
				updateFormatMenu(guid);
			}
		}

		private void updateCaption()
		{
			var buffer = new StringBuilder(Resources.GUICropPhotoFormCaption);

			// The size appears only once the frame has one; e.g. 300 by 400 appends ". W 300 <-> H
			// 400 (0.75)".
			if (!frame.Size.IsEmpty)
				buffer.AppendFormat(". W {0} <-> H {1} ({2:F2})", frame.Size.Width, frame.Size.Height, (double)frame.Size.Width / frame.Size.Height);

			Text = buffer.ToString();
		}

		private void updateFrame()
		{
			// Frame values are in frame coordinates, so both location and size are converted back
			// to form pixels before the label is moved.
			var location = _coordinateSystem.ConvertPointBack(frame.Location);
			cropFrameLabel.Size = _coordinateSystem.ConvertSizeBack(frame.Size);
			cropFrameLabel.Location = location;

			updateCaption();
		}

		private void onFrameLabelMenuCrop(object sender, EventArgs e)
		{
			// The rectangle is taken in frame coordinates, not in form pixels.
			CropRectangle = new Rectangle(frame.Location, frame.Size);
			RegistryGUIHelper.Get().SetLastCropFrame(frame.Guid.ToString());

			DialogResult = DialogResult.OK;
			Close();
		}
		
		private void onFrameLabelMenuClear(object sender, EventArgs e)
		{
			frame.Reset();

			updateFrame();
		}

		private void onFormMouseMove(object sender, MouseEventArgs e)
		{
			// IsResizeEnabled is set by a left press on the form and cleared on release, so plain
			// hovering does nothing.
			if (!frame.IsResizeEnabled)
				return;

			var location = _coordinateSystem.ConvertPoint(e.Location);

			frame.SetEndPoint(location);

			updateFrame();
		}

		private void onFormMouseUp(object sender, MouseEventArgs e)
		{
			frame.IsResizeEnabled = false;
		}

		private void onFormMouseDown(object sender, MouseEventArgs e)
		{
			// onLabelMouseDown shows these again, so Crop and Clear are visible only after a right
			// press on the frame label.
			if (e.Button.HasFlag(MouseButtons.Right))
			{
				_cropMenuItem.Visible = false;
				_clearMenuItem.Visible = false;
			}

			if (e.Button.HasFlag(MouseButtons.Left))
			{
				frame.IsResizeEnabled = true;

				Point location = _coordinateSystem.ConvertPoint(e.Location);
				// The press point starts a new rectangle, and later mouse moves stretch it through
				// SetEndPoint.
				frame.SetStartPoint(location);
			}
		}

		private void onLabelMouseMove(object sender, MouseEventArgs e)
		{
			if (!e.Button.HasFlag(MouseButtons.Left))
				return;

			// The converted pointer position inside the label minus the grab point gives the drag
			// distance; e.g. grabbed at (10,10) and now at (15,12) gives an offset of (5,2) in
			// converted units.
			var size = Size.Subtract(new Size(_coordinateSystem.ConvertPoint(e.Location)), _anchorOffset);

			frame.SetOffset(size);

			// Only the location changes while dragging, so the size and the caption are left as
			// they are.
			cropFrameLabel.Location = _coordinateSystem.ConvertPointBack(frame.Location);
		}

		private void onLabelMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button.HasFlag(MouseButtons.Right))
			{
				_cropMenuItem.Visible = true;
				_clearMenuItem.Visible = true;
			}

			if (e.Button.HasFlag(MouseButtons.Left))
			{
				var location = _coordinateSystem.ConvertPoint(e.Location);
				_anchorOffset = new Size(location);
			}
		}

		private void onPredefineFrameComboChanged(object sender, EventArgs e)
		{
			frame.Reset();

			updateFrame();
		}

		#region Windows Form Designer Code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cropFrameLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// contextMenuStrip
			// 
			this.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			// 
			// cropFrameLabel
			// 
			this.cropFrameLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.cropFrameLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.onLabelMouseDown);
			this.cropFrameLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.onLabelMouseMove);
			this.cropFrameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cropFrameLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cropFrameLabel.Location = new System.Drawing.Point(87, 45);
			this.cropFrameLabel.Name = "cropFrameLabel";
			this.cropFrameLabel.Size = new System.Drawing.Size(204, 99);
			this.cropFrameLabel.TabIndex = 0;
			// 
			// PhotoCropForm
			// 
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.onFormMouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.onFormMouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.onFormMouseMove);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(554, 408);
			this.Controls.Add(this.cropFrameLabel);
			this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.crop_photo;
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "PhotoCropForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICropPhotoFormCaption;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
