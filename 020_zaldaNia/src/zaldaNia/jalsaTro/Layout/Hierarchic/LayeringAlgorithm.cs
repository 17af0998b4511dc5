/*
 * Six sbyte-backed layering algorithms, numbered 0 through 5.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayeringAlgorithm : sbyte
	{
		Pendulum,
		LinearSegments,
		Polyline,
		Tree,
		Simplex,
		MedianSimplex
	}
}
