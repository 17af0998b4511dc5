/*
 * Computes cost estimates for an edge router by running a best-first search over a coarse graph
 * built from partition cells (wlMu). Each cell gets a CellData holding eight CellNode objects and
 * fixed internal edges, and cells are created and linked to their neighbors lazily while the
 * search expands. Update is the per-edge entry point: it refreshes edge costs when the penalty
 * settings changed, drains paths queued by AddPath, lifts penalties around the edge's ends for
 * this search only, and searches from a root node tied to the target cells until the source cells
 * are reached. It then stores a distance per node in each cell's llM9 array and undoes its
 * temporary changes. GetHeuristicCost reads those stored values, or estimates cells the search
 * never created, and returns 0 until an Update has completed; Cleanup returns the two
 * node-to-cells maps to XjKM and drops the graph.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// State persists across Update calls: cells, their CellData and graph edges are kept and only
	/// their cost fields are rewritten, so every per-edge change made during an Update has to be
	/// undone before it returns.
	/// </summary>
	internal class PreRouter
	{
		/// <summary>
		/// Per-cell search data, stored on the partition cell in tlMU. Node indices follow a fixed
		/// scheme: every intra-cell edge runs from an even index (0, 2, 4, 6) to an odd one (1, 3,
		/// 5, 7), and every edge between cells runs from an odd node of one cell to an even node of
		/// the neighbor, so a search path alternates between the two.
		/// </summary>
		internal class CellData
		{
			internal readonly wlMu partitionCell;

			internal readonly PreRouter.CellNode[] nodes;

			/// <summary>
			/// Set by ClearPenalty for the current search; Expand repeats the clearing on edges
			/// created later, GetEstimate skips obstacleCost while it is set, and ComputeDistances
			/// resets it to false.
			/// </summary>
			internal bool penaltyCleared;

			/// <summary>
			/// Cheapest counted penalty among the cell's obstacles, or 0 when it has none; Connect
			/// puts it on edges that start in this cell and GetEstimate adds it to the queue
			/// priority.
			/// </summary>
			internal double obstacleCost;

			/// <summary>
			/// The obstacles counted by AssignObstacles; HaveSameObstacles compares these as sets.
			/// </summary>
			internal oqwb obstacles;

			/// <summary>
			/// True when wlMu.b returned covering nodes for this cell at creation; such cells take
			/// a node crossing cost on their outgoing connections unless passable.
			/// </summary>
			internal bool coveredByNodes;

			internal oqwb coveringNodes;

			/// <summary>
			/// Marks source cells only while one Update runs; ComputeDistances uses it to fix
			/// distanceBound.
			/// </summary>
			internal bool containsSource;

			/// <summary>
			/// Set once Expand has linked this cell to its neighbors; a neighbor that is already
			/// expanded is skipped, so a pair linked from one side is not linked again from the
			/// other.
			/// </summary>
			internal bool expanded;

			/// <summary>
			/// Allowed-side flags from GetTargetPortSides, set only on target cells during Update
			/// and reset to null afterwards; Connect reads them to re-add port costs.
			/// </summary>
			internal bool[] portSides;

			/// <summary>
			/// Creates the eight nodes in the graph but no edges; owner links and edges are added
			/// by PreRouter.CreateCellData.
			/// </summary>
			internal CellData(wlMu cell, PreRouter.PreRouteGraph graph)
			{
				this.partitionCell = cell;
				this.nodes = new PreRouter.CellNode[8];
				int i = 0;
				while (i < this.nodes.Length)
				{
					this.nodes[i] = graph.CreateNode();
					i++;
				}
			}

			internal virtual bool HasObstacles()
			{
				return this.obstacles.Count > 0;
			}

			/// <summary>
			/// Builds the set once from wlMu.b; when mqf8.b holds for that list the field stays
			/// null, the call returns null and the next call tries again.
			/// </summary>
			internal virtual oqwb GetCoveringNodes()
			{
				if (this.coveringNodes == null)
				{
					IList<object> list = wlMu.b(this.partitionCell);
					if (!mqf8.b<object>(list))
					{
						this.coveringNodes = new oqwb(list.Count);
						for (int i = 0; i < list.Count; i++)
						{
							this.coveringNodes.Add(list[i]);
						}
					}
				}
				return this.coveringNodes;
			}

			/// <summary>
			/// Adds sixteen fixed intra-cell edges: eight cost one bend penalty, four cost two, and
			/// four traversal edges cost the cell's extent measured in units times the edge length
			/// penalty. Example: Vj2V 40, unit 10 and edge length penalty 0.5 give a horizontal
			/// traversal cost of 2.
			/// </summary>
			internal virtual void CreateEdges(PreRouter.PreRouteGraph graph, PenaltySettings costs, double unit)
			{
				double lengthCost = costs.GetBendPenalty();
				double traversalFactor = costs.GetEdgeLengthPenalty();
				double horizontalTraversal = this.partitionCell.Vj2V / unit * traversalFactor;
				double verticalTraversal = this.partitionCell.Aj2A / unit * traversalFactor;
				this.AddLengthEdge(graph, 0, 7, 1, lengthCost);
				this.AddLengthEdge(graph, 0, 3, 1, lengthCost);
				this.AddLengthEdge(graph, 4, 7, 1, lengthCost);
				this.AddLengthEdge(graph, 4, 3, 1, lengthCost);
				this.AddLengthEdge(graph, 6, 5, 1, lengthCost);
				this.AddLengthEdge(graph, 6, 1, 1, lengthCost);
				this.AddLengthEdge(graph, 2, 5, 1, lengthCost);
				this.AddLengthEdge(graph, 2, 1, 1, lengthCost);
				this.AddLengthEdge(graph, 0, 1, 2, lengthCost);
				this.AddLengthEdge(graph, 4, 5, 2, lengthCost);
				this.AddLengthEdge(graph, 6, 7, 2, lengthCost);
				this.AddLengthEdge(graph, 2, 3, 2, lengthCost);
				// Edges 4→1 and 0→5 use the horizontal extent Vj2V, edges 6→3 and 2→7 the vertical
				// extent Aj2A; UpdateTraversalCosts depends on nodes 2 and 6 being the starts of
				// the vertical ones.
				this.AddTraversalEdge(graph, 4, 1, horizontalTraversal);
				this.AddTraversalEdge(graph, 6, 3, verticalTraversal);
				this.AddTraversalEdge(graph, 2, 7, verticalTraversal);
				this.AddTraversalEdge(graph, 0, 5, horizontalTraversal);
			}

			/// <summary>
			/// The factor is kept so UpdateLengthCosts can rescale lengthCost when the bend penalty
			/// changes.
			/// </summary>
			private void AddLengthEdge(PreRouter.PreRouteGraph graph, int from, int to, int factor, double lengthCost)
			{
				PreRouter.CellEdge edge = graph.CreateEdge(this.nodes[from], this.nodes[to]);
				edge.lengthFactor = factor;
				edge.lengthCost = factor * lengthCost;
			}

			/// <summary>
			/// isTraversal lets UpdateTraversalCosts find these edges again among all graph edges.
			/// </summary>
			private void AddTraversalEdge(PreRouter.PreRouteGraph graph, int from, int to, double traversalCost)
			{
				PreRouter.CellEdge edge = graph.CreateEdge(this.nodes[from], this.nodes[to]);
				edge.isTraversal = true;
				edge.traversalCost = traversalCost;
			}

			/// <summary>
			/// Looks the edge up through aApi; CountCrossings uses this to reach the traversal
			/// edges, so CreateEdges must have run first.
			/// </summary>
			internal virtual PreRouter.CellEdge GetEdge(int from, int to)
			{
				return (PreRouter.CellEdge)this.nodes[from].aApi(this.nodes[to]);
			}
		}

		/// <summary>
		/// Factory for CellNode and CellEdge instances; the casts of nodes and edges throughout
		/// PreRouter depend on graph elements coming from here.
		/// </summary>
		internal class PreRouteGraph : zaldaNia.Algorithms.Graph
		{
			internal virtual PreRouter.CellNode CreateNode()
			{
				return new PreRouter.CellNode(this);
			}

			internal virtual PreRouter.CellEdge CreateEdge(rAp6 source, rAp6 target)
			{
				return new PreRouter.CellEdge(this, source, null, target, null, default(WhRH), default(WhRH));
			}
		}

		/// <summary>
		/// Search state lives on the node itself; after each search ComputeDistances resets
		/// distance, visited and queued on the nodes of every cell it records, so the next search
		/// starts clean.
		/// </summary>
		internal class CellNode : rAp6
		{
			/// <summary>
			/// double.MaxValue means not reached in the current search.
			/// </summary>
			internal double distance;

			/// <summary>
			/// True once the node has been given a tentative distance in the current search.
			/// </summary>
			internal bool visited;

			/// <summary>
			/// Set when the node is first put into the queue and cleared when it is popped; a node
			/// still marked visited and queued when the search stops was never settled.
			/// </summary>
			internal bool queued;

			/// <summary>
			/// Set in CreateCellData; the root node has no owner, which is why the search checks
			/// for the root before reading owner.
			/// </summary>
			internal PreRouter.CellData owner;

			protected internal CellNode(zaldaNia.Algorithms.Graph graph) : base(graph)
			{
				this.distance = double.MaxValue;
			}
		}

		/// <summary>
		/// Each cost part is kept separately so one kind can be rewritten when its penalty changes,
		/// or zeroed for one search and restored; GetCost adds them up.
		/// </summary>
		internal class CellEdge : zaldaNia.Algorithms.Edge
		{
			internal double lengthCost;

			/// <summary>
			/// 1 or 2 on bend edges and 0 on traversal and connecting edges, so UpdateLengthCosts
			/// keeps the latter at 0.
			/// </summary>
			internal int lengthFactor;

			internal double traversalCost;

			internal bool isTraversal;

			internal double nodeCrossingCost;

			/// <summary>
			/// Marks edges whose nodeCrossingCost follows the first/last segment penalties and may
			/// be zeroed for one search.
			/// </summary>
			internal bool hasNodeCrossingCost;

			internal double crossingCost;

			/// <summary>
			/// Set only on traversal edges by CountCrossings; UpdateCrossingCosts multiplies it by
			/// the current crossing cost.
			/// </summary>
			internal int crossingCount;

			internal double capacityCost;

			/// <summary>
			/// Marks edges given a capacity cost, so a new penalty value can be applied and
			/// UpdateCapacityCosts can clear them.
			/// </summary>
			internal bool hasCapacityCost;

			internal double portSideCost;

			internal double penalty;

			/// <summary>
			/// Value to return to after a search zeroed penalty; ClearPenalty only touches edges
			/// whose basePenalty is positive.
			/// </summary>
			internal double basePenalty;

			/// <summary>
			/// Every part starts at 0, so a connecting edge between two cells with no obstacles,
			/// covering nodes, port or capacity costs costs 0.
			/// </summary>
			internal virtual double GetCost()
			{
				return this.lengthCost + this.traversalCost + this.nodeCrossingCost + this.crossingCost + this.portSideCost + this.capacityCost + this.penalty;
			}

			protected internal CellEdge(zaldaNia.Algorithms.Graph graph, rAp6 source, zaldaNia.Algorithms.Edge sourceReference, rAp6 target, zaldaNia.Algorithms.Edge targetReference, WhRH sourceOrder, WhRH targetOrder) : base(graph, source, sourceReference, target, targetReference, sourceOrder, targetOrder)
			{
			}
		}

		private readonly QlNU router;

		private readonly Plic partition;

		/// <summary>
		/// Artificial start node; Update links it to nodes 1, 5, 7 and 3 of each target cell for
		/// one search.
		/// </summary>
		private PreRouter.CellNode rootNode;

		private PreRouter.PreRouteGraph graph;

		/// <summary>
		/// Every partition cell that has CellData, in creation order; bulk cost updates and the
		/// distance write-back walk this list.
		/// </summary>
		private lqaY cells;

		/// <summary>
		/// Map from node to the cells in which it is an innermost obstacle node, filled by
		/// RegisterNodes; obtained from XjKM and handed back to XjKM.Djb6.
		/// </summary>
		private NqCc obstacleNodeCells;

		/// <summary>
		/// Nodes found by ClearEnclosingNodePenalties for the current edge; cells blocked by them
		/// are not penalized and they do not make a covered cell impassable.
		/// </summary>
		private oqwb enclosingNodes;

		/// <summary>
		/// Map from group to the cells listing it as an obstacle, filled by RegisterGroup.
		/// </summary>
		private Bqwq groupCells;

		/// <summary>
		/// Groups returned by XjKM.Ej2R for the edge's two ends; their cells are not penalized.
		/// </summary>
		private oqwb endGroups;

		/// <summary>
		/// Node-covered cells whose node crossing cost is waived for the current edge.
		/// </summary>
		private oqwb passableCells;

		/// <summary>
		/// Map from covering node to the cells it covers, filled in CreateCellData.
		/// </summary>
		private NqCc coveringNodeCells;

		/// <summary>
		/// Edges whose nodeCrossingCost was zeroed for this search; restored at the end of Update.
		/// </summary>
		private Phhn clearedCrossingEdges;

		/// <summary>
		/// Edges whose penalty was zeroed for this search; restored from basePenalty at the end of
		/// Update.
		/// </summary>
		private Phhn clearedPenaltyEdges;

		/// <summary>
		/// Edges given a port cost for this search; reset to 0 at the end of Update.
		/// </summary>
		private Phhn portSideEdges;

		/// <summary>
		/// Paths queued by AddPath, applied at the start of the next Update with the costs of that
		/// Update.
		/// </summary>
		private qqOh pendingPaths;

		private DlNB edgeData;

		private PenaltySettings costs;

		private qAKz settings;

		private double lengthUnit;

		/// <summary>
		/// False until an Update finishes its search; GetHeuristicCost returns 0 while false.
		/// </summary>
		private bool valid;

		/// <summary>
		/// Search cutoff: double.MaxValue until a source cell is popped, then that distance plus
		/// two bend penalties; also the base value for estimates.
		/// </summary>
		private double distanceBound;

		/// <summary>
		/// The graph and maps are made later, in Initialize, by the first Update that gets past its
		/// early returns.
		/// </summary>
		internal PreRouter(QlNU router)
		{
			this.router = router;
			this.partition = router.AjcI.ijcp;
			this.pendingPaths = new qqOh();
		}

		/// <summary>
		/// Presizes cells at 30 percent of AYVf() (passed through gqw7.a) when the partition info
		/// is El27, else 50; for example AYVf() of 200 gives 60.
		/// </summary>
		private void Initialize()
		{
			Cl2s partitionInfo = this.partition.Ujc9();
			int capacity = (partitionInfo is El27) ? gqw7.a(((El27)partitionInfo).AYVf() * 0.3) : 50;
			this.cells = new lqaY(capacity);
			this.graph = new PreRouter.PreRouteGraph();
			this.rootNode = this.graph.CreateNode();
			this.obstacleNodeCells = this.router.XjKM.IjbT();
			this.coveringNodeCells = this.router.XjKM.IjbT();
			this.groupCells = new Bqwq();
		}

		/// <summary>
		/// Adds one edge each way between two adjacent cells, from an odd node of one to the facing
		/// even node of the other, chosen by the direction vlMK.a reports from first to second; any
		/// direction other than cqSx, Right and nqSg takes the last pair.
		/// </summary>
		private void ConnectNeighbors(PreRouter.CellData first, PreRouter.CellData second)
		{
			hqSe direction = vlMK.a(first.partitionCell, second.partitionCell);
			if (direction.Equals(hqSe.cqSx))
			{
				this.Connect(second, 5, first, 0);
				this.Connect(first, 1, second, 4);
				return;
			}
			if (direction.Equals(hqSe.Right))
			{
				this.Connect(second, 7, first, 2);
				this.Connect(first, 3, second, 6);
				return;
			}
			if (direction.Equals(hqSe.nqSg))
			{
				this.Connect(second, 1, first, 4);
				this.Connect(first, 5, second, 0);
				return;
			}
			this.Connect(second, 3, first, 6);
			this.Connect(first, 7, second, 2);
		}

		/// <summary>
		/// Returns the stored distance at the node facing the entry's direction; for example an
		/// entry with direction cqSx reads llM9[5]. Gives 0 before a completed Update or when the
		/// cell has CellData but no stored distances, and an estimate when the cell never got
		/// CellData.
		/// </summary>
		internal virtual double GetHeuristicCost(JleK entry)
		{
			if (!this.valid)
			{
				return 0.0;
			}
			hqSe direction = entry.VYAw();
			wlMu cell = entry.HYAt;
			if (cell.tlMU == null)
			{
				return this.EstimateUnprocessedCell(cell);
			}
			if (cell.llM9 == null)
			{
				return 0.0;
			}
			if (direction.Equals(hqSe.cqSx))
			{
				return cell.llM9[5];
			}
			if (direction.Equals(hqSe.nqSg))
			{
				return cell.llM9[1];
			}
			if (direction.Equals(hqSe.Right))
			{
				return cell.llM9[7];
			}
			return cell.llM9[3];
		}

		/// <summary>
		/// For a cell the search never created, takes distanceBound minus the cheapest penalty
		/// found in the cell, clamped at 0. Example: bound 7 and a cheapest obstacle cost of 3 give
		/// 4; a cell with no counted obstacle gives the full bound.
		/// </summary>
		private double EstimateUnprocessedCell(wlMu cell)
		{
			double cost = 0.0;
			double nodeCost = this.costs.GetNodeLabelCrossingPenalty();
			double groupCost = this.costs.GetMinimumNodeToEdgeDistancePenalty();
			double labelCost = this.costs.GetMinimumGroupNodeToEdgeDistancePenalty();
			double groupNodeCost = this.costs.GetEdgeLabelCrossingPenalty();
			iACM edge = this.edgeData.gYh9();
			object source = edge.Xj78.tYlv();
			object target = edge.Target.tYlv();
			// The obstacle scan is skipped when all four obstacle penalties are off, leaving cost
			// at 0.
			if (nodeCost > 0.0 || groupCost > 0.0 || labelCost > 0.0 || groupNodeCost > 0.0)
			{
				double minCost = double.MaxValue;
				IList<object> list = this.partition.HYq3(cell);
				for (int i = 0; i < list.Count; i++)
				{
					object obstacle = ((YlMA)list[i]).tYlv();
					if (obstacle is rAp6)
					{
						rAp6 node = (rAp6)obstacle;
						// A node for which vYUD holds costs groupNodeCost when that is positive
						// and the node is not enclosing; in every other case a node costs nodeCost
						// unless it is the edge's own source or target.
						if (this.router.GYhR().vYUD(node) && groupNodeCost > 0.0 && !this.enclosingNodes.Contains(node))
						{
							minCost = Math.Min(minCost, groupNodeCost);
						}
						else if (nodeCost > 0.0 && !object.ReferenceEquals(source, node) && !object.ReferenceEquals(target, node))
						{
							minCost = Math.Min(minCost, nodeCost);
						}
					}
					else if (groupCost > 0.0 && obstacle is CA8V.wA8h && !this.endGroups.Contains(((CA8V.wA8h)obstacle).a()))
					{
						minCost = Math.Min(minCost, groupCost);
					}
					else if (labelCost > 0.0 && obstacle is VAKp.gAKv)
					{
						minCost = Math.Min(minCost, labelCost);
					}
				}
				if (minCost != double.MaxValue)
				{
					cost = minCost;
				}
			}
			// The min-first-segment penalty replaces the obstacle cost only when it is larger and
			// some covering node is neither enclosing nor the edge's source or target; the first
			// such node ends the scan.
			double crossingCost = this.costs.GetMinimumFirstSegmentLengthPenalty();
			if (crossingCost > cost && crossingCost > 0.0)
			{
				IList<object> coveringNodes = wlMu.b(cell);
				if (coveringNodes != null && !mqf8.b<object>(coveringNodes))
				{
					for (int j = 0; j < coveringNodes.Count; j++)
					{
						rAp6 node = (rAp6)coveringNodes[j];
						if (!this.enclosingNodes.Contains(node) && !object.ReferenceEquals(node, source) && !object.ReferenceEquals(node, target))
						{
							return Math.Max(0.0, this.distanceBound - crossingCost);
						}
					}
				}
			}
			return Math.Max(0.0, this.distanceBound - cost);
		}

		internal virtual void Update(DlNB data)
		{
			this.edgeData = data;
			// valid stays false on every early return below, so GetHeuristicCost then yields 0 for
			// this edge.
			this.valid = false;
			if (!this.edgeData.pj7n().c() || this.edgeData.pj7n().Vjew() || this.edgeData.IYhK())
			{
				return;
			}
			iACM edge = this.edgeData.gYh9();
			// Self-loops and edges for which rjkY holds get no estimates.
			if (object.ReferenceEquals(edge.Xj78, edge.Target) || edge.rjkY())
			{
				return;
			}
			if (PreRouter.IsExcluded(edge.Xj78.tYlv()) || PreRouter.IsExcluded(edge.Target.tYlv()) || PreRouter.EndsOverlap(this.edgeData))
			{
				return;
			}
			// Cleanup sets graph to null, so this also rebuilds everything after a cleanup.
			if (this.graph == null)
			{
				this.Initialize();
			}
			qAKz newSettings = this.edgeData.gYh9().lj74();
			PenaltySettings newCosts = newSettings.xj7x;
			// On the first call the stored settings and costs are null, both comparisons report
			// equal and no existing edge is rewritten. Capacity is recounted with the stored
			// GetBendsInNodeToEdgeDistancePenalty value; UpdateCapacityCostValues below replaces
			// it when that penalty changed.
			if (!PreRouter.HaveSameSettings(newSettings, this.settings))
			{
				this.UpdateCapacityCosts(newSettings);
			}
			if (!PreRouter.HaveSameCosts(newCosts, this.costs))
			{
				this.UpdateCrossingCosts(newCosts);
				this.UpdateNodeCrossingCosts(newCosts);
				this.UpdateLengthCosts(newCosts);
				this.UpdateTraversalCosts(newCosts);
				this.UpdateCapacityCostValues(newCosts);
				this.UpdateObstacleCosts(newCosts);
			}
			// Both values must be stored before pendingPaths is drained, since ProcessPath reads
			// this.costs and this.settings.
			this.settings = newSettings;
			this.costs = newCosts;
			// Value restored on edges whose node crossing cost is zeroed during this search.
			double nodeCrossingCost = Math.Min(this.costs.GetMinimumFirstSegmentLengthPenalty(), this.costs.GetMinimumLastSegmentLengthPenalty());
			this.lengthUnit = data.TYhx();
			while (!this.pendingPaths.kqOp())
			{
				this.ProcessPath((zaldaNia.Layout.Router.Polyline.Path)this.pendingPaths.WqO9());
			}
			// Fresh per-edge sets; whatever is recorded in them is undone after the search.
			this.clearedCrossingEdges = new Phhn();
			this.clearedPenaltyEdges = new Phhn();
			this.portSideEdges = new Phhn();
			double portSideCost = this.costs.GetPortViolationPenalty();
			this.passableCells = new oqwb();
			this.enclosingNodes = new oqwb();
			// endGroups is only rebuilt when AjcI.CjMj() holds.
			if (this.router.AjcI.CjMj())
			{
				this.endGroups = new oqwb();
				this.ClearGroupPenalties(this.edgeData.RYh1().Source);
				this.ClearGroupPenalties(this.edgeData.RYh1().Target);
			}
			// This clearing runs before the target and source cells are made, so cells created
			// afterwards compare against enclosingNodes and endGroups themselves through the
			// checkEnds flag.
			this.ClearEnclosingNodePenalties(this.edgeData.gYh9().Xj78.hj80());
			this.ClearEnclosingNodePenalties(this.edgeData.gYh9().Target.hj80());
			this.ClearCoveredCellCosts(this.edgeData.RYh1().Source);
			this.ClearCoveredCellCosts(this.edgeData.RYh1().Target);
			Phhn rootEdges = new Phhn();
			// All target cells share one port-side array, or null when no side restriction
			// applies.
			bool[] portSides = this.GetTargetPortSides(data);
			for (int i = 0; i < data.DYhb(); i++)
			{
				wlMu targetCell = data.pYhM(i);
				PreRouter.CellData targetData = targetCell.tlMU;
				if (targetData == null)
				{
					targetData = this.CreateCellData(targetCell);
				}
				targetData.portSides = portSides;
				this.ClearPenalty(targetData);
				// Root edges are created with every cost part at 0, so the reached target nodes
				// start at the root's distance.
				rootEdges.Add(this.graph.CreateEdge(this.rootNode, targetData.nodes[1]));
				rootEdges.Add(this.graph.CreateEdge(this.rootNode, targetData.nodes[5]));
				rootEdges.Add(this.graph.CreateEdge(this.rootNode, targetData.nodes[7]));
				rootEdges.Add(this.graph.CreateEdge(this.rootNode, targetData.nodes[3]));
				PreRouter.AddPortSideCosts(targetData, portSides, this.portSideEdges, portSideCost);
			}
			for (int j = 0; j < data.qYh6(); j++)
			{
				wlMu sourceCell = data.YYhB(j);
				PreRouter.CellData sourceData = sourceCell.tlMU;
				if (sourceData == null)
				{
					sourceData = this.CreateCellData(sourceCell);
				}
				// Source and target cells always start with their penalties lifted, so obstacles
				// at the ends do not count.
				sourceData.containsSource = true;
				this.ClearPenalty(sourceData);
			}
			this.ComputeDistances(this.graph, this.rootNode);
			// Undo the per-search changes: port costs, source and port-side marks, root edges,
			// zeroed crossing costs and zeroed penalties.
			for (fqJR cursor = this.portSideEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				((PreRouter.CellEdge)cursor.SjnK).portSideCost = 0.0;
			}
			for (int k = 0; k < data.qYh6(); k++)
			{
				data.YYhB(k).tlMU.containsSource = false;
			}
			for (int m = 0; m < data.DYhb(); m++)
			{
				data.pYhM(m).tlMU.portSides = null;
			}
			for (fqJR cursor = rootEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				this.graph.kjbl(cursor.SjnK);
			}
			for (fqJR cursor = this.clearedCrossingEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				((PreRouter.CellEdge)cursor.SjnK).nodeCrossingCost = nodeCrossingCost;
			}
			// basePenalty still holds the value SetPenalty or Connect assigned, so each zeroed
			// edge gets it back.
			for (fqJR cursor = this.clearedPenaltyEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				PreRouter.CellEdge cellEdge = (PreRouter.CellEdge)cursor.SjnK;
				cellEdge.penalty = cellEdge.basePenalty;
			}
			this.valid = true;
		}

		/// <summary>
		/// Update skips edges whose source or target object is a UACt.HACs.
		/// </summary>
		private static bool IsExcluded(object item)
		{
			return item is UACt.HACs;
		}

		/// <summary>
		/// Runs only when one of the four obstacle penalties changed: returns the old node map to
		/// XjKM, takes a new one, empties groupCells and rescans every known cell with checkEnds
		/// false, since no search is running.
		/// </summary>
		private void UpdateObstacleCosts(PenaltySettings newCosts)
		{
			if (!PreRouter.HaveSameObstacleCosts(newCosts, this.costs))
			{
				if (this.obstacleNodeCells != null)
				{
					this.router.XjKM.Djb6(this.obstacleNodeCells);
				}
				this.obstacleNodeCells = this.router.XjKM.IjbT();
				this.groupCells = new Bqwq();
				for (int i = 0; i < this.cells.a(); i++)
				{
					wlMu cell = (wlMu)this.cells.b(i);
					this.AssignObstacles(cell, newCosts, false);
				}
			}
		}

		/// <summary>
		/// An obstacle counts only when the penalty for its kind is positive, and the cell's cost
		/// is the cheapest counted one. Example: a node without vYUD at nodeCost 5 and a VAKp.gAKv
		/// label at labelCost 2 give obstacleCost 2.
		/// </summary>
		private void AssignObstacles(wlMu cell, PenaltySettings costs, bool checkEnds)
		{
			double nodeCost = costs.GetNodeLabelCrossingPenalty();
			double groupCost = costs.GetMinimumNodeToEdgeDistancePenalty();
			double labelCost = costs.GetMinimumGroupNodeToEdgeDistancePenalty();
			double groupNodeCost = costs.GetEdgeLabelCrossingPenalty();
			PreRouter.CellData cellData = cell.tlMU;
			Cqsf obstacleNodes = new Cqsf();
			oqwb cellObstacles = new oqwb();
			double minCost = double.MaxValue;
			IList<object> list = this.partition.HYq3(cell);
			for (int i = 0; i < list.Count; i++)
			{
				object obstacle = ((YlMA)list[i]).tYlv();
				if (obstacle is rAp6)
				{
					if (this.router.GYhR().vYUD((rAp6)obstacle))
					{
						if (groupNodeCost > 0.0)
						{
							obstacleNodes.Add(obstacle);
							cellObstacles.Add(obstacle);
							minCost = Math.Min(minCost, groupNodeCost);
						}
					}
					else if (nodeCost > 0.0)
					{
						cellObstacles.Add(obstacle);
						minCost = Math.Min(minCost, nodeCost);
					}
				}
				else if (groupCost > 0.0 && obstacle is CA8V.wA8h)
				{
					gAYd group = ((CA8V.wA8h)obstacle).a();
					this.RegisterGroup(cellData, group, checkEnds);
					cellObstacles.Add(obstacle);
					minCost = Math.Min(minCost, groupCost);
				}
				else if (labelCost > 0.0 && obstacle is VAKp.gAKv)
				{
					cellObstacles.Add(obstacle);
					minCost = Math.Min(minCost, labelCost);
				}
			}
			if (cellObstacles.Count > 0)
			{
				cellData.obstacleCost = minCost;
				this.SetPenalty(cellData, minCost);
				// Only a cell whose counted obstacles are all nodes for which vYUD holds is
				// indexed by node, so clearing an enclosing node never lifts a penalty that also
				// comes from a label, group or plain node.
				if (cellObstacles.Count == obstacleNodes.Count)
				{
					this.RegisterNodes(cellData, obstacleNodes, checkEnds);
				}
			}
			else
			{
				// With no counted obstacles the cell keeps no cost; penalties already on its edges
				// are not touched here.
				cellData.obstacleCost = 0.0;
			}
			cellData.obstacles = cellObstacles;
		}

		/// <summary>
		/// Recomputes traversal edges from the owning cell's extent in lengthUnit; edges starting
		/// at node 2 or 6 use Aj2A, the others Vj2V.
		/// </summary>
		private void UpdateTraversalCosts(PenaltySettings newCosts)
		{
			if (newCosts.GetEdgeLengthPenalty() != this.costs.GetEdgeLengthPenalty())
			{
				double traversalFactor = newCosts.GetEdgeLengthPenalty();
				for (fqJR cursor = this.graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
					if (edge.isTraversal)
					{
						PreRouter.CellNode node = (PreRouter.CellNode)edge.Source;
						PreRouter.CellData cellData = node.owner;
						bool vertical = object.ReferenceEquals(cellData.nodes[2], node) || object.ReferenceEquals(cellData.nodes[6], node);
						double size = vertical ? cellData.partitionCell.Aj2A : cellData.partitionCell.Vj2V;
						double relativeSize = size / this.lengthUnit;
						edge.traversalCost = relativeSize * traversalFactor;
					}
				}
			}
		}

		/// <summary>
		/// Only lengthFactor differs per edge, so the new bend penalty rescales all edges in one
		/// pass; factor-0 edges stay at 0.
		/// </summary>
		private void UpdateLengthCosts(PenaltySettings newCosts)
		{
			if (newCosts.GetBendPenalty() != this.costs.GetBendPenalty())
			{
				double lengthCost = newCosts.GetBendPenalty();
				for (fqJR cursor = this.graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
					edge.lengthCost = edge.lengthFactor * lengthCost;
				}
			}
		}

		/// <summary>
		/// Only edges marked hasNodeCrossingCost are changed; the new value is the smaller of the
		/// first and last segment penalties.
		/// </summary>
		private void UpdateNodeCrossingCosts(PenaltySettings newCosts)
		{
			if (newCosts.GetMinimumFirstSegmentLengthPenalty() != this.costs.GetMinimumFirstSegmentLengthPenalty() || newCosts.GetMinimumLastSegmentLengthPenalty() != this.costs.GetMinimumLastSegmentLengthPenalty())
			{
				double nodeCrossingCost = Math.Min(newCosts.GetMinimumFirstSegmentLengthPenalty(), newCosts.GetMinimumLastSegmentLengthPenalty());
				for (fqJR cursor = this.graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
					if (edge.hasNodeCrossingCost)
					{
						edge.nodeCrossingCost = nodeCrossingCost;
					}
				}
			}
		}

		/// <summary>
		/// Drops every capacity mark and recounts each cell with the new minimum distance KjNz,
		/// since the capacity limits depend on it.
		/// </summary>
		private void UpdateCapacityCosts(qAKz newSettings)
		{
			for (fqJR cursor = this.graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
				if (edge.hasCapacityCost)
				{
					edge.hasCapacityCost = false;
					edge.capacityCost = 0.0;
				}
			}
			for (int i = 0; i < this.cells.a(); i++)
			{
				wlMu cell = (wlMu)this.cells.b(i);
				PreRouter.CellData cellData = cell.tlMU;
				this.UpdateCapacity(cell, cellData, newSettings.KjNz(), this.costs.GetBendsInNodeToEdgeDistancePenalty());
			}
		}

		/// <summary>
		/// Only edges already marked by SetCapacityCost get the new value.
		/// </summary>
		private void UpdateCapacityCostValues(PenaltySettings newCosts)
		{
			if (newCosts.GetBendsInNodeToEdgeDistancePenalty() != this.costs.GetBendsInNodeToEdgeDistancePenalty())
			{
				double capacityCost = newCosts.GetBendsInNodeToEdgeDistancePenalty();
				for (fqJR cursor = this.graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
					if (edge.hasCapacityCost)
					{
						edge.capacityCost = capacityCost;
					}
				}
			}
		}

		/// <summary>
		/// Each edge's crossing cost scales with its stored crossingCount; edges without counts end
		/// at 0.
		/// </summary>
		private void UpdateCrossingCosts(PenaltySettings newCosts)
		{
			if (PreRouter.GetCrossingCost(newCosts) != PreRouter.GetCrossingCost(this.costs))
			{
				double crossingCost = PreRouter.GetCrossingCost(newCosts);
				for (fqJR cursor = this.graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
					edge.crossingCost = crossingCost * edge.crossingCount;
				}
			}
		}

		/// <summary>
		/// The smallest of the edge, node and group node crossing penalties; penalties 3, 1 and 2
		/// give 1.
		/// </summary>
		private static double GetCrossingCost(PenaltySettings costs)
		{
			return Math.Min(Math.Min(costs.GetEdgeCrossingPenalty(), costs.GetNodeCrossingPenalty()), costs.GetGroupNodeCrossingPenalty());
		}

		/// <summary>
		/// Records each group of the node from XjKM.Ej2R as an end group and lifts penalties in
		/// cells already known to hold it; cells made later are handled by RegisterGroup.
		/// </summary>
		private void ClearGroupPenalties(rAp6 node)
		{
			gAYd[] groups = this.router.XjKM.Ej2R(node);
			for (int i = 0; i < groups.Length; i++)
			{
				gAYd group = groups[i];
				this.endGroups.Add(group);
				lqaY cellList = (lqaY)this.groupCells[group];
				if (cellList != null)
				{
					for (int j = 0; j < cellList.a(); j++)
					{
						PreRouter.CellData cellData = (PreRouter.CellData)cellList.b(j);
						this.ClearPenalty(cellData);
					}
				}
			}
		}

		/// <summary>
		/// Only the odd nodes, the start points of edges Connect adds, are visited; the flag lets
		/// Expand repeat the clearing on edges added after this call.
		/// </summary>
		private void ClearPenalty(PreRouter.CellData cellData)
		{
			PreRouter.CellNode[] nodes = cellData.nodes;
			this.ClearPenalty(nodes[1]);
			this.ClearPenalty(nodes[5]);
			this.ClearPenalty(nodes[7]);
			this.ClearPenalty(nodes[3]);
			cellData.penaltyCleared = true;
		}

		/// <summary>
		/// Zeroes only edges with a positive basePenalty and records them so Update can restore
		/// them.
		/// </summary>
		private void ClearPenalty(PreRouter.CellNode node)
		{
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
				if (edge.basePenalty > 0.0)
				{
					edge.penalty = 0.0;
					this.clearedPenaltyEdges.Add(edge);
				}
				cursor.fj57();
			}
		}

		private void SetPenalty(PreRouter.CellData cellData, double penalty)
		{
			PreRouter.CellNode[] nodes = cellData.nodes;
			this.SetPenalty(nodes[1], penalty);
			this.SetPenalty(nodes[5], penalty);
			this.SetPenalty(nodes[7], penalty);
			this.SetPenalty(nodes[3], penalty);
		}

		/// <summary>
		/// Both fields are set so a later restore after clearing returns this value.
		/// </summary>
		private void SetPenalty(PreRouter.CellNode node, double penalty)
		{
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
				edge.basePenalty = penalty;
				edge.penalty = penalty;
				cursor.fj57();
			}
		}

		/// <summary>
		/// Finds nodes for which vYUD holds in cells overlapping the given bounds and keeps those
		/// for which QjaU(node).SjbO(area) is true; each one is recorded as enclosing, the
		/// penalties of its indexed cells are lifted and its covered cells are checked for
		/// passability.
		/// </summary>
		private void ClearEnclosingNodePenalties(vAxE area)
		{
			oqwb candidates = this.GetGroupNodesInArea(area);
			IIterator iterator = candidates.ri();
			while (iterator.HasNext())
			{
				rAp6 node = (rAp6)iterator.Next();
				if (this.router.XjKM.QjaU(node).SjbO(area))
				{
					this.enclosingNodes.Add(node);
					lqaY cellList = (lqaY)this.obstacleNodeCells.Get(node);
					if (cellList != null)
					{
						for (int i = 0; i < cellList.a(); i++)
						{
							PreRouter.CellData cellData = (PreRouter.CellData)cellList.b(i);
							this.ClearPenalty(cellData);
						}
					}
					this.ClearCoveredCellCosts(node);
				}
			}
		}

		private oqwb GetGroupNodesInArea(vAxE area)
		{
			IList<object> list = this.partition.kYqO(area);
			oqwb result = new oqwb();
			klQi hierarchy = this.router.GYhR();
			for (int i = 0; i < list.Count; i++)
			{
				IList<object> nodes = wlMu.a((wlMu)list[i]);
				for (int j = 0; j < nodes.Count; j++)
				{
					rAp6 node = (rAp6)nodes[j];
					if (hierarchy.vYUD(node))
					{
						result.Add(node);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A cell with at most one covering node is passable without checking; with more, every
		/// covering node must be enclosing or the edge's source or target. Passable cells lose
		/// their node crossing cost for this search and are not checked again.
		/// </summary>
		private void ClearCoveredCellCosts(rAp6 node)
		{
			lqaY cellList = (lqaY)this.coveringNodeCells.Get(node);
			if (cellList != null)
			{
				for (int i = 0; i < cellList.a(); i++)
				{
					PreRouter.CellData cellData = (PreRouter.CellData)cellList.b(i);
					if (this.passableCells.Contains(cellData))
					{
						continue;
					}
					oqwb coveringNodes = cellData.GetCoveringNodes();
					bool passable = true;
					if (coveringNodes.Count > 1)
					{
						object source = this.edgeData.gYh9().Xj78.tYlv();
						object target = this.edgeData.gYh9().Target.tYlv();
						IIterator iterator = coveringNodes.ri();
						while (iterator.HasNext())
						{
							rAp6 coveringNode = (rAp6)iterator.Next();
							if (!this.enclosingNodes.Contains(coveringNode) && !object.ReferenceEquals(source, coveringNode) && !object.ReferenceEquals(target, coveringNode))
							{
								passable = false;
								break;
							}
						}
					}
					if (passable)
					{
						this.ClearNodeCrossingCost(cellData);
						this.passableCells.Add(cellData);
					}
				}
			}
		}

		private void ClearNodeCrossingCost(PreRouter.CellData cellData)
		{
			PreRouter.CellNode[] nodes = cellData.nodes;
			this.ClearNodeCrossingCost(nodes[1]);
			this.ClearNodeCrossingCost(nodes[5]);
			this.ClearNodeCrossingCost(nodes[7]);
			this.ClearNodeCrossingCost(nodes[3]);
		}

		private void ClearNodeCrossingCost(PreRouter.CellNode node)
		{
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
				if (edge.hasNodeCrossingCost)
				{
					edge.nodeCrossingCost = 0.0;
					this.clearedCrossingEdges.Add(edge);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Order matters: owner links and tlMU must exist before AssignObstacles reads cell.tlMU,
		/// and the intra-cell edges before CountCrossings looks them up with GetEdge. The cell is
		/// also indexed under each covering node and marked passable when every one of them is
		/// enclosing or the edge's own source or target.
		/// </summary>
		private PreRouter.CellData CreateCellData(wlMu cell)
		{
			PreRouter.CellData cellData = new PreRouter.CellData(cell, this.graph);
			for (int i = 0; i < cellData.nodes.Length; i++)
			{
				cellData.nodes[i].owner = cellData;
			}
			cell.tlMU = cellData;
			this.AssignObstacles(cell, this.costs, true);
			cellData.CreateEdges(this.graph, this.costs, this.lengthUnit);
			this.cells.a(cell);
			this.CountCrossings(cell, cellData, PreRouter.GetCrossingCost(this.costs));
			IList<object> list = wlMu.b(cell);
			if (list != null && !mqf8.b<object>(list))
			{
				cellData.coveredByNodes = true;
				bool passable = true;
				object source = this.edgeData.gYh9().Xj78.tYlv();
				object target = this.edgeData.gYh9().Target.tYlv();
				for (int j = 0; j < list.Count; j++)
				{
					rAp6 node = (rAp6)list[j];
					lqaY cellList = (lqaY)this.coveringNodeCells.Get(node);
					if (cellList == null)
					{
						cellList = new lqaY();
						this.coveringNodeCells.Set(node, cellList);
					}
					cellList.a(cellData);
					if (!this.enclosingNodes.Contains(node) && !object.ReferenceEquals(node, source) && !object.ReferenceEquals(node, target))
					{
						passable = false;
					}
				}
				if (passable)
				{
					this.passableCells.Add(cellData);
				}
			}
			return cellData;
		}

		/// <summary>
		/// Counts segments of kind 0 or 1 in the cell; vertical ones go on edges 6→3 and 2→7, the
		/// rest on 0→5 and 4→1. Counts restart from 0, so repeated calls from ProcessPath do not
		/// add up. Example: three vertical segments at crossing cost 2 give 6 on each vertical
		/// traversal edge.
		/// </summary>
		private void CountCrossings(wlMu cell, PreRouter.CellData cellData, double crossingCost)
		{
			qqOh segments = cell.sYlc().d();
			// With no segments the edges keep their previous counts and costs.
			if (segments != null && !segments.kqOp())
			{
				PreRouter.CellEdge verticalFirst = cellData.GetEdge(6, 3);
				verticalFirst.crossingCount = 0;
				PreRouter.CellEdge verticalSecond = cellData.GetEdge(2, 7);
				verticalSecond.crossingCount = 0;
				PreRouter.CellEdge horizontalFirst = cellData.GetEdge(0, 5);
				horizontalFirst.crossingCount = 0;
				PreRouter.CellEdge horizontalSecond = cellData.GetEdge(4, 1);
				horizontalSecond.crossingCount = 0;
				for (HhGx entry = segments.kqOD; entry != null; entry = entry.ShGg())
				{
					ulb3 segment = (ulb3)entry.AhGX;
					sbyte kind = (sbyte)segment.Wjg7;
					if (kind == 0 || kind == 1)
					{
						if (segment.WYqC().Vertical)
						{
							verticalFirst.crossingCount++;
							verticalSecond.crossingCount++;
						}
						else
						{
							horizontalFirst.crossingCount++;
							horizontalSecond.crossingCount++;
						}
					}
				}
				verticalFirst.crossingCost = verticalFirst.crossingCount * crossingCost;
				verticalSecond.crossingCost = verticalSecond.crossingCount * crossingCost;
				horizontalFirst.crossingCost = horizontalFirst.crossingCount * crossingCost;
				horizontalSecond.crossingCost = horizontalSecond.crossingCount * crossingCost;
			}
		}

		/// <summary>
		/// With checkEnds, a cell holding one of the edge's end groups has its penalty lifted at
		/// once, since ClearGroupPenalties ran before this cell existed.
		/// </summary>
		private void RegisterGroup(PreRouter.CellData cellData, gAYd group, bool checkEnds)
		{
			if (checkEnds && this.endGroups.Contains(group))
			{
				this.ClearPenalty(cellData);
			}
			lqaY cellList = (lqaY)this.groupCells[group];
			if (cellList == null)
			{
				cellList = new lqaY();
				this.groupCells[group] = cellList;
			}
			cellList.a(cellData);
		}

		/// <summary>
		/// Skips any node that is the MYUt parent of another node in the set, so only the innermost
		/// nodes index the cell. Example: a cell holding a node and its parent is indexed only
		/// under the child.
		/// </summary>
		private void RegisterNodes(PreRouter.CellData cellData, Cqsf nodes, bool checkEnds)
		{
			klQi hierarchy = this.router.GYhR();
			oqwb parents = new oqwb();
			gqJh cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				rAp6 parent = hierarchy.MYUt(node);
				parents.Add(parent);
				cursor.fj57();
			}
			cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (!parents.Contains(node))
				{
					lqaY cellList = (lqaY)this.obstacleNodeCells.Get(node);
					if (cellList == null)
					{
						cellList = new lqaY();
						this.obstacleNodeCells.Set(node, cellList);
					}
					cellList.a(cellData);
					if (checkEnds && this.enclosingNodes.Contains(node))
					{
						this.ClearPenalty(cellData);
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Merges the four side flags of all candidates from AjkV().a(false); a candidate whose
		/// WjI7() is lqzF.oqCM makes the result null, as does a null list or one for which mqf8.b
		/// holds, and AddPortSideCosts then adds nothing.
		/// </summary>
		private bool[] GetTargetPortSides(DlNB data)
		{
			IList<object> list = data.gYh9().AjkV().a(false);
			if (list == null || mqf8.b<object>(list))
			{
				return null;
			}
			bool[] array = new bool[4];
			for (int i = 0; i < list.Count; i++)
			{
				LllN candidate = (LllN)list[i];
				if (candidate.WjI7() == lqzF.oqCM)
				{
					return null;
				}
				if (candidate.WjIM(lqzF.WjIE))
				{
					array[0] = true;
				}
				if (candidate.WjIM(lqzF.WjIi))
				{
					array[1] = true;
				}
				if (candidate.WjIM(lqzF.WjIJ))
				{
					array[2] = true;
				}
				if (candidate.WjIM(lqzF.qqj0))
				{
					array[3] = true;
				}
			}
			return array;
		}

		/// <summary>
		/// Each side without an allowed flag gets the port violation penalty on its node's edges:
		/// flag 0 maps to node 1, flag 1 to node 3, flag 2 to node 5 and flag 3 to node 7.
		/// </summary>
		private static void AddPortSideCosts(PreRouter.CellData cellData, bool[] portSides, Phhn edges, double cost)
		{
			if (portSides != null)
			{
				if (!portSides[0])
				{
					PreRouter.AddPortSideCost(cellData.nodes[1].BApE(null), edges, cost);
				}
				if (!portSides[1])
				{
					PreRouter.AddPortSideCost(cellData.nodes[3].BApE(null), edges, cost);
				}
				if (!portSides[2])
				{
					PreRouter.AddPortSideCost(cellData.nodes[5].BApE(null), edges, cost);
				}
				if (!portSides[3])
				{
					PreRouter.AddPortSideCost(cellData.nodes[7].BApE(null), edges, cost);
				}
			}
		}

		/// <summary>
		/// Only edges with no port cost yet are changed and recorded, so an edge reached again from
		/// Connect is not listed twice.
		/// </summary>
		private static void AddPortSideCost(fqJR cursor, Phhn edges, double cost)
		{
			while (cursor.vj5N())
			{
				PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
				if (edge.portSideCost == 0.0)
				{
					edge.portSideCost = cost;
					edges.Add(edge);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Paths are queued only when AjcI.Pjkd() is false and affect costs from the next Update
		/// on.
		/// </summary>
		internal virtual void AddPath(zaldaNia.Layout.Router.Polyline.Path path)
		{
			if (!this.router.AjcI.Pjkd())
			{
				this.pendingPaths.Add(path);
			}
		}

		/// <summary>
		/// For each entry with a predecessor and a segment, recounts crossings and capacity in the
		/// predecessor's cell when that cell has CellData; cells made later count their crossings
		/// in CreateCellData. Nothing is done when both crossing and capacity costs are off.
		/// </summary>
		private void ProcessPath(zaldaNia.Layout.Router.Polyline.Path path)
		{
			double crossingCost = PreRouter.GetCrossingCost(this.costs);
			double capacityCost = this.costs.GetBendsInNodeToEdgeDistancePenalty();
			double minDistance = this.settings.KjNz();
			if (crossingCost <= 0.0 && capacityCost <= 0.0)
			{
				return;
			}
			lqaY entries = path.uYlJ();
			for (int i = 0; i < entries.a(); i++)
			{
				JleK entry = (JleK)entries.b(i);
				JleK previous = entry.sYAs();
				ulb3 segment = entry.sYV3();
				if (previous == null || segment == null)
				{
					continue;
				}
				PreRouter.CellData cellData = previous.HYAt.tlMU;
				if (cellData == null)
				{
					continue;
				}
				wlMu cell = previous.HYAt;
				if (crossingCost > 0.0)
				{
					this.CountCrossings(cell, cellData, crossingCost);
				}
				if (capacityCost > 0.0 && minDistance > 0.0)
				{
					this.UpdateCapacity(cell, cellData, minDistance, capacityCost);
				}
			}
		}

		/// <summary>
		/// Counts segment ends per side, each distinct wYlE once unless lj5o is positive, and
		/// compares with 1 + floor(extent / minDistance). Example: Aj2A 25 and minDistance 10 give
		/// 3, so four ends on the cqSx side put the capacity cost on node 1's edges.
		/// </summary>
		private void UpdateCapacity(wlMu cell, PreRouter.CellData cellData, double minDistance, double capacityCost)
		{
			int[] counts = new int[4];
			oqwb[] seen = new oqwb[]
			{
				new oqwb(),
				new oqwb(),
				new oqwb(),
				new oqwb()
			};
			qqOh segments = cell.sYlc().d();
			if (segments == null || segments.kqOp())
			{
				return;
			}
			for (HhGx entry = segments.kqOD; entry != null; entry = entry.ShGg())
			{
				ulb3 segment = (ulb3)entry.AhGX;
				hqSe entryDirection = segment.VYAw();
				if (entryDirection != null)
				{
					// The entry side takes HqSk of the direction before the side index; the exit
					// side uses the direction itself.
					int side = entryDirection.HqSk.xqS2();
					if (segment.PYA8().lj5o > 0.0 || seen[side].Add(segment.PYA8().wYlE))
					{
						counts[side]++;
					}
				}
				hqSe exitDirection = segment.WYqC();
				if (exitDirection != null)
				{
					int side = exitDirection.xqS2();
					if (segment.vYqJ().lj5o > 0.0 || seen[side].Add(segment.vYqJ().wYlE))
					{
						counts[side]++;
					}
				}
			}
			int verticalCapacity = 1 + gqw7.a(Math.Floor(cell.Aj2A / minDistance));
			int horizontalCapacity = 1 + gqw7.a(Math.Floor(cell.Vj2V / minDistance));
			if (counts[hqSe.cqSx.xqS2()] > verticalCapacity)
			{
				this.SetCapacityCost(capacityCost, cellData.nodes[1]);
			}
			if (counts[hqSe.nqSg.xqS2()] > verticalCapacity)
			{
				this.SetCapacityCost(capacityCost, cellData.nodes[5]);
			}
			if (counts[hqSe.Right.xqS2()] > horizontalCapacity)
			{
				this.SetCapacityCost(capacityCost, cellData.nodes[3]);
			}
			if (counts[hqSe.Left.xqS2()] > horizontalCapacity)
			{
				this.SetCapacityCost(capacityCost, cellData.nodes[7]);
			}
		}

		/// <summary>
		/// Walks mApB edges, unlike the penalty helpers, and only ever sets the cost; clearing
		/// happens in UpdateCapacityCosts.
		/// </summary>
		private void SetCapacityCost(double capacityCost, PreRouter.CellNode node)
		{
			fqJR cursor = node.mApB(null);
			while (cursor.vj5N())
			{
				PreRouter.CellEdge edge = (PreRouter.CellEdge)cursor.SjnK;
				edge.capacityCost = capacityCost;
				edge.hasCapacityCost = true;
				cursor.fj57();
			}
		}

		/// <summary>
		/// Best-first search from the root: the queue priority is the distance plus GetEstimate for
		/// the node's cell, while node.distance keeps the plain path cost. A cell is expanded when
		/// one of its nodes is first popped. After a source cell is popped the search runs on until
		/// distances pass that value plus two bend penalties; a source at 5 with bend penalty 1
		/// gives a bound of 7.
		/// </summary>
		private void ComputeDistances(zaldaNia.Algorithms.Graph cellGraph, PreRouter.CellNode start)
		{
			// When yAmf() is 0 the method returns before searching and distanceBound keeps its
			// previous value.
			if (cellGraph.yAmf() == 0)
			{
				return;
			}
			Xqs9 queue = new Xqs9(cellGraph);
			start.distance = 0.0;
			queue.a(start, 0.0);
			bool sourceReached = false;
			this.distanceBound = double.MaxValue;
			while (!queue.d())
			{
				PreRouter.CellNode node = (PreRouter.CellNode)queue.a();
				node.queued = false;
				double distance = node.distance;
				if (distance > this.distanceBound)
				{
					break;
				}
				if (!sourceReached && !object.ReferenceEquals(node, this.rootNode) && node.owner.containsSource)
				{
					this.distanceBound = distance + 2.0 * this.costs.GetBendPenalty();
					sourceReached = true;
				}
				if (!object.ReferenceEquals(node, this.rootNode) && !node.owner.expanded)
				{
					this.Expand(node);
				}
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
				{
					PreRouter.CellNode target = (PreRouter.CellNode)edge.Target;
					double newDistance = distance + ((PreRouter.CellEdge)edge).GetCost();
					// A known node is only improved by more than 1E-07, so rounding noise does not
					// requeue it.
					if (target.visited || object.ReferenceEquals(target, start))
					{
						if (newDistance + 1E-07 < target.distance)
						{
							target.distance = newDistance;
							if (queue.a(target))
							{
								queue.b(target, newDistance + this.GetEstimate(target));
							}
							else
							{
								queue.a(target, newDistance + this.GetEstimate(target));
							}
							target.visited = true;
						}
					}
					else
					{
						target.distance = newDistance;
						queue.a(target, newDistance + this.GetEstimate(target));
						target.queued = true;
						target.visited = true;
					}
				}
			}
			// Running out of nodes without popping a source cell is an error rather than a zero
			// estimate.
			if (!sourceReached)
			{
				throw new InvalidOperationException("Did not reach source cell in pre-routing.");
			}
			// Writes one value per node into llM9 and resets the node for the next search. Nodes
			// beyond the bound or never settled get distanceBound minus the cell's estimate,
			// clamped at 0: with bound 7 and estimate 3 that is 4; with estimate 0 it is the bound
			// itself.
			for (int i = 0; i < this.cells.a(); i++)
			{
				wlMu cell = (wlMu)this.cells.b(i);
				if (cell.llM9 == null)
				{
					cell.llM9 = new double[8];
				}
				PreRouter.CellData cellData = cell.tlMU;
				for (int j = 0; j < 8; j++)
				{
					PreRouter.CellNode cellNode = cellData.nodes[j];
					double nodeDistance = cellNode.distance;
					if (nodeDistance > this.distanceBound || (cellNode.visited && cellNode.queued))
					{
						double estimate = this.GetEstimate(cellNode);
						if (estimate > 0.0)
						{
							cell.llM9[j] = Math.Max(0.0, this.distanceBound - estimate);
						}
						else
						{
							cell.llM9[j] = this.distanceBound;
						}
					}
					else
					{
						cell.llM9[j] = nodeDistance;
					}
					cellNode.distance = double.MaxValue;
					cellNode.visited = false;
					cellNode.queued = false;
				}
				cellData.penaltyCleared = false;
			}
		}

		/// <summary>
		/// Adds the smaller first/last segment penalty for node-covered cells that are not
		/// passable, and obstacleCost for cells with obstacles whose penalty is not lifted; the two
		/// can add up.
		/// </summary>
		private double GetEstimate(PreRouter.CellNode node)
		{
			PreRouter.CellData cellData = node.owner;
			double estimate = 0.0;
			if (cellData.coveredByNodes && !this.passableCells.Contains(cellData))
			{
				estimate += Math.Min(this.costs.GetMinimumFirstSegmentLengthPenalty(), this.costs.GetMinimumLastSegmentLengthPenalty());
			}
			if (cellData.HasObstacles() && !cellData.penaltyCleared)
			{
				estimate += cellData.obstacleCost;
			}
			return estimate;
		}

		/// <summary>
		/// Creates missing neighbor cells, links only to neighbors not yet expanded, then repeats
		/// the penalty and crossing clearing of both cells because Connect gives the new edges
		/// their full costs.
		/// </summary>
		private void Expand(PreRouter.CellNode node)
		{
			PreRouter.CellData cellData = node.owner;
			cellData.expanded = true;
			IList<object> neighbors = this.partition.tYqu(cellData.partitionCell);
			for (int i = 0; i < neighbors.Count; i++)
			{
				wlMu neighbor = (wlMu)neighbors[i];
				PreRouter.CellData neighborData = neighbor.tlMU;
				if (neighborData == null)
				{
					neighborData = this.CreateCellData(neighbor);
				}
				if (neighborData.expanded)
				{
					continue;
				}
				this.ConnectNeighbors(cellData, neighborData);
				if (cellData.penaltyCleared)
				{
					this.ClearPenalty(cellData);
				}
				if (neighborData.penaltyCleared)
				{
					this.ClearPenalty(neighborData);
				}
				if (this.passableCells.Contains(cellData))
				{
					this.ClearNodeCrossingCost(cellData);
				}
				if (this.passableCells.Contains(neighborData))
				{
					this.ClearNodeCrossingCost(neighborData);
				}
			}
		}

		/// <summary>
		/// The new edge carries the from cell's costs: a node crossing cost when from is covered
		/// and to has a different covering set, and from's obstacleCost when to lacks the same
		/// obstacles. When to is a target with port sides, port costs are re-added to to's edges.
		/// </summary>
		private void Connect(PreRouter.CellData from, int fromIndex, PreRouter.CellData to, int toIndex)
		{
			PreRouter.CellEdge edge = this.graph.CreateEdge(from.nodes[fromIndex], to.nodes[toIndex]);
			if (from.coveredByNodes && !PreRouter.HaveSameCoveringNodes(from, to))
			{
				edge.nodeCrossingCost = Math.Min(this.costs.GetMinimumFirstSegmentLengthPenalty(), this.costs.GetMinimumLastSegmentLengthPenalty());
				edge.hasNodeCrossingCost = true;
			}
			double penalty = from.obstacleCost;
			if (from.HasObstacles() && (!to.HasObstacles() || !PreRouter.HaveSameObstacles(from, to)))
			{
				edge.penalty = penalty;
				edge.basePenalty = penalty;
			}
			if (to.portSides != null)
			{
				PreRouter.AddPortSideCosts(to, to.portSides, this.portSideEdges, this.costs.GetPortViolationPenalty());
			}
		}

		/// <summary>
		/// A neighbor not covered by nodes never counts as the same, so leaving a covered cell for
		/// an uncovered one always costs.
		/// </summary>
		private static bool HaveSameCoveringNodes(PreRouter.CellData first, PreRouter.CellData second)
		{
			if (second.coveredByNodes)
			{
				oqwb firstNodes = first.GetCoveringNodes();
				oqwb secondNodes = second.GetCoveringNodes();
				if (firstNodes.Count != secondNodes.Count)
				{
					return false;
				}
				IIterator iterator = firstNodes.ri();
				while (iterator.HasNext())
				{
					if (!secondNodes.Contains(iterator.Next()))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		private static bool HaveSameObstacles(PreRouter.CellData first, PreRouter.CellData second)
		{
			oqwb firstObstacles = first.obstacles;
			oqwb secondObstacles = second.obstacles;
			if (firstObstacles.Count != secondObstacles.Count)
			{
				return false;
			}
			IIterator iterator = firstObstacles.ri();
			while (iterator.HasNext())
			{
				if (!secondObstacles.Contains(iterator.Next()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A null second value counts as equal; Update relies on this on its first call.
		/// </summary>
		private static bool HaveSameSettings(qAKz first, qAKz second)
		{
			return second == null || first.KjNz() == second.KjNz();
		}

		/// <summary>
		/// A null second value counts as equal; otherwise every penalty that feeds an edge cost is
		/// compared.
		/// </summary>
		private static bool HaveSameCosts(PenaltySettings first, PenaltySettings second)
		{
			return second == null || (PreRouter.HaveSameObstacleCosts(first, second) && first.GetBendPenalty() == second.GetBendPenalty() && first.GetEdgeLengthPenalty() == second.GetEdgeLengthPenalty() && first.GetBendsInNodeToEdgeDistancePenalty() == second.GetBendsInNodeToEdgeDistancePenalty() && PreRouter.GetCrossingCost(first) == PreRouter.GetCrossingCost(second) && first.GetMinimumFirstSegmentLengthPenalty() == second.GetMinimumFirstSegmentLengthPenalty() && first.GetMinimumLastSegmentLengthPenalty() == second.GetMinimumLastSegmentLengthPenalty());
		}

		private static bool HaveSameObstacleCosts(PenaltySettings first, PenaltySettings second)
		{
			return first.GetNodeLabelCrossingPenalty() == second.GetNodeLabelCrossingPenalty() && first.GetMinimumNodeToEdgeDistancePenalty() == second.GetMinimumNodeToEdgeDistancePenalty() && first.GetMinimumGroupNodeToEdgeDistancePenalty() == second.GetMinimumGroupNodeToEdgeDistancePenalty() && first.GetEdgeLabelCrossingPenalty() == second.GetEdgeLabelCrossingPenalty();
		}

		/// <summary>
		/// Tests overlap of the two bounds with a 1E-06 tolerance, so touching boxes count: a
		/// source from x 0 with width 10 and a target at x 10 overlap on that axis.
		/// </summary>
		private static bool EndsOverlap(DlNB data)
		{
			vAxE sourceBounds = data.wYh2().hj80();
			vAxE targetBounds = data.pYhk().hj80();
			return sourceBounds.BAxN + sourceBounds.EhmX > targetBounds.BAxN - 1E-06 && sourceBounds.cAx7 + sourceBounds.rhmJ > targetBounds.cAx7 - 1E-06 && sourceBounds.BAxN < targetBounds.BAxN + targetBounds.EhmX + 1E-06 && sourceBounds.cAx7 < targetBounds.cAx7 + targetBounds.rhmJ + 1E-06;
		}

		/// <summary>
		/// edgeData must have been set by an earlier Update; setting graph to null makes the next
		/// Update that passes its checks call Initialize.
		/// </summary>
		internal virtual void Cleanup()
		{
			if (this.coveringNodeCells != null)
			{
				this.edgeData.XjNv().XjKM.Djb6(this.coveringNodeCells);
			}
			if (this.obstacleNodeCells != null)
			{
				this.edgeData.XjNv().XjKM.Djb6(this.obstacleNodeCells);
			}
			this.graph = null;
		}
	}
}
