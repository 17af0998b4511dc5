/*
 * The phases an undoable phase runner can run; no member is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public enum LayoutPhase : sbyte {
		Layering = 1,
		Sequencing = 2
	}
}
