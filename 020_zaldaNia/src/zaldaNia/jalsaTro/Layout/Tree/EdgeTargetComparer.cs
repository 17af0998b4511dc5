/*
 * Orders edges by the horizontal center of their target nodes, read from the layout graph that
 * owns the first edge's target.
 */
using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public class EdgeTargetComparer : IComparer, IStableComparer
	{
		public virtual int Compare(object a, object b) {
			zaldaNia.jalsaTro.Algorithms.Node target = ((zaldaNia.jalsaTro.Algorithms.Edge)a).Target;
			zaldaNia.jalsaTro.Algorithms.Node other = ((zaldaNia.jalsaTro.Algorithms.Edge)b).Target;
			LayoutGraph graph = (LayoutGraph)target.Graph;
			// The center difference is scaled by 100 before rounding, so targets centered at 10.0
			// and 12.5 give -250, placing the first edge earlier.
			return zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(100.0 * (graph.GetCenterX(target) - graph.GetCenterX(other))));
		}
	}
}
