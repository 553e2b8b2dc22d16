using System;
using System.Windows.Forms;

using QuadeDor.StorageObjects;

using QuadeDor.account_manager_run.Properties;


namespace QuadeDor.GUI.Cards
{
    /// <summary>
    /// Validity of the field value.
    /// </summary>
    internal class ValidationResult : EventArgs
    {
        /// <summary>
        /// True when the validated value is acceptable, false otherwise.
        /// </summary>
        internal readonly bool Result;
        internal ValidationResult(bool result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// Base class for controls representing card field input controls.
    /// Provides basic interface: card field value, current field error state.
    /// </summary>
    internal abstract class CardFieldControlBase : UserControl
    {
        private readonly CardFields _field;
        /// <summary>
        /// Initial field value.
        /// </summary>
        protected readonly string _initialValue;

        protected readonly CardFieldSettings _fieldSettings;

        /// <summary>
        /// Raised when field value is validated.
        /// </summary>
        internal event EventHandler<ValidationResult> OnValidationResult;

        /// <summary>
        /// Label to display field error.
        /// </summary>
        protected abstract Label getErrorInfoLabel { get; }
        /// <summary>
        /// Label with field name.
        /// </summary>
        protected abstract Label getFieldNameLabel { get; }

        /// <summary>
        /// Returns a value provided by user in this field.
        /// </summary>
        /// <returns></returns>
        internal abstract string GetFieldValue();
        /// <summary>
        /// Returns TRUE when the field value is valid; otherwise FALSE.
        /// </summary>
        internal bool IsValueValid { get; private set; }

        protected CardFieldControlBase(CardFields field, string initialValue, CardFieldSettings fieldSettings)
        {
            // The field starts out invalid until a subclass reports its first validation result
            // through processValidationResult.
            IsValueValid = false;

            this._field = field;
            this._initialValue = initialValue;
            this._fieldSettings = fieldSettings;
        }

        /// <summary>
        /// The base class does not call base.OnLoad, so handlers attached to the Load event are not
        /// raised.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Only the facility and card number fields are supported. Any other field throws here
            // when the control loads.
            switch (_field)
            {
                case CardFields.Facility:
                    getFieldNameLabel.Text = Resources.PersonFacility;
                    break;
                case CardFields.Code:
                    getFieldNameLabel.Text = Resources.PersonCardNumber;
                    break;
                default:
                    throw new InvalidOperationException("Unexpected card field!");
            }
        }

        /// <summary>
        /// Raises appropriate interface events.
        /// </summary>
        /// <param name="isValid"></param>
        protected void processValidationResult(bool isValid, string error)
        {
            // The state and the label are updated before the event is raised, so handlers already
            // see the new IsValueValid.
            IsValueValid = isValid;

            getErrorInfoLabel.Text = error;

            // Subscribers receive only the validity. The error text is shown only in the label.
            OnValidationResult.Raise(this, new ValidationResult(isValid));
        }
    }
}
