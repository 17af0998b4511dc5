/*
 * Computes a force-directed placement in three coordinates, pulling the third back into the plane
 * and writing only X and Y to the graph. DoLayout first prepares groups (helper edges to
 * ancestors, hidden edges inside fixed groups, edge types) or a tree-state recorder, then builds a
 * NodeInfo per node and a work array of movable nodes. Its loop visits work nodes in random
 * rounds, sums jitter, gravity, planar pull, attraction and repulsion into one reused Impulse,
 * adapts the node's step length and moves it. Running sums of step lengths and positions end the
 * loop together with an iteration cap and a time limit; finally the graph is restored.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// This instance implements an organic layout algorithm for node-link diagrams.
	/// </summary>
	/// <remarks>
	/// As a force-directed method, this algorithm tends to emphasize the symmetries of the graph to produce
	/// aesthetically pleasing representations. Note that there are no guarantees that this algorithm will
	/// converge to a good solution or a solution at all.
	/// </remarks>
	public class OrganicLayouter3 : OrganicLayouterBase
	{
		internal const int MaximumDepthForRadius = 5;

		/// <summary>
		/// Scales the upper bound for step lengths: InitializeNodes sets maximumTemperature to the
		/// larger of 20 times the preferred edge length and 10, so the default length 80 allows
		/// steps up to 1600.
		/// </summary>
		private const double TemperatureFactor = 20d;

		/// <summary>
		/// Lower clamp for every step length in ApplyImpulse and for the starting temperature; the
		/// constructor also uses it as a floor for the final temperature.
		/// </summary>
		private const double MinimumTemperature = 0.1;

		/// <summary>
		/// Specifies a very small value preventing divide by zero.
		/// </summary>
		private const double Epsilon = 0.0001;

		/// <summary>
		/// Per-edge roles stored in edgeTypes by PrepareGroups: ordinary edges, helper edges from a
		/// node to its direct parent group, helper edges to higher ancestors, and original edges
		/// the hierarchy does not count as normal. The attraction code switches on these values.
		/// </summary>
		private const sbyte EdgeTypeNormal = 0;
		private const sbyte EdgeTypeToParent = 1;
		private const sbyte EdgeTypeToAncestor = 2;
		private const sbyte EdgeTypeInterGroup = 3;

		/// <summary>
		/// Values of NodeInfo.Kind; KindGroup is only given to a non-fixed group that has children,
		/// empty groups stay KindNormal.
		/// </summary>
		private const sbyte KindNormal = 0;
		private const sbyte KindGroup = 1;
		private const sbyte KindFixedGroup = 3;

		private SelectionScope scope;
		private double finalTemperature;
		private double preferredEdgeLengthSquared;
		/// <summary>
		/// Sum of StepLength over the work nodes; ApplyImpulse subtracts a node's old value and
		/// adds its new one, and DoLayout loops while this exceeds its threshold.
		/// </summary>
		private double temperatureSum;
		/// <summary>
		/// Sum of squared step lengths, maintained like temperatureSum; AddPlanarForce divides by
		/// it so the pull into the plane grows as nodes cool down.
		/// </summary>
		private double temperatureSquareSum;
		/// <summary>
		/// Sum of the work nodes' positions, kept current by MoveNode; dividing by workNodes.Length
		/// gives the barycenter used by gravity and the planar force.
		/// </summary>
		private Impulse positionSum;
		private double maximumTemperature;
		/// <summary>
		/// Counter raised once per visited node; neighbors get the current value in NodeInfo.Stamp
		/// so the repulsion loops can skip them. It starts at 1 while new NodeInfo stamps are 0, so
		/// nothing matches before the first visit.
		/// </summary>
		private int stamp;
		private LayoutGraph graph;
		/// <summary>
		/// One entry per node, indexed by node index, including nodes that never move, since they
		/// still exert forces.
		/// </summary>
		private NodeInfo[] nodeInfos;
		private int nodeCount;
		/// <summary>
		/// Only the nodes that move; NextNode reorders this array in place to draw random rounds.
		/// </summary>
		private NodeInfo[] workNodes;
		private YRandom random;
		private double gravityFactor;
		private double gravity;
		private ElapsedTimer timer;
		private double attractionFactor;
		private double repulsionFactor;
		/// <summary>
		/// Per-edge constants built from each edge's preferred length, filled only when
		/// useEdgeFactors is true.
		/// </summary>
		private double[] edgeAttractionFactors;
		private double[] edgeRepulsionFactors;
		private bool activateTreeBeautifier;
		private bool activateDeterministicMode;
		private GroupHierarchy groupHierarchy;
		/// <summary>
		/// Helper edges created between nodes and their ancestor groups; they are removed again in
		/// RestoreGroups or when initialization fails.
		/// </summary>
		private zaldaNia.jalsaTro.Util.IList addedEdges;
		/// <summary>
		/// Original edges with both ends in the same outermost fixed group, hidden during the run
		/// and unhidden afterwards.
		/// </summary>
		private zaldaNia.jalsaTro.Util.IList hiddenEdges;
		/// <summary>
		/// Location of each fixed group before the run, used afterwards to shift the bends of its
		/// hidden edges by the same offset the group moved.
		/// </summary>
		private zaldaNia.jalsaTro.Util.INodeMap fixedGroupLocations;
		/// <summary>
		/// Edge role per edge index; null when the graph has no groups, which the force code uses
		/// to treat every edge as ordinary.
		/// </summary>
		private sbyte[] edgeTypes;
		private double interGroupAttraction;
		private double groupCompactionFactor;
		private IGroupBoundsCalculator groupBoundsCalculator;
		/// <summary>
		/// For each node, the index of its outermost fixed ancestor group, or -1 when it has none;
		/// nodes with an entry of at least 0 move only with that group.
		/// </summary>
		private int[] fixedAncestorIndices;
		private NodeMobility groupNodePolicy;
		private InitialPlacement initialPlacement = InitialPlacement.AtOrigin;
		private double initialTemperature = 0.65;
		private double preferredEdgeLength = 80d;
		private double iterationFactor = 3d;
		private bool obeyNodeSize = true;
		private bool useEdgeFactors = true;
		private long maximumDuration = 30000L;
		private sbyte attraction = 1;
		private sbyte repulsion = 1;
		/// <summary>
		/// Overwritten in InitializeNodes with 1 + 100000 / nodeCount, so 200 nodes give a timer
		/// and cancellation check every 501 iterations.
		/// </summary>
		private int checkInterval = 1000;
		private int compactionMode = 1;
		private int interGroupExponent = 1;
		private int groupCompactionExponent = 1;
		private double groupNodeCompactness = 0.2;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public OrganicLayouter3()
		{
			// Always yields 1, the larger of MinimumTemperature and 1, so by default DoLayout
			// stops once the average step length falls to about 1.
			this.finalTemperature = System.Math.Max(MinimumTemperature, 1d);
			this.groupBoundsCalculator = new InsetsGroupBoundsCalculator();
			// Places a GroupingLayouterStage in the base class's group node hider slot so
			// GroupNodePolicy decides how grouped graphs reach this layouter.
			base.SetGroupNodeHider(new GroupingLayouterStage(this));
			ParallelEdgeLayouterEnabled = false;
			((SelfLoopLayouter)SelfLoopLayouter).LoopStyle = EdgeStyle.Rounded;
		}

		/// <summary>
		/// Gets or sets the exponent of the repulsive force, which must lie within [0,2].
		/// </summary>
		public virtual int Repulsion
		{
			get
			{
				return repulsion;
			}

			set
			{
				// The range check runs before the narrowing cast, so only 0, 1 and 2 are ever
				// stored in the sbyte field.
				if (value > 2 || value < 0)
					throw new System.ArgumentException("Repulsion must lie within [0,2]");
				repulsion = (sbyte) value;
			}
		}

		/// <summary>
		/// Gets or sets the exponent of the attractive force, which must lie within [0,2].
		/// </summary>
		public virtual int Attraction
		{
			get
			{
				return attraction;
			}

			set
			{
				if (value > 2 || value < 0)
					throw new System.ArgumentException("Attraction must lie within [0,2]");
				attraction = (sbyte) value;
			}
		}

		/// <summary>
		/// Gets or sets the calculator used for the bounds of group nodes.
		/// </summary>
		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return this.groupBoundsCalculator;
			}

			set
			{
				this.groupBoundsCalculator = value;
			}
		}

		/// <summary>
		/// Gets or sets the group node compactness, which must lie within [0,1].
		/// </summary>
		public virtual double GroupNodeCompactness
		{
			get
			{
				return this.groupNodeCompactness;
			}

			set
			{
				// Written as a negated range test so that NaN is rejected as well as values
				// outside [0,1].
				if (!(value >= 0d && value <= 1d))
					throw new System.ArgumentException(value + " not in [0,1]");

				this.groupNodeCompactness = value;
			}
		}

		/// <summary>
		/// Gets or sets how group nodes are treated by the layout.
		/// </summary>
		public virtual NodeMobility GroupNodePolicy
		{
			get
			{
				return this.groupNodePolicy;
			}

			set
			{
				// Only the three policies handled by GroupingLayouterStage are accepted; any other
				// value throws with its numeric form.
				if (value != NodeMobility.Fixed && value != NodeMobility.Normal && value != NodeMobility.Ignore)
					throw new System.ArgumentException(System.Convert.ToString((sbyte) value));

				this.groupNodePolicy = value;
			}
		}

		/// <summary>
		/// Gets or sets the initial temperature.
		/// </summary>
		/// <value>Default is 0.65.</value>
		public virtual double InitialTemperature
		{
			get
			{
				return this.initialTemperature;
			}

			set
			{
				this.initialTemperature = value;
			}
		}

		/// <summary>
		/// Gets or sets the final temperature at which the calculation ends.
		/// </summary>
		public virtual double FinalTemperature
		{
			get
			{
				return this.finalTemperature;
			}

			set
			{
				this.finalTemperature = value;
			}
		}

		/// <summary>
		/// Gets or sets whether this algorithm should use a deterministic layout mode.
		/// </summary>
		public virtual bool ActivateDeterministicMode
		{
			get
			{
				return activateDeterministicMode;
			}

			set
			{
				activateDeterministicMode = value;
			}
		}

		/// <summary>
		/// Gets or sets whether a tree beautifier is used to
		/// improve the aesthetics of the layout for trees.
		/// </summary>
		public virtual bool ActivateTreeBeautifier
		{
			get
			{
				return this.activateTreeBeautifier;
			}

			set
			{
				this.activateTreeBeautifier = value;
			}
		}

		/// <summary>
		/// Gets or sets a factor with which the general gravity tendency of nodes towards their
		/// barycenter is multiplied.
		/// </summary>
		public virtual double GravityFactor
		{
			get
			{
				return this.gravityFactor;
			}

			set
			{
				this.gravityFactor = value;
			}
		}

		/// <summary>
		/// Gets or sets which nodes are laid out.
		/// </summary>
		public virtual SelectionScope ComponentLayoutMode
		{
			get
			{
				return this.scope;
			}

			set
			{
				this.scope = value;
				// Any partial scope switches placement to AsIs so that unselected nodes start from
				// their current coordinates; setting ComponentDistribution later can still change
				// this.
				if (this.scope != SelectionScope.All)
					this.ComponentDistribution = InitialPlacement.AsIs;
			}
		}

		/// <summary>
		/// Gets or sets the initial placement of the nodes.
		/// </summary>
		public virtual InitialPlacement ComponentDistribution
		{
			get
			{
				return initialPlacement;
			}

			set
			{
				initialPlacement = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum duration of this layout algorithm in milliseconds.
		/// </summary>
		/// <remarks>
		/// After the timelimit is reached, the layout algorithm will try to finish
		/// asap.
		/// </remarks>
		public virtual long MaximumDuration
		{
			get
			{
				return this.maximumDuration;
			}

			set
			{
				this.maximumDuration = value;
			}
		}

		/// <summary>
		/// Gets or sets a node number dependend factor for the runtime.
		/// </summary>
		/// <value>The default is 3.0.</value>
		/// <seealso cref="MaximumDuration"/>
		public virtual double IterationFactor
		{
			get
			{
				return this.iterationFactor;
			}

			set
			{
				this.iterationFactor = value;
			}
		}

		/// <summary>
		/// Gets or sets the desired edge length for this layout algorithm.
		/// </summary>
		/// <remarks>
		/// Note that this property is overridden by the <see cref="PreferredEdgeLengthDpKey">DataProvider</see>.
		/// </remarks>
		public virtual int PreferredEdgeLength
		{
			get
			{
				// The value is stored as a double and rounded to an int only when read.
				return NumericHelper.ToInt(this.preferredEdgeLength);
			}

			set
			{
				this.preferredEdgeLength = value;
			}
		}

		/// <summary>
		/// Gets or sets whether this layout algorithm should respect the node size.
		/// </summary>
		public virtual bool ObeyNodeSize
		{
			get
			{
				return this.obeyNodeSize;
			}

			set
			{
				this.obeyNodeSize = value;
			}
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			// Every graph is accepted; empty graphs are handled later by InitializeNodes returning
			// false.
			return true;
		}

		/// <summary>
		/// Performs the actual graph layout algorithm.
		/// </summary>
		/// <param name="graph">
		/// The graph to be laid out.
		/// </param>
		public override void DoLayout(LayoutGraph graph)
		{
			// A null graph leaves everything untouched.
			if (graph == null)
				return;

			this.graph = graph;
			// Grouped graphs take the group path, which builds its own node data; ungrouped graphs
			// record tree state only when the beautifier is active, and the finally block applies
			// it under the same condition.
			bool grouped = GroupHierarchy.IsGrouped(graph);
			GroupStateRecorder treeState = null;
			if (grouped)
			{
				if (!PrepareGroups(graph))
					return;
			}
			else
			{
				treeState = new GroupStateRecorder(graph);
				if (ActivateTreeBeautifier)
					treeState.Prepare();
				// Returning here, before the try block, means nothing is written back when there
				// are no nodes to move.
				if (!InitializeNodes(graph, null))
					return;
			}

			try
			{
				Impulse impulse = new Impulse();
				long iteration = 0L;
				// Allows iterationFactor·n² + 20·n steps for n work nodes, but never fewer than
				// 10000: with factor 3, n = 50 gives 8500 and is raised to 10000, n = 100 gives
				// 32000.
				long maxIterations = NumericHelper.ToLong(this.iterationFactor * Square(this.workNodes.Length) + 20 * this.workNodes.Length);
				maxIterations = System.Math.Max(maxIterations, 10000L);
				// The loop ends when the sum of step lengths drops to finalTemperature² · n; with
				// final temperature 1 and 100 work nodes, when the average step reaches 1.
				double temperatureThreshold = this.finalTemperature * this.finalTemperature * this.workNodes.Length;
				// Time and cancellation are checked only every checkInterval iterations to keep
				// the clock reads out of the inner loop.
				int countdown = this.checkInterval;
				try
				{
					while (this.temperatureSum > temperatureThreshold && iteration < maxIterations)
					{
						// Masking keeps the long counter non-negative when narrowed, which
						// NextNode needs for its modulo arithmetic.
						NodeInfo info = NextNode((int) (iteration & int.MaxValue));
						if (countdown-- == 0)
						{
							// Exceeding the time limit sets the counter to the cap, so the current
							// node is still moved and the loop ends right after it.
							if (timer.ElapsedMilliseconds() > this.maximumDuration)
								iteration = maxIterations;
							// If this throws an AlgorithmException, the empty catch below stops
							// the loop and the finally block still writes the positions reached so
							// far.
							AlgorithmException.CheckCancellation();
							countdown = this.checkInterval;
						}
						// In OnlySelection scope, unselected neighborhood nodes (IsLeaf false) get
						// no jitter, gravity or planar pull; their impulse is zeroed because the
						// Impulse object carries values from the previous node.
						if (this.scope != SelectionScope.OnlySelection || info.IsLeaf)
						{
							InitializeImpulse(info, impulse);
							AddGravity(info, impulse);
							AddPlanarForce(info, impulse);
						}
						else
						{
							impulse.X = impulse.Y = impulse.Z = 0d;
						}
						// Per-edge mode is chosen in InitializeNodes when edge lengths are
						// provided or the scope is OnlySelection; otherwise one global length
						// serves every edge.
						if (this.useEdgeFactors)
						{
							AddEdgeForces(info, impulse);
							AddNodeRepulsion(info, impulse);
						}
						else
						{
							AddAttraction(attraction, info, impulse);
							AddRepulsion(repulsion, info, impulse);
						}
						// ApplyImpulse must run before MoveNode, because it compares this impulse
						// with the previous displacement that MoveNode then overwrites.
						double length = System.Math.Sqrt(impulse.X * impulse.X + impulse.Y * impulse.Y + impulse.Z * impulse.Z);
						ApplyImpulse(info, impulse, length);
						MoveNode(info, impulse, length);
						// Group extents are refreshed after each move so the compaction forces and
						// radii of the enclosing group follow the new position.
						if (grouped)
						{
							UpdateGroupDistance(info);
							AdjustRadius(info);
						}
						iteration++;
					}
				}
				catch (AlgorithmException)
				{
				}
				finally
				{
					// Positions are written back even when the loop ends through an exception.
					WriteBackPositions();
				}
			}
			finally
			{
				// Helper edges and hidden edges are undone even if writing back failed.
				if (grouped)
					RestoreGroups();
				else if (ActivateTreeBeautifier)
					treeState.Apply();
			}
		}

		/// <summary>
		/// Prepares the group structure of the graph and initializes the node data.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>true if there is something to lay out.</returns>
		private bool PrepareGroups(LayoutGraph graph)
		{
			// Stores the graph before the null check, so the field is set even when nothing is
			// prepared.
			this.graph = graph;
			if (graph == null)
				return false;

			this.groupHierarchy = new GroupHierarchy(graph);
			this.addedEdges = new ObjectList(500);
			IDataMapReader fixedGroups = graph.GetDataProvider(FixedGroupNodesDpKey);
			int[] layers = null;
			// Only OnlySelection needs the BFS distances from the selected nodes; they are handed
			// to InitializeNodes, which otherwise computes them itself.
			if (this.scope == SelectionScope.OnlySelection)
			{
				layers = new int[graph.N];
				INodeMap layerMap = Maps.CreateIndexNodeMap(layers);
				Bfs.GetLayers(graph, graph.GetDataProvider(SphereOfActionNodesDpKey), layerMap);
			}

			this.fixedAncestorIndices = new int[graph.N];
			Node root = this.groupHierarchy.Root;
			if (fixedGroups != null)
				this.fixedGroupLocations = new LocationMap();

			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				this.fixedAncestorIndices[node.Index] = -1;
				Node parent = this.groupHierarchy.GetParent(node);
				// Top-level nodes need neither helper edges nor a fixed ancestor.
				if (parent == root)
					continue;

				// the outermost fixed group containing the node
				Node fixedAncestor = null;
				if (fixedGroups != null)
				{
					// The walk goes from the parent outwards and overwrites fixedAncestor at each
					// fixed group it meets, so the last match, nearest the root, is kept.
					for (Node ancestor = parent; ancestor != root; ancestor = this.groupHierarchy.GetParent(ancestor))
					{
						if (fixedGroups.GetBool(ancestor))
							fixedAncestor = ancestor;
					}
				}

				if (fixedAncestor != null)
				{
					this.fixedAncestorIndices[node.Index] = fixedAncestor.Index;
				}
				else
				{
					// A node in no fixed group gets one helper edge to every enclosing group: a
					// node in group B inside top-level group A gets node→B and node→A.
					for (Node ancestor = parent; ancestor != root; ancestor = this.groupHierarchy.GetParent(ancestor))
						this.addedEdges.Add(graph.CreateEdge(node, ancestor));
				}
			}

			if (fixedGroups != null)
			{
				this.hiddenEdges = new ObjectList(32);
				IEdgeCursor edges = graph.GetEdgeCursor();
				while (edges.Ok)
				{
					Edge edge = edges.Edge;
					// The cursor is advanced before the edge is hidden so it does not sit on a
					// removed edge.
					edges.Next();
					int sourceAncestor = this.fixedAncestorIndices[edge.Source.Index];
					if (sourceAncestor < 0)
						continue;
					if (this.fixedAncestorIndices[edge.Target.Index] != sourceAncestor)
						continue;
					graph.HideEdge(edge);
					this.hiddenEdges.Add(edge);
				}
			}

			// Sized after the helper edges were created so they have slots; entries not set below
			// keep EdgeTypeNormal.
			this.edgeTypes = new sbyte[graph.E];
			for (int i = 0; i < this.addedEdges.Count; i++)
			{
				Edge edge = (Edge) this.addedEdges.Get(i);
				// A helper edge whose target is the source's direct parent becomes ToParent, any
				// higher ancestor ToAncestor.
				if (this.groupHierarchy.GetParent(edge.Source) != edge.Target)
					this.edgeTypes[edge.Index] = EdgeTypeToAncestor;
				else
					this.edgeTypes[edge.Index] = EdgeTypeToParent;
			}
			// Helper edges are already typed and skipped; the remaining edges become InterGroup
			// when the hierarchy does not report them as normal.
			for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.Ok; edges.Next())
			{
				Edge edge = edges.Edge;
				int index = edge.Index;
				if (this.edgeTypes[index] != EdgeTypeNormal)
					continue;
				if (!this.groupHierarchy.IsNormalEdge(edge))
					this.edgeTypes[index] = EdgeTypeInterGroup;
				else
					this.edgeTypes[index] = EdgeTypeNormal;
			}

			// Maps compactness to exponents and a weight: 0 gives weight 0.001 with inter-group
			// exponent 2; below 0.1 gives 0.001 + 0.01·c; otherwise 0.011 + 10·c³, so the default
			// 0.2 gives 0.091.
			double compactness = GroupNodeCompactness;
			double compactionWeight;
			if (compactness == 0d)
			{
				this.compactionMode = 0;
				this.interGroupExponent = 2;
				this.groupCompactionExponent = 0;
				compactionWeight = 0.001;
			}
			else if (compactness < 0.1)
			{
				this.compactionMode = 1;
				this.interGroupExponent = 0;
				this.groupCompactionExponent = 0;
				compactionWeight = 0.001 + 0.01 * compactness;
			}
			else
			{
				this.compactionMode = 1;
				this.interGroupExponent = 0;
				this.groupCompactionExponent = 0;
				compactionWeight = 0.011 + compactness * compactness * compactness * 10d;
			}
			// With exponent 0 and length 80, interGroupAttraction is 1/80 = 0.0125 and the
			// compaction factor for the default compactness 0.091/80 ≈ 0.00114.
			this.interGroupAttraction = System.Math.Pow(this.preferredEdgeLength, -(this.interGroupExponent + 1));
			this.groupCompactionFactor = compactionWeight * System.Math.Pow(this.preferredEdgeLength, -(this.groupCompactionExponent + 1));

			// When nothing can move, the preparation is undone here: helper edges are removed and
			// hidden edges unhidden, because DoLayout returns before its finally block would call
			// RestoreGroups.
			if (!InitializeNodes(graph, layers))
			{
				if (this.groupHierarchy != null)
					this.groupHierarchy.Dispose();
				for (int i = 0; i < this.addedEdges.Count; i++)
					graph.RemoveEdge((Edge) this.addedEdges.Get(i));
				this.addedEdges = null;
				if (this.hiddenEdges == null)
					return false;
				for (int i = 0; i < this.hiddenEdges.Count; i++)
					graph.UnhideEdge((Edge) this.hiddenEdges.Get(i));
				this.hiddenEdges.Clear();
				return false;
			}

			// Marks nodes already placed relative to a fixed group, so a fixed group that is
			// itself a claimed descendant does not rebase its content a second time.
			bool[] assigned = new bool[graph.NodeCount];
			for (INodeCursor nodes = this.groupHierarchy.GetDescendants(this.groupHierarchy.Root).Nodes(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				NodeInfo info = this.nodeInfos[node.Index];
				if (!this.groupHierarchy.IsGroupNode(node))
				{
					info.Kind = KindNormal;
				}
				else if (fixedGroups != null && fixedGroups.GetBool(node))
				{
					this.fixedGroupLocations.Put(node, graph.GetLocation(node));
					info.Kind = KindFixedGroup;
					PointPath descendants = this.groupHierarchy.GetDescendants(node);
					info.Children = descendants;
					// Descendants store offsets from the group center with Z 0; a child 30 to the
					// right of the group center gets PositionX 30, and the group's own position is
					// added back in WriteBackPositions.
					if (!assigned[node.Index])
					{
						// descendants of a fixed group move relative to the group
						for (CellCursor cell = descendants.FirstCell; cell != null; cell = cell.Next())
						{
							Node descendant = (Node) cell.Info;
							NodeInfo descendantInfo = this.nodeInfos[descendant.Index];
							descendantInfo.Parent = info;
							assigned[descendant.Index] = true;
							descendantInfo.PositionX = graph.GetCenterX(descendant) - graph.GetCenterX(node);
							descendantInfo.PositionY = graph.GetCenterY(descendant) - graph.GetCenterY(node);
							descendantInfo.PositionZ = 0d;
						}
					}
				}
				else
				{
					// A non-fixed group without children is moved like an ordinary node.
					NodeList children = this.groupHierarchy.GetChildren(node);
					if (children == null || children.Count == 0)
					{
						info.Kind = KindNormal;
					}
					else
					{
						info.Kind = KindGroup;
						info.Children = children;
					}
				}

				// Parent is the direct parent group unless a fixed group was already assigned
				// above; top-level nodes keep null.
				if (info.Parent == null && this.groupHierarchy.GetParent(node) != this.groupHierarchy.Root)
					info.Parent = this.nodeInfos[this.groupHierarchy.GetParent(node).Index];
			}

			// Fills GroupRadius and Radius of every non-empty, non-fixed group bottom-up; the
			// value returned for the root itself is discarded.
			ComputeGroupRadius(this.groupHierarchy, this.groupHierarchy.Root);
			return true;
		}

		/// <summary>
		/// Calculates the radius of a group node from the radii of its children.
		/// </summary>
		private double ComputeGroupRadius(GroupHierarchy hierarchy, Node group)
		{
			// Recurses into child groups first so their radii are known before this group's radius
			// is derived from them.
			NodeList children = hierarchy.GetChildren(group);
			double sum = 0d;
			for (CellCursor cell = children.FirstCell; cell != null; cell = cell.Next())
			{
				Node child = (Node) cell.Info;
				NodeInfo info = this.nodeInfos[child.Index];
				double radius;
				// Fixed groups and empty groups keep their size-based radius instead of a computed
				// one.
				if (hierarchy.IsGroupNode(child) && !hierarchy.GetChildren(child).Empty && info.Kind != KindFixedGroup)
				{
					radius = ComputeGroupRadius(hierarchy, child);
					info.GroupRadius = radius;
					info.Radius = radius;
				}
				else
				{
					radius = this.nodeInfos[child.Index].Radius;
				}
				// Each child adds 3r²; with two leaf children of radius 15 and length 80 the sum
				// is 1350.
				sum += radius * radius * 3d;
			}

			// Continuing the example: 1350 / 3 = 450, √450 ≈ 21.2, plus 72 gives 93.2, squared ≈
			// 8689; √(8689 · 2) · 0.5 + 80 ≈ 146 is the group radius.
			double average = sum / (children.Count + 1);
			average = Square(System.Math.Sqrt(average) + this.preferredEdgeLength * 0.9);
			return System.Math.Sqrt(average * children.Count) * 0.5 + this.preferredEdgeLength;
		}

		/// <summary>
		/// Removes the helper edges, restores hidden edges and recalculates the group bounds.
		/// </summary>
		private void RestoreGroups()
		{
			// The Contains check skips helper edges no longer in the graph.
			if (this.addedEdges != null)
			{
				for (int i = 0; i < this.addedEdges.Count; i++)
				{
					Edge edge = (Edge) this.addedEdges.Get(i);
					if (this.graph.Contains(edge))
						this.graph.RemoveEdge(edge);
				}
			}

			if (this.hiddenEdges != null)
			{
				for (int i = 0; i < this.hiddenEdges.Count; i++)
				{
					Edge edge = (Edge) this.hiddenEdges.Get(i);
					this.graph.UnhideEdge(edge);
					IEdgeLayout edgeLayout = this.graph.GetEdgeLayout(edge);
					// Edges without bends need no shifting and are only unhidden.
					if (edgeLayout.PointCount() <= 0)
						continue;

					// move the bends along with the fixed group
					Node groupNode = this.nodeInfos[edge.Source.Index].Parent.Vertex;
					// The group is found through the source's Parent, set to the fixed group in
					// PrepareGroups; its displacement is the new location minus the one recorded
					// before the run.
					Point2D newLocation = this.graph.GetLocation(groupNode);
					Point2D oldLocation = (Point2D) this.fixedGroupLocations.Get(groupNode);
					double dx = newLocation.X - oldLocation.X;
					double dy = newLocation.Y - oldLocation.Y;
					for (int j = 0; j < edgeLayout.PointCount(); j++)
					{
						Point2D point = edgeLayout.GetPoint(j);
						edgeLayout.SetPoint(j, point.X + dx, point.Y + dy);
					}
				}
			}

			// Recomputes the group bounds around their laid-out content; LeafGroupBoundsCalculator
			// keeps empty groups at their current boxes.
			new GroupBoundsAdjustmentStage((ILayouter) null, new LeafGroupBoundsCalculator()).ApplyLayout(this.graph);
			this.addedEdges = null;
			this.fixedAncestorIndices = null;
			this.edgeTypes = null;
			if (this.groupHierarchy != null)
			{
				this.groupHierarchy.Dispose();
				this.groupHierarchy = null;
			}
			this.hiddenEdges = null;
		}

		/// <summary>
		/// Creates the node data and the list of nodes that are moved.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="layers">The distances from the selected nodes or null.</param>
		/// <returns>true if there are nodes to move.</returns>
		private bool InitializeNodes(LayoutGraph graph, int[] layers)
		{
			// An empty graph yields false, so callers skip the loop and write nothing.
			if (graph == null || graph.N < 1)
				return false;

			this.graph = graph;
			this.stamp = 1;
			this.timer = new ElapsedTimer();
			this.nodeCount = graph.NodeCount;
			this.preferredEdgeLengthSquared = Square(this.preferredEdgeLength);
			this.nodeInfos = new NodeInfo[this.nodeCount];
			// Fewer nodes mean rarer clock checks: 10 nodes give an interval of 10001.
			this.checkInterval = 1 + 100000 / this.nodeCount;
			// gravityFactor defaults to 0, which makes gravity 0 and disables AddGravity until the
			// factor is set.
			this.gravity = this.gravityFactor / (this.preferredEdgeLength * 6d);
			// With exponents 1 and length 80, attraction magnitude is d²/6400 and repulsion
			// magnitude 6400/d², which balance exactly at distance 80.
			this.attractionFactor = System.Math.Pow(this.preferredEdgeLength, -(attraction + 1));
			this.repulsionFactor = System.Math.Pow(this.preferredEdgeLength, repulsion + 1);
			this.temperatureSum = 0d;
			this.temperatureSquareSum = 0d;
			this.positionSum = new Impulse();
			this.maximumTemperature = System.Math.Max(TemperatureFactor * this.preferredEdgeLength, 10d);
			// A fixed seed makes the random placement, jitter and node order repeat between runs.
			if (ActivateDeterministicMode)
				this.random = new YRandom(666L);
			else
				this.random = new YRandom();

			double temperature;
			// Default values give 0.65 · 80 = 52; with AsIs placement the nodes already have
			// positions and start cooler at 39.
			if (this.initialPlacement != InitialPlacement.AsIs)
				temperature = System.Math.Max(MinimumTemperature, System.Math.Min(this.initialTemperature * this.preferredEdgeLength, this.maximumTemperature));
			else
				temperature = System.Math.Max(MinimumTemperature, System.Math.Min(this.initialTemperature * this.preferredEdgeLength * 0.75, this.maximumTemperature));

			IDataMapReader selection = graph.GetDataProvider(SphereOfActionNodesDpKey);
			// Partial scopes need the selection provider; it is read again in later steps without
			// a null check.
			if (this.scope != SelectionScope.All && selection == null)
				throw new System.InvalidOperationException("No DataProvider that specifies which nodes are to be laid out.");

			if (layers == null && this.scope == SelectionScope.OnlySelection)
			{
				layers = new int[this.nodeCount];
				INodeMap layerMap = Maps.CreateIndexNodeMap(layers);
				Bfs.GetLayers(graph, selection, layerMap);
			}

			int remaining = this.nodeCount;
			int selectedCount = 0;
			switch (this.scope)
			{
				// Counts selected nodes plus unselected ones within BFS distance 0 to 4, skipping
				// fixed-group content, and resets the paths of edges touching any counted node; no
				// selected node means nothing to do.
				case SelectionScope.OnlySelection:
				{
					bool[] touched = new bool[graph.N];
					remaining = 0;
					for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
					{
						Node node = nodes.Node;
						if (this.fixedAncestorIndices != null && this.fixedAncestorIndices[node.Index] >= 0)
							continue;
						if (selection.GetBool(node))
						{
							selectedCount++;
							touched[node.Index] = true;
						}
						if (selection.GetBool(node) || (layers[node.Index] < 5 && layers[node.Index] >= 0))
						{
							remaining++;
							touched[node.Index] = true;
						}
					}
					if (selectedCount < 1)
						return false;
					for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.Ok; edges.Next())
					{
						Edge edge = edges.Edge;
						if (touched[edge.Source.Index] || touched[edge.Target.Index])
							EdgePathHelper.ResetPath(graph, edge);
					}
					break;
				}
				// All nodes move except the content of fixed groups, so each node with a fixed
				// ancestor reduces the count.
				case SelectionScope.All:
					EdgePathHelper.ResetPaths(graph);
					if (this.fixedAncestorIndices != null)
					{
						for (int i = 0; i < this.fixedAncestorIndices.Length; i++)
						{
							if (this.fixedAncestorIndices[i] >= 0)
								remaining--;
						}
					}
					break;
				// Only selected nodes outside fixed groups move; edges touching a selected node
				// lose their paths.
				case SelectionScope.MainlySelection:
					remaining = 0;
					for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.Ok; edges.Next())
					{
						Edge edge = edges.Edge;
						if (selection.GetBool(edge.Source) || selection.GetBool(edge.Target))
							EdgePathHelper.ResetPath(graph, edge);
					}
					for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
					{
						Node node = nodes.Node;
						if (!selection.GetBool(node))
							continue;
						if (this.fixedAncestorIndices == null || this.fixedAncestorIndices[node.Index] < 0)
							remaining++;
					}
					break;
			}

			this.workNodes = new NodeInfo[remaining];
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				bool inFixedGroup = this.fixedAncestorIndices != null && this.fixedAncestorIndices[node.Index] >= 0;
				NodeInfo info;
				switch (this.scope)
				{
					case SelectionScope.MainlySelection:
						if (!selection.GetBool(node))
						{
							// Unselected nodes in MainlySelection start at temperature 0 and are
							// not added to workNodes, so they stay in place but still exert
							// forces.
							info = new NodeInfo(node, 0d, false, this.preferredEdgeLength, this.nodeCount, this.random, graph, this.initialPlacement);
						}
						else
						{
							info = new NodeInfo(node, temperature, true, this.preferredEdgeLength, this.nodeCount, this.random, graph, this.initialPlacement);
							if (inFixedGroup)
								info.StepLength = 0d;
							else
								this.workNodes[--remaining] = info;
						}
						break;
					case SelectionScope.OnlySelection:
						if (selection.GetBool(node))
						{
							info = new NodeInfo(node, temperature, true, this.preferredEdgeLength, this.nodeCount, this.random, graph, this.initialPlacement);
							if (inFixedGroup)
								info.StepLength = 0d;
							else
								this.workNodes[--remaining] = info;
						}
						else
						{
							// The starting temperature falls with distance from the selection: at
							// BFS layer 1 a node starts at 52 / 3 ≈ 17.3, at layer 3 at 10.4.
							info = new NodeInfo(node, temperature / (layers[node.Index] + 2), false, this.preferredEdgeLength, this.nodeCount, this.random, graph, this.initialPlacement);
							info.Depth = layers[node.Index];
							// Nodes at layer 5 or more, unreached nodes (negative layer) and
							// fixed-group content keep step length 0 and do not move.
							if (inFixedGroup || layers[node.Index] >= 5 || layers[node.Index] < 0)
								info.StepLength = 0d;
							else
								this.workNodes[--remaining] = info;
						}
						break;
					default:
						info = new NodeInfo(node, temperature, true, this.preferredEdgeLength, this.nodeCount, this.random, graph, this.initialPlacement);
						if (inFixedGroup)
						{
							info.StepLength = 0d;
							// Content of a fixed group stays in the plane, since its coordinates
							// are offsets from the group.
							info.PositionZ = 0d;
						}
						else
						{
							this.workNodes[--remaining] = info;
						}
						break;
				}
				this.nodeInfos[node.Index] = info;
			}

			// Initial running sums over the moving nodes; from here on ApplyImpulse and MoveNode
			// keep them current.
			for (int i = 0; i < this.workNodes.Length; i++)
			{
				NodeInfo info = this.workNodes[i];
				this.temperatureSum += info.StepLength;
				this.temperatureSquareSum += Square(info.StepLength);
				this.positionSum.X += info.PositionX;
				this.positionSum.Y += info.PositionY;
				this.positionSum.Z += info.PositionZ;
			}

			if (remaining > 0)
				throw new System.Exception("Unexpected number of nodes allocated!");

			// Per-edge factors are needed whenever lengths differ by edge; OnlySelection always
			// uses them because edges between unselected nodes take their current length. They are
			// computed after nodeInfos is filled, since GetPreferredLength reads node radii.
			if (graph.GetDataProvider(PreferredEdgeLengthDpKey) != null || this.scope == SelectionScope.OnlySelection)
			{
				this.useEdgeFactors = true;
				this.edgeAttractionFactors = new double[graph.E];
				this.edgeRepulsionFactors = new double[graph.E];
				for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.Ok; edges.Next())
				{
					Edge edge = edges.Edge;
					double length = GetPreferredLength(edge);
					this.edgeAttractionFactors[edge.Index] = System.Math.Pow(length, -(attraction + 1));
					this.edgeRepulsionFactors[edge.Index] = System.Math.Pow(length, repulsion + 1);
				}
			}
			else
			{
				this.useEdgeFactors = false;
			}

			// Partial scopes move selected nodes next to their neighbors before the loop starts.
			if (this.scope != SelectionScope.All)
				InitializeSelectionPositions();

			// True only if at least one node can move.
			return this.workNodes.Length > 0;
		}

		/// <summary>
		/// Places nodes of the sphere of action at the average position of their neighbors.
		/// </summary>
		private void InitializeSelectionPositions()
		{
			// Marks hold one of two sentinel objects: queued means waiting in the queue, finished
			// means its position was already replaced.
			PointPath queue = new PointPath();
			INodeMap marks = this.graph.CreateNodeMap();
			object queued = new object();
			object finished = new object();
			IDataMapReader selection = this.graph.GetDataProvider(SphereOfActionNodesDpKey);
			// Seeds the queue with selected nodes that have a selected neighbor; selected nodes
			// without one keep their initial positions.
			for (INodeCursor nodes = this.graph.GetNodeCursor(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				if (!selection.GetBool(node))
					continue;
				for (INodeCursor neighbors = node.GetNeighbors(); neighbors.Ok; neighbors.Next())
				{
					Node neighbor = neighbors.Node;
					if (selection.GetBool(neighbor) && marks.Get(neighbor) == null)
					{
						marks.Set(neighbor, queued);
						queue.AddLast(neighbor);
					}
				}
			}

			// Breadth-first over connected selected nodes; each popped node adds its unmarked
			// selected neighbors to the queue.
			while (!queue.Empty)
			{
				Node node = (Node) queue.Pop();
				int count = 0;
				int sumX = 0;
				int sumY = 0;
				for (INodeCursor neighbors = node.GetNeighbors(); neighbors.Ok; neighbors.Next())
				{
					Node neighbor = neighbors.Node;
					if (marks.Get(neighbor) == null && selection.GetBool(neighbor))
					{
						marks.Set(neighbor, queued);
						queue.AddLast(neighbor);
					}
					// Sums are kept in int, truncating at each step: neighbors at x = 10.7 and
					// 21.4 give (int)10.7 = 10, then (int)31.4 = 31, and 31 / 2 = 15.
					if (selection.GetBool(neighbor) || marks.Get(neighbor) == finished)
					{
						sumX = (int) (sumX + this.nodeInfos[neighbor.Index].PositionX);
						sumY = (int) (sumY + this.nodeInfos[neighbor.Index].PositionY);
						count++;
					}
				}
				// A node with no counted neighbor keeps its position.
				if (count > 0)
				{
					this.nodeInfos[node.Index].PositionX = sumX / count;
					this.nodeInfos[node.Index].PositionY = sumY / count;
				}
				marks.Set(node, finished);
			}

			this.graph.DisposeNodeMap(marks);
		}

		/// <summary>
		/// Picks a random node that has not been picked in the current round.
		/// </summary>
		private NodeInfo NextNode(int iteration)
		{
			// Each round of count calls draws every work node once: last runs count-1, count-2, …
			// 0, a random index up to last is chosen and swapped to position last, so picked nodes
			// leave the candidate range. With 4 nodes, calls 0 to 3 pick from 4, 3, 2, 1
			// candidates, and call 4 starts a new round.
			int count = this.workNodes.Length;
			int last = count - iteration % count - 1;
			int pick = this.random.NextInt(last + 1);
			NodeInfo info = this.workNodes[pick];
			this.workNodes[pick] = this.workNodes[last];
			this.workNodes[last] = info;
			return info;
		}

		/// <summary>
		/// Adds the forces between the fixed group and the nodes connected to its content.
		/// </summary>
		private void AddFixedGroupForces(NodeInfo info, ref double forceX, ref double forceY, ref double forceZ)
		{
			// Each edge between the fixed group's content and the outside pulls the group; the
			// inner endpoint's absolute position is group position plus its offset, and a
			// fixed-group outer endpoint is offset the same way.
			for (CellCursor cell = this.groupHierarchy.GetEdgesGoingIn(info.Vertex).FirstCell; cell != null; cell = cell.Next())
			{
				Edge edge = (Edge) cell.Info;
				NodeInfo outer = this.nodeInfos[edge.Source.Index];
				NodeInfo inner = this.nodeInfos[edge.Target.Index];
				inner.Stamp = this.stamp;
				double dx, dy, dz;
				// Inner endpoints are stamped with the group's stamp so the repulsion pass for
				// that content skips them.
				if (outer.Parent != null && outer.Parent.Kind == KindFixedGroup)
				{
					dx = outer.Parent.PositionX + outer.PositionX - (info.PositionX + inner.PositionX);
					dy = outer.Parent.PositionY + outer.PositionY - (info.PositionY + inner.PositionY);
					dz = outer.Parent.PositionZ + outer.PositionZ - (info.PositionZ + inner.PositionZ);
				}
				else
				{
					dx = outer.PositionX - (info.PositionX + inner.PositionX);
					dy = outer.PositionY - (info.PositionY + inner.PositionY);
					dz = outer.PositionZ - (info.PositionZ + inner.PositionZ);
				}
				double squaredDistance = dx * dx + dy * dy + dz * dz;
				double factor;
				if (!this.obeyNodeSize)
				{
					factor = this.interGroupAttraction * System.Math.Pow(squaredDistance, this.interGroupExponent * 0.5);
				}
				else
				{
					double distance = System.Math.Sqrt(squaredDistance);
					// With node sizes, overlapping borders give no pull; otherwise the magnitude
					// is interGroupAttraction · gap^(exponent+1), the division by distance turning
					// dx into a unit direction.
					double gap = distance - (outer.Radius + inner.Radius);
					if (gap <= 0d)
						continue;
					factor = this.interGroupAttraction * System.Math.Pow(gap, this.interGroupExponent + 1) / distance;
				}
				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}

			for (CellCursor cell = this.groupHierarchy.GetEdgesGoingOut(info.Vertex).FirstCell; cell != null; cell = cell.Next())
			{
				Edge edge = (Edge) cell.Info;
				NodeInfo outer = this.nodeInfos[edge.Target.Index];
				NodeInfo inner = this.nodeInfos[edge.Source.Index];
				inner.Stamp = this.stamp;
				double dx, dy, dz;
				if (outer.Parent != null && outer.Parent.Kind == KindFixedGroup)
				{
					dx = outer.Parent.PositionX + outer.PositionX - (info.PositionX + inner.PositionX);
					dy = outer.Parent.PositionY + outer.PositionY - (info.PositionY + inner.PositionY);
					dz = outer.Parent.PositionZ + outer.PositionZ - (info.PositionZ + inner.PositionZ);
				}
				else
				{
					dx = outer.PositionX - (info.PositionX + inner.PositionX);
					dy = outer.PositionY - (info.PositionY + inner.PositionY);
					dz = outer.PositionZ - (info.PositionZ + inner.PositionZ);
				}
				double squaredDistance = dx * dx + dy * dy + dz * dz;
				double factor;
				if (!this.obeyNodeSize)
				{
					factor = this.interGroupAttraction * System.Math.Pow(squaredDistance, this.interGroupExponent * 0.5);
				}
				else
				{
					double distance = System.Math.Sqrt(squaredDistance);
					double gap = distance - (outer.Radius + inner.Radius);
					if (gap <= 0d)
						continue;
					factor = this.interGroupAttraction * System.Math.Pow(gap, this.interGroupExponent + 1) / distance;
				}
				forceX += dx * factor;
				forceY += dy * factor;
				forceZ += dz * factor;
			}
		}

		/// <summary>
		/// Calculates the spring force of an edge using the per-edge factors.
		/// </summary>
		private double GetSpringForce(int edgeIndex, double distance)
		{
			// Attraction grows with distance^(attraction+1) scaled by the edge's factor; with
			// exponent 1 and edge length 100 it is d²/10000.
			double force;
			switch (attraction)
			{
				case 0:
					force = distance * this.edgeAttractionFactors[edgeIndex];
					break;
				case 1:
					force = distance * distance * this.edgeAttractionFactors[edgeIndex];
					break;
				case 2:
					force = distance * distance * distance * this.edgeAttractionFactors[edgeIndex];
					break;
				default:
					force = System.Math.Pow(distance, attraction + 1) * this.edgeAttractionFactors[edgeIndex];
					break;
			}
			// The net force is zero at the edge's preferred length: for length 100 and exponents
			// 1, d = 50 gives 0.25 − 4 = −3.75, pushing the ends apart.
			return force - GetEdgeRepulsion(edgeIndex, distance);
		}

		/// <summary>
		/// Calculates the repulsive part of the spring force of an edge.
		/// </summary>
		private double GetEdgeRepulsion(int edgeIndex, double distance)
		{
			// Returns edgeRepulsionFactor / distance^(repulsion+1); callers pass the border gap
			// when node sizes are obeyed.
			switch (repulsion)
			{
				case 0:
					return this.edgeRepulsionFactors[edgeIndex] / distance;
				case 1:
					return this.edgeRepulsionFactors[edgeIndex] / (distance * distance);
				case 2:
					return this.edgeRepulsionFactors[edgeIndex] / (distance * distance * distance);
				default:
					return this.edgeRepulsionFactors[edgeIndex] / System.Math.Pow(distance, repulsion + 1);
			}
		}

		/// <summary>
		/// Adds the edge forces using the per-edge preferred lengths.
		/// </summary>
		private void AddEdgeForces(NodeInfo info, Impulse impulse)
		{
			double forceX = 0d;
			double forceY = 0d;
			double forceZ = 0d;
			// A fresh stamp per visit: every neighbor reached below receives it, and
			// AddNodeRepulsion then skips stamped nodes, so linked nodes feel only the spring
			// force.
			this.stamp++;
			info.Stamp = this.stamp;
			double compaction;
			// Compaction grows with the cube of how far the group's content reaches relative to
			// its target radius: MaxDistance 146 against GroupRadius 146 gives factor 1 times
			// groupCompactionFactor.
			if (info.Children != null && info.GroupRadius > 0d)
				compaction = System.Math.Pow(info.MaxDistance / info.GroupRadius, 3d) * this.groupCompactionFactor;
			else
				compaction = 0d;
			// Without groups every edge is treated as an ordinary spring.
			bool noEdgeTypes = this.edgeTypes == null;

			if (info.Kind == KindFixedGroup)
				AddFixedGroupForces(info, ref forceX, ref forceY, ref forceZ);

			for (Edge edge = info.Vertex.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				NodeInfo other = this.nodeInfos[edge.Source.Index];
				other.Stamp = this.stamp;
				NodeInfo otherParent = other.Parent;
				double dx, dy, dz;
				if (otherParent != null && otherParent.Kind == KindFixedGroup)
				{
					dx = otherParent.PositionX + other.PositionX - info.PositionX;
					dy = otherParent.PositionY + other.PositionY - info.PositionY;
					dz = otherParent.PositionZ + other.PositionZ - info.PositionZ;
				}
				else
				{
					dx = other.PositionX - info.PositionX;
					dy = other.PositionY - info.PositionY;
					dz = other.PositionZ - info.PositionZ;
				}
				double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
				// Coincident nodes are skipped because the force is divided by distance below.
				if (distance == 0d)
					continue;
				double gap;
				// With node sizes the spring works on the border gap, clamped to 1e-6 so
				// overlapping nodes do not divide by zero or flip the sign.
				if (!this.obeyNodeSize)
					gap = distance;
				else
					gap = System.Math.Max(1e-06, distance - (info.Radius + other.Radius));

				double force;
				if (noEdgeTypes || this.edgeTypes[edge.Index] == EdgeTypeNormal)
				{
					force = GetSpringForce(edge.Index, gap);
				}
				else
				{
					// In this loop the node is the edge's target, so for a ToParent edge it is the
					// parent group and its own compaction pulls the child inward.
					switch (this.edgeTypes[edge.Index])
					{
						case EdgeTypeToParent:
							force = compaction * System.Math.Pow(distance, this.groupCompactionExponent + 1);
							break;
						// Helper edges to higher ancestors add no force but have already stamped
						// the ancestor, which removes it from the repulsion pass.
						case EdgeTypeToAncestor:
							continue;
						case EdgeTypeInterGroup:
							force = this.interGroupAttraction * System.Math.Pow(distance, this.interGroupExponent + 1) - GetEdgeRepulsion(edge.Index, gap);
							break;
						default:
							force = 0d;
							break;
					}
				}
				// Dividing by distance turns dx, dy, dz into a unit direction; a positive force
				// pulls towards the other node.
				force /= distance;
				forceX += dx * force;
				forceY += dy * force;
				forceZ += dz * force;
			}

			for (Edge edge = info.Vertex.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				NodeInfo other = this.nodeInfos[edge.Target.Index];
				other.Stamp = this.stamp;
				NodeInfo otherParent = other.Parent;
				double dx, dy, dz;
				if (otherParent != null && otherParent.Kind == KindFixedGroup)
				{
					dx = otherParent.PositionX + other.PositionX - info.PositionX;
					dy = otherParent.PositionY + other.PositionY - info.PositionY;
					dz = otherParent.PositionZ + other.PositionZ - info.PositionZ;
				}
				else
				{
					dx = other.PositionX - info.PositionX;
					dy = other.PositionY - info.PositionY;
					dz = other.PositionZ - info.PositionZ;
				}
				double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
				if (distance == 0d)
					continue;
				double gap;
				if (!this.obeyNodeSize)
					gap = distance;
				else
					gap = System.Math.Max(1e-06, distance - (info.Radius + other.Radius));

				double force;
				if (noEdgeTypes || this.edgeTypes[edge.Index] == EdgeTypeNormal)
				{
					force = GetSpringForce(edge.Index, gap);
				}
				else
				{
					switch (this.edgeTypes[edge.Index])
					{
						case EdgeTypeToParent:
							// Here the node is the child, so the compaction ratio of the parent
							// group at the other end is used.
							force = System.Math.Pow(other.MaxDistance / other.GroupRadius, 3d) * this.groupCompactionFactor * System.Math.Pow(distance, this.groupCompactionExponent + 1);
							break;
						case EdgeTypeInterGroup:
							force = this.interGroupAttraction * System.Math.Pow(distance, this.interGroupExponent + 1) - GetEdgeRepulsion(edge.Index, gap);
							break;
						case EdgeTypeToAncestor:
							continue;
						default:
							force = 0d;
							break;
					}
				}
				force /= distance;
				forceX += dx * force;
				forceY += dy * force;
				forceZ += dz * force;
			}

			impulse.X += forceX;
			impulse.Y += forceY;
			impulse.Z += forceZ;
		}

		/// <summary>
		/// Adds the node repulsion for the per-edge mode, also for the content of a fixed group.
		/// </summary>
		private void AddNodeRepulsion(NodeInfo info, Impulse impulse)
		{
			// The content of a fixed group does not move on its own, so its repulsion is collected
			// into the group's impulse here.
			if (info != null && info.Kind == KindFixedGroup)
			{
				for (CellCursor cell = info.Children.FirstCell; cell != null; cell = cell.Next())
				{
					NodeInfo child = this.nodeInfos[((Node) cell.Info).Index];
					double savedX = child.PositionX;
					double savedY = child.PositionY;
					double savedZ = child.PositionZ;
					// Each descendant is moved temporarily to its absolute position and given the
					// group's stamp, so it skips the same neighbors as the group, and is reset
					// right after.
					child.PositionX += info.PositionX;
					child.PositionY += info.PositionY;
					child.PositionZ += info.PositionZ;
					child.Stamp = info.Stamp;
					AddNodeRepulsionCore(child, impulse);
					child.PositionX = savedX;
					child.PositionY = savedY;
					child.PositionZ = savedZ;
				}
			}
			AddNodeRepulsionCore(info, impulse);
		}

		private void AddNodeRepulsionCore(NodeInfo info, Impulse impulse)
		{
			double forceX = 0d;
			double forceY = 0d;
			double forceZ = 0d;
			// Runs over all nodes, also unmoved ones; the node itself carries the current stamp
			// and is skipped that way.
			for (int i = this.nodeCount - 1; i >= 0; i--)
			{
				NodeInfo other = this.nodeInfos[i];
				if (other.Stamp == info.Stamp)
					continue;
				NodeInfo otherParent = other.Parent;
				double dx, dy, dz;
				if (otherParent != null && otherParent.Kind == KindFixedGroup)
				{
					// Content of the visited fixed group, or of the fixed group that contains the
					// visited node, exerts no repulsion on it.
					if (otherParent == info || otherParent == info.Parent)
						continue;
					// dx points from the other node to this one, so a positive force pushes them
					// apart.
					dx = info.PositionX - (otherParent.PositionX + other.PositionX);
					dy = info.PositionY - (otherParent.PositionY + other.PositionY);
					dz = info.PositionZ - (otherParent.PositionZ + other.PositionZ);
				}
				else
				{
					dx = info.PositionX - other.PositionX;
					dy = info.PositionY - other.PositionY;
					dz = info.PositionZ - other.PositionZ;
				}
				double squaredDistance = dx * dx + dy * dy + dz * dz;
				if (squaredDistance == 0d)
					continue;
				double distance = System.Math.Sqrt(squaredDistance);
				double gap;
				if (!this.obeyNodeSize)
					gap = distance;
				else
					gap = System.Math.Max(1e-06, distance - (info.Radius + other.Radius));
				// The division by distance normalizes dx, leaving magnitude repulsionFactor /
				// gap^(repulsion+1): with exponent 1, length 80 and gap 40 that is 6400 / 1600 =
				// 4.
				double force;
				switch (repulsion)
				{
					case 0:
						force = this.repulsionFactor / (gap * distance);
						break;
					case 1:
						force = this.repulsionFactor / (gap * gap * distance);
						break;
					case 2:
						force = this.repulsionFactor / (gap * gap * gap * distance);
						break;
					default:
						force = this.repulsionFactor / (System.Math.Pow(gap, repulsion + 1) * distance);
						break;
				}
				forceX += dx * force;
				forceY += dy * force;
				forceZ += dz * force;
			}
			impulse.X += forceX;
			impulse.Y += forceY;
			impulse.Z += forceZ;
		}

		/// <summary>
		/// Calculates the attraction factor when node sizes are ignored.
		/// </summary>
		private double GetPlainAttraction(int exponent, double squaredDistance)
		{
			// Returns a factor that is later multiplied by dx, so the magnitude is
			// attractionFactor · d^(exponent+1); exponent 1 with length 80 and d = 160 gives 160²
			// / 6400 = 4.
			switch (exponent)
			{
				case 0:
					return this.attractionFactor;
				case 1:
					return this.attractionFactor * System.Math.Sqrt(squaredDistance);
				case 2:
					return this.attractionFactor * squaredDistance;
				default:
					return this.attractionFactor * System.Math.Pow(squaredDistance, exponent * 0.5);
			}
		}

		/// <summary>
		/// Calculates the attraction factor from the gap between the node borders.
		/// </summary>
		private double GetAttraction(int exponent, double gap, double distance)
		{
			// Same as the plain form, but works on the border gap; dividing by distance keeps dx
			// as the direction.
			switch (exponent)
			{
				case 0:
					return gap * this.attractionFactor / distance;
				case 1:
					return gap * gap * this.attractionFactor / distance;
				case 2:
					return gap * gap * gap * this.attractionFactor / distance;
				default:
					return this.attractionFactor * System.Math.Pow(gap, exponent + 1) / distance;
			}
		}

		/// <summary>
		/// Adds the edge attraction using the global preferred edge length.
		/// </summary>
		private void AddAttraction(int exponent, NodeInfo info, Impulse impulse)
		{
			double forceX = 0d;
			double forceY = 0d;
			double forceZ = 0d;
			this.stamp++;
			info.Stamp = this.stamp;
			double compaction;
			// Only real groups compact their children; with MaxDistance equal to GroupRadius the
			// factor is just groupCompactionFactor.
			if (info.Kind != KindGroup)
				compaction = 0d;
			else
				compaction = System.Math.Pow(info.MaxDistance / info.GroupRadius, 3d) * this.groupCompactionFactor;
			// Only helper edges stamp the other node here, so without groups no node is stamped
			// and AddRepulsionCore does not check stamps.
			bool hasEdgeTypes = this.edgeTypes != null;

			if (info.Kind == KindFixedGroup)
				AddFixedGroupForces(info, ref forceX, ref forceY, ref forceZ);

			for (Edge edge = info.Vertex.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				int edgeIndex = edge.Index;
				NodeInfo other = this.nodeInfos[edge.Source.Index];
				NodeInfo otherParent = other.Parent;
				double dx, dy, dz;
				if (otherParent == null || otherParent.Kind != KindFixedGroup)
				{
					dx = other.PositionX - info.PositionX;
					dy = other.PositionY - info.PositionY;
					dz = other.PositionZ - info.PositionZ;
				}
				else
				{
					dx = otherParent.PositionX + other.PositionX - info.PositionX;
					dy = otherParent.PositionY + other.PositionY - info.PositionY;
					dz = otherParent.PositionZ + other.PositionZ - info.PositionZ;
				}
				double squaredDistance = dx * dx + dy * dy + dz * dz;
				double force;
				// Ordinary edges with overlapping nodes exert no attraction, leaving only
				// repulsion to separate them.
				if (!hasEdgeTypes || this.edgeTypes[edgeIndex] == EdgeTypeNormal)
				{
					if (!this.obeyNodeSize)
					{
						force = GetPlainAttraction(exponent, squaredDistance);
					}
					else
					{
						double distance = System.Math.Sqrt(squaredDistance);
						double gap = distance - (other.Radius + info.Radius);
						if (gap <= 0d)
							continue;
						force = GetAttraction(exponent, gap, distance);
					}
				}
				else
				{
					switch (this.edgeTypes[edgeIndex])
					{
						// The parent group is stamped so it does not also repel the node it is
						// pulling inward.
						case EdgeTypeToParent:
							other.Stamp = this.stamp;
							force = compaction * System.Math.Pow(squaredDistance, this.groupCompactionExponent * 0.5);
							break;
						case EdgeTypeInterGroup:
							if (!this.obeyNodeSize)
							{
								force = this.interGroupAttraction * System.Math.Pow(squaredDistance, this.interGroupExponent * 0.5);
							}
							else
							{
								double distance = System.Math.Sqrt(squaredDistance);
								double gap = distance - (other.Radius + info.Radius);
								if (!(gap > 0d))
									continue;
								force = this.interGroupAttraction * System.Math.Pow(gap, this.interGroupExponent + 1) / distance;
							}
							break;
						// Higher ancestors are stamped and skipped, so a node neither attracts nor
						// is repelled by groups further out.
						case EdgeTypeToAncestor:
							other.Stamp = this.stamp;
							continue;
						default:
							continue;
					}
				}
				forceX += dx * force;
				forceY += dy * force;
				forceZ += dz * force;
			}

			for (Edge edge = info.Vertex.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				int edgeIndex = edge.Index;
				NodeInfo other = this.nodeInfos[edge.Target.Index];
				NodeInfo otherParent = other.Parent;
				double dx, dy, dz;
				if (otherParent == null || otherParent.Kind != KindFixedGroup)
				{
					dx = other.PositionX - info.PositionX;
					dy = other.PositionY - info.PositionY;
					dz = other.PositionZ - info.PositionZ;
				}
				else
				{
					dx = otherParent.PositionX + other.PositionX - info.PositionX;
					dy = otherParent.PositionY + other.PositionY - info.PositionY;
					dz = otherParent.PositionZ + other.PositionZ - info.PositionZ;
				}
				double squaredDistance = dx * dx + dy * dy + dz * dz;
				double force;
				if (!hasEdgeTypes || this.edgeTypes[edgeIndex] == EdgeTypeNormal)
				{
					if (!this.obeyNodeSize)
					{
						force = GetPlainAttraction(exponent, squaredDistance);
					}
					else
					{
						double distance = System.Math.Sqrt(squaredDistance);
						double gap = distance - (other.Radius + info.Radius);
						if (gap <= 0d)
							continue;
						force = GetAttraction(exponent, gap, distance);
					}
				}
				else
				{
					switch (this.edgeTypes[edgeIndex])
					{
						case EdgeTypeToParent:
							other.Stamp = this.stamp;
							force = System.Math.Pow(other.MaxDistance / other.GroupRadius, 3d) * this.groupCompactionFactor * System.Math.Pow(squaredDistance, this.groupCompactionExponent * 0.5);
							break;
						case EdgeTypeToAncestor:
							other.Stamp = this.stamp;
							continue;
						case EdgeTypeInterGroup:
							if (!this.obeyNodeSize)
							{
								force = this.interGroupAttraction * System.Math.Pow(squaredDistance, this.interGroupExponent * 0.5);
							}
							else
							{
								double distance = System.Math.Sqrt(squaredDistance);
								double gap = distance - (other.Radius + info.Radius);
								if (!(gap > 0d))
									continue;
								force = this.interGroupAttraction * System.Math.Pow(gap, this.interGroupExponent + 1) / distance;
							}
							break;
						default:
							continue;
					}
				}
				forceX += dx * force;
				forceY += dy * force;
				forceZ += dz * force;
			}

			impulse.X += forceX;
			impulse.Y += forceY;
			impulse.Z += forceZ;
		}

		/// <summary>
		/// Adds the node repulsion using the global preferred edge length, also for the content of a fixed group.
		/// </summary>
		private void AddRepulsion(int exponent, NodeInfo info, Impulse impulse)
		{
			// Collects repulsion on the content of a fixed group into the group's impulse, like
			// AddNodeRepulsion.
			if (info != null && info.Kind == KindFixedGroup)
			{
				for (CellCursor cell = info.Children.FirstCell; cell != null; cell = cell.Next())
				{
					NodeInfo child = this.nodeInfos[((Node) cell.Info).Index];
					double savedX = child.PositionX;
					double savedY = child.PositionY;
					double savedZ = child.PositionZ;
					child.PositionX += info.PositionX;
					child.PositionY += info.PositionY;
					child.PositionZ += info.PositionZ;
					child.Stamp = info.Stamp;
					AddRepulsionCore(exponent, child, impulse);
					child.PositionX = savedX;
					child.PositionY = savedY;
					child.PositionZ = savedZ;
				}
			}
			AddRepulsionCore(exponent, info, impulse);
		}

		private void AddRepulsionCore(int exponent, NodeInfo info, Impulse impulse)
		{
			double forceX = 0d;
			double forceY = 0d;
			double forceZ = 0d;
			bool hasEdgeTypes = this.edgeTypes != null;
			for (int i = this.nodeCount - 1; i >= 0; i--)
			{
				NodeInfo other = this.nodeInfos[i];
				// Stamps are only set in grouped graphs; without them a node still skips itself
				// because its own distance is 0.
				if (hasEdgeTypes && other.Stamp == info.Stamp)
					continue;
				NodeInfo otherParent = other.Parent;
				double dx, dy, dz;
				if (otherParent != null && otherParent.Kind == KindFixedGroup)
				{
					if (otherParent == info || otherParent == info.Parent)
						continue;
					dx = info.PositionX - (otherParent.PositionX + other.PositionX);
					dy = info.PositionY - (otherParent.PositionY + other.PositionY);
					dz = info.PositionZ - (otherParent.PositionZ + other.PositionZ);
				}
				else
				{
					dx = info.PositionX - other.PositionX;
					dy = info.PositionY - other.PositionY;
					dz = info.PositionZ - other.PositionZ;
				}
				double squaredDistance = dx * dx + dy * dy + dz * dz;
				if (squaredDistance == 0d)
					continue;
				double force;
				// Without node sizes the magnitude is repulsionFactor / d^(exponent+1): exponent 1
				// divides by d³ and dx supplies one more d.
				if (!this.obeyNodeSize)
				{
					switch (exponent)
					{
						case 0:
							force = this.repulsionFactor / squaredDistance;
							break;
						case 1:
							force = this.repulsionFactor / (squaredDistance * System.Math.Sqrt(squaredDistance));
							break;
						case 2:
							force = this.repulsionFactor / (squaredDistance * squaredDistance);
							break;
						default:
							force = this.repulsionFactor / System.Math.Pow(squaredDistance, (exponent + 2) * 0.5);
							break;
					}
				}
				else
				{
					double distance = System.Math.Sqrt(squaredDistance);
					double gap = distance - (info.Radius + other.Radius);
					// Overlapping borders get a very large push, repulsionFactor / 1e-8, so with
					// length 80 and exponent 1 the magnitude is 6.4e11 until the nodes separate.
					if (gap <= 0d)
					{
						force = this.repulsionFactor / (1e-08 * distance);
					}
					else
					{
						switch (exponent)
						{
							case 0:
								force = this.repulsionFactor / (gap * distance);
								break;
							case 1:
								force = this.repulsionFactor / (gap * gap * distance);
								break;
							case 2:
								force = this.repulsionFactor / (gap * gap * gap * distance);
								break;
							default:
								force = this.repulsionFactor / (System.Math.Pow(gap, exponent + 1) * distance);
								break;
						}
					}
				}
				forceX += dx * force;
				forceY += dy * force;
				forceZ += dz * force;
			}
			impulse.X += forceX;
			impulse.Y += forceY;
			impulse.Z += forceZ;
		}

		/// <summary>
		/// Pulls the node back into the drawing plane.
		/// </summary>
		private void AddPlanarForce(NodeInfo info, Impulse impulse)
		{
			// Pulls Z towards the average Z of the work nodes, scaled by n / Σ step²: 100 nodes at
			// step 52 give 100 / 270400 ≈ 0.00037, but at step 1 the factor becomes 1, flattening
			// the layout as it cools.
			double offset = this.positionSum.Z / this.workNodes.Length - info.PositionZ;
			impulse.Z += offset * this.workNodes.Length / this.temperatureSquareSum;
		}

		/// <summary>
		/// Pulls the node towards the barycenter.
		/// </summary>
		private void AddGravity(NodeInfo info, Impulse impulse)
		{
			// Pulls towards the barycenter of the moving nodes in proportion to the distance; zero
			// gravity skips the work.
			if (this.gravity != 0d)
			{
				double dx = this.positionSum.X / this.workNodes.Length - info.PositionX;
				double dy = this.positionSum.Y / this.workNodes.Length - info.PositionY;
				double dz = this.positionSum.Z / this.workNodes.Length - info.PositionZ;
				impulse.X += dx * this.gravity;
				impulse.Y += dy * this.gravity;
				impulse.Z += dz * this.gravity;
			}
		}

		/// <summary>
		/// Starts the impulse with a small random value.
		/// </summary>
		private void InitializeImpulse(NodeInfo info, Impulse impulse)
		{
			// Random start of about ±Epsilon · (step + 2), e.g. ±0.0054 at step 52; it lets nodes
			// placed at the same point, as with AtOrigin placement, separate, since coincident
			// pairs exert no force.
			double range = Epsilon * (info.StepLength + 2d);
			if (range > 0d)
			{
				impulse.X = this.random.NextDouble(-range, range);
				impulse.Y = this.random.NextDouble(-range, range);
				impulse.Z = this.random.NextDouble(-range, range);
			}
		}

		/// <summary>
		/// Lets the radius of a group approach its current extent.
		/// </summary>
		private void AdjustRadius(NodeInfo info)
		{
			// Only groups have a GroupRadius; other nodes keep their size-based radius.
			if (info.GroupRadius == 0d)
				return;

			// The radius follows the group's current extent but never exceeds its computed target.
			double target = System.Math.Min(info.MaxDistance, info.GroupRadius);
			if (!(target > 0d))
				return;

			int growRate = 10;
			int shrinkRate = 4;
			// Within ±10 of the target nothing changes; below it the radius moves a tenth of the
			// way, above it a quarter: radius 100 with target 146 becomes 104.6.
			if (info.Radius < target - 10d)
			{
				info.Radius = ((growRate - 1) * info.Radius + target) / growRate;
				return;
			}
			if (info.Radius > target + 10d)
				info.Radius = ((shrinkRate - 1) * info.Radius + target) / shrinkRate;
		}

		/// <summary>
		/// Updates the extent of the group containing the node.
		/// </summary>
		private void UpdateGroupDistance(NodeInfo info)
		{
			NodeInfo parent = info.Parent;
			if (parent == null || parent.Kind != KindGroup)
				return;

			// The extent is at least preferredEdgeLength + 1, otherwise the farthest child's
			// center distance plus its radius: a child 120 away with radius 15 gives 135.
			double maxDistance = this.preferredEdgeLength + 1d;
			for (CellCursor cell = parent.Children.FirstCell; cell != null; cell = cell.Next())
			{
				NodeInfo child = this.nodeInfos[((Node) cell.Info).Index];
				double dx = parent.PositionX - child.PositionX;
				double dy = parent.PositionY - child.PositionY;
				double dz = parent.PositionZ - child.PositionZ;
				double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz) + child.Radius;
				if (distance > maxDistance)
					maxDistance = distance;
			}
			parent.MaxDistance = maxDistance;
		}

		/// <summary>
		/// Adjusts the temperature of the node according to the new impulse.
		/// </summary>
		/// <param name="vInfo">The node info.</param>
		/// <param name="impulse">The impulse.</param>
		/// <param name="length">The length of the impulse.</param>
		internal virtual void ApplyImpulse(NodeInfo vInfo, Impulse impulse, double length)
		{
			// A zero impulse leaves the step length and sums unchanged.
			if (length != 0d)
			{
				// NodeInfo starts with Length Epsilon, so the first visit passes this check; it
				// compares against the zero initial displacement, which gives cosine 0.
				if (vInfo.Length == 0d)
					return;

				// Cosine between the new impulse and the node's last move: 1 means the same
				// direction, −1 an oscillation.
				double cosine = (impulse.X * vInfo.DisplacementX + impulse.Y * vInfo.DisplacementY + impulse.Z * vInfo.DisplacementZ) / (length * vInfo.Length);
				this.temperatureSquareSum -= vInfo.StepLength * vInfo.StepLength;
				this.temperatureSum -= vInfo.StepLength;
				// Damping holds the previous cosine; when both agree in sign the step changes by
				// 0.45 · cosine, otherwise by 0.15 · cosine. Step 52 with two moves in the same
				// direction grows to 52.45.
				if (vInfo.Damping * cosine > 0d)
					vInfo.StepLength += cosine * 0.45;
				else
					vInfo.StepLength += cosine * 0.15;

				// Clamped to [MinimumTemperature, maximumTemperature], e.g. [0.1, 1600] for length
				// 80.
				if (vInfo.StepLength > this.maximumTemperature)
					vInfo.StepLength = this.maximumTemperature;
				else if (vInfo.StepLength < MinimumTemperature)
					vInfo.StepLength = MinimumTemperature;

				// Unselected neighborhood nodes cool faster the farther they are from the
				// selection: at depth 2 the step is multiplied by 1 − 0.198 = 0.802.
				if (this.scope == SelectionScope.OnlySelection && !vInfo.IsLeaf)
					vInfo.StepLength *= 1d - 0.066 * (vInfo.Depth + 1);

				// The sums are updated from the old and new step lengths rather than recomputed
				// over all nodes.
				this.temperatureSum += vInfo.StepLength;
				this.temperatureSquareSum += vInfo.StepLength * vInfo.StepLength;
				vInfo.Damping = cosine;
			}
		}

		/// <summary>
		/// Moves the node along the impulse.
		/// </summary>
		/// <param name="vInfo">The node info.</param>
		/// <param name="impulse">The impulse.</param>
		/// <param name="length">The length of the impulse.</param>
		internal virtual void MoveNode(NodeInfo vInfo, Impulse impulse, double length)
		{
			if (length > 0d)
			{
				// The impulse only sets the direction; the node always moves exactly StepLength,
				// e.g. impulse (3, 4, 0) at step 10 moves by (6, 8, 0).
				double scale = vInfo.StepLength / length;
				double moveX = impulse.X * scale;
				vInfo.PositionX += moveX;
				this.positionSum.X += moveX;
				double moveY = impulse.Y * scale;
				vInfo.PositionY += moveY;
				this.positionSum.Y += moveY;
				double moveZ = impulse.Z * scale;
				vInfo.PositionZ += moveZ;
				this.positionSum.Z += moveZ;
				// The unscaled impulse is kept for ApplyImpulse's next comparison of directions.
				vInfo.Length = length;
				vInfo.DisplacementX = impulse.X;
				vInfo.DisplacementY = impulse.Y;
				vInfo.DisplacementZ = impulse.Z;
			}
		}

		/// <summary>
		/// Cleans up the cache.
		/// </summary>
		public virtual void Dispose()
		{
			// Clears references to the graph and per-node arrays held after a layout.
			this.graph = null;
			this.nodeInfos = null;
			this.workNodes = null;
			this.edgeRepulsionFactors = null;
			this.edgeAttractionFactors = null;
		}

		/// <summary>
		/// Writes the calculated positions back to the graph.
		/// </summary>
		private void WriteBackPositions()
		{
			// Content of fixed groups holds offsets; adding the group's position makes them
			// absolute before writing.
			if (this.groupHierarchy != null)
			{
				for (CellCursor cell = this.groupHierarchy.GetDescendants(this.groupHierarchy.Root).FirstCell; cell != null; cell = cell.Next())
				{
					NodeInfo info = this.nodeInfos[((Node) cell.Info).Index];
					NodeInfo parent = info.Parent;
					if (parent != null && parent.Kind == KindFixedGroup)
					{
						info.PositionX += parent.PositionX;
						info.PositionY += parent.PositionY;
						info.PositionZ += parent.PositionZ;
					}
				}
			}

			// Every node gets its computed center, also nodes that never moved; Z is dropped.
			for (int i = this.nodeInfos.Length - 1; i >= 0; i--)
			{
				NodeInfo info = this.nodeInfos[i];
				this.graph.SetCenter(info.Vertex, info.PositionX, info.PositionY);
			}
		}

		/// <summary>
		/// Used for the iteration cap with the work node count.
		/// </summary>
		private static int Square(int value)
		{
			return value * value;
		}

		private static double Square(double value)
		{
			return value * value;
		}

		/// <summary>
		/// Returns the preferred length of the given edge.
		/// </summary>
		private double GetPreferredLength(Edge edge)
		{
			// A positive value from the provider overrides the global length; zero or negative
			// values keep it.
			double length = this.preferredEdgeLength;
			IDataMapReader lengths = this.graph.GetDataProvider(PreferredEdgeLengthDpKey);
			if (lengths != null && lengths.GetInt(edge) > 0)
				length = lengths.GetInt(edge);

			// In OnlySelection, an edge with neither end selected keeps about its current length:
			// ends 200 apart give 200 · 0.95 + 1 = 191, and with node radii 15 and 15 subtracted
			// 161, never below 1.
			if (this.scope == SelectionScope.OnlySelection)
			{
				// edges between fixed nodes keep their current length
				IDataMapReader selection = this.graph.GetDataProvider(SphereOfActionNodesDpKey);
				if (!selection.GetBool(edge.Source) && !selection.GetBool(edge.Target))
				{
					double dx = this.graph.GetCenterX(edge.Source) - this.graph.GetCenterX(edge.Target);
					double dy = this.graph.GetCenterY(edge.Source) - this.graph.GetCenterY(edge.Target);
					length = System.Math.Sqrt(dx * dx + dy * dy) * 0.95 + 1d;
					if (this.obeyNodeSize)
					{
						length -= this.nodeInfos[edge.Source.Index].Radius + this.nodeInfos[edge.Target.Index].Radius;
						length = System.Math.Max(1d, length);
					}
				}
			}
			return length;
		}

		/// <summary>
		/// This data provider key is used to register the node subset that defines
		/// the sphere of action for this layout algorithm.
		/// </summary>
		/// <remarks>
		/// A mapping between <see cref="Node"/> instances and boolean values is expected.
		/// </remarks>
		public static readonly object SphereOfActionNodesDpKey = "SPHERE_OF_ACTION_NODES";

		/// <summary>
		/// This data provider key marks group nodes whose content keeps its relative layout.
		/// </summary>
		public static readonly object FixedGroupNodesDpKey = "y.layout.organic.OrganicLayouter.FIXED_GROUP_NODES_DPKEY";

		/// <summary>
		/// This data provider key can be used to set per-edge preferred edge lengths.
		/// </summary>
		/// <remarks>
		/// A mapping between <see cref="Edge"/> instances and integer values is expected.
		/// Positive values override the setting of the <see cref="PreferredEdgeLength"/> property.
		/// </remarks>
		public static readonly object PreferredEdgeLengthDpKey = "OrganicLayouter.EDGE_LENGTH_DATA";

		/// <summary>
		/// A force vector.
		/// </summary>
		internal sealed class Impulse
		{
			/// <summary>
			/// Force or position components; DoLayout reuses one instance for all nodes, and
			/// positionSum holds running totals in the same shape.
			/// </summary>
			public double X;
			public double Y;
			public double Z;

			public Impulse()
			{
			}
		}

		/// <summary>
		/// Applies the configured group node policy around the core layouter.
		/// </summary>
		private sealed class GroupingLayouterStage : AbstractCoreLayouter
		{
			/// <summary>
			/// The owning layouter, read for its group node policy and bounds calculator.
			/// </summary>
			private readonly OrganicLayouter3 layouter;

			internal GroupingLayouterStage(OrganicLayouter3 layouter)
			{
				this.layouter = layouter;
			}

			/// <summary>
			/// Delegates to the core layouter when one is set; otherwise any graph is accepted.
			/// </summary>
			public override bool AcceptsGraph(LayoutGraph graph)
			{
				if (graph != null && CoreLayouter != null)
					return CoreLayouter.AcceptsGraph(graph);
				return true;
			}

			public override void ApplyLayout(LayoutGraph layoutGraph)
			{
				if (CoreLayouter == null)
					return;

				// Graphs without groups bypass the policy.
				if (!GroupHierarchy.IsGrouped(layoutGraph))
				{
					CoreLayouter.ApplyLayout(layoutGraph);
					return;
				}

				switch (this.layouter.GroupNodePolicy)
				{
					// Group nodes are hidden from the core layouter; empty groups are handled by
					// an EmptyGroupBoundsCalculator around the configured calculator.
					case NodeMobility.Ignore:
					{
						GroupNodeHider hider = new GroupNodeHider(CoreLayouter);
						hider.GroupBoundsCalculator = new SmartOrganicLayouter.EmptyGroupBoundsCalculator(this.layouter.GroupBoundsCalculator);
						hider.ApplyLayout(layoutGraph);
						return;
					}
					case NodeMobility.Fixed:
					{
						INodeMap fixedMap = null;
						// If no fixed groups are given, every top-level group node is marked fixed
						// in a temporary map; nested groups are covered because PrepareGroups
						// keeps the outermost fixed ancestor.
						if (layoutGraph.GetDataProvider(FixedGroupNodesDpKey) == null)
						{
							fixedMap = layoutGraph.CreateNodeMap();
							layoutGraph.AddDataProvider(FixedGroupNodesDpKey, fixedMap);
							GroupHierarchy hierarchy = new GroupHierarchy(layoutGraph);
							for (CellCursor cell = hierarchy.GetChildren(hierarchy.Root).FirstCell; cell != null; cell = cell.Next())
							{
								Node node = (Node) cell.Info;
								fixedMap.SetBool(node, hierarchy.IsGroupNode(node));
							}
							hierarchy.Dispose();
						}
						try
						{
							CoreLayouter.ApplyLayout(layoutGraph);
						}
						finally
						{
							// Only a map created here is removed and disposed; a provider supplied
							// by the caller stays in place.
							if (fixedMap != null)
							{
								layoutGraph.RemoveDataProvider(FixedGroupNodesDpKey);
								layoutGraph.DisposeNodeMap(fixedMap);
							}
						}
						return;
					}
					// The Normal policy runs the core layouter on the graph as it is.
					default:
						CoreLayouter.ApplyLayout(layoutGraph);
						return;
				}
			}
		}

		/// <summary>
		/// Keeps the bounds of empty group nodes.
		/// </summary>
		private sealed class LeafGroupBoundsCalculator : InsetsGroupBoundsCalculator
		{
			public LeafGroupBoundsCalculator()
			{
			}

			public override zaldaNia.jalsaTro.Util.Geom.Rectangle2D CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
			{
				// Groups with children get bounds around them from the base calculator; empty
				// groups return their current box.
				if (!children.Empty)
					return base.CalculateBounds(graph, groupNode, children);

				INodeLayout layout = graph.GetNodeLayout(groupNode);
				return new zaldaNia.jalsaTro.Util.Geom.Rectangle2D.Double(layout.X, layout.Y, layout.Width, layout.Height);
			}
		}

		/// <summary>
		/// This inner class stores the data of a node needed for the computations.
		/// </summary>
		internal class NodeInfo
		{
			/// <summary>
			/// The graph node this entry belongs to; positions below are indexed through its Index.
			/// </summary>
			public readonly Node Vertex;
			public double DisplacementX;
			public double DisplacementY;
			public double DisplacementZ;
			/// <summary>
			/// Length of the last impulse; it starts at Epsilon so the first ApplyImpulse call is
			/// not skipped.
			/// </summary>
			public double Length;
			/// <summary>
			/// Last stamp received; equal to the visited node's stamp means the repulsion loops
			/// skip this node.
			/// </summary>
			public int Stamp;
			/// <summary>
			/// Current temperature: how far the node moves per visit. Zero means it never moves.
			/// </summary>
			public double StepLength;
			/// <summary>
			/// Coordinates of the node center, or offsets from the group center for the content of
			/// a fixed group.
			/// </summary>
			public double PositionX;
			public double PositionY;
			public double PositionZ;
			/// <summary>
			/// Size-based radius, replaced for non-fixed groups by ComputeGroupRadius and then
			/// adjusted by AdjustRadius.
			/// </summary>
			public double Radius;
			/// <summary>
			/// Cosine of the previous impulse with the move before it; starts at 1.
			/// </summary>
			public double Damping;
			/// <summary>
			/// False for nodes that are only in the selection's neighborhood or unselected in
			/// MainlySelection; such nodes cool faster and get no jitter or gravity in
			/// OnlySelection.
			/// </summary>
			public readonly bool IsLeaf;
			/// <summary>
			/// BFS distance from the selection, used in ApplyImpulse to scale cooling.
			/// </summary>
			public int Depth;
			public sbyte Kind;
			public NodeInfo Parent;
			/// <summary>
			/// Current extent of a group's content, updated by UpdateGroupDistance; starts at the
			/// preferred edge length.
			/// </summary>
			public double MaxDistance;
			/// <summary>
			/// Target radius for a group from ComputeGroupRadius; stays 0 for all other nodes.
			/// </summary>
			public double GroupRadius;
			/// <summary>
			/// Direct children for ordinary groups, all descendants for fixed groups, null for
			/// other nodes.
			/// </summary>
			public PointPath Children;

			/// <summary>
			/// Creates a NodeInfo instance.
			/// </summary>
			/// <param name="node">The node.</param>
			/// <param name="stepLength">The initial temperature.</param>
			/// <param name="isLeaf">Whether the node is moved freely.</param>
			/// <param name="preferredEdgeLength">The preferred edge length.</param>
			/// <param name="nodeCount">The number of nodes.</param>
			/// <param name="random">The random generator.</param>
			/// <param name="graph">The graph.</param>
			/// <param name="placement">The initial placement.</param>
			internal NodeInfo(Node node, double stepLength, bool isLeaf, double preferredEdgeLength, int nodeCount, YRandom random, LayoutGraph graph, InitialPlacement placement)
			{
				this.Vertex = node;
				this.Length = Epsilon;
				this.IsLeaf = isLeaf;
				this.StepLength = stepLength;
				this.Damping = 1d;
				// Averages width and height: a 30 × 30 node has radius 15.
				this.Radius = (graph.GetWidth(node) + graph.GetHeight(node)) / 4d;
				this.MaxDistance = preferredEdgeLength;
				switch (placement)
				{
					// All nodes start at the origin and are separated by the random jitter in
					// InitializeImpulse.
					case InitialPlacement.AtOrigin:
						this.PositionX = this.PositionY = this.PositionZ = 0d;
						return;
					case InitialPlacement.Random:
						// Random start in a cube of half-width 0.45 · length · √n: 100 nodes at
						// length 80 give ±360.
						double range = 0.45 * preferredEdgeLength * System.Math.Sqrt(nodeCount);
						this.PositionX = random.NextDouble(-range, range);
						this.PositionY = random.NextDouble(-range, range);
						this.PositionZ = random.NextDouble(-range, range);
						return;
					default:
						// Keeps the current center; moving nodes get a Z offset of up to ±0.3 ·
						// length (±24 for 80) so they can pass each other before being flattened.
						this.PositionX = graph.GetCenter(node).X;
						this.PositionY = graph.GetCenter(node).Y;
						if (this.IsLeaf)
							this.PositionZ = random.NextDouble(-preferredEdgeLength * 0.3, preferredEdgeLength * 0.3);
						else
							this.PositionZ = 0d;
						return;
				}
			}
		}
	}
}
