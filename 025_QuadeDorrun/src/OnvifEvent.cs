/*
 * Reduces an ONVIF event message to a source kind, a name and an on/off state.
 */
using System;

namespace QuadeDor.run {
    internal sealed class OnvifEvent {
        internal readonly SourceType Source;
        internal readonly string Name;
        internal readonly bool State;

        internal OnvifEvent(dralaria.lib.onvif.OnvifEventMessage mess) {
            Source = mess.Msg.Source.SimpleItem.Name.Contains("Source") ? SourceType.VideoSource : SourceType.Input;
            Name = mess.Msg.Source.SimpleItem.Value;
            // Boolean.Parse accepts only true or false in any case, so any other data value throws
            // FormatException here.
            State = Boolean.Parse(mess.Msg.Data.SimpleItem.Value);
        }
    }
}
