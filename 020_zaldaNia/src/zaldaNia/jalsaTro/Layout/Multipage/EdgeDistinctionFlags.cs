/*
 * Bit flags 1, 2 and 4 can be combined; all three together give 7, while 0 names no member.
 */
using System;
namespace zaldaNia.jalsaTro.Layout.Multipage
{
    [Flags]
    public enum EdgeDistinctionFlags:sbyte{DistinguishMultiEdges=1,DistinguishDirections=0x2,DistinguishTypes=0x4}
}
