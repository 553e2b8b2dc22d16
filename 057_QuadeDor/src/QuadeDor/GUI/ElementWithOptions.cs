/*
 * Abstract base that keeps an existing item and a monitoring flag, both fixed at construction;
 * each subclass implements CreateOptions to build a string-keyed options dictionary.
 */
namespace QuadeDor.GUI
{
    using System.Collections.Generic;

    internal abstract class ElementWithOptions
    {
        internal readonly ItemBase ExistedItem;
        internal readonly bool MonitoringFlag;

        internal ElementWithOptions(ItemBase existedItem, bool monitoringFlag)
        {
            this.ExistedItem = existedItem;
            this.MonitoringFlag = monitoringFlag;
        }

        internal abstract Dictionary<string, object> CreateOptions();
    }
}
