/*
 * Layering is 1 and Sequencing is 2; zero has no name.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayoutPhase : sbyte
	{
		Layering = 1,
		Sequencing
	}
}
