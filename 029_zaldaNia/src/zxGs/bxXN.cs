/*
 * Answers lookups for kxHu stripes. A kxly request returns the stripe's style; for any other type
 * the style renderer's context is asked first, so a style can supply its own px12, Lx1I or Gxh4.
 * Only when that gives null do the built-in providers for those three types apply, and every other
 * type goes to the fallback.
 */
using System;
using System.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

namespace zxGs
{
  /// <summary>
  /// Provides lookup implementations for <see cref="zxGs.kxHu"/>s.
  /// </summary>
  internal class bxXN : KxDl<kxHu>
  {

    public bxXN() { }

    public bxXN(kxHu c) : base(c) { }

    protected override object a04w(kxHu stripe, Type type, VxaX context, VxaX fallback)
    {
      if (type == typeof(kxly)) return stripe.Style;
      var style = stripe.Style;
      var result = style.Renderer.GetContext(stripe, style).Lookup(type);
      if (result != null) return result;
      if (type == typeof(px12)) return new rxH6.Dx1i(stripe);
      if (type == typeof(Lx1I)) return new rxH6.Ax1U(stripe);
      if (type == typeof(Gxh4)) return new SizeAdapter(stripe);
      return fallback.Lookup(type);
    }

    /// <summary>
    /// Height reads the layout and ignores writes; Width reads HSNJ and a write is passed to the
    /// table through CSlf, doing nothing when the stripe has no table.
    /// </summary>
    private class SizeAdapter : Gxh4, fxog
    {
      private readonly MxHz stripe;
      private readonly WxkL table;

      public SizeAdapter(kxHu c)
      {
        stripe = c;
        // The table is read once here, so a table assigned to the stripe later is not seen by this
        // adapter.
        table = c.O0o2;
      }

      public double Height
      {
        get
        {
          return stripe.Layout.Height;
        }
        set
        {
          // nothing to do here
        }
      }

      public double Width
      {
        get
        {
          return stripe.HSNJ;
        }
        set
        {
          if (table != null)
          {
            table.CSlf(stripe, value);
          }
        }
      }
    }
  }
}
