/*
 * Bqu6 extends gAOt and feeds it per-edge and per-node numbers, style flags and port data, all
 * read through layoutInfo. nj2t marks edges whose style slots hold 3 by calling g. When d() is
 * true, it also widens distances by 15, gives each marked style a copy with fixed routing kinds,
 * and records the original style. fj2L takes the 15s back off before the base pass, and b()
 * restores the recorded styles. Xj2I widens the base distance so it also covers label positions
 * near the edge's ports.
 */
namespace qAP9
{
	using System;
	using zaldaNia.Algorithms;

	internal class Bqu6 : gAOt
	{

		/// <summary>
		/// Set once by the constructor; Ajgf gives per-edge data and rjgw gives per-node data to
		/// every override.
		/// </summary>
		private pVhg layoutInfo;
		private clnT nodeInfoFactory;
		private Nq0S portAccessMapper;
		private KqGK labelMapper;
		private MqEo labelSettingsMapper;
		/// <summary>
		/// Maps each ula6 to the UlwE it held before nj2t swapped in a copy; b() writes those back
		/// and then sets this to null.
		/// </summary>
		private Vqa3 originalStyles;
		/// <summary>
		/// Assigned only in nj2t when d() is true; a() returns it and otherwise yields null.
		/// </summary>
		private NqCc lastMapping;

		internal Bqu6(LqyC i, pVhg j) : base(i)
		{
			layoutInfo = j;
		}

		/// <summary>
		/// Must be set before nj2t, which calls portAccessMapper without a null check.
		/// </summary>
		internal virtual void a(Nq0S sourcePortAccessMapper)
		{
			portAccessMapper = sourcePortAccessMapper;
		}

		/// <summary>
		/// Must be set before Xj2I runs, since labelMapper is dereferenced directly.
		/// </summary>
		internal virtual void a(KqGK labelLayout2LabelMapper)
		{
			labelMapper = labelLayout2LabelMapper;
		}

		/// <summary>
		/// Must be set before pi runs.
		/// </summary>
		internal virtual void a(MqEo edgeLabelLayoutSettings2EdgeMapper)
		{
			labelSettingsMapper = edgeLabelLayoutSettings2EdgeMapper;
		}

		internal virtual void a(clnT nodeInfoAndFactoryMixinFactory)
		{
			nodeInfoFactory = nodeInfoAndFactoryMixinFactory;
		}

		internal virtual NqCc a()
		{
			return lastMapping;
		}

		/// <summary>
		/// Returns the edge's bYHC value, raised to QY3K when a factory is set; for example, 5 and
		/// 10 give 10.
		/// </summary>
		protected override double pj2c(Edge e)
		{
			double r = layoutInfo.Ajgf(e).SjtE().bYHC();
			if (nodeInfoFactory != null)
			{
				r = Math.Max(r, nodeInfoFactory.QY3K());
			}
			return r;
		}

		/// <summary>
		/// Same rule for nodes, using GY3W as the floor.
		/// </summary>
		protected override double vj2d(rAp6 n)
		{
			double r = layoutInfo.rjgw(n).UjgD().bYHC();
			if (nodeInfoFactory != null)
			{
				r = Math.Max(r, nodeInfoFactory.GY3W());
			}
			return r;
		}

		protected override double fj2x(Edge e)
		{
			return 0;
		}

		protected override double Sj2g(Edge e)
		{
			return layoutInfo.Ajgf(e).Thickness;
		}

		protected override double cj25(Edge e)
		{
			return layoutInfo.Ajgf(e).SjtE().ljNy();
		}

		protected override double gj2o(Edge e)
		{
			return layoutInfo.Ajgf(e).SjtE().ajN4();
		}

		protected internal override void nj2t()
		{
			base.nj2t();
			portAccessMapper.b(uAOS);
			fqJR cw = uAOS.Cjbp();
			while (cw.vj5N())
			{
				Edge e = cw.SjnK;
				UlwE linkStyle = layoutInfo.Ajgf(e).SjtE().zj7c;
				int sourceNode = layoutInfo.rjgw(e.Source).JjgX(), targetNode = layoutInfo.rjgw(e.Target).JjgX();
				// Loops are tested first, on CYpx. An edge whose ends share a JjgX value,
				// including a loop not matched first, is tested on PYpk. Other edges pass if any
				// of HYpM, aYpB or XYp2 equals 3.
				if (e.gAy7() && IsFree((sbyte)linkStyle.CYpx()))
				{
					g(e);
				}
				else if (sourceNode == targetNode && IsFree((sbyte)linkStyle.PYpk()))
				{
					g(e);
				}
				else if (sourceNode != targetNode && (IsFree((sbyte)linkStyle.HYpM()) || IsFree((sbyte)linkStyle.aYpB()) || IsFree((sbyte)linkStyle.XYp2())))
				{
					g(e);
				}
				// The cursor advances outside the branches; moving it inside one would loop
				// forever on unmatched edges.
				cw.fj57();
			}
			if (this.d())
			{
				originalStyles = new Vqa3();
				fqJR edges = uAOS.Cjbp();
				while (edges.vj5N())
				{
					Edge e = edges.SjnK;
					ula6 ei = layoutInfo.Ajgf(e).SjtE();
					if (h(e))
					{
						UlwE edgeStyle = ei.zj7c;
						if (e.gAy7())
						{
							// For a loop, both distances grow by 15 plus the largest inset side of
							// its node; for example, 5 with insets up to 8 becomes 28.
							double loopSize = GetMaxInset(e.Source);
							ei.OjNS(ei.ljNy() + 15 + loopSize);
							ei.IjNQ(ei.ajN4() + 15 + loopSize);
						}
						else
						{
							// A Strong end gets 0. Otherwise a positive distance grows by 15 and
							// zero stays zero; for example, 4 becomes 19.
							if (edgeStyle.Fj7E() == hqQR.Strong)
							{
								ei.OjNS(0);
							}
							else
							{
								ei.OjNS(ei.ljNy() > 0 ? ei.ljNy() + 15 : 0);
							}
							if (edgeStyle.Tj72() == hqQR.Strong)
							{
								ei.IjNQ(0);
							}
							else
							{
								ei.IjNQ(ei.ajN4() > 0 ? ei.ajN4() + 15 : 0);
							}
						}
						ei.aYHr(ei.bYHC() + 15);
						// Only the first encounter of a shared ula6 is recorded, so the map keeps
						// the true original and not the copy.
						if (!originalStyles.c(ei))
						{
							// Work on a YjbH copy, so the original stays intact for b() to
							// restore.
							UlwE segmentEdgeStyle = edgeStyle.YjbH();
							ei.zj7c = segmentEdgeStyle;
							originalStyles.a(ei, edgeStyle);
							if (IsFree((sbyte)edgeStyle.CYpx()))
							{
								segmentEdgeStyle.VYpg(alDJ.Orthogonal);
							}
							if (IsFree((sbyte)edgeStyle.HYpM()))
							{
								segmentEdgeStyle.MYpN(alDJ.Polyline);
							}
							if (IsFree((sbyte)edgeStyle.PYpk()))
							{
								segmentEdgeStyle.kYpc(alDJ.Orthogonal);
							}
							if (IsFree((sbyte)edgeStyle.XYp2()))
							{
								segmentEdgeStyle.CYpb(alDJ.Straight);
							}
							if (IsFree((sbyte)edgeStyle.aYpB()))
							{
								segmentEdgeStyle.sYpE(alDJ.Orthogonal);
							}
						}
					}
					edges.fj57();
				}
				// Raises GY3W by 15; b() lowers it by 15, so each b() call must pair with one such
				// nj2t.
				if (nodeInfoFactory != null)
				{
					nodeInfoFactory.mY3X(nodeInfoFactory.GY3W() + 15);
				}
				// Each child of the root that is an lqpO.Aqpv gets its second and fourth inset
				// components raised by 15, for example (0,2,0,4) becoming (0,17,0,19).
				wqYi grouping = (wqYi)uAOS.ijb7(Rl8D.IlIj).Get(uAOS);
				if (grouping != null && grouping.t())
				{
					Cqsf root = grouping.e();
					if (root != null)
					{
						for (gqJh nc = root.iqsw(); nc.vj5N(); nc.fj57())
						{
							object nodeInfo = layoutInfo.rjgw(nc.qjnJ);
							if (nodeInfo is lqpO.Aqpv)
							{
								lqpO.Aqpv groupInfo = (lqpO.Aqpv)nodeInfo;
								Wlql insets = groupInfo.p();
								groupInfo.a(Wlql.Create(insets.ilqY, insets.plqu + 15, insets.Mlq3, insets.ilqO + 15));
							}
						}
					}
				}
				lastMapping = uhOT.chOk();
			}
			// Runs whether or not d() was true.
			portAccessMapper.a(uAOS, false);
		}

		/// <summary>
		/// Returns the largest of the node's four inset sides; for example, 2, 6, 3 and 1 give 6.
		/// </summary>
		private double GetMaxInset(rAp6 node)
		{
			Wlql r = Wlql.xlqR(uAOS, node);
			return Math.Max(r.Mlq3, Math.Max(r.ilqY, Math.Max(r.ilqO, r.plqu)));
		}

		/// <summary>
		/// Expects nj2t to have run with d() true, because it iterates originalStyles.
		/// </summary>
		internal virtual void b()
		{
			if (this.d())
			{
				for (IIterator pos = originalStyles.c(); pos.HasNext(); )
				{
					ula6 si = (ula6)((YqwA)pos.Next()).rz();
					si.zj7c = (UlwE)originalStyles.b(si);
				}
				if (nodeInfoFactory != null)
				{
					nodeInfoFactory.mY3X(nodeInfoFactory.GY3W() - 15);
				}
				originalStyles = null;
			}
		}

		/// <summary>
		/// For each edge where h is true, bYHC drops by 15, and each distance drops by 15 if it is
		/// positive or else becomes 0; for example, 19 becomes 4. Those edges then go to a(...)
		/// before the base pass.
		/// </summary>
		public override void fj2L()
		{
			if (this.d())
			{
				Phhn selfLoopHints = new Phhn();
				fqJR cw = uAOS.Cjbp();
				while (cw.vj5N())
				{
					Edge e = cw.SjnK;
					if (h(e))
					{
						ula6 si = layoutInfo.Ajgf(e).SjtE();
						si.aYHr(si.bYHC() - 15);
						if (si.ljNy() > 0)
						{
							si.OjNS(si.ljNy() - 15);
						}
						else
						{
							si.OjNS(0);
						}
						if (si.ajN4() > 0)
						{
							si.IjNQ(si.ajN4() - 15);
						}
						else
						{
							si.IjNQ(0);
						}
						selfLoopHints.Add(e);
					}
					cw.fj57();
				}
				this.a(selfLoopHints, null, null);
			}
			base.fj2L();
		}

		protected override object Wj2a(Edge e, IDataProvider r, bool source)
		{
			EqhX si = layoutInfo.Ajgf(e);
			return source ? si.Gjtb() : si.Pjti();
		}

		protected override object wj2D(Edge e, IDataProvider r, bool source)
		{
			EqhX si = layoutInfo.Ajgf(e);
			return source ? si.vjte() : si.Fjt2();
		}

		/// <summary>
		/// Only exactly 3 counts; callers cast style slot values to sbyte first.
		/// </summary>
		private static bool IsFree(sbyte i)
		{
			return i == 3;
		}

		protected override bool co(Edge e)
		{
			return layoutInfo.Ajgf(e).SjtE().zj7c.Wj7u();
		}

		protected override sbyte Kj2X(Edge e, bool source)
		{
			UlwE si = layoutInfo.Ajgf(e).SjtE().zj7c;
			return source ? (sbyte)si.Fj7E() : (sbyte)si.Tj72();
		}

		protected override bool Uj2J(Edge e, bool source)
		{
			return layoutInfo.Ajgf(e).SjtE().zj7c.Aj7O();
		}

		protected override double Gj2K(Edge e)
		{
			return layoutInfo.Ajgf(e).SjtE().zj7c.wj7m();
		}

		/// <summary>
		/// The labels checked belong to the opposite end: Source when targetPort is true. The
		/// result is the largest of the base distance and p's offset to each label line. For
		/// example, ppp.X 100, m 5, f 20 and p.X 110 give a line at 125 and an offset of 15.
		/// </summary>
		protected override double Xj2I(Edge e, fhpl p, fhpl otherPoint, bool targetPort)
		{
			double d = base.Xj2I(e, p, otherPoint, targetPort);
			rAp6 node = targetPort ? e.Source : e.Target;
			Lqf3 pi = labelMapper.c(node);
			if (pi != null)
			{
				for (IIterator pos = pi.ri(); pos.HasNext(); )
				{
					dqFO pd = (dqFO)pos.Next();
					if (IsAtPort(e, pd, targetPort))
					{
						fhpl ppp = uAOS.JjK9(pd.e());
						// j() selects the side: 1 and 3 measure along X, 2 and 0 along Y; only 1
						// and 2 add the f or i extent.
						if (pd.j() == 1)
						{
							double dx = ppp.X + (pd.m() + pd.f());
							d = Math.Max(d, Math.Abs(p.X - dx));
						}
						else if (pd.j() == 3)
						{
							double dx = ppp.X + (pd.m());
							d = Math.Max(d, Math.Abs(p.X - dx));
						}
						else if (pd.j() == 2)
						{
							double dy = ppp.Y + (pd.n() + pd.i());
							d = Math.Max(d, Math.Abs(p.Y - dy));
						}
						else if (pd.j() == 0)
						{
							double dy = ppp.Y + (pd.n());
							d = Math.Max(d, Math.Abs(p.Y - dy));
						}
					}
				}
			}
			Lqf3 si = labelMapper.a(node);
			// With no entries, or when rr() is true, the base-and-port result stands.
			if (si == null || si.rr())
			{
				return d;
			}
			for (IIterator pos = si.ri(); pos.HasNext(); )
			{
				IqGv sd = (IqGv)pos.Next();
				if (IsAssociated(e, sd))
				{
					double dy;
					// The sign of the half extent comes from sd.b().b(); for example, EjKF 50, f
					// 10, g 8 with true gives 56.
					if (sd.b().b())
					{
						dy = uAOS.EjKF(node) + sd.f() - sd.g() * 0.5;
					}
					else
					{
						dy = uAOS.EjKF(node) + sd.f() + sd.g() * 0.5;
					}
					d = Math.Max(d, Math.Abs(p.Y - dy));
				}
			}
			return d;
		}

		/// <summary>
		/// An entry matches if c() is this edge, or if aA1q maps the edge to an array holding
		/// sd.e(), compared by reference.
		/// </summary>
		private bool IsAssociated(Edge e, IqGv sid)
		{
			if (sid.c() == e)
			{
				return true;
			}
			else if (aA1q != null)
			{
				YlAN[] edges = (YlAN[])aA1q.Get(e);
				if (edges != null)
				{
					for (int k = 0; k < edges.Length; k++)
					{
						if (edges[k] == sid.e())
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private bool IsAtPort(Edge e, dqFO d, bool targetPort)
		{
			fhpl sp = targetPort ? uAOS.Fja2(e) : uAOS.Wjab(e);
			// The point counts as at the port within 1E-05.
			return d.o().XhpR(sp) < 1E-05;
		}

		protected override double[] ph()
		{
			// Used only when CA1R is null and a TlIq provider is registered; the two values come
			// from bounds over all nodes and edges.
			if (CA1R == null && uAOS.ijb7(Rl8D.TlIq) != null)
			{
				DqDb bounds = VlAI.tlVm(uAOS, uAOS.Vjbm(), uAOS.Cjbp(), true, true, true);
				return new double[] { bounds.ojsB(), bounds.sjsb() };
			}
			return base.ph();
		}

		/// <summary>
		/// Returns rowCount+1 boundaries: each row's start, then the last start plus its SY9Q. For
		/// example, rows at 0 with size 30 and at 30 with size 40 give [0, 30, 70]; zero rows give
		/// a single 0.
		/// </summary>
		protected override double[] pi()
		{
			int rowCount = labelSettingsMapper.b();
			double[] legalRowCoords = new double[rowCount + 1];
			for (int i = 0; i < rowCount; i++)
			{
				NlyK rowData = labelSettingsMapper.a(i);
				legalRowCoords[i] = rowData.rY9y();
				if (i == rowCount - 1)
				{
					legalRowCoords[i + 1] = rowData.rY9y() + rowData.SY9Q();
				}
			}
			return legalRowCoords;
		}

	}
}
