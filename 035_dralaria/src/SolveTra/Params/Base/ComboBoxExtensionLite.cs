/*
 * Turns a parameter value into display text by finding it in a fixed list of value/text pairs, and
 * falls back to a default's text when the value is null or not listed. No drop-down editor is
 * offered.
 */
using AM.Extension.GUI;
using AM.Extension.Infrastructure;
using System;
using System.Collections.Generic;

namespace SolveTra.Params.Base
{
    class ComboBoxExtensionLite : IExtensionLite
    {
        List<BoxItem<Object>> _boxItemList;
        Object _defaultValue;

        public ComboBoxExtensionLite(List<BoxItem<Object>> boxItemList, Object defaultValue)
        {
            _boxItemList = boxItemList;
            _defaultValue = defaultValue;
        }

        public string CreateShortStringValue(object paramCurrentValue)
        {
            if (paramCurrentValue != null)
            {
                // Matching uses the stored value's Equals, which is type-sensitive: a boxed int 1
                // does not equal a boxed long 1, so that lookup finds nothing and returns the
                // default's text.
                BoxItem<Object> gd = _boxItemList.Find(x => x.Value.Equals(paramCurrentValue));
                if (gd != null)
                    return gd.Text;
                else
                    return _defaultValue.ToString();
            }

            return _defaultValue.ToString();
        }

        public DroppedCustomExtControl GetExtensionDropDownControl(object paramCurrentValue,
            OnDropDownActionCompleted closeDelegate, ICoreConnector coreConnector)
        {
            return null;
        }
    }
}
