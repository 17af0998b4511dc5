/*
 * Two sbyte-backed options; Compact holds zero and is therefore the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum LayoutSymmetry : sbyte {
		Compact = 0,
		Symmetric = 1
	}
}
