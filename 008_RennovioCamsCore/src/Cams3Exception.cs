/*
 * Defines an exception type that carries a resource key, an XML parameter string and a
 * LogParameters object, with each constructor creating a fresh LogParameters.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3Exception : Rennovio.Common.Core.RennovioException
    {
        public string ResourceKey { get; set; }
        public string XmlParameters { get; set; }
        private LogParameters logParams;
        public LogParameters LogParams
        {
            get { return logParams; }
            set { logParams = value; }
        }


        public Cams3Exception()
        {
            this.logParams = new LogParameters();
            this.XmlParameters = "<Parameters></Parameters>";
        }

        public Cams3Exception(string resourceKey)
        {
            this.logParams = new LogParameters();
            this.ResourceKey = resourceKey;
            this.XmlParameters = "<Parameters></Parameters>";
        }

        /// <summary>
        /// Unlike the other two constructors, this one stores xmlParameters exactly as given, so a
        /// null argument leaves XmlParameters null instead of the empty Parameters element.
        /// </summary>
        public Cams3Exception(string resourceKey, string xmlParameters)
        {
            this.logParams = new LogParameters();
            this.ResourceKey = resourceKey;
            this.XmlParameters = xmlParameters;
        }
    }
}
