/*
 * Gives derived classes IDataErrorInfo answers computed from their DataAnnotations attributes: the
 * indexer validates one property and the Error property validates the whole object, so bindings
 * report errors without per-class code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace RalroFen.Utils
{
    public abstract class DataErrorInfo : IDataErrorInfo
    {
        /// <summary>
        /// Indexer for a property data validation. 
        /// </summary>
        [Browsable(false)]
        public string this[string property]
        {
            get
            {
                // for property-specific error
                var propertyInfo = TypeDescriptor.GetProperties(this)[property];
                // A name that is not a property of this object yields an empty string, as does a
                // property that passes; only the first failing message is returned.
                if (propertyInfo != null)
                {
                    var vr = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
                    var vc = new ValidationContext(this) { MemberName = property };

                    if (!Validator.TryValidateProperty(propertyInfo.GetValue(this), vc, vr))
                    {
                        return vr.First().ErrorMessage;
                    }
                }
                return string.Empty;
            }
        }

        [Browsable(false)]
        public string Error
        {
            get
            {
                var results = new List<ValidationResult>();
                Validator.TryValidateObject(this, new ValidationContext(this), results, validateAllProperties: true);
                // All messages are joined by newlines; an empty string means no errors were found.
                return string.Join(Environment.NewLine, results.Select(x => x.ErrorMessage));
            }
        }
    }
}
