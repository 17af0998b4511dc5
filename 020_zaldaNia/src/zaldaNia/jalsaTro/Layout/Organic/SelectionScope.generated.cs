/*
 * Lists selection scopes with explicit sbyte values 0 to 2; All is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum SelectionScope : sbyte
	{
		All = 0,
		MainlySelection = 1,
		OnlySelection = 2
	}
}
