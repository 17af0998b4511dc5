/*
 * Runs a force-directed layout in three coordinates. Each active node is moved again and again
 * along the sum of edge attraction, pairwise repulsion, pull toward the mean position and a small
 * jitter, and a per-node heat sets how far it moves. That heat goes up or down depending on how
 * the new force direction compares with the previous one. Yji9 builds per-node records (glxw)
 * through InitializeNodes, or through InitializeGroupedGraph when klQi.XlQN is false, then runs
 * shuffled rounds until total heat, an iteration cap, the time limit or the abort handler ends
 * them. Afterwards it writes coordinates back and undoes its temporary edges. The partial helper,
 * the accelerator, the position sum and the heat totals are shared state that the force methods,
 * ApplyMove and NYPp read and update, so every move sees the totals left by the one before it.
 */
using System;
using System.Collections.Generic;

using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Organic;
using zaldaNia.Layout.Tree;

using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	/// <summary>
	/// Layout stage whose settings are the accessor pairs below and whose run is Yji9. Per-node
	/// records live in nodeInfos between InitializeNodes and TjeK.
	/// </summary>
	public class DldW : bAT6
	{
		/// <summary>
		/// Key for boolean per-node values. InitializeNodes requires a provider under this key
		/// whenever scope is nonzero and throws InvalidOperationException without one.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> uldJ = new ThhK<bool>(typeof(DldW), "ClassicOrganicLayout", "AffectedNodesDpKey");

		/// <summary>
		/// Key for boolean per-node values that mark groups as fixed. Members of the outermost
		/// marked group are moved as offsets of that group, and GroupNodeStage fills this key for
		/// top-level groups in Fixed mode when no provider exists.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> QldK = new ThhK<bool>(typeof(DldW), "ClassicOrganicLayout", "FixedGroupNodesDpKey");

		/// <summary>
		/// Key for per-edge preferred lengths. GetPreferredEdgeLength ignores values that are zero
		/// or negative, and the mere presence of a provider switches the force code to per-edge
		/// factors.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> aldr = new phhg<double>(typeof(DldW), "ClassicOrganicLayout", "PreferredEdgeLengthDpKey");

		/// <summary>
		/// Scope code 0..3, checked by the Qjkg setter. Code 0 lays out every node, 1 and 3 count
		/// nodes passing either partialHelper test c or b, and 2 counts only nodes passing c.
		/// </summary>
		private sbyte scope = 0;

		/// <summary>
		/// Squared and multiplied by the active node count, this gives the heat limit that ends the
		/// iteration.
		/// </summary>
		private double stopHeatFactor = 0.0;

		/// <summary>
		/// Sum of the heat values of the active nodes. ApplyMove keeps it current by adding the
		/// heat delta of each move.
		/// </summary>
		private double totalHeat = 0;

		/// <summary>
		/// Sum of squared heats, kept current the same way; the depth-centering term divides by it.
		/// </summary>
		private double totalSquaredHeat = 0;

		/// <summary>
		/// Running sum of active node coordinates. Divided by the active count it gives the centre
		/// that gravity and depth centering pull toward, which is why NYPp adds every displacement
		/// to it.
		/// </summary>
		private DldW.Tlxt positionSum;

		/// <summary>
		/// Upper clamp for any node's heat, set to max(20 * preferred length, 10); for length 80
		/// that is 1600.
		/// </summary>
		private double maximumHeat = 0;

		private LqyC graph = null;

		/// <summary>
		/// One record per node, indexed by the node index mApJ.
		/// </summary>
		private DldW.glxw[] nodeInfos = null;

		private int nodeCount = 0;

		/// <summary>
		/// Records moved each round; shuffled in place before every round.
		/// </summary>
		private DldW.glxw[] activeNodes = null;

		/// <summary>
		/// Generator used for initial placement, shuffling, the sequential force path and the task
		/// seeds. It is built with a constant argument when deterministic mode is on.
		/// </summary>
		internal hqDO SlxV = null;

		/// <summary>
		/// Turned into gravityStrength = gravityFactor / (6 * preferred length) on each run; for
		/// example, factor 1 and length 80 give 1/480.
		/// </summary>
		private double gravityFactor = 0;

		private double gravityStrength = 0;

		private nqat timer = null;

		private khli abortHandler = null;

		private double attractionScale = 0;

		private double repulsionScale = 0;

		/// <summary>
		/// Per edge, L^-(attraction+1), where L is that edge's preferred length, indexed by nAyb.
		/// It is only filled when useEdgeFactors is set.
		/// </summary>
		private double[] edgeAttractionFactors = null;

		/// <summary>
		/// Per edge, L^(repulsion+1), where L is that edge's preferred length, indexed by nAyb.
		/// </summary>
		private double[] edgeRepulsionFactors = null;

		private bool groupSupportEnabled = false;

		private bool deterministic = false;

		private klQi hierarchy = null;

		/// <summary>
		/// Edges added by InitializeGroupedGraph from each node to each of its ancestor groups
		/// below the root; removed again after the run.
		/// </summary>
		private IList<Edge> insertedEdges = null;

		/// <summary>
		/// Edges whose two ends share the same outermost fixed group. They are taken out of the
		/// graph during iteration and put back by RestoreHiddenEdges.
		/// </summary>
		private IList<Edge> hiddenEdges = null;

		/// <summary>
		/// Oja1 position of each fixed group before the run. Restored hidden edges have their bends
		/// shifted by the group's displacement from this position.
		/// </summary>
		private IDictionary<object, object> originalPositions = null;

		/// <summary>
		/// Per-edge type code: 0 ordinary, 1 node to its direct parent, 2 node to a higher
		/// ancestor, 3 an edge for which hierarchy.EYUI is false. The force code also handles 4 and
		/// treats any other nonzero code as adding no force.
		/// </summary>
		private sbyte[] edgeTypes = null;

		/// <summary>
		/// Scale for group attraction, preferred length^-(groupAttractionExponent + 1).
		/// </summary>
		private double groupAttractionFactor = 0.0;

		/// <summary>
		/// Scale for the pull of a member toward its parent group, set from groupCompactness.
		/// </summary>
		private double groupCompactionFactor = 0.0;

		private Hlxf groupBoundsCalculator = null;

		/// <summary>
		/// For each node index, either -1 or the index of the outermost fixed group containing the
		/// node. Nodes with an entry of 0 or more are never active.
		/// </summary>
		private int[] fixedGroupRoots = null;

		private sbyte groupNodeMode = 0;

		private bool multiThreading = false;

		private bool skipDepthCentering = false;

		private FVXo partialHelper = null;

		private nVxT accelerator = null;

		/// <summary>
		/// Initial placement code 0..2: 0 places nodes inside a cube around the origin, 1 puts
		/// every node at the origin, 2 keeps the current x and y.
		/// </summary>
		private sbyte initialPlacement = 1;

		private double initialHeatFactor = 0.65;

		private double preferredEdgeLength = 80.0;

		private double iterationFactor = 3.0;

		private bool considerNodeSizes = true;

		private bool useEdgeFactors = true;

		private long maximumDuration = 30000L;

		private sbyte attraction = 1;

		private sbyte repulsion = 1;

		/// <summary>
		/// Number of moves between time and abort checks, recomputed as 1 + 100000 / nodeCount; for
		/// 1000 nodes that is 101.
		/// </summary>
		private int checkInterval = 1000;

		/// <summary>
		/// Power applied to distance in group attraction; set to 2 only when compactness is exactly
		/// 0.
		/// </summary>
		private int groupAttractionExponent = 1;

		private int groupCompactionExponent = 1;

		private double groupCompactness = 0.2;

		/// <summary>
		/// Most defaults come from the field initializers. stopHeatFactor evaluates to 1.0 here, so
		/// the heat limit starts out equal to the active node count.
		/// </summary>
		public DldW() : base()
		{
			stopHeatFactor = Math.Max(0.1, 1.0);
			groupBoundsCalculator = new dVl0();
			wjiF(new GroupNodeStage(this));
			sjiy(false);
			((KlRg)gjiE).Tjwu(Eqzs.Linear);
		}

		internal virtual bool LYGc()
		{
			return skipDepthCentering;
		}

		internal virtual void JYGd(bool g)
		{
			skipDepthCentering = g;
		}

		internal virtual void fYGx(FVXo g)
		{
			partialHelper = g;
		}

		public virtual bool tYG5()
		{
			return multiThreading;
		}

		public virtual void vYGo(bool g)
		{
			multiThreading = g;
		}

		public virtual int FYGX()
		{
			return repulsion;
		}

		/// <summary>
		/// Repulsion code. The repulsive force falls off as 1 / gap^(code + 1), so 0, 1 and 2 give
		/// first to third power; other values throw.
		/// </summary>
		public virtual void HYGJ(int g)
		{
			if (g > 2 || g < 0)
			{
				throw new ArgumentException("Repulsion must lie within [0,2]");
			}

			repulsion = (sbyte)g;
		}

		public virtual int RYGC()
		{
			return attraction;
		}

		/// <summary>
		/// Attraction code. The pull along an edge grows as (gap / preferred length)^(code + 1), so
		/// 0, 1 and 2 give linear to cubic pull.
		/// </summary>
		public virtual void TYGr(int g)
		{
			if (g > 2 || g < 0)
			{
				throw new ArgumentException("Attraction must lie within [0,2]");
			}

			attraction = (sbyte)g;
		}

		[CanBeNull]
		public virtual Hlxf IjQH
		{
			get
			{
				return groupBoundsCalculator;
			}

			set
			{
				groupBoundsCalculator = value;
			}
		}

		public virtual double sYGL()
		{
			return groupCompactness;
		}

		/// <summary>
		/// A NaN argument also fails this check, because every comparison with NaN is false.
		/// </summary>
		public virtual void AYGn(double g)
		{
			if (!(g >= 0 && g <= 1))
			{
				throw new ArgumentException(g.ToString() + " not in [0,1]");
			}

			groupCompactness = g;
		}

		public virtual qlg5 zYGa()
		{
			return (qlg5)groupNodeMode;
		}

		/// <summary>
		/// Only the three named values pass; any other cast number throws with that number as the
		/// message.
		/// </summary>
		public virtual void eYGD(qlg5 g)
		{
			if (g != qlg5.Fixed && g != qlg5.Normal && g != qlg5.Ignore)
			{
				throw new ArgumentException(Convert.ToString((sbyte)g));
			}

			groupNodeMode = (sbyte)g;
		}

		public virtual double tYGI()
		{
			return initialHeatFactor;
		}

		/// <summary>
		/// No range check here; InitializeNodes clamps the resulting start heat to [0.1,
		/// maximumHeat].
		/// </summary>
		public virtual void uYGf(double g)
		{
			initialHeatFactor = g;
		}

		public virtual double DYGZ()
		{
			return stopHeatFactor;
		}

		/// <summary>
		/// No range check. A factor of 0.5 makes the heat limit 0.25 per active node.
		/// </summary>
		public virtual void xYGy(double g)
		{
			stopHeatFactor = g;
		}

		public virtual bool VYG4()
		{
			return deterministic;
		}

		public virtual void aYGQ(bool g)
		{
			deterministic = g;
		}

		public virtual bool HYPH()
		{
			return groupSupportEnabled;
		}

		public virtual void tYPA(bool g)
		{
			groupSupportEnabled = g;
		}

		public virtual double yYPq()
		{
			return gravityFactor;
		}

		public virtual void pYPl(double g)
		{
			gravityFactor = g;
		}

		public virtual zaldaNia.Layout.Organic.Scope Qjkg
		{
			get
			{
				return (zaldaNia.Layout.Organic.Scope)scope;
			}

			set
			{
				sbyte num = (sbyte)value;
				if (num > 3 || num < 0)
				{
					throw new ArgumentException("Invalid scope: " + ((sbyte)value).ToString());
				}

				scope = (sbyte)value;
				// Any nonzero scope also forces the initial placement to vlgc.AsIs, so a later
				// VYPG call is needed to choose another mode.
				if (scope != 0)
				{
					VYPG(vlgc.AsIs);
				}
			}
		}

		public virtual vlgc KYPR()
		{
			return (vlgc)initialPlacement;
		}

		/// <summary>
		/// Accepts codes 0..2. Setting a nonzero scope afterwards overrides the choice.
		/// </summary>
		public virtual void VYPG(vlgc g)
		{
			sbyte h = (sbyte)g;
			if (h >= 0 && h <= 2)
			{
				initialPlacement = (sbyte)g;
			}
			else
			{
				throw new ArgumentException("Invalid initial placement mode: " + ((sbyte)g).ToString());
			}
		}

		public virtual long WjkU()
		{
			return maximumDuration;
		}

		/// <summary>
		/// Compared with timer.e() each time the check countdown runs out; zero is accepted.
		/// </summary>
		public virtual void wjkF(long g)
		{
			if (g < 0)
			{
				throw new ArgumentException("Negative maximum duration: " + g.ToString());
			}

			maximumDuration = g;
		}

		public virtual double gYPj()
		{
			return iterationFactor;
		}

		public virtual void UYPY(double g)
		{
			iterationFactor = g;
		}

		public virtual double VjKl()
		{
			return preferredEdgeLength;
		}

		/// <summary>
		/// Negative values throw. The value feeds every attraction and repulsion scale factor, the
		/// initial heat and the heat cap.
		/// </summary>
		public virtual void IjKh(double g)
		{
			if (g < 0)
			{
				throw new ArgumentException("Negative preferred edge length: " + g.ToString());
			}

			preferredEdgeLength = g;
		}

		public virtual bool nYP3()
		{
			return considerNodeSizes;
		}

		/// <summary>
		/// When true, forces use the gap between node radii (mlgh) instead of the centre distance.
		/// </summary>
		public virtual void NYPO(bool g)
		{
			considerNodeSizes = g;
		}

		public override void hjir(bool g)
		{
			base.hjir(g);
		}

		internal virtual void aYP1(nVxT g)
		{
			accelerator = g;
		}

		/// <summary>
		/// Runs one layout: set up the records, iterate rounds of moves until IsFinished, then
		/// write results and tear down grouped or group-support state. A null graph returns at
		/// once.
		/// </summary>
		public override void Yji9(LqyC g)
		{
			if (g == null)
			{
				return;
			}

			graph = g;
			abortHandler = khli.shl7(graph);
			// A helper is created here only when none was injected through fYGx and a partial
			// scope is set. Only a helper created here is released through partialHelper.a(g) and
			// cleared, and that happens on every return path below.
			bool ownsPartialHelper = partialHelper == null && scope != 0;
			if (ownsPartialHelper)
			{
				partialHelper = new FVXo(g, this);
				partialHelper.a(g, scope);
			}

			if (accelerator != null)
			{
				accelerator.a(new AcceleratorContext(this));
			}

			// When klQi.XlQN holds, the flat setup runs, bracketed by gVCH calls a and then c (or
			// b on failure) if group support is enabled. Otherwise the grouped setup runs.
			bool grouped = !klQi.XlQN(graph);
			gVCH groupSupport = null;
			if (!grouped)
			{
				groupSupport = new gVCH(g);
				if (HYPH())
				{
					groupSupport.a();
				}

				// InitializeNodes returns false for an empty graph, for scope 1 or 3 when no node
				// passes test c, or when no node ends up active.
				if (!InitializeNodes(g))
				{
					if (HYPH())
					{
						groupSupport.b();
					}

					if (ownsPartialHelper)
					{
						partialHelper.a(g);
						partialHelper = null;
					}

					return;
				}
			}
			else if (!InitializeGroupedGraph(g))
			{
				// The grouped setup failed after inserting edges, so they are removed and the
				// hidden edges restored here, because FinishGroupedLayout is never reached.
				RemoveInsertedEdges();
				RestoreHiddenEdges();
				insertedEdges = null;
				if (ownsPartialHelper)
				{
					partialHelper.a(g);
					partialHelper = null;
				}

				return;
			}

			if (accelerator != null)
			{
				accelerator.y();
			}

			// Parallel evaluation is used only when enabled and at least 20 nodes are active. The
			// executor is released in the finally block even if a move throws.
			bool useParallel = multiThreading && activeNodes.Length >= 20;
			Lqsr executor = useParallel ? rqag.a().njsl() : rqag.vqa5.njsl();
			// Sized by qAm8 and indexed by mApJ, like nodeInfos.
			bool[] visited = new bool[g.qAm8()];
			// Reused for every node in the sequential path; the parallel path builds new tasks for
			// each pass.
			NodeMoveTask task = new NodeMoveTask(this, null);
			int half = activeNodes.Length / 2;
			long iterations = 0L;
			// Counted in single node moves: iterationFactor * n^2 + 20n, passed through gqw7.c and
			// raised to at least 10000. For example, n = 100 with factor 3 gives 32000 before
			// gqw7.c.
			long maxIterations = gqw7.c(iterationFactor * Square((long)activeNodes.Length) + 20 * activeNodes.Length);
			maxIterations = Math.Max(maxIterations, 10000L);
			// This allows an average heat of stopHeatFactor^2 per active node. With the default
			// 1.0 and 50 active nodes, the run ends once total heat falls to 50.
			double heatLimit = stopHeatFactor * stopHeatFactor * activeNodes.Length;
			int checkCountdown = checkInterval;
			try
			{
				while (!IsFinished(heatLimit, iterations, maxIterations))
				{
					if (checkCountdown <= 0)
					{
						// Time and abort are checked only when the countdown has run out. With an
						// accelerator, hitting either limit calls accelerator.x() instead of
						// leaving the loop.
						if (timer.e() > maximumDuration || abortHandler.nYq9())
						{
							if (accelerator == null)
							{
								break;
							}

							accelerator.x();
						}

						checkCountdown = checkInterval;
					}

					// Each round moves the nodes in a new order.
					ShuffleActiveNodes();
					if (useParallel)
					{
						// Two passes, over [0, half) and then [half, n). Forces within one half
						// are computed side by side from the positions left by the previous pass,
						// then applied one at a time in task order, so the second half already
						// sees the first half's moves.
						int start = 0;
						int end = half;
						for (int pass = 0; pass < 2; pass++)
						{
							Lqf3 tasks = new Lqf3(end - start + 1);
							for (int index = start; index < end; index++)
							{
								tasks.Add(new NodeMoveTask(this, activeNodes[index]));
							}

							executor.ljsV(tasks);
							for (int index = 0; index < tasks.Count; index++)
							{
								ApplyMove(grouped, (NodeMoveTask)tasks[index]);
							}

							start = end;
							end = activeNodes.Length;
						}
					}
					else
					{
						for (int index = 0; index < activeNodes.Length; index++)
						{
							// The force methods skip nodes marked in visited, so the array must
							// start clear for each node. This path uses the shared SlxV rather
							// than a per-task generator.
							task.SetNode(activeNodes[index]);
							Mqfm.a(visited, false);
							task.ComputeForce(visited, SlxV);
							ApplyMove(grouped, task);
						}
					}

					if (accelerator != null)
					{
						accelerator.pjWu();
					}

					// Both counters advance by a whole round at once, so the iteration cap and the
					// next check can overshoot by up to n - 1 moves.
					iterations += activeNodes.Length;
					checkCountdown -= activeNodes.Length;
				}
			}
			finally
			{
				executor.qjsq();
			}

			// Results are written before grouped teardown, because FinishGroupedLayout removes the
			// inserted edges and then runs Qlmf on the written coordinates.
			WriteResults();
			if (grouped)
			{
				FinishGroupedLayout();
			}
			else if (HYPH())
			{
				groupSupport.c();
			}

			if (ownsPartialHelper)
			{
				partialHelper.a(g);
				partialHelper = null;
			}

			if (accelerator != null)
			{
				accelerator.ujoI();
			}
		}

		/// <summary>
		/// An accelerator takes over the stop decision entirely. Otherwise the run stops on low
		/// total heat or on the move cap, whichever comes first.
		/// </summary>
		private bool IsFinished(double heatLimit, long iterations, long maxIterations)
		{
			if (accelerator != null)
			{
				return accelerator.a(heatLimit, iterations, maxIterations);
			}

			return totalHeat <= heatLimit || iterations >= maxIterations;
		}

		/// <summary>
		/// Folds the heat change computed by jYPm into the totals, then moves the node through NYPp
		/// using the force and length stored by the task. In grouped runs, the parent's extent and
		/// the node's own radius are updated after the move.
		/// </summary>
		private void ApplyMove(bool grouped, NodeMoveTask task)
		{
			DldW.glxw info = task.GetNode();
			totalHeat += info.llgp;
			totalSquaredHeat += info.xlg9;
			NYPp(info, info.Vlgm, task.GetForceLength());
			if (grouped)
			{
				UpdateGroupRadius(info);
				AdaptNodeRadius(info);
			}
		}

		/// <summary>
		/// Builds the group hierarchy, adds ancestor edges, hides edges inside fixed groups,
		/// derives the group force constants, runs InitializeNodes and then assigns each record a
		/// kind and a parent record. Returns false when the graph is null or InitializeNodes fails.
		/// </summary>
		private bool InitializeGroupedGraph(LqyC layoutGraph)
		{
			graph = layoutGraph;
			if (layoutGraph == null)
			{
				return false;
			}

			hierarchy = new klQi(layoutGraph);
			insertedEdges = new List<Edge>(500);
			IDataProvider fixedGroups = layoutGraph.ijb7(QldK);
			fixedGroupRoots = new int[layoutGraph.qAm8()];
			rAp6 root = hierarchy.kYUL;
			// Fixed groups are handled here only without an accelerator. With one, a marked group
			// just gets kind 4 below and its members keep absolute positions.
			bool handleFixedGroups = fixedGroups != null && accelerator == null;
			if (handleFixedGroups)
			{
				originalPositions = new Bqwq();
			}

			for (gqJh cursor = layoutGraph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				// Stays -1 until an enclosing fixed group is found. A node directly under the root
				// keeps -1 and gets no inserted edges.
				fixedGroupRoots[node.mApJ()] = -1;
				rAp6 ancestor = hierarchy.MYUt(node);
				if (ancestor == root)
				{
					continue;
				}

				bool insideFixedGroup = false;
				if (handleFixedGroups)
				{
					// Finds the nearest marked ancestor. The following loop keeps climbing so that
					// the outermost marked ancestor wins, which collapses nested fixed groups into
					// their outermost one.
					while (ancestor != root)
					{
						if (fixedGroups.GetBool(ancestor))
						{
							insideFixedGroup = true;
							break;
						}

						ancestor = hierarchy.MYUt(ancestor);
					}
				}

				if (insideFixedGroup)
				{
					rAp6 outermost = ancestor;
					for (ancestor = hierarchy.MYUt(ancestor); ancestor != root; ancestor = hierarchy.MYUt(ancestor))
					{
						if (fixedGroups.GetBool(ancestor))
						{
							outermost = ancestor;
						}
					}

					fixedGroupRoots[node.mApJ()] = outermost.mApJ();
				}
				else
				{
					// A node outside fixed groups gets one new edge to each ancestor below the
					// root. A node two groups deep gets two edges, later typed 1 for its parent
					// and 2 for its grandparent.
					for (ancestor = hierarchy.MYUt(node); ancestor != root; ancestor = hierarchy.MYUt(ancestor))
					{
						insertedEdges.Add(layoutGraph.fjbV(node, ancestor));
					}
				}
			}

			if (handleFixedGroups)
			{
				hiddenEdges = new List<Edge>(32);
				fqJR edges = layoutGraph.Cjbp();
				// Only edges whose ends have the same non-negative fixed root are hidden. Edges
				// that leave the group stay in the graph.
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					edges.fj57();
					int rootIndex = fixedGroupRoots[edge.Source.mApJ()];
					if (rootIndex >= 0 && fixedGroupRoots[edge.Target.mApJ()] == rootIndex)
					{
						layoutGraph.xjbP(edge);
						hiddenEdges.Add(edge);
					}
				}
			}

			// Maps compactness to exponents and a weight. Compactness 0 gives exponents 2 and 0
			// with weight 0.001. Below 0.1 the weight is 0.001 + 0.01c. Otherwise it is 0.011 +
			// 10c^3, so the default 0.2 gives 0.091.
			double compactness = sYGL();
			double compactionWeight;
			if (compactness == 0)
			{
				groupAttractionExponent = 2;
				groupCompactionExponent = 0;
				compactionWeight = 0.001;
			}
			else if (compactness < 0.1)
			{
				groupAttractionExponent = 0;
				groupCompactionExponent = 0;
				compactionWeight = 0.001 + 0.01 * compactness;
			}
			else
			{
				groupAttractionExponent = 0;
				groupCompactionExponent = 0;
				compactionWeight = 0.011 + compactness * compactness * compactness * 10.0;
			}

			// With exponent 0 and length 80 this is 1/80. At the default compactness the
			// compaction factor is 0.091 / 80, about 0.00114.
			groupAttractionFactor = Math.Pow(preferredEdgeLength, -(groupAttractionExponent + 1));
			groupCompactionFactor = compactionWeight * Math.Pow(preferredEdgeLength, -(groupCompactionExponent + 1));
			// On failure, the hierarchy, the fixed roots and the hidden edges are undone here,
			// while the caller removes the inserted edges.
			if (!InitializeNodes(layoutGraph))
			{
				if (hierarchy != null)
				{
					hierarchy.TjeK();
					hierarchy = null;
				}

				fixedGroupRoots = null;

				if (hiddenEdges != null)
				{
					for (int index = 0; index < hiddenEdges.Count; index++)
					{
						layoutGraph.Ajbj(hiddenEdges[index]);
					}

					hiddenEdges.Clear();
				}

				return false;
			}

			// Marks nodes already claimed as members of a fixed group. A fixed group that was
			// itself claimed that way does not claim its own descendants, so their offsets stay
			// relative to the outer group.
			bool[] assigned = new bool[layoutGraph.yAmf()];
			for (gqJh cursor = hierarchy.wYUa(hierarchy.kYUL).iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				DldW.glxw info = nodeInfos[node.mApJ()];
				// Kind codes set through info.a: 0 when vYUD is false or the group has no
				// children, 1 for a group with children, 3 for a fixed group handled here, 4 for a
				// fixed group when an accelerator is set. Records with kind 9 from the accelerator
				// keep that kind when vYUD is false.
				if (!hierarchy.vYUD(node))
				{
					if (!info.LlgY)
					{
						info.a((sbyte)0);
					}
				}
				else if (fixedGroups != null && fixedGroups.GetBool(node))
				{
					if (accelerator != null)
					{
						info.a((sbyte)4);
					}
					else
					{
						originalPositions[node] = layoutGraph.Oja1(node);
						info.a((sbyte)3);
						qqOh descendants = hierarchy.wYUa(node);
						info.elg1 = descendants;
						if (!assigned[node.mApJ()])
						{
							for (HhGx cell = descendants.kqOD; cell != null; cell = cell.ShGg())
							{
								rAp6 descendant = (rAp6)cell.AhGX;
								DldW.glxw descendantInfo = nodeInfos[descendant.mApJ()];
								descendantInfo.ylgu = info;
								assigned[descendant.mApJ()] = true;
								// Members store offsets from the group's ajKU/EjKF coordinates,
								// with depth 0. The force code adds the group's position back
								// whenever it needs an absolute one.
								descendantInfo.flgH = layoutGraph.ajKU(descendant) - layoutGraph.ajKU(node);
								descendantInfo.SlgA = layoutGraph.EjKF(descendant) - layoutGraph.EjKF(node);
								descendantInfo.PlgV = 0.0;
							}
						}
					}
				}
				else
				{
					Cqsf children = hierarchy.aYUs(node);
					if (children != null && children.Count != 0)
					{
						info.a((sbyte)1);
						info.elg1 = children;
					}
					else
					{
						info.a((sbyte)0);
					}
				}

				// Any record still without a parent record gets its direct parent group, unless
				// that parent is the root.
				if (info.ylgu == null && hierarchy.MYUt(node) != hierarchy.kYUL)
				{
					info.ylgu = nodeInfos[hierarchy.MYUt(node).mApJ()];
				}
			}

			// The value returned for the root is dropped. The call fills ClgO and mlgh of every
			// nested group that has children and is not kind 3.
			ComputeGroupRadius(hierarchy, hierarchy.kYUL);
			return true;
		}

		/// <summary>
		/// Returns an expected radius for a group from the radii of its children. Leaves, empty
		/// groups and kind 3 groups contribute their mlgh; other child groups recurse first.
		/// Example with two children of radius 20 and length 80: sum = 2400, sqrt(2400/3) = 28.3,
		/// plus 72 = 100.3, squared times 2 = 20112, sqrt = 141.8, halved = 70.9, plus 80 = 150.9.
		/// A group with no children gets just the preferred length.
		/// </summary>
		private double ComputeGroupRadius(klQi groupHierarchy, rAp6 group)
		{
			Cqsf children = groupHierarchy.aYUs(group);
			double sum = 0.0;
			for (HhGx cell = children.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 child = (rAp6)cell.AhGX;
				DldW.glxw info = nodeInfos[child.mApJ()];
				double radius;
				if (!groupHierarchy.vYUD(child) || groupHierarchy.aYUs(child).kqOp() || info.Klgj == 3)
				{
					radius = nodeInfos[child.mApJ()].mlgh;
				}
				else
				{
					radius = ComputeGroupRadius(groupHierarchy, child);
					info.ClgO = radius;
					info.mlgh = radius;
				}

				sum += radius * radius * 3.0;
			}

			return Math.Sqrt(Square(Math.Sqrt(sum / (children.Count + 1)) + preferredEdgeLength * 0.9) * children.Count) * 0.5 + preferredEdgeLength;
		}

		/// <summary>
		/// Each inserted edge is passed to kjbl only while SjbO holds for it. The list itself is
		/// not cleared; callers set it to null afterwards.
		/// </summary>
		private void RemoveInsertedEdges()
		{
			if (insertedEdges != null)
			{
				int index = 0;
				while (index < insertedEdges.Count)
				{
					Edge edge = insertedEdges[index];
					if (graph.SjbO(edge))
					{
						graph.kjbl(edge);
					}

					index++;
				}
			}
		}

		/// <summary>
		/// Puts each hidden edge back with Ajbj and shifts each of its Jjep() path points by the
		/// displacement of its fixed group, computed as current Oja1 minus the stored original. If
		/// a group moved by (30, -10), every bend of its inner edges moves by (30, -10). Edges
		/// without points are only put back.
		/// </summary>
		private void RestoreHiddenEdges()
		{
			if (hiddenEdges == null)
			{
				return;
			}

			for (int index = 0; index < hiddenEdges.Count; index++)
			{
				Edge edge = hiddenEdges[index];
				graph.Ajbj(edge);
				RAY7 path = graph.Pj2h(edge);
				if (path.Jjep() <= 0)
				{
					continue;
				}

				// Both ends share one outermost fixed group, so the parent record of the source
				// names that group.
				rAp6 fixedGroup = nodeInfos[edge.Source.mApJ()].ylgu.ylxZ;
				fhpl current = graph.Oja1(fixedGroup);
				fhpl original = (fhpl)originalPositions[fixedGroup];
				double dx = current.rhp3 - original.rhp3;
				double dy = current.LhpO - original.LhpO;
				for (int point = 0; point < path.Jjep(); point++)
				{
					fhpl location = path.kje9(point);
					path.YjeU(point, location.rhp3 + dx, location.LhpO + dy);
				}
			}
		}

		/// <summary>
		/// Removes inserted edges and restores hidden ones. Without an accelerator it then runs
		/// Qlmf with the group bounds calculator (IjQH, or a new dVl0), having temporarily switched
		/// its label setting to the labeling stage's mj8K value. Finally it drops all grouped
		/// state.
		/// </summary>
		private void FinishGroupedLayout()
		{
			RemoveInsertedEdges();
			RestoreHiddenEdges();
			if (accelerator == null)
			{
				bool considerLabels = false;
				FlA5 labeling = mji6 as FlA5;
				if (labeling != null)
				{
					considerLabels = labeling.mj8K();
				}

				Hlxf calculator;
				if (IjQH != null)
				{
					calculator = IjQH;
				}
				else
				{
					calculator = new dVl0();
				}

				bool previousSetting = false;
				DAvm adjustable = calculator as DAvm;
				if (adjustable != null)
				{
					previousSetting = adjustable.CjMj();
					adjustable.HjMY(considerLabels);
				}

				// Groups with no children keep their current bounds instead of being passed to the
				// inner calculator.
				Hlxf boundsCalculator = new EmptyGroupBoundsCalculator(calculator);
				// These two providers are detached with Ijbk during the Qlmf run and reattached
				// afterwards with ujeh under the same keys.
				IDataProvider groupProvider = graph.ijb7(Qlmf.rlm4);
				if (groupProvider != null)
				{
					graph.Ijbk(Qlmf.rlm4);
				}

				IDataProvider insetsProvider = graph.ijb7(RlV4.rlVQ);
				if (insetsProvider != null)
				{
					graph.Ijbk(RlV4.rlVQ);
				}

				new Qlmf((jAYF)null, boundsCalculator).ApplyLayout(graph);
				if (groupProvider != null)
				{
					graph.ujeh(Qlmf.rlm4, groupProvider);
				}

				if (insetsProvider != null)
				{
					graph.ujeh(RlV4.rlVQ, insetsProvider);
				}

				if (adjustable != null)
				{
					adjustable.HjMY(previousSetting);
				}
			}

			// Grouped state is dropped so that the next run starts from null; edgeTypes is cleared
			// here as well.
			insertedEdges = null;
			fixedGroupRoots = null;
			edgeTypes = null;
			if (hierarchy != null)
			{
				hierarchy.TjeK();
				hierarchy = null;
			}

			hiddenEdges = null;
		}

		/// <summary>
		/// Builds one record per node plus the active subset, sets the run-wide scales and the heat
		/// and position totals, and chooses between edge-factor and exponent forces. Returns false
		/// when the graph has no nodes, when scope 1 or 3 finds no node passing c, or when no node
		/// ends up active.
		/// </summary>
		private bool InitializeNodes(LqyC layoutGraph)
		{
			if (layoutGraph == null || layoutGraph.qAm8() < 1)
			{
				return false;
			}

			graph = layoutGraph;
			timer = new nqat();
			nodeCount = layoutGraph.yAmf();
			nodeInfos = new DldW.glxw[nodeCount];
			checkInterval = 1 + 100000 / nodeCount;
			// With gravity factor 1 and length 80, each unit of distance from the centre adds
			// 1/480 of force.
			gravityStrength = gravityFactor / (preferredEdgeLength * 6d);
			// With length 80 and both exponents 1, attraction scales by 1/6400 and repulsion by
			// 6400, so the two forces balance at a gap of 80.
			attractionScale = Math.Pow(preferredEdgeLength, -(attraction + 1));
			repulsionScale = Math.Pow(preferredEdgeLength, repulsion + 1);
			totalHeat = 0;
			totalSquaredHeat = 0;
			positionSum = new DldW.Tlxt();
			maximumHeat = Math.Max(20d * preferredEdgeLength, 10d);
			if (VYG4())
			{
				SlxV = new hqDO(666L);
			}
			else
			{
				SlxV = new hqDO();
			}

			double initialHeat;
			// Start heat is initialHeatFactor * length, clamped to [0.1, maximumHeat]. Defaults
			// 0.65 and 80 give 52, and placement code 2 scales it by 0.75 to 39.
			if (initialPlacement != 2)
			{
				initialHeat = Math.Max(0.1, Math.Min(initialHeatFactor * preferredEdgeLength, maximumHeat));
			}
			else
			{
				initialHeat = Math.Max(0.1, Math.Min(initialHeatFactor * preferredEdgeLength * 0.75, maximumHeat));
			}

			if (scope != 0 && layoutGraph.ijb7(uldJ) == null)
			{
				throw new InvalidOperationException("No DataProvider that specifies which nodes are to be laid out.");
			}

			// Counts the slots that activeNodes will need; each scope branch below computes it in
			// its own way.
			int remaining = nodeCount;
			switch (scope)
			{
				// Scopes 1 and 3 count nodes passing c or b, skip members of fixed groups, and
				// give up when no node passes c.
				case 1:
				case 3:
				{
					bool[] marked = new bool[layoutGraph.qAm8()];
					int affectedCount = 0;
					remaining = 0;
					for (gqJh cursor = layoutGraph.Vjbm(); cursor.vj5N(); cursor.fj57())
					{
						rAp6 node = cursor.qjnJ;
						if (fixedGroupRoots != null && fixedGroupRoots[node.mApJ()] >= 0)
						{
							continue;
						}

						if (partialHelper.c(node))
						{
							affectedCount++;
							remaining++;
							marked[node.mApJ()] = true;
						}
						else if (partialHelper.b(node))
						{
							remaining++;
							marked[node.mApJ()] = true;
						}
					}

					if (affectedCount < 1)
					{
						return false;
					}

					for (fqJR edges = layoutGraph.Cjbp(); edges.vj5N(); edges.fj57())
					{
						Edge edge = edges.SjnK;
						if (marked[edge.Source.mApJ()] || marked[edge.Target.mApJ()])
						{
							VlAI.KlVH(layoutGraph, edge, true);
						}
					}

					break;
				}

				// Scope 2 counts only nodes passing c that are outside fixed groups.
				case 2:
					remaining = 0;
					for (fqJR edges = layoutGraph.Cjbp(); edges.vj5N(); edges.fj57())
					{
						Edge edge = edges.SjnK;
						if (partialHelper.c(edge.Source) || partialHelper.c(edge.Target))
						{
							VlAI.KlVH(layoutGraph, edge, true);
						}
					}

					for (gqJh cursor = layoutGraph.Vjbm(); cursor.vj5N(); cursor.fj57())
					{
						rAp6 node = cursor.qjnJ;
						if (partialHelper.c(node) && (fixedGroupRoots == null || fixedGroupRoots[node.mApJ()] < 0))
						{
							remaining++;
						}
					}

					break;

				// Scope 0 counts every node except members of fixed groups.
				default:
					VlAI.blAz(layoutGraph, true);
					if (fixedGroupRoots != null)
					{
						for (int index = 0; index < fixedGroupRoots.Length; index++)
						{
							if (fixedGroupRoots[index] >= 0)
							{
								remaining--;
							}
						}
					}

					break;
			}

			// Slots are filled from the end with --remaining. The count above must therefore match
			// the number of records inserted, and any unused slot triggers the exception further
			// down.
			activeNodes = new DldW.glxw[remaining];
			for (gqJh cursor = layoutGraph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				int index = node.mApJ();
				DldW.glxw info;
				// Nodes claimed by accelerator.d become kind 9 records, placed at the origin and
				// active.
				if (accelerator != null && accelerator.d(node))
				{
					info = new DldW.glxw(node, initialHeat, true, preferredEdgeLength, nodeCount, SlxV, layoutGraph, 1);
					info.a((sbyte)9);
					nodeInfos[index] = info;
					activeNodes[--remaining] = info;
					continue;
				}

				bool insideFixedGroup = fixedGroupRoots != null && fixedGroupRoots[index] >= 0;
				switch (scope)
				{
					case 2:
						if (!partialHelper.c(node))
						{
							// Inactive records get zero heat and a false second flag, which also
							// keeps their depth at 0 when the current positions are kept.
							info = new DldW.glxw(node, 0.0, false, preferredEdgeLength, nodeCount, SlxV, layoutGraph, initialPlacement);
						}
						else
						{
							info = new DldW.glxw(node, initialHeat, true, preferredEdgeLength, nodeCount, SlxV, layoutGraph, initialPlacement);
							if (insideFixedGroup)
							{
								// A node passing c inside a fixed group keeps its record but gets
								// zero heat and is not active, because its group moves it.
								info.Ylxz = 0.0;
							}
							else
							{
								activeNodes[--remaining] = info;
							}
						}

						break;

					case 1:
					case 3:
						if (!partialHelper.c(node))
						{
							info = new DldW.glxw(node, 0.0, false, preferredEdgeLength, nodeCount, SlxV, layoutGraph, initialPlacement);
							// Nodes that pass b but not c move with reduced heat initialHeat /
							// (xlgP + 2): 52 with xlgP 2 gives 13. jYPm damps them further by 1 -
							// xlgP / 6.
							info.xlgP = partialHelper.d(node);
							if (partialHelper.b(node) && !insideFixedGroup)
							{
								activeNodes[--remaining] = info;
								info.Ylxz = initialHeat / (info.xlgP + 2);
							}
						}
						else
						{
							info = new DldW.glxw(node, initialHeat, true, preferredEdgeLength, nodeCount, SlxV, layoutGraph, initialPlacement);
							if (insideFixedGroup)
							{
								info.Ylxz = 0.0;
							}
							else
							{
								activeNodes[--remaining] = info;
							}
						}

						break;

					default:
						info = new DldW.glxw(node, initialHeat, true, preferredEdgeLength, nodeCount, SlxV, layoutGraph, initialPlacement);
						if (insideFixedGroup)
						{
							info.Ylxz = 0.0;
							info.PlgV = 0.0;
						}
						else
						{
							activeNodes[--remaining] = info;
						}

						break;
				}

				nodeInfos[index] = info;
			}

			// With an accelerator, every record gets a YVxA that carries its heat. hVxR is set on
			// active records whose node is not marked as a fixed group.
			if (accelerator != null)
			{
				IDataProvider fixedGroups = layoutGraph.ijb7(QldK);
				for (int index = 0; index < nodeInfos.Length; index++)
				{
					DldW.glxw info = nodeInfos[index];
					info.FlgU = new YVxA();
					info.FlgU.EVxG = info.Ylxz;
				}

				for (int index = 0; index < activeNodes.Length; index++)
				{
					DldW.glxw info = activeNodes[index];
					if (fixedGroups == null || !fixedGroups.GetBool(info.ylxZ))
					{
						info.FlgU.hVxR = true;
					}
				}

				accelerator.sjo8();
			}

			// Totals start from the initial heats and positions of the active nodes only; inactive
			// nodes never enter positionSum.
			for (int index = 0; index < activeNodes.Length; index++)
			{
				DldW.glxw info = activeNodes[index];
				totalHeat += info.Ylxz;
				totalSquaredHeat += Square(info.Ylxz);
				positionSum.klxL += info.flgH;
				positionSum.Tlxn += info.SlgA;
				positionSum.dlxs += info.PlgV;
			}

			if (remaining > 0)
			{
				throw new Exception("Unexpected number of nodes allocated!");
			}

			// Per-edge factors are used when a preferred-length provider exists or when scope 1 or
			// 3 has to keep edges near their current lengths. Otherwise the exponent variants of
			// the force code run.
			if (layoutGraph.ijb7(aldr) != null || scope == 1 || scope == 3)
			{
				useEdgeFactors = true;
				edgeAttractionFactors = new double[layoutGraph.E];
				edgeRepulsionFactors = new double[layoutGraph.E];
				for (fqJR edges = layoutGraph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					Edge edge = edges.SjnK;
					double length = GetPreferredEdgeLength(edge);
					edgeAttractionFactors[edge.nAyb()] = Math.Pow(length, -(attraction + 1));
					edgeRepulsionFactors[edge.nAyb()] = Math.Pow(length, repulsion + 1);
				}
			}
			else
			{
				useEdgeFactors = false;
			}

			// In partial scopes, nodes passing c are re-centred among their neighbours before
			// iteration starts.
			if (scope != 0)
			{
				if (accelerator == null)
				{
					PlaceGroupsAtChildCenters();
				}
				else if (accelerator.mVxt == null)
				{
					PlaceMarkedGroupsAtChildCenters();
				}
			}

			// Edge types are only filled when a hierarchy exists; on flat graphs every edge stays
			// type 0.
			edgeTypes = new sbyte[layoutGraph.E];
			if (hierarchy != null)
			{
				for (int index = 0; index < insertedEdges.Count; index++)
				{
					Edge edge = insertedEdges[index];
					if (hierarchy.MYUt(edge.Source) != edge.Target)
					{
						edgeTypes[edge.nAyb()] = 2;
					}
					else
					{
						edgeTypes[edge.nAyb()] = 1;
					}
				}

				for (fqJR edges = layoutGraph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					Edge edge = edges.SjnK;
					int edgeIndex = edge.nAyb();
					if (edgeTypes[edgeIndex] == 0 && !hierarchy.EYUI(edge))
					{
						edgeTypes[edgeIndex] = 3;
					}
				}
			}

			return activeNodes.Length != 0;
		}

		/// <summary>
		/// Breadth-first pass over nodes passing c, seeded with the c-neighbours of c nodes. Each
		/// dequeued node moves to the mean of its c neighbours and finished neighbours. Sums are
		/// kept as int, so each addition truncates and the mean uses integer division: x values
		/// 10.7 and 20.6 give 30 / 2 = 15. The state map from IjbT is handed back with Djb6.
		/// </summary>
		private void PlaceGroupsAtChildCenters()
		{
			qqOh queue = new qqOh();
			NqCc states = graph.IjbT();
			object queued = new object();
			object done = new object();
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (!partialHelper.c(node))
				{
					continue;
				}

				for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (partialHelper.c(neighbor) && states.Get(neighbor) == null)
					{
						states.Set(neighbor, queued);
						queue.XqOG(neighbor);
					}
				}
			}

			while (!queue.kqOp())
			{
				rAp6 current = (rAp6)queue.WqO9();
				int count = 0;
				int sumX = 0;
				int sumY = 0;
				for (gqJh neighbors = current.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (states.Get(neighbor) == null && partialHelper.c(neighbor))
					{
						states.Set(neighbor, queued);
						queue.XqOG(neighbor);
					}

					if (partialHelper.c(neighbor) || states.Get(neighbor) == done)
					{
						sumX = (int)(sumX + nodeInfos[neighbor.mApJ()].flgH);
						sumY = (int)(sumY + nodeInfos[neighbor.mApJ()].SlgA);
						count++;
					}
				}

				if (count > 0)
				{
					nodeInfos[current.mApJ()].flgH = sumX / count;
					nodeInfos[current.mApJ()].SlgA = sumY / count;
				}

				states.Set(current, done);
			}

			graph.Djb6(states);
		}

		/// <summary>
		/// The same pass as PlaceGroupsAtChildCenters, restricted to records whose FlgU.hVxR flag
		/// is set.
		/// </summary>
		private void PlaceMarkedGroupsAtChildCenters()
		{
			qqOh queue = new qqOh();
			NqCc states = graph.IjbT();
			object queued = new object();
			object done = new object();
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (!nodeInfos[node.mApJ()].FlgU.hVxR || !partialHelper.c(node))
				{
					continue;
				}

				for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (nodeInfos[neighbor.mApJ()].FlgU.hVxR && partialHelper.c(neighbor) && states.Get(neighbor) == null)
					{
						states.Set(neighbor, queued);
						queue.XqOG(neighbor);
					}
				}
			}

			while (!queue.kqOp())
			{
				rAp6 current = (rAp6)queue.WqO9();
				int count = 0;
				int sumX = 0;
				int sumY = 0;
				for (gqJh neighbors = current.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					DldW.glxw info = nodeInfos[neighbor.mApJ()];
					if (states.Get(neighbor) == null && partialHelper.c(neighbor) && info.FlgU.hVxR)
					{
						states.Set(neighbor, queued);
						queue.XqOG(neighbor);
					}

					if ((info.FlgU.hVxR && partialHelper.c(neighbor)) || states.Get(neighbor) == done)
					{
						sumX = (int)(sumX + nodeInfos[neighbor.mApJ()].flgH);
						sumY = (int)(sumY + nodeInfos[neighbor.mApJ()].SlgA);
						count++;
					}
				}

				if (count > 0)
				{
					nodeInfos[current.mApJ()].flgH = sumX / count;
					nodeInfos[current.mApJ()].SlgA = sumY / count;
				}

				states.Set(current, done);
			}

			graph.Djb6(states);
		}

		/// <summary>
		/// Swaps from the last slot downward, as in a Fisher–Yates shuffle, taking each partner
		/// index from SlxV.ejsh(index + 1).
		/// </summary>
		private void ShuffleActiveNodes()
		{
			for (int index = activeNodes.Length - 1; index > 0; index--)
			{
				int other = SlxV.ejsh(index + 1);
				DldW.glxw swap = activeNodes[other];
				activeNodes[other] = activeNodes[index];
				activeNodes[index] = swap;
			}
		}

		/// <summary>
		/// Returns value^(exponent + 1), with the common cases multiplied out; for example, (3, 1)
		/// gives 9.
		/// </summary>
		private static double PowPlusOne(double value, int exponent)
		{
			switch (exponent)
			{
				case 0:
					return value;
				case 1:
					return value * value;
				case 2:
					return value * value * value;
				default:
					return Math.Pow(value, exponent + 1);
			}
		}

		/// <summary>
		/// Takes a squared distance d^2 and returns attractionScale * d^exponent. The caller
		/// multiplies by an offset vector of length d, so the force magnitude is d^(exponent+1) /
		/// L^(exponent+1).
		/// </summary>
		private double ScaledAttraction(double squaredDistance, int exponent)
		{
			switch (exponent)
			{
				case 0:
					return attractionScale;
				case 1:
					return attractionScale * Math.Sqrt(squaredDistance);
				case 2:
					return attractionScale * squaredDistance;
				default:
					return attractionScale * Math.Pow(squaredDistance, exponent * 0.5);
			}
		}

		/// <summary>
		/// For a kind 3 group, adds the attraction of edges that touch its members. The group-side
		/// end is placed at the group position plus the member offset, and the far end at its own
		/// position or at its fixed group's position plus its offset. With node sizes on,
		/// overlapping pairs add nothing.
		/// </summary>
		private void AddFixedGroupAttraction(DldW.glxw node, bool[] visited, ref double forceX, ref double forceY, ref double forceZ)
		{
			for (HhGx cell = hierarchy.DYUf(node.ylxZ).kqOD; cell != null; cell = cell.ShGg())
			{
				Edge edge = (Edge)cell.AhGX;
				DldW.glxw source = nodeInfos[edge.Source.mApJ()];
				int targetIndex = edge.Target.mApJ();
				DldW.glxw target = nodeInfos[targetIndex];
				visited[targetIndex] = true;
				double dx, dy, dz;
				if (source.ylgu == null || source.ylgu.Klgj != 3)
				{
					dx = source.flgH - (node.flgH + target.flgH);
					dy = source.SlgA - (node.SlgA + target.SlgA);
					dz = source.PlgV - (node.PlgV + target.PlgV);
				}
				else
				{
					dx = source.ylgu.flgH + source.flgH - (node.flgH + target.flgH);
					dy = source.ylgu.SlgA + source.SlgA - (node.SlgA + target.SlgA);
					dz = source.ylgu.PlgV + source.PlgV - (node.PlgV + target.PlgV);
				}

				double squared = dx * dx + dy * dy + dz * dz;
				double factor;
				if (!considerNodeSizes)
				{
					factor = groupAttractionFactor * Math.Pow(squared, groupAttractionExponent * 0.5);
				}
				else
				{
					double distance = Math.Sqrt(squared);
					double gap = distance - (source.mlgh + target.mlgh);
					if (gap <= 0)
					{
						continue;
					}

					factor = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / distance;
				}

				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			// The mirror image of the first loop: the edge's source is the member on the group
			// side and its target is the far end.
			for (HhGx cell = hierarchy.XYUw(node.ylxZ).kqOD; cell != null; cell = cell.ShGg())
			{
				Edge edge = (Edge)cell.AhGX;
				DldW.glxw target = nodeInfos[edge.Target.mApJ()];
				int sourceIndex = edge.Source.mApJ();
				DldW.glxw source = nodeInfos[sourceIndex];
				visited[sourceIndex] = true;
				double dx, dy, dz;
				if (target.ylgu == null || target.ylgu.Klgj != 3)
				{
					dx = target.flgH - (node.flgH + source.flgH);
					dy = target.SlgA - (node.SlgA + source.SlgA);
					dz = target.PlgV - (node.PlgV + source.PlgV);
				}
				else
				{
					dx = target.ylgu.flgH + target.flgH - (node.flgH + source.flgH);
					dy = target.ylgu.SlgA + target.SlgA - (node.SlgA + source.SlgA);
					dz = target.ylgu.PlgV + target.PlgV - (node.PlgV + source.PlgV);
				}

				double squared = dx * dx + dy * dy + dz * dz;
				double factor;
				if (!considerNodeSizes)
				{
					factor = groupAttractionFactor * Math.Pow(squared, groupAttractionExponent * 0.5);
				}
				else
				{
					double distance = Math.Sqrt(squared);
					double gap = distance - (target.mlgh + source.mlgh);
					if (gap <= 0)
					{
						continue;
					}

					factor = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / distance;
				}

				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}
		}

		/// <summary>
		/// Edge-factor attraction for one node, summed over incoming and then outgoing edges. Every
		/// neighbour is marked visited, so the repulsion pass skips it, and each edge carries its
		/// own repulsion term based on its own preferred length.
		/// </summary>
		internal void a(DldW.glxw node, DldW.Tlxt force, bool[] visited)
		{
			int nodeIndex = node.ylxZ.mApJ();
			double forceX = 0.0;
			double forceY = 0.0;
			double forceZ = 0.0;
			visited[nodeIndex] = true;
			double groupFactor = 0.0;
			if (node.elg1 != null && node.ClgO > 0)
			{
				double ratio = node.Hlg3 / node.ClgO;
				groupFactor = ratio * ratio * ratio * groupCompactionFactor;
			}

			bool noEdgeTypes = edgeTypes == null;
			if (node.Klgj == 3)
			{
				AddFixedGroupAttraction(node, visited, ref forceX, ref forceY, ref forceZ);
			}

			for (Edge edge = node.ylxZ.CApn; edge != null; edge = edge.cAyg)
			{
				int sourceIndex = edge.Source.mApJ();
				DldW.glxw source = nodeInfos[sourceIndex];
				visited[sourceIndex] = true;
				DldW.glxw sourceGroup = source.ylgu;
				double dx, dy, dz;
				if (sourceGroup == null || sourceGroup.Klgj != 3)
				{
					dx = source.flgH - node.flgH;
					dy = source.SlgA - node.SlgA;
					dz = source.PlgV - node.PlgV;
				}
				else
				{
					dx = sourceGroup.flgH + source.flgH - node.flgH;
					dy = sourceGroup.SlgA + source.SlgA - node.SlgA;
					dz = sourceGroup.PlgV + source.PlgV - node.PlgV;
				}

				// Coincident endpoints are skipped because the direction would be undefined.
				double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				if (distance == 0)
				{
					continue;
				}

				// The gap is floored at 1e-6 so the repulsion term stays finite when radii
				// overlap.
				double gap = considerNodeSizes ? Math.Max(1e-06, distance - (node.mlgh + source.mlgh)) : distance;
				int edgeIndex = edge.nAyb();
				double factor;
				// The term is (gap/L)^(a+1) - (L/gap)^(r+1), which is zero at gap = L. With L 80
				// and both exponents 1, a gap of 160 gives 4 - 0.25 = 3.75, a pull toward the
				// neighbour.
				if (noEdgeTypes || edgeTypes[edgeIndex] == 0)
				{
					factor = PowPlusOne(gap, attraction) * edgeAttractionFactors[edgeIndex];
					factor -= edgeRepulsionFactors[edgeIndex] / PowPlusOne(gap, repulsion);
				}
				else
				{
					switch (edgeTypes[edgeIndex])
					{
						// Type 1 edges arriving at this node come from its members, so the pull
						// uses this node's own extent ratio in groupFactor.
						case 1:
							factor = groupFactor * Math.Pow(distance, groupCompactionExponent + 1);
							break;
						case 4:
							factor = 1d / preferredEdgeLength * distance;
							factor -= edgeRepulsionFactors[edgeIndex] / (gap * gap);
							break;
						case 2:
							// Type 2 edges add nothing, but the ancestor has already been marked
							// visited, so no repulsion is computed against it either.
							continue;
						case 3:
							factor = groupAttractionFactor * Math.Pow(distance, groupAttractionExponent + 1);
							factor -= edgeRepulsionFactors[edgeIndex] / PowPlusOne(gap, repulsion);
							break;
						default:
							factor = 0.0;
							break;
					}
				}

				factor /= distance;
				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			// On outgoing type 1 edges this node is the member and the target is its parent, so
			// the parent's extent ratio is cubed. When an accelerator is set and the parent is
			// kind 4, the plain compaction factor is used instead.
			for (Edge edge = node.ylxZ.GApt; edge != null; edge = edge.gAyd)
			{
				int targetIndex = edge.Target.mApJ();
				DldW.glxw target = nodeInfos[targetIndex];
				visited[targetIndex] = true;
				DldW.glxw targetGroup = target.ylgu;
				double dx, dy, dz;
				if (targetGroup == null || targetGroup.Klgj != 3)
				{
					dx = target.flgH - node.flgH;
					dy = target.SlgA - node.SlgA;
					dz = target.PlgV - node.PlgV;
				}
				else
				{
					dx = targetGroup.flgH + target.flgH - node.flgH;
					dy = targetGroup.SlgA + target.SlgA - node.SlgA;
					dz = targetGroup.PlgV + target.PlgV - node.PlgV;
				}

				double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				if (distance == 0)
				{
					continue;
				}

				double gap = considerNodeSizes ? Math.Max(1e-06, distance - (node.mlgh + target.mlgh)) : distance;
				int edgeIndex = edge.nAyb();
				double factor;
				if (noEdgeTypes || edgeTypes[edgeIndex] == 0)
				{
					factor = PowPlusOne(gap, attraction) * edgeAttractionFactors[edgeIndex];
					factor -= edgeRepulsionFactors[edgeIndex] / PowPlusOne(gap, repulsion);
				}
				else
				{
					switch (edgeTypes[edgeIndex])
					{
						case 4:
							factor = 1d / preferredEdgeLength * distance;
							factor -= edgeRepulsionFactors[edgeIndex] / (gap * gap);
							break;
						case 1:
							if (accelerator != null && target.a())
							{
								factor = groupCompactionFactor * Math.Pow(distance, groupCompactionExponent + 1);
							}
							else
							{
								double ratio = target.Hlg3 / target.ClgO;
								factor = ratio * ratio * ratio * groupCompactionFactor * Math.Pow(distance, groupCompactionExponent + 1);
							}

							break;
						case 3:
							factor = groupAttractionFactor * Math.Pow(distance, groupAttractionExponent + 1);
							factor -= edgeRepulsionFactors[edgeIndex] / PowPlusOne(gap, repulsion);
							break;
						case 2:
							continue;
						default:
							factor = 0.0;
							break;
					}
				}

				factor /= distance;
				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			force.klxL += forceX;
			force.Tlxn += forceY;
			force.dlxs += forceZ;
		}

		/// <summary>
		/// Repulsion for a node. A kind 3 group also repels from each member's absolute position,
		/// and all of it sums into the group's force, because the group moves as a whole.
		/// </summary>
		internal void a(DldW.glxw node, DldW.Tlxt force, bool[] visited, DldW.Tlxt position)
		{
			if (node != null && node.Klgj == 3)
			{
				for (HhGx cell = node.elg1.kqOD; cell != null; cell = cell.ShGg())
				{
					int memberIndex = ((rAp6)cell.AhGX).mApJ();
					DldW.glxw member = nodeInfos[memberIndex];
					position.klxL = member.flgH + node.flgH;
					position.Tlxn = member.SlgA + node.SlgA;
					position.dlxs = member.PlgV + node.PlgV;
					visited[memberIndex] = true;
					AddRepulsion(member, position, force, visited);
				}
			}

			position.klxL = node.flgH;
			position.Tlxn = node.SlgA;
			position.dlxs = node.PlgV;
			AddRepulsion(node, position, force, visited);
		}

		/// <summary>
		/// Sums repulsion from every unvisited, non-kind-9 node at the given position. The factor
		/// L^(r+1) / (gap^(r+1) * d) times an offset of length d gives (L/gap)^(r+1); with L 80, r
		/// 1 and gap 40 the push is 4.
		/// </summary>
		private void AddRepulsion(DldW.glxw node, DldW.Tlxt position, DldW.Tlxt force, bool[] visited)
		{
			double forceX = 0.0;
			double forceY = 0.0;
			double forceZ = 0.0;
			for (int index = nodeCount - 1; index >= 0; index--)
			{
				if (visited[index])
				{
					continue;
				}

				if (accelerator != null && !accelerator.a(node, nodeInfos[index]))
				{
					continue;
				}

				DldW.glxw other = nodeInfos[index];
				if (other.LlgY)
				{
					continue;
				}

				DldW.glxw otherGroup = other.ylgu;
				double dx, dy, dz;
				if (otherGroup == null || otherGroup.Klgj != 3)
				{
					dx = position.klxL - other.flgH;
					dy = position.Tlxn - other.SlgA;
					dz = position.dlxs - other.PlgV;
				}
				else
				{
					// Members of the same fixed group, or of the group being moved, do not repel
					// each other.
					if (otherGroup == node || otherGroup == node.ylgu)
					{
						continue;
					}

					dx = position.klxL - (otherGroup.flgH + other.flgH);
					dy = position.Tlxn - (otherGroup.SlgA + other.SlgA);
					dz = position.dlxs - (otherGroup.PlgV + other.PlgV);
				}

				double squared = dx * dx + dy * dy + dz * dz;
				if (squared == 0)
				{
					continue;
				}

				double distance = Math.Sqrt(squared);
				double gap = considerNodeSizes ? Math.Max(1e-06, distance - (node.mlgh + other.mlgh)) : distance;
				double factor = repulsionScale / (PowPlusOne(gap, repulsion) * distance);
				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			force.klxL += forceX;
			force.Tlxn += forceY;
			force.dlxs += forceZ;
		}

		/// <summary>
		/// Exponent variant of the attraction, used without per-edge factors. Only type 1 and type
		/// 2 edges mark the neighbour visited, so ordinary neighbours still receive repulsion in
		/// this variant.
		/// </summary>
		internal void a(int exponent, DldW.glxw node, DldW.Tlxt force, bool[] visited)
		{
			double forceX = 0.0;
			double forceY = 0.0;
			double forceZ = 0.0;
			visited[node.ylxZ.mApJ()] = true;
			double groupFactor = 0.0;
			if (node.Klgj == 1)
			{
				double ratio = node.Hlg3 / node.ClgO;
				groupFactor = ratio * ratio * ratio * groupCompactionFactor;
			}

			bool hasEdgeTypes = edgeTypes != null;
			if (node.Klgj == 3)
			{
				AddFixedGroupAttraction(node, visited, ref forceX, ref forceY, ref forceZ);
			}

			for (Edge edge = node.ylxZ.CApn; edge != null; edge = edge.cAyg)
			{
				int edgeIndex = edge.nAyb();
				int sourceIndex = edge.Source.mApJ();
				DldW.glxw source = nodeInfos[sourceIndex];
				DldW.glxw sourceGroup = source.ylgu;
				double dx, dy, dz;
				if (sourceGroup == null || sourceGroup.Klgj != 3)
				{
					dx = source.flgH - node.flgH;
					dy = source.SlgA - node.SlgA;
					dz = source.PlgV - node.PlgV;
				}
				else
				{
					dx = sourceGroup.flgH + source.flgH - node.flgH;
					dy = sourceGroup.SlgA + source.SlgA - node.SlgA;
					dz = sourceGroup.PlgV + source.PlgV - node.PlgV;
				}

				double squared = dx * dx + dy * dy + dz * dz;
				double factor;
				// ScaledAttraction already includes the distance power, so unlike the sized case
				// there is no division by distance.
				if (!hasEdgeTypes || edgeTypes[edgeIndex] == 0)
				{
					if (considerNodeSizes)
					{
						double distance = Math.Sqrt(squared);
						// With node sizes on, overlapping neighbours exert no pull.
						double gap = distance - (source.mlgh + node.mlgh);
						if (gap <= 0)
						{
							continue;
						}

						factor = PowPlusOne(gap, exponent) * attractionScale / distance;
					}
					else
					{
						factor = ScaledAttraction(squared, exponent);
					}
				}
				else
				{
					switch (edgeTypes[edgeIndex])
					{
						case 1:
							visited[sourceIndex] = true;
							factor = groupFactor * Math.Pow(squared, groupCompactionExponent * 0.5);
							break;
						case 2:
							visited[sourceIndex] = true;
							continue;
						case 3:
						case 4:
							if (!considerNodeSizes)
							{
								factor = groupAttractionFactor * Math.Pow(squared, groupAttractionExponent * 0.5);
							}
							else
							{
								double distance = Math.Sqrt(squared);
								double gap = distance - (source.mlgh + node.mlgh);
								if (!(gap > 0))
								{
									continue;
								}

								factor = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / distance;
							}

							break;
						default:
							continue;
					}
				}

				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			for (Edge edge = node.ylxZ.GApt; edge != null; edge = edge.gAyd)
			{
				int edgeIndex = edge.nAyb();
				int targetIndex = edge.Target.mApJ();
				DldW.glxw target = nodeInfos[targetIndex];
				DldW.glxw targetGroup = target.ylgu;
				double dx, dy, dz;
				if (targetGroup == null || targetGroup.Klgj != 3)
				{
					dx = target.flgH - node.flgH;
					dy = target.SlgA - node.SlgA;
					dz = target.PlgV - node.PlgV;
				}
				else
				{
					dx = targetGroup.flgH + target.flgH - node.flgH;
					dy = targetGroup.SlgA + target.SlgA - node.SlgA;
					dz = targetGroup.PlgV + target.PlgV - node.PlgV;
				}

				double squared = dx * dx + dy * dy + dz * dz;
				double factor;
				if (!hasEdgeTypes || edgeTypes[edgeIndex] == 0)
				{
					if (considerNodeSizes)
					{
						double distance = Math.Sqrt(squared);
						double gap = distance - (target.mlgh + node.mlgh);
						if (gap <= 0)
						{
							continue;
						}

						factor = PowPlusOne(gap, exponent) * attractionScale / distance;
					}
					else
					{
						factor = ScaledAttraction(squared, exponent);
					}
				}
				else
				{
					switch (edgeTypes[edgeIndex])
					{
						case 1:
						{
							visited[targetIndex] = true;
							double ratio = target.Hlg3 / target.ClgO;
							factor = ratio * ratio * ratio * groupCompactionFactor * Math.Pow(squared, groupCompactionExponent * 0.5);
							break;
						}

						case 2:
							visited[targetIndex] = true;
							continue;
						case 3:
						case 4:
							if (!considerNodeSizes)
							{
								factor = groupAttractionFactor * Math.Pow(squared, groupAttractionExponent * 0.5);
							}
							else
							{
								double distance = Math.Sqrt(squared);
								double gap = distance - (target.mlgh + node.mlgh);
								if (!(gap > 0))
								{
									continue;
								}

								factor = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / distance;
							}

							break;
						default:
							continue;
					}
				}

				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			force.klxL += forceX;
			force.Tlxn += forceY;
			force.dlxs += forceZ;
		}

		/// <summary>
		/// Exponent variant of the repulsion wrapper, with the same fixed-group handling as the
		/// edge-factor one.
		/// </summary>
		internal void a(int exponent, DldW.glxw node, DldW.Tlxt force, bool[] visited, DldW.Tlxt position)
		{
			if (node != null && node.Klgj == 3)
			{
				for (HhGx cell = node.elg1.kqOD; cell != null; cell = cell.ShGg())
				{
					int memberIndex = ((rAp6)cell.AhGX).mApJ();
					DldW.glxw member = nodeInfos[memberIndex];
					position.klxL = member.flgH + node.flgH;
					position.Tlxn = member.SlgA + node.SlgA;
					position.dlxs = member.PlgV + node.PlgV;
					visited[memberIndex] = true;
					AddRepulsion(exponent, member, position, force, visited);
				}
			}

			position.klxL = node.flgH;
			position.Tlxn = node.SlgA;
			position.dlxs = node.PlgV;
			AddRepulsion(exponent, node, position, force, visited);
		}

		/// <summary>
		/// visited is honoured only while edgeTypes exists. The node itself is still skipped by the
		/// zero-distance test, because its own offset is zero.
		/// </summary>
		private void AddRepulsion(int exponent, DldW.glxw node, DldW.Tlxt position, DldW.Tlxt force, bool[] visited)
		{
			double forceX = 0.0;
			double forceY = 0.0;
			double forceZ = 0.0;
			bool useVisited = edgeTypes != null;
			for (int index = nodeCount - 1; index >= 0; index--)
			{
				if (useVisited && visited[index])
				{
					continue;
				}

				if (accelerator != null && !accelerator.a(node, nodeInfos[index]))
				{
					continue;
				}

				DldW.glxw other = nodeInfos[index];
				if (other.LlgY)
				{
					continue;
				}

				DldW.glxw otherGroup = other.ylgu;
				double dx, dy, dz;
				if (otherGroup == null || otherGroup.Klgj != 3)
				{
					dx = position.klxL - other.flgH;
					dy = position.Tlxn - other.SlgA;
					dz = position.dlxs - other.PlgV;
				}
				else
				{
					if (otherGroup == node || otherGroup == node.ylgu)
					{
						continue;
					}

					dx = position.klxL - (otherGroup.flgH + other.flgH);
					dy = position.Tlxn - (otherGroup.SlgA + other.SlgA);
					dz = position.dlxs - (otherGroup.PlgV + other.PlgV);
				}

				double squared = dx * dx + dy * dy + dz * dz;
				if (squared == 0)
				{
					continue;
				}

				double factor;
				// Without node sizes, the factor is L^(e+1) / d^(e+2). For example, with e 1, L 80
				// and d 80 it is 6400 / 512000 = 0.0125, which times the offset length 80 gives 1.
				if (!considerNodeSizes)
				{
					switch (exponent)
					{
						case 0:
							factor = repulsionScale / squared;
							break;
						case 1:
							factor = repulsionScale / (squared * Math.Sqrt(squared));
							break;
						case 2:
							factor = repulsionScale / (squared * squared);
							break;
						default:
							factor = repulsionScale / Math.Pow(squared, (exponent + 2) * 0.5);
							break;
					}
				}
				else
				{
					double distance = Math.Sqrt(squared);
					double gap = distance - (node.mlgh + other.mlgh);
					if (gap <= 0)
					{
						// Overlapping nodes get a very large push, with the gap replaced by 1e-8
						// and no power applied.
						factor = repulsionScale / (1e-08 * distance);
					}
					else
					{
						factor = repulsionScale / (PowPlusOne(gap, exponent) * distance);
					}
				}

				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			force.klxL += forceX;
			force.Tlxn += forceY;
			force.dlxs += forceZ;
		}

		/// <summary>
		/// Pulls only the depth coordinate toward the mean depth of the active nodes, scaled by
		/// active count / totalSquaredHeat, so the push grows as the heat falls.
		/// </summary>
		internal void a(DldW.glxw node, DldW.Tlxt force)
		{
			double offset = positionSum.dlxs / activeNodes.Length - node.PlgV;
			force.dlxs += offset * activeNodes.Length / totalSquaredHeat;
		}

		/// <summary>
		/// Pulls the node toward the mean position of the active nodes with gravityStrength; it
		/// adds nothing when the gravity factor is 0.
		/// </summary>
		internal void b(DldW.glxw node, DldW.Tlxt force)
		{
			if (gravityStrength != 0)
			{
				double dx = positionSum.klxL / activeNodes.Length - node.flgH;
				double dy = positionSum.Tlxn / activeNodes.Length - node.SlgA;
				double dz = positionSum.dlxs / activeNodes.Length - node.PlgV;
				force.klxL += dx * gravityStrength;
				force.Tlxn += dy * gravityStrength;
				force.dlxs += dz * gravityStrength;
			}
		}

		/// <summary>
		/// Assigns rather than adds, so it has to be the first contribution to a fresh force. The
		/// range is 0.0001 * (heat + 2), which is 0.0012 for heat 10.
		/// </summary>
		internal void a(DldW.glxw node, DldW.Tlxt force, hqDO random)
		{
			double range = 0.0001 * (node.Ylxz + 2d);
			if (range > 0)
			{
				force.klxL = random.a(-range, range);
				force.Tlxn = random.a(-range, range);
				force.dlxs = random.a(-range, range);
			}
		}

		/// <summary>
		/// Moves the node's radius toward the smaller of its current extent and its expected
		/// radius. Growth takes a tenth of the difference and shrinking a quarter, with a dead band
		/// of ±10: 50 toward 100 becomes 55, and 100 toward 60 becomes 90.
		/// </summary>
		private void AdaptNodeRadius(DldW.glxw node)
		{
			if (node.ClgO == 0)
			{
				return;
			}

			double target = Math.Min(node.Hlg3, node.ClgO);
			if (!(target > 0))
			{
				return;
			}

			int growSmoothing = 10;
			int shrinkSmoothing = 4;
			if (node.mlgh < target - 10d)
			{
				node.mlgh = ((growSmoothing - 1) * node.mlgh + target) / growSmoothing;
				return;
			}

			if (node.mlgh > target + 10d)
			{
				node.mlgh = ((shrinkSmoothing - 1) * node.mlgh + target) / shrinkSmoothing;
			}
		}

		/// <summary>
		/// Sets the parent group's current extent to the farthest member centre distance plus that
		/// member's radius, and never less than length + 1. Kind 3 groups are not updated here.
		/// </summary>
		private void UpdateGroupRadius(DldW.glxw node)
		{
			DldW.glxw group = node.ylgu;
			if (group != null && group.Klgj == 1)
			{
				qqOh members = group.elg1;
				double radius = preferredEdgeLength + 1d;
				for (HhGx cell = members.kqOD; cell != null; cell = cell.ShGg())
				{
					DldW.glxw member = nodeInfos[((rAp6)cell.AhGX).mApJ()];
					double dx = group.flgH - member.flgH;
					double dy = group.SlgA - member.SlgA;
					double dz = group.PlgV - member.PlgV;
					double extent = Math.Sqrt(dx * dx + dy * dy + dz * dz) + member.mlgh;
					if (extent > radius)
					{
						radius = extent;
					}
				}

				group.Hlg3 = radius;
			}
		}

		/// <summary>
		/// Updates the heat from the cosine between the new force and the stored previous force. If
		/// the cosine has the same sign as last time, heat changes by 0.45 * cosine, otherwise by
		/// 0.15 * cosine; heat 10 with cosine 0.8 after 0.5 becomes 10.36. Heat is clamped to [0.1,
		/// maximumHeat] before the partial-scope damping. llgp and xlg9 receive the deltas for
		/// ApplyMove. This must run before NYPp, which overwrites the stored force.
		/// </summary>
		internal virtual void jYPm(DldW.glxw g, DldW.Tlxt h, double i)
		{
			g.llgp = 0;
			g.xlg9 = 0;
			// A zero force leaves the heat untouched and reports zero deltas. On a node's first
			// move the stored force is the zero vector, so the cosine is 0 and the heat is only
			// clamped.
			if (i == 0 || g.HlxQ == 0)
			{
				return;
			}

			double cosine = (h.klxL * g.Mlxy + h.Tlxn * g.OlxS + h.dlxs * g.wlx4) / (i * g.HlxQ);
			g.xlg9 = -g.Ylxz * g.Ylxz;
			g.llgp = -g.Ylxz;
			if (g.glgR * cosine > 0)
			{
				g.Ylxz += cosine * 0.45;
			}
			else
			{
				g.Ylxz += cosine * 0.15;
			}

			if (g.Ylxz > maximumHeat)
			{
				g.Ylxz = maximumHeat;
			}
			else if (g.Ylxz < 0.1)
			{
				g.Ylxz = 0.1;
			}

			if ((scope == 1 || scope == 3) && !g.algG)
			{
				double damping = 1 - g.xlgP / 6.0;
				g.Ylxz *= damping;
			}

			g.llgp += g.Ylxz;
			g.xlg9 += g.Ylxz * g.Ylxz;
			g.glgR = cosine;
		}

		/// <summary>
		/// Moves the node along the force by exactly its heat, since the force is scaled by heat /
		/// length. It also adds the move to positionSum and stores the force as the previous one
		/// for the next jYPm.
		/// </summary>
		internal virtual void NYPp(DldW.glxw g, DldW.Tlxt h, double i)
		{
			if (i > 0)
			{
				double step = g.Ylxz / i;
				double moveX = h.klxL * step;
				g.flgH += moveX;
				positionSum.klxL += moveX;
				double moveY = h.Tlxn * step;
				g.SlgA += moveY;
				positionSum.Tlxn += moveY;
				double moveZ = h.dlxs * step;
				g.PlgV += moveZ;
				positionSum.dlxs += moveZ;
				g.HlxQ = i;
				g.Mlxy = h.klxL;
				g.OlxS = h.Tlxn;
				g.wlx4 = h.dlxs;
			}
		}

		/// <summary>
		/// Drops the references kept from a run; settings are left as they are.
		/// </summary>
		public virtual void TjeK()
		{
			graph = null;
			nodeInfos = null;
			activeNodes = null;
			edgeRepulsionFactors = null;
			edgeAttractionFactors = null;
		}

		/// <summary>
		/// Turns fixed-group member offsets back into absolute coordinates, then writes each node's
		/// flgq/mlgl values through Mjem and its x, y through djKu. Depth goes to the wl5v.Kl5o
		/// acceptor when one is present.
		/// </summary>
		private void WriteResults()
		{
			if (hierarchy != null && accelerator == null)
			{
				for (HhGx cell = hierarchy.wYUa(hierarchy.kYUL).kqOD; cell != null; cell = cell.ShGg())
				{
					DldW.glxw info = nodeInfos[((rAp6)cell.AhGX).mApJ()];
					DldW.glxw group = info.ylgu;
					if (group != null && group.Klgj == 3)
					{
						info.flgH += group.flgH;
						info.SlgA += group.SlgA;
						info.PlgV += group.PlgV;
					}
				}
			}

			IDataAcceptor depthMap = graph.ijb7(wl5v.Kl5o) as IDataAcceptor;
			for (int index = nodeInfos.Length - 1; index >= 0; index--)
			{
				DldW.glxw info = nodeInfos[index];
				graph.Mjem(info.ylxZ, info.flgq, info.mlgl);
				graph.djKu(info.ylxZ, info.flgH, info.SlgA);
				if (depthMap != null)
				{
					depthMap.SetDouble(info.ylxZ, info.PlgV);
				}
			}
		}

		private static long Square(long value)
		{
			return value * value;
		}

		private static double Square(double value)
		{
			return value * value;
		}

		/// <summary>
		/// Returns the provider's length when it is positive, else the preferred length. In scopes
		/// 1 and 3, an edge with neither end passing c keeps 0.95 of its current centre distance
		/// plus 1, minus both radii and at least 1: ends 200 apart with radii 20 and 15 give 156.
		/// </summary>
		private double GetPreferredEdgeLength(Edge edge)
		{
			double length = preferredEdgeLength;
			IDataProvider lengths = graph.ijb7(aldr);
			if (lengths != null && lengths.GetDouble(edge) > 0)
			{
				length = lengths.GetDouble(edge);
			}

			if (scope == 1 || scope == 3)
			{
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				if (!partialHelper.c(source) && !partialHelper.c(target))
				{
					double dx = graph.ajKU(source) - graph.ajKU(target);
					double dy = graph.EjKF(source) - graph.EjKF(target);
					length = Math.Sqrt(dx * dx + dy * dy) * 0.95 + 1.0;
					if (considerNodeSizes)
					{
						length -= nodeInfos[source.mApJ()].mlgh + nodeInfos[target.mApJ()].mlgh;
						length = Math.Max(1.0, length);
					}
				}
			}

			return length;
		}

		/// <summary>
		/// Mutable three-component vector used for forces, positions and sums; a() returns its
		/// Euclidean length.
		/// </summary>
		internal sealed class Tlxt
		{
			public double klxL;
			public double Tlxn;
			public double dlxs;

			public Tlxt()
			{
			}

			public double a()
			{
				return Math.Sqrt(klxL * klxL + Tlxn * Tlxn + dlxs * dlxs);
			}
		}

		/// <summary>
		/// Wraps the core run fjMc. A flat graph runs it directly. Ignore mode routes it through
		/// xlQW. Fixed mode first marks every top-level group true under QldK when no provider
		/// exists, then removes and disposes that temporary provider even if the run throws.
		/// </summary>
		private sealed class GroupNodeStage : nAvr
		{
			private readonly DldW layout;

			internal GroupNodeStage(DldW g) : base(null)
			{
				layout = g;
			}

			public override void ApplyLayout(LqyC g)
			{
				if (fjMc == null)
				{
					return;
				}

				if (klQi.XlQN(g))
				{
					fjMc.ApplyLayout(g);
					return;
				}

				switch (layout.zYGa())
				{
					case qlg5.Ignore:
						xlQW stage = new xlQW(fjMc);
						stage.eYFA(false);
						stage.IjQH = new wl5v.elWB(layout.IjQH);
						stage.ApplyLayout(g);
						return;

					case qlg5.Fixed:
						NqCc fixedGroups = null;
						if (g.ijb7(DldW.QldK) == null)
						{
							fixedGroups = g.IjbT();
							g.ujeh(DldW.QldK, fixedGroups);
							klQi groupHierarchy = new klQi(g);
							for (HhGx cell = groupHierarchy.aYUs(groupHierarchy.kYUL).kqOD; cell != null; cell = cell.ShGg())
							{
								rAp6 node = (rAp6)cell.AhGX;
								fixedGroups.SetBool(node, groupHierarchy.vYUD(node));
							}

							groupHierarchy.TjeK();
						}

						try
						{
							fjMc.ApplyLayout(g);
						}
						finally
						{
							if (fixedGroups != null)
							{
								g.Ijbk(DldW.QldK);
								g.Djb6(fixedGroups);
							}
						}

						return;

					default:
						fjMc.ApplyLayout(g);
						return;
				}
			}
		}

		/// <summary>
		/// Passes groups with children to the inner calculator and gives childless groups their
		/// current OjLx bounds.
		/// </summary>
		private sealed class EmptyGroupBoundsCalculator : Hlxf
		{
			private readonly Hlxf inner;

			public EmptyGroupBoundsCalculator(Hlxf g)
			{
				inner = g;
			}

			public DqDb mjMG(LqyC g, rAp6 h, Cqsf i)
			{
				if (!i.kqOp())
				{
					return inner.mjMG(g, h, i);
				}

				eAYX bounds = g.OjLx(h);
				return new DqDb(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
			}
		}

		/// <summary>
		/// Per-node record of position, heat, size and group links, shared by all force methods.
		/// </summary>
		internal class glxw
		{
			public readonly rAp6 ylxZ;

			/// <summary>
			/// Mlxy, OlxS and wlx4 hold the previous force, and HlxQ its length.
			/// </summary>
			public double Mlxy;

			public double OlxS;

			public double wlx4;

			public double HlxQ;

			/// <summary>
			/// The node's heat, which is also its step length per move.
			/// </summary>
			public double Ylxz;

			/// <summary>
			/// flgH, SlgA and PlgV are the coordinates; for members of a kind 3 group they are
			/// offsets from that group.
			/// </summary>
			public double flgH;

			public double SlgA;

			public double PlgV;

			public double flgq;

			public double mlgl;

			/// <summary>
			/// Radius used for gaps, starting at (rjam + Cjap) / 4; 30 and 50 give 20.
			/// </summary>
			public double mlgh;

			public double glgR;

			public readonly bool algG;

			/// <summary>
			/// Value from partialHelper.d used to reduce heat in scopes 1 and 3.
			/// </summary>
			public int xlgP;

			/// <summary>
			/// Kind code; set it only through a(sbyte) so that LlgY stays in step.
			/// </summary>
			public sbyte Klgj;

			public bool LlgY;

			public DldW.glxw ylgu;

			/// <summary>
			/// Hlg3 is the current extent of a group, ClgO its expected radius from
			/// ComputeGroupRadius.
			/// </summary>
			public double Hlg3;

			public double ClgO;

			public qqOh elg1;

			public DldW.Tlxt Vlgm;

			/// <summary>
			/// Heat delta and squared-heat delta of the last jYPm call.
			/// </summary>
			public double llgp;

			public double xlg9;

			internal YVxA FlgU;

			/// <summary>
			/// Places the node according to code n. Code 0 draws within ±0.45 * j * sqrt(k), which
			/// is ±360 for length 80 and 100 nodes. Code 1 uses the origin. Other codes keep
			/// ajKU/EjKF and give active records a depth within ±0.3 * j.
			/// </summary>
			internal glxw(rAp6 g, double h, bool i, double j, int k, hqDO l, LqyC m, sbyte n)
			{
				ylxZ = g;
				HlxQ = 0.0001;
				algG = i;
				Ylxz = h;
				glgR = 1.0;
				mlgh = (m.rjam(g) + m.Cjap(g)) / 4.0;
				Hlg3 = j;
				Vlgm = new DldW.Tlxt();
				flgq = m.rjam(g);
				mlgl = m.Cjap(g);
				switch (n)
				{
					case 0:
						double range = 0.45 * j * Math.Sqrt(k);
						flgH = l.a(-range, range);
						SlgA = l.a(-range, range);
						PlgV = l.a(-range, range);
						return;
					case 1:
						flgH = SlgA = PlgV = 0.0;
						return;
					default:
						flgH = m.ajKU(g);
						SlgA = m.EjKF(g);
						if (!algG)
						{
							PlgV = 0.0;
						}
						else
						{
							PlgV = l.a(-j * 0.3, j * 0.3);
						}

						return;
				}
			}

			public virtual bool a()
			{
				return Klgj == 4;
			}

			public virtual void a(sbyte A_0)
			{
				Klgj = A_0;
				LlgY = A_0 == 9;
			}
		}

		/// <summary>
		/// Computes the force and heat update for one node. The sequential path reuses one
		/// instance, and the parallel path makes one per node per pass.
		/// </summary>
		private class NodeMoveTask : UVXA
		{
			private DldW.glxw node = null;

			private DldW.Tlxt position = null;

			private double forceLength = 0;

			private int seed = 0;

			private readonly DldW layout;

			public NodeMoveTask(DldW g, DldW.glxw h)
			{
				layout = g;
				position = new DldW.Tlxt();
				node = h;
				// The seed is taken at construction on the calling thread, in task order.
				seed = layout.SlxV.a();
			}

			public virtual void SetNode(DldW.glxw value)
			{
				node = value;
			}

			public virtual DldW.glxw GetNode()
			{
				return node;
			}

			public virtual double GetForceLength()
			{
				return forceLength;
			}

			/// <summary>
			/// Uses its own visited array and its own seeded generator, so tasks running side by
			/// side do not share those.
			/// </summary>
			public virtual void TjWg()
			{
				bool[] visited = new bool[layout.graph.qAm8()];
				ComputeForce(visited, new hqDO((long)seed));
			}

			/// <summary>
			/// Kind 9 and kind 4 records get no force terms of their own. Jitter, gravity and depth
			/// centering apply unless the scope is 1 or 3 and the second constructor flag is false.
			/// The accelerator may then adjust the force before jYPm runs.
			/// </summary>
			public virtual void ComputeForce(bool[] visited, hqDO random)
			{
				node.Vlgm.klxL = 0;
				node.Vlgm.Tlxn = 0;
				node.Vlgm.dlxs = 0;
				DldW.Tlxt force = node.Vlgm;
				if (!node.LlgY && !node.a())
				{
					if ((layout.scope != 1 && layout.scope != 3) || node.algG)
					{
						layout.a(node, force, random);
						layout.b(node, force);
						if (!layout.skipDepthCentering)
						{
							layout.a(node, force);
						}
					}

					if (layout.useEdgeFactors)
					{
						layout.a(node, force, visited);
						layout.a(node, force, visited, position);
					}
					else
					{
						layout.a((int)layout.attraction, node, force, visited);
						layout.a((int)layout.repulsion, node, force, visited, position);
					}
				}

				if (layout.accelerator != null)
				{
					layout.accelerator.b(node, force);
				}

				forceLength = force.a();
				layout.jYPm(node, force, forceLength);
			}
		}

		/// <summary>
		/// Exposes the layout's internal arrays, totals and generator to the accelerator.
		/// </summary>
		private class AcceleratorContext : nVxT.rVgS
		{
			private readonly DldW layout;

			internal AcceleratorContext(DldW g)
			{
				layout = g;
			}

			public virtual DldW.Tlxt hjWp()
			{
				return layout.positionSum;
			}

			public virtual klQi YjW9()
			{
				return layout.hierarchy;
			}

			public virtual DldW.glxw[] SjWU()
			{
				return layout.nodeInfos;
			}

			public virtual DldW.glxw[] PjWT()
			{
				return layout.activeNodes;
			}

			/// <summary>
			/// Creates an all-zero edgeTypes array on first request.
			/// </summary>
			public virtual sbyte[] FjW0()
			{
				if (layout.edgeTypes == null)
				{
					layout.edgeTypes = new sbyte[layout.graph.E];
				}

				return layout.edgeTypes;
			}

			public virtual hqDO TjW6()
			{
				return layout.SlxV;
			}

			public virtual double bjWB()
			{
				return layout.totalHeat;
			}

			/// <summary>
			/// Adds every record's heat deltas to the totals. When g is true, it also adds each
			/// FlgU.XVxP move to the x and y of positionSum and to the stored previous force, then
			/// recomputes that force's length.
			/// </summary>
			public virtual void ojWF(bool g)
			{
				for (int index = 0; index < layout.nodeInfos.Length; ++index)
				{
					DldW.glxw info = layout.nodeInfos[index];
					layout.totalHeat += info.llgp;
					layout.totalSquaredHeat += info.xlg9;
					if (g)
					{
						DldW.Tlxt move = info.FlgU.XVxP;
						layout.positionSum.klxL += move.klxL;
						layout.positionSum.Tlxn += move.Tlxn;
						info.Mlxy += move.klxL;
						info.OlxS += move.Tlxn;
						info.wlx4 += move.dlxs;
						info.HlxQ = Math.Sqrt(info.Mlxy * info.Mlxy + info.OlxS * info.OlxS + info.wlx4 * info.wlx4);
					}
				}
			}

			/// <summary>
			/// True when the provider marks the node. Otherwise it is false without a helper, false
			/// for nodes passing c, and true for nodes passing neither c nor b.
			/// </summary>
			public virtual bool OjWv(rAp6 g, IDataProvider h)
			{
				if (h != null && h.GetBool(g))
				{
					return true;
				}

				if (layout.partialHelper == null)
				{
					return false;
				}

				if (layout.partialHelper.c(g))
				{
					return false;
				}

				return !layout.partialHelper.b(g);
			}
		}
	}
}
