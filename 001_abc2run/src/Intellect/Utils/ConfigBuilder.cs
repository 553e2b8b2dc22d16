/*
 * Builds a device configuration from an Abc2IntellectObject, its ArcReaderIntellectObject children
 * found through FindFirstChild, and feature options. Readers are the only part filled from
 * children: each of the 64 addresses gets the child whose hardware address matches, or a
 * placeholder marked unused. Lifts, tambours, access zones and masters always get fixed counts of
 * blank entries. The usart line, GRC list, Gip and guard levels are assigned only when the
 * matching option is set; otherwise those fields stay as the new AbcConfig leaves them. Fire
 * sensor settings and the season-time flag are copied straight from the object.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication;
using abc_2_run.Intellect.Objects;

namespace abc_2_run.Intellect.Utils
{
	internal static class ConfigBuilder
	{
		public static AbcConfig Build(IAbcOptions options, Abc2IntellectObject intellectObject)
		{
			if (options == null)
				throw new ArgumentNullException("options");
			if (intellectObject == null)
				throw new ArgumentNullException("intellectObject");

			AbcConfig config = new AbcConfig();
			config.FireSensorMode = buildFireSensor(intellectObject);
			if (options.SupportUsartLine)
				config.UsartLine = buildUsartLine(intellectObject);

			// Считываем информацию о считывателе
			config.ReaderList = new List<AbcReader>();
			// Each address from 0 to 63 gets exactly one entry, so a ReaderList index equals the
			// reader's address. The lambda reads i during the synchronous search, so it always
			// sees the current address. If several children share an address, only the first one
			// found is used.
			for (Int32 i = 0; i < 64; i++) {
				ArcReaderIntellectObject reader = intellectObject.FindFirstChild<ArcReaderIntellectObject>
					(x => x.GetHardwareAddress() == i, true);
				config.ReaderList.Add(reader != null ? buildReader(reader) : buildEmptyReader((Byte)i));
			}

			// Считываем информацию о подъезде
			config.LiftList = new List<AbcLift>();
			// Four lifts and eight tambours are always written as unused; nothing from the object
			// feeds them.
			for (Int32 i = 0; i < 4; i++)
				config.LiftList.Add(buildEmptyLift((Byte)i));

			// Считываем информацию о тамбуре
			config.TambourList = new List<AbcTambour>();
			for (Int32 i = 0; i < 8; i++)
				config.TambourList.Add(buildEmptyTambour((Byte)i));

			if (options.SupportGrc) {
				config.GrcList = new List<AbcGrc>();
				for (Int32 i = 0; i < 32; i++)
					config.GrcList.Add(buildEmptyGrc((Byte)i));
			}

			if (options.SupportGip)
				config.Gip = buildEmptyGip();

			// Считываем информацию о зонах доступа
			config.AccessZoneModeList = new List<AbcAccessZone>();
			// Sixty-four access zones, all off, with no master list number.
			for (Int32 i = 0; i < 64; i++)
				config.AccessZoneModeList.Add(buildEmptyAccessZoneMode());

			// Считываем информацию о мастер-картах
			config.MasterList = new List<AbcMaster>();
			// Thirty-two masters addressed 0 to 31, each with eight unused cards.
			for (Int32 i = 0; i < 32; i++)
				config.MasterList.Add(buildEmptyMaster((Byte)i));

			if (options.SupportGuardLevelList) {
				config.GuardLevelList = new List<AbcGuardLevel>();
				for (Int32 i = 0; i < 32; i++)
					config.GuardLevelList.Add(buildEmptyGuardLevel());
			}

			config.AutoCorrectSeasonTime = intellectObject.AutoCorrectSeasonTime;

			return config;
		}

		private static AbcFireSensor buildFireSensor(Abc2IntellectObject intellectObject)
		{
			return new AbcFireSensor() {
				Use = intellectObject.FireSensorControl,
				NormalyOpen = intellectObject.FireSensorZoneType,
				DeactivateByOperator = intellectObject.FireSensorAlarmDeactivateSource,
				UnlockIndividually = intellectObject.FireSensorAlarmReactionType,
			};
		}
		/// <summary>
		/// Each UseLine flag is the negation of its UsartLine property, so true on the object gives
		/// false here.
		/// </summary>
		private static AbcUsartLine buildUsartLine(Abc2IntellectObject intellectObject)
		{
			return new AbcUsartLine() {
				UseLine0 = !intellectObject.UsartLine0,
				UseLine1 = !intellectObject.UsartLine1,
			};
		}
		/// <summary>
		/// Line1 is copied from the Line of GetParent&lt;ArcIntellectObject&gt;(), so readers under
		/// the same parent share that value. Both zones are fixed at 255, here and in the
		/// placeholder.
		/// </summary>
		private static AbcReader buildReader(ArcReaderIntellectObject intellectObject)
		{
			return new AbcReader() {
				Address = intellectObject.GetHardwareAddress(),
				Use = true,
				DeactivateCardGuest = intellectObject.DeactivateCardGuest,
				AntipassbackIgnore = intellectObject.AntipassbackIgnore,
				Line1 = intellectObject.GetParent<ArcIntellectObject>().Line,
				IgnoreFireSensor = intellectObject.IgnoreFireSensor,
				Tambour = intellectObject.Tambour,
				InsideZone = 255,
				OutsideZone = 255,
				UnlockTime = intellectObject.UnlockTime,
				PassageTime = intellectObject.PassageTime,
			};
		}

		/// <summary>
		/// Placeholder for an address with no reader: Use is false and both times are zero, which
		/// keeps the 64-entry list complete.
		/// </summary>
		private static AbcReader buildEmptyReader(Byte address)
		{
			return new AbcReader() {
				Address = address,
				Use = false,
				DeactivateCardGuest = false,
				AntipassbackIgnore = false,
				Line1 = false,
				IgnoreFireSensor = false,
				Tambour = false,
				InsideZone = 255,
				OutsideZone = 255,
				UnlockTime = 0,
				PassageTime = 0,
			};
		}

		private static AbcLift buildEmptyLift(Byte address)
		{
			return new AbcLift() {
				Use = false,
				Line1 = false,
				IgnoreFireSensor = false,
				UnlockTime = 0,
			};
		}

		private static AbcTambour buildEmptyTambour(Byte address)
		{
			return new AbcTambour() {
				Line1 = false,
				IgnoreFireSensor = false,
				Use = false,
			};
		}

		/// <summary>
		/// Six zones of type Ignore and eight relays of type Unuse are appended to the lists of the
		/// new AbcGrc.
		/// </summary>
		private static AbcGrc buildEmptyGrc(Byte address)
		{
			AbcGrc grc = new AbcGrc();
			grc.Address = address;
			grc.Use = false;
			grc.UseGlobalAccessBlockade = false;
			grc.UseIndivAccessBlockade = false;
			grc.UseRdrControl = false;
			grc.Line1 = false;
			grc.DelayInOut = 0;
			for (UInt16 i = 0; i < 6; i++)
				grc.ZoneList.Add(buildEmptyGrcZone());
			for (UInt16 i = 0; i < 8; i++)
				grc.RelayList.Add(buildEmptyGrcRelay());
			grc.AlarmTime = 0;
			grc.ProlongationTime = 0;
			return grc;
		}

		private static AbcGrcZone buildEmptyGrcZone()
		{
			return new AbcGrcZone() {
				Type = AbcGrcZoneType.Ignore,
				Eol = false,
				NormalOpen = false,
			};
		}

		private static AbcGrcRelay buildEmptyGrcRelay()
		{
			return new AbcGrcRelay() {
				Cause = AbcGrcRelayCause.GroupAlarm,
				Effect = AbcGrcRelayEffect.Permanently,
				Type = AbcGrcRelayType.Unuse,
				Zone = 0,
			};
		}

		private static AbcGip buildEmptyGip()
		{
			return new AbcGip() {
				Use = false,
				Line1 = false,
			};
		}

		private static AbcAccessZone buildEmptyAccessZoneMode()
		{
			return new AbcAccessZone() {
				On = false,
				PresentMode = false,
				NumberMasterList = 0,
			};
		}

		private static AbcMaster buildEmptyMaster(Byte address)
		{
			AbcMaster master = new AbcMaster();
			master.Address = address;
			for (UInt16 i = 0; i < 8; i++)
				master.CardList.Add(buildEmptyMasterCard());
			return master;
		}

		/// <summary>
		/// Facility and code are both 255 while Use is false.
		/// </summary>
		private static AbcMasterCard buildEmptyMasterCard()
		{
			return new AbcMasterCard() {
				Use = false,
				Facility = 255,
				Code = 255,
			};
		}

		/// <summary>
		/// Thirty-two group flags, all false.
		/// </summary>
		private static AbcGuardLevel buildEmptyGuardLevel()
		{
			AbcGuardLevel guardLevel = new AbcGuardLevel();
			for (UInt16 i = 0; i < 32; i++)
				guardLevel.GroupList.Add(false);
			return guardLevel;
		}
	}
}
