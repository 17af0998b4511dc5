/*
 * A wV7B snap line that orders itself by a sort value fixed at construction, so collections of
 * these lines can be sorted with the standard comparers.
 */
using System;
using System.Windows;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class SortableSnapLine : wV7B, IComparable<SortableSnapLine>, IComparable
    {
        public SortableSnapLine(jxy3 point, eVO7 orientation, fV7G snapType, ResourceKey resourceKey, PointD coordinates, CxqI tag, double weight, double sortValue) : base(point, orientation, snapType, resourceKey, coordinates, tag, weight)
        {
            this.sortValue = sortValue;
        }

        /// <summary>
        /// Uses double.CompareTo, so a NaN sort value sorts before every other value.
        /// </summary>
        public int CompareTo(SortableSnapLine other)
        {
            return this.sortValue.CompareTo(other.sortValue);
        }

        /// <summary>
        /// The non-generic form throws ArgumentException for any argument that is not a
        /// SortableSnapLine, null included.
        /// </summary>
        public int CompareTo(object other)
        {
            if (other is SortableSnapLine)
            {
                return this.CompareTo((SortableSnapLine)other);
            }
            throw new ArgumentException("Cannot compare instances of different type.");
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public double GetSortValue()
        {
            return this.sortValue;
        }

        private readonly double sortValue;
    }
}
