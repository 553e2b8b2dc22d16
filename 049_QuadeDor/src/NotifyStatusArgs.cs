/*
 * Event arguments carrying one read-only text, which the internal constructor sets once.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuadeDor
{
	public class NotifyStatusArgs : EventArgs
	{
		internal string Info { get; private set; }
		internal NotifyStatusArgs(string info)
		{
			this.Info = info;
		}
	}
}
