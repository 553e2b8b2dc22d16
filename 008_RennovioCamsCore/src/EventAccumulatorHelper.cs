/*
 * Converts accumulator conditions and sensor id lists to and from XML strings with LINQ to XML.
 * The FromXml methods are lenient: they return whatever parsed, and an empty list when the string
 * isn't well-formed XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Rennovio.Cams.DataTransfer;

namespace Rennovio.Cams.Core
{
	public class EventAccumulatorHelper
	{
		/// <summary>
		/// Produces for example &lt;Conditions&gt;&lt;Condition&gt;&lt;Class name="A" minAlarms="2"
		/// minSensors="1" /&gt;&lt;/Condition&gt;&lt;/Conditions&gt;; DisplayName isn't written, so
		/// reading the XML back sets each display name to the name.
		/// </summary>
		public static string ConditionsToXml(List<EventAccumulatorCondition> conditions)
		{
			XElement conditionsNode = new XElement("Conditions");

			foreach (EventAccumulatorCondition condition in conditions)
			{
				XElement conditionNode = new XElement("Condition");
				conditionsNode.Add(conditionNode);

				// classes
				foreach (EventAccumulatorClass c in condition.GetClassifications())
				{
					XElement classNode = new XElement("Class");
					XAttribute nameAttrib = new XAttribute("name", c.Name);
					classNode.Add(nameAttrib);
					XAttribute minAlarmsAttrib = new XAttribute("minAlarms", c.MinimumAlarms);
					classNode.Add(minAlarmsAttrib);
					XAttribute minSensorsAttrib = new XAttribute("minSensors", c.MinimumSensors);
					classNode.Add(minSensorsAttrib);

					conditionNode.Add(classNode);
				}
			}
			return conditionsNode.ToString();
		}

		/// <summary>
		/// Converts an Xml containing Conditions into a List of EventAccumulatorConditions
		/// </summary>
		/// <param name="conditionsXml">The Xml containing the conditions</param>
		/// <returns>a list of EventAccumulatorConditions</returns>
		public static List<EventAccumulatorCondition> ConditionsFromXml(string conditionsXml)
		{
			List<EventAccumulatorCondition> conditions = new List<EventAccumulatorCondition>();

			try
			{
				// Any parse failure here, including null or malformed text, falls to the outer
				// catch and returns the empty list.
				XElement eConds = XElement.Parse(conditionsXml);
				foreach (XElement eCond in eConds.Elements("Condition"))
				{
					try
					{
						// A Class missing an attribute, with a non-integer count or with a
						// repeated name, throws and drops its whole Condition; the conditions
						// around it are still returned.
						EventAccumulatorCondition condition = new EventAccumulatorCondition();

						foreach (XElement cls in eCond.Elements("Class"))
						{
							string className = cls.Attribute("name").Value;
							int minAlms = Convert.ToInt32(cls.Attribute("minAlarms").Value);
							int minSnsrs = Convert.ToInt32(cls.Attribute("minSensors").Value);
							condition.AddClassification(className, minAlms, minSnsrs);
						}

						conditions.Add(condition);
					}
					catch
					{
						// skip to the next eCond
					}
				}
			}
			catch { }
			return conditions;
		}

		/// <summary>
		/// Converts an list of ints into xml representation
		/// </summary>
		/// <param name="sensorIds"></param>
		/// <returns>a string of XML that contains the sensor ids</returns>
		public static string SensorIdsToXml(List<int> sensorIds)
		{
			XElement eSensorIds = new XElement("SensorIds");

			foreach (int sId in sensorIds)
			{
				XElement eSensorId = new XElement("Id");
				// Written with int.ToString and read back with Convert.ToInt32, both using the
				// current culture.
				eSensorId.Value = sId.ToString();

				eSensorIds.Add(eSensorId);
			}

			return eSensorIds.ToString();
		}

		/// <summary>
		/// Converts a bunch of xml into a simple list of ints
		/// </summary>
		/// <param name="sensorIdsXml"></param>
		/// <returns></returns>
		public static List<int> SensorIdsFromXml(string sensorIdsXml)
		{
			List<int> sensorIds = new List<int>();

			try
			{
				XElement eSensorIds = XElement.Parse(sensorIdsXml);

				foreach (XElement eSensorId in eSensorIds.Elements("Id"))
				{
					try
					{
						// An Id that doesn't parse is skipped on its own, unlike a bad Class,
						// which drops its whole condition.
						sensorIds.Add(Convert.ToInt32(eSensorId.Value));
					}
					catch { }
				}
			}
			catch { }

			return sensorIds;
		}

		public static string AnyClassCommsName = "Any";
		public static string GenericClassCommsName = "Generic";
	}
}
