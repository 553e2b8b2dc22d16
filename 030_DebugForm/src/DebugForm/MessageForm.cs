/*
 * Shows one message in a property grid and lets the user open an XML view of a selected value. The
 * message constructor turns the three header fields and each key/value parameter into
 * CustomProperty entries in two categories and hands them to the grid through CustomType.
 * ProcessCmdKey reads the selected grid item's value and passes it to showXMLViewerIfPossible,
 * which opens XMLViewer only when that value is Base64 text holding parseable XML.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DebugForm
{
    public partial class MessageForm : Form
    {
        public MessageForm()
        {
            InitializeComponent();
        }

        public MessageForm(Msg message)
        {
            InitializeComponent();
            // Source type, id and action go first, in the shared category, so they stay apart from
            // the message's own parameters.
            List<CustomProperty> cProps = new List<CustomProperty>()
            {
                new CustomProperty(message.SourceType, Properties.Resources.MFormPropNameSourceType, Properties.Resources.MFormPropCommonCategory),
                new CustomProperty(message.SourceId, Properties.Resources.MFormPropNameSourceId, Properties.Resources.MFormPropCommonCategory),
                new CustomProperty(message.Action, Properties.Resources.MFormPropNameAction, Properties.Resources.MFormPropCommonCategory)
            };

            // Each parameter becomes a property named by its key, in the parameters category, in
            // the message's enumeration order.
            var paramEnumerator = message.GetEnumerator();
            while (paramEnumerator.MoveNext())
            {
                cProps.Add(new CustomProperty(paramEnumerator.Current.Value, paramEnumerator.Current.Key, Properties.Resources.MFormPropParamsCategoty));
            }

            messagePropGrid.SelectedObject = new CustomType(cProps);
        }

        /// <summary>
        /// Returns without any notice for a non-string, blank, non-Base64 or non-XML value; the
        /// decoded bytes become text through Encoding.Default before parsing.
        /// </summary>
        private void showXMLViewerIfPossible(object sourceObject)
        {
            if (sourceObject == null || !(sourceObject is string))
            {
                return;
            }
            var base64Text = (sourceObject as string);
            if (String.IsNullOrWhiteSpace(base64Text))
            {
                return;
            }

            XElement xmlElement;
            try
            {
                xmlElement = XElement.Parse(Encoding.Default.GetString(Convert.FromBase64String(base64Text)));
            }
            catch
            {
                return;
            }
            new XMLViewer(xmlElement).ShowDialog();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Shift+Alt+X is consumed by returning true even when no item is selected or no
            // viewer opens, so the grid never receives it.
            if (keyData == (Keys.X | Keys.Shift | Keys.Control | Keys.Alt))
            {
                var selectedItem = messagePropGrid.SelectedGridItem;
                if (selectedItem != null && selectedItem.PropertyDescriptor != null)
                {
                    showXMLViewerIfPossible(selectedItem.PropertyDescriptor.GetValue(null));
                }
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
