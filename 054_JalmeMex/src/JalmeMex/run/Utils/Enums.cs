namespace JalmeMex.run.Utils
{
    /// <summary>The state an access point (door) is put in by a command.</summary>
    internal enum ApStatus
    {
        locked,
        unlocked,
        activated,
        provideAccess
    }

    /// <summary>How an entrance group is authorised; its name is the value the web service takes.</summary>
    internal enum UnitOfAuthType
    {
        OnLine
    }
}
