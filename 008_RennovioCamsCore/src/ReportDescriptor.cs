/*
 * Parses a report description from an XML string with XPath. It fills in basic info, Crystal
 * Reports version details, dataset table queries and report filter control entries. LoadXml
 * signals any failure by returning false rather than throwing, so callers must check its result.
 * ReportDatasetTable and ReportFilterEntry are plain holders, one built for each matching XML
 * element. Descriptors sort by display name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace Rennovio.Cams.Core
{
	public class ReportDescriptor : IComparable
	{
		public Guid ReportId { get; set; }
		public string Filename { get; set; }
		public string Displayname { get; set; }
		public string Description { get; set; }
		public int Version { get; set; }
		public DateTime LastUpdateUtc { get; set; }
		public bool Enabled { get; set; }
		public string Culture { get; set; }
		public string CreatedWithCRVersion { get; set; }
		public string CreatedWithCRDisplayName { get; set; }
		public string ViewWithCRRuntimeName { get; set; }
		public string ViewWithCRRuntimeVersion { get; set; }
		public string ReportInfo { get; set; }
		public List<ReportDatasetTable> DatasetTables { get; set; }

		public int ReportFilterLabelWidth { get; set; }
		public int ReportFilterLabelHeight { get; set; }
		public List<ReportFilterEntry> ReportFilterEntries { get; set; }

		/// <summary>
		/// Both lists start empty, so LoadXml can clear and refill them without null checks.
		/// </summary>
		public ReportDescriptor()
		{
			this.DatasetTables = new List<ReportDatasetTable>();
			this.ReportFilterEntries = new List<ReportFilterEntry>();
		}

		public bool LoadXml(string reportDescriptorXml)
		{
			try
			{
				// The raw XML is stored before parsing, so ReportInfo holds the input even when
				// parsing later fails.
				this.ReportInfo = reportDescriptorXml;
				XPathDocument doc = new XPathDocument(new StringReader(reportDescriptorXml));
				XPathNavigator nav = doc.CreateNavigator();


				//Read the report basic info
				this.ReportId = new Guid(nav.SelectSingleNode("/ReportInfo/ReportId").Value);
				// SelectSingleNode returns null for a missing element, so reading Value then
				// throws. The catch below turns any missing required element into a false result.
				this.Filename = nav.SelectSingleNode("/ReportInfo/Filename").Value;
				this.Displayname = nav.SelectSingleNode("/ReportInfo/DisplayName").Value;
				this.Description = nav.SelectSingleNode("/ReportInfo/Description").Value;
				this.Version = Convert.ToInt32(nav.SelectSingleNode("/ReportInfo/Version").Value);
				// The value is a Windows file time count of 100-nanosecond intervals. A negative
				// value makes FromFileTimeUtc throw, which ends the load with false.
				this.LastUpdateUtc = DateTime.FromFileTimeUtc(Convert.ToInt64(nav.SelectSingleNode("/ReportInfo/LastUpdateUtc").Value));
				// Convert.ToBoolean on a string accepts only "True" or "False", ignoring case and
				// surrounding whitespace, so a value such as "1" throws.
				this.Enabled = Convert.ToBoolean(nav.SelectSingleNode("/ReportInfo/Enabled").Value);
				this.Culture = nav.SelectSingleNode("/ReportInfo/Culture").Value;


				//Read which Crystal Reports the report was created with
				this.CreatedWithCRVersion = nav.SelectSingleNode("/ReportInfo/CreatedWith/CrystalReportsVersion").Value;
				this.CreatedWithCRDisplayName = nav.SelectSingleNode("/ReportInfo/CreatedWith/CrystalReportsDisplayName").Value;


				//Read the loaded report's supported Crystal Reports viewing environment
				this.ViewWithCRRuntimeName = nav.SelectSingleNode("/ReportInfo/ViewWith/CrystalReportsRuntimeName").Value;
				this.ViewWithCRRuntimeVersion = nav.SelectSingleNode("/ReportInfo/ViewWith/CrystalReportsRuntimeVersion").Value;

				
				//Read the dataset table matchup information
				XPathNodeIterator datasetTableIterator = nav.Select("/ReportInfo/DatasetTableBuilders/DatasetTable");
				// Clearing first makes a repeat call replace the tables rather than append to
				// them. A failure partway leaves earlier fields and lists partly filled.
				this.DatasetTables.Clear();
				while(datasetTableIterator.MoveNext()) {
					// GetAttribute returns an empty string when id is absent, and Convert.ToInt32
					// of an empty string throws FormatException.
					int    id         = Convert.ToInt32(datasetTableIterator.Current.GetAttribute("id", String.Empty));
					// These child paths are relative to the current DatasetTable element.
					string tableName  = datasetTableIterator.Current.SelectSingleNode("TableName").Value;
					string query      = datasetTableIterator.Current.SelectSingleNode("Query").Value;
					string countQuery = datasetTableIterator.Current.SelectSingleNode("CountQuery").Value;

					this.DatasetTables.Add(new ReportDatasetTable(id, tableName, query, countQuery));
				}


				//Read the Report Filter UserControl information
				this.ReportFilterLabelHeight = Convert.ToInt32(nav.SelectSingleNode("/ReportInfo/ReportFilterUserControl/LabelHeight").Value);
				this.ReportFilterLabelWidth = Convert.ToInt32(nav.SelectSingleNode("/ReportInfo/ReportFilterUserControl/LabelWidth").Value);

				//Read all report filter control entries
				XPathNodeIterator reportFilterEntryIterator = nav.Select("/ReportInfo/ReportFilterUserControl/ReportFilterEntries/ReportFilterEntry");
				this.ReportFilterEntries.Clear();
				while (reportFilterEntryIterator.MoveNext())
				{
					int    id                   = Convert.ToInt32(reportFilterEntryIterator.Current.GetAttribute("id", String.Empty));
					string label                = reportFilterEntryIterator.Current.SelectSingleNode("Label").Value;
					string parameter            = reportFilterEntryIterator.Current.SelectSingleNode("Parameter").Value;
					string controlType          = reportFilterEntryIterator.Current.SelectSingleNode("ControlType").Value;
					string controlOptions       = reportFilterEntryIterator.Current.SelectSingleNode("ControlOptions").Value;
					string collectionSource     = reportFilterEntryIterator.Current.SelectSingleNode("CollectionSource").Value;
					string collectionItemSource = reportFilterEntryIterator.Current.SelectSingleNode("CollectionItemAttribute").Value;

					this.ReportFilterEntries.Add(new ReportFilterEntry(id, label, parameter, controlType, controlOptions, collectionSource, collectionItemSource));
				}

				return true;
			}
			catch(Exception)
			{
				// The exception details are discarded, so the caller learns only that loading
				// failed.
				return false;
			}
		}


		public override string ToString()
		{
			// Returns null for a descriptor whose LoadXml never set Displayname.
			return this.Displayname;
		}

		public int CompareTo(object obj)
		{
			ReportDescriptor other = obj as ReportDescriptor;
			// A null or non-ReportDescriptor argument gets -1, which places this instance before
			// it.
			if (other == null) {
				return -1;
			}

			// String CompareTo uses the current culture, and a null Displayname on this side
			// throws NullReferenceException.
			return this.Displayname.CompareTo(other.Displayname);
		}
	}

	public class ReportDatasetTable
	{
		public int    Id         { get; set; }
		public string TableName  { get; set; }
		public string Query      { get; set; }
		public string CountQuery { get; set; }

		public ReportDatasetTable()
		{ }

		public ReportDatasetTable(int id, string tableName, string query, string countQuery)
		{
			this.Id = id;
			this.TableName = tableName;
			this.Query = query;
			this.CountQuery = countQuery;
		}
	}

	public class ReportFilterEntry
	{
		public int    Id                       { get; set; }
		public string LabelText                { get; set; }
		public string Parameter                { get; set; }
		public string ControlType              { get; set; }
		public string ControlOptions           { get; set; }
		public string CollectionSource         { get; set; }
		public string CollectionItemAttribute  { get; set; }

		public ReportFilterEntry(int id, string labelText, string parameter, string controlType, string controlOptions, string collectionSource, string collectionItemAttribute)
		{
			this.Id                      = id;
			this.LabelText               = labelText;
			this.Parameter               = parameter;
			this.ControlType             = controlType;
			this.ControlOptions          = controlOptions;
			this.CollectionSource        = collectionSource;
			this.CollectionItemAttribute = collectionItemAttribute;
		}
	}
}
