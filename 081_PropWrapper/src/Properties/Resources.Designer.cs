namespace vas_prop_wrapper.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("vas_prop_wrapper.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string TIME_SKIP_TOOLTIP { get { return ResourceManager.GetString("TIME_SKIP_TOOLTIP", Culture); } }
        internal static string TIME_EXCLUDE_TOOLTIP { get { return ResourceManager.GetString("TIME_EXCLUDE_TOOLTIP", Culture); } }
        internal static string TIME_INCLUDE_TOOLTIP { get { return ResourceManager.GetString("TIME_INCLUDE_TOOLTIP", Culture); } }
    }
}
