namespace QuadeDor.keywatcher_run
{
    internal static class KWObjects
    {
        // Системные объекты
        internal const string ROOT = "KEYWATCHER";

        // Объекты 1 типа
        internal const string KEY = "KEYWATCHER_KEY";  //ключ 
    }
}
