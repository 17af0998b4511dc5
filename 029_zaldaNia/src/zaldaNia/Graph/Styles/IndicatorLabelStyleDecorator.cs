namespace zaldaNia.Graph.Styles;

using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zxGs;

/// <summary>
/// Decorates a given wrapped label style.
/// </summary>
/// <remarks>
/// The wrapped style is rendered with the configured zoom behavior and
/// additional padding. If no style is wrapped, the style of the label is
/// used, or a default label style if the label uses this decorator itself.
/// </remarks>
[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
[ContentProperty("Wrapped")]
public class IndicatorLabelStyleDecorator :
  WxZ6, System.ICloneable {
  #region Properties

  /// <summary>
  /// Gets the style wrapped by this style.
  /// </summary>
  [DefaultValue(null)]
  [CanBeNull]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  public WxZ6 Wrapped { get; private set; }

  /// <summary>
  /// Determines the behavior of the scaling of this decoration when
  /// zooming in and out.
  /// </summary>
  /// <remarks>
  /// This property defaults to <see
  /// cref="StyleDecorationZoomPolicy.ViewCoordinates" />
  /// which means that the decoration is not scaled.
  /// </remarks>
  [Fxfb]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [DefaultValue(typeof(StyleDecorationZoomPolicy), "ViewCoordinates")]
  public StyleDecorationZoomPolicy ZoomPolicy { get; set; }

  /// <summary>
  /// Gets or sets the padding of this decoration, i.e., additional size around
  /// the decorated visualization.
  /// </summary>
  [Fxfb]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  [DefaultValue(typeof(InsetsD), "0")]
  public InsetsD Padding { get; set; }

  #endregion

  #region Constructor

  /// <summary>
  /// Initializes a new instance of the <see cref="IndicatorLabelStyleDecorator" />
  /// class.
  /// </summary>
  /// <param name="wrapped">The style to be wrapped by this style.</param>
  public IndicatorLabelStyleDecorator([CanBeNull] WxZ6 wrapped = null) {
    // Null is allowed. The renderer then uses the label's own style, or a default style if that
    // style is this decorator.
    Wrapped = wrapped;
    // ViewCoordinates means the decoration keeps its size on screen regardless of zoom.
    ZoomPolicy = StyleDecorationZoomPolicy.ViewCoordinates;
    Padding = new InsetsD(0.0);
  }

  #endregion

  #region Methods

  /// <summary>
  /// Creates a copy of this style.
  /// </summary>
  public object Clone() {
    // Shallow copy: the wrapped style is shared with the original.
    return MemberwiseClone();
  }

  /// <summary>
  /// Gets the renderer used to render this style. This renderer will
  /// also render the wrapped style and sets up this style accordingly.
  /// </summary>
  public bxTa Renderer {
    // Every decorator returns the same renderer instance, whose per-call state is set by
    // Configure.
    get { return D3qH.G3qX; }
  }
  #endregion
}
