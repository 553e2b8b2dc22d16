using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DRAREREX.Misc;
using Microsoft.Win32;
using QuadeDor.StorageObjects;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor
{
	/// <summary>
	/// Предоставляет объект доступа к пользовательским настройкам в реестре.
	/// </summary>
	internal class RegistryGUIHelper
	{
		#region Синглтон
		/// <summary>
		/// Возвращает объект для работы с данными в реестре. Объект должен быть создан предварительно с помощью <see cref="Initialize(string,System.Guid)"/>.
		/// </summary>
		/// <returns>Синглтон данного класса.</returns>
		/// <exception cref="System.InvalidOperationException">Объект не был создан предварительно.</exception>
		internal static RegistryGUIHelper Get()
		{
			// Initialize must run before any call here, otherwise this throws.
			if (_instance == null)
				throw new InvalidOperationException("RegHelper has not been initialized!");
			return _instance;
		}

		/// <summary>
		/// Создаёт объект для работы с данными в реестре с ключом для указанной конфигурации, относящихся к оператору.
		/// </summary>
		/// <param name="managerId">GUID диспетчера доступа, для которого необходимо загрузить настройки.</param>
		/// <param name="operatorGuid">GUID оператора, для которого мы загружаем настройки.</param>
		internal static void Initialize(string managerId, Guid operatorGuid)
		{
			// Calling again replaces the instance, so later Get calls work with the new operator's
			// key.
			_instance = new RegistryGUIHelper(managerId, operatorGuid);
		}

		private RegistryGUIHelper(string managerId, Guid operatorGuid)
		{
			_operatorGuid = operatorGuid;
			_subkey = null;
			// With no manager id _subkey stays null: every per-operator getter then returns its
			// default and every setter does nothing.
			if (string.IsNullOrEmpty(managerId))
				return;
			// Settings live under the current user, split by manager id and operator GUID, so two
			// operators sharing one Windows account keep separate settings.
			string keyString = string.Format(@"{0}\Account Manager ({1})\{2}", DRAREREXRegInfo.DRAREREXRegKey, managerId, _operatorGuid);

			try
			{
				// Opened writable because the setters write through this same key; created when it
				// does not exist yet.
				_subkey = Registry.CurrentUser.OpenSubKey(keyString, true);
				if (_subkey == null)
					_subkey = Registry.CurrentUser.CreateSubKey(keyString);
			}
			catch
			{
				//какая-то ошибка с правами доступа или ещё что-то странное -- не наш случай
			}
		}
		#endregion

		#region Строковые параметры личного реестра, обеспечивающие локализацию неизвестных сторон продукта.
		/// <summary>
		/// Возвращает идентификатор инсталляции для проектов, занесённый в реестр по указанному пути.
		/// В случае, если путь не существует, или в нем не занесен никакой идентификатор, возвращает пустую строку.
		/// </summary>
		/// <param name="path">Путь, по которому нужно искать старый или новый идентификатор инсталляции.</param>
		internal static string GetRecognitionCustomerProjectId(string path)
		{
			// Reads the local machine hive; unlike the per-operator methods, registry exceptions
			// here reach the caller.
			var subKey = Registry.LocalMachine.OpenSubKey(path);
			if (subKey == null)
				return string.Empty;
			// A value of any registry type is returned through ToString.
			object value = subKey.GetValue("License");
			if (value != null)
			    return value.ToString();
			return string.Empty;
		}
		#endregion

		#region Опции запоминания представлений панели управления
		/// <summary>
		/// Возвращает <c>true</c>, если редактирование должно завершаться нажатием на Enter.
		/// </summary>
		internal bool GetApplyOnEnterOption()
		{
			int result;

			// The application setting overrides the per-operator registry value.
			if (Properties.Settings.Default.ApplyOnEnterAlways)
				return true;

			if (_subkey != null)
			{
				var value = _subkey.GetValue("ApplyOnEnter");
				// Only a string value holding an integer counts: positive means on; zero,
				// negative, or a DWORD value mean off.
				if (value != null && value is string && int.TryParse(value as string, out result))
					return result > 0;
			}
			return false;
		}

		private string getStringParameter(string paramName)
		{
			if (_subkey != null)
			{
				// A non-string value reads as empty, the same as a missing one.
				var value = _subkey.GetValue(paramName);
				if (value != null && value is string)
					return value as string;
			}
			return string.Empty;
		}

		private void setStringParameter(string paramName, string paramValue)
		{
			// Values are written as strings, which is what getStringParameter expects when reading
			// back.
			if (_subkey != null)
				_subkey.SetValue(paramName, paramValue);
		}

		/// <summary>
		/// Считывает из реестра последний шаблон печати.
		/// </summary>
		/// <returns>Последний сохранённый шаблон печати.</returns>
		/// <param name="isBack">Если true, то берётся шаблон печати изнаночной стороны, иначе - лицевой.</param>
		internal string GetLastPrintTemplate(bool isBack)
		{
			return getStringParameter(isBack ? "PrintBackTemplate" : "PrintTemplate");
		}

		/// <summary>
		/// Заносит в реестр последний шаблон печати.
		/// </summary>
		/// <param name="isBack">Если true, то передаётся шаблон печати изнаночной стороны, иначе - лицевой.</param>
		/// <param name="template">Последний использованный шаблон печати.</param>
		internal void SetLastPrintTemplate(bool isBack, string template)
		{
			setStringParameter(isBack ? "PrintBackTemplate" : "PrintTemplate", template);
		}

		/// <summary>
		/// Считывает из реестра последние использованные кнопки и диспетчеры расширений.
		/// </summary>
		/// <returns>Последние сохранённые кнопки расширений.</returns>
		internal IEnumerable<Tuple<Guid, Guid>> GetExtensionButtons()
		{
			// Stored as "manager,button;manager,button". Pairs with a wrong part count, unparsable
			// or empty GUIDs are skipped silently. The registry is read when the sequence is
			// enumerated, not when this is called.
			foreach (string item in getStringParameter("ExtensionButtons").Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] itemGuids = item.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
				if (itemGuids.Length == 2)
				{
					Guid managerGuid, buttonGuid;

					if (Guid.TryParse(itemGuids[0], out managerGuid) && managerGuid != Guid.Empty
						&& Guid.TryParse(itemGuids[1], out buttonGuid) && buttonGuid != Guid.Empty)
					{
						yield return Tuple.Create(managerGuid, buttonGuid);
					}
				}
			}
		}

		/// <summary>
		/// Заносит в реестр последние использованные кнопки и диспетчеры расширений.
		/// </summary>
		/// <param name="guids">Последние использованные кнопки и их диспетчеры расширений.</param>
		internal void SetExtensionButtons(IEnumerable<Tuple<Guid, Guid>> guids)
		{
			// An empty sequence writes an empty string, which reads back as no buttons.
			setStringParameter("ExtensionButtons", string.Join(";", guids.Select((g) => string.Format("{0},{1}", g.Item1, g.Item2))));
		}

		/// <summary>
		/// Получить строковое представление GUID считывателя карт, запомненного в реестре.
		/// </summary>
		internal string GetLastCardReaderStrGuid()
		{
			return getStringParameter("CardReader");
		}

		/// <summary>
		/// Записать строковое представление GUID считывателя карт в реестр.
		/// </summary>
		/// <param name="readerGuid">GUID выбранного считывателя карт.</param>
		internal void SetLastCardReaderStrGuid(string readerGuid)
		{
			setStringParameter("CardReader", readerGuid);
		}

		/// <summary>
		/// Получить диспетчера карт, использованного при последней операции с картами управления.
		/// </summary>
		/// <returns>Диспетчер карт и соответствующий ему счиьтыватель.</returns>
		internal Tuple<Guid, string> GetLastCardManager()
		{
			// Stored as "guid;name". A name containing ';' splits into more than two parts and the
			// whole entry reads back as null.
			string parameters = getStringParameter("CardManager");
			if (string.IsNullOrEmpty(parameters))
				return null;

			string[] guidAndName = parameters.Split(new[] {';'});
			Guid readerGuid;
			if (guidAndName.Length == 2 && !string.IsNullOrEmpty(guidAndName[1])
			    && Guid.TryParse(guidAndName[0], out readerGuid) && readerGuid != Guid.Empty)
			{
				return Tuple.Create(readerGuid, guidAndName[1]);
			}
			return null;
		}

		/// <summary>
		/// Сохранить диспетчера карт последней операции с картами управления.
		/// </summary>
		/// <param name="readerGuid">Guid считывателя.</param>
		/// <param name="managerName">Название диспетчера карт.</param>
		internal void SetLastCardManager(Guid readerGuid, string managerName)
		{
			setStringParameter("CardManager", string.Format("{0};{1}", readerGuid, managerName));
		}

		/// <summary>
		/// Получить строку с guid карты картостроителя отсканированного. Например в Scanify
		/// </summary>
		internal string GetLastScanifyScheme()
		{
			return getStringParameter("ScanifyScheme");
		}

		internal void SetLastScanifyScheme(string scheme)
		{
			setStringParameter("ScanifyScheme", scheme);
		}

		/// <summary>
		/// Возвращает идентификатор камеры, запомненный в реестре для получения фотографий лиц.
		/// </summary>
		internal int GetLastCamForPhoto()
		{
			int result;

			// A missing or non-numeric value gives 0, which cannot be told apart from a stored
			// camera id 0.
			if (!int.TryParse(getStringParameter("CamPhoto"), out result))
				result = 0;
			return result;
		}

		/// <summary>
		/// Сохраняет в реестре информацию о последнем идентификаторе камеры для получения фотографий лиц.
		/// </summary>
		/// <param name="camCoreId">Id камеры.</param>
		internal void SetLastCamForPhoto(int camCoreId)
		{
			setStringParameter("CamPhoto", camCoreId.ToString());
		}

		/// <summary>
		/// Возвращает название последнего принтера, выбранного для печати карт.
		/// </summary>
		internal string GetLastUsedPrinter()
		{
			return getStringParameter("CardPrinter");
		}

		/// <summary>
		/// Сохраняет в реестр информацию о последнем принтере, выбранном для печати карт.
		/// </summary>
		/// <param name="printer">Название принтера.</param>
		internal void SetLastUsedPrinter(string printer)
		{
			setStringParameter("CardPrinter", printer);
		}

		/// <summary>
		/// Возвращает название последнего использованного для распознавания сканера.
		/// </summary>
		internal string GetLastUsedScanner()
		{
			return getStringParameter("RecogScanner");
		}

		/// <summary>
		/// Сохраняет в реестр информацию о последнем использованном для распознавания сканере.
		/// </summary>
		/// <param name="scanner">Название сканера.</param>
		internal void SetLastUsedScanner(string scanner)
		{
			setStringParameter("RecogScanner", scanner);
		}

		/// <summary>
		/// Возвращает последнее использованное значение рамки.
		/// </summary>
		internal string GetLastCropFrame()
		{
			return getStringParameter("CropFrame");
		}

		/// <summary>
		/// Сохраняет в реестр последнее использованное значение рамки
		/// </summary>
		/// <param name="frame">значение рамки</param>
		internal void SetLastCropFrame(string frame)
		{
			setStringParameter("CropFrame", frame);
		}

		/// <summary>
		/// Возвращает идентификатор драйвера, специфичные параметры последнего соединения с ним.
		/// </summary>
		internal byte[] GetLastUsedDriverSpecific()
		{
			string driverSpec = getStringParameter("DriverSpecific");

			if (string.IsNullOrWhiteSpace(driverSpec))
				return null;

			try
			{
				// Stored as base64; corrupt text returns null, just like a missing value.
				return Convert.FromBase64String(driverSpec);
			}
			catch
			{
				//плохие данные - молча забиваем
				return null;
			}
		}

		/// <summary>
		/// Сохраняет в реестре используемый драйвера, специфичные параметры соединения.
		/// </summary>
		internal void SetLastUsedDriverSpecific(byte[] driverSpecific)
		{
			// A null or empty array is stored as an empty string, which reads back as null.
			setStringParameter("DriverSpecific",
				driverSpecific != null && driverSpecific.Length > 0 ? Convert.ToBase64String(driverSpecific) : string.Empty);
		}

		/// <summary>
		/// Индекс выделенного угла поворота изображения при распознавании.
		/// </summary>
		internal int GetCmbIndexRotateAngle()
		{
			int firstCmbIndex;

			// A missing or non-numeric value gives index 0.
			if (int.TryParse(getStringParameter("RotateAngle"), out firstCmbIndex))
				return firstCmbIndex;
			return 0;
		}

		/// <summary>
		/// Сохраняет в реестре выделенный угол поворота изображения при распознавании.
		/// </summary>
		internal void SetCmbIndexRotateAngle(int angle)
		{
			setStringParameter("RotateAngle", angle.ToString());
		}

		/// <summary>
		/// Возвращает true, если выбрана опция "двухстороннего сканирования".
		/// </summary>
		internal bool GetForcedDuplex()
		{
			// Only the exact string "1" counts as on.
			return getStringParameter("ForcedDuplex") == "1";
		}

		/// <summary>
		/// Сохраняет в реестре значение "выбрана опция двухстороннего сканирования".
		/// </summary>
		/// <param name="isForced">Выбрана ли двухсторонняя обработка.</param>
		internal void SetForcedDuplex(bool isForced)
		{
			setStringParameter("ForcedDuplex", isForced ? "1" : "0");
		}

		/// <summary>
		/// Получить настройки отображения основной формы из реестра.
		/// </summary>
		/// <returns>Настройки отображения или <c>null</c>, если настройки некорректны или не были сохранены в реестре.</returns>
		internal MainFormParams GetMainFormParameters()
		{
			if (_subkey != null)
			{
				
				MainFormParams result;
				var value = _subkey.GetValue("GUISettings");
				if (value != null && value is string && MainFormParams.TryParse(value as string, out result))
					return result;
			}
			return null;
		}

		/// <summary>
		/// Сохранить настройки отображения главной формы в реестр.
		/// </summary>
		/// <param name="prms">Настройки отображения.</param>
		internal void SetMainFormParameters(MainFormParams prms)
		{
			if (_subkey != null)
				_subkey.SetValue("GUISettings", prms.ToString());
		}

		/// <summary>
		/// Сохраняет в реестре GUI параметры представления.
		/// </summary>
		/// <param name="viewGuid">GUID панели управления.</param>
		/// <param name="prms">Сохраняемые параметры.</param>
		internal void SetViewParameters(Guid viewGuid, ViewGUIParamsBase prms)
		{
			if (_subkey != null)
			{
				// A null prms removes the view's stored value instead of writing one.
				if (prms != null)
					_subkey.SetValue(viewGuid.ToString(), prms.ToString());
				else
					_subkey.DeleteValue(viewGuid.ToString(), false);
			}
		}

		/// <summary>
		/// Считывает из реестра параметры представлений и колонки, сохранённые для типов подразделений.
		/// </summary>
		/// <param name="expectedGuid">Текущий диспетчер карт - единожды проинициализированное GUID соединение.</param>
		/// <param name="allCustomDescriptors">Дескрипторы ДБДП.</param>
		/// <param name="viewToParams">Настройки отображения каждого из представлений.</param>
		/// <param name="depTypeToColumns">Список колонок, соответствующих типу подразделения.</param>
		/// <returns>true, если раздел реестра доступен, иначе false.</returns>
		/// <note>Не выбрасывает исключений.</note>
		internal bool TryUnpackVolatileData(string expectedGuid,
			IEnumerable<CustomFieldDescriptor> allCustomDescriptors,
			out Dictionary<Guid, ViewGUIParamsBase> viewToParams,
			out Dictionary<int, List<string>> depTypeToColumns)
		{
			// Both dictionaries are created before any exit, so they are never null, even when
			// false is returned.
			depTypeToColumns = new Dictionary<int, List<string>>();
			viewToParams = new Dictionary<Guid, ViewGUIParamsBase>();

			if (_subkey == null)
				return false;

			//данные представлений проанализируем:
			//распарсим по отдельности именованные параметры, валидируем их,
			//потом допишем данные в словарь
			//невалидные параметры на GUI -- автоматически колонки нужного типа созданы не будут,
			//фильтр представления будет сброшен
			foreach (var t in _subkey.GetValueNames().Select(name => Tuple.Create(name, _subkey.GetValue(name) as string)).Where(no => no.Item2 != null && !string.IsNullOrWhiteSpace(no.Item2)).ToList())
			{
				XElement xmlData;

				try
				{
					xmlData = XElement.Parse(t.Item2);
				}
				catch
				{
					// A value with bad XML is skipped on its own without stopping the rest.
					continue;
				}

				// The pattern is not anchored, so "DTC" followed by digits anywhere in the name
				// sends the value down the column branch.
				System.Text.RegularExpressions.Match depTypeMatch = _depTypeRegex.Match(t.Item1);
				Guid viewGuid;

				if (depTypeMatch.Success)
				{
					//для колонок нужно совпадение имени ключа и типа объекта
					int depType;

					// For example "DTC3" gives type 3. A digit run too long for int fails TryParse
					// and the entry is ignored.
					if (xmlData.Name == "DepartmentTypeColumns" && int.TryParse(depTypeMatch.Groups[DEP_TYPE_REGEX_GROUP].Value, out depType))
					{
						//в колонки, использование которых становится некорректным - в них слетает имя
						//относительно них позаботится клиент
						depTypeToColumns[depType] = xmlData.Elements("column")
							.Select(e => e.Attribute("db_name")).Where(a => a != null)
							.Select(a => a.Value).Where(cn => !string.IsNullOrWhiteSpace(cn)).ToList();
					}
				}
				else
				{
					string viewType;

					//для панелей управления нужно совпадение XML и GUIDа
					if (Guid.TryParse(t.Item1, out viewGuid) && ViewGUIParamsBase.TryGetViewType(xmlData, out viewType))
					{
						// An unknown view type name is ignored.
						switch (viewType)
						{
							case "QuadeDor.ViewGUIParamsBase":
								{
									ViewGUIParamsBase p;
									// continue and break have the same effect here, since nothing
									// follows the switch in the loop.
									if (!ViewGUIParamsBase.TryParse(t.Item2, out p))
										continue;
									viewToParams[viewGuid] = p;
									break;
								}
							case "QuadeDor.ViewGUIParamsSearchCtrl":
								{
									ViewGUIParamsSearchCtrl p;
									if (ViewGUIParamsSearchCtrl.TryParse(t.Item2, out p))
										viewToParams[viewGuid] = p;
									break;
								}
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Записывает в реестр перечень колонок ДБДП, соответствующий определённому типу подразделения.
		/// </summary>
		/// <param name="depType">Тип подразделения.</param>
		/// <param name="columns">Колнки ДБДП для отображения в таблице подразделений.</param>
		internal void SaveDepTypeColumns(int depType, IEnumerable<string> columns)
		{
			if (_subkey == null)
				return;

			var element = new XElement("DepartmentTypeColumns",
				columns.Select(c => new XElement("column", new XAttribute("db_name", c))));
			// The name must stay in step with _depTypeRegex. A negative type gives "DTC-1", which
			// the pattern does not match, so it is never read back.
			_subkey.SetValue(string.Format("DTC{0}", depType), element.ToString());
		}
		#endregion

		#region Константы, локальные данные
		private static readonly string DEP_TYPE_REGEX_GROUP = "depType";
		/// <summary>
		/// Matches names such as "DTC12" and captures the digits as the department type.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex _depTypeRegex = new System.Text.RegularExpressions.Regex(string.Format("DTC(?<{0}>\\d+)", DEP_TYPE_REGEX_GROUP));
		private static RegistryGUIHelper _instance;

		private Guid _operatorGuid;
		private RegistryKey _subkey;
		#endregion
	}
}
