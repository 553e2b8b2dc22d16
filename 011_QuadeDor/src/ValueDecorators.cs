/*
 * Display decorators for parameter values: one returns text unchanged, the other maps "1" or "-1"
 * to yes and anything else to no.
 */
using QuadeDor.event_manager_run.Properties;

namespace QuadeDor
{
    class DefaultStringDecorator : IValueDecorator
    {
        public string GetDecoratedValue( string source )
        {
            return source;
        }
    }

    class BoolDecorator : IValueDecorator
    {
        public string GetDecoratedValue( string source )
        {
            return ( "-1" == source || "1" == source ) ? Resources.BoolDecYes : Resources.BoolDecNo;
        }
    }
}
