using System;
using System.Collections.Generic;
using DRAREREX.Misc;

namespace QuadeDor
{
	/// <summary>
	/// Класс устройства midedex
	/// </summary>
	internal abstract class DeviceBase : MidedexTreeBase
	{
		#region Конструкторы
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="msg">Сообщение для инициализации объекта</param>
		internal DeviceBase(Msg msg) : base(msg) { }
		#endregion

		#region Методы-переопределители
		/// <summary>
		/// Command 37 is used for simple devices and 38 for input/output devices. The loop number
		/// sent is zero-based (loop object number minus 1).
		/// </summary>
		protected override void onMessage(Msg message)
		{
			// получаем адрес панели
			var address = GetParent<MidedexRoot>().GetMasterAddress();
			// проверяем, является ли панель валидной
			if (address == 0) return;

			// код команды: 37 - для простых устройств,
			// 38 - для устройств входов/выходов
			var loopAddress = (byte)37;
			// The command is chosen by class, so every InOutDevice subclass uses command 38.
			if(this is InOutDevice)
				loopAddress = (byte)38;
			
			// получаем номер объекта панели, контролирующей текущее устройство
			var panelNumber = GetParent<MidedexPanel>().Number;
			// получаем номер лупа, к которому привязано данное устройство
			var loopNumber = (byte)(GetParent<MidedexLoop>().Number - 1);

			// определяем имя сообщения
			switch(message.Action)
			{
				// Disable sets bit 7 of the loop byte. For loop 2 (zero-based 1) the byte is 128 |
				// 1 = 129.
				case "SET_DISABLE":
					// выставляем старший бит - отключение устройства
					var disVal = (byte)(128 | loopNumber);
					// формируем реакцию на сообщение отключения устройства
					AddReact(new React(Packet.CreateRequest(address, loopAddress, disVal,
                        Number, panelNumber),this, midedex_run.Properties.Resources.ActionDisDev));
					break;
				// Enable sends the loop byte with bit 7 clear, for example 1 for loop 2.
				case "SET_ENABLE":
					// формируем реакцию на сообщение включения устройства
					AddReact(new React(Packet.CreateRequest(address, loopAddress, loopNumber,
						Number, panelNumber),this, midedex_run.Properties.Resources.ActionEnDev));
					break;
			}

		}

		/// <summary>
		/// Метод, определяющий относится ли данная ошибка на текущий объект
		/// </summary>
		/// <param name="fault">Данные об ошибке</param>
		/// <returns>Признак принадлежности ошибки на текущий объект</returns>
		protected override bool isMyFault(MidedexFault fault)
		{
			// проверяем на соответствие номеру родителя,
			//			  номеру устройства
			//			  и отсутствию номера входа/выхода
			return fault.Param2 == GetParent<MidedexTreeBase>().Number && 
				   fault.Param3 == Number && 
				   fault.Param4 == 0;
		}

		/// <summary>
		/// Input and output events are routed by Param4, the port number. An event for a port that
		/// does not exist is dropped.
		/// </summary>
		internal override void ProcessEvent(MidedexEvent ev)
		{
			// определяем источник события
			var evSrc = MidedexUtils.GetEventSrcTypeById(ev.Code);
			switch(evSrc)
			{
				case TroubleSources.Device:
					// если источник - само устройство, обрабатываем в базовом классе
					base.ProcessEvent(ev);
					break;
				case TroubleSources.Input:
					// если источник - вход, передаем событие ему,
					// пропускаем, если вход отсутствует
					var input = FindFirstChild<DeviceInput>(c => c.Number == ev.Param4, false);
					if(input != null)
						input.ProcessEvent(ev);
					break;
				case TroubleSources.Output:
					// аналогично
					var output = FindFirstChild<DeviceOutput>(c => c.Number == ev.Param4, false);
					if(output != null)
						output.ProcessEvent(ev);
					break;
			}
		}
		#endregion

		#region Методы внутреннего взаимодействия
		/// <summary>
		/// Метод проверки наличия устройства в списке сработавших
		/// </summary>
		/// <param name="firedDevices">Список сработавших устройств</param>
		internal void CheckFires(List<byte> firedDevices)
		{
			// проверяем наличие устройства в списке
			// если состояния устройства и флага не совпадают
			// отсылаем флаг на смену состояния
			SendStateIfChanged(firedDevices.Contains(Number), "FIRE");
		}

		/// <summary>
		/// Метод проверки наличия устройства в списке отключенных
		/// </summary>
		/// <param name="disabledDevices">Список отключенных устройств</param>
		internal virtual void CheckDisable(List<byte> disabledDevices)
		{
			// проверяем наличие устройства в списке
			// если состояния устройства и флага не совпадают
			// отсылаем флаг на смену состояния
			SendStateIfChanged(disabledDevices.Contains(Number), "DISABLED");
		}
		#endregion
	}

	/// <summary>
	/// Класс устройств входов/выходов midedex
	/// </summary>
	internal abstract class InOutDevice : DeviceBase
	{
		#region Конструкторы
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="msg">Данные для инициирования объекта</param>
		internal InOutDevice(Msg msg) : base(msg) { }
		#endregion

		#region Методы внутреннего взаимодействия
		/// <summary>
		/// Метод, определяющий наличие сработавших входов
		/// </summary>
		/// <returns>Признак наличия сработавших входов</returns>
		internal bool IsActivatedInputsExists()
		{
			// True when at least one direct child input has the ACTIVATED state.
			return FindFirstChild<DeviceInput>(c => c.IsActivated(), false) != null;
		}

		/// <summary>
		/// Метод обработки списка сработавших выходов
		/// </summary>
		/// <param name="devicesWithActOuts">Список сработавших выходов устройств модуля</param>
		internal void CheckActivatedOuts(Dictionary<byte, List<byte>> devicesWithActOuts)
		{
			// если устройство есть в списке, получаем список сработавших выходов,
			// иначе выдаем пустой список
			var activatedOuts = devicesWithActOuts.ContainsKey(Number) ? devicesWithActOuts[Number] : new List<byte>();
			// перебираем все выходы
			FindAllChildren<DeviceOutput>(c => true, false).ForEach(o => o.CheckActive(activatedOuts));
		}

		/// <summary>
		/// Метод обработки списка сработавших входов
		/// </summary>
		/// <param name="devicesWithActIns">Список сработавших входов устройств модуля</param>
		internal void CheckActivatedIns(Dictionary<byte, List<byte>> devicesWithActIns)
		{
			// если устройство есть в списке, получаем список сработавших входов,
			// иначе выдаем пустой список
			var activatedIns = devicesWithActIns.ContainsKey(Number) ? devicesWithActIns[Number] : new List<byte>();
			// перебираем все входы
			FindAllChildren<DeviceInput>(c => true, false).ForEach(i => i.CheckActive(activatedIns));
		}
		#endregion

		#region Методы-переопределители
		/// <summary>
		/// Every direct child follows the disabled state of the device, whatever type the child is.
		/// </summary>
		internal override void CheckDisable(List<byte> disabledDevices)
		{
			// состояние устройства проверяем в базовом классе
			base.CheckDisable(disabledDevices);

			// по состоянию устройства определяем состояния дочерних объектов
			var disabledNow = disabledDevices.Contains(Number);
			// отсылаем флаг на смену состояния объектам,
			// у которых состояние отличается от требуемого
			FindAllChildren<MidedexTreeBase>(false).ForEach(c => c.SendStateIfChanged(disabledNow, "DISABLED"));
		}
		#endregion
	}

	/// <summary>
	/// Класс Входа устройства midedex
	/// </summary>
	internal class DeviceInput : MidedexTreeBase
	{
		#region Конструкторы
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="msg">Данные для инициирования объекта</param>
		internal DeviceInput(Msg msg) : base(msg) { }
		#endregion

		#region Методы внутреннего взаимодействия
		/// <summary>
		/// Метод, определяющий активность входа
		/// </summary>
		internal bool IsActivated()
		{
			// Reads the locally tracked states, not the state on the panel.
			return _currentStates.Contains("ACTIVATED");
		}

		/// <summary>
		/// Метод обработки списка сработавших входов
		/// </summary>
		/// <param name="activated">Список сработавших входов в устройстве</param>
		internal void CheckActive(List<byte> activated)
		{
			// проверяем наличие входа в списке
			// если состояния конкретного входа и флага не совпадают
			// отсылаем флаг на смену состояния
			SendStateIfChanged(activated.Contains(Number), "ACTIVATED");
		}
		#endregion

		#region Методы-переопределители
		/// <summary>
		/// Param2 is the loop number and Param3 is the device number, which is the direct parent of
		/// the input.
		/// </summary>
		protected override bool isMyFault(MidedexFault fault)
		{
			// проверяем источник ошибки (вход), номер лупа,
			// номер устройства и номер входа
			return MidedexUtils.GetEventSrcTypeById(fault.Code) == TroubleSources.Input && 
				   fault.Param2 == GetParent<MidedexLoop>().Number && 
				   fault.Param3 == GetParent<MidedexTreeBase>().Number &&
				   fault.Param4 == Number;
		}
		#endregion
	}
	
	/// <summary>
	/// Класс Выхода устройства midedex
	/// </summary>
	internal class DeviceOutput : MidedexTreeBase
	{
		#region Конструкторы
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="msg">Данные для инициирования объекта</param>
		internal DeviceOutput(Msg msg) : base(msg) { }
		#endregion

		#region Методы-переопределители
		/// <summary>
		/// Same matching as for inputs, but the fault source must be Output.
		/// </summary>
		protected override bool isMyFault(MidedexFault fault)
		{
			// проверяем источник ошибки (выход), номер лупа,
			// номер устройства и номер выхода
			return MidedexUtils.GetEventSrcTypeById(fault.Code) == TroubleSources.Output && 
				   fault.Param2 == GetParent<MidedexLoop>().Number && 
				   fault.Param3 == GetParent<MidedexTreeBase>().Number &&
				   fault.Param4 == Number;
		}
		#endregion

		#region Методы внутреннего взаимодействия
		/// <summary>
		/// Метод обработки списка сработавших выходов
		/// </summary>
		/// <param name="activated">Список сработавших выходов в устройстве</param>
		internal void CheckActive(List<byte> activated)
		{
			// проверяем наличие выхода из списка
			// если состояния конкретного выхода и флага не совпадают
			// отсылаем флаг на смену состояния
			SendStateIfChanged(activated.Contains(Number), "ACTIVATED");
		}
		#endregion
	}

	#region Устройства Midedex
	/// <summary>
	/// The device and port classes below add no behaviour of their own; each exists only as its own
	/// type in the object tree.
	/// </summary>
	internal class MidedexFD7203O : InOutDevice {
		internal MidedexFD7203O(Msg msg) : base(msg) { }
	}
	
	internal class MidedexFD7203OIn : DeviceInput
	{
		internal MidedexFD7203OIn(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203OInEx : DeviceInput
	{
		internal MidedexFD7203OInEx(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203OOut : DeviceOutput
	{
		internal MidedexFD7203OOut(Msg msg) : base(msg) { }
	}
	
	internal class MidedexFD7203OOutEx : DeviceOutput
	{
		internal MidedexFD7203OOutEx(Msg msg) : base(msg) { }
	}
	
	internal class MidedexFD7203IO : InOutDevice
	{
		internal MidedexFD7203IO(Msg msg) : base(msg) { }
	}
	
	internal class MidedexFD7203IOIn : DeviceInput
	{
		internal MidedexFD7203IOIn(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203IOOut : DeviceOutput
	{
		internal MidedexFD7203IOOut(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7204 : InOutDevice
	{
		internal MidedexFD7204(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7204Out : DeviceOutput
	{
		internal MidedexFD7204Out(Msg msg) : base(msg) { }
	}
	
	internal class MidedexFD7203R : InOutDevice
	{
		internal MidedexFD7203R(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203ROut : DeviceOutput {
		internal MidedexFD7203ROut(Msg msg) : base(msg) { }
	}
	
	internal class MidedexFD7203OC : InOutDevice
	{
		internal MidedexFD7203OC(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203OCOut : DeviceOutput
	{
		internal MidedexFD7203OCOut(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203 : InOutDevice
	{
		internal MidedexFD7203(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203In : DeviceInput
	{
		internal MidedexFD7203In(Msg msg) : base(msg) { }
	}

	internal class MidedexFD7203Out : DeviceOutput
	{
		internal MidedexFD7203Out(Msg msg) : base(msg) { }
	}

	/// <summary>
	/// FD71 derives from DeviceBase directly, so its commands use command 37 and it has no input or
	/// output children.
	/// </summary>
	internal class MidedexFD71 : DeviceBase
	{
		internal MidedexFD71(Msg msg) : base(msg) { }
	}
	#endregion
}
