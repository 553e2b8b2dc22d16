extern alias EventManager;
using System;
using System.Collections.Generic;
using System.Linq;
using CamMonitorNativeLibrary;
using DRAREREX.Misc;
using EditorWpf;
using Xunit;
using Root = EventManager::QuadeDor.Root;
using CamHelper = EventManager::QuadeDor.CamHelper;

namespace Tests.EventManager011
{
    /// <summary>
    /// The event manager's jobs that need no WPF, through its own classes as Program joins them.
    /// Its view form (ElementHost, ObvetixEditor, MediaPlayer) is WPF, which Mono lacks: the root
    /// runs here without it, so only the paths that don't reach the form are driven (Root.onMessage
    /// names the form, so no core react of the root's own reaches it under Mono).
    /// </summary>
    public class EventManagerTests
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly Root _root;

        public EventManagerTests()
        {
            _root = new Root("1", msg => msg.SourceType == "EVENT_MANAGER_REACT" ? (JaldeRen.TreeBase)new EventManager::QuadeDor.React(msg) : throw new InvalidOperationException("Bad tree structure"));
            _root.SetMessageSender(_core);
            core("EVENT_MANAGER_REACT|1.1|INIT|parent_id=1|react_mode=0|react_dest_type=DOOR|react_dest_id=3|react_action=OPEN|req_cmnt=1");
            core("EVENT_MANAGER_REACT|1.2|INIT|parent_id=1|react_mode=1|shell_cmd=");
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        static Msg eventMessage()
        {
            return new Msg("EVENT_MANAGER|1|TEMPLATE_ACTION|rule_service_src_type=READER|rule_service_src_id=5|rule_service_action=ACCESS_DENIED|" +
                "rule_service_guid=g-77|card=1234|facility_code=12|param1=42|rule_service_template=1.3|_hidden=x|comment=at gate");
        }

        [Fact]
        public void ObjectReactionButtonPushesAndReportsTheActionExecuted()
        {
            _root.TemplateReactOccurs(new ButtonArgs("1.1", "Open door"), eventMessage(), "let in");

            var executed = _core.Next("ACTION_EXECUTED");
            Assert.Equal("1.1", executed.SourceId);
            Assert.Equal("let in", executed.GetParam("operator_comment"));
            Assert.Equal("at gate", executed.GetParam("comment"));
            Assert.Equal("42", executed.GetParam("param1"));
            Assert.False(executed.ContainsParam("_hidden"));
            Assert.False(executed.ContainsParam("rule_service_guid"));

            var push = _core.Next("PUSH_BUTTON");
            Assert.Equal("Open door", push.GetParam("param0"));
            Assert.Equal("READER;5;ACCESS_DENIED", push.GetParam("param1"));
            Assert.Equal("DOOR;3;OPEN", push.GetParam("param2"));
            Assert.Equal("1234;12;;42", push.GetParam("param3"));
            Assert.Equal("g-77", push.GetParam("rule_service_guid"));
            Assert.True(_root.IsReactNeedsToBeCommented("1.1"));
            Assert.False(_root.IsReactNeedsToBeCommented("1.2"));
        }

        [Fact]
        public void ButtonOfAnUnknownReactStillPushesWithoutTheEvent()
        {
            _root.TemplateReactOccurs(new ButtonArgs("9.9", "Nothing"), eventMessage(), null);
            var push = _core.Next("PUSH_BUTTON");
            Assert.Equal(";;", push.GetParam("param2"));
            Assert.False(push.ContainsParam("rule_service_guid"));
        }

        [Fact]
        public void PersonPhotoIsAskedForWithItsDateWhenOneIsPresent()
        {
            _root.PersonFileRequested("42", true, new DateTime(2024, 3, 5, 14, 7, 9), @"\Bmp\Person\42.bmp", @"C:\x\..\Bmp\Person\42.bmp");
            var get = _core.Next("GET_FILE");
            Assert.Equal("CORE", get.SourceType);
            Assert.Equal("05-03-24", get.GetParam("date"));
            Assert.Equal("14:07:09", get.GetParam("time"));
            Assert.Equal("1", get.GetParam("objid"));
            Assert.Equal(@"\Bmp\Person\42.bmp", get.GetParam("filename"));
            Assert.Equal("1", get.GetParam("relative"));

            _root.PersonFileRequested("43", false, DateTime.MinValue, "a", "b");
            Assert.False(_core.Next("GET_FILE").ContainsParam("date"));

        }

        [Fact]
        public void EventsPersonIsShownSurnameFirstInEachMode()
        {
            var ev = new Msg("EVENT_MANAGER|1|TEMPLATE_ACTION|rule_service_src_name=Gate|rule_service_pflag=1|" +
                "rule_service_pfmt_surname=Petrov|rule_service_pfmt_name=Ivan|rule_service_pfmt_patronymic=Sergeevich");
            Func<int, string> user = mode => new EventManager::QuadeDor.EventInstance(ev, null, null, default(EventManager::QuadeDor.EventsState),
                new EventManager::QuadeDor.ShowConfiguration(new Msg("EVENT_MANAGER|1|SET_PARAMS|hide_l_type=1|hide_l_event=1|user_l_mode=" + mode))).SubItems[1].Text;
            Assert.Equal("Petrov", user(1));
            Assert.Equal("Petrov I. S.", user(2));
            Assert.Equal("Petrov Ivan Sergeevich", user(3));
        }
    }

    /// <summary>The camera views of a template: one monitor control a host and camera count, fed by the camera-control stand-in.</summary>
    public class EventManagerCameraTests
    {
        [Fact]
        public void TemplateCamerasAreShownLiveAndFromTheArchive()
        {
            var helper = new CamHelper(new Dictionary<string, int> { { "127.0.0.1", 2 } },
                new Dictionary<string, string> { { "2", "127.0.0.1" }, { "3", "127.0.0.1" }, { "7", "10.0.0.9" } });

            var live = helper.GetCamMonitorControl("2", new CamShowSettings(compression: 1, stream: 0));
            var archive = helper.GetCamMonitorControl("3", new CamShowSettings(archiveDateTime: new DateTime(2024, 3, 5, 14, 7, 9)));
            Assert.NotSame(live, archive);
            Assert.Null(helper.GetCamMonitorControl("7", new CamShowSettings(1, 0)));
            Assert.Null(helper.GetCamMonitorControl("2", null));

            // The monitor connects once its window exists, as when the template shows it.
            Assert.NotEqual(IntPtr.Zero, live.Handle);
            Assert.NotEqual(IntPtr.Zero, archive.Handle);
            helper.SetupAllCameras();

            var liveMonitor = live.Controls.OfType<CamMonitorControl>().Single();
            var archiveMonitor = archive.Controls.OfType<CamMonitorControl>().Single();
            Assert.Equal("127.0.0.1", liveMonitor.Host);
            Assert.Equal(new[] { "2" }, liveMonitor.ShownCameras);
            Assert.Equal(new[] { "3" }, archiveMonitor.ShownCameras);
            Assert.Equal("3 05-03-24 14:07:09", archiveMonitor.ArchivePosition);
        }
    }
}
