namespace zaldaNia.jalsaTro.Algorithms.Geometry {
	/// <summary>
	/// Extends ICursor with a read-only property that returns the current LineSegment.
	/// </summary>
	public interface ILineSegmentCursor : ICursor {
		LineSegment LineSegment {get;}
	}
}
