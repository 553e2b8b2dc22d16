/*
 * Describes six device models as constant configuration for KBase. Each class passes its Msg
 * argument unchanged to the KBase constructor and overrides KBase's type-name properties and two
 * flags with fixed values. Models differ only in which type names they fill in and whether
 * ISAPISupport is set. Every class sets authPassPossible to false and leaves ILockGrpType unset.
 * Any behaviour built on these values comes from KBase, not from these classes.
 */
using DRAREREX.Misc;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;
using System.Data.Entity.Spatial;
using System.Data.Entity.Infrastructure;

namespace QuadeDor
{
    /// <summary>
    /// Supplies only a door type and a reader type. The card group, door configuration, interlock,
    /// input and output types are all string.Empty.
    /// </summary>
    internal class K1A801XF : KBase
    {
        /// <summary>
        /// Each constructor in this file only forwards the Msg to KBase, so every instance is set
        /// up entirely by the base class.
        /// </summary>
        public K1A801XF(DRAREREX.Misc.Msg prms) : base(prms) { }
        internal override string DoorType => "VELDEDOR_K1A801XF_DOOR";
        internal override string CardGroupType => string.Empty;
        internal override string DoorMCFGType => string.Empty;
        internal override string ILockGrpType => string.Empty;
        internal override string InputType => string.Empty;
        internal override string OutputType => string.Empty;
        internal override string ReaderType => "VELDEDOR_K1A801XF_READER";
        protected override bool authPassPossible => false;
        internal override bool ISAPISupport => false;
  
    }

    /// <summary>
    /// Adds card group, door configuration and output types to door and reader. Input and interlock
    /// types stay empty.
    /// </summary>
    internal class K1T606X : KBase
    {
        public K1T606X(DRAREREX.Misc.Msg prms) : base(prms) { }

        internal override string DoorType => "VELDEDOR_K1T606X_DOOR";
        internal override string CardGroupType => "VELDEDOR_K1T606X_CARD_GRP";
        internal override string DoorMCFGType => "VELDEDOR_K1T606X_DOOR_MCFG";
        internal override string ILockGrpType => string.Empty;
        internal override string InputType => string.Empty;
        internal override string OutputType => "VELDEDOR_K1T606X_OUTPUT";
        internal override string ReaderType => "VELDEDOR_K1T606X_READER";
        internal override bool ISAPISupport => false;
        protected override bool authPassPossible => false;
        
       
    }

    /// <summary>
    /// Fills in every type name except the interlock group, making it the only model here besides
    /// KTerminal with an input type.
    /// </summary>
    internal class K1T605XF : KBase
    {
        public K1T605XF(DRAREREX.Misc.Msg prms) : base(prms) { }

        internal override string DoorType => "VELDEDOR_K1T605XF_DOOR";
        internal override string CardGroupType => "VELDEDOR_K1T605XF_CARD_GRP";
        internal override string DoorMCFGType => "VELDEDOR_K1T605XF_DOOR_MCFG";
        internal override string ILockGrpType => string.Empty;
        internal override string InputType => "VELDEDOR_K1T605XF_INPUT";
        internal override string OutputType => "VELDEDOR_K1T605XF_OUTPUT";
        internal override string ReaderType => "VELDEDOR_K1T605XF_READER";
        internal override bool ISAPISupport => false;
        protected override bool authPassPossible => false;
        
    }

    /// <summary>
    /// Has the same set of type names as K1T605XF but sets ISAPISupport to true.
    /// </summary>
    internal class KTerminal : KBase
    {
        public KTerminal(DRAREREX.Misc.Msg prms) : base(prms) { }

        internal override string DoorType => "VELDEDOR_TERMINAL_DOOR";
        internal override string CardGroupType => "VELDEDOR_TERMINAL_CARD_GRP";
        internal override string DoorMCFGType => "VELDEDOR_TERMINAL_DOOR_MCFG";
        internal override string ILockGrpType => string.Empty;
        internal override string InputType => "VELDEDOR_TERMINAL_INPUT";
        internal override string OutputType => "VELDEDOR_TERMINAL_OUTPUT";
        internal override string ReaderType => "VELDEDOR_TERMINAL_READER";
        /// <summary>
        /// One of the two models here with ISAPISupport true; the other is K1T671X.
        /// </summary>
        internal override bool ISAPISupport => true;
        protected override bool authPassPossible => false;

        
    }

    /// <summary>
    /// Same type-name set as K1T606X (no input type) but with ISAPISupport true.
    /// </summary>
    internal class K1T671X : KBase
    {
        public K1T671X(DRAREREX.Misc.Msg prms) : base(prms) { }

        internal override string DoorType => "VELDEDOR_K1T671X_DOOR";
        internal override string CardGroupType => "VELDEDOR_K1T671X_CARD_GRP";
        internal override string DoorMCFGType => "VELDEDOR_K1T671X_DOOR_MCFG";
        internal override string ILockGrpType => string.Empty;
        internal override string InputType => string.Empty;
        internal override string OutputType => "VELDEDOR_K1T671X_OUTPUT";
        internal override string ReaderType => "VELDEDOR_K1T671X_READER";
        internal override bool ISAPISupport => true;
        protected override bool authPassPossible => false;
        
    }

    internal class K5603X : KBase
    {
        public K5603X(DRAREREX.Misc.Msg prms) : base(prms) { }

        internal override string DoorType => "VELDEDOR_K5603X_DOOR";
        /// <summary>
        /// Unlike the other models, which use string.Empty, this model returns null for its unused
        /// type names. A comparison with string.Empty is false for null, while string.IsNullOrEmpty
        /// treats both forms the same.
        /// </summary>
        internal override string CardGroupType => null;
        internal override string DoorMCFGType => null;
        internal override string ILockGrpType => null;
        internal override string InputType => null;
        internal override string OutputType => null;
        internal override string ReaderType => "VELDEDOR_K5603X_READER";
        internal override bool ISAPISupport => false;
        protected override bool authPassPossible => false;
    }
}
