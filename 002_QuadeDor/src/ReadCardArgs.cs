/*
 * Event data for a card read: the reader's type and id as given, plus the facility code, card code
 * and tab number wrapped into one ReadCardData.
 */
using System;
using AM.Extension.Model;

namespace QuadeDor
{
	internal sealed class ReadCardArgs : EventArgs
	{
		internal readonly string ReaderCoreType;
		internal readonly string ReaderCoreId;
		internal readonly ReadCardData CardData;

		internal ReadCardArgs(string readerCoreType, string readerCoreId, string facilityCode, string cardCode, string tabNum)
		{
			ReaderCoreType = readerCoreType;
			ReaderCoreId = readerCoreId;
			CardData = new ReadCardData(facilityCode, cardCode, tabNum);
		}
	}
}
