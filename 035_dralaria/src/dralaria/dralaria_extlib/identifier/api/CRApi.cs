/*
 * Empty class with only a parameterless constructor and no state or behavior.
 */
using System.Windows.Forms;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;

using dralaria.dralaria_extlib.models;
using dralaria.dralaria_extlib.localizer;
using Newtonsoft.Json;

namespace dralaria.dralaria_extlib.identifier.api
{
    class CRApi
    {
        public CRApi()
        {

        }
    }
}
