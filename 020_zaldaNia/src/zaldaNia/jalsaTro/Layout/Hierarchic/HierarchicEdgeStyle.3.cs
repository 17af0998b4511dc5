/*
 * Enumerates two hierarchic edge styles: polyline and orthogonal.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum HierarchicEdgeStyle:sbyte{
		Polyline=0,
		Orthogonal=1
	}

}
