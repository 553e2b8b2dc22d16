/*
 * Hidden Windows Forms window whose messages control the process lifetime. It stays invisible,
 * answers a close command by hiding, and on a private stop message stops the web host and exits
 * the process.
 */
using Microsoft.AspNetCore.Builder;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyApp
{
    public class HoneySys : Form
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MASK = 0xFFF0;
        private const int SC_CLOSE = 0xF060;
        private const int WM_STOP_SERVER = 0x0BD0;

        private readonly WebApplication _app;

        public HoneySys(WebApplication app)
        {
            _app = app;
            this.Visible = false;
            this.Size = new Size(0, 0);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.Visible = false;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // The low four bits of WParam are masked off before the value is compared with the
            // close command, because system commands use those bits internally.
            if (m.Msg == WM_SYSCOMMAND && ((int)m.WParam & SC_MASK) == SC_CLOSE)
            {
                this.Hide();
            }
            else if (m.Msg == WM_STOP_SERVER)
            {
                _app.Lifetime.StopApplication();
                this.Close();
                Environment.Exit(0);
            }
        }
    }
}
