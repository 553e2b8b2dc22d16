// Stand-in for the USB dongle's .NET SDK (Aladdin.HASP), which can't be had. It stands for this
// machine as it is: no dongle runtime and no key attached. Login and GetInfo find no key, and file
// access and logout without an open session fail, as the SDK answers on such a machine. It
// emulates no key.
namespace Aladdin.HASP
{
    public enum HaspStatus { StatusOk = 0, ContainerNotFound = 7, InvalidHandle = 9 }

    public enum HaspFileId { ReadWrite = 0xfff4 }

    public struct HaspFeature
    {
        public static HaspFeature Default { get { return new HaspFeature(); } }
    }

    public class Hasp
    {
        public Hasp(HaspFeature feature) { }

        public HaspStatus Login(string vendorCode) { return HaspStatus.ContainerNotFound; }

        public HaspStatus Logout() { return HaspStatus.InvalidHandle; }

        public HaspFile GetFile(HaspFileId fileId) { return new HaspFile(); }

        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            info = null;
            return HaspStatus.ContainerNotFound;
        }
    }

    public class HaspFile
    {
        public HaspStatus Read(byte[] buffer, int offset, int count) { return HaspStatus.InvalidHandle; }

        public HaspStatus Write(byte[] buffer, int offset, int count) { return HaspStatus.InvalidHandle; }
    }
}
