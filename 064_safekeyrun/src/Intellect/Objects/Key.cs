/*
 * Represents one key in the object tree. SetState turns a reported key state into a displayed
 * state plus owner parameters. ProcessLog turns key event logs, forwarded by places, into access
 * actions. The displayed state and the owner parameters are each sent only when they differ from
 * the last ones sent, and a refresh clears both so the next call sends again.
 */
using DRAREREX.Misc;
using JaldeRen;
using safekey.run.Protocol.Impl;
using System.Threading.Tasks;

namespace safekey.run.Intellect.Objects
{
	class Key : IntellectObjectBase
	{
		private KeyState _prevState = null;
		internal string Id { get { return DrarerexParams.GetParam("_id"); } }

		internal Key(Msg prms) : base(prms) { }

		/// <summary>
		/// Задать состояние ключа
		/// </summary>
		/// <param name="key">Состояние ключа</param>
		internal void SetState(KeyState key)
		{
			// Any state text other than the two recognized values is shown as UNKNOWN. SendState
			// drops the value if it equals the one sent last.
			var pickedState = key.State == "PICKED UP" ? "PICKUP" : key.State == "PUT BACK" ? "PUTBACK" : "UNKNOWN";
			SendState(pickedState);
			updateAnalogParams(key);
		}

		private void updateAnalogParams(KeyState key)
		{
			if (_prevState != null && _prevState.Equals(key))
				return;
			Msg msg = new Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);

			msg.SetParam("person_id", key.OwnerId);
			msg.SetParam("_first_name", key.FirstName);
			msg.SetParam("_mid_name", key.MidName);
			msg.SetParam("_last_name", key.LastName);
			TreeBase.SendMessage(msg);
			_prevState = key;
		}

		/// <summary>
		/// Вызывается при получении события.
		/// Если лог содержит сообщение о том, что ключ был изъят или возвращен, отправляется соответствующее действие
		/// </summary>
		/// <param name="log"></param>
		public override async Task ProcessLog(Log log)
		{
			var param = await OnCreateParams(log);
			switch (log.LogType)
			{
				case "KEYEVNT_0":
					await SendMessageAsync("ACCESS_IN", log.DateE, param);
					break;
				case "KEYEVNT_1":
					await SendMessageAsync("ACCESS_OUT1", log.DateE, param);
					break;
				// Other log types send nothing. base.ProcessLog is not called, so a key never
				// sends the raw log type the way the base class does.
				default:
					break;
			}
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();
			// With _prevState cleared, the next SetState sends the owner parameters again even if
			// they have not changed.
			_prevState = null;
		}
	}
}
