namespace Proto.Enums
{
    /// <summary>
    /// Event codes of the controller's real-time log (the "event" field). 255 marks a state record,
    /// not an event, so it is not listed.
    /// </summary>
    internal enum EventTypes : byte
    {
        VerifyOK = 0,
        CardPlusFingerprintOpen = 17,
        NotBelongToTimezone = 22,
        UnregisteredCard = 27,
        DoorOpened = 200,
        DoorClosed = 201,
        InputPointPress = 202,
        AuxInPointPress = 220,
        Unknown = 254
    }

    /// <summary>The "inoutstatus" field of an event.</summary>
    internal enum EntryExitStatus : byte
    {
        Entry = 0,
        Exit = 1,
        None = 2
    }

    /// <summary>The "verifytype" field of an event: how the person was verified.</summary>
    internal enum VerificationModes : byte
    {
        None = 0,
        Finger = 1,
        Password = 3,
        Card = 4,
        CardOrFinger = 6,
        CardAndFinger = 10,
        CardAndPassword = 11,
        Other = 200
    }

    /// <summary>A door sensor as the state record gives it, 2 bits a door.</summary>
    internal enum DoorSensorStatus : byte
    {
        None = 0,
        Closed = 1,
        Opened = 2
    }
}

namespace Proto
{
    /// <summary>Event codes as the EC10 elevator controller uses them.</summary>
    internal static class ZKEventType
    {
        /// <summary>A card let in: one event for each floor the card opens.</summary>
        internal const Enums.EventTypes ValidPassCardAccess = Enums.EventTypes.VerifyOK;
    }
}
