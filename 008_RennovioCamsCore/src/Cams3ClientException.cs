/*
 * Client-side branch of the Cams3Exception hierarchy; each constructor hands its resource key and
 * XML parameters unchanged to the base class.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3ClientException : Cams3Exception
    {
        public Cams3ClientException()
            : base()
        { }

        public Cams3ClientException(string resourceKey)
            : base(resourceKey)
        { }

        public Cams3ClientException(string resourceKey, string xmlParameters)
            : base(resourceKey, xmlParameters)
        { }
    }
}
