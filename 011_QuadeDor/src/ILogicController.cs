/*
 * Declares a controller contract: a person-photo-sent event, and calls to check whether a react
 * needs a comment, free controls, report template reacts and request person files.
 */
using EditorWpf;
using System;

namespace QuadeDor {

	internal interface ILogicController {
		event EventHandler<PersonPhotoSentArgs> OnPersonPhotoSent;

		bool IsReactNeedsToBeCommented(string reactId);
		void FreeAllControls();
		void TemplateReactOccurs(ButtonArgs buttonArgs, DRAREREX.Misc.Msg message, string operatorComment);
		void PersonFileRequested(string personId, bool photoIsPresent, DateTime photoDateTime, string expectedFileFrom, string expectedFileTo);
	}

}
