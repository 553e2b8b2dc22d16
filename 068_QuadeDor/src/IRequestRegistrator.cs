/*
 * Declares adding or removing a requestable item, chosen by a boolean flag.
 */
namespace QuadeDor
{
  internal interface IRequestRegistrator
  {
    void Register(IRequestable item, bool isAdding);
  }
}
