/*
 * Root of the server-side exceptions; its constructors pass the resource key and optional XML
 * parameters to Cams3Exception unchanged.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3ServerException : Cams3Exception
    {
        public Cams3ServerException()
            : base()
        { }

        public Cams3ServerException(string resourceKey)
            : base(resourceKey)
        { }

        public Cams3ServerException(string resourceKey, string xmlParameters)
            : base(resourceKey, xmlParameters)
        { }
    }
}
