/*
 * Hosts one KeywatcherForm on its own STA thread with its own message loop, so callers on other
 * threads can show, hide or refresh it. The constructor blocks until the form has been shown once
 * and hidden again. Every public method then moves itself onto the form's thread through a
 * synchronous Invoke.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using DRAREREX.Misc;


namespace QuadeDor.keywatcher_interface_run
{
	class DialogWrapper
	{
		private bool _initialized;
		private KeywatcherForm _form;
		private Thread _thread;
		public DialogWrapper()
		{

			_thread = new Thread(run);
			_thread.SetApartmentState(ApartmentState.STA);
			_thread.Start();
			// Waits for _form_Shown, so _form is set and has a handle before any caller uses it.
			SpinWait.SpinUntil(() => { return _initialized; });

		}

		private void _form_Shown(object sender, EventArgs e)
		{
			_form.Hide();
			_form.Shown -= _form_Shown;
			_initialized = true;
		}
		public void Show(Msg msg)
		{
			if (_form.InvokeRequired)
			{
				_form.Invoke(new Action<Msg>(Show), msg);
				return;
			}
			_form.UpdateData(msg);
			_form.Show();
		}
		public void Hide()
		{
			if (this._form.InvokeRequired)
			{
				this._form.Invoke(new Action(Hide));
				return;
			}
			_form.Hide();
		}

		public void UpdatePhoto()
		{
			if (_form.InvokeRequired)
			{
				_form.Invoke(new Action(UpdatePhoto));
				return;
			}
			_form.UpdatePhoto();
		}

		public void Close()
		{
			if (this._form.InvokeRequired)
			{
				this._form.Invoke(new Action(Close));
				return;
			}
			Application.ExitThread();
		}


		private void run()
		{
			_form = new KeywatcherForm();
			_form.Shown += _form_Shown;
			Application.Run(_form);
		}
	}
}
