using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Creates a visualization of a node that provides a button for collapsing
  /// and expanding a folder node.
  /// </summary>
  /// <remarks>
  /// The wrapped node style is drawn as usual and a toggle button is placed on top of it.
  /// <seealso cref="CollapsibleNodeStyleDecorator"/>
  /// </remarks>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class CollapsibleNodeStyleDecoratorRenderer : zxGs.Nxna, zxGs.MxnN, zxGs.Lx1I, zxGs.v3CP, zxGs.ixDF, zxGs.ix1k, zxGs.VxaX, zxGs.mx2Q
  {
    /// <summary>
    /// Gets or sets the <see cref="CollapsibleNodeStyleDecorator"/> that this renderer instance is setup for.
    /// </summary>
    [zxGs.Fxfb]
    protected CollapsibleNodeStyleDecorator decorator { get; set; }
    /// <summary>
    /// Gets or sets the <see cref="INode"/> that this renderer instance is setup to display.
    /// </summary>
    [zxGs.Fxfb]
    protected INode currentItem { get; set; }

    /// <summary>
    /// Resource Key for the style used when creating the ToggleButton that is used for expanding/collapsing the node.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zxGs.Fxfb]
    public readonly static ResourceKey CollapseButtonStyleKey = new ComponentResourceKey(typeof(CollapsibleNodeStyleDecoratorRenderer), "CollapseButtonStyleKey");

    /// <summary>
    /// A label on a private helper graph, used only to place the toggle button with a label model
    /// relative to the node layout.
    /// </summary>
    private readonly zxGs.YxkF layoutLabel;

    /// <summary>
    /// Initializes a new instance of the <see cref="CollapsibleNodeStyleDecoratorRenderer"/> class.
    /// </summary>
    public CollapsibleNodeStyleDecoratorRenderer()
    {
      VoidLabelStyle voidLabelStyle = VoidLabelStyle.Instance;
      zxGs.ixA8 labelCollection = new zxGs.ixA8();
      zxGs.S3Co graph = new zxGs.S3Co { Layout = new zxGs.SxoS(), Labels = labelCollection };
      // An empty-text label with a void style, so it contributes placement but never draws
      // anything.
      layoutLabel = new zxGs.YxkF(graph, string.Empty, InteriorLabelModel.Center);
      labelCollection.qxAa(layoutLabel);
      layoutLabel.Style = voidLabelStyle;
    }

    #region Renderer Implementation

    /// <summary>
    /// Called after this renderer has been configured for a node.
    /// </summary>
    protected virtual void Configure()
    {
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual zxGs.mx2Q GetVisualCreator(INode node, zxGs.Fxkm style)
    {
      // Each getter rebinds this shared renderer to the given node and style and returns itself,
      // so results are valid only until the next getter call.
      if (style is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        this.decorator = collapsibleNodeStyle;
        this.currentItem = node;
        this.Configure();
        return this;
      }
      // Styles of another type get a shared default instead of this renderer.
      return zxGs.fx2C.Ex2q;
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual zxGs.Lx1I GetBoundsProvider(INode node, zxGs.Fxkm style)
    {
      if (style is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        decorator = collapsibleNodeStyle;
        currentItem = node;
        Configure();
        return this;
      }
      return zxGs.kxT5.QxT9;
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual zxGs.ix1k GetHitTestable(INode node, zxGs.Fxkm style)
    {
      if (style is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        this.decorator = collapsibleNodeStyle;
        this.currentItem = node;
        this.Configure();
        return this;
      }
      return zxGs.Vxka.Yxkf;
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual zxGs.ixDF GetMarqueeTestable(INode node, zxGs.Fxkm style)
    {
      if (style is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        this.decorator = collapsibleNodeStyle;
        this.currentItem = node;
        this.Configure();
        return this; 
      }
      return zxGs.i37l.Q37o; 
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual zxGs.v3CP GetVisibilityTestable(INode node, zxGs.Fxkm style)
    {
      if (style is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        this.decorator = collapsibleNodeStyle;
        this.currentItem = node;
        // Unlike the other getters, this one does not call Configure.
        return this;
      }
      return zxGs.B375.p379;
    }

    /// <summary>
    /// Returns the context of the decorated node.
    /// </summary>
    /// <returns>This renderer if the style is a <see cref="CollapsibleNodeStyleDecorator"/>, otherwise a default context.</returns>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual zxGs.VxaX GetContext(INode node, zxGs.Fxkm style)
    {
      if (style is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        this.decorator = collapsibleNodeStyle;
        this.currentItem = node;
        return this;
      }
      return zxGs.hx8r.ix82;
    }

    public virtual zxGs.MxnN a04t(INode a, zxGs.Fxkm c)
    {
      if (c is CollapsibleNodeStyleDecorator collapsibleNodeStyle)
      {
        this.decorator = collapsibleNodeStyle;
        this.currentItem = a;
        this.Configure();
        return this;
      }
      return VoidShapeGeometry.Instance;
    }

    /// <summary>
    /// Returns the layout of the decorated node.
    /// </summary>
    [zxGs.Fxfb]
    public zxGs.GxoV Layout => currentItem.Layout;

    /// <summary>
    /// Creates and configures a visual that represents the given node.
    /// </summary>
    /// <returns>
    /// A container holding the visual of the wrapped style and the toggle button.
    /// </returns>
    public virtual Visual CreateVisual(zxGs.BxAn context)
    {
      zxGs.Fxkm itemStyle = GetWrappedStyle();
      zxGs.mx2Q styleVisualCreator = itemStyle.Renderer.GetVisualCreator(currentItem, itemStyle);
      Visual nodeVisual = styleVisualCreator != null ? styleVisualCreator.CreateVisual(context) : null;

      ToggleButton result = GetExpandButton(context);
      layoutLabel.LayoutParameter = GetButtonLabelModelParameter();
      
      // Measuring with unlimited space gives the button's natural size, which becomes the
      // preferred size of the placement label.
      result.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
      
      layoutLabel.PreferredSize = (SizeD) new zxGs.yx53(result.DesiredSize.Width, result.DesiredSize.Height);
      // The size is stored on the button so later updates can place it without measuring again.
      zxGs.dxTS.axTM<SizeD>(result, layoutLabel.PreferredSize);
      // The helper label's owner layout is set to the node layout so the label model places the
      // button relative to the node.
      zxGs.mxor.ixo4((zxGs.cxkp) ((zxGs.S3Co) layoutLabel.Owner).Layout, Layout);

      var rect = zxGs.Xx6i.Lxv3(layoutLabel);
      zxGs.n37Q.O37C(context, result, rect, true);

      zxGs.lxAF result1 = new zxGs.lxAF();
      // The wrapped style's visual goes first and the button second; UpdateVisual relies on these
      // indices.
      result1.pxT3.Add(nodeVisual);
      result1.pxT3.Add(result);
      // The wrapped style is stored on the container so later updates can tell whether it changed.
      zxGs.dxTS.axTM<zxGs.Fxkm>(result1, itemStyle);
      zxGs.gxTG.TxT8(context, result1, new zxGs.wxTR(result1.hxAh));
      return result1;
    }

    /// <summary>
    /// Returns a <see cref="T:System.Windows.Controls.Primitives.ToggleButton"/> which represents the 
    /// button that allows expanding/collapsing the given node.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A <see cref="T:System.Windows.Controls.Primitives.ToggleButton"/> that triggers the 
    /// <see cref="F:zaldaNia.Controls.Input.GraphCommands.ToggleExpansionState"/> command when clicked.</returns>
    /// <remarks>Subclasses may override this method to set a different style (in particular any bindings to 
    /// commands) for the button.</remarks>
    [zxGs.Fxfb]
    protected virtual ToggleButton GetExpandButton([zxGs.Fxfb] zxGs.BxAn context)
    {
      ToggleButton newButton = new ToggleButton();
      // The canvas is optional here; without one the button has no command target and no resource
      // lookup for its style.
      if (context != null && context.Q0Zo != null)
      {
        newButton.CommandTarget = context.Q0Zo;
      }
      newButton.CommandParameter = currentItem;
      newButton.Command = GraphCommands.ToggleExpansionState;
      Style buttonStyle = GetButtonStyle();
      if (buttonStyle != null)
      {
        // A style from the decorator wins over the style resource looked up on the canvas; "+" is
        // the fallback content when neither exists.
        newButton.Style = buttonStyle;
      }
      else if (context.Q0Zo != null)
      {
        buttonStyle = context.Q0Zo.qxIg(CollapseButtonStyleKey) as Style;
        if (buttonStyle != null)
          newButton.Style = buttonStyle;
        else
          newButton.Content = "+";
      }
      else
      {
        newButton.Content = "+";
      }
      // Nodes are treated as expanded unless the graph says otherwise, so the button starts
      // unchecked.
      bool flag1 = true;

      CanvasControl canvas;
      if (context != null)
      {
        canvas = context.Q0Zo;
      }
      else
      {
        canvas = zxGs.hx8r.Yx8o<CanvasControl>(context);
      }

      if (null != canvas)
      {
        if (canvas.Lookup(typeof(zxGs.ox6I)) is zxGs.ox6I lookup)
        {
          zxGs.o3Ps graphSelection = zxGs.PxaH.TxaJ<zxGs.o3Ps>(lookup);
          if (graphSelection != null && graphSelection.bS27.BSo8(currentItem))
          {
            flag1 = graphSelection.IsExpanded(currentItem);
          }
        }
      }
      // The button is checked when the node is collapsed.
      newButton.IsChecked = !flag1;
      return newButton;
    }

    /// <summary>
    /// Returns the placement of the toggle button.
    /// </summary>
    [zxGs.Fxfb]
    protected virtual zxGs.Tx8L GetButtonLabelModelParameter()
    {
      return decorator.ButtonPlacement;
    }

    /// <summary>
    /// Returns the style for the toggle button.
    /// </summary>
    [zxGs.Fxfb]
    protected virtual Style GetButtonStyle()
    {
      return decorator.ButtonStyle;
    }

    /// <summary>
    /// Returns a service object of the specified type:
    /// an insets provider that merges the insets of the wrapped renderer with the insets of the decorator,
    /// the result of the wrapped renderer for some further services, or this renderer instance 
    /// if it is of the requested type.
    /// </summary>
    public virtual object Lookup(Type a)
    {
      if (a == typeof(zxGs.P3Gr))
      {
        zxGs.Fxkm itemStyle = GetWrappedStyle();
        zxGs.P3Gr insetsProvider = itemStyle.Renderer.GetContext(currentItem, itemStyle).Lookup(a) as zxGs.P3Gr;
        // The merged provider takes the larger of each side from the wrapped insets and the
        // decorator's insets.
        return new InsetsProviderImpl(decorator, insetsProvider);
      }
      if (a == typeof(zxGs.oVuO) || a == typeof(zxGs.LxsH) || a == typeof(zxGs.MxnN) || a == typeof(zxGs.DxDI))
      {
        zxGs.Fxkm itemStyle = GetWrappedStyle();
        return itemStyle.Renderer.GetContext(currentItem, itemStyle).Lookup(a);
      }
      // Any interface this renderer implements is answered with the renderer itself, after
      // reconfiguring.
      if (a.IsInstanceOfType(this))
      {
        Configure();
        return this;
      }
      return null;
    }

    /// <summary>
    /// Updates the visual from a previous call to the CreateVisual method for the specified node and returns a possibly new visual.
    /// </summary>
    /// <returns>
    /// The updated container, or a new visual if the old one can't be reused.
    /// </returns>
    /// <remarks>The toggle button is reused. The visual of the wrapped style is recreated if the 
    /// wrapped style has changed, otherwise it is updated.</remarks>
    public virtual Visual UpdateVisual(zxGs.BxAn context, Visual oldVisual)
    {
      zxGs.lxAF root = oldVisual as zxGs.lxAF;
      if (root != null)
      {
        // Relies on the layout set up in CreateVisual: index 1 holds the toggle button.
        var toggleButton = (ButtonBase) root.pxT3[1];
        
        if (null != context.Q0Zo)
        {
          if (context.Q0Zo.Lookup(typeof (zxGs.ox6I)) is zxGs.ox6I lookup)
          {
            zxGs.o3Ps graphSelection = zxGs.PxaH.TxaJ<zxGs.o3Ps>(lookup);
            if (graphSelection != null && graphSelection.bS27.BSo8(currentItem))
            {
              ((ToggleButton) toggleButton).IsChecked = !graphSelection.IsExpanded(currentItem);
            }
          }
        }
        
        // Configure buttonVisual layout
        layoutLabel.LayoutParameter = GetButtonLabelModelParameter();
        // Reuses the size stored on the button by CreateVisual instead of measuring it again.
        layoutLabel.PreferredSize = zxGs.dxTS.RxTB<SizeD>(toggleButton);
        zxGs.mxor.ixo4((zxGs.cxkp) ((zxGs.S3Co) layoutLabel.Owner).Layout, Layout);

        var rect = zxGs.Xx6i.Lxv3(layoutLabel);
        zxGs.n37Q.O37C(context, toggleButton, rect, true);

        // Make sure the style of the underlying renderer hasn't changed
        // if so recreate other visual
        zxGs.Fxkm oldstyle = zxGs.dxTS.RxTB<zxGs.Fxkm>(root);
        zxGs.Fxkm wrappedStyle2 = GetWrappedStyle();
        zxGs.mx2Q styleVisualCreator = wrappedStyle2.Renderer.GetVisualCreator(currentItem, wrappedStyle2);
        Visual oldVisual2 = root.pxT3[0];
        Visual newVisual;
        // A changed wrapped style gets a new visual, because the old one may not be updatable by
        // another renderer.
        if (wrappedStyle2 != oldstyle)
        {
          zxGs.dxTS.axTM<zxGs.Fxkm>(root, wrappedStyle2);
          newVisual = styleVisualCreator != null
            ? styleVisualCreator.CreateVisual(context)
            : null;
        }
        else
        {
          newVisual = styleVisualCreator != null ? styleVisualCreator.UpdateVisual(context, oldVisual2) : null;
        }

        // A replaced visual is swapped into slot 0 and the old one is disposed through the
        // context.
        if (newVisual != oldVisual2)
        {
          root.pxT3[0] = newVisual;
          zxGs.gxTG.JxTj(context, oldVisual2);
        }

        zxGs.gxTG.TxT8(context, root, new zxGs.wxTR(root.hxAh));
        return root;
      }
      // An old visual of another type cannot be reused, so a fresh one is built.
      return this.CreateVisual(context);
    }

    ///<summary>
    /// Returns whether or not the location is within the decorated node.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if the wrapped style is hit or the location is within the bounds of the button, <see langword="false"/> otherwise.
    /// </returns>
    public virtual bool IsHit(zxGs.ex9E context, PointD location)
    {
      zxGs.Fxkm itemStyle = GetWrappedStyle();
      zxGs.ix1k hitTestable = itemStyle.Renderer.GetHitTestable(currentItem, itemStyle);
      if (hitTestable != null && hitTestable.IsHit(context, location))
        return true;
      RectD bounds = GetBounds();
      return zxGs.mxor.sxoX(bounds.X, bounds.Y, bounds.Width, bounds.Height, location.X, location.Y, context.R0Zr);
    }

    /// <summary>
    /// Returns the bounds of the button.
    /// </summary>
    private RectD GetBounds()
    {
      layoutLabel.LayoutParameter = GetButtonLabelModelParameter();
      // Hit and bounds tests assume a 20 by 20 button, which may differ from the measured size
      // used for drawing.
      layoutLabel.PreferredSize = (SizeD) new zxGs.yx53(20, 20);
      zxGs.mxor.ixo4((zxGs.SxoS) ((zxGs.S3Co) layoutLabel.Owner).Layout, Layout);
      RectD rectD = zxGs.G3OP.N3Ob(zxGs.Xx6i.Lxv3(layoutLabel));
      return rectD;
    }

    /// <summary>
    /// Returns whether or not the node is contained within the marquee.
    /// </summary>
    /// <returns>
    /// The result of the wrapped style.
    /// </returns>
    public virtual bool IsInBox(zxGs.ex9E context, RectD rectangle)
    {
      zxGs.Fxkm itemStyle = GetWrappedStyle();
      return itemStyle.Renderer.GetMarqueeTestable(currentItem, itemStyle).IsInBox(context, rectangle);
    }

    /// <summary>
    /// Returns whether or not the <see cref="PointD"/> is contained within the decorated node.
    /// </summary>
    /// <returns>
    /// The result of the wrapped style.
    /// </returns>
    public virtual bool V09B(PointD a)
    {
      zxGs.Fxkm itemStyle = GetWrappedStyle();
      return itemStyle.Renderer.a04t(currentItem, itemStyle).V09B(a);
    }

    /// <summary>
    /// Returns a path that describes the shape of the decorated node.
    /// </summary>
    /// <returns>The path from the wrapped style.</returns>
    public virtual zxGs.dxfu D09b()
    {
      zxGs.Fxkm itemStyle = GetWrappedStyle();
      return itemStyle.Renderer.a04t(currentItem, itemStyle).D09b();
    }

    /// <summary>
    /// Returns the bounding box of the decorated node.
    /// </summary>
    /// <returns>The bounds of the wrapped style united with the bounds of the button.</returns>
    public virtual RectD GetBounds(zxGs.rxOl a)
    {
      zxGs.Fxkm itemStyle = GetWrappedStyle();
      // get node bounds
      RectD nodebounds = itemStyle.Renderer.GetBoundsProvider(currentItem, itemStyle).GetBounds(a);
      // calculate button bounds
      return GetBounds() + nodebounds;
    }

    /// <summary>
    /// Determines whether a node is visible in the specified <see cref="RectD"/>, usually the clipping region.
    /// </summary>
    public virtual bool IsVisible(zxGs.rxOl context, RectD rectangle)
    {
      zxGs.Fxkm wrappedStyle = GetWrappedStyle();
      // The node is visible if either the wrapped style is visible or the rectangle intersects the
      // button bounds.
      return wrappedStyle.Renderer.GetVisibilityTestable(currentItem, wrappedStyle).IsVisible(context, rectangle) || rectangle.Pxrv(GetBounds(context));
    }

    /// <summary>
    /// Finds an intersection of the node border with the line between the given points.
    /// </summary>
    /// <remarks>Returns the intersection found by the wrapped style, without checking 
    /// whether it lies within the button region.</remarks>
    public virtual PointD? v09M(PointD a, PointD c)
    {
      zxGs.Fxkm wrappedStyle = GetWrappedStyle();
      return wrappedStyle.Renderer.a04t(currentItem, wrappedStyle).v09M(a, c);
    }

    /// <summary>
    /// Returns the style that is wrapped by the decorator.
    /// </summary>
    [zxGs.Fxfb]
    protected virtual zxGs.Fxkm GetWrappedStyle()
    {
      return decorator.Wrapped;
    }

    private class InsetsProviderImpl : zxGs.P3Gr
    {
      private readonly CollapsibleNodeStyleDecorator decorator;
      private readonly zxGs.P3Gr decoratedInsetsProvider;

      public InsetsProviderImpl(CollapsibleNodeStyleDecorator decorator, zxGs.P3Gr decoratedInsetsProvider)
      {
        this.decorator = decorator;
        this.decoratedInsetsProvider = decoratedInsetsProvider;
      }

      public InsetsD b0e4(INode a)
      {
        var decoratorInsets = this.decorator.Insets;
        if (this.decoratedInsetsProvider != null)
        {
          var providerInsets = decoratedInsetsProvider.b0e4(a);
          // Example: wrapped insets of (5, 10, 0, 0) and decorator insets of (8, 4, 2, 0) merge to
          // (8, 10, 2, 0).
          return new InsetsD(
            Math.Max(providerInsets.Left, decoratorInsets.Left), Math.Max(providerInsets.Top, decoratorInsets.Top), Math.Max(providerInsets.Right, decoratorInsets.Right), Math.Max(providerInsets.Bottom, decoratorInsets.Bottom)
          );
        }
        else
        {
          // Without a wrapped provider, only the decorator's insets apply.
          return new InsetsD(decoratorInsets.Left, decoratorInsets.Top, decoratorInsets.Right, decoratorInsets.Bottom);
        }
      }
    }
    #endregion
  }
}
