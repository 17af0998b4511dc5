/*
 * Three anchor modes numbered 0 to 2; the explicit 2 on LessMovement matches what implicit
 * numbering would give.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Organic {
    public enum EdgeAnchorMode:sbyte{IntersectionBox,NodeCenter,LessMovement=2}
}
