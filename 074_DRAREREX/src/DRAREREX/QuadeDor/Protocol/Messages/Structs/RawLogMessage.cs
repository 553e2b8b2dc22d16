/*
 * Holds one raw panel log record (event type, group type, parameter, partitions and a packed
 * timestamp) and turns it into display text. GetDateTime unpacks the timestamp, and GetSourceType
 * and GetAction classify the record by its type bytes. GetParam0 chooses, by event type, whether
 * Parameter names a user, keypad, suite, reset source, device or line fault, and formats it with
 * resource strings. The keypad and network-expander helpers share one rule: Parameter's tens digit
 * and units digit must each be between 1 and 8.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Messages.Structs
{
    using DRAREREX.QuadeDor.run.Properties;

    internal class RawLogMessage
    {
        internal byte EventType { get; set; }
        internal byte GroupType { get; set; }
        internal int Parameter { get; set; }
        internal int Partitions { get; set; }
        /// <summary>
        /// This is a packed timestamp. From the low bits up: second in bits 0 to 5, minute in 6 to
        /// 11, month in 12 to 15, hour in 16 to 20, day in 21 to 25 and year in 26 to 30.
        /// </summary>
        internal int DateTimeValue
        {
            get;
            set;
        }

        /// <summary>
        /// Prints the unpacked time, both type bytes as two hex digits, then Parameter and
        /// Partitions in decimal.
        /// </summary>
        public override string ToString()
        {
            return String.Format("" +
                                 "{0:yyyy-MM-dd HH:mm:ss} " +
                                 "{1:X02} " +
                                 "{2:X02} " +
                                 "{3} " +
                                 "{4}", 
                                 this.GetDateTime(),
                                 this.EventType,
                                 this.GroupType,
                                 this.Parameter,
                                 this.Partitions);
        }

        internal DateTime GetDateTime()
        {
            try
            {
                // The fields are extracted in no bit order, each shifted down and masked to its
                // width. The year field holds at most 31 and is an offset from 2000.
                int year = (DateTimeValue >> 26) & 0x1F;
                int month = (DateTimeValue >> 12) & 0x0F;
                int day = (DateTimeValue >> 21) & 0x1F;

                int hour = (DateTimeValue >> 16) & 0x1F;
                int minute = (DateTimeValue >> 6) & 0x3F;
                int second = (DateTimeValue) & 0x3F;

                // The DateTime constructor throws on out-of-range fields. For example,
                // DateTimeValue 0x2D holds second 45 with month 0, so it throws and the catch
                // below is used.
                return new DateTime(year + 2000, month, day, hour, minute, second);
            }
            catch
            {
                // An invalid packed value yields the current local time instead of an exception,
                // so a bad timestamp is shown as the moment it was printed.
                return DateTime.Now;
            }
        }

        internal String GetSourceType()
        {
            // Every event type up to 0x15 counts as a zone source.
            if (EventType <= 0x15)
            {
                return "TEXECOM_ZONE";
            }

            // Above 0x15, only the listed types count as zone sources, and all others are treated
            // as panel sources.
            switch(EventType)
            {
                case 0x1d:
                case 0x43:
                case 0x44:
                case 0x47:
                case 0x52:
                case 0x5F:
                case 0x61:
                case 0x68:
                case 0x69:
                case 0x74:          // ZoneSupervising
                case 0x7A:
                    return "TEXECOM_ZONE";
                default:
                    return "TEXECOM_PANEL";
            }
        }

        internal String GetAction()
        {
            // Gives the event type and the low 6 bits of the group type as hex. For example,
            // EventType 0x1A with GroupType 0xC5 gives "1A_05", because the top two group bits are
            // masked off.
            return String.Format("{0:X02}_{1:X02}", EventType, (GroupType & 0x3F));
        }

        /// <summary>
        /// Returns the text for Parameter according to EventType's case group. Types not listed
        /// return an empty string.
        /// </summary>
        internal String GetParam0()
        {
            switch (EventType)
            {
                // User Ref
                case 0x1A:          // ///ArmAway_UserEngineer              
                case 0x1F:          // ///DisarmReport_UserEngineer           
                case 0x24:          // ///FireReport_UserEngineer             
                case 0x25:          // ///FireResetTried_UserEngineer         
                case 0x26:          // ///FireResetTriedUD_UserEngineer       
                case 0x28:          // ///FunActivation_UserEngineer          
                case 0x38:          // ///ArmHome_UserEngineer                 
                case 0x39:          // ///ArmAwaySilent_UserEngineer           
                case 0x3A:          // ///ArmHomeSilent_UserEngineer           
                case 0x3B:          // ///AlarmAbort_UserEngineer              
                case 0x4A:          // ///DisarmReport_UserNormal_SourceAsSystemAC
                case 0x4E:
                case 0x4F:
                case 0x50:          // ///Tamper_UserNormal_SourceAsAlarmTampered
                case 0x62:
                {
                    // Zero means the engineer, anything else a user.
                    if (Parameter == 0)
                    {
                        return Resources.Engineer;
                    }
                    // A non-zero parameter is put into the user-number format as it is.
                    return String.Format(Resources.UserNumberFormat, Parameter);
                }
                // Code Entry Point Ref
                case 0x20:          // DisarmReport_CodeEntryDevice  
                case 0x2B:          // ArmAway_CodeEntryDevice       
                case 0x40:          // Alarm_CodeEntryDevice         
                case 0x42:          // DisarmReport_CodeEntryDevice  
                case 0x46:          // ArmHome_CodeEntryDevice       
                case 0x45:          // ArmHomeFailure_CodeEntryDevice
                {
                    // Zero gives an empty string. A positive value is split into digits by
                    // expandKeyPad, which can also return empty.
                    if (Parameter > 0)
                    {
                        return (this.expandKeyPad());
                    }
                    return "";
                }
                // Suite Number Ref
                case 0x23:          // ArmAway_Suite
                {
                    // A positive suite number is formatted, and zero or a negative value gives an
                    // empty string.
                    if (Parameter > 0)
                    {
                        return String.Format(Resources.SuiteNumberFormat, Parameter);
                    }
                    return "";
                }
                // Reset Type
                case 0x2D:          // PowerFailure_ResetType
                {
                    return (this.getResetId());
                }
                // Device Ref (Panel or Chamber)
                case 0x2E:          // Tamper_NetExpanderAC
                case 0x3D:          // ///TamperRestore_NetExpanderAC
                case 0x3E:          // ///PowerFailure_NetExpanderAC
                case 0x3F:          // ///PowerRestore_NetExpanderAC
                case 0x41:          // ///TamperRestore_XX
                case 0x60:          // ///Tamper_XX
                case 0x6B:
                case 0x6C:
                case 0x6D:
                case 0x6E:
                case 0x76:
                {
                    // For these types, zero means the panel itself, and any other value is read as
                    // a network-expander reference.
                    return (this.getDeviceId());
                }
                // LineFault Type
                case 0x33:          // LineFault_Type
                {
                    return (this.getLineFaultId());
                }
                // Wintex Attempted
                case 0x63:          // WintexAttempted_IPAddressLastOctet
                {
                    // This is just an IP address, so nothing to expand.
                    return (Parameter.ToString());
                }
                default:
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Splits Parameter into its tens and units digits. For example, 23 gives 2 and 3, which
        /// are formatted; 19 gives 1 and 9, and since 9 is out of the 1 to 8 range, the result is
        /// an empty string.
        /// </summary>
        private String expandKeyPad()
        {
            int hiByte = (Parameter / 10);
            int loByte = (Parameter % 10);

            if (((1 <= hiByte && hiByte <= 8)) &&
               ((1 <= loByte && loByte <= 8)))
            {
                return String.Format(Resources.KeypadNumberFormat, hiByte, loByte);
            }
            return "";
        }

        /// <summary>
        /// Codes 0, 1 and 2 map to fixed resource names. Anything else goes through the
        /// network-expander split.
        /// </summary>
        private String getLineFaultId()
        {
            switch(Parameter)
            {
                case 0x00:
                {
                    return Resources.Panel;
                }
                case 0x01:
                {
                    return Resources.RedCARE;
                }
                case 0x02:
                {
                    return Resources.Com300;
                }
                default:
                {
                    return (this.getNetExpander());
                }
            }
        }

        private String getDeviceId()
        {
            if(Parameter == 0)
            {
                return Resources.Panel;
            }
            return (this.getNetExpander());
        }

        /// <summary>
        /// Codes 0 to 5 and 7 have fixed names, and 6 is not listed. So 6 falls to getNetExpander,
        /// where its tens digit 0 fails the range check and the result is empty.
        /// </summary>
        private String getResetId()
        {
            switch(Parameter)
            {
                case 0x00: 
                {
                    return Resources.PanelRR;
                }
                case 0x01: 
                {
                    return Resources.Engineer;
                }
                case 0x02: 
                {
                    return Resources.Anticode;
                }
                case 0x03: 
                {
                    return Resources.RedCARE;
                }
                case 0x04: 
                {
                    return Resources.Keyswitch;
                }
                case 0x05: 
                {
                    return Resources.User;
                }
                case 0x07: 
                {
                    return Resources.Wintex;
                }
                default:
                {
                    return (this.getNetExpander());
                }
            }
        }

        /// <summary>
        /// Uses the same digit split and 1 to 8 range check as expandKeyPad. For example, 45 gives
        /// expander 4, 5; 90 gives empty because of 9 and 0; and a negative value never passes,
        /// since both digits come out negative or zero.
        /// </summary>
        private String getNetExpander()
        {
            int Hi = (Parameter / 10);
            int Lo = (Parameter % 10);

            if (((1 <= Hi && Hi <= 8)) &&
               ((1 <= Lo && Lo <= 8)))
            {
                return String.Format(Resources.NetExpanderFormat, Hi, Lo);
            }
            return (String.Empty);
        }
    }
}
