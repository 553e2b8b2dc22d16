/*
 * Base for tree objects tied to a device entry. It keeps the number and elredex_id read from the
 * object parameters and tracks the current set of state names, turning each update into change
 * events. If either identity parameter changes, the set is cleared, so the next update reports
 * every current state as new.
 */
using DRAREREX.Misc;
using QuadeDor.Tools;
using SharpHandlers;
using System;
using System.Collections.Generic;

namespace QuadeDor.run
{
    /// <summary>
    /// Класс, представляющий устройство.
    /// </summary>
    class Device : ElredexTreeBase
    {
        internal string ElredexId { get; private set; }

        internal int Number { get; private set; }

        internal Device( Msg message )
            : base( message )
        {
            ObjectStates = new HashSet<string>();

            Number = DrarerexParams.GetParamAsInt32("number");

            ElredexId = DrarerexParams.GetParam("elredex_id");
        }

        protected override void onSetParams(Msg oldParams)
        {
            var elredexId = DrarerexParams.GetParam("elredex_id");
            var number = DrarerexParams.GetParamAsInt32("number");

            if (Number != number || elredexId != ElredexId)
            {
                ElredexId = elredexId;
                Number = number;

                ObjectStates.Clear();
            }
        }

        /// <summary>
        /// Returns false with no events when the set is unchanged. Otherwise the symmetric
        /// difference of the old and new sets lists the states that appeared or cleared. Example
        /// for a zone: {ARMED, CLOSED} to {ARMED, OPENED} gives CLOSED cleared (no event) and
        /// OPENED new, so events gains OPENED. The caller's newStates list is modified.
        /// </summary>
        internal bool UpdateStates( List<string> newStates, List<string> events )
        {
            if (ObjectStates.SetEquals( newStates )) return false;

            if (!ObjectStates.Contains( "ARMED" ) && !newStates.Contains( "ARMED" ))
            {
                if (newStates.Contains( "OPENED" ))
                {
                    newStates.Remove( "OPENED" );
                    newStates.Add( "OPENED_NOT_ARMED" );
                }

                if (newStates.Contains( "SHORT_CIRCUIT" ))
                {
                    newStates.Remove( "SHORT_CIRCUIT" );
                    newStates.Add( "SHORT_NOT_ARMED" );
                }
            }

            ObjectStates.SymmetricExceptWith( newStates );

            foreach (var state in ObjectStates)
                events.Add( Utils.GetStateChangeEvent( CoreType, state, newStates.Contains( state ) ) );                           

            events.RemoveAll( e => string.IsNullOrWhiteSpace( e ) );

            ObjectStates = new HashSet<string>( newStates );

            return true;
        }
    }
}
