using System;
using System.Collections.Generic;
using DRAREREX.Misc;

namespace QuadeDor
{
	/// <summary>
	/// Класс зоны midedex
	/// </summary>
	internal class MidedexZone : MidedexTreeBase
	{
		#region Конструкторы
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="msg">Данные для инициирования объекта</param>
		internal MidedexZone(Msg msg) : base(msg) { }
		#endregion

		#region Методы внутреннего взаимодействия
		/// <summary>
		/// Метод проверки наличия зоны в списках сработавших
		/// </summary>
		/// <param name="phase1">Список сработавших в первой фазе зон</param>
		/// <param name="phase2">Список сработавших во второй фазе зон</param>
		internal void CheckForFires(List<byte> phase1, List<byte> phase2)
		{
			// проверяем наличие зоны в списке
			// если состояния зоны и флага не совпадают
			// отсылаем флаг на смену состояния
			SendStateIfChanged(phase1.Contains(Number), "FIRE");
			// A zone can hold FIRE and FIRE2 at the same time, because the two phase lists are
			// checked separately.
			SendStateIfChanged(phase2.Contains(Number), "FIRE2");
		}

		/// <summary>
		/// Метод проверки наличия зоны в списке отключенных
		/// </summary>
		/// <param name="disabledZones">Список отключенных зон</param>
		internal void CheckForDisable(List<byte> disabledZones)
		{
			// проверяем наличие зоны в списке
			// если состояния зоны и флага не совпадают
			// отсылаем флаг на смену состояния
			SendStateIfChanged(disabledZones.Contains(Number), "DISABLED");
		}
		#endregion

		#region методы-переопределители
		/// <summary>
		/// Метод, определяющий относится ли данная ошибка на текущую зону
		/// </summary>
		/// <param name="fault">Данные об ошибке</param>
		/// <returns>Признак принадлежности ошибки на текущий объект</returns>
		protected override bool isMyFault(MidedexFault fault)
		{
			// проверяем, что совпадает номер зоны,
			// а остальные данные нулевые
			return fault.Param1 == Number && // зона
					fault.Param2 == 0 && 	// loop
					fault.Param3 == 0 && 	// device
					fault.Param4 == 0;		// input | output

		}

		/// <summary>
		/// Command 36 acts on zones: 0x01 disables the zone and 0x00 enables it. Both take the zone
		/// number and the number of the panel that owns the zone.
		/// </summary>
		protected override void onMessage(Msg message)
		{
			// получаем адрес панели
			var address = GetParent<MidedexRoot>().GetMasterAddress();
			// проверяем, является ли панель валидной
			if (address == 0)
				return;

			// получаем родителя-панель для текущей зоны
			var panel = GetParent<MidedexPanel>();

			// определяем имя сообщения
			switch(message.Action)
			{
				// Nothing is sent while the master address is 0, because of the check above.
				case "SET_DISABLE":
					// формируем реакцию на сообщение отключения зоны
					AddReact(new React(Packet.CreateRequest(address, 36, 0x01, Number, panel.Number),
                        this, midedex_run.Properties.Resources.ActionDisZone));
					break;
				case "SET_ENABLE":
					// формируем реакцию на сообщение включения зоны
					AddReact(new React(Packet.CreateRequest(address, 36, 0x00, Number, panel.Number),
                        this, midedex_run.Properties.Resources.ActionEnZone));
					break;
			}
		}
		#endregion
	}
}
