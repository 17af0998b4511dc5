/*
 * Defines the kinds of output restriction an OrganicLayouter can take: none, rectangular, circular
 * or elliptical cage, and aspect ratio. Each variant is made only through the static factories and
 * the None instance and, in Configure, passes its parameters to an OrganicConfigurator, reusing
 * the first one found in the layouter's organic scope or registering a new one. The cage variants
 * also supply regions that ApplyInnerConstraints and ApplyOuterConstraints hand to the layouter's
 * routing and unregistering calls. The variants without cages keep the empty base versions of
 * these two methods.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
  using zaldaNia.jalsaTro.Util;
  using zaldaNia.jalsaTro.Util.Geom;

  /// <summary>
  /// Abstract specification of the output restriction for the <see cref="OrganicLayouter"/>.
  /// </summary>
  /// <remarks>
  /// <seealso cref="OrganicLayouter"/>
  /// </remarks>
  public abstract class OutputRestriction {
    /// <summary>
    /// <see cref="OutputRestriction"/> that disables any constraint.
    /// </summary>
    public static readonly OutputRestriction None = new NoOutputRestriction();

    /// <summary>
    /// Private, so only the nested variants can derive from this class.
    /// </summary>
    private OutputRestriction() {
    }

    private sealed class NoOutputRestriction : OutputRestriction {
      public NoOutputRestriction() {
      }

      internal override void Configure(OrganicLayouter gol) {
        FindOrCreateGroup(gol).ConfigureNoOutputRestriction();
      }

      public override string ToString() {
        return "OutputRestriction.NONE";
      }
    }

    public static OutputRestriction CreateRectangularCage(double x, double y, double w, double h) {
      return new RectangularCageRestriction(x, y, w, h);
    }

    private sealed class RectangularCageRestriction : OutputRestriction {
      Region outerBorder;

      readonly double x;
      readonly double y;
      readonly double w;
      readonly double h;

      public RectangularCageRestriction(double x, double y, double w, double h) {
        this.x = x;
        this.y = y;
        this.w = w;
        this.h = h;
        outerBorder = new RegionPath(new YRectangle.Double(x, y, w, h));
      }

      internal override void Configure(OrganicLayouter gol) {
        FindOrCreateGroup(gol).ConfigureRectangularCageRestriction(
            x,
            y,
            w,
            h
        );
      }

      /// <summary>
      /// The rectangle serves as both the outer and the inner region here.
      /// </summary>
      internal override void ApplyInnerConstraints(OrganicLayouter context, LayoutGraph graph) {
        context.orthogonalEdgeRouting(outerBorder);
        context.edgeRerouting(outerBorder);
      }

      internal override void ApplyOuterConstraints(OrganicLayouter context, LayoutGraph graph) {
        context.routeSeparately(outerBorder);
        context.unregisterEdges(outerBorder);
      }

      public override string ToString() {
        return "Rectangular Cage OutputRestriction x:" + x + " y:" + y + " w:" + w + " h:" + h;
      }
    }

    /// <summary>
    /// The constructor takes radius before y, so the arguments are passed in that order.
    /// </summary>
    public static OutputRestriction CreateCircularCage(double x, double y, double radius) {
      return new CircularCageRestriction(x, radius, y);
    }

    private sealed class CircularCageRestriction : OutputRestriction {
      Region outerBorder;
      Region innerBorder;

      readonly double cX;
      readonly double cY;
      readonly double radius;

      public CircularCageRestriction(double x, double radius, double y) {
        cX = x;
        cY = y;
        this.radius = radius;
        // Bounding square of the circle; center (10,20) with radius 5 gives a square at (5,15) of
        // size 10.
        this.outerBorder = new RegionPath(
            new YRectangle.Double(x - radius, y - radius, radius * 2, radius * 2)
        );
        this.innerBorder = new RegionEllipse(x, y, radius, radius);
      }

      internal override void Configure(OrganicLayouter gol) {
        FindOrCreateGroup(gol).ConfigureCircularCageRestriction(
            cX,
            cY,
            radius
        );
      }

      internal override void ApplyInnerConstraints(OrganicLayouter context, LayoutGraph graph) {
        context.orthogonalEdgeRouting(outerBorder);
        context.edgeRerouting(innerBorder);
      }

      internal override void ApplyOuterConstraints(OrganicLayouter context, LayoutGraph graph) {
        context.routeSeparately(outerBorder);
        context.unregisterEdges(innerBorder);
      }

      public override string ToString() {
        return "Circular Cage OutputRestriction center x:" + cX + " center y:" + cY + " radius:" +
               radius;
      }
    }

    public static OutputRestriction CreateEllipticalCage(double x, double y, double w, double h) {
      return new EllipticalCageRestriction(x, y, w, h);
    }

    private sealed class EllipticalCageRestriction : OutputRestriction {
      Region outerBorder;
      Region innerBorder;

      readonly double x;
      readonly double y;
      readonly double w;
      readonly double h;

      public EllipticalCageRestriction(double x, double y, double w, double h) {
        this.x = x;
        this.y = y;
        this.w = w;
        this.h = h;
        this.outerBorder = new RegionPath(new YRectangle.Double(x, y, w, h));
        // Ellipse inscribed in the rectangle, centered at its middle with half the width and
        // height as radii.
        this.innerBorder = new RegionEllipse(x + (w * 0.5), y + (h * 0.5), w * 0.5, h * 0.5);
      }

      internal override void Configure(OrganicLayouter gol) {
        FindOrCreateGroup(gol).ConfigureEllipticalCageRestriction(x, y, w, h);
      }

      internal override void ApplyInnerConstraints(OrganicLayouter context, LayoutGraph graph) {
        context.orthogonalEdgeRouting(outerBorder);
        context.edgeRerouting(innerBorder);
      }

      internal override void ApplyOuterConstraints(OrganicLayouter context, LayoutGraph graph) {
        context.routeSeparately(outerBorder);
        context.unregisterEdges(innerBorder);
      }

      public override string ToString() {
        return "Elliptical Cage OutputRestriction x:" + x + " y:" + y + " width:" + w + " height:" + h;
      }
    }

    public static OutputRestriction CreateAspectRatio(double ratio) {
      return new AspectRatioRestriction(ratio);
    }

    private sealed class AspectRatioRestriction : OutputRestriction {
      readonly double ratio;

      public AspectRatioRestriction(double ratio) {
        this.ratio = ratio;
      }

      internal override void Configure(OrganicLayouter gol) {
        FindOrCreateGroup(gol).ConfigureAspectRatioRestriction(ratio);
      }

      public override string ToString() {
        return "Aspect Ratio OutputRestriction " + ratio;
      }
    }

    internal abstract void Configure(OrganicLayouter gol);

    /// <summary>
    /// Empty by default; None and AspectRatio keep these, so they add no region-based routing.
    /// </summary>
    internal virtual void ApplyInnerConstraints(OrganicLayouter context, LayoutGraph graph) {
    }

    internal virtual void ApplyOuterConstraints(OrganicLayouter context, LayoutGraph graph) {
    }

    /// <summary>
    /// Returns the first OrganicConfigurator in the organic scope; otherwise creates one and
    /// registers it with gol, so the caller always gets a configurator to write its settings into.
    /// </summary>
    internal virtual OrganicConfigurator FindOrCreateGroup(OrganicLayouter gol) {
      IIterator scope = gol.GetContext().GetOrganicScope();
      while (scope.HasNext) {
        IDataAcceptor conf = (IDataAcceptor) scope.Next();
        if (conf is OrganicConfigurator) {
          return (OrganicConfigurator) conf;
        }
      }

      OrganicConfigurator result = new OrganicConfigurator();
      gol.RegisterDataAcceptor(result);

      return result;
    }
  }
}
