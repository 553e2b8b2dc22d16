/*
 * Routes incoming messages to the dialog. SHOW_DIALOG fills and shows it, HIDE_DIALOG and
 * DEACTIVATE hide it, FILE_SENT reloads the photo, and Release ends the dialog's thread.
 */
using System;

using DRAREREX.Misc;
using SharpHandlers;

namespace QuadeDor.keywatcher_interface_run
{
	class MainHandler : IntellectMessageHandler
	{
		private DialogWrapper _dialog;
		public MainHandler(string id)
			: base(id)
		{
			// The dialog and its thread exist before Base.App.Init receives this handler.
			_dialog = new DialogWrapper();
			Base.App.Init(this, id);
		}

		/// <summary>
		/// Обработчик сообщений
		/// </summary>
		/// <param name="msg">Сообщение</param>
		public override void OnMessage(ref Msg msg)
		{
			System.Diagnostics.Trace.WriteLine(msg);
			switch (msg.Action)
			{
				case @"ACTIVATE":   // сообщение активации процесса Программы
					break;
				case @"DEACTIVATE": // сообщение деактивации процесса Программы
					_dialog.Hide();
					return;

				case @"SHOW_DIALOG":
					// Requests without a transaction_id are ignored, since every reply from the
					// form echoes it.
					if (string.IsNullOrEmpty(msg.GetParam(@"transaction_id")))
						return;
					_dialog.Show(msg);
					break;
				case @"HIDE_DIALOG":
					_dialog.Hide();
					return;

				case @"FILE_SENT":
					_dialog.UpdatePhoto();
					break;
			}
		}

		/// <summary>
		/// Освобождение ресурсов
		/// </summary>
		public override void Release()
		{
			_dialog.Close();
		}
	}
}
