/*
 * The values 18, 66 and 34 match the top, center and bottom aligned insertion modes.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public enum NodeAlignment : sbyte {
		Top = 18,
		Center = 66,
		Bottom = 34
	}
}
