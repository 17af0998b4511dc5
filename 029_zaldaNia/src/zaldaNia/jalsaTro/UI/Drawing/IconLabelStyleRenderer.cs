using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using System.Windows.Controls;
using System.Windows.Input;
namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// This style renderer renders an icon and a nested inner label.
  /// </summary>
  /// <remarks>
  /// The renderer obtains its settings from an <see cref="IIconLabelStyle"/>.
  /// </remarks>
  public class IconLabelStyleRenderer : AbstractStyleRenderer<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelStyle, IIconLabelStyle>, ILabelStyleRenderer
  {
    /// <summary>
    /// The cached layout of the rendered label.
    /// </summary>
    private IOrientedAnchor shape;

    /// <summary>
    /// Owner for innerLabel. Configure sizes it to the label, so the icon placement model works in
    /// label-local coordinates.
    /// </summary>
    private readonly zaldaNia.jalsaTro.UI.Model.DefaultNode dummyLabelOwner;
    /// <summary>
    /// Carries the icon size as its preferred size, so the icon placement model yields a box
    /// exactly as large as the icon.
    /// </summary>
    private readonly zaldaNia.jalsaTro.UI.Model.TextLabel innerLabel;
    /// <summary>
    /// Stands in for the rendered label when the inner style draws, so the inner style sees this
    /// label's owner, text and tag.
    /// </summary>
    private readonly zaldaNia.jalsaTro.UI.Model.TextLabel dummyLabel;
    private IOrientedAnchor innerModelLayout;
    /// <summary>
    /// Set up once; Configure only rewrites its fields and never assigns a new parameter to
    /// dummyLabel.
    /// </summary>
    private readonly OrientedRectangle2 parentModelParameter = new OrientedRectangle2(0d, 0d, 0d, 0d);

    /// <summary>
    /// Creates a new instance of the <see cref="IconLabelStyleRenderer"/> class.
    /// </summary>
    public IconLabelStyleRenderer()
    {
      // The 30x30 bounds are only a start value; Configure resets them to the label's size before
      // each icon layout.
      dummyLabelOwner = new DefaultNode(EmptyList<zaldaNia.jalsaTro.UI.Model.ILabel>.Instance, new zaldaNia.Canvas.Geometry.Rectangle(0d, 0d, 30d, 30d), EmptyList<IPort>.Instance);

      innerLabel = new zaldaNia.jalsaTro.UI.Model.TextLabel(InteriorLabelModel.Center, string.Empty);
      innerLabel.PreferredSize = new SizeD(10, 10);
      innerLabel.Owner = dummyLabelOwner;

      dummyLabel = new zaldaNia.jalsaTro.UI.Model.TextLabel(InteriorLabelModel.Center, string.Empty);
      // This parameter is built once around parentModelParameter.
      dummyLabel.LabelModelParameter = new FreeLabelModel().CreateOrientedRectangleParameter(parentModelParameter);
    }

    /// <inheritdoc/>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      // Child order is fixed: index 0 is the inner visual, index 1 the icon image (only if the
      // icon size is not empty). UpdateVisual relies on this order.
      var visualGroup = new CanvasLayer();
      ILabelStyle innerStyle = GetInnerStyle();
      IVisualCreator innerRenderer = innerStyle.Renderer.GetVisualCreator(dummyLabel, innerStyle);
      Visual innerVisual = innerRenderer.CreateVisual(ctx);
      visualGroup.Children.Add(innerVisual);

      SizeD iconSize = GetIconSize();
      if (!iconSize.IsEmpty)
      {
        var image = new System.Windows.Controls.Image { Source = GetIcon(), Width = iconSize.Width, Height = iconSize.Height };
        // Records the icon size on the image so UpdateVisual can tell whether Width and Height
        // must be rewritten.
        WindowsExtensions.SetData(image, iconSize);
        // Keeps a stylus press-and-hold on the icon from turning into the WPF right-click gesture.
        Stylus.SetIsPressAndHoldEnabled(image, false);
   
        visualGroup.Children.Add(image);
        // The icon is placed in label-local coordinates without flipping; the group transform
        // below applies the flip to the whole label.
        ShapeRenderUtil.ApplyBoundsTransform(image, innerModelLayout, false);
      }

      // and arrange the group in the owner's local coordinate system
      ShapeRenderUtil.ApplyBoundsTransform(visualGroup, shape, IsAutoFlip());

      return visualGroup;
    }

    /// <summary>
    /// Gets the size of the icon.
    /// </summary>
    /// <remarks>
    /// Subclasses may override this method to change how the size of the icon is obtained.
    /// </remarks>
    /// <returns>The size of the icon.</returns>
    protected virtual SizeD GetIconSize()
    {
      return style.IconSize;
    }

    /// <inheritdoc/>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      var visualGroup = oldVisual as CanvasLayer;
      if (visualGroup != null)
      {
        int numChildren = visualGroup.Children.Count;
        SizeD iconSize = GetIconSize();
        bool hasIcon = !iconSize.IsEmpty;
        // The old group is reused only if its child count matches whether an icon is shown now.
        // For example, an icon size that became empty while two children exist forces a new
        // visual.
        if ((hasIcon && numChildren == 2) || (!hasIcon && numChildren == 1))
        {
          Visual oldInnerVisual = visualGroup.Children[0];
          ILabelStyle innerStyle = GetInnerStyle();
          Visual newInnerVisual = innerStyle.Renderer.GetVisualCreator(dummyLabel, innerStyle).UpdateVisual(ctx, oldInnerVisual);
          // Children[0] is only reassigned when the inner renderer returned a different visual.
          if (newInnerVisual != oldInnerVisual)
          {
            visualGroup.Children[0] = newInnerVisual;
          }

          if (hasIcon)
          {
            var image = visualGroup.Children[1] as System.Windows.Controls.Image;
            if (image != null)
            {
              image.Source = GetIcon();
              if (!WindowsExtensions.GetData<SizeD>(image).Equals(iconSize))
              {
                image.Width = iconSize.Width;
                image.Height = iconSize.Height;
              }
            } else
            {
              // Child 1 is not an Image, so a new one takes its place at the same index.
              image = new System.Windows.Controls.Image { Source = GetIcon(), Width = iconSize.Width, Height = iconSize.Height };
              Stylus.SetIsPressAndHoldEnabled(image, false);
              visualGroup.Children[1] = image;
            }
            ShapeRenderUtil.ApplyBoundsTransform(image, innerModelLayout, false);
          }

          // lay out the group in the owner's local coordinate system
          ShapeRenderUtil.ApplyBoundsTransform(visualGroup, shape, IsAutoFlip());
          return visualGroup;
        }
        return CreateVisual(ctx);
      }
      // The old visual is not a CanvasLayer, so nothing can be reused.
      return CreateVisual(ctx);
    }

    /// <inheritdoc/>
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // Tests against the oriented label layout, so rotation is respected; the hit test radius
      // widens the area.
      return OrientedRectangleExtensions.Contains(shape, p, ctx.HitTestRadius);
    }

    /// <inheritdoc/>
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      return box.IntersectsOriented(shape, ctx.HitTestRadius);
    }

    /// <inheritdoc/>
    public override RectD GetBounds(ICanvasContext ctx)
    {
      // innerModelLayout is in label-local coordinates, so it must be transformed into world
      // coordinates before it is combined.
      RectD bounds = OrientedRectangleExtensions.GetBounds(innerModelLayout);
      // With autoflip on and an up vector pointing down (UpY > 0), the drawing is flipped. The
      // icon bounds are therefore computed with a rectangle of the same size and center but the
      // reversed up vector.
      if (IsAutoFlip() && shape.UpY > 0d)
      {
        PointD pt = OrientedRectangleExtensions.GetUpVector(shape);
        SizeD size = OrientedRectangleExtensions.GetSize(shape);
        var transformedRect = new OrientedRectangle2(0, 0, size.Width, size.Height, -pt.X, -pt.Y);
        OrientedRectangleExtensions.SetCenter(transformedRect, OrientedRectangleExtensions.GetCenter(shape));
        bounds = bounds.TransformBounds(OrientedRectangleExtensions.GetTransform(transformedRect));
      } else
      {
        bounds = bounds.TransformBounds(OrientedRectangleExtensions.GetTransform(shape));
      }
      // The icon box is combined with the label's own bounds because the placement can put the
      // icon outside the label.
      return OrientedRectangleExtensions.GetBounds(shape) + bounds;
    }

    /// <inheritdoc/>
    protected override IStyleDescriptor CreateStyleDescriptor()
    {
      return LabelStyleDescriptor.Instance;
    }

    /// <inheritdoc/>
    protected override void Configure()
    {
      // Sets shape and innerModelLayout, which the drawing, hit test and bounds methods read.
      shape = item.Layout;
      this.dummyLabel.Owner = item.Owner;
      this.dummyLabel.Style = GetInnerStyle();
      this.dummyLabel.Tag = item.Tag;
      this.dummyLabel.Text = item.Text;

      ILabelModelParameter iconPlacement = GetIconPlacement();
      SizeD iconSize = GetIconSize();

      // The placement model below sizes the icon box from this preferred size.
      innerLabel.PreferredSize = iconSize;

      InsetsD innerInsets = GetInnerStyleInsets();
      SizeD shapeSize = OrientedRectangleExtensions.GetSize(shape);

      ((zaldaNia.Canvas.Geometry.Rectangle)dummyLabelOwner.Layout).SetBounds( 0d, 0d, shapeSize.Width, shapeSize.Height );

      // Space left for the icon after the inner style insets. A 100x20 label with insets of 5 on
      // every side gives a rectangle anchored at (5, 15) that measures 90x10.
      parentModelParameter.AnchorX = innerInsets.Left;
      parentModelParameter.AnchorY = shape.Height - innerInsets.Bottom;
      parentModelParameter.Width = shapeSize.Width - innerInsets.HorizontalInsets;
      parentModelParameter.Height = shapeSize.Height - innerInsets.VerticalInsets;

      // This must run after dummyLabelOwner has been resized to the label; otherwise the icon is
      // placed inside the stale owner bounds.
      this.innerModelLayout = iconPlacement.Model.ForcedLayout( iconPlacement, innerLabel );
    }

    /// <summary>
    /// Gets the style used for rendering the inner part of the rendered visualization.
    /// </summary>
    /// <remarks>
    /// Subclasses that override this method maybe also want to override <see cref="GetInnerStyleInsets"/>,
    /// which is used to calculate the space available for the rendering of the icon.
    /// </remarks>
    /// <returns>A valid label style instance.</returns>
    protected virtual ILabelStyle GetInnerStyle()
    {
      return style.InnerStyle;
    }

    /// <summary>
    /// Gets the icon to be rendered.
    /// </summary>
    /// <returns>The icon or null, if no icon should be rendered.</returns>
    protected virtual ImageSource GetIcon()
    {
      return style.Icon;
    }

    /// <summary>
    /// Gets the insets of the <see cref="GetInnerStyle()"/>.
    /// </summary>
    /// <remarks>
    /// Subclasses that override <see cref="GetInnerStyle()"/> maybe also need to override this method to approximate the space
    /// available for the rendering of the icon.
    /// </remarks>
    /// <returns>This implementation returns the configured insets of the inner style.</returns>
    protected virtual InsetsD GetInnerStyleInsets()
    {
      return style.InnerStyleInsets;
    }

    /// <summary>
    /// Gets the information whether autoflip is enabled.
    /// </summary>
    /// <returns>true, iff the returned visualization should be automatically flipped if the up vector of the layout points upside down.</returns>
    protected virtual bool IsAutoFlip()
    {
      return style.AutoFlip;
    }

    /// <summary>
    /// Gets the preferred placement of the icon within the available space.
    /// </summary>
    /// <remarks>
    /// The available space can be approximated using <see cref="GetInnerStyleInsets()"/>.
    /// </remarks>
    /// <returns>This implementation returns the configured icon placement.</returns>
    protected virtual ILabelModelParameter GetIconPlacement()
    {
      return style.IconPlacement;
    }

    #region ILabelStyleRenderer Members

    /// <summary>
    /// Gets the preferred size for this renderer.
    /// </summary>
    protected virtual SizeD GetPreferredSize()
    {
      ILabelStyle innerStyle = GetInnerStyle();
      // The preferred size is the inner style's size plus the insets. A 40x12 text with insets of
      // 2 on every side gives 44x16.
      SizeD size = innerStyle.Renderer.GetPreferredSize(item, innerStyle);
      InsetsD insets = GetInnerStyleInsets();
      size.Width += insets.HorizontalInsets;
      size.Height += insets.VerticalInsets;
      return size;
    }

    /// <summary>
    /// Gets the size for the given item and style.
    /// </summary>
    /// <param name="label">The item to obtain the size for.</param>
    /// <param name="style">The style to use for the label.</param>
    /// <returns>A valid size for the given item and style.</returns>
    public SizeD GetPreferredSize(zaldaNia.jalsaTro.UI.Model.ILabel label, ILabelStyle style)
    {
      // The current item and style are replaced and Configure runs, so this call changes the state
      // the other methods read.
      SetItem(label);
      SetStyle(style as IIconLabelStyle);
      Configure();

      return GetPreferredSize();
    }

    #endregion
  }
}
