/*
 * Provides person-search filter controls. Each one shows its criterion, saves it as XML attributes
 * and tests a Person against it. Every constructor goes through a private init, which builds the
 * widgets and then copies the starting values into both the widgets and the backing fields. Event
 * handlers keep those fields in step with the widgets. checkPerson reads only the fields, while
 * appendDataToXElement reads the widgets directly. Each static TryUnpack reads back what
 * appendDataToXElement wrote and returns false with a null filter when a required attribute is
 * missing or rejected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AM.GUI.Theme;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Matches persons who hold the selected access level, directly or indirectly, with an optional
	/// inversion of the result.
	/// </summary>
	class AccessLevelFilter : ExpressionControl
	{
		/// <summary>
		/// Mirrors invertCheck and is XORed with the match result in checkPerson.
		/// </summary>
		bool _inversion;
		/// <summary>
		/// Level under test; it becomes null when the combo has no AccessLevel selected, and
		/// checkPerson then rejects everyone.
		/// </summary>
		AccessLevel _level;
		IContainer components;
		ComboBox alCombo;
		Label fieldDescriptionLabel;
		CheckBox invertCheck;
		Button levelSearchButton;
		
		/// <summary>
		/// Used by TryUnpack to restore a saved level and inversion.
		/// </summary>
		AccessLevelFilter(AccessLevel levelToSelect, bool inverted)
		{
			init(levelToSelect, inverted);
		}

		void init(AccessLevel levelToSelect, bool inverted)
		{
			InitializeComponent();

			_inversion = inverted;

			invertCheck.Checked = _inversion;
			// The handler is attached after the initial Checked assignment, so _inversion is set
			// explicitly above rather than by the event.
			invertCheck.CheckedChanged += (s, e) => { _inversion = invertCheck.Checked; };


			// The two predefined levels come first, ahead of the stored levels sorted by name, and
			// are saved by CoreId rather than by Guid.
			alCombo.Items.Add(AccessLevel.Everywhere);
			alCombo.Items.Add(AccessLevel.Nowhere);

			var accessLevels = new List<AccessLevel>(CoreSingleton.Get().Storage.AccessLevels);
			accessLevels.Sort(new StorageObjectNameComparer());
			alCombo.Items.AddRange(accessLevels.ToArray());
			_level = levelToSelect;
			// Selection works by object identity; TryUnpack passes either a predefined level or an
			// instance taken from Storage.AccessLevels, the same objects added to the combo here.
			alCombo.SelectedItem = _level;
			alCombo.SelectedIndexChanged += (s, e) => { _level = alCombo.SelectedItem as AccessLevel; };
		}

		internal AccessLevelFilter()
		{
			init(AccessLevel.Everywhere, false);
		}

		/// <summary>
		/// On a successful search the combo selection changes, which fires SelectedIndexChanged and
		/// updates _level.
		/// </summary>
		void onBrowseLevel(object sender, EventArgs e)
		{
			var searchForm = ObjListSearchFormBase<AccessLevel>.CreateAccessLevelSearchForm();
			AccessLevel foundLevel;
			if (searchForm.DoSearch(out foundLevel))
				alCombo.SelectedItem = foundLevel;
		}

		protected override void appendDataToXElement(XElement root)
		{
			var selectedLevel = alCombo.SelectedItem as AccessLevel;
			// TryUnpack tells the two forms apart by comparing the value against the two
			// predefined CoreIds before trying to parse a Guid.
			string levelID = selectedLevel.IsPredefined ? selectedLevel.CoreId : selectedLevel.CoreGuid.ToString();
			root.Add(new XAttribute("invert", invertCheck.Checked), new XAttribute("obj_guid", levelID));
		}

		/// <summary>
		/// Only a missing or blank obj_guid, or a bad invert attribute, returns false. A value
		/// equal to Nowhere.CoreId restores Nowhere. A value that is not a Guid, or a Guid matching
		/// no stored level, falls back to Everywhere and still returns true.
		/// </summary>
		internal static bool TryUnpack(XElement data, out ExpressionControl filter)
		{
			AccessLevel createLevel = AccessLevel.Everywhere;
			var levelGuid = data.Attribute("obj_guid");
			bool inverted;
			if (levelGuid == null || string.IsNullOrWhiteSpace(levelGuid.Value) ||
				!extractBoolAttribute(data, "invert", out inverted))
			{
				filter = null;
				return false;
			}
			if (levelGuid.Value == AccessLevel.Nowhere.CoreId) createLevel = AccessLevel.Nowhere;
			else if (levelGuid.Value != AccessLevel.Everywhere.CoreId)
			{
				Guid parsedLevelGuid;
				if (Guid.TryParse(levelGuid.Value, out parsedLevelGuid))
				{
					var foundLevel = CoreSingleton.Get().Storage.AccessLevels.FirstOrDefault(l => l.CoreGuid == parsedLevelGuid);
					if (foundLevel != null)
						createLevel = foundLevel;
				}
			}
			filter = new AccessLevelFilter(createLevel, inverted);
			return true;
		}

		protected override bool checkPerson(Person person)
		{
			if (_level == null) return false;

			List<AccessLevel> indirectLevels;
			// GetFullAccessLevels returns the direct levels and fills indirectLevels through out;
			// a hit in either list counts as a match.
			bool simpleCheck = person.GetFullAccessLevels(out indirectLevels).Contains(_level) || indirectLevels.Contains(_level);
			// For a person who holds the level, the result is true when not inverted and false
			// when inverted; for a person who lacks it, the results are reversed.
			return _inversion ^ simpleCheck;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.alCombo = new System.Windows.Forms.ComboBox();
			this.fieldDescriptionLabel = new System.Windows.Forms.Label();
			this.invertCheck = new System.Windows.Forms.CheckBox();
			this.levelSearchButton = new AM.GUI.Theme.ColorizedButton();
			this.SuspendLayout();
			// 
			// alCombo
			// 
			this.alCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.alCombo.FormattingEnabled = true;
			this.alCombo.Location = new System.Drawing.Point(6, 49);
			this.alCombo.Name = "alCombo";
			this.alCombo.Size = new System.Drawing.Size(259, 21);
			this.alCombo.TabIndex = 0;
			// 
			// fieldDescriptionLabel
			// 
			this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, -1);
			this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
			this.fieldDescriptionLabel.Size = new System.Drawing.Size(157, 18);
			this.fieldDescriptionLabel.TabIndex = 2;
			this.fieldDescriptionLabel.Text = account_manager_run.Properties.Resources.AccessLevelCaption;
			this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// invertCheck
			// 
			this.invertCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.invertCheck.Location = new System.Drawing.Point(173, 3);
			this.invertCheck.Name = "invertCheck";
			this.invertCheck.Size = new System.Drawing.Size(124, 17);
			this.invertCheck.TabIndex = 4;
			this.invertCheck.Text = account_manager_run.Properties.Resources.GUIExpressionInvert;
			this.invertCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.invertCheck.UseVisualStyleBackColor = true;
			// 
			// levelSearchButton
			// 
			this.levelSearchButton.Image = account_manager_run.Properties.Resources.misc_search;
			this.levelSearchButton.Location = new System.Drawing.Point(271, 48);
			this.levelSearchButton.Name = "levelSearchButton";
			this.levelSearchButton.Size = new System.Drawing.Size(23, 23);
			this.levelSearchButton.TabIndex = 5;
			this.levelSearchButton.UseVisualStyleBackColor = true;
			this.levelSearchButton.Click += new System.EventHandler(this.onBrowseLevel);
			// 
			// AccessLevelFilter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.levelSearchButton);
			this.Controls.Add(this.invertCheck);
			this.Controls.Add(this.fieldDescriptionLabel);
			this.Controls.Add(this.alCombo);
			this.Name = "AccessLevelFilter";
			this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
			this.ResumeLayout(false);
		}
	}
	// CardsFilter
	class CardsFilter : ExpressionControl
	{
		/// <summary>
		/// When set, only persons with no cards match, and the facility and card texts are ignored.
		/// </summary>
		bool _withoutCards;
		string _facility;
		string _card;
		/// <summary>
		/// Combo indices kept for checkPerson, which casts them to Utils.CheckModes; the combo
		/// handlers update them.
		/// </summary>
		int _lastFacOpComboSelectedIndex;
		int _lastCardOpComboSelectedIndex;
		IContainer components;
		Label fieldDescriptionLabel;
		Label facilityLabel;
		TextBox facilityText;
		TextBox cardText;
		Label cardLabel;
		ComboBox facOpCombo;
		ComboBox cardOpCombo;
		CheckBox withoutCardCheck;

		void init(string facility, string cardCode, bool woutCard, int fCompIndex, int cCompIndex)
		{
			InitializeComponent();

			_facility = facility;
			facilityText.Text = _facility;
			facilityText.TextChanged += (s, e) => { _facility = facilityText.Text; };
			_card = cardCode;
			cardText.Text = _card;
			cardText.TextChanged += (s, e) => { _card = cardText.Text; };

			// The index must lie within the four combo items, or the WinForms setter throws
			// ArgumentOutOfRangeException.
			facOpCombo.SelectedIndex = fCompIndex;
			_lastFacOpComboSelectedIndex = fCompIndex;

			cardOpCombo.SelectedIndex = cCompIndex;
			_lastCardOpComboSelectedIndex = cCompIndex;

			_withoutCards = woutCard;
			// When woutCard is true this fires onWithoutCardCheckChanged, which disables the
			// inputs; when it is false no event fires and the inputs stay enabled.
			withoutCardCheck.Checked = _withoutCards;
		}

		internal CardsFilter()
		{
			init(string.Empty, string.Empty, false, 0, 0);
		}

		internal CardsFilter(string facility, string cardCode)
		{
			init(facility, cardCode, false, 0, 0);
		}

		internal CardsFilter(string facility, string cardCode, bool woutCard, int fCompIndex, int cCompIndex)
		{
			init(facility, cardCode, woutCard, fCompIndex, cCompIndex);
		}

		protected override void appendDataToXElement(XElement root)
		{
			// The comparison modes are stored as combo indices, which TryUnpack accepts only
			// within 0 to 3.
			root.Add(new XAttribute("without_card", withoutCardCheck.Checked),
												new XAttribute("facility", facilityText.Text),
											new XAttribute("card_code", cardText.Text),
											new XAttribute("fc_compare", facOpCombo.SelectedIndex),
											new XAttribute("cc_compare", cardOpCombo.SelectedIndex));
		}

		/// <summary>
		/// The five attributes are checked in order, and the first one that is missing or rejected
		/// returns false with a null filter.
		/// </summary>
		internal static bool TryUnpack(XElement data, out ExpressionControl filter)
		{
			bool withoutCard;
			if (!extractBoolAttribute(data, "without_card", out withoutCard))
			{
				filter = null;
				return false;
			}
			string facilityStr;
			if (!extractStringAttribute(data, "facility", false, out facilityStr))
			{
				filter = null;
				return false;
			}
			string cardStr;
			if (!extractStringAttribute(data, "card_code", false, out cardStr))
			{
				filter = null;
				return false;
			}
			int fca;
			if (!extractIntAttribute(data, "fc_compare", 0, 3, out fca))
			{
				filter = null;
				return false;
			}
			int cca;
			if (!extractIntAttribute(data, "cc_compare", 0, 3, out cca))
			{
				filter = null;
				return false;
			}
			filter = new CardsFilter(facilityStr, cardStr,
				withoutCard, fca, cca);
			return true;
		}

		void onFacOpComboChanged(object sender, EventArgs e)
		{
			_lastFacOpComboSelectedIndex = facOpCombo.SelectedIndex;
		}

		void onCardOpComboChanged(object sender, EventArgs e)
		{
			_lastCardOpComboSelectedIndex = cardOpCombo.SelectedIndex;
		}

		protected override bool checkPerson(Person person)
		{
			// A person with zero cards matches only in without-cards mode, because Any on an empty
			// list is false.
			if (_withoutCards) return person.Cards.Count == 0;

			// The person matches if at least one card passes both comparisons. Each combo index is
			// cast directly to Utils.CheckModes, so the combo item order must follow that enum's
			// order.
			return person.Cards.Any(c => Utils.CheckTwoStrings((Utils.CheckModes)_lastFacOpComboSelectedIndex,
					c.Facility, _facility, true)
				&& Utils.CheckTwoStrings((Utils.CheckModes)_lastCardOpComboSelectedIndex,
					c.CardCode, _card, true));
		}

		void onWithoutCardCheckChanged(object sender, EventArgs e)
		{
			// Disables the facility and card inputs while they are ignored.
			_withoutCards = withoutCardCheck.Checked; cardOpCombo.Enabled = !_withoutCards;
			facOpCombo.Enabled = !_withoutCards; cardText.Enabled = !_withoutCards;
			facilityText.Enabled = !_withoutCards;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.fieldDescriptionLabel = new System.Windows.Forms.Label();
			this.facilityLabel = new System.Windows.Forms.Label();
			this.facilityText = new System.Windows.Forms.TextBox();
			this.cardText = new System.Windows.Forms.TextBox();
			this.cardLabel = new System.Windows.Forms.Label();
			this.facOpCombo = new System.Windows.Forms.ComboBox();
			this.cardOpCombo = new System.Windows.Forms.ComboBox();
			this.withoutCardCheck = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// fieldDescriptionLabel
			// 
			this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 1);
			this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
			this.fieldDescriptionLabel.Size = new System.Drawing.Size(131, 18);
			this.fieldDescriptionLabel.TabIndex = 2;
			this.fieldDescriptionLabel.Text = account_manager_run.Properties.Resources.GUIExpressionPersonCard;
			this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// facilityLabel
			// 
			this.facilityLabel.Location = new System.Drawing.Point(6, 21);
			this.facilityLabel.Name = "facilityLabel";
			this.facilityLabel.Size = new System.Drawing.Size(90, 20);
			this.facilityLabel.TabIndex = 3;
			this.facilityLabel.Text = account_manager_run.Properties.Resources.PersonFacility;
			this.facilityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// facilityText
			// 
			this.facilityText.Location = new System.Drawing.Point(98, 22);
			this.facilityText.MaxLength = 255;
			this.facilityText.Name = "facilityText";
			this.facilityText.Size = new System.Drawing.Size(100, 20);
			this.facilityText.TabIndex = 4;
			this.facilityText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// cardText
			// 
			this.cardText.Location = new System.Drawing.Point(98, 48);
			this.cardText.MaxLength = 255;
			this.cardText.Name = "cardText";
			this.cardText.Size = new System.Drawing.Size(100, 20);
			this.cardText.TabIndex = 6;
			this.cardText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// cardLabel
			// 
			this.cardLabel.Location = new System.Drawing.Point(6, 48);
			this.cardLabel.Name = "cardLabel";
			this.cardLabel.Size = new System.Drawing.Size(90, 20);
			this.cardLabel.TabIndex = 5;
			this.cardLabel.Text = account_manager_run.Properties.Resources.PersonCardNumber;
			this.cardLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// facOpCombo
			// 
			this.facOpCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.facOpCombo.FormattingEnabled = true;
			this.facOpCombo.Items.AddRange(new object[] {
				account_manager_run.Properties.Resources.GUIExpressionOperationEqual,
				account_manager_run.Properties.Resources.GUIExpressionOperationContains,
				account_manager_run.Properties.Resources.GUIExpressionOperationStartsWith,
				account_manager_run.Properties.Resources.GUIExpressionOperationEndsWith});
			this.facOpCombo.Location = new System.Drawing.Point(204, 21);
			this.facOpCombo.Name = "facOpCombo";
			this.facOpCombo.Size = new System.Drawing.Size(93, 21);
			this.facOpCombo.TabIndex = 8;
			this.facOpCombo.SelectedIndexChanged += new System.EventHandler(this.onFacOpComboChanged);
			// 
			// cardOpCombo
			// 
			this.cardOpCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cardOpCombo.FormattingEnabled = true;
			this.cardOpCombo.Items.AddRange(new object[] {
				account_manager_run.Properties.Resources.GUIExpressionOperationEqual,
				account_manager_run.Properties.Resources.GUIExpressionOperationContains,
				account_manager_run.Properties.Resources.GUIExpressionOperationStartsWith,
				account_manager_run.Properties.Resources.GUIExpressionOperationEndsWith});
			this.cardOpCombo.Location = new System.Drawing.Point(204, 47);
			this.cardOpCombo.Name = "cardOpCombo";
			this.cardOpCombo.Size = new System.Drawing.Size(93, 21);
			this.cardOpCombo.TabIndex = 9;
			this.cardOpCombo.SelectedIndexChanged += new System.EventHandler(this.onCardOpComboChanged);
			// 
			// withoutCardCheck
			// 
			this.withoutCardCheck.Location = new System.Drawing.Point(140, 2);
			this.withoutCardCheck.Name = "withoutCardCheck";
			this.withoutCardCheck.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.withoutCardCheck.Size = new System.Drawing.Size(157, 17);
			this.withoutCardCheck.TabIndex = 10;
			this.withoutCardCheck.Text = account_manager_run.Properties.Resources.GUIExpressionWithoutCards;
			this.withoutCardCheck.UseVisualStyleBackColor = true;
			this.withoutCardCheck.CheckedChanged += new System.EventHandler(this.onWithoutCardCheckChanged);
			// 
			// CardsFilter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.withoutCardCheck);
			this.Controls.Add(this.cardOpCombo);
			this.Controls.Add(this.facOpCombo);
			this.Controls.Add(this.cardText);
			this.Controls.Add(this.cardLabel);
			this.Controls.Add(this.facilityText);
			this.Controls.Add(this.facilityLabel);
			this.Controls.Add(this.fieldDescriptionLabel);
			this.Name = "CardsFilter";
			this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	// BitFieldFilter
	class BitFieldFilter : ExpressionControl
	{
		/// <summary>
		/// The value the boolean field must equal for a match; it mirrors bitCheck.
		/// </summary>
		bool _bit;
		CustomFieldDescriptor _descriptor;
		IContainer components;
		Label fieldDescriptionLabel;
		CheckBox bitCheck;

		void init(CustomFieldDescriptor descriptor, bool bit)
		{
			InitializeComponent();

			_descriptor = descriptor;
			fieldDescriptionLabel.Text = _descriptor.Title;
			_bit = bit;
			bitCheck.Checked = bit;
			bitCheck.CheckedChanged += (s, e) => { _bit = bitCheck.Checked; };
		}

		internal BitFieldFilter(CustomFieldDescriptor descriptor)
		{
			init(descriptor, true);
		}

		BitFieldFilter(CustomFieldDescriptor descriptor, bool bit)
		{
			init(descriptor, bit);
		}

		internal override void AppendDescriptorIfActual(List<CustomFieldDescriptor> list)
		{
			// Adds the descriptor unconditionally.
			list.Add(_descriptor);
		}

		internal static bool TryUnpack(XElement data, out ExpressionControl filter)
		{
			string dbName;
			bool bitValue;
			if (!extractStringAttribute(data, "field", true, out dbName) ||
				!extractBoolAttribute(data, "bit_active", out bitValue))
			{
				filter = null;
				return false;
			}
			// Standard person fields are searched before custom ones, both limited to Boolean
			// fields with the saved DBName; if neither has it, unpacking fails.
			var stdFields = CoreUtils.GetStdPersonFieldDescriptors();
			var customFieldDesriptor = stdFields.FirstOrDefault(d => d.DBType == FieldDBTypes.Boolean && d.DBName == dbName);
			if (customFieldDesriptor == null)
			{
				customFieldDesriptor = CoreSingleton.Get().Storage.CustomPersonFieldDescriptors.FirstOrDefault(d => d.DBType == FieldDBTypes.Boolean && d.DBName == dbName);
				if (customFieldDesriptor == null)
				{
					filter = null;
					return false;
				}
			}
			filter = new BitFieldFilter(customFieldDesriptor, bitValue);
			return true;
		}

		protected override void appendDataToXElement(XElement root)
		{
			root.Add(new XAttribute("bit_active", bitCheck.Checked),
												new XAttribute("field", _descriptor.DBName));
		}

		protected override bool checkPerson(Person person)
		{
			// A person without the field never matches, whatever _bit is. The field value is
			// unboxed to bool, so it must hold a bool.
			var foundField = person.Fields.Find(f => f.Descriptor.DBName == _descriptor.DBName);
			if (foundField == null) return false;
			return _bit == (bool)foundField.Value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.fieldDescriptionLabel = new System.Windows.Forms.Label();
			this.bitCheck = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// fieldDescriptionLabel
			// 
			this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, -1);
			this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
			this.fieldDescriptionLabel.Size = new System.Drawing.Size(294, 18);
			this.fieldDescriptionLabel.TabIndex = 2;
			this.fieldDescriptionLabel.Text = account_manager_run.Properties.Resources.GUIExpressionTextFieldName;
			this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// bitCheck
			// 
			this.bitCheck.Checked = true;
			this.bitCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.bitCheck.Location = new System.Drawing.Point(6, 33);
			this.bitCheck.Name = "bitCheck";
			this.bitCheck.Size = new System.Drawing.Size(154, 17);
			this.bitCheck.TabIndex = 4;
			this.bitCheck.Text = account_manager_run.Properties.Resources.GUIExpressionActive;
			this.bitCheck.UseVisualStyleBackColor = true;
			// 
			// BitFieldFilter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.bitCheck);
			this.Controls.Add(this.fieldDescriptionLabel);
			this.Name = "BitFieldFilter";
			this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
			this.ResumeLayout(false);
		}
	}
}
