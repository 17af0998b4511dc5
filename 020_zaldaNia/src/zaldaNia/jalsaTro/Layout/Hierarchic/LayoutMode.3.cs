/*
 * Enumerates two layout modes: incremental and from scratch.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum LayoutMode:sbyte{
		Incremental=0,
		FromScratch=1
	}
}
