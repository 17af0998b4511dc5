/*
 * Runs a multi-phase layout over a LqyC graph. It builds or reuses an XV3n structure and lets up
 * to four optional stages (m_structureStage, m_labelStage, m_groupStage, m_finalStage) work on it.
 * It then runs gVid, qVi5, KVix and gVig in turn on an mV0i built over that structure. Between
 * those phases it can add chain edges that join straight edge runs around nodes, rewrite
 * one-character edge labels into three-character ones, and raise edge lengths to fit neighbouring
 * nodes. Optional time budgets derived from m_maximumDuration are split among gVid, KVix, gVig and
 * the final stage.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms;
using qAP9.iBld;
namespace qAP9
{
	/// <summary>
	/// Every property method is virtual, but Yji9 reads some backing fields directly and others
	/// through h(), l(), j() and f(), so overriding one of those methods changes only the calls
	/// made through it.
	/// </summary>
	internal class UVi2 : bAT6
	{
		/// <summary>
		/// Structure that Yji9 uses in place of a new XV3n built from the graph, but only when kVii
		/// is true.
		/// </summary>
		protected XV3n wVib;
		/// <summary>
		/// When true, Yji9 reuses wVib and skips the stage preparation, the cleanup and the gVid
		/// steps; at the end it calls layoutGraph.GjMK instead of gVid.qj5B.
		/// </summary>
		protected bool kVii;
		/// <summary>
		/// Backing field of h(); it gates most of the iVio calls in Yji9, so iVio has to be set
		/// whenever it is true.
		/// </summary>
		protected bool pViN;
		protected bool JVi7;
		private bool m_chainEdges;
		/// <summary>
		/// Integer unit passed to OViW, qVi5, gVig, iVio and the router; the edge-length loop in
		/// Yji9 divides by it, so it has to be non-zero there.
		/// </summary>
		protected int IVic;
		protected xVYl gVid;
		protected rVPE KVix;
		protected eVGC gVig;
		protected qVPl qVi5;
		protected BV6y iVio;
		protected KVln OViW;
		private uVcl m_nodeHelper;
		private Tlcn m_defaultEdgeSetting;
		private CVEw m_structureStage;
		private bool m_adjustEdgeShapes;
		private IVeO m_labelStage;
		private OVeX m_groupStage;
		private jVb7 m_finalStage;
		/// <summary>
		/// Enables the kVi9 cleanup calls before gVid and after the stages finish.
		/// </summary>
		protected bool oViM = true;
		/// <summary>
		/// long.MaxValue means no limit: each budget computation passes MaxValue straight through
		/// instead of scaling it.
		/// </summary>
		private long m_maximumDuration = long.MaxValue;

		/// <summary>
		/// OViW is created here because the a(int) setter forwards its value to OViW, and zjiN is
		/// given the same instance. iVio is created only if pViN is already true at this point.
		/// </summary>
		public UVi2()
		{
			wVib = null;
			OViW = null;
			m_defaultEdgeSetting = new Tlcn();
			VjMA(false);
			QjiD(false);
			OViW = new KVln(null);
			zjiN = OViW;
			RjiQ(true);
			if (pViN)
			{
				iVio = new BV6y();
			}
			Jjif(false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual long                                         c() { return m_maximumDuration; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(long value) { m_maximumDuration = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(Tlcn value) { m_defaultEdgeSetting = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(XV3n value) { wVib = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool                                         d() { return m_adjustEdgeShapes; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(bool value) { m_adjustEdgeShapes = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(uVcl value) { m_nodeHelper = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int                                          e() { return IVic; }
		/// <summary>
		/// Updates OViW before storing IVic, so OViW must be non-null, which the constructor
		/// ensures.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(int value)
		{
			OViW.djg3(value);
			IVic = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool                                         f() { return m_chainEdges; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         b(bool value) { m_chainEdges = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool                                         g() { return oViM; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         c(bool value) { oViM = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool                                         h() { return pViN; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         d(bool value) { pViN = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool                                         i() { return JVi7; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         e(bool value) { JVi7 = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual xVYl                                         j() { return gVid; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(xVYl value) { gVid = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual rVPE                                         k() { return KVix; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(rVPE value) { KVix = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual eVGC                                         l() { return gVig; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(eVGC value) { gVig = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual qVPl                                         m() { return qVi5; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(qVPl value) { qVi5 = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual BV6y                                         n() { return iVio; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void                                         a(BV6y value) { iVio = value; }
		/// <summary>
		/// True only when gVig is a zV6O whose e() is 0; Yji9 checks it at both ends so that the
		/// router's a(graph, IVic) and its closing a() are made under the same condition.
		/// </summary>
		private bool                                                UsesDefaultRouterMode() { return l() is zV6O && ((zV6O)l()).e() == 0; }

		/// <summary>
		/// Empty: this class adds no work in ijiU.
		/// </summary>
		protected override void                                    ijiU(LqyC graph)
		{
		}
		
		/// <summary>
		/// Looks up the setting stored for the edge's origin, not for the edge itself: when
		/// structure.Sj52(edge) holds the origin comes from j(n(edge)), otherwise from j(edge). Any
		/// missing link falls back to m_defaultEdgeSetting: no origin, an edge without a graph, no
		/// provider under YldG.VldY, or no value for the origin. The result can therefore be null
		/// only if that default is null.
		/// </summary>
		private Tlcn GetEdgeSetting(Edge edge, mV0i layoutGraph)
		{
			XV3n structure = (XV3n)layoutGraph.b();
			Edge origin = structure.Sj52(edge) ? structure.j(structure.n(edge)) : structure.j(edge);
			if (origin == null)
			{
				return m_defaultEdgeSetting;
			}
			if (edge.Graph == null)
			{
				return m_defaultEdgeSetting;
			}
			IDataProvider settings = edge.Graph.ijb7(YldG.VldY);
			if (settings == null)
			{
				return m_defaultEdgeSetting;
			}
			if (settings.Get(origin) == null)
			{
				return m_defaultEdgeSetting;
			}
			return (Tlcn)settings.Get(origin);
		}
		
		/// <summary>
		/// The phases run in a fixed order: stage preparation, gVid, qVi5, KVix with chain edges,
		/// stage finalization, edge-length minimums, gVig, the final stage, then teardown.
		/// progress.nYq9 is called between phases, and its result is consulted only before
		/// m_finalStage.d. startTime feeds the remaining-time budgets for KVix, gVig and the final
		/// stage.
		/// </summary>
		public override void Yji9(LqyC graph)
		{
			khli progress = khli.shl7(graph);
			long startTime = gqw7.d();

			// When vAmy() is 0 and no stage reports pending items, the run only calls djKu with
			// Vjbm's current qjnJ at 0,0 and returns before any structure is built.
			if (graph.vAmy() == 0 && !HasPendingItems())
			{
				graph.djKu(graph.Vjbm().qjnJ, 0.0, 0.0);
				return;
			}
			// Captures the edges before any phase changes the graph; they are handed to a YVkt
			// node handler after qVi5 has replaced the structure.
			Phhn initialEdges = new Phhn(graph.Cjbp());
			XV3n structure = kVii ? wVib : new XV3n(graph);
			CVjx listener = new CVjx(graph, structure);
			structure.a(listener);
			// Pre-pass for iVio, run only if node data is registered under DlAc.flAd. The stages
			// are called in the order group, label, structure, final before iVio.Ojoc and in
			// reverse order after it, so each stage's two calls enclose those of the stages called
			// after it.
			if (h())
			{
				IDataProvider nodeData = graph.ijb7(DlAc.flAd);
				if (nodeData != null)
				{
					if (m_groupStage != null)
					{
						m_groupStage.c();
					}
					if (m_labelStage != null)
					{
						m_labelStage.e();
					}
					if (m_structureStage != null)
					{
						m_structureStage.p();
					}
					if (m_finalStage != null)
					{
						m_finalStage.c(graph);
					}
					iVio.Ojoc(structure, nodeData, IVic);
					if (m_finalStage != null)
					{
						m_finalStage.a(graph);
					}
					if (m_structureStage != null)
					{
						m_structureStage.wjoC(graph);
					}
					if (m_labelStage != null)
					{
						m_labelStage.d();
					}
					if (m_groupStage != null)
					{
						m_groupStage.b();
					}
				}
			}
			if (m_finalStage != null)
			{
				// The cast requires m_finalStage to also be a QVjJ; it is registered on the
				// structure before gVid and the later phases run.
				structure.a((QVjJ)m_finalStage);
			}
			progress.nYq9();
			if (!kVii)
			{
				if (m_structureStage != null)
				{
					bool suspended = false;
					// suspended records that m_finalStage.c was called here, which happens only
					// when m_structureStage.o() is false, so the matching m_finalStage.a is called
					// only in that case.
					if (m_finalStage != null && !m_structureStage.o())
					{
						m_finalStage.c(graph);
						suspended = true;
					}
					// When mjor returns true the run ends here. The structure stage's wjon,
					// structure.Yj5E and, under h(), iVio's e, f and d run, and none of the later
					// phases do.
					if (m_structureStage.mjor(graph))
					{
						m_structureStage.wjon(graph);
						structure.Yj5E();
						if (h())
						{
							iVio.e();
							iVio.f();
							iVio.d();
						}
						return;
					}
					if (suspended)
					{
						m_finalStage.a(graph);
					}
					if (m_structureStage is rV2D)
					{
						iVio.a(((rV2D)m_structureStage).b());
					}
				}
				if (m_labelStage != null)
				{
					m_labelStage.c(graph);
				}
				if (m_groupStage != null)
				{
					m_groupStage.b(graph);
				}
			}
			// The same kVi9 instance receives the original graph before gVid and the mV0i after
			// the stages, and a() is then called on it; all three calls depend on oViM.
			kVi9 cleanup = new kVi9();
			progress.nYq9();
			if (m_finalStage != null)
			{
				m_finalStage.a(m_defaultEdgeSetting);
			}
			if (!kVii)
			{
				if (oViM)
				{
					cleanup.a((Graph)graph);
				}
				gVid.eo(structure);
				if (graph.vAmy() != 0)
				{
					if (gVid is WVYh)
					{
						// gVid gets 30% of the total budget regardless of elapsed time; for
						// example, 10000 gives 3000, which is passed through gqw7.c.
						long duration = (m_maximumDuration == long.MaxValue) ? long.MaxValue : gqw7.c(m_maximumDuration * 0.3);
						((WVYh)gVid).ep(duration);
					}
					gVid.Mj5v();
				}
			}
			progress.nYq9();
			// Decided once here. A YVkt iVio receives the qVi5 result directly and is excluded
			// from the later layoutGraph.a(iVio) and m_finalStage.d calls.
			bool customNodeHandler = iVio is YVkt;
			if (qVi5 != null)
			{
				qVi5.d6(IVic);
				qVi5.d4(structure);
				qVi5.d5(m_finalStage);
				qVi5.vj5j();
				// From here on, structure is qVi5's result, so layoutGraph, the chain edges and
				// the final Vjew calls all work on it rather than on the structure built earlier.
				structure = qVi5.d7();
				if (customNodeHandler)
				{
					IDataProvider nodeData = graph.ijb7(DlAc.flAd);
					if (nodeData != null)
					{
						((YVkt)iVio).a(m_nodeHelper, structure, nodeData, initialEdges);
					}
				}
			}
			mV0i layoutGraph = new mV0i(structure);
			KVix.eb(layoutGraph);
			Phhn addedEdges = new Phhn();
			if (graph.vAmy() != 0)
			{
				// edgeMarks is registered on the graph under yViO.IVi1 only while KVix.Oj5u runs,
				// but the map itself stays in use afterwards and is passed to CreateChainEdges.
				XqXT edgeMarks = uhOT.ahOd();
				graph.ujeh(yViO.IVi1, edgeMarks);
				if (KVix is WVYh)
				{
					long remaining = m_maximumDuration - (gqw7.d() - startTime);
					// KVix gets the larger of half the remaining time and 40% of the total. With
					// 10000 total and 2000 elapsed this is max(4000, 4000) = 4000; with 7000
					// elapsed it is max(1500, 4000) = 4000.
					long duration = (m_maximumDuration == long.MaxValue) ? long.MaxValue : gqw7.c(Math.Max(remaining * 0.5, Math.Floor(m_maximumDuration * 0.4)));
					((WVYh)KVix).ep(duration);
				}
				KVix.Oj5u();
				graph.Ijbk(yViO.IVi1);
				// Chain edges are skipped when the structure stage reports l() and its g() equals
				// Qlc8.WAic.
				bool finished = m_structureStage != null && m_structureStage.l() && m_structureStage.g() == Qlc8.WAic;
				if (f() && !finished)
				{
					// Collects the nodes named by the structure, group and label stages, so that
					// CanConnect never joins chains ending at them.
					ISet<object> excludedNodes = new oqwb();
					if (m_structureStage != null)
					{
						mqf8.b<object>(excludedNodes, (IEnumerable<object>)m_structureStage.g9());
					}
					if (m_groupStage != null)
					{
						mqf8.b<object>(excludedNodes, (IEnumerable<object>)m_groupStage.d());
					}
					if (m_labelStage != null)
					{
						mqf8.b<object>(excludedNodes, (IEnumerable<object>)m_labelStage.c());
					}
					addedEdges.sqOo(CreateChainEdges(layoutGraph, (IDataProvider)edgeMarks, excludedNodes, structure));
				}
			}
			// Stage finalization runs group, label, structure, final, each given layoutGraph and
			// the current structure among its arguments.
			if (!kVii)
			{
				if (m_groupStage != null)
				{
					m_groupStage.a(layoutGraph, structure);
				}
				if (m_labelStage != null)
				{
					m_labelStage.a(layoutGraph, structure);
				}
				if (m_structureStage != null)
				{
					m_structureStage.ojot(graph, layoutGraph, structure);
				}
				if (m_finalStage != null)
				{
					m_finalStage.a(graph, layoutGraph, structure, iVio, m_adjustEdgeShapes);
				}
				if (oViM)
				{
					cleanup.a(layoutGraph);
					cleanup.a();
				}
			}
			if (m_adjustEdgeShapes)
			{
				StraightenEdgeShapes(graph, layoutGraph);
			}
			progress.nYq9();
			gVBJ router = new gVBJ();
			if (UsesDefaultRouterMode())
			{
				router.a(graph, IVic);
			}
			// Iterates an array taken before the loop, so calling rj5e on the graph does not
			// disturb the iteration; each edge for which f() is false is passed to rj5e.
			Edge[] graphEdges = layoutGraph.a().yAmn();
			for (int i = 0; i < graphEdges.Length; i++)
			{
				Edge edge = graphEdges[i];
				if (!layoutGraph.f(edge))
				{
					layoutGraph.rj5e(edge);
				}
			}
			LqyC resultGraph = (LqyC)layoutGraph.a();
			// Settings are resolved once for each edge with f() false and stored as YjbH()
			// results; the same map then feeds iVio and the length loop.
			XqXT edgeSettings = uhOT.ahOd();
			fqJR settingCursor = resultGraph.Cjbp();
			while (settingCursor.vj5N())
			{
				Edge edge = settingCursor.SjnK;
				if (!layoutGraph.f(edge))
				{
					Tlcn setting = GetEdgeSetting(edge, layoutGraph);
					if (setting != null)
					{
						edgeSettings.Set(edge, setting.YjbH());
					}
				}
				settingCursor.fj57();
			}
			if (h())
			{
				if (m_finalStage != null)
				{
					m_finalStage.a(iVio);
				}
				iVio.a(edgeSettings);
				iVio.a(layoutGraph);
				iVio.kjok();
			}
			// Raises each edge's length to fit the neighbours at its ends. For example, extent 20,
			// xYRt() 10 and IVic 10 give a minimum of 3, so with l(edge) at 2 the length becomes
			// 3; if only the source is fixed and sourceMinimum is 5, it becomes 5. The result is
			// written to the edge and to its partner from c(edge).
			fqJR lengthCursor = resultGraph.Cjbp();
			while (lengthCursor.vj5N())
			{
				Edge edge = lengthCursor.SjnK;
				if (!layoutGraph.f(edge))
				{
					Tlcn setting = (Tlcn)edgeSettings.Get(edge);
					if (setting != null)
					{
						int extent = GetNeighborExtent(edge, resultGraph, layoutGraph);
						int minimum = gqw7.a(Math.Ceiling((extent + setting.xYRt()) / IVic));
						int sourceMinimum = gqw7.a(Math.Ceiling((extent + setting.ljNy()) / IVic));
						int targetMinimum = gqw7.a(Math.Ceiling((extent + setting.ajN4()) / IVic));
						int bothMinimum = Math.Max(sourceMinimum, targetMinimum);
						int length = Math.Max(minimum, layoutGraph.l(edge));
						bool sourceFixed = IsFixedNode(edge.Source, layoutGraph);
						bool targetFixed = IsFixedNode(edge.Target, layoutGraph);
						// The both-fixed case is checked first. If it already meets bothMinimum,
						// the single-end branches cannot raise the length further, because
						// bothMinimum is at least each single minimum.
						if (sourceFixed && targetFixed && length < bothMinimum)
						{
							length = bothMinimum;
						}
						else if (sourceFixed && length < sourceMinimum)
						{
							length = sourceMinimum;
						}
						else if (targetFixed && length < targetMinimum)
						{
							length = targetMinimum;
						}
						layoutGraph.b(edge, length);
						layoutGraph.b(layoutGraph.c(edge), length);
					}
				}
				lengthCursor.fj57();
			}
			progress.nYq9();
			VlAI.blAz(graph, true);
			if (gVig is WVYh)
			{
				long remaining = m_maximumDuration - (gqw7.d() - startTime);
				// gVig gets the larger of all the remaining time and 30% of the total; remaining
				// can be negative once time runs out, and the 30% floor still applies then.
				long duration = (m_maximumDuration == long.MaxValue) ? long.MaxValue : gqw7.c(Math.Max((double)remaining, Math.Floor(m_maximumDuration * 0.3)));
				((WVYh)gVig).ep(duration);
			}
			gVig.d2(IVic);
			gVig.d1(layoutGraph);
			gVig.ej5P();
			if (h())
			{
				iVio.a(router);
				// iVio is attached to layoutGraph only for a non-YVkt handler with a final stage
				// whose d().kqOp() is false; otherwise the graph gets null.
				if (!customNodeHandler && m_finalStage != null && !m_finalStage.d().kqOp())
				{
					layoutGraph.a(iVio);
				}
				else
				{
					layoutGraph.a((BV6y)null);
				}
			}
			if (!customNodeHandler && m_finalStage != null)
			{
				long remaining = m_maximumDuration - (gqw7.d() - startTime);
				// The final stage runs only if progress.nYq9 returns false and either there is no
				// limit or time remains. For example, 10000 total with 10500 elapsed gives -500
				// and skips it.
				if (!progress.nYq9() && (m_maximumDuration == long.MaxValue || remaining > 0))
				{
					m_finalStage.d(resultGraph);
				}
			}
			// Each chain edge that ConnectChains registered on structure with Kj26 is now passed
			// to structure.Vjew.
			fqJR addedCursor = addedEdges.thhs();
			while (addedCursor.vj5N())
			{
				Edge edge = addedCursor.SjnK;
				structure.Vjew(edge);
				addedCursor.fj57();
			}
			if (qVi5 != null)
			{
				qVi5.Hj5Y();
			}
			// In reuse mode the run ends through layoutGraph.GjMK; otherwise gVid, which was given
			// the structure through eo earlier, gets qj5B.
			if (kVii)
			{
				layoutGraph.GjMK();
			}
			else
			{
				gVid.qj5B();
			}
			if (m_structureStage != null)
			{
				m_structureStage.jjoL(graph, layoutGraph);
			}
			if (m_finalStage != null)
			{
				m_finalStage.a(graph, m_defaultEdgeSetting);
			}
			if (h())
			{
				iVio.e();
				iVio.f();
			}
			if (pViN)
			{
				iVio.d();
			}
			// Teardown follows: layoutGraph.Sj52, then the label, structure and group stages on
			// resultGraph, then the router's closing call.
			layoutGraph.Sj52();
			if (m_labelStage != null)
			{
				m_labelStage.d(resultGraph);
			}
			if (m_structureStage != null)
			{
				m_structureStage.wjon(resultGraph);
			}
			if (m_groupStage != null)
			{
				m_groupStage.e();
			}
			if (UsesDefaultRouterMode())
			{
				router.a();
			}
		}
		
		/// <summary>
		/// Rewrites single-character labels on edges whose endpoints both fail sj2T into three
		/// characters: the original, a turned direction, then the original again. This happens only
		/// when the forward and backward counts differ for the edge or for its reverse. The turn
		/// uses f.a() when the edge's difference is negative, or, if that difference is zero, when
		/// the reverse's is negative; otherwise it uses f.b(). For example, counts 2 and 0 give num
		/// 2, so f.b() is used.
		/// </summary>
		private void StraightenEdgeShapes(LqyC graph, mV0i layoutGraph)
		{
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				string label = layoutGraph.BjeZ(edge);
				if (!layoutGraph.f(edge) && label.Length == 1 && !layoutGraph.sj2T(edge.Source) && !layoutGraph.sj2T(edge.Target))
				{
					Edge reverse = layoutGraph.c(edge);
					int num = CountForward(edge, layoutGraph) - CountBackward(edge, layoutGraph);
					int num2 = CountForward(reverse, layoutGraph) - CountBackward(reverse, layoutGraph);
					if (num != 0 || num2 != 0)
					{
						VVeD f = VVeD.a(label[0]);
						bool turnFirst = (num != 0) ? (num < 0) : (num2 < 0);
						VVeD turned = turnFirst ? f.a() : f.b();
						string s = string.Concat(f.ToString(), turned.ToString(), f.ToString());
						layoutGraph.a(edge, s);
						layoutGraph.i(edge);
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Counts steps through order.q, starting at the edge itself, until an edge with non-zero
		/// Vjew is reached, so an edge that already has non-zero Vjew gives 0. A source with XApW()
		/// of 1 gives 0 without walking.
		/// </summary>
		private static int CountBackward(Edge edge, mV0i layoutGraph)
		{
			if (edge.Source.XApW() == 1)
			{
				return 0;
			}
			eVYW order = layoutGraph.b();
			int i = 0;
			Edge current = edge;
			while (layoutGraph.Vjew(current) == 0)
			{
				i++;
				current = order.q(current);
			}
			return i;
		}
		
		/// <summary>
		/// The same walk, but through order.p and starting from the edge after this one, so the
		/// edge's own Vjew is not counted; the walk ends only at an edge with non-zero Vjew.
		/// </summary>
		private static int CountForward(Edge edge, mV0i layoutGraph)
		{
			if (edge.Source.XApW() == 1)
			{
				return 0;
			}
			eVYW order = layoutGraph.b();
			int i = 0;
			Edge current = order.p(edge);
			while (layoutGraph.Vjew(current) == 0)
			{
				i++;
				current = order.p(current);
			}
			return i;
		}

		/// <summary>
		/// True as soon as a stage returns a non-null collection for which mqf8.b reports false;
		/// the group, structure and label stages are checked in that order. Null stages and null
		/// collections count as nothing pending.
		/// </summary>
		private bool HasPendingItems()
		{
			if (m_groupStage != null && m_groupStage.a() != null)
			{
				if (!mqf8.b<object>((ICollection<object>)m_groupStage.a()))
				{
					return true;
				}
			}
			if (m_structureStage != null && m_structureStage.c() != null)
			{
				if (!mqf8.b<object>((ICollection<object>)m_structureStage.c()))
				{
					return true;
				}
			}
			if (m_labelStage != null && m_labelStage.b() != null)
			{
				if (!mqf8.b<object>((ICollection<object>)m_labelStage.b()))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only nodes with Vjew true and EApx() of at least 4 are split into four side lists. For
		/// each node, sides without a marked edge are first passed to SpreadEdgeDirections, then
		/// all sides are joined in side order, so ConnectChains sees the node's edges as one ring.
		/// </summary>
		private Phhn CreateChainEdges(mV0i layoutGraph, IDataProvider edgeMarks, ISet<object> excludedNodes, XV3n structure)
		{
			qqOh sides = new qqOh();
			gqJh nodes = layoutGraph.a().Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (layoutGraph.Vjew(node) && node.EApx() >= 4)
				{
					sides.Add(SplitEdgesBySide(node, layoutGraph));
				}
				nodes.fj57();
			}
			Phhn result = new Phhn();
			WVYw cursor = sides.Cursor();
			while (cursor.vj5N())
			{
				Phhn[] sideEdges = (Phhn[])cursor.sj55;
				Phhn ordered = new Phhn();
				for (int i = 0; i < sideEdges.Length; i++)
				{
					if (!ContainsMarkedEdge(sideEdges[i], edgeMarks))
					{
						SpreadEdgeDirections(sideEdges[i], layoutGraph);
					}
					ordered.sqOo(sideEdges[i]);
				}
				Phhn connections = ConnectChains(ordered, layoutGraph, excludedNodes, structure);
				result.sqOo(connections);
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// True if any edge in the list has a true flag in edgeMarks; an empty list gives false.
		/// </summary>
		private static bool ContainsMarkedEdge(Phhn edges, IDataProvider edgeMarks)
		{
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				if (edgeMarks.GetBool(cursor.SjnK))
				{
					return true;
				}
				cursor.fj57();
			}
			return false;
		}
		
		/// <summary>
		/// Builds an EdgeChain for each edge and tries to join each chain to the next, then the
		/// last back to the first, closing a ring: edges e1, e2, e3 are tried as (e1,e2), (e2,e3)
		/// and (e3,e1). Each new edge is also registered on structure with Kj26. Fewer than two
		/// edges yield an empty list.
		/// </summary>
		private Phhn ConnectChains(Phhn edges, mV0i layoutGraph, ISet<object> excludedNodes, XV3n structure)
		{
			Phhn result = new Phhn();
			if (edges.Count < 2)
			{
				return result;
			}
			EdgeChain previous = null;
			EdgeChain first = null;
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				EdgeChain current = new EdgeChain(cursor.SjnK, layoutGraph);
				if (previous == null)
				{
					first = current;
				}
				else if (CanConnect(previous, current, layoutGraph, excludedNodes))
				{
					Edge edge = CreateConnectingEdge(previous, current, layoutGraph);
					structure.Kj26(edge);
					result.Add(edge);
				}
				previous = current;
				cursor.fj57();
			}
			if (CanConnect(previous, first, layoutGraph, excludedNodes))
			{
				Edge edge2 = CreateConnectingEdge(previous, first, layoutGraph);
				structure.Kj26(edge2);
				result.Add(edge2);
			}
			return result;
		}

		/// <summary>
		/// Both chains must be straight, next's first edge must have a Vjew of at most 1, next's
		/// end direction must satisfy b against previous's, and neither end node may be in
		/// excludedNodes.
		/// </summary>
		private static bool CanConnect(EdgeChain previous, EdgeChain next, mV0i layoutGraph, ISet<object> excludedNodes)
		{
			if (!previous.IsStraight())
			{
				return false;
			}
			if (!next.IsStraight())
			{
				return false;
			}
			if (layoutGraph.Vjew(next.FirstEdge()) > 1)
			{
				return false;
			}
			if (!next.EndDirection().b(previous.EndDirection()))
			{
				return false;
			}
			if (excludedNodes.Contains(previous.m_endNode))
			{
				return false;
			}
			return !excludedNodes.Contains(next.m_endNode);
		}
		
		/// <summary>
		/// The new edge runs from next's end node to previous's end node and is given
		/// structure.cjdR of next's first edge through structure.a. Its label is one of four
		/// characters, chosen by next's end direction; a direction matching none of the four leaves
		/// the label unset. Both endpoints then get layoutGraph.c.
		/// </summary>
		private static Edge CreateConnectingEdge(EdgeChain previous, EdgeChain next, mV0i layoutGraph)
		{
			Edge edge = layoutGraph.a().fjbV(next.EndNode(), previous.EndNode());
			XV3n structure = (XV3n)layoutGraph.b();
			structure.a(structure.cjdR(next.FirstEdge()), edge);
			VVeD direction = next.EndDirection();
			if (VVeD.rVe8.b(direction))
			{
				layoutGraph.a(edge, "<");
			}
			else if (VVeD.QVef.b(direction))
			{
				layoutGraph.a(edge, ">");
			}
			else if (VVeD.pVeI.b(direction))
			{
				layoutGraph.a(edge, "^");
			}
			else if (VVeD.SVew.b(direction))
			{
				layoutGraph.a(edge, "_");
			}
			layoutGraph.i(edge);
			layoutGraph.c(edge.Source);
			layoutGraph.c(edge.Target);
			return edge;
		}

		/// <summary>
		/// Applies only when there are at least three edges and every target has Vjew true, a label
		/// of at most two characters and EApx() of 2; one failing edge leaves the whole list
		/// unchanged. Offsets run upward from -Count/2: with 5 edges they are -2, -1, 0, 1, 2, so
		/// only the middle edge keeps a one-character label; with 4 edges they are -2, -1, 0, 1.
		/// </summary>
		private void SpreadEdgeDirections(Phhn edges, mV0i layoutGraph)
		{
			if (edges.Count < 3)
			{
				return;
			}
			fqJR check = edges.thhs();
			while (check.vj5N())
			{
				Edge edge = check.SjnK;
				if (!layoutGraph.Vjew(edge.Target))
				{
					return;
				}
				if (layoutGraph.BjeZ(edge).Length > 2)
				{
					return;
				}
				if (edge.Target.EApx() != 2)
				{
					return;
				}
				check.fj57();
			}
			int num = edges.Count / 2;
			int num2 = 0;
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				Edge edge2 = cursor.SjnK;
				string label = GetSpreadDirection(edge2, num2 - num, layoutGraph);
				layoutGraph.a(edge2, label);
				layoutGraph.i(edge2);
				cursor.fj57();
				num2++;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual CVEw o() { return m_structureStage; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(CVEw value) { m_structureStage = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual IVeO p() { return m_labelStage; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(IVeO value) { m_labelStage = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual OVeX q() { return m_groupStage; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(OVeX value) { m_groupStage = value; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual jVb7 r() { return m_finalStage; }
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(jVb7 value) { m_finalStage = value; }
		
		/// <summary>
		/// An offset of 0 returns the text unchanged; otherwise one more character is appended,
		/// picked by the text and the sign of the offset. For example, "&lt;" with a negative
		/// offset gives "&lt;_" and with a positive one "&lt;^". Any text other than "&lt;", "&gt;"
		/// and "^" falls through to the last rule.
		/// </summary>
		private static string GetSpreadDirection(Edge edge, int offset, mV0i layoutGraph)
		{
			string text = gqw7.a(layoutGraph.BjeZ(edge), 0, 1);
			if (offset == 0)
			{
				return text;
			}
			if ("<".Equals(text))
			{
				return text + ((offset < 0) ? "_" : "^");
			}
			if (">".Equals(text))
			{
				return text + ((offset < 0) ? "^" : "_");
			}
			if ("^".Equals(text))
			{
				return text + ((offset < 0) ? "<" : ">");
			}
			return text + ((offset < 0) ? ">" : "<");
		}

		/// <summary>
		/// Walks the node's edges circularly for XApW() steps, starting from the first edge with
		/// positive Vjew; each later edge with non-zero Vjew starts the next side list. The array
		/// holds four lists, so at most three such later edges can be met. If no edge qualifies,
		/// BApE gets null as the start.
		/// </summary>
		private static Phhn[] SplitEdgesBySide(rAp6 node, mV0i layoutGraph)
		{
			Phhn[] sides = new Phhn[4];
			int i = 0;
			while (i < sides.Length)
			{
				sides[i] = new Phhn();
				i++;
			}
			int num = 0;
			Edge start = FindFirstMarkedEdge(node, layoutGraph);
			fqJR cursor = node.BApE(start);
			int j = 0;
			while (j < node.XApW())
			{
				Edge edge = cursor.SjnK;
				if (j > 0)
				{
					if (layoutGraph.Vjew(edge) != 0)
					{
						num++;
					}
				}
				sides[num].Add(edge);
				cursor.qjnW();
				j++;
			}
			return sides;
		}

		/// <summary>
		/// Returns the first edge from BApE(null) with a Vjew above 0, or null if there is none.
		/// </summary>
		private static Edge FindFirstMarkedEdge(rAp6 node, mV0i layoutGraph)
		{
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				if (layoutGraph.Vjew(edge) > 0)
				{
					return edge;
				}
				cursor.fj57();
			}
			return null;
		}
		
		/// <summary>
		/// A node counts as fixed if layoutGraph.Vjew holds for it, or if j() is a YVkT whose
		/// d().BjeZ returns true for it.
		/// </summary>
		private bool IsFixedNode(rAp6 node, mV0i layoutGraph)
		{
			if (layoutGraph.Vjew(node))
			{
				return true;
			}
			if (j() is YVkT)
			{
				return ((YVkT)j()).d().BjeZ(node);
			}
			return false;
		}

		/// <summary>
		/// Sums half of a size of each neighbour that has Vjew true and is reached by another
		/// outgoing edge of a sj2T source or another incoming edge of a sj2T target. rjam is used
		/// for edges whose direction is rVe8 or QVef, Cjap otherwise. The sum is cast to int after
		/// each addition, so two halves of 15 give 7 then 14, not 15.
		/// </summary>
		private int GetNeighborExtent(Edge edge, LqyC graph, mV0i layoutGraph)
		{
			int num = 0;
			if (layoutGraph.sj2T(edge.Source))
			{
				fqJR cursor = edge.Source.BApE(null);
				while (cursor.vj5N())
				{
					Edge other = cursor.SjnK;
					rAp6 target = other.Target;
					if (other != edge && layoutGraph.Vjew(target))
					{
						VVeD b = layoutGraph.Kj26(other);
						bool flag = VVeD.rVe8.b(b) || VVeD.QVef.b(b);
						num = (int)(num + (flag ? graph.rjam(target) * 0.5 : graph.Cjap(target) * 0.5));
					}
					cursor.fj57();
				}
			}
			if (layoutGraph.sj2T(edge.Target))
			{
				fqJR cursor2 = edge.Target.mApB(null);
				while (cursor2.vj5N())
				{
					Edge other2 = cursor2.SjnK;
					rAp6 source = other2.Source;
					if (other2 != edge && layoutGraph.Vjew(source))
					{
						VVeD b2 = layoutGraph.Kj26(other2);
						bool flag2 = VVeD.rVe8.b(b2) || VVeD.QVef.b(b2);
						num = (int)(num + (flag2 ? graph.rjam(source) * 0.5 : graph.Cjap(source) * 0.5));
					}
					cursor2.fj57();
				}
			}
			return num;
		}

		/// <summary>
		/// Follows an edge through successive nodes for which sj2T holds, concatenating every label
		/// it passes. At each node it leaves by whichever of GApt and LApa is not the reverse of
		/// the edge it came in on. The walk stops only at a node that fails sj2T.
		/// </summary>
		private class EdgeChain
		{
			internal readonly rAp6 m_endNode;

			private string m_path;

			private readonly bool m_straight;

			private readonly VVeD m_endDirection;

			private readonly VVeD m_startDirection;

			private readonly Edge m_firstEdge;

			internal EdgeChain(Edge edge, mV0i layoutGraph)
			{
				m_firstEdge = edge;
				m_path = layoutGraph.BjeZ(edge);
				Edge current = edge;
				while (layoutGraph.sj2T(current.Target))
				{
					Edge reverse = layoutGraph.c(current);
					current = (current.Target.GApt == reverse) ? current.Target.LApa : current.Target.GApt;
					m_path += layoutGraph.BjeZ(current);
				}
				m_endNode = current.Target;
				// Straight means the end node has EApx() of 2 and the path has fewer than three
				// characters, or exactly three with the first equal to the last: "<^<" qualifies,
				// "<^>" does not.
				m_straight = m_endNode.EApx() == 2 && (m_path.Length < 3 || (m_path.Length == 3 && m_path[0] == m_path[2]));
				// Both directions index into the path, so the first edge's label must be
				// non-empty.
				m_startDirection = VVeD.a(m_path[0]);
				m_endDirection = VVeD.a(m_path[m_path.Length - 1]);
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual Edge FirstEdge()
			{
				return m_firstEdge;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual VVeD StartDirection()
			{
				return m_startDirection;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual VVeD EndDirection()
			{
				return m_endDirection;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual bool IsStraight()
			{
				return m_straight;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual string Path()
			{
				return m_path;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public virtual rAp6 EndNode()
			{
				return m_endNode;
			}
		}
	}
}
