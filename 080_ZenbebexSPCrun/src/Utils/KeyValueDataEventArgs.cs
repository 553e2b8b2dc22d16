/*
 * Event arguments carrying a key and a value, both set once in the constructor.
 */
namespace Zenbebex.SPC.run.Utils
{
    public class KeyValueDataEventArgs<TKey, TValue> : System.EventArgs
    {
        public KeyValueDataEventArgs(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; private set; }
        public TValue Value { get; private set; }

        public override string ToString()
        {
            // For key "port" and value 5000, this gives "key/value: port, 5000".
            return string.Format("key/value: {0}, {1}", Key, Value);
        }
    }
}
