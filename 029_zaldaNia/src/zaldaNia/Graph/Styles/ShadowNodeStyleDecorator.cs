/*
 * Adds a drop shadow under another node style by wrapping it. The decorator holds the wrapped
 * style and one DecoratorRenderer. Each Get... call on the renderer stores the decorator and node,
 * and later queries delegate through the wrapped style's own renderer, so they must follow such a
 * call. Hit, marquee and shape queries are answered entirely by the wrapped style, while bounds
 * and visibility grow by an 8 unit margin for the shadow. The wrapped visual is placed in a
 * container that carries a shared frozen DropShadowEffect and remembers the wrapped style, so that
 * UpdateVisual can tell a style swap from an update.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using zaldaNia.Geometry;
using zxGs;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Decorator style that paints the specified base <see cref="Wrapped"/> style with an additional bottom right drop shadow.
  /// </summary>
  [ContentProperty("Wrapped")]
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class ShadowNodeStyleDecorator : Fxkm, ICloneable
  {
    /// <summary>
    /// Never null, because both the constructor and the Wrapped setter reject null.
    /// </summary>
    private Fxkm wrapped;

    /// <summary>
    /// One renderer per decorator instance, rebound to a node on each Get... call.
    /// </summary>
    private readonly DecoratorRenderer _renderer = new DecoratorRenderer();

    /// <summary>
    /// Initializes a new instance of the <see cref="ShadowNodeStyleDecorator"/> class wrapping a new instance of
    /// <see cref="ShapeNodeStyle"/>.
    /// </summary>
    public ShadowNodeStyleDecorator() : this(new ShapeNodeStyle())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ShadowNodeStyleDecorator"/> class with the given node style as the style to be wrapped.
    /// </summary>
    public ShadowNodeStyleDecorator([Fxfb] Fxkm wrapped)
    {
      if (wrapped == null)
      {
        throw new System.ArgumentNullException("wrapped");
      }
      this.wrapped = wrapped;
    }

    /// <summary>
    /// Wrapped node style that this node style decorates.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [Fxfb]
    public Fxkm Wrapped
    {
      get { return this.wrapped; }
      set
      {
        if (value == null)
        {
          throw new System.ArgumentNullException();
        }
        this.wrapped = value;
      }
    }

    /// <inheritdoc />
    public Nxna Renderer
    {
      get
      {
        return _renderer;
      }
    }

    /// <inheritdoc />
    public virtual object Clone()
    {
      // A shallow copy: the clone shares this instance's wrapped style object and its renderer
      // instance.
      return MemberwiseClone();
    }

    /// <summary>
    /// Its _decorator and _node fields are overwritten by every getter; the query methods read them
    /// and forward to wrapped.Renderer with the same node.
    /// </summary>
    private class DecoratorRenderer : Nxna, MxnN, Lx1I, v3CP, ixDF, ix1k, VxaX, mx2Q
    {
      private ShadowNodeStyleDecorator _decorator;
      private INode _node;

      /// <summary>
      /// Called by most getters and by Lookup. It has no body, so binding consists only of the
      /// field assignments.
      /// </summary>
      private void Configure()
      {
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public mx2Q GetVisualCreator(INode node, Fxkm style)
      {
        // For a ShadowNodeStyleDecorator it binds and returns itself; any other style yields
        // fx2C.Ex2q. The following getters mirror this with their own fallbacks.
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          _decorator = decorator;
          _node = node;
          Configure();
          return this;
        }
        return fx2C.Ex2q;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public Lx1I GetBoundsProvider(INode node, Fxkm style)
      {
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          _decorator = decorator;
          _node = node;
          Configure();
          return this;
        }
        return kxT5.QxT9;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public ix1k GetHitTestable(INode node, Fxkm style)
      {
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          _decorator = decorator;
          _node = node;
          Configure();
          return this;
        }
        return Vxka.Yxkf;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public ixDF GetMarqueeTestable(INode node, Fxkm style)
      {
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          _decorator = decorator;
          _node = node;
          Configure();
          return this;
        }
        return i37l.Q37o;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public v3CP GetVisibilityTestable(INode node, Fxkm style)
      {
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          _decorator = decorator;
          _node = node;
          return this;
        }
        return B375.p379;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public VxaX GetContext(INode node, Fxkm style)
      {
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          _decorator = decorator;
          _node = node;
          return this;
        }
        return hx8r.ix82;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public bool IsVisible(rxOl context, RectD rectangle)
      {
        // Uses the node layout, not the wrapped style's bounds, widened by InsetsD(0, 0, 8, 8),
        // the same margin that GetBounds adds.
        return rectangle.Pxrv(mxor.cxoI(Layout).HxrN(new InsetsD(0, 0, 8, 8)));
      }

      private GxoV Layout => _node.Layout;

      /// <summary>
      /// Black with alpha 0x60 out of 0xFF, so about 38% opaque; the effect's Opacity of 1 leaves
      /// that unchanged.
      /// </summary>
      private static readonly Color ShadowColor = Color.FromArgb(0x60, 0x00, 0x00, 0x00);

      private Effect shadowEffect;

      /// <summary>
      /// Created on first use and frozen, so one immutable effect is shared by every container this
      /// renderer creates. In WPF a Direction of 315 casts the shadow down and to the right.
      /// </summary>
      private Effect ShadowEffect
      {
        get
        {
          if (shadowEffect == null)
          {
            var effect = new DropShadowEffect();
            effect.Color = ShadowColor;
            effect.Direction = 315;
            effect.Opacity = 1;
            effect.ShadowDepth = 4;
            effect.BlurRadius = 4;
            effect.Freeze();
            shadowEffect = effect;
          }

          return shadowEffect;
        }
      }

      /// <inheritdoc />
      public bool IsHit(ex9E c, PointD p)
      {
        // The shadow is ignored for hit testing; the wrapped renderer, bound to the same node,
        // answers instead.
        var parentContext = _decorator.wrapped.Renderer.GetHitTestable(_node, _decorator.wrapped);
        return parentContext.IsHit(c, p);
      }

      /// <inheritdoc />
      public bool IsInBox(ex9E c, RectD rectangle)
      {
        var parentContext = _decorator.wrapped.Renderer.GetMarqueeTestable(_node, _decorator.wrapped);
        return parentContext.IsInBox(c, rectangle);
      }

      /// <inheritdoc />
      public RectD GetBounds(rxOl c)
      {
        // Falls back to the plain layout when the wrapped bounds have no positive size, then adds
        // the shadow margin.
        var parentContext = _decorator.wrapped.Renderer.GetBoundsProvider(_node, _decorator.wrapped);
        var parentBounds = parentContext.GetBounds(c);
        if (parentBounds.Width <= 0 || parentBounds.Height <= 0)
        {
          // bounds are empty - return node layout
          parentBounds = mxor.cxoI(Layout);
        }

        return parentBounds.HxrN(new InsetsD(0, 0, 8, 8));
      }

      /// <inheritdoc />
      public MxnN a04t(INode node, Fxkm style)
      {
        // Returns the wrapped renderer's shape geometry without binding this renderer, so the
        // outline has no shadow.
        var decorator = style as ShadowNodeStyleDecorator;
        if (decorator != null)
        {
          return decorator.wrapped.Renderer.a04t(node, decorator.wrapped);
        }
        return VoidShapeGeometry.Instance;
      }

      public PointD? v09M(PointD p, PointD outer)
      {
        // Relies on _node and _decorator having been set by an earlier getter call.
        return a04t(_node, _decorator).v09M(p, outer);
      }

      public bool V09B(PointD p)
      {
        return a04t(_node, _decorator).V09B(p);
      }

      public dxfu D09b()
      {
        return a04t(_node, _decorator).D09b();
      }

      /// <inheritdoc />
      public System.Windows.Media.Visual CreateVisual(BxAn c)
      {
        // Returns null, with no container, when the wrapped style produces no visual. Otherwise
        // the container holds that visual as its only child, gets the shadow effect, and stores
        // the wrapped style through dxTS.axTM for UpdateVisual.
        var wrapped = _decorator.Wrapped;
        var content = wrapped.Renderer.GetVisualCreator(_node, wrapped).CreateVisual(c);
        if (content != null)
        {
          var container = new lxAF();
          container.Add(content);
          container.Effect = ShadowEffect;
          dxTS.axTM(container, wrapped);
          gxTG.TxT8(c, container, new wxTR(container.hxAh));
          return container;
        }

        return null;
      }

      /// <inheritdoc />
      public System.Windows.Media.Visual UpdateVisual(BxAn c, System.Windows.Media.Visual v)
      {
        var container = v as lxAF;
        if (container != null)
        {
          // The style recorded at creation. A different instance, compared by reference, means a
          // new visual is created instead of updating the old one, which came from another style.
          var oldWrapped = dxTS.RxTB<Fxkm>(container);
          var wrapped = _decorator.Wrapped;
          var wrappedCreator = wrapped.Renderer.GetVisualCreator(_node, wrapped);

          // Slot 0 holds the wrapped visual added in CreateVisual.
          var oldVisual = container.pxT3[0];
          System.Windows.Media.Visual newVisual;
          if (wrapped != oldWrapped)
          {
            // changed style
            dxTS.axTM(container, wrapped);

            if (wrappedCreator != null)
            {
              // create new visual
              newVisual = wrappedCreator.CreateVisual(c);
            }
            else
            {
              newVisual = null;
            }
          }
          else
          {
            if (wrappedCreator != null)
            {
              // update old visual
              newVisual = wrappedCreator.UpdateVisual(c, oldVisual);
            }
            else
            {
              newVisual = null;
            }
          }

          // When the wrapped renderer returned a different visual, that visual takes slot 0 and
          // the old one is passed to gxTG.JxTj.
          if (!ReferenceEquals(newVisual, oldVisual))
          {
            // replace visual
            container.pxT3[0] = newVisual;
            gxTG.JxTj(c, oldVisual);
          }

          if (newVisual == null)
          {
            // container is now empty - remove
            return null;
          }

          gxTG.TxT8(c, container, new wxTR(container.hxAh));

          return container;
        }

        // Anything other than an lxAF container is rebuilt from scratch.
        return CreateVisual(c);
      }

      /// <inheritdoc />
      public object Lookup(Type type)
      {
        // These five types are always answered by the wrapped style's context. MxnN is also
        // implemented here, but the lookup still returns the wrapped style's shape.
        if (type == typeof(P3Gr)
            || type == typeof(DxDI)
            || type == typeof(oVuO)
            || type == typeof(LxsH)
            || type == typeof(MxnN))
        {
          return _decorator.wrapped.Renderer.GetContext(_node, _decorator.wrapped).Lookup(type);
        }

        // Other types that this renderer implements return the renderer itself; everything else
        // goes to the wrapped context.
        if (type.IsInstanceOfType(this))
        {
          Configure();
          return this;
        }

        return _decorator.wrapped.Renderer.GetContext(_node, _decorator.wrapped).Lookup(type);
      }
    }
  }
}
