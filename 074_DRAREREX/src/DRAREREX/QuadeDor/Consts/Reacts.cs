/*
 * Reaction name strings: init check, time get and set, power query, config read, sending users,
 * OMIT and UNOMIT, ARM, DISARM and RESET, the numbered ARM0 to ARM3, TURN_ON and TURN_OFF, and
 * adding or deleting a user. Each value matches its constant's name exactly.
 */
namespace DRAREREX.QuadeDor.Consts
{
	static class Reacts
	{
        internal const string INIT_CHECKED = "INIT_CHECKED";
        internal const string GET_TIME = "GET_TIME";
        internal const string SET_TIME = "SET_TIME";
        internal const string GET_POWER = "GET_POWER";
        internal const string READ_CONFIG = "READ_CONFIG";
        internal const string SEND_USERS = "SEND_USERS";
        internal const string OMIT = "OMIT";
        internal const string UNOMIT = "UNOMIT";
        internal const string ARM = "ARM";
        internal const string DISARM = "DISARM";
        internal const string RESET = "RESET";
        internal const string ARM0 = "ARM0";
        internal const string ARM1 = "ARM1";
        internal const string ARM2 = "ARM2";
        internal const string ARM3 = "ARM3";
        internal const string TURN_ON = "TURN_ON";
        internal const string TURN_OFF = "TURN_OFF";
        internal const string ADD_USER = "ADD_USER";
        internal const string DELETE_USER = "DELETE_USER";
	}
}
