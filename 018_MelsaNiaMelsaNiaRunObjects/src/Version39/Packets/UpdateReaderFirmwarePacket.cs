using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber, byte buadrate, byte frameLength)
        {
            // Arguments go into the command unchecked; the caller must pass NN 1–3, a baud code
            // from the table and a frame length code.
            Address = address;
            //CMD1 | CMD2 | 僅支援讀卡機的地址 0xF1 固定為 0x05 | [密碼] | 更新韌體之讀卡機地址_aNN | 表示更新韌體之基本參數 NN=1 ～ 3 | 表示更新韌體之鮑率代號 | 表示更新韌體之檔案分割大小 | [更新韌體檔之內容] | 檢查碼
            //48 01 NN BR 05 05 PS [一連串的檔案內容] BCC
            //argument   | size (bytes) | possible val
            //0x30       |      1       | 0x30
            //0x01       |      1       | 0x01
            //NN         |      1       | 1 - 3
            //BR         |      1       | (0x06,0x08,0x09) | (baudrate: 19200, 115200, 921600)
            //0x05       |      1       | 0x05
            //0x05       |      1       | 0x05
            //PS         |      1       | frame length (128, 64) x256 | (bits: 0x80, 0x40) x256
            Command = new byte[] { 0x30, 0x01, readerNumber, buadrate, 0x05, 0x05, frameLength };
        }
    }

    class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        /// <summary>
        /// Carries no reader number, so progress is asked of the controller at this address as a
        /// whole.
        /// </summary>
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            Address = address;
            //CMD1 | CMD2
            Command = new byte[] { 0x30, 0x02 };//consists of 2 commands
        }
    }

    class RestartReaderPacket : Packet
    {
        /// <summary>
        /// Shares the 0x30 0x03 prefix with key conversion and NFC key writing; only the last byte,
        /// 0x03, makes it a restart.
        /// </summary>
        internal RestartReaderPacket(byte address, byte readerNumber)
        {
            Address = address;
            //CMD1 | CMD2 | "僅支援讀卡機的地址 0xF1" | "待更新韌體之讀卡機地址_aNN" | "指定更新模式，敘述如下：- 0x03"
            //Arguments that are not explicitly stated in the original document have constant values
            //argument | size (bytes) | possible val
            //0x30     |      1       | 0x30
            //0x03     |      1       | 0x03
            //NN       |      1       | 1 - 3
            //0x03     |      1       | 0x03
            Command = new byte[] { 0x30, 0x03, readerNumber, 0x03 };
        }
    }
}
