/*
 * Layering method choices, numbered 0 to 5 from Pendulum to MedianSimplex.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayeringMethod: sbyte
	{
		Pendulum = 0,
		LinearSegments = 1,
		Polyline = 2,
		Tree = 3,
		Simplex = 4,
		MedianSimplex = 5
	}
}
