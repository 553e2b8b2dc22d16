/*
 * Small shared helpers: dotted-id trimming, a process-wide holder for the core message sender, and
 * resource lookup by property name.
 */
using System;
using System.Linq.Expressions;
using System.Resources;
using System.Drawing;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using SharpHandlers;

namespace QuadeDor
{
	internal static class DTMUtils
	{
		/// <summary>
		/// Keeps the first step dot-separated segments, e.g. a.b.c with step 2 gives a.b; a step of
		/// 0 or one above the segment count gives null.
		/// </summary>
		internal static string GetIdByStage(string id, int step)
		{
			string[] arr = id.Split('.');
			if (arr.Length >= step && step > 0)
			{
				string s = arr[0];
				for (int i = 1; i < step; i++)
					s += "." + arr[i];
				return s;
			}
			return null;
		}

		internal static bool IsInitOrSetParams(string evName)
		{
			return evName == "INIT" || evName == "SET_PARAMS";
		}
	}

	internal static class CoreSenderSingleton
	{
		static IMessageSender _sender;

		internal static void Init(IMessageSender sender)
		{
			_sender = sender;
		}

		internal static void SendToCore(Msg message)
		{
			// Messages sent before Init are dropped.
			if (_sender != null)
				_sender.SendMsg(ref message);
		}
	}
}

namespace QuadeDor
{
	internal static class ResSingleton
	{
		static readonly ResourceManager _localResources = UILocalizer.Get().GetResourceManager(typeof(QuadeDor.detectomat_run.Properties.Resources));

		internal static string GetString<T>(Expression<Func<T>> propertyExpression)
		{
			// Uses the property name from the lambda as the key, so strings come from the
			// localizer's resource manager rather than from the property getter.
			return _localResources.GetString((propertyExpression.Body as MemberExpression).Member.Name);
		}

		internal static Icon GetIcon<T>(Expression<Func<T>> propertyExpression)
		{
			return (Icon)_localResources.GetObject((propertyExpression.Body as MemberExpression).Member.Name);
		}
	}
}
