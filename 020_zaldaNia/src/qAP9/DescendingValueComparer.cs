/*
 * Compares two objects by the doubles the shared CAMh map holds for them, negating aA0I.uA6H so
 * that call's order is reversed.
 */
namespace qAP9
{
    internal sealed class DescendingValueComparer : System.Collections.Generic.IComparer<object>
    {
        private readonly CAMh values;

        public DescendingValueComparer(CAMh values)
        {
            this.values = values;
        }

        public int Compare(object first, object second)
        {
            return -aA0I.uA6H(values.GetDouble(first), values.GetDouble(second));
        }
    }
}
