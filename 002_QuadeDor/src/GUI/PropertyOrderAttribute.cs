using System;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Определение порядка свойств при отображении в PropertyGrid.
    /// </summary>
    public class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// Only values above zero take part in ordering, as PropertyOrderer checks.
        /// </summary>
        internal int Order { get; private set; }

        internal PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }
}
