/*
 * Message for an interface input/output event. The text key combines the event number and the
 * logical value. FindSource can yield several objects for one message: a V1000 controller itself,
 * the reader on the interface, and the interface.
 */
using System;
using System.Collections.Generic;
using Lorroto.Intellect;

namespace Lorroto{
    class InterfaceIOMsg : Message{
        [Field(8)]
        public string InterfaceID { get; private set; }
        [Field(9)]
        public string ReaderAddress { get; private set; }
        [Field(10), MessageParam("io_event_num")]
        public string IOEventNo { get; private set; }
        [Field(11), MessageParam("value_logical")]
        public string ValueLogical { get; private set; }
        internal static Message GetMessage(){
            return new InterfaceIOMsg();
        }
        protected override void GetMessageCode(){
            // Example: IOEventNo "3" and ValueLogical "1" give INTERF_EV_MSG_3_1, and a blank
            // IOEventNo gives plain INTERF_EV_MSG.
            MessageText = String.IsNullOrWhiteSpace(IOEventNo) ? "INTERF_EV_MSG" : String.Join("_", new string[] { "INTERF_EV_MSG", IOEventNo, ValueLogical });
        }
        internal override IEnumerable<IntellectObject> FindSource(IEnumerable<VertX_Controller> controllerList){
            IEnumerable<IntellectObject> res = base.FindSource(controllerList);
            int interfaceId;
            if (Int32.TryParse(InterfaceID, out interfaceId))
                foreach (IntellectObject crl in res){
                    // Interface address 32 on a V1000 controller also yields the controller
                    // itself, and the interface lookup below still runs for it.
                    if (interfaceId == 32 && crl is VertX_V1000_Controller)
                        yield return crl;
                    VertX_Interface intrf = (crl as VertX_Controller).GetInterfaceByAddress(interfaceId);
                    if (intrf != null){
                        // A reader that is found is yielded before its interface, so one
                        // controller can produce both objects in that order.
                        Reader rd = intrf.GetReaderByAddress(ReaderAddress);
                        if (rd != null)
                            yield return rd;
                        yield return intrf;
                    }
                }
        }
    }
}
