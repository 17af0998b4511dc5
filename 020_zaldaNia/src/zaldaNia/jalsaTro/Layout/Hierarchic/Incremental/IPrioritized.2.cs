/*
 * An object with a settable integer priority.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPrioritized
	{
		int Priority
		{ get; set; }
	}
}
