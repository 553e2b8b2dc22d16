namespace QuadeDor.norrinix_run.Properties
{
    /// <summary>Strongly typed access to the strings of Resources.resx.</summary>
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("QuadeDor.norrinix_run.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        static string get(string name) { return ResourceManager.GetString(name, Culture); }

        internal static string DirUnk { get { return get("DirUnk"); } }
        internal static string DirEntry { get { return get("DirEntry"); } }
        internal static string DirExit { get { return get("DirExit"); } }
        internal static string DirUndef { get { return get("DirUndef"); } }
        internal static string DingoInclusion { get { return get("DingoInclusion"); } }
        internal static string DingoShutDown { get { return get("DingoShutDown"); } }
        internal static string DingoAutoPowerOff { get { return get("DingoAutoPowerOff"); } }
        internal static string DingoReady { get { return get("DingoReady"); } }
        internal static string DingoLowExhalation { get { return get("DingoLowExhalation"); } }
        internal static string DingoAnalysisStarted { get { return get("DingoAnalysisStarted"); } }
        internal static string DingoAnalysisComplete { get { return get("DingoAnalysisComplete"); } }
        internal static string DingoStandbyMode { get { return get("DingoStandbyMode"); } }
    }
}
