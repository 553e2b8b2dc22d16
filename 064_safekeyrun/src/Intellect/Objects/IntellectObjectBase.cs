using DRAREREX.Misc;
using JaldeRen;
using safekey.run.Protocol.Impl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace safekey.run.Intellect.Objects
{
	/// <summary>
	/// Объкт, привязанный к дереву интеллектуальных агентов в интеллектуальной системе 
	/// и позволяющий работать для добавления к нему дочерних объектов
	/// </summary>
	abstract class IntellectObjectBase : TreeBase
	{
		/// <summary>
		/// последннее переданное состояние
		/// </summary>
		private string[] _state = null;

		/// <summary>
		/// Имя объекта из параметров ядра
		/// </summary>
		internal string CoreName { get { return DrarerexParams.GetParam("name"); } }



		internal IntellectObjectBase(string id, CreateChildDelegate creator) : base(id, creator, true, false) { }

		// конструктор для создания объекта в дереве
		internal IntellectObjectBase(Msg prms) : base(prms) { }

		// обработка действий в дочерних элементах перед отправкой сообщений в обертки
		protected virtual async Task OnUpdateParams(Msg oldParams, Msg newParams) { await Task.Yield(); }




		/// <summary>
		/// This is async void, so exceptions from OnUpdateParams cannot be caught by the caller.
		/// </summary>
		protected override async void onInit(Msg message)
		{
			base.onInit(message);
			await OnUpdateParams(null, message);
		}

		protected override async void onSetParams(Msg oldParams)
		{

			// Yields before the base call, so the base update runs later than the caller returns.
			await Task.Yield();
			base.onSetParams(oldParams);
			await OnUpdateParams(oldParams, DrarerexParams);
		}

		protected override void onMessage(Msg message)
		{
			base.onMessage(message);
			// выполнение команд синхронизации по имени действия сообщения
			if (message.Action == "REFRESH")
				Refresh();
		}

		/// <summary>
		/// Сбросить состояние объекта
		/// </summary>
		internal void Refresh()
		{
			// Resets this object first, then its direct children, which recurse in turn. The next
			// SendState is therefore always sent.
			OnRefresh();
			foreach (var child in FindAllChildren<IntellectObjectBase>(i => true, false))
				child.Refresh();
		}

		/// <summary>
		/// Сбросить состояние объекта
		/// </summary>
		protected virtual void OnRefresh()
		{
			_state = null;
		}

		/// <summary>
		/// Отправить состояние.
		/// Состояние не отправляется, если оно равно тому состоянию, которое уже было отправлено
		/// Для отправки состояния в обертку, то есть, для изменения картинки, состояние нужно отправлять в сообщении SET_STATE
		/// Для отправки же состояния в алгоритм, то есть для запуска действия, состояние нужно передавать в сообщении с действием state
		/// </summary>
		/// <param name="state"></param>
		protected void SendState(params string[] state)
		{
			// The array reference is kept, so a caller that changes it afterwards changes the
			// cached state.
			if (_state == null || !_state.SequenceEqual(state))
			{
				SendMessage(JaldeRen.CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state));
				_state = state;
			}
		}

		/// <summary>
		/// Forwards the log under its own type and event time on a pool thread.
		/// </summary>
		public virtual async Task ProcessLog(Log log)
		{
			var param = await OnCreateParams(log);
			await Task.Run(() => SendMessage(log.LogType, log.DateE, param));
		}

		protected Task<Dictionary<string, object>> OnCreateParams(Log log)
		{
			// param1 and person_id both carry the owner Id. Null fields become empty strings.
			return Task.FromResult(new Dictionary<string, object>()
			{
				{ "param1", log.OwnerId ?? string.Empty },
				{ "person_id", log.OwnerId ?? string.Empty },
				{ "_first_name", log.FirstName ?? string.Empty },
				{ "_mid_name", log.MidName ?? string.Empty },
				{ "_last_name", log.LastName ?? string.Empty },
				{ "_key_name", log.KeyName ?? string.Empty },
				{ "_key_id", log.KeyId ?? string.Empty }
			});
		}

		#region SendMessageAsync
		internal static Task SendMessageAsync(Msg msg)
		{
			return Task.Run(() => SendMessage(msg));
		}

		internal Task SendMessageAsync(string action, string param0 = "")
		{
			return Task.Run(() => SendMessage(action, param0));
		}

		internal Task SendMessageAsync(string action, Dictionary<string, object> parameters)
		{
			return Task.Run(() => SendMessage(action, parameters));
		}

		internal Task SendMessageAsync(string action, DateTime dateTime, string param0 = "")
		{
			return Task.Run(() => SendMessage(action, dateTime, param0));
		}

		internal Task SendMessageAsync(string action, DateTime dateTime, Dictionary<string, object> parameters)
		{
			return Task.Run(() => SendMessage(action, dateTime, parameters));
		}
		#endregion
	}
}
