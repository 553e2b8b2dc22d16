using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class NegativeAccessRequestResponsePacket : Packet
	{
		internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, byte b23, byte b24, byte b25, byte b26, bool DoorWasCracked)
		{
			Address = address;
			// When false, every indication byte is zero. That happens when ALARM is active, or
			// when the door was cracked and either DOOR_CRACKED is active or
			// _cancelAlarmsIfPossible is off.
			var alarm = !(reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))));
			// With _redOnAccessDenied the indication is 0x01, otherwise 0x03.
			var secondByte = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte) 0x01 : (byte) 0x03;
			Command = new byte[]
			{
				0x1f, 0x02, 
				eventId[0], eventId[1], eventId[2], eventId[3], // ID события
				(byte) reader.Parameters.GetParamAsInt32("_output"), // Исполнительное устройство
				0x00, // Задержка проигрывания мелодии
				(byte) reader.Number, // Номер считывателя
				alarm ? secondByte : (byte) 0x00, // Индикация доступа
				alarm ? (byte) 0x01 : (byte) 0x00, // Звуковая индикация доступа
				(byte) (alarm ? 0x03 : 0x00), // Ответ на запрос PIN-кода на считывателе
				//		0 - без индикации
				//		1 - отказ в доступе
				//		3 - тревога
				(byte) (alarm ? 0x01 : 0x00), 
				(byte) (alarm ? 0x03 : 0x00),
				0x00,
				0x00,
				0x00,
				0x00,
				0x00,
				0xc0,
				b23,
				b24,
				b25,
				b26
			};
		}
	}
}
