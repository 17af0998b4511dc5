/*
 * Three sbyte-backed scopes, numbered 0 to 2; All holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
	public enum SelectionScope : sbyte {
		All = 0,
		MainlySelection = 1,
		OnlySelection = 2
	}
}
