using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using SolveTra.Fingerprints.Data;
using SolveTra.Fingerprints.Forms;

namespace SolveTra.Fingerprints.ExtensionImpl
{
	/// <summary>
	/// Lets the operator edit the fingerprint list in a dialog; cancelling leaves the stored data
	/// unchanged.
	/// </summary>
	internal class FingerprintEditExtensionImpl : FingerprintBaseExtensionImpl
	{
		protected override Boolean ProcessExtension(IExtensionData extensionData, ref List<FingerprintData> fingerprintDataList)
		{
			using (FingerprintEditForm form = new FingerprintEditForm(extensionData))
			{
				// выставляем наш набор идентификаторов
				form.SetData(fingerprintDataList);

				// пользователь манипулирует данными
				if (form.ShowDialog() != DialogResult.OK)
				{
					// пользователь отказался от изменений, отменяем
					return false;
				}

				// пользователь одобрил - вытаскиваем данные
				fingerprintDataList = form.GetData();
				// The list returned by the form replaces the caller's list through the ref
				// parameter.
				return true;
			}
		}

		public override void Dispose()
		{
			// do nothing
		}
	}
}
