/*
 * Server exception for module errors, with a constructor that re-wraps any Cams3Exception,
 * including client ones, as a server error.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3ServerModuleException : Cams3ServerException
    {
        public Cams3ServerModuleException()
            : base()
        { }

        public Cams3ServerModuleException(string resourceKey)
            : base(resourceKey)
        { }

        public Cams3ServerModuleException(string resourceKey, string xmlParameters)
            : base(resourceKey, xmlParameters)
        { }

        /// <summary>
        /// Keeps just the resource key and LogParams of the wrapped exception.
        /// </summary>
        public Cams3ServerModuleException(Cams3Exception cex)
            : base(cex.ResourceKey)
        { 
            LogParams = cex.LogParams;
        }
    }
}
