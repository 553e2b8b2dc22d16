using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using Xunit;

namespace Tests.DebugFormTests
{
    public class TreeBaseTests
    {
        class Node : TreeBase
        {
            public readonly List<string> Calls = new List<string>();
            public Node(string id, CreateChildDelegate creator) : base(id, creator, true, false) { }
            public Node(Msg prms) : base(prms) { }
            protected override void onInit(Msg message) { Calls.Add("init"); }
            protected override void onSetParams(Msg old) { Calls.Add("set " + old.GetParam("x") + ">" + DrarerexParams.GetParam("x")); }
            protected override void onMessage(Msg message) { Calls.Add(message.Action); }
            protected override void onDelete() { Calls.Add("delete"); }
            protected override void onDisable() { Calls.Add("disable " + Disabled); }
            protected override void onEnable(Msg message) { Calls.Add("enable " + Disabled); }
        }

        static void send(TreeBase root, string text)
        {
            var msg = new Msg(text);
            root.OnMessage(ref msg);
        }

        [Fact]
        public void CoreActionsReachTheNamedObject()
        {
            var root = new Node("1", m => m.SourceType == "DEV" ? new Node(m) : null);
            send(root, "ROOT|1|INIT|x=a");
            send(root, "DEV|5|INIT|parent_id=1|x=a");
            send(root, "DEV|6|INIT|parent_id=5");
            send(root, "OTHER|9|INIT|parent_id=1");
            var dev = root.FindFirstChild<Node>(n => n.CoreId == "5");
            var sub = root.FindFirstChild<Node>(n => n.CoreId == "6");
            Assert.Same(dev, sub.GetParent<Node>());
            Assert.Single(root.FindAllChildren<Node>(false));
            Assert.Equal(2, root.FindAllChildren<Node>().Count);

            send(root, "DEV|5|SET_PARAMS|x=b");
            send(root, "DEV|5|DISABLE_OBJ");
            send(root, "DEV|5|ENABLE_OBJ");
            send(root, "DEV|5|REACT");
            send(root, "DEV|77|REACT");
            send(root, "DEV|5|DELETE");
            Assert.Equal(new[] { "init", "set a>b", "disable True", "enable False", "REACT", "delete" }, dev.Calls);
            Assert.Equal(new[] { "init", "REACT" }, root.Calls);
            Assert.Empty(root.FindAllChildren<Node>());
        }

        [Fact]
        public void SendersAddressTheObject()
        {
            var core = new CoreProbe();
            var root = new Node("1", m => new Node(m));
            root.SetMessageSender(core);
            send(root, "ROOT|1|INIT");
            root.SendMessage("ALARM", new Dictionary<string, object> { { "on", true } });
            var alarm = core.Next("ALARM");
            Assert.Equal("ROOT|1|ALARM|on=1", alarm.ToString());
            root.UpdateObject(new Dictionary<string, object> { { "name", "n" } });
            Assert.Equal("CORE||UPDATE_OBJECT|objtype=ROOT|objid=1|name=n", core.Next("UPDATE_OBJECT").ToString());
        }
    }
}
