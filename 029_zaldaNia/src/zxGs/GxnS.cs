/*
 * Reads, writes and compares a node's layout. L04x wraps node.Layout in a new SxoS, y043 writes X,
 * Y, Width and Height through gx4N, and M04V compares all four values exactly.
 */
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
  internal class GxnS : DxD7
  {
    public object L04x(object item)
    {
      var node = (INode) item;
      return new SxoS(node.Layout);
    }

    public void y043(object item, object value)
    {
      ox5h.lx4U node = (ox5h.lx4U) item;
      GxoV newLayout = (GxoV) value;
      node.gx4N(newLayout.X, newLayout.Y, newLayout.Width, newLayout.Height);
    }

    public bool M04V(object a, object b)
    {
      GxoV bounds1 = (GxoV) a;
      GxoV bounds2 = (GxoV) b;

      return bounds1.X == bounds2.X && bounds1.Y == bounds2.Y && bounds1.Width == bounds2.Width && bounds1.Height == bounds2.Height;
    }

    /// <summary>
    /// A shared instance, returned by dxsL's lookup for DxD7.
    /// </summary>
    internal static readonly DxD7 qxn0 = new GxnS();
  }
}
