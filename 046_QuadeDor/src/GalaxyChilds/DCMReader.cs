/*
 * Models a reader under a parent child device as a momentary OPENED state. A DG event sets OPENED
 * and starts a timer, and when the timer elapses the state returns to CLOSED. Its address combines
 * the parent's Address with its own parameter.
 */
using System.Timers;
using DRAREREX.Misc;
using QuadeDor.Parsing;

using Timer = System.Timers.Timer;

namespace QuadeDor.GalaxyChilds
{
	internal class DCMReader : ChildBase
	{
		private Timer _closeTimer;

		public DCMReader(Msg message) : base(message)
		{
			// The timer stays stopped until the first DG event sets its interval.
			_closeTimer = new Timer();
			_closeTimer.Elapsed += onCloseTimer;
		}

		protected override void onInit(Msg message)
		{
			base.onInit(message);

			if (_currentStates.Count == 0)
			{
				_currentStates.Add("CLOSED");
				sendStates();
			}
		}

		private void onCloseTimer(object sender, ElapsedEventArgs e)
		{
			// AutoReset defaults to true, so the timer keeps ticking. Later ticks find no OPENED
			// and do nothing until the next DG.
			if (_currentStates.Contains("OPENED"))
			{
				_currentStates.Remove("OPENED");
				if (!_currentStates.Contains("CLOSED"))
					_currentStates.Add("CLOSED");
				sendStates();
			}
		}

		/// <summary>
		/// Reads the "time" parameter in seconds, limited to 1 to 60; anything outside falls back
		/// to 5. For example, 30 gives 30000 ms, while 0 or 90 gives 5000 ms.
		/// </summary>
		private int getCloseInterval()
		{
			int param = DrarerexParams.GetParamAsInt32("time");
			if ((param < 1) || (param > 60))
				param = 5;

			return 1000 * param;
		}

		protected override int getAddress()
		{
			// For example, a parent Address of 3 and an own "address" of 2 give 32. The parent's
			// current Address is used, which is 0 if the parent has not been initialised yet.
			return GetParent<ChildBase>().Address * 10 + base.getAddress();
		}

		internal override void PreProcessSIAEvent(Event siaEvent, System.Tuple<string, SIAEventType, string> eventParams)
		{
			// A DG while already OPENED is ignored and does not extend the timer. Stopping before
			// setting Interval makes the countdown restart from zero.
			if ((siaEvent.Name == "DG") && !_currentStates.Contains("OPENED"))
			{
				_currentStates.Add("OPENED");
				_currentStates.Remove("CLOSED");
				_closeTimer.Stop();
				_closeTimer.Interval = getCloseInterval();
				_closeTimer.Start();
				sendStates();
			}
		}
	}
}
