/*
 * Parses typed values from parameter dictionaries and from messages, returning null when the name
 * is absent or the text does not parse. It also offers a helper that changes a control's Enabled
 * state on its form's thread.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using SPRObjects;
using System.Windows.Forms;

namespace ExtensionLib
{
	static class Utils
	{
		internal static void InvokeSetControlEnabled(Control ctrl, Boolean isEnabled)
		{
			// Invoke runs the lambda synchronously on the thread that owns the form; ctrl must be
			// on a form, because the FindForm result is used directly.
			ctrl.FindForm().Invoke((Action<Control, Boolean>)((x, y) => { x.Enabled = y; }), ctrl, isEnabled);
		}
		#region Param Parsers
		internal static DateTime? ParseDateFromParam(Dictionary<String, String> parameters, String paramName)
		{
			if(parameters == null) { return null; }

			String tmpStr;
			DateTime tmp;
			if(parameters.TryGetValue(paramName, out tmpStr) && !String.IsNullOrWhiteSpace(tmpStr) && DateTime.TryParse(tmpStr, out tmp))
			{
				// Parsed with the current culture; the time part is dropped, leaving midnight of
				// the parsed day.
				return tmp.Date;
			}

			return null;
		}

		internal static DateTime? ParseDateFromMsg(Msg message, String paramName)
		{
			if(message == null || !message.ContainsParam(paramName)) { return null; }

			DateTime tmp;
			String tmpStr = message.GetParam(paramName);
			if(!String.IsNullOrWhiteSpace(tmpStr) && DateTime.TryParse(tmpStr, out tmp))
			{
				return tmp.Date;
			}

			return null;
		}



		internal static Boolean? ParseBoolFromParam(Dictionary<String, String> parameters, String paramName)
		{
			String tmpStr;
			if(parameters != null && parameters.TryGetValue(paramName, out tmpStr) && !String.IsNullOrWhiteSpace(tmpStr))
			{
				// Only "0" and "1" are recognised; any other text gives null.
				switch(tmpStr)
				{
					case "0": return false;
					case "1": return true;
				}
			}

			return null;
		}

		internal static Boolean? ParseBoolFromMsg(Msg message, String paramName)
		{
			if(message == null || !message.ContainsParam(paramName)) { return null; }

			// Looser than ParseBoolFromParam: any text other than "1", including empty text, gives
			// false rather than null.
			return message.GetParam(paramName) == "1";
		}


		internal static Int32? ParseIntFromParam(Dictionary<String, String> parameters, String paramName)
		{
			if(parameters == null) { return null; }

			String tmpStr;
			Int32 tmp;
			// Int32.TryParse also rejects numbers outside the Int32 range, which then give null.
			if(parameters.TryGetValue(paramName, out tmpStr) && !String.IsNullOrWhiteSpace(tmpStr) && Int32.TryParse(tmpStr, out tmp))
			{
				return tmp;
			}

			return null;
		}

		internal static Int32? ParseIntFromMsg(Msg message, String paramName)
		{
			if(message == null || !message.ContainsParam(paramName)) { return null; }

			Int32 tmpInt;
			String tmpStr = message.GetParam(paramName);
			if(!String.IsNullOrWhiteSpace(tmpStr) && Int32.TryParse(tmpStr, out tmpInt))
			{
				return tmpInt;
			}

			return null;
		}
		#endregion
	}
}
