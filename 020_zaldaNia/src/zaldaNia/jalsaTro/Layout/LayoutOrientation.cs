/*
 * Four layout orientations. BottomToTop is 2 and RightToLeft is 3, which differs from the order
 * they are declared in.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum LayoutOrientation : sbyte
  {
    TopToBottom = 0,
    LeftToRight = 1,
    RightToLeft = 3,
    BottomToTop = 2,
  }
}
