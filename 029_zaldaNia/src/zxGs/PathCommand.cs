/*
 * Byte-sized path commands for move, line, quadratic curve, cubic curve and close.
 */
namespace zxGs
{
    public enum PathCommand : byte
    {
        MoveTo,
        LineTo,
        QuadTo,
        CubicTo,
        Close
    }
}
