/*
 * Ties the host message handler to one WinPakSystem, forwarding each incoming message to it and
 * stopping it on Release.
 */
using DRAREREX.Misc;
using SharpHandlers;
using System.Windows.Forms;
using DebugForm;
using WinPak.WinPakRun.Objects;

namespace WinPak.WinPakRun
{
    class Handler : IntellectMessageHandler
    {
        WinPakSystem _winPakSystem;

        public Handler(string intellectId)
            : base(intellectId)
        {
            // The system receives this handler so it can send messages back through it.
            _winPakSystem = new WinPakSystem(intellectId, this);
        }

        public override void OnMessage(ref Msg msg)
        {
            _winPakSystem.OnMessage(msg);
        }

        public override void Release()
        {
            Program.Log.Info("Called Release method");
            _winPakSystem.Stop();
        }
    }
}
