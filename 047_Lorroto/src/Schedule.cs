/*
 * Weekly schedule built from time intervals and written as text lines. Intervals are grouped by
 * slot: slots 0 to 6 come from the day code, and all holiday intervals go to slot 7.
 * GetEveryDaySchedule fills every slot with a single interval ending at a given time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Lorroto {

  class ScheduleInterval {

    internal int DayCode { get; private set; }

    internal bool IsHoliday { get; private set; }

    internal DateTime BeginTime { get; private set; }

    internal DateTime EndTime { get; private set; }

    internal ScheduleInterval(int dayCode, bool isHoliday, DateTime beginTime, DateTime endTime) {
      IsHoliday = isHoliday;
      BeginTime = beginTime;
      EndTime = endTime;
      DayCode = dayCode;
    }
  }

  class Schedule {

    internal string IntellectID { get; private set; }

    internal int HidID { get; private set; }

    /// <summary>
    /// Maps each slot to its intervals in insertion order. ToString writes only slots 0 to 7.
    /// </summary>
    Dictionary<int, List<ScheduleInterval>> _dayIntervals;

    internal Schedule(string intellectId, int hidId) {
      _dayIntervals = new Dictionary<int, List<ScheduleInterval>>();
      IntellectID = intellectId;
      HidID = hidId;
    }

    /// <summary>
    /// Writes at most five lines per filled slot, dropping later ones. Day lines start "i
    /// &lt;HidID&gt; &lt;day&gt; &lt;index&gt;" and holiday lines "h &lt;HidID&gt; 1
    /// &lt;index&gt;". Begin and end times follow as unpadded hour, minute and second. For example,
    /// 8:30 to 17:00 prints "8 30 0 17 0 0".
    /// </summary>
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      for (int i = 0 ; i < 8 ; i ++) {
        List<ScheduleInterval> intervals;
        if (_dayIntervals.TryGetValue(i, out intervals) && intervals.Count > 0) {
          for (int j = 0 ; j < intervals.Count && j < 5 ; j ++) {
            sb.AppendFormat(i == 7 ? "h {0} 1 {2} {3:H m s} {4:H m s}" : "i {0} {1} {2} {3:H m s} {4:H m s}", 
              HidID, i == 7 ? 1 : i, j, intervals[j].BeginTime, intervals[j].EndTime);
            sb.Append("\n");
          }
        } else {
          // An empty slot still gets one all-zero line at index 0.
          sb.AppendFormat(i == 7 ? "h {0} 1 {2} 0 0 0 0 0 0" : "i {0} {1} {2} 0 0 0 0 0 0", HidID, i == 7 ? 1 : i,
            0);
          sb.Append("\n");
        }
      }
      return sb.ToString();
    }

    internal void AddIntervals(IEnumerable<ScheduleInterval> intervals) {
      foreach (var interval in intervals) {
        int indx = interval.IsHoliday ? 7 : interval.DayCode;
        if (!_dayIntervals.ContainsKey(indx))
          _dayIntervals[indx] = new List<ScheduleInterval>();
        _dayIntervals[indx].Add(interval);
      }
    }

    /// <summary>
    /// Each of the eight slots gets one interval from 00:00:00 to endTime. The holiday interval
    /// carries DayCode 1, the same 1 that holiday lines print.
    /// </summary>
    internal static Schedule GetEveryDaySchedule(string intellectId, int hidId, DateTime endTime) {
      Schedule result = new Schedule(intellectId, hidId);
      result.AddIntervals(Enumerable.Range(0, 8).Select(n 
        => new ScheduleInterval(n == 7 ? 1 : n, n == 7, new DateTime(1, 1, 1, 0, 0, 0), endTime)));
      return result;
    }
  }
}
