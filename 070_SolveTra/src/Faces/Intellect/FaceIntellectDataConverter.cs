using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolveTra.Faces.Intellect
{
	/// <summary>
	/// Фасад для преобразования данных в интеллектовский формат хранения лиц
	/// </summary>
	internal static class FaceIntellectDataConverter
	{
		/// <summary>
		/// Null throws, an empty string gives an empty list, and malformed data gives null for the
		/// caller to report.
		/// </summary>
		public static List<FaceIntellectData> StringToIntellectFaceList(String value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// если данных нет, возвращаем пустой список
			// чтобы продолжить работу
			if (String.IsNullOrEmpty(value))
				return new List<FaceIntellectData>();

			// если данные есть - разбираем их
			try
			{
				return JsonConvert.DeserializeObject<List<FaceIntellectData>>(value);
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
		/// Returns null rather than throwing on failure; the caller then clears the face keys.
		/// </summary>
		public static String IntellectFaceListToString(List<FaceIntellectData> value)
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
