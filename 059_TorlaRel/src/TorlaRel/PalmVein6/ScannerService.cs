using System;
using System.Collections.Generic;
using System.Linq;
using TorlaRel.Interop.PalmVein6;

namespace TorlaRel.PalmVein6
{
	/// <summary>
	/// Сервис для работы со сканерами
	/// </summary>
	public class ScannerService : IDisposable
	{
		/// <summary>
		/// Хендл библиотеки
		/// </summary>
		IntPtr _hlib;

		/// <summary>
		/// Последний код ошибки
		/// </summary>
		public int LastError { get; set; }

		/// <summary>
		/// Путь к каталогу с исходным файлом sdkdata.bsh
		/// </summary>
		public string SdkDataPath { get; private set; }

		/// <summary>
		/// Признак, указывающий, инициализирована ли служба
		/// </summary>
		public bool IsInited { get; set; }

		/// <summary>
		/// Был ли освобожден ресурс
		/// </summary>
		bool IsDisposed { get; set; }
		
		/// <summary>
		/// Возвращает список доступных устройств
		/// </summary>
		/// <returns>
		/// Список объектов, описывающих устройства. 
		/// </returns>
		public IList<ScannerInfo> AvailableScanners()
		{
			List<DeviceInfo> tmp = new List<DeviceInfo>();
			List<ScannerInfo> ret = new List<ScannerInfo>();

			// The devices are copied only when the call returns 0. On any error the list is empty,
			// and LastError holds the code.
			LastError = SdkWrapper.get_device_list(_hlib, 
				3, 
				ref tmp);

			if(LastError == 0)
				foreach (var item in tmp)
					ret.Add(ScannerInfo.FromDeviceInfo(item));

			return ret;
		}

		/// <summary>
		/// Создает сканер, по представленной информации
		/// </summary>
		/// <param name="info">Информация об устройстве</param>
		public Scanner CreateScanner(ScannerInfo info)
		{
			IntPtr hscanner;
			DeviceInfo d_info = info.ToDeviceInfo();

			// The Scanner is built whatever the create call returns. LastError holds that result.
			LastError = SdkWrapper.pvsdk6_scanner_create(_hlib,
				d_info,
				out hscanner);

			return new Scanner(hscanner, d_info);
		}

		/// <summary>
		/// Создает новый объект
		/// </summary>
		/// <param name="sdkdata_path">Путь к каталогу с файлом sdkdata.bsh</param>
		public ScannerService(string sdkdata_path)
		{
			SdkDataPath = sdkdata_path;
			// IsInited records the init result. The other methods call the driver without checking
			// it.
			LastError = SdkWrapper.pvsdk6_init_library(out _hlib, SdkDataPath, SdkWrapper.Role.Any);
			IsInited = LastError == 0;
		}

		~ScannerService()
        {
			Dispose();
        }

		/// <summary>
		/// Устанавливает алгоритм для вычисления шаблона
		/// </summary>
		/// <param name="algo"></param>
		public bool SetExtractorAlgo(AlgoType algo) 
		{
			LastError = SdkWrapper.pvsdk6_set_extractor_algo(_hlib, (int)algo);
			return LastError == 0;
		}

		/// <summary>
		/// Получает текущий алгоритм для вычисления шаблона
		/// </summary>
		public AlgoType GetExtractorAlgo()
		{
			int algo = 0;
			LastError = SdkWrapper.pvsdk6_get_extractor_algo(_hlib, out algo);
			// The value is cast and returned even when the call fails, so check LastError.
			return (AlgoType)algo;
		}

		public void Dispose()
		{
			// _hlib is zeroed after uninit, so a second Dispose, whether explicit or from the
			// finalizer, does not release the library twice.
			if (_hlib != System.IntPtr.Zero) 
			{
				SdkWrapper.pvsdk6_uninit_library(_hlib);
				_hlib = System.IntPtr.Zero;
			}
			GC.SuppressFinalize(this);
		}
	}
}
