/*
 * Three scopes, with All at 0, MainlySelection at 1 and OnlySelection at 2.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum OrganicSelectionScope : sbyte
	{
		All,
		MainlySelection,
		OnlySelection
	}
}
