/*
 * Holds card defaults, line tags, base file names with their format strings, and numeric limits
 * used when card data is written.
 */
namespace Lorroto.VertXUtils
{
    class CardConsts
    {
        internal const string DEFAULT_PIN = "0";
        internal const string DEFAULT_ESCORT_ID = "0";
        internal const int DEFAULT_ELEV_GROUP = 0;
        internal const string N_LINE_TAG = "n";
        internal const string P_LINE_TAG = "p";
        internal const string O_LINE_TAG = "o";
        internal const string NO_LINE_TAG = "no";
        internal const string NP_LINE_TAG = "np";
        internal const string INPUT_CARD_FILE_NAME = "InputsCards";
        /// <summary>
        /// Formatting INPUT_CARD_FILE_NAME with 1 gives InputsCards_1.txt.
        /// </summary>
        internal const string INPUT_CARDS_FILE_FORMAT = "{0}_{1}.txt";
        internal const string FORMATS_FILE_NAME = "Formats";
        internal const string IDENT_DB_FILE_NAME = "IdentDB";
        internal const string ACCESS_DB_FILE_NAME = "AccessDB";
        internal const string CARD_SET_FILE_NAME = "CardSets";
        internal const string LOG_FILE_NAME = "LogFile";
        /// <summary>
        /// For example, IdentDB with suffix 2 gives IdentDB_2.
        /// </summary>
        internal const string FILE_FORMAT = "{0}_{1}";
        /// <summary>
        /// The placeholders are joined with a doubled slash, so "a" and "b" give a//b.
        /// </summary>
        internal const string FILE_PATH_FORMAT = "{0}//{1}";
        internal const int CARD_ACCESS_GROUPS_MAX_COUNT = 8;
        internal const int DB_CHANGEOVER_ADD_SIZE = 100;
        internal const int LOG_ERR_LEVEL = 50;

    }
}
