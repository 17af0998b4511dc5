/*
 * Enumerates six layer assignment strategies as sbyte values 0–5.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum LayerAssignmentStrategy:sbyte{
		Pendulum=0,
		LinearSegments=1,
		Polyline=2,
		Tree=3,
		Simplex=4,
		MedianSimplex=5
	}

}
