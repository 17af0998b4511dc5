namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Bend points are indexed from 0 to PointCount() - 1.
	/// </summary>
	public interface IEdgeLayout {
		int PointCount();
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint GetPoint(int index);
		void SetPoint(int index, double x, double y);
		void AddPoint(double x, double y);
		void ClearPoints();
		/// <summary>
		/// Endpoints are kept separately from the bend list.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint SourcePoint { get; set; }
		zaldaNia.jalsaTro.Algorithms.Geometry.YPoint TargetPoint { get; set; }
	}
}
