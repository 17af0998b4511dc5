/*
 * Shared instance c37x answers every R04g query with null and every S04S query with
 * w3eP<WxLX>.n3eE, ignoring its arguments.
 */
using System.Collections.Generic;
using zaldaNia.Geometry;

namespace zxGs
{
  internal sealed class x37w : TxDp
  {
    internal static readonly TxDp c37x = new x37w();

    public WxLX R04g(ex9E context, PointD location)
    {
      return null;
    }

    public IEnumerable<WxLX> S04S(ex9E context, RectD rectangle)
    {
      return w3eP<WxLX>.n3eE;
    }
  }
}
