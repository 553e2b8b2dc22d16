/*
 * Card status message whose text combines the event code with the CardAction field.
 */
using System;
using DRAREREX.Misc;

namespace Lorroto {
  class CardIdStatMsg : Message {
    [Field(8)]
    public string CardAction { get; private set; }

    [Field(9)]
    [MessageParam("unique_id")]
    public string UniqueID { get; private set; }

    [Field(10)]
    [MessageParam("param0")]
    public string Result { get; private set; }

    internal static Message GetMessage() {
      return new CardIdStatMsg();
    }
    
    /// <summary>
    /// Event 45 gives RESET_CARDH_STAT joined to CardAction by an underscore, and 50 gives
    /// CARD_UPDATED the same way. For example, action X gives CARD_UPDATED_X, and a null action
    /// leaves a trailing underscore. Other or non-numeric codes keep UNKNOWN_EVENT.
    /// </summary>
    protected override void GetMessageCode() {
      MessageText = "UNKNOWN_EVENT";
      int eventCodeValue;
      if (!Int32.TryParse(EventCode, out eventCodeValue))
        return;
      switch (eventCodeValue) {
        case 45:
          MessageText = String.Join("_", "RESET_CARDH_STAT", CardAction);
          break;
        case 50:
          MessageText = String.Join("_", "CARD_UPDATED", CardAction);
          break;
      }
    }
  }
}
