/*
 * Turns the boolean parameters of a Msg into action rights: create, modify and remove flags for
 * each storage-object type, plus several standalone permission and restriction flags. The
 * constructor and Update both run applyConfiguration, which rebuilds everything from the given
 * message, so values from an earlier message do not linger. GetRights then answers lookups against
 * that table.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;

namespace QuadeDor
{
	/// <summary>
	/// Методы получения значений ограничений прав на действия.
	/// </summary>
	internal class RightsConfiguration
	{
		private Dictionary<Type, Item> _rightsSync;

		/// <summary>
		/// Looks up by exact Type, so a type missing from the table, including a subtype of a
		/// listed type, gets Item.Default with every right denied.
		/// </summary>
		internal Item GetRights(Type objType)
		{
			Item result;

			if (!_rightsSync.TryGetValue(objType, out result))
				return Item.Default;
			else
				return result;
		}

		internal bool NewRootDepVisible { get; private set; }

		internal bool ChangeTypePossible { get; private set; }

		internal bool ChangeDepPossible { get; private set; }

		internal bool ChangeRegionPossible { get; private set; }

		internal bool DelDepRestrict { get; private set; }

		internal bool DelLvlRestrict { get; private set; }

		internal bool DelTzRestrict { get; private set; }

		internal bool DelUsrRestrict { get; private set; }

		#region конфигурация
		private void applyConfiguration(Msg msg)
		{
			// Replacing the dictionary drops every entry from the previous message, and any type
			// not re-added below falls back to Item.Default.
			_rightsSync = new Dictionary<Type, Item>();

			// CoreMain and WTHoliday take CarteBlanche, granting all three actions no matter what
			// the message holds.
			_rightsSync[typeof(StorageObjects.CoreMain)] = Item.CarteBlanche;

			// Each Item reads its three flags by parameter name at this moment, so later changes
			// in the source take effect only through Update.
			_rightsSync[typeof(StorageObjects.AccessLevel)] = new Item(msg, "levels_add", "levels_change", "levels_delete");
			_rightsSync[typeof(StorageObjects.Person)] = new Item(msg, "users_add", "users_change", "users_delete");
			_rightsSync[typeof(StorageObjects.CustomIdentifier)] = new Item(msg, "ciis_add", "ciis_change", "ciis_delete");
			_rightsSync[typeof(StorageObjects.Timezone)] = new Item(msg, "tzs_add", "tzs_change", "tzs_delete");
			_rightsSync[typeof(StorageObjects.Department)] = new Item(msg, "departments_add", "departments_change", "departments_delete");
			_rightsSync[typeof(StorageObjects.CoreArea)] = new Item(msg, "areas_add", "areas_change", "areas_delete");
			_rightsSync[typeof(StorageObjects.CoreRegion)] = new Item(msg, "regions_add", "regions_change", "regions_delete");
			_rightsSync[typeof(StorageObjects.WTSchedule)] = new Item(msg, "schedules_add", "schedules_change", "schedules_delete");
			_rightsSync[typeof(StorageObjects.WTScheme)] = new Item(msg, "schemes_add", "schemes_change", "schemes_delete");
			_rightsSync[typeof(StorageObjects.WTPeriod)] = new Item(msg, "periods_add", "periods_change", "periods_delete");
			_rightsSync[typeof(StorageObjects.WTDocument)] = new Item(msg, "documents_add", "documents_change", "documents_delete");
			_rightsSync[typeof(StorageObjects.WTHoliday)] = Item.CarteBlanche;

			// These flags are also read only here and stay fixed until the next Update.
			NewRootDepVisible = msg.GetParamAsBool("new_root_dep_visible");
			DelDepRestrict = msg.GetParamAsBool("del_dep_restrict");
			DelLvlRestrict = msg.GetParamAsBool("del_lvl_restrict");
			DelTzRestrict = msg.GetParamAsBool("del_tz_restrict");
			DelUsrRestrict = msg.GetParamAsBool("del_usr_restrict");

			ChangeTypePossible = msg.GetParamAsBool("change_type_possible");
			ChangeDepPossible = msg.GetParamAsBool("change_dep_possible");
			ChangeRegionPossible = msg.GetParamAsBool("change_region_possible");
		}
		#endregion

		internal RightsConfiguration(Msg msg)
		{
			applyConfiguration(msg);
		}

		internal void Update(Msg msg)
		{
			applyConfiguration(msg);
		}

		internal class Item
		{
			internal readonly bool CanСreate;
			internal readonly bool CanModify;
			internal readonly bool CanRemove;

			/// <summary>
			/// Used only by Default and CarteBlanche to set all three flags to one value.
			/// </summary>
			private Item(bool value)
			{
				CanСreate = value;
				CanModify = value;
				CanRemove = value;
			}

			internal Item(Msg message, string createParam, string modifyParam, string removeParam)
			{
				CanСreate = message.GetParamAsBool(createParam);
				CanModify = message.GetParamAsBool(modifyParam);
				CanRemove = message.GetParamAsBool(removeParam);
			}

			/// <summary>
			/// Shared instances: Default denies every action, and CarteBlanche allows every one.
			/// </summary>
			internal static readonly Item Default = new Item(false);

			internal static readonly Item CarteBlanche = new Item(true);
		}
	}
}
