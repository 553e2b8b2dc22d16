using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolveTra.Fingerprints.Data;
using SolveTra.Properties;

namespace SolveTra.Fingerprints.Forms
{
    /// <summary>One stored fingerprint in FingerprintEditForm's list: its image, finger, duress flag and score.</summary>
    internal class FingerprintListItemView : UserControl
    {
        protected readonly PictureBox _image = new PictureBox { Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(2, 2) };
        protected readonly Label _text = new Label { AutoSize = false, Location = new Point(54, 2), Size = new Size(260, 48) };
        private FingerprintData _value;

        public FingerprintListItemView()
        {
            Size = new Size(320, 52);
            Controls.Add(_image);
            Controls.Add(_text);
        }

        public FingerprintData GetValue() { return _value; }

        public void SetValue(FingerprintData value)
        {
            _value = value;
            _image.Image = value.Image1;
            _text.Text = string.Join(Environment.NewLine, new[]
            {
                string.Format(Resources.FingerprintEditItemControl_FingerTypeN, fingerText(value)),
                string.Format(Resources.FingerprintEditItemControl_DuressN, value.IsDuress ? Resources.All_Yes : Resources.All_No),
                value.HasMatchingScore ? string.Format(Resources.FingerprintEditItemControl_MatchingScoreN, value.MatchingScore) : string.Empty
            });
        }

        protected static string fingerText(FingerprintData value)
        {
            var item = FingerprintResourcesHelper.FingerTypeList.FirstOrDefault(i => i.Value.Equals(value.FingerType));
            return item != null ? item.Text : value.FingerType.ToString();
        }
    }

    /// <summary>
    /// One capture in FingerprintCaptureForm's list: its images, qualities and verification; IsAdd
    /// (the "add" box) marks it for the person, set at first when both images reach the chosen quality
    /// and a verification, if any, matched.
    /// </summary>
    internal class FingerprintCaptureItemControl : UserControl
    {
        private readonly PictureBox _image1 = new PictureBox { Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(2, 2) };
        private readonly PictureBox _image2 = new PictureBox { Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(52, 2) };
        private readonly Label _text = new Label { AutoSize = false, Location = new Point(104, 2), Size = new Size(150, 48) };
        private readonly CheckBox _add = new CheckBox { Location = new Point(256, 16), AutoSize = true, Name = "_addCheckBox" };
        private FingerprintData _value;

        public FingerprintCaptureItemControl()
        {
            Size = new Size(340, 52);
            _add.Text = Resources.FingerprintCaptureItemControl_Add;
            Controls.AddRange(new Control[] { _image1, _image2, _text, _add });
        }

        public bool IsAdd { get { return _add.Checked; } }

        public FingerprintData GetValue() { return _value; }

        public void SetValue(FingerprintData value, int quality)
        {
            _value = value;
            _image1.Image = value.Image1;
            _image2.Image = value.Image2;
            _text.Text = string.Join(Environment.NewLine, new[]
            {
                string.Format("{0} / {1}", value.HasQuality1 ? value.Quality1.ToString() : "-", value.HasQuality2 ? value.Quality2.ToString() : "-"),
                value.HasMatching ? string.Format(Resources.FingerprintCaptureItemControl_MatchingN, value.Matching ? Resources.All_Yes : Resources.All_No) : string.Empty,
                value.HasMatchingScore ? string.Format(Resources.FingerprintCaptureItemControl_MatchingScoreN, value.MatchingScore) : string.Empty
            });
            _add.Checked = (!value.HasQuality1 || value.Quality1 >= quality) && (!value.HasQuality2 || value.Quality2 >= quality)
                && (!value.HasMatching || value.Matching);
        }
    }
}
