using System;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Organic
{
	///<summary><para>Describes a restriction of the area in which organic layout algorithms may place the graph.</para></summary>
	public abstract class OutputRestriction
	{
		/// <summary>
		/// Clears any restriction already stored in the shared OutputRestrictionItem, so assigning
		/// None after another restriction really removes it.
		/// </summary>
		private sealed class NoneRestriction : OutputRestriction
		{
			public NoneRestriction()
			{
			}

			internal override void Configure(ILayoutSettings gol)
			{
				GetOrCreateRestriction(gol).SetNone();
			}

			/// <summary>
			///  Returns a String representation for this OutputRestriction which can be used for debugging purposes.
			/// </summary>
			/// <returns> a String  representation of this object </returns>
			public override string ToString()
			{
				return "OutputRestriction.NONE";
			}
		}
		/// <summary>
		/// One RectangularShape serves as both the bounds and the exact cage, because a rectangle's
		/// bounding box is the shape itself.
		/// </summary>
		private sealed class RectangularCageRestriction : OutputRestriction
		{
			
			private CageShape cage;
			
			private readonly double x;
			
			private readonly double y;
			
			private readonly double width;
			
			private readonly double height;
			
			public RectangularCageRestriction(double left, double top, double width, double height) : base()
			{
				x = left;
				this.y = top;
				this.width = width;
				this.height = height;
				// The cage object is built once and kept, so postprocessing removes exactly the
				// instance that preprocessing added.
				cage = new RectangularShape(new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(left, top, width, height));
			}

			internal override void Configure(ILayoutSettings gol)
			{
				GetOrCreateRestriction(gol).SetRectangularCage(x, this.y, this.width, this.height);
			}

			/// <summary>
			/// Must be paired with ApplyPostprocessing on the same context, or the cage stays
			/// registered for later runs.
			/// </summary>
			internal override void ApplyPreprocessing(ILayoutSettings context, LayoutGraph graph)
			{
				context.AddCageBounds(cage);
				context.AddCageShape(cage);
			}

			/// <summary>
			/// Removes by the stored instances, which only works because the constructor's shapes
			/// are never replaced.
			/// </summary>
			internal override void ApplyPostprocessing(ILayoutSettings context, LayoutGraph graph)
			{
				context.RemoveCageBounds(cage);
				context.RemoveCageShape(cage);
			}

			/// <summary>
			///  Returns a String representation for this OutputRestriction which can be used for debugging purposes.
			/// </summary>
			/// <returns> a String  representation of this object </returns>
			public override string ToString()
			{
				return "Rectangular Cage OutputRestriction x:" + x + " y:" + this.y + " w:" + this.width + " h:" + this.height;
			}
		}
		private sealed class CircularCageRestriction : OutputRestriction
		{
			
			private CageShape bounds;
			
			private CageShape shape;
			
			private readonly double centerX;
			
			private readonly double radius;
			
			private readonly double centerY;
			
			/// <summary>
			/// The argument order is centre x, radius, centre y, not x, y, radius;
			/// CreateCircularCage passes them in this order.
			/// </summary>
			public CircularCageRestriction(double centerX, double radius, double centerY) : base()
			{
				this.centerX = centerX;
				this.radius = radius;
				this.centerY = centerY;
				// The bounds are the square that encloses the circle, e.g. centre (10, 20) and
				// radius 5 give the rectangle x 5, y 15, 10 wide and 10 high.
				bounds = new RectangularShape(new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(centerX - radius, centerY - radius, radius * 2, radius * 2));
				// A circle is an ellipse whose two radii both equal the radius.
				shape = new EllipseShape(centerX, centerY, radius, radius);
			}

			internal override void Configure(ILayoutSettings gol)
			{
				GetOrCreateRestriction(gol).SetCircularCage(this.centerX, this.centerY, this.radius);
			}

			internal override void ApplyPreprocessing(ILayoutSettings context, LayoutGraph graph)
			{
				context.AddCageBounds(bounds);
				context.AddCageShape(this.shape);
			}

			internal override void ApplyPostprocessing(ILayoutSettings context, LayoutGraph graph)
			{
				context.RemoveCageBounds(bounds);
				context.RemoveCageShape(this.shape);
			}

			/// <summary>
			///  Returns a String representation for this OutputRestriction which can be used for debugging purposes.
			/// </summary>
			/// <returns> a String  representation of this object </returns>
			public override string ToString()
			{
				return "Circular Cage OutputRestriction center x:" + this.centerX + " center y:" + this.centerY + " radius:" + this.radius;
			}
		}
		/// <summary>
		/// The parameters describe the ellipse's bounding rectangle, and the ellipse is derived
		/// from it.
		/// </summary>
		private sealed class EllipticalCageRestriction : OutputRestriction
		{
			
			private CageShape bounds;
			
			private CageShape shape;
			
			private readonly double x;
			
			private readonly double y;
			
			private readonly double width;
			
			private readonly double height;
			
			public EllipticalCageRestriction(double left, double top, double width, double height) : base()
			{
				x = left;
				this.y = top;
				this.width = width;
				this.height = height;
				this.bounds = new RectangularShape(new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(left, top, width, height));
				// The centre is the middle of the rectangle and the radii are half its sides, e.g.
				// x 0, y 0, w 100, h 40 give centre (50, 20) with radii 50 and 20.
				this.shape = new EllipseShape(left + width * 0.5, top + height * 0.5, width * 0.5, height * 0.5);
			}

			internal override void Configure(ILayoutSettings gol)
			{
				GetOrCreateRestriction(gol).SetEllipticalCage(x, this.y, this.width, this.height);
			}

			internal override void ApplyPreprocessing(ILayoutSettings context, LayoutGraph graph)
			{
				context.AddCageBounds(this.bounds);
				context.AddCageShape(this.shape);
			}

			internal override void ApplyPostprocessing(ILayoutSettings context, LayoutGraph graph)
			{
				context.RemoveCageBounds(this.bounds);
				context.RemoveCageShape(this.shape);
			}

			/// <summary>
			///  Returns a String representation for this OutputRestriction which can be used for debugging purposes.
			/// </summary>
			/// <returns> a String  representation of this object </returns>
			public override string ToString()
			{
				return "Elliptical Cage OutputRestriction x:" + x + " y:" + this.y + " width:" + this.width + " height:" + this.height;
			}
		}
		/// <summary>
		/// Has no cage shapes, so it keeps the empty base pre- and postprocessing.
		/// </summary>
		private sealed class AspectRatioRestriction : OutputRestriction
		{
			
			private readonly double ratio;
			
			public AspectRatioRestriction(double ratio) : base()
			{
				this.ratio = ratio;
			}

			internal override void Configure(ILayoutSettings gol)
			{
				GetOrCreateRestriction(gol).SetAspectRatio(this.ratio);
			}

			/// <summary>
			///  Returns a String representation for this OutputRestriction which can be used for debugging purposes.
			/// </summary>
			/// <returns> a String  representation of this object </returns>
			public override string ToString()
			{
				return "Aspect Ratio OutputRestriction " + this.ratio;
			}
		}
		
		/// <summary>
		/// Sets up the configuration that this instance represents. This instance will try
		/// to respect the given output restrictions. For more details about this instances
		/// output restrictions, consult the accompanying output restriction's documentation.
		/// A <see cref="None"/> instance means that the algorithms are free in choosing
		/// their output and are not forced to abide by additional restrictions.
		/// </summary>
		/// <param name="gol"> the settings object that is supposed to
		/// register this restriction's configuration. </param>
		internal abstract void Configure(ILayoutSettings gol);
		
		internal virtual void ApplyPreprocessing(ILayoutSettings context, LayoutGraph graph)
		{
		}
		
		internal virtual void ApplyPostprocessing(ILayoutSettings context, LayoutGraph graph)
		{
		}
		
		/// <summary>
		/// Reuses the first OutputRestrictionItem already in the settings, so a settings object
		/// holds at most one and each Configure overwrites the previous restriction.
		/// </summary>
		internal virtual OutputRestrictionItem GetOrCreateRestriction(ILayoutSettings gol)
		{
			IIterator iterator = gol.GetElements().GetIterator();
			while (iterator.HasNext)
			{
				LayoutElement c = (LayoutElement) iterator.Next();
				if (c is OutputRestrictionItem)
				{
					return (OutputRestrictionItem) c;
				}
			}
			// This is reached only when the settings hold no item yet.
			OutputRestrictionItem item = new OutputRestrictionItem();
			gol.AddElement(item);
			return item;
		}

		/// <summary>
		/// The private constructor means only the nested restriction kinds can derive from this
		/// class.
		/// </summary>
		private OutputRestriction()
		{
		}
		
		/// <summary>
		/// Creates a new rectangular cage output restriction.
		/// </summary>
		/// <param name="x"> the minimum X coordinate.
		/// </param>
		/// <param name="y"> the minimum Y coordinate.
		/// </param>
		/// <param name="w"> the width of the rectangle.
		/// </param>
		/// <param name="h"> the height of the rectangle.
		/// </param>
		/// <returns> a new output restriction with the given bounds.
		/// </returns>
		public static OutputRestriction CreateRectangularCage(double x, double y, double w, double h)
		{
			return new RectangularCageRestriction(x, y, w, h);
		}

		/// <summary>
		/// Creates a new circular cage output restriction.
		/// </summary>
		/// <param name="x"> the x coordinate of the circle center.
		/// </param>
		/// <param name="y"> the y coordinate of the circle center.
		/// </param>
		/// <param name="radius">the radius of the circle
		/// </param>
		/// <returns> a new output restriction with the given bounds.
		/// </returns>
		public static OutputRestriction CreateCircularCage(double x, double y, double radius)
		{
			// Arguments are reordered to the constructor's centre x, radius, centre y order.
			return new CircularCageRestriction(x, radius, y);
		}

		/// <summary>
		/// Creates a new elliptical cage output restriction.
		/// </summary>
		/// <param name="x"> the x coordinate of the left bound of the ellipse.
		/// </param>
		/// <param name="y"> the y coordinate of the upper bound of the ellipse.
		/// </param>
		/// <param name="w"> the width of the ellipse.
		/// </param>
		/// <param name="h"> the height of the ellipse.
		/// </param>
		/// <returns> a new output restriction with the given bounds.
		/// </returns>
		public static OutputRestriction CreateEllipticalCage(double x, double y, double w, double h)
		{
			return new EllipticalCageRestriction(x, y, w, h);
		}

		/// <summary>
		/// Creates a new aspect ratio output restriction.
		/// </summary>
		/// <param name="ratio"> the width/height ratio that is to be respected.
		/// </param>
		/// <returns> a new output restriction with the given ratio.
		/// </returns>
		public static OutputRestriction CreateAspectRatio(double ratio)
		{
			return new AspectRatioRestriction(ratio);
		}
		
		/// <summary>
		/// A restriction value that indicates that no constraint for the graph drawing extent is applied.
		/// </summary>
		public static readonly OutputRestriction None = new NoneRestriction();
	}
}
