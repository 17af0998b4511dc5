/*
 * Node geometry with read-only X, Y, Width and Height, which change only through SetLocation and
 * SetSize, so position and size are always updated in pairs.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface INodeLayout
	{
		double X { get; }

		double Y { get; }

		double Width { get; }

		double Height { get; }

		void SetLocation(double x, double y);

		void SetSize(double width, double height);
	}
}
