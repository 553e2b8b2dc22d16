/*
 * Read-only text property for the grid: the base is always created with isReadonly set to true,
 * and the value is a fixed string.
 */
namespace QuadeDor.GUI
{
    class CustomProperty : CustomPropertyBase
    {
        internal readonly string Value;

        internal CustomProperty(string value, string name, string category, bool isPassword,
            int? order = null) :
            base(name, category, true, isPassword, order)
        {
            Value = value;
        }
    }
}
