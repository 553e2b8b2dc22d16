/*
 * Defines the CARD_DETECTED message, carrying a device address and the card's CSN, which is tagged
 * as message parameter param0.
 */
using DRAREREX.Misc;

namespace Lorroto {
  internal class CardDetectedMsg : Message {

    [Field(8)]
    public string DeviceAddress { get; private set; }

    [Field(9)]
    [MessageParam("param0")]
    public string CSN { get; private set; }

    internal static Message GetMessage() {
      return new CardDetectedMsg();
    }
    
    protected override void GetMessageCode() {
      MessageText = "CARD_DETECTED";
    }

  }
}
