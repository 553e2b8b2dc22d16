// Stand-in for the core SDK's serializer, dump collector and object attribute (the originals
// can't be had): only the members the parts call.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace DRAREREX.Serialization
{
    /// <summary>Keeps an object of T as XML text.</summary>
    public class XmlStringSerializer<T>
    {
        public string XML { get; set; }

        public XmlStringSerializer() { }

        public XmlStringSerializer(string xml) { XML = xml; }

        /// <summary>The object, or default(T) when XML holds none (its callers test for null, as Serialize answers false).</summary>
        public T Deserialize()
        {
            try
            {
                using (var reader = new StringReader(XML ?? ""))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch (InvalidOperationException) { return default(T); }
        }

        public bool Serialize(T value)
        {
            try
            {
                using (var writer = new StringWriter())
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, value);
                    XML = writer.ToString();
                    return true;
                }
            }
            catch (InvalidOperationException) { return false; }
        }
    }
}

namespace DRAREREX.Runtime
{
    /// <summary>Names the core object type a class stands for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IntellectObjectAttribute : Attribute
    {
        public string Type { get; private set; }

        public IntellectObjectAttribute(string type) { Type = type; }
    }
}

namespace DRAREREX.IIDK
{
    /// <summary>Writes a text dump of the process (threads and the failing exception) beside the program.</summary>
    public static class DumpCollector
    {
        public static bool DumpEnable { get; private set; }

        public static void Run()
        {
            if (DumpEnable) return;
            DumpEnable = true;
            AppDomain.CurrentDomain.UnhandledException += (s, e) => WriteDump(e.ExceptionObject as Exception);
        }

        public static void WriteDump() { WriteDump(null); }

        static void WriteDump(Exception error)
        {
            var process = Process.GetCurrentProcess();
            var text = new StringBuilder();
            text.AppendLine(string.Format("{0} pid {1} at {2:O}", process.ProcessName, process.Id, DateTime.Now));
            text.AppendLine(string.Format("threads {0}, working set {1}", process.Threads.Count, process.WorkingSet64));
            if (error != null) text.AppendLine(error.ToString());
            text.AppendLine(Environment.StackTrace);
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                string.Format("{0}_{1}_{2:yyyyMMdd_HHmmss}.dump.txt", process.ProcessName, process.Id, DateTime.Now));
            File.WriteAllText(file, text.ToString());
        }
    }
}
