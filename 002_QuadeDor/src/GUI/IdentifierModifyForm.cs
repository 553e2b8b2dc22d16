/*
 * Hosts an editor control, supplied by an extension, for one custom identifier inside a resizable
 * dialog. The constructor clones the identifier, asks the extension to build the control, sizes
 * the form around it and subscribes to its commit and decline events. A commit copies the reported
 * parameters, and an optional unique name, into the clone and ends the dialog with OK. A decline
 * ends it with Cancel. Callers read the edited clone through GetResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using AM.Extension.Event;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;

using QuadeDor.StorageObjects;


namespace QuadeDor.GUI
{
    internal partial class IdentifierModifyForm : ModifyFormBase
    {
        protected override Guid formGuid { get { return Utils.IDENTIFIER_MODIFY_GUID; } }
        protected override Size defaultFormClienSize { get { return new Size(374, 367); } }
        private CustomIdentifier _identifier;

        private CoreConnectorImpl _coreConnector;
        private ExtentionData _extensionData;
        private IdentifierControl _extensionControl;

        internal IdentifierModifyForm(CustomIdentifier identifier, ICustomIdentifierExtension extension, bool isCreate)
        {
            // All later edits in this form are made on this clone, which GetResult returns.
            _identifier = identifier.Clone() as CustomIdentifier;

            if (isCreate)
                Text = string.Format(account_manager_run.Properties.Resources.GUICIIFormNewCaptionFmt, _identifier.DBInfo.TypeName, identifier.Owner.GetPersonFIO());
            else
                Text = string.Format(account_manager_run.Properties.Resources.GUICIIFormModCaptionFmt, _identifier.DBInfo.TypeName, identifier.Owner.GetPersonFIO());

            _coreConnector = new CoreConnectorImpl(CoreSingleton.Get().Root, string.Empty, string.Empty);
            _extensionData = new ExtentionData(_coreConnector, identifier.Owner);
            _extensionControl = extension.CreateControl(_extensionData, _identifier.DBInfo.TypeName, _identifier);

            // Without a control there is nothing to show, so the form closes before
            // InitializeComponent runs and no handlers are attached.
            if (_extensionControl == null)
            {
                MessageBox.Show("Invalid Identifier Control provided!");
                base.Close();
                return;
            }

            _extensionControl.Dock = DockStyle.Fill;

            InitializeComponent();
            // The control's size replaces the client size set by the designer. The two differences
            // measure the border and caption around the client area. For example, a 390x406 form
            // with a 374x367 client gives 16 and 39, so a control minimum of 300x200 becomes a
            // form minimum of 316x239.
            ClientSize = _extensionControl.Size;
            int widthDifference = Size.Width - ClientSize.Width;
            int heightDifference = Size.Height - ClientSize.Height;
            // An empty size means the control sets no limit, so in that case the designer's
            // 374x250 minimum stays.
            if (_extensionControl.MinimumSize != Size.Empty)
                MinimumSize = new Size(_extensionControl.MinimumSize.Width + widthDifference, _extensionControl.MinimumSize.Height + heightDifference);
            if (_extensionControl.MaximumSize != Size.Empty)
                MaximumSize = new Size(_extensionControl.MaximumSize.Width + widthDifference, _extensionControl.MaximumSize.Height + heightDifference);
            Icon = extension.ExtensionIcon ?? account_manager_run.Properties.Resources.identifier_large_icon;
            _extensionControl.OnCommitChanges += onCommitChanges;
            _extensionControl.OnDeclineChanges += onDeclineChanges;

        }

        private void onDeclineChanges(object sender, EventArgs e)
        {
            // Detaching both handlers stops the control from reporting a second outcome, and
            // setting DialogResult ends a modal ShowDialog.
            _extensionControl.OnCommitChanges -= onCommitChanges;
            _extensionControl.OnDeclineChanges -= onDeclineChanges;
            this.DialogResult = DialogResult.Cancel;
        }

        private void onCommitChanges(object sender, CommitChangesArgs e)
        {
            // Handlers are detached first and reattached only on a name clash, which keeps the
            // dialog open for another attempt.
            _extensionControl.OnCommitChanges -= onCommitChanges;
            _extensionControl.OnDeclineChanges -= onDeclineChanges;
            if (e.Parameters != null)
            {
                // The copy lets "name" be removed without touching the event's own collection, and
                // a repeated key makes ToDictionary throw.
                Dictionary<string, string> parameters = e.Parameters
                    .ToDictionary(p => p.Key, p => p.Value);
                string specifiedName;
                if (parameters.TryGetValue("name", out specifiedName))
                {
                    // The name goes on the identifier itself, not among the parameters, so it is
                    // removed even when blank. A blank name leaves Name unchanged.
                    parameters.Remove("name");
                    if (!string.IsNullOrWhiteSpace(specifiedName))
                    {
                        // A clash is another stored identifier with the same CoreType, this exact
                        // name and a different CoreId, so keeping the identifier's own name
                        // passes.
                        var existingIdentifierWithSpecifiedName = CoreSingleton.Get().Storage.CustomIdentifiers
                            .FirstOrDefault(i => i.CoreType == _identifier.CoreType && i.Name == specifiedName && i.CoreId != _identifier.CoreId);
                        if (existingIdentifierWithSpecifiedName != null)
                        {
                            MessageBox.Show(string.Format(account_manager_run.Properties.Resources.GUICommonNameExistsFmt, _identifier.DBInfo.TypeName, existingIdentifierWithSpecifiedName.CoreId));
                            _extensionControl.OnCommitChanges += onCommitChanges;
                            _extensionControl.OnDeclineChanges += onDeclineChanges;
                            return;
                        }

                        _identifier.Name = specifiedName;
                    }
                }
                _identifier.UpdateParameters(parameters);
                this.DialogResult = DialogResult.OK;
            }
        }

        
        internal override StorageObject GetResult()
        {
            return _identifier;
        }
    }
}
