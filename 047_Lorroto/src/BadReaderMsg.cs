/*
 * Defines the UNKNOWN_READER message. Its source is narrowed from controllers to the reader at
 * ReaderAddress on the numbered interface, or to the interface itself when no reader has that
 * address.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using Lorroto.Intellect;

namespace Lorroto {
  class BadReaderMsg : Message {
    [Field(8)]
    public string InterfaceID { get; private set; }

    [Field(9)]
    public string ReaderAddress { get; private set; }

    internal static Message GetMessage() {
      return new BadReaderMsg();
    }
    
    protected override void GetMessageCode() {
      MessageText = "UNKNOWN_READER";
    }

    /// <summary>
    /// Runs lazily as an iterator. If InterfaceID is not an integer, nothing is yielded, and
    /// controllers without that interface are skipped.
    /// </summary>
    internal override IEnumerable<IntellectObject> FindSource(IEnumerable<VertX_Controller> controllerList) {
      IEnumerable<IntellectObject> result = base.FindSource(controllerList);
      int interfaceId;
      if (Int32.TryParse(InterfaceID, out interfaceId)) {
        foreach (var controller in result) {
          var @interface = (controller as VertX_Controller).GetInterfaceByAddress(interfaceId);
          if (@interface != null) 
            yield return (IntellectObject)@interface.GetReaderByAddress(ReaderAddress) ?? @interface;
        }
      }
    }

  }
}
