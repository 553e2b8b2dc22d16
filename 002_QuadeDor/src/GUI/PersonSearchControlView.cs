/*
 * A search tab that pairs an expression editor in the left split panel with a person results view
 * in the right one. When the ExpressionController raises OnSearchCompleted, the handler pushes the
 * result into the embedded PersonSearchView and refreshes volatile data. Navigation requests from
 * the inner view are re-raised through the base class. Object creation, editing, listing and
 * selection overrides throw NotSupportedException, and selection updates go to the inner view.
 * Saved GUI parameters restore the size and splitter position. createViewParams captures the tab
 * name, limit and expressions, and Destroy detaches the search handler and drops the inner view's
 * saved parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	internal class PersonSearchControlView : StorageViewBase<Person>
	{
		/// <summary>
		/// Built in code rather than by the designer, so it is added to the right panel only after
		/// InitializeComponent has run.
		/// </summary>
		private PersonSearchView	_personView;
		private string			_searchTabName;
		private IContainer		components;
		private SplitContainer		searchSplitter;
		private ExpressionController	expressionController;

		/// <summary>
		/// viewGuid keys this control's saved parameters; personsViewGuid keys the separate ones of
		/// the embedded person view.
		/// </summary>
		internal PersonSearchControlView (Objects.Root rootInstance, Guid viewGuid, Guid personsViewGuid,
			string searchTabName, WaitController waitController,
			List<List<ExpressionControl>> initialExpressions = null, int searchLimit = 0)
		:base (rootInstance, viewGuid, waitController)
		{
			// Must run first: it creates searchSplitter and expressionController, which are used
			// below, and it applies saved size and splitter state.
			InitializeComponent ();

			_searchTabName = searchTabName;

			_personView = new PersonSearchView (rootInstance, personsViewGuid, waitController);
			_personView.Location = new Point (0, 0);
			_personView.Name = "personView";
			_personView.Size = new Size (486, 345);
			_personView.TabIndex = 0;
			_personView.Dock = DockStyle.Fill;
			_personView.OnNavigationRequest += onNavigationRequest;
			searchSplitter.Panel2.Controls.Add (_personView);

			expressionController.OnSearchCompleted += onSearchCompleted;
			expressionController.SearchLimit = searchLimit;
			// With null, the controller keeps whatever expressions it starts with.
			if (initialExpressions != null) {
				expressionController.SetupExpression (initialExpressions);
			}

			// The inner view is handed the controller only after the limit and initial expressions
			// are in place.
			_personView.SetSearchController (expressionController);
		}

		public IEnumerable<ExpressonRaw> GetExpressionRaws ()
		{
			return expressionController.GetExpressionRaws ();
		}

		internal PersonSearchView GetPersonView ()
		{
			return _personView;
		}

		/// <summary>
		/// _searchTabName is what createViewParams records, so it is replaced before the refresh.
		/// </summary>
		internal void OnSearchTabCaptionRenamed (string name)
		{
			_searchTabName = name;
			UpdateVolatileData ();
		}

		/// <summary>
		/// Refreshes the base data first, then the embedded view's.
		/// </summary>
		internal override void UpdateVolatileData ()
		{
			base.UpdateVolatileData();
			_personView.UpdateVolatileData ();
		}

		/// <summary>
		/// Called from InitializeComponent. Without saved parameters it only hooks splitter moves
		/// and returns the designer's 786x491. Otherwise Setup restores the splitter from the saved
		/// controls, hooks the same handler, and the saved ClientSize is returned.
		/// </summary>
		private Size applyGUIParamsAndGetSize ()
		{
			ViewGUIParamsBase viewParams;
			if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters (ViewGuid, out viewParams)) {
				searchSplitter.SplitterMoved += onAnySplitterMoved;

				return new Size (786, 491);
			}

			ParamsSplitConatainer.Setup (searchSplitter, viewParams.Controls, onAnySplitterMoved);
			return viewParams.ClientSize;
		}

		/// <summary>
		/// The splitter is the only child whose state is persisted; this list also feeds
		/// createViewParams.
		/// </summary>
		protected override List<ParamsControl> getParamControls ()
		{
			return new List<ParamsControl> () {
				new ParamsSplitConatainer (searchSplitter)
			};
		}

		void onNavigationRequest (object sender, NavigationArgs e)
		{
			RaiseNavigateRequest (e.Where, e.Subject, e.ExtraData);
		}

		void onSearchCompleted (object sender, SearchResultsArgs e)
		{
			// Results go to the inner view together with the current global storage, then volatile
			// data is refreshed so the new content is reflected.
			_personView.UpdateContent (CoreSingleton.Get ().Storage, e.Result);

			UpdateVolatileData ();
		}

		internal override void UpdateContent (Storage storage, object extraData)
		{
			// The storage argument is not used; the singleton's storage is passed instead, along
			// with extraData unchanged.
			_personView.UpdateContent (CoreSingleton.Get ().Storage, extraData);
		}

		protected override ModifyFormBase GetCreationForm (StorageObject parent, object exData = null)
		{
			// This control has no objects of its own to create, edit, list or search, so every
			// such override throws.
			throw new NotSupportedException ();
		}

		protected override ModifyFormBase GetModifyForm (List<StorageObject> modifiableObjects, object exData = null)
		{
			throw new NotSupportedException ();
		}

		protected override SearchFormBase<Person> GetSearchForm ()
		{
			throw new NotSupportedException ();
		}

		protected override void UpdateObjectViewProperties (StorageObject obj)
		{
			throw new NotSupportedException ();
		}

		protected override ListViewItem CreateListViewObjectItem (StorageObject obj)
		{
			throw new NotSupportedException ();
		}

		protected override StorageObject GetCurrentlySelectedViewObject ()
		{
			throw new NotSupportedException ();
		}

		internal override void UpdateCurrentlySelectedViewObjectProperties ()
		{
			_personView.UpdateCurrentlySelectedViewObjectProperties ();
		}

		protected override ListView ObjectsListView {
			get {
				// There is no list of its own; the person list lives in the embedded view.
				return null;
			}
		}

		#region members

		protected override ViewGUIParamsBase createViewParams ()
		{
			// Captures client size, splitter state, the inner view's GUID, tab name, search limit
			// and current expressions.
			return new ViewGUIParamsSearchCtrl (ClientSize, getParamControls (),
				_personView.ViewGuid, _searchTabName, expressionController.SearchLimit, expressionController.GetExpressions());
		}

		internal void Destroy () 
		{
			// Unhooks the search handler, removes only the inner view's saved entry, and then
			// writes the parameters out.
			expressionController.OnSearchCompleted -= onSearchCompleted;
			VolatileGUIParametersHelper.Get ().RemoveView (_personView.ViewGuid);

			VolatileGUIParametersHelper.Get ().UpdateRegistry ();
		}

		#endregion

		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.searchSplitter = new System.Windows.Forms.SplitContainer();
			this.expressionController = new ExpressionController();
			((System.ComponentModel.ISupportInitialize)(this.searchSplitter)).BeginInit();
			this.searchSplitter.Panel1.SuspendLayout();
			this.searchSplitter.Panel2.SuspendLayout();
			this.searchSplitter.SuspendLayout();
			this.SuspendLayout();
			// 
			// searchSplitter
			// 
			this.searchSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchSplitter.Location = new System.Drawing.Point(0, 0);
			this.searchSplitter.Name = "splitContainer1";
			// 
			// searchSplitter.Panel1
			// 
			this.searchSplitter.Panel1.Controls.Add(this.expressionController);
			this.searchSplitter.Size = new System.Drawing.Size(786, 491);
			this.searchSplitter.SplitterDistance = 262;
			this.searchSplitter.TabIndex = 0;
			// 
			// expressionController
			// 
			this.expressionController.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.expressionController.Dock = System.Windows.Forms.DockStyle.Fill;
			this.expressionController.Location = new System.Drawing.Point(0, 0);
			this.expressionController.Name = "expressionController1";
			this.expressionController.Size = new System.Drawing.Size(262, 491);
			this.expressionController.TabIndex = 0;
			// 
			// PersonSearchControlView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.searchSplitter);
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Name = "PersonSearchControlView";
			// Size comes from saved parameters or the default while layout is still suspended,
			// before the splitter finishes initialising.
			this.Size = this.applyGUIParamsAndGetSize ();
			this.searchSplitter.Panel1.ResumeLayout(false);
			this.searchSplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.searchSplitter)).EndInit();
			this.searchSplitter.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
