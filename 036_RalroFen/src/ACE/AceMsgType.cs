namespace RalroFen.ACE {
    /// <summary>
    /// Unknown comes first, so an unparsed message defaults to it.
    /// </summary>
    public enum AceMsgType {
        Unknown,
        Start,
        Event,
        Alive  // Тип события (online/offline) 
    }
}
