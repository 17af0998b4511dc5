/*
 * Three selection modes as sbyte values 0 to 2.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum SelectionMode : sbyte {
		All = 0,
		MainlySelection = 1,
		OnlySelection = 2
	}
}
