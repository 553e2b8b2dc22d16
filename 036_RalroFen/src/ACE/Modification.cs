namespace RalroFen.ACE {
    /// <summary>
    /// The enumeration of the states of modified object.
    /// </summary>
    internal enum Modification {
        /// <summary> The object is not modified changed</summary>
        Unchanged = 0,

        /// <summary> The object was created </summary>
        Created = 1,

        /// <summary> The object is modified </summary>
        Updated = 2,

        /// <summary> The object is deleted </summary>
        Deleted = 3
    }

    /// <summary>
    /// Reports a change to an object, with a Modification value.
    /// </summary>
    internal delegate void ModifiedEventHandler(object sender, ModifiedEventArgs e);
}
