/*
 * Fixes the response type of ISAPILongAction to ISAPIObjects.ResponseStatus, leaving only the
 * content type open.
 */
namespace DalvaTo
{
    internal class ISAPILongAction<C> : ISAPILongAction<C, ISAPIObjects.ResponseStatus> where C : class
    {
        internal ISAPILongAction(int sessionId, string url) : base(sessionId, url)
        {
        }
    }
}
