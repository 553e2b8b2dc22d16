/*
 * Pairs a badge status code with its display text; ToString returns the text, so list controls
 * show Description while code reads Status.
 */
namespace ExtentionLib
{
    internal sealed class BadgeStatusComboItem
    {
        internal readonly int    Status;
        internal readonly string Description;

        internal BadgeStatusComboItem(int status, string description)
        {
            Status      = status;
            Description = description;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
