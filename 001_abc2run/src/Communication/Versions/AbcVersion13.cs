/*
 * Converts between typed settings or commands and AbcPacket frames (a command byte plus a list of
 * data bytes) for a device whose version query answers 0x13, by overriding the Build and Parse
 * members of AbcVersionUnknown. Builders that take structured input check counts, nulls and ranges
 * first and throw ArgumentException variants, then pack fields into bytes with fixed bit masks and
 * byte order. Every parser except ParseEvent first passes the reply to checkPacket with a table of
 * accepted command bytes and the exact data length each must carry. Parsers then return a success
 * flag, decode bits into status objects, or return nothing and rely on checkPacket throwing. The
 * class keeps no per-instance state; the one shared value is a static AbcOptions13 returned by
 * Options.
 */
using System;
using System.Collections.Generic;

namespace abc_2_run.Communication.Versions
{
	/// <summary>
	/// Holds the protected checkPacket helper used by almost every parser below, so a subclass can
	/// reuse the same reply validation.
	/// </summary>
	class AbcVersion13 : AbcVersionUnknown
	{
		/// <summary>
		/// Static, so every AbcVersion13 instance returns the same options object and sees any
		/// change made through it.
		/// </summary>
		static AbcOptions13 _abcOptions = new AbcOptions13();

		public override IAbcOptions Options
		{
			get
			{
				return AbcVersion13._abcOptions;
			}
		}

		#region Others
		/// <summary>
		/// The version check sends the same request as BuildGetVersion; only the reply handling in
		/// ParseCheckVersion differs.
		/// </summary>
		public override AbcPacket BuildCheckVersion()
		{
			return this.BuildGetVersion();
		}

		public override Tuple<bool, byte> ParseCheckVersion(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// ParseGetVersion throws AbcIncorrectPacketException for a reply that is not command
			// 0xED with one data byte, so no tuple is returned in that case.
			byte version = this.ParseGetVersion(packet);

			// Returns the match flag together with the raw byte; for example a reply byte of 0x12
			// gives (false, 0x12) and 0x13 gives (true, 0x13).
			return Tuple.Create(version == 0x13, version);
		}

		public override AbcPacket BuildSetWorkMode()
		{
			return new AbcPacket()
			{
				Command = 0x02
			};
		}

		/// <summary>
		/// Shares the reply pattern used by most setters: checkPacket allows command 0x06 or 0x02,
		/// each with no data bytes, and any other command or a non-empty data list throws
		/// AbcIncorrectPacketException.
		/// </summary>
		public override bool ParseSetWorkMode(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			// Only the 0x02 reply reaches this branch, since checkPacket has already rejected
			// everything else, so false means the device answered with 0x02.
			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		public override AbcPacket BuildSetProgrammMode()
		{
			return new AbcPacket()
			{
				Command = 0x01
			};
		}
		/// <summary>
		/// Accepts the same two reply commands as ParseSetWorkMode: 0x06 yields true, 0x02 yields
		/// false, anything else throws.
		/// </summary>
		public override bool ParseSetProgrammMode(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x01, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		public override AbcPacket BuildGetVersion()
		{
			return new AbcPacket()
			{
				Command = 0xED
			};
		}

		/// <summary>
		/// Valid only for a reply with command 0xED and exactly one data byte; that single byte is
		/// the version number.
		/// </summary>
		public override Byte ParseGetVersion(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0xED, 0x01 }
			});

			return packet.Data[0x00];
		}

		/// <summary>
		/// Sends the map value as the sole data byte without range checking it.
		/// </summary>
		public override AbcPacket BuildSetRamMap(Byte ramMap)
		{
			return new AbcPacket()
			{
				Command = 0xEC,
				Data = { ramMap }
			};
		}

		/// <summary>
		/// The reply rule is 0x06 for true, 0x02 for false, anything else throws, as with the other
		/// setters.
		/// </summary>
		public override bool ParseSetRamMap(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Packs the four options into one byte: 0x80 Use, 0x40 NormalyOpen, 0x02
		/// DeactivateByOperator, 0x01 UnlockIndividually; for example Use plus UnlockIndividually
		/// gives 0x81, and bits 0x20 to 0x04 stay clear.
		/// </summary>
		public override AbcPacket BuildSetFireSensor(AbcFireSensor fireSensorMode)
		{
			return new AbcPacket()
			{
				Command = 0x90,
				Data = {
					(Byte)((fireSensorMode.Use ? 0x80 : 0x00)|
					(fireSensorMode.NormalyOpen ? 0x40 : 0x00)|
					(fireSensorMode.DeactivateByOperator ? 0x02 : 0x00)|
					(fireSensorMode.UnlockIndividually ? 0x01 : 0x00))
				}
			};
		}

		public override bool ParseSetFireSensor(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Produces six data bytes in this order: address, option flags, inside zone, outside zone,
		/// unlock time, passage time.
		/// </summary>
		public override AbcPacket BuildSetReader(AbcReader reader)
		{
			if (reader == null)
			{
				throw new System.ArgumentNullException("reader");
			}

			AbcPacket result = new AbcPacket()
			{
				Command = 0x50,
			};

			// Reader addresses run from 0 to 63; the check runs before any data byte is added, so
			// a rejected reader produces no packet.
			if (reader.Address >= 0x40)
			{
				throw new System.ArgumentException(String.Format("reader.Address greater than or equal to {0}", 0x40), "reader");
			}

			result.Data.Add(reader.Address);
			// Flag byte layout: 0x80 Use, 0x20 IgnoreFireSensor, 0x10 DeactivateCardGuest, 0x08
			// AntipassbackIgnore, 0x02 Tambour, 0x01 Line1; for example Use with Line1 and Tambour
			// gives 0x83.
			result.Data.Add((Byte)(
				(reader.Use ? 0x80 : 0x00)|
				(reader.DeactivateCardGuest ? 0x10 : 0x00)|
				(reader.AntipassbackIgnore ? 0x08 : 0x00)|
				(reader.Line1 ? 0x01 : 0x00)|
				(reader.IgnoreFireSensor ? 0x20 : 0x00)|
				(reader.Tambour ? 0x02 : 0x00)
			));

			// A zone must be 0 to 63, or exactly 0xFF, which passes through untouched; a value
			// such as 0x40 or 0xFE is rejected.
			if (reader.InsideZone >= 0x40 && reader.InsideZone != 0xFF)
			{
				throw new System.ArgumentException(String.Format("reader.InsideZone greater than or equal to {0} and reader.InsideZone is not equal to 0xFF", 0x40), "reader");
			}

			result.Data.Add(reader.InsideZone);
			if (reader.OutsideZone >= 0x40 && reader.OutsideZone != 0xFF)
			{
				throw new System.ArgumentException(String.Format("reader.OutsideZone greater than or equal to {0} and reader.OutsideZone is not equal to 0xFF", 0x40), "reader");
			}

			result.Data.Add(reader.OutsideZone);
			// The two time values are copied as single bytes with no range check.
			result.Data.Add(reader.UnlockTime);
			result.Data.Add(reader.PassageTime);

			return result;
		}
		public override bool ParseSetReader(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Requires exactly four lift entries and emits one data byte per lift, in list order.
		/// </summary>
		public override AbcPacket BuildSetLiftList(List<AbcLift> lifts)
		{
			if (lifts == null)
			{
				throw new System.ArgumentNullException("lifts");
			}

			AbcPacket result = new AbcPacket();
			result.Command = 0x70;

			if (lifts.Count != 0x04)
			{
				throw new System.ArgumentException(String.Format("lifts.Count is not equal to {0}", 0x04), "lifts");
			}

			// The list index doubles as the lift position in the packet, so lifts[0] is data byte
			// 0.
			for (Byte address = 0x00; address < 0x04; address++)
			{
				if (lifts[address] == null)
				{
					throw new System.ArgumentException(String.Format("lifts[{0}] is equal to null", address), "lifts");
				}

				// UnlockTime must fit in the low three bits (0 to 7) because it shares the byte
				// with the flags.
				if (lifts[address].UnlockTime >= 0x08)
				{
					throw new System.ArgumentException(String.Format("lifts[{0}].UnlockTime greater than or equal to 8", address), "lifts");
				}

				// Layout: 0x80 Use, 0x40 Line1, 0x20 IgnoreFireSensor, bits 0-2 UnlockTime; for
				// example Use with UnlockTime 5 gives 0x85. The 0x07 mask cannot change a value
				// that passed the check above.
				result.Data.Add((Byte)(
					(lifts[address].Use ? 0x80 : 0x00)|
					(lifts[address].Line1 ? 0x40 : 0x00)|
					(lifts[address].IgnoreFireSensor ? 0x20 : 0x00)|
					(lifts[address].UnlockTime & 0x07)
				));
			}

			return result;
		}

		public override bool ParseSetLiftList(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Requires exactly eight tambour entries and emits one data byte per entry, in list order.
		/// </summary>
		public override AbcPacket BuildSetTambourList(List<AbcTambour> tambours)
		{
			if (tambours == null)
			{
				throw new System.ArgumentNullException("tambours");
			}

			AbcPacket result = new AbcPacket();
			result.Command = 0xA0;

			if (tambours.Count != 0x08)
			{
				throw new System.ArgumentException(String.Format("tambours.Count is not equal to {0}", 0x08), "tambours");
			}

			for (Byte address = 0x00; address < 0x08; address++)
			{
				if (tambours[address] == null)
				{
					throw new System.ArgumentException(String.Format("tambours[{0}] is equal to null", address), "tambours");
				}

				// This layout differs from the lift byte: Use is the low bit 0x01 and Line1 is the
				// high bit 0x80, with 0x20 for IgnoreFireSensor; Use plus Line1 gives 0x81.
				result.Data.Add((Byte)(
					(tambours[address].Use ? 0x01 : 0x00)|
					(tambours[address].Line1 ? 0x80 : 0x00)|
					(tambours[address].IgnoreFireSensor ? 0x20 : 0x00)
				));
			}

			return result;
		}

		public override bool ParseSetTambourList(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Produces the level address followed by eight bitmap bytes covering 64 access points,
		/// nine data bytes in total.
		/// </summary>
		public override AbcPacket BuildSetAccessLevel(AbcAccessLevel accessLevel)
		{
			if (accessLevel == null)
			{
				throw new System.ArgumentNullException("accessLevel");
			}

			AbcPacket result = new AbcPacket();
			result.Command = 0x60;
			result.Data.Add(accessLevel.Address);

			// The bitmap needs exactly 64 points: eight bytes of eight bits each.
			if (accessLevel.AccessPoints.Count != 0x40)
			{
				throw new System.ArgumentException(String.Format("accessLevel.AccessPoints.Count is not equal to {0}", 0x40), "accessLevel");
			}

			for (Int32 floorBlock = 0x00; floorBlock < 0x08; floorBlock++)
			{
				if (accessLevel.AccessPoints[floorBlock] == null)
				{
					throw new System.ArgumentException(String.Format("accessLevel.AccessPoints[{0}] is equal to null", floorBlock), "accessLevel");
				}

				Byte floor = 0x00;

				for (Int32 floorBlockBit = 0x00; floorBlockBit < 0x08; floorBlockBit++)
				{
					// Point index = block * 8 + bit; for example point 10 lands in block 1, bit 2,
					// contributing 0x04 to the second bitmap byte.
					Int32 index = (floorBlock * 0x08) + floorBlockBit;

					// A bit is set only when AlwaysOrNever and Always are both true; any other
					// combination leaves it clear.
					if (accessLevel.AccessPoints[index].AlwaysOrNever && accessLevel.AccessPoints[index].Always)
					{
						floor |= (Byte)(0x01 << floorBlockBit);
					}
				}

				result.Data.Add(floor);
			}

			return result;
		}

		public override bool ParseSetAccessLevel(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Produces the level address followed by four lifts times four bytes, 17 data bytes, each
		/// lift carrying a 32-floor bitmap.
		/// </summary>
		public override AbcPacket BuildSetLiftAccessLevel(AbcLiftAccessLevel liftAccessLevel)
		{
			if (liftAccessLevel == null)
			{
				throw new System.ArgumentNullException("liftAccessLevels");
			}

			AbcPacket result = new AbcPacket();
			result.Command = 0x64;
			result.Data.Add(liftAccessLevel.Address);

			// The lift count must be exactly four, and each lift needs exactly 32 floor flags, so
			// every lift fills four whole bytes.
			if (liftAccessLevel.RightList.Count != 0x04)
			{
				throw new System.ArgumentException(String.Format("liftAccessLevel.RightList.Count is not equal to {0}", 0x04), "liftAccessLevel");
			}

			for (Int32 address = 0x00; address < 0x04; address++)
			{
				if (liftAccessLevel.RightList[address] == null)
				{
					throw new System.ArgumentException(String.Format("liftAccessLevel.RightList[{0}] is equal to null", address));
				}

				if (liftAccessLevel.RightList[address].FloorList.Count != 0x20)
				{
					throw new System.ArgumentException(String.Format("liftAccessLevel.RightList[{0}].FloorList.Count is not equal to {1}", address, 0x20), "liftAccessLevel");
				}

				// Floor f of lift a ends up in data byte 1 + a * 4 + f / 8 at bit f % 8; for
				// example floor 13 of lift 2 sets 0x20 in data byte 10.
				for (Int32 floorBlock = 0x00; floorBlock < 0x04; floorBlock++)
				{
					Int32 floorBlockValue = 0x00;

					for (Int32 floorBlockBit = 0x00; floorBlockBit < 0x08; floorBlockBit++)
					{
						floorBlockValue |= (liftAccessLevel.RightList[address].FloorList[(floorBlock * 0x08) + floorBlockBit] ? 0x01 << floorBlockBit : 0x00);
					}

					result.Data.Add((Byte)floorBlockValue);
				}
			}

			return result;
		}

		public override bool ParseSetLiftAccessLevel(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Produces 64 data bytes, one per access zone in list order, so the list must contain
		/// exactly 64 non-null entries.
		/// </summary>
		public override AbcPacket BuildSetAccessZoneMode(List<AbcAccessZone> accessZoneModeList)
		{
			if (accessZoneModeList == null)
			{
				throw new System.ArgumentNullException("accessZoneModeList");
			}

			if (accessZoneModeList.Count != 0x40)
			{
				throw new System.ArgumentException(String.Format("accessZoneModeList.Count is not equal to {0}", 0x40), "accessZoneModeList");
			}

			AbcPacket result = new AbcPacket();
			result.Command = 0x80;

			for (Int32 address = 0x00; address < 0x40; address++)
			{
				if (accessZoneModeList[address] == null)
				{
					throw new System.ArgumentException(String.Format("accessZoneModeList[{0}] is equal to null", address), "accessZoneModeList");
				}

				// Layout: 0x80 On, 0x40 PresentMode, bits 0-4 NumberMasterList. The mask keeps
				// only the low five bits of the number, so 3 stays 3 and 33 is sent as 1; bit 0x20
				// is never set.
				result.Data.Add((Byte)(
					(accessZoneModeList[address].On ? 0x80 : 0x00)|
					(accessZoneModeList[address].PresentMode ? 0x40 : 0x00)|
					(accessZoneModeList[address].NumberMasterList & 0x1F)
				));

			}

			return result;
		}

		public override bool ParseSetAccessZoneMode(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Produces the master address, a use mask and 24 card bytes, 26 data bytes in all, for
		/// exactly eight cards.
		/// </summary>
		public override AbcPacket BuildSetMasterList(AbcMaster master)
		{
			if (master == null)
			{
				throw new System.ArgumentNullException("master");
			}

			Byte useMask = 0x00;

			// The card bytes are grouped by field rather than by card: facilities at 0-7, code
			// high bytes at 8-15, code low bytes at 16-23.
			Byte[] cardList = new Byte[0x18];
			if (master.CardList.Count != 0x08)
			{
				throw new System.ArgumentException(String.Format("master.CardList.Count is not equal to {0}", 0x08), "master");
			}

			for (Int32 address = 0x00; address < 0x08; address++)
			{
				if (master.CardList[address] == null)
				{
					throw new System.ArgumentException(String.Format("master.CardList[{0}] is equal to null", address), "master");
				}

				// Card i sets bit i of the use mask, so cards 0 and 3 in use give 0x09; the 0xFF
				// mask cannot change a value for i below 8.
				useMask |= (Byte)(master.CardList[address].Use ? ((0x01 << address) & 0xFF) : 0x00);
				cardList[address] = master.CardList[address].Facility;
				// For example card 3 with Code 0x1234 stores 0x12 at index 11 and 0x34 at index
				// 19.
				cardList[0x08 + address] = (Byte)((master.CardList[address].Code >> 0x08) & 0xFF);
				cardList[0x10 + address] = (Byte)(master.CardList[address].Code & 0xFF);
			}

			// The address and use mask go first, so the grouped card bytes start at data offset 2.
			AbcPacket result = new AbcPacket()
			{
				Command = 0x81,
				Data = { master.Address, useMask }
			};

			result.Data.AddRange(cardList);

			return result;
		}

		public override bool ParseSetMasterList(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 },
				{ 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Encodes the flag as a single data byte, 0x01 for true and 0x00 for false.
		/// </summary>
		public override AbcPacket BuildSetAutoCorrectSeasonTime(Boolean value)
		{
			AbcPacket result = new AbcPacket();
			result.Command = 0x1B;

			if (value)
			{
				result.Data.Add(0x01);
			}
			else
			{
				result.Data.Add(0x00);
			}
			return result;
		}

		/// <summary>
		/// Returns nothing: only a 0x06 reply with no data passes, and any other reply, including
		/// 0x02, throws AbcIncorrectPacketException.
		/// </summary>
		public override void ParseSetAutoCorrectSeasonTime(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// Produces page, address low byte, address high byte and then the 32 payload bytes, 35
		/// data bytes in all.
		/// </summary>
		public override AbcPacket BuildWriteMemory(Byte page, UInt16 address, List<Byte> data)
		{
			// Pages 0 to 0x10 are allowed; the message prints the limit in hex, so it reads "10".
			if (page > 0x10)
			{
				throw new System.ArgumentOutOfRangeException("page", String.Format("page greater than {0:X}", 0x10));
			}

			if (data == null)
			{
				throw new System.ArgumentNullException("data");
			}

			if (data.Count != 0x20)
			{
				throw new System.ArgumentException(String.Format("data.Count is not equal to {0}", 0x20), "data");
			}

			// The address goes low byte first; for example 0x1A2B is sent as 0x2B then 0x1A.
			AbcPacket result = new AbcPacket()
			{
				Command = 0xFE,
				Data = { page, (Byte)(address & 0xFF), (Byte)(address >> 0x08) }
			};

			result.Data.AddRange(data);

			return result;
		}

		public override bool ParseWriteMemory(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }, { 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the same page limit and the same three-byte page and address header as
		/// BuildWriteMemory, with no payload.
		/// </summary>
		public override AbcPacket BuildReadMemory(Byte page, UInt16 address)
		{
			if (page > 0x10)
			{
				throw new System.ArgumentException(String.Format("page greater than {0:X}", 0x10), "page");
			}

			return new AbcPacket()
			{
				Command = 0xFF,
				Data = { page, (Byte)(address & 0xFF), (Byte)(address >> 0x08) }
			};
		}

		public override List<Byte> ParseReadMemory(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// The reply must be command 0xFF with 0x23 (35) data bytes, three header bytes then 32
			// memory bytes.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0xFF, 0x23 }
			});

			// Skips the three header bytes and returns the 32 bytes after them as a new list.
			return packet.Data.GetRange(0x03, 0x20);
		}

		public override AbcPacket BuildSetTime(DateTime dateTime)
		{
			AbcPacket result = new AbcPacket()
			{
				Command = 0x1E
			};
			// The byte layout comes entirely from the BCD helper; this method only sets command
			// 0x1E.
			result.Data.AddRange(Utils.BCD.DateTimeToSSMMHHDWDDMMYY(dateTime));
			return result;
		}

		/// <summary>
		/// Returns nothing; a reply other than 0x06 with no data throws
		/// AbcIncorrectPacketException.
		/// </summary>
		public override void ParseSetTime(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildGetTime()
		{
			return new AbcPacket()
			{
				Command = 0x1F
			};
		}

		public override DateTime ParseGetTime(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// The reply must be command 0x1F carrying exactly seven BCD bytes.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x1F, 0x07 }
			});

			// The helper turns all seven bytes into the DateTime; any exception it raises is
			// passed on unchanged, unlike in ParseEvent.
			return Utils.BCD.YYMMDDDWHHMMSSToDateTime(packet.Data.GetRange(0x00, 0x07));
		}

		/// <summary>
		/// The port goes high byte first, the reverse of the memory address; for example 0x1234 is
		/// sent as 0x12 then 0x34.
		/// </summary>
		public override AbcPacket BuildSetEventPort(UInt16 port)
		{
			return new AbcPacket()
			{
				Command = 0xEB,
				Data = { (Byte)(port >> 0x08), (Byte)(port & 0xFF) }
			};
		}

		public override void ParseSetEventPort(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// Produces eight data bytes: facility, code high, code low, status flags, bank, record,
		/// access level, current zone.
		/// </summary>
		public override AbcPacket BuildCardRegister(byte bank, byte record, AbcCard card)
		{
			if (card == null)
			{
				throw new System.ArgumentNullException("card");
			}

			AbcPacket result = new AbcPacket()
			{
				Command = 0x20,
				Data = { card.Facility, (Byte)(card.Code >> 0x08), (Byte)(card.Code & 0xFF) }
			};

			// Status flags: 0x20 UseLastDate, 0x10 Guest, 0x08 Lost, 0x04 Antipassback, 0x02
			// Always, 0x01 Active; for example an active card in Always mode gives 0x03.
			result.Data.Add((Byte)(
				(card.UseLastDate ? 0x20 : 0x00) |
				(card.Guest ? 0x10 : 0x00) |
				(card.Lost ? 0x08 : 0x00) |
				(card.Antipassback ? 0x04 : 0x00) |
				(card.Always ? 0x02 : 0x00) |
				(card.Active ? 0x01 : 0x00)
			));
			result.Data.Add(bank);
			result.Data.Add(record);
			result.Data.Add(card.AccessLevel);
			result.Data.Add(card.CurrentZone);

			return result;
		}

		/// <summary>
		/// Unlike most setters, accepts 0x06 or 0x15 with no data; 0x15 returns false and any other
		/// reply throws.
		/// </summary>
		public override bool ParseCardRegister(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }, { 0x15, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		public override AbcPacket BuildEraseCardDB()
		{
			return new AbcPacket()
			{
				Command = 0xE1
			};
		}

		/// <summary>
		/// 0x06 gives true, 0x02 gives false, and any other reply throws.
		/// </summary>
		public override bool ParseEraseCardDB(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }, { 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The card is identified by facility and a big-endian code, three data bytes; 0x06 gives
		/// true and 0x15 false in ParseCardDelete.
		/// </summary>
		public override AbcPacket BuildCardDelete(byte facility, ushort code)
		{
			return new AbcPacket()
			{
				Command = 0x2F,
				Data = { facility, (Byte)(code >> 0x08), (Byte)(code & 0xFF) }
			};
		}

		public override bool ParseCardDelete(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }, { 0x15, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Produces seven data bytes: card identity (three bytes), change mask, status flags,
		/// access level, current zone.
		/// </summary>
		public override AbcPacket BuildCardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard card)
		{
			if (card == null)
			{
				throw new System.ArgumentNullException("card");
			}

			AbcPacket result = new AbcPacket()
			{
				Command = 0x2D,
				Data = { card.Facility, (Byte)(card.Code >> 0x08), (Byte)(card.Code & 0xFF) }
			};

			// The mask bits are chosen by HasFlag on each named member, so the wire value does not
			// depend on the enum's numeric values; Status plus CurrentZone gives 0x05.
			result.Data.Add((Byte)(
				(cardChangeMask.HasFlag(AbcCardChangeMask.Status) ? 0x01 : 0x00) |
				(cardChangeMask.HasFlag(AbcCardChangeMask.AccessLevel) ? 0x02 : 0x00) |
				(cardChangeMask.HasFlag(AbcCardChangeMask.CurrentZone) ? 0x04 : 0x00) |
				(cardChangeMask.HasFlag(AbcCardChangeMask.LiftAccessLevel) ? 0x08 : 0x00) |
				(cardChangeMask.HasFlag(AbcCardChangeMask.PinCodeChange) ? 0x10 : 0x00) |
				(cardChangeMask.HasFlag(AbcCardChangeMask.LastSate) ? 0x20 : 0x00) |
				(cardChangeMask.HasFlag(AbcCardChangeMask.GuardLevel) ? 0x40 : 0x00)
			));

			// Same status byte layout as BuildCardRegister, so the two packets encode card flags
			// identically.
			result.Data.Add((Byte)(
				 (card.UseLastDate ? 0x20 : 0x00) |
				 (card.Guest ? 0x10 : 0x00) |
				 (card.Lost ? 0x08 : 0x00) |
				 (card.Antipassback ? 0x04 : 0x00) |
				 (card.Always ? 0x02 : 0x00) |
				 (card.Active ? 0x01 : 0x00)
			 ));

			result.Data.Add(card.AccessLevel);
			result.Data.Add(card.CurrentZone);

			return result;
		}

		/// <summary>
		/// 0x06 gives true, 0x15 gives false, anything else throws.
		/// </summary>
		public override bool ParseCardDescriptChangeMask(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }, { 0x15, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Addresses a stored record by bank and record number instead of by card identity.
		/// </summary>
		public override AbcPacket BuildCardRecordErase(byte bank, byte record)
		{
			return new AbcPacket()
			{
				Command = 0x2C,
				Data = { bank, record }
			};
		}

		/// <summary>
		/// Returns nothing; only a 0x06 reply with no data is accepted.
		/// </summary>
		public override void ParseCardRecordErase(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// The RS232 and UDP status requests are the same packet; the replies differ in length, 2
		/// versus 6 bytes.
		/// </summary>
		public override AbcPacket BuildGetAbcStatusRS232()
		{
			return new AbcPacket()
			{
				Command = 0x00
			};
		}

		public override AbcStatus ParseGetAbcStatusRS232(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// A command 0x00 reply with anything but two data bytes throws here, so a UDP-form
			// reply cannot be parsed by this method.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x00, 0x02 }
			});

			// Byte 0 holds seven flags (bit 0x08 is not mapped) and byte 1 the RAM map value; for
			// example 0xA1 means Mode, FireAlarm and TamperZone are set.
			return new AbcStatus()
			{
				Mode = ((packet.Data[0x00] & 0x80) == 0x80),
				AutoCorrectSeasonTime = ((packet.Data[0x00] & 0x40) == 0x40),
				FireAlarm = ((packet.Data[0x00] & 0x20) == 0x20),
				FireSensorZone = ((packet.Data[0x00] & 0x10) == 0x10),
				AcTrouble = ((packet.Data[0x00] & 0x04) == 0x04),
				DcTrouble = ((packet.Data[0x00] & 0x02) == 0x02),
				TamperZone = ((packet.Data[0x00] & 0x01) == 0x01),
				RamMap = packet.Data[0x01]
			};
		}

		public override AbcPacket BuildGetAbcStatusUDP()
		{
			return new AbcPacket()
			{
				Command = 0x00
			};
		}

		public override AbcStatus ParseGetAbcStatusUDP(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// Same command as the RS232 status reply, but exactly six data bytes are required.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x00, 0x06 }
			});

			// The first two bytes decode as in the RS232 form; UdpPort and Id are read big-endian,
			// so bytes 0x12 0x34 give 0x1234.
			return new AbcStatus()
			{
				Mode = ((packet.Data[0x00] & 0x80) == 0x80),
				AutoCorrectSeasonTime = ((packet.Data[0x00] & 0x40) == 0x40),
				FireAlarm = ((packet.Data[0x00] & 0x20) == 0x20),
				FireSensorZone = ((packet.Data[0x00] & 0x10) == 0x10),
				AcTrouble = ((packet.Data[0x00] & 0x04) == 0x04),
				DcTrouble = ((packet.Data[0x00] & 0x02) == 0x02),
				TamperZone = ((packet.Data[0x00] & 0x01) == 0x01),
				RamMap = packet.Data[0x01],
				UdpPort = (UInt16)((packet.Data[0x02] << 0x08) | packet.Data[0x03]),
				Id = (UInt16)((packet.Data[0x04] << 0x08) | packet.Data[0x05]),
			};
		}

		/// <summary>
		/// The address is passed through without a range check.
		/// </summary>
		public override AbcPacket BuildGetReaderStatus(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x51,
				Data = { address }
			};
		}

		public override AbcReaderStatus ParseGetReaderStatus(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// Needs exactly three data bytes: the status byte sits at index 1 and the control flag
			// at bit 0 of index 2.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x51, 0x03 }
			});

			return this.toAbcReaderStatus(packet.Data[0x01], ((packet.Data[0x02] & 0x01) == 0x01));
		}

		public override AbcPacket BuildGetReaderStatusList()
		{
			return new AbcPacket()
			{
				Command = 0x52
			};
		}

		public override List<AbcReaderStatus> ParseGetReaderStatusList(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// The reply must carry 0x48 (72) bytes: 64 status bytes, one per reader, then eight
			// bytes holding one control bit per reader.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x52, 0x48 }
			});

			List<AbcReaderStatus> result = new List<AbcReaderStatus>(0x40);

			for (Int32 address = 0x00; address < 0x40; address++)
			{
				// The % binds tighter than <<, so the mask is 1 << (address % 8); reader 19 gets
				// 0x08.
				Int32 portMask = 0x01 << address % 0x08;

				// Reader n reads its control bit from byte 64 + n / 8; reader 19 uses byte 66 with
				// mask 0x08.
				result.Add(this.toAbcReaderStatus(packet.Data[address], ((packet.Data[0x40 + address / 0x08] & portMask) == portMask)));
			}

			return result;
		}

		/// <summary>
		/// Shared by the single and list reader parsers so both decode status bits the same way.
		/// </summary>
		private AbcReaderStatus toAbcReaderStatus(Byte status, Boolean rarControl)
		{
			AbcReaderStatus result = new AbcReaderStatus();

			result.Connect = ((status & 0x80) == 0x80);
			result.DcTrouble = ((status & 0x40) == 0x40);
			result.AcTrouble = ((status & 0x20) == 0x20);
			result.TamperAlarm = ((status & 0x10) == 0x10);
			result.AccessAlarm = ((status & 0x08) == 0x08);
			result.ErrorPassage = ((status & 0x04) == 0x04);

			// The low two bits select the mode: 1 Open, 2 Close, 3 Duty; 0 maps to Unknown.
			switch (status & 0x03)
			{
				case 0x01:
					result.Mode = AbcReaderMode.Open;
					break;
				case 0x02:
					result.Mode = AbcReaderMode.Close;
					break;
				case 0x03:
					result.Mode = AbcReaderMode.Duty;
					break;
				default:
					result.Mode = AbcReaderMode.Unknown;
					break;
			}

			result.RarControl = rarControl;

			return result;
		}

		public override AbcPacket BuildGetAccessZoneStatus(byte address)
		{
			// Zone addresses run from 0 to 63, matching the 64 zones in BuildSetAccessZoneMode.
			if (address >= 0x40)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x40));
			}

			return new AbcPacket()
			{
				Command = 0x82,
				Data = { address }
			};
		}

		public override AbcAccessZoneStatus ParseGetAccessZoneStatus(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// The reply must carry exactly two bytes; the states come from the second.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x82, 0x02 }
			});

			AbcAccessZoneStatus result = new AbcAccessZoneStatus();

			// The outer loop runs once, so the result always holds exactly eight flags, bit 0
			// first; 0x05 gives true, false, true, then five false.
			for (Int32 block = 0x00; block < 0x01; block++)
			{
				for (Int32 bit = 0x00; bit < 0x08; bit++)
				{
					Int32 mask = 0x01 << bit;

					result.Status.Add(((packet.Data[0x01 + block] & mask) == mask));
				}
			}

			return result;
		}

		public override AbcPacket BuildGetLiftStatus(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x71,
				Data = { address }
			};
		}

		/// <summary>
		/// The reply must carry two bytes; the lift status byte is at index 1.
		/// </summary>
		public override AbcLiftSatatus ParseGetLiftStatus(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x71, 0x02 }
			});

			return this.toAbcLiftStatus(packet.Data[0x01]);
		}

		public override AbcPacket BuildGetLiftStatusList()
		{
			return new AbcPacket()
			{
				Command = 0x72
			};
		}

		public override List<AbcLiftSatatus> ParseGetLiftStatusList(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// Exactly four bytes are required, one status byte per lift in address order.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x72, 0x04 }
			});

			List<AbcLiftSatatus> result = new List<AbcLiftSatatus>();

			for (Int32 address = 0x00; address < 0x04; address++)
			{
				result.Add(this.toAbcLiftStatus(packet.Data[address]));
			}

			return result;
		}

		/// <summary>
		/// Shared by the single and list lift parsers so both read the bits the same way.
		/// </summary>
		private AbcLiftSatatus toAbcLiftStatus(Byte status)
		{
			AbcLiftSatatus result = new AbcLiftSatatus();

			result.Connect = ((status & 0x80) == 0x80);
			result.ButtonAccess = ((status & 0x40) == 0x40);
			result.Tamper = ((status & 0x20) == 0x20);
			result.DC = ((status & 0x10) == 0x10);
			result.AC = ((status & 0x08) == 0x08);
			result.POR = ((status & 0x04) == 0x04);

			// Same mode encoding as readers: 1 Open, 2 Close, 3 Duty, 0 Unknown.
			switch (status & 0x03)
			{
				case 0x01:
					result.Mode = AbcLiftMode.Open;
					break;
				case 0x02:
					result.Mode = AbcLiftMode.Close;
					break;
				case 0x03:
					result.Mode = AbcLiftMode.Duty;
					break;
				default:
					result.Mode = AbcLiftMode.Unknown;
					break;
			}

			return result;
		}

		public override AbcPacket BuildGetTambourStatus(byte address)
		{
			return new AbcPacket()
			{
				Command = 0xA1,
				Data = { address }
			};
		}

		public override AbcTambourStatus ParseGetTambourStatus(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// Needs three data bytes: status at index 1 and extended status at index 2.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0xA1, 0x03 }
			});

			return this.toAbcTambourStatus(packet.Data[0x01], packet.Data[0x02]);
		}

		public override AbcPacket BuildGetTambourStatusList()
		{
			return new AbcPacket()
			{
				Command = 0xA2
			};
		}

		public override List<AbcTambourStatus> ParseGetTambourStatusList(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			// The reply holds 0x10 (16) bytes: eight status bytes, then eight extended status
			// bytes.
			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0xA2, 0x10 }
			});

			List<AbcTambourStatus> result = new List<AbcTambourStatus>();

			for (Int32 address = 0x00; address < 0x08; address++)
			{
				// Tambour i pairs byte i with byte 8 + i; for example tambour 2 uses bytes 2 and
				// 10.
				result.Add(this.toAbcTambourStatus(packet.Data[address], packet.Data[0x08 + address]));
			}

			return result;
		}

		/// <summary>
		/// Decodes two bytes per tambour: alarms and zone flags from status, connection, alarm,
		/// busy and mode from statusEx.
		/// </summary>
		private AbcTambourStatus toAbcTambourStatus(Byte status, Byte statusEx)
		{
			AbcTambourStatus result = new AbcTambourStatus()
			{
				Tamper = ((status & 0x80) == 0x80),
				DC = ((status & 0x40) == 0x40),
				AC = ((status & 0x20) == 0x20)
			};

			// The low four bits become the four zone flags, bit 0 first, so 0x05 yields true,
			// false, true, false.
			result.ZoneList.Add(((status & 0x01) == 0x01));
			result.ZoneList.Add(((status & 0x02) == 0x02));
			result.ZoneList.Add(((status & 0x04) == 0x04));
			result.ZoneList.Add(((status & 0x08) == 0x08));

			result.CriteriaConnect = ((statusEx & 0x80) == 0x80);
			result.Alarm = ((statusEx & 0x08) == 0x08);
			result.Busy = ((statusEx & 0x04) == 0x04);

			// The mode uses the low two bits of statusEx with the same values as readers and
			// lifts: 1 Open, 2 Close, 3 Duty, 0 Unknown.
			switch (statusEx & 0x03)
			{
				case 0x01:
					result.Mode = AbcTambourMode.Open;
					break;
				case 0x02:
					result.Mode = AbcTambourMode.Close;
					break;
				case 0x03:
					result.Mode = AbcTambourMode.Duty;
					break;
				default:
					result.Mode = AbcTambourMode.Unknown;
					break;
			}

			return result;
		}

		public override AbcPacket BuildFireAlarmDeactivate()
		{
			return new AbcPacket()
			{
				Command = 0x91
			};
		}

		/// <summary>
		/// Returns nothing; a reply other than 0x06 with no data throws.
		/// </summary>
		public override void ParseFireAlarmDeactivate(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// The reader control commands 0x53 to 0x58 all send one address byte as given and accept
		/// only a 0x06 reply with no data.
		/// </summary>
		public override AbcPacket BuildReaderDuty(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x53,
				Data = { address }
			};
		}

		public override void ParseReaderDuty(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildReaderClose(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x54,
				Data = { address }
			};
		}

		public override void ParseReaderClose(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildReaderOpen(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x55,
				Data = { address }
			};
		}

		public override void ParseReaderOpen(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildReaderForcedAccess(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x56,
				Data = { address }
			};
		}

		public override void ParseReaderForcedAccess(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildReaderArcOn(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x57,
				Data = { address }
			};
		}

		public override void ParseReaderArcOn(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildReaderArcOff(byte address)
		{
			return new AbcPacket()
			{
				Command = 0x58,
				Data = { address }
			};
		}

		public override void ParseReaderArcOff(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// Produces the zone address and one byte holding eight state flags.
		/// </summary>
		public override AbcPacket BuildSetAccessZoneStatus(byte address, AbcAccessZoneStatus status)
		{
			if (status == null)
			{
				throw new System.ArgumentNullException("status");
			}

			if (address >= 0x40)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x40));
			}

			AbcPacket result = new AbcPacket();
			result.Command = 0x83;
			result.Data.Add(address);

			// Exactly eight flags are required, one per bit of the data byte.
			if (status.Status.Count != 0x08)
			{
				throw new System.ArgumentException("status.Status.Count is not equal to 8");
			}

			Int32 value = 0x00;
			// Flag b becomes bit b, the reverse of ParseGetAccessZoneStatus; for example true,
			// false, true, then five false gives 0x05.
			for (Int32 bit = 0x00; bit < 0x08; bit++)
			{
				Int32 mask = 0x01 << bit;
				value |= (status.Status[bit] ? mask : 0x00);
			}

			result.Data.Add((Byte)value);

			return result;
		}

		public override void ParseSetAccessZoneStatus(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// Lift commands 0x73 to 0x75 allow addresses 0 to 3, matching the four lifts in
		/// BuildSetLiftList.
		/// </summary>
		public override AbcPacket BuildLiftDuty(byte address)
		{
			if (address >= 0x04)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x04));
			}

			return new AbcPacket()
			{
				Command = 0x73,
				Data = { address }
			};
		}

		public override void ParseLiftDuty(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildLiftClose(byte address)
		{
			if (address >= 0x04)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x04));
			}

			return new AbcPacket()
			{
				Command = 0x74,
				Data = { address }
			};
		}

		public override void ParseLiftClose(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildLiftOpen(byte address)
		{
			if (address >= 0x04)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x04));
			}

			return new AbcPacket()
			{
				Command = 0x75,
				Data = { address }
			};
		}

		public override void ParseLiftOpen(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		/// <summary>
		/// Tambour commands 0xA3 to 0xA6 allow addresses 0 to 7, matching the eight tambours in
		/// BuildSetTambourList.
		/// </summary>
		public override AbcPacket BuildTambourDuty(byte address)
		{
			if (address >= 0x08)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x08));
			}

			return new AbcPacket()
			{
				Command = 0xA3,
				Data = { address }
			};
		}

		public override void ParseTambourDuty(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{ 
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildTambourClose(byte address)
		{
			if (address >= 0x08)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x08));
			}

			return new AbcPacket()
			{
				Command = 0xA4,
				Data = { address }
			};
		}

		public override void ParseTambourClose(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildTambourOpen(byte address)
		{
			if (address >= 0x08)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x08));
			}

			return new AbcPacket()
			{
				Command = 0xA5,
				Data = { address }
			};
		}

		public override void ParseTambourOpen(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildTambourReset(byte address)
		{
			if (address >= 0x08)
			{
				throw new System.ArgumentOutOfRangeException("address", String.Format("address greater than or equal to {0}", 0x08));
			}

			return new AbcPacket()
			{
				Command = 0xA6,
				Data = { address }
			};
		}

		public override void ParseTambourReset(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }
			});
		}

		public override AbcPacket BuildEraseEventDB()
		{
			return new AbcPacket()
			{
				Command = 0xE0
			};
		}

		/// <summary>
		/// 0x06 gives true, 0x02 gives false, anything else throws.
		/// </summary>
		public override bool ParseEraseEventDB(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			this.checkPacket(packet, new Dictionary<byte, int>()
			{
				{ 0x06, 0x00 }, { 0x02, 0x00 }
			});

			if (packet.Command != 0x06)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Commands 0x03 and 0x04 ask for an event; the reply is decoded by ParseEvent.
		/// </summary>
		public override AbcPacket BuildGetEventRS232()
		{
			return new AbcPacket()
			{
				Command = 0x03
			};
		}

		public override AbcPacket BuildGetNextEventRS232()
		{
			return new AbcPacket()
			{
				Command = 0x04
			};

		}

		/// <summary>
		/// Unlike the other parsers this one does not call checkPacket; it chooses the decoding by
		/// the reply command, and a command other than 0x03 or 0x05 returns the fresh AbcEvent with
		/// no field set here.
		/// </summary>
		public override AbcEvent ParseEvent(AbcPacket packet)
		{
			if (packet == null)
			{
				throw new System.ArgumentNullException("packet");
			}

			AbcEvent result = new AbcEvent();

			switch (packet.Command)
			{
				case 0x03:
					result.EventType = AbcEventType.Event;
					// The event number is little-endian, low byte first; bytes 0x34 0x12 give
					// 0x1234, whereas the card code further down is big-endian.
					result.EventData.Number = (UInt16)((packet.Data[0x01] << 0x08) | packet.Data[0x00]);
					result.EventData.EventType = packet.Data[0x02];
					// The top two bits are kept in place, not shifted; for example 0xC5 gives
					// SourceType 0xC0 and SourceAddress 5.
					result.EventData.SourceType = (Byte)(packet.Data[0x03] & 0xC0);
					result.EventData.SourceAddress = (Byte)(packet.Data[0x03] & 0x3F);

					// Bytes 4 to 10 hold the BCD time; any failure while converting it is reported
					// as AbcIncorrectPacketException.
					try
					{
						result.EventData.Time = Utils.BCD.YYMMDDDWHHMMSSToDateTime(packet.Data.GetRange(0x04, 0x07));
					}
					catch
					{
						throw new AbcIncorrectPacketException();
					}

					// Whether card fields follow depends on bit 0x80 of the event type byte; only
					// then are bytes 11 to 13 read.
					result.EventData.HasCard = ((packet.Data[0x02] & 0x80) == 0x80);
					if (result.EventData.HasCard)
					{
						result.EventData.CardFacility = packet.Data[0x0B];
						result.EventData.CardCode = (UInt16)((packet.Data[0x0C] << 0x08) | packet.Data[0x0D]);
					}

					break;
				case 0x05:

					// A reader access request carries code, reader number, facility and a
					// big-endian card code in five bytes.
					result.EventType = AbcEventType.ReaderAccessRequestEvent;
					result.ReaderAccessRequestEventData.RarCode = packet.Data[0x00];
					result.ReaderAccessRequestEventData.ReaderNumber = packet.Data[0x01];
					result.ReaderAccessRequestEventData.CardFacility = packet.Data[0x02];
					result.ReaderAccessRequestEventData.CardCode = (UInt16)((packet.Data[0x03] << 0x08) | packet.Data[0x04]);

					break;
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Maps each accepted reply command to the exact number of data bytes it must carry.
		/// </summary>
		protected void checkPacket(AbcPacket packet, Dictionary<Byte, Int32> packetData)
		{
			Int32 length = 0;
			// Rejects a reply if its command is missing from the table or its data length differs;
			// for example the table {0x06: 0, 0x02: 0} accepts an empty 0x06 but rejects 0x06 with
			// one byte.
			if (!packetData.TryGetValue(packet.Command, out length) || (packet.Data.Count != length))
			{
				throw new AbcIncorrectPacketException();
			}
		}
	}
}
