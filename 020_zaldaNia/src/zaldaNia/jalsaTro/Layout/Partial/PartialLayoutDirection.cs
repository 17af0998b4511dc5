/*
 * Explicit values: TopToBottom 0, LeftToRight 1, BottomToTop 2, RightToLeft 3, AutoDetect 5 and
 * None -1; the value 4 is unnamed.
 */
namespace zaldaNia.jalsaTro.Layout.Partial {
    public enum PartialLayoutDirection:sbyte{TopToBottom,BottomToTop=0x2,LeftToRight=0x1,RightToLeft=0x3,AutoDetect=0x5,None=unchecked((sbyte)-1)}
}
