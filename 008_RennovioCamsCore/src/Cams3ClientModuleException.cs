/*
 * Client exception for module errors, which can also re-wrap any other Cams3Exception as a client
 * error.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3ClientModuleException : Cams3ClientException
    {
        public Cams3ClientModuleException()
        {
            // With no key given, the Client_UnknownError resource key is set after the base's
            // parameterless constructor has run.
            ResourceKey = "Client_UnknownError";
        }

        public Cams3ClientModuleException(string resourceKey)
            : base(resourceKey)
        { }

        public Cams3ClientModuleException(string resourceKey, string xmlParameters)
            : base(resourceKey, xmlParameters)
        { }

        /// <summary>
        /// Only the wrapped exception's resource key and LogParams are taken over.
        /// </summary>
        public Cams3ClientModuleException(Cams3Exception cex)
            : base(cex.ResourceKey)
        {
            LogParams = cex.LogParams;
        }
    }
}
