using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolveTra.Fingerprints.Intellect
{
	/// <summary>
	/// Фасад для преобразования данных в интеллектовский формат хранения отпечатков
	/// </summary>
	internal static class FingerprintIntellectDataConverter
	{
		/// <summary>
		/// Null throws, while an empty string gives an empty list; malformed data gives null, which
		/// callers report as corrupt.
		/// </summary>
		public static List<FingerprintIntellectData> StringToFingerprintIntelelctDataList(String value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// если данных нет, возвращаем пустой список
			// чтобы продолжить работу
			if (String.IsNullOrEmpty(value))
				return new List<FingerprintIntellectData>();

			// если данные есть - разбираем их
			try
			{
				return JsonConvert.DeserializeObject<List<FingerprintIntellectData>>(value);
			}
			catch
			{
				// что-то пошло не так - значит данные битые - возвращаем нулл, чтобы 
				// вызывавший метод смог сообщить об этом пользователям и запретил
				// "подтверждать" данные
				return null;
			}
		}


		/// <summary>
		/// Returns null instead of throwing on a serialization failure; callers treat it as corrupt
		/// data.
		/// </summary>
		public static String FingerprintIntelelctDataListToString(List<FingerprintIntellectData> value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// разбираем данные и преобразуем их в строку
			try
			{
				return JsonConvert.SerializeObject(value);
			}
			catch
			{
				// что-то случилось нехорошее...
				return null;
			}
		}
	}
}
