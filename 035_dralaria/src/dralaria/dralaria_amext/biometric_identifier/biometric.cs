/*
 * Empty class with only a parameterless constructor and no state or behavior.
 */
using System.Windows.Forms;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;

using Newtonsoft.Json;

namespace dralaria.dralaria_amext.biometric_identifier
{
    public class Biometric
    {
		public Biometric()
        {

        }
    }
}
