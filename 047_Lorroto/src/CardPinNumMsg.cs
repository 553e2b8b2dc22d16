/*
 * Message type whose PIN and bit-count overrides only pass through to the base class, so that
 * Field and MessageParam attributes can be attached. GetMessageCode turns the numeric event code
 * into a text key.
 */
using System;

namespace Lorroto{
    class CardPinNumMsg : CardNumMsgBase{
        [Field(10), MessageParam("pin")]
        override public string HexCardPin { get { return base.HexCardPin; } protected set { base.HexCardPin = value; } }
        [Field(11)]
        override public string NBits { get { return base.NBits; } protected set { base.NBits = value; } }
        internal static Message GetMessage(){
            return new CardPinNumMsg();
        }
        protected override void GetMessageCode(){
            // The default text stays when EventCode is not an integer or matches neither case. For
            // example, "22" gives CARDNOTFOUND, while "7" or "abc" leaves UNKNOWN_EVENT.
            MessageText = "UNKNOWN_EVENT";
            int eventCodeBumberic;
            if (Int32.TryParse(EventCode, out eventCodeBumberic))
                switch (eventCodeBumberic){
                    case 22:
                        MessageText = "CARDNOTFOUND";
                        break;
                    case 40:
                        MessageText = "HOST_LOOKUP";
                        break;
                    default:
                        break;
                }
        }
    }
}
