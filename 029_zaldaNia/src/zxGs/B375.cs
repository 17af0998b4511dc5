/*
 * Holds two shared visibility testers that ignore their arguments: J374 reports every rectangle
 * visible and p379 reports none; F373 hands out p379 for styles it cannot handle.
 */
using zaldaNia.Geometry;

namespace zxGs
{
  public static class B375
  {
    [Fxfb]
    public static readonly v3CP J374 = new ConstantVisibilityTestable(true);
    [Fxfb]
    public static readonly v3CP p379 = new ConstantVisibilityTestable(false);

    private class ConstantVisibilityTestable : v3CP
    {
      private readonly bool result;

      public ConstantVisibilityTestable(bool result)
      {
        this.result = result;
      }

      public bool IsVisible(rxOl context, RectD rectangle)
      {
        return result;
      }
    }
  }
}
