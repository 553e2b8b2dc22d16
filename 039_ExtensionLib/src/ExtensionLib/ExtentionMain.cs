using System.Collections.Generic;
using AM.Extension.Infrastructure;
using DebugForm;
using DRAREREX.LocalizationForm;

namespace ExtensionLib
{
    public class ExtentionMain : IPersonExtension
    {
        #region IPersonExtension Members - свойства

        public bool OnlyForExistedUsers
        {
            // Returning false lets the extension run for persons not yet saved.
            get { return false; }
        }

        /// <summary>
        /// Отображаемое в системе имя расширения
        /// </summary>
        /// <history>15.12.2008</history>
        public string VisibleName
        {
            get
            {
                return "RalsalioLite";
            }
        }

        /// <summary>
        /// Список типов считывателей, совместимых с текущим расширением
        /// </summary>
        /// <history>15.12.2008</history>
        public HashSet<string> SuitableReaders
        {
            // A new set is returned on each call, so callers changing it do not affect the
            // extension.
            get { return new HashSet<string> { "MORPHOLITE_SRV" }; }
        }

        /// <summary>
        /// Картинка расширения - изображение из ресурсов
        /// </summary>
        /// <history>15.12.2008</history>
        public System.Drawing.Image ExtensionImage
        {
            get { return RalsalioLite_ext_lib.Properties.Resources.ext_img_finger; }
        }
        #endregion

        public bool IsNotifySessionStatus(string readerType)
        {
            return true;
        }

        /// <summary>
        /// Метод описывает вызываемый внешним приложением функционал расширения:
        /// показ окна расширения и получение данных отпечатков пальцев.
        /// </summary>
        /// <param name="extentionData">Информация о расширении</param>
        /// <param name="extentionParams">Информация из внешнего приложения, переданная клиенту. В зависимости от типа клиента и расширения
        ///  данный словарь может быть разным.
        /// </param>
        public bool ProcessExtension(IExtensionData extentionData, ref Dictionary<string, object> extentionParams)
        {
            // Resources are localized before the form is built so its texts use the current
            // language.
            UILocalizer.Get().LocalizeResource(typeof(RalsalioLite_ext_lib.Properties.Resources));
            Utility.EnableDumpCollector();

            string fpfmt = null;

            // Получить отпечатки пальцев
            if (extentionParams.ContainsKey("morpholite_fingerprint"))
            {
                // A missing key or a non-string value leaves fpfmt null, and the form then opens
                // with no existing fingerprint data.
                fpfmt = extentionParams["morpholite_fingerprint"] as string;
            }

            MainExtentionForm mainWnd = new MainExtentionForm(extentionData, fpfmt);
            if (mainWnd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The same key is read on entry and written on OK, so the host gets the new data
                // back through the ref dictionary; a cancelled dialog leaves the dictionary
                // untouched.
                extentionParams["morpholite_fingerprint"] = mainWnd.GetPersonFingersData();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
