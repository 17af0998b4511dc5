/*
 * Enumerates two edge routing styles as sbyte values: orthogonal and rounded.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum EdgeRoutingStyle:sbyte{
		Orthogonal=0,
		Rounded=1
	}

}
