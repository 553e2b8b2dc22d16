/*
 * Builds a filter row that matches people by where they currently are and by how long ago their
 * location last changed. init fills the region list, selects the initial region and copies every
 * control value into the _last* fields. onSomeParameterChanged refreshes those fields whenever any
 * control changes. checkPerson reads only the fields, never the controls. TryUnpack validates
 * saved XML attributes before building a filter, and appendDataToXElement writes the same
 * attribute names back.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Drawing;

using QuadeDor.StorageObjects;


namespace QuadeDor.GUI {
	internal partial class CoreRegionFilter : ExpressionControl {
		/// <summary>
		/// Sentinel region GUIDs stored in obj_guid in place of a real region: index 0 "any region"
		/// and index 1 "without region".
		/// </summary>
		internal static readonly Guid ANY_REGION_GUID = new Guid("cccccccc-0000-0000-0000-000000000001");
		internal static readonly Guid NO_REGION_GUID = new Guid("cccccccc-0000-0000-0000-000000000002");
		
		/// <summary>
		/// Null unless a real region (index above 1) is selected.
		/// </summary>
		private RegionComboItem _regionItem;
		private int _lastOperatorComboSelectedIndex;
		private int _lastModeComboSelectedIndex;
		private int _lastValueEditValue;
		private int _lastRegionComboSelectedIndex;
		private int _lastLogicComboSelectedIndex;
		
		private void init(Guid regionGuid, int logic, int mode, int compare, int value) {
			InitializeComponent();

			// Each value is stored in both the control and its cached field, so checkPerson works
			// before the user touches anything.
			operatorCombo.SelectedIndex = _lastOperatorComboSelectedIndex = compare;
			modeCombo.SelectedIndex = _lastModeComboSelectedIndex = mode;
			spanEdit.Value = (decimal)(_lastValueEditValue = value);
			logicInverseCombo.SelectedIndex = _lastLogicComboSelectedIndex = logic;

			// The two fixed entries occupy indexes 0 and 1, so every real region sits at index 2
			// or above; getSelectedRegionGuid and checkPerson rely on this layout.
			regionCombo.Items.Add(account_manager_run.Properties.Resources.GUIExpressionRegionAny);
			regionCombo.Items.Add(account_manager_run.Properties.Resources.GUIExpressionRegionWithout);

			RegionComboItem[] Items = CoreSingleton.Get().Storage.Regions.OrderBy((CoreRegion r)=> r.Name).Select((CoreRegion r) => new RegionComboItem(r)).ToArray();

			int? selectedIndex = null;
			
			// Guid.Empty counts as "any region" as well.
			if (regionGuid == Guid.Empty || regionGuid == ANY_REGION_GUID)
				selectedIndex = 0;
			else if (regionGuid == NO_REGION_GUID)
				selectedIndex = 1;
			
			foreach (RegionComboItem item in Items) {
				int newIndex = regionCombo.Items.Add(item);
				// The first region whose CoreGuid matches wins; an unknown GUID finds nothing and
				// falls back to 0 below.
				if (!selectedIndex.HasValue && item.Region.CoreGuid == regionGuid)
					selectedIndex = newIndex;
			}
			
			if (!selectedIndex.HasValue)
				selectedIndex = 0;			
			
			regionCombo.SelectedIndex = _lastRegionComboSelectedIndex = selectedIndex.Value;


			// The presence/absence choice only applies to a specific region, so it is hidden for
			// the two fixed entries.
			logicInverseCombo.Visible = (_lastRegionComboSelectedIndex > 1);
			_regionItem = regionCombo.SelectedItem as RegionComboItem;

			// Handlers are attached only after the initial values are set, so init itself does not
			// trigger onSomeParameterChanged.
			operatorCombo.SelectedIndexChanged += onSomeParameterChanged;
			modeCombo.SelectedIndexChanged += onSomeParameterChanged;
			regionCombo.SelectedIndexChanged += onSomeParameterChanged;
			spanEdit.ValueChanged += onSomeParameterChanged;
			logicInverseCombo.SelectedIndexChanged += onSomeParameterChanged;
		}
		
		public CoreRegionFilter() {
			// Defaults are any region, absence, hours, "higher", and 10. These select people with
			// a known location that changed more than 10 hours ago.
			init(ANY_REGION_GUID, 0, 1, 2, 10);
		}

		public CoreRegionFilter(Guid regionGuid, int logic, int mode, int compare, int value) {
			init(regionGuid, logic, mode, compare, value);
		}
		
		private Guid getSelectedRegionGuid() {
			int index = regionCombo.SelectedIndex;
			
			switch (index) {
				case 0:
					return ANY_REGION_GUID;
				case 1:
					return NO_REGION_GUID;
				default:
					// A selected index of -1 also lands here; with no RegionComboItem selected,
					// the result is the "any" sentinel.
					RegionComboItem item = regionCombo.SelectedItem as RegionComboItem;
					if (item != null)
						return item.Region.CoreGuid;
					else
						return ANY_REGION_GUID;
			}
		}
		
		private void onSomeParameterChanged(object sender, EventArgs e) {
			_lastOperatorComboSelectedIndex = operatorCombo.SelectedIndex;
			_lastModeComboSelectedIndex = modeCombo.SelectedIndex;
			_lastValueEditValue = (int)spanEdit.Value;
			_lastRegionComboSelectedIndex = regionCombo.SelectedIndex;
			_lastLogicComboSelectedIndex = logicInverseCombo.SelectedIndex;
			logicInverseCombo.Visible = (_lastRegionComboSelectedIndex > 1);
			
			_regionItem = regionCombo.SelectedItem as RegionComboItem;
		}
		
		protected override void appendDataToXElement(XElement root) {
			root.Add(new XAttribute("obj_guid", getSelectedRegionGuid()),
			         new XAttribute("logic", logicInverseCombo.SelectedIndex),
			         new XAttribute("compare", operatorCombo.SelectedIndex),
			         new XAttribute("mode", modeCombo.SelectedIndex),
			         new XAttribute("value", spanEdit.Value));
		}
		
		/// <summary>
		/// The allowed ranges match the combo item counts (logic 0–1, mode 0–2, compare 0–5) and
		/// the span editor's 1–365 limits. Any missing or out-of-range attribute rejects the whole
		/// element.
		/// </summary>
		internal static bool TryUnpack(XElement data, out ExpressionControl filter) {
			Guid regionGuid;
			
			var gReg = data.Attribute("obj_guid");					            // Guid Region
			var logic = data.Attribute("logic");
		    var compare = data.Attribute("compare");				            // тип сравнения
			var mode = data.Attribute("mode");						            // единица времени (минуты, часы, дни)
			var spanValue = data.Attribute("value");				            // величина интервала
			
			int logicIsEnabled;
		    int itemCompare;
		    int spanMode;
            int timeSpanValue;
			
			if (gReg == null || compare == null || mode == null || spanValue == null || logic == null ||
			    !Guid.TryParse(gReg.Value, out regionGuid) ||
                !int.TryParse(logic.Value, out logicIsEnabled) ||
			    !int.TryParse(compare.Value, out itemCompare) ||
			    !int.TryParse(mode.Value, out spanMode) ||
			    !int.TryParse(spanValue.Value, out timeSpanValue) ||
			    logicIsEnabled > 1 || logicIsEnabled < 0 ||
			    spanMode > 2 || spanMode < 0 ||
			    itemCompare > 5 || itemCompare < 0 ||
			    timeSpanValue > 365 || timeSpanValue < 1) {
				filter = null;
				return false;
			}
			
			// A region deleted since saving is replaced by "any region" rather than failing the
			// unpack.
			if (regionGuid != ANY_REGION_GUID && regionGuid != NO_REGION_GUID && !CoreSingleton.Get().Storage.Regions.Any(r => r.CoreGuid == regionGuid))
				regionGuid = ANY_REGION_GUID;
			
			filter =  new CoreRegionFilter(regionGuid, logicIsEnabled, spanMode, itemCompare, timeSpanValue);
			return true;
		}
		
		protected override bool checkPerson(Person person) {
			// People whose location was never recorded never match.
			if (person.WhenLocationChanged == DateTime.MinValue)		// No location data
				return false;

			// Index 1 requires no current location, and index 0 requires some location.
			if ((_lastRegionComboSelectedIndex == 1 && person.Location != null) ||				// not logged in
				(_lastRegionComboSelectedIndex == 0 && person.Location == null))				// logged in
				return false;
			
			if (_lastRegionComboSelectedIndex > 1)
			{
				if (_regionItem == null)
					return false;
				
				// With logic 1 (presence) a person outside the region is rejected; with logic 0
				// (absence) a person inside it is rejected.
				if (((person.Location == _regionItem.Region) ^ (_lastLogicComboSelectedIndex == 1)))
					return false;
			}
			
			// The cast truncates toward zero. For example, 90 minutes in hours mode gives 1.5,
			// which becomes 1, so "higher than 1" fails.
			TimeSpan span = DateTime.Now - person.WhenLocationChanged;

			int leftOperand;
			switch (_lastModeComboSelectedIndex) {
				case 1:
					leftOperand = (int)span.TotalHours;
					break;
				case 2:
					leftOperand = (int)span.TotalDays;
					break;
				default:
					leftOperand = (int)span.TotalMinutes;
					break;
			}
			
			// Cases follow the operatorCombo item order: equal, not equal, higher, higher or
			// equal, lower, lower or equal.
			switch (_lastOperatorComboSelectedIndex) {
				case 0:
					return leftOperand == _lastValueEditValue;
				case 1:
					return leftOperand != _lastValueEditValue;
				case 2:
					return leftOperand > _lastValueEditValue;
				case 3:
					return leftOperand >= _lastValueEditValue;
				case 4:
					return leftOperand < _lastValueEditValue;
				case 5:
					return leftOperand <= _lastValueEditValue;
				default:
					return false;
			}
		}
	}
}
