/*
 * Holds a set of classifications keyed by name and answers whether a class name is selected and
 * what minimum alarm and sensor counts it needs. Classifications are added one at a time or from a
 * list and read back as a fresh list in dictionary order. The copy constructor rebuilds the
 * dictionary from that list.
 */
using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
	/// <summary>
	/// This class is a wrapper for an arbitrary number of classifications
	/// The classifications within a condition are combined with AND; conditions are combined with OR
	/// </summary>
	public class EventAccumulatorCondition
	{
		/// <summary>
		/// Keyed by EventAccumulatorClass.Name, so each name appears at most once; adding a name
		/// again throws ArgumentException.
		/// </summary>
		private Dictionary<string, EventAccumulatorClass> ClassificationByClass;
		public bool IsEmpty
		{
			get
			{
				return ClassificationByClass.Count == 0;
			}
		}

		public EventAccumulatorCondition()
		{
			ClassificationByClass = new Dictionary<string, EventAccumulatorClass>();
		}

		/// <summary>
		/// The copy holds the same EventAccumulatorClass instances as the source, so changing a
		/// class's counts through one condition changes both.
		/// </summary>
		public EventAccumulatorCondition(EventAccumulatorCondition eac)
			: this(eac.GetClassifications())
		{
		}

		public EventAccumulatorCondition(List<EventAccumulatorClass> classifications)
			: this()
		{
			foreach (EventAccumulatorClass classification in classifications)
			{
				// Two list entries with the same Name make Add throw, and construction fails.
				ClassificationByClass.Add(classification.Name, classification);
			}
		}

		/// <summary>
		/// add a classification by uing the name as the display name
		/// </summary>
		/// <param name="name"></param>
		/// <param name="minAlarms"></param>
		/// <param name="minSensors"></param>
		public void AddClassification(string name
									, int minAlarms
									, int minSensors)
		{
			// The name doubles as the display name, so ToString shows the name itself.
			AddClassification(name, name, minAlarms, minSensors);
		}

		/// <summary>
		/// explicitly add a class specifying a display name. 
		/// Use when the standard named false alarms aren't to be used
		/// </summary>
		/// <param name="name"></param>
		/// <param name="displayName"></param>
		/// <param name="minAlarms"></param>
		/// <param name="minSensors"></param>
		public void AddClassification(string name
									, string displayName
									, int minAlarms
									, int minSensors)
		{
			EventAccumulatorClass c = new EventAccumulatorClass(name, displayName, minAlarms, minSensors);
			ClassificationByClass.Add(name, c);
		}

		/// <summary>
		/// Returns an unordered list (do not assume sequential order) of the classifications as a list
		/// </summary>
		/// <returns></returns>
		public List<EventAccumulatorClass> GetClassifications()
		{
			// A new list each call, so adding to or removing from it doesn't change the condition,
			// though its entries are the stored instances.
			return new List<EventAccumulatorClass>(ClassificationByClass.Values);
		}

		/// <summary>
		/// Compares the classification 
		/// </summary>
		/// <param name="className"></param>
		/// <returns>true if the classificastion name passed as a param were matched in the classification, else false</returns>
		public bool Selected(string className)
		{
			return ClassificationByClass.ContainsKey(className);
		}

		/// <summary>
		/// Given a specified classification, evaluates the number of minimum alarms that the condition requires to trigger the event
		/// </summary>
		/// <param name="className">The name of the classification that we want to find the minimum alarms for</param>
		/// <returns>the minimum alarms count for the specified classification name</returns>
		public int MinimumAlarmsForClass(string className)
		{
			// An unselected class gives 0, the same as a class added with 0, so call Selected to
			// tell them apart.
			if (Selected(className))
			{
				return ClassificationByClass[className].MinimumAlarms;	
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the minimum sensor count required to force the event escalation (>1 when false alarm threshold specified)
		/// </summary>
		/// <param name="className">The name of the class to find the minimum sensor count for</param>
		/// <returns>the minimum sensor count</returns>
		public int MinimumSensorsForClass(string className)
		{
			if (Selected(className))
			{
				return ClassificationByClass[className].MinimumSensors;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Debugging tool
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Each condition ends with a tab and "or" so conditions printed in sequence read as an
			// OR list. For example, A (2 alarms, 1 sensor) with B (1 alarm, 3 sensors) gives "((2
			// x A) and (1 x B (3 sensors))) \tor", ordered as the dictionary returns them. An
			// empty condition gives " \tor".
			List<EventAccumulatorClass> conditions = GetClassifications();

			string condition = string.Empty;
			for (int i = 0; i < conditions.Count; i++)
			{
				if (i > 0)
				{
					condition += " and ";
				}
				condition += conditions[i].ToString();
			}

			if (conditions.Count > 1)
			{
				condition = string.Format("({0}) \tor", condition);
			}
			else
			{
				condition += " \tor";
			}
			return condition;
		}
	}
}
