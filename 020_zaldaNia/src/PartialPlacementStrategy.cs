/*
 * Numbering starts at 2, so Barycenter is 2 and FromSketch is 3, and the default value 0 names no
 * member.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Partial {
    public enum PartialPlacementStrategy:sbyte{Barycenter=0x2,FromSketch}
}
