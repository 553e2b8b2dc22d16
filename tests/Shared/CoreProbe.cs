using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using SharpHandlers;
using Xunit;

namespace Tests
{
    /// <summary>Stands for the core in tests: keeps what a driver sends and waits for it.</summary>
    public class CoreProbe : IMessageSender
    {
        readonly BlockingCollection<Msg> _sent = new BlockingCollection<Msg>();

        public int SendMsg(ref Msg msg)
        {
            _sent.Add(new Msg(msg.ToString()));
            return 0;
        }

        /// <summary>Runs a core message's handling on a thread of its own, as the program's router thread
        /// does. Task.Run(...).Wait() may run it inline on the test's thread, where xunit waits for every
        /// async void method started (a driver's endless listen loop among them) before the test ends.</summary>
        public static void OffTestThread(Action handle)
        {
            Task.Factory.StartNew(handle, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default).Wait();
        }

        /// <summary>The next message with one of these actions (earlier ones are skipped), within 30 s.</summary>
        public Msg Next(params string[] actions)
        {
            Msg msg;
            while (_sent.TryTake(out msg, 30000))
                if (Array.IndexOf(actions, msg.Action) >= 0) return msg;
            throw new TimeoutException("no " + string.Join(" or ", actions) + " from the driver");
        }
    }

    /// <summary>A pty pair from socat: the driver's end is linked as COM&lt;n&gt; in Folder, the device's end is Device.</summary>
    public sealed class SerialPair : IDisposable
    {
        readonly Process _socat;
        public string Folder { get; private set; }
        public string Device { get { return Path.Combine(Folder, "device"); } }

        public SerialPair(int port)
        {
            Folder = Path.Combine(Path.GetTempPath(), "serial" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            _socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,link={0}/COM{1},raw,echo=0 pty,link={0}/device,raw,echo=0", Folder, port)) { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists(Device); i++) Thread.Sleep(100);
            Assert.True(File.Exists(Device), "socat made no pty pair");
        }

        public void Write(string text)
        {
            using (var device = new FileStream(Device, FileMode.Open, FileAccess.Write))
            {
                var bytes = System.Text.Encoding.ASCII.GetBytes(text);
                device.Write(bytes, 0, bytes.Length);
            }
        }

        public void Dispose()
        {
            if (!_socat.HasExited) _socat.Kill();
            _socat.WaitForExit(5000);
        }
    }
}
