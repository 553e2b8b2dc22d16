/*
 * Reads a card for the host through the reader dialog. ProcessExtension subscribes a handler to
 * core messages and sends GET_MDL_PARAMS. It then waits for the reply that carries the autoread
 * flag. When that flag is on, it shows the dialog in auto-read mode first, and falls back to
 * manual mode if that pass neither returns nor aborts. The handler is removed in finally on every
 * path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using common.readers.amext.models;
using common.readers.amext.properties;
using common.readers.amext.utils;
using common.readers.amext.views;

namespace common.readers.amext.common_extension
{
	public class CardEntrypoint : ICardReaderExtension
	{
		#region Implementation of IExtensionBase

		/// <summary>
		/// Поддерживаемые считыватели
		/// </summary>
		public HashSet<string> SuitableReaders => new HashSet<string>
		{
			"COMMON_READERS_ROOT"
		};
		#endregion

		#region Implementation of ICardReaderExtension
		
		public bool IsCardWriter => false;
		public AM.Extension.Model.ReadCardData ProcessExtension(IExtensionData extentionData)
		{
			var form = Form.ActiveForm;
			var coreConnector = extentionData.CoreConnector;
			
			bool? autoRead = default;
			void cb(object s, CoreMessageArgs e)
			{
				if (e.Event.Action == "GET_MDL_PARAMS")
					autoRead = e.Event.GetParamAsInt32("autoread") != 0;
			}
			coreConnector.OnCoreMessage += cb;
			try
			{
				coreConnector.NotifyEvent("GET_MDL_PARAMS");
				// SpinUntil polls autoRead, which cb fills from the core's reply; null means no
				// reply yet. After 3 seconds the TimeoutException goes to the catch, and a message
				// box is shown instead of the dialog.
				if (!SpinWait.SpinUntil(() => autoRead != null, TimeSpan.FromSeconds(3)))
					throw new TimeoutException(Resources.ErrorCoreResponseTimeout);

				var readerInfo =
					new ReaderInfo
					{
						Type = coreConnector.ReaderCoreType,
						Uid = coreConnector.GetUid("/cr"),
						Kind = ReaderKind.CardReader,
						AutoRead = autoRead.Value
					};
				using (var dialog = new ReaderDialog())
				{
					dialog.SetReaderInfo(readerInfo);
					if (Equals(true, autoRead))
					{
						dialog.SetAutoReadMode(true);
						// In auto-read mode, OK returns the card and Abort returns null. Any other
						// result falls through to a second, manual-mode showing of the same
						// dialog.
						switch (dialog.ShowDialog(form))
						{
							case DialogResult.OK: return new AM.Extension.Model.ReadCardData(dialog.FacilityCode, dialog.CardNumber, null);
							case DialogResult.Abort: return null;
						}
					}

					dialog.SetAutoReadMode(false);
					if (dialog.ShowDialog(form) == DialogResult.OK)
						return new AM.Extension.Model.ReadCardData(dialog.FacilityCode, dialog.CardNumber, null);
				}
			}
			catch (Exception e)
			{
				var ex = e.InnerException ?? e;
				MessageBox.Show(form, ex.Message, $"{Resources.ErrorCaption} {ex.GetType().Name}", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				coreConnector.OnCoreMessage -= cb;
			}

			// Reached after an error, or when the manual dialog is not closed with OK; null means
			// no card data.
			return null;
		}
		
		#endregion
		
	}
}
