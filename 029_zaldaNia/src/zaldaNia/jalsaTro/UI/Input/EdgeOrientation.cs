/*
 * Three orientation values starting at 1, so default(EdgeOrientation) is 0 and matches no member.
 */
namespace zaldaNia.jalsaTro.UI.Input
{
    public enum EdgeOrientation
    {
        Horizontal = 1,
        Vertical = 2,
        NonOrthogonal = 3,
    }
}
