/*
 * Computes a force-directed placement in which every node is a NodeData particle with a 3D
 * position and a step length (its temperature). LayoutCore first calls PrepareGroups or Prepare to
 * build vInfos, indexed by node, and the movable subset vInfosSorted. It then repeatedly picks a
 * random movable particle and sums jitter, gravity, a Z pull, edge forces and all-pairs repulsion
 * into one impulse. ApplyImpulse adapts the step length and AccumulateImpulse moves the particle.
 * For grouped graphs, temporary edges to group ancestors (classified in classArray) and rigid
 * fixed groups are undone by Epilog and RestoreGraph, while GroupingLayouterWrapper runs first as
 * a leading stage.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>Force directed layout: connected nodes attract each other while all nodes repel each other.</summary>
	public class OrganicLayouter : MultiStageLayouter
	{
		internal const int MaxSwitchLevel = 5;

		private const double MAX_INITIAL_DISPLACMENT_RATIO = 20d;

		private const double CENTER_NODE_ATTRACTION = 0.1;

		private const double impulseLengthMaxFactor = 0.0001;

		private const sbyte ATTRACTION_FILTER_TYPE_DEFAULT = 0;

		private const sbyte ATTRACTION_FILTER_TYPE_LIN_X = 1;

		private const sbyte ATTRACTION_FILTER_TYPE_QUADRATIC = 2;

		private const sbyte ATTRACTION_FILTER_TYPE_CUBIC = 3;

		private const sbyte REPULSION_FILTER_TYPE_DEFAULT = 0;

		private const sbyte REPULSION_FILTER_TYPE_INVERSE_SQUARE = 1;

		private const sbyte REPULSION_FILTER_TYPE_INVERSE = 3;

		/// <summary>
		/// 0 lays out every node, 1 lays out nodes marked by SphereOfActionNodesDpKey plus unmarked
		/// nodes up to BFS layer 4 with reduced temperature, and 2 lays out only marked nodes.
		/// </summary>
		private sbyte selectionMode;
		/// <summary>
		/// Final temperature: the main loop stops once temperatureSum drops to time0² times the
		/// movable count, so with time0 = 1 and 100 particles it stops when the steps sum to 100 or
		/// less.
		/// </summary>
		private double time0;
		private double squaredEdgeLength;
		/// <summary>
		/// Sum of displacementLength over vInfosSorted, built in Prepare and kept current by
		/// ApplyImpulse; it is the loop's convergence measure.
		/// </summary>
		private double temperatureSum;
		/// <summary>
		/// Sum of squared displacementLength over vInfosSorted; AddTreeOptimizationForces divides
		/// by it, so the Z pull grows as particles cool.
		/// </summary>
		private double temperatureSquareSum;
		/// <summary>
		/// Running sum of the positions of the movable particles, seeded in Prepare and updated by
		/// each move in AccumulateImpulse; dividing by vInfosSorted.Length gives their barycenter.
		/// </summary>
		private Displacement maxImpulse;
		/// <summary>
		/// Upper clamp for a particle's step length, set in Prepare to max(20 × desiredEdgeLength,
		/// 10).
		/// </summary>
		private double maxTemperature;
		/// <summary>
		/// Incremented once per attraction pass; neighbors stamped with the current value are
		/// skipped by the following repulsion pass.
		/// </summary>
		private int stamp;
		private LayoutGraph G;
		/// <summary>
		/// One entry per node, indexed by Node.Index, including particles that never move; these
		/// still attract and repel the others.
		/// </summary>
		private NodeData[] vInfos;
		private int vCount;
		/// <summary>
		/// The movable particles only; NextParticle permutes this array in place, so its order
		/// carries no meaning.
		/// </summary>
		private NodeData[] vInfosSorted;
		/// <summary>
		/// Seeded with a constant in deterministic mode so repeated runs on the same graph make the
		/// same choices.
		/// </summary>
		private ExtendedRandom rnd;
		private double gravity;
		/// <summary>
		/// gravity / (6 × desiredEdgeLength), set in Prepare; zero turns AddStressForce off.
		/// </summary>
		private double gravityStrength;
		/// <summary>
		/// Started in Prepare; its elapsed time is compared against the time budget every
		/// iterationsForProjection steps.
		/// </summary>
		private ChangeTracker timer;
		/// <summary>
		/// desiredEdgeLength^-(attractionPolicy+1); with 80 and policy 1 this is 1/6400.
		/// </summary>
		private double attractionFactor;
		/// <summary>
		/// desiredEdgeLength^(repulsionPolicy+1); with 80 and policy 1 this is 6400, so repulsion
		/// equals attraction at a distance of 80.
		/// </summary>
		private double repulsionFactor;
		/// <summary>
		/// Per-edge version of attractionFactor built from ComputeEdgeLength; it is filled only
		/// when useEdgeLengths is true.
		/// </summary>
		private double[] attractionLengths;
		private double[] repulsionLengths;
		private bool activateTreeBeautifier;
		private bool deterministic;
		private GroupHierarchy groupHelper;
		/// <summary>
		/// Temporary edges from each node to every non-root group ancestor; they must be removed
		/// again by RestoreGraph or by the failure path in PrepareGroups.
		/// </summary>
		private IList workEdges;
		/// <summary>
		/// Edges whose two ends share the same topmost fixed group; they are hidden during layout
		/// and unhidden with shifted bends in RestoreGraph.
		/// </summary>
		private IList hiddenEdges;
		/// <summary>
		/// Location of every fixed group before layout, keyed by group node, used to translate the
		/// bends of hidden edges by the group's move.
		/// </summary>
		private DataMap groupLocations;
		/// <summary>
		/// Edge class by edge index: 0 ordinary edge inside one group, 1 temporary edge to the
		/// direct parent, 2 temporary edge to a higher ancestor, and 3 ordinary edge between
		/// different groups; null for ungrouped graphs.
		/// </summary>
		private sbyte[] classArray;
		private double groupAttractionFactor;
		private double compactnessFactor;
		private IGroupBoundsCalculator groupBoundsCalculator;
		/// <summary>
		/// For each node index, the index of the topmost fixed group containing it, or -1; nodes
		/// with a value of 0 or more never enter vInfosSorted.
		/// </summary>
		private int[] fixedGroupAncestors;
		private sbyte groupNodePolicy;
		/// <summary>
		/// Initial placement read by the NodeData constructor: 1 puts every particle at the origin,
		/// 0 scatters them randomly and other values start from the current centers.
		/// </summary>
		private sbyte fromSketchMode = 1;
		/// <summary>
		/// Scaled by desiredEdgeLength in Prepare; the default 0.65 with edge length 80 gives a
		/// starting step of 52.
		/// </summary>
		private double initialTemp = 0.65;
		private double desiredEdgeLength = 80d;
		/// <summary>
		/// Multiplies the squared particle count in the step limit computed by LayoutCore.
		/// </summary>
		private double iteration = 3d;
		private bool useNodeSizes = true;
		private bool useEdgeLengths = true;
		private long time = 30000L;
		private sbyte attractionPolicy = 1;
		private sbyte repulsionPolicy = 1;
		/// <summary>
		/// Number of steps between time checks; Prepare resets it to 1 + 100000 / node count.
		/// </summary>
		private int iterationsForProjection = 1000;
		private int groupAttractionExponent = 1;
		private int groupMode = 1;
		private int compactnessExponent = 1;
		private double groupNodeCompactness = 0.2;

		/// <summary>Creates a new instance of OrganicLayouter </summary>
		public OrganicLayouter()
		{
			// Final temperature defaults to 1.0.
			time0 = Math.Max(0.1, 1.0);
			groupBoundsCalculator = new MinimumNodeSizeBoundsCalculator();
			// Runs before the core so group node handling is decided by GroupNodePolicy before
			// PerformLayout reaches LayoutCore.
			AddLeadingStage(new GroupingLayouterWrapper(this));
			GroupingEnabled = false;
			((SelfLoopLayouter) SelfLoopStage).Style = CornerStyle.Rounded;
		}

		/// <summary>Gets or sets the policy for the repulsion force. The value must lie within [0,2].</summary>
		public virtual int Repulsion
		{
			get
			{
				return repulsionPolicy;
			}
			set
			{
				// Policy p makes edge attraction grow with distance^(p+1) and pair repulsion fall
				// with distance^(p+1); see EdgeAttraction and AddRepulsiveForcesAlt.
				if (value > 2 || value < 0)
					throw new ArgumentException("Repulsion must lie within [0,2]");
				repulsionPolicy = (sbyte) value;
			}
		}

		/// <summary>Gets or sets the policy for the attraction force. The value must lie within [0,2].</summary>
		public virtual int Attraction
		{
			get
			{
				return attractionPolicy;
			}
			set
			{
				if (value > 2 || value < 0)
					throw new ArgumentException("Attraction must lie within [0,2]");
				attractionPolicy = (sbyte) value;
			}
		}

		/// <summary>Gets or sets the calculator used for the bounds of group nodes.</summary>
		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return groupBoundsCalculator;
			}
			set
			{
				this.groupBoundsCalculator = value;
			}
		}

		/// <summary>Gets or sets the desired compactness of group nodes.</summary>
		/// <exception cref="ArgumentException">ArgumentException is thrown for a value not in [0,1] </exception>
		public virtual double GroupNodeCompactness
		{
			get
			{
				return groupNodeCompactness;
			}
			set
			{
				if (!(value >= 0d && value <= 1d))
				{
					throw new ArgumentException(value + " not in [0,1]");
				}
				this.groupNodeCompactness = value;
			}
		}

		/// <summary>Gets or sets how group nodes are handled.</summary>
		public virtual PlacementMode GroupNodePolicy
		{
			get
			{
				return (PlacementMode) groupNodePolicy;
			}
			set
			{
				// Only three values pass; GroupingLayouterWrapper acts on the numeric value,
				// marking top-level groups fixed for 1, using GroupingLayouter for 2 and passing
				// through otherwise.
				if (value == PlacementMode.Fixed || (sbyte) value == 0 || value == PlacementMode.Ignore)
				{
					this.groupNodePolicy = (sbyte) value;
				}
				else
					throw new ArgumentException(Convert.ToString((sbyte) value));
			}
		}

		/// <summary>Gets or sets the initial temperature.</summary>
		public virtual double InitialTemperature
		{
			get
			{
				return initialTemp;
			}
			set
			{
				this.initialTemp = value;
			}
		}

		/// <summary>Gets or sets the final temperature.</summary>
		public virtual double FinalTemperature
		{
			get
			{
				return time0;
			}
			set
			{
				this.time0 = value;
			}
		}

		/// <summary>Gets or sets whether the layout is calculated deterministically.</summary>
		public virtual bool ActivateDeterministicMode
		{
			get
			{
				return deterministic;
			}
			set
			{
				this.deterministic = value;
			}
		}

		/// <summary>Gets or sets whether tree-like parts of the graph are beautified.</summary>
		public virtual bool ActivateTreeBeautifier
		{
			get
			{
				return activateTreeBeautifier;
			}
			set
			{
				this.activateTreeBeautifier = value;
			}
		}

		/// <summary>Gets or sets the force attracting the nodes to the barycenter of the graph.</summary>
		public virtual double GravityFactor
		{
			get
			{
				return gravity;
			}
			set
			{
				this.gravity = value;
			}
		}

		/// <summary>Gets or sets which nodes are laid out. Any other mode than the default one switches the initial placement to <see cref="InitialPlacement.AsIs"/>.</summary>
		public virtual SelectionMode ComponentMode
		{
			get
			{
				return (SelectionMode) selectionMode;
			}
			set
			{
				selectionMode = (sbyte) value;
				// A nonzero mode overwrites the initial placement with AsIs, so a later
				// SubgraphPlacement assignment wins over this one.
				if (selectionMode != 0)
				{
					SubgraphPlacement = InitialPlacement.AsIs;
				}
			}
		}

		/// <summary>Gets or sets how the nodes are placed initially.</summary>
		public virtual InitialPlacement SubgraphPlacement
		{
			get
			{
				return (InitialPlacement) fromSketchMode;
			}
			set
			{
				this.fromSketchMode = (sbyte) value;
			}
		}

		/// <summary>Gets or sets the maximum amount of time in milliseconds to be spent on the layout calculation.</summary>
		public virtual long MaximumDuration
		{
			get
			{
				return time;
			}
			set
			{
				this.time = value;
			}
		}

		/// <summary>Gets or sets the factor that determines the number of iterations.</summary>
		public virtual double IterationFactor
		{
			get
			{
				return iteration;
			}
			set
			{
				this.iteration = value;
			}
		}

		/// <summary>Gets or sets the preferred edge length.</summary>
		public virtual int PreferredEdgeLength
		{
			get
			{
				// The length is stored as a double and rounded on read.
				return (int)Math.Round(desiredEdgeLength);
			}
			set
			{
				this.desiredEdgeLength = value;
			}
		}

		/// <summary>Gets or sets whether the node sizes are to be obeyed.</summary>
		public virtual bool ObeyNodeSize
		{
			get
			{
				return useNodeSizes;
			}
			set
			{
				this.useNodeSizes = value;
			}
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			// Every graph is accepted; an empty graph makes Prepare return false and LayoutCore
			// then does nothing.
			return true;
		}

		/// <summary>
		/// Prepares the particles, runs the annealing loop until it cools, runs out of steps or
		/// runs out of time, then always writes positions back and undoes the graph changes through
		/// the nested finally blocks.
		/// </summary>
		public override void LayoutCore(LayoutGraph graph)
		{
			if (graph == null) return;
			this.G = graph;

			// Grouped graphs take PrepareGroups, which itself calls Prepare with BFS layers, while
			// ungrouped graphs may be wrapped by the tree beautifier.
			bool grouped = GroupHierarchy.HasGroupingData(graph);
			TreeBeautifier beautifier = null;
			if (grouped)
			{
				if (!PrepareGroups(graph))
				{
					return;
				}
			}
			else
			{
				beautifier = new TreeBeautifier(graph);
				if (ActivateTreeBeautifier)
				{
					beautifier.Prepare();
				}
				if (!Prepare(graph, null))
				{
					return;
				}
			}

			try
			{
				Displacement impulse = new Displacement();
				long stepsCounter = 0L;
				// Step limit is iteration × n² + 20n with a floor of 10000; for 50 particles and
				// factor 3 this is 7500 + 1000 = 8500, which is raised to 10000.
				long layoutSteps = (long)Math.Round(iteration * Square(vInfosSorted.Length) + 20 * vInfosSorted.Length);
				layoutSteps = Math.Max(layoutSteps, 10000L);
				// The loop runs while the summed step lengths exceed time0² per particle.
				double minTemperatureSum = time0 * time0 * vInfosSorted.Length;
				int count = iterationsForProjection;
				try
				{
					try
					{
						while (temperatureSum > minTemperatureSum && stepsCounter < layoutSteps)
						{
							// Masking the counter keeps the int handed to NextParticle
							// non-negative.
							NodeData vInfo = NextParticle((int) (stepsCounter & int.MaxValue));
							// The clock is read only once every iterationsForProjection + 1 steps;
							// exceeding the time budget pushes the counter to the limit, which
							// ends the loop after this step.
							if (count-- == 0)
							{
								if (timer.GetElapsedTime() > time)
								{
									stepsCounter = layoutSteps;
								}
								AlgorithmException.ThrowIfDebug();
								count = iterationsForProjection;
							}

							// In mode 1 only particles created with isFixed true get jitter,
							// gravity and the Z pull; the others start from a zero impulse.
							// NormalizeParticleMass overwrites all three components, so nothing
							// from the previous particle carries over.
							if (selectionMode != 1 || vInfo.isFixed)
							{
								NormalizeParticleMass(vInfo, impulse);
								AddStressForce(vInfo, impulse);
								AddTreeOptimizationForces(vInfo, impulse);
							}
							else
							{
								impulse.X = impulse.Y = impulse.Z = 0d;
							}

							// Per-edge lengths switch to the variant that also repels along edges;
							// otherwise edge attraction and global repulsion use the policy-based
							// formulas.
							if (useEdgeLengths)
							{
								AddEdgeForces(vInfo, impulse);
								AddRepulsiveForcesSimilar(vInfo, impulse);
							}
							else
							{
								AddAttractiveForces(attractionPolicy, vInfo, impulse);
								AddRepulsiveForces(repulsionPolicy, vInfo, impulse);
							}

							// Only the direction of the impulse moves the particle; its length
							// feeds the cosine test and becomes the particle's mass.
							double length = Math.Sqrt(impulse.X * impulse.X + impulse.Y * impulse.Y + impulse.Z * impulse.Z);
							ApplyImpulse(vInfo, impulse, length);
							AccumulateImpulse(vInfo, impulse, length);
							// After a move, the parent group's measured radius and this particle's
							// own radius are updated so group forces see current sizes.
							if (grouped)
							{
								UpdateGroupRadius(vInfo);
								AdjustSphereOfAction(vInfo);
							}
							stepsCounter++;
						}
					}
					catch (AlgorithmException)
					{
					}
				}
				finally
				{
					// Runs even after an AlgorithmException or a timeout, so nodes always receive
					// the latest positions.
					Epilog();
				}
			}
			finally
			{
				if (grouped)
				{
					RestoreGraph();
				}
				else if (ActivateTreeBeautifier)
				{
					beautifier.Finish();
				}
			}
		}

		/// <summary>
		/// Builds group bookkeeping, adds temporary ancestor edges, hides edges inside fixed
		/// groups, classifies edges, derives group force factors, calls Prepare and then sets
		/// nodeKind, parent links and fixed-group offsets. On failure it removes everything it
		/// added and returns false.
		/// </summary>
		private bool PrepareGroups(LayoutGraph graph)
		{
			G = graph;
			if (graph == null) return false;

			groupHelper = new GroupHierarchy(graph);
			workEdges = new ObjectList(500);
			IDataAccessor fixedGroups = graph.GetDataProvider(FixedGroupNodesDpKey);
			int[] layers = null;
			// Layers are computed before the temporary edges exist, so group membership does not
			// shorten BFS distances.
			if (selectionMode == 1)
			{
				layers = new int[graph.N];
				INodeMap layerMap = MapFactory.CreateIndexNodeMap(layers);
				Bfs.ComputeLayers(graph, graph.GetDataProvider(SphereOfActionNodesDpKey), layerMap);
			}

			fixedGroupAncestors = new int[graph.N];
			Node root = groupHelper.Root;
			if (fixedGroups != null)
			{
				groupLocations = new HashMapping();
			}

			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				fixedGroupAncestors[node.Index] = -1;
				Node parent = groupHelper.GetParent(node);
				// Nodes directly under the root have no ancestors to connect to and are in no
				// fixed group.
				if (parent != root)
				{
					bool insideFixedGroup = false;
					if (fixedGroups != null)
					{
						// Climbs until the first fixed ancestor is found, if any.
						while (parent != root)
						{
							if (fixedGroups.GetBool(parent))
							{
								insideFixedGroup = true;
								break;
							}
							parent = groupHelper.GetParent(parent);
						}
					}

					// Keeps climbing so the outermost fixed group wins; a node in fixed group A
					// nested in fixed group B under the root records B.
					if (insideFixedGroup)
					{
						Node topmost = parent;
						parent = groupHelper.GetParent(parent);
						while (parent != root)
						{
							if (fixedGroups.GetBool(parent))
							{
								topmost = parent;
							}
							parent = groupHelper.GetParent(parent);
						}
						fixedGroupAncestors[node.Index] = topmost.Index;
					}
					else
					{
						// One temporary edge per ancestor below the root: a node in group C nested
						// in group D gets edges to C and to D.
						parent = groupHelper.GetParent(node);
						while (parent != root)
						{
							workEdges.Add(graph.CreateEdge(node, parent));
							parent = groupHelper.GetParent(parent);
						}
					}
				}
				nodes.Next();
			}

			if (fixedGroups != null)
			{
				hiddenEdges = new ObjectList(32);
				IEdgeCursor edges = graph.CreateEdgeCursor();
				while (edges.Ok)
				{
					Edge edge = edges.Edge;
					// The cursor advances before the current edge is hidden.
					edges.Next();
					int sourceGroup = fixedGroupAncestors[edge.Source.Index];
					if (sourceGroup < 0)
					{
						continue;
					}
					// Only edges with both ends in the same topmost fixed group are hidden; edges
					// leaving a fixed group stay visible.
					if (fixedGroupAncestors[edge.Target.Index] != sourceGroup)
					{
						continue;
					}
					graph.HideEdge(edge);
					hiddenEdges.Add(edge);
				}
			}

			// Sized after the temporary edges were created so their indexes fit.
			classArray = new sbyte[graph.E];
			for (int i = 0; i < workEdges.Count; i++)
			{
				Edge workEdge = (Edge) workEdges.Get(i);
				// Temporary edges to the direct parent become class 1 and those to higher
				// ancestors class 2.
				if (groupHelper.GetParent(workEdge.Source) != workEdge.Target)
				{
					classArray[workEdge.Index] = 2;
				}
				else
				{
					classArray[workEdge.Index] = 1;
				}
			}

			IEdgeCursor ec = graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				Edge current = ec.Edge;
				int index = current.Index;
				// Remaining ordinary edges are class 3 when they cross group borders and 0 inside
				// one group.
				if (classArray[index] == 0)
				{
					if (!groupHelper.IsInSameGroup(current))
					{
						classArray[index] = 3;
					}
					else
					{
						classArray[index] = 0;
					}
				}
				ec.Next();
			}

			// Maps compactness to a force factor: 0 gives 0.001 with quadratic group attraction,
			// values below 0.1 give 0.001 + 0.01c, and larger ones give 0.011 + 10c³, so 0.2 gives
			// 0.011 + 0.08 = 0.091.
			double compactness = GroupNodeCompactness;
			double factor;
			if (compactness == 0d)
			{
				groupMode = 0;
				groupAttractionExponent = 2;
				compactnessExponent = 0;
				factor = 0.001;
			}
			else if (compactness < 0.1)
			{
				groupMode = 1;
				groupAttractionExponent = 0;
				compactnessExponent = 0;
				factor = 0.001 + 0.01 * compactness;
			}
			else
			{
				groupMode = 1;
				groupAttractionExponent = 0;
				compactnessExponent = 0;
				factor = 0.011 + compactness * compactness * compactness * 10d;
			}
			// With exponent 0 and edge length 80, groupAttractionFactor is 1/80 and
			// compactnessFactor for 0.2 is 0.091/80 ≈ 0.00114.
			groupAttractionFactor = Math.Pow(desiredEdgeLength, -(groupAttractionExponent + 1));
			compactnessFactor = factor * Math.Pow(desiredEdgeLength, -(compactnessExponent + 1));

			// If Prepare finds nothing to move, the temporary edges and hidden edges are undone
			// here, because LayoutCore returns without reaching RestoreGraph.
			if (!Prepare(graph, layers))
			{
				for (int i = 0; i < workEdges.Count; i++)
				{
					Edge created = (Edge) workEdges.Get(i);
					if (graph.Contains(created))
					{
						graph.RemoveEdge(created);
					}
				}
				if (groupHelper != null)
				{
					groupHelper.Dispose();
				}
				if (hiddenEdges == null)
				{
					return false;
				}
				for (int i = 0; i < hiddenEdges.Count; i++)
				{
					graph.UnhideEdge((Edge) hiddenEdges.Get(i));
				}
				hiddenEdges.Clear();
				return false;
			}

			// Marks nodes already claimed by a fixed group so a fixed group visited later inside
			// it does not claim them again.
			bool[] assigned = new bool[graph.NodeCount];
			INodeCursor descendants = groupHelper.GetDescendants(groupHelper.Root).Nodes();
			while (descendants.Ok)
			{
				Node current = descendants.Node;
				NodeData data = vInfos[current.Index];
				// nodeKind 0 is a plain particle, 1 a group with children and 3 a rigid fixed
				// group.
				if (!groupHelper.IsGroupNode(current))
				{
					data.nodeKind = 0;
				}
				else if (fixedGroups != null && fixedGroups.GetBool(current))
				{
					// Every descendant of a fixed group is stored as an offset from the group
					// center in the XY plane, and the group then moves them as one body.
					groupLocations.Put(current, graph.GetLocation(current));
					data.nodeKind = 3;
					DoublyLinkedList contents = groupHelper.GetDescendants(current);
					data.childEdges = contents;
					if (!assigned[current.Index])
					{
						for (LinkedNode cell = contents.FirstCell; cell != null; cell = cell.Previous())
						{
							Node inner = (Node) cell.Info;
							NodeData innerData = vInfos[inner.Index];
							innerData.parentData = data;
							assigned[inner.Index] = true;
							innerData.positionX = graph.GetCenterX(inner) - graph.GetCenterX(current);
							innerData.positionY = graph.GetCenterY(inner) - graph.GetCenterY(current);
							innerData.positionZ = 0d;
						}
					}
				}
				else
				{
					// Groups without children behave like plain nodes.
					NodeList children = groupHelper.GetChildren(current);
					if (children == null || children.Count == 0)
					{
						data.nodeKind = 0;
					}
					else
					{
						data.nodeKind = 1;
						data.childEdges = children;
					}
				}

				// Members of a fixed group keep that group as parentData; other nodes link to
				// their direct non-root parent.
				if (data.parentData == null && groupHelper.GetParent(current) != groupHelper.Root)
				{
					data.parentData = vInfos[groupHelper.GetParent(current).Index];
				}
				descendants.Next();
			}

			// Sets desiredGroupRadius and radius of every non-fixed group that has children; the
			// root's own result is discarded.
			ComputeGroupRadius(groupHelper, groupHelper.Root);
			return true;
		}

		/// <summary>
		/// Recursively estimates a group's radius from its children's radii: each child adds 3r²,
		/// the mean is taken over count + 1, 0.9 × edge length is added to its root, and the result
		/// is scaled by the child count. Two children of radius 10 with edge length 80 give sum
		/// 600, mean 200, (14.14 + 72)² ≈ 7420, √(7420 × 2) × 0.5 ≈ 60.9 and a final 140.9.
		/// </summary>
		private double ComputeGroupRadius(GroupHierarchy hierarchy, Node group)
		{
			NodeList children = hierarchy.GetChildren(group);
			double sum = 0d;
			for (LinkedNode cell = children.FirstCell; cell != null; cell = cell.Previous())
			{
				Node child = (Node) cell.Info;
				NodeData data = vInfos[child.Index];
				double radius;
				// Empty groups and fixed groups keep the size-based radius from NodeData.
				if (hierarchy.IsGroupNode(child) && !hierarchy.GetChildren(child).Empty && data.nodeKind != 3)
				{
					radius = ComputeGroupRadius(hierarchy, child);
					data.desiredGroupRadius = radius;
					data.radius = radius;
				}
				else
				{
					radius = data.radius;
				}
				sum += radius * radius * 3d;
			}
			double mean = sum / (children.Count + 1);
			mean = Square(Math.Sqrt(mean) + desiredEdgeLength * 0.9);
			return Math.Sqrt(mean * children.Count) * 0.5 + desiredEdgeLength;
		}

		/// <summary>
		/// Undoes the graph changes from PrepareGroups: removes remaining temporary edges, unhides
		/// hidden edges and shifts their bends by the distance their fixed group moved, then clears
		/// the group state.
		/// </summary>
		private void RestoreGraph()
		{
			if (workEdges != null)
			{
				for (int i = 0; i < workEdges.Count; i++)
				{
					Edge workEdge = (Edge) workEdges.Get(i);
					if (G.Contains(workEdge))
					{
						G.RemoveEdge(workEdge);
					}
				}
			}

			if (hiddenEdges != null)
			{
				for (int j = 0; j < hiddenEdges.Count; j++)
				{
					Edge hidden = (Edge) hiddenEdges.Get(j);
					G.UnhideEdge(hidden);
					IEdgeLayout edgeLayout = G.GetEdgeLayout(hidden);
					// Bends move rigidly with the fixed group recorded as the source's parentData,
					// by the difference between its stored and current location.
					if (edgeLayout.GetPointCount() > 0)
					{
						Node group = vInfos[hidden.Source.Index].parentData.Node;
						Point2D newLocation = G.GetLocation(group);
						Point2D oldLocation = (Point2D) groupLocations.Get(group);
						double dx = newLocation.XValue - oldLocation.XValue;
						double dy = newLocation.YValue - oldLocation.YValue;
						for (int k = 0; k < edgeLayout.GetPointCount(); k++)
						{
							Point2D point = edgeLayout.GetPoint(k);
							edgeLayout.SetPoint(k, point.XValue + dx, point.YValue + dy);
						}
					}
				}
			}

			new EmptyGroupRemover(null, new EmptyGroupBoundsCalculator()).PerformLayout(G);
			workEdges = null;
			fixedGroupAncestors = null;
			classArray = null;
			if (groupHelper != null)
			{
				groupHelper.Dispose();
				groupHelper = null;
			}
			hiddenEdges = null;
		}

		/// <summary>
		/// Creates a NodeData for every node, fills vInfosSorted with the movable ones and resets
		/// the running sums, force factors, timer and random source. It returns false for an empty
		/// graph or when no particle can move.
		/// </summary>
		private bool Prepare(LayoutGraph graph, int[] layers)
		{
			if (graph == null || graph.N < 1)
			{
				return false;
			}

			G = graph;
			stamp = 1;
			timer = new ChangeTracker();
			vCount = graph.NodeCount;
			squaredEdgeLength = Square(desiredEdgeLength);
			vInfos = new NodeData[vCount];
			// With 1000 nodes the clock is checked every 101 steps.
			iterationsForProjection = 1 + 100000 / vCount;
			gravityStrength = gravity / (desiredEdgeLength * 6d);
			attractionFactor = Math.Pow(desiredEdgeLength, -(attractionPolicy + 1));
			repulsionFactor = Math.Pow(desiredEdgeLength, repulsionPolicy + 1);
			temperatureSum = 0d;
			temperatureSquareSum = 0d;
			maxImpulse = new Displacement();
			maxTemperature = Math.Max(20d * desiredEdgeLength, 10d);
			if (ActivateDeterministicMode)
			{
				rnd = new ExtendedRandom(666L);
			}
			else
			{
				rnd = new ExtendedRandom();
			}

			double temperature;
			// Start temperature is initialTemp × edge length clamped to [0.1, maxTemperature];
			// placement mode 2 starts at three quarters of that.
			if (fromSketchMode != 2)
			{
				temperature = Math.Max(0.1, Math.Min(initialTemp * desiredEdgeLength, maxTemperature));
			}
			else
			{
				temperature = Math.Max(0.1, Math.Min(initialTemp * desiredEdgeLength * 0.75, maxTemperature));
			}

			IDataAccessor sphereOfAction = graph.GetDataProvider(SphereOfActionNodesDpKey);
			// Any mode other than 0 needs a per-node boolean provider under
			// SphereOfActionNodesDpKey.
			if ((sbyte) ComponentMode != 0 && sphereOfAction == null)
			{
				throw new InvalidOperationException("No DataProvider that specifies which nodes are to be laid out.");
			}

			if (layers == null && selectionMode == 1)
			{
				layers = new int[vCount];
				INodeMap layerMap = MapFactory.CreateIndexNodeMap(layers);
				Bfs.ComputeLayers(graph, sphereOfAction, layerMap);
			}

			// Counts how many particles will be movable so vInfosSorted can be allocated exactly.
			int remaining = vCount;
			int movableCount = 0;
			switch ((sbyte) ComponentMode)
			{
				// Mode 1 counts marked nodes outside fixed groups, plus unmarked ones within BFS
				// layer 4; edge paths touching them are reset, and without any marked node nothing
				// is laid out.
				case 1:
				{
					bool[] included = new bool[graph.N];
					remaining = 0;
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node candidate = nc.Node;
						if (fixedGroupAncestors == null || fixedGroupAncestors[candidate.Index] < 0)
						{
							if (sphereOfAction.GetBool(candidate))
							{
								movableCount++;
								included[candidate.Index] = true;
							}
							if (sphereOfAction.GetBool(candidate)
							    || (layers[candidate.Index] < 5 && layers[candidate.Index] >= 0))
							{
								remaining++;
								included[candidate.Index] = true;
							}
						}
						nc.Next();
					}

					if (movableCount < 1)
					{
						return false;
					}

					IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
					while (edgeCursor.Ok)
					{
						Edge edge = edgeCursor.Edge;
						if (included[edge.Source.Index] || included[edge.Target.Index])
						{
							LayoutHelper.ResetPath(graph, edge);
						}
						edgeCursor.Next();
					}
					break;
				}
				// Mode 0 resets every edge path and excludes nodes inside fixed groups.
				case 0:
					LayoutHelper.ResetPaths(graph);
					if (fixedGroupAncestors != null)
					{
						for (int i = 0; i < fixedGroupAncestors.Length; i++)
						{
							if (fixedGroupAncestors[i] >= 0)
							{
								remaining--;
							}
						}
					}
					break;
				// Mode 2 resets edges touching a marked node and counts marked nodes outside fixed
				// groups.
				case 2:
				{
					remaining = 0;
					IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
					while (edgeCursor.Ok)
					{
						Edge edge = edgeCursor.Edge;
						if (sphereOfAction.GetBool(edge.Source) || sphereOfAction.GetBool(edge.Target))
						{
							LayoutHelper.ResetPath(graph, edge);
						}
						edgeCursor.Next();
					}

					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node candidate = nc.Node;
						if (sphereOfAction.GetBool(candidate)
						    && (fixedGroupAncestors == null || fixedGroupAncestors[candidate.Index] < 0))
						{
							remaining++;
						}
						nc.Next();
					}
					break;
				}
			}

			// Filled from the back with --remaining; after the loop it must reach exactly 0, which
			// the check below enforces.
			vInfosSorted = new NodeData[remaining];
			INodeCursor cursor = graph.CreateNodeCursor();
			while (cursor.Ok)
			{
				Node node = cursor.Node;
				bool insideFixedGroup = fixedGroupAncestors != null && fixedGroupAncestors[node.Index] >= 0;
				NodeData data;
				switch (selectionMode)
				{
					case 2:
						if (!sphereOfAction.GetBool(node))
						{
							// Unmarked nodes in mode 2 get temperature 0 and stay put, but still
							// take part in forces through vInfos.
							data = new NodeData(node, 0d, false, desiredEdgeLength, vCount, rnd, graph, fromSketchMode);
						}
						else
						{
							data = new NodeData(node, temperature, true, desiredEdgeLength, vCount, rnd, graph, fromSketchMode);
							if (insideFixedGroup)
							{
								data.displacementLength = 0d;
							}
							else
							{
								vInfosSorted[--remaining] = data;
							}
						}
						break;
					case 1:
						if (sphereOfAction.GetBool(node))
						{
							data = new NodeData(node, temperature, true, desiredEdgeLength, vCount, rnd, graph, fromSketchMode);
							if (insideFixedGroup)
							{
								data.displacementLength = 0d;
							}
							else
							{
								vInfosSorted[--remaining] = data;
							}
						}
						else
						{
							// Temperature falls with BFS distance: with a start of 52, a layer 1
							// node starts at 52 / 3 ≈ 17.3. Nodes at layer 5 or more, or
							// unreachable ones, stay in place.
							data = new NodeData(node, temperature / (layers[node.Index] + 2), false, desiredEdgeLength, vCount, rnd, graph, fromSketchMode);
							data.layer = layers[node.Index];
							if (insideFixedGroup || layers[node.Index] >= 5 || layers[node.Index] < 0)
							{
								data.displacementLength = 0d;
							}
							else
							{
								vInfosSorted[--remaining] = data;
							}
						}
						break;
					default:
						data = new NodeData(node, temperature, true, desiredEdgeLength, vCount, rnd, graph, fromSketchMode);
						if (insideFixedGroup)
						{
							// Members of fixed groups never move on their own; PrepareGroups later
							// replaces their position with an offset from the group.
							data.displacementLength = 0d;
							data.positionZ = 0d;
						}
						else
						{
							vInfosSorted[--remaining] = data;
						}
						break;
				}
				vInfos[node.Index] = data;
				cursor.Next();
			}

			// Sums and the position total cover the movable particles only, matching what
			// ApplyImpulse and AccumulateImpulse update.
			for (int i = 0; i < vInfosSorted.Length; i++)
			{
				NodeData info = vInfosSorted[i];
				temperatureSum += info.displacementLength;
				temperatureSquareSum += Square(info.displacementLength);
				maxImpulse.X += info.positionX;
				maxImpulse.Y += info.positionY;
				maxImpulse.Z += info.positionZ;
			}

			if (remaining > 0)
			{
				throw new Exception("Unexpected number of nodes allocated!");
			}

			// Per-edge factors are needed when edges carry their own lengths, and in mode 1 where
			// edges between unmarked nodes keep their current length.
			if (graph.GetDataProvider(PreferredEdgeLengthDpKey) != null || selectionMode == 1)
			{
				useEdgeLengths = true;
				attractionLengths = new double[graph.E];
				repulsionLengths = new double[graph.E];
				IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					double edgeLength = ComputeEdgeLength(edge);
					// Storing L^-(p+1) and L^(p+1) lets EdgeAttraction and EdgeRepulsion compute
					// (gap/L)^(p+1) and (L/gap)^(p+1) without further powers.
					attractionLengths[edge.Index] = Math.Pow(edgeLength, -(attractionPolicy + 1));
					repulsionLengths[edge.Index] = Math.Pow(edgeLength, repulsionPolicy + 1);
					edgeCursor.Next();
				}
			}
			else
			{
				useEdgeLengths = false;
			}

			if ((sbyte) ComponentMode != 0)
			{
				PlaceSubgraphNodes();
			}
			// False when no particle can move, which makes the caller skip the loop.
			return vInfosSorted.Length > 0;
		}

		/// <summary>
		/// Moves marked nodes that have a marked neighbor to the mean position of their marked
		/// neighbors, breadth first. Sums are kept as ints, so neighbors at x 10.7 and 20.2 give
		/// (int)10.7 = 10, then (int)30.2 = 30, and 30 / 2 = 15.
		/// </summary>
		private void PlaceSubgraphNodes()
		{
			DoublyLinkedList queue = new DoublyLinkedList();
			INodeMap marks = G.CreateNodeMap();
			object queued = new object();
			object placed = new object();
			IDataAccessor sphereOfAction = G.GetDataProvider(SphereOfActionNodesDpKey);

			// Seeds the queue with every marked node that has at least one marked neighbor; marked
			// nodes without one are never moved here.
			INodeCursor nodes = G.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				if (sphereOfAction.GetBool(node))
				{
					INodeCursor neighbors = node.CreateNeighborCursor();
					while (neighbors.Ok)
					{
						Node neighbor = neighbors.Node;
						if (sphereOfAction.GetBool(neighbor) && marks.Get(neighbor) == null)
						{
							marks.Set(neighbor, queued);
							queue.AddLast(neighbor);
						}
						neighbors.Next();
					}
				}
				nodes.Next();
			}

			while (!queue.Empty)
			{
				Node current = (Node) queue.Pop();
				int count = 0;
				int sumX = 0;
				int sumY = 0;
				INodeCursor around = current.CreateNeighborCursor();
				while (around.Ok)
				{
					Node other = around.Node;
					if (marks.Get(other) == null && sphereOfAction.GetBool(other))
					{
						marks.Set(other, queued);
						queue.AddLast(other);
					}
					if (sphereOfAction.GetBool(other) || marks.Get(other) == placed)
					{
						sumX = (int) (sumX + vInfos[other.Index].positionX);
						sumY = (int) (sumY + vInfos[other.Index].positionY);
						count++;
					}
					around.Next();
				}
				if (count > 0)
				{
					vInfos[current.Index].positionX = sumX / count;
					vInfos[current.Index].positionY = sumY / count;
				}
				marks.Set(current, placed);
			}
			G.DisposeNodeMap(marks);
		}

		/// <summary>
		/// Partial Fisher–Yates shuffle: index runs count-1, count-2, …, 0 and then repeats, and
		/// each step swaps a random particle from the unvisited prefix into that slot. Each block
		/// of count steps therefore visits every particle exactly once in random order, e.g. steps
		/// 0, 1, 2 use slots 2, 1, 0 for three particles.
		/// </summary>
		private NodeData NextParticle(int step)
		{
			int count = vInfosSorted.Length;
			int index = count - step % count - 1;
			int chosen = rnd.NextInt(index + 1);
			NodeData result = vInfosSorted[chosen];
			vInfosSorted[chosen] = vInfosSorted[index];
			vInfosSorted[index] = result;
			return result;
		}

		/// <summary>
		/// Adds group attraction for edges attached to a rigid fixed group, with the group member's
		/// absolute position taken as group position plus offset, and the other end likewise
		/// resolved when it sits in a fixed group. Each member end gets the current stamp so
		/// repulsion skips it.
		/// </summary>
		private void AddFixedGroupEdgeForces(NodeData group, ref double fx, ref double fy, ref double fz)
		{
			for (LinkedNode cell = groupHelper.GetInnerEdges(group.Node).FirstCell; cell != null; cell = cell.Previous())
			{
				Edge edge = (Edge) cell.Info;
				NodeData source = vInfos[edge.Source.Index];
				NodeData target = vInfos[edge.Target.Index];
				target.visitStamp = stamp;
				double dx, dy, dz;
				if (source.parentData != null && source.parentData.nodeKind == 3)
				{
					dx = source.parentData.positionX + source.positionX - (group.positionX + target.positionX);
					dy = source.parentData.positionY + source.positionY - (group.positionY + target.positionY);
					dz = source.parentData.positionZ + source.positionZ - (group.positionZ + target.positionZ);
				}
				else
				{
					dx = source.positionX - (group.positionX + target.positionX);
					dy = source.positionY - (group.positionY + target.positionY);
					dz = source.positionZ - (group.positionZ + target.positionZ);
				}
				double squaredLength = dx * dx + dy * dy + dz * dz;
				double force;
				if (!useNodeSizes)
				{
					force = groupAttractionFactor * Math.Pow(squaredLength, groupAttractionExponent * 0.5);
				}
				else
				{
					double length = Math.Sqrt(squaredLength);
					double gap = length - (source.radius + target.radius);
					// With node sizes, touching or overlapping ends exert no attraction.
					if (gap <= 0d)
					{
						continue;
					}
					force = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / length;
				}
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}

			for (LinkedNode cell = groupHelper.GetOuterEdges(group.Node).FirstCell; cell != null; cell = cell.Previous())
			{
				Edge edge = (Edge) cell.Info;
				NodeData target = vInfos[edge.Target.Index];
				NodeData source = vInfos[edge.Source.Index];
				source.visitStamp = stamp;
				double dx, dy, dz;
				if (target.parentData != null && target.parentData.nodeKind == 3)
				{
					dx = target.parentData.positionX + target.positionX - (group.positionX + source.positionX);
					dy = target.parentData.positionY + target.positionY - (group.positionY + source.positionY);
					dz = target.parentData.positionZ + target.positionZ - (group.positionZ + source.positionZ);
				}
				else
				{
					dx = target.positionX - (group.positionX + source.positionX);
					dy = target.positionY - (group.positionY + source.positionY);
					dz = target.positionZ - (group.positionZ + source.positionZ);
				}
				double squaredLength = dx * dx + dy * dy + dz * dz;
				double force;
				if (!useNodeSizes)
				{
					force = groupAttractionFactor * Math.Pow(squaredLength, groupAttractionExponent * 0.5);
				}
				else
				{
					double length = Math.Sqrt(squaredLength);
					double gap = length - (target.radius + source.radius);
					if (gap <= 0d)
					{
						continue;
					}
					force = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / length;
				}
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}
		}

		/// <summary>
		/// Returns (gap / L)^(p+1) for the edge's preferred length L; with p = 1, gap 160 and L 80
		/// this is 160² / 6400 = 4.
		/// </summary>
		private double EdgeAttraction(double length, int edgeIndex)
		{
			switch (attractionPolicy)
			{
				case 0:
					return length * attractionLengths[edgeIndex];
				case 1:
					return length * length * attractionLengths[edgeIndex];
				case 2:
					return length * length * length * attractionLengths[edgeIndex];
				default:
					return Math.Pow(length, attractionPolicy + 1) * attractionLengths[edgeIndex];
			}
		}

		/// <summary>
		/// Returns (L / gap)^(p+1); at gap = L both terms equal 1, so an edge's net force vanishes
		/// at its preferred length.
		/// </summary>
		private double EdgeRepulsion(double length, int edgeIndex)
		{
			switch (repulsionPolicy)
			{
				case 0:
					return repulsionLengths[edgeIndex] / length;
				case 1:
					return repulsionLengths[edgeIndex] / (length * length);
				case 2:
					return repulsionLengths[edgeIndex] / (length * length * length);
				default:
					return repulsionLengths[edgeIndex] / Math.Pow(length, repulsionPolicy + 1);
			}
		}

		/// <summary>
		/// Sums spring forces over incident edges, applying attraction minus repulsion along
		/// ordinary edges, compactness along parent links and group attraction minus repulsion
		/// across groups. Every neighbor is stamped so the following AddLocalRepulsiveForces does
		/// not repel it a second time.
		/// </summary>
		private void AddEdgeForces(NodeData vInfo, Displacement impulse)
		{
			double fx = 0d;
			double fy = 0d;
			double fz = 0d;
			stamp++;
			vInfo.visitStamp = stamp;

			double compactness;
			// Group compactness scales with (actual / desired radius)³, so a group measured at
			// twice its desired radius pulls its children eight times harder.
			if (vInfo.childEdges != null && vInfo.desiredGroupRadius > 0d)
			{
				compactness = Math.Pow(vInfo.actualGroupRadius / vInfo.desiredGroupRadius, 3d) * compactnessFactor;
			}
			else
			{
				compactness = 0d;
			}

			bool noTypes = classArray == null;
			if (vInfo.nodeKind == 3)
			{
				AddFixedGroupEdgeForces(vInfo, ref fx, ref fy, ref fz);
			}

			for (Edge inEdge = vInfo.Node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
			{
				NodeData source = vInfos[inEdge.Source.Index];
				source.visitStamp = stamp;
				NodeData sourceParent = source.parentData;
				double dx, dy, dz;
				if (sourceParent != null && sourceParent.nodeKind == 3)
				{
					dx = sourceParent.positionX + source.positionX - vInfo.positionX;
					dy = sourceParent.positionY + source.positionY - vInfo.positionY;
					dz = sourceParent.positionZ + source.positionZ - vInfo.positionZ;
				}
				else
				{
					dx = source.positionX - vInfo.positionX;
					dy = source.positionY - vInfo.positionY;
					dz = source.positionZ - vInfo.positionZ;
				}
				double length = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				// Coincident ends have no direction and are skipped; the random jitter separates
				// them over later steps.
				if (length == 0d)
				{
					continue;
				}
				// The gap floor of 1e-6 keeps EdgeRepulsion finite when node boxes overlap.
				double gap = useNodeSizes ? Math.Max(1e-06, length - (vInfo.radius + source.radius)) : length;
				double force;
				if (noTypes || classArray[inEdge.Index] == 0)
				{
					force = EdgeAttraction(gap, inEdge.Index);
					force -= EdgeRepulsion(gap, inEdge.Index);
				}
				else
				{
					switch (classArray[inEdge.Index])
					{
						case 1:
							force = compactness * Math.Pow(length, compactnessExponent + 1);
							break;
						case 2:
							// Links to higher ancestors add no force but are already stamped
							// above, so those ancestors are also spared from repulsion.
							continue;
						case 3:
							force = groupAttractionFactor * Math.Pow(length, groupAttractionExponent + 1);
							force -= EdgeRepulsion(gap, inEdge.Index);
							break;
						default:
							force = 0d;
							break;
					}
				}
				// Dividing by length turns dx, dy, dz into a unit direction, so force is the
				// magnitude along the edge.
				force /= length;
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}

			for (Edge outEdge = vInfo.Node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
			{
				NodeData target = vInfos[outEdge.Target.Index];
				target.visitStamp = stamp;
				NodeData targetParent = target.parentData;
				double dx, dy, dz;
				if (targetParent != null && targetParent.nodeKind == 3)
				{
					dx = targetParent.positionX + target.positionX - vInfo.positionX;
					dy = targetParent.positionY + target.positionY - vInfo.positionY;
					dz = targetParent.positionZ + target.positionZ - vInfo.positionZ;
				}
				else
				{
					dx = target.positionX - vInfo.positionX;
					dy = target.positionY - vInfo.positionY;
					dz = target.positionZ - vInfo.positionZ;
				}
				double length = Math.Sqrt(dx * dx + dy * dy + dz * dz);
				if (length == 0d)
				{
					continue;
				}
				double gap = useNodeSizes ? Math.Max(1e-06, length - (vInfo.radius + target.radius)) : length;
				double force;
				if (noTypes || classArray[outEdge.Index] == 0)
				{
					force = EdgeAttraction(gap, outEdge.Index);
					force -= EdgeRepulsion(gap, outEdge.Index);
				}
				else
				{
					switch (classArray[outEdge.Index])
					{
						case 1:
						{
							// On an outgoing class 1 edge the target is the parent group, so the
							// parent's compactness applies rather than this node's.
							double targetCompactness = Math.Pow(target.actualGroupRadius / target.desiredGroupRadius, 3d) * compactnessFactor;
							force = targetCompactness * Math.Pow(length, compactnessExponent + 1);
							break;
						}
						case 3:
							force = groupAttractionFactor * Math.Pow(length, groupAttractionExponent + 1);
							force -= EdgeRepulsion(gap, outEdge.Index);
							break;
						case 2:
							continue;
						default:
							force = 0d;
							break;
					}
				}
				force /= length;
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}

			impulse.X += fx;
			impulse.Y += fy;
			impulse.Z += fz;
		}

		/// <summary>
		/// For a rigid fixed group, each member is shifted to its absolute position, given the
		/// group's stamp, repelled from all other particles, and restored. Their pushes add to the
		/// group's impulse before the group's own repulsion is added.
		/// </summary>
		private void AddRepulsiveForcesSimilar(NodeData vInfo, Displacement impulse)
		{
			if (vInfo != null && vInfo.nodeKind == 3)
			{
				for (LinkedNode cell = vInfo.childEdges.FirstCell; cell != null; cell = cell.Previous())
				{
					NodeData child = vInfos[((Node) cell.Info).Index];
					double oldX = child.positionX;
					double oldY = child.positionY;
					double oldZ = child.positionZ;
					child.positionX += vInfo.positionX;
					child.positionY += vInfo.positionY;
					child.positionZ += vInfo.positionZ;
					child.visitStamp = vInfo.visitStamp;
					AddLocalRepulsiveForces(child, impulse);
					child.positionX = oldX;
					child.positionY = oldY;
					child.positionZ = oldZ;
				}
			}
			AddLocalRepulsiveForces(vInfo, impulse);
		}

		/// <summary>
		/// Pushes the particle away from every particle not stamped in this step, with magnitude
		/// repulsionFactor / gap^(p+1) along the unit vector; with factor 6400, p = 1 and gap 40
		/// the push is 4. This costs O(n) per step.
		/// </summary>
		private void AddLocalRepulsiveForces(NodeData vInfo, Displacement impulse)
		{
			double fx = 0d;
			double fy = 0d;
			double fz = 0d;
			for (int i = vCount - 1; i >= 0; i--)
			{
				NodeData other = vInfos[i];
				if (other.visitStamp == vInfo.visitStamp)
				{
					continue;
				}
				NodeData otherParent = other.parentData;
				double dx, dy, dz;
				if (otherParent != null && otherParent.nodeKind == 3)
				{
					// Members of the group being moved, or of this particle's own fixed group, do
					// not repel it.
					if (otherParent == vInfo || otherParent == vInfo.parentData)
					{
						continue;
					}
					dx = vInfo.positionX - (otherParent.positionX + other.positionX);
					dy = vInfo.positionY - (otherParent.positionY + other.positionY);
					dz = vInfo.positionZ - (otherParent.positionZ + other.positionZ);
				}
				else
				{
					dx = vInfo.positionX - other.positionX;
					dy = vInfo.positionY - other.positionY;
					dz = vInfo.positionZ - other.positionZ;
				}
				double squaredLength = dx * dx + dy * dy + dz * dz;
				if (squaredLength == 0d)
				{
					continue;
				}
				double length = Math.Sqrt(squaredLength);
				double gap = useNodeSizes ? Math.Max(1e-06, length - (vInfo.radius + other.radius)) : length;
				double force;
				switch (repulsionPolicy)
				{
					case 0:
						force = repulsionFactor / (gap * length);
						break;
					case 1:
						force = repulsionFactor / (gap * gap * length);
						break;
					case 2:
						force = repulsionFactor / (gap * gap * gap * length);
						break;
					default:
						force = repulsionFactor / (Math.Pow(gap, repulsionPolicy + 1) * length);
						break;
				}
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}
			impulse.X += fx;
			impulse.Y += fy;
			impulse.Z += fz;
		}

		/// <summary>
		/// The result multiplies the raw offset rather than a unit vector, so the pull is
		/// attractionFactor × length^(type+1); with type 1, length 160 and edge length 80 that is
		/// 160² / 6400 = 4.
		/// </summary>
		private double AttractionWithoutSizes(int type, double squaredLength)
		{
			switch (type)
			{
				case 0:
					return attractionFactor;
				case 1:
					return attractionFactor * Math.Sqrt(squaredLength);
				case 2:
					return attractionFactor * squaredLength;
				default:
					return attractionFactor * Math.Pow(squaredLength, type * 0.5);
			}
		}

		/// <summary>
		/// Divides by length to normalize the offset, giving a pull of attractionFactor ×
		/// gap^(type+1) between node borders.
		/// </summary>
		private double AttractionWithSizes(int type, double gap, double length)
		{
			switch (type)
			{
				case 0:
					return gap * attractionFactor / length;
				case 1:
					return gap * gap * attractionFactor / length;
				case 2:
					return gap * gap * gap * attractionFactor / length;
				default:
					return attractionFactor * Math.Pow(gap, type + 1) / length;
			}
		}

		/// <summary>
		/// Policy-based attraction used when no per-edge lengths are set; unlike AddEdgeForces it
		/// adds no repulsion along edges. Only class 1 and class 2 neighbors are stamped, so
		/// ordinary neighbors are still repelled by AddRepulsiveForcesAlt.
		/// </summary>
		private void AddAttractiveForces(int type, NodeData vInfo, Displacement impulse)
		{
			double fx = 0d;
			double fy = 0d;
			double fz = 0d;
			stamp++;
			vInfo.visitStamp = stamp;

			double compactness;
			if (vInfo.nodeKind == 1)
			{
				compactness = Math.Pow(vInfo.actualGroupRadius / vInfo.desiredGroupRadius, 3d) * compactnessFactor;
			}
			else
			{
				compactness = 0d;
			}

			bool hasTypes = classArray != null;
			if (vInfo.nodeKind == 3)
			{
				AddFixedGroupEdgeForces(vInfo, ref fx, ref fy, ref fz);
			}

			for (Edge inEdge = vInfo.Node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
			{
				int edgeIndex = inEdge.Index;
				NodeData source = vInfos[inEdge.Source.Index];
				NodeData sourceParent = source.parentData;
				double dx, dy, dz;
				if (sourceParent != null && sourceParent.nodeKind == 3)
				{
					dx = sourceParent.positionX + source.positionX - vInfo.positionX;
					dy = sourceParent.positionY + source.positionY - vInfo.positionY;
					dz = sourceParent.positionZ + source.positionZ - vInfo.positionZ;
				}
				else
				{
					dx = source.positionX - vInfo.positionX;
					dy = source.positionY - vInfo.positionY;
					dz = source.positionZ - vInfo.positionZ;
				}
				double squaredLength = dx * dx + dy * dy + dz * dz;
				double force;
				if (hasTypes && classArray[edgeIndex] != 0)
				{
					switch (classArray[edgeIndex])
					{
						case 1:
							source.visitStamp = stamp;
							force = compactness * Math.Pow(squaredLength, compactnessExponent * 0.5);
							break;
						case 3:
							if (!useNodeSizes)
							{
								force = groupAttractionFactor * Math.Pow(squaredLength, groupAttractionExponent * 0.5);
							}
							else
							{
								double length = Math.Sqrt(squaredLength);
								double gap = length - (source.radius + vInfo.radius);
								// The negated test also drops a gap that is not a number, not only
								// overlaps.
								if (!(gap > 0d))
								{
									continue;
								}
								force = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / length;
							}
							break;
						case 2:
							source.visitStamp = stamp;
							continue;
						default:
							continue;
					}
				}
				else if (!useNodeSizes)
				{
					force = AttractionWithoutSizes(type, squaredLength);
				}
				else
				{
					double length = Math.Sqrt(squaredLength);
					double gap = length - (source.radius + vInfo.radius);
					if (gap <= 0d)
					{
						continue;
					}
					force = AttractionWithSizes(type, gap, length);
				}
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}

			for (Edge outEdge = vInfo.Node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
			{
				int edgeIndex = outEdge.Index;
				NodeData target = vInfos[outEdge.Target.Index];
				NodeData targetParent = target.parentData;
				double dx, dy, dz;
				if (targetParent != null && targetParent.nodeKind == 3)
				{
					dx = targetParent.positionX + target.positionX - vInfo.positionX;
					dy = targetParent.positionY + target.positionY - vInfo.positionY;
					dz = targetParent.positionZ + target.positionZ - vInfo.positionZ;
				}
				else
				{
					dx = target.positionX - vInfo.positionX;
					dy = target.positionY - vInfo.positionY;
					dz = target.positionZ - vInfo.positionZ;
				}
				double squaredLength = dx * dx + dy * dy + dz * dz;
				double force;
				if (hasTypes && classArray[edgeIndex] != 0)
				{
					switch (classArray[edgeIndex])
					{
						case 1:
							target.visitStamp = stamp;
							force = Math.Pow(target.actualGroupRadius / target.desiredGroupRadius, 3d) * compactnessFactor * Math.Pow(squaredLength, compactnessExponent * 0.5);
							break;
						case 2:
							target.visitStamp = stamp;
							continue;
						case 3:
							if (!useNodeSizes)
							{
								force = groupAttractionFactor * Math.Pow(squaredLength, groupAttractionExponent * 0.5);
							}
							else
							{
								double length = Math.Sqrt(squaredLength);
								double gap = length - (target.radius + vInfo.radius);
								if (!(gap > 0d))
								{
									continue;
								}
								force = groupAttractionFactor * Math.Pow(gap, groupAttractionExponent + 1) / length;
							}
							break;
						default:
							continue;
					}
				}
				else if (!useNodeSizes)
				{
					force = AttractionWithoutSizes(type, squaredLength);
				}
				else
				{
					double length = Math.Sqrt(squaredLength);
					double gap = length - (target.radius + vInfo.radius);
					if (gap <= 0d)
					{
						continue;
					}
					force = AttractionWithSizes(type, gap, length);
				}
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}

			impulse.X += fx;
			impulse.Y += fy;
			impulse.Z += fz;
		}

		/// <summary>
		/// Same member shifting as AddRepulsiveForcesSimilar, but uses the policy-based
		/// AddRepulsiveForcesAlt.
		/// </summary>
		private void AddRepulsiveForces(int type, NodeData vInfo, Displacement impulse)
		{
			if (vInfo != null && vInfo.nodeKind == 3)
			{
				for (LinkedNode cell = vInfo.childEdges.FirstCell; cell != null; cell = cell.Previous())
				{
					NodeData child = vInfos[((Node) cell.Info).Index];
					double oldX = child.positionX;
					double oldY = child.positionY;
					double oldZ = child.positionZ;
					child.positionX += vInfo.positionX;
					child.positionY += vInfo.positionY;
					child.positionZ += vInfo.positionZ;
					child.visitStamp = vInfo.visitStamp;
					AddRepulsiveForcesAlt(type, child, impulse);
					child.positionX = oldX;
					child.positionY = oldY;
					child.positionZ = oldZ;
				}
			}
			AddRepulsiveForcesAlt(type, vInfo, impulse);
		}

		/// <summary>
		/// Pushes the particle away from all others, with magnitude repulsionFactor /
		/// distance^(type+1) without sizes or repulsionFactor / gap^(type+1) with sizes. Stamps are
		/// honored only for grouped graphs; the particle itself is skipped through its zero
		/// distance.
		/// </summary>
		private void AddRepulsiveForcesAlt(int type, NodeData vInfo, Displacement impulse)
		{
			double fx = 0d;
			double fy = 0d;
			double fz = 0d;
			bool checkStamps = classArray != null;
			for (int i = vCount - 1; i >= 0; i--)
			{
				NodeData other = vInfos[i];
				if (checkStamps && other.visitStamp == vInfo.visitStamp)
				{
					continue;
				}
				NodeData otherParent = other.parentData;
				double dx, dy, dz;
				if (otherParent != null && otherParent.nodeKind == 3)
				{
					if (otherParent == vInfo || otherParent == vInfo.parentData)
					{
						continue;
					}
					dx = vInfo.positionX - (otherParent.positionX + other.positionX);
					dy = vInfo.positionY - (otherParent.positionY + other.positionY);
					dz = vInfo.positionZ - (otherParent.positionZ + other.positionZ);
				}
				else
				{
					dx = vInfo.positionX - other.positionX;
					dy = vInfo.positionY - other.positionY;
					dz = vInfo.positionZ - other.positionZ;
				}
				double squaredLength = dx * dx + dy * dy + dz * dz;
				if (squaredLength == 0d)
				{
					continue;
				}
				double force;
				if (!useNodeSizes)
				{
					switch (type)
					{
						case 0:
							force = repulsionFactor / squaredLength;
							break;
						case 1:
							force = repulsionFactor / (squaredLength * Math.Sqrt(squaredLength));
							break;
						case 2:
							force = repulsionFactor / (squaredLength * squaredLength);
							break;
						default:
							force = repulsionFactor / Math.Pow(squaredLength, (type + 2) * 0.5);
							break;
					}
				}
				else
				{
					double length = Math.Sqrt(squaredLength);
					double gap = length - (vInfo.radius + other.radius);
					if (gap <= 0d)
					{
						// Overlapping nodes get an enormous push; the actual step stays bounded
						// because AccumulateImpulse moves by displacementLength along the impulse
						// direction.
						force = repulsionFactor / (1e-08 * length);
					}
					else
					{
						switch (type)
						{
							case 0:
								force = repulsionFactor / (gap * length);
								break;
							case 1:
								force = repulsionFactor / (gap * gap * length);
								break;
							case 2:
								force = repulsionFactor / (gap * gap * gap * length);
								break;
							default:
								force = repulsionFactor / (Math.Pow(gap, type + 1) * length);
								break;
						}
					}
				}
				fx += dx * force;
				fy += dy * force;
				fz += dz * force;
			}
			impulse.X += fx;
			impulse.Y += fy;
			impulse.Z += fz;
		}

		/// <summary>
		/// Pulls Z toward the mean Z with weight n / temperatureSquareSum; 100 particles at step 10
		/// give 100 / 10000 = 0.01, while at step 1 the weight is 1, which flattens the layout into
		/// the plane as it cools.
		/// </summary>
		private void AddTreeOptimizationForces(NodeData vInfo, Displacement impulse)
		{
			double deltaZ = maxImpulse.Z / vInfosSorted.Length - vInfo.positionZ;
			impulse.Z += deltaZ * vInfosSorted.Length / temperatureSquareSum;
		}

		/// <summary>
		/// Pulls the particle toward the barycenter of the movable particles, proportional to its
		/// distance from it.
		/// </summary>
		private void AddStressForce(NodeData vInfo, Displacement impulse)
		{
			if (gravityStrength != 0d)
			{
				double deltaX = maxImpulse.X / vInfosSorted.Length - vInfo.positionX;
				double deltaY = maxImpulse.Y / vInfosSorted.Length - vInfo.positionY;
				double deltaZ = maxImpulse.Z / vInfosSorted.Length - vInfo.positionZ;
				impulse.X += deltaX * gravityStrength;
				impulse.Y += deltaY * gravityStrength;
				impulse.Z += deltaZ * gravityStrength;
			}
		}

		/// <summary>
		/// Replaces the impulse with random jitter of half-width 0.0001 × (step + 2), about ±0.0054
		/// for a step of 52, so a particle moves even when all forces cancel.
		/// </summary>
		private void NormalizeParticleMass(NodeData vInfo, Displacement impulse)
		{
			double max = 0.0001 * (vInfo.displacementLength + 2d);
			if (max > 0d)
			{
				impulse.X = rnd.NextDoubleInRange(-max, max);
				impulse.Y = rnd.NextDoubleInRange(-max, max);
				impulse.Z = rnd.NextDoubleInRange(-max, max);
			}
		}

		/// <summary>
		/// Moves a group's radius toward min(actual, desired) radius: growing by a tenth of the
		/// gap, shrinking by a quarter, and unchanged within ±10. Radius 100 with target 200
		/// becomes 110; radius 300 becomes 275. Nodes with no desired group radius return at once.
		/// </summary>
		private void AdjustSphereOfAction(NodeData vInfo)
		{
			if (vInfo.desiredGroupRadius == 0d)
			{
				return;
			}
			double target = Math.Min(vInfo.actualGroupRadius, vInfo.desiredGroupRadius);
			if (!(target > 0d))
			{
				return;
			}
			int growWeight = 10;
			int shrinkWeight = 4;
			if (vInfo.radius < target - 10d)
			{
				vInfo.radius = ((growWeight - 1) * vInfo.radius + target) / growWeight;
				return;
			}
			if (vInfo.radius > target + 10d)
			{
				vInfo.radius = ((shrinkWeight - 1) * vInfo.radius + target) / shrinkWeight;
			}
		}

		/// <summary>
		/// Sets the parent group's measured radius to the farthest child distance from its center
		/// plus that child's radius, but never below edge length + 1.
		/// </summary>
		private void UpdateGroupRadius(NodeData vInfo)
		{
			NodeData parent = vInfo.parentData;
			if (parent != null && parent.nodeKind == 1)
			{
				DoublyLinkedList children = parent.childEdges;
				double maxDistance = desiredEdgeLength + 1d;
				for (LinkedNode cell = children.FirstCell; cell != null; cell = cell.Previous())
				{
					NodeData child = vInfos[((Node) cell.Info).Index];
					double dx = parent.positionX - child.positionX;
					double dy = parent.positionY - child.positionY;
					double dz = parent.positionZ - child.positionZ;
					double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz) + child.radius;
					if (distance > maxDistance)
					{
						maxDistance = distance;
					}
				}
				parent.actualGroupRadius = maxDistance;
			}
		}

		/// <summary>
		/// Adapts the step length from the cosine between this impulse and the previous one, using
		/// mass as the previous length. A step keeps the sign of the last cosine and changes by
		/// 0.45 × cosine, otherwise by 0.15 × cosine; for example, step 52 with last cosine 0.5 and
		/// new cosine -0.8 becomes 51.88.
		/// </summary>
		internal virtual void ApplyImpulse(NodeData vInfo, Displacement impulse, double length)
		{
			if (length == 0d || vInfo.mass == 0d)
			{
				return;
			}

			double cosine = (impulse.X * vInfo.velocityX + impulse.Y * vInfo.velocityY + impulse.Z * vInfo.velocityZ) / (length * vInfo.mass);
			// The old step is removed from both sums before it changes, and the new one added
			// afterwards, keeping the totals exact.
			temperatureSquareSum -= vInfo.displacementLength * vInfo.displacementLength;
			temperatureSum -= vInfo.displacementLength;
			if (vInfo.lastCosine * cosine > 0d)
			{
				vInfo.displacementLength += cosine * 0.45;
			}
			else
			{
				vInfo.displacementLength += cosine * 0.15;
			}

			if (vInfo.displacementLength > maxTemperature)
			{
				vInfo.displacementLength = maxTemperature;
			}
			else if (vInfo.displacementLength < 0.1)
			{
				vInfo.displacementLength = 0.1;
			}

			if (selectionMode == 1 && !vInfo.isFixed)
			{
				// Unmarked particles in mode 1 are damped by layer: at layer 3 the step is
				// multiplied by 1 - 0.264 = 0.736.
				vInfo.displacementLength *= 1d - 0.066 * (vInfo.layer + 1);
			}

			temperatureSum += vInfo.displacementLength;
			temperatureSquareSum += vInfo.displacementLength * vInfo.displacementLength;
			vInfo.lastCosine = cosine;
		}

		/// <summary>
		/// Moves the particle by its step length along the unit impulse, so impulse (3, 4, 0) with
		/// step 10 moves it by (6, 8, 0). It also adds the move to the position sum and stores the
		/// impulse and its length for the next cosine test.
		/// </summary>
		internal virtual void AccumulateImpulse(NodeData vInfo, Displacement impulse, double length)
		{
			if (length > 0d)
			{
				double factor = vInfo.displacementLength / length;
				double moveX = impulse.X * factor;
				vInfo.positionX += moveX;
				maxImpulse.X += moveX;
				double moveY = impulse.Y * factor;
				vInfo.positionY += moveY;
				maxImpulse.Y += moveY;
				double moveZ = impulse.Z * factor;
				vInfo.positionZ += moveZ;
				maxImpulse.Z += moveZ;
				vInfo.mass = length;
				vInfo.velocityX = impulse.X;
				vInfo.velocityY = impulse.Y;
				vInfo.velocityZ = impulse.Z;
			}
		}

		public virtual void Dispose()
		{
			this.G = null;
			this.vInfos = null;
			vInfosSorted = null;
			repulsionLengths = null;
			this.attractionLengths = null;
		}

		/// <summary>
		/// Turns fixed-group members' offsets back into absolute positions, then writes X and Y of
		/// every node as its center; Z is dropped.
		/// </summary>
		private void Epilog()
		{
			if (groupHelper != null)
			{
				for (LinkedNode cell = groupHelper.GetDescendants(groupHelper.Root).FirstCell; cell != null; cell = cell.Previous())
				{
					NodeData info = vInfos[((Node) cell.Info).Index];
					NodeData parent = info.parentData;
					if (parent != null && parent.nodeKind == 3)
					{
						info.positionX += parent.positionX;
						info.positionY += parent.positionY;
						info.positionZ += parent.positionZ;
					}
				}
			}

			for (int i = vInfos.Length - 1; i >= 0; i--)
			{
				NodeData info = vInfos[i];
				G.SetCenter(info.Node, info.positionX, info.positionY);
			}
		}

		private static int Square(int x)
		{
			return x * x;
		}

		private static double Square(double x)
		{
			return x * x;
		}

		/// <summary>
		/// Uses a positive per-edge length from the provider, else the preferred length. In mode 1,
		/// an edge between two unmarked nodes takes 0.95 × its current length + 1, minus both radii
		/// when sizes count, with a minimum of 1: ends 200 apart with radii 15 give 191 - 30 = 161.
		/// </summary>
		private double ComputeEdgeLength(Edge edge)
		{
			double length = desiredEdgeLength;
			IDataAccessor edgeLengths = G.GetDataProvider(PreferredEdgeLengthDpKey);
			if (edgeLengths != null && edgeLengths.GetInt(edge) > 0)
			{
				length = edgeLengths.GetInt(edge);
			}

			if (selectionMode == 1)
			{
				IDataAccessor sphereOfAction = G.GetDataProvider(SphereOfActionNodesDpKey);
				if (!sphereOfAction.GetBool(edge.Source) && !sphereOfAction.GetBool(edge.Target))
				{
					double deltaX = G.GetCenterX(edge.Source) - G.GetCenterX(edge.Target);
					double deltaY = G.GetCenterY(edge.Source) - G.GetCenterY(edge.Target);
					length = Math.Sqrt(deltaX * deltaX + deltaY * deltaY) * 0.95 + 1d;
					if (useNodeSizes)
					{
						length -= vInfos[edge.Source.Index].radius + vInfos[edge.Target.Index].radius;
						length = Math.Max(1d, length);
					}
				}
			}
			return length;
		}

		/// <summary>
		/// Key for a per-node boolean provider marking the nodes to lay out in modes 1 and 2.
		/// </summary>
		public static readonly object SphereOfActionNodesDpKey = "SPHERE_OF_ACTION_NODES";

		/// <summary>
		/// Key for a per-node boolean provider marking group nodes that move as rigid bodies.
		/// </summary>
		public static readonly object FixedGroupNodesDpKey = "y.layout.organic.OrganicLayouter.FIXED_GROUP_NODES_DPKEY";

		/// <summary>
		/// Key for a per-edge int provider of preferred lengths; values of 0 or less use the global
		/// preferred length.
		/// </summary>
		public static readonly object PreferredEdgeLengthDpKey = "OrganicLayouter.EDGE_LENGTH_DATA";

		/// <summary>
		/// Mutable 3D vector reused as the impulse accumulator for every step.
		/// </summary>
		internal sealed class Displacement
		{
			public double X;
			public double Y;
			public double Z;

			public Displacement()
			{
			}
		}

		/// <summary>
		/// Leading stage that applies GroupNodePolicy to grouped graphs before handing the graph to
		/// the core.
		/// </summary>
		private sealed class GroupingLayouterWrapper : CoreDelegatingLayouter
		{
			private readonly OrganicLayouter layouter;

			internal GroupingLayouterWrapper(OrganicLayouter layouter)
			{
				this.layouter = layouter;
			}

			public override bool CanLayout(LayoutGraph graph)
			{
				if (graph != null)
				{
					if (CoreLayouter == null)
						return true;
					return CoreLayouter.CanLayout(graph);
				}
				return true;
			}

			public override void PerformLayout(LayoutGraph layoutGraph)
			{
				if (CoreLayouter == null)
				{
					return;
				}

				if (!GroupHierarchy.HasGroupingData(layoutGraph))
				{
					CoreLayouter.PerformLayout(layoutGraph);
					return;
				}

				switch ((sbyte) layouter.GroupNodePolicy)
				{
					case 1:
					{
						INodeMap groupNodeIds = null;
						// Without a caller-supplied provider, marks every top-level child of the
						// root that is a group as fixed; nested groups are covered because
						// PrepareGroups climbs to the topmost fixed ancestor. The temporary
						// provider is removed in the finally block.
						if (layoutGraph.GetDataProvider(FixedGroupNodesDpKey) == null)
						{
							groupNodeIds = layoutGraph.CreateNodeMap();
							layoutGraph.AddDataProvider(FixedGroupNodesDpKey, groupNodeIds);
							GroupHierarchy groupHelper = new GroupHierarchy(layoutGraph);
							for (LinkedNode cell = groupHelper.GetChildren(groupHelper.Root).FirstCell; cell != null; cell = cell.Previous())
							{
								Node child = (Node) cell.Info;
								groupNodeIds.SetBool(child, groupHelper.IsGroupNode(child));
							}
							groupHelper.Dispose();
						}

						try
						{
							CoreLayouter.PerformLayout(layoutGraph);
						}
						finally
						{
							if (groupNodeIds != null)
							{
								layoutGraph.RemoveDataProvider(FixedGroupNodesDpKey);
								layoutGraph.DisposeNodeMap(groupNodeIds);
							}
						}
						break;
					}
					case 2:
					{
						// Wraps the core in GroupingLayouter, with a bounds calculator built
						// around the configured one.
						GroupingLayouter groupingLayouter = new GroupingLayouter(CoreLayouter);
						groupingLayouter.GroupBoundsCalculator = new SmartOrganicLayouter.EmptyGroupBoundsCalculator(layouter.GroupBoundsCalculator);
						groupingLayouter.PerformLayout(layoutGraph);
						break;
					}
					default:
						CoreLayouter.PerformLayout(layoutGraph);
						break;
				}
			}
		}

		/// <summary>
		/// Keeps an empty group's current bounds instead of computing bounds from children.
		/// </summary>
		private sealed class EmptyGroupBoundsCalculator : MinimumNodeSizeBoundsCalculator
		{
			public EmptyGroupBoundsCalculator()
			{
			}

			public override RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
			{
				if (!children.Empty)
				{
					return base.CalculateBounds(graph, groupNode, children);
				}
				INodeLayout layout = graph.GetNodeLayout(groupNode);
				return new RectangleBase.Double(layout.X, layout.Y, layout.Width, layout.Height);
			}
		}

		/// <summary>
		/// Per-node particle state; for members of a fixed group the position is an offset from
		/// that group.
		/// </summary>
		internal class NodeData
		{
			public readonly Node Node;
			public double velocityX;
			public double velocityY;
			public double velocityZ;
			/// <summary>
			/// Length of the last applied impulse; ApplyImpulse divides by it to get the cosine
			/// against the stored velocity.
			/// </summary>
			public double mass;
			/// <summary>
			/// Compared with the current stamp to skip neighbors during repulsion.
			/// </summary>
			public int visitStamp;
			public double displacementLength;
			public double positionX;
			public double positionY;
			public double positionZ;
			public double radius;
			public double lastCosine;
			public readonly bool isFixed;
			public int layer;
			/// <summary>
			/// 0 plain node, 1 group with children, 3 rigid fixed group.
			/// </summary>
			public sbyte nodeKind;
			public NodeData parentData;
			public double actualGroupRadius;
			public double desiredGroupRadius;
			/// <summary>
			/// Holds Node objects: direct children for kind 1, all descendants for kind 3.
			/// </summary>
			public DoublyLinkedList childEdges;

			internal NodeData(Node node, double displacementLength, bool isFixed, double edgeLength, int nodeCount, ExtendedRandom random, LayoutGraph graph, sbyte placement)
			{
				this.Node = node;
				this.mass = 0.0001;
				this.isFixed = isFixed;
				this.displacementLength = displacementLength;
				this.lastCosine = 1d;
				// Mean of half the width and half the height: a 30 × 50 node gets radius 20.
				this.radius = (graph.GetWidth(node) + graph.GetHeight(node)) / 4d;
				this.actualGroupRadius = edgeLength;
				switch (placement)
				{
					case 1:
						// Every particle starts at the origin; coincident pairs are skipped by the
						// forces and separated by the jitter.
						positionX = positionY = positionZ = 0d;
						return;
					case 0:
					{
						// Random cube of half-side 0.45 × L × √n: 100 nodes with length 80 give
						// ±360.
						double range = 0.45 * edgeLength * Math.Sqrt(nodeCount);
						positionX = random.NextDoubleInRange(-range, range);
						positionY = random.NextDoubleInRange(-range, range);
						positionZ = random.NextDoubleInRange(-range, range);
						return;
					}
					default:
						positionX = graph.GetCenter(node).X;
						positionY = graph.GetCenter(node).Y;
						// Only particles created with isFixed true get a random Z in ±0.3 × edge
						// length; the others start in the plane.
						if (isFixed)
						{
							positionZ = random.NextDoubleInRange(-edgeLength * 0.3, edgeLength * 0.3);
						}
						else
						{
							positionZ = 0d;
						}
						return;
				}
			}
		}
	}
}
