namespace QuadeDor.Intellect
{
    static class ObjectTypes
    {
        internal const string ROOT = "ELREDEX";
        internal const string DOOR = "ELREDEX_DOOR";
        internal const string AREA = "ELREDEX_AREA";
        internal const string ZONE = "ELREDEX_ZONE";

        /// <summary>
        /// The limits on how many objects of each type may exist; unknown types get 0.
        /// </summary>
        internal static int GetMaxObjectCount( string objectType )
        {
            switch (objectType)
            {
                case AREA: return 240;
                case ZONE: return 240;
                case DOOR: return 31;
                case ROOT: return 1;
                default: return 0;
            }
        }
    }
}
