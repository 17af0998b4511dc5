/*
 * A mutable rectangle given by its top-left X and Y plus width and height, all zero by default.
 * The copying constructor reads the four values of another layout once and keeps no link to it.
 */
namespace zaldaNia.jalsaTro.Layout
{
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;

	using zaldaNia.jalsaTro.Util;
	using System.Collections.Generic;
	using IEnumerable = System.Collections.IEnumerable;
	using IDictionary = System.Collections.IDictionary;
	using IEnumerator = System.Collections.IEnumerator;
	using IDictionaryEnumerator = System.Collections.IDictionaryEnumerator;

	public class NodeLayout : INodeLayout
	{
		public NodeLayout()
		{
		}

		public NodeLayout(INodeLayout layout) : this(layout.X, layout.Y, layout.Width, layout.Height)
		{
		}

		public NodeLayout(double x, double y, double width, double height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public NodeLayout(Point2D location, Dimension2D size) : this(location.XValue, location.YValue, size.WidthValue, size.HeightValue)
		{
		}

		public virtual void SetLocation(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Uses the current size, so set the size first. With width 10 and height 4, SetCenter(50,
		/// 20) gives x 45 and y 18. A later SetSize keeps the corner and moves the center.
		/// </summary>
		public virtual void SetCenter(double x, double y)
		{
			this.x = x - this.width / 2.0;
			this.y = y - this.height / 2.0;
		}

		public virtual void SetSize(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		public virtual double Height
		{
			get
			{
				return height;
			}
		}

		public virtual double Width
		{
			get
			{
				return width;
			}
		}

		public virtual double X
		{
			get
			{
				return x;
			}
		}

		public virtual double Y
		{
			get
			{
				return y;
			}
		}

		private double x = 0;
		private double y = 0;
		private double width = 0;
		private double height = 0;
	}
}
