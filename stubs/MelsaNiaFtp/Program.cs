// Stand-in for the FTP server of a MELSANIA access controller (018), where the driver uploads
// firmware (the controller then installs what lands in /files). Only the commands the driver's
// client (FtpWebRequest / WebClient) sends: USER PASS PWD CWD TYPE PASV STOR SIZE DELE RNFR RNTO
// QUIT (plus SYST/OPTS/FEAT/NOOP answered plainly); files are kept under a folder on disk.
// The driver names no port (ftp://IP/files/...), so the server listens on 21 of 127.0.0.1 unless told.
//
// Usage: MelsaNiaFtp.exe --dir DIR [--port 21]
// Output: "listening PORT", then a line per file change: "stored /files/X N bytes", "deleted ...",
// "renamed A to B".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MelsaNiaFtp
{
    static class Program
    {
        static string _root;
        static readonly object _out = new object();

        static void Main(string[] args)
        {
            int port = 21;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--dir") _root = Path.GetFullPath(args[i + 1]);
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            Directory.CreateDirectory(Path.Combine(_root, "files"));
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Print("listening " + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => session(client)) { IsBackground = true }.Start();
            }
        }

        static void Print(string line) { lock (_out) Console.WriteLine(line); }

        /// <summary>The file under the root that an FTP path names (relative paths from the current folder).</summary>
        static string local(string cwd, string path)
        {
            var full = path.StartsWith("/") ? path : cwd.TrimEnd('/') + "/" + path;
            return Path.Combine(_root, full.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        static string remote(string cwd, string path) { return path.StartsWith("/") ? path : cwd.TrimEnd('/') + "/" + path; }

        static void session(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                string cwd = "/", renameFrom = null;
                TcpListener passive = null;
                writer.WriteLine("220 controller ftp");
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int sp = line.IndexOf(' ');
                        var cmd = (sp < 0 ? line : line.Substring(0, sp)).ToUpperInvariant();
                        var arg = sp < 0 ? "" : line.Substring(sp + 1);
                        switch (cmd)
                        {
                            case "USER": writer.WriteLine("331 password please"); break;
                            case "PASS": writer.WriteLine("230 logged in"); break;
                            case "SYST": writer.WriteLine("215 UNIX Type: L8"); break;
                            case "OPTS": case "NOOP": writer.WriteLine("200 ok"); break;
                            case "FEAT": writer.WriteLine("211-features"); writer.WriteLine(" SIZE"); writer.WriteLine("211 end"); break;
                            case "PWD": writer.WriteLine("257 \"" + cwd + "\" is current"); break;
                            case "CWD":
                                var dir = remote(cwd, arg);
                                if (Directory.Exists(local("/", dir))) { cwd = dir; writer.WriteLine("250 ok"); }
                                else writer.WriteLine("550 no such folder");
                                break;
                            case "TYPE": writer.WriteLine("200 type " + arg); break;
                            case "PASV":
                                if (passive != null) passive.Stop();
                                passive = new TcpListener(IPAddress.Loopback, 0);
                                passive.Start();
                                int p = ((IPEndPoint)passive.LocalEndpoint).Port;
                                writer.WriteLine("227 Entering Passive Mode (127,0,0,1,{0},{1})", p >> 8, p & 255);
                                break;
                            case "STOR":
                                if (passive == null) { writer.WriteLine("425 use PASV first"); break; }
                                var file = local(cwd, arg);
                                if (!Directory.Exists(Path.GetDirectoryName(file))) { writer.WriteLine("553 no such folder"); break; }
                                writer.WriteLine("150 ok to send");
                                long size;
                                using (var data = passive.AcceptTcpClient())
                                using (var fs = File.Create(file))
                                {
                                    data.GetStream().CopyTo(fs);
                                    size = fs.Length;
                                }
                                passive.Stop(); passive = null;
                                Print(string.Format("stored {0} {1} bytes", remote(cwd, arg), size));
                                writer.WriteLine("226 transfer complete");
                                break;
                            case "SIZE":
                                var sized = local(cwd, arg);
                                if (File.Exists(sized)) writer.WriteLine("213 " + new FileInfo(sized).Length);
                                else writer.WriteLine("550 no such file");
                                break;
                            case "DELE":
                                var gone = local(cwd, arg);
                                if (File.Exists(gone)) { File.Delete(gone); Print("deleted " + remote(cwd, arg)); writer.WriteLine("250 deleted"); }
                                else writer.WriteLine("550 no such file");
                                break;
                            case "RNFR":
                                if (File.Exists(local(cwd, arg))) { renameFrom = arg; writer.WriteLine("350 ready for RNTO"); }
                                else writer.WriteLine("550 no such file");
                                break;
                            case "RNTO":
                                if (renameFrom == null) { writer.WriteLine("503 RNFR first"); break; }
                                var to = local(cwd, arg);
                                if (File.Exists(to)) File.Delete(to);
                                File.Move(local(cwd, renameFrom), to);
                                Print(string.Format("renamed {0} to {1}", remote(cwd, renameFrom), remote(cwd, arg)));
                                renameFrom = null;
                                writer.WriteLine("250 renamed");
                                break;
                            case "QUIT": writer.WriteLine("221 bye"); return;
                            default: writer.WriteLine("502 not implemented"); break;
                        }
                    }
                }
                catch (IOException) { }
                finally { if (passive != null) passive.Stop(); }
            }
        }
    }
}
