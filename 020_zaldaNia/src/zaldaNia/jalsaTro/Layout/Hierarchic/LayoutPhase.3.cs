/*
 * Enumerates two layout phases: layering (1) and sequencing (2).
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum LayoutPhase:sbyte{
		Layering=1,
		Sequencing=2
	}
}
