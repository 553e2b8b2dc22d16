/*
 * Message about an EEPROM change on a controller interface. GetMessageCode picks a success or
 * failure text from Result and then rewrites Result into a display string. FindSource narrows the
 * controllers returned by the base class to their interfaces whose address matches InterfaceID.
 */
using System;
using System.Collections.Generic;
using Lorroto.Intellect;

namespace Lorroto{
    class InterfaceEEPROMMsg : Message{
        [Field(8)]
        public string InterfaceID { get; private set; }
        [Field(9)]
        public string InterfaceType { get; private set; }
        [Field(10)]
        public string EEAddr { get; private set; }
        [Field(11)]
        public string EEValue { get; private set; }
        [Field(12), MessageParam("param0")]
        public string Result { get; private set; }
        internal static Message GetMessage(){
            return new InterfaceEEPROMMsg();
        }
        protected override void GetMessageCode(){
            // Result is overwritten here, so a second call would see the joined text rather than
            // "0" and take the failure branch.
            if (Result == "0"){
                MessageText = "EEPROM_VALUES_CH";
                Result = String.Join(" ", new string[] { EEAddr, EEValue });
            }
            else{
                MessageText = "EEPROM_CHNG_FAIL";
                // Example: EEAddr "12", EEValue "FF" and Result "3" give "12 FF - 3".
                Result = String.Join(" ", new string[] { EEAddr, EEValue, "-", Result });
            }
        }
        internal override IEnumerable<IntellectObject> FindSource(IEnumerable<VertX_Controller> controllerList){
            IEnumerable<IntellectObject> res = base.FindSource(controllerList);
            int interfaceId;
            // A non-numeric InterfaceID yields nothing, and any controller without an interface at
            // that address is skipped.
            if (Int32.TryParse(InterfaceID, out interfaceId))
                foreach (IntellectObject crl in res){
                    VertX_Interface intrf = (crl as VertX_Controller).GetInterfaceByAddress(interfaceId);
                    if (intrf != null)
                        yield return intrf;
                }
        }
    }
}
