/*
 * Lets the user find OPC Data Access or Alarms and Events servers on a host, pick items from one,
 * and merge them into the application's object tree. Search lists the servers in the combo box and
 * only then enables Browse. Browse connects to the chosen server and runs a selection form
 * followed by a customization form. It turns the picks into a server element followed by one item
 * element per pick. Those elements are synchronised into the root through a fixed type tree, and
 * the resulting messages, plus a tree-check message, are exposed through Result when the dialog
 * closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using AxxOpcRcw;
using AxxOpcRcw.Misc;
using DRAREREX.Misc;
using JaldeRen.Synchronization;
using TypeTreeElement = JaldeRen.Synchronization.TypeTreeElement;

namespace QuadeDor.GUI
{
    internal class ServerBrowseForm : Form
    {
        /// <summary>
        /// Type hierarchy for the sync: a wrapper root with DA servers holding DA items and AE
        /// servers holding AE items. The server type names here must match the ones passed to
        /// ServerElement in browseDa and browseAe.
        /// </summary>
        private static readonly TypeTreeElement SyncRoot =
            new TypeTreeElement("OPC_WRAPPER", 
                new TypeTreeElement("OPC_DA_SERVER", new TypeTreeElement("OPC_DA_ITEM")),
                new TypeTreeElement("OPC_AE_SERVER", new TypeTreeElement("OPC_AE_ITEM"))
                );

        private readonly Root _root;
        /// <summary>
        /// Stays null until a browse finishes with OK.
        /// </summary>
        internal IReadOnlyList<Msg> Result { get; private set; }
        private IContainer components = null;

        private TextBox hostText;
        private Label hostLabel;
        private Button searchButton;

        private Label domainLabel;
        private TextBox domainText;

        private Label loginLabel;
        private TextBox loginText;

        private Label passLabel;
        private TextBox passText;

        private Button browseButton;

        private Label serverLabel;
        private ComboBox serverCombo;
        private RadioButton radioDa;
        private RadioButton radioAe;

        internal ServerBrowseForm() // required for designer
        {
            InitializeComponent();
            Result = null;
        }

        internal ServerBrowseForm(Root root)
        {
            _root = root;
            Result = null;
            InitializeComponent();
        }

        private void onSearchButton(object sender, EventArgs e)
        {
            // Clearing and disabling first means a failed or empty search leaves no stale server
            // selectable.
            serverCombo.Items.Clear();
            serverCombo.Enabled = false;
            browseButton.Enabled = false;

            if (String.IsNullOrEmpty(hostText.Text))
                hostText.Text = "LOCALHOST";

            searchButton.Enabled = false;

            List<ServerInfo> serversInfo;
            try
            {
                var cred = new NetworkCredential(loginText.Text, passText.Text, domainText.Text);
                // The radio buttons decide only which kind of server is listed. Browse later goes
                // by the chosen entry's own specification.
                serversInfo = radioDa.Checked
                    ? Factory.GetAvailableDaServers(hostText.Text, cred)
                    : Factory.GetAvailableAeServers(hostText.Text, cred);
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Unable to discover: " + ex.Message);
                return;
            }
            finally
            {
                // Runs on success, on failure and on the early return, so Search can always be
                // pressed again.
                searchButton.Enabled = true;
            }

            if (serversInfo.Count == 0)
            {
                MessageBox.Show(String.Format("No servers found on '{0}'", hostText.Text));
                return;
            }

            // Preselects the first server so Browse has a target at once.
            serverCombo.Items.AddRange(serversInfo.ToArray());
            serverCombo.SelectedIndex = 0;
            serverCombo.Enabled = true;
            browseButton.Enabled = true;
        }

        private List<Element> browseDa(ServerInfo serverInfo, out DrarerexServerBase existedServer)
        {
            // The connection uses the current host and credential fields, which may have been
            // edited since the search.
            var server = Factory.CreateDAServer(serverInfo.Clsid, hostText.Text, new NetworkCredential(loginText.Text, passText.Text, domainText.Text));
            using (server)
                if (server == null)
                {
                    MessageBox.Show(String.Format("Unable to connect!"));
                    existedServer = null;
                    return null;
                }
                else
                {
                    // A server already in the tree with the same class id is handed to the
                    // selection form; it is null when there is none.
                    existedServer = _root.FindFirstChild<ServerDa>(s => s.Equals(serverInfo.Clsid), false);
                    var selectionForm = new DaSelectionForm(existedServer, server);
                    // Cancelling, or selecting nothing in either form, ends with null, which the
                    // caller treats as no change.
                    if (selectionForm.ShowDialog() == DialogResult.OK && selectionForm.GetResult().Count > 0)
                    {
                        var customization = new DaCustomizationForm(_root, selectionForm.GetResult());
                        if ((customization.ShowDialog() == DialogResult.OK))
                        {
                            var selectedElements = customization.GetResult();
                            if (selectedElements.Count > 0)
                            {
                                var resultList = new List<Element>();
                                // The server element comes first and each item element points to
                                // it, giving the sync a parent before its children.
                                var resultServer = new ServerElement(server, "OPC_DA_SERVER");
                                resultList.Add(resultServer);
                                resultList.AddRange(selectedElements.Select(el => new DaItemElement(resultServer, el)));
                                return resultList;
                            }
                        }
                    }
                return null;
            }
        }

        private List<Element> browseAe(ServerInfo serverInfo, out DrarerexServerBase existedServer)
        {
            var server = Factory.CreateAEServer(serverInfo.Clsid, hostText.Text, new NetworkCredential(loginText.Text, passText.Text, domainText.Text));
            using (server)
                if (server == null)
                {
                    MessageBox.Show(String.Format("Unable to connect!"));
                    existedServer = null;
                    return null;
                }
                else
                {
                    // The configuration is read up front because the AE selection tree is built
                    // from it.
                    var configuration = server.ReadConfiguration();

                    existedServer = _root.FindFirstChild<ServerAe>(s => s.Equals(serverInfo.Clsid), false);
                    var selectionForm = new AeSelectionForm(existedServer, configuration);
                    if (selectionForm.ShowDialog() == DialogResult.OK && selectionForm.GetResult().Count > 0)
                    {
                        var customization = new AeCustomizationForm(selectionForm.GetResult());
                        if ((customization.ShowDialog() == DialogResult.OK))
                        {
                            var selectedElements = customization.GetResult();
                            if (selectedElements.Count > 0)
                            {
                                var resultList = new List<Element>();
                                var resultServer = new ServerElement(server, "OPC_AE_SERVER");
                                resultList.Add(resultServer);
                                resultList.AddRange(selectedElements.Select(el => new AeItemElement(resultServer, el)));
                                return resultList;
                            }
                        }
                    }
                    return null;
                }
        }

        private void onBrowseButton(object sender, EventArgs e)
        {
            // Returns early and disables Browse when nothing usable is selected.
            var server = serverCombo.SelectedItem as ServerInfo;

            if (server == null)
            {
                browseButton.Enabled = false;
                return;
            }

            try
            {
                DrarerexServerBase existedServer;
                var newElements = (server.Specification == ServerInfo.Spec.DA)
                    ? browseDa(server, out existedServer)
                    : browseAe(server, out existedServer);

                // On null or an empty list the form stays open and Result is unchanged.
                if (newElements == null || newElements.Count == 0)
                    return;

                var syncTree = new OPCSyncElement(new RootElement(), newElements);

                // Merges the new elements into the root, updating nodes that already match and
                // creating the rest.
                var result = TreeSync<OpcTreeBase, Element>.Sync(SyncRoot, _root, syncTree, SyncFlags.UpdateExisting | SyncFlags.CreateNew);
                // A CHECK_TREE message goes to the existing server if there was one, otherwise to
                // the object of the first sync message. With no existing server and no messages,
                // none is added and Result becomes an empty list.
                if (existedServer != null)
                    result.Add(new Msg(existedServer.CoreType, existedServer.CoreId, "CHECK_TREE")); // if existed server was changed
                else if (result.Count > 0)
                    result.Add(new Msg(result.First().GetParam("objtype"), result.First().GetParam("objid"), "CHECK_TREE"));

                Result = result;
                // Setting DialogResult and closing hands Result to the caller.
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Any error in connecting, in the forms or in the sync is shown here, and the
                // dialog stays open.
                MessageBox.Show(String.Format("Unexpected error: '{0}'", ex.Message));
            }
            
            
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
            var resources = new ComponentResourceManager(typeof(ServerBrowseForm));
            hostText = new TextBox();
            hostLabel = new Label();
            searchButton = new Button();
            domainLabel = new Label();
            domainText = new TextBox();
            loginLabel = new Label();
            loginText = new TextBox();
            passLabel = new Label();
            passText = new TextBox();
            browseButton = new Button();
            serverLabel = new Label();
            serverCombo = new ComboBox();
            radioDa = new RadioButton();
            radioAe = new RadioButton();
            SuspendLayout();
            // 
            // hostText
            // 
            hostText.Location = new Point(78, 9);
            hostText.Name = "hostText";
            hostText.Size = new Size(218, 20);
            hostText.TabIndex = 0;
            hostText.Text = @"LOCALHOST";
            hostText.TextAlign = HorizontalAlignment.Center;
            // 
            // hostLabel
            // 
            hostLabel.Location = new Point(12, 9);
            hostLabel.Name = "hostLabel";
            hostLabel.RightToLeft = RightToLeft.No;
            hostLabel.Size = new Size(60, 20);
            hostLabel.TabIndex = 1;
            hostLabel.Text = @"Host";
            hostLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // searchButton
            // 
            searchButton.Location = new Point(173, 194);
            searchButton.Name = "searchButton";
            searchButton.Size = new Size(123, 23);
            searchButton.TabIndex = 2;
            searchButton.Text = @"Search";
            searchButton.UseVisualStyleBackColor = true;
            searchButton.Click += onSearchButton;
            // 
            // domainLabel
            // 
            domainLabel.Location = new Point(12, 35);
            domainLabel.Name = "domainLabel";
            domainLabel.RightToLeft = RightToLeft.No;
            domainLabel.Size = new Size(60, 20);
            domainLabel.TabIndex = 4;
            domainLabel.Text = @"Domain";
            domainLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // domainText
            // 
            domainText.Location = new Point(78, 35);
            domainText.Name = "domainText";
            domainText.Size = new Size(218, 20);
            domainText.TabIndex = 3;
            domainText.TextAlign = HorizontalAlignment.Center;
            // 
            // loginLabel
            // 
            loginLabel.Location = new Point(12, 61);
            loginLabel.Name = "loginLabel";
            loginLabel.RightToLeft = RightToLeft.No;
            loginLabel.Size = new Size(60, 20);
            loginLabel.TabIndex = 6;
            loginLabel.Text = @"Login";
            loginLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // loginText
            // 
            loginText.Location = new Point(78, 61);
            loginText.Name = "loginText";
            loginText.Size = new Size(218, 20);
            loginText.TabIndex = 5;
            loginText.TextAlign = HorizontalAlignment.Center;
            // 
            // passLabel
            // 
            passLabel.Location = new Point(12, 87);
            passLabel.Name = "passLabel";
            passLabel.RightToLeft = RightToLeft.No;
            passLabel.Size = new Size(60, 20);
            passLabel.TabIndex = 8;
            passLabel.Text = @"Password";
            passLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // passText
            // 
            passText.Location = new Point(78, 87);
            passText.Name = "passText";
            passText.Size = new Size(218, 20);
            passText.TabIndex = 7;
            passText.TextAlign = HorizontalAlignment.Center;
            passText.UseSystemPasswordChar = true;
            // 
            // browseButton
            // 
            browseButton.Enabled = false;
            browseButton.Location = new Point(12, 194);
            browseButton.Name = "browseButton";
            browseButton.Size = new Size(123, 23);
            browseButton.TabIndex = 11;
            browseButton.Text = @"Browse";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += onBrowseButton;
            // 
            // serverLabel
            // 
            serverLabel.Location = new Point(12, 114);
            serverLabel.Name = "serverLabel";
            serverLabel.RightToLeft = RightToLeft.No;
            serverLabel.Size = new Size(60, 20);
            serverLabel.TabIndex = 10;
            serverLabel.Text = @"Server";
            serverLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // serverCombo
            // 
            serverCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            serverCombo.Enabled = false;
            serverCombo.FormattingEnabled = true;
            serverCombo.Location = new Point(78, 113);
            serverCombo.Name = "serverCombo";
            serverCombo.RightToLeft = RightToLeft.No;
            serverCombo.Size = new Size(218, 21);
            serverCombo.TabIndex = 9;
            // 
            // radioDa
            // 
            radioDa.CheckAlign = ContentAlignment.MiddleRight;
            radioDa.Checked = true;
            radioDa.Location = new Point(173, 140);
            radioDa.Name = "radioDa";
            radioDa.Size = new Size(123, 21);
            radioDa.TabIndex = 12;
            radioDa.TabStop = true;
            radioDa.Text = @"Data Access";
            radioDa.UseVisualStyleBackColor = true;
            // 
            // radioAe
            // 
            radioAe.CheckAlign = ContentAlignment.MiddleRight;
            radioAe.Location = new Point(173, 167);
            radioAe.Name = "radioAe";
            radioAe.Size = new Size(123, 21);
            radioAe.TabIndex = 13;
            radioAe.Text = @"Access and Events";
            radioAe.UseVisualStyleBackColor = true;
            // 
            // ServerBrowseForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.GradientActiveCaption;
            ClientSize = new Size(310, 225);
            Controls.Add(radioAe);
            Controls.Add(radioDa);
            Controls.Add(browseButton);
            Controls.Add(serverLabel);
            Controls.Add(hostText);
            Controls.Add(serverCombo);
            Controls.Add(domainLabel);
            Controls.Add(loginText);
            Controls.Add(passLabel);
            Controls.Add(domainText);
            Controls.Add(hostLabel);
            Controls.Add(loginLabel);
            Controls.Add(passText);
            Controls.Add(searchButton);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ServerBrowseForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = @"Server browse utility";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
