using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor
{
	/// <summary>
	/// Diagnostics view of one PM/MTP controller, a tab of PerformanceForm: cables A and B as rows of
	/// 216 sensor cells (the 54 raw bytes of a poll, 27 a cable, a bit a cell from the low bit), the
	/// cells reported active in red, and the segments on each cable marked under their cells by name.
	/// </summary>
	internal class IntrepidDiagControl : UserControl
	{
		private readonly Dictionary<string, SegmentData> _segments = new Dictionary<string, SegmentData>();
		private byte[] _cells = new byte[54];

		internal IntrepidDiagControl()
		{
			Dock = DockStyle.Fill;
			DoubleBuffered = true;
		}

		internal void UpdateSegmentData(string id, string name, bool isCableA, byte begin, byte end)
		{
			lock (_segments)
				_segments[id] = new SegmentData(id, name, isCableA, begin, end);
			redraw();
		}

		/// <summary>
		/// Called from the polling thread.
		/// </summary>
		internal void PushCableData(byte[] rawData)
		{
			lock (_segments)
				_cells = rawData;
			redraw();
		}

		private void redraw()
		{
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(Invalidate));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			float w = Math.Max(1f, (ClientSize.Width - 20) / 216f);
			lock (_segments)
				for (int cable = 0; cable < 2; cable++)
				{
					int top = 10 + cable * 90;
					e.Graphics.DrawString(cable == 0 ? "A" : "B", Font, Brushes.Black, 0, top);
					for (int i = 0; i < 216; i++)
						if ((_cells[cable * 27 + i / 8] & (1 << (i % 8))) != 0)
							e.Graphics.FillRectangle(Brushes.Red, 12 + i * w, top, w, 20);
					e.Graphics.DrawRectangle(Pens.Black, 12, top, 216 * w, 20);
					foreach (var segment in _segments.Values)
						if (segment.IsCableA == (cable == 0))
						{
							e.Graphics.DrawLine(Pens.Blue, 12 + segment.Begin * w, top + 24, 12 + segment.End * w, top + 24);
							e.Graphics.DrawString(segment.Name, Font, Brushes.Blue, 12 + segment.Begin * w, top + 28);
						}
				}
		}
	}
}
