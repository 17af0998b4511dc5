/*
 * Enumerates port side constraints; North, South, East and West use the distinct bits 1, 2, 4 and
 * 8.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum PortSideConstraint:sbyte{
		Any=0,
		North=1,
		South=2,
		East=4,
		West=8
	}

}
