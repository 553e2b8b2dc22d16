using System.Net.Sockets;

namespace QuadeDor.Misc
{
    /// <summary>
    /// Структура, определяющая параметры соединения через сокет по TCP.
    /// </summary>
    struct SocketSettings
    {
        /// <summary>
        /// The default close timeout is 1 second.
        /// </summary>
        internal SocketSettings( string ip, int port )
            : this(ip, port, 1)
        {

        }

        /// <summary>
        /// Defaults to IPv4 TCP stream with no socket flags.
        /// </summary>
        internal SocketSettings( string ip, int port, int closeTimeout )
            : this(ip, port, closeTimeout, AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, SocketFlags.None)
        {

        }

        internal SocketSettings( string ip, int port, int closeTimeout,
                                 AddressFamily addressFamily, SocketType socketType,
                                 ProtocolType protocolType, SocketFlags socketFlags )
            : this()
        {
            this.IP = ip;
            this.Port = port;
            this.CloseTimeout = closeTimeout;
            this.AddressFamily = addressFamily;
            this.SocketType = socketType;
            this.ProtocolType = protocolType;
            this.SocketFlags = socketFlags;
        }

        /// <summary>
        /// IP-адрес.
        /// </summary>
        internal string IP { get; private set; }
        /// <summary>
        /// Порт.
        /// </summary>
        internal int Port { get; private set; }
        /// <summary>
        /// Адрес семейства.
        /// </summary>
        internal AddressFamily AddressFamily { get; private set; }
        /// <summary>
        /// Тип сокета.
        /// </summary>
        internal SocketType SocketType { get; private set; }
        /// <summary>
        /// Тип протокола.
        /// </summary>
        internal ProtocolType ProtocolType { get; private set; }
        /// <summary>
        /// Параметры сокета.
        /// </summary>
        internal SocketFlags SocketFlags { get; private set; }
        /// <summary>
        /// Количество секунд ожидания закрытия соединения.
        /// </summary>
        internal int CloseTimeout { get; private set; }
    }
}
