/*
 * Declares an edge's geometry: an indexed list of bend points with set, add and clear, plus
 * settable source and target points.
 */
using ns1=zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout{
	public interface IEdgeLayout{
		int GetPointCount();
		ns1.PointD GetPoint(int index);
		void SetPoint(int index,double x,double y);
		void AddPoint(double x,double y);
		void ClearPoints();
		ns1.PointD SourcePoint{get;set;}
		ns1.PointD TargetPoint{get;set;}

	}

}
