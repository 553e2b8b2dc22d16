extern alias lenelog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using lenelog::QuadeDor;
using SharpHandlers;
using Xunit;

namespace Tests.Lenelog
{
    /// <summary>The access-server bridge as Program joins it, the server not reachable on this machine.</summary>
    [Collection("TreeBase")]
    public class LenelogTests : IDisposable, IMessageSender
    {
        readonly List<Msg> _sent = new List<Msg>();
        readonly Root _root;

        public LenelogTests()
        {
            SprParser.Init(new Dictionary<int, string> { { 0, "elrevex_id" } }, new Dictionary<int, string> { { 0, "elrevex_id" } });
            _root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("QuadeDor.Program").GetMethod("createChild", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);
        }

        public void Dispose() { _root.Release(); }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        Msg wait(string action, Func<Msg, bool> match)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && match(m));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero), "no " + action);
                }
        }

        [Fact]
        public void ConnectFailureIsReportedAndExtensionSessionsAreRejected()
        {
            // nothing listens on 6051 here: the login fails and is reported, and a badge editor's session is refused
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0").StartsWith("OpenAccess session failed"));
            core("LENELOG|1|EXT_SESSION_START|ext_session=s1|person_id=5");
            var rejected = wait("SESSION_REJECTED", m => m.GetParam("ext_session") == "s1");
            Assert.Equal("OpenApi session has not been initialized", rejected.GetParam("reject_reason"));
        }
    }
}
