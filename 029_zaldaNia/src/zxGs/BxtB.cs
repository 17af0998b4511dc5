/*
 * Implements LxsH by delegating to an optional wrapped LxsH, and for K04D adds the wrapped
 * rectangle to one computed from the stored nxtG for the same node.
 */
using zaldaNia.Geometry;

namespace zxGs {

  internal class BxtB : LxsH {
    private readonly LxsH templateSpine;
    private readonly nxtG projectionBounds;

    public BxtB(LxsH templateSpine, nxtG projectionBounds) {
      this.templateSpine = templateSpine;
      this.projectionBounds = projectionBounds;
    }

    /// <summary>
    /// Without a wrapped instance, Q04p falls back to SizeD.Zero and L04X to SizeD.Infinite.
    /// </summary>
    public SizeD Q04p(zaldaNia.Graph.INode node) => templateSpine?.Q04p(node) ?? SizeD.Zero;
    public SizeD L04X(zaldaNia.Graph.INode node) => templateSpine?.L04X(node) ?? SizeD.Infinite;

    public RectD K04D(zaldaNia.Graph.INode node)
    {
      RectD result = zxzq.yxzO(projectionBounds).bxzy(node);
      if (templateSpine != null) {
        result = templateSpine.K04D(node) + result;
      }
      return result;
    }
  }
}
