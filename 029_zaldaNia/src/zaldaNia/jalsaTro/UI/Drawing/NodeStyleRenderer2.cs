namespace zaldaNia.jalsaTro.UI.Drawing
{
	using System;
    using System.Windows;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Geometry;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support;

	/// <summary>
	/// Implementation of the <see cref="ShapedNodeStyleRendererBase{tstyleupper}"/> in a way that 
	/// <see cref="NodeControl"/>s are created on <see cref="CreateVisual"/> or updated gracefully in <see cref="UpdateVisual"/>.
	/// </summary>
	public class NodeStyleRenderer2 : ShapedNodeStyleRendererBase<IControlNodeStyle>
	{
		/// <summary>
		/// Creates the visual representing the given item in the given context.
		/// </summary>
		/// <param name="ctx">The render context.</param>
		/// <returns>A new <see cref="NodeControl"/>.</returns>
		public override Visual CreateVisual(IPaintContext ctx)
		{
			var result = style.CreateNodeControl(ctx, item);
			// The control is created bare and then filled with size and content from the layout
			// and tag.
			result.UpdateItemState(ctx, item, style);
			return result;
		}

		/// <summary>
		/// Updates the visual representing the given item in the given context.
		/// </summary>
		/// <remarks>
		/// If the given visual is not an instance of <see cref="NodeControl"/>, the visual is created via the
		/// <see cref="CreateVisual"/> method.
		/// </remarks>
		/// <param name="ctx">The render context.</param>
		/// <param name="oldVisual">The old visual.</param>
		/// <returns>Current visual instance of <see cref="NodeControl" /> representing the current item.
		/// The visual might be the same instance as the one passed in.</returns>
		public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
		{
            var visualTemplate = oldVisual as NodeControl;
			
            if (visualTemplate != null)
			{
				// The existing control is reused so its template and state survive; only size and
				// content are refreshed.
				visualTemplate.Refresh(ctx, item, style);
				return visualTemplate;
			}

            // Any other visual is discarded and replaced by a new control.
            return CreateVisual(ctx);
		}

		/// <summary>
		/// Overrides <see cref="ShapedNodeStyleRendererBase{tstyleupper}.GetOutlineShape(tstyleupper)"/> to return the
		/// <see cref="NodeControlNodeStyle.OutlineShape"/> if set.
		/// </summary>
		/// <param name="style">The style.</param>
		/// <returns>A shape that describes the outline of the <see cref="NodeControl"/>.</returns>
		protected override Shape GetOutlineShape(IControlNodeStyle style)
		{
			return style.OutlineShape;
		}

		/// <summary>
		/// Overrides <see cref="ShapedNodeStyleRendererBase{tstyleupper}.GetInsets(tstyleupper)"/> to return the
		/// <see cref="NodeControlNodeStyle.Insets"/>.
		/// </summary>
		/// <param name="style">The style.</param>
		/// <returns>The defined insets.</returns>
		protected override InsetsD GetInsets(IControlNodeStyle style)
		{
			return style.Insets;
		}

		/// <summary>
		/// Gets the context lookup of the style, which defaults to <see cref="Lookups.EmptyContextLookup"/>.
		/// </summary>
		/// <param name="style">The style.</param>
		/// <returns>
		/// The <see cref="ITypeLookup"/> of this style instance.
		/// </returns>
		protected override ITypeLookup GetContextLookup(IControlNodeStyle style)
		{
			return style.ContextLookup;
		}

		/// <summary>
		/// Returns an implementation for the given type.
		/// </summary>
		/// <param name="type">Type of requested implementation.</param>
		/// <returns>An appropriate instance or <see langword="null" />.</returns>
		/// <remarks>
		/// If no other implementation is found and a minimum size is set, a size constraint provider
		/// is returned for <see cref="IItemSizeProvider{T}"/> requests.
		/// </remarks>
		public override object Lookup(Type type)
		{
			var result = base.Lookup(type);
			// A provider found by the base lookup takes precedence; the minimum size is only a
			// fallback.
			if (result == null && type == typeof (IItemSizeProvider<INode>))
			{
				var minSize = GetMinimumSize(style);
				
				// An Empty minimum size means no constraint, so the result stays null. Sizes have
				// only a lower bound.
				if (minSize != SizeD.Empty)
				{
					return new SizeConstraintProvider<INode>(minSize, ImmutableSize.Unbound);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the minimum size from the style.
		/// </summary>
		/// <param name="style">The style.</param>
		/// <returns>the minimum size as defined in the style</returns>
		protected virtual SizeD GetMinimumSize(IControlNodeStyle style)
		{
			return style.MinimumSize;
		}

		/// <summary>
		/// Returns the preferred size for the given render context by measuring a newly created visual.
		/// </summary>
		/// <param name="renderContext">The render context.</param>
		/// <returns>The desired size.</returns>
		protected override SizeD GetPreferredSize(IPaintContext renderContext)
		{
			var visual = CreateVisual(renderContext);
			var frameworkElement = visual as FrameworkElement;
			if (frameworkElement != null)
			{
				// The explicit size from the layout is cleared so the measure yields the content's
				// natural size, not the node's current size.
				frameworkElement.Width = Double.NaN;
				frameworkElement.Height = Double.NaN;
				return (SizeD) CanvasControl.GetDesiredSize(renderContext, frameworkElement, new Size(Double.PositiveInfinity, Double.PositiveInfinity));
			}
			else
			{
				// The 30 by 30 fallback applies only when the visual is not a FrameworkElement.
				return new SizeD(30, 30);
			}
		}
	}
}
