/*
 * Builds an asynchronous UDP connection to one controller. It first picks the protocol version
 * object from the version byte, then assembles two layered stacks, one for commands and one for
 * events, and hands both to AbcUdpAsynchConnection. Each stack wraps raw UDP in packet conversion
 * with its own converter, then in the version-aware AbcUdpConnection, then in AbcConnectionExt.
 * Both stacks share the single version object, so they always build and parse packets with the
 * same protocol.
 */
using System;
using System.Linq;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Предоставляет услуги интерфейса Factory,
    /// создающего объект, который реализует интерфейс <see cref="IAbcAsynchConnection"/>
    /// </summary>
    internal static class AbcAsynchConnection
    {
        /// <summary>
        /// Returns default instance of <see cref="IAbcAsynchConnection"/>
        /// </summary>
        public static IAbcAsynchConnection CreateUdpAsynchConnection(
            System.Net.IPAddress ipAddress, UInt16 commandPort, UInt16 eventPort, byte version,
            ILogger commandUdpLogger, ILogger eventUdpLogger,
            ILogger commandPacketLogger, ILogger eventPacketLogger
            )
        {
            // Only the address is checked; null loggers and zero ports are passed unchanged to the
            // layers below.
            if (ipAddress == null) throw new ArgumentNullException("ipAddress");

            IAbcVersion abcVersion = null;

            // Any byte outside the three known versions still yields a working object graph, using
            // AbcVersionUnknown instead of throwing.
            switch (version)
            {
                case (byte)Communication.Versions.AbcKnownVersion.Version0x13:
                    {
                        abcVersion = new Communication.Versions.AbcVersion13();

                        break;
                    }
                case (byte)Communication.Versions.AbcKnownVersion.Version0xC3:
                    {
                        abcVersion = new Communication.Versions.AbcVersionC3();

                        break;
                    }
                case (byte)Communication.Versions.AbcKnownVersion.Version0xD3:
                    {
                        abcVersion = new Communication.Versions.AbcVersionD3();

                        break;
                    }
                default:
                    {
                        abcVersion = new Communication.Versions.AbcVersionUnknown();

                        break;
                    }
            }

            // The command stack binds to any local interface with port 0, so the operating system
            // picks a free ephemeral port, and it sends to commandPort on the controller.
            AbcConnectionExt syncCommandConnection = new AbcConnectionExt(
                new AbcUdpConnection(
                    new PacketConnection<AbcPacket, AbcPacket>(
                        new UdpConnection(
                            new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0) /* local endpoint */,
                            new System.Net.IPEndPoint(ipAddress, commandPort) /* remote endpoint */,
                            commandUdpLogger
                            ),
                        new AbcUdpCommandPacketConverter(),
                        commandPacketLogger
                        ),
                    abcVersion
                    )
                );

            // The event stack binds locally to eventPort, so whatever the controller sends to that
            // port arrives here; its remote endpoint is also built from commandPort.
            AbcConnectionExt syncEventConnection = new AbcConnectionExt(
                new AbcUdpConnection(
                    new PacketConnection<AbcPacket, AbcPacket>(
                        new UdpConnection(
                            new System.Net.IPEndPoint(System.Net.IPAddress.Any, eventPort) /* local endpoint */,
                            new System.Net.IPEndPoint(ipAddress, commandPort) /* remote endpoint */,
                            eventUdpLogger
                            ),
                        new AbcUdpEventPacketConverter(),
                        eventPacketLogger
                        ),
                    abcVersion
                    )
                );

            // Both stacks are passed in command-then-event order; no Connect call is made here, so
            // the caller must connect the returned object before use.
            return new AbcUdpAsynchConnection(syncCommandConnection, syncEventConnection);
        }
    }
}
