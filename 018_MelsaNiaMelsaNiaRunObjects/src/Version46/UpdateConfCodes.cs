// Codes the driver writes to the controller's kdUpdateConf row and reader kinds (declared nowhere in
// the part): written from their callers in Version46. The numbers the controller firmware expects are
// not in the code; the ones below are this build's (the controller stand-in applies whatever code is
// written and changes the value when done). Where a caller shows the protocol (2000 applies the
// configuration and is confirmed by 202, kdReaders 3 announces a virtual reader command) it is kept.
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    internal static class G2Util
    {
        /// <summary>extOpt codes that apply the elevator DOP/COP masks of one KONE connection.</summary>
        internal enum KdUpdateConfValue
        {
            DOP_GLOBAL_ACCESS_CONN1 = 2101,
            DOP_GLOBAL_ACCESS_CONN2 = 2102,
            COP_GLOBAL_ACCESS_CONN1 = 2103,
            COP_GLOBAL_ACCESS_CONN2 = 2104,
            DOP_SPECIFIC_ACCESS_CONN1 = 2105,
            DOP_SPECIFIC_ACCESS_CONN2 = 2106,
        }
    }

    /// <summary>extOpt codes that update, apply or remove the elevator masks.</summary>
    internal enum EExtOpt
    {
        eUpdateCopSpecifMask = 2111,
        eApplyCopSpecifMask = 2112,
        eDeinitializeDopGlobalMask = 2113,
        eDeinitializeCopGlobalMask = 2114,
        eDeinitializeDopSpecMask = 2115,
        eDeinitializeCopSpecMask = 2116,
    }

    /// <summary>extOpt values of the zone configuration.</summary>
    internal enum ZoneFlags
    {
        /// <summary>The confirmation the controller writes once it applied the configuration (2000).</summary>
        ExtOptPending = 202,
    }

    /// <summary>Values of kdUpdateConf.kdReaders: reader settings changed, a reader command, a virtual reader command.</summary>
    internal enum CONF_UPDATE_COLUMNS
    {
        READER_SETTINGS = 1,
        READER = 2,
        VIRTUAL_READER = 3,
    }

    /// <summary>The kind of reader as written to kdReaders (normal, elevator DOP/COP/modernization, IO16 elevator).</summary>
    internal enum KoneReaderType
    {
        NORMAL_READER = 0,
        DOP = 1,
        COP = 2,
        MODERNIZE = 3,
        WINDA = 4,
    }
}
