/*
 * Empty XML roots marking OK responses, one with a trailing period.
 */
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
    [XmlRoot("OK.")]
    public class SuccessfulExtr { }

    [XmlRoot("OK")]
    public class Successful { }
}
