// The AE side of the service dialog that the part uses but did not hold: the AE sources chosen in
// AeSelectionForm as items to check (AeCustomizationForm), and the sync elements of the chosen
// DA and AE items under their server (DaItemElement, AeItemElement).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxxOpcRcw.Misc;
using QuadeDor.opc_wrapper_run.Properties;

namespace QuadeDor.GUI
{
	internal sealed class AeElementWithOptions : ElementWithOptions
	{
		internal readonly AeSource Source;

		internal AeElementWithOptions(AeSource source, ItemAe existedItem, bool monitoringFlag) : base(existedItem, monitoringFlag)
		{
			Source = source;
		}

		internal override Dictionary<string, object> CreateOptions()
		{
			return new Dictionary<string, object>()
			{
				{"item_name", Source.Name},
				{"monitoring", (MonitoringFlag ? "1" : "0") }
			};
		}
	}

	internal class AeItemListItem : ElementListItem
	{
		internal readonly AeSource Source;

		internal AeItemListItem(AeSource source, ItemAe existedItem) : base(source.Name, existedItem)
		{
			Source = source;
			SubItems.Add(Monitoring ? "+" : "-");
		}
	}

	/// <summary>Checked sources become AE items; the check box of a row sets its monitoring.</summary>
	internal class AeCustomizationForm : Form
	{
		readonly List<AeElementWithOptions> _result = new List<AeElementWithOptions>();
		readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, GridLines = true };

		internal List<AeElementWithOptions> GetResult()
		{
			return _result;
		}

		internal AeCustomizationForm(List<Tuple<AeSource, ItemAe>> aeAllElements)
		{
			var monitoring = new CheckBox { Dock = DockStyle.Left, Text = "Monitoring", Enabled = false };
			var apply = new Button { Dock = DockStyle.Right, Text = "Apply" };
			var bottom = new Panel { Dock = DockStyle.Bottom, Height = 24 };
			bottom.Controls.AddRange(new Control[] { monitoring, apply });
			_list.Columns.Add("Source", 300);
			_list.Columns.Add("Monitoring", 70);
			_list.Items.AddRange(aeAllElements.Select(e => new AeItemListItem(e.Item1, e.Item2)).ToArray());
			_list.SelectedIndexChanged += (s, e) =>
			{
				monitoring.Enabled = _list.SelectedItems.Count > 0;
				monitoring.Checked = _list.SelectedItems.Cast<AeItemListItem>().Any(i => i.SubItems[1].Text == "+");
			};
			monitoring.Click += (s, e) =>
			{
				foreach(AeItemListItem item in _list.SelectedItems)
					item.SubItems[1].Text = monitoring.Checked ? "+" : "-";
			};
			apply.Click += (s, e) =>
			{
				foreach(AeItemListItem item in _list.CheckedItems)
					_result.Add(new AeElementWithOptions(item.Source, item.ExistedInstance as ItemAe, item.SubItems[1].Text == "+"));
				DialogResult = DialogResult.OK;
				Close();
			};
			Controls.Add(_list);
			Controls.Add(bottom);
			ClientSize = new Size(400, 300);
			Icon = Resources.ae_icon;
			StartPosition = FormStartPosition.CenterParent;
			Text = "AE items";
		}
	}

	/// <summary>A chosen DA item under its server; an object of the tree is it when item_name matches.</summary>
	sealed class DaItemElement : Element
	{
		readonly DaElementWithOptions _element;

		internal override string Name { get { return _element.Element.ItemID; } }
		internal override string CoreType { get { return "OPC_DA_ITEM"; } }

		internal DaItemElement(ServerElement server, DaElementWithOptions element) : base(server.UniqueId, element.Element.ItemID)
		{
			_element = element;
		}

		internal override bool LogicEquals(OpcTreeBase obj)
		{
			return obj.DrarerexParams.GetParam("item_name") == _element.Element.ItemID;
		}

		internal override IReadOnlyDictionary<string, object> CreateProps()
		{
			return _element.CreateOptions();
		}
	}

	sealed class AeItemElement : Element
	{
		readonly AeElementWithOptions _element;

		internal override string Name { get { return _element.Source.Name; } }
		internal override string CoreType { get { return "OPC_AE_ITEM"; } }

		internal AeItemElement(ServerElement server, AeElementWithOptions element) : base(server.UniqueId, element.Source.Name)
		{
			_element = element;
		}

		internal override bool LogicEquals(OpcTreeBase obj)
		{
			return obj.DrarerexParams.GetParam("item_name") == _element.Source.Name;
		}

		internal override IReadOnlyDictionary<string, object> CreateProps()
		{
			return _element.CreateOptions();
		}
	}
}
