/*
 * Holds two integer connection values, previous and next, which can be copied from another Link
 * and print as "Link[prev=>next]".
 */
namespace Bravebex
{
    public class Link
    {
        private int connectionNext;
        private int connectionPrev;

        public Link()
        {

        }

        /// <summary>
        /// Copies both values; otherLink must not be null.
        /// </summary>
        public Link(Link otherLink)
        {
            this.connectionNext = otherLink.connectionNext;
            this.connectionPrev = otherLink.ConnectionPrev;
        }
        public int ConnectionNext { get => connectionNext; set => connectionNext = value; }
        public int ConnectionPrev { get => connectionPrev; set => connectionPrev = value; }

        public override string ToString()
        {
            return "Link[" + connectionPrev + "=>" + connectionNext + "]";
        }

    }
}
