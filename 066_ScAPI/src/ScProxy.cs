/*
 * Factory that returns IInstance objects backed by _ScProxyImpl.CInstance, either with or without
 * initialization options.
 */
using System.Windows.Forms;
using _ScProxyImpl;

namespace ScAPI
{
    public class ScProxy
    {
        public static IInstance CreateInstance()
        {
            return new _ScProxyImpl.CInstance();
        }
        /// <summary>
        /// Passes initops unchanged to the CInstance constructor.
        /// </summary>
        public static IInstance CreateInstance(ScInitializeOptions initops)
        {
            return new _ScProxyImpl.CInstance(initops);
        }
    }
}
