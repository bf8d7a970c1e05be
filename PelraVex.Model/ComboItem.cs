/*
 * Read-only pair of display text and underlying value, both fixed by the constructor because the
 * properties have no setters.
 */
namespace PelraVex.Model
{
    internal class ComboItem
    {
        public string DisplayText { get; }

        public string RealValue { get; }

        public ComboItem(string showText, string realVal)
        {
            DisplayText = showText;
            RealValue = realVal;
        }
    }
}
