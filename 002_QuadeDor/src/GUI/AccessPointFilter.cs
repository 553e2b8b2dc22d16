/*
 * A Windows Forms control that filters persons by whether their access levels cover a chosen
 * reader, or any reader of a chosen reader type. It is built either with defaults from the first
 * stored reader or from saved XML through TryUnpack. The browse button replaces the selection.
 * appendDataToXElement writes the same four attributes that TryUnpack reads back, and checkPerson
 * evaluates a person against the current selection. The invert and ignore-always checkboxes are
 * mirrored into fields by handlers wired in init, so checkPerson reads the fields rather than the
 * controls.
 */
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Фильтр для проверки доступа точек прохода
    /// </summary>
    internal class AccessPointFilter : ExpressionControl
    {
        /// <summary>
        /// Shared by both constructors, and it must run InitializeComponent first because every
        /// later step touches the child controls.
        /// </summary>
        private void init(Reader readerToSelect, string readerType, bool inverted, bool ignoreAlways)
        {
            InitializeComponent();


            _inversion = inverted;
            invertCheck.Checked = _inversion;
            // Keeps _inversion in sync with the checkbox so that checkPerson sees user changes
            // made after construction.
            invertCheck.CheckedChanged += new EventHandler((s, e) =>
            {
                _inversion = invertCheck.Checked;
            });

            _ignoreAlways = ignoreAlways;
            ignoreAlwaysCheck.Checked = _ignoreAlways;
            ignoreAlwaysCheck.CheckedChanged += new EventHandler((s, e) =>
            {
                _ignoreAlways = ignoreAlwaysCheck.Checked;
            });

            _selectedType = readerType;
            // A reader is kept only when its CoreType equals the given type. Otherwise
            // _selectedReader stays null and the filter matches any reader of _selectedType.
            if (!string.IsNullOrEmpty(readerType) && readerToSelect != null && readerToSelect.CoreType == readerType)
            {
                _selectedReader = readerToSelect;
            }


            updateReaderLabels();
        }


        /// <summary>
        /// With a known type, the label shows the type name and either the reader name or "*" for
        /// any reader of that type. An empty or unknown type shows "-" and the generic caption.
        /// </summary>
        private void updateReaderLabels()
        {
            StorageParamsObject.Info readerTypeInfo;
            if (!string.IsNullOrEmpty(_selectedType) && CoreSingleton.Get().Storage.ObjParamsInfos.TryGetValue(_selectedType, out readerTypeInfo))
            {
                fieldDescriptionLabel.Text = readerTypeInfo.TypeName;
                readerLabel.Text = _selectedReader != null ? _selectedReader.Name : "*";
            }
            else
            {
                readerLabel.Text = "-";
                fieldDescriptionLabel.Text = Properties.Resources.AccessPoint;
            }
        }


        internal AccessPointFilter()
        {
            // With no readers stored, the type is null, so the filter starts empty and checkPerson
            // returns false until a reader is chosen.
            Reader firstReader = CoreSingleton.Get().Storage.Readers.FirstOrDefault();
            init(firstReader, firstReader != null ? firstReader.CoreType : null, false, false);
        }

        
        private AccessPointFilter(Reader readerToSelect, string readerType, bool inverted, bool ignoreAlways)
        {
            init(readerToSelect, readerType, inverted, ignoreAlways);
        }


        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            var readerGuid = Guid.Empty;
            Reader reader = null;
            var typeReaderKeyAttribute = data.Attribute("obj_guid");
            // Rejects the element when obj_guid is missing or blank, or when any of the three
            // other attributes fails to extract.
            if (typeReaderKeyAttribute == null || string.IsNullOrWhiteSpace(typeReaderKeyAttribute.Value) 
                || !extractBoolAttribute(data, "invert", out bool invert) 
                || !extractBoolAttribute(data, "ignore_always", out bool ignoreAlways)
                || !extractStringAttribute(data, "obj_type", true, out string objType))
            {
                filter = null;
                return false;
            }
            // An unparsable or empty GUID, a GUID with no matching reader, or a reader whose type
            // differs from obj_type all leave reader null. The filter still succeeds and falls
            // back to the whole type.
            if (Guid.TryParse(typeReaderKeyAttribute.Value, out readerGuid))
            {
                if (readerGuid != Guid.Empty)
                {
                    var rdr = CoreSingleton.Get().Storage.Readers.FirstOrDefault(l => l.CoreGuid == readerGuid);
                    if (rdr != null && objType == rdr.CoreType)
                    {
                        reader = rdr;
                    }
                }
            }


            filter = new AccessPointFilter(reader, objType, invert, ignoreAlways);
            return true;
        }


        private void onBrowseReader(object sender, EventArgs e)
        {
            AccessPoinSearchForm search = new AccessPoinSearchForm(CoreSingleton.Get().Storage.Readers, true, true);
            if (search.ShowDialog() == DialogResult.OK)
            {
                var result = search.GetResult();
                // Exactly one picked reader selects that reader and its type. Zero or several
                // picks clear the reader and take the type from the search form, meaning any
                // reader of that type.
                _selectedReader = result.Count == 1 ? result.First() : null;
                _selectedType = result.Count == 1 ? _selectedReader.CoreType : search.GetTypeResult();
                updateReaderLabels();
            }
        }


        protected override void appendDataToXElement(XElement root)
        {
            // With no type selected, obj_guid is written as the empty GUID, which TryUnpack turns
            // back into a null reader.
            string tempReaderGuid = (_selectedReader == null ? Guid.Empty : _selectedReader.CoreGuid).ToString();
            root.Add
            (
                new XAttribute("invert", invertCheck.Checked),
                new XAttribute("ignore_always", ignoreAlwaysCheck.Checked),
                new XAttribute("obj_type", _selectedType ?? string.Empty),
                new XAttribute("obj_guid",
                !string.IsNullOrEmpty(_selectedType) ? tempReaderGuid : Guid.Empty.ToString())
            );
        }


        protected override bool checkPerson(Person person)
        {
            List<AccessLevel> fullPersonLevels;
            var personLevels = person.GetFullAccessLevels(out fullPersonLevels);
            // An Everywhere level returns true before inversion is applied, unless ignore-always
            // is set. Both lists from GetFullAccessLevels are searched.
            if ((personLevels.Contains(AccessLevel.Everywhere) || fullPersonLevels.Contains(AccessLevel.Everywhere)) && !_ignoreAlways)
            {
                return true;
            }
            else if (string.IsNullOrEmpty(_selectedType))
            {
                return false;
            }


            bool accessPoitnCheck = false;

            // A specific reader is matched by reference. Otherwise any setting whose reader has
            // the selected CoreType counts, and settings with a null reader are skipped.
            if (_selectedReader != null)
            {
                accessPoitnCheck = personLevels.Any(l => l.Settings.Any(s => s.Reader == _selectedReader))
                    || fullPersonLevels.Any(l => l.Settings.Any(s => s.Reader == _selectedReader));
            }
            else
            {
                accessPoitnCheck = personLevels.Any(l => l.Settings.Any(s => s.Reader != null && s.Reader.CoreType == _selectedType))
                    || fullPersonLevels.Any(l => l.Settings.Any(s => s.Reader != null && s.Reader.CoreType == _selectedType));
            }


            // XOR with inversion. For example, inversion true and a matching setting gives false,
            // and inversion true with no match gives true.
            return _inversion ^ accessPoitnCheck;
        }




        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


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


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.invertCheck = new System.Windows.Forms.CheckBox();
            this.ignoreAlwaysCheck = new System.Windows.Forms.CheckBox();
            this.readerLabel = new System.Windows.Forms.Label();
            this.readerSearchButton = new AM.GUI.Theme.ColorizedButton();
            this.SuspendLayout();
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, -1);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(157, 18);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = Properties.Resources.AccessPoint;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // invertCheck
            // 
            this.invertCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.Location = new System.Drawing.Point(173, 3);
            this.invertCheck.Name = "invertCheck";
            this.invertCheck.Size = new System.Drawing.Size(124, 17);
            this.invertCheck.TabIndex = 4;
            this.invertCheck.Text = Properties.Resources.GUIExpressionInvert;
            this.invertCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.UseVisualStyleBackColor = true;
            // 
            // ignoreAlwaysCheck
            // 
            this.ignoreAlwaysCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ignoreAlwaysCheck.Location = new System.Drawing.Point(150, 23);
            this.ignoreAlwaysCheck.Name = "ignoreAlwaysCheck";
            this.ignoreAlwaysCheck.Size = new System.Drawing.Size(147, 17);
            this.ignoreAlwaysCheck.TabIndex = 4;
            this.ignoreAlwaysCheck.Text = Properties.Resources.GUIExpressionIgnoreAlways;
            this.ignoreAlwaysCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ignoreAlwaysCheck.UseVisualStyleBackColor = true;
            // 
            // readerSearchButton
            // 
            this.readerSearchButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.readerSearchButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this.readerSearchButton.Location = new System.Drawing.Point(271, 48);
            this.readerSearchButton.Name = "readerSearchButton";
            this.readerSearchButton.Size = new System.Drawing.Size(23, 23);
            this.readerSearchButton.TabIndex = 5;
            this.readerSearchButton.UseVisualStyleBackColor = true;
            this.readerSearchButton.Click += new System.EventHandler(this.onBrowseReader);
            // 
            // readerLabel
            // 
            this.readerLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.readerLabel.Location = new System.Drawing.Point(3, 48);
            this.readerLabel.Name = "readerLabel";
            this.readerLabel.Size = new System.Drawing.Size(262, 23);
            this.readerLabel.TabIndex = 6;
            this.readerLabel.Text = "-";
            this.readerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AccessPointFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.readerLabel);
            this.Controls.Add(this.readerSearchButton);
            this.Controls.Add(this.invertCheck);
            this.Controls.Add(this.ignoreAlwaysCheck);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Name = "AccessPointFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);

        }

        #endregion

        private Label fieldDescriptionLabel;
        private CheckBox invertCheck;
        private CheckBox ignoreAlwaysCheck;
        private Label readerLabel;
        private ColorizedButton readerSearchButton;
        private bool _ignoreAlways;
        private bool _inversion;
        /// <summary>
        /// Null or empty means nothing is selected. When _selectedReader is set, its CoreType
        /// equals this value.
        /// </summary>
        private string _selectedType;
        private Reader _selectedReader;
        #endregion
    }
}
