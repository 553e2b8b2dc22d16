using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary> Отрисовка в списке элемента типа WTDocument
	/// </summary>
	internal class WTDocumentListViewItem : StorageViewItem<WTDocument>
	{
		/// <summary> Отрисовка в списке элемента типа WTDocument
		/// </summary>
		/// <remarks>
		/// <para> 0 - наименование документа </para>
		/// <para> 1 - тип документа </para>
		/// <para> 2 - код </para>
		/// </remarks>
		/// <param name="document">элемент типа WTDocument</param>
		internal WTDocumentListViewItem(WTDocument document) : base(document)
		{
			// The document type value doubles as the image index, so the image list order must
			// follow the enum order.
			ImageIndex = (int)StorageObject.DocType;
			SubItems.Add(new ListViewSubItem(this, StorageObject.GetDocTypeName()));
			SubItems.Add(new ListViewSubItem(this, StorageObject.DigitCode.ToString()));
			SubItems.Add(new ListViewSubItem(this, StorageObject.Code));
			SubItems.Add(new ListViewSubItem(this, StorageObject.AddToWorktime ? account_manager_run.Properties.Resources.GUICustomValueBoolTrue : account_manager_run.Properties.Resources.GUICustomValueBoolFalse));
			UseItemStyleForSubItems = false;
		}
		/// <summary>
		/// Rewrites the four subitems added by the constructor at indexes 2 to 5; the image is
		/// refreshed too because the document type can change.
		/// </summary>
		protected override void update()
		{
			ImageIndex = (int)StorageObject.DocType;
			SubItems[2].Text = StorageObject.GetDocTypeName();
			SubItems[3].Text = StorageObject.DigitCode.ToString();
			SubItems[4].Text = StorageObject.Code;
			SubItems[5].Text = StorageObject.AddToWorktime ? account_manager_run.Properties.Resources.GUICustomValueBoolTrue : account_manager_run.Properties.Resources.GUICustomValueBoolFalse;
		}
	}
}
