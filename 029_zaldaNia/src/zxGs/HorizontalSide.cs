/*
 * Enumerates the left and right sides with explicit values 4 and 5 rather than starting at zero.
 */
namespace zxGs
{
    public enum HorizontalSide
    {
        Left = 4,
        Right = 5,
    }
}
