/*
 * Parameter keys held as string constants. Every value starts with an underscore, and all but two
 * repeat the constant name in lower case. Because these are const fields, the compiler copies each
 * value into every place that uses it. Changing a value changes the key that is looked up, while
 * renaming a constant changes nothing at run time.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class CyrovexParams
    {
        internal const string LOG_LEVEL = "_log_level";
        internal const string FAKE_DYNAMIC = "_fake_dynamic";
        internal const string DEBUG_CONTROLLER = "_debug_controller";
        internal const string DELAYED_CMD_INTERVAL = "_delayed_cmd_interval";
        /// <summary>
        /// SSH_PORT_BEGIN and SSH_PORT_END are two independent keys, and nothing in these constants
        /// ties their values to each other.
        /// </summary>
        internal const string SSH_PORT_BEGIN = "_ssh_port_begin";
        internal const string SSH_PORT_END = "_ssh_port_end";
        internal const string CARD_FORMAT = "_card_format";
        internal const string SEND_CMD_FAIL_FOR_USER_UPDATE = "_send_cmd_fail_for_user_update";
        internal const string LOCK_NEW_PERSON = "_lock_new_person";
        internal const string VIRTUAL_CARDS_SERVER = "_virtual_cards_server";
        internal const string VIRTUAL_CARDS_SERVER_LOGIN = "_virtual_cards_server_login";
        internal const string VIRTUAL_CARDS_SERVER_PASSWORD = "_virtual_cards_server_password";
        internal const string EXTEND_CARD_DELAY = "_extend_card_delay";
        internal const string VIRTUAL_CARDS_EXPIRE_DATE_SHIFT = "_virtual_cards_expire_date_shift";
        /// <summary>
        /// The SMTP keys, the wrong-certificate keys and the delete keys each have a title key and
        /// a message key.
        /// </summary>
        internal const string SMTP_EMAIL = "_smtp_email";
        internal const string SMTP_SERVER = "_smtp_server";
        internal const string SMTP_PORT = "_smtp_port";
        internal const string SMTP_LOGIN = "_smtp_login";
        internal const string SMTP_PASSWORD = "_smtp_password";
        internal const string SMTP_SECURITY = "_smtp_security";
        internal const string SMTP_TITLE = "_smtp_title";
        internal const string SMTP_MESSAGE = "_smtp_message";
        internal const string WRONG_CERT_TITLE = "_wrong_cert_title";
        internal const string WRONG_CERT_MESSAGE = "_wrong_cert_message";
        /// <summary>
        /// The value carries an smtp prefix that the constant name lacks, and DELETE_MESSAGE does
        /// the same. Search by the value text when tracing these two keys.
        /// </summary>
        internal const string DELETE_TITLE = "_smtp_delete_title";
        internal const string DELETE_MESSAGE = "_smtp_delete_message";
        internal const string ASSIGNMENT_CODE_EXPIRE = "_assignment_code_expire";
        internal const string OBJECT_CODE = "_object_code";
        internal const string USE_SMTP = "_use_smtp";
        internal const string HIDE_FROM_USER = "_hide_from_user";
        internal const string AD_CERT_ENCRYPT = "_ad_cert_encrypt";
        internal const string LDAP_SERVER = "_ldap_server";
        internal const string LDAP_LOGIN = "_ldap_login";
        internal const string LDAP_PASSWORD = "_ldap_password";
        internal const string ALLOW_DOWNLOAD_WITHOUT_CERT = "_allow_download_without_cert";
        internal const string NOTIFY_USER_NO_CERT_EMAIL = "_notify_user_no_cert_email";
        internal const string SERVER_PROXY = "_server_proxy";
        internal const string USE_PROXY = "_use_proxy";
        internal const string SHOW_EMAIL_CON = "_show_email_con";
        internal const string VERIFY_CERT = "_verify_cert";
        /// <summary>
        /// _is_synchronized and _states_delay close the list. Like the keys above them, they are
        /// plain underscore-prefixed lower-case forms of their names.
        /// </summary>
        internal const string IS_SYNCHRONIZED = "_is_synchronized";
        internal const string STATES_DELAY = "_states_delay";
    }
}
