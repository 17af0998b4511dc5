/*
 * Reshapes a node by writing bounds directly through gx4N. L041 must come first: it adds the node
 * to a Wx9c when one is found and creates the hx42 instance. Later bounds changes then call d() on
 * that instance, finishing calls e(), and cancelling calls Fx4T, with each ending call clearing
 * it. Without L041, bounds are still written but no hx42 calls happen.
 */
using zxGs;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
  /// <summary>
  /// Reshape handler for an <see cref="INode"/> that sets the node's bounds.
  /// </summary>
  internal sealed class zxsi : yxs2
  {
    private readonly ox5h.lx4U node;
    private hx42 instance;

    public zxsi(INode node)
    {
      this.node = (ox5h.lx4U) node;
    }

    public GxoV PSDr()
    {
      return node.Layout;
    }

    public void L041(ex9E inputModeContext)
    {
      var collection = PxaH.TxaJ<Wx9c>(inputModeContext);
      if(collection != null) collection.Add(this.node);

      this.instance = hx42.jx4p(inputModeContext, this.node,false);
    }

    public void l04k(ex9E context, RectD oldBounds, RectD newBounds)
    {
      node.gx4N(newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);
      if (instance != null)
        instance.d();
    }

    /// <summary>
    /// Writes the original bounds back before ending the instance.
    /// </summary>
    public void N04A(ex9E context, RectD originalBounds)
    {
      node.gx4N(originalBounds.X, originalBounds.Y, originalBounds.Width, originalBounds.Height);
      if (instance != null)
      {
        instance.e();
        instance = null;
      }
    }

    /// <summary>
    /// Writes no bounds itself; it only ends and discards the instance.
    /// </summary>
    public void M04T(ex9E context, RectD cancelledBounds, RectD originalBounds)
    {
      if (instance != null)
      {
        instance.Fx4T();
        instance = null;
      }
    }
  }
}
