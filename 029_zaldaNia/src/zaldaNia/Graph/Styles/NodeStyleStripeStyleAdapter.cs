/*
 * Draws a stripe by rendering a wrapped node style on a placeholder node that takes the stripe's
 * layout and tag. The adapter holds the node style and one nested renderer made in the
 * constructor. GetVisualCreator and GetContext store the requested stripe and adapter in that
 * renderer and return the renderer itself, so it serves whichever request came last.
 * GetVisualCreator and Lookup refresh its cached layout through Init, which CreateVisual and
 * UpdateVisual then read. The node style's visual is the sole child of a group, and the
 * placeholder node is stored with the group so UpdateVisual can read it back.
 */
using System;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zxGs;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// A stripe style that wraps an <see cref="T:zxGs.Fxkm" /> and renders each stripe
  /// with that node style.
  /// </summary>
  [ContentProperty("NodeStyle")]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class NodeStyleStripeStyleAdapter : kxly, ICloneable
  {
    /// <summary>
    /// One renderer per adapter; Clone uses MemberwiseClone, so a clone holds a reference to this
    /// same renderer object.
    /// </summary>
    private readonly StripeRendererAdapter renderer;
    private Fxkm nodeStyle;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.NodeStyleStripeStyleAdapter" /> class using a <see cref="T:zaldaNia.Graph.Styles.ShapeNodeStyle" />
    /// as the wrapped node style.
    /// </summary>
    public NodeStyleStripeStyleAdapter()
      : this(
        new ShapeNodeStyle { Shape = ShapeNodeShape.Rectangle, Brush = Brushes.Transparent, Pen = Controls.Pens.Black })
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.Graph.Styles.NodeStyleStripeStyleAdapter"/> class
    /// with the specified <see cref="T:zxGs.Fxkm" />.
    /// </summary>
    /// <param name="nodeStyle">The node style.</param>
    public NodeStyleStripeStyleAdapter([Fxfb] Fxkm nodeStyle)
    {
      if (nodeStyle == null)
      {
        throw new ArgumentNullException("nodeStyle");
      }

      this.nodeStyle = nodeStyle;
      this.renderer = new StripeRendererAdapter();
    }

    /// <summary>
    /// Gets the renderer implementation for rendering the stripes.
    /// </summary>
    /// <value>An instance of renderer for rendering stripes.</value>
    public MxTg Renderer
    {
      get { return this.renderer; }
    }

    /// <summary>
    /// The node style to use.
    /// </summary>
    [Fxfb]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Fxkm NodeStyle
    {
      get { return nodeStyle; }
      set
      {
        // Rejecting null keeps NodeStyle non-null, which CreateVisual relies on when it reads the
        // style's Renderer.
        if (value == null)
        {
          throw new ArgumentNullException();
        }

        nodeStyle = value;
      }
    }

    /// <summary>
    /// Returns a shallow copy of this instance.
    /// </summary>
    /// <returns>A shallow copy.</returns>
    public virtual object Clone()
    {
      return MemberwiseClone();
    }

    private class StripeRendererAdapter : MxTg, mx2Q, VxaX
    {
      private RectD layout;
      private NodeStyleStripeStyleAdapter style;
      private MxHz stripe;

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public mx2Q GetVisualCreator(MxHz stripe, kxly style)
      {
        // Any other style gets fx2C.Ex2q instead of this renderer.
        if (style is NodeStyleStripeStyleAdapter asa)
        {
          this.style = asa;
          this.stripe = stripe;
          // GetContext skips Init, so after a GetContext call the cached layout stays from the
          // earlier stripe until Lookup or GetVisualCreator runs.
          Init();
          return this;
        }

        return fx2C.Ex2q;
      }

      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      public VxaX GetContext(MxHz stripe, kxly style)
      {
        if (style is NodeStyleStripeStyleAdapter asa)
        {
          this.style = asa;
          this.stripe = stripe;
          return this;
        }

        return hx8r.ix82;
      }

      public object Lookup(Type type)
      {
        // Returns this renderer for any type it implements except mx2Q, refreshing the layout
        // first; mx2Q and unrelated types give null.
        if (type != typeof(mx2Q) && type.IsInstanceOfType(this))
        {
          Init();
          return this;
        }

        return null;
      }

      private void Init()
      {
        // Snapshot of the stripe layout as a RectD; later moves of the stripe are seen only after
        // Init runs again.
        layout = mxor.cxoI(stripe.Layout);
      }

      public Visual CreateVisual(BxAn context)
      {
        lxAF group = new lxAF();
        S3Co dummyNode = new S3Co { Layout = new SxoS() };

        // Copied to a local so the lambda keeps this call's stripe even if a later
        // GetVisualCreator overwrites the field.
        MxHz currentStripe = stripe;
        // Adds a lookup that answers MxHz requests with the stripe and returns null for every
        // other type, so the node style can find the stripe it draws.
        dummyNode.O3CO = hx8r.Nx8O(dummyNode.O3CO, new j3rh(new a3rF((item, type) => type == typeof(MxHz) ? currentStripe : null)));

        dummyNode.Style = style.NodeStyle;
        dummyNode.Tag = currentStripe.Tag;
        mxor.nxoQ((cxkp)dummyNode.Layout, layout);
        Visual nodeVisual = dummyNode.Style.Renderer.GetVisualCreator(dummyNode, dummyNode.Style).CreateVisual(context);
        group.Add(nodeVisual);
        gxTG.TxT8(context, group, new wxTR(group.hxAh));
        dxTS.axTM(group, dummyNode);
        return group;
      }

      public Visual UpdateVisual(BxAn context, Visual oldVisual)
      {
        // Without a ChangeCounter on the stripe, every update rebuilds the visual from scratch.
        if (PxaH.TxaJ<ChangeCounter>(stripe) == null)
        {
          gxTG.JxTj(context, oldVisual);
          return CreateVisual(context);
        }

        lxAF group = oldVisual as lxAF;
        if (group == null)
        {
          gxTG.JxTj(context, oldVisual);
          return CreateVisual(context);
        }

        S3Co dummyNode = dxTS.RxTB<S3Co>(oldVisual);
        // A missing placeholder, or a NodeStyle changed since creation, means the old child came
        // from another style, so the visual is rebuilt.
        if (dummyNode == null || dummyNode.Style != style.NodeStyle)
        {
          gxTG.JxTj(context, oldVisual);
          return CreateVisual(context);
        }

        mxor.nxoQ((cxkp)dummyNode.Layout, layout);
        dummyNode.Tag = stripe.Tag;
        Visual v = group.pxT3[0];
        Visual nv = dummyNode.Style.Renderer.GetVisualCreator(dummyNode, dummyNode.Style).UpdateVisual(context, v);
        // If the inner style returned a new visual, it replaces slot 0 and the replaced one is
        // passed to gxTG.JxTj, as the rebuild paths do with oldVisual.
        if (nv != v)
        {
          group.pxT3[0] = nv;
          gxTG.JxTj(context, v);
        }

        gxTG.TxT8(context, group, new wxTR(group.hxAh));
        return group;
      }
    }
  }
}
