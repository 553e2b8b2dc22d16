/*
 * Server-side runtime error that can also turn any Cams3Exception, client or server, into a
 * runtime error.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3RuntimeException : Cams3ServerException
    {
        public Cams3RuntimeException()
            : base()
        { }

        public Cams3RuntimeException(string resourceKey)
            : base(resourceKey)
        { }

        public Cams3RuntimeException(string resourceKey, string xmlParameters)
            : base(resourceKey, xmlParameters)
        { }

        /// <summary>
        /// Only the resource key and LogParams survive; the wrapped exception itself is not given
        /// to the base.
        /// </summary>
        public Cams3RuntimeException(Cams3Exception cex)
            : base(cex.ResourceKey)
        {
            LogParams = cex.LogParams;
        }
    }
}
