/*
 * Values 1 to 4 are declared out of numeric order; 0 names no member, so default(ChildAlignment)
 * is unnamed.
 */
using System;using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Tree {
    public enum ChildAlignment:sbyte{Leading=0x1,Centered=0x4,Justify=0x3,Trailing=0x2}
}
