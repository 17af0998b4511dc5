using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Basic implementation of interface <see cref="IEdgeLayout"/>.
	/// </summary>
	/// <remarks>
	/// This implementation contains a list of bend points.
	/// </remarks>
	/// <seealso cref="LayoutGraphAdapter"/>
	public class EdgeLayoutData : IEdgeLayout
	{
		/// <summary>
		/// Holds only the bends; the source and target points are kept apart from this list.
		/// </summary>
		private ObjectList bends;
		private Point2D sourcePoint;
		private Point2D targetPoint;

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		/// <remarks>
		/// This instance does not contain any bend points initially.
		/// </remarks>
		public EdgeLayoutData() : base()
		{
			// Both end points start at the origin and the bend list is empty, so a new instance is
			// a straight edge from the origin to the origin.
			sourcePoint = Point2D.Origin;
			targetPoint = Point2D.Origin;
			bends = new ObjectList(5);
		}

		/// <summary>
		/// Creates a copy of the given original edge layout instance.
		/// </summary>
		/// <param name="layout">the original edge layout instance to copy.</param>
		public EdgeLayoutData(IEdgeLayout layout) : this()
		{
			// The bends are copied into a new list, so later changes to this path do not change
			// the list of the given layout.
			for (int i = 0; i < layout.GetPointCount(); i++) {
				bends.Add(layout.GetPoint(i));
			}
			sourcePoint = layout.SourcePoint;
			targetPoint = layout.TargetPoint;
		}

	  
		/// <summary>
		/// Gets or sets the source point of the edge.
		/// </summary>
		public virtual Point2D SourcePoint {
			get {
				return sourcePoint;
			}
			set {
				sourcePoint = value;
			}
		}
	  

		/// <summary>
		/// Gets or sets the target point of the edge.
		/// </summary>
		public virtual Point2D TargetPoint {
			get {
				return targetPoint;
			}
			set {
				targetPoint = value;
			}
		}

	  
		/// <summary>
		/// Gets the number of bend points of the path represented by <see cref="EdgeLayoutData"/>.
		/// </summary>
		public virtual int GetPointCount() {
			return bends.Count;
		}

		/// <summary>
		/// Gets an intermediate <see cref="Point2D"/> point of the underlying path.
		/// </summary>
		/// <param name="index">the 0-based index of the bend of which to return the point. It
		/// must be in the range of [0..<see cref="GetPointCount"/>-1].</param>
		/// <returns>an intermediate <see cref="Point2D"/> point </returns>
		public virtual Point2D GetPoint(int index) {
			// Valid indices are 0 to GetPointCount()-1.
			return (Point2D)bends.Get(index);
		}
	  


		/// <summary>
		/// Sets an intermediate <see cref="Point2D"/> point of the underlying path. 
		/// </summary>
		/// <param name="index">the point's 0-based index</param>
		/// <param name="x">the X-coordinate to set</param>
		/// <param name="y">the Y-coordinate to set</param>
		public virtual void SetPoint(int index, double x, double y) {
			// Replaces the point with a new Point2D instead of changing the old one, so points
			// handed out earlier keep their values.
			bends.Set(index, new Point2D(x, y));
		}

		/// <summary>
		/// Appends a <see cref="Point2D"/> point to the end of the list of intermediate 
		/// points for the underlying path. 
		/// </summary>
		/// <param name="x">the new intermediate <see cref="Point2D"/> point's X-coordinate</param>
		/// <param name="y">the new intermediate <see cref="Point2D"/> point's Y-coordinate</param>
		public virtual void AddPoint(double x, double y) {
			bends.Add(new Point2D(x, y));
		}

		/// <summary>
		/// Removes all intermediate points from the underlying path.
		/// </summary>
		public virtual void ClearPoints() {
			bends.Clear();
		}
	}
}
