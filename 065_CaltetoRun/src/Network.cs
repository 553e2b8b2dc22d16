namespace Calteto.Run
{
    using DRAREREX.Misc;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>A named command of the lock server ("Entity.Action") with its Params element, or its reply.</summary>
    public class CommandArgs : EventArgs
    {
        public string CmdName { get; private set; }
        public XmlNode CmdParam { get; private set; }

        /// <summary>An empty reply: no name, no parameters (no link, or the link broke).</summary>
        public CommandArgs() : this(string.Empty, SHIP.CreateNewParamNode(new Dictionary<string, object>())) { }

        public CommandArgs(string cmdName, XmlNode cmdParam)
        {
            CmdName = cmdName ?? string.Empty;
            CmdParam = cmdParam ?? SHIP.CreateNewParamNode(new Dictionary<string, object>());
        }

        public override string ToString() { return CmdName + " " + CmdParam.OuterXml; }
    }

    /// <summary>Gets the reply to a command it queued.</summary>
    public interface ICommandSender
    {
        void ProcessResponse(CommandArgs response);
    }

    public class LinkChangeArgs : EventArgs
    {
        public bool IsLink { get; private set; }
        public LinkChangeArgs(bool isLink) { IsLink = isLink; }
    }

    public class CaltetoCommandExceptionArgs : EventArgs
    {
        public string ExceptionString { get; private set; }
        public CaltetoCommandExceptionArgs(string exceptionString) { ExceptionString = exceptionString; }
    }

    /// <summary>
    /// An error reply of the server: its Params hold an Exception element with Code and Message.
    /// </summary>
    public class CaltetoException : Exception
    {
        public string Code { get; private set; }

        public CaltetoException(XmlNode cmdParam)
            : base(text(cmdParam, "Exception/Message"))
        {
            Code = text(cmdParam, "Exception/Code");
        }

        public static bool IsException(CommandArgs args)
        {
            return args != null && args.CmdParam != null && args.CmdParam.SelectSingleNode("Exception") != null;
        }

        static string text(XmlNode node, string path)
        {
            XmlNode child = node == null ? null : node.SelectSingleNode(path);
            return child == null ? string.Empty : child.InnerText;
        }

        public override string ToString() { return string.Format("{0} ({1})", Message, Code); }
    }

    /// <summary>
    /// The command format of the lock server: a command is a Command element named "Entity.Action"
    /// holding a Params element; each parameter is a child element of Params. List replies end with
    /// an EOF element when nothing follows.
    /// </summary>
    public static class SHIP
    {
        public static CommandArgs CreateCommand(string entityName, string action, Dictionary<string, object> parameters)
        {
            return new CommandArgs(string.Format("{0}.{1}", entityName, action), CreateNewParamNode(parameters));
        }

        /// <summary>Values: XElement/XmlNode as they are (or a list of them), bool as 1/0, others as invariant text.</summary>
        public static XmlNode CreateNewParamNode(Dictionary<string, object> parameters)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Params");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, object> param in parameters)
            {
                XmlElement element = doc.CreateElement(param.Key);
                append(doc, element, param.Value);
                root.AppendChild(element);
            }
            return root;
        }

        static void append(XmlDocument doc, XmlElement element, object value)
        {
            if (value == null) return;
            if (value is XElement)
            {
                using (var reader = ((XElement)value).CreateReader())
                    element.AppendChild(doc.ReadNode(reader));
            }
            else if (value is XmlNode)
                element.AppendChild(doc.ImportNode((XmlNode)value, true));
            else if (value is bool)
                element.InnerText = (bool)value ? "1" : "0";
            else if (value is IEnumerable && !(value is string))
                foreach (object item in (IEnumerable)value) append(doc, element, item);
            else
                element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static bool IsEOFReached(XmlNode cmdParam)
        {
            return cmdParam == null || cmdParam.SelectSingleNode("EOF") != null;
        }

        /// <summary>A frame: 4 bytes big-endian length, then the Command element in UTF-8.</summary>
        internal static void Write(Stream stream, CommandArgs args)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement command = doc.CreateElement("Command");
            command.SetAttribute("Name", args.CmdName);
            command.AppendChild(doc.ImportNode(args.CmdParam, true));
            doc.AppendChild(command);
            byte[] body = Encoding.UTF8.GetBytes(doc.OuterXml);
            byte[] frame = new byte[body.Length + 4];
            frame[0] = (byte)(body.Length >> 24); frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8); frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
        }

        internal static CommandArgs Read(Stream stream)
        {
            byte[] head = readExactly(stream, 4);
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (length < 0 || length > 64 * 1024 * 1024) throw new IOException("Bad frame length " + length);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(readExactly(stream, length)));
            XmlElement command = doc.DocumentElement;
            return new CommandArgs(command.GetAttribute("Name"), command.SelectSingleNode("Params"));
        }

        static byte[] readExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count; )
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) throw new IOException("Connection closed");
                read += n;
            }
            return buffer;
        }
    }

    /// <summary>
    /// The link to the lock server: one TCP connection, one command at a time, each answered by
    /// one reply. The CALTETO object's ip and port name the server.
    /// </summary>
    public class Network
    {
        const int TIMEOUT = 10000;
        readonly object _locker = new object();
        TcpClient _client;
        NetworkStream _stream;
        string _ip;
        int _port;
        bool _closed;
        volatile bool _isLink;

        public event EventHandler<LinkChangeArgs> LinkChange;

        public bool IsLink { get { return _isLink; } }

        public void SetConnectionParams(Msg msg)
        {
            lock (_locker)
            {
                _ip = msg.GetParam("ip");
                _port = msg.GetParamAsInt32("port");
                _closed = false;
            }
        }

        public bool ConnectionParamChanged(Msg msg)
        {
            return msg.GetParam("ip") != _ip || msg.GetParamAsInt32("port") != _port;
        }

        /// <summary>Closes the link and opens it again; false while the server can't be reached or after Disconnect(true).</summary>
        public bool Reconnect()
        {
            lock (_locker)
            {
                close();
                if (_closed || string.IsNullOrEmpty(_ip) || _port <= 0) return false;
                try
                {
                    TcpClient client = new TcpClient();
                    IAsyncResult connecting = client.BeginConnect(_ip, _port, null, null);
                    if (!connecting.AsyncWaitHandle.WaitOne(TIMEOUT) || !client.Connected)
                    {
                        client.Close();
                        return false;
                    }
                    client.EndConnect(connecting);
                    client.ReceiveTimeout = TIMEOUT;
                    client.SendTimeout = TIMEOUT;
                    _client = client;
                    _stream = client.GetStream();
                }
                catch (Exception ex)
                {
                    Calteto.Log.WarnFormat("Connect to {0}:{1} failed: {2}", _ip, _port, ex.Message);
                    return false;
                }
            }
            setLink(true);
            return true;
        }

        /// <summary>Closes the link; with final set it stays closed until new connection parameters come.</summary>
        public void Disconnect(bool final)
        {
            lock (_locker)
            {
                if (final) _closed = true;
                close();
            }
            setLink(false);
        }

        /// <summary>Sends the command and waits for its reply; an empty reply when there is no link or it broke.</summary>
        public CommandArgs sendCommand(CommandArgs cmdArgs)
        {
            bool broken = false;
            lock (_locker)
            {
                if (_stream == null) return new CommandArgs();
                try
                {
                    Calteto.Log.DebugFormat("=> {0}", cmdArgs);
                    SHIP.Write(_stream, cmdArgs);
                    CommandArgs response = SHIP.Read(_stream);
                    Calteto.Log.DebugFormat("<= {0}", response);
                    return response;
                }
                catch (Exception ex)
                {
                    Calteto.Log.WarnFormat("Command {0} failed: {1}", cmdArgs.CmdName, ex.Message);
                    close();
                    broken = true;
                }
            }
            if (broken) setLink(false);
            return new CommandArgs();
        }

        void close()
        {
            if (_client != null) _client.Close();
            _client = null;
            _stream = null;
        }

        void setLink(bool isLink)
        {
            bool changed = _isLink != isLink;
            _isLink = isLink;
            EventHandler<LinkChangeArgs> handler = LinkChange;
            if (changed && handler != null) handler(this, new LinkChangeArgs(isLink));
        }
    }
}
