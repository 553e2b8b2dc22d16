namespace QuadeDor {
	/// <summary>
	/// Declares no explicit values, so Unknown is 0 and is what a default UserLocation holds;
	/// adding or reordering members changes the stored numbers.
	/// </summary>
	enum UserLocation {
		Unknown,
		Outside,
		Inside,
	};

	/// <summary>
	/// Перечисление возможных результатов опроса контроллера
	/// </summary>
	enum TransportResults {
		/// <summary>
		/// Ok is 0, so a default TransportResults reads as success.
		/// </summary>
		Ok,
		Nack,
		BadCrc,
		NoEnd,
		NoStart,
		NoAnswer,
		Exception,
		BadStuff,
		NotThisAnswer,
	}

	/// <summary>
	/// Named fields of a controller's polling statistics; member order fixes each field's numeric
	/// value.
	/// </summary>
	enum PerformancePart {
/// <summary>Название контроллера
/// </summary>
		Name,
/// <summary>Количество событий, которое контроллер вычитал из журнала
/// </summary>
		EventsToRead,
/// <summary>Левая граница журнала событий
/// </summary>
		LeftBound,
/// <summary>Правая граница журнала событий
/// </summary>
		RightBound,
/// <summary>Количество событий, которые требуется обработать
/// </summary>
		ReactsToDo,
/// <summary>Количество подряд пропущенных опросов
/// </summary>
		SkipCount,
/// <summary>Момент, в который контроллер по каким-то причинам пропустил ли должен был пропустить опроос
/// </summary>
		NoPollFlag,
/// <summary>Контроллер ответил в настоящий момент
/// </summary>
		OnlineFlag,
/// <summary>Незамедлительно опросить контроллер в следующий доступный момент
/// </summary>
		PollNow,
/// <summary>Последний момент, в который контроллер выдал ответ
/// </summary>
		AnswerTime
	}
}
