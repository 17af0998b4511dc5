/*
 * Declares a calculator that produces bounds for a group node from the graph and a collection of
 * its children.
 */
using ns1=zaldaNia.jalsaTro.Algorithms;
using ns2=zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Grouping{
	public interface IGroupBoundsCalculator{

		ns2.qtbsrisfitt CalculateBounds(Graph2 graph,ns1.Node groupNode,ns1.lftiekqb children);
	}

}
