/*
 * Carries out the extension's processing step by showing a modal FingerprintAutentificationForm
 * built from the extension data, after first loading it with the caller's fingerprint list through
 * SetData. The result is true only when the dialog closes with OK, and the using block disposes
 * the form on both paths.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using AM.Extension.Infrastructure;
using SolveTra.Fingerprints.Data;
using SolveTra.Fingerprints.Forms;

namespace SolveTra.Fingerprints.ExtensionImpl {

    /// <summary>
    /// Класс для работы с экстеншеном отпечатков пальцев с контроллером.
    /// </summary>
    class FingerprintAutentificationExtensionImpl
        : FingerprintBaseExtensionImpl {

        #region Работа с экстеншеном
        public override void Dispose() { }
        #endregion

        #region Реализация абстрактных методов
        protected override bool ProcessExtension(IExtensionData extensionData, ref List<FingerprintData> fingerprintDataList) {
            using(FingerprintAutentificationForm fingerprintAutentificationForm = 
                new FingerprintAutentificationForm(extensionData)) {
                fingerprintAutentificationForm.SetData(fingerprintDataList);
                if (fingerprintAutentificationForm.ShowDialog() != DialogResult.OK)
                    return false;
                return true;
            }
        }
        #endregion
    }
}
