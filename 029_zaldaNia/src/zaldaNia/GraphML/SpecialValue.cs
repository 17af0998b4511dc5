/*
 * Two singleton markers let a value be told apart as unset or as an explicit null; the private
 * constructor keeps these as the only instances, and equality is by reference.
 */
using System.ComponentModel;

namespace zaldaNia.GraphML
{
    /// <summary>
    /// Marker values that tell an unspecified value apart from an explicit <c>null</c>.
    /// </summary>
    [TypeConverter(typeof(SpecialValueConverter))]
    internal sealed class SpecialValue
    {
        /// <summary>
        /// Default for bend tags, so readers and writers skip tags that were never given.
        /// </summary>
        internal static readonly SpecialValue Unset = new SpecialValue();

        internal static readonly SpecialValue ExplicitNull = new SpecialValue();

        private SpecialValue()
        {
        }

        public override string ToString()
        {
            // Any instance other than ExplicitNull prints as unspecified.
            if (this != ExplicitNull)
            {
                return "{Unspecified}";
            }
            return "{Explicit Null}";
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(obj, this);
        }

        public override int GetHashCode()
        {
            // The two markers get distinct hash codes, consistent with reference equality.
            return this == ExplicitNull ? 0 : 1;
        }
    }
}
