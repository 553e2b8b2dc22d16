/*
 * Borderless topmost wait notice showing a message; callers on any thread start its timer, restart
 * it with ResetTimer and end it with Stop, while four minutes without a restart aborts it.
 */
using System;
using System.Windows.Forms;

// Класс обертки для информирование пользователя о текущих действиях

namespace QuadeDor.GUI
{
    internal partial class WaitingForm : AM.GUI.Theme.ColorizedForm
    {
        internal WaitingForm(string infoTxt)
        {
            InitializeComponent();
            _infoLabel.Text = infoTxt;
        }

        internal void ResetTimer()
        {
            // Calls from other threads re-run on the UI thread, which owns the form and timer.
            if (InvokeRequired)
            {
                Invoke(new Action(ResetTimer));
                return;
            }

            // Stop then Start restarts the full 240000 ms interval.
            _closeTimer.Stop();
            _closeTimer.Start();
        }//ResetTimer

        private void onCloseTimer(object sender, EventArgs e)
        {
            // Abort, unlike Stop's OK, tells a dialog caller the wait timed out.
            DialogResult = DialogResult.Abort;
        }

        internal void Start()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(Start));
                return;
            }

            _closeTimer.Start();
        }

        internal void Stop()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(Stop));
                return;
            }

            DialogResult = DialogResult.OK;
        }
    }
}
