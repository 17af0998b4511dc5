/*
 * Runs an iterative layout over a graph and keeps per-node and per-edge working data for it. SVDe
 * drives a run in three phases. Setup wraps the graph's data provider, builds an iVD8 mapper and a
 * fVsQ context, runs init handlers, configures the force processor and runs setup handlers. The
 * loop applies the cooling schedule, the force processor and iteration handlers until the schedule
 * reports completion or a timer expires. Finishing writes node geometry back, hands the mapper's
 * maps back to the graph and restores the provider. iVD8 keeps running sums of node weights and
 * center coordinates that DV8p setters adjust incrementally, so means and spreads need no full
 * pass.
 */
namespace qAP9
{
	using System.Collections.Generic;

	/// <summary>
	/// Owns a run's configuration (forces, handler lists, graph stages, cooling schedule, force
	/// processor) and the run-time mapper and context; mapper is null before setup and again after
	/// finishing.
	/// </summary>
	internal class SVDe : bAT6
	{
		private IList<object> graphStages;

		private IList<object> initHandlers;

		private IList<object> forces;

		private nVaL forceConfiguration;

		private sVae moveConfiguration;

		private XVak coolingSchedule;

		private nVsT forceProcessor;

		private IDataProvider originalDataProvider;

		private IList<object> setupHandlers;

		private IList<object> finishHandlers;

		private IList<object> iterationHandlers;

		protected fVsQ TVDJ;

		private iVD8 mapper;

		private bool running;

		private IList<object> stages;

		private bool secondaryContextFlag;

		public virtual bool p()
		{
			return secondaryContextFlag;
		}

		public virtual void c(bool value)
		{
			secondaryContextFlag = value;
		}

		public static readonly object nVD2 = DldW.aldr;

		public virtual bool q()
		{
			return prepareGraph;
		}

		public virtual void d(bool value)
		{
			prepareGraph = value;
		}

		/// <summary>
		/// Stands in for the graph's own provider during a run: it returns the wrapped provider's
		/// value, or the key itself when that value is null, so lookups never come back null. It
		/// reads owner.originalDataProvider on every call.
		/// </summary>
		private sealed class FallbackDataProvider : DataProviderBase
		{
			public FallbackDataProvider(SVDe owner)
			{
				this.owner = owner;
			}

			public override object Get(object key)
			{
				object value = owner.originalDataProvider.Get(key);
				if (value != null)
				{
					return value;
				}
				return key;
			}

			private readonly SVDe owner;
		}

		/// <summary>
		/// Passed into the fVsQ constructor by z(), so changing this flag or secondaryContextFlag
		/// only affects runs whose setup starts afterwards.
		/// </summary>
		private bool primaryContextFlag = true;

		private double firstWeight = 50.0;

		private double secondWeight = 50.0;

		/// <summary>
		/// When true, e(graph) calls VlAI.blAz(graph, true) before the mapper is built.
		/// </summary>
		private bool prepareGraph = true;

		public SVDe() : this(true)
		{
		}

		/// <summary>
		/// Creates all lists and default strategies, then registers an rVaZ init handler and the
		/// vVsB stage. The cVa9 stage is added first only when addDefaultStage is true.
		/// </summary>
		public SVDe(bool addDefaultStage)
		{
			graphStages = new Lqf3();
			initHandlers = new Lqf3();
			forces = new Lqf3();
			forceConfiguration = new AVac();
			moveConfiguration = new gVaB();
			coolingSchedule = new tVa2();
			forceProcessor = new aVy6(false);
			setupHandlers = new Lqf3();
			finishHandlers = new Lqf3();
			iterationHandlers = new Lqf3();
			stages = new Lqf3();
			RjiQ(false);
			sjiy(true);
			if (addDefaultStage)
			{
				r();
			}
			g((BVse)new rVaZ(this));
			s();
		}

		protected virtual void r()
		{
			a((TVsA)new cVa9());
		}

		protected virtual void s()
		{
			a((TVsA) new vVsB());
		}

		/// <summary>
		/// The stage is handed this instance through MjXK before it is stored.
		/// </summary>
		public virtual void a(TVsA stage)
		{
			stage.MjXK(this);
			stages.Add(stage);
		}

		public virtual IList<object> t()
		{
			return Eqfc.a(stages);
		}

		/// <summary>
		/// Setup, loop and finish must run in this order: the loop needs the mapper and context
		/// built by setup, and finishing releases the mapper.
		/// </summary>
		public override void Yji9(LqyC graph)
		{
			b(graph);
			a(0);
			c(graph);
		}

		/// <summary>
		/// Order matters: the mapper is built after graph stages and provider wrapping have touched
		/// the graph, the context needs the mapper, and handlers and the force processor need both.
		/// </summary>
		protected internal virtual void b(LqyC graph)
		{
			e(graph);
			mapper = f(graph);
			TVDJ = z();
			y();
			u();
			RunSetupHandlers();
		}

		/// <summary>
		/// Returns the starting iteration plus the number of iterations executed. For example,
		/// starting at 0 with the schedule reporting done after 3 passes returns 3. The timer is
		/// checked before each pass, so an expired timer can stop the loop with zero passes.
		/// </summary>
		protected internal virtual int a(int iteration)
		{
			running = true;
			// The timer is created from the graph held by the mapper, so setup must have run.
			khli timer = khli.shl7(mapper.k5());
			while (!IjJB())
			{
				if (timer.nYq9())
				{
					break;
				}
				// Each pass pushes the iteration number and the cooling schedule's value into the
				// context before the force processor runs, so forces see the current value.
				sjJ6(iteration);
				forceProcessor.YjJq(TVDJ);
				RunIterationHandlers();
				LjJv();
				iteration++;
			}
			return iteration;
		}

		/// <summary>
		/// Positions are written back through x() before d(graph) releases the mapper and sets it
		/// to null; reversing them would dereference a null mapper. Finish handlers run while the
		/// mapper still exists.
		/// </summary>
		protected internal virtual void c(LqyC graph)
		{
			RunFinishHandlers();
			x();
			d(graph);
			TVDJ.FjJO();
			h(graph);
			// Puts back the provider that e(graph) replaced with the fallback wrapper; when the
			// graph had none, nothing is restored.
			if (originalDataProvider != null)
			{
				graph.ujeh(LlQv.QlQB, originalDataProvider);
			}
			running = false;
		}

		protected virtual void d(LqyC graph)
		{
			mapper.c(graph);
			mapper = null;
		}

		/// <summary>
		/// Called at the start of every loop pass; subclasses overriding it should keep both
		/// context updates.
		/// </summary>
		protected virtual void sjJ6(int iteration)
		{
			TVDJ.tjJj(iteration);
			TVDJ.xjJG(coolingSchedule.hjJ1(TVDJ));
		}

		/// <summary>
		/// Empty hook called at the end of every loop pass, after the iteration handlers.
		/// </summary>
		protected virtual void LjJv()
		{
		}

		private void RunIterationHandlers()
		{
			int i = 0;
			while (i < iterationHandlers.Count)
			{
				((BVse)iterationHandlers[i]).kjJh(TVDJ, mapper);
				i++;
			}
		}

		private void RunFinishHandlers()
		{
			int i = 0;
			while (i < finishHandlers.Count)
			{
				((BVse)finishHandlers[i]).kjJh(TVDJ, mapper);
				i++;
			}
		}

		private void RunSetupHandlers()
		{
			int i = 0;
			while (i < setupHandlers.Count)
			{
				((BVse)setupHandlers[i]).kjJh(TVDJ, mapper);
				i++;
			}
		}

		/// <summary>
		/// The loop's completion test; the cooling schedule decides completion from the context.
		/// </summary>
		protected virtual bool IjJB()
		{
			return coolingSchedule.OjJm(TVDJ);
		}

		/// <summary>
		/// Uses whichever processor, force list and configurations are set at setup time; replacing
		/// them during a run does not reconfigure the processor.
		/// </summary>
		protected virtual void u()
		{
			forceProcessor.SjXz(forces);
			forceProcessor.SjJA(forceConfiguration);
			forceProcessor.jjJH(moveConfiguration);
			forceProcessor.jjJV();
		}

		/// <summary>
		/// Graph stages run first, then the provider stored under LlQv.QlQB is wrapped. A graph
		/// without such a provider is left without one.
		/// </summary>
		protected virtual void e(LqyC graph)
		{
			g(graph);
			originalDataProvider = graph.ijb7(LlQv.QlQB);
			if (originalDataProvider != null)
			{
				graph.ujeh(LlQv.QlQB, new FallbackDataProvider(this));
			}
			if (prepareGraph)
			{
				VlAI.blAz(graph, true);
			}
		}

		public virtual fVsQ v()
		{
			return TVDJ;
		}

		internal virtual fVsQ LjN3()
		{
			return TVDJ;
		}

		internal virtual void a(fVsQ context)
		{
			TVDJ = context;
		}

		protected virtual void x()
		{
			mapper.BjeZ();
		}

		public virtual iVD8 f(LqyC graph)
		{
			return new iVD8(graph);
		}

		protected virtual void y()
		{
			int i = 0;
			while (i < initHandlers.Count)
			{
				((BVse)initHandlers[i]).kjJh(TVDJ, mapper);
				i++;
			}
		}

		protected virtual void g(LqyC graph)
		{
			int j = 0;
			while (j < graphStages.Count)
			{
				((PVIA)graphStages[j]).ujJb(graph);
				j++;
			}
		}

		protected virtual void h(LqyC graph)
		{
			int j = 0;
			while (j < graphStages.Count)
			{
				((PVIA)graphStages[j]).IjJi(graph);
				j++;
			}
		}

		/// <summary>
		/// Passes both context flags as they are at this moment.
		/// </summary>
		protected virtual fVsQ z()
		{
			return new fVsQ(mapper, this, primaryContextFlag, secondaryContextFlag);
		}

		public virtual double aa()
		{
			return firstWeight;
		}

		public virtual void b(double value)
		{
			firstWeight = value;
		}

		public virtual double ab()
		{
			return secondWeight;
		}

		public virtual void c(double value)
		{
			secondWeight = value;
		}

		public virtual bool ac()
		{
			return primaryContextFlag;
		}

		public virtual void e(bool value)
		{
			primaryContextFlag = value;
		}

		public virtual void a(XVsv force)
		{
			forces.Add(force);
		}

		public virtual IList<object> ad()
		{
			return Eqfc.a(forces);
		}

		/// <summary>
		/// Lookup uses IndexOf, so only the first matching entry is targeted and an absent force is
		/// ignored; the other remove methods follow the same rule.
		/// </summary>
		public virtual void b(XVsv force)
		{
			int i = forces.IndexOf(force);
			if (i < 0)
			{
				return;
			}
			mqf8.a(forces, i);
		}

		public virtual void a(BVse handler)
		{
			setupHandlers.Add(handler);
		}

		public virtual void b(BVse handler)
		{
			int i = setupHandlers.IndexOf(handler);
			if (i < 0)
			{
				return;
			}
			mqf8.a(setupHandlers, i);
		}

		public virtual IList<object> ae()
		{
			return Eqfc.a(setupHandlers);
		}

		public virtual void c(BVse handler)
		{
			finishHandlers.Add(handler);
		}

		public virtual void d(BVse handler)
		{
			int i = finishHandlers.IndexOf(handler);
			if (i < 0)
			{
				return;
			}
			mqf8.a(finishHandlers, i);
		}

		public virtual IList<object> af()
		{
			return Eqfc.a(finishHandlers);
		}

		public virtual void e(BVse handler)
		{
			iterationHandlers.Add(handler);
		}

		public virtual void f(BVse handler)
		{
			int i = iterationHandlers.IndexOf(handler);
			if (i < 0)
			{
				return;
			}
			mqf8.a(iterationHandlers, i);
		}

		public virtual IList<object> ag()
		{
			return Eqfc.a(iterationHandlers);
		}

		public virtual bool ah()
		{
			return running;
		}

		public virtual vV8G ai()
		{
			return mapper;
		}

		public virtual iVD8 aj()
		{
			return mapper;
		}

		internal virtual sVae ak()
		{
			return moveConfiguration;
		}

		internal virtual void a(sVae configuration)
		{
			moveConfiguration = configuration;
		}

		public virtual XVak al()
		{
			return coolingSchedule;
		}

		/// <summary>
		/// The schedule is consulted on every pass by sjJ6 and IjJB.
		/// </summary>
		public virtual void a(XVak schedule)
		{
			coolingSchedule = schedule;
		}

		internal virtual nVsT am()
		{
			return forceProcessor;
		}

		internal virtual void a(nVsT processor)
		{
			forceProcessor = processor;
		}

		internal virtual nVaL an()
		{
			return forceConfiguration;
		}

		internal virtual void a(nVaL configuration)
		{
			forceConfiguration = configuration;
		}

		public virtual void g(BVse handler)
		{
			initHandlers.Add(handler);
		}

		public virtual void h(BVse handler)
		{
			int j = initHandlers.IndexOf(handler);
			if (j < 0)
			{
				return;
			}
			mqf8.a(initHandlers, j);
		}

		public virtual void a(PVIA stage)
		{
			graphStages.Add(stage);
		}

		public virtual void b(PVIA stage)
		{
			int i = graphStages.IndexOf(stage);
			if (i < 0)
			{
				return;
			}
			mqf8.a(graphStages, i);
		}
	}

	/// <summary>
	/// The maps come from the graph in the constructor and must be handed back through c(graph).
	/// Aggregates such as weightedNodeCount and averageWeight depend on RVDI being called after any
	/// change to the counts or weight sums.
	/// </summary>
	internal class iVD8 : vV8G
	{
		protected int zVDw;

		private int nodeCount;

		private int weightedNodeCount;

		private int edgeCount;

		/// <summary>
		/// Reused by k0() on each call, so a returned span is overwritten by the next call.
		/// </summary>
		private DVIV span;

		private DVIV centerSum;

		private DVIV centerSquareSum;

		private double weightSum;

		private double weightSquareSum;

		private double averageWeight;

		private LqyC graph;

		private NqCc nodeMap;

		private XqXT edgeMap;

		private IList<object> listeners;

		/// <summary>
		/// The listener list is created before Initialize, because building node infos sets
		/// centers, which fires move notifications.
		/// </summary>
		public iVD8(LqyC layoutGraph)
		{
			span = new zVy9();
			centerSum = new zVy9();
			centerSquareSum = new zVy9();
			listeners = new Lqf3();
			graph = layoutGraph;
			nodeMap = layoutGraph.IjbT();
			edgeMap = layoutGraph.Cjb0();
			Initialize();
		}

		public virtual void a(EVIR listener)
		{
			listeners.Add(listener);
		}

		public virtual void b(EVIR listener)
		{
			int index = listeners.IndexOf(listener);
			if (index < 0)
			{
				return;
			}
			mqf8.a(listeners, index);
		}

		/// <summary>
		/// Notifies from an array sized to the listener count at this moment rather than iterating
		/// the list itself; returns early when mqf8.b reports on the list.
		/// </summary>
		internal virtual void a(XV8d nodeSpan, double oldX, double oldY, double oldZ, double newX, double newY, double newZ)
		{
			if (mqf8.b(listeners))
			{
				return;
			}
			GVIG.pVIP moveEvent = new GVIG.pVIP(this, nodeSpan, oldX, oldY, oldZ, newX, newY, newZ);
			EVIR[] snapshot = new EVIR[listeners.Count];
			mqf8.a(listeners, snapshot);
			for (int i = 0; i < snapshot.Length; i++)
			{
				snapshot[i].a(moveEvent);
			}
		}

		/// <summary>
		/// Node weights start at 0.9 without going through the weight setter, so the sums are set
		/// in bulk. With 10 nodes, weightSum is 9 and weightSquareSum is 8.1 (0.81 each).
		/// </summary>
		private void InitializeNodes(LqyC layoutGraph)
		{
			gqJh nodes = layoutGraph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				nodeMap.Set(node, a(node));
				nodes.fj57();
			}
			weightSum = nodeCount * 0.9;
			weightSquareSum = 0.81 * nodeCount;
			RVDI();
		}

		public virtual int d()
		{
			return weightedNodeCount;
		}

		public virtual void a(int value)
		{
			weightedNodeCount = value;
			RVDI();
		}

		/// <summary>
		/// Must run after InitializeNodes, because each DV8P reads its endpoints' node infos from
		/// nodeMap when constructed.
		/// </summary>
		private void InitializeEdges(LqyC layoutGraph)
		{
			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				edgeMap.Set(edge, CreateEdgeInfo(edge));
				edges.fj57();
			}
		}

		/// <summary>
		/// Bumps the revision returned by kv(), then rebuilds node aggregates before edges, so new
		/// edge infos find their node infos.
		/// </summary>
		protected internal virtual void e()
		{
			zVDw++;
			UpdateNodes();
			UpdateEdges();
		}

		private void UpdateEdges()
		{
			edgeCount = graph.vAmy();
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				pV8m info = (pV8m) edgeMap.Get(edge);
				if (info == null)
				{
					info = CreateEdgeInfo(edge);
					edgeMap.Set(edge, info);
				}
				edges.fj57();
			}
		}

		private DV8P CreateEdgeInfo(zaldaNia.Algorithms.Edge edge)
		{
			return new DV8P(this, edge);
		}

		/// <summary>
		/// Recomputes every aggregate from scratch, creating infos for nodes that have none.
		/// </summary>
		private void UpdateNodes()
		{
			nodeCount = graph.yAmf();
			weightedNodeCount = 0;
			weightSum = 0.0;
			weightSquareSum = 0.0;
			centerSum.MjJM();
			centerSquareSum.MjJM();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				DV8p info = (DV8p) nodeMap.Get(node);
				if (info == null)
				{
					info = a(node);
					nodeMap.Set(node, info);
				}
				// Only nodes whose ls() is below 1.0 count toward weightedNodeCount; a fresh info
				// has ls() equal to 0.0, the double field's default, so it counts.
				if (info.ls() < 1.0)
				{
					weightedNodeCount++;
				}
				// Weight sums include every node, not just counted ones. For example, four nodes
				// of weight 0.9 with one at ls() of 1.0 give averageWeight 3.6 / 3 = 1.2.
				double weight = info.lp();
				weightSum += weight;
				weightSquareSum += weight * weight;
				iVIq center = info.lj();
				centerSum.SjJN(center);
				double x = center.l5();
				centerSquareSum.m6(centerSquareSum.l5() + x * x);
				double y = center.l6();
				centerSquareSum.m7(centerSquareSum.l6() + y * y);
				double z = center.l7();
				centerSquareSum.m8(centerSquareSum.l7() + z * z);
				nodes.fj57();
			}
			RVDI();
		}

		/// <summary>
		/// Rebuilds only node count and weight aggregates; center sums are left alone.
		/// </summary>
		internal virtual void f()
		{
			nodeCount = graph.yAmf();
			weightedNodeCount = 0;
			weightSum = 0.0;
			weightSquareSum = 0.0;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				DV8p info = (DV8p) nodeMap.Get(node);
				if (info == null || info.ls() < 1.0)
				{
					weightedNodeCount++;
				}
				// A node with no info is treated as a fresh one: counted, with the default weight
				// 0.9.
				double weight = info == null ? 0.9 : info.lp();
				weightSum += weight;
				weightSquareSum += weight * weight;
				nodes.fj57();
			}
			RVDI();
		}

		protected virtual DV8p a(rAp6 node)
		{
			return new DV8p(this, node);
		}

		public virtual int kv()
		{
			return zVDw;
		}

		public virtual double kw()
		{
			return MathUtil.StandardDeviation(graph.qAm8(), weightSum, weightSquareSum);
		}

		public virtual double kx()
		{
			return MathUtil.StandardDeviation(graph.qAm8(), centerSum.l5(), centerSquareSum.l5());
		}

		public virtual double ky()
		{
			return MathUtil.StandardDeviation(graph.qAm8(), centerSum.l6(), centerSquareSum.l6());
		}

		public virtual double kz()
		{
			return MathUtil.StandardDeviation(graph.qAm8(), centerSum.l7(), centerSquareSum.l7());
		}

		/// <summary>
		/// averageWeight is 0.0 when no node is counted, which avoids dividing by zero.
		/// </summary>
		internal void RVDI()
		{
			averageWeight = weightedNodeCount > 0 ? weightSum / weightedNodeCount : 0.0;
		}

		/// <summary>
		/// Holds the mean center over nodeCount in each axis.
		/// </summary>
		public virtual iVIq k0()
		{
			span.m6(k1());
			span.m7(k2());
			span.m8(k3());
			return span;
		}

		/// <summary>
		/// Mean of the center x coordinates, or 0.0 when there are no nodes; k2 and k3 do the same
		/// for y and z.
		/// </summary>
		public virtual double k1()
		{
			return nodeCount <= 0 ? 0.0 : centerSum.l5() / nodeCount;
		}

		public virtual double k2()
		{
			return nodeCount <= 0 ? 0.0 : centerSum.l6() / nodeCount;
		}

		public virtual double k3()
		{
			return nodeCount <= 0 ? 0.0 : centerSum.l7() / nodeCount;
		}

		public virtual XV8d GjJE(rAp6 node)
		{
			return (XV8d) nodeMap.Get(node);
		}

		public virtual DV8p b(rAp6 node)
		{
			return (DV8p) nodeMap.Get(node);
		}

		/// <summary>
		/// nodeCount must be set before InitializeNodes, which derives the weight sums from it.
		/// </summary>
		private void Initialize()
		{
			edgeCount = graph.vAmy();
			nodeCount = graph.yAmf();
			weightedNodeCount = nodeCount;
			InitializeNodes(graph);
			InitializeEdges(graph);
		}

		/// <summary>
		/// Writes each node's geometry back to the graph. The center is turned into a top-left
		/// corner, the inverse of DV8p.d(): for center x 20 and width 20, X becomes 10. The z
		/// coordinate is stored only when the graph supplies an IDataAcceptor under wl5v.Kl5o.
		/// </summary>
		public virtual void BjeZ()
		{
			IDataAcceptor zValues = graph.ijb7(wl5v.Kl5o) as IDataAcceptor;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				DV8p info = b(node);
				eAYX layout = graph.OjLx(node);
				layout.Hje1(info.lk() - layout.Aj2A / 2.0, info.ll() - layout.Vj2V / 2.0);
				layout.Mjem(info.lo(), info.ln());
				if (zValues != null)
				{
					zValues.SetDouble(node, info.lm());
				}
				nodes.fj57();
			}
		}

		internal virtual int i()
		{
			return edgeCount;
		}

		public virtual LqyC k5()
		{
			return graph;
		}

		public virtual double k6()
		{
			return averageWeight;
		}

		public virtual int AjJe()
		{
			return nodeCount;
		}

		/// <summary>
		/// The factors of 2 cancel, so this is ky() / kx(); with kx() at 0, double division yields
		/// infinity or NaN.
		/// </summary>
		public virtual double sj2T()
		{
			double h = ky() * 2.0;
			double g = kx() * 2.0;
			return h / g;
		}

		public virtual pV8m fjJ2(zaldaNia.Algorithms.Edge edge)
		{
			return (pV8m) edgeMap.Get(edge);
		}

		public virtual DV8P b(zaldaNia.Algorithms.Edge edge)
		{
			return (DV8P) edgeMap.Get(edge);
		}

		/// <summary>
		/// Refuses any graph other than the one given to the constructor. Afterwards the maps and
		/// graph are null, so this instance must not be used again.
		/// </summary>
		public virtual void c(LqyC layoutGraph)
		{
			if (layoutGraph != graph)
			{
				throw new System.InvalidOperationException();
			}
			layoutGraph.Djb6(nodeMap);
			nodeMap = null;
			layoutGraph.Fjbv(edgeMap);
			edgeMap = null;
			graph = null;
		}

		/// <summary>
		/// Caches both endpoint infos at construction, so they must already be in nodeMap.
		/// </summary>
		public class DV8P : pV8m
		{
			private zaldaNia.Algorithms.Edge edge;

			private DV8p sourceInfo;

			private DV8p targetInfo;

			private DVIV delta;

			private double spacing = 50.0;

			private readonly iVD8 owner;

			internal DV8P(iVD8 owner, zaldaNia.Algorithms.Edge edge)
			{
				this.owner = owner;
				delta = new zVy9();
				this.edge = edge;
				sourceInfo = this.owner.b(edge.Source);
				targetInfo = this.owner.b(edge.Target);
			}

			public virtual double k9()
			{
				return spacing;
			}

			public virtual void a(double value)
			{
				spacing = value;
			}

			/// <summary>
			/// For example, endpoint radii 10 and 15 with the default spacing 50 give 75.
			/// </summary>
			public virtual double la()
			{
				return sourceInfo.lt() + targetInfo.lt() + spacing;
			}

			public virtual zaldaNia.Algorithms.Edge a()
			{
				return edge;
			}

			public virtual rAp6 b()
			{
				return edge.Source;
			}

			public virtual rAp6 c()
			{
				return edge.Target;
			}

			internal virtual DV8p d()
			{
				return sourceInfo;
			}

			internal virtual DV8p e()
			{
				return targetInfo;
			}

			public virtual XV8d lb()
			{
				return sourceInfo;
			}

			public virtual XV8d lc()
			{
				return targetInfo;
			}

			/// <summary>
			/// Writes the difference of the endpoint centers into the reused delta vector and
			/// returns the absolute value of its GjJo.
			/// </summary>
			public virtual double f()
			{
				sourceInfo.lj().OjJW(targetInfo.lj(), delta);
				return System.Math.Abs(delta.GjJo());
			}
		}

		/// <summary>
		/// Changes to the center or weight go through setters that adjust the owner's running sums,
		/// so those fields must not be written directly.
		/// </summary>
		public class DV8p : XV8d
		{
			private DVIV center;

			private double width;

			private double height;

			private DVIV force;

			private rAp6 node;

			private double degree;

			private double radius;

			private XV8d customization;

			/// <summary>
			/// Bits 1 and 2 are set by b(bool) and a(bool), while b() and c() overwrite the whole
			/// value with 5 or 4.
			/// </summary>
			private short state;

			private double customValue;

			private readonly iVD8 owner;

			private double weight = 0.9;

			internal DV8p(iVD8 owner, rAp6 node)
			{
				this.owner = owner;
				center = new zVy9();
				force = new zVy9();
				this.node = node;
				d();
			}

			public virtual bool ld()
			{
				return customization != null;
			}

			public virtual bool le()
			{
				// Compares whole values, not bits. After a(true) on state 4, state becomes 6 and
				// le() returns false; likewise lg() is false in state 5 although bit 1 is set.
				return state == 2 || state == 3;
			}

			public virtual void a(bool value)
			{
				if (value)
				{
					state |= 2;
				}
				else
				{
					state &= -3;
				}
			}

			public virtual XV8d lf()
			{
				return customization;
			}

			public virtual void a(XV8d value)
			{
				customization = value;
			}

			public virtual bool lg()
			{
				return state == 1 || state == 3;
			}

			public virtual void b(bool value)
			{
				if (value)
				{
					state |= 1;
				}
				else
				{
					state &= -2;
				}
			}

			public virtual bool lh()
			{
				return state == 4;
			}

			public virtual bool li()
			{
				return state == 5;
			}

			public virtual void b()
			{
				state = 5;
			}

			public virtual void c()
			{
				state = 4;
			}

			/// <summary>
			/// Reads the node's layout box: for X 10 and width 20 the center x is 20. z always
			/// starts at 0.0.
			/// </summary>
			public virtual void d()
			{
				eAYX layout = owner.graph.OjLx(node);
				e(layout.Aj2A, layout.Vj2V);
				a(layout.X + layout.Aj2A / 2.0, layout.Y + layout.Vj2V / 2.0, 0.0);
			}

			public virtual void e(double newWidth, double newHeight)
			{
				width = newWidth;
				height = newHeight;
				UpdateRadius();
			}

			/// <summary>
			/// The mean of half-width and half-height. For example, a 20 by 40 box gives 15.
			/// f(double) can override it until the size is set again.
			/// </summary>
			private void UpdateRadius()
			{
				radius = (width + height) / 4.0;
			}

			public virtual void e()
			{
				UpdateRadius();
			}

			/// <summary>
			/// Adjusts the owner's sum and sum of squares by the change. For x moving from 10 to
			/// 14, the sum rises by 4 and the square sum by 196 - 100 = 96.
			/// </summary>
			private void UpdateSumX(double oldValue, double newValue)
			{
				owner.centerSum.m6(owner.centerSum.l5() - oldValue + newValue);
				owner.centerSquareSum.m6(owner.centerSquareSum.l5() + (newValue * newValue - oldValue * oldValue));
			}

			private void UpdateSumY(double oldValue, double newValue)
			{
				owner.centerSum.m7(owner.centerSum.l6() - oldValue + newValue);
				owner.centerSquareSum.m7(owner.centerSquareSum.l6() + (newValue * newValue - oldValue * oldValue));
			}

			private void UpdateSumZ(double oldValue, double newValue)
			{
				owner.centerSum.m8(owner.centerSum.l7() - oldValue + newValue);
				owner.centerSquareSum.m8(owner.centerSquareSum.l7() + (newValue * newValue - oldValue * oldValue));
			}

			/// <summary>
			/// Each axis sum is updated with the current coordinate before that coordinate is
			/// overwritten; the old values captured first are passed to the move notification.
			/// </summary>
			public virtual void a(double x, double y, double z)
			{
				double oldX = center.l5();
				double oldY = center.l6();
				double oldZ = center.l7();
				UpdateSumX(center.l5(), x);
				center.m6(x);
				UpdateSumY(center.l6(), y);
				center.m7(y);
				UpdateSumZ(center.l7(), z);
				center.m8(z);
				owner.a(this, oldX, oldY, oldZ, x, y, z);
			}

			public virtual iVIq lj()
			{
				return center;
			}

			public virtual void a(iVIq value)
			{
				a(value.l5(), value.l6(), value.l7());
			}

			/// <summary>
			/// The other axes are passed unchanged as both old and new values in the notification;
			/// b and c below do the same for y and z.
			/// </summary>
			public virtual void a(double value)
			{
				double oldX = center.l5();
				UpdateSumX(center.l5(), value);
				center.m6(value);
				owner.a(this, oldX, center.l6(), center.l7(), value, center.l6(), center.l7());
			}

			public virtual void b(double value)
			{
				double oldY = center.l6();
				UpdateSumY(center.l6(), value);
				center.m7(value);
				owner.a(this, center.l5(), oldY, center.l7(), center.l5(), value, center.l7());
			}

			public virtual void c(double value)
			{
				double oldZ = center.l7();
				UpdateSumZ(center.l7(), value);
				center.m8(value);
				owner.a(this, center.l5(), center.l6(), oldZ, center.l5(), center.l6(), value);
			}

			public virtual double lk()
			{
				return center.l5();
			}

			public virtual double ll()
			{
				return center.l6();
			}

			public virtual double lm()
			{
				return center.l7();
			}

			public virtual double ln()
			{
				return height;
			}

			public virtual double lo()
			{
				return width;
			}

			public virtual double lp()
			{
				return weight;
			}

			/// <summary>
			/// Sums are adjusted before the field changes. For weight 0.9 to 1.5, weightSum rises
			/// by 0.6 and weightSquareSum by 2.25 - 0.81 = 1.44.
			/// </summary>
			public virtual void d(double value)
			{
				UpdateWeightSums(weight, value);
				weight = value;
			}

			private void UpdateWeightSums(double oldValue, double newValue)
			{
				owner.weightSum += newValue - oldValue;
				owner.weightSquareSum += newValue * newValue - oldValue * oldValue;
				owner.RVDI();
			}

			public virtual void f()
			{
				force.MjJM();
			}

			public virtual iVIq lq()
			{
				return force;
			}

			public virtual void b(iVIq value)
			{
				force.SjJN(value);
			}

			/// <summary>
			/// Moves relative to the current center, unlike d(iVIq), which sets an absolute
			/// position.
			/// </summary>
			public virtual void c(iVIq offset)
			{
				a(offset.l5() + center.l5(), offset.l6() + center.l6(), offset.l7() + center.l7());
			}

			public virtual void d(iVIq position)
			{
				a(position.l5(), position.l6(), position.l7());
			}

			public virtual rAp6 lr()
			{
				return node;
			}

			public virtual double ls()
			{
				return degree;
			}

			public virtual void e(double value)
			{
				degree = value;
			}

			public virtual double lt()
			{
				return radius;
			}

			public virtual void f(double value)
			{
				radius = value;
			}

			public virtual double lu()
			{
				return customValue;
			}

			public virtual void g(double value)
			{
				customValue = value;
			}

			/// <summary>
			/// The box's left edge; lw, lx and ly give the right, top and bottom edges from the
			/// center and size.
			/// </summary>
			public virtual double lv()
			{
				return lk() - width / 2.0;
			}

			public virtual double lw()
			{
				return lk() + width / 2.0;
			}

			public virtual double lx()
			{
				return ll() - height / 2.0;
			}

			public virtual double ly()
			{
				return ll() + height / 2.0;
			}

			internal virtual DVIV g()
			{
				return force;
			}
		}
	}

	/// <summary>
	/// Combines the mean center from k0() with the node's center through OjJW into the caller's
	/// vector and returns that same vector.
	/// </summary>
	internal class QV8x : XVsv
	{
		public virtual iVIq cjJl(XV8d span, fVsQ context, DVIV result)
		{
			context.ne().k0().OjJW(span.lj(), result);
			return result;
		}
	}
}
