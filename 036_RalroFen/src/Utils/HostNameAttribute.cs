/*
 * Validates that a value is a string that Uri.CheckHostName recognises as a DNS name or IP
 * address; null, non-string and malformed values fail, with a message formatted from a resource.
 */
using RalroFen.run.Properties;
using System;
using System.ComponentModel.DataAnnotations;

namespace RalroFen.Utils
{
    public class HostNameAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var result = Uri.CheckHostName(value as string);
            return (result != UriHostNameType.Unknown);
        }

        public override string FormatErrorMessage(string name)
        {
            return String.Format(Resources.ValidationInvalidHostNameFmt, name);
        }
    }
}
