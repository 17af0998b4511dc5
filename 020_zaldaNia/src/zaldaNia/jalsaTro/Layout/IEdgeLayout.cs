namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Bend points are indexed from 0 to GetPointCount() - 1.
	/// </summary>
	public interface IEdgeLayout {
		int GetPointCount();
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GetPoint(int index);
		void SetPoint(int index, double x, double y);
		void AddPoint(double x, double y);
		void ClearPoints();
		/// <summary>
		/// Endpoints are kept separately from the bend list.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D SourcePoint { get; set; }
		zaldaNia.jalsaTro.Algorithms.Geometry.Point2D TargetPoint { get; set; }
	}
}
