/*
 * Declares the contracts shared by core components: a module lifecycle, isolatable objects, log
 * entries, a publish/subscribe message exchange, value conversion to and from strings, and
 * timestamped items.
 */
using System;
using System.Globalization;
using System.Threading;


namespace Rennovio.Cams.Core{
    public interface ICams3Module
    {
        Guid ModuleId { get; }
        Guid InstanceId { get; }
        string ModuleName { get; }
        string ModuleDescription { get; }
        void Initialise(CamsXmlFile configHelper);
        void Start();
        void Shutdown();
    }
    public interface IIsolatable
    {
        IsolationSettings IsoSettings { get; set; }
        int Id { get; }
        string Name { get; set; }
        IsolationObjectType IsolationObjectType { get; }
    }
    public interface ILoggingFormEntry
    {
        long Id { get; set; }
        DateTime StartTime { get; set; }
        MessageSeverity Severity { get; set; }
        LogToDisplay LogToDisplay { get; set; }
        bool CalledByTimer { get; set; }
    }
    public interface IMessageExchange
    {
        /// <summary>
        /// Registers a user for one numeric message type. Delivery arrives untyped through
        /// MessageReceiveHandler, so a handler has to cast it.
        /// </summary>
        void SubscribeToMessage(IMessageExchangeUser user, uint messageType);
        void PostMessage(Cams3Message message);
        void Close();
        /// <summary>
        /// A ManualResetEvent stays signalled once set, until it is reset, so every waiter sees the
        /// shutdown.
        /// </summary>
        ManualResetEvent ShutdownEvent { get; }
    }
    public interface IMessageExchangeUser
    {
        void MessageReceiveHandler(object message);
    }
    public interface INativeValueResolver
    {
        Type MyType { get; }
        object FromString(string nativeValueStr);
        string GetNativeValueString(object obj);
        /// <summary>
        /// Unlike GetNativeValueString, this takes a CultureInfo, so its output can differ by
        /// culture.
        /// </summary>
        string GetLocalValueString(object obj, CultureInfo ci);
    }
    public interface ITimedClass
    {
        DateTime Time { get; }
    }
}
