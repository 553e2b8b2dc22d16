/*
 * Holds one transition: an event name moving from one state to another.
 */
namespace JaldeRen.DDIUtility {
    public class Rule {
        public string EventName;
        public string FromStateName;
        public string ToStateName;
    }
}
