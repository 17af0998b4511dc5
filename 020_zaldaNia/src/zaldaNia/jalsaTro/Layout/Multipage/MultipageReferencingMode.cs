/*
 * Three sbyte-backed modes, numbered 0 to 2; Ignore holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage {
	public enum MultipageReferencingMode : sbyte {
		Ignore = 0,
		OriginalNodesOnly = 1,
		AllNodes = 2
	}
}
