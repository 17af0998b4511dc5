/*
 * Int-backed, from North 0 to West 3, matching the non-negative ConnectorDirection values.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
	public enum CompassDirection {
		North = 0,
		East = 1,
		South = 2,
		West = 3
	}
}
