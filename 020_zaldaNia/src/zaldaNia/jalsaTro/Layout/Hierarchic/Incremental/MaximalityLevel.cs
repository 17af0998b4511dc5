/*
 * Two int-backed levels; None holds zero and is therefore the default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public enum MaximalityLevel {
		None = 0,
		Maximal = 1
	}
}
