using System;
using System.Linq;
using BS2Net;
using BS2Sdk;

namespace BS2NetExample
{
    /// <summary>
    /// What a caller of 006_BS2Net does: sets up the SDK context, makes a PIN hash and a QR card, then
    /// sets the clock, clears the log and removes all access levels on a terminal, printing each result.
    /// The terminal is one of the SDK stand-in's (stubs/BS2Sdk), in this process.
    /// </summary>
    static class Program
    {
        static string Hex(BS2NetValueArray<byte> bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        static void Main()
        {
            Console.WriteLine("Initialize: " + BS2NetConnection.Initialize());

            var pinHash = new BS2NetValueArray<byte>(BS2NetConnection.PIN_HASH_SIZE);
            Console.WriteLine("MakePinCode 1234: " + BS2NetConnection.MakePinCode("1234", pinHash) + " " + Hex(pinHash));
            BS2NetCSNCard card;
            BS2NetError error = BS2NetConnection.WriteQRCode("QR-000042", out card);
            Console.WriteLine("WriteQRCode QR-000042: " + error + (card == null ? "" : " " + card.Type + " size " + card.Size + " " + Hex(card.Data)));

            using (var connection = new BS2NetConnection())
            {
                // The stand-in's terminal comes up on the id the connection addresses.
                Terminals.Add(connection.DeviceId);
                Console.WriteLine("SetDeviceTime: " + connection.SetDeviceTime(DateTime.Now));
                Console.WriteLine("ClearLog: " + connection.ClearLog());
                Console.WriteLine("RemoveAllAccessLevel: " + connection.RemoveAllAccessLevel());
            }
            BS2NetConnection.UnInitialize();
        }
    }
}
