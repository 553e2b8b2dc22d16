/*
 * Implements the host's extension interfaces: an editor dialog for one configuration parameter,
 * face and fingerprint capture for a person, a random card number generator and a card reader
 * dialog. Every entry point first calls InitSingleton.Init, so that resource localization and dump
 * collection are set up once before any UI is shown. The person extensions read and write capture
 * results in the shared extentionParams dictionary under fixed keys. The fingerprint and card
 * reader paths switch the process working directory around their dialogs and restore it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;
using AM.Extension.Model;
using AM.Extension.Infrastructure;
using AM.Extension.GUI;
using AM.Extension;
using DebugForm;
using ExtensionLib.CardReaders;
using ExtensionLib.FingerprintsCapture;
using DRAREREX.LocalizationForm;

namespace ExtensionLib
{
	static class InitSingleton
	{
		/// <summary>
		/// The flag is set only after both setup calls return. If localization throws, it stays
		/// false and the next Init call retries the whole setup.
		/// </summary>
		private static bool
		_inited;

		internal static void Init()
		{
			if( !_inited )
			{
				(UILocalizer.Get())
				.LocalizeResource(typeof(Properties.Resources));

				Utility.EnableDumpCollector();
				_inited = true;
			}
		}
	}

	public class ParamExtentionMain : IDialogParamExtension
	{
		public string ExtensionName { get { return "VeldedorParamExt"; } }

		/// <summary>
		/// A new set is built on every get, so changes a caller makes to it do not carry over to
		/// later reads.
		/// </summary>
		public HashSet<string> SuitableParamNames { get { return new
		HashSet<string>( new string[] { "hik_ext" } ); } }

		public string CreateShortStringValue(string paramName, object
				paramCurrentValue)
		{
			InitSingleton.Init();

			if( paramName == "hik_ext" )
			{
				// The label depends only on whether the value is a non-blank string. For example,
				// null, the number 42 or "  " give the unconfigured text, while "abc" gives the
				// browse text.
				return ( paramCurrentValue != null && paramCurrentValue
						is string && !string.IsNullOrWhiteSpace((string)paramCurrentValue)
						) ? Properties.Resources.PropGridBrowse : Properties.Resources.PropGridUnconfigured ;
			}
			else
			{
				return string.Empty;
			}
		}

		public CustomExtDialogForm GetExtensionDialogForm(string paramName,
				object paramCurrentValue, ICoreConnector coreConnector)
		{
			InitSingleton.Init();

			if( paramName == "hik_ext" )
			{
				// Any non-string current value, including null, reaches the dialog as an empty
				// string.
				return new ParamExtDialogForm( coreConnector, (
						paramCurrentValue != null && paramCurrentValue is string )
						? (string)paramCurrentValue : string.Empty );
			}
			else
			{
				// Parameters other than the one handled here get no dialog.
				return null;
			}
		}
	}

	public class FaceExtentionMain : IPersonExtension
	{
		public bool OnlyForExistedUsers { get { return false; } }

		public string VisibleName { get { return Properties.Resources.VeldedorFace;
		} }

		public HashSet<string> SuitableReaders { get { return new
		HashSet<string>( new string[] { "VELDEDOR_K1T605XF_DOOR",
			"VELDEDOR_K1T606X_DOOR", "VELDEDOR_K5603X_DOOR", "VELDEDOR_K1T671X_DOOR", "VELDEDOR_TERMINAL_DOOR" } ); } }

		public Image ExtensionImage { get { return Properties.Resources.ext_img_face; } }

		/// <summary>
		/// This returns true for every reader type, unlike the fingerprint extension, which decides
		/// per reader.
		/// </summary>
		public bool IsNotifySessionStatus(string readerType)
		{
			return true;
		}

		public bool ProcessExtension(IExtensionData extentionData, ref
				Dictionary<string, object> extentionParams)
		{
			InitSingleton.Init();

			string faceStr = null;

			// Stored face data seeds the dialog. A value that is not a string becomes null through
			// the as cast.
			if( extentionParams.ContainsKey("hik_face") )
			{
				faceStr = extentionParams["hik_face"] as string;
			}

			FaceCaptureForm fcf = new FaceCaptureForm(extentionData, faceStr);

			if( fcf.ShowDialog() == DialogResult.OK )
			{
				Image img;

				// The capture result overwrites the earlier value under the same key.
				extentionParams["hik_face"] = fcf.GetFaceData(out img);

				// Фотографию передаём в параметр "service_photo"
				if( img != null )
				{
					extentionParams["service_photo"] = img;
				}

				// When no image is returned, any earlier service_photo entry is left as it was.
				return true;
			}

			// Cancelling the dialog leaves extentionParams unchanged.
			return false;
		}
	}

	public class FingersExtentionMain : IPersonExtension
	{
		public bool OnlyForExistedUsers { get { return false; } }

		public string VisibleName { get { return
		Properties.Resources.VeldedorFingerprints; } }

		public HashSet<string> SuitableReaders { get { return new
		HashSet<string>( new string[] { "VELDEDOR_K1T605XF_DOOR", "VELDEDOR_TERMINAL_DOOR", "VELDEDOR_K1T606X_DOOR", "VELDEDOR_K1T671X_DOOR", "HIK_CR_K1F820_F" } ); } }

		public Image ExtensionImage { get { return Properties.Resources.ext_img_finger;
		} }

		public bool IsNotifySessionStatus(string readerType)
		{
			// Whether session status is reported depends on the reader type, as decided by the
			// capturer factory.
			return FingerprintCapturer.CheckQuadeDorRequired(readerType);
		}

		public bool ProcessExtension(IExtensionData extentionData, ref
				Dictionary<string, object> extentionParams)
		{
			InitSingleton.Init();

			// This is saved before the try block, so the finally block can always put it back.
			string oldPath = Environment.CurrentDirectory;

			try
			{
				// The fingerprint capture runs with the working directory set to the VeldedorACS
				// folder beside this assembly; the finally block restores the previous directory
				// even if capture throws.
				Environment.CurrentDirectory = Path.Combine( Path.GetDirectoryName(
						Assembly.GetExecutingAssembly().Location ), "VeldedorACS" );

				using( IFingerprintCapturer fpc = FingerprintCapturer.Create( extentionData,
						extentionParams ) )
				{
					using( FingerprintsCaptureForm form = new
							FingerprintsCaptureForm() )
					{
						// The dispatcher is bound to the form before the presenter is built around
						// that form and the capturer.
						GUIDispatcher.Initialize(form);

						FPCPresenter presenter = new FPCPresenter( form, fpc );

						// When Run returns false, the form is disposed and then the capturer. The
						// finally block restores the directory, and the method returns false.
						if( presenter.Run() )
						{
							extentionParams["hik_fingers"] = presenter.FingersData;

							return true;
						}
					}
				}
			}
			finally
			{
				Environment.CurrentDirectory = oldPath;
			}

			return false;
		}
	}

	public class CardGeneratorExtension : ICardManagerExtension
	{
		public string VisibleName { get { return Properties.Resources.CardGenUIExtName;
		} }

		public Image ExtensionImage { get { return Properties.Resources.Root; } }

		public HashSet<string> SuitableReaders { get { return new
		HashSet<string>( new string[] { "VELDEDOR_CARD_GEN" } ); } }

		public bool RestrictNativeCardManagement { get { return false; } }

		public bool ProcessCardsManagementExtension(IExtensionData extensionData, ICardManager manager)
		{
			InitSingleton.Init();

			// This tries up to 100 random card numbers and stops at the first success or at the
			// first listed error.
			RandomNumberGenerator randByte = RandomNumberGenerator.Create();
			byte[] buffer = new byte[2];

			for( int i = 0; i < 100; ++i )
			{
				ushort n;

				do
				{
					randByte.GetBytes(buffer);
					// Two random bytes give a value from 0 to 65535. The values 0 and 65535 are
					// drawn again, so n is always between 1 and 65534. On a little-endian machine,
					// the bytes 0x34 and 0x12 give 4660, which is added as card "4660".
					n = BitConverter.ToUInt16(buffer, 0);
				}
				while( n == 0 || n == ushort.MaxValue );

				CardOperationResult result = manager.AddCard("H", n.ToString());

				if( result.IsSuccess )
				{
					return true;
				}

				// An error not listed in this switch leaves the loop running, so another number is
				// tried.
				switch( result.Error )
				{
					case CardOperationError.ErrorCode :
					case CardOperationError.FulfillmentUnknown :
					case CardOperationError.CoreConnectorFailure :
						MessageBox.Show( Properties.Resources.CardGenUISysError,
								Properties.Resources.CardGenUIErrorCaption, MessageBoxButtons.OK,
								MessageBoxIcon.Error );
						return false;
					case CardOperationError.UnknownCardFormat :
						MessageBox.Show( Properties.Resources.CardGenUIFormat,
								Properties.Resources.CardGenUIErrorCaption, MessageBoxButtons.OK,
								MessageBoxIcon.Error );
						return false;
					case CardOperationError.CardDataSizeLimitExceeded :
						MessageBox.Show( Properties.Resources.CardGenUILimit,
								Properties.Resources.CardGenUIErrorCaption, MessageBoxButtons.OK,
								MessageBoxIcon.Error );
						return false;
					case CardOperationError.UnsufficientRights :
						MessageBox.Show( Properties.Resources.CardGenUIRights,
								Properties.Resources.CardGenUIErrorCaption, MessageBoxButtons.OK,
								MessageBoxIcon.Error );
						return false;
				}
			}

			// This is reached only after all 100 attempts failed with errors not listed in the
			// switch.
			MessageBox.Show( Properties.Resources.CardGenUITryLimit,
					Properties.Resources.CardGenUIErrorCaption, MessageBoxButtons.OK,
					MessageBoxIcon.Error );
			return false;
		}
	}

	public class CardReaderExtensionMain : ICardReaderExtension
	{
		private const string CR_K1F100_D8E = "HIK_CR_K1F100_D8E" ;

		public HashSet<string> SuitableReaders { get { return new
		HashSet<string>( new string[] { CR_K1F100_D8E } ); } }

		public bool IsCardWriter { get { return false; } }

		public ReadCardData ProcessExtension(IExtensionData extentionData)
		{
			InitSingleton.Init();

			string oldPath = Environment.CurrentDirectory;

			try
			{
				// The card reader dialog runs with the working directory set to the VeldedorACS
				// folder beside this assembly; the finally block restores it.
				Environment.CurrentDirectory =
						System.IO.Path.Combine(
								System.IO.Path.GetDirectoryName(
										System.Reflection.Assembly
										.GetExecutingAssembly()
										.Location ),
								"VeldedorACS" );

				using( CardReaderDialog dialog = new CardReaderDialog() )
				{
					// Card data is returned only when the dialog closes with OK, and null
					// otherwise. The dialog is disposed before the finally block restores the
					// directory.
					return dialog.ShowDialog(extentionData.CoreConnector)
							== DialogResult.OK ? dialog.CardData
							: null;
				}
			}
			finally
			{
				Environment.CurrentDirectory = oldPath;
			}
		}
	}
}
