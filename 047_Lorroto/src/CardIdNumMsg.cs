/*
 * Card-number message built on CardNumMsgBase that adds a unique ID. It re-tags the inherited
 * HexCardPin and NBits as fields 11 and 12, and also tags HexCardPin as parameter pin.
 */
using DRAREREX.Misc;

namespace Lorroto {
  class CardIdNumMsg : CardNumMsgBase {

    [Field(10)]
    [MessageParam("unique_id")]
    public string UniqueID { get; private set; }

    [Field(11)]
    [MessageParam("pin")]
    public override string HexCardPin {
      get { return base.HexCardPin; }
      protected set { base.HexCardPin = value; }
    }

    [Field(12)]
    public override string NBits {
      get { return base.NBits; }
      protected set { base.NBits = value; }
    }

    internal static Message GetMessage() {
      return new CardIdNumMsg();
    }
    
    protected override void GetMessageCode() {
      MessageText = "CARD_NUMBER_FOUN";
    }

  }
}
