/*
 * Module context that lays its nodes in a row along a connector edge and keeps RVCK tied to that
 * edge's midpoint. sjWt collects the module nodes' edges in hiddenEdges. ConnectorLayouter creates
 * the connector between DVCe and DVC2 during layout, and PjWa calls xY6i on hiddenEdges and passes
 * the connector to kjbl. GjWC hands RVCK to the hider and, when an XqXT map was given, stores a
 * length for the connector. EjWI saves RVCK's offset from the connector midpoint, and tjWf puts
 * RVCK back at the midpoint plus that offset. OjWn rotates the module to the connector's
 * direction.
 */
using System;

namespace qAP9
{
	internal class SingleLayoutModuleContext : JVCv
	{
		private readonly chOO hiddenEdges;

		private readonly XqXT edgeLengths;

		private zaldaNia.Algorithms.Edge connector;

		private double offsetX;

		private double offsetY;

		private double spacing;

		internal SingleLayoutModuleContext(rAp6 root, rAp6 parent, Cqsf nodes, LqyC graph, wl5v layout, XqXT edgeLengths) : base(root, parent, nodes, graph, layout)
		{
			this.edgeLengths = edgeLengths;
			this.spacing = layout.ojcJ();
			this.hiddenEdges = new chOO(graph);
		}

		public override void GjWC(chOO hider)
		{
			// Covers every edge of AVC7's nodes, not only edges inside the module.
			double edgeDistance = GenTreeUtils.GetMaxEdgeDistance(this.AVCE, this.GVCk, this.AVC7, false);
			base.GjWC(hider);
			hider.xjbP(this.RVCK);
			if (this.edgeLengths != null)
			{
				// E.g. Cjap 20, minimum distance 10 and edge distance 15 give a connector length
				// of 20 + 2 × 15 = 50.
				this.edgeLengths.SetDouble(this.connector, this.GVCk.Cjap(this.RVCK) + 2.0 * Math.Max(GenTreeUtils.GetMinimumDistance(this.AVCE), edgeDistance));
			}
		}

		internal override IVCf CjWs()
		{
			SingleLayoutModuleContext.ConnectorLayouter layouter = new SingleLayoutModuleContext.ConnectorLayouter(this);
			layouter.Spacing = this.spacing;
			layouter.a(IVCf.a(this));
			return layouter;
		}

		public override void PjWa()
		{
			this.hiddenEdges.xY6i();
			this.GVCk.kjbl(this.connector);
		}

		public override void sjWt()
		{
			gqJh nc = this.AVC7.iqsw();
			while (nc.vj5N())
			{
				this.hiddenEdges.xjbP(nc.qjnJ.QApv());
				nc.fj57();
			}
		}

		public override void tjWf(chOO hider)
		{
			hider.gY6x(this.RVCK, true);
			fhpl midpoint = SingleLayoutModuleContext.GetEdgeMidpoint(this.GVCk, this.connector);
			this.GVCk.djKu(this.RVCK, midpoint.X + this.offsetX, midpoint.Y + this.offsetY);
		}

		public override void gjWD(chOO hider)
		{
			base.gjWD(hider);
			gqJh nc = this.AVC7.iqsw();
			while (nc.vj5N())
			{
				fqJR ec = nc.qjnJ.QApv();
				while (ec.vj5N())
				{
					VlAI.KlVH(this.GVCk, ec.SjnK, true);
					ec.fj57();
				}
				nc.fj57();
			}
			if (this.GVCd)
			{
				// Bends are placed only when GVCd is set, once for bVCb and once for LVCi.
				this.PlaceGroupBends(this.bVCb);
				this.PlaceGroupBends(this.LVCi);
			}
		}

		private void PlaceGroupBends(System.Collections.Generic.IList<object> groups)
		{
			IIterator cursor = mqf8.c<object>(groups);
			while (cursor.HasNext())
			{
				sVrS group = (sVrS)cursor.Next();
				// Groups with the wVCN id get no shared bend.
				if (!RVCM.wVCN.Equals(group.a()))
				{
					fhpl center = GenTreeUtils.GetCenter(group.d(), this.GVCk);
					// The bend is built from the vector between group.b()'s center and the
					// members' average center, after EjfS(0.33), added to that center.
					nhpx direction = new nhpx(this.GVCk.JjK9(group.b()), center);
					direction.EjfS(0.33);
					fhpl bend = nhpx.Add(center, direction);
					fqJR ec = group.c();
					while (ec.vj5N())
					{
						this.GVCk.Pj2h(ec.SjnK).ojeF(bend.X, bend.Y);
						ec.fj57();
					}
				}
			}
		}

		public override void rjW8(chOO hider)
		{
			// Acts only when both connector ends pass SjbO; RVCK is then given to gY6x and set on
			// the midpoint.
			if (this.GVCk.SjbO(this.connector.Source) && this.GVCk.SjbO(this.connector.Target))
			{
				hider.gY6x(this.RVCK, true);
				this.GVCk.djKu(this.RVCK, SingleLayoutModuleContext.GetEdgeMidpoint(this.GVCk, this.connector));
			}
		}

		public override void EjWI(chOO hider)
		{
			if (this.GVCk.SjbO(this.connector.Source) && this.GVCk.SjbO(this.connector.Target))
			{
				fhpl center = this.GVCk.JjK9(this.RVCK);
				fhpl midpoint = SingleLayoutModuleContext.GetEdgeMidpoint(this.GVCk, this.connector);
				// tjWf reuses this offset, so RVCK keeps the same position relative to the
				// midpoint after the ends move.
				this.offsetX = center.X - midpoint.X;
				this.offsetY = center.Y - midpoint.Y;
				hider.xjbP(this.RVCK);
			}
		}

		protected override void OjWn(chOO hider, fhpl origin)
		{
			// The angle is measured from (1, 0) to the connector direction; coinciding ends fall
			// back to DefaultDirection.
			nhpx direction = nhpx.whpo(GenTreeUtils.ToDirection(this.GVCk.ajbS(this.connector), this.GVCk.wjaN(this.connector)));
			double angle = nhpx.Angle(new nhpx(1, 0), direction);
			vVLB rotation = new vVLB();
			rotation.a(angle);
			rotation.a(origin);
			rotation.b(this);
		}

		private static fhpl GetEdgeMidpoint(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			fhpl source = graph.ajbS(edge);
			fhpl target = graph.wjaN(edge);
			double x = source.X;
			double x2 = target.X;
			double y = source.Y;
			double y2 = target.Y;
			double length = Math.Sqrt((x - x2) * (x - x2) + (y - y2) * (y - y2));
			// Coinciding ends return the source point instead of dividing by zero. Otherwise the
			// formula gives the plain average: (0, 0) and (6, 8) give (3, 4).
			if (length == 0.0)
			{
				return new fhpl(x, y);
			}
			double halfLength = length / 2.0;
			double x3 = x + halfLength * (x2 - x) / length;
			double y3 = y + halfLength * (y2 - y) / length;
			return new fhpl(x3, y3);
		}

		private sealed class ConnectorLayouter : RowLayouter
		{
			private readonly SingleLayoutModuleContext context;

			public ConnectorLayouter(SingleLayoutModuleContext context)
			{
				this.context = context;
			}

			internal override void vjWy(RVCM module, LqyC graph, LqyC original)
			{
				// Creates the connector from DVCe to DVC2 during layout without calling base.vjWy;
				// PjWa later passes it to kjbl.
				this.context.connector = graph.fjbV(this.context.DVCe, this.context.DVC2);
			}
		}
	}
}
