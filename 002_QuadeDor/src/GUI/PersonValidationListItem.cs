/*
 * Shows a person's validation result as a row: CoreId, name, then three check cells. Each cell
 * holds a red "!" when its check fails: card validation, required options, or unique and other
 * errors. A passing check leaves its cell empty.
 */
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal class PersonValidationListItem : ListViewItem
	{
		internal Person Person { get; private set; }
		internal Person.ICommonValidationResult ValidationResult { get; private set; }

		internal PersonValidationListItem(Person person, Person.ICommonValidationResult validationResult) : base(person.CoreId)
		{
			Person = person;
			ValidationResult = validationResult;
			UseItemStyleForSubItems = false;
			ImageIndex = Utils.GetDepTypeIconIndex(Person.TypeIndex);
			SubItems.Add(person.GetPersonFIO());

			if (ValidationResult.CardsValidation.IsSuccess)
				SubItems.Add(string.Empty);
			else SubItems.Add("!", SystemColors.ControlText, Color.Red, SystemFonts.DefaultFont);

			if (String.IsNullOrWhiteSpace(ValidationResult.RequiredOptionsError))
				SubItems.Add(string.Empty);
			else SubItems.Add("!", SystemColors.ControlText, Color.Red, SystemFonts.DefaultFont);

			// Unique-option errors and other errors share this last column, so either one alone
			// marks it.
			if (String.IsNullOrWhiteSpace(ValidationResult.UniqueOptionsError) && String.IsNullOrWhiteSpace(ValidationResult.OtherErrors))
				SubItems.Add(string.Empty);
			else SubItems.Add("!", SystemColors.ControlText, Color.Red, SystemFonts.DefaultFont);
		}
	}
}
