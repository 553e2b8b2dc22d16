namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    using System;
    using System.Collections.Generic;
    using DRAREREX.Misc;
    using Engine.Run.Impl;
    
    /// <summary>
    /// In fact - IO16 Winda.
    /// </summary>
    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;
        internal LinkState LinkState { get { return _linkState; } }

        /// <summary>
        /// Dictionary of virtual readers. Reader number and reader itself.
        /// </summary>
        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IoxWinda"/> class.
        /// </summary>
        /// <param name="parameters">Parameters of Cyrovex.</param>
        /// <param name="msgSender">Object that will be used for sending messages.</param>
        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender) // CheckH-0201/2013 21/07/2014 Amended
        {
        }

        /// <summary>
        /// A repeated state is ignored, so neither the state manager nor the virtual readers get
        /// duplicate updates.
        /// </summary>
        internal override void UpdateState(LinkState newState)
        {
            if (newState == _linkState)
                return;
            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, new[] { _linkState.ToString() });
            foreach (VirtualReader virtualReader in VirtualReaders.Values)
            {
                virtualReader.UpdateState(_linkState);
            }
        }

        /// <summary>
        /// Update state of this and its virtual readers.
        /// </summary>
        /// <param name="newState">New state of parent.</param>
        internal override void ParentStateUpdated(LinkState newState)
        {
            // A parent that has just gained its link does not mark this device as linked. Only a
            // lost or changed state is passed on.
            if (newState != LinkState.LINK_SET)
                UpdateState(newState);
        }
    }
}
