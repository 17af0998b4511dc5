#pragma warning disable 109
#pragma warning disable 618


namespace zaldaNia.jalsaTro.UI.Drawing
{

	#region Using directives

	using System;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using zaldaNia.Canvas;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Geometry;
	using zaldaNia.Canvas.Geometry.Structs;
	using zaldaNia.Canvas.Model;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.Support.Extensions;
	using zaldaNia.jalsaTro.UI.Model;

	#endregion

	#region Documentation annotations

	/// <summary>
	/// Convenience base class that gives implementors easy access to the underlying
	/// label and style, and provides short implementations for some basic methods.
	/// </summary>
	[System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
    #endregion
    public abstract class ShapedLabelStyleRendererBase<TLabelStyle> : AbstractStyleRenderer<ILabel, ILabelStyle, TLabelStyle>, ILabelStyleRenderer where TLabelStyle:class, ILabelStyle
	{
		private IOrientedAnchor layout;

		/// <summary>
		/// Returns the current <see cref="P:zaldaNia.jalsaTro.UI.Drawing.ShapedLabelStyleRendererBase`1.Layout"/> value.
		/// </summary>
		protected IOrientedAnchor Layout
		{
			get { return layout; }
		}


		#region Lookup

		/// <summary>
		/// Looks up an implementation of the given type for the label from the style.
		/// </summary>
		[CanBeNull]
		protected abstract object LookupContext([NotNull] TLabelStyle style, [NotNull] ILabel label, [NotNull] Type type);

		[CanBeNull]
		protected abstract Shape GetOutlineShape([NotNull] TLabelStyle labelStyle);

		#endregion

		public override object Lookup(Type type)
		{
			object result = LookupContext(style, item, type);
			return result ?? base.Lookup(type);
		}

		public override bool IsHit(PointD p, ICanvasContext ctx)
		{
			// With an outline shape, the point must first lie in the oriented rectangle and then
			// inside or on the shape's geometry, built at the label's own size.
			IOrientedAnchor rect = layout;
			Shape shape = GetOutlineShape(style);
			if (shape != null)
			{
				if (!rect.Contains(p, ctx.HitTestRadius))
				{
					return false;
				}
				GeometryPath gp = ShapeRenderUtil.GetShapeGeometry(shape, new zaldaNia.Canvas.Geometry.Rectangle(0, 0, rect.Width, rect.Height));

				double x = rect.AnchorX, y = rect.AnchorY, w = rect.Width, h = rect.Height;
				// Negative sizes mean an invalid layout, which never counts as a hit.
				if (w < 0 || h < 0)
				{
					return false;
				}

				p.X -= x;
				p.Y -= y;
				// A quick reject: no point of the label is farther than width plus height plus the
				// radius from the anchor on either axis.
				double f = w + h + ctx.HitTestRadius;
				if (p.X < -f || p.X > f || p.Y < -f || p.Y > f)
				{
					return false;
				}
				double ux = rect.UpX;
				double uy = rect.UpY;
				// Rotates the anchor-relative point into the label frame using the up vector (ux,
				// uy), with y running down from the top edge as in the shape's geometry. For the upright
				// vector (0, -1) and height 10, the point (3, -2) maps to (3, 8). A flipped label is drawn
				// turned by a half turn, so both axes are mirrored back.
				var localP = new PointD(p.X*-uy + p.Y*ux, h - (p.X*ux + p.Y*uy));
				if (IsAutoFlip(style) && uy > 0)
				{
					localP = new PointD(w - localP.X, h - localP.Y);
				}
				// An empty layout gives no shape geometry, so the rectangle hit above stands.
				return gp == null || gp.Contains(localP, ctx.HitTestRadius) || gp.OutlineContains(localP, ctx.HitTestRadius);
			}
			return rect.Contains(p, ctx.HitTestRadius);
		}

		public override bool IsInBox(RectD box, ICanvasContext ctx)
		{
			return box.IntersectsOriented(layout, ctx.HitTestRadius);
		}

		public override RectD GetBounds(ICanvasContext ctx)
		{
			return layout.GetBounds();
		}

		public override bool IsVisible(RectD clip, ICanvasContext ctx)
		{
			// Uses a fixed margin of 2 instead of the hit-test radius, so labels just outside the
			// clip are still painted.
			return clip.IntersectsOriented(item.Layout, 2);
		}

		protected override ICanvasObjectDescriptor CreateStyleDescriptor()
		{
			return LabelStyleDescriptor.Instance;
		}

        /// <summary>
        /// Returns a size the label will have at least when rendered.
        /// </summary>
        /// <param name="label">The label instance to which this renderer instance
        /// has already been assigned.</param>
        /// <param name="style">The label style</param>
        /// <returns>The preferred size of the rendered label.</returns>
        public virtual SizeD GetPreferredSize([NotNull] ILabel label, [NotNull] ILabelStyle style)
        {
            return GetPreferredSize(label, style, null);
        }

		/// <summary>
		/// Returns a size the label will have at least when rendered.
		/// </summary>
		/// <param name="label">The label instance to which this renderer instance
		/// has already been assigned.</param>
		/// <param name="style">The label style</param>
		/// <param name="renderContext">A rendering context on which context lookups can be performed.</param>
		/// <returns>The preferred size of the rendered label.</returns>
		public virtual SizeD GetPreferredSize([NotNull] ILabel label, [NotNull] ILabelStyle style, [CanBeNull] IPaintContext renderContext)
		{
			// Binds item and style before Configure, because Configure reads item.Layout and
			// GetPreferredSize uses style and layout. The cast fails for a style that is not
			// TLabelStyle.
			SetItem(label);
			SetStyle((TLabelStyle)style);
			Configure();
			return GetPreferredSize(renderContext);
		}

		/// <summary>
		/// Lines the element up with the label's layout.
		/// </summary>
		/// <param name="element">The element to arrange.</param>
		protected virtual void Arrange([NotNull] FrameworkElement element)
		{
			ShapeRenderUtil.ApplyBoundsTransform(element, layout, IsAutoFlip(style));
		}

		protected abstract SizeD GetPreferredSize([CanBeNull] IPaintContext renderContext);

		protected abstract bool IsAutoFlip(TLabelStyle labelStyle);

		/// <summary>
		/// Caches the layout so that IsHit, IsInBox, GetBounds and Arrange all read the same
		/// anchor.
		/// </summary>
		protected override void Configure()
		{
			layout = item.Layout;
		}
	}
}
