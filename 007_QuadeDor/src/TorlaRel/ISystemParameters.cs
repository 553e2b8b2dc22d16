/*
 * Declares per-id queries for a system parameter's name, value pairs, read-only flag and range.
 */
using System;
using System.Collections.Generic;

namespace TorlaRel
{
    public interface ISystemParameters
    {
        string SysParamName(uint id);
        List<Tuple<int, string>> SysParamValues(uint id);
        bool SysIsReadOnly(uint id);
        Tuple<int, int> SysRanges(uint id);
    }
}
