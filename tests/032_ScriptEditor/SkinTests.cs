using System.Drawing;
using System.Windows.Forms;
using ScriptEditor.Theme;
using Xunit;

namespace Tests.ScriptEditorTests
{
    public class SkinTests
    {
        static Color Fill(SkinManagerExtended skin, ExtendedListBox list, int index)
        {
            using (var bmp = new Bitmap(200, 20))
            using (var g = Graphics.FromImage(bmp))
            {
                skin.DrawItem(list, new DrawItemEventArgs(g, list.Font, new Rectangle(0, 0, 200, 20), index, DrawItemState.None));
                return bmp.GetPixel(199, 1);
            }
        }

        [Fact]
        public void DebugListColoursEntriesByKind()
        {
            var form = new Form();
            var list = new ExtendedListBox();
            list.Items.Add("2024-05-01 10:00:00.123 [1] Error line 4: x is not defined");
            list.Items.Add("2024-05-01 10:00:01.456 Event READER 1 newCard");
            list.Items.Add("2024-05-01 10:00:02.789 Print line 7: hello");
            list.Items.Add("no timestamp: not an entry");
            form.Controls.Add(list);
            form.Show();
            var skin = new SkinManagerExtended(form, ScriptEditor.Properties.Resources.ResourceManager);
            list.DrawItem += skin.DrawItem;
            // the default light look is not the editor's: the list keeps its colours, nothing is drawn
            Assert.Equal(Color.FromArgb(0, 0, 0, 0).ToArgb(), Fill(skin, list, 0).ToArgb());

            skin.Theme = new LightThemeExtended(ScriptEditor.Properties.Resources.ResourceManager);
            Assert.Equal(BorderStyle.FixedSingle, list.BorderStyle);
            Assert.Equal(Color.FromArgb(243, 184, 182).ToArgb(), Fill(skin, list, 0).ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 237).ToArgb(), Fill(skin, list, 1).ToArgb());
            Assert.Equal(Color.FromArgb(199, 255, 199).ToArgb(), Fill(skin, list, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), Fill(skin, list, 3).ToArgb());

            skin.Theme = new DarkThemeExtended(ScriptEditor.Properties.Resources.ResourceManager);
            Assert.Equal(Color.FromArgb(29, 29, 29).ToArgb(), list.BackColor.ToArgb());
            Assert.Equal(Color.FromArgb(29, 29, 29).ToArgb(), Fill(skin, list, 0).ToArgb());
            form.Close();
        }

        [Fact]
        public void ButtonsTakeTheLooksImages()
        {
            var form = new Form();
            var send = new Button { Name = "btnSendScript", Tag = "Unsaved", Text = "" };
            var ok = new Button { Name = "ok", Text = "OK" };
            form.Controls.Add(send);
            form.Controls.Add(ok);
            form.Show();
            var skin = new SkinManagerExtended(form, ScriptEditor.Properties.Resources.ResourceManager);
            skin.Theme = new DarkThemeExtended(ScriptEditor.Properties.Resources.ResourceManager);
            Assert.NotNull(send.Image);
            Assert.Null(ok.Image);
            Assert.Equal(FlatStyle.Flat, send.FlatStyle);
            Assert.Equal(0, send.FlatAppearance.BorderSize);
            Assert.Equal(1, ok.FlatAppearance.BorderSize);
            form.Close();
        }
    }
}
