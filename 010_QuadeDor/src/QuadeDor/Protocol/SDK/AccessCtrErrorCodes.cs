/*
 * Looks up a localized text for an access-control error code under resource key ErrCode_{code},
 * falling back to the ErrCode_Unknown resource.
 */
namespace QuadeDor.Protocol.SDK
{ 
    internal static class AccessCtrErrorCodes
    {
        internal static bool TryGetDescription(int errCode, out string description)
        {
            description = run.Properties.Resources.ResourceManager.GetString($"ErrCode_{errCode}");
            description = (string.IsNullOrWhiteSpace(description)) ? run.Properties.Resources.ErrCode_Unknown : description;
            // Returns false only when the fallback text is also blank.
            return !string.IsNullOrWhiteSpace(description);
            
        }
    }
}
