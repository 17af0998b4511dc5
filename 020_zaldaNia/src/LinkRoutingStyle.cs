/*
 * Plain is 0 and Orthogonal is 1; the names and values match ParentLinkStyle, though the two enums
 * are distinct types.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Tree {
    public enum LinkRoutingStyle:int{Plain,Orthogonal}
}
