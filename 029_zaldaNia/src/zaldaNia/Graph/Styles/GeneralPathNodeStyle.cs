using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// A simple style that draws a generic path for the node that scales along with the node.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class GeneralPathNodeStyle : NodeStyleBase, ICloneable
  {
    /// <summary>
    /// Replaced wholesale by the Path setter; Clone copies only this reference, so clones share one
    /// path instance.
    /// </summary>
    private GeneralPath path;
    private readonly GeneralPathNodeRenderer renderer;

    /// <summary>
    /// Unit square from (0,0) to (1,1), the same normalized space CreateFromPath produces, so the
    /// default style fills the node exactly.
    /// </summary>
    private static GeneralPath GetInitialPath() {
      var result = new GeneralPath(4);
      result.MoveTo(0, 0);
      result.LineTo(1, 0);
      result.LineTo(1, 1);
      result.LineTo(0, 1);
      result.Close();
      return result;
    }

    /// <summary>
    /// Creates a new node style with a rectangular path as geometry. 
    /// </summary>
    public GeneralPathNodeStyle() : this(GetInitialPath(), null) { 
    }

    /// <summary>
    /// Declared after the constructors but still initialized before any constructor body runs, as
    /// field initializers always are.
    /// </summary>
    private Brush fill = Brushes.White;
    private Pen stroke = Controls.Pens.Black;

    /// <summary>
    /// Creates a new <see cref="GeneralPathNodeStyle"/> instance with the specified <paramref name="path"/> and an optional renderer.
    /// </summary>
    /// <param name="path">The general path to use.</param>
    /// <param name="renderer">The node style renderer to use.</param>
    public GeneralPathNodeStyle([InvokerShouldNotBeNull] GeneralPath path, [InvokerShouldNotBeNull] GeneralPathNodeRenderer renderer = null) {
      // A null renderer falls back to a fresh one, so Renderer never returns null from this
      // constructor.
      this.renderer = renderer ?? new GeneralPathNodeRenderer();
      this.path = path;
    }

    /// <summary>
    /// Gets or sets the path to use. 
    /// </summary>
    [InvokerShouldNotBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public virtual GeneralPath Path {
      get { return path; }
      set { path = value; }
    }

    /// <summary>
    /// Gets the node style renderer used by the style.
    /// </summary>
    /// <value>A new instance of <see cref="GeneralPathNodeRenderer"/> by default.</value>
    public INodeStyleRenderer Renderer {
      get { return renderer; }
    }

    /// <summary>
    /// Gets or sets the interior <see cref="System.Windows.Media.Brush"/> of the path.
    /// </summary>
    /// <value>The default value is Brushes.White.</value>
    [DefaultValue(typeof(Brush), "System.Drawing.Brushes.White")]
    [InvokerShouldNotBeNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual Brush Brush {
      get { return fill; }
      set { fill = value; }
    }

    /// <summary>
    /// Gets or sets the outline <see cref="Pen"/> of the path.
    /// </summary>
    /// <value>The default value is Pens.Black.</value>
    [InvokerShouldNotBeNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(typeof(Pen), "System.Drawing.Pens.Black")]
    public virtual Pen Pen {
      get { return stroke; }
      set { stroke = value; }
    }

    /// <summary>
    /// Zero by default; CreateFromPath sets it to width divided by height of the source bounds.
    /// </summary>
    private double aspectRatio;

    /// <summary>
    /// Gets or sets the aspect ratio of the path.
    /// </summary>
    /// <value>The default value is zero.</value>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(0.0d)]
    public virtual double AspectRatio {
      get { return aspectRatio; }
      set { aspectRatio = value; }
    }

    /// <summary>
    /// Shallow copy: the clone shares path, renderer, brush and pen with this instance.
    /// </summary>
    public virtual object Clone() {
      return (GeneralPathNodeStyle) MemberwiseClone();
    }

    /// <summary>
    /// Creates a new instance of <see cref="GeneralPathNodeStyle"/>
    /// </summary>
    /// <remarks>
    /// The <see cref="AspectRatio"/> of the new instance will be the ratio of the path bounds' <see cref="RectD.Width"/> to <see cref="RectD.Height"/>.
    /// The <see cref="Path"/> of the new instance: An otherwise identical copy of <paramref name="path"/>, but translated and scaled such that its bounds start at (0,0) and
    /// have a width and height of 1.
    /// </remarks>
    /// <param name="path"> The path which describes the outline of the node style</param>
    /// <exception cref="ArgumentException">If the size not finite and greater than 0</exception>
    /// <returns>The new node style.</returns>
    [MustUseReturnValue]
    public static GeneralPathNodeStyle CreateFromPath([MustNotBeModified] GeneralPath path) {
      // The bounds decide the normalization; only finite, positive width and height pass the check
      // below.
      RectD bounds = path.GetBounds();
      double w = bounds.Width;
      double h = bounds.Height;

      if (IsValidSize(w) && IsValidSize(h)) {
        // The caller's path is cloned before transforming, so the input stays unchanged.
        GeneralPath normalized = (GeneralPath) path.Clone();
        // Maps bounds onto the unit square: x' = (x - X) / w. For bounds (10,20,40,10) the point
        // (10,20) becomes (0,0) and (50,30) becomes (1,1).
        normalized.Transform(new Matrix2D(1 / w, 0, 0, 1 / h, -bounds.X / w, -bounds.Y / h));
        // AspectRatio keeps the original proportions lost by normalization, e.g. 40 by 10 gives 4.
        return new GeneralPathNodeStyle {
          AspectRatio = w / h,
          Path = normalized
        };
      } else {
        String msg = "";
        // A valid width means the height failed, and the reverse; otherwise both failed.
        if (IsValidSize(w)) {
          msg = "Path bounds height is not positive and finite.";
        } else if (IsValidSize(h)) {
          msg = "Path bounds width is not positive and finite.";
        } else {
          msg = "Path bounds width and height are not positive and finite.";
        }

        throw new ArgumentException(msg);
      }
    }

    private static bool IsValidSize(double s) {
      return GeneralPathNodeRenderer.IsValidSize(s);
    }

  }
}
