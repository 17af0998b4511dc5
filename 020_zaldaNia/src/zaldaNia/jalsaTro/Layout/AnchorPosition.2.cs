/*
 * Enumerates six anchor positions as sbyte values, from Center 0 to UpperLeft 5.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum AnchorPosition:sbyte{
		Center=0,
		Tail=1,
		Head=2,
		Left=3,
		Right=4,
		UpperLeft=5
	}

}
