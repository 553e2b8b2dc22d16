/*
 * Turns one entry of a device status report into an ON or OFF state for this numbered object,
 * allowing up to 8 objects.
 */
namespace QuadeDor
{
    using System.Collections.Generic;
    using DalvaTo;
    using DRAREREX.Misc;

    internal class KBaseCase : HikNumberBase
	{
		internal override int MaxNumber => 8;

		public KBaseCase(Msg prms)
			: base(prms)
		{
		}

		protected override void checkStates(int index, StatusChangedArgs e)
		{
		    var newStates = new List<string>();
			// index selects this object's own entry in the byCaseStatus array.
			ByteToBoolEnum state = e.ActualStatus.byCaseStatus[index];

			switch (state)
			{
				case ByteToBoolEnum.NO:
					newStates.Add("OFF");
					break;
				case ByteToBoolEnum.YES:
					newStates.Add("ON");
					break;
				// Any value other than NO or YES leaves the states untouched and sends nothing.
				default:
					return;
			}

			compareAndSendNewStates(newStates);
		}
	}
}
