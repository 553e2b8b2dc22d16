/*
 * Holds two lazily created port objects, primary and backup, each wrapping one PortWorker that
 * Init opens and UnInit closes. SendPacketSyncToDevice sends one packet and waits for its answer,
 * returning null on failure; sending through an open worker marks the port normal, while a closed
 * worker or an exception marks it failed and raises PortFailOperation. PortStateChanged fires only
 * when that flag flips.
 */
using System;

namespace QuadeDor
{
	/// <summary>
	/// Класс - синглтон-реализация порта
	/// </summary>
	internal class PortSingleton
	{
		private static readonly object _locker = new object();
		private volatile static PortSingleton _primaryInstance;
		private volatile static PortSingleton _backupInstance;

		private volatile PortWorker _portWorker;

		private bool _portStateNormal;

		internal event EventHandler PortFailOperation;
		internal event EventHandler PortStateChanged;

		/// <summary>
		/// Основной порт интерфейса
		/// </summary>
		internal static PortSingleton PrimaryInstance
		{
			get
			{
				// The volatile field lets the unlocked check skip the lock once created; the
				// second check inside the lock stops two threads creating two instances.
				if (_primaryInstance == null)
				{
					lock (_locker)
					{
						if (_primaryInstance == null) { _primaryInstance = new PortSingleton(); }
					}
				}
				return _primaryInstance;
			}
		}

		/// <summary>
		///Резервный порт интерфейса
		/// </summary>
		internal static PortSingleton BackupInstance
		{
			get
			{
				if (_backupInstance == null)
				{
					lock (_locker)
					{
						if (_backupInstance == null) { _backupInstance = new PortSingleton(); }
					}
				}
				return _backupInstance;
			}
		}

		internal bool IsOpen { get { return _portWorker != null && _portWorker.IsOpened; } }

		internal bool IsPrimary { get { return this == PrimaryInstance; } }

		/// <summary>
		/// Обмен данными по порту ПК-модуль нормальный?
		/// </summary>
		internal bool PortStateNormal
		{
			get { return _portStateNormal; }
			set
			{
				if (_portStateNormal == value) { return; }
				_portStateNormal = value;
				onPortStateChanged();
			}
		}

		private PortSingleton() { }

		internal string Init(PortWorker portWorker)
		{
			// Any previous worker is closed before the new one is stored; Open's result is
			// returned as is.
			closePortWorker();
			_portWorker = portWorker;
			return _portWorker.Open();
		}

		internal void UnInit()
		{
			closePortWorker();
			_portWorker = null;
		}

		internal IntrepidPacket SendPacketSyncToDevice(IntrepidPacket packet)
		{
			try
			{
				if (_portWorker != null && !_portWorker.IsOpened) 
				{
					onPortFailOperation();
					return null;
				}
				// With no worker the call returns null without raising failure.
				if (_portWorker != null)
				{
					PortStateNormal = true;
					return _portWorker.DoPacketSync(packet);
				}
				return null;
			}
			catch (Exception)
			{
				onPortFailOperation();
				return null;
			}
		}

		private void closePortWorker()
		{
			if (_portWorker != null) { _portWorker.Close(); }
		}

		private void onPortFailOperation()
		{
			PortStateNormal = false;
			// Copying the handler first keeps a concurrent unsubscribe from nulling it between
			// check and call.
			EventHandler handler = PortFailOperation;
			if (handler != null) handler(_primaryInstance, EventArgs.Empty);
		}

		private void onPortStateChanged()
		{
			EventHandler handler = PortStateChanged;
			if (handler != null) handler(_primaryInstance, EventArgs.Empty);
		}
	}
}
