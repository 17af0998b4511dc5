/*
 * Handle to one placement constraint, with an integer Priority that can be read and changed.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPlaceNodeConstraint
	{
		int Priority { get; set; }
	}
}
