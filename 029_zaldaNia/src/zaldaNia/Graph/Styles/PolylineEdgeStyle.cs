namespace zaldaNia.Graph.Styles;

using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zxGs;

/// <summary>
/// The style of an edge that appears as a polyline.
/// </summary>
[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
public class PolylineEdgeStyle : ExDs, ICloneable, NgP7 {
  /// <summary>
  /// Zero means bends are left unsmoothed, matching the DefaultValue below.
  /// </summary>
  private double smoothingLength_ = 0.0;
  private System.Windows.Media.Pen pen_ = Pens.Black;
  private readonly cxDn rendererCore_;
  private Wx5L sourceArrow_ = Arrows.None;
  private Wx5L targetArrow_ = Arrows.None;

  /// <summary>
  /// Initializes a new instance of the <see cref="PolylineEdgeStyle"/> class.
  /// </summary>
  public PolylineEdgeStyle() : this(new ugLf()) {}

  /// <summary>
  /// Initializes a new instance of <see cref="PolylineEdgeStyle"/> class
  /// with the specified <see cref="Renderer"/>.
  /// </summary>
  /// <param name="renderer">The renderer.</param>
  public PolylineEdgeStyle([Fxfb] ugLf renderer) {
    // The renderer is stored in a readonly field and cannot be replaced later, so null is rejected
    // here.
    if (renderer == null) {
      throw new ArgumentNullException("renderer");
    }
    rendererCore_ = renderer;
  }

  /// <summary>
  /// Gets or sets the pen that is used to draw the edge.
  /// </summary>
  /// <value>The pen. Named color constants are available in
  /// <see cref="Pens"/>.</value>
  [CanBeNull]
  [DefaultValue(typeof(BxKW), "System.Drawing.Pens.Black")]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  public System.Windows.Media.Pen Pen {
    get {
      return pen_;
    }
    set {
      pen_ = value;
    }
  }

  /// <summary>
  /// Gets or sets the smoothing length for bends in the edge path.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [DefaultValue(0.0)]
  public double SmoothingLength {
    get {
      return smoothingLength_;
    }
    set {
      smoothingLength_ = value;
    }
  }

  /// <summary>
  /// Gets or sets the style information about the target arrow of the
  /// edge.
  /// </summary>
  [DefaultValue(typeof(w3oQ), "None")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  [Fxfb]
  public Wx5L TargetArrow {
    get {
      return targetArrow_;
    }
    set {
      // Arrows.None is the default, so null is rejected rather than used to mean no arrow.
      if (value == null) {
        throw new ArgumentNullException("value");
      }
      targetArrow_ = value;
    }
  }

  /// <summary>
  /// Gets or sets the style information about the source arrow of the
  /// edge.
  /// </summary>
  [DefaultValue(typeof(w3oQ), "None")]
  [Fxfb]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public Wx5L SourceArrow {
    get {
      return sourceArrow_;
    }
    set {
      // Same rule as TargetArrow: use Arrows.None for no arrow, never null.
      if (value == null) {
        throw new ArgumentNullException("value");
      }
      sourceArrow_ = value;
    }
  }

  /// <summary>
  /// Gets the renderer used to render this style.
  /// </summary>
  public cxDn Renderer {
    get {
      return rendererCore_;
    }
  }

  /// <summary>
  /// Creates a clone of this instance.
  /// </summary>
  /// <returns>A clone of this instance.</returns>
  public virtual object Clone() {
    // Shallow copy: the clone shares the pen, both arrow objects and the renderer with this
    // instance.
    return MemberwiseClone();
  }
}
