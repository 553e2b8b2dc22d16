/*
 * Helpers that report validation problems through an optional callback: Validate runs
 * DataAnnotations on a whole object, and ValidateIsSpecified checks one Msg parameter for a
 * non-blank value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace RalroFen
{
    internal static class ValidationExtensions
    {
        /// <summary>
        /// Выполняет проверку объекта, используя DataAnnotations.
        /// </summary>
        /// <param name="processError">Обработчик ошибок валидации.</param>
        /// <returns>True, если ошибок нет.</returns>
        internal static bool Validate(this IDataErrorInfo source, Action<string> processError = null)
        {
            if (processError == null)
            {
                // A no-op handler lets the loop below call processError unconditionally.
                processError = _ => { };
            }

            var results = new List<ValidationResult>();

            bool isValid = Validator.TryValidateObject(source, new ValidationContext(source), results, validateAllProperties: true);
            results.ForEach(e => processError(e.ErrorMessage));

            return isValid;
        }

        internal static bool ValidateIsSpecified(this DRAREREX.Misc.Msg source, string parmName, Action<string> processError = null)
        {
            if (string.IsNullOrWhiteSpace(source.GetParam(parmName)))
            {
                // The description is looked up by the resource key PARAM_ plus the name, so
                // parameter "computer" uses PARAM_computer; without a callback the check still
                // returns false, silently.
                string parmNameDescription = run.Properties.Resources.ResourceManager.GetString($"PARAM_{parmName}");
                processError?.Invoke(string.Format(run.Properties.Resources.ValidationParamIsNotSpecifiedFmt, parmNameDescription));
                return false;
            }
            return true;
        }
    }
}
