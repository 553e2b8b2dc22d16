using System.Text;
using System.Xml;
using System.IO;

namespace Rennovio.Cams.Core
{
	public class XmlUtilities
	{
		public static string FormatXml(string sUnformattedXml)
		{
			//load unformatted xml into a dom       
			XmlDocument xd = new XmlDocument();

			// Throws XmlException on malformed input before any writer is created, so nothing
			// needs disposing on that path.
			xd.LoadXml(sUnformattedXml);

			//will hold formatted xml      
			StringBuilder sb = new StringBuilder();

			//pumps the formatted xml into the StringBuilder above      
			StringWriter sw = new StringWriter(sb);

			//does the formatting      
			XmlTextWriter xtw = null;

			try
			{
				//point the xtw at the StringWriter        
				xtw = new XmlTextWriter(sw);

				//we want the output formatted        
				xtw.Formatting = Formatting.Indented;

				//get the dom to dump its contents into the xtw        
				xd.WriteTo(xtw);
			}
			finally
			{
				//clean up even if error        
				if (xtw != null)
					xtw.Close();
			}

			//return the formatted xml      
			return sb.ToString();
		}
	}
}
