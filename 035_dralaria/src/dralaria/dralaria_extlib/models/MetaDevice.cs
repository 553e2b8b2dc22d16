/*
 * JSON-mapped device description with firmware, brand, model, supported cultures and the root of
 * its unit tree.
 */
namespace dralaria.dralaria_extlib.models
{
    public class MetaDevice
    {
        public string Firmware { get; set; }

        public string Brand { get; set; }

        public string Model { get; set; }

        public string[] Culture { get; set; }

        public Unit Root { get; set; }
    }
}
