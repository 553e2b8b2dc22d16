/*
 * Holds request keys: action names, request methods, general parameters, and format templates for
 * building timezone and user field names. The templates in TZParams and UserParams.TIMESECTIONS
 * contain composite-format placeholders, so they need string.Format before use. Key case varies:
 * Events, Type and UserID are capitalised, while most of the others are lowercase.
 */
using System;

namespace QuadeDor
{
	static class RequestActions
    {
		internal const string RECORD_EVENTS_READ = "RECORD_EVENTS_READ";
		internal const string GET_REC_EVENT_QUERY_SIZE = "GET_REC_EVENT_QUERY_SIZE";
        internal const string GET_REC_USER_BY_ID = "GET_REC_USER_BY_ID";
    }

	static class RequestMethod
	{
		internal const string GET_SUBSCRIBE = "GET_SUBSCRIBE";
        internal const string GET = "GET";
    }

	static class RequestParams
	{
		internal const string ACTION = "action";
		internal const string CHANNEL = "channel";
		internal const string CODES = "codes";
		internal const string EVENTS = "Events";
		internal const string GROUPID = "groupID";
		internal const string GROUPNAME = "groupName";
		internal const string HEARTBEAT = "heartbeat";
		internal const string NAME = "name";
		internal const string TYPE = "Type";
		internal const string USERID = "UserID";
        internal const string COUNT = "count";
        internal const string STARTTIME = "StartTime";
	}

	static class TZParams
	{
		/// <summary>
		/// With {0} set to 2 this gives AccessTimeSchedule[2]. followed by nothing, and the
		/// trailing dot separates it from a field name appended after it.
		/// </summary>
		internal const string ACCESSTIMESCHEDULE = "AccessTimeSchedule[{0}].";
		internal const string ENABLE = "Enable";
		/// <summary>
		/// This uses {1} and {2} but not {0}, so string.Format needs at least three arguments. With
		/// 5, 3, 1 it yields TimeSchedule[3][1].
		/// </summary>
		internal const string TIMESCHEDULE = "TimeSchedule[{1}][{2}]";
		internal const string NAME = "Name";
		/// <summary>
		/// The default interval starts and ends at midnight and so spans no time, while the removed
		/// interval covers the whole day.
		/// </summary>
		internal const string DEFAULTTIMEINTERVAL = "00:00:00-00:00:00";
		internal const string REMOVEDTIMEINTERVAL = "00:00:00-23:59:59";
	}

	static class UserParams
	{
		internal const string ACCESSCONTROLCARD = "AccessControlCard";
		internal const string CARDNAME = "CardName";
		internal const string CARDSTATUS = "CardStatus";
		internal const string CARDTYPE = "CardType";
		internal const string USERID = "UserID";
		/// <summary>
		/// This dotted key is a filter form of UserID, unlike the plain USERID key.
		/// </summary>
		internal const string FILTERUSERID = "condition.UserID";
		internal const string CARDNO = "CardNo";
		internal const string RECNO = "recno";
		internal const string PASSWORD = "Password";
		internal const string VALIDDATEEND = "ValidDateEnd";
		internal const string VALIDDATESTART = "ValidDateStart";
		/// <summary>
		/// With {0} set to 0 this gives TimeSections[0].
		/// </summary>
		internal const string TIMESECTIONS = "TimeSections[{0}]";
	}
}
