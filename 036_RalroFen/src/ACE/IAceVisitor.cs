/*
 * Person contract extended with a read-only VisId string identifier.
 */
namespace RalroFen.ACE {
    internal interface IAceVisitor : IAcePerson {
        string VisId { get; }
    }
}
