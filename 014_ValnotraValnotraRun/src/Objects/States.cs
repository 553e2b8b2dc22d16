namespace Valnotra.ValnotraRun.Objects
{
    /// <summary>Link state of a U700 controller, sent to the core as its state and event.</summary>
    internal partial class U700
    {
        internal enum U700State
        {
            UNKNOWN,
            LINK_SET,
            LINK_LOST
        }
    }

    /// <summary>Link state of a controller's module; TAMPER and POWER are sent beside it.</summary>
    internal enum ModuleState
    {
        UNKNOWN,
        LINK_SET,
        LINK_LOST
    }

    /// <summary>State of an access point (door) as sent to the core.</summary>
    internal enum AcpState
    {
        UNKNOWN,
        LINK_LOST,
        IDLE,
        STABLE_LOCKED,
        STABLE_UNLOCKED,
        UNLOCK_ONCE
    }

    /// <summary>Link state of a reader, following its access point.</summary>
    internal enum ReaderState
    {
        UNKNOWN,
        LINK_SET,
        LINK_LOST
    }

    /// <summary>
    /// The global anti-passback server's answer to a controller's permission request: pass, refuse,
    /// let the controller decide locally, or cancel (an operator has to decide).
    /// </summary>
    internal enum CanPassResult : uint
    {
        ACK = 1,
        NACK = 2,
        LOCAL = 3,
        CANCEL = 4
    }
}
