/*
 * Shows recognized passport fields as list rows for three recognition engines, with the recognized
 * text in column 1 coloured by confidence. RecognizedListViewItem is the shared base and keeps the
 * value a user may correct. Each engine-specific subclass sets Status from trust, adds the
 * coloured column and, for the two symbol-based engines, builds a field image with untrusted
 * symbols underlined. Correct overwrites column 1. SetupRich copies the current value into a
 * RichTextBox and marks untrusted symbols red only while no correction has been made.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal class PassportFieldListItem : ListViewItem
	{
		internal readonly ScAPI.IFieldValue Value;

		internal PassportFieldListItem(ScAPI.IFieldValue value)
			: base(value.Field.Title)
		{
			Value = value;
			// Turned off so the per-cell colours added below are drawn instead of the row's style.
			base.UseItemStyleForSubItems = false;

			Color back;
			switch (value.RecogStatus)
			{
				case ScAPI.FieldRecogStatus.frsOK:
					back = Color.Yellow; break;
				case ScAPI.FieldRecogStatus.frsReject:
					back = Color.Red; break;
				default:
					// Any other status adds plain text and returns early, which skips the coloured
					// add after the switch.
					base.SubItems.Add(value.Text); return;
			}
			base.SubItems.Add(value.Text, SystemColors.ControlText, back, SystemFonts.DefaultFont);
		}
	}

	internal abstract class RecognizedListViewItem : ListViewItem, IRecogItem
	{
		/// <summary>
		/// Starts as the recognized value passed to the constructor and is replaced only by
		/// Correct.
		/// </summary>
		public string CorrectedValue { get; private set; }
		protected bool corrected { get; private set; }

		public abstract string Id { get; }
		public abstract string FieldName { get; }
		public abstract Bitmap Image { get; }
		public abstract void SetupRich(RichTextBox rich);
		public abstract RecogStatus Status { get; protected set; }

		/// <summary>
		/// Needs the column-1 cell that each subclass constructor adds. It repaints that cell light
		/// sea green so a corrected value stands apart from the confidence colours.
		/// </summary>
		internal void Correct(string corrected)
		{
			this.corrected = true;
			CorrectedValue = corrected;
			SubItems[1].Text = CorrectedValue;
			SubItems[1].BackColor = System.Drawing.Color.LightSeaGreen;
		}

		protected RecognizedListViewItem(string name, string value)
			: base(name)
		{
			this.corrected = false;
			this.CorrectedValue = value;
			UseItemStyleForSubItems = false;
		}
	}

	internal class PassportFieldAbbyyListItem : RecognizedListViewItem
	{
		private readonly Bitmap _image;

		private readonly ABBYY.PassportReaderSdk.IFieldsCollection _collection;
		private readonly ABBYY.PassportReaderSdk.IRecognizedField _field;

		public override string Id
		{
			get { return _field.Id; }
		}

		public override string FieldName
		{
			get { return _field.Name; }
		}

		public override Bitmap Image
		{
			get { return _image; }
		}

		public override RecogStatus Status
		{
			get;
			protected set;
		}

		public override void SetupRich(RichTextBox rich)
		{
			rich.SuspendLayout();
			rich.Text = CorrectedValue;

			// Symbol positions refer to the recognized text, so once a correction replaces that
			// text the red marking is skipped.
			if (!corrected)
			{
				for (int i = 0; i < _field.Length; ++i)
				{
					if (!_field.Symbol(i).Trusted)
					{
						// Symbol i is matched to character i of the box text, one character per
						// symbol.
						rich.Select(i, 1);
						rich.SelectionColor = System.Drawing.Color.Red;
					}
				}
			}

			rich.ResumeLayout();
		}

		internal PassportFieldAbbyyListItem(ABBYY.PassportReaderSdk.IFieldsCollection collection, ABBYY.PassportReaderSdk.IRecognizedField field) : base(field.Name, field.Value)
		{
			_collection = collection;
			_field = field;
			_image = null;

			// An image supplied with the field is used as it is. Otherwise one is cut from the
			// page image, but only when the field has a positive width and height.
			if (_field.Image != null)
			{
				_image = _field.Image as Bitmap;
			}
			else if (_field.Width > 0 && _field.Height > 0)
			{
				// The crop is 2 px wider and taller than the field and starts 1 px left of it and
				// 2 px above it. For example, a field at (100, 50) sized 40×10 yields a 42×12
				// bitmap copied from the source rectangle (99, 48, 42, 12).
				_image = new Bitmap(_field.Width + 2, _field.Height + 2);
				using (var g = Graphics.FromImage(_image))
				{
					g.DrawImage(_collection.Image, new Rectangle(0, 0, _image.Width, _image.Height),
						new Rectangle(_field.Left - 1, _field.Top - 2, _image.Width, _image.Height), GraphicsUnit.Pixel);
					for (int i = 0; i < field.Length; ++i)
					{
						var symbol = field.Symbol(i);
						if (!symbol.Trusted)
						{
							// Coordinates are made relative to the field. The red line sits 4 px
							// below the symbol and runs 2 px past its width. A 6×8 symbol at (110,
							// 52) in a field at (100, 50) gets a line from (10, 14) to (18, 14).
							g.DrawLine(new Pen(System.Drawing.Color.Red, 2), symbol.Left - _field.Left,
								symbol.Top - _field.Top + symbol.Height + 4, symbol.Left - _field.Left + symbol.Width + 2,
								symbol.Top - _field.Top + symbol.Height + 4);
						}
					}
					g.Flush();
				}
			}

			// No untrusted symbols gives Trusted, all untrusted gives Error, and anything in
			// between gives Warning. For example, 3 untrusted out of 5 is Warning. A field of
			// length 0 counts as Trusted.
			int notTrustedCount = 0;
			for (int i = 0; i < field.Length; ++i)
			{
				if (!field.Symbol(i).Trusted)
					++notTrustedCount;
			}

			if (notTrustedCount == 0)
			{
				Status = RecogStatus.Trusted;
				SubItems.Add(field.Value);
			}
			else
			{
				Status = notTrustedCount == field.Length ? RecogStatus.Error : RecogStatus.Warning;
				SubItems.Add(field.Value, SystemColors.ControlText, Color.Red, SystemFonts.DefaultFont);
			}
		}
	}

	internal class PassportFieldContentAIListItem : RecognizedListViewItem
	{
		private readonly Bitmap _image;

		private readonly PassportReader.SDK.IFieldsCollection _collection;
		private readonly PassportReader.SDK.IRecognizedField _field;

		public override string Id
		{
			get { return _field.Id; }
		}

		public override string FieldName
		{
			get { return _field.Name; }
		}

		public override Bitmap Image
		{
			get { return _image; }
		}

		public override RecogStatus Status
		{
			get;
			protected set;
		}

		public override void SetupRich(RichTextBox rich)
		{
			rich.SuspendLayout();
			rich.Text = CorrectedValue;

			if (!corrected)
			{
				for (int i = 0; i < _field.Length; ++i)
				{
					if (!_field.Symbol(i).Trusted)
					{
						rich.Select(i, 1);
						rich.SelectionColor = System.Drawing.Color.Red;
					}
				}
			}

			rich.ResumeLayout();
		}

		/// <summary>
		/// Repeats the ABBYY item's steps for image cropping, underlining and status, using the
		/// PassportReader SDK types.
		/// </summary>
		internal PassportFieldContentAIListItem(PassportReader.SDK.IFieldsCollection collection, PassportReader.SDK.IRecognizedField field)
			: base(field.Name, field.Value)
		{
			_collection = collection;
			_field = field;
			_image = null;

			if (_field.Image != null)
			{
				_image = _field.Image as Bitmap;
			}
			else if (_field.Width > 0 && _field.Height > 0)
			{
				_image = new Bitmap(_field.Width + 2, _field.Height + 2);
				using (var g = Graphics.FromImage(_image))
				{
					g.DrawImage(_collection.Image, new Rectangle(0, 0, _image.Width, _image.Height),
						new Rectangle(_field.Left - 1, _field.Top - 2, _image.Width, _image.Height), GraphicsUnit.Pixel);
					for (int i = 0; i < field.Length; ++i)
					{
						var symbol = field.Symbol(i);
						if (!symbol.Trusted)
						{
							g.DrawLine(new Pen(System.Drawing.Color.Red, 2), symbol.Left - _field.Left,
								symbol.Top - _field.Top + symbol.Height + 4, symbol.Left - _field.Left + symbol.Width + 2,
								symbol.Top - _field.Top + symbol.Height + 4);
						}
					}
					g.Flush();
				}
			}

			int notTrustedCount = 0;
			for (int i = 0; i < field.Length; ++i)
			{
				if (!field.Symbol(i).Trusted)
					++notTrustedCount;
			}

			if (notTrustedCount == 0)
			{
				Status = RecogStatus.Trusted;
				SubItems.Add(field.Value);
			}
			else
			{
				Status = notTrustedCount == field.Length ? RecogStatus.Error : RecogStatus.Warning;
				SubItems.Add(field.Value, SystemColors.ControlText, Color.Red, SystemFonts.DefaultFont);
			}
		}
	}

	internal class PassportFieldScanifyListItem : RecognizedListViewItem
	{
		private readonly ScAPI.IFieldValue _field;

		public override string Id
		{
			get { return _field.Field.Id; }
		}

		public override string FieldName
		{
			get { return _field.Field.Title; }
		}

		public override Bitmap Image
		{
			// This engine supplies no field image, and SetupRich below only copies the text, with
			// no symbol marking.
			get { return null; }
		}

		public override RecogStatus Status
		{
			get;
			protected set;
		}

		public override void SetupRich(RichTextBox rich)
		{
			rich.Text = CorrectedValue;
		}

		internal PassportFieldScanifyListItem(ScAPI.IFieldValue field)
			: base(field.Field.Title, field.Text)
		{
			_field = field;

			// frsOK maps to Warning on yellow rather than to Trusted. frsReject maps to Error on
			// red. Any other status is Trusted with plain text.
			switch (field.RecogStatus)
			{
				case ScAPI.FieldRecogStatus.frsOK:
					{
						Status = RecogStatus.Warning;
						SubItems.Add(field.Text, SystemColors.ControlText, System.Drawing.Color.Yellow, SystemFonts.DefaultFont);
						break;
					}
				case ScAPI.FieldRecogStatus.frsReject:
					{
						Status = RecogStatus.Error;
						SubItems.Add(field.Text, SystemColors.ControlText, Color.Red, SystemFonts.DefaultFont);
						break;
					}
				default:
					{
						Status = RecogStatus.Trusted;
						SubItems.Add(field.Text);
						break;
					}
			}
		}
	}
}
