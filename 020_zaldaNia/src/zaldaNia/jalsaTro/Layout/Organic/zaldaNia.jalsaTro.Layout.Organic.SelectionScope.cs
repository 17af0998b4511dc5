/*
 * Three sbyte-backed scopes, from All at 0 to OnlySelection at 2.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum SelectionScope : sbyte
	{
		All,
		MainlySelection,
		OnlySelection
	}
}
