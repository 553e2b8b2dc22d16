namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Resource string class wrapper (to have a parameters type of string and resource string separated)
    /// </summary>
    public class ResourceString
    {
        /// <summary>
        /// Wrapping the key lets LogParameters.Add tell a resource key apart from a plain string
        /// value by overload.
        /// </summary>
        public string ResxKey { get; private set; }
        
        public ResourceString(string resxKey)
        {
            ResxKey = resxKey;
        }
    }
}
