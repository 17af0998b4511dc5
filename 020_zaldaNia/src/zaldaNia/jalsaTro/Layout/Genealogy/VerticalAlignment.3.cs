/*
 * Enumerates vertical alignments as -1 (Top), 0 (Center) and 1 (Bottom).
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy{
	public enum VerticalAlignment{
		Top=-1,
		Center=0,
		Bottom=1
	}

}
