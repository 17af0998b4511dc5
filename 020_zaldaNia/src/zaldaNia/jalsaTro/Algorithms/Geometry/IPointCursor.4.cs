/*
 * Declares a cursor whose current element is exposed as a PointD.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry{
	public interface IPointCursor:ICursor{
		PointD Point{get;}

	}

}
