/*
 * Adapts one family of terminals to the shared controller base by translating between the driver's
 * numbered system parameters and named string settings. In one direction,
 * GetUpdateParamsDictionary looks up each system parameter by key and copies its raw value under a
 * fixed setting name; the search code also calls it directly, before any controller instance
 * exists. In the other, getCfgNative rebuilds the same sixteen settings as numbered parameters,
 * writes the differing ones into the list read from the device, and returns null when nothing
 * differs. Input/output events are not used: reading them yields an empty list and writing them
 * does nothing.
 */
namespace QuadeDor
{
  using TorlaRel.DeviceSDK;
  using TorlaRel.QuasarParams;
  using DRAREREX.Misc;
  using QuadeDor.bsveins_run.Properties;
  using System.Collections.Generic;

  internal class Quasar : Controller
  {
    public Quasar(Msg prms)
      : base(prms)
    {
    }

    /// <summary>
    /// Instance hook for the base class; it just forwards to the static mapping so both paths
    /// produce identical dictionaries.
    /// </summary>
    internal override Dictionary<string, object> GetUpdateParamsDictionaryNative(List<DSDK_SYS_PARAMETER> sysParams)
    {
      return Quasar.GetUpdateParamsDictionary(sysParams);
    }

    /// <summary>
    /// Builds a fresh dictionary of sixteen entries, one lookup per key, each storing the
    /// parameter's value as read with no scaling or conversion. An empty or partial list is not
    /// pre-checked; every key is looked up regardless.
    /// </summary>
    internal static Dictionary<string, object> GetUpdateParamsDictionary(List<DSDK_SYS_PARAMETER> sysParams)
    {
      return new Dictionary<string, object>()
      {
        ["acs_mode"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WORK_MODE).value,
        ["direction"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_DIRECTION).value,
        ["matching_lvl"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_MATCHING_LEVEL).value,
        ["math_type"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_MATH_TYPE).value,
        ["system_mode"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_IDENT_MODE).value,
        ["relay_out_timeout"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_RELAY_INTERVAL).value,
        ["wgnd0_direction"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND0_DIRECTION).value,
        ["wgnd0_mode"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND0_MODE).value,
        ["wgnd0_pulse"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND0_PULSE).value,
        ["wgnd0_interval"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND0_INTERVAL).value,
        ["wgnd0_type"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND0_TYPE).value,
        ["wgnd1_direction"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND1_DIRECTION).value,
        ["wgnd1_mode"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND1_MODE).value,
        ["wgnd1_pulse"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND1_PULSE).value,
        ["wgnd1_interval"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND1_INTERVAL).value,
        ["wgnd1_type"] = Quasar.GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_WIEGAND1_TYPE).value
      };
    }

    /// <summary>
    /// Matches by comparing both ids as integers, so the enum key and the stored numeric id must
    /// share the same numbering; List.Find returns the first match in list order.
    /// </summary>
    private static DSDK_SYS_PARAMETER GetSysParameterByID(List<DSDK_SYS_PARAMETER> sysParams, SystemParametersKeys id)
    {
      return sysParams.Find(x => (int) x.id == (int) id);
    }

    /// <summary>
    /// Takes the parameters currently read from the device and edits that same list in place, so
    /// the caller's list holds the merged result afterwards. Each desired value comes from the
    /// named setting, cast from Int32 to uint.
    /// </summary>
    protected override List<DSDK_SYS_PARAMETER> getCfgNative(List<DSDK_SYS_PARAMETER> currentParams)
    {
      bool anyChanged = false;
      // Ids that do not appear in currentParams are skipped entirely, so this method only updates
      // parameters the device already reported and never adds new ones.
      foreach (DSDK_SYS_PARAMETER parameter in new List<DSDK_SYS_PARAMETER>()
      {
        new DSDK_SYS_PARAMETER()
        {
          id = 0U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("acs_mode")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 21U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("direction")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 3U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("matching_lvl")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 22U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("math_type")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 20U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("system_mode")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 9U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("relay_out_timeout")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 10U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd0_direction")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 11U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd0_mode")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 12U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd0_pulse")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 13U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd0_interval")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 14U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd0_type")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 15U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd1_direction")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 16U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd1_mode")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 17U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd1_pulse")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 18U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd1_interval")
        },
        new DSDK_SYS_PARAMETER()
        {
          id = 19U,
          value = (uint) this.DrarerexParams.GetParamAsInt32("wgnd1_type")
        }
      })
      {
        // FindIndex yields -1 for an absent id, which the guard below rejects.
        int index = currentParams.FindIndex(p => p.id == parameter.id);
        // Only changed entries are replaced, and anyChanged records whether any entry differed.
        if (index >= 0 && currentParams[index].value != parameter.value)
        {
          // The whole struct or object is replaced, so id and value both come from the desired
          // entry. For example, if the device reports matching_lvl as 3 and the setting holds 5,
          // this entry is swapped and anyChanged becomes true.
          currentParams[index] = parameter;
          anyChanged = true;
        }
      }
      // When every desired value already equals the device's value, a notice is sent and null is
      // returned instead of the list, so callers must treat null as nothing to write.
      if (!anyChanged)
      {
        this.SendSysMessage(Resources.UniPassConfigWriteRejectedFullMatchWithCurrentConfig);
        return null;
      }
      return currentParams;
    }

    /// <summary>Quasar terminals have no IO table.</summary>
    protected override List<DSDK_IO_EVENT> getIoEventNative()
    {
      // A new empty list, not null, is returned on every call.
      return new List<DSDK_IO_EVENT>();
    }

    /// <summary>
    /// Intentionally empty: paramList is left exactly as passed in.
    /// </summary>
    protected override void setIoEvents(List<DSDK_IO_EVENT> ioEventList, ref Dictionary<string, object> paramList)
    {
    }
  }
}
