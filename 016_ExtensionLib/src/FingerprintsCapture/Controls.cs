using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Input;
using ExtensionLib.Properties;

namespace ExtensionLib.FingerprintsCapture
{
    /// <summary>Runs the presenter's work on the window's thread, once its handle exists.</summary>
    internal static class GUIDispatcher
    {
        static Form s_form;
        static readonly List<Action> s_pending = new List<Action>();

        internal static void Initialize(Form form)
        {
            lock (s_pending)
            {
                s_form = form;
                s_pending.Clear();
            }
            form.HandleCreated += (s, e) =>
            {
                Action[] pending;
                lock (s_pending) { pending = s_pending.ToArray(); s_pending.Clear(); }
                foreach (var a in pending) form.BeginInvoke(a);
            };
        }

        internal static void Invoke(Action action)
        {
            Form form;
            lock (s_pending)
            {
                form = s_form;
                if (form == null || !form.IsHandleCreated) { s_pending.Add(action); return; }
            }
            if (!form.IsDisposed) form.BeginInvoke(action);
        }
    }

    /// <summary>A button that runs its Command and is enabled while the command can run.</summary>
    internal class CommandButton : Button
    {
        ICommand _command;

        public ICommand Command
        {
            get { return _command; }
            set
            {
                if (_command != null) _command.CanExecuteChanged -= onCanExecuteChanged;
                _command = value;
                if (_command != null) _command.CanExecuteChanged += onCanExecuteChanged;
                onCanExecuteChanged(this, EventArgs.Empty);
            }
        }

        void onCanExecuteChanged(object sender, EventArgs e)
        {
            Enabled = _command != null && _command.CanExecute(null);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (_command != null && _command.CanExecute(null)) _command.Execute(null);
        }
    }

    /// <summary>
    /// The two hands: ten finger boxes (1..5 left hand from the little finger, 6..10 right hand from
    /// the thumb); a click selects a finger, fingers with a fingerprint are marked.
    /// </summary>
    internal class FingerSelector : UserControl
    {
        int _selectedFinger, _visibleFingers;

        public event EventHandler SelectedFingerChanged;

        public FingerSelector()
        {
            DoubleBuffered = true;
        }

        public int SelectedFinger
        {
            get { return _selectedFinger; }
            set
            {
                if (_selectedFinger == value) return;
                _selectedFinger = value;
                Invalidate();
                SelectedFingerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int VisibleFingers
        {
            get { return _visibleFingers; }
            set { _visibleFingers = value; Invalidate(); }
        }

        internal Rectangle FingerBox(int finger)
        {
            int w = Width / 12, h = Height / 6;
            int x = (finger <= 5 ? finger - 1 : finger) * w + w / 2;
            return new Rectangle(x, Height / 3, w - 4, h);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int finger = 1; finger <= 10; finger++)
            {
                var box = FingerBox(finger);
                bool has = (_visibleFingers & 1 << (finger - 1)) != 0;
                using (var brush = new SolidBrush(has ? Color.LightGreen : Color.White))
                    e.Graphics.FillEllipse(brush, box);
                using (var pen = new Pen(finger == _selectedFinger ? Color.Red : Color.Gray, finger == _selectedFinger ? 3 : 1))
                    e.Graphics.DrawEllipse(pen, box);
                TextRenderer.DrawText(e.Graphics, finger.ToString(), Font, box, ForeColor);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!Enabled) return;
            for (int finger = 1; finger <= 10; finger++)
                if (FingerBox(finger).Contains(e.Location)) SelectedFinger = finger;
        }
    }
}
