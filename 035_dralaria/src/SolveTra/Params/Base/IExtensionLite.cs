/*
 * Contract for a parameter editor that formats a value as short display text and may supply a
 * drop-down editing control.
 */
using AM.Extension.GUI;
using AM.Extension.Infrastructure;

namespace SolveTra.Params.Base
{
    interface IExtensionLite
    {
        string CreateShortStringValue(object paramCurrentValue);
        DroppedCustomExtControl GetExtensionDropDownControl(object paramCurrentValue,
            OnDropDownActionCompleted closeDelegate, ICoreConnector coreConnector);
    }
}
