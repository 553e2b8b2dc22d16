using MelsaNia.MelsaNiaRun.HelperObjects;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class PositiveAccessRequestResponsePacket : Packet
	{
		/// <summary>
		/// reader.Number is cast to byte. A null number throws InvalidOperationException, and 1000
		/// is sent as its low byte, 232.
		/// </summary>
		internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader, byte userAuthenticatedNumber = 1)
		{
			Address = address;
			// _output_time fills three bytes and is truncated to its low byte each time. Without
			// _enable_pass_wait, userAuthenticatedNumber is replaced by 0. _beepOnAccessGranted
			// drives both buzzer bytes.
			byte accInEvent = reader.Parameters.GetParamAsByte("_acc_in_event");
			Command = new byte[]
			{
				0x1f, 0x02, 
				eventId[0], eventId[1], eventId[2], eventId[3], //	[0x02]
				(byte)reader.Parameters.GetParamAsInt32("_output"), //	[0x06]	Исполнительное устройство для отработки СОБЫТИЯ
				(byte)reader.Parameters.GetParamAsInt32("_output_time"), //	[0x07]	Время работы исполнит. устройства (мс)
				(byte)reader.Number, //	[0x08]	Номер считывателя
				0x02, // [0x09]	Проигрывание мелодии - при предоставлении доступа
				(byte)reader.Parameters.GetParamAsInt32("_output_time"), // 	[0x0A]	Время звуковой индикации
				0x01, //	[0x0B]	Индикация доступа на считывателе
				reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)0x01 : (byte)0x00, //	[0x0C]	Зуммер переключателя
				reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)0x01 : (byte)0x00, //	[0x0D]	Зуммер считывателя
				0x01, //	[0x0E]	Отправлять список выбора на БЭ при запросе PIN-кода
				reader.Parameters.GetParamAsBool("_enable_pass_wait") ? userAuthenticatedNumber : (byte)0x00, //	[0x0F]	КЗ:тип клиента
				(byte)reader.Parameters.GetParamAsInt32("_wait_for_pass"), //	[0x10]	КЗ:ожидание карты или PIN-кода
				(byte)reader.Parameters.GetParamAsInt32("_access_without_pass"), //	[0x11]	КЗ:общее время доступа
				(byte)reader.Parameters.GetParamAsInt32("_output_time"), //	[0x12]	КЗ:время открытия замка
				accInEvent //	[0x13]	Доступ в сторону выхода
			};
		}
	}
}
