/*
 * Bit flags for table sections that can be combined and tested with bitwise operators.
 */
using System;

namespace zaldaNia.jalsaTro.UI.Model {
    [Flags]
    public enum TableSections {
        None = 0,
        Stripe = 1 << 0,
        LeadingHeader = 1 << 1,
        TrailingHeader = 1 << 2,
        /// <summary>
        /// Header = 2 | 4 = 6, so testing for Header matches either header.
        /// </summary>
        Header = LeadingHeader | TrailingHeader,
        NearBorder = 1 << 3,
        FarBorder = 1 << 4,
        /// <summary>
        /// All = 1 | 8 | 16 | 6 = 31, every defined bit.
        /// </summary>
        All = Stripe | NearBorder | FarBorder | Header
    }
}
