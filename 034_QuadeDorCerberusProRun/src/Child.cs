/*
 * A leaf object under a device. It adds only a "type:id" text form to the shared state tracking of
 * BaseCerberusObject.
 */
using DebugForm;
using DRAREREX.Misc;
using QuadeDor.CerberusProRun;
using SharpHandlers;
using JaldeRen;
using System.IO.BACnet;

namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// ребенок устройства
    /// </summary>
    internal class Child : BaseCerberusObject
    {
        internal Child(Msg parameters, MessageSenderWrapper messageSender) : base(parameters, messageSender)
        {
        }

        public override string ToString()
        {
            // Renders as "type:id", for example "CERBERUSPRO_ZONE:5".
            return string.Format("{0}:{1}",IntellectType, IntellectId);
        }
    }
}
