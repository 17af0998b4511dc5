/*
 * Exposes one integer Priority that can be both read and written.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPrioritized
	{
		int Priority
		{
			get;
			set;
		}
	}
}
