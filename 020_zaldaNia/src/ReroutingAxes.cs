/*
 * None 0, Vertical 1, Horizontal 2, Both 3; numerically Both equals Vertical | Horizontal.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Router {
    public enum ReroutingAxes:sbyte{None,Vertical,Horizontal,Both}
}
