/*
 * Event arguments carrying one value of any type, with Data returning the value given to the
 * constructor.
 */
namespace Zenbebex.SPC.run.Utils.EventArgs
{
    public sealed class DataEventArgs<TData> : System.EventArgs
    {
        private readonly TData _data;

        public DataEventArgs(TData data)
        {
            _data = data;
        }

        public TData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Returns the text of the carried value itself.
        /// </summary>
        public override string ToString()
        {
            return _data.ToString();
        }
    }
}
