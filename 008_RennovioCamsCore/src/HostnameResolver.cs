/*
 * Turns address text into IP addresses, accepting either a literal address or a hostname resolved
 * through DNS. Both methods swallow failures and report them by a false result or an empty list.
 */
namespace Rennovio.Cams.Core
{
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System;

    public class HostnameResolver
    {
        public HostnameResolver()
        {

        }

        /// <summary>
        /// Parses the IP address of the given string returning true on success, else 
        /// returns false. If it is given a hostname it does a Dns lookup on the address.
        /// </summary>
        /// <param name="ipAddressAsString"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool ParseIpAddressOrHostname(string ipAddressAsString, ref IPAddress result)
        {
            try
            {
                // IPAddress.Parse accepts IPv4 and IPv6 literals, so an IPv6 literal is returned
                // as is; only text that fails to parse reaches DNS.
                result = IPAddress.Parse(ipAddressAsString);
                return true;
            }
            catch (Exception)
            {
                // Must be a hostname.
                try
                {
                    // Take the first IPv4 address.
                    IPAddress[] ipAddressArray = Dns.GetHostAddresses(ipAddressAsString);
                    // Only IPv4 results are taken, the first in DNS order. A host that resolves
                    // only to IPv6 returns false, and on any false result the ref argument keeps
                    // its incoming value.
                    for (int i = 0; i < ipAddressArray.Length; i++)
                    {
                        if (ipAddressArray[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            result = ipAddressArray[i];
                            return true;
                        }
                    }

                }
                catch (Exception)
                {
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Get all the ip addresses for the given hostname
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public static List<string> GetAllIpAddressForHostname(string ipAddress)
        {
            List<string> resultList = new List<string>();

            try
            {
                // Keeps every address family in the order DNS returns them; a failed lookup leaves
                // the list empty instead of throwing.
                IPAddress[] ipAddressArray = Dns.GetHostAddresses(ipAddress);
                for (int i = 0; i < ipAddressArray.Length; i++)
                {
                    resultList.Add(ipAddressArray[i].ToString());
                }

            }
            catch (Exception) { }

            return resultList;
        }
    }
}
