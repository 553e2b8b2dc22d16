namespace ExtensionLib.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (texts of the reader window, the button image).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
            => resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("ExtensionLib.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        private static string get(string name) => ResourceManager.GetString(name, Culture);

        internal static System.Drawing.Bitmap write_card => (System.Drawing.Bitmap)ResourceManager.GetObject("write_card", Culture);
        internal static string ATTACH_CARD => get("ATTACH_CARD");
        internal static string CARDS_IS_NOT_EMPTY => get("CARDS_IS_NOT_EMPTY");
        internal static string CARD_BLOCK_IS => get("CARD_BLOCK_IS");
        internal static string CARD_BLOCK_WRITED => get("CARD_BLOCK_WRITED");
        internal static string CARD_BLOCK_WRITED_FAIL => get("CARD_BLOCK_WRITED_FAIL");
        internal static string CONNECT_DONE => get("CONNECT_DONE");
        internal static string CONNECT_FAIL => get("CONNECT_FAIL");
        internal static string LOGIN_FAIL => get("LOGIN_FAIL");
        internal static string NEW_KEY_WRITED => get("NEW_KEY_WRITED");
        internal static string NO_CARD => get("NO_CARD");
        internal static string NO_DATA => get("NO_DATA");
        internal static string READ_CARD_BLOCK => get("READ_CARD_BLOCK");
        internal static string READ_CARD_BLOCK_FAIL => get("READ_CARD_BLOCK_FAIL");
        internal static string RECONNECT => get("RECONNECT");
        internal static string SAVE_PARAMS => get("SAVE_PARAMS");
        internal static string SECTOR_KEY_WRITED_FAIL => get("SECTOR_KEY_WRITED_FAIL");
        internal static string SELECT_CARD => get("SELECT_CARD");
        internal static string USER_CARDS_IS_EMPTY => get("USER_CARDS_IS_EMPTY");
        internal static string WRONG_CODE_LENGTH => get("WRONG_CODE_LENGTH");
        internal static string WRONG_PWD1 => get("WRONG_PWD1");
        internal static string WRONG_PWD2 => get("WRONG_PWD2");
    }
}
