/*
 * Dialog that shows a user's card data and keys from an incoming Msg and answers it with a
 * SEND_REACT message. UpdateData fills the controls, asks for the user's photo through a GET_FILE
 * message and loads whatever copy is already on disk; UpdatePhoto reloads it later. OK replies
 * with the keys checked on the first tab or with the count on the second tab. Cancel and the
 * window's close button reply CANCEL. Each reply echoes the request's dest_type, dest_id and
 * transaction_id. The user cannot close the form, only hide it, and it is cleared for reuse.
 */
using System;
using System.IO;
using System.Windows.Forms;

using DRAREREX.Misc;
using QuadeDor.Base;
using System.ComponentModel;
using System.Drawing;

namespace QuadeDor.keywatcher_interface_run
{
	public class KeywatcherForm : Form
	{
		/// <summary>
		/// Message currently displayed; replies are built from it, and clearData leaves it in
		/// place.
		/// </summary>
		private Msg _msg;
		private IContainer components;

		#region Controls
		private PictureBox _userPhoto;
		private Button _cancel;
		private Button _ok;
		private TabControl _tabs;
		private TabPage _removeKeys;
		private TabPage _returnKeys;
		private SplitContainer splitContainer1;
		private Label _keysAccessLabel;
		private CheckedListBox _keysAccess;
		private Label _keysNotAccessLabel;
		private CheckedListBox _keysNotAccess;
		private Label _countKeysLabel;
		private NumericUpDown _countKeys;
		private Label _userNumberLabel;
		private TextBox _userNumber;
		private TextBox _userSurname;
		private Label _userSurnameLabel;
		private TextBox _userName;
		private Label _userNameLabel;
		private TextBox _userPatronymic;
		private Label _userPatronymicLabel;
		private TextBox _userDepartment;
		private Label _userDepartmentLabel;
		private TextBox _userPost;
		private Label _userPostLabel;
		private CheckBox _userIsBlocked;
		private CheckBox _userIsExpired;
		#endregion


		#region Constructor
		/// <summary>
		/// Конструктор
		/// </summary>
		public KeywatcherForm()
		{
			InitializeComponent();
			_userNumberLabel.Text = Properties.Resources.Number;
			_userNameLabel.Text = Properties.Resources.Name;
			_userSurnameLabel.Text = Properties.Resources.Surname;
			_userPatronymicLabel.Text = Properties.Resources.Patronymic;
			_userDepartmentLabel.Text = Properties.Resources.Department;
			_userPostLabel.Text = Properties.Resources.Port;
			_userIsBlocked.Text = Properties.Resources.UserIsBlock;
			_userIsExpired.Text = Properties.Resources.CardIsExpired;

			_removeKeys.Text = Properties.Resources.RemoveKeys;
			_returnKeys.Text = Properties.Resources.ReturnKeys;
			_keysAccessLabel.Text = Properties.Resources.AccessKeys;
			_keysNotAccessLabel.Text = Properties.Resources.NotAccessKeys;

			_countKeysLabel.Text = Properties.Resources.CountKeyForReturn;

			_ok.Text = Properties.Resources.Ok;
			_cancel.Text = Properties.Resources.Cancel;

			CreateControl();
		}
		#endregion


		#region
		/// <summary>
		/// Очистка данных
		/// </summary>
		private void clearData()
		{
			this._userPhoto.Image = null;
			this._userNumber.Text = string.Empty;
			this._userSurname.Text = string.Empty;
			this._userName.Text = string.Empty;
			this._userPatronymic.Text = string.Empty;
			this._userDepartment.Text = string.Empty;
			this._userPost.Text = string.Empty;
			this._userIsBlocked.Checked = false;
			this._userIsExpired.Checked = false;
			this._keysAccess.Items.Clear();
			this._keysNotAccess.Items.Clear();
			// 1 is the control's minimum; a lower value would make NumericUpDown throw.
			this._countKeys.Value = 1;
		}
		#endregion


		#region
		/// <summary>
		/// Обновление данных на диалоге
		/// </summary>
		/// <param name="msg">Сообщение</param>
		/// <returns>Были ли данные установлены</returns>
		public bool UpdateData(Msg msg)
		{
			clearData();
			this._msg = msg;

			// A null message leaves the dialog empty, and later OK, Cancel and UpdatePhoto calls
			// then do nothing.
			if (this._msg == null) return false;

			getPhoto();
			// The photo requested by getPhoto may not have arrived yet. This loads any earlier
			// copy, and a FILE_SENT message reloads it.
			UpdatePhoto();
			this.Text = msg.SourceType + @" " + msg.SourceId;
			this._userNumber.Text = this._msg.GetParam("user_id");
			this._userSurname.Text = this._msg.GetParam("user_surname");
			this._userName.Text = this._msg.GetParam("user_name");
			this._userPatronymic.Text = this._msg.GetParam("user_patronymic");
			this._userDepartment.Text = this._msg.GetParam("user_department");
			this._userPost.Text = this._msg.GetParam("user_post");
			// Any value other than the string "0" checks the box.
			this._userIsBlocked.Checked = this._msg.GetParam("user_is_locked") != "0";
			this._userIsExpired.Checked = this._msg.GetParam("user_is_expired") != "0";

			var countKeys = this._msg.GetParamAsInt32("KEYS.count");
			// Only keys with inventory "1" are listed, split by access. Example: count 3,
			// inventory 1,0,1 and access 1,?,0 put key 0 in the access list and key 2 in the other
			// list, and skip key 1.
			for (int i = 0; i < countKeys; i++)
			{
				if (this._msg.GetParam(string.Format("KEYS.inventory.{0}", i)) == @"1")
				{
					var keyId = this._msg.GetParam(string.Format("KEYS.id.{0}", i));
					var keyName = this._msg.GetParam(string.Format("KEYS.name.{0}", i));
					var element = new Element(keyId, keyName);
					if (this._msg.GetParam(string.Format("KEYS.access.{0}", i)) == @"1")
						this._keysAccess.Items.Add(element);
					else
						this._keysNotAccess.Items.Add(element);
				}
			}
			return true;
		}
		#endregion


		#region
		/// <summary>
		/// Обновление фотографии пользователя
		/// </summary>
		public void UpdatePhoto()
		{
			if (_msg == null) return;

			// The install path is prefixed directly, with no separator added: user_id 17 gives
			// that path followed by bmp\person\17.bmp.
			string photoPath = string.Format(KWIOptions.INSTALL_INTELLECT_PATH + KWIOptions.PERSON_PATH, _msg.GetParam(@"user_id"));

			try
			{
				// A missing or unreadable file is ignored, and the picture stays empty.
				_userPhoto.Load(photoPath);
			}
			catch
			{

			}
		}
		#endregion


		#region
		private void getPhoto()
		{
			if (this._msg == null) return;


			// photoLocation is the file name relative to the install path; photoPath is the local
			// destination.
			var photoLocation = string.Format(KWIOptions.PERSON_PATH, _msg.GetParam(@"user_id"));
			var photoPath = string.Format(KWIOptions.INSTALL_INTELLECT_PATH + KWIOptions.PERSON_PATH, _msg.GetParam(@"user_id"));

			Msg file_query = new Msg("CORE", string.Empty, "GET_FILE", string.Empty);
			file_query.SetParam("objtype", _msg.SourceType);
			file_query.SetParam("objid", _msg.SourceId);
			file_query.SetParam("filename", photoLocation);
			file_query.SetParamInt("relative", 1);
			file_query.SetParam("file_to", photoPath);
			// The local copy's write time is sent with the request. If reading it throws, date and
			// time are left out.
			try
			{
				var time = File.GetLastWriteTime(photoPath);
				file_query.SetParam("date", time.ToString(@"dd-MM-yy"));
				file_query.SetParam("time", time.ToString(@"HH:mm:ss"));
			}
			catch { }
			file_query.SetParamInt("core_global", 0);
			App.Inst.SendMessage(ref file_query);
		}
		#endregion


		#region
		private void ok_Click(object sender, EventArgs e)
		{
			if (this._msg == null) return;
			Msg react = new Msg(this._msg.SourceType, this._msg.SourceId, @"SEND_REACT", string.Empty);
			react.SetParam("sr_objecttype", _msg.GetParam(@"dest_type"));
			react.SetParam("sr_objectid", _msg.GetParam(@"dest_id"));
			react.SetParam("transaction_id", _msg.GetParam(@"transaction_id"));
			if (this._tabs.SelectedTab == _removeKeys)
			{
				react.SetParam("sr_react", "REMOVE_KEYS");
				// Ids are numbered one after another, access list first. Example: two keys checked
				// there and one in the other list give KEYS.id.0 and KEYS.id.1 from the first
				// list, KEYS.id.2 from the second, and KEYS.count 3.
				react.SetParamInt("KEYS.count", this._keysAccess.CheckedItems.Count + this._keysNotAccess.CheckedItems.Count);
				var counter = 0;
				foreach (var item in this._keysAccess.CheckedItems)
				{
					react.SetParam(string.Format("KEYS.id.{0}", counter), (item as Element).Id);
					counter++;
				}
				foreach (var item in this._keysNotAccess.CheckedItems)
				{
					react.SetParam(string.Format("KEYS.id.{0}", counter), (item as Element).Id);
					counter++;
				}
				App.Inst.SendMessage(ref react);
			}
			else if(this._tabs.SelectedTab == _returnKeys)
			{
				react.SetParam("sr_react", "RETURN_KEYS");
				// The decimal count, from 1 to 20, is sent as text.
				react.SetParam("count_keys", this._countKeys.Value.ToString());
				App.Inst.SendMessage(ref react);
			}

			// The dialog is hidden even when no tab matched and nothing was sent.
			Hide();
			clearData();
		}
		#endregion


		#region
		private void cancel_Click(object sender, EventArgs e)
		{
			Hide();
			sendCancel();
			clearData();
		}

		private void KeywatcherForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is cancelled so the single form hosted by DialogWrapper stays alive; it is
			// hidden and answered with CANCEL instead.
			e.Cancel = true;
			Hide();
			sendCancel();
			clearData();
		}

		private void sendCancel()
		{
			if (this._msg == null) return;
			Msg react = new Msg(this._msg.SourceType, this._msg.SourceId, @"SEND_REACT", string.Empty);
			react.SetParam("sr_objecttype", _msg.GetParam(@"dest_type"));
			react.SetParam("sr_objectid", _msg.GetParam(@"dest_id"));
			react.SetParam("transaction_id", _msg.GetParam(@"transaction_id"));
			react.SetParam("sr_react", "CANCEL");
			App.Inst.SendMessage(ref react);
		}
		#endregion


		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion


		#region
		private void InitializeComponent()
		{
			this._userPhoto = new System.Windows.Forms.PictureBox();
			this._cancel = new System.Windows.Forms.Button();
			this._ok = new System.Windows.Forms.Button();
			this._tabs = new System.Windows.Forms.TabControl();
			this._removeKeys = new System.Windows.Forms.TabPage();
			this._returnKeys = new System.Windows.Forms.TabPage();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this._keysAccessLabel = new System.Windows.Forms.Label();
			this._keysAccess = new System.Windows.Forms.CheckedListBox();
			this._keysNotAccessLabel = new System.Windows.Forms.Label();
			this._keysNotAccess = new System.Windows.Forms.CheckedListBox();
			this._countKeysLabel = new System.Windows.Forms.Label();
			this._countKeys = new System.Windows.Forms.NumericUpDown();
			this._userNumberLabel = new System.Windows.Forms.Label();
			this._userNumber = new System.Windows.Forms.TextBox();
			this._userSurname = new System.Windows.Forms.TextBox();
			this._userSurnameLabel = new System.Windows.Forms.Label();
			this._userName = new System.Windows.Forms.TextBox();
			this._userNameLabel = new System.Windows.Forms.Label();
			this._userPatronymic = new System.Windows.Forms.TextBox();
			this._userPatronymicLabel = new System.Windows.Forms.Label();
			this._userDepartment = new System.Windows.Forms.TextBox();
			this._userDepartmentLabel = new System.Windows.Forms.Label();
			this._userPost = new System.Windows.Forms.TextBox();
			this._userPostLabel = new System.Windows.Forms.Label();
			this._userIsBlocked = new System.Windows.Forms.CheckBox();
			this._userIsExpired = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this._userPhoto)).BeginInit();
			this._tabs.SuspendLayout();
			this._removeKeys.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this._returnKeys.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._countKeys)).BeginInit();
			this.SuspendLayout();
			// 
			// _userPhoto
			// 
			this._userPhoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._userPhoto.Location = new System.Drawing.Point(13, 13);
			this._userPhoto.Name = "_userPhoto";
			this._userPhoto.Size = new System.Drawing.Size(200, 200);
			this._userPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this._userPhoto.TabIndex = 0;
			this._userPhoto.TabStop = false;
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.Location = new System.Drawing.Point(397, 377);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.TabIndex = 3;
			this._cancel.Text = "Отмена";
			this._cancel.UseVisualStyleBackColor = true;
			this._cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// _ok
			// 
			this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._ok.Location = new System.Drawing.Point(316, 377);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(75, 23);
			this._ok.TabIndex = 5;
			this._ok.Text = "OK";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this.ok_Click);
			// 
			// _tabs
			// 
			this._tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._tabs.Controls.Add(this._removeKeys);
			this._tabs.Controls.Add(this._returnKeys);
			this._tabs.Location = new System.Drawing.Point(13, 220);
			this._tabs.Name = "_tabs";
			this._tabs.SelectedIndex = 0;
			this._tabs.Size = new System.Drawing.Size(459, 151);
			this._tabs.TabIndex = 6;
			// 
			// _removeKeys
			// 
			this._removeKeys.Controls.Add(this.splitContainer1);
			this._removeKeys.Location = new System.Drawing.Point(4, 22);
			this._removeKeys.Name = "_removeKeys";
			this._removeKeys.Padding = new System.Windows.Forms.Padding(3);
			this._removeKeys.Size = new System.Drawing.Size(451, 125);
			this._removeKeys.TabIndex = 0;
			this._removeKeys.Text = "Выдать ключи";
			this._removeKeys.UseVisualStyleBackColor = true;
			// 
			// _returnKeys
			// 
			this._returnKeys.Controls.Add(this._countKeysLabel);
			this._returnKeys.Controls.Add(this._countKeys);
			this._returnKeys.Location = new System.Drawing.Point(4, 22);
			this._returnKeys.Name = "_returnKeys";
			this._returnKeys.Padding = new System.Windows.Forms.Padding(3);
			this._returnKeys.Size = new System.Drawing.Size(451, 125);
			this._returnKeys.TabIndex = 2;
			this._returnKeys.Text = "Принять ключи";
			this._returnKeys.UseVisualStyleBackColor = true;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(3, 3);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._keysAccessLabel);
			this.splitContainer1.Panel1.Controls.Add(this._keysAccess);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._keysNotAccessLabel);
			this.splitContainer1.Panel2.Controls.Add(this._keysNotAccess);
			this.splitContainer1.Size = new System.Drawing.Size(445, 119);
			this.splitContainer1.SplitterDistance = 201;
			this.splitContainer1.TabIndex = 0;
			// 
			// _keysAccessLabel
			// 
			this._keysAccessLabel.AutoSize = true;
			this._keysAccessLabel.Location = new System.Drawing.Point(4, 4);
			this._keysAccessLabel.Name = "_keysAccessLabel";
			this._keysAccessLabel.Size = new System.Drawing.Size(98, 13);
			this._keysAccessLabel.TabIndex = 1;
			this._keysAccessLabel.Text = "Доступные ключи";
			// 
			// _keysAccess
			// 
			this._keysAccess.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._keysAccess.CheckOnClick = true;
			this._keysAccess.FormattingEnabled = true;
			this._keysAccess.Location = new System.Drawing.Point(3, 20);
			this._keysAccess.Name = "_keysAccess";
			this._keysAccess.Size = new System.Drawing.Size(195, 94);
			this._keysAccess.Sorted = true;
			this._keysAccess.TabIndex = 0;
			// 
			// _keysNotAccessLabel
			// 
			this._keysNotAccessLabel.AutoSize = true;
			this._keysNotAccessLabel.Location = new System.Drawing.Point(3, 4);
			this._keysNotAccessLabel.Name = "_keysNotAccessLabel";
			this._keysNotAccessLabel.Size = new System.Drawing.Size(109, 13);
			this._keysNotAccessLabel.TabIndex = 2;
			this._keysNotAccessLabel.Text = "Недоступные ключи";
			// 
			// _keysNotAccess
			// 
			this._keysNotAccess.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._keysNotAccess.CheckOnClick = true;
			this._keysNotAccess.FormattingEnabled = true;
			this._keysNotAccess.Location = new System.Drawing.Point(3, 20);
			this._keysNotAccess.Name = "_keysNotAccess";
			this._keysNotAccess.Size = new System.Drawing.Size(234, 94);
			this._keysNotAccess.Sorted = true;
			this._keysNotAccess.TabIndex = 1;
			// 
			// _countKeysLabel
			// 
			this._countKeysLabel.AutoSize = true;
			this._countKeysLabel.Location = new System.Drawing.Point(7, 13);
			this._countKeysLabel.Name = "_countKeysLabel";
			this._countKeysLabel.Size = new System.Drawing.Size(177, 13);
			this._countKeysLabel.TabIndex = 1;
			this._countKeysLabel.Text = "Количество ключей для возврата";
			// 
			// _countKeys
			// 
			this._countKeys.Location = new System.Drawing.Point(6, 29);
			this._countKeys.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this._countKeys.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._countKeys.Name = "_countKeys";
			this._countKeys.Size = new System.Drawing.Size(178, 20);
			this._countKeys.TabIndex = 0;
			this._countKeys.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// _userNumberLabel
			// 
			this._userNumberLabel.AutoSize = true;
			this._userNumberLabel.Location = new System.Drawing.Point(220, 13);
			this._userNumberLabel.Name = "_userNumberLabel";
			this._userNumberLabel.Size = new System.Drawing.Size(41, 13);
			this._userNumberLabel.TabIndex = 7;
			this._userNumberLabel.Text = "Номер";
			// 
			// _userNumber
			// 
			this._userNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._userNumber.Location = new System.Drawing.Point(328, 10);
			this._userNumber.Name = "_userNumber";
			this._userNumber.ReadOnly = true;
			this._userNumber.Size = new System.Drawing.Size(144, 20);
			this._userNumber.TabIndex = 8;
			this._userNumber.WordWrap = false;
			// 
			// _userSurname
			// 
			this._userSurname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._userSurname.Location = new System.Drawing.Point(328, 36);
			this._userSurname.Name = "_userSurname";
			this._userSurname.ReadOnly = true;
			this._userSurname.Size = new System.Drawing.Size(144, 20);
			this._userSurname.TabIndex = 10;
			this._userSurname.WordWrap = false;
			// 
			// _userSurnameLabel
			// 
			this._userSurnameLabel.AutoSize = true;
			this._userSurnameLabel.Location = new System.Drawing.Point(220, 39);
			this._userSurnameLabel.Name = "_userSurnameLabel";
			this._userSurnameLabel.Size = new System.Drawing.Size(56, 13);
			this._userSurnameLabel.TabIndex = 9;
			this._userSurnameLabel.Text = "Фамилия";
			// 
			// _userName
			// 
			this._userName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._userName.Location = new System.Drawing.Point(328, 62);
			this._userName.Name = "_userName";
			this._userName.ReadOnly = true;
			this._userName.Size = new System.Drawing.Size(144, 20);
			this._userName.TabIndex = 12;
			this._userName.WordWrap = false;
			// 
			// _userNameLabel
			// 
			this._userNameLabel.AutoSize = true;
			this._userNameLabel.Location = new System.Drawing.Point(220, 65);
			this._userNameLabel.Name = "_userNamelabel";
			this._userNameLabel.Size = new System.Drawing.Size(29, 13);
			this._userNameLabel.TabIndex = 11;
			this._userNameLabel.Text = "Имя";
			// 
			// _userPatronymic
			// 
			this._userPatronymic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._userPatronymic.Location = new System.Drawing.Point(328, 88);
			this._userPatronymic.Name = "_userPatronymic";
			this._userPatronymic.ReadOnly = true;
			this._userPatronymic.Size = new System.Drawing.Size(144, 20);
			this._userPatronymic.TabIndex = 14;
			this._userPatronymic.WordWrap = false;
			// 
			// _userPatronymicLabel
			// 
			this._userPatronymicLabel.AutoSize = true;
			this._userPatronymicLabel.Location = new System.Drawing.Point(220, 91);
			this._userPatronymicLabel.Name = "_userPatronymicLabel";
			this._userPatronymicLabel.Size = new System.Drawing.Size(54, 13);
			this._userPatronymicLabel.TabIndex = 13;
			this._userPatronymicLabel.Text = "Отчество";
			// 
			// _userDepartment
			// 
			this._userDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._userDepartment.Location = new System.Drawing.Point(328, 114);
			this._userDepartment.Name = "_userDepartment";
			this._userDepartment.ReadOnly = true;
			this._userDepartment.Size = new System.Drawing.Size(144, 20);
			this._userDepartment.TabIndex = 16;
			this._userDepartment.WordWrap = false;
			// 
			// _userDepartmentLabel
			// 
			this._userDepartmentLabel.AutoSize = true;
			this._userDepartmentLabel.Location = new System.Drawing.Point(220, 117);
			this._userDepartmentLabel.Name = "_userDepartmentLabel";
			this._userDepartmentLabel.Size = new System.Drawing.Size(38, 13);
			this._userDepartmentLabel.TabIndex = 15;
			this._userDepartmentLabel.Text = "Отдел";
			// 
			// _userPost
			// 
			this._userPost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._userPost.Location = new System.Drawing.Point(328, 140);
			this._userPost.Name = "_userPost";
			this._userPost.ReadOnly = true;
			this._userPost.Size = new System.Drawing.Size(144, 20);
			this._userPost.TabIndex = 18;
			this._userPost.WordWrap = false;
			// 
			// _userPostLabel
			// 
			this._userPostLabel.AutoSize = true;
			this._userPostLabel.Location = new System.Drawing.Point(220, 143);
			this._userPostLabel.Name = "_userPostLabel";
			this._userPostLabel.Size = new System.Drawing.Size(65, 13);
			this._userPostLabel.TabIndex = 17;
			this._userPostLabel.Text = "Должность";
			// 
			// _userIsBlocked
			// 
			this._userIsBlocked.AutoCheck = false;
			this._userIsBlocked.AutoSize = true;
			this._userIsBlocked.Location = new System.Drawing.Point(223, 166);
			this._userIsBlocked.Name = "_userIsLocked";
			this._userIsBlocked.Size = new System.Drawing.Size(174, 17);
			this._userIsBlocked.TabIndex = 21;
			this._userIsBlocked.Text = "Пользователь заблокирован";
			this._userIsBlocked.UseVisualStyleBackColor = true;
			// 
			// _userIsExpired
			// 
			this._userIsExpired.AutoCheck = false;
			this._userIsExpired.AutoSize = true;
			this._userIsExpired.Location = new System.Drawing.Point(223, 189);
			this._userIsExpired.Name = "_userIsExpired";
			this._userIsExpired.Size = new System.Drawing.Size(118, 17);
			this._userIsExpired.TabIndex = 22;
			this._userIsExpired.Text = "Карта просрочена";
			this._userIsExpired.UseVisualStyleBackColor = true;
			// 
			// KeywatcherForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 412);
			this.Controls.Add(this._userIsExpired);
			this.Controls.Add(this._userIsBlocked);
			this.Controls.Add(this._userPost);
			this.Controls.Add(this._userPostLabel);
			this.Controls.Add(this._userDepartment);
			this.Controls.Add(this._userDepartmentLabel);
			this.Controls.Add(this._userPatronymic);
			this.Controls.Add(this._userPatronymicLabel);
			this.Controls.Add(this._userName);
			this.Controls.Add(this._userNameLabel);
			this.Controls.Add(this._userSurname);
			this.Controls.Add(this._userSurnameLabel);
			this.Controls.Add(this._userNumber);
			this.Controls.Add(this._userNumberLabel);
			this.Controls.Add(this._tabs);
			this.Controls.Add(this._ok);
			this.Controls.Add(this._cancel);
			this.Controls.Add(this._userPhoto);
			this.MinimumSize = new System.Drawing.Size(500, 450);
			this.Name = "KeywatcherForm";
			this.ShowIcon = false;
			this.Text = "MainForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.KeywatcherForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this._userPhoto)).EndInit();
			this._tabs.ResumeLayout(false);
			this._removeKeys.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this._returnKeys.ResumeLayout(false);
			this._returnKeys.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._countKeys)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
