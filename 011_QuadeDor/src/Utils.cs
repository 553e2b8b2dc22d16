/*
 * Helpers: conversion of a decimal COLORREF string to a Color, and a test for parameter names that
 * match a reserved prefix or list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuadeDor.event_manager_run.Properties;
using System.Linq;

namespace QuadeDor
{
    internal static class Utils
    {
        internal static Color ParseCOLORREF( string colorrefString, Color defColor )
        {
            uint color;
            if( !string.IsNullOrEmpty( colorrefString ) && uint.TryParse( colorrefString, out color ) )
            {
                //for web color looks like number 0x00BBGGRR
                byte[] converted = BitConverter.GetBytes( color );
                // Example: 255 gives red and 65280 gives green, because BitConverter puts the low
                // byte first on little-endian machines. Empty, hex-prefixed or out-of-range text
                // returns defColor.
                return Color.FromArgb( converted[ 0 ], converted[ 1 ], converted[ 2 ] );
            }
            return defColor;
        }

        /// <summary>
        /// True if any doesn't match standard naming will return True
        /// </summary>
        internal static bool IsParamNameRestricted( string paramName )
        {
            // "rule_service_guid" and "_tmp" are restricted by prefix, "date" by the set below;
            // "card" is not restricted.
            return ( paramName.StartsWith( "rule_service" )
                || paramName.StartsWith( "_" )
                || _restrictedParamNames.Contains( paramName )
            );
        }
        static HashSet<string> _restrictedParamNames = new HashSet<string>{
                "parent_type",
                "core_global",
                "int_obj_id",
                "time",
                "parent_id",
                "fraction",
                "date"
            };
    }
}
