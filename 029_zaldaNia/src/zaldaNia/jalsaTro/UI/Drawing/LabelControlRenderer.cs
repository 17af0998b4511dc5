/*
 * Renders a label as a LabelControl that the style supplies: the control is built on first paint,
 * refreshed in place on later paints, and then aligned with the label's oriented layout. The style
 * also provides the outline shape, the context lookups and the auto-flip flag. Preferred size
 * comes from measuring a freshly built control that is never arranged.
 */
namespace zaldaNia.jalsaTro.UI.Drawing
{

	#region Using directives

	using System;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using zaldaNia.Canvas;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Geometry.Structs;
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support.Annotations;
	using zaldaNia.jalsaTro.UI.Model;

    #endregion

	/// <summary>
	/// A style renderer that is installed on a label that uses a
	/// <see cref="LabelControl"/> visualization.
	/// </summary>
	/// <seealso cref="ILabelStyle"/>
	/// <seealso cref="LabelControlLabelStyle"/>
	public class LabelControlRenderer : ShapedLabelStyleRendererBase<ILabelControlStyle>
	{
		public sealed override Visual CreateVisual(IPaintContext ctx)
		{
			// A negative or NaN width or height fails this test, so no visual is produced.
			if (!(item.Layout.Width >= 0 && item.Layout.Height >= 0))
			{
				return null;
			}
			LabelControl labelControl = style.CreateLabelControl(ctx, item);
			labelControl.InitializeLabel(ctx, item, style);
			Arrange(labelControl);
			return labelControl;
		}

		public sealed override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
		{
			if (!(item.Layout.Width >= 0 && item.Layout.Height >= 0))
			{
				return null;
			}
			LabelControl labelControl = oldVisual as LabelControl;
			// A visual of another type can't be refreshed, so a new control is built instead.
			if (labelControl == null)
			{
				return CreateVisual(ctx);
			}
			labelControl.RefreshLabel(ctx, item, style);
			Arrange(labelControl);
			return labelControl;
		}

		protected override object LookupContext(ILabelControlStyle style, ILabel label, Type type)
		{
			return style.ContextLookup.Lookup(label, type);
		}

		protected override Shape GetOutlineShape(ILabelControlStyle style)
		{
			return style.OutlineShape;
		}

		protected override SizeD GetPreferredSize([CanBeNull] IPaintContext ctx)
		{
			var label = style.CreateLabelControl(ctx, item);
			// The control's own Width and Height are saved and put back after initialization, then
			// it is measured against unbounded space, so the result is its desired size.
			double width = label.Width;
			double height = label.Height;
			label.InitializeLabel(ctx, item, style);
			label.Width = width;
			label.Height = height;
			return (SizeD)CanvasControl.MeasureElement(ctx, label, new Size(double.PositiveInfinity, double.PositiveInfinity));
		}

		protected override bool IsAutoFlip(ILabelControlStyle style)
		{
			return style.AutoFlip;
		}

	}
}
