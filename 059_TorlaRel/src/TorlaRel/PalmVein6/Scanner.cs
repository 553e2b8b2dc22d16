using System;
using TorlaRel.Interop.PalmVein6;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;
using ExtensionLib.Properties;

namespace TorlaRel.PalmVein6
{
	/// <summary>
	/// Сканер вен ладони
	/// </summary>
	/// <remarks>
	/// Нельзя создавать напрямую. Сканеры можно получить с помощью методов службы.
	/// </remarks>
	public class Scanner : IDisposable
	{
		/// <summary>
		/// Хэндл сканера
		/// </summary>
		protected IntPtr _hscanner;
		
		/// <summary>
		/// Ширина изображения, получаемого со сканера (определятеся при создании)
		/// </summary>
		int _image_width;
		
		/// <summary>
		/// Высота изображения, получаемого со сканера (определятеся при создании)
		/// </summary>
		int _image_height;

		/// <summary>
		/// Информация о сканере
		/// </summary>
		DeviceInfo _info;

		//
		// Thread variables
		//
		Thread _enroll_thread;

		/// <summary>
		/// Callback для обработлки приходящих изображений
		/// </summary>
		SdkWrapper.torlarelsdk6_image_callback_func _image_callback;

		/// <summary>
		/// Callback для обработки сообщений о сйстеме
		/// </summary>
		SdkWrapper.torlarelsdk6_state_callback_func _state_callback;

		/// <summary>
		/// Callback для обработки сообщения о качестве 
		/// </summary>
		SdkWrapper.torlarelsdk6_quality_callback_func _quality_callback;

		
		/// <summary>
		/// Был ли освобожден ресурс
		/// </summary>
		bool IsDisposed { get; set; }

		/// <summary>
		/// Поток функции записи.
		/// </summary>
		void EnrollThreadProc()
		{
			// The enroll call blocks this thread until it finishes or is cancelled. The result and
			// the list are both passed on, so handlers get the list even when the result is not
			// zero, and it can be empty.
			List<Tuple<int, byte[]>> templates = new List<Tuple<int, byte[]>>();

			// EnrollCount is read once, when the thread starts. Changing it later does not affect
			// the enrollment that is already running.
			int result = SdkWrapper.enroll(_hscanner, ref templates, this.EnrollCount);

			// This event is raised on EnrollThread, not on the UI thread. Windows Forms handlers
			// must marshal back to the UI themselves.
			OnEnrollEvent(new EnrollEventArgs(result, templates));
		}

		/// <summary>
		/// Событие, возникающее при получении состояния сканера
		/// </summary>
		public event EventHandler<StateEventArgs> StateEvent;

		/// <summary>
		/// Событие, возникающее при получении считанного изображения
		/// </summary>
		/// <remarks>
		/// Забирайте изображения быстрее, задерживая событие, вы не повлияете на процесс считывания.
		/// </remarks>
		public event EventHandler<ImageEventArgs> ImageEvent;

		/// <summary>
		/// События, возникающее при завершении записи 
		/// </summary>
		public event EventHandler<EnrollEventArgs> EnrollEvent;

		/// <summary>
		/// Событие, возникающее при изменении качества
		/// </summary>
		public event EventHandler<QualityEventArgs> QualityEvent;

		protected virtual void OnStateEvent(StateEventArgs e)
		{
			// The delegate is copied to a local so that an unsubscribe between the null check and
			// the call cannot cause a null dereference.
			EventHandler<StateEventArgs> handler = StateEvent;
			if (handler != null) handler(this, e);
		}

		protected virtual void OnImageEvent(ImageEventArgs e)
		{
			EventHandler<ImageEventArgs> handler = ImageEvent;
			if (handler != null) handler(this, e);
		}

		protected virtual void OnEnrollEvent(EnrollEventArgs e)
		{
			EventHandler<EnrollEventArgs> handler = EnrollEvent;
			if (handler != null) handler(this, e);
		}

		protected virtual void OnQualityEvent(QualityEventArgs e)
		{
			EventHandler<QualityEventArgs> handler = QualityEvent;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Callback-ф-ция, вызывается драйвером при получении сообщения о сйстеме
		/// </summary>
		void state_callback(IntPtr ctx, uint message)
		{
			// The driver's uint code is cast to int so it matches Messages and StateToString.
			OnStateEvent(new StateEventArgs((int)message));
		}

		/// <summary>
		/// Подает короткий звуковой сигнал
		/// </summary>
		public void WriteIOCaptured() 
		{
			var io = new SdkWrapper.IOConfigSet();
			// Only the beeper is set, as one pulse with period 10. The LEDs keep the struct's
			// default values.
			io.beeper.level = 1;
			io.beeper.period = 10;
			io.beeper.cnt = 1;

			// A failure does not throw. The driver code is kept in LastError.
			this.LastError = SdkWrapper.pvsdk6_scanner_write_io(_hscanner, ref io);
			Console.WriteLine("WriteIOCaptured: res = {0}", LastError);
		}

		/// <summary>
		/// Подсвечивает устройство зеленым
		/// </summary>
		public void WriteIOGood()
		{
			var io = new SdkWrapper.IOConfigSet();
			io.beeper.level = 1;
			io.beeper.period = 300;
			io.beeper.cnt = 1;

			io.green_led.level = 1;
			io.green_led.period = 750;
			io.green_led.cnt = 1;

			this.LastError = SdkWrapper.pvsdk6_scanner_write_io(_hscanner, ref io);
			Console.WriteLine("WriteIOGood: res = {0}", LastError);
		}

		/// <summary>
		/// Подсвечивает устройство красным
		/// </summary>
		public void WriteIOBad()
		{
			var io = new SdkWrapper.IOConfigSet();
			io.beeper.level = 1;
			io.beeper.period = 100;
			io.beeper.cnt = 2;

			io.red_led.level = 1;
			io.red_led.period = 750;
			io.red_led.cnt = 1;

			this.LastError = SdkWrapper.pvsdk6_scanner_write_io(_hscanner, ref io);
			Console.WriteLine("WriteIOBad: res = {0}", LastError);
		}

		/// <summary>
		/// Callback-ф-ция, вызывается драйвером, когда подготовлено новое изображение
		/// </summary>
		void image_callback(IntPtr ctx, IntPtr ptr, uint length)
		{
			// A null or empty buffer from the driver is dropped, and no ImageEvent is raised.
			if (ptr == IntPtr.Zero || length == 0) return;

			// The pixels are copied into a managed array, so handlers hold their own data rather
			// than the driver's pointer.
			byte[] bytes = new byte[length];
			Marshal.Copy(ptr, bytes, 0, bytes.Length);

			// Width and height were read once in Init, and every image is reported with those
			// sizes.
			OnImageEvent(new ImageEventArgs(_image_width, _image_height, bytes));
		}

		/// <summary>
		/// Callback-ф-ция, вызывается драйвером, когда качество изображения изменяется 
		/// </summary>
		void quality_callback(IntPtr ctx, int quality)
		{
			OnQualityEvent(new QualityEventArgs(quality));
		}

		/// <summary>
		/// Создает новый объект
		/// </summary>
		/// <remarks>
		/// Нельзя создавать напрямую. Сканеры можно получить с помощью метода CreateScanner.
		/// </remarks>
		public Scanner(IntPtr hscanner, DeviceInfo dev_info)
		{
			_hscanner = hscanner;
			_info = dev_info;
			Init();
		}

		/// <summary>
		/// Информация об этом экземпляре сканера
		/// </summary>
		public DeviceInfo Info { get { return _info; } }

		~Scanner()
		{
		}

		/// <summary>
		/// The device is closed before the handle is freed, because Close still calls the driver
		/// with that handle.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed) return;

			if (IsScanning)
				Cancel();

			if (IsOpened)
				Close();

			SdkWrapper.pvsdk6_scanner_free(_hscanner);
			IsDisposed = true;
		}

		private void Init()
		{
			// The delegates are kept in fields so they live as long as this object. The driver
			// holds only native function pointers, and a delegate reachable from nowhere else
			// could be collected while the driver still calls it.
			this._image_callback = image_callback;
			this._state_callback = state_callback;
			this._quality_callback = quality_callback;
			this._image_width = SdkWrapper.pvsdk6_scanner_image_width(_hscanner);
			this._image_height = SdkWrapper.pvsdk6_scanner_image_height(_hscanner);
			this.IsOpened = false;

			// The context is IntPtr.Zero. Each callback is an instance delegate bound to this
			// Scanner, so no context is needed to find it.
			SdkWrapper.pvsdk6_scanner_set_state_callback(_hscanner, IntPtr.Zero, _state_callback);
			SdkWrapper.pvsdk6_scanner_set_image_callback(_hscanner, IntPtr.Zero, _image_callback);
			SdkWrapper.pvsdk6_scanner_set_quality_callback(_hscanner, IntPtr.Zero, _quality_callback);
			
			Console.WriteLine("Init: scanner {0} - set callbacks", ToString());
		}

		/// <summary>
		/// Открывает сканер
		/// </summary>
		/// <returns>
		/// True - если успешно, иначе - false
		/// </returns>
		public bool Open()
		{
			if (IsDisposed) throw new ObjectDisposedException("Cannot access a disposed object");
			if (IsOpened) return true;

			int result = -1;

			// check if device is already Opened
			SdkWrapper.pvsdk6_scanner_is_open(_hscanner, out result);

			Console.WriteLine("Open: scanner {0} was{1} opened", ToString(), result == 1 ? "" : " not");

			if (result == 1) 
			{
				IsOpened = true;
			}
			else
			{
				// open device
				LastError = SdkWrapper.pvsdk6_scanner_open(_hscanner);

				// The scanner counts as open only when the open call returns 0.
				IsOpened = LastError == 0;

				Console.WriteLine("Open: scanner {0} is{1} opened", ToString(), IsOpened ? "" : " not");
			}

			return IsOpened;
		}

		/// <summary>
		/// Возвращает значение, показывающее, выполняет ли сканер сканирование.
		/// </summary>
		public bool IsScanning
		{
			// This stays true while EnrollEvent handlers run, because the event is raised on the
			// enroll thread before that thread ends.
			get { return _enroll_thread != null && _enroll_thread.IsAlive; }
		}

		/// <summary>
		/// Устанавливает минимальное качество вены
		/// </summary>
		/// <param name="quality">Качество (0 – 100)</param>
		/// <returns>
		/// Результат выполнения
		/// </returns>
		public bool SetMinQuality(int quality)
		{
			if (IsDisposed) throw new ObjectDisposedException("Cannot access a disposed object");

			// An out-of-range value, such as 101 or -1, returns false with LastError -1 and never
			// reaches the driver.
			LastError = -1;
			if (quality < 0 || quality > MAX_QUALITY) return false;

			LastError = SdkWrapper.pvsdk6_scanner_set_enroll_min_quality(_hscanner, quality);

			return LastError == 0;
		}

		/// <summary>
		/// Устанавливает антифальшивый режим
		/// </summary>
		/// <param name="enabled">True - вкл., False - выкл. </param>
		public bool SetAntifakeEnabled(bool enabled)
		{
			if (IsDisposed) throw new ObjectDisposedException("Cannot access a disposed object");

			LastError = SdkWrapper.pvsdk6_scanner_set_use_sw_antifake(
				_hscanner, 
				enabled ? 1 : 0);

			return LastError == 0;
		}

		/// <summary>
		/// Начать запись изображения.
		/// </summary>
		/// <returns></returns>
		public bool StartEnroll()
		{
			if (IsDisposed) throw new ObjectDisposedException("Cannot access a disposed object");
			if (!IsOpened) return false;

			// A second call during a running enrollment returns true and starts no new thread, so
			// only one enrollment runs at a time.
			if (IsScanning) return true;

			_enroll_thread = new Thread(EnrollThreadProc);
			_enroll_thread.Name = "EnrollThread"; 
			_enroll_thread.Start();

			return true;
		}

		/// <summary>
		/// Отменить текущую операцию сканирования
		/// </summary>
		public void Cancel()
		{
			const int WAIT_CANCEL_DURATION = 3000;
			
			if (IsDisposed) throw new ObjectDisposedException("Cannot access a disposed object");

			// Cancel is sent to the driver first so that the blocked enroll call can return. The
			// thread then gets up to 3000 ms to end before it is aborted.
			SdkWrapper.pvsdk6_scanner_cancel(_hscanner);

            if (IsScanning && !_enroll_thread.Join(WAIT_CANCEL_DURATION))
                _enroll_thread.Abort();
		}

		/// <summary>
		/// Последняя ошибка
		/// </summary>
		public int LastError { get; private set; }

		/// <summary>
		/// Признак, указывающий, открыт ли сканер
		/// </summary>
		public bool IsOpened { get; private set; }

		public int EnrollCount { get; set; }

		/// <summary>
		/// This maps driver state codes to display text. All pitch, roll, yaw, round and less-info
		/// hints share one resource. Three codes return fixed English text, and unknown codes
		/// return an empty string.
		/// </summary>
		public static string StateToString(int msg) 
		{
			switch ((Messages)msg)
			{
				case Messages.Unknown:				return Resources.INFO0000;
				case Messages.NoHands:				return Resources.INFO1000;
				case Messages.DontMove:				return Resources.INFO1002;
				case Messages.PalmMoveRight:		return Resources.INFO1004;
				case Messages.PalmMoveLeft:			return Resources.INFO1005;
				case Messages.PalmMoveDown:			return Resources.INFO1006;
				case Messages.PalmMoveUp:			return Resources.INFO1007;
				case Messages.PalmMoveFar:			return Resources.INFO1008;
				case Messages.PalmMoveNear:			return Resources.INFO1009;
				case Messages.Capturing:			return Resources.INFO100A;
				case Messages.LessInfo:				return Resources.INFO1003;
				case Messages.PalmRound:       		return Resources.INFO1003;
				case Messages.PalmPitchUp:       	return Resources.INFO1003;
				case Messages.PalmPitchDown:      	return Resources.INFO1003;
				case Messages.PalmRollLeft:      	return Resources.INFO1003;
				case Messages.PalmRollRight:      	return Resources.INFO1003;
				case Messages.PalmYawRight:      	return Resources.INFO1003;
				case Messages.PalmYawLeft:      	return Resources.INFO1003;
				case Messages.Finished:				return Resources.INFO1013;
				case Messages.EnrollError:			return Resources.INFO1014;
				case Messages.SenseError:			return Resources.INFO1014;
				case Messages.MatchError:			return Resources.INFO1016;
				case Messages.EnrollCancelled:		return Resources.INFO1017;
				case Messages.SenseCancelled:		return Resources.INFO1018;
				case Messages.MatchCancelled:		return Resources.INFO1019;
				case Messages.CaptureError:			return Resources.INFO1014;
				case Messages.CaptureCancelled:		return Resources.INFO101B;
				case Messages.PhaseEnd:				return Resources.INFO100A;
				case Messages.PalmMoveUpLeft:		return Resources.INFO101C;
				case Messages.PalmMoveUpRight:		return Resources.INFO101D;
				case Messages.PalmMoveDownLeft:		return Resources.INFO101E;
				case Messages.PalmMoveDownRight:	return Resources.INFO101F;
				case Messages.PalmThumbConnected:	return "Thumb is too close to the palm";
				case Messages.PalmTurn:				return "Spread your fingers";
				case Messages.LowQuality:			return Resources.INFO1022;
				case Messages.UnsetYourHand:		return Resources.INFO1023;
				case Messages.Captured:				return "Image captured";
				default:							return string.Empty;
			}
		}

		const int MAX_QUALITY = 100;

		/// <summary>
		/// Закрывает сканер
		/// </summary>
		/// <returns>
		///  True - если успешно, иначе - false 
		/// </returns>
		public bool Close()
		{
			int result = -1;

			SdkWrapper.pvsdk6_scanner_is_open(_hscanner, out result);

			Console.WriteLine("Close: scanner {0} was{1} opened", ToString(), result == 1 ? "" : " not");

			// Close is called only when the driver reports the device as open. Otherwise LastError
			// keeps its earlier value, and that value decides the return.
			if (result == 1) LastError = SdkWrapper.pvsdk6_scanner_close(_hscanner);

			// IsOpened is cleared even when the close call fails.
			IsOpened = false;

			return LastError == 0;
		}
	}
}
