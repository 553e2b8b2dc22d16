/*
 * Defines the WRONG_PIN message, carrying an interface, a reader, a unique ID and a PIN tagged as
 * parameter pin. Its source resolves from controllers to the reader at ReaderAddress.
 */
using System;
using System.Collections.Generic;
using Lorroto.Intellect;
using DRAREREX.Misc;

namespace Lorroto {
  class CardIdPinMsg : Message {
    
    [Field(8)]
    public string InterfaceID { get; private set; }


    [Field(9)]
    public string ReaderAddress { get; private set; }

    [Field(10)]
    [MessageParam("unique_id")]
    public string UniqueID { get; private set; }

    [Field(11)]
    [MessageParam("pin")]
    public string Pin { get; private set; }
    
    internal static Message GetMessage() {
      return new CardIdPinMsg();
    }
    
    protected override void GetMessageCode() {
      MessageText = "WRONG_PIN";
    }


    /// <summary>
    /// Lazy iterator that treats each item from the base lookup as a VertX_Controller. It yields
    /// nothing when InterfaceID is not an integer. It skips a controller whose interface or reader
    /// is not found instead of falling back to the interface.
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
