using ns1=zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout{
	/// <summary>
	/// Declares a calculator that turns a node layout, two offsets and dx/dy values into a port
	/// point.
	/// </summary>
	public interface IPortPointCalculator{

		ns1.PointD CalculatePoint(INodeLayout nl,double xOffset,double yOffset,double dx,double dy);
	}

}
