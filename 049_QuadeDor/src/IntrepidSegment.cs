/*
 * Turns sensor poll answers into per-cell alarm state, map-point messages and segment substates.
 * SegmentCell tracks one cell: a set bit starts an alarm and stamps its time, a bit still set
 * after four seconds becomes a long alarm, and a cleared bit leaves a remembered past alarm until
 * reset. IntrepidSegment cuts its side's bytes out of each packet, feeds the bits between its
 * bounds to the cells, sends a point message per changed cell, then picks the substates. Control
 * messages arm, disarm and clear the segment and switch an external alarm mode.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor.intrepid3_run.Properties;
using JaldeRen;

namespace QuadeDor
{
	/// <summary>
	/// Ячейка сегмента
	/// </summary>
	internal class SegmentCell
	{
		/// <summary>
		/// Time of the latest UpdatePhysicalState call; it lets that method report the move into
		/// long alarm on just the first poll after the four-second mark.
		/// </summary>
		private DateTime _lastUpdateDateTime; //момент последнего вызова обновления - обнваляем всегда, даже если тревога не подтвердилась

		/// <summary>
		/// Статус тревоги в ячейке
		/// </summary>
		internal bool PhysicalAlarm { get; private set; }

		/// <summary>
		/// Было ли состояние тревоги
		/// </summary>
		internal bool WasAlarm { get { return AlarmDateTime != null; } }

		/// <summary>
		/// Продолжается ли состояние тревоги
		/// </summary>
		internal bool LongAlarm
		{
			// Long alarm means the bit has stayed set for more than four seconds since the rising
			// edge, e.g. an alarm stamped at 10:00:00 reads long from just after 10:00:04; it is
			// computed from the clock on each read, so it can turn true between polls.
			get { return WasAlarm && PhysicalAlarm && AlarmDateTime.Value.AddSeconds(4d) < DateTime.Now; }
		}

		/// <summary>
		/// Set only on a rising edge and kept when the bit clears, so WasAlarm stays true after the
		/// alarm ends; only ResetAlarm clears it.
		/// </summary>
		internal DateTime? AlarmDateTime { get; private set; }

		//Для отладки, магическим образом появляются в окошке debug output
		public override string ToString()
		{
			return string.Format("Physical [{0}] Was [{1}], Long [{2}]", PhysicalAlarm ? "*" : "-", WasAlarm ? "*" : "-", LongAlarm ? "*" : "-");
		}

		internal string ActualPointColor
		{
			get
			{
				// The checks run long, then physical, then ended, so a long alarm shows orange
				// even though it is also physical.
				if (!WasAlarm) { throw new InvalidOperationException("Point has not corresponded color because it wasn`t in alarm!"); }
				//Продолжительная тревога (оранжевым)
				if (LongAlarm) { return "255:127:0"; }
				//Физическая тревога (красным)
				if (PhysicalAlarm) { return "255:0:0"; }
				//Тревога была, но завершилась (синим)
				return "0:0:255";
			}
		}

		internal SegmentCell()
		{
			PhysicalAlarm = false;
			AlarmDateTime = null;
			_lastUpdateDateTime = DateTime.Now;
		}

		/// <summary>
		/// Returns true when the cell should be redrawn: on a rising or falling bit, and once more
		/// on the first poll after the alarm turns long. With polls every 1.5 s and an alarm
		/// stamped at 0: polls at 1.5 and 3 return false; at 4.5 the alarm is long and stamp plus 4
		/// s is later than the previous poll at 3, so it returns true; at 6 the previous poll at
		/// 4.5 is already past the mark, so it falls through and returns false.
		/// </summary>
		internal bool UpdatePhysicalState(bool isPhisicallyAlarmed)
		{
			if(isPhisicallyAlarmed && PhysicalAlarm && LongAlarm) 
			{
				if(AlarmDateTime.Value.AddSeconds(4d) > _lastUpdateDateTime)
				{
					_lastUpdateDateTime = DateTime.Now; 
					return true;
				}
			}
			_lastUpdateDateTime = DateTime.Now;

			// An unchanged bit is no change; a falling bit keeps AlarmDateTime so the cell is
			// drawn as an ended alarm.
			if (isPhisicallyAlarmed == PhysicalAlarm) { return false; }
			if (isPhisicallyAlarmed && !PhysicalAlarm)
			{
				// Only the rising edge restarts the four-second long-alarm timer.
				AlarmDateTime = DateTime.Now;
			}
			PhysicalAlarm = isPhisicallyAlarmed;
			return true;
		}

		/// <summary>
		/// After a reset the cell reads as never alarmed and the next set bit is a fresh rising
		/// edge; _lastUpdateDateTime is left alone.
		/// </summary>
		internal void ResetAlarm()
		{
			PhysicalAlarm = false;
			AlarmDateTime = null;
		}

	}

	/// <summary>
	/// Класс - контроллер сегмента
	/// </summary>
	internal abstract class IntrepidSegment : IntrepidSubObj
	{
		/// <summary>
		/// Alarm state of an aim reported from outside by AIM_ALARM or AIM_NORM; null until the
		/// first such message, and null counts as not alarmed.
		/// </summary>
		private bool? _externalAimInAlarm = null;

		/// <summary>
		/// While _isExternalAlarmMode is on, cell alarms count as false alarms unless
		/// _externalAlarm is on; _externalAlarm changes only inside the mode and is cleared with
		/// it.
		/// </summary>
		private bool _isExternalAlarmMode = false;
		private bool _externalAlarm = false;

		/// <summary>
		/// Key is the first bit and Value the end bit, end excluded; both are absolute bit numbers
		/// within this side's data.
		/// </summary>
		protected KeyValuePair<byte, byte> _bounds;
		/// <summary>
		/// Cell idx holds bit start+idx; the array has one cell per data bit, so cells past the
		/// bound count are never updated.
		/// </summary>
		private SegmentCell[] _cells; //В порядке задействованности в соответствии с датчиком!

		private const string SIDE_A = "A";
		private const string SIDE_B = "B";
		/// <summary>
		/// Side letter chosen by the parent's Number; a Number other than 0 or 1 makes GetSide
		/// throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<byte, string> sideMap = new Dictionary<byte, string>() { { 0x0, SIDE_A }, { 0x1, SIDE_B } };

		/// <summary>
		/// Set in the constructor so the first poll recomputes and publishes substates even when no
		/// cell changed.
		/// </summary>
		private bool _forseUpdateState; //Признак необходимости обновления состояния при принятии первого поллинга

		/// <summary>
		/// SubcellLength scales a bit number into distance text; CellsDataBytesCount sets both the
		/// packet slice size and the cell count.
		/// </summary>
		protected abstract double SubcellLength { get; }

		internal abstract byte CellsDataBytesCount { get; }

		/// <summary>
		/// Empty when no aim is configured, which turns the aim check off.
		/// </summary>
		private string AimId { get { return DrarerexParams.GetParam(IntrepidParams.AIM_ID); } }

		private string GetSide
		{
			get { return sideMap[GetParent<IntrepidSubObj>().Number]; }
		}

		internal IntrepidSegment(Msg message)
			: base(message)
		{
			_forseUpdateState = true;
			_externalAimInAlarm = null;
			_isExternalAlarmMode = _externalAlarm = false;
			if (!message.ContainsParam(IntrepidParams.SEGMENT_START) ||
				!message.ContainsParam(IntrepidParams.SEGMENT_END)) { throw new ArgumentException(Resources.IncorrectSegmentBounds); }
			// false keeps resetBounds away from _cells, which is still null here.
			resetBounds(message, false);
			// After the line check one cell is created per data bit, CellsDataBytesCount << 3,
			// e.g. 18 bytes give 144 cells.
			if (!message.ContainsParam(IntrepidParams.LINE)) { throw new ArgumentException(Resources.IncorrectLineType); }

			//В порядке задействованности в соответствии с датчиком!
			_cells = Enumerable.Range(0x0, CellsDataBytesCount << 0x3).Select(c => new SegmentCell()).ToArray();
		}

		/// <summary>
		/// Clears cell state only, without sending DEL_ALL_AP or changing substates.
		/// </summary>
		protected override void onLinkOk()
		{
			//Сброс состояния всех ячеек
			resetAllCells();
		}

		/// <summary>
		/// An unarmed segment returns without publishing state; every other path ends in
		/// ComparePrevAndProcessToCore.
		/// </summary>
		protected override void processPoolEvent(IntrepidPacket pollAnswer)
		{
			//Если сегмент снят с охраны - ничего не делаем
			if (MultiState.IsUnarmed) { return; }
			
			//Если назначен извещатель сегмента И он неактивен - ничего не делаем. В противном случае - "апдейтим"
			if (CoreType == "INTREPID3_MTP_CS" && !string.IsNullOrEmpty(AimId))
			{
				// For this core type with an aim set, bits are read only while the aim is active:
				// an input among the device's children with the aim id decides by its own state,
				// otherwise the last AIM_ALARM or AIM_NORM message decides.
				var aim = GetParent<Intrepid3>().FindAllChildren<IntrepidInput>(true).FirstOrDefault(i => i.CoreId == AimId);
				//Выходим, только если внутренний извещатель не существует (то есть не находится среди реальных внутренних), И внешний (приходящий плагином) извещатель НЕ в активном состоянии 
				if ((aim == null && (_externalAimInAlarm == null || !_externalAimInAlarm.Value)) 
					//Или внутренний извещатель найден, но вообще не в активном состоянии
					|| (aim != null && !aim.isAlarmState))
				{
					// While the aim is inactive, cells keep their previous state and no points are
					// sent.
					MultiState.ComparePrevAndProcessToCore(string.Empty);
					return;
				}
			}

			var curBytes = new byte[CellsDataBytesCount];
			// Side 0 uses the first CellsDataBytesCount bytes and side 1 the next ones, e.g. bytes
			// 18 to 35 for an MTP side 1 segment. BitArray numbers bits from the low bit of byte
			// 0, so bit i is bit i % 8 of byte i / 8.
			pollAnswer.PacketUserData.CopyTo(GetParent<IntrepidSubObj>().Number == 0 ? 0 : CellsDataBytesCount, curBytes, 0, CellsDataBytesCount);
			var state = new BitArray(curBytes);
			bool bitChanged = false;
			if (_forseUpdateState)
			{
				_forseUpdateState = false;
				bitChanged = true;
			}
			// Only bits from start up to end, excluded, are read; an end beyond the bit count
			// makes state[i] throw.
			for (int i = _bounds.Key; i < _bounds.Value; i++)
			{
				int idx = i - _bounds.Key; //Согласно маппингу ячеек
				var cell = _cells[idx];
				//Для рисования точки на карте в случае нового сработавшего бита - генерируем собщение
				if (cell.UpdatePhysicalState(state[i]))
				{
					bitChanged = true;
					// The only change not sent is a cell turning long while external alarm mode is
					// on without an external alarm; rising, falling and other long transitions are
					// all drawn.
					if (!cell.LongAlarm || !_isExternalAlarmMode || _externalAlarm || !state[i])
					{
						var msg = new Msg(CoreType, CoreId, "SET_ALARM_POINT");
						//Нарисовать точку на карте - общий код для всех случаев
						msg.SetParam("side", GetSide);
						msg.SetParamInt("cell_number", i);
						msg.SetParam("color", cell.ActualPointColor);
						msg.SetParamInt("point_dist", ProtocolConsts.GetDistanceToPoint(_bounds.Key, _bounds.Value, i));
						msg.SetParamInt("all_params_to_map", 1);
						msg.SetParam("param2", msg.GetParam("point_dist"));
						msg.SetParam("param3", "1");
						//Содержимое сообщения
						string cellStateText = string.Empty;
						// A set bit in external mode without external alarm gives FALSE_ALARM with
						// empty text; otherwise long, physical, then ended alarm, where ended
						// turns the action into NORM. A changed cell that never alarmed cannot
						// arise, since a falling edge needs a rising edge that stamped
						// AlarmDateTime.
						if (_isExternalAlarmMode && !_externalAlarm && state[i]) { msg.Action = "FALSE_ALARM"; }
						else if (cell.LongAlarm) { cellStateText = Resources.CellLongAlarm; }
						else if (cell.PhysicalAlarm) { cellStateText = Resources.CellAlarm; }
						else if (cell.WasAlarm)
						{
							cellStateText = Resources.CellNorm;
							msg.Action = "NORM";
						}
						else { throw new InvalidOperationException("Cell can not be changed to nonalarm state!"); }
						// Distance uses the absolute bit number, e.g. bit 10 of an MTP segment
						// gives 10 * 2 = "20.0"; the decimal mark follows the current culture.
						string distanceText = string.Format("{0:f1}", getDistance(i));
						msg.SetParam("param0", string.Format(Resources.SegmentInfo, GetSide, i, distanceText, cellStateText));
						msg.SetParam("alarm", cell.PhysicalAlarm);
						msg.SetParam("long_alarm", cell.LongAlarm);
						msg.SetParam("was_alarm", cell.WasAlarm);
						TreeBase.SendMessage(msg); //.action - основа состояния
					}
				}
			}
			// Nothing changed: publish the unchanged substates and stop.
			if (!bitChanged)
			{
				MultiState.ComparePrevAndProcessToCore(string.Empty);
				return;
			}

			//И записываем состояние в зависимости от состояний конфигурируемых ячеек
			if (_cells.Any(c => c.PhysicalAlarm && !c.LongAlarm))
			{
				// Each branch clears all five alarm substates and sets at most one. A fresh alarm
				// (set but not yet long) outranks a long one; in external mode without external
				// alarm either becomes FalseAlarm.
				MultiState.ChangeSubState(SubStateMasks.Alarm, false);
				MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.FalseAlarm, false);
				if(_isExternalAlarmMode && !_externalAlarm) {
					MultiState.ChangeSubState(SubStateMasks.FalseAlarm, true);
				}
				else {
					MultiState.ChangeSubState(SubStateMasks.Alarm, true);
				}
			}
			else if (_cells.Any(c => c.LongAlarm))
			{
				MultiState.ChangeSubState(SubStateMasks.Alarm, false);
				MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.FalseAlarm, false);
				if(_isExternalAlarmMode && !_externalAlarm) {
					MultiState.ChangeSubState(SubStateMasks.FalseAlarm, true);
				}
				else {
					MultiState.ChangeSubState(SubStateMasks.LongAlarm, true);
				}

			}
			else
			{
				// No cell is set: an active external alarm shows ExternalAlarm, otherwise WasAlarm
				// shows whether any cell alarmed since the last reset.
				MultiState.ChangeSubState(SubStateMasks.Alarm, false);
				MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.FalseAlarm, false);
				if (_externalAlarm) {
					MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, true);
				}
				else {
					MultiState.ChangeSubState(SubStateMasks.WasAlarm, _cells.Any(c => c.WasAlarm));
				}
			}

			MultiState.ComparePrevAndProcessToCore(string.Empty); //Обработку состояния заложить только здесь (ВЕЗДЕ в вызывающем коде ComparePrevAndProcessToCore не вызываем!!)
		}

		double getDistance(int cellIdx)
		{
			// E.g. cell 5 with SubcellLength 1.1 gives 5.5.
			return cellIdx * SubcellLength;
		}

		private void init(Msg message, bool isSetParams)
		{
			resetBounds(message, isSetParams);
			// Passes the bounds to the performance form, with true for side 0.
			Program.PerformanceFormInst.UpdateSegmentsData(GetParent<IntrepidDeviceObj>().CoreId, CoreId, message.GetParam("name"), GetParent<IntrepidSubObj>().Number == 0, _bounds.Key, _bounds.Value);
		}

		protected override void onInit(Msg message)
		{
			init(message, false);
		}

		protected override void onSetParams(Msg oldParams)
		{
			// New parameters are read from DrarerexParams rather than oldParams, and true makes a
			// bounds change clear cell state.
			init(DrarerexParams, true);
		}

		protected override void onMessage(Msg message)
		{
			switch (message.Action)
			{
				//Проксируемый эвент процесса тревоги сегмента
				case "PROCESS_ALARM":
					// Clears all points and state, passing its param0 text on.
					resetAllCellsAndPointsOnMap(message.GetParam("param0"));
					break;
				case "UNARMED":
					// Repeated UNARMED messages do nothing; the first sets Unarmed before the
					// reset, so the published state is disarmed. A non-blank param0 is joined
					// after the disarming text with "; ".
					if (!MultiState.IsUnarmed)
					{
						MultiState.ChangeSubState(SubStateMasks.Unarmed, true);
						var snd = message.GetParam("param0");
						if (!string.IsNullOrWhiteSpace(snd))
						{
							snd = string.Join("; ", Resources.SegmentDisarming, snd);
						}
						else { snd = Resources.SegmentDisarming; }
						resetAllCellsAndPointsOnMap(snd);
					}
					break;
				case "ARMED":
					// Arming only clears Unarmed; cells were already reset on disarm, and the next
					// poll reads bits again.
					if (MultiState.IsUnarmed)
					{
						MultiState.ChangeSubState(SubStateMasks.Unarmed, false);
						MultiState.ComparePrevAndProcessToCore(message.GetParam("param0")); //Сбрасывает состояние для gui
					}
					break;
				case "AIM_ALARM":
				case "AIM_NORM":
					//Норма или тревога извещателя сегмента пришло (сработает, только если сегмент не представлен обычным зоной ППКИ)
					if (message.GetParam("_aim_id") == AimId) {
						// Only messages for this segment's aim update the flag; processPoolEvent
						// consults it when no internal input matches.
						_externalAimInAlarm = message.Action == "AIM_ALARM";
					}
					break;
				
				case "ENABLE_EXT_ALARM_MODE":
					//Внешний режим стрельбы включен
					setExternalAlarmMode(true);
					break;
				case "DISABLE_EXT_ALARM_MODE":
					//Внешний режим стрельбы выключен
					setExternalAlarmMode(false);
					break;
				// External alarm switches are ignored unless external alarm mode is on.
				case "ENABLE_EXT_ALARM":
					if (_isExternalAlarmMode) {
						//Включение внешней тревоги
						setExternalAlarm(true);
					}
					break;
				case "DISABLE_EXT_ALARM":
					//Выключение внешней тревоги
					if (_isExternalAlarmMode) {
						setExternalAlarm(false);
					}
					break;
			}
		}

		private void resetAllCells()
		{
			// Substates and map points are untouched.
			foreach (var cell in _cells) { cell.ResetAlarm(); }
		}

		private void resetBounds(Msg msgWithBounds, bool processAlarmsIfNecessary)
		{
			_bounds = new KeyValuePair<byte, byte>(
				msgWithBounds.GetParamAsByte(IntrepidParams.SEGMENT_START),
				msgWithBounds.GetParamAsByte(IntrepidParams.SEGMENT_END));
			
			//Нам все равно, что там у АРМовцев; мы перенастроили - сотрем все состояния под корень
			if (processAlarmsIfNecessary) {
				// When reapplying parameters: if at least one cell never alarmed, points are
				// deleted and substates cleared with a bounds-changed note; if every cell has
				// alarmed, only cell state is cleared.
				if (_cells.Any(c => !c.WasAlarm)) {
					resetAllCellsAndPointsOnMap(Resources.SegmentBoundsChanged);
				}
				else {
					resetAllCells();
				}
			}
		}
		/// <summary>
		/// Сбрасывает состояние ячеек и отправляет сообщение для удаления всех точек
		/// </summary>
		/// <param name="param0">
		/// Сообщение тревоги
		/// </param>
		private void resetAllCellsAndPointsOnMap(string param0)
		{
			// DEL_ALL_AP asks the map to remove the segment's points; ExternalAlarm and FalseAlarm
			// are left as they are.
			var msg = new Msg(CoreType, CoreId, "DEL_ALL_AP");
			msg.SetParamInt("all_params_to_map", 1);
			msg.SetParam("param0", param0);
			TreeBase.SendMessage(msg);
			resetAllCells();
			MultiState.ChangeSubState(SubStateMasks.Alarm, false);
			MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
			MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
			MultiState.ComparePrevAndProcessToCore(param0);
		}

		private void setExternalAlarm(bool extAlarmIsEnabled) {		
			// Ignored while disarmed.
			if (MultiState.IsUnarmed) { 
				return; 
			}

			// Repeats the callers' mode check, so the flag never changes outside external alarm
			// mode.
			if (_isExternalAlarmMode) {
				_externalAlarm = extAlarmIsEnabled;
			}
			
			if(extAlarmIsEnabled) {
				TreeBase.SendMessage(new Msg(CoreType, CoreId, "EXT_ALARM"));

				// Each alarmed cell is sent again with empty state text; ActualPointColor cannot
				// throw here, since a physically alarmed cell has AlarmDateTime set.
				for (int i = _bounds.Key; i < _bounds.Value; i++)
				{
					int idx = i - _bounds.Key; //Согласно маппингу ячеек
					var cell = _cells[idx];
					if(cell.PhysicalAlarm) {
						//переотправить все точки на карту						
						var msg = new Msg(CoreType, CoreId, "SET_ALARM_POINT");
						//Нарисовать точку на карте - общий код для всех случаев
						msg.SetParam("side", GetSide);
						msg.SetParamInt("cell_number", i);
						msg.SetParam("color", cell.ActualPointColor);
						msg.SetParamInt("point_dist", ProtocolConsts.GetDistanceToPoint(_bounds.Key, _bounds.Value, i));
						msg.SetParamInt("all_params_to_map", 1);
						msg.SetParam("param2", msg.GetParam("point_dist"));
						msg.SetParam("param3", "1");
						//Содержимое сообщения
						string cellStateText = string.Empty;
						string distanceText = string.Format("{0:f1}", getDistance(i));
						
						msg.SetParam("param0", string.Format(Resources.SegmentInfo, GetSide, i, distanceText, cellStateText));
						msg.SetParam("alarm", cell.PhysicalAlarm);
						msg.SetParam("long_alarm", cell.LongAlarm);
						msg.SetParam("was_alarm", cell.WasAlarm);
						
						TreeBase.SendMessage(msg);
					}
				}
				// Substates are rebuilt as LongAlarm, else Alarm, else ExternalAlarm, so an
				// external alarm with no cell alarm still shows as ExternalAlarm.
				MultiState.ChangeSubState(SubStateMasks.Alarm, false);
				MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.FalseAlarm, false);
                //отправка сообщений о текущем состоянии сегмента (сегмент в тревоге или нет)
				if(_cells.Any(c => c.LongAlarm)) {
					MultiState.ChangeSubState(SubStateMasks.LongAlarm, true);
				}
				else if(_cells.Any(c => c.PhysicalAlarm)) {
					MultiState.ChangeSubState(SubStateMasks.Alarm, true);
				}
				else {
					MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, true);
				}
			}
			else {
				// Ending the external alarm turns any remaining cell alarm into FalseAlarm, else
				// WasAlarm if any cell alarmed, else no substate.
				TreeBase.SendMessage(new Msg(CoreType, CoreId, "END_EXT_ALARM"));
				//отправка сообщений о текущем состоянии сегмента (сегмент в тревоге или нет)
				MultiState.ChangeSubState(SubStateMasks.Alarm, false);
				MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
				MultiState.ChangeSubState(SubStateMasks.FalseAlarm, false);
				
				if(_cells.Any(c => c.PhysicalAlarm || c.LongAlarm)) {
					MultiState.ChangeSubState(SubStateMasks.FalseAlarm, true);					
				}
				else if(_cells.Any(c => c.WasAlarm)) {
					MultiState.ChangeSubState(SubStateMasks.WasAlarm, true);
				}
			}
			MultiState.ComparePrevAndProcessToCore(string.Empty);
		}
		
		/// <summary>
		/// Enabling relabels current cell alarms as FalseAlarm at once; disabling also clears the
		/// external alarm and, only while FalseAlarm shows, restores LongAlarm or Alarm from the
		/// cells. ComparePrevAndProcessToCore is called only in those branches.
		/// </summary>
		private void setExternalAlarmMode(bool extAlarmModeIsEnabled) {
			//режим стрельбы включен
			if(extAlarmModeIsEnabled) {
				_isExternalAlarmMode = true;
				SendSysMessage(Resources.ExternalAlarmModeIsEnabled);
				if(_cells.Any(c => c.PhysicalAlarm)) {
					MultiState.ChangeSubState(SubStateMasks.Alarm, false);
					MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
					MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
					MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
					MultiState.ChangeSubState(SubStateMasks.FalseAlarm, true);					
					MultiState.ComparePrevAndProcessToCore(string.Empty);
				}
			}
			else {
				_isExternalAlarmMode = _externalAlarm = false;
				SendSysMessage(Resources.ExternalAlarmModeIsDisabled);
				
				if(MultiState.GetActiveSubstates.Contains(SubStateMasks.FalseAlarm)) {
					MultiState.ChangeSubState(SubStateMasks.Alarm, false);
					MultiState.ChangeSubState(SubStateMasks.LongAlarm, false);
					MultiState.ChangeSubState(SubStateMasks.WasAlarm, false);
					MultiState.ChangeSubState(SubStateMasks.ExternalAlarm, false);
					MultiState.ChangeSubState(SubStateMasks.FalseAlarm, false);					
					if(_cells.Any(c => c.LongAlarm)) {
						MultiState.ChangeSubState(SubStateMasks.LongAlarm, true);
					}
					else if(_cells.Any(c => c.PhysicalAlarm)) {
						MultiState.ChangeSubState(SubStateMasks.Alarm, true);
					}
					MultiState.ComparePrevAndProcessToCore(string.Empty);
				}
			}
		}
	}
}
