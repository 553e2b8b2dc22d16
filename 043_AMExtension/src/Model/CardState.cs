/*
 * States of a card as reported through ICard.State.
 */
namespace AM.Extension.Model
{
    public enum CardState
    {
        Initial,
        BadFormat,
        Added,
        Updated,
        Removed
    }
}
