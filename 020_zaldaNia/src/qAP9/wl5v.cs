/*
 * Runs an organic layout over a graph by preparing graph data around the base layout run and
 * undoing it afterwards. ApplyLayout narrows the group-node modes to group nodes and picks a scope
 * from the movable marks or the inertia and stress values. It splits nodes and edges into movable
 * and fixed with MarkFixedElements, marks the descendants of fixed groups, and may insert
 * temporary cluster group nodes through WloI before calling the base layout. A finally block
 * removes or restores most of the providers it registered; the scope, the selection and the
 * clustering are restored after it, and the drawing is then shifted so a fixed reference node
 * keeps its old place. Several helpers park providers in fields (minimumEdgeLengths,
 * edgeOrientations, the saved* fields) that later helpers read, so their call order matters.
 */
using System;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Layering;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Organic;
using zaldaNia.Layout.Organic.Tree;
using zaldaNia.Trees;
using Node = zaldaNia.Algorithms.Node;

namespace qAP9
{
	/// <summary>
	/// Organic layout algorithm. Natural clusters in a graph are laid out separately and arranged
	/// compactly. Recognized substructures (cycles, chains, stars, trees, groups and parallel
	/// structures) can be arranged with dedicated styles.
	/// </summary>
	public class wl5v : bAT6
	{
		/// <summary>
		/// Datamap key under which the constraint wrapper of a graph is stored.
		/// </summary>
		[NotNull]
		internal static readonly mhh5<object> Ol5x = new mhh5<object>(typeof(wl5v), "OrganicLayout", "ConstraintsDpKey");
		// DATAPROVIDER DEFINITIONS
		/// <summary>
		/// Datamap key for specifying the directedness of edges.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> Bl5g = new phhg<double>(typeof(wl5v), "OrganicLayout", "EdgeDirectednessDpKey");
		/// <summary>
		/// Datamap key for specifying the orientation of edges.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> bl55 = new phhg<double>(typeof(wl5v), "OrganicLayout", "EdgeOrientationDpKey");
		/// <summary>
		/// Datamap key for specifying the z-coordinate of a node.
		/// </summary>
		[NotNull]
		public static readonly ThhK<double> Kl5o = new ThhK<double>(typeof(wl5v), "OrganicLayout", "ZCoordinateDpKey");
		/// <summary>
		/// A data provider key to specify a node&#8217;s inertia.
		/// </summary>
		/// <remarks>The value must be in [0,1].</remarks>
		[NotNull]
		public static readonly ThhK<double> Nl5W = new ThhK<double>(typeof(wl5v), "OrganicLayout", "NodeInertiaDpKey");
		/// <summary>
		/// A data provider key to specify a node&#8217;s stress level.
		/// </summary>
		/// <remarks>The value must be in [0,1].</remarks>
		[NotNull]
		public static readonly ThhK<double> vl5X = new ThhK<double>(typeof(wl5v), "OrganicLayout", "NodeStressDpKey");
		/// <summary>
		/// A data provider key to specify a minimum edge length for individual edges.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> Dl5J = new phhg<double>(typeof(wl5v), "OrganicLayout", "MinimumEdgeLengthDpKey");
		/// <summary>
		/// A data provider key to specify that a node may overlap other nodes.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> Ql5K = new ThhK<bool>(typeof(wl5v), "OrganicLayout", "OverlappingNodesDpKey");
		/// <summary>
		/// Key for data providers that provide node identifiers used when clustering is enabled.
		/// All nodes with the same cluster identifier are grouped together.
		/// </summary>
		[NotNull]
		public static readonly ThhK<object> gl5n = new ThhK<object>(typeof(wl5v), "OrganicLayout", "ClusterIdDpKey");
		/// <summary>
		/// Datamap key that selects the nodes taking part in a partial layout.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> Ql5s = DldW.uldJ;
		/// <summary>
		/// Datamap key that specifies how group nodes are handled.
		/// </summary>
		[NotNull]
		public static readonly ThhK<GroupNodeMode> rl5a = new ThhK<GroupNodeMode>(typeof(wl5v), "OrganicLayout", "GroupNodeModeDpKey");
		/// <summary>
		/// A data provider key to specify the length of individual edges.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> Xl5D = DldW.aldr;
		/// <summary>
		/// Read by RequiresPlainLayout: when a provider is registered under this string key, its
		/// boolean value for the graph decides the result outright and all other checks are
		/// skipped.
		/// </summary>
		private static readonly string ForceConstraintFrameworkKey = "y.layout.SmartOrganicLayouter.FORCE_CONSTRAINT_FRAMEWORK_DPKEY";
		/// <summary>
		/// Datamap key which is used to mark the children of fixed group nodes.
		/// </summary>
		internal static readonly ThhK<bool> YloC = new ThhK<bool>(typeof(wl5v), "OrganicLayout", "FixedGroupDescendantDpKey");
		/// <summary>
		/// Datamap key which is used to mark the group nodes inserted for clusters.
		/// </summary>
		internal static readonly ThhK<bool> flor = new ThhK<bool>(typeof(wl5v), "OrganicLayout", "ClusterGroupNodeDpKey");
		/// <summary>
		/// Datamap key which is used to mark fixed group nodes.
		/// </summary>
		internal static readonly ThhK<bool> glot = new ThhK<bool>(typeof(wl5v), "OrganicLayout", "FixedGroupNodeDpKey");

		/// <summary>
		/// Internal codes for groupHandling, chosen by DetectGroupHandling and reset to
		/// NoGroupHandling by RestoreData; the code only compares them for equality.
		/// </summary>
		private const short NoGroupHandling = 1;
		private const short FixedContentsHandling = 2;
		private const short FixedBoundsHandling = 3;
		/// <summary>
		/// GroupNodeMode values compared against the per-node modes read from rl5a; the
		/// fixed-bounds and fixed-contents tests below rest on them.
		/// </summary>
		private const GroupNodeMode FixedBoundsMode = (GroupNodeMode)2;
		private const GroupNodeMode FixedContentsMode = (GroupNodeMode)3;

		/// <summary>
		/// Set from gqw7.d by StartTimer; IsTimeExceeded and RemainingTime subtract it from a fresh
		/// gqw7.d value, so it only means something after StartTimer has run.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Kept in [0,1] by kjK6; it scales the time budgets, iteration counts and remover settings
		/// computed in CreateCoreLayouter, ConfigureOverlapRemover and ConfigureOrganicLayouter.
		/// </summary>
		double qualityTimeRatio = 0.6;
		/// <summary>
		/// Milliseconds, kept non-negative by wjkF; long.MaxValue is treated as no limit by
		/// RemainingTime and CreateCoreLayouter, which keeps the budget arithmetic from
		/// overflowing.
		/// </summary>
		long maximumDuration = 30000L;
		bool optimizeAngles = true;
		/// <summary>
		/// Set at the start of each ApplyLayout from UsesInertiaOrStress and cleared at its end on
		/// the inertia path, so it is only true while such a run is in progress.
		/// </summary>
		bool inertiaScopeActive;
		bool optimizeEdgeDistribution = true;
		/// <summary>
		/// Lower bounds enforced by the setters: cycle, star and tree sizes must be at least 3, and
		/// chain, parallel and group sizes at least 2.
		/// </summary>
		int minimumCycleSize = 4;
		int minimumChainSize = 4;
		int minimumParallelSize = 3;
		int minimumStarSize = 4;
		int minimumTreeSize = 4;
		int minimumGroupSize = 4;
		/// <summary>
		/// Raw enum values; each setter accepts only a fixed set of raw values and throws for the
		/// rest.
		/// </summary>
		sbyte cycleStyle;
		sbyte chainStyle;
		sbyte parallelStyle;
		sbyte starStyle;
		sbyte treeStyle;
		sbyte groupScope;
		bool polylineObstacles;
		bool layoutImprovement;
		double compactness = 0.5;
		double balanceFactor = 0.4;
		/// <summary>
		/// The constructor copies this into minimumNodeToEdgeDistance, so the node-to-edge distance
		/// starts at 40 and later changes here do not carry over to it.
		/// </summary>
		double preferredEdgeLength = 40;
		/// <summary>
		/// Holds one of the three codes above; RequiresRestrictedMode, CreateCoreLayouter and both
		/// two-argument and three-argument a overloads branch on it.
		/// </summary>
		short groupHandling = NoGroupHandling;
		/// <summary>
		/// Raw scope value 0 to 3 from Qjkg; ApplyLayout may overwrite it with 0 or 2 for one run
		/// and writes the caller's value back afterwards.
		/// </summary>
		sbyte scope;
		double minimumNodeToEdgeDistance;
		bool symmetric;
		bool considerLabels;
		double minimumNodeDistance;
		bool lastMinuteBendOptimization;
		bool initialStraightLine;
		bool keepInitialLayout;
		/// <summary>
		/// Never null, because the IjQH setter rejects null; ConfigureOrganicLayouter wraps it in
		/// DlWT and then elWB.
		/// </summary>
		Hlxf groupBoundsCalculator;
		double clusteringQuality = 0.5;
		/// <summary>
		/// Compared by reference with alWa.None; any other value makes RequiresPlainLayout return
		/// false and RequiresRestrictedMode return true, and it is applied to the core layouter
		/// through qYjL.
		/// </summary>
		alWa inputRestriction;
		bool avoidNodeEdgeOverlaps;
		bool partialMode;
		bool automaticBalance = true;
		/// <summary>
		/// Minimum distance of the core layouter before PYPS changed it; dYP4 writes it back.
		/// </summary>
		double savedMinimumDistance;
		/// <summary>
		/// Raw ClusteringPolicy value 0 to 4; 0 disables the WloI clustering pass in ApplyLayout.
		/// </summary>
		sbyte clusteringPolicy;
		bool deterministic;
		/// <summary>
		/// Routing providers held between RemoveRoutingData and RestoreRoutingData; null means
		/// nothing was removed under that key.
		/// </summary>
		IDataProvider savedRoutingData;
		IDataProvider savedAlternativeRoutingData;
		bool componentMode;
		/// <summary>
		/// Node locations captured by StoreInitialLocations and handed to nVxT in
		/// ConfigureOrganicLayouter.
		/// </summary>
		NqCc initialLocations;
		/// <summary>
		/// Direction provider displaced by InstallOrientationData; directionDataInstalled tells
		/// RestoreData to undo the swap even when no earlier provider existed.
		/// </summary>
		IDataProvider savedDirectionData;
		bool directionDataInstalled;
		IDataProvider savedEdgeOrientations;
		IDataProvider savedEdgeLengths;
		/// <summary>
		/// Cached from the graph by RequiresPlainLayout and read by later helpers in the same run,
		/// so they hold stale values until that method runs again.
		/// </summary>
		IDataProvider minimumEdgeLengths;
		IDataProvider edgeOrientations;
		bool edgeDirectednessConstraint;
		bool considerNodeLabels;
		/// <summary>
		/// Filled by ExtendNodeBounds: original sizes for restoring, and the initial sizes and
		/// extended bounds that nVxT receives in improvement mode.
		/// </summary>
		NqCc originalNodeSizes;
		NqCc initialNodeSizes;
		NqCc extendedBounds;
		/// <summary>
		/// Label provider displaced by LabelDataFilter in ExtendNodeBounds and restored and cleared
		/// by RestoreNodeBounds; LabelDataFilter reads it through its owner.
		/// </summary>
		IDataProvider savedLabelData;

		public wl5v()
		{
			minimumNodeToEdgeDistance = preferredEdgeLength;
			// Group bounds start out computed by dVl0; IjQH can replace that calculator but never
			// with null.
			groupBoundsCalculator = new dVl0();
			inputRestriction = alWa.None;
			sjiy(false);
			((KlRg)gjiE).Tjwu((Eqzs)1);
			LjiT(new FlWi(this));
		}

		/// <summary>
		/// Creates a constraint wrapper for the given graph and registers it with the graph.
		/// A wrapper that was registered before is disposed.
		/// </summary>
		/// <param name="graph">the original graph</param>
		/// <returns>the new wrapper</returns>
		[NotNull]
		public virtual wlg2 NYPi([CanBeNull] zaldaNia.Algorithms.Graph graph)
		{
			// A wrapper is created even for a null graph; only its registration is skipped then.
			wlg2 wrapper = new wlg2(graph);
			if (graph != null)
			{
				// Any wrapper already stored for this graph gets TjeK before it is replaced, so at
				// most one wrapper per graph stays registered.
				IDataProvider provider = graph.ijb7(Ol5x);
				if (provider != null)
				{
					wlg2 previous = (wlg2)provider.Get(graph);
					if (previous != null)
					{
						previous.TjeK();
					}
				}
				// Jh3E.oh3x wraps the single wrapper as a provider; GetConstraintWrapper reads it
				// back with the graph itself as lookup key.
				graph.ujeh(Ol5x, Jh3E.oh3x(wrapper));
			}
			return wrapper;
		}

		/// <summary>
		/// Returns the registered wlg2, or a fresh unregistered one when none exists, so callers
		/// always get a usable wrapper; every fallback call yields a new instance.
		/// </summary>
		private wlg2 GetConstraintWrapper(LqyC graph)
		{
			if (graph != null)
			{
				IDataProvider provider = graph.ijb7(Ol5x);
				if (provider != null)
				{
					object wrapper = provider.Get(graph);
					// A stored value of another type is ignored and falls through to a fresh
					// wrapper.
					if (wrapper is wlg2)
					{
						return (wlg2)wrapper;
					}
				}
			}
			return new wlg2(graph);
		}

		internal virtual bool YYPM()
		{
			return layoutImprovement;
		}

		public virtual bool RYP7()
		{ return initialStraightLine; }

		public virtual void PYPk(bool g)
		{ initialStraightLine = g; }

		public virtual bool AYPd()
		{ return keepInitialLayout; }

		public virtual void KYPx(bool g)
		{ keepInitialLayout = g; }

		public virtual bool LYGc()
		{ return componentMode; }

		public virtual void JYGd(bool g)
		{ componentMode = g; }

		public virtual bool tYG5()
		{ return deterministic; }

		public virtual void vYGo(bool g)
		{ deterministic = g; }

		public virtual double sYGL()
		{ return balanceFactor; }

		public virtual void AYGn(double g)
		{
			// The negated range test also rejects NaN, which fails both comparisons. Example: 1.2
			// throws, while 0 and 1 are accepted.
			if (!(g >= 0 && g <= 1))
			{
				throw new System.ArgumentException(g.ToString() + " not in [0,1]");
			}
			balanceFactor = g;
		}

		public virtual bool yYP5()
		{ return automaticBalance; }

		public virtual void KYPo(bool g)
		{ automaticBalance = g; }

		[System.Obsolete("Use the clustering policy property instead to enable and disable automatic clustering. See the documentation for details.")]
		public virtual bool SYPW
		{
			set
			{
				// Enabling maps to policy 2, the case in WloI.a that calls Groups.tqti with
				// clusteringQuality; the getter reports true for any non-zero policy.
				if (value)
				{
					clusteringPolicy = 2;
				}
				else
				{
					clusteringPolicy = 0;
				}
			}
			get
			{ return clusteringPolicy != 0; }
		}

		/// <summary>
		/// Returns the quality used for automatic clustering. It is in [0,1].
		/// </summary>
		public virtual double zYPC()
		{ return clusteringQuality; }

		/// <summary>
		/// Sets the quality used for automatic clustering. It must be in [0,1].
		/// </summary>
		public virtual void DYPr(double g)
		{
			if (g < 0 || g > 1)
			{
				throw new System.ArgumentException("Quality must be within [0,1]");
			}
			clusteringQuality = g;
		}

		public virtual ClusteringPolicy JYPL()
		{ return (ClusteringPolicy)clusteringPolicy; }

		public virtual void vYPn(ClusteringPolicy g)
		{
			sbyte policy = (sbyte)g;
			// Accepts the raw values 0 to 4; 0 switches the clustering pass off in ApplyLayout.
			if (policy >= 0 && policy <= 4)
			{
				clusteringPolicy = policy;
				return;
			}
			throw new System.ArgumentException("Unknown clustering policy: " + ((sbyte)g).ToString());
		}

		public virtual bool qYPa()
		{ return polylineObstacles; }

		public virtual void rYPD(bool g)
		{ polylineObstacles = g; }

		/// <summary>
		/// Indicates whether node labels are taken into account.
		/// </summary>
		public virtual bool CjMj()
		{ return considerNodeLabels; }

		/// <summary>
		/// Specifies whether node labels are taken into account.
		/// </summary>
		public virtual void HjMY(bool g)
		{ considerNodeLabels = g; }

		/// <summary>
		/// Returns whether edges are hard constrained to be directed from source node to target node.
		/// </summary>
		public virtual bool Ejkv()
		{
			return edgeDirectednessConstraint;
		}

		/// <summary>
		/// Specifies whether edges should be hard constrained to be directed from source node to target node.
		/// </summary>
		public virtual void wjkB(bool g)
		{
			edgeDirectednessConstraint = g;
		}

		/// <summary>
		/// Gets or sets the bounds calculator used to calculate the bounds of each group node.
		/// </summary>
		[NotNull]
		public virtual Hlxf IjQH
		{
			get
			{
				return groupBoundsCalculator;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Group bounds calculator is null.");
				}
				groupBoundsCalculator = value;
			}
		}

		public virtual bool iYPI()
		{ return partialMode; }

		public virtual void iYPf(bool g)
		{ partialMode = g; }

		public virtual bool sYPZ()
		{ return avoidNodeEdgeOverlaps; }

		public virtual void sYPy(bool g)
		{ avoidNodeEdgeOverlaps = g; }

		public override void hjir(bool g) => base.hjir(g);

		/// <summary>
		/// Configures the core layouter before the layout run.
		/// </summary>
		/// <param name="graph">the graph that will be laid out</param>
		/// <param name="layouter">the core layouter</param>
		protected virtual void PYPS([NotNull] LqyC @graph, [NotNull] KVln @layouter)
		{
			// Captured before any change so dYP4 can restore it; dYP4 is called from ApplyLayout's
			// finally block, so this also holds when the run throws.
			savedMinimumDistance = layouter.yjg1();
			if (partialMode)
			{
				// RequiresPlainLayout also caches minimumEdgeLengths and edgeOrientations in
				// fields as a side effect of this call.
				if (RequiresPlainLayout(graph))
				{
					layouter.EjgP(false);
				}
				if (scope == 0)
				{
					// Scope 0 keeps the other flags of the current value and clears only bit 32.
					layouter.sjg0((Bq4a)(sbyte)((sbyte)layouter.xjgT() & ~32));
				}
				else
				{
					// A non-zero scope replaces the flags outright: 32 alone, or 32 plus 64,
					// giving 96, when last-minute bend optimization is off.
					int flags = 32;
					int extraFlags = (lastMinuteBendOptimization ? 0 : 64);
					layouter.sjg0((Bq4a)(sbyte)(flags | extraFlags));
					if (!lastMinuteBendOptimization)
					{
						// The step after this block takes the larger of the layouter's value and
						// minimumNodeDistance.
						layouter.Kjgm(ojcJ());
					}
					// Nodes not selected in Ql5s get a non-null marker under KVln.CVla through
					// NonFixedMarker; dYP4 removes that key when partial mode, a non-zero scope
					// and a Ql5s provider are present.
					IDataProvider movable = graph.ijb7(Ql5s);
					if (movable != null)
					{
						graph.ujeh(KVln.CVla, new NonFixedMarker(movable));
					}
				}
			}
			// Never lowers the distance: with the layouter at 10 and minimumNodeDistance 0 it
			// stays 10, with minimumNodeDistance 25 it becomes 25.
			layouter.Kjgm(System.Math.Max(layouter.yjg1(), minimumNodeDistance));
			layouter.Rjgl(CjMj());
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			// When group modes are supplied, a copy holding modes only for nodes marked as groups
			// under LlQv.KlQe replaces them for the run; without group marks the copy stays empty.
			// The caller's provider is put back in the finally block.
			IDataProvider originalModes = graph.ijb7(rl5a);
			if (originalModes != null)
			{
				NqCc groupModes = uhOT.chOk();
				graph.ujeh(rl5a, groupModes);
				IDataProvider groupMarks = graph.ijb7(LlQv.KlQe);
				if (groupMarks != null)
				{
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						if (groupMarks.GetBool(node))
						{
							groupModes.Set(node, originalModes.Get(node));
						}
					}
				}
			}
			// Saved so the caller's scope can be restored at the end, since the next steps may
			// force scope to 0 or 2.
			sbyte originalScope = (sbyte)Qjkg;
			inertiaScopeActive = UsesInertiaOrStress(graph);
			IDataProvider movable = graph.ijb7(Ql5s);
			IDataProvider inertia = graph.ijb7(Nl5W);
			IDataProvider stress = graph.ijb7(vl5X);
			// If every node is selected the selection is dropped and scope becomes 0; with inertia
			// or stress in use the selection is replaced by InertiaMovableFilter and scope becomes
			// 2; otherwise the inertia and stress providers are removed for the run and
			// re-registered at the end.
			if (AllNodesMarked(graph, movable))
			{
				scope = 0;
				graph.Ijbk(Ql5s);
			}
			else if (inertiaScopeActive)
			{
				scope = 2;
				graph.ujeh(Ql5s, new InertiaMovableFilter(graph.ijb7(Nl5W)));
			}
			else
			{
				if (inertia != null)
				{
					graph.Ijbk(Nl5W);
				}
				if (stress != null)
				{
					graph.Ijbk(vl5X);
				}
			}
			// Edge and node maps filled by MarkFixedElements, where true means movable; both are
			// released in the finally block.
			XqXT edgeMarks = graph.Cjb0();
			NqCc nodeMarks = graph.IjbT();
			MarkFixedElements(graph, edgeMarks, nodeMarks);
			// Picks a fixed node as anchor for the final shift: movable nodes are skipped, and the
			// scan stops at the first fixed node for which gYU8 is false; otherwise the last fixed
			// node seen is kept, and with no fixed node no shift happens.
			rAp6 referenceNode = null;
			fhpl referenceLocation = null;
			klQi hierarchy = new klQi(graph);
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (nodeMarks.GetBool(node))
				{
					continue;
				}
				referenceNode = node;
				referenceLocation = graph.JjK9(node);
				if (!hierarchy.gYU8(node))
				{
					break;
				}
			}
			hierarchy.TjeK();
			// Marks each node true or false as a fixed group, using the fixed-bounds or
			// fixed-contents test; it is filled only when group modes exist and is removed in
			// finally.
			NqCc fixedGroups = uhOT.chOk();
			graph.ujeh(glot, fixedGroups);
			bool hasFixedGroups = false;
			IDataProvider modes = graph.ijb7(rl5a);
			if (modes != null)
			{
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (a(node, modes, graph) || a(node, modes))
					{
						fixedGroups.SetBool(node, true);
						hasFixedGroups = true;
					}
					else
					{
						fixedGroups.SetBool(node, false);
					}
				}
			}
			// Walks the hierarchy from the top level: a fixed group marks all nodes returned by
			// wYUa as descendants under YloC, a non-fixed group enqueues its aYUs nodes so nesting
			// is explored further, and non-group nodes are simply dropped from the queue.
			if (hasFixedGroups)
			{
				NqCc descendants = uhOT.chOk();
				graph.ujeh(YloC, descendants);
				klQi groups = new klQi(graph);
				Cqsf queue = new Cqsf(groups.aYUs(groups.kYUL));
				while (!queue.kqOp())
				{
					rAp6 node = queue.GqsS();
					if (groups.vYUD(node))
					{
						if (fixedGroups.GetBool(node))
						{
							for (gqJh children = groups.wYUa(node).iqsw(); children.vj5N(); children.fj57())
							{
								descendants.SetBool(children.qjnJ, true);
							}
						}
						else
						{
							queue.WqOY(groups.aYUs(node));
						}
					}
				}
				groups.TjeK();
			}
			// With a non-zero clustering policy, WloI inserts temporary cluster group nodes before
			// the layout and removes them after the finally block.
			WloI clustering = null;
			if ((sbyte)JYPL() != 0)
			{
				clustering = new WloI(this, graph);
				clustering.a(nodeMarks);
			}
			// PYPS runs only when the core layouter is a KVln; dYP4 in the finally block is
			// guarded the same way.
			KVln coreLayouter = zjiN as KVln;
			if (coreLayouter != null)
			{
				PYPS(graph, coreLayouter);
			}
			XqXT addedEdgeMarks = null;
			// The movable edge marks are published under ElqN.Elqk only if no provider exists
			// there yet; addedEdgeMarks records that this call added it, so only that registration
			// is removed later.
			if (yjMH() && vjib is ElqN && graph.ijb7(ElqN.Elqk) == null)
			{
				addedEdgeMarks = edgeMarks;
				graph.ujeh(ElqN.Elqk, edgeMarks);
			}
			DataProviderBase addedEdgeFilter = null;
			// Likewise an EdgeFilter is registered under KlRg.DlRo only when that key is empty,
			// and removed afterwards only if it was added here.
			if (Tjia() && gjiE is KlRg && graph.ijb7(KlRg.DlRo) == null)
			{
				addedEdgeFilter = new EdgeFilter(graph.ijb7(LlQv.KlQe), fixedGroups, nodeMarks);
				graph.ujeh(KlRg.DlRo, addedEdgeFilter);
			}
			try
			{
				// The xji4 setting is forced off when RequiresPlainLayout holds and otherwise kept
				// only when there is no grid; the previous value is written back after the base
				// run.
				bool flag = xji4();
				if (RequiresPlainLayout(graph))
				{
					RjiQ(false);
				}
				else
				{
					RjiQ(flag && TlzK.qlzC(graph) == null);
				}
				// Runs the base layout pipeline with all temporary data in place.
				base.ApplyLayout(graph);
				RjiQ(flag);
			}
			finally
			{
				if (coreLayouter != null)
				{
					dYP4(graph, coreLayouter);
				}
				if (addedEdgeMarks != null)
				{
					graph.Ijbk(ElqN.Elqk);
				}
				if (addedEdgeFilter != null)
				{
					graph.Ijbk(KlRg.DlRo);
				}
				if (originalModes != null)
				{
					graph.ujeh(rl5a, originalModes);
				}
				// These keys and maps are always created earlier in this method, so they are
				// removed unconditionally.
				graph.Ijbk(YloC);
				graph.Fjbv(edgeMarks);
				graph.Djb6(nodeMarks);
				graph.Ijbk(glot);
			}
			// Cluster teardown deletes the inserted cluster nodes and withdraws their data
			// overlay.
			if ((sbyte)JYPL() != 0)
			{
				clustering.a();
			}
			// Shifts the whole drawing so the reference node returns to where it was. Example: it
			// started at (100,50) and ended at (120,40), so dx is -20 and dy is 10 for every node
			// and every grid line.
			if (referenceNode != null)
			{
				double dx = referenceLocation.rhp3 - graph.ajKU(referenceNode);
				double dy = referenceLocation.LhpO - graph.EjKF(referenceNode);
				if (dx != 0 || dy != 0)
				{
					VlAI.clVP(graph, graph.Vjbm(), dx, dy);
					TranslateGrid(graph, dx, dy);
				}
			}
			// Restores the caller's scope and selection, removing the key if the caller had none.
			scope = originalScope;
			if (movable != null)
			{
				graph.ujeh(Ql5s, movable);
			}
			else
			{
				graph.Ijbk(Ql5s);
			}
			// On the inertia path the inertia and stress providers were never removed, so nothing
			// is put back; the flag is cleared for the next call.
			if (inertiaScopeActive)
			{
				inertiaScopeActive = false;
				return;
			}
			// Re-registers the inertia and stress providers found at the start; on the
			// all-selected path they were not removed, so the same providers are registered again.
			if (inertia != null)
			{
				graph.ujeh(Nl5W, inertia);
			}
			if (stress != null)
			{
				graph.ujeh(vl5X, stress);
			}
		}

		/// <summary>
		/// Checks in order: a forced value, the wrapper's guOg, explicit edge constraints or
		/// initial-layout options, input restriction, time budget, grid and quality ratio. Example
		/// with defaults and guOg true: restriction None, 30000 ms, no grid, ratio 0.6 below 0.7,
		/// so the result is false; with ratio 0.8 and avoidNodeEdgeOverlaps off it becomes true.
		/// </summary>
		private bool RequiresPlainLayout(LqyC graph)
		{
			IDataProvider forced = graph.ijb7(ForceConstraintFrameworkKey);
			// These fields are overwritten on every call, so later helpers see the providers of
			// the graph last checked.
			minimumEdgeLengths = graph.ijb7(Dl5J);
			edgeOrientations = graph.ijb7(bl55);
			if (forced != null)
			{
				return forced.GetBool(graph);
			}
			if (!GetConstraintWrapper(graph).guOg())
			{
				return true;
			}
			if (minimumEdgeLengths != null || edgeOrientations != null || keepInitialLayout || initialStraightLine)
			{
				return true;
			}
			if (!ReferenceEquals(inputRestriction, alWa.None))
			{
				return false;
			}
			if (WjkU() < 100L)
			{
				return false;
			}
			bool hasGrid = TlzK.qlzC(graph) != null;
			// A grid combined with a budget above int.MaxValue milliseconds forces the plain path.
			if (hasGrid && maximumDuration > 2147483647L)
			{
				return true;
			}
			// Below ratio 0.7, a graph without a grid, or a gridded graph with more than 100
			// counted by yAmf, is not plain.
			if (qualityTimeRatio < 0.7)
			{
				if (!hasGrid)
				{
					return false;
				}
				if (graph.yAmf() > 100)
				{
					return false;
				}
			}
			if (!avoidNodeEdgeOverlaps)
			{
				return true;
			}
			// Non-short-circuit or: true when last-minute optimization is off or when a grid is
			// present.
			return !lastMinuteBendOptimization | hasGrid;
		}

		/// <summary>
		/// Publishes the wrapper's llgN under wlg2.slg7, installs the cached edge orientations as
		/// direction data while keeping any earlier provider for RestoreData, and records the
		/// initial node locations; it depends on RequiresPlainLayout having cached
		/// edgeOrientations.
		/// </summary>
		private void InstallOrientationData(LqyC graph)
		{
			oqwb constraints = GetConstraintWrapper(graph).llgN;
			if (constraints != null)
			{
				graph.ujeh(wlg2.slg7, Jh3E.oh3x(constraints));
			}
			if (edgeOrientations != null)
			{
				IDataProvider existing = graph.ijb7(SVJe.XVJ2);
				if (existing != null)
				{
					savedDirectionData = existing;
				}
				directionDataInstalled = true;
				graph.ujeh(SVJe.XVJ2, edgeOrientations);
			}
			StoreInitialLocations(graph);
		}

		private bool AllNodesMarked(LqyC graph, IDataProvider marks)
		{
			// Scope 0 or no marks yields false; otherwise the result is true only if every node is
			// marked, so an empty graph with marks yields true.
			if (scope == 0)
			{
				return false;
			}
			if (marks != null)
			{
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					if (!marks.GetBool(nodes.qjnJ))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves every column by dx and every row by dy, reading each position with IYFi and
		/// writing it with LYFM, so the grid stays aligned with the shifted nodes; without a grid
		/// nothing happens.
		/// </summary>
		private static void TranslateGrid(LqyC graph, double dx, double dy)
		{
			TlzK grid = TlzK.qlzC(graph);
			if (grid == null)
			{
				return;
			}
			IIterator columns = grid.DYFa().b();
			while (columns.HasNext())
			{
				alzP column = (alzP)columns.Next();
				column.LYFM(column.IYFi() + dx);
			}
			IIterator rows = grid.eYFs().b();
			while (rows.HasNext())
			{
				zhHu row = (zhHu)rows.Next();
				row.LYFM(row.IYFi() + dy);
			}
		}

		/// <summary>
		/// Restores the core layouter after the layout run.
		/// </summary>
		protected virtual void dYP4([NotNull] LqyC @graph, [NotNull] KVln @layouter)
		{
			// Mirrors PYPS: the KVln.CVla marker is removed only under the conditions in which
			// PYPS installs it, and the saved minimum distance is restored in every case.
			if (partialMode && scope != 0 && graph.ijb7(Ql5s) != null)
			{
				graph.Ijbk(KVln.CVla);
			}
			layouter.Kjgm(savedMinimumDistance);
		}

		private bool HandlesNodeLabels(LqyC graph)
		{
			// True when node labels are considered, when label data is currently swapped out, or
			// when Wlql.nlqh holds; ExtendNodeBounds and RestoreNodeBounds both ask it so they
			// agree on whether sizes were changed.
			if (!considerNodeLabels && savedLabelData == null)
			{
				return Wlql.nlqh(graph);
			}

			return true;
		}

		private void ExtendNodeBounds(LqyC graph)
		{
			// Improvement mode needs each node's starting size later, so it is recorded before any
			// enlargement.
			if (layoutImprovement)
			{
				initialNodeSizes = graph.IjbT();
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					initialNodeSizes.Set(nodes.qjnJ, graph.Hja9(nodes.qjnJ));
				}
			}
			if (!HandlesNodeLabels(graph))
			{
				return;
			}
			IDataProvider groupMarks = graph.ijb7(LlQv.KlQe);
			originalNodeSizes = graph.IjbT();
			extendedBounds = graph.IjbT();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Outside improvement mode, group nodes are skipped entirely.
				if (!layoutImprovement && groupMarks != null && groupMarks.GetBool(node))
				{
					continue;
				}
				// Starts from the Wlql.hlqG bounds and, when node labels count, unions in each
				// label box computed from its model and parameter.
				vAxE nodeBounds = Wlql.hlqG(graph, node);
				if (considerNodeLabels)
				{
					gAYd[] labels = graph.Ej2R(node);
					for (int index = 0; index < labels.Length; index++)
					{
						vAxE labelBounds = labels[index].hjez.HjEM(labels[index].CjeS.lj5o, graph.yj2l(node), labels[index].djeQ).Oje4;
						nodeBounds = Union(nodeBounds, labelBounds);
					}
				}
				// Only non-group nodes are resized around their centre to cover the bounds, with
				// the old size recorded for RestoreNodeBounds; group nodes in improvement mode
				// only get their extended bounds recorded.
				if (groupMarks == null || !groupMarks.GetBool(node))
				{
					originalNodeSizes.Set(node, graph.Hja9(node));
					a(node, nodeBounds, graph);
				}
				if (layoutImprovement)
				{
					extendedBounds.Set(node, nodeBounds);
				}
			}
			// The label provider is swapped for LabelDataFilter, which answers for group nodes
			// only.
			if (Wlql.nlqh(graph))
			{
				savedLabelData = graph.ijb7(Wlql.LlqP);
				graph.ujeh(Wlql.LlqP, new LabelDataFilter(this, groupMarks));
			}
		}

		/// <summary>
		/// Resizes the node around its center so that it covers the given bounds.
		/// </summary>
		internal static void a(rAp6 node, vAxE bounds, LqyC graph)
		{
			// Keeps the centre and uses the larger distance from it to either side, so the node
			// grows symmetrically. Example: centre (10,10) and bounds at x 0, y 2, width 30,
			// height 10 give half-extents 20 and 8, so a node of about 40 by 16 at the same
			// centre.
			fhpl center = graph.JjK9(node);
			double x = center.X;
			double y = center.Y;
			double left = bounds.X;
			double top = bounds.Y;
			double rX = System.Math.Ceiling(RoundToThousandths(System.Math.Max(x - left, left + bounds.Width - x)));
			double rY = System.Math.Ceiling(RoundToThousandths(System.Math.Max(y - top, top + bounds.Height - y)));
			graph.Mjem(node, 2 * rX, 2 * rY);
			graph.djKu(node, center);
		}

		private static double RoundToThousandths(double value)
		{
			// Scales by 1000, applies gqw7.d and scales back; a feeds the result to Ceiling.
			return gqw7.d(value * 1000) / 1000;
		}

		private void RestoreNodeBounds(LqyC graph)
		{
			// Only nodes with a recorded original size are restored, each around its current
			// centre; both maps are then released and the original label provider is put back.
			if (HandlesNodeLabels(graph))
			{
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (originalNodeSizes.Get(node) != null)
					{
						fhpl center = graph.JjK9(node);
						graph.Mjem(node, (Bhm5)originalNodeSizes.Get(node));
						graph.djKu(node, center);
					}
				}
				graph.Djb6(originalNodeSizes);
				graph.Djb6(extendedBounds);
				if (savedLabelData != null)
				{
					graph.ujeh(Wlql.LlqP, savedLabelData);
					savedLabelData = null;
				}
			}
		}

		/// <summary>
		/// Null-tolerant box union: a null side returns the other. Example: (0,0,10,10) and
		/// (5,-5,10,10) give (0,-5,15,15).
		/// </summary>
		private static vAxE Union(vAxE first, vAxE second)
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}
			double minX = System.Math.Min(first.X, second.X);
			double maxX = System.Math.Max(first.X + first.Width, second.X + second.Width);
			double minY = System.Math.Min(first.Y, second.Y);
			double maxY = System.Math.Max(first.Y + first.Height, second.Y + second.Height);
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Derives a node selection from the given marks in which the children of fixed groups are
		/// not selected.
		/// </summary>
		/// <param name="g">the graph</param>
		/// <param name="h">the marked nodes</param>
		internal virtual IDataProvider OYPQ(LqyC g, IDataProvider h)
		{
			// Copies the given marks, then clears the mark of every node returned by wYUa for each
			// group that passes the fixed-contents test; handled keeps a group already cleared
			// this way from being processed again. Without marks the copy starts empty.
			klQi hierarchy = new klQi(g);
			NqCc handled = uhOT.chOk();
			NqCc selection = uhOT.chOk();
			if (h != null)
			{
				for (gqJh nodes = g.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					selection.SetBool(node, h.GetBool(node));
				}
			}
			IDataProvider modes = g.ijb7(rl5a);
			for (gqJh nodes = g.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Under FixedContentsHandling the test is true for every node, so every group
				// qualifies.
				if (!hierarchy.vYUD(node) || !a(node, modes) || handled.GetBool(node))
				{
					continue;
				}
				for (gqJh children = hierarchy.wYUa(node).iqsw(); children.vj5N(); children.fj57())
				{
					rAp6 child = children.qjnJ;
					selection.SetBool(child, false);
					handled.SetBool(child, true);
				}
			}
			hierarchy.TjeK();
			return selection;
		}

		internal bool a(rAp6 node, IDataProvider modes)
		{
			// FixedContentsHandling makes the answer true for any node; otherwise only a node
			// whose mode equals FixedContentsMode counts, and a missing provider means false.
			if (groupHandling != FixedContentsHandling)
			{
				if (modes != null)
				{
					return FixedContentsMode.Equals(modes.Get(node));
				}
				return false;
			}
			return true;
		}

		internal bool a(rAp6 node, IDataProvider modes, LqyC graph)
		{
			// Under FixedBoundsHandling the eVDR.gVDG marks decide, and without them every node
			// counts; otherwise the node's mode must equal FixedBoundsMode.
			if (groupHandling == FixedBoundsHandling)
			{
				IDataProvider fixedBoundsGroups = graph.ijb7(eVDR.gVDG);
				if (fixedBoundsGroups != null)
				{
					return fixedBoundsGroups.GetBool(node);
				}
				return true;
			}
			if (modes != null)
			{
				return FixedBoundsMode.Equals(modes.Get(node));
			}
			return false;
		}

		private bool UsesInertiaOrStress(LqyC graph)
		{
			IDataProvider inertia = graph.ijb7(Nl5W);
			IDataProvider stress = graph.ijb7(vl5X);
			// Only scope 0 qualifies; then a single node with inertia above 0 or stress below 1 is
			// enough. Example: inertia 0 and stress 1 everywhere gives false, one node with
			// inertia 0.3 gives true.
			if ((sbyte)Qjkg != 0)
			{
				return false;
			}
			if (inertia == null && stress == null)
			{
				return false;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (inertia != null && inertia.GetDouble(node) > 0.0)
				{
					return true;
				}
				if (stress != null && stress.GetDouble(node) < 1.0)
				{
					return true;
				}
			}
			return false;
		}

		private bool UsesMinimumEdgeLengths(LqyC graph)
		{
			// Only in improvement mode, without a partial scope or fixed or non-normal groups, and
			// only when RequiresPlainLayout cached a minimum-length provider.
			if (layoutImprovement && !HasFixedGroups(graph))
			{
				return minimumEdgeLengths != null;
			}
			return false;
		}

		private void ApplyMinimumEdgeLengths(LqyC graph)
		{
			if (minimumEdgeLengths == null)
			{
				return;
			}
			// Each edge's length is its earlier per-edge value, or preferredEdgeLength when
			// absent, raised to the minimum and clamped at 0. Example: preferred 40 and minimum 60
			// give 60; an earlier 80 with minimum 60 stays 80. The earlier provider is kept for
			// RestoreData.
			savedEdgeLengths = graph.ijb7(Xl5D);
			XqXT lengths = uhOT.ahOd();
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				double length = preferredEdgeLength;
				if (savedEdgeLengths != null && savedEdgeLengths.Get(edge) != null)
				{
					length = savedEdgeLengths.GetDouble(edge);
				}
				double minimum = minimumEdgeLengths.GetDouble(edge);
				if (minimum > length)
				{
					length = minimum;
				}
				lengths.SetDouble(edge, Math.Max(0.0, length));
			}
			graph.ujeh(Xl5D, lengths);
		}

		private bool UseStructure(qVtA structure)
		{
			// Last-minute bend optimization disables structures; outside improvement mode they are
			// always used; otherwise the result of structure.c decides.
			if (lastMinuteBendOptimization)
			{
				return false;
			}
			if (!layoutImprovement)
			{
				return true;
			}
			return structure.c();
		}

		private bool NeedsOverlapRemoval(LqyC graph, wVWY remover)
		{
			// True only in improvement mode with a remover and cached edge orientations, and then
			// only when HasFixedGroups finds no partial scope and no fixed or non-normal group.
			if (layoutImprovement && remover != null && edgeOrientations != null)
			{
				return !HasFixedGroups(graph);
			}
			return false;
		}

		private bool HasFixedGroups(LqyC graph)
		{
			// A non-zero scope counts as fixed. Otherwise any node marked under glot, or any node
			// whose mode is not Normal, makes it true; a node with no mode value also counts,
			// because null never equals Normal.
			if (scope != 0)
			{
				return true;
			}
			IDataProvider fixedGroups = graph.ijb7(glot);
			IDataProvider modes = graph.ijb7(rl5a);
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (fixedGroups != null && fixedGroups.GetBool(node))
				{
					return true;
				}
				if (modes != null && !GroupNodeMode.Normal.Equals(modes.Get(node)))
				{
					return true;
				}
			}
			return false;
		}

		private void ApplyEdgeOrientation(LqyC graph)
		{
			// Runs wVo1 as a separate pass with the edge orientation key and the full maximum
			// duration.
			new wVo1(bl55, WjkU()).ApplyLayout(graph);
		}

		private long RemainingTime()
		{
			// long.MaxValue returns at once so the subtraction cannot wrap; otherwise the result
			// turns negative once the measured span passes the budget. Example: budget 30000 and a
			// span of 31000 give -1000.
			if (maximumDuration == long.MaxValue)
			{
				return long.MaxValue;
			}
			return maximumDuration - (gqw7.d() - startTime);
		}

		private void RestoreRoutingData(LqyC graph)
		{
			if (savedRoutingData != null)
			{
				graph.ujeh(Qlmf.rlm4, savedRoutingData);
				savedRoutingData = null;
			}
			if (savedAlternativeRoutingData != null)
			{
				graph.ujeh(RlV4.rlVQ, savedAlternativeRoutingData);
				savedAlternativeRoutingData = null;
			}
		}

		private void RemoveRoutingData(LqyC graph)
		{
			// Must come before RestoreRoutingData: removed providers are parked in fields, and
			// RestoreRoutingData puts back only those it finds and then clears the fields.
			savedRoutingData = graph.ijb7(Qlmf.rlm4);
			if (savedRoutingData != null)
			{
				graph.Ijbk(Qlmf.rlm4);
			}
			savedAlternativeRoutingData = graph.ijb7(RlV4.rlVQ);
			if (savedAlternativeRoutingData != null)
			{
				graph.Ijbk(RlV4.rlVQ);
			}
		}

		private bool HasUnmarkedTopLevelNode(LqyC graph)
		{
			IDataProvider movable = graph.ijb7(Ql5s);
			// Checks only the top level of the hierarchy and returns true at the first node not
			// selected in Ql5s; scope 0 or no selection gives false. The hierarchy is released on
			// both exits.
			if (scope == 0 || movable == null)
			{
				return false;
			}
			klQi hierarchy = new klQi(graph);
			for (gqJh nodes = hierarchy.aYUs(hierarchy.kYUL).iqsw(); nodes.vj5N(); nodes.fj57())
			{
				if (!movable.GetBool(nodes.qjnJ))
				{
					hierarchy.TjeK();
					return true;
				}
			}
			hierarchy.TjeK();
			return false;
		}

		private void RestoreData(LqyC graph)
		{
			// The orientation provider is put back whenever one was saved.
			if (savedEdgeOrientations != null)
			{
				graph.ujeh(bl55, savedEdgeOrientations);
			}
			// Improvement mode undoes what InstallOrientationData, ApplyMinimumEdgeLengths,
			// DetectGroupHandling and ExtendNodeBounds may have registered; direction and length
			// keys are removed when no earlier provider existed, so no temporary data stays
			// behind.
			if (layoutImprovement)
			{
				if (directionDataInstalled)
				{
					directionDataInstalled = false;
					if (savedDirectionData != null)
					{
						graph.ujeh(SVJe.XVJ2, savedDirectionData);
						savedDirectionData = null;
					}
					else
					{
						graph.Ijbk(SVJe.XVJ2);
					}
				}
				if (minimumEdgeLengths != null)
				{
					if (savedEdgeLengths != null)
					{
						graph.ujeh(Xl5D, savedEdgeLengths);
						savedEdgeLengths = null;
					}
					else
					{
						graph.Ijbk(Xl5D);
					}
				}
				graph.Ijbk(eVDR.gVDG);
				graph.Ijbk(DldW.QldK);
				graph.Ijbk(nVxT.EVg1);
				graph.Ijbk(wlg2.slg7);
				graph.Djb6(initialNodeSizes);
			}
			else
			{
				// Outside improvement mode only the key matching the chosen group handling was
				// registered, so only that one is removed.
				switch (groupHandling)
				{
				case FixedContentsHandling:
					graph.Ijbk(DldW.QldK);
					break;
				case FixedBoundsHandling:
					graph.Ijbk(eVDR.gVDG);
					break;
				}
			}
			// Resetting here makes the next run start from NoGroupHandling.
			groupHandling = NoGroupHandling;
		}

		private void MarkFixedElements(LqyC graph, IDataAcceptor movableEdges, IDataAcceptor movableNodes)
		{
			IDataProvider movable = graph.ijb7(Ql5s);
			IDataProvider modes = graph.ijb7(rl5a);
			// Without modes or a selection every node and edge is movable.
			if (modes == null && movable == null)
			{
				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					movableEdges.SetBool(edges.SjnK, true);
				}
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					movableNodes.SetBool(nodes.qjnJ, true);
				}
				return;
			}
			// Partition ids indexed by mApJ: 0 movable, 1 fixed, and the outermost fixed-contents
			// group's index plus 2 for nodes inside such a group; the offset keeps those ids clear
			// of 0 and 1.
			int[] partition = new int[graph.qAm8()];
			if (movable != null && scope != 0)
			{
				// Scopes 1 and 3 take the fixed set from FVXo instead of the raw marks; scope 2
				// uses the marks directly.
				if (scope == 1 || scope == 3)
				{
					FVXo selection = new FVXo(graph, this);
					selection.a(graph, scope);
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						partition[nodes.qjnJ.mApJ()] = !selection.a((object)nodes.qjnJ) ? 1 : 0;
					}
					selection.a(graph);
				}
				else
				{
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						bool isMovable = movable.GetBool(nodes.qjnJ);
						partition[nodes.qjnJ.mApJ()] = !isMovable ? 1 : 0;
					}
				}
			}
			if (klQi.LlQM(graph))
			{
				klQi hierarchy = new klQi(graph);
				try
				{
					int fixedContentsCount = 0;
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						if (!hierarchy.vYUD(node))
						{
							continue;
						}
						// With scope 0 or no selection every group counts as movable.
						bool nodeMovable = scope == 0 || movable == null || movable.GetBool(node);
						object mode = modes != null ? modes.Get(node) : null;
						if (mode == null)
						{
							mode = GroupNodeMode.Normal;
						}
						if (FixedContentsMode.Equals(mode) & nodeMovable)
						{
							fixedContentsCount++;
						}
						// A fixed-bounds group's own id depends only on whether it is movable,
						// overriding the result of the selection step.
						if (FixedBoundsMode.Equals(mode))
						{
							partition[node.mApJ()] = !nodeMovable ? 1 : 0;
						}
					}
					if (fixedContentsCount > 0)
					{
						// The ancestors of each node are walked up to the root and the last
						// fixed-contents one found is the outermost, so all content of one outer
						// group shares one id.
						for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
						{
							rAp6 node = nodes.qjnJ;
							rAp6 outermost = null;
							for (rAp6 parent = hierarchy.MYUt(node); parent != hierarchy.kYUL; parent = hierarchy.MYUt(parent))
							{
								if (FixedContentsMode.Equals(modes.Get(parent)))
								{
									outermost = parent;
								}
							}
							if (outermost != null)
							{
								partition[node.mApJ()] = outermost.mApJ() + 2;
							}
						}
					}
				}
				finally
				{
					hierarchy.TjeK();
				}
			}
			// An edge stays fixed only when both ends are fixed with the same id. Example: ids 7
			// and 7 give a fixed edge; 1 and 7, or 0 and anything, give a movable one.
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				int sourceId = partition[edge.Source.mApJ()];
				int targetId = partition[edge.Target.mApJ()];
				movableEdges.SetBool(edge, sourceId == 0 || targetId == 0 || sourceId != targetId);
			}
			// Only id 0 makes a node movable, so content of fixed-contents groups stays fixed.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				movableNodes.SetBool(nodes.qjnJ, partition[nodes.qjnJ.mApJ()] == 0);
			}
		}

		private void DetectGroupHandling(LqyC graph)
		{
			// Reset first, so a graph without modes, selection or hierarchy ends with no group
			// handling.
			groupHandling = NoGroupHandling;
			IDataProvider movable = graph.ijb7(Ql5s);
			IDataProvider modes = graph.ijb7(rl5a);
			if (modes == null && movable == null)
			{
				return;
			}
			if (!klQi.LlQM(graph))
			{
				return;
			}
			klQi hierarchy = new klQi(graph);
			try
			{
				// Counts movable fixed-contents groups and all fixed-bounds groups; the counts
				// decide which provider is registered.
				int fixedContentsCount = 0;
				int fixedBoundsCount = 0;
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (!hierarchy.vYUD(node))
					{
						continue;
					}
					bool nodeMovable = scope == 0 || movable == null || movable.GetBool(node);
					object mode = modes != null ? modes.Get(node) : null;
					if (mode == null)
					{
						mode = GroupNodeMode.Normal;
					}
					if (FixedContentsMode.Equals(mode) & nodeMovable)
					{
						fixedContentsCount++;
					}
					if (FixedBoundsMode.Equals(mode))
					{
						fixedBoundsCount++;
					}
				}
				// In improvement mode both kinds may be registered together: fixed-bounds groups
				// under eVDR.gVDG and DldW.QldK, fixed-contents groups under nVxT.EVg1;
				// groupHandling changes only for fixed bounds.
				if (layoutImprovement)
				{
					if (fixedBoundsCount > 0)
					{
						groupHandling = FixedBoundsHandling;
						NqCc fixedBoundsGroups = uhOT.chOk();
						for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
						{
							rAp6 node = nodes.qjnJ;
							if (hierarchy.vYUD(node) && FixedBoundsMode.Equals(modes.Get(node)))
							{
								fixedBoundsGroups.SetBool(node, true);
							}
						}
						graph.ujeh(eVDR.gVDG, fixedBoundsGroups);
						graph.ujeh(DldW.QldK, fixedBoundsGroups);
					}
					if (fixedContentsCount > 0)
					{
						NqCc fixedContentsGroups = uhOT.chOk();
						for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
						{
							rAp6 node = nodes.qjnJ;
							if (!hierarchy.vYUD(node))
							{
								continue;
							}
							if (scope != 0 && movable != null && !movable.GetBool(node))
							{
								continue;
							}
							if (FixedContentsMode.Equals(modes.Get(node)))
							{
								fixedContentsGroups.SetBool(node, true);
							}
						}
						graph.ujeh(nVxT.EVg1, fixedContentsGroups);
					}
				}
				else if (fixedBoundsCount > 0)
				{
					// Outside improvement mode fixed bounds take precedence: when both kinds
					// exist, only the fixed-bounds marks are registered.
					NqCc fixedBoundsGroups = uhOT.chOk();
					groupHandling = FixedBoundsHandling;
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						if (hierarchy.vYUD(node) && FixedBoundsMode.Equals(modes.Get(node)))
						{
							fixedBoundsGroups.SetBool(node, true);
						}
					}
					graph.ujeh(eVDR.gVDG, fixedBoundsGroups);
				}
				else if (fixedContentsCount > 0)
				{
					// With a scope active, fixed-contents groups outside the selection are left
					// out.
					groupHandling = FixedContentsHandling;
					NqCc fixedContentsGroups = uhOT.chOk();
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						if (!hierarchy.vYUD(node))
						{
							continue;
						}
						if (scope != 0 && movable != null && !movable.GetBool(node))
						{
							continue;
						}
						if (FixedContentsMode.Equals(modes.Get(node)))
						{
							fixedContentsGroups.SetBool(node, true);
						}
					}
					graph.ujeh(DldW.QldK, fixedContentsGroups);
				}
			}
			finally
			{
				// The hierarchy is released even if reading a provider throws.
				hierarchy.TjeK();
			}
		}

		private bool RequiresRestrictedMode(LqyC graph)
		{
			// Improvement mode never uses the restricted mode; otherwise inertia scope, a grid, an
			// input restriction or fixed-bounds handling each force it, fixed-contents handling
			// rules it out, and avoidNodeEdgeOverlaps decides the rest.
			if (layoutImprovement)
			{
				return false;
			}
			if (inertiaScopeActive)
			{
				return true;
			}
			bool restricted = !ReferenceEquals(inputRestriction, alWa.None);
			if (TlzK.qlzC(graph) != null)
			{
				return true;
			}
			if (restricted)
			{
				return true;
			}
			if (groupHandling == FixedBoundsHandling)
			{
				return true;
			}
			if (groupHandling == FixedContentsHandling)
			{
				return false;
			}
			return avoidNodeEdgeOverlaps;
		}

		private nVyo CreateNodeEdgeDistanceStage()
		{
			// Builds an MVaI stage around minimumNodeToEdgeDistance and wraps it in nVyo with the
			// constants 0.0 and 50.0; CreateCoreLayouter adds it only when node-edge overlaps are
			// avoided.
			MVaI distanceStage = new MVaI();
			distanceStage.a(true);
			distanceStage.a(minimumNodeToEdgeDistance);
			nVyo stage = new nVyo((XVsv)distanceStage, nVyo.aVyW, 0.0, 50.0);
			stage.a(nVyo.aVyW);
			stage.c(0.0);
			return stage;
		}

		private SVDe CreateCoreLayouter(LqyC graph, FVXo selection)
		{
			SVDe core = new SVDe(false);
			core.qjMh();
			core.c(deterministic);
			// A partial scope with a selection restricts the core layouter through GVDB.
			if (scope != 0 && selection != null)
			{
				core.g((BVse)new GVDB(selection));
			}
			// A grid gives yVwX, XlQN gives a plain cVa9, and anything else YV8W, with eVDR added
			// for fixed bounds. balanceFactor is passed only with NoGroupHandling, for a grid only
			// when XlQN is false, and never to the plain cVa9.
			cVa9 placer;
			if (TlzK.qlzC(graph) != null)
			{
				bool flat = !klQi.XlQN(graph);
				placer = new yVwX(flat);
				if (groupHandling == NoGroupHandling & flat)
				{
					((YV85)placer).a(balanceFactor);
				}
			}
			else if (klQi.XlQN(graph))
			{
				placer = new cVa9();
			}
			else
			{
				placer = new YV8W();
				if (groupHandling == FixedBoundsHandling)
				{
					core.a((TVsA)new eVDR());
				}
				else if (groupHandling == NoGroupHandling)
				{
					((YV85)placer).a(balanceFactor);
				}
			}
			placer.g(compactness);
			core.a((TVsA)placer);
			core.b(VjKl());
			core.c(VjKl());
			core.e(considerLabels);
			tVa2 timing = (tVa2)core.al();
			// With a finite budget the argument is 80 percent of the quality share. Example: 30000
			// ms and ratio 0.6 give 14400.
			if (maximumDuration < long.MaxValue)
			{
				timing.a(gqw7.c(maximumDuration * qualityTimeRatio * 0.8));
			}
			else
			{
				timing.a(long.MaxValue);
			}
			double ratio = qualityTimeRatio;
			// Both fractions shrink as the ratio grows. Example at ratio 0.6: 0.258 and 0.126 with
			// overlap avoidance, 0.249 and 0.123 without it.
			if (avoidNodeEdgeOverlaps)
			{
				timing.a(0.6 - 0.57 * ratio);
				timing.b(0.3 - 0.29 * ratio);
				// Multiplies the placer's Kj26 value by 10 when overlaps are avoided; component
				// mode then sets it to 0 regardless.
				placer.f(placer.Kj26() * 10.0);
			}
			else
			{
				timing.a(0.6 - 0.585 * ratio);
				timing.b(0.3 - 0.295 * ratio);
			}
			if (componentMode)
			{
				placer.f(0.0);
			}
			// The input restriction is applied to the core layouter after all other settings.
			inputRestriction.qYjL(core);
			if (avoidNodeEdgeOverlaps)
			{
				nVyo distanceStage = CreateNodeEdgeDistanceStage();
				distanceStage.c(placer.e());
				core.a((XVsv)distanceStage);
			}
			return core;
		}

		private void StartTimer()
		{
			startTime = gqw7.d();
		}

		private bool IsTimeExceeded()
		{
			return gqw7.d() - startTime > maximumDuration;
		}

		private wVWY CreateOverlapRemover()
		{
			// Partial scopes get no remover, so callers must accept null, as NeedsOverlapRemoval
			// does.
			if (scope != 0)
			{
				return null;
			}
			wVWY remover = new wVWY();
			remover.c(considerLabels);
			return remover;
		}

		private void ConfigureOverlapRemover(wVWY remover)
		{
			remover.qjMh();
			if (!xji4())
			{
				remover.RjiQ(true);
			}
			remover.wjiF(new qVKN());
			remover.b(qualityTimeRatio > 0.0);
			remover.c(gqw7.a(preferredEdgeLength));
			remover.c(considerLabels);
			remover.d(symmetric);
			remover.a(deterministic);
			// Ratios above 0.1 scale the two counts gently, lower ratios steeply from zero.
			// Example: ratio 0.6 passes 2 plus gqw7.a(4.8) and 8 plus gqw7.a(13.2); ratio 0.05
			// passes 2 plus gqw7.a(14) and 25 plus gqw7.a(46).
			if (qualityTimeRatio > 0.1)
			{
				remover.b(2 + gqw7.a(qualityTimeRatio * 8.0));
				remover.a(8 + gqw7.a(qualityTimeRatio * 22.0));
				remover.d(15);
			}
			else
			{
				remover.b(2 + gqw7.a(28.0 * qualityTimeRatio / 0.1));
				remover.a(25 + gqw7.a(92.0 * qualityTimeRatio / 0.1));
				remover.d(15);
			}
		}

		private void ConfigureOrganicLayouter(DldW organic, LqyC graph, IDataProvider groupMarks, qVtA structure)
		{
			// Improvement mode hands nVxT the locations, sizes and extended bounds recorded
			// earlier, so StoreInitialLocations and ExtendNodeBounds have to run before this.
			if (layoutImprovement)
			{
				nVxT improvement = new nVxT(graph, initialLocations, initialNodeSizes, extendedBounds, graph.ijb7(nVxT.EVg1));
				improvement.b(keepInitialLayout);
				improvement.a(initialStraightLine);
				improvement.a(minimumEdgeLengths);
				improvement.a(GetConstraintWrapper(graph));
				improvement.c(lastMinuteBendOptimization);
				improvement.a(structure);
				if (!lastMinuteBendOptimization)
				{
					improvement.gjWl(minimumNodeDistance, minimumNodeDistance);
					// Only nodes not allowed to overlap are passed on, and an empty list is not
					// passed at all.
					Cqsf nonOverlapping = CollectNonOverlappingNodes(graph);
					if (!nonOverlapping.kqOp())
					{
						improvement.h5(nonOverlapping);
					}
				}
				organic.aYP1(improvement);
			}
			organic.qjMh();
			organic.JYGd(LYGc());
			organic.vYGo(deterministic);
			organic.IjKh(gqw7.a(preferredEdgeLength));
			organic.VYPG((vlgc)2);
			// Qjkg is set to All here and to the run's scope further down; the last assignment
			// wins.
			organic.Qjkg = zaldaNia.Layout.Organic.Scope.All;
			organic.tYPA(false);
			organic.aYGQ(considerLabels);
			organic.Qjkg = (zaldaNia.Layout.Organic.Scope)scope;
			// Compactness is mapped by band to four settings. Example: the default 0.5 falls in
			// the band below 0.6, giving 0.0, 2, 1 and 0.4; exactly 1.0 gives 4.0, 2, 2 and 1.0.
			if (compactness == 0.0)
			{
				organic.pYPl(0.0);
				organic.TYGr(0);
				organic.HYGJ(0);
				organic.AYGn(0.0);
			}
			else if (compactness < 0.2)
			{
				organic.pYPl(0.0);
				organic.TYGr(1);
				organic.HYGJ(0);
				organic.AYGn(0.1);
			}
			else if (compactness < 0.4)
			{
				organic.pYPl(0.0);
				organic.TYGr(1);
				organic.HYGJ(1);
				organic.AYGn(0.2);
			}
			else if (compactness < 0.5)
			{
				organic.pYPl(0.0);
				organic.TYGr(1);
				organic.HYGJ(1);
				organic.AYGn(0.3);
			}
			else if (compactness < 0.6)
			{
				organic.pYPl(0.0);
				organic.TYGr(2);
				organic.HYGJ(1);
				organic.AYGn(0.4);
			}
			else if (compactness < 0.7)
			{
				organic.pYPl(0.0);
				organic.TYGr(2);
				organic.HYGJ(2);
				organic.AYGn(0.8);
			}
			else if (compactness < 0.8)
			{
				organic.pYPl(0.1);
				organic.TYGr(2);
				organic.HYGJ(2);
				organic.AYGn(1.0);
			}
			else if (compactness < 0.9)
			{
				organic.pYPl(0.3);
				organic.TYGr(2);
				organic.HYGJ(2);
				organic.AYGn(1.0);
			}
			else if (compactness < 1.0)
			{
				organic.pYPl(0.6);
				organic.TYGr(2);
				organic.HYGJ(2);
				organic.AYGn(1.0);
			}
			else
			{
				organic.pYPl(4.0);
				organic.TYGr(2);
				organic.HYGJ(2);
				organic.AYGn(1.0);
			}
			// Without automatic balance, the user's balanceFactor replaces the value chosen by the
			// compactness band.
			if (!yYP5())
			{
				organic.AYGn(sYGL());
			}
			// Symmetric mode forces true; otherwise the node-label setting is passed.
			organic.NYPO(symmetric ? true : considerNodeLabels);
			// Example with 30000 ms and ratio 0.6: 14400 goes through gqw7.c, then 1.4, then 1
			// plus 0.36 times 100, which is 37.
			organic.wjkF(gqw7.c(maximumDuration * qualityTimeRatio * 0.8));
			organic.xYGy(2.0 - qualityTimeRatio);
			organic.UYPY(1.0 + qualityTimeRatio * qualityTimeRatio * 100.0);
			// Group bounds come from the configured calculator, wrapped first by DlWT with the
			// group marks and then by elWB.
			organic.IjQH = new elWB(new DlWT(IjQH, groupMarks));
		}

		private Cqsf CollectNonOverlappingNodes(LqyC graph)
		{
			IDataProvider overlapping = graph.ijb7(Ql5K);
			// Without overlap marks every node is included; otherwise only nodes marked false.
			if (overlapping == null)
			{
				return new Cqsf(graph.Vjbm());
			}
			Cqsf cqsf = new Cqsf();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (!overlapping.GetBool(node))
				{
					cqsf.Add(node);
				}
			}
			return cqsf;
		}

		private void StoreInitialLocations(LqyC graph)
		{
			// Replaces any earlier map with each node's JjK9 location at the time of the call.
			initialLocations = uhOT.chOk();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				fhpl location = graph.JjK9(node);
				initialLocations.Set(node, location);
			}
		}

		/// <summary>
		/// Gets the ratio of the quality compared to the speed.
		/// </summary>
		/// <remarks>The quality ratio will be in [0,1].</remarks>
		public virtual double CjK0()
		{
			return qualityTimeRatio;
		}

		/// <summary>
		/// Sets the ratio of the quality compared to the speed.
		/// </summary>
		/// <param name="g">value must be in [0,1]</param>
		public virtual void kjK6(double g)
		{
			if (g < 0 || g > 1)
			{
				throw new System.ArgumentException("Ratio must lie within [0,1]");
			}
			qualityTimeRatio = g;
		}

		/// <summary>
		/// Returns the time in milliseconds after which this algorithm will be forced to stop.
		/// </summary>
		public virtual long WjkU()
		{
			return maximumDuration;
		}

		/// <summary>
		/// Sets the time in milliseconds after which this algorithm must be forced to stop.
		/// </summary>
		/// <param name="g">the maximum duration, must be non-negative</param>
		public virtual void wjkF(long g)
		{
			if (g < 0)
			{
				throw new System.ArgumentException("Maximum duration must be non-negative.");
			}
			maximumDuration = g;
		}

		/// <summary>
		/// Gets or sets the scope used by this layout algorithm.
		/// </summary>
		public virtual zaldaNia.Layout.Organic.Scope Qjkg
		{
			get
			{
				return (zaldaNia.Layout.Organic.Scope)scope;
			}
			set
			{
				sbyte b = (sbyte)value;
				// The unsigned comparison also rejects negatives: -1 becomes 4294967295 and fails,
				// so only 0 to 3 pass.
				if ((uint)b > 3u)
				{
					throw new System.ArgumentException("Invalid scope: " + ((sbyte)value).ToString());
				}
				scope = (sbyte)value;
			}
		}

		/// <summary>
		/// Returns the style used for recognized chain structures.
		/// </summary>
		public virtual ulgC eYjH()
		{
			return (ulgC)chainStyle;
		}

		/// <summary>
		/// Specifies the style used for recognized chain structures.
		/// </summary>
		public virtual void JYjA(ulgC g)
		{
			sbyte b = (sbyte)g;
			// Accepts 0 to 3 and 6 to 8, since b - 6 below zero wraps to a large unsigned value.
			// Example: 5 gives 4294967295 and throws; 7 gives 1 and passes.
			if ((uint)b <= 3u || (uint)(b - 6) <= 2u)
			{
				chainStyle = (sbyte)g;
				return;
			}
			throw new System.ArgumentException("Invalid chain substructure style: " + ((sbyte)g).ToString());
		}

		/// <summary>
		/// Returns the style used for recognized cycle structures.
		/// </summary>
		public virtual OlgQ aYjq()
		{
			return (OlgQ)cycleStyle;
		}

		/// <summary>
		/// Specifies the style used for recognized cycle structures.
		/// </summary>
		public virtual void BYjl(OlgQ g)
		{
			sbyte b = (sbyte)g;
			// Only the raw values 0, 5 and 9 are accepted.
			if (b != 0 && b != 9 && b != 5)
			{
				throw new System.ArgumentException("Invalid cycle substructure style: " + ((sbyte)g).ToString());
			}
			cycleStyle = (sbyte)g;
		}

		/// <summary>
		/// Returns the style used for recognized parallel structures.
		/// </summary>
		public virtual YlgZ gYjR()
		{
			return (YlgZ)parallelStyle;
		}

		/// <summary>
		/// Specifies the style used for recognized parallel structures.
		/// </summary>
		public virtual void TYjG(YlgZ g)
		{
			sbyte b = (sbyte)g;
			// The unsigned comparison accepts only 0 to 3 and rejects negative values as well.
			if ((uint)b > 3u)
			{
				throw new System.ArgumentException("Invalid parallel substructure style: " + ((sbyte)g).ToString());
			}
			parallelStyle = (sbyte)g;
		}

		/// <summary>
		/// Indicates whether this layout algorithms optimizes uniform distribution of outgoing angles.
		/// </summary>
		public virtual bool cYjj()
		{
			return optimizeAngles;
		}

		/// <summary>
		/// Specifies whether to optimize uniform distribution of outgoing angles.
		/// </summary>
		public virtual void mYjY(bool g)
		{
			optimizeAngles = g;
		}

		/// <summary>
		/// Indicates whether this layout algorithms optimizes the distribution of edges.
		/// </summary>
		public virtual bool WYj3()
		{
			return optimizeEdgeDistribution;
		}

		/// <summary>
		/// Specifies whether to optimize the distribution of edges.
		/// </summary>
		public virtual void lYjO(bool g)
		{
			optimizeEdgeDistribution = g;
		}

		/// <summary>
		/// Returns the style used for recognized star structures.
		/// </summary>
		public virtual flgD fYjm()
		{
			return (flgD)starStyle;
		}

		/// <summary>
		/// Specifies the style used for recognized star-like structures.
		/// </summary>
		public virtual void hYjp(flgD g)
		{
			sbyte b = (sbyte)g;
			// Accepted raw values are 0, 3 to 5, 8 and 9.
			if (b == 0 || (b >= 3 && b <= 5) || b == 8 || b == 9)
			{
				starStyle = (sbyte)g;
				return;
			}
			throw new System.ArgumentException("Invalid star substructure style: " + ((sbyte)g).ToString());
		}

		/// <summary>
		/// Returns the style used for recognized tree structures.
		/// </summary>
		public virtual Nl5H HYjU()
		{
			return (Nl5H)treeStyle;
		}

		/// <summary>
		/// Specifies the style used for recognized tree structures.
		/// </summary>
		public virtual void fYjF(Nl5H g)
		{
			sbyte b = (sbyte)g;
			if ((uint)b > 3u)
			{
				throw new System.ArgumentException("Invalid tree substructure style: " + ((sbyte)g).ToString());
			}
			treeStyle = (sbyte)g;
		}

		/// <summary>
		/// Returns the scope used for recognized group structures.
		/// </summary>
		public virtual Sl5l bYj0()
		{
			return (Sl5l)groupScope;
		}

		/// <summary>
		/// Specifies the scope used for recognized group structures.
		/// </summary>
		public virtual void EYj6(Sl5l g)
		{
			sbyte b = (sbyte)g;
			if ((uint)b > 3u)
			{
				throw new System.ArgumentException("Invalid group substructure scope: " + ((sbyte)g).ToString());
			}
			groupScope = (sbyte)g;
		}

		/// <summary>
		/// Returns the minimum number of nodes used to form cycle structures.
		/// </summary>
		public virtual int qYjB()
		{
			return minimumCycleSize;
		}

		/// <summary>
		/// Sets the minimum number of nodes used to form cycle structures.
		/// </summary>
		/// <param name="g">the new minimum cycle size. Must be at least 3.</param>
		public virtual void eYjE(int g)
		{
			if (g < 3)
			{
				throw new System.ArgumentException("Minimum cycle size must be at least 3");
			}
			minimumCycleSize = g;
		}

		/// <summary>
		/// Returns the minimum size (number of nodes) used to form chain structures.
		/// </summary>
		public virtual int eYj2()
		{
			return minimumChainSize;
		}

		/// <summary>
		/// Sets the minimum size (number of nodes) used to form chain structures.
		/// </summary>
		/// <param name="g">the new minimum chain size. Must be at least 2.</param>
		public virtual void jYjb(int g)
		{
			if (g < 2)
			{
				throw new System.ArgumentException("Chain size (number of nodes) must at least be 2");
			}
			minimumChainSize = g;
		}

		/// <summary>
		/// Returns the minimum size (number of inner nodes) used to form parallel structures.
		/// </summary>
		public virtual int hYjM()
		{
			return minimumParallelSize;
		}

		/// <summary>
		/// Sets the minimum size (number of inner nodes) used to form parallel structures.
		/// </summary>
		/// <param name="g">the new minimum parallel structure size. Must be at least 2.</param>
		public virtual void bYjN(int g)
		{
			if (g < 2)
			{
				throw new System.ArgumentException("Parallel structure size (number of inner nodes) must at least be 2");
			}
			minimumParallelSize = g;
		}

		/// <summary>
		/// Returns the minimum size (number of nodes) used to form star structures.
		/// </summary>
		public virtual int TYjk()
		{
			return minimumStarSize;
		}

		/// <summary>
		/// Sets the minimum size (number of nodes) used to form star structures.
		/// </summary>
		/// <param name="g">the new minimum star structure size. Must be at least 3.</param>
		public virtual void HYjc(int g)
		{
			if (g < 3)
			{
				throw new System.ArgumentException("Star structure size (number of nodes) must at least be 3");
			}
			minimumStarSize = g;
		}

		/// <summary>
		/// Returns the minimum size (number of nodes) used to form tree structures.
		/// </summary>
		public virtual int nYjx()
		{
			return minimumTreeSize;
		}

		/// <summary>
		/// Sets the minimum size (number of nodes) used to form tree structures.
		/// </summary>
		/// <param name="g">the new minimum tree structure size. Must be at least 3.</param>
		public virtual void SYjg(int g)
		{
			if (g < 3)
			{
				throw new System.ArgumentException("Minimum tree size must be at least 3");
			}
			minimumTreeSize = g;
		}

		/// <summary>
		/// Returns the minimum size (number of nodes) used to form group structures.
		/// </summary>
		public virtual int VYjo()
		{
			return minimumGroupSize;
		}

		/// <summary>
		/// Sets the minimum size (number of nodes) used to form group structures.
		/// </summary>
		/// <param name="g">the new minimum group structure size. Must be at least 2.</param>
		public virtual void jYjW(int g)
		{
			if (g < 2)
			{
				throw new System.ArgumentException("Group size (number of nodes) must at least be 2");
			}
			minimumGroupSize = g;
		}

		/// <summary>
		/// Returns the compactness value used by this layout algorithm in [0,1].
		/// </summary>
		/// <returns>a value in [0,1]</returns>
		public virtual double njJt()
		{
			return compactness;
		}

		/// <summary>
		/// Specifies how compact the result is supposed to be.
		/// </summary>
		/// <param name="g">the desired compactness value must be in [0,1]</param>
		public virtual void RjJL(double g)
		{
			if (g < 0 || g > 1)
			{
				throw new System.ArgumentException("Compactness must lie within [0,1]");
			}
			compactness = g;
		}

		public virtual double VjKl()
		{
			return preferredEdgeLength;
		}

		public virtual void IjKh(double g)
		{
			if (g < 0)
			{
				throw new System.ArgumentException("The preferred edge length is negative: " + g.ToString());
			}
			preferredEdgeLength = g;
		}

		/// <summary>
		/// Returns the minimum distance between a node and an edge that it is not incident to.
		/// </summary>
		public virtual double HYjJ()
		{
			return minimumNodeToEdgeDistance;
		}

		/// <summary>
		/// Sets the minimum distance a node is supposed to have from an edge that it is not incident to.
		/// </summary>
		public virtual void WYjK(double g)
		{
			if (g < 0)
			{
				throw new System.ArgumentException("Preferred minimum node to edge distance is negative: " + g.ToString());
			}
			minimumNodeToEdgeDistance = g;
		}

		public virtual bool nYP3()
		{
			return symmetric;
		}

		public virtual void NYPO(bool g)
		{
			symmetric = g;
		}

		/// <summary>
		/// Indicates whether labels are considered in the node overlap removal.
		/// </summary>
		/// <returns>true if labels are supposed to be treated as obstacles</returns>
		public virtual bool VYG4()
		{
			return considerLabels;
		}

		/// <summary>
		/// Specifies whether labels are considered in the node overlap removal.
		/// </summary>
		/// <param name="g">true if labels are supposed to be treated as obstacles</param>
		public virtual void aYGQ(bool g)
		{
			considerLabels = g;
		}

		/// <summary>
		/// Returns the minimum node distance.
		/// </summary>
		public virtual double ojcJ()
		{
			return minimumNodeDistance;
		}

		/// <summary>
		/// Sets the minimum node distance.
		/// </summary>
		public virtual void bjcK(double g)
		{
			if (g < 0)
			{
				throw new System.ArgumentException("The minimum node distance is negative: " + g.ToString());
			}
			minimumNodeDistance = g;
		}

		/// <summary>
		/// Indicates whether or not &quot;last-minute&quot; edge bend optimization is used.
		/// The default value is <tt>false</tt>.
		/// </summary>
		public virtual bool MYjr()
		{
			return lastMinuteBendOptimization;
		}

		/// <summary>
		/// Specifies whether or not &quot;last-minute&quot; edge bend optimization is used.
		/// </summary>
		public virtual void pYjt(bool g)
		{
			lastMinuteBendOptimization = g;
		}

		/// <summary>
		/// Gets or sets the restriction on the type of input.
		/// </summary>
		[NotNull]
		public virtual alWa yjKB
		{
			get
			{
				return inputRestriction;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("Output restriction must not be null!");
				}
				inputRestriction = value;
			}
		}

		private sealed class NonFixedMarker : DataProviderBase
		{
			private readonly IDataProvider marks;

			public NonFixedMarker(IDataProvider g)
			{
				marks = g;
			}

			/// <summary>
			/// Returns a non-null marker for nodes the wrapped provider reports false and null for
			/// nodes it reports true.
			/// </summary>
			public override object Get(object g)
			{
				if (!marks.GetBool(g))
				{
					return "nonfixed";
				}
				return null;
			}
		}

		/// <summary>
		/// Clustering pass owned by one ApplyLayout call: a(NqCc) computes clusters and inserts one
		/// group node per cluster through a data overlay, and a() removes them again; a() must
		/// follow a(NqCc) on the same graph.
		/// </summary>
		internal class WloI
		{
			private readonly LqyC layoutGraph;
			private Jh3E.Ih3y dataOverlay;
			private rAp6[] clusterNodes;
			private NqCc clusterNodeMarks;
			private readonly wl5v owner;

			internal WloI(wl5v g, LqyC h)
			{
				owner = g;
				layoutGraph = h;
			}

			public virtual void a(NqCc A_0)
			{
				// selectedNodes holds the nodes marked true in A_0, or all nodes when A_0 is null;
				// only these are re-parented to cluster nodes later.
				Cqsf selectedNodes = new Cqsf();
				Cqsf topLevelGroups = new Cqsf();
				NqCc groupMarks = uhOT.chOk();
				NqCc clusterIds = uhOT.chOk();
				NqCc parents = uhOT.chOk();
				klQi hierarchy = new klQi(layoutGraph);
				for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					clusterIds.SetInt(node, -1);
					if (A_0 == null || A_0.GetBool(node))
					{
						selectedNodes.Add(node);
					}
					// Current group marks and parents are copied so the overlay can extend them
					// with the new cluster nodes.
					groupMarks.SetBool(node, hierarchy.vYUD(node));
					parents.Set(node, hierarchy.MYUt(node));
					if (hierarchy.vYUD(node) && hierarchy.MYUt(node) == hierarchy.kYUL)
					{
						topLevelGroups.Add(node);
					}
				}
				// For each top-level group, a DYUf edge whose target is another node yields a new
				// edge from its source to the group, and an XYUw edge whose source is another node
				// yields a new edge from the group to its target.
				Phhn connectingEdges = new Phhn();
				for (gqJh groups = topLevelGroups.iqsw(); groups.vj5N(); groups.fj57())
				{
					rAp6 group = groups.qjnJ;
					for (fqJR edges = hierarchy.DYUf(group).thhs(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						if (edge.Target != group)
						{
							connectingEdges.Add(layoutGraph.fjbV(edge.Source, group));
						}
					}
				}
				hierarchy.TjeK();
				klQi groupHierarchy = new klQi(layoutGraph);
				for (gqJh groups = topLevelGroups.iqsw(); groups.vj5N(); groups.fj57())
				{
					rAp6 group = groups.qjnJ;
					for (fqJR edges = groupHierarchy.XYUw(group).thhs(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						if (edge.Source != group)
						{
							connectingEdges.Add(layoutGraph.fjbV(group, edge.Target));
						}
					}
				}
				// The hider receives each top-level group's wYUa nodes; clustering runs between
				// uY62 and xY6i.
				chOO hider = new chOO(layoutGraph);
				for (gqJh groups = topLevelGroups.iqsw(); groups.vj5N(); groups.fj57())
				{
					hider.xjbP(groupHierarchy.wYUa(groups.qjnJ));
				}
				groupHierarchy.TjeK();
				hider.uY62();
				int clusterCount;
				// Policies 1, 2 and 3 call different Groups methods, and only 2 passes
				// clusteringQuality; any other value uses the ids from gl5n through
				// AssignClusterIds.
				switch ((sbyte)owner.JYPL())
				{
				case 2:
					clusterCount = zaldaNia.Algorithms.Groups.tqti(layoutGraph, clusterIds, owner.clusteringQuality, 0, int.MaxValue, false);
					break;
				case 3:
					clusterCount = zaldaNia.Algorithms.Groups.XqtN(layoutGraph, clusterIds, null, null, null, null);
					break;
				case 1:
					clusterCount = zaldaNia.Algorithms.Groups.qqt7(layoutGraph, clusterIds, null);
					break;
				default:
					clusterCount = AssignClusterIds(layoutGraph, clusterIds);
					break;
				}
				hider.xY6i();
				for (fqJR edges = connectingEdges.thhs(); edges.vj5N(); edges.fj57())
				{
					// Each temporary edge created above is handed to kjbl once clustering is done.
					layoutGraph.kjbl(edges.SjnK);
				}
				// One new 1 by 1 node per cluster, marked as cluster node, as group and as
				// selected, so it joins the layout as a movable group.
				clusterNodes = new rAp6[clusterCount];
				clusterNodeMarks = uhOT.chOk();
				dataOverlay = new Jh3E.Ih3y(layoutGraph);
				for (int l = 0; l < clusterNodes.Length; l++)
				{
					clusterNodes[l] = layoutGraph.tjbA();
					clusterNodeMarks.SetBool(clusterNodes[l], true);
					layoutGraph.Mjem(clusterNodes[l], 1.0, 1.0);
					groupMarks.SetBool(clusterNodes[l], true);
					A_0.SetBool(clusterNodes[l], true);
				}
				// flor marks go straight onto the graph, while group marks, parents, ids and
				// selection go through the overlay, which a() withdraws with jY6F.
				layoutGraph.ujeh(wl5v.flor, clusterNodeMarks);
				dataOverlay.ujeh(LlQv.KlQe, groupMarks);
				for (gqJh nodes = selectedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					int clusterId = clusterIds.GetInt(node);
					// Nodes left at -1 keep their original parent.
					if (clusterId >= 0)
					{
						parents.Set(node, clusterNodes[clusterId]);
					}
				}
				dataOverlay.ujeh(LlQv.ilQE, parents);
				// IdentityProvider makes each node its own id.
				dataOverlay.ujeh(LlQv.QlQB, new IdentityProvider());
				dataOverlay.ujeh(wl5v.Ql5s, A_0);
			}

			private int AssignClusterIds(LqyC graph, NqCc clusterIds)
			{
				// Numbers distinct id values 0, 1, 2 in first-seen order, with the null id
				// pre-seeded as -1 so nodes without an id stay unclustered. Example: ids A, null,
				// B, A give 0, -1, 1, 0 and a count of 2. Without a provider the count is 0.
				IDataProvider ids = graph.ijb7(wl5v.gl5n);
				if (ids != null)
				{
					int num = -1;
					Bqwq bqwq = new Bqwq();
					bqwq.set_Item(null, num);
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						object key = ids.Get(node);
						int? known = (int?)bqwq.get_Item(key);
						if (known.HasValue)
						{
							clusterIds.SetInt(node, gqw7.b((IConvertible)known));
						}
						else
						{
							num++;
							bqwq.set_Item(key, num);
							clusterIds.SetInt(node, num);
						}
					}
					return num + 1;
				}
				return 0;
			}

			public virtual void a()
			{
				// Deletes every cluster node created by a(NqCc), withdraws the overlay's providers
				// and removes the flor key.
				if (clusterNodes != null)
				{
					int i;
					for (i = 0; i < clusterNodes.Length; i++)
					{
						layoutGraph.ejbq(clusterNodes[i]);
					}
				}
				if (dataOverlay != null)
				{
					dataOverlay.jY6F();
				}
				layoutGraph.Ijbk(wl5v.flor);
				clusterNodeMarks = null;
			}

			private sealed class IdentityProvider : DataProviderBase
			{
				public IdentityProvider()
				{
				}

				public override object Get(object g)
				{
					return g;
				}
			}
		}

		private sealed class InertiaMovableFilter : DataProviderBase
		{
			private readonly IDataProvider inertia;

			public InertiaMovableFilter(IDataProvider g)
			{
				inertia = g;
			}

			/// <summary>
			/// A node counts as movable when its inertia is below 1, and every node does when no
			/// provider exists. Example: 0.5 is movable, 1.0 is not.
			/// </summary>
			public override bool GetBool(object g)
			{
				if (!(inertia == null))
				{
					return inertia.GetDouble(g) < 1.0;
				}
				return true;
			}
		}

		private sealed class EdgeFilter : DataProviderBase
		{
			private readonly IDataProvider groupMarks;

			private readonly NqCc fixedGroups;

			private readonly NqCc fixedNodes;

			public EdgeFilter(IDataProvider g, NqCc h, NqCc i)
			{
				groupMarks = g;
				fixedGroups = h;
				fixedNodes = i;
			}

			/// <summary>
			/// Non-edges give false. An edge out of a group gives true exactly when that group is
			/// fixed; any other edge gives true when the third map is false for its source. In
			/// ApplyLayout that map is nodeMarks, where true means movable.
			/// </summary>
			public override bool GetBool(object g)
			{
				if (!(g is zaldaNia.Algorithms.Edge edge))
				{
					return false;
				}
				if (groupMarks != null && groupMarks.GetBool(edge.Source))
				{
					return fixedGroups.GetBool(edge.Source);
				}
				return !fixedNodes.GetBool(edge.Source);
			}
		}

		private sealed class LabelDataFilter : DataProviderBase
		{
			private readonly IDataProvider groupMarks;

			private readonly wl5v owner;

			public LabelDataFilter(wl5v g, IDataProvider h)
			{
				owner = g;
				groupMarks = h;
			}

			/// <summary>
			/// Answers only for group nodes, delegating to the owner's savedLabelData; other nodes,
			/// and every node when no group marks exist, get null.
			/// </summary>
			public override object Get(object g)
			{
				if (groupMarks == null)
				{
					return null;
				}
				if (!groupMarks.GetBool(g))
				{
					return null;
				}
				return owner.savedLabelData.Get(g);
			}
		}

		private sealed class LayouterProvider : DataProviderBase
		{
			private readonly oqwb subset;

			private readonly SVDe layouter;

			public LayouterProvider(oqwb g, SVDe h)
			{
				subset = g;
				layouter = h;
			}

			/// <summary>
			/// Yields the given layouter for objects in the subset and null for everything else.
			/// </summary>
			public override object Get(object g)
			{
				if (subset.Contains(g))
				{
					return layouter;
				}
				return null;
			}
		}

		private sealed class NodeBoundsCalculator : Hlxf
		{
			public NodeBoundsCalculator()
			{
			}

			/// <summary>
			/// Ignores the child list and returns the node's own box from OjLx as a new DqDb.
			/// </summary>
			public DqDb mjMG(LqyC g, rAp6 h, Cqsf i)
			{
				eAYX ehpU = g.OjLx(h);
				return new DqDb(ehpU.X, ehpU.Y, ehpU.Aj2A, ehpU.Vj2V);
			}
		}

		private sealed class UnfixedNodeFilter : DataProviderBase
		{
			private readonly FVXo selection;

			public UnfixedNodeFilter(FVXo g)
			{
				selection = g;
			}

			/// <summary>
			/// True exactly when FixedNodeFilter over the same selection is false; a null selection
			/// makes every node count as fixed.
			/// </summary>
			public override bool GetBool(object g)
			{
				return selection != null && !selection.a(g);
			}
		}

		private sealed class FixedNodeFilter : DataProviderBase
		{
			private readonly FVXo selection;

			public FixedNodeFilter(FVXo g)
			{
				selection = g;
			}

			public override bool GetBool(object g)
			{
				return selection == null || selection.a(g);
			}
		}

		internal class plWm : DataProviderBase
		{
			private IDataProvider groupModes;

			private IDataProvider movableMarks;

			private LqyC graph;

			private readonly wl5v owner;

			internal plWm(wl5v g, LqyC h)
			{
				owner = g;
				graph = h;
				groupModes = h.ijb7(wl5v.rl5a);
				movableMarks = h.ijb7(wl5v.Ql5s);
			}

			/// <summary>
			/// True for fixed-bounds groups, fixed-contents groups and nodes not marked movable;
			/// without movable marks only the group tests can give true. Both providers are read
			/// once at construction.
			/// </summary>
			public override bool GetBool(object g)
			{
				rAp6 node = (rAp6)g;
				if (owner.a(node, groupModes, graph))
				{
					return true;
				}
				if (owner.a(node, groupModes))
				{
					return true;
				}
				if (movableMarks == null)
				{
					return false;
				}
				return !movableMarks.GetBool(node);
			}
		}

		/// <summary>
		/// Wraps another bounds calculator so that, for nodes marked in its provider, the node's
		/// current box is kept in the result.
		/// </summary>
		internal sealed class DlWT : Hlxf
		{
			private readonly Hlxf inner;

			private IDataProvider marks;

			private object marksKey;

			public DlWT(Hlxf g, object h)
			{
				marks = null;
				marksKey = null;
				marksKey = h;
				inner = g;
			}

			public DlWT(Hlxf g, IDataProvider h)
			{
				marks = null;
				marksKey = null;
				marks = h;
				inner = g;
			}

			public DqDb mjMG(LqyC g, rAp6 h, Cqsf i)
			{
				// With the key constructor the provider is looked up again on every call, so it
				// follows the graph's current registration.
				if (marksKey != null)
				{
					marks = g.ijb7(marksKey);
				}
				if (marks == null)
				{
					return inner.mjMG(g, h, i);
				}
				if (!marks.GetBool(h))
				{
					return inner.mjMG(g, h, i);
				}
				// With an empty child list the node's own box is used, and a zero width or height
				// on that box is first replaced by the inner result's size through Mjem.
				if (i.kqOp())
				{
					eAYX ehpU = g.yj2l(h);
					if (ehpU.Aj2A == 0.0 || ehpU.Vj2V == 0.0)
					{
						DqDb dqDb = inner.mjMG(g, h, i);
						ehpU.Mjem(dqDb.Aj2A, dqDb.Vj2V);
					}
					return new DqDb(ehpU.X, ehpU.Y, ehpU.Aj2A, ehpU.Vj2V);
				}
				// With children, the inner result is grown to include the node's current box, so
				// the bounds never end up smaller than that box.
				DqDb dqDb2 = inner.mjMG(g, h, i);
				eAYX ehpU2 = g.yj2l(h);
				double num = System.Math.Min(dqDb2.X, ehpU2.X);
				double num2 = System.Math.Min(dqDb2.Y, ehpU2.Y);
				double num3 = System.Math.Max(dqDb2.rjse(), ehpU2.X + ehpU2.Aj2A);
				double num4 = System.Math.Max(dqDb2.sjsb(), ehpU2.Y + ehpU2.Vj2V);
				dqDb2.Mjsp(num, num2, num3 - num, num4 - num2);
				return dqDb2;
			}
		}

		internal sealed class elWB : Hlxf
		{
			private readonly Hlxf inner;

			public elWB(Hlxf g)
			{
				inner = g;
			}

			/// <summary>
			/// With children the inner result is returned unchanged. For an empty list the inner
			/// size, at least 1 each way, is centred on the node. Example: inner width 0, height
			/// 20, centre (100,50) give (99.5,40,1,20).
			/// </summary>
			public DqDb mjMG(LqyC g, rAp6 h, Cqsf i)
			{
				if (!i.kqOp())
				{
					return inner.mjMG(g, h, i);
				}
				DqDb dqDb = inner.mjMG(g, h, i);
				double centerX = g.ajKU(h);
				double centerY = g.EjKF(h);
				double num2 = System.Math.Max(1.0, dqDb.Aj2A);
				double value2 = System.Math.Max(1.0, dqDb.Vj2V);
				dqDb.Mjsp(centerX - num2 * 0.5, centerY - value2 * 0.5, num2, value2);
				return dqDb;
			}
		}

		/// <summary>
		/// Wraps another stage, fjMc, so nodes are enlarged to their hlqG bounds while it runs and
		/// given back their sizes afterwards.
		/// </summary>
		private class LabelAwareStage : nAvr
		{
			private NqCc originalSizes;

			private IDataProvider savedLabelData;

			public override void ApplyLayout(LqyC g)
			{
				ExtendNodes(g);
				fjMc.ApplyLayout(g);
				RestoreNodes(g);
			}

			private void ExtendNodes(LqyC graph)
			{
				if (Wlql.nlqh(graph))
				{
					originalSizes = graph.IjbT();
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						// Nodes whose xlqR value equals Wlql.Alqj keep their size and are not
						// touched by RestoreNodes.
						if (Wlql.xlqR(graph, node).Equals(Wlql.Alqj))
						{
							continue;
						}
						originalSizes.Set(node, graph.Hja9(node));
						wl5v.a(node, Wlql.hlqG(graph, node), graph);
					}
					// The label provider is removed for the wrapped run; RestoreNodes puts it
					// back.
					savedLabelData = graph.ijb7(Wlql.LlqP);
					graph.Ijbk(Wlql.LlqP);
				}
			}

			private void RestoreNodes(LqyC graph)
			{
				// Restoration depends on the saved label provider being non-null.
				if (savedLabelData == null)
				{
					return;
				}
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					// Sizes are restored around each node's current centre, matching how a resized
					// them.
					if (originalSizes.Get(node) != null)
					{
						fhpl center = graph.JjK9(node);
						graph.Mjem(node, (Bhm5)originalSizes.Get(node));
						graph.djKu(node, center);
					}
				}
				graph.Djb6(originalSizes);
				graph.ujeh(Wlql.LlqP, savedLabelData);
				savedLabelData = null;
			}

			public LabelAwareStage(jAYF g)
				: base(g)
			{
			}
		}
	}
}
