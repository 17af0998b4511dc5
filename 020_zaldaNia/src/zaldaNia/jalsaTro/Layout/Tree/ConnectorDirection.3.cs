/*
 * Compass values 0 to 3, plus Any at -1 and None at -2; North is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum ConnectorDirection : sbyte {
		None = -2,
		Any = -1,
		North = 0,
		East = 1,
		South = 2,
		West = 3
	}
}
