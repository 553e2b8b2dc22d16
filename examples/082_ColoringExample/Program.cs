using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using ScriptEditor.Theme;
using WinformColoring.Interfaces;

namespace ColoringExample
{
    /// <summary>
    /// What a caller of 082_WinformColoring with 032_ScriptEditor's looks does: a form with common
    /// controls, the debug list and the script editor, in the dark look; its button switches the
    /// look between dark and light.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // the editor's images for its looks (Dark_*/Light_*), kept in 032
            var resources = new ResourceManager("ScriptEditor.Properties.Resources", typeof(SkinManagerExtended).Assembly);
            var form = new Form { Text = "082 with 032: looks", ClientSize = new Size(640, 400) };
            var switchLook = new Button { Text = "Light look", Bounds = new Rectangle(10, 10, 120, 28) };
            var group = new GroupBox { Text = "Controller", Bounds = new Rectangle(10, 48, 200, 70) };
            group.Controls.Add(new CheckBox { Text = "Send on save", Checked = true, Bounds = new Rectangle(10, 25, 150, 28) });
            var debugList = new ExtendedListBox { Bounds = new Rectangle(220, 10, 410, 108) };
            debugList.Items.Add("2024-05-01 10:00:00.123 [1] Error line 4: relay is not defined");
            debugList.Items.Add("2024-05-01 10:00:01.456 Event READER 1 newCard");
            debugList.Items.Add("2024-05-01 10:00:02.789 Print line 7: card 1001");
            var editor = new FastColoredTextBox { Bounds = new Rectangle(10, 128, 620, 262) };
            editor.Text = "// open the door on a card\nREADER.newCard = function(event) {\n    setRelay(1, true);\n    print(\"card \" + event.card);\n}";
            form.Controls.AddRange(new Control[] { switchLook, group, debugList, editor });

            SkinManagerExtended skin = null;
            form.Load += (sender, e) =>
            {
                skin = new SkinManagerExtended(form, resources);
                skin.Theme = new DarkThemeExtended(resources);
                debugList.DrawItem += skin.DrawItem;
            };
            switchLook.Click += (sender, e) =>
            {
                bool dark = skin.Theme is DarkThemeExtended;
                skin.Theme = dark ? (ITheme)new LightThemeExtended(resources) : new DarkThemeExtended(resources);
                switchLook.Text = dark ? "Dark look" : "Light look";
            };
            Application.Run(form);
        }
    }
}
