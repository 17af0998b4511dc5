/*
 * Heuristics for hierarchic sequencing; Barycenter is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public enum SequencingMethod : sbyte {
		Barycenter = 0,
		Median = 1
	}
}
