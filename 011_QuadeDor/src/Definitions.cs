/*
 * Defines value holders that are filled once and then only read: a window placement built from
 * explicit arguments, a display configuration parsed from a Msg in its constructor, and event
 * arguments carrying a person id. ShowConfiguration turns string parameters into flags by
 * comparing them with "0" and casts integer parameters straight to its nested enums, so the
 * numbers of those enums must match what the sender puts in the message.
 */
using System;
using System.Drawing;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class Placement
	{
		internal readonly int Monitor;
		internal readonly bool IsFixedLayout;
		internal readonly bool IsTopLevel;
		internal readonly Rectangle Rect;

		internal Placement(int monitor, bool fixedLayout, bool topLevel, Rectangle rect)
		{
			Monitor = monitor;
			IsFixedLayout = fixedLayout;
			IsTopLevel = topLevel;
			Rect = rect;
		}
	}

	internal class ShowConfiguration
	{
		internal enum SelectTypes
		{
			NoSelect = 0,
			FirstUnaproved = 1,
			LastUnapproved = 2,
		}

		internal enum PropShowTypes
		{
			Always = 0,
			Never = 1,
			IfNecessary = 2,
		}

		internal enum ShowTypes
		{
			Always = 0,
			OnEvent = 1,
		}

		/// <summary>
		/// No explicit values are given, so members number from 0: FiveSeconds is 0, TenMinutes is
		/// 9, NeverHides 10 and WhileUnapprovedExists 11; reordering them changes what a stored
		/// "show_time" number means.
		/// </summary>
		internal enum ShowTimes
		{
			FiveSeconds,
			SevenSeconds,
			TenSeconds,
			FifteenSeconds,
			TwentySeconds,
			ThirtySeconds,
			OneMinute,
			TwoMinutes,
			FiveMinutes,
			TenMinutes,
			NeverHides,
			WhileUnapprovedExists,
		}

		internal enum UserViewModes
		{
			Hide = 0,
			Surname,
			SurnameFP,
			Full,
		}

		internal readonly bool RemoveApproved;
		internal readonly bool SelectLastInfo;
		internal readonly ShowConfiguration.PropShowTypes PropShowType;
		internal readonly ShowConfiguration.SelectTypes SelectType;
		internal readonly ShowConfiguration.ShowTimes ShowTime;
		internal readonly ShowConfiguration.ShowTypes ShowType;
		internal readonly bool CanBeCleared;
		internal readonly int MaxListLength;
		internal readonly Color BGColor;
		internal readonly bool HideType;
		internal readonly bool HideEvent;
		internal readonly ShowConfiguration.UserViewModes UserViewMode;

		internal ShowConfiguration(Msg message)
		{
			// Any value other than exactly "0" turns the flag on, so "1", "00" or "true" all give
			// true.
			RemoveApproved = message.GetParam("hide_confirmed") != "0";
			// The cast does not check the number against the enum, so a value such as 7 becomes an
			// unnamed SelectTypes value rather than NoSelect.
			SelectType = (ShowConfiguration.SelectTypes)message.GetParamAsInt32("select_type");
			PropShowType = (ShowConfiguration.PropShowTypes)message.GetParamAsInt32("prop_show");
			SelectLastInfo = message.GetParam("show_last_info") != "0";
			ShowTime = (ShowConfiguration.ShowTimes)message.GetParamAsInt32("show_time");
			ShowType = (ShowConfiguration.ShowTypes)message.GetParamAsInt32("show_type");
			CanBeCleared = message.GetParam("can_be_cleared") != "0";
			MaxListLength = message.GetParamAsInt32("max_show");
			BGColor = Utils.ParseCOLORREF(message.GetParam("proto_color"), event_manager_run.Properties.Settings.Default.ListBackColor);
			HideType = message.GetParam("hide_l_type") != "0";
			HideEvent = message.GetParam("hide_l_event") != "0";
			UserViewMode = (ShowConfiguration.UserViewModes)message.GetParamAsInt32("user_l_mode");
		}

		/// <summary>
		/// Formats only the first eight settings for tracing; the color, the two hide flags and the
		/// user view mode are not included.
		/// </summary>
		public override string ToString()
		{
			return string.Format("sc_dbg: remap {0}, seltp {1}, propShow {2}, selli {3}, stim {4}, styp {5}, cbc {6}, mll {7}", this.RemoveApproved, this.SelectType, this.PropShowType, this.SelectLastInfo, this.ShowTime, this.ShowType, this.CanBeCleared, this.MaxListLength);
		}
	}

	internal class PersonPhotoSentArgs : EventArgs
	{
		internal string PersonId { get; private set; }

		internal PersonPhotoSentArgs(string personId)
		{
			PersonId = personId;
		}
	}
}
