/*
 * Declares a try-style lookup of crypt options by user name and engine id.
 */
namespace QuadeDor
{
  internal interface ICryptOptionsProvider
  {
    bool TryGetDecryptOptions(string userName, string engineId, out CryptOptions options);
  }
}
