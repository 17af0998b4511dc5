/*
 * Choices of arrangement algorithm for hierarchic layout; Pendulum is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public enum ArrangementAlgorithm : sbyte {
		Pendulum = 0,
		LinearSegments = 1,
		Polyline = 2,
		Tree = 3,
		Simplex = 4,
		MedianSimplex = 5
	}
}
