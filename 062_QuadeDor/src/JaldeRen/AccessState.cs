namespace JaldeRen {
	/// <summary>
	/// Состояние доступа через точку доступа для пользователя. Результат работы алгоритма 
	/// принятия решения о пропуске/отказе в проходе
	/// </summary>
	enum AccessState {
		/// <summary>Доступ разрешен
		/// </summary>
		AccessAllowed,

		/// <summary>пользователь забблокирован
		/// </summary>
		UserBlocked,

		/// <summary>Дата еще не наступила
		/// </summary>
		DateHasNotCome,

		/// <summary>Срок действия карты истек
		/// </summary>
		CardExpired,

		/// <summary>Неверная точка доступа
		/// </summary>
		WrongAccessPoint,

		/// <summary>Сейчас не действует разрешительный режим
		/// </summary>
		WrongTimezone,

		/// <summary>У пользователя нет бессрочных уровней доступа
		/// </summary>
		NeverLevel,

		/// <summary>У пользователя неправильные уровни доступа
		/// </summary>
		WrongLevel,

		/// <summary>Само разрешение на проход сейчас не активно
		/// </summary>
		NotActive,

		/// <summary>Проход запрещен антипассбеком
		/// </summary>
		Antipassback,

		/// <summary>Today is a holiday (018)
		/// </summary>
		IsHolidayToday,
	}
}
