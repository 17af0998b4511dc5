/*
 * Compares two objects by the integers the shared CAMh map holds for them, negating aA0I.a so that
 * call's order is reversed.
 */
namespace qAP9
{
    internal sealed class DescendingCountComparer : System.Collections.Generic.IComparer<object>
    {
        private readonly CAMh counts;

        public DescendingCountComparer(CAMh counts)
        {
            this.counts = counts;
        }

        public int Compare(object first, object second)
        {
            return -aA0I.a(counts.GetInt(first), counts.GetInt(second));
        }
    }
}
