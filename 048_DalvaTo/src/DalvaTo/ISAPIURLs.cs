/*
 * Holds the request strings passed as URLs to the ISAPI action classes; each begins with its HTTP
 * verb, then the path and a format=json query. Strings containing {0} are string.Format templates
 * taking one value and address a single item, read by GET or written by PUT. The rest target
 * record, modify, delete or search endpoints, and the PUT and POST ones among them carry a JSON
 * body.
 */
namespace DalvaTo
{
    internal static class ISAPIURLs
    {
        internal static readonly string PUT_ALARM_OUT_CFG_SINGLE_URL = "PUT /ISAPI/SecurityCP/AlarmOutCfg/{0}?format=json";
        internal static readonly string PUT_GROUP_CFG_SINGLE_URL = "PUT /ISAPI/AccessControl/GroupCfg/{0}?format=json";
        internal static readonly string PUT_MCFG_SINGLE_URL = "PUT /ISAPI/AccessControl/MultiCardCfg/{0}?format=json";

        internal static readonly string GET_ALARM_OUT_CFG_SINGLE_URL = "GET /ISAPI/SecurityCP/AlarmOutCfg/{0}?format=json";
        internal static readonly string GET_GROUP_CFG_SINGLE_URL = "GET /ISAPI/AccessControl/GroupCfg/{0}?format=json";
        internal static readonly string GET_MCFG_SINGLE_URL = "GET /ISAPI/AccessControl/MultiCardCfg/{0}?format=json";

        internal static readonly string POST_USER_RECORD_URL = "POST /ISAPI/AccessControl/UserInfo/Record?format=json";
        internal static readonly string PUT_USER_MODIFY_URL = "PUT /ISAPI/AccessControl/UserInfo/Modify?format=json";
        internal static readonly string PUT_USER_DELETE_URL = "PUT /ISAPI/AccessControl/UserInfo/Delete?format=json";

        internal static readonly string POST_CARD_RECORD_URL = "POST /ISAPI/AccessControl/CardInfo/Record?format=json";
        internal static readonly string PUT_CARD_DELETE_URL = "PUT /ISAPI/AccessControl/CardInfo/Delete?format=json";
        internal static readonly string POST_CARD_SEARCH_URL = "POST /ISAPI/AccessControl/CardInfo/Search?format=json";

        internal static readonly string POST_FACE_RECORD_URL = "POST /ISAPI/Intelligent/FDLib/FaceDataRecord?format=json";
        internal static readonly string PUT_FACE_MODIFY_URL = "PUT /ISAPI/Intelligent/FDLib/FDModify?format=json";
        /// <summary>
        /// Unlike the others, this string fixes FDID and faceLibType in its query, so every use
        /// targets that one library.
        /// </summary>
        internal static readonly string PUT_FACE_DELETE_URL = "PUT /ISAPI/Intelligent/FDLib/FDSearch/Delete?format=json&FDID=1&faceLibType=blackFD";
    }
}
