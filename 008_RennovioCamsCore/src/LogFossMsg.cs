/*
 * Extends LogMessage with a controller's numeric id, name and connection text. No category is set,
 * so it stays "General" and Destination stays 4 from the base constructor.
 */
namespace Rennovio.Cams.Core
{
    public class LogFossMsg : LogMessage
    {
        public LogFossMsg()
        {
        }

        public LogFossMsg(string resourceKey, MessageSeverity sevirity, string xmlParams, int ctrlId, string ctrlName, string connectionInfo )
            : base(resourceKey,sevirity,xmlParams)
        {
            CtrlId = ctrlId;
            CtrlName = ctrlName;
            ConnectionInfo = connectionInfo;
        }

        public int CtrlId { get; set; }

        public string CtrlName { get; set; }

        public string ConnectionInfo { get; set; }

    }
}
