namespace zaldaNia.jalsaTro.Algorithms.Geometry {
	/// <summary>
	/// Extends ICursor with a read-only property that returns the current YPoint.
	/// </summary>
	public interface IPointCursor : ICursor {
		YPoint Point {get;}
	}
}
