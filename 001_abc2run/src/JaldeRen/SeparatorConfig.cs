namespace JaldeRen
{
    /// <summary>
    /// Control characters are used as delimiters so they do not clash with printable text in
    /// values.
    /// </summary>
    internal static class SeparatorConfig
	{
		//Используется в объединении строк элементов таблицы доступа
		internal static readonly char CII_TYPE_DELIM = (char)0x01;
		//Используется в объединении названий параметров и их значений
		internal static readonly char CII_PARAM_NAME_DELIM = (char)0x02;
		//Используется в объединении названий параметров
		internal static readonly char CII_PARAM_NAMES_DELIM = (char)0x03;
		//Используется в объединении параметров
		internal static readonly char CII_PARAM_DELIM = (char)0x04;
		//Используется в объединении метаитемов
		internal static readonly char CII_INSTANCE_DELIM = (char)0x05;

		//Разделитель внутри одного элемента конфигурации
		internal static readonly char SEPARATOR1 = (char)0x01;
		//Разделитель между элементами конфигурации
		internal static readonly char SEPARATOR2 = (char)0x02;
		//Разделитель между конфигурациями
		internal static readonly char SEPARATOR3 = (char)0x03;
	}
}
