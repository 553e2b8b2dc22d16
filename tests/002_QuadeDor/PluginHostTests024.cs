using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QuadeDor;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>
    /// 024's badge editor in 002's identifier form (see PluginHostTests): the core answers its session
    /// start as 051's bridge does (token and address of the access server), and the editor reads the
    /// badge from the server stand-in (stubs/OpenAccessServer over HTTPS on 127.0.0.1:6024).
    /// </summary>
    public partial class PluginHostTests
    {
        [Fact]
        public void BadgeEditorTakesTheSessionOfTheCoreAndShowsTheBadgeOfTheServer()
        {
            const int port = 6024;
            var url = "https://127.0.0.1:" + port + "/api/access/onguard/openaccess";
            using (new HttpsCertificate(port))
            {
                var server = new OpenAccessServer.Server(port, JObject.Parse(@"{
                  'users': { 'admin': 'secret' },
                  'Lnl_BadgeType': [ { 'ID': 1, 'Name': 'Employee' } ],
                  'Lnl_BadgeStatus': [ { 'ID': 1, 'Name': 'Active' }, { 'ID': 2, 'Name': 'Lost' } ],
                  'Lnl_Badge': [ { 'BADGEKEY': 7, 'ID': 1001, 'PERSONID': 2, 'TYPE': 1, 'STATUS': 1 } ],
                  'Lnl_AccessLevelBadgeAssignment': [ { 'AccessLevelID': 12, 'BadgeKey': 7 }, { 'AccessLevelID': 11, 'BadgeKey': 8 } ]
                }"));
                server.Start();
                try
                {
                    // 051's bridge holds a session of the server; its token is what the core hands on
                    string token = null;
                    Until(() =>
                    {
                        try { using (var web = new WebClient()) token = (string)JObject.Parse(web.UploadString(url + "/authentication", "{'user_name':'admin','password':'secret'}"))["session_token"]; }
                        catch (WebException) { }   // the listener's first handshake may fail under Mono: 051's session retries too
                        return token != null;
                    });

                    var ext = CoreSingleton.Get().CustomIdentifierExtentions.Single(e => e.IdentifierType == "ELREVEX_BADGE");
                    var info = new StorageParamsObject.Info("ELREVEX_BADGE", "OnGuard badge", null, new[] { "id", "guid", "name", "flags", "parent_id" },
                        new StorageParamsObject.Info.DBColumn[0], new[] { new StorageParamsObject.Info.DBColumn("elrevex_id", FieldDBTypes.String, 20) });
                    var badge = CustomIdentifier.Parse(info, CoreSingleton.Get().Storage.Persons, new[] { "5", Guid.NewGuid().ToString(), "1001", "0", "2", "7" }.ToList());
                    using (var run = new PluginWindow(() => new IdentifierModifyForm(badge, ext, false).ShowDialog()))
                    {
                        var form = window(run, "IdentifierModifyForm");
                        var start = sent("PEXT_SESSION_STARTED");
                        Assert.Equal("2", start.GetParam("person_id"));
                        // level 2 of the core (Guards) is the server's level 12, level 1 (Staff) its 11
                        answer(start, "SESSION_ACCEPTED", "|elrevex_token=" + token + "|elrevex_url=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(url))
                            + "|cardholder_id=2|levels_sync=1\u000211\u00012\u000212");
                        Until(() => Enabled(form, "paramsPropGrid"));
                        var levels = (ListView)Get(form, "levelsList");
                        Assert.Equal(new[] { "Guards" }, (string[])form.Invoke(new Func<string[]>(() => levels.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray())));
                        Assert.True(Enabled(form, "alGroupBox"));   // status 1: levels can be edited
                    }
                }
                finally { server.Stop(); }
            }
        }
    }
}
