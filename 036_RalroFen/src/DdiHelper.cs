/*
 * Keeps a single process-wide pair of event-description (DDI) files: a reference copy from the
 * Intellect localization folder and a working copy under the same file name in the current
 * directory. Analyze checks each ACE event symbol against the reference and records symbols that
 * neither file knows. SaveChanges then merges those records into the working copy and writes it to
 * disk. Get, Analyze and SaveChanges are Synchronized, so they are serialized with the instance or
 * type lock.
 */
using JaldeRen.DDIUtility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using RalroFen.ACE;
using DRAREREX.AppSetting;

namespace RalroFen
{
	internal class DdiHelper
	{
		const string DDI_NAME = "intellect.acfa.ralrofen.ddi";

		static DdiHelper s_instance;

		DataSetDDI m_intellectDdi;
		Dictionary<string, Dictionary<string, Event>> m_intellectObjEvents;
		DataSetDDI m_ddi;
		Dictionary<string, Dictionary<string, Event>> m_objEvents;
		Dictionary<string, Dictionary<string, AceEventType>> m_unknownEvents;

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal static DdiHelper Get()
		{
			// Creation is lazy; on a static method the Synchronized option locks the type, so only
			// one instance is ever built.
			if (s_instance == null)
				return s_instance = new DdiHelper();
			return s_instance;
		}

		DdiHelper()
		{
			m_intellectDdi = loadDDI(c_intellectDDI);
			m_intellectObjEvents = m_intellectDdi.Objects.ToDictionary(o => o.ObjectName, o => o.Events.ToDictionary(e => e.EventName));
			// The working copy falls back to the reference file when no local file exists yet, so
			// both maps start out identical on a first run.
			m_ddi = loadDDI(File.Exists(c_helperDDI) ? c_helperDDI : c_intellectDDI);
			m_objEvents = m_ddi.Objects.ToDictionary(o => o.ObjectName, o => o.Events.ToDictionary(e => e.EventName));
			m_unknownEvents = new Dictionary<string, Dictionary<string, AceEventType>>();
		}

		internal bool HasChanges => (m_unknownEvents.Count > 0);

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal bool Analyze(string objType, AceEventType aceEventType)
		{
			if (objType == null)
				throw new ArgumentNullException(nameof(objType));
			if (aceEventType == null)
				throw new ArgumentNullException(nameof(aceEventType));
			Dictionary<string, Event> controllerEvents, ourEvents;
			// The object type must exist in both maps; otherwise this throws rather than returning
			// false.
			if (!m_objEvents.TryGetValue(objType, out ourEvents)
				|| !m_intellectObjEvents.TryGetValue(objType, out controllerEvents))
				throw new Exception(string.Format("Type {0} is not defined in {1}", objType, c_intellectDDI));
			// Known to the reference file means supported, so true is returned and nothing is
			// recorded.
			if (controllerEvents.ContainsKey(aceEventType.Symbol))
				return true;
			// Symbols already in the working copy are not recorded again; duplicates overwrite the
			// same entry keyed by symbol.
			if (!ourEvents.TryGetValue(aceEventType.Symbol, out Event _))
			{
				Dictionary<string, AceEventType> unknownEvents;
				if (!m_unknownEvents.TryGetValue(objType, out unknownEvents))
					m_unknownEvents[objType] = unknownEvents = new Dictionary<string, AceEventType>();
				unknownEvents[aceEventType.Symbol] = aceEventType;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void SaveChanges()
		{
			foreach (var kvp in m_unknownEvents)
			{
				// Each recorded type was present in m_objEvents, which was built from m_ddi, so
				// Find locates an object here.
				var objDdi = m_ddi.Objects.Find(o => o.ObjectName == kvp.Key);
				if (objDdi.Events == null)
					objDdi.Events = new List<Event>();
				foreach (var eType in kvp.Value.Values)
				{
					var eDdi = objDdi.Events.FirstOrDefault(e => e.EventName == eType.Symbol);
					if (eDdi == null)
						objDdi.Events.Add(eDdi = new Event() { EventName = eType.Symbol });
					// Existing entries keep their name and only get their description refreshed
					// from the ACE event name.
					eDdi.EventDescription = eType.Name;
				}
			}
			m_ddi.SerializeTo(c_helperDDI);
		}

		private static DataSetDDI loadDDI(string path)
		{
			if (!DataSetDDI.TryParse(path, out DataSetDDI ddi))
				throw new Exception(string.Format("Unable to load {0}", path));
			return ddi;
		}

		/// <summary>
		/// Relative path, so the working copy is read from and written to the process's current
		/// directory.
		/// </summary>
		static string c_helperDDI = DDI_NAME;
		static string c_intellectDDI = Path.Combine(IntellectSetting.Get().CurrentLocalizationPath, DDI_NAME);
	}
}
