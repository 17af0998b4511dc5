/*
 * Answers stripe lookups for three types: VxTL gets a copier that returns each argument unchanged,
 * xxA0 gets an input visualization helper for the stripe, and Fx5n gets a zxhi for the stripe;
 * every other type goes to the fallback.
 */
using System;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zxGs;

namespace zxGs
{
  /// <summary>
  /// Provides lookup implementations for <see cref="zxGs.MxHz" />s.
  /// </summary>
  internal class BxXU : KxDl<MxHz>
  {
    public BxXU() { }

    public BxXU(MxHz c) : base(c) { }

    protected override object a04w(MxHz stripe, Type type, VxaX context, VxaX fallback)
    {
      if (type == typeof(VxTL)) return new IdentityCopier();
      if (type == typeof(xxA0)) return new DefaultStripeInputVisualizationHelper(stripe);
      if (type == typeof(Fx5n)) return new zxhi(stripe);
      return fallback.Lookup(type);
    }
    /// <summary>
    /// Each method returns its first argument, so copies made through it share the original
    /// objects.
    /// </summary>
    private sealed class IdentityCopier : VxTL
    {
      public object H05A(object c, MxHz d) { return c; }
      public kxly K05T(kxly c, MxHz d) { return c; }
      public Tx8L f05p(Tx8L c, sxyv d) { return c; }
      public WxZ6 n05X(WxZ6 c, sxyv d) { return c; }
      public object d05D(object c, sxyv d) { return c; }
    }
  }
}
