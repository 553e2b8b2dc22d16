/*
 * A person filter control that matches people whose Owner is one chosen department, optionally
 * inverted. The department comes from the constructor or from the search button handler, and the
 * inversion flag follows the check box. Both values are saved as XML attributes and restored by
 * TryUnpack, which looks the department up in core storage by GUID.
 */
using AM;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal partial class DepartmentFilter : ExpressionControl
    {
        private bool _inversion;
        private Department _department;

        public DepartmentFilter(Department department, bool inverted = false)
        {
            // This must come before InitializeComponent, which reads _department to fill the info
            // label with the department's name or the not-set caption.
            _department = department;
            InitializeComponent();
            _inversion = inverted;
            invertCheck.Checked = _inversion;
            invertCheck.CheckedChanged += (s, e) =>
            {
                _inversion = invertCheck.Checked;
            };
        }

        protected override void appendDataToXElement(XElement root)
        {
            root.Add(
                new XAttribute("invert", invertCheck.Checked),
                new XAttribute("obj_guid", _department == null ? Guid.Empty : _department.CoreGuid)
                );
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            var invertAttr = data.Attribute("invert"); ;
            var departmentGuidAttr = data.Attribute("obj_guid");

            if (invertAttr == null || departmentGuidAttr == null || string.IsNullOrWhiteSpace(departmentGuidAttr.Value)
                || !bool.TryParse(invertAttr.Value, out var invert))
            {
                filter = null;
                return false;
            }

            // Guid.Empty, which appendDataToXElement writes when no department is set, fails here
            // in the same way as a GUID that matches no stored department.
            if (Guid.TryParse(departmentGuidAttr.Value, out var departmentGuid) && departmentGuid != Guid.Empty)
            {
                var department =
                    CoreSingleton.Get().Storage.Departments.FirstOrDefault(l => l.CoreGuid == departmentGuid);
                if (department != null)
                {
                    filter = new DepartmentFilter(department, invert);
                    return true;
                }
            }

            filter = null;
            return false;
        }
        private void onBrowseDepartment(object sender, EventArgs e)
        {
            if (ObjListSearchFormBase<Department>.CreateDepartmentSearchForm().DoSearch(out Department dep))
            {
                _department = dep;
                depInfoLabel.Text = _department.Name;
            }
        }

        protected override bool checkPerson(Person person)
        {
            // With no department the result is false, so the method returns just _inversion. For
            // example, inverted with an equal owner gives true XOR true, which is false.
            var result = _department != null && (person.Owner == _department);
            return _inversion ^ result;
        }
    }
}
