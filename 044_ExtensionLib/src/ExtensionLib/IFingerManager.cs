/*
 * Callback contract for a fingerprint manager: scanner status text, device parameters, per-slot
 * capture events keyed by bufferIndex, and the final template outcome, which is completed,
 * canceled or failed.
 */
using System.Drawing;
using zk.run;

namespace ExtensionLib
{
    /// <summary>
    /// Определения контракта интерфейса менеджера отпечатков ZkFingerManager
    /// </summary>
    interface IFingerManager
    {
        void ProcessInfoMessage(string echo);
        void ProcessDeviceParameters(ScannerData prms);
        void ProcessBeginFinger(int bufferIndex);
        void ProcessFingerImage(int bufferIndex, Bitmap bitmap);
        void ProcessFingerFailed(int bufferIndex, string echo);
        /// <summary>
        /// Completion hands over one FPData that holds the template bytes and the reader's
        /// identity.
        /// </summary>
        void ProcessTemplateCompleted(FPData fpData);
        void ProcessTemplateCanceled();
        void ProcessTemplateFailed(string echo);
    }
}
