/*
 * Runs a hierarchic layout by configuring a core layouter (Rl8D) that CoreLayouter creates lazily,
 * and then handing the graph to it. Most properties store plain fields. The distance properties
 * write to the core's distance calculator, and OrthogonalRouting writes to the default edge
 * descriptor. ConfigureCoreLayouter copies the stored settings into the core as named options and
 * chooses its layerer and sequencer. Yji9 arranges swimlanes and configures the core. It then
 * swaps several graph data providers for wrapped or hidden versions, runs the core, and in a
 * finally block puts the originals back and calls RestoreCoreLayouter. The static keys name the
 * providers that callers can register on the graph.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Settings live on this object and are applied to the shared core layouter on each run, so
	/// configuring and restoring must happen as a pair for every run.
	/// </summary>
	public class HierarchicLayout : bAT6
	{
		/// <summary>
		/// These two fields hold the graph's group-id providers that ConfigureCoreLayouter removes
		/// when automatic edge grouping is on. RestoreCoreLayouter puts them back and resets the
		/// fields to null.
		/// </summary>
		private IDataProvider sourceGroupIdBackup;
		private IDataProvider targetGroupIdBackup;
		/// <summary>
		/// This stage is registered in the constructor and given this instance in ApplyLayout
		/// before each run.
		/// </summary>
		private readonly wqvj preparationStage;
		private bool groupCompaction;
		/// <summary>
		/// Stays null until the first CoreLayouter access, which the constructor already makes.
		/// </summary>
		private Rl8D core;
		/// <summary>
		/// Both fixed-elements fields stay null until their getters create defaults, and they are
		/// used only in incremental mode.
		/// </summary>
		private UqAo fixedElementsLayerer;
		private XAQZ fixedElementsSequencer;
		/// <summary>
		/// Both from-scratch fields start as the core's own layerer and sequencer. LayeringStrategy
		/// replaces the layerer.
		/// </summary>
		private UqAo fromScratchLayerer;
		private XAQZ fromScratchSequencer;
		private Dlaz layoutMode;
		private ula6 edgeLayoutDescriptor;
		private llfP nodeLayoutDescriptor;
		/// <summary>
		/// These two flags record what was requested. The getters ask the installed label stage,
		/// and the IntegratedEdgeLabeling setter pushes both flags to it.
		/// </summary>
		private bool integratedEdgeLabeling;
		private bool considerNodeLabels;
		/// <summary>
		/// Holds the core's label stage as captured in the constructor, so the
		/// IntegratedEdgeLabeling setter can reinstall it.
		/// </summary>
		private mqZr labelLayouter;
		private bool automaticEdgeGrouping;
		private bool backLoopRouting;
		private bool backLoopRoutingForSelfLoops;
		private double gridSpacing;
		private bool stopAfterLayering;
		private bool stopAfterSequencing;
		/// <summary>
		/// Set when ConfigureCoreLayouter finds the core's cY18 slot empty, even if it then
		/// installs nothing. RestoreCoreLayouter uses it to clear the slot again.
		/// </summary>
		private bool coreStageInstalled;
		private mlDu groupAlignmentPolicy = mlDu.Bottom;
		private bool separateLayers = true;
		private bool recursiveGroupLayering = true;
		private vlaS componentArrangementPolicy = vlaS.Topmost;
		/// <summary>
		/// Passed to the core through wjkF. The setter accepts zero and rejects only negative
		/// values.
		/// </summary>
		private long maximumDuration = long.MaxValue;
		private double minimumLayerDistance = 20;

		/// <summary>
		/// CoreLayouter calls the virtual CreateCoreLayouter here, so an override runs before a
		/// subclass constructor body and cannot rely on that subclass's fields.
		/// </summary>
		public HierarchicLayout()
		{
			VjMA(false);
			QjiD(false);
			RjiQ(false);
			sjiy(false);
			layoutMode = Dlaz.FromScratch;
			// The label stage, sequencer and layerer are taken from the new core, so the defaults
			// are the core's own instances.
			Rl8D coreLayouter = CoreLayouter;
			labelLayouter = coreLayouter.mji6;
			fromScratchSequencer = coreLayouter.oY1t;
			fromScratchLayerer = coreLayouter.cY1K;
			// One partition grid stage is stored as a named core option and also passed to LjiT,
			// so both places share the same instance.
			Vlf9 partitionGridStage = new Vlf9();
			coreLayouter.CY14("HierarchicLayouter.PartitionGridLayoutStage.Instance", partitionGridStage);
			LjiT(partitionGridStage);
			preparationStage = new wqvj();
			wjiF(preparationStage);
			wjiF(new Kq6t());
			// The orientation stage is configured with sjMO(false) before it is installed.
			// GetMirrorMask later reads its mask from this stage.
			zAM9 orientationStage = new zAM9();
			orientationStage.sjMO(false);
			DjiW = orientationStage;
		}

		public virtual mlDu GroupAlignmentPolicy
		{
			get
			{
				return groupAlignmentPolicy;
			}
			set
			{
				// Only Top, Center and Bottom are accepted. Any other value cast to the enum
				// throws. ConfigureCoreLayouter passes the stored value to the core as an sbyte.
				if (value != mlDu.Top && value != mlDu.Center && value != mlDu.Bottom)
				{
					throw new ArgumentException("Invalid Group alignment policy: " + (int) value);
				}
				groupAlignmentPolicy = value;
			}
		}

		public virtual bool GroupCompaction
		{
			get
			{
				return groupCompaction;
			}
			set
			{
				groupCompaction = value;
			}
		}

		public virtual vlaS ComponentArrangementPolicy
		{
			get
			{
				return componentArrangementPolicy;
			}
			set
			{
				// Only Compact and Topmost are accepted.
				if (value != vlaS.Compact && value != vlaS.Topmost)
				{
					throw new ArgumentException("Invalid component arrangement policy: " + (int) value);
				}
				componentArrangementPolicy = value;
				// Assigning the strategy to itself rebuilds the from-scratch layerer with the
				// wrapper for the new policy: Jlt4 for Compact, olfl otherwise. FromSketch and
				// UserDefined stay unwrapped.
				LayeringStrategy = LayeringStrategy;
			}
		}

		public virtual long MaximumDuration
		{
			get
			{
				return maximumDuration;
			}
			set
			{
				if (value < 0L)
				{
					throw new ArgumentException("Negative maximum duration");
				}
				maximumDuration = value;
			}
		}

		public virtual bool RecursiveGroupLayering
		{
			get
			{
				return recursiveGroupLayering;
			}
			set
			{
				recursiveGroupLayering = value;
			}
		}

		public virtual double GridSpacing
		{
			get
			{
				return gridSpacing;
			}
			set
			{
				gridSpacing = value;
			}
		}

		public virtual bool BackLoopRouting
		{
			get
			{
				return backLoopRouting;
			}
			set
			{
				backLoopRouting = value;
			}
		}

		public virtual bool BackLoopRoutingForSelfLoops
		{
			get
			{
				return backLoopRoutingForSelfLoops;
			}
			set
			{
				backLoopRoutingForSelfLoops = value;
			}
		}

		public virtual bool AutomaticEdgeGrouping
		{
			get
			{
				return automaticEdgeGrouping;
			}
			set
			{
				automaticEdgeGrouping = value;
			}
		}

		public virtual bool OrthogonalRouting
		{
			get
			{
				// Only the first element of the routing style, HYpM, is checked.
				return EdgeLayoutDescriptor.zj7c.HYpM() == alDJ.Orthogonal;
			}
			set
			{
				// The setter replaces the descriptor's entire routing style with a new one set to
				// Orthogonal or Polyline, so any other settings in the previous style object are
				// not kept.
				UlwE routingStyle = new UlwE(alDJ.Orthogonal, false);
				routingStyle.MYpN(value ? alDJ.Orthogonal : alDJ.Polyline);
				EdgeLayoutDescriptor.zj7c = routingStyle;
			}
		}

		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				// When qjiI() is false, the getter returns false whatever the field says. If the
				// label stage is an FlA5, both of its edge flags must be on for a true result.
				if (!qjiI())
				{
					return false;
				}
				mqZr stage = mji6;
				if (stage is FlA5)
				{
					FlA5 translator = (FlA5) stage;
					return translator.Rj8t() && translator.dj8N();
				}
				if (integratedEdgeLabeling)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				// The field is assigned before the type check, so it keeps the new value even when
				// the setter throws.
				integratedEdgeLabeling = value;
				// If either flag is set, the captured label stage is reinstalled and must be an
				// FlA5. The edge flag goes to two of its settings and the node flag to the third.
				// Jjif then switches labeling on, or off when both flags are false.
				if (integratedEdgeLabeling || considerNodeLabels)
				{
					mji6 = labelLayouter;
					mqZr stage = mji6;
					if (!(stage is FlA5))
					{
						throw new InvalidOperationException("No LabelLayoutTranslator registered");
					}
					((FlA5) stage).Xj8L(integratedEdgeLabeling);
					((FlA5) stage).Wj87(integratedEdgeLabeling);
					((FlA5) stage).Ij8C(considerNodeLabels);
					Jjif(true);
				}
				else
				{
					Jjif(false);
				}
			}
		}

		public virtual bool ConsiderNodeLabels
		{
			get
			{
				if (!qjiI())
				{
					return false;
				}
				mqZr stage = mji6;
				if (stage is FlA5)
				{
					return ((FlA5) stage).mj8K();
				}
				if (considerNodeLabels)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				considerNodeLabels = value;
				// Re-runs the IntegratedEdgeLabeling setter with its current value so that both
				// flags are pushed to the stage in one place. For example, with edge labeling off
				// and this set to true, the stage receives false, false, true and Jjif(true) is
				// called.
				IntegratedEdgeLabeling = integratedEdgeLabeling;
			}
		}

		public virtual double MinimumLayerDistance
		{
			get
			{
				return minimumLayerDistance;
			}
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException("Negative minimum layer distance: " + value);
				}
				// ConfigureCoreLayouter passes this value under the
				// "DefaultEdgeRouter.defaultMinLayerDistance" option.
				minimumLayerDistance = value;
			}
		}

		public virtual bool StopAfterLayering
		{
			get
			{
				return stopAfterLayering;
			}
			set
			{
				stopAfterLayering = value;
			}
		}

		public virtual bool StopAfterSequencing
		{
			get
			{
				return stopAfterSequencing;
			}
			set
			{
				stopAfterSequencing = value;
			}
		}

		public virtual double MinimumNodeDistance
		{
			get
			{
				// The three distance properties have no fields. They read and write the core's
				// drawing distance calculator, so they throw when the core uses a calculator of a
				// different type.
				return DrawingDistanceCalculator.zY3g();
			}
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException("Negative minimum node-to-node distance: " + value);
				}
				DrawingDistanceCalculator.KY35(value);
			}
		}

		public virtual double MinimumNodeToEdgeDistance
		{
			get
			{
				return DrawingDistanceCalculator.GY3W();
			}
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException("Negative minimum node-to-edge distance: " + value);
				}
				DrawingDistanceCalculator.mY3X(value);
			}
		}

		public virtual double MinimumEdgeDistance
		{
			get
			{
				// ConfigureCoreLayouter passes the edge descriptor's bYHC() value, not this
				// property, under the minimumEdgeDistance option.
				return DrawingDistanceCalculator.QY3K();
			}
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentException("Negative minimum edge-to-edge distance: " + value);
				}
				DrawingDistanceCalculator.eY3C(value);
			}
		}

		public virtual bool SeparateLayers
		{
			get
			{
				// ConfigureCoreLayouter passes this value inverted, as the layerOverlapAllowed
				// option.
				return separateLayers;
			}
			set
			{
				separateLayers = value;
			}
		}

		/// <summary>
		/// Reads the calculator from the core's KY1w slot on every access instead of caching it.
		/// </summary>
		[NotNull]
		protected virtual clnT DrawingDistanceCalculator
		{
			get
			{
				wqHl calculator = CoreLayouter.KY1w;
				if (calculator is clnT)
				{
					return (clnT) calculator;
				}
				throw new InvalidOperationException("Only supports this property if an instance of DefaultDrawingDistanceCalculator is used in HierarchicLayouter.");
			}
		}

		/// <summary>
		/// Factory method for the core hierarchic layout algorithm.
		/// </summary>
		[NotNull]
		protected virtual Rl8D CreateCoreLayouter()
		{
			return new Rl8D();
		}

		/// <summary>
		/// The core hierarchic layout algorithm.
		/// </summary>
		[NotNull]
		public virtual Rl8D CoreLayouter
		{
			get
			{
				if (core == null)
				{
					core = CreateCoreLayouter();
				}
				return core;
			}
		}

		public virtual vlDV LayeringStrategy
		{
			get
			{
				// Unwraps olfl, then Jlt4, then NqUY, each at most once and in that order, and
				// then maps the inner type to a strategy. For example, with the Topmost policy and
				// HierarchicalDownshift, the layerer is olfl(YlS3 set to Downshift), which unwraps
				// to YlS3 and returns HierarchicalDownshift.
				object layerer = FromScratchLayerer;
				if (layerer is olfl)
				{
					layerer = ((olfl) layerer).XY3j;
				}
				if (layerer is Jlt4)
				{
					layerer = ((Jlt4) layerer).XY3j;
				}
				if (layerer is NqUY)
				{
					layerer = ((NqUY) layerer).a();
				}
				if (layerer is YlS3)
				{
					switch (((YlS3) layerer).YYUG())
					{
						case ClD8.NoReranking:
							return vlDV.HierarchicalTopmost;
						case ClD8.Downshift:
							return vlDV.HierarchicalDownshift;
						case ClD8.TightTree:
							return vlDV.HierarchicalTightTree;
						default:
							return vlDV.Unknown;
					}
				}
				if (layerer is hlS6)
				{
					return vlDV.HierarchicalOptimal;
				}
				if (layerer is Rlt9)
				{
					return vlDV.UserDefined;
				}
				if (layerer is rlDZ)
				{
					return vlDV.FromSketch;
				}
				if (layerer is dlLg)
				{
					return vlDV.Bfs;
				}
				return vlDV.Unknown;
			}
			set
			{
				UqAo layerer = null;
				switch (value)
				{
					// FromSketch and UserDefined install their layerer directly, without a
					// component wrapper, and switch recursive group layering off.
					case vlDV.FromSketch:
						FromScratchLayerer = new rlDZ();
						RecursiveGroupLayering = false;
						return;
					case vlDV.Bfs:
						layerer = new dlLg();
						// This writes the core option as a bool. ConfigureCoreLayouter sets that
						// option to true only when no bool is stored, so the false value stays for
						// later runs, even after another strategy is chosen.
						core.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges", false);
						break;
					case vlDV.HierarchicalTopmost:
						YlS3 topmostLayerer = new YlS3();
						topmostLayerer.OYUP(ClD8.NoReranking);
						layerer = topmostLayerer;
						break;
					case vlDV.HierarchicalDownshift:
						YlS3 downshiftLayerer = new YlS3();
						downshiftLayerer.OYUP(ClD8.Downshift);
						layerer = downshiftLayerer;
						break;
					case vlDV.HierarchicalOptimal:
						layerer = new hlS6(null);
						break;
					case vlDV.UserDefined:
						FromScratchLayerer = new Rlt9();
						RecursiveGroupLayering = false;
						return;
					case vlDV.HierarchicalTightTree:
						YlS3 tightTreeLayerer = new YlS3();
						tightTreeLayerer.OYUP(ClD8.TightTree);
						layerer = tightTreeLayerer;
						break;
					default:
						throw new ArgumentException("Unknown strategy: " + (int) value);
				}
				// Every other strategy is wrapped according to the current component arrangement
				// policy.
				if (componentArrangementPolicy == vlaS.Compact)
				{
					FromScratchLayerer = new Jlt4(layerer);
					return;
				}
				FromScratchLayerer = new olfl(layerer);
			}
		}

		[NotNull]
		public static zaldaNia.Algorithms.Edge GetOriginalEdge([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] pVhg layoutDataProvider)
		{
			// Follows the Ajgf(...).Yjgo() chain until it reaches null or an edge that maps to
			// itself. For example, e3 → e2 → e1 → e1 returns e1.
			zaldaNia.Algorithms.Edge current = edge;
			zaldaNia.Algorithms.Edge next = layoutDataProvider.Ajgf(current).Yjgo();
			while (next != null && next != current)
			{
				current = next;
				next = layoutDataProvider.Ajgf(current).Yjgo();
			}
			return current;
		}

		private void ArrangeSwimlanes(LqyC graph)
		{
			// Graphs without a swimlane provider are left unchanged.
			IDataProvider swimlaneProvider = graph.ijb7(SwimlaneDescriptorDpKey);
			if (swimlaneProvider == null)
			{
				return;
			}
			NqCc nodeToLane = graph.IjbT();
			Vqa3 laneInfos = new Vqa3();
			qqOh lanes = new qqOh();
			bool reorderLanes = false;
			// Every node in the same lane shares one XlGv record, created with index 0 and the
			// flag !vY95(). Nodes without a lane get no entry.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				NlyK lane = (NlyK) swimlaneProvider.Get(node);
				if (lane == null)
				{
					continue;
				}
				if (laneInfos.c(lane))
				{
					nodeToLane.Set(node, (nlGU.XlGv) laneInfos.b(lane));
				}
				else
				{
					lanes.Add(lane);
					nlGU.XlGv info = new nlGU.XlGv(0, !lane.vY95());
					nodeToLane.Set(node, info);
					laneInfos.a(lane, info);
				}
				// Lanes are reordered only if at least one lane has vY95() false.
				reorderLanes = reorderLanes || !lane.vY95();
			}
			if (reorderLanes)
			{
				// After sorting, lanes with vY95() true come last. Their shared records receive
				// consecutive indices 0, 1, 2 and so on, in the sorted order.
				lanes.iqOg(new SwimlaneComparer());
				int index = 0;
				for (WVYw cursor = lanes.Cursor(); cursor.vj5N(); cursor.fj57())
				{
					((nlGU.XlGv) laneInfos.b(cursor.sj55)).gjwi(index++);
				}
				// After nlGU.FlGT runs on the node map, each record's Kjwb() value is written back
				// to its lane's kY9W.
				nlGU.FlGT(graph, nodeToLane, 5, MqzD.Mixed);
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					NlyK lane = (NlyK) swimlaneProvider.Get(node);
					if (lane != null)
					{
						nlGU.XlGv info = (nlGU.XlGv) nodeToLane.Get(node);
						lane.kY9W = info.Kjwb();
					}
				}
			}
			// The node map is handed to Djb6 whether or not any reordering happened.
			graph.Djb6(nodeToLane);
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			// Set before the base call so that the preparation stage refers to this instance
			// during the run.
			preparationStage.pqvU = this;
			base.ApplyLayout(graph);
		}

		public override void Yji9([NotNull] LqyC graph)
		{
			// A null graph returns silently.
			if (graph == null)
			{
				return;
			}
			// Swimlanes are arranged before the core is configured, because ConfigureCoreLayouter
			// reads graph providers as they stand at that point.
			ArrangeSwimlanes(graph);
			Rl8D coreLayouter = CoreLayouter;
			ConfigureCoreLayouter(graph, coreLayouter);
			IDataProvider edgeDescriptors = graph.ijb7(Rl8D.PlIA);
			IDataProvider curvedEdgeDescriptors = CreateCurvedEdgeDescriptors(graph, edgeDescriptors);
			// The wrapped provider returns the curved copy or the registered descriptor for each
			// edge, and the default descriptor when neither gives one. Node descriptors are
			// wrapped the same way below.
			graph.ujeh(Rl8D.PlIA, new FallbackDataProvider(curvedEdgeDescriptors != null ? curvedEdgeDescriptors : edgeDescriptors, EdgeLayoutDescriptor));
			IDataProvider nodeDescriptors = graph.ijb7(Rl8D.FlIV);
			graph.ujeh(Rl8D.FlIV, new FallbackDataProvider(nodeDescriptors, NodeLayoutDescriptor));
			IDataProvider incrementalHints = null;
			IDataProvider alternativeGroupBounds = null;
			IDataProvider alternativeEdgePaths = null;
			// In from-scratch mode, the incremental hints, alternative group bounds and
			// alternative edge paths are removed for the run. The finally block registers them
			// again.
			if (LayoutMode != Dlaz.Incremental)
			{
				incrementalHints = graph.ijb7(IncrementalHintsDpKey);
				graph.Ijbk(IncrementalHintsDpKey);
				alternativeGroupBounds = graph.ijb7(AlternativeGroupBoundsDpKey);
				graph.Ijbk(AlternativeGroupBoundsDpKey);
				alternativeEdgePaths = graph.ijb7(AlternativeEdgePathDpKey);
				graph.Ijbk(AlternativeEdgePathDpKey);
			}
			try
			{
				coreLayouter.Yji9(graph);
			}
			finally
			{
				// The wrapped providers are removed, and the originals are registered again only
				// if they existed. A key that had no provider before stays unset.
				graph.Ijbk(Rl8D.PlIA);
				if (edgeDescriptors != null)
				{
					graph.ujeh(Rl8D.PlIA, edgeDescriptors);
				}
				graph.Ijbk(Rl8D.FlIV);
				if (nodeDescriptors != null)
				{
					graph.ujeh(Rl8D.FlIV, nodeDescriptors);
				}
				if (incrementalHints != null)
				{
					graph.ujeh(IncrementalHintsDpKey, incrementalHints);
				}
				if (alternativeGroupBounds != null)
				{
					graph.ujeh(AlternativeGroupBoundsDpKey, alternativeGroupBounds);
				}
				if (alternativeEdgePaths != null)
				{
					graph.ujeh(AlternativeEdgePathDpKey, alternativeEdgePaths);
				}
				// RestoreCoreLayouter runs last, even when the core throws.
				RestoreCoreLayouter(graph, coreLayouter);
			}
		}

		private IDataProvider CreateCurvedEdgeDescriptors(LqyC graph, IDataProvider edgeDescriptors)
		{
			// Returns null straight away when no provider is registered and the default
			// descriptor's style is not curved.
			if (edgeDescriptors == null && !IsCurved(EdgeLayoutDescriptor.zj7c))
			{
				return null;
			}
			XqXT descriptors = uhOT.ahOd();
			bool hasCurvedEdges = false;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				ula6 descriptor;
				// Uses the registered descriptor when it is non-null, and the default descriptor
				// otherwise.
				if (edgeDescriptors != null && edgeDescriptors.Get(edge) != null)
				{
					descriptor = (ula6) edgeDescriptors.Get(edge);
				}
				else
				{
					descriptor = EdgeLayoutDescriptor;
				}
				if (IsCurved(descriptor.zj7c))
				{
					hasCurvedEdges = true;
					// Curved edges get the result of YjbH() instead of the descriptor itself.
					descriptors.Set(edge, descriptor.YjbH());
				}
				else
				{
					descriptors.Set(edge, descriptor);
				}
			}
			// Returns the map only if at least one edge is curved, so Yji9 otherwise falls back to
			// the registered provider. For example, if only e1 has a curved descriptor, e1 maps to
			// its YjbH() result and every other edge maps to its own or the default descriptor.
			return hasCurvedEdges ? descriptors : null;
		}

		private static bool IsCurved(UlwE routingStyle)
		{
			// A style counts as curved if any one of its five accessors returns Curved.
			return routingStyle.HYpM() == alDJ.Curved
				|| routingStyle.CYpx() == alDJ.Curved
				|| routingStyle.PYpk() == alDJ.Curved
				|| routingStyle.aYpB() == alDJ.Curved
				|| routingStyle.XYp2() == alDJ.Curved;
		}

		protected virtual Wqzp GetMirrorMask()
		{
			mqZr stage = DjiW;
			if (stage is zAM9)
			{
				return ((zAM9) stage).rjNV();
			}
			// BottomToTop is used when the orientation stage is not a zAM9.
			return Wqzp.BottomToTop;
		}

		private bool HasEdgeLabelsToConsider(LqyC graph)
		{
			IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
			// Checks the field, not the IntegratedEdgeLabeling getter. Edges with a null label
			// array are skipped, and the search stops at the first label whose model reports
			// sjf7() or AjfM().
			if (labelProvider == null || !integratedEdgeLabeling)
			{
				return false;
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				YlAN[] labels = (YlAN[]) labelProvider.Get(edges.SjnK);
				if (labels == null)
				{
					continue;
				}
				for (int i = 0; i < labels.Length; i++)
				{
					YlRY model = labels[i].mj2H;
					if (model.sjf7() || model.AjfM())
					{
						return true;
					}
				}
			}
			return false;
		}

		protected virtual void ConfigureCoreLayouter([NotNull] LqyC graph, [NotNull] Rl8D coreLayouter)
		{
			// A stage is installed in cY18 only when the slot is empty, so a stage set by a caller
			// is left alone. An ulf5 is created only if one of the three providers exists or an
			// edge label needs it.
			if (coreLayouter.cY18 == null)
			{
				coreStageInstalled = true;
				if (graph.ijb7(eqUe.wqU2) != null
					|| graph.ijb7(LllN.dllK) != null
					|| graph.ijb7(LllN.sllC) != null
					|| HasEdgeLabelsToConsider(graph))
				{
					ulf5 stage = new ulf5();
					stage.wjin(ojiL());
					stage.HjNq(GetMirrorMask());
					coreLayouter.cY18 = stage;
				}
			}
			coreLayouter.DjiW = DjiW;
			if (automaticEdgeGrouping)
			{
				// The group-id providers are removed for the run and kept in fields until
				// RestoreCoreLayouter puts them back.
				sourceGroupIdBackup = graph.ijb7(Ulh1.ylh9);
				graph.Ijbk(Ulh1.ylh9);
				targetGroupIdBackup = graph.ijb7(Ulh1.qlhU);
				graph.Ijbk(Ulh1.qlhU);
			}
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.layoutOrientation", (sbyte) ojiL());
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.mirrorMask", (int) GetMirrorMask());
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.automaticEdgeGroupingEnabled", AutomaticEdgeGrouping);
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.backloopRoutingEnabled", BackLoopRouting);
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.backloopRoutingForSelfloopsEnabled", BackLoopRoutingForSelfLoops);
			coreLayouter.wjkF(MaximumDuration);
			coreLayouter.CY14("DefaultEdgeRouter.defaultMinLayerDistance", minimumLayerDistance);
			coreLayouter.CY14("DefaultEdgeRouter.minimumNodeToEdgeDistance", MinimumNodeToEdgeDistance);
			coreLayouter.CY14("DefaultEdgeRouter.minimumEdgeDistance", EdgeLayoutDescriptor.bYHC());
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.enabled", RecursiveGroupLayering);
			// These two options are written only when no bool is stored yet. Values set earlier,
			// including the Bfs false, are kept. Once interEdgePromotionEnabled has been set,
			// later changes to RecursiveGroupLayering no longer reach it.
			if (!(coreLayouter.oY1S("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled") is bool))
			{
				coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled", RecursiveGroupLayering);
			}
			if (!(coreLayouter.oY1S("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges") is bool))
			{
				coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges", true);
			}
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.alignment", (sbyte) GroupAlignmentPolicy);
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.compactionEnabled", GroupCompaction);
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.useAspectRatioLayerer", componentArrangementPolicy == vlaS.Compact);
			coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.layerOverlapAllowed", !SeparateLayers);
			coreLayouter.CY14("HierarchicLayouter.stopAfterLayering", StopAfterLayering);
			coreLayouter.CY14("HierarchicLayouter.stopAfterSequencing", StopAfterSequencing);
			coreLayouter.CY14("HierarchicLayouter.isIncrementalMode", (sbyte) LayoutMode);
			// Incremental mode copies the transposition flags from the from-scratch sequencer when
			// it is an Rln5, and installs the fixed-elements layerer and sequencer.
			if (LayoutMode == Dlaz.Incremental)
			{
				XAQZ sequencer = FromScratchSequencer;
				if (sequencer is Rln5)
				{
					coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.TranspositionEnabled", ((Rln5) sequencer).eY3I());
					coreLayouter.CY14("y.layout.hierarchic.incremental.HierarchicLayouter.GroupTranspositionEnabled", ((Rln5) sequencer).sY3Z());
				}
				coreLayouter.cY1K = FixedElementsLayerer;
				coreLayouter.oY1t = FixedElementsSequencer;
			}
			else
			{
				UqAo layerer = FromScratchLayerer;
				// The layerer is wrapped in ElLC when constraints exist or edge directedness
				// varies. A layerer that is already an ElLC is used as it is. PY3e receives
				// whether directedness varies.
				bool constrained = TlzK.a((zaldaNia.Algorithms.Graph) graph) || graph.ijb7(wqu7.Uquk) != null;
				bool weighted = HasVaryingEdgeDirectedness(graph);
				if ((constrained | weighted) && !(layerer is ElLC))
				{
					ElLC constraintLayerer = new ElLC(layerer);
					constraintLayerer.PY3e(weighted);
					coreLayouter.cY1K = constraintLayerer;
				}
				else
				{
					coreLayouter.cY1K = layerer;
				}
				coreLayouter.oY1t = FromScratchSequencer;
			}
			coreLayouter.djg3(GridSpacing);
		}

		private static bool HasVaryingEdgeDirectedness(LqyC graph)
		{
			IDataProvider directedness = graph.ijb7(EdgeDirectednessDpKey);
			// Returns false when no provider is registered or vAmy() is 0.
			if (directedness == null || graph.vAmy() == 0)
			{
				return false;
			}
			// The value for graph.uApV is the reference. Any edge value that is not positive, or
			// that differs from the reference, returns true. For example, 1, 1, 1 gives false,
			// while 1, 1, 0.5 or 1, -1 gives true.
			double firstValue = directedness.GetDouble(graph.uApV);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				double value = directedness.GetDouble(edges.SjnK);
				if (value <= 0.0 || value != firstValue)
				{
					return true;
				}
			}
			return false;
		}

		protected virtual void RestoreCoreLayouter([NotNull] LqyC graph, [NotNull] Rl8D coreLayouter)
		{
			if (coreStageInstalled)
			{
				// Clears the slot only if ConfigureCoreLayouter found it empty, so a stage
				// installed by a caller survives.
				coreLayouter.cY18 = null;
				coreStageInstalled = false;
			}
			if (sourceGroupIdBackup != null)
			{
				// Resetting the fields to null stops a later run without edge grouping from
				// restoring stale providers.
				graph.ujeh(Ulh1.ylh9, sourceGroupIdBackup);
				sourceGroupIdBackup = null;
			}
			if (targetGroupIdBackup != null)
			{
				graph.ujeh(Ulh1.qlhU, targetGroupIdBackup);
				targetGroupIdBackup = null;
			}
		}

		[NotNull]
		public virtual IIncrementalHintsFactory CreateIncrementalHintsFactory()
		{
			// The three factory methods delegate to the core layouter.
			return CoreLayouter.tY11();
		}

		[NotNull]
		public virtual GqPM CreateLayerConstraintFactory([CanBeNull] LqyC graph)
		{
			return CoreLayouter.fY1m(graph);
		}

		[NotNull]
		public virtual zqOz CreateSequenceConstraintFactory([CanBeNull] zaldaNia.Algorithms.Graph graph)
		{
			return CoreLayouter.rY1p(graph);
		}

		[NotNull]
		public virtual UqAo FromScratchLayerer
		{
			get
			{
				return fromScratchLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("From Scratch Layerer must not be null");
				}
				fromScratchLayerer = value;
			}
		}

		[NotNull]
		public virtual XAQZ FromScratchSequencer
		{
			get
			{
				return fromScratchSequencer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("From Scratch Sequencer must not be null");
				}
				fromScratchSequencer = value;
			}
		}

		[NotNull]
		public virtual MlfV NodePlacer
		{
			get
			{
				return CoreLayouter.sY1v;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("NodePlacer must not be null");
				}
				// Stored directly on the core, so this instance keeps no copy.
				CoreLayouter.sY1v = value;
			}
		}

		[NotNull]
		public virtual UqAo FixedElementsLayerer
		{
			get
			{
				if (fixedElementsLayerer == null)
				{
					// Defaults to Rlt9, the same type the UserDefined strategy installs.
					fixedElementsLayerer = new Rlt9();
				}
				return fixedElementsLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Fixed Elements Layerer must not be null");
				}
				fixedElementsLayerer = value;
			}
		}

		[NotNull]
		public virtual XAQZ FixedElementsSequencer
		{
			get
			{
				if (fixedElementsSequencer == null)
				{
					fixedElementsSequencer = new cltE();
				}
				return fixedElementsSequencer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Fixed Elements Sequencer must not be null");
				}
				fixedElementsSequencer = value;
			}
		}

		/// <summary>
		/// Specifies the layout mode to use for hierarchical layout.
		/// </summary>
		public virtual Dlaz LayoutMode
		{
			get
			{
				return layoutMode;
			}
			set
			{
				// Only FromScratch and Incremental are accepted.
				if (value != Dlaz.FromScratch)
				{
					if (value != Dlaz.Incremental)
					{
						throw new ArgumentException();
					}
				}

				layoutMode = value;
			}
		}

		/// <summary>
		/// Factory method for custom default descriptors.
		/// </summary>
		/// <seealso cref="EdgeLayoutDescriptor"/>
		[NotNull]
		protected virtual ula6 CreateEdgeLayoutDescriptor()
		{
			return new ula6();
		}

		/// <summary>
		/// Specifies the default <see cref="ula6"/> descriptor that will be used for edges in the graph that
		/// do not define a custom one.
		/// </summary>
		[NotNull]
		public virtual ula6 EdgeLayoutDescriptor
		{
			get
			{
				// Created lazily through the virtual factory. OrthogonalRouting, Yji9 and
				// ConfigureCoreLayouter all read this descriptor.
				if (edgeLayoutDescriptor == null)
				{
					edgeLayoutDescriptor = CreateEdgeLayoutDescriptor();
				}
				return edgeLayoutDescriptor;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Default descriptor must not be null");
				}
				edgeLayoutDescriptor = value;
			}
		}

		/// <summary>
		/// Factory method for custom default descriptors.
		/// </summary>
		/// <seealso cref="NodeLayoutDescriptor"/>
		[NotNull]
		protected virtual llfP CreateNodeLayoutDescriptor()
		{
			return new llfP();
		}

		/// <summary>
		/// Specifies the default <see cref="llfP"/> descriptor that will be used for nodes in the graph that
		/// do not define a custom one.
		/// </summary>
		/// <seealso cref="CreateNodeLayoutDescriptor()"/>
		[NotNull]
		public virtual llfP NodeLayoutDescriptor
		{
			get
			{
				if (nodeLayoutDescriptor == null)
				{
					nodeLayoutDescriptor = CreateNodeLayoutDescriptor();
				}
				return nodeLayoutDescriptor;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Default descriptor must not be null");
				}
				nodeLayoutDescriptor = value;
			}
		}

		/// <summary>
		/// HasVaryingEdgeDirectedness reads this key to decide whether the layerer needs the ElLC
		/// wrapper.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> EdgeDirectednessDpKey = new phhg<double>(typeof(HierarchicLayout), "HierarchicLayout", "EdgeDirectednessDpKey");

		[NotNull]
		public static readonly phhg<double> EdgeCrossingCostDpKey = new phhg<double>(typeof(HierarchicLayout), "HierarchicLayout", "EdgeCrossingCostDpKey");

		[NotNull]
		public static readonly ThhK<double> GroupBorderCrossingCostDpKey = new ThhK<double>(typeof(HierarchicLayout), "HierarchicLayout", "GroupBorderCrossingCostDpKey");

		[NotNull]
		public static readonly phhg<int> CriticalEdgePriorityDpKey = new phhg<int>(typeof(HierarchicLayout), "HierarchicLayout", "CriticalEdgePriorityDpKey");

		[NotNull]
		public static readonly phhg<double> EdgeThicknessDpKey = new phhg<double>(typeof(HierarchicLayout), "HierarchicLayout", "EdgeThicknessDpKey");

		[NotNull]
		public static readonly phhg<ClLo> BusDescriptorDpKey = new phhg<ClLo>(typeof(HierarchicLayout), "HierarchicLayout", "BusDescriptorDpKey");

		/// <summary>
		/// These four keys are the core's own keys, so providers registered under them are the ones
		/// the core reads.
		/// </summary>
		[NotNull]
		public static readonly ihho<object> IncrementalHintsDpKey = Rl8D.jlIH;

		[NotNull]
		public static readonly ThhK<int> LayerIndexDpKey = Rl8D.mlIl;

		[NotNull]
		public static readonly ThhK<int> SequenceIndexDpKey = Rl8D.xlIh;

		[NotNull]
		public static readonly ThhK<NlyK> SwimlaneDescriptorDpKey = Rl8D.TlIq;

		/// <summary>
		/// In from-scratch mode, Yji9 hides both alternative keys together with the incremental
		/// hints key.
		/// </summary>
		[NotNull]
		public static readonly ThhK<vAxE> AlternativeGroupBoundsDpKey = new ThhK<vAxE>(typeof(HierarchicLayout), "HierarchicLayout", "AlternativeGroupBoundsDpKey");

		[NotNull]
		public static readonly phhg<mhpm> AlternativeEdgePathDpKey = new phhg<mhpm>(typeof(HierarchicLayout), "HierarchicLayout", "AlternativeEdgePathDpKey");

		[NotNull]
		public static readonly ThhK<bool> FolderNodesDpKey = new ThhK<bool>(typeof(HierarchicLayout), "HierarchicLayout", "FolderNodesDpKey");

		[NotNull]
		public static readonly ThhK<tlyo> SubcomponentDescriptorDpKey = new ThhK<tlyo>(typeof(HierarchicLayout), "HierarchicLayout", "SubcomponentDescriptorDpKey");

		[NotNull]
		public static readonly ThhK<bool> UniformPortAssignmentGroupsDpKey = new ThhK<bool>(typeof(HierarchicLayout), "HierarchicLayout", "UniformPortAssignmentGroupsDpKey");

		[NotNull]
		public static readonly ThhK<bool> TabularGroupsDpKey = new ThhK<bool>(typeof(HierarchicLayout), "HierarchicLayout", "TabularGroupsDpKey");

		[NotNull]
		public static readonly ThhK<IComparer<object>> TabularGroupChildComparerDpKey = new ThhK<IComparer<object>>(typeof(HierarchicLayout), "HierarchicLayout", "TabularGroupChildComparerDpKey");

		[NotNull]
		public static readonly mhh5<object> SequenceConstraintsMementoDpKey = new mhh5<object>(typeof(HierarchicLayout), "HierarchicLayout", "SequenceConstraintsMementoDpKey");

		[NotNull]
		public static readonly mhh5<object> LayerConstraintsMementoDpKey = new mhh5<object>(typeof(HierarchicLayout), "HierarchicLayout", "LayerConstraintsMementoDpKey");

		/// <summary>
		/// Returns the fallback when there is no provider or when the provider yields null for a
		/// key.
		/// </summary>
		private sealed class FallbackDataProvider : DataProviderBase
		{
			private readonly IDataProvider provider;
			private readonly object fallback;

			public FallbackDataProvider(IDataProvider provider, object fallback)
			{
				this.provider = provider;
				this.fallback = fallback;
			}

			public override object Get(object key)
			{
				object value = provider != null ? provider.Get(key) : null;
				return value ?? fallback;
			}
		}

		/// <summary>
		/// Lanes with vY95() true sort after all others and compare equal to each other. Two other
		/// lanes are ordered by CompareTo.
		/// </summary>
		private class SwimlaneComparer : IComparer<object>, aA0I.pA6A
		{
			public virtual int Compare(object x, object y)
			{
				NlyK first = (NlyK) x;
				NlyK second = (NlyK) y;
				if (first.vY95())
				{
					return second.vY95() ? 0 : 1;
				}
				if (second.vY95())
				{
					return -1;
				}
				return first.CompareTo(y);
			}
		}
	}
}
