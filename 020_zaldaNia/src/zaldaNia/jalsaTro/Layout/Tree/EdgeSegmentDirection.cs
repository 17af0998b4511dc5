/*
 * Explicit values: HorizontalDownward 0, VerticalToLeft 1, HorizontalUpward 2 and VerticalToRight
 * 3.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
    public enum EdgeSegmentDirection:sbyte{VerticalToLeft=0x1,VerticalToRight=0x3,HorizontalUpward=0x2,HorizontalDownward=0x0}
}
