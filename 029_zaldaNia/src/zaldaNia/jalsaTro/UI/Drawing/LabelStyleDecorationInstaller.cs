/*
 * Draws an extra decoration around a label, using a separately configured label style and pushed
 * outward by a margin. Install adds one LabelDecorationHandler for each ILabel to the canvas and
 * registers the canvas object that results. The handler copies the real label's owner, style, tag
 * and text onto a private TextLabel. In Prepare it rebuilds that label's oriented layout from the
 * real one, converts it to view coordinates when the zoom mode is not scaled by zoom, and grows it
 * by Margin. The visual creator and bounds provider come from the decoration style's renderer,
 * applied to the private label.
 */
using System;
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// A decoration installer that registers a canvas object that is bound to
  /// its owner label and can be styled by this style. 
  ///</summary>
  /// <seealso cref="P:LabelStyle" />
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class LabelStyleDecorationInstaller : CanvasItemModel, HighlightPaintableKey, FocusPaintableKey
  {
    /// <summary>
    /// Handlers read this through the installer on every GetCoordinateSpace call, unlike
    /// LabelStyle, which each handler captures when it is created.
    /// </summary>
    private CoordinateSpace zoomMode;
    private InsetsD margin;
    /// <summary>
    /// Each handler copies this when it is constructed, so replacing it later only affects labels
    /// installed afterwards.
    /// </summary>
    private ILabelStyle labelStyle;

    /// <summary>
    /// Initializes a new instance of the <see cref="LabelStyleDecorationInstaller"/> class.
    /// </summary>
    public LabelStyleDecorationInstaller()
    {
      // Defaults: a SimpleLabelStyle, a margin of 5 on every side, and view coordinates.
      LabelStyle = new SimpleLabelStyle();
      Margin = new InsetsD(5);
      ZoomMode = CoordinateSpace.ViewCoordinates;
    }

    /// <summary>
    /// Gets or sets the <see cref="T:zaldaNia.jalsaTro.UI.Drawing.CoordinateSpace" />.
    /// </summary>
    /// <value>
    /// The <see cref="T:zaldaNia.jalsaTro.UI.Drawing.CoordinateSpace" />.
    /// </value>
    [NotNull]
    public CoordinateSpace ZoomMode
    {
      get { return zoomMode; }
      set { zoomMode = value; }
    }

    /// <summary>
    /// Gets or sets the desired margin.
    /// </summary>
    /// <value>
    /// The margin.
    /// </value>
    [NotNull]
    public InsetsD Margin
    {
      get { return margin; }
      set { margin = value; }
    }

    /// <summary>
    /// Gets or sets the label style used for rendering/style the label. 
    /// </summary>
    [NotNull]
    public ILabelStyle LabelStyle
    {
      get { return labelStyle; }
      set { labelStyle = value; }
    }


    void ICanvasObjectInstaller<object>.Install(ICanvasInstallContext context, object item)
    {
      // Items that are not labels are skipped and nothing is registered for them.
      ILabel label = item as ILabel;
      if (label != null)
      {
        // Each label gets its own handler because the handler keeps per-label state: the current
        // label and its working layout.
        ICanvasObjectDescriptor d = new LabelDecorationHandler(this);
        context.RegisterCanvasObject(context.Canvas.Add(item, d, context.CanvasObjectGroup));
      }
    }

    private sealed class LabelDecorationHandler : CompositeStyleRenderer
    {
      private readonly ILabelStyle style;
      private readonly LabelStyleDecorationInstaller installer;
      private ILabel label;
      private readonly TextLabel renderLabel;
      /// <summary>
      /// Working layout handed to renderLabel's free label model parameter; Prepare overwrites it
      /// from the real label each time.
      /// </summary>
      private readonly OrientedRectangle2 labelLayout;

      public LabelDecorationHandler([NotNull] LabelStyleDecorationInstaller installer)
      {
        this.style = installer.LabelStyle;
        this.installer = installer;
        labelLayout = OrientedRectangle2.Create();
        FreeLabelModel freeLabelModel = new FreeLabelModel();
        this.renderLabel = new TextLabel(freeLabelModel.CreateOrientedRectangleParameter(labelLayout), String.Empty);
      }

      /// <summary>
      /// Copies owner, style, tag and text onto renderLabel. A non-label item leaves label null and
      /// renderLabel unchanged.
      /// </summary>
      protected override void SetUserObject(object item)
      {
        label = item as ILabel;
        if (label != null)
        {
          renderLabel.Owner = label.Owner;
          renderLabel.Style = label.Style;
          renderLabel.Tag = label.Tag;
          renderLabel.Text = label.Text;
        }
      }

      protected override IModelItem GetItem()
      {
        return label;
      }

      /// <summary>
      /// Renders renderLabel with the decoration style captured at construction, not with the real
      /// label's own style.
      /// </summary>
      protected override IVisualCreator GetInnerVisualCreator()
      {
        return style.Renderer.GetVisualCreator(renderLabel, style);
      }

      protected override IBoundsProvider GetInnerBoundsProvider()
      {
        return style.Renderer.GetBoundsProvider(renderLabel, style);
      }

      protected override CoordinateSpace GetCoordinateSpace()
      {
        return installer.ZoomMode;
      }

      /// <summary>
      /// Requires SetUserObject to have set a label first. The view transform runs before the
      /// margin is added, so in view coordinates the margin stays in screen units and is not
      /// multiplied by the zoom.
      /// </summary>
      protected override void Prepare(ICanvasContext ctx)
      {
        labelLayout.Set(label.Layout);
        if (!IsScaledByZoom(ctx))
        {
          TransformToEditMode(ctx, labelLayout);            
        }
        AdjustLabelBounds(labelLayout);
      }

      private void AdjustLabelBounds(IMutableOrientedAnchor layout)
      {
        InsetsD margin = installer.Margin;
        AdjustLabelBounds(layout, margin.Left, margin.Top, margin.Right, margin.Bottom);
      }

      /// <summary>
      /// The first branch shifts the anchor directly when UpY is exactly -1. The second moves the
      /// anchor out along the perpendicular (-UpY, UpX) and the up vector. Example with up (0,-1),
      /// anchor (10,20), size 30x10 and margin 5: the result is anchor (5,25), size 40x20. With up
      /// (1,0) the change is anchorX -= bottom and anchorY -= left.
      /// </summary>
      private static void AdjustLabelBounds(IMutableOrientedAnchor layout, double left, double top, double right, double bottom)
      {
        if (layout.UpY == -1.0)
        {
          layout.AnchorX -= left;
          layout.AnchorY += bottom;
        }
        else
        {
          double nx = layout.UpX;
          double ny = layout.UpY;

          double nnx = -ny;
          double nny = nx;

          layout.AnchorX -= left*nnx + bottom*nx;
          layout.AnchorY -= bottom*ny + left*nny;
        }
        layout.Width += left + right;
        layout.Height += top + bottom;
      }

      /// <summary>
      /// Maps the anchor and the anchor plus the up vector into view space, then uses their
      /// normalized difference as the new up vector so that rotation is preserved. The mapping
      /// comes from the paint context (ctx itself or one looked up from it), otherwise from a
      /// looked-up CanvasControl, otherwise from multiplying by ctx.Zoom.
      /// </summary>
      private static void TransformToEditMode(ICanvasContext ctx, OrientedRectangle2 layout)
      {
        PointD anchor = new PointD(layout.Anchor);
        PointD downAnchor = new PointD(anchor + layout.GetUpVector());
        IPaintContext paintContext = ctx as IPaintContext;
        if (paintContext == null)
        {
          paintContext = ctx.Lookup(typeof(IPaintContext)) as IPaintContext;
        }
        
        if (paintContext != null)
        {
          anchor = paintContext.WorldToView(anchor);
          downAnchor = paintContext.WorldToView(downAnchor);
        }
        else
        {
          CanvasControl canvas = ctx.Lookup(typeof(CanvasControl)) as CanvasControl;
          if (canvas != null)
          {
            anchor = canvas.WorldToView(anchor);
            downAnchor = canvas.WorldToView(downAnchor);
          }
          else
          {
            anchor *= ctx.Zoom;
            downAnchor *= ctx.Zoom;
          }
        }

        layout.SetUpVector((downAnchor - anchor).Normalized);
        layout.SetAnchor(anchor);        
        // Width and height are scaled by ctx.Zoom in every branch, whichever mapping moved the
        // anchor.
        layout.Width = layout.Width*ctx.Zoom;
        layout.Height = layout.Height*ctx.Zoom;
      }
    }
  }
}
