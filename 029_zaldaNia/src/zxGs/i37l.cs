/*
 * Holds two shared marquee testers that ignore their input: s37r answers every IsInBox with true
 * and Q37o with false, which F373 uses as its fallback.
 */
using zaldaNia.Geometry;

namespace zxGs
{
  public static class i37l
  {
    [Fxfb]
    public static readonly ixDF s37r = new ConstantMarqueeTestable(true);
    [Fxfb]
    public static readonly ixDF Q37o = new ConstantMarqueeTestable(false);

    private class ConstantMarqueeTestable : ixDF
    {
      private readonly bool result;

      public ConstantMarqueeTestable(bool result)
      {
        this.result = result;
      }

      bool ixDF.IsInBox(ex9E context, RectD rectangle)
      {
        return result;
      }
    }
  }
}
