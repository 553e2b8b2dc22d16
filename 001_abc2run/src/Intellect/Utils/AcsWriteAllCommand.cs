/*
 * WriteAll command that bundles an ACS with its name and all the time zone, access level and card
 * associations to be written together. All five constructor arguments must be non-null, and empty
 * lists are accepted. The lists are held as references, not copies.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication;
using JaldeRen.Storage.Database;
using abc_2_run.Intellect.Utils;

namespace abc_2_run.Intellect.Utils
{
	internal class AcsWriteAllCommand : AcsCommand
	{
		/// <summary>
		/// Only Name has an internal setter, so it can be replaced after construction, and that
		/// path skips the constructor's null check.
		/// </summary>
		internal String Name { get; set; }

		internal AbcAcs Acs { get; private set; }

		internal List<TimeZoneAssociation> TimeZoneAssociationList { get; private set; }

		internal List<AccessLevelAssociation> AccessLevelAssociationList { get; private set; }

		internal List<CardAssociation> CardAssociationList { get; private set; }

		public AcsWriteAllCommand(String name, AbcAcs acs, List<TimeZoneAssociation> timeZoneAssociationList, List<AccessLevelAssociation> accessLevelAssociationList, List<CardAssociation> cardAssociationList) : base(AcsCommandType.WriteAll)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (acs == null)
				throw new ArgumentNullException("acs");
			if (timeZoneAssociationList == null)
				throw new ArgumentNullException("timeZoneAssociationList");
			if (accessLevelAssociationList == null)
				throw new ArgumentNullException("accessLevelAssociationList");
			if (cardAssociationList == null)
				throw new ArgumentNullException("cardAssociationList");
			Name = name;
			Acs = acs;
			TimeZoneAssociationList = timeZoneAssociationList;
			AccessLevelAssociationList = accessLevelAssociationList;
			CardAssociationList = cardAssociationList;
		}
	}
}
