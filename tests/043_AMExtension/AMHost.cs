using System;
using System.Collections.Generic;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using AM.Extension.Model;
using DRAREREX.Misc;

namespace Tests
{
    /// <summary>Stands for the account manager (002) towards a plug-in: keeps what it sends, feeds it core answers.</summary>
    public class AMHost : ICoreConnector, IExtensionData
    {
        public readonly List<Msg> Sent = new List<Msg>();
        public readonly List<string> TreeRequests = new List<string>();
        public readonly Dictionary<string, object> PersonParams = new Dictionary<string, object>();

        public AMHost(string readerType, string readerId) { ReaderCoreType = readerType; ReaderCoreId = readerId; }

        public string ReaderCoreType { get; private set; }
        public string ReaderCoreId { get; private set; }
        public string PersonId { get; set; } = "1";
        public Guid PersonGuid { get; set; } = Guid.NewGuid();
        public ICoreConnector CoreConnector => this;
        public event EventHandler<CoreMessageArgs> OnCoreMessage;
        public event EventHandler<ObjectsTreeArgs> OnObjectsTree;

        /// <summary>A core message to the plug-in, e.g. "TORTAVIO_DEVICE|1|GET_FACE|number=5".</summary>
        public void Core(string wire) => OnCoreMessage?.Invoke(this, new CoreMessageArgs(new Msg(wire)));
        public void Tree(ObjectsTree tree) => OnObjectsTree?.Invoke(this, new ObjectsTreeArgs(tree));

        public void NotifyEvent(Msg coreEvent) => Sent.Add(coreEvent);
        public void NotifyEvent(string action) => NotifyEvent(action, null);
        public void NotifyEvent(string action, string paramName, object paramValue) => NotifyEvent(action, new Dictionary<string, object> { { paramName, paramValue } });
        public void NotifyEvent(string action, Dictionary<string, object> parameters)
        {
            var msg = new Msg(ReaderCoreType, ReaderCoreId, action);
            foreach (var p in parameters ?? new Dictionary<string, object>())
                msg.SetParam(p.Key, p.Value);
            Sent.Add(msg);
        }
        public void DoReact(Msg coreEvent) => NotifyEvent(coreEvent);
        public void DoReact(string action) => NotifyEvent(action);
        public void DoReact(string action, string paramName, object paramValue) => NotifyEvent(action, paramName, paramValue);
        public void DoReact(string action, Dictionary<string, object> parameters) => NotifyEvent(action, parameters);
        public bool TryMakeTreeRequestAsync(string objType) { TreeRequests.Add(objType); return true; }
        public bool TryMakeTreeRequestWithParamsAsync(string objType, params Tuple<string, List<string>>[] parameters) => TryMakeTreeRequestAsync(objType);

        public object GetPersonParam(string paramName) => PersonParams.TryGetValue(paramName, out var v) ? v : null;
        public IEnumerable<IStorageObject> GetStorageObjects(string coreType) => new IStorageObject[0];
        public ReadCardData ReadCard() => null;
    }
}
