using System;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using RectD = zaldaNia.Canvas.Geometry.Structs.RectD;

namespace zaldaNia.jalsaTro.UI.Animation
{
  /// <summary>
  /// Animation that animates the layout of a <see cref="INode"/>.
  /// </summary>
  public sealed class NodeBoundsAnimation : IAnimation
  {
    private readonly INode node;
    private readonly IGraph graph;

    private RectD startLayout;
    private bool animatesSize;

    private readonly IRectangle endLayout;
    private readonly TimeSpan preferredDuration;
    private RectD endLayoutRect;

    /// <summary>
    /// Creates a new instance of the <see cref="NodeBoundsAnimation"/>.
    /// </summary>
    /// <param name="g">The graph to animate.</param>
    /// <param name="node">The node to animate.</param>
    /// <param name="targetLayout">The layout to animate to.</param>
    /// <param name="preferredDuration">The preferred duration of the animation.</param>
    public NodeBoundsAnimation(IGraph g, INode node, IRectangle targetLayout, TimeSpan preferredDuration)
    {
      this.node = node;
      this.graph = g;
      this.endLayout = targetLayout;
      this.preferredDuration = preferredDuration;

      animatesSize = false;
    }

    /// <seealso cref="IAnimation.Initialize"/>
    public void Initialize()
    {
      startLayout = node.Layout.ToRectD();
      endLayoutRect = endLayout.ToRectD();
      // A node whose start and end rectangles are equal gets no layout updates at all.
      animatesSize = startLayout != endLayoutRect;
    }

    /// <seealso cref="IAnimation.Update"/>
    public void Update(double time)
    {
      if (animatesSize)
      {
        if (time < 1.0d)
        {
          // linearly interpolate start and end node layout
          double eti = 1 - time;

          // Each coordinate is a linear blend. Example: width 40 to 80 at time 0.5 gives 40*0.5 +
          // 80*0.5 = 60.
          double width = Lerp(time, eti, startLayout.Width, endLayoutRect.Width);
          double height = Lerp(time, eti, startLayout.Height, endLayoutRect.Height);
          double x = Lerp(time, eti, startLayout.X, endLayoutRect.X);
          double y = Lerp(time, eti, startLayout.Y, endLayoutRect.Y);

          var layout = new RectD(x, y, width, height);
          graph.SetBounds(node, layout);
        } else
        {
          // At time 1 or later, the exact end rectangle is set, free of rounding error.
          graph.SetBounds(node, endLayoutRect);
        }
      }
    }

    private static double Lerp(double a, double ai, double x, double y)
    {
      return x == y ? x : x * ai + y * a;
    }

    /// <seealso cref="IAnimation.Finish"/>
    public void Finish()
    {
    }

    /// <summary>
    /// Gets the preferred duration to process the animation.
    /// </summary>
    public TimeSpan PreferredDuration
    {
      get { return preferredDuration; }
    }
  }
}
