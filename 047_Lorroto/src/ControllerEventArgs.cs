/*
 * Event data holding a controller's MAC string, set only by the constructor.
 */
using System;

namespace Lorroto{
    public class ControllerEventArgs : EventArgs{
        public string MAC { get; private set; }
        public ControllerEventArgs(string mac){
            MAC = mac;
        }
    }
}
