using System.Windows.Forms;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	/// <summary>
	/// Класс - контроллер линии
	/// </summary>
	internal class IntrepidLineMTP : IntrepidSubObj
	{
		internal IntrepidLineMTP(Msg message)
			: base(message) { }

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			// Byte 36 of the poll data holds the cable fault flags: bit 0x1 belongs to line 0 and
			// bit 0x2 to any other line number.
			MultiState.ChangeSubState(SubStateMasks.Cable, (pollPacket.PacketUserData[36] & (Number == 0 ? 0x1 : 0x2)) > 0); //36, 37
			MultiState.ComparePrevAndProcessToCore(string.Empty); //Обработку состояния заложить только здесь (ВЕЗДЕ в вызывающем коде ComparePrevAndProcessToCore не вызываем!!)
		}
	}
}
