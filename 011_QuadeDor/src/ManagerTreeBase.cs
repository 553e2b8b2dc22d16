/*
 * Base class for this program's tree nodes. sendMessage addresses a Msg to the node's own CoreType
 * and CoreId, adds param0 only when it is non-empty, and sends it through TreeBase.SendMessage.
 */
using JaldeRen;
using DRAREREX.Misc;
using System;

namespace QuadeDor
{
    abstract class ManagerTreeBase : TreeBase
    {
        internal ManagerTreeBase( string id, CreateChildDelegate creator )
            : base( id, creator, false, false )
        { }

        internal ManagerTreeBase( Msg prms )
            : base( prms )
        { }

        protected void sendMessage( string action, string param0 = "" )
        {
            Msg msg = new Msg( CoreType, CoreId, action );
            if( !String.IsNullOrEmpty( param0 ) )
            {
                msg.SetParam( "param0", param0 );
            }
            TreeBase.SendMessage( msg );
        }
    }
}
