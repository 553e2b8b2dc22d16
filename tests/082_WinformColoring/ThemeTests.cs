using System;
using System.Drawing;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using WinformColoring;
using WinformColoring.Themes.Dark;
using Xunit;

namespace Tests.WinformColoringTests
{
    public class ThemeTests
    {
        static Color ColorAt(FastColoredTextBox box, string text, string word)
        {
            box.Select(text.IndexOf(word) + 1, 1);
            return box.SelectionColor;
        }

        [Fact]
        public void DarkLookColoursFormAndControls()
        {
            var form = new Form();
            var group = new GroupBox { Text = "Doors" };
            var check = new CheckBox { Checked = true };
            group.Controls.Add(check);
            form.Controls.Add(group);
            form.Show();
            var skin = new SkinManager(form, null);
            skin.Theme = new DarkTheme(null);
            Assert.Equal(Color.FromArgb(45, 45, 48).ToArgb(), form.BackColor.ToArgb());
            Assert.Equal(Appearance.Button, check.Appearance);
            Assert.NotNull(check.Image);
            var checkedImage = check.Image;
            check.CheckState = CheckState.Unchecked;
            Assert.NotSame(checkedImage, check.Image);
            // the dark group box paints its own frame on the scheme's main colour
            using (var bmp = new Bitmap(100, 50))
            using (var g = Graphics.FromImage(bmp))
            {
                group.Size = new Size(100, 50);
                group.DrawToBitmap(bmp, new Rectangle(0, 0, 100, 50));
                Assert.Equal(Color.FromArgb(45, 45, 48).ToArgb(), bmp.GetPixel(50, 25).ToArgb());
                Assert.Equal(Color.Gray.ToArgb(), bmp.GetPixel(0, 25).ToArgb());
            }
            // back to the light look: the dark handlers are gone
            skin.Theme = new WinformColoring.Themes.Light.LightTheme(null);
            Assert.Equal(Color.FromArgb(240, 240, 240).ToArgb(), form.BackColor.ToArgb());
            form.Close();
        }

        class PaintedBox : GroupBox
        {
            public void PaintPart(Graphics g, Rectangle clip) { OnPaint(new PaintEventArgs(g, clip)); }
        }

        [Fact]
        public void APartlyRepaintedDarkFrameKeepsItsPlace()
        {
            var form = new Form();
            var group = new PaintedBox { Text = "Doors", Size = new Size(100, 50) };
            form.Controls.Add(group);
            form.Show();
            new SkinManager(form, null).Theme = new DarkTheme(null);
            using (var bmp = new Bitmap(100, 50))
            using (var g = Graphics.FromImage(bmp))
            {
                // only the left half is repainted, as when a window uncovers it
                g.SetClip(new Rectangle(0, 0, 50, 50));
                group.PaintPart(g, new Rectangle(0, 0, 50, 50));
                Assert.Equal(Color.Gray.ToArgb(), bmp.GetPixel(0, 25).ToArgb());
                Assert.Equal(Color.FromArgb(45, 45, 48).ToArgb(), bmp.GetPixel(49, 25).ToArgb());
            }
            form.Close();
        }

        [Fact]
        public void ScriptColouringStylesControllerScript()
        {
            var form = new Form();
            var box = new FastColoredTextBox { Dock = DockStyle.Fill };
            form.Controls.Add(box);
            form.Show();
            string text = "// relay on a card\nREADER.newCard = function(event) {\n  print(\"card\");\n}";
            box.Text = text;
            new SkinManager(form, null).Theme = new DarkTheme(null);
            Assert.Equal(Color.FromArgb(73, 162, 74).ToArgb(), ColorAt(box, text, "relay").ToArgb());
            Assert.Equal(Color.FromArgb(187, 183, 255).ToArgb(), ColorAt(box, text, "READER").ToArgb());
            Assert.Equal(Color.FromArgb(198, 160, 223).ToArgb(), ColorAt(box, text, "newCard").ToArgb());
            Assert.Equal(Color.FromArgb(214, 157, 133).ToArgb(), ColorAt(box, text, "\"card").ToArgb());
            // an edit re-colours the changed line: the keyword becomes plain text once broken
            box.Select(text.IndexOf("READER") + 1, 0);
            box.SelectedText = "x";
            text = box.Text;
            Assert.Equal(box.ForeColor.ToArgb(), ColorAt(box, text, "RxEADER").ToArgb());
            // Enter after an opening brace indents the next line by a tab
            box.Select(box.Text.IndexOf("{") + 1, 0);
            box.SelectedText = "\n";
            Assert.True(box.Text.Contains("{\n    \n"), box.Text.Replace("\r", "<CR>"));
            form.Close();
        }
    }
}
