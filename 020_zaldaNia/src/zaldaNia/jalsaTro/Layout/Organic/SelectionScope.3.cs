/*
 * Three sbyte scopes, from All at 0 to OnlySelection at 2.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum SelectionScope : sbyte
	{
		All = 0,
		MainlySelection = 1,
		OnlySelection = 2,
	}
}
