/*
 * Card event message carrying an interface, a reader, a unique ID and a note. Its text is chosen
 * from the event code, and its source is narrowed from controllers to a single reader.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using Lorroto.Intellect;

namespace Lorroto {
  class CardIdNoteMsg : Message {

    [Field(8)]
    public string InterfaceID { get; private set; }

    [Field(9)]
    public string ReaderAddress { get; private set; }

    [Field(10)]
    [MessageParam("unique_id")]
    public string UniqueID { get; private set; }

    [Field(11)]
    [MessageParam("param0")]
    public string Note { get; private set; }

    internal static Message GetMessage() {
      return new CardIdNoteMsg();
    }
    
    /// <summary>
    /// Starts from UNKNOWN_EVENT, which stays when EventCode is not an integer or is any number
    /// other than the two below. For example, code 40 gives PAP_GRANT_ACCESS and 41 gives
    /// PAP_DENY_ACCESS.
    /// </summary>
    protected override void GetMessageCode() {
      MessageText = "UNKNOWN_EVENT";
      int eventCodeValue;
      if (!Int32.TryParse(EventCode, out eventCodeValue))
        return;
      switch (eventCodeValue) {
        case 40:
          MessageText = "PAP_GRANT_ACCESS";
          break;
        case 41:
          MessageText = "PAP_DENY_ACCESS";
          break;
      }
    }

    /// <summary>
    /// Yields only readers, never the interface itself. A non-numeric InterfaceID yields nothing,
    /// and a controller that lacks the interface or the reader contributes nothing.
    /// </summary>
    internal override IEnumerable<IntellectObject> FindSource(IEnumerable<VertX_Controller> controllerList) {
      IEnumerable<IntellectObject> result = base.FindSource(controllerList);
      int interfaceId;
      if (Int32.TryParse(InterfaceID, out interfaceId)) {
        foreach (var controller in result) {
          var @interface = (controller as VertX_Controller).GetInterfaceByAddress(interfaceId);
          if (@interface != null) {
            Reader reader;
            if ((reader = @interface.GetReaderByAddress(ReaderAddress)) != null)
              yield return reader;
          }
        }
      }
    }
  }
}
