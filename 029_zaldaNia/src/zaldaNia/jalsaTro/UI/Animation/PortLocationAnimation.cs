using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.Animation
{
  /// <summary>
  /// Animation that animates the location of a <see cref="IPort"/>.
  /// </summary>
  public sealed class PortLocationAnimation : IAnimation
  {
    private readonly IGraph graph;
    private readonly IPort port;
    private readonly IPortLocationModelParameter endParameter;
    private readonly System.TimeSpan preferredDuration;

    // the point instance saves some garbage creation time
    private readonly Point currentLoc;
    private IPortLocationModelParameter startParameter;

    /// <summary>
    /// Creates a new instance of <see cref="PortLocationAnimation"/>.
    /// </summary>
    /// <param name="graph">The graph containing the port to be animated.</param>
    /// <param name="port">The port to animate.</param>
    /// <param name="endParameter">The location parameter at the end of the animation.</param>
    /// <param name="preferredDuration">The preferred duration of the animation.</param>
    public PortLocationAnimation(IGraph graph, IPort port, IPortLocationModelParameter endParameter, System.TimeSpan preferredDuration)
    {
      this.graph = graph;
      this.port = port;
      this.endParameter = endParameter;
      this.preferredDuration = preferredDuration;

      currentLoc = new Point(0, 0);
    }

    /// <seealso cref="IAnimation.Initialize"/>
    public void Initialize()
    {
      startParameter = port.LocationModelParameter;
      // A port whose parameter is already the end parameter (the same reference) is never touched.
      if (startParameter != endParameter)
      {
        // animate the port location - only if it really moves
        currentLoc.Set(port.Location);
        // but always set the location model such that the animation has the expected initial state
        graph.SetPortLocationParameter(port, AnchoredPortLocationModel.Instance.CreateLocationParameter(currentLoc));
      }
    }

    /// <seealso cref="IAnimation.Update"/>
    public void Update(double time)
    {
      if (startParameter != endParameter)
      {
        if(time < 1.0d)
        {
          // Both ends are evaluated against the port each frame, so they follow an owner that is
          // itself moving.
          PointD startLoc = startParameter.Model.GetLocation(port, startParameter);
          PointD endLoc = endParameter.Model.GetLocation(port, endParameter);
          double eti = 1-time;
          // Example: time 0.25 from x=0 to x=100 gives 0*0.75 + 100*0.25 = 25.
          currentLoc.Set(Lerp(time, eti, startLoc.X, endLoc.X), Lerp(time, eti, startLoc.Y, endLoc.Y));
        } else
        {
          // At time 1 or later, the real end parameter replaces the temporary anchored one.
          graph.SetPortLocationParameter(port, endParameter);
        }
      }
    }

    private static double Lerp(double a, double ai, double x, double y)
    {
      // Equal ends return x as it is, so a fixed coordinate never drifts through rounding.
      return x == y ? x : x * ai + y * a;
    }

    /// <seealso cref="IAnimation.Finish"/>
    public void Finish()
    {
      // Guarantees the end state even if Update never reached time 1.
      if (port.LocationModelParameter != endParameter)
      {
        graph.SetPortLocationParameter(port, endParameter);
      }
    }

    /// <summary>
    /// Gets the preferred duration to process the animation.
    /// </summary>
    public System.TimeSpan PreferredDuration
    {
      get { return preferredDuration; }
    }
  }
}
