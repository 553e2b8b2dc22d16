using System;
using System.Text;
using CfgObjects;
using DRAREREX.Misc;
using Newtonsoft.Json;
using System.IO;

namespace QuadeDor
{
    abstract class DeviceChildGeneric<T> : DeviceChildBase where T : LNLDeviceBaseCfg
    {
        protected abstract int getDeviceID(T cfgObject);
        protected abstract int getSubDeviceID(T cfgObject);

        internal DeviceChildGeneric(Msg prms) : base(prms) {}

        protected override void updateElrevexIDs(Msg message)
        {

            var cfg_str = Encoding.Default.GetString(Convert.FromBase64String(message.GetParam("api_data")));
            if (string.IsNullOrWhiteSpace(cfg_str))
            {
                ElrevexDeviceID = 0;
                ElrevexSubDeviceID = 0;
                return;
            }

            var serializer = new JsonSerializer() { Formatting = Formatting.Indented };
            using (var cfgStrReader = new StringReader(cfg_str))
            {
                var deserialized = serializer.Deserialize(cfgStrReader, typeof(T)) as T;
                ElrevexDeviceID = deserialized == null ? 0 : getDeviceID(deserialized);
                ElrevexSubDeviceID = deserialized == null ? 0 : getSubDeviceID(deserialized);
            }
        }
    }
}
