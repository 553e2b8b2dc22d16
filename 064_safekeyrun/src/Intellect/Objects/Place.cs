/*
 * Represents one key place inside a block; Block.SetState calls SetState here for each place whose
 * Id matches. SetState derives a set of status flags from the reported place and sends the place
 * name as an analog parameter. Both are sent only when they differ from the last ones sent.
 * ProcessLog sends the log's own action, then forwards the log to the matching keys.
 */
using DRAREREX.Misc;
using JaldeRen;
using safekey.run.Protocol.Impl;
using safekey.run.Properties;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace safekey.run.Intellect.Objects
{
	/// <summary>
	/// Место для ключа в ячейке
	/// </summary>
	class Place : IntellectObjectBase
	{
		private KeyPlace _prevState = null;

		/// <summary>
		/// Место
		/// </summary>
		internal int Id { get { return DrarerexParams.GetParamAsInt32("_id"); } }

		internal Place(Msg prms) : base(prms) { }



		internal void SetState(KeyPlace place)
		{
			var statuses = new List<string>();
			if (!string.IsNullOrWhiteSpace(place.Id))
				statuses.Add("HOLD");
			if (!string.IsNullOrWhiteSpace(place.FixKey) && place.FixKey.ToUpper() == "YES")
				statuses.Add("FIX");
			if (place.Error != 0)
				statuses.Add("ERROR");
			// For example, a held, fixed key with no error and the sensor ON gives HOLD, FIX. The
			// same place with the sensor off gives HOLD, FIX, OFF. An empty place with the sensor
			// ON gives just ON.
			if (place.OptoSensor.ToUpper() != "ON")
				statuses.Add("OFF");
			else if (!statuses.Any())
				statuses.Add("ON");
			SendState(statuses.ToArray());
			updateAnalogParams(place);
		}



		private void updateAnalogParams(KeyPlace place)
		{
			if (_prevState != null && _prevState.Equals(place))
				return;
			Msg msg = new Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);
			// delete_previous makes this single analog parameter replace earlier ones. Its value
			// is the place name with a leading space.
			msg.SetParamInt("delete_previous", 1);
			msg.SetParamInt("ANALOG.count", 1);
			msg.SetParam(string.Format("ANALOG.name.{0}", 0), Resources.KeyMapAnalogParamKey);
			msg.SetParam(string.Format("ANALOG.value.{0}", 0), string.Format(" {0}", place.Name));
			msg.SetParam(string.Format("ANALOG.unit.{0}", 0), string.Empty);
			TreeBase.SendMessage(msg);
			_prevState = place;
		}

		/// <summary>
		/// Вызывается при смене состояния ключа в ячейке
		/// Эта реакция предназначена для привязки к ней алгоритма DRAREREX 
		/// и запуска этого алгоритма при смене состояния ключа
		/// </summary>
		/// <param name="log"></param>
		public override async Task ProcessLog(Log log)
		{
			await base.ProcessLog(log);
			// Keys are searched from the Root ancestor, so a matching key anywhere in the tree
			// gets the log, not only one under this place.
			if (!string.IsNullOrWhiteSpace(log.KeyId))
				await Task.WhenAll(GetParent<Root>().FindAllChildren<Key>(k => k.Id == log.KeyId, true).Select(k => k.ProcessLog(log)));
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();
			_prevState = null;
		}
	}
}
