/*
 * Chooses whether hierarchic layout runs incrementally or from scratch; Incremental is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public enum LayoutMode : sbyte {
		Incremental = 0,
		FromScratch = 1
	}
}
