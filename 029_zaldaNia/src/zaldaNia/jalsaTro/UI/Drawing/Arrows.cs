namespace zaldaNia.jalsaTro.UI.Drawing
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Windows.Markup;
	using System.Windows.Media;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Geometry;
	using zaldaNia.Canvas.Geometry.Structs;
	using zaldaNia.jalsaTro.UI.Model;
	using zaldaNia.jalsaTro.UI.Markup;

	
	#endregion

	/// <summary> 
	///		An arrow that has no visualization and empty bounds.
	/// </summary>
    /// <seealso cref="Arrow"/>
    [GraphML.Writer.SingletonSerialization(ContainerTypes = new[]{typeof(DefaultArrow)})]
    [TypeConverter(typeof(ArrowTypeConverter))]
    internal class SingletonArrow : DefaultArrow
	{
		// The last base argument is fixed at 1.0 for every singleton arrow.
		public SingletonArrow(double length, double scale) : base(length, scale, 1.0)
		{
		}

		// Draws nothing and has empty bounds, so the edge end stays bare.
		public override IVisualCreator GetVisualCreator(IEdge edge, bool atSource, PointD anchor, PointD direction)
		{
			return NullVisualProvider.Instance;
		}

		public override IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource, PointD anchor, PointD direction)
		{
			return RectBounds.Empty;
		}

		public class ArrowTypeConverter : TypeConverter
		{
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				return destinationType == typeof(MarkupExtension);
			}

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				var arrow = value as SingletonArrow;
				if (arrow != null && destinationType == typeof(MarkupExtension))
				{
					// A singleton arrow serializes as a None extension, keeping only its scale and
					// crop length. Pen and brush are always written as black.
					return new ArrowExtension(ArrowType.None, Pens.Black, Brushes.Black, arrow.scale, arrow.CropLength);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				// Only the exact string "None" is converted here; every other string goes to the
				// base converter.
				if ("None".Equals(value)) return DefaultArrow.None;
				return base.ConvertFrom(context, culture, value);
			}
		}
	}

	/// <seealso cref="Arrow"/>
	public sealed class Arrow : IArrowStyle, ICloneable
	{
		private ArrowType type = ArrowType.Default;
		private double scale = 1.0;
		private Pen pen;
		private Brush brush;
		private double cropLength;
		private bool frozen;
		private IArrowStyle impl;

		/// <summary>
		///		Gets or sets the type (or shape) of this <c>Arrow</c>.
		/// </summary>
		/// <value>The default value is <see cref="zaldaNia.jalsaTro.UI.Drawing.ArrowType.Default"/>.</value>
		/// <see cref="Type"/>
		[DefaultValue(ArrowType.Default)]	
		public ArrowType Type
		{
			get 
			{ 
				return type; 
			}
			set
			{
				// A frozen arrow throws on any write, even when the value is unchanged.
				CheckFrozen();
				if (type != value)
				{
					impl = null;
					type = value;
				}
			}
		}

		/// <summary>
		///		Gets or sets the scale of this <c>Arrow</c>.
		/// </summary>
		/// <value>Defaults to 1 which corresponds to the normal default size of the given <c>Arrow.Type</c>.</value>
		/// <see cref="Scale"/>
		[DefaultValue(1.0)]
		public double Scale
		{
			get 
			{ 
				return scale; 
			}
			set
			{
				CheckFrozen();
				if (scale != value)
				{
					impl = null;
					scale = value;
				}
			}
		}

        /// <summary>
        ///		Gets or sets the pen of this <c>Arrow</c>.
        /// </summary>
        /// <value>Arrows are drawn with this pen. Arrows without an outline use the pen's brush for filling them.</value>
        /// <value>Defaults to <see langword="null"/>.</value>
        /// <see cref="Pen"/>
        [DefaultValue(null)]
        public Pen Pen
        {
            get
            {
                return pen;
            }
            set
            {
                CheckFrozen();
                if (pen != value)
                {
                    impl = null;
                    pen = value;
                }
            }
        }

        /// <summary>
        ///		Gets or sets the brush of this <c>Arrow</c>. 
        /// </summary>
        /// <value>Arrows are filled with this brush. Defaults to <see langword="null"/>.</value>
        /// <see cref="Brush"/>
        [DefaultValue(null)]
        public Brush Brush
        {
            get
            {
                return brush;
            }
            set
            {
                CheckFrozen();
                if (brush != value)
                {
                    impl = null;
                    brush = value;
                }
            }
        }
		
		/// <summary>
		///		Gets or sets the length by which to crop edges when using this Arrow, or 0, if not supported.
		/// </summary>
		/// <value>Defaults to 0.</value>
		[DefaultValue(0d)]
		public double CropLength
		{
			get
			{
				return cropLength;
			}
			set
			{
				CheckFrozen();
				if (cropLength != value)
				{
					impl = null;
					cropLength = value;
				}
			}
		}

		/// <summary>
		/// Freezing cannot be undone on this instance; only a clone is writable again.
		/// </summary>
		internal void Freeze()
		{
			frozen = true;
		}

		private void CheckFrozen()
		{
			if (frozen) throw new NotSupportedException("Cannot Modify a frozen instance.");
		}

		#region Implementation of IArrowStyle

		double IArrowStyle.Length
		{
			get
			{
				InitializeImplementation();
				return impl.Length;
			}
		}

		private void InitializeImplementation()
		{
			if (impl == null)
			{
				// Built from the current settings on first use after a change. Reads before any
				// change reuse the same instance.
				impl = DefaultArrow.Create(type, pen, brush, cropLength, scale);
			}
		}

        /// <summary>
        /// Creates an instance of a class that actually implements this arrow at the given edge / position.
        /// </summary>
        /// <param name="edge">The edge for which to create the arrow visualization.</param>
        /// <param name="atSource">Whether the arrow is attached to the edge source.</param>
        /// <param name="anchor">The geometric anchor of the edge at the source/target.</param>
        /// <param name="direction">The direction of the edge at the source/target.</param>
        /// <returns>An instance of a visual creator.</returns>
        IVisualCreator IArrowStyle.GetVisualCreator(IEdge edge, bool atSource, PointD anchor, PointD direction)
		{
			InitializeImplementation();
			return impl.GetVisualCreator(edge, atSource, anchor, direction);
		}

        /// <summary>
        /// Creates an instance of a class that actually calculates the bounds of this arrow at the given edge / position.
        /// </summary>
        /// <param name="edge">The edge for which to create the arrow visualization.</param>
        /// <param name="atSource">Whether the arrow is attached to the edge source.</param>
        /// <param name="anchor">The geometric anchor of the edge at the source/target.</param>
        /// <param name="direction">The direction of the edge at the source/target.</param>
        /// <returns>An instance of a bounds provider.</returns>
		IBoundsProvider IArrowStyle.GetBoundsProvider(IEdge edge, bool atSource, PointD anchor, PointD direction)
		{
			InitializeImplementation();
			return impl.GetBoundsProvider(edge, atSource, anchor, direction);
		}

		#endregion

		#region Equality

		/// <summary>
		/// Compares two arrow instances.
		/// </summary>
		public bool Equals(Arrow other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Equality covers all five settings but not the frozen state, so a frozen arrow and an
			// unfrozen one can be equal.
			return Equals(other.brush, brush) && Equals(other.pen, pen) && other.scale.Equals(scale) && other.cropLength.Equals(cropLength) && Equals(other.type, type);
		}

		/// <summary>Determines whether the specified object is equal to the current object.</summary>
		/// <param name="obj">The object to compare with the current object. </param>
		/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
		/// <filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof(Arrow)) return false;
			return Equals((Arrow)obj);
		}

		/// <summary>Serves as a hash function for a particular type. </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			unchecked
			{
				// Mixes the same fields that Equals compares, using multiplier 397, so equal
				// arrows hash alike. Overflow wraps because of unchecked.
				int result = type.GetHashCode();
				result = (result * 397) ^ cropLength.GetHashCode();
				result = (result * 397) ^ scale.GetHashCode();
				result = (result * 397) ^ (pen != null ? pen.GetHashCode() : 0);
				result = (result * 397) ^ (brush != null ? brush.GetHashCode() : 0);
				return result;
			}
		}

        /// <summary>
        /// The copy shares pen and brush, starts writable, and builds its own implementation.
        /// </summary>
        object System.ICloneable.Clone()
        {
            var arrow = (Arrow) MemberwiseClone();
            arrow.impl = null;
            arrow.frozen = false;
            return arrow;
        }

		#endregion

		/// <summary>
		/// A readable string representation for this instance.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Arrow[Type: {0}]", type);
		}
	}
}
