/*
 * Module context that lays its nodes in a row using RowLayouter with the given spacing, then turns
 * the result. gjWD records RVCK's center before the base step. If LVCC is set, OjWn finds the
 * outer end of the first and last LVCC edges and measures the angle between the inner-end
 * direction and the outer-end direction. When both edges share one outer node, the recorded root
 * center is used as the second point instead. That angle is then applied about origin through
 * vVLB.
 */
using System;

namespace qAP9
{
	internal class PolylineSingleLayoutModuleContext : RVCM
	{
		private readonly double spacing;

		private fhpl rootCenter;

		internal PolylineSingleLayoutModuleContext(Cqsf nodes, LqyC graph, double spacing, bool flag) : base(nodes, graph)
		{
			this.spacing = spacing;
			this.SVCx = flag;
		}

		internal override IVCf CjWs()
		{
			return new RowLayouter
			{
				Spacing = this.spacing
			};
		}

		public override void gjWD(chOO hider)
		{
			// Recorded before the base step, so OjWn has a root center for the case where both
			// boundary edges meet the same outer node.
			this.rootCenter = this.GVCk.JjK9(this.RVCK);
			base.gjWD(hider);
		}

		protected override void OjWn(chOO hider, fhpl origin)
		{
			if (this.LVCC == null)
			{
				return;
			}
			oqwb nodeSet = new oqwb(this.AVC7);
			zaldaNia.Algorithms.Edge firstEdge = this.LVCC.Vhha();
			// The outer end is whichever endpoint is not among AVC7.
			rAp6 firstOuter = nodeSet.Contains(firstEdge.Source) ? firstEdge.Target : firstEdge.Source;
			zaldaNia.Algorithms.Edge lastEdge = this.LVCC.RhhD();
			rAp6 lastOuter = nodeSet.Contains(lastEdge.Source) ? lastEdge.Target : lastEdge.Source;
			bool sameNode = firstOuter == lastOuter;
			fhpl firstOuterCenter = this.GVCk.JjK9(firstOuter);
			fhpl lastOuterCenter = this.GVCk.JjK9(lastOuter);
			fhpl firstInnerCenter = this.GVCk.JjK9(firstEdge.jAye(firstOuter));
			fhpl lastInnerCenter = this.GVCk.JjK9(lastEdge.jAye(lastOuter));
			fhpl target = sameNode ? this.rootCenter : lastOuterCenter;
			nhpx outerDirection = GenTreeUtils.ToDirection(firstOuterCenter, target);
			nhpx innerDirection = GenTreeUtils.ToDirection(firstInnerCenter, sameNode ? this.rootCenter : lastInnerCenter);
			// Angle between the inner-end direction and the outer-end direction; a zero-length
			// direction falls back to DefaultDirection inside ToDirection.
			double angle = nhpx.Angle(innerDirection, outerDirection);
			vVLB rotation = new vVLB();
			rotation.a(angle);
			rotation.a(origin);
			rotation.b(this);
		}
	}
}
