/*
 * Enumerates group edge styles as sbyte values 0, 3 and 4.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping{
	public enum GroupEdgeStyle:sbyte{

		Adopt=0,
		Orthogonal=3,
		Straightline=4
	}

}
