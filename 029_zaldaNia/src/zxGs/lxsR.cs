/*
 * An oriented-rectangle indicator whose bounds come from Xx6i.Lxv3 for the item's sxyv, or from
 * m3lT.t3rg when the sxyv has no Owner.
 */
using zaldaNia.Controls;
using System.Windows;
using zaldaNia.Geometry;

namespace zxGs
{
  internal class lxsR : OrientedRectangleIndicatorInstaller
  {
    internal lxsR(ResourceKey key) : base(null, key)
    {
    }

    protected override qxot I04C(object item)
    {
      var context = (sxyv) item;
      return context.Owner == null ? m3lT.t3rg : Xx6i.Lxv3(context);
    }
  }
}
