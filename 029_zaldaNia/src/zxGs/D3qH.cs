namespace zxGs;

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;
using zaldaNia.Markup;

internal class D3qH : bxTa, mx2Q, Lx1I, v3CP, ix1k, ixDF, VxaX {
  public static readonly D3qH G3qX = new D3qH();
  /// <summary>
  /// Used when the label's own style is the decorator itself, so that the wrapped renderer does not
  /// call back into this one.
  /// </summary>
  private static readonly WxZ6 fallbackStyle = new DefaultLabelStyle();

  private readonly YxkF dummyLabel;
  private IndicatorLabelStyleDecorator currentDecorator;

  /// <summary>
  /// Updated in place with M3lD and never replaced, because dummyLabel's parameter holds this
  /// instance.
  /// </summary>
  private readonly m3lT layout = new m3lT();

  private sxyv currentLabel;

  public D3qH() {
    Tx8L parameter = FreeLabelModel.Instance.h3qz(layout);
    dummyLabel = new YxkF(new S3Co(), "", parameter);
  }

  private void Configure(sxyv label, WxZ6 style) {
    currentDecorator = style as IndicatorLabelStyleDecorator;
    currentLabel = label;
    // With no label nothing is copied, and dummyLabel keeps the values of the previous label.
    if (currentLabel == null) {
      return;
    }
    dummyLabel.Owner = currentLabel.Owner;
    dummyLabel.Text = currentLabel.Text;
    dummyLabel.Style = currentLabel.Style;
    dummyLabel.Tag = currentLabel.Tag;
  }

  private void UpdateLabelLayout(rxOl context) {
    m3lT newLayout = CalculateLayout(context);
    layout.M3lD(newLayout);
    // The wrapped style receives the padded and possibly scaled size as the dummy label's
    // preferred size.
    dummyLabel.PreferredSize = G3OP.N3O0(layout);
  }

  /// <summary>
  /// Example: width 40, ZoomPolicy ViewCoordinates and B0Zl 0.5 give horizontal = 40 * -0.5 * 0.5 =
  /// -10 per side, so the width becomes 20, which is width times B0Zl. Padding is then added in
  /// every mode.
  /// </summary>
  private m3lT CalculateLayout(rxOl context) {
    m3lT result = new m3lT(Xx6i.Lxv3(currentLabel));
    if (!UseWorldCoordinates(context)) {
      G3OP.s3O3(result, C3Cv.S3C2(context, G3OP.W3Oe(result)));
      // NoDownscaling reaches this branch only when B0Zl is at most 1, and there the size is left
      // unscaled.
      if (currentDecorator.ZoomPolicy != StyleDecorationZoomPolicy.NoDownscaling) {
        double horizontal = result.Width * (context.B0Zl - 1.0) * 0.5;
        double vertical = result.Height * (context.B0Zl - 1.0) * 0.5;
        result = G3OP.F3OR(result, new InsetsD(horizontal, vertical, horizontal, vertical));
      }
    }
    return G3OP.F3OR(result, currentDecorator.Padding);
  }

  private void PrepareLayout(rxOl context) {
    m3lT newLayout = CalculateLayout(context);
    // In view mode the result is mapped back through C3Cv.I3C1. PreferredSize is left as
    // UpdateLabelLayout last set it.
    qxot worldLayout = UseWorldCoordinates(context) ? newLayout : C3Cv.I3C1(context, newLayout);
    layout.M3lD(worldLayout);
  }

  private BxAn GetRenderContext(BxAn context) {
    if (!UseWorldCoordinates(context)) {
      BxAn viewContext = new P35r(context);
      return viewContext;
    }
    return context;
  }

  /// <summary>
  /// NoDownscaling and Mixed both choose world coordinates only when B0Zl exceeds 1; they differ
  /// only in the scaling step of CalculateLayout. Values not listed fall back to view coordinates.
  /// </summary>
  private bool UseWorldCoordinates([Fxfb] rxOl context) {
    switch (currentDecorator.ZoomPolicy) {
      case StyleDecorationZoomPolicy.ViewCoordinates:
        return false;

      case StyleDecorationZoomPolicy.NoDownscaling:
        return context.B0Zl > 1.0;

      case StyleDecorationZoomPolicy.WorldCoordinates:
        return true;

      case StyleDecorationZoomPolicy.Mixed:
        if (context.B0Zl > 1.0) {
          return true;
        }
        return false;
    }
    return false;
  }

  private WxZ6 GetWrappedStyle() {
    if (currentDecorator.Wrapped != null) {
      return currentDecorator.Wrapped;
    }
    if (currentLabel.Style == currentDecorator) {
      return fallbackStyle;
    }
    return currentLabel.Style;
  }

  private void UpdateTransform([Fxfb] BxAn context, [Fxfb] lxAF container) {
    // In view mode the container gets context.p05I, while the wrapped visual is drawn with the
    // P35r context from GetRenderContext. The transform is assigned only when it differs from the
    // current one.
    System.Windows.Media.Transform transform = UseWorldCoordinates(context)
        ? System.Windows.Media.Transform.Identity
        : context.p05I;
    if (container.Transform != transform) {
      container.Transform = transform;
    }
  }

  public mx2Q GetVisualCreator(sxyv label, WxZ6 style) {
    Configure(label, style);
    return this;
  }

  public Visual CreateVisual(BxAn context) {
    lxAF container = new lxAF();
    UpdateLabelLayout(context);
    UpdateTransform(context, container);
    mx2Q creator = GetWrappedStyle().Renderer.GetVisualCreator(dummyLabel, GetWrappedStyle());
    BxAn renderContext = GetRenderContext(context);
    Visual visual = creator.CreateVisual(renderContext);
    // A null visual from the wrapped style leaves an empty container. UpdateVisual later rebuilds
    // such a container, because it needs exactly one child.
    if (visual == null) {
      return container;
    }
    container.pxT3.Add(visual);
    return container;
  }

  public Visual UpdateVisual(BxAn context, Visual oldVisual) {
    lxAF container = oldVisual as lxAF;
    if (container == null) {
      return CreateVisual(context);
    }
    if (container.pxT3.Count != 1) {
      return CreateVisual(context);
    }
    Visual child = container.pxT3[0];
    if (child == null) {
      return CreateVisual(context);
    }
    UpdateLabelLayout(context);
    UpdateTransform(context, container);
    mx2Q creator = GetWrappedStyle().Renderer.GetVisualCreator(dummyLabel, GetWrappedStyle());
    BxAn renderContext = GetRenderContext(context);
    Visual newChild = creator.UpdateVisual(renderContext, child);
    // A null result from the wrapped style is passed on as null, not as the container.
    if (newChild == null) {
      return null;
    }
    // Only a replaced child is swapped; the container itself is kept.
    if (newChild != child) {
      container.Remove(child);
      container.Add(newChild);
    }
    return container;
  }

  public SizeD GetPreferredSize(sxyv label, WxZ6 style) {
    Configure(label, style);
    // Measures the real label rather than dummyLabel, so padding and zoom scaling are not part of
    // the result.
    return GetWrappedStyle().Renderer.GetPreferredSize(label, GetWrappedStyle());
  }

  public Lx1I GetBoundsProvider(sxyv label, WxZ6 style) {
    Configure(label, style);
    return this;
  }

  public RectD GetBounds(rxOl context) {
    PrepareLayout(context);
    return GetWrappedStyle().Renderer.GetBoundsProvider(dummyLabel, GetWrappedStyle()).GetBounds(context);
  }

  public v3CP GetVisibilityTestable(sxyv label, WxZ6 style) {
    Configure(label, style);
    return this;
  }

  public bool IsVisible(rxOl context, RectD rectangle) {
    PrepareLayout(context);
    return GetWrappedStyle().Renderer.GetVisibilityTestable(dummyLabel, GetWrappedStyle()).IsVisible(context,
                                                                                                     rectangle);
  }

  public ix1k GetHitTestable(sxyv label, WxZ6 style) {
    Configure(label, style);
    return this;
  }

  public bool IsHit(ex9E context, PointD location) {
    PrepareLayout(context);
    return GetWrappedStyle().Renderer.GetHitTestable(dummyLabel, GetWrappedStyle()).IsHit(context, location);
  }

  public ixDF GetMarqueeTestable(sxyv label, WxZ6 style) {
    Configure(label, style);
    return this;
  }

  public bool IsInBox(ex9E context, RectD rectangle) {
    PrepareLayout(context);
    return GetWrappedStyle().Renderer.GetMarqueeTestable(dummyLabel, GetWrappedStyle()).IsInBox(context, rectangle);
  }

  public VxaX GetContext(sxyv label, WxZ6 style) {
    Configure(label, style);
    return this;
  }

  public object Lookup(Type type) {
    // Interfaces this renderer implements are answered by the renderer itself. Other lookups go to
    // the wrapped style's context for the real label.
    if (type.IsInstanceOfType(this)) {
      return this;
    }
    return GetWrappedStyle().Renderer.GetContext(currentLabel, GetWrappedStyle()).Lookup(type);
  }
}
