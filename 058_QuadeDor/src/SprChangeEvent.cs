/*
 * Generic handler type that receives the sender and a typed SprChangeEventArgs.
 */
namespace QuadeDor {
    internal delegate void SprChangeEvent<T>(object sender, SprChangeEventArgs<T> args);
}
