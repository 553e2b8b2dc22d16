// The driver's start (no part holds it): the personnel model's set-up, the root object with the
// creator of its blocks, key places and keys, and the debug form that joins it to the core.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DRAREREX.Misc;
using JaldeRen;
using safekey.run.Intellect.Objects;
using safekey.run.Transport;

namespace safekey.run
{
    internal static class Program
    {
        private static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case ConfigBuilder.BLOCK: return new Block(msg);
                case ConfigBuilder.PLACE: return new Place(msg);
                case ConfigBuilder.KEY: return new Key(msg);
                default: throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length < 1)
            {
                MessageBox.Show("The object id is missing from the command line");
                return;
            }
            CSharpRunUtils.Logging.Init(string.Format("SAFEKEY {0} | ", args[0]), typeof(Program));
            // Extended person fields SprConverter reads: the first two come in the full config too.
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" } }, null,
                new List<string> { "surname", "patronymic", "visit_reg", "phone", "teleph_work", "email", "safekey_company",
                    "safekey_division", "safekey_any_info", "safekey_max_login", "safekey_max_pickup" });
            SprParser.InitReaderTypes(ConfigBuilder.KEY);
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2390, SystemIcons.Application, "safekey"));
        }
    }
}
