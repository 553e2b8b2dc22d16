/*
 * Turns a failed card response into an exception. It copies the two status bytes and wraps the
 * response data in a read-only view, next to the error text.
 */
using System.Collections.ObjectModel;

namespace dralaria.lib.pcsc.apdu
{
    public class APDUException : Exception
    {
        public byte SW1 { get; private set; }
        public byte SW2 { get; private set; }
        public ReadOnlyCollection<byte> ResponseData { get; private set; }

        internal APDUException(APDUResponse response, string errorDescription) : base(errorDescription)
        {
            this.SW1 = response.SW1;
            this.SW2 = response.SW2;
            this.ResponseData = new ReadOnlyCollection<byte>(response.Data);
        }
    }
}
