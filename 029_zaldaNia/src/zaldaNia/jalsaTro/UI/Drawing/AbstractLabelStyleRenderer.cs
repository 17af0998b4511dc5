using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// This abstract base-class can be used to implement a custom <see cref="ILabel"/> renderer.
  /// </summary>
  /// <typeparam name="TStyle">Parameter for the type of the style this renderer will support.</typeparam>
  /// <remarks>
  /// The subclass should implement the <see cref="GetPreferredSize"/> method in order to describe how
  /// much space the label should optimally occupy. To do this, usually <see cref="Configure"/> is invoked
  /// in order to set up some local properties.
  /// </remarks>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
  public abstract class AbstractLabelStyleRenderer<TStyle> : AbstractStyleRenderer<ILabel, ILabelStyle, TStyle>, ILabelStyleRenderer where TStyle : class, ILabelStyle
  {
    /// <summary>
    /// The current layout of the label instance.
    /// </summary>
    /// <remarks>
    /// This member is set within the <see cref="Configure"/> method.
    /// </remarks>
    /// <seealso cref="GetPreferredSize"/>
    protected IOrientedAnchor layout;

    /// <summary>
    /// The method that has to be implemented to describe the preferred size of the label.
    /// </summary>
    /// <seealso cref="GetPreferredSize"/>
    protected abstract SizeD GetPreferredSize();

    ///<summary>
    /// The <see cref="layout"/> of this instance.
    ///</summary>
    ///<seealso cref="ILabelStyleRenderer.Layout"/>
    public IOrientedAnchor Layout
    {
      get { return layout; }
    }

    ///<summary>
    /// Default implementation that works for most of the times.<br/>
    /// Delegates to <see cref="zaldaNia.Support.Extensions.OrientedRectangleExtensions.Contains"/>.
    ///</summary>
    ///<seealso cref="CanvasObject.HitTestable"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // The hit radius widens the oriented label box, so a click at most that far outside still
      // counts.
      return layout.Contains(p, ctx.HitTestRadius);
    }

    ///<summary>
    /// Default implementation that works for most of the times.<br/>
    /// Uses <see cref="RectD.IntersectsOriented"/>.
    ///</summary>
    ///<seealso cref="CanvasObject.HitTestable"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      // Marquee selection also counts the hit radius around the label.
      return box.IntersectsOriented(layout, ctx.HitTestRadius);
    }

    /// <summary>
    /// Delegates to <see cref="OrientedRectangleExtensions.GetBounds"/>.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override RectD GetBounds(ICanvasContext ctx)
    {
      // Gives the axis-aligned box around the possibly rotated label layout.
      return layout.GetBounds();
    }

    ///<summary>
    /// Returns whether the label is in the visible <paramref name="clip"/> of the rendering context <paramref name="ctx"/>.<br/>
    /// Default implementation just checks whether the label has any intersection with the <paramref name="clip"/> rectangle.
    ///</summary>
    /// <param name="clip">The clip area in which painting will occur.</param>
    /// <param name="ctx">The painting context (unused).</param>
    ///<seealso cref="CanvasObject.VisibilityTest"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsVisible(RectD clip, ICanvasContext ctx)
    {
      // Reads the item's layout directly, not the configured field, and uses a fixed margin of 2
      // instead of the context's hit radius.
      return clip.IntersectsOriented(item.Layout, 2);
    }

    /// <summary>
    /// Creates a <see cref="LabelStyleDescriptor"/> instance that delegets everything to <see cref="Renderer"/>.
    ///</summary>
    ///<returns></returns>
    protected override ICanvasObjectDescriptor CreateStyleDescriptor()
    {
      // One shared stateless descriptor that resolves the renderer through the label's style on
      // every call.
      return LabelStyleDescriptor.Instance;
    }

    /// <summary>
    /// Gets the preferred size of <paramref name="label"/> with <paramref name="style"/>.
    /// </summary>
    /// <param name="label">The label whose layout should be used.</param>
    /// <param name="style">The style whose properties (e.g. the font) should be used.</param>
    public SizeD GetPreferredSize(ILabel label, ILabelStyle style)
    {
      // The item and style must both be set before Configure, which copies the layout the size
      // calculation may use. A non-TStyle style throws on the cast.
      SetItem(label);
      SetStyle((TStyle)style);
      Configure();
      return GetPreferredSize();
    }

    ///<summary>
    /// Returns whether the label should be auto-flipped if there is no suitable model parameter.
    ///</summary>
    /// <returns>True, if the label should be auto-flipped.</returns>
    /// <remarks>
    /// This implementation returns <c>true</c>.
    /// </remarks>
    protected virtual bool IsAutoFlip()
    {
      return true;
    }

    ///<summary>
    /// Called from <see cref="GetPreferredSize"/> to configure stylespecific properties of instances.
    ///</summary>
    /// <remarks>
    /// <p>
    /// The <see cref="layout"/> property is initialized by default implementation.
    /// </p>
    /// </remarks>
    protected override void Configure()
    {
      // Subclasses that override Configure must call the base method, or layout stays stale or
      // null and hit testing fails.
      layout = item.Layout;
    }
  }
}
