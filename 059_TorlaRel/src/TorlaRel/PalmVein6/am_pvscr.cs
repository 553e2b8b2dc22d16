/*
 * Holds scanner identity data and turns byte arrays into text. ScannerInfo copies the same eight
 * fields to and from DeviceInfo, so the two can be converted back and forth. StateEventArgs
 * carries an integer state code for events and gets its text from Scanner.StateToString. Utils
 * reads byte buffers that end at a zero byte.
 */
using System;
using System.Text;

namespace TorlaRel.PalmVein6
{
    public class ScannerInfo
    {
        public int type;

        public uint serial;

        public UInt16 usb_pid;

        public UInt16 usb_vid;

        public byte[] usb_ports;

        public byte[] ip_addr;

        public byte usb_io_bus;

        public byte usb_io_addr;

        /// <summary>
        /// Copies each field one for one. usb_ports and ip_addr are array references, so both
        /// objects share the same arrays afterward.
        /// </summary>
        public DeviceInfo ToDeviceInfo()
        {
            var devinfo = new DeviceInfo();
            devinfo.type = type;
            devinfo.serial = serial;
            devinfo.usb_pid = usb_pid;
            devinfo.usb_vid = usb_vid;
            devinfo.usb_ports = usb_ports;
            devinfo.ip_addr = ip_addr;
            devinfo.usb_io_bus = usb_io_bus;
            devinfo.usb_io_addr = usb_io_addr;
            return devinfo;
        }

        public static ScannerInfo FromDeviceInfo(DeviceInfo devinfo)
        {
            var scanner = new ScannerInfo();
            scanner.type = devinfo.type;
            scanner.serial = devinfo.serial;
            scanner.usb_pid = devinfo.usb_pid;
            scanner.usb_vid = devinfo.usb_vid;
            scanner.usb_ports = devinfo.usb_ports;
            scanner.ip_addr = devinfo.ip_addr;
            scanner.usb_io_bus = devinfo.usb_io_bus;
            scanner.usb_io_addr = devinfo.usb_io_addr;
            return scanner;
        }

        /// <summary>
        /// Only serial is shown. Any type other than IF_USB prints as ETH.
        /// </summary>
        public override string ToString()
        {

            if (type == (int)InterfaceType.IF_USB)
            {
                return String.Format("USB: serial({0})", serial);
            }
            else
            {
                return String.Format("ETH: serial({0})", serial);
            }
        }
    }

    public class StateEventArgs : EventArgs
    {
        private int _msg;

        public StateEventArgs(int msg)
        {
            _msg = msg;
        }

        public int Message
        {
            get { return _msg; }
        }

        /// <summary>
        /// The text is looked up again on every read rather than stored.
        /// </summary>
        public string MessageText
        {
            get { return Scanner.StateToString(_msg); }
        }
    }

    class Utils
    {
        /// <summary>
        /// Decodes ASCII up to the first zero byte, or the whole array if there is none, so
        /// {65,66,0,67} gives "AB". A null array throws when arr.Length is read.
        /// </summary>
        public static string stringFromByteArray(byte[] arr)
        {
            string result = string.Empty;
            int pos = -1;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == 0)
                {
                    pos = i;
                    break;
                }
            }
            if (pos == -1)
            {

                result = System.Text.Encoding.ASCII.GetString(arr);
            }
            else
            {
                result = System.Text.Encoding.ASCII.GetString(arr, 0, pos);
            }
            return result;
        }

        /// <summary>
        /// Joins the decimal values with no separator up to the first zero, so {1,23,0,4} gives
        /// "123". Different arrays can give the same text.
        /// </summary>
        public static string literalFromByteArray(byte[] arr)
        {
            string result = string.Empty;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == 0)
                {
                    break;
                }
                result += String.Format("{0}", arr[i]); ;
            }
            return result;
        }
    }



}
