/*
 * Signed alignment codes: default(VerticalAlignment) is Center, and Top and Bottom differ only in
 * sign.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy {
	public enum VerticalAlignment {
		Top = -1,
		Center = 0,
		Bottom = 1
	}
}
