using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// Where one component of the partial layouter may go: the area its bounds must stay in (null: anywhere), the
	/// rectangles it must not overlap besides the placed nodes, and whether its parent group may grow to take it.
	/// Written from its callers (PartialLayouter.CreatePlacement fills it, the placers and the arranger read it).
	/// </summary>
	public class ComponentPlacement
	{
		private RectangleD area;
		private bool allowGroupResizing;
		private readonly ObjectList obstacles = new ObjectList();

		public virtual RectangleD Area
		{
			get { return area; }
			set { area = value; }
		}

		public virtual bool AllowGroupResizing
		{
			get { return allowGroupResizing; }
			set { allowGroupResizing = value; }
		}

		/// <summary>The <see cref="RectangleD"/>s the component must not overlap.</summary>
		public virtual ObjectList Obstacles
		{
			get { return obstacles; }
		}
	}
}
