/*
 * A person extension that opens the reader dialog in biometric mode and returns the person data it
 * collects to the host. Resources are localized lazily, once, on the first VisibleName read or
 * ProcessExtension call. Errors are shown in a message box and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using DRAREREX.LocalizationForm;
using common.readers.amext.models;
using common.readers.amext.properties;
using common.readers.amext.utils;
using common.readers.amext.views;

namespace dralaria.dralaria_extlib
{
	public class Entrypoint : IPersonExtension
	{
		static bool _isInitialized;

		/// <summary>
		/// The flag is set only after LocalizeResource returns, so a throw there leaves it false
		/// and the next call tries again.
		/// </summary>
		static void initialize()
		{
			if (!_isInitialized)
			{
				UILocalizer.Get().LocalizeResource(typeof(Resources));
				_isInitialized = true;
			}
		}

		public bool OnlyForExistedUsers => false;

		public string VisibleName
		{
			get
			{
				initialize();
				return Resources.PersonExtentionName;
			}
		}

		public Image ExtensionImage => null;

		public HashSet<string> SuitableReaders => new HashSet<string>
		{
			"COMMON_READERS_ROOT"
		};

		public bool IsNotifySessionStatus(string readerType)
		{
			return true;
		}

		public bool ProcessExtension(IExtensionData extensionData, ref Dictionary<string, object> updatedParams)
		{
			var form = Form.ActiveForm;
			var coreConnector = extensionData.CoreConnector;
			initialize();
			try
			{
				var readerInfo = new ReaderInfo
						 { 
					 Type = coreConnector.ReaderCoreType, 
					 Uid = coreConnector.GetUid(".bio/cr"), 
					 Kind = ReaderKind.Biometric };
				using (var dialog  = new ReaderDialog())
				{
				  dialog.SetReaderInfo(readerInfo);
				  if (dialog.ShowDialog(form) == DialogResult.OK)
				  {
					// The caller's dictionary is replaced with PersonData only on OK; otherwise it
					// is left as passed and false is returned.
					updatedParams = dialog.PersonData;
					return true;
				  }
				}
			}
			catch (Exception e)
			{
				// The inner exception is preferred when present, so a wrapped error shows its
				// underlying message and type name.
				var ex = e.InnerException ?? e;
				MessageBox.Show(form, ex.Message, $"{Resources.ErrorCaption} {ex.GetType().Name}", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}
	}
}
