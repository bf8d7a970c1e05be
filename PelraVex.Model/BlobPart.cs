/*
 * Pairs an int Number with a piece of text.
 */
namespace PelraVex.Model
{
    internal class BlobPart
    {
        public int Number { get; set; }

        public string Text { get; set; }
    }
}
