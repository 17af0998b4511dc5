/*
 * Holds the router's settings and the helpers it uses while routing. The property setters check,
 * clamp or take the absolute value of what they get, and a value that fails a check is either
 * thrown out or silently ignored. The node helpers read a bus-role marker from the graph's data
 * provider. ShouldRouteInterval calls RouteIntervalNodes, which calls NodeTouchesInterval, which
 * calls FindFixedAssignment, to find out whether any node bordering an interval has a fixed edge
 * port inside it. The nested classes add temporary nodes for labels that lie outside their node,
 * supply port constraints on demand, and track per-side port capacity at a node border.
 */
using System ;
using zaldaNia.jalsaTro.Algorithms ;
using zaldaNia.jalsaTro.Algorithms.Geometry ;
using zaldaNia.jalsaTro.Algorithms.Util ;
using zaldaNia.jalsaTro.Util ;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter2 : LayoutStage
	{
		private static readonly string NodeSizeCheckedDpKey = "y.layout.router.ORTHOGONAL_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";

		/// <summary>
		/// Writes the same value for every node currently in the graph and returns the map it was
		/// given, so the call can be chained. Nodes created later keep whatever the map holds for
		/// them.
		/// </summary>
		internal virtual INodeMap InitNodeMap(Graph graph, INodeMap map, double value)
		{
			INodeCursor neji;
			for (neji = graph.GetNodeCursor(); neji.Ok; neji.Next())
			{
				map.SetDouble(neji.Node, value);
			}
			return map;
		}

		/// <summary>
		/// Integer version of the overload above; it works the same way.
		/// </summary>
		internal virtual INodeMap InitNodeMap(Graph graph, INodeMap map, int value)
		{
			INodeCursor neji;
			for (neji = graph.GetNodeCursor(); neji.Ok; neji.Next())
			{
				map.SetInt(neji.Node, value);
			}
			return map;
		}

		/// <summary>
		/// The set of edges that is routed. Only all edges, the selected edges
		/// or the edges at selected nodes are allowed.
		/// </summary>
		public virtual RoutingScope Scope
		{
			get { return (RoutingScope) layoutMode2; }
			// The value is kept as an sbyte in layoutMode2, which is the field that
			// NodeTouchesInterval and BuildStatisticsReport test against 0, 2 and 4. Any value
			// other than the three listed throws.
			set
			{
				switch (value)
				{
					case RoutingScope.AllEdges:
					case RoutingScope.SelectedEdges:
					case RoutingScope.EdgesAtSelectedNodes:
					{
						this.layoutMode2 = (sbyte) value;
						break;
					}

					default:
					{
						throw new System.ArgumentException("Argument '" + (sbyte) value + "' not allowed.");
					}
				}
			}
		}

		/**
		*  Whether the routing is grid-based.
		*/
		public virtual bool GridRouting
		{
			get { return gridRouting; }
			set { gridRouting = value; }
		}

		public virtual void SetGridOrigin(int x, int y)
		{
			this.gridOffset = new Point2D(x, y);
		}

		/** Type-safe method to query the current grid-origin. */
		public virtual Point2D GridOrigin
		{
			get { return this.gridOffset; }
		}

		/** Type-safe method to query the current grid-spacing. */
		public virtual int GridSpacing
		{
			get { return this.gridSpacing; }
			// A magnitude below 2 is ignored and the old spacing stays. Otherwise the absolute
			// value is stored (for example -5 becomes 5), and bendLimit is set to the same number.
			set
			{
				if (System.Math.Abs (value) >= 2)
				{
					this.gridSpacing = System.Math.Abs (value);
					this.bendLimit = this.gridSpacing;
				}
			}
		}

		/**
		* Type-safe method to retrieve the current setting for the minimum distance of segments to elements of the layout.
		*/
		public virtual int MinimumDistance
		{
			// baseSpacing holds half the distance, so the getter doubles it back. Setting 7 stores
			// 3.5 and reads back as 7.
			get { return ConvertUtil.Round (this.baseSpacing * 2.0); }
			set
			{
				// A magnitude below 4 is ignored. Otherwise half of the absolute value becomes
				// baseSpacing, and cornerDistance is set to match.
				if (System.Math.Abs (value) >= 4)
				{
					this.baseSpacing = 0.5 * (double) System.Math.Abs (value);
					cornerDistance = this.baseSpacing;
				}
			}
		}

		/** Whether a single, coupled distance is used for all directions. */
		public virtual bool CoupledDistances
		{
			// The stored flag is the inverse of the property, so the default false field means
			// distances are coupled.
			get { return !coupledDistancesDisabled; }
			set { coupledDistancesDisabled = !value; }
		}

		/**
		* Type-safe method to retrieve the current setting for the minimum distance of a segment to the
		* interior/closure of a node which is foreign to the segment.
		*/
		public virtual int MinimumDistanceToNode
		{
			get { return minimumNodeDistance; }
			set
			{
				// A magnitude below 2 leaves the old value in place.
				if (System.Math.Abs (value) >= 2)
				{
					minimumNodeDistance = System.Math.Abs (value);
				}
			}
		}

		public virtual bool LocalCrossingMinimization
		{
			get { return localCrossingMinimizationFlag; }
			set { localCrossingMinimizationFlag = value; }
		}

		public virtual double CenterToSpaceRatio
		{
			get { return this.centerSpaceRatio; }
			// The value is clamped into [0, 1], so 1.5 is stored as 1.0 and -0.2 as 0.0.
			set
			{
				// restrain value domain
				if (value < 0.0)
				{
					value = 0.0;
				}
				if (value > 1.0)
				{
					value = 1.0;
				}
				this.centerSpaceRatio = value;
			}
		}

		/**
		* The style which should be taken for automatically assigned port candidates.
		*/
		public virtual RouteStrategy BendStrategy
		{
			get { return (RouteStrategy) bendStyle; }
			// Each of the three flags is true only for its own strategy value, so every other
			// strategy clears all three.
			set
			{
				bendStyle = (sbyte) value;
				allowDirectRoutes = RouteStrategy.Balanced == value;
				isFixedOrientation = RouteStrategy.Prefermiddle == value;
				isBalanced = RouteStrategy.Shortpath == value;
			}
		}

		public virtual bool BadOrthogonal
		{
			get { return badOrthogonalFlag; }
			set { badOrthogonalFlag = value; }
		}

		public virtual bool UseCustomBorderCapacity
		{
			get { return useCustomBorderCapacityFlag; }
			set { useCustomBorderCapacityFlag = value; }
		}

		public virtual int CustomBorderCapacity
		{
			get { return customBorderCapacityValue; }
			// Negative input is stored as its absolute value.
			set { customBorderCapacityValue = System.Math.Abs (value); }
		}

		public virtual bool InnerPorts
		{
			get { return innerPortsEnabled; }
			set { innerPortsEnabled = value; }
		}

		/// <summary>
		/// True only when the bus-node data provider exists and holds a non-null value for the
		/// node. A graph without that provider gives false.
		/// </summary>
		internal virtual bool HasNodeRoleMark(Node n)
		{
			IDataAccessor dm;
			if ((dm = this.geometry.GetDataProvider(EdgeGroupRouterStage.BusNodeDpKey)) != null)
			{
				return dm.Get(n) != null;
			}
			return false;
		}

		internal virtual bool IsPortNode(Node n)
		{
			IDataAccessor dm;
			// Calling Equals on the key means a node without an entry, whose value is null,
			// compares false.
			return ((dm = this.geometry.GetDataProvider(EdgeGroupRouterStage.BusNodeDpKey)) != null) && EdgeGroupRouterStage.VerticalBusKey.Equals(dm.Get(n));
		}

		internal virtual bool IsDummyNode(Node n)
		{
			IDataAccessor dm;
			return ((dm = this.geometry.GetDataProvider(EdgeGroupRouterStage.BusNodeDpKey)) != null) && EdgeGroupRouterStage.HorizontalBusKey.Equals(dm.Get(n));
		}

		/// <summary>
		/// The style text is appended only for layoutMode2 values 0, 2 and 4; any other value
		/// leaves "Chosen style is" with nothing after it. In non-grid mode the internal
		/// baseSpacing is printed, so a MinimumDistance of 10 appears as 5.
		/// </summary>
		private string BuildStatisticsReport()
		{
			String buffer;

			buffer = string.Empty;
			buffer += "\n===Orthogonal Edge Router===\n";
			buffer += "Chosen style is ";
			switch (this.layoutMode2)
			{

				case 0:
					buffer += "ROUTE_ALL_EDGES";
					break;

				case 2:
					buffer += "ROUTE_SELECTED_EDGES";
					break;

				case 4:
					buffer += "ROUTE_EDGES_AT_SELECTED_NODES";
					break;
			}
			if (this.gridRouting)
			{
				buffer += "; Grid Width = " + gridSpacing + "\n";
			}
			else
			{
				buffer += "; Minimum Distance = " + baseSpacing + "\n";
			}

			buffer += "Number of edges routed = " + this.horizontalCount + "\n";
			buffer += "Number of bad edges = " + this.badEdgeCount + "\n";
			String result = buffer;

			result += "Total routing time = " + this.totalRoutingTime + "\n";
			result += "Time for all edges = " + this.allEdgesTime + "\n";
			result += "Number of Dijkstra runs = " + this.dijkstraRunCount + "\n";
			result += "Time for Dijkstra runs = " + this.conflictSegments + "\n";
			result += "RIG initially = " + this.rigInitialNodes + " nodes, " + this.rigInitialEdges + " edges\n";
			result += "RIG finally = " + this.rigFinalNodes + " nodes, " + this.rigFinalEdges + " edges\n";
			result += "Time for preparing the RIG = " + this.rigPreparationTime + "\n";
			result += "Time for building the RIG = " + this.rigBuildingTime + "\n";
			result += "Time for decorating the RIG = " + this.rigDecoratingTime + "\n";
			result += "Time for instantiating the sweepline " + "= " + this.routingBuffer + "\n";
			result += "Time for running the sweepline = " + this.sweeplineRunningTime + "\n";

			result += "===Orthogonal Edge Router===\n";

			return result;
		}

		/**
		* @return true if the interval needs no check or a node touches it
		*/
		private bool ShouldRouteInterval(EdgeRouteInfo info)
		{
			// Starts out true, so an interval that needs no port check is always routed. Only
			// intervals that require the check ask the node lists.
			bool haofssomeFixedEdge = true;
			if (info.IsPortCheckRequired())
				haofssomeFixedEdge = this.RouteIntervalNodes(info);
			return haofssomeFixedEdge;
		}

		/**
		* @return returns true if at least one node has a fixed port on the interval
		*/
		private bool RouteIntervalNodes(EdgeRouteInfo info)
		{
			// It uses |= rather than returning early, so every listed node is visited. The result
			// is true if any of them has a matching fixed port.
			bool areFix = false;
			NodeSideLists nodeinfo = (NodeSideLists) this.nodePorts.Get(info);
			// A horizontal interval can only be touched by nodes on its south and north sides,
			// both primary and secondary. A vertical one is checked against its east and west
			// lists.
			if (info.IsHorizontal())
			{
				ICursor southCursor = nodeinfo.SouthNodes.Cursor();
				while (southCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) southCursor.Current, info);
					southCursor.Next();
				}
				ICursor northCursor = nodeinfo.NorthNodes.Cursor();
				while (northCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) northCursor.Current, info);
					northCursor.Next();
				}
				ICursor southSecondaryCursor = nodeinfo.SouthSecondaryNodes.Cursor();
				while (southSecondaryCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) southSecondaryCursor.Current, info);
					southSecondaryCursor.Next();
				}
				ICursor northSecondaryCursor = nodeinfo.NorthSecondaryNodes.Cursor();
				while (northSecondaryCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) northSecondaryCursor.Current, info);
					northSecondaryCursor.Next();
				}
				return areFix;
			}
			else
			{
				ICursor eastCursor = nodeinfo.EastNodes.Cursor();
				while (eastCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) eastCursor.Current, info);
					eastCursor.Next();
				}
				ICursor westCursor = nodeinfo.WestNodes.Cursor();
				while (westCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) westCursor.Current, info);
					westCursor.Next();
				}
				ICursor eastSecondaryCursor = nodeinfo.EastSecondaryNodes.Cursor();
				while (eastSecondaryCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) eastSecondaryCursor.Current, info);
					eastSecondaryCursor.Next();
				}
				ICursor westSecondaryCursor = nodeinfo.WestSecondaryNodes.Cursor();
				while (westSecondaryCursor.Ok)
				{
					areFix |= this.NodeTouchesInterval((Node) westSecondaryCursor.Current, info);
					westSecondaryCursor.Next();
				}

				return areFix;
			}
		}

		/**
		* @return returns true if an edge of the node has a fixed port inside the interval
		*/
		private bool NodeTouchesInterval(Node node, EdgeRouteInfo info)
		{
			// centerX holds the interval's lower bound and centerY its upper bound. A port
			// coordinate p counts as inside when centerX <= p <= centerY, with both ends included.
			// For bounds 10..30, a port at 30 counts and one at 31 does not.
			bool result = false;
			sbyte itsSide;
			double centerX = info.GetLowerBound();
			double centerY = info.GetUpperBound();
			IDataAccessor mySelectedNodes = this.geometry.GetDataProvider (SelectedNodesDpKey);
			IDataAccessor mySelectedEdges = this.geometry.GetDataProvider (SelectedEdgesDpKey);
			if (info.IsHorizontal ())
			{
				// The side code comes from comparing the interval's coordinate with the node
				// centre. Horizontal intervals get 1 or 2 and vertical ones get 8 or 4, which are
				// then matched against the port side or direction.
				itsSide = info.GetY() < this.geometry.GetCenterY(node) ? (sbyte) 1 : (sbyte) 2;
			}
			else
			{
				itsSide = info.GetX() < this.geometry.GetCenterX(node) ? (sbyte) 8 : (sbyte) 4;
			}
			IEdgeCursor solEdgeCursor = node.CreateInEdgeCursor ();
			Edge tmpEdge;
			PortConstraint pc;
			while (solEdgeCursor.Ok)
			{
				tmpEdge = solEdgeCursor.Edge;
				// In mode 2 only selected edges count. In mode 4 an edge counts only if this node
				// or its other end is selected. Other modes take every edge.
				if (this.layoutMode2 != 2 || mySelectedEdges.GetBool (tmpEdge))
				{
					if (this.layoutMode2 != 4 || mySelectedNodes.GetBool (node)
					    || mySelectedNodes.GetBool (tmpEdge.GetOpposite(node)))
					{
						pc = PortConstraint.GetSourcePortConstraint (this.geometry, tmpEdge);
						double portPosition;
						// A non-null port constraint counts only if it is strong and on the
						// matching side. A weak constraint, or one on another side, adds nothing,
						// and in that case the port candidates are not consulted either.
						if (pc != null && pc.Strong && (sbyte)pc.Side == itsSide)
						{
							portPosition = info.IsHorizontal()
								? this.geometry.GetSourcePointAbs(tmpEdge).XValue
								: this.geometry.GetSourcePointAbs(tmpEdge).YValue;
							result |= (centerX <= portPosition && centerY >= portPosition);
						}
						// Port candidates are read only when the edge has no port constraint at
						// all. Only a fixed candidate whose direction equals the side code can
						// count.
						if (pc == null)
						{
							PortCandidate portConstraint = this.FindFixedAssignment(EdgePathCollector.GetPortCandidates((Graph) this.geometry, tmpEdge, false));
							if (portConstraint != null && portConstraint.Fixed)
							{
								// For the side codes 1, 2, 4 and 8, the & 15 mask leaves the value
								// unchanged.
								if ((int)portConstraint.Direction == (itsSide & 15))
								{
									portPosition = info.IsHorizontal() ? this.geometry.GetSourcePointAbs(tmpEdge).XValue : this.geometry.GetSourcePointAbs(tmpEdge).YValue;
									result |= (centerX <= portPosition && centerY >= portPosition);
								}
							}
						}
					}
				}
				solEdgeCursor.Next();
			}
			// Outgoing edges repeat the same test on their target end, reading the target
			// constraint, the target point and candidates fetched with true.
			IEdgeCursor pmpdCat = node.CreateOutEdgeCursor();
			while (pmpdCat.Ok)
			{
				Edge edgeToConsider = pmpdCat.Edge;
				if (this.layoutMode2 != 2 || mySelectedEdges.GetBool (edgeToConsider))
				{
					if (this.layoutMode2 != 4 || mySelectedNodes.GetBool (node) ||
						mySelectedNodes.GetBool(edgeToConsider.GetOpposite (node)))
					{
						PortConstraint pcTarget = PortConstraint.GetTargetPortConstraint (this.geometry, edgeToConsider);
						double pp;
						if (pcTarget != null && pcTarget.Strong)
						{
							if ((sbyte)pcTarget.Side == itsSide)
							{
								pp = info.IsHorizontal ()
									? this.geometry.GetTargetPointAbs (edgeToConsider).XValue
									: this.geometry.GetTargetPointAbs (edgeToConsider).YValue;
								result |= (centerX <= pp && centerY >= pp);
							}
						}
						if (pcTarget == null)
						{
							PortCandidate cur2 = this.FindFixedAssignment(EdgePathCollector.GetPortCandidates ((Graph) this.geometry, edgeToConsider, true));
							if (cur2 != null && cur2.Fixed)
							{
								if ((int)cur2.Direction == (itsSide & 15))
								{
									pp = info.IsHorizontal ()
										? this.geometry.GetTargetPointAbs (edgeToConsider).XValue
										: this.geometry.GetTargetPointAbs (edgeToConsider).YValue;
									result |= centerX <= pp && centerY >= pp;
								}
							}
						}
					}
				}

				pmpdCat.Next();
			}
			return result;
		}

		/// <summary>
		/// Returns the first port candidate if all candidates are fixed,
		/// otherwise the first candidate that is not fixed.
		/// </summary>
		/// <param name="candidates">collection of port candidates</param>
		/// <returns>the chosen candidate or null</returns>
		private PortCandidate FindFixedAssignment(zaldaNia.jalsaTro.Util.ICollection candidates)
		{
			// A null or empty collection gives null. For example, [fixed A, fixed B] gives A, and
			// [fixed A, free B] gives B, because the first free candidate ends the scan at once.
			if (candidates != null)
			{
				PortCandidate constraintByDirection = null;
				if (!candidates.Empty)
				{
					constraintByDirection = null;
					IIterator cursor = candidates.GetIterator ();
					while (cursor.HasNext)
					{
						PortCandidate testConstraint = (PortCandidate) cursor.Next();
						if (constraintByDirection == null)
							constraintByDirection = testConstraint;
						if (!testConstraint.Fixed)
						{
							constraintByDirection = testConstraint;
							return constraintByDirection;
						}
					}
					return constraintByDirection;
				}
			}
			return null;
		}

		private void MarkIntervalSides(EdgeRouteInfo info)
		{
			// The interval is registered in each of the four side lists for its orientation. Each
			// registration carries its own code: 1, 2, 4 or 8 for primary lists and 10, 20, 40 or
			// 80 for secondary ones.
			NodeSideLists nodeinfo = (NodeSideLists) this.nodePorts.Get(info);
			if (info.IsHorizontal())
			{
				this.AddEdgeToSideLists(nodeinfo.SouthNodes, info, (sbyte) 2);
				this.AddEdgeToSideLists(nodeinfo.SouthSecondaryNodes, info, (sbyte) 20);
				this.AddEdgeToSideLists(nodeinfo.NorthNodes, info, (sbyte) 1);
				this.AddEdgeToSideLists(nodeinfo.NorthSecondaryNodes, info, (sbyte) 10);
			}
			else
			{
				this.AddEdgeToSideLists(nodeinfo.EastNodes, info, (sbyte) 4);
				this.AddEdgeToSideLists(nodeinfo.EastSecondaryNodes, info, (sbyte) 40);
				this.AddEdgeToSideLists(nodeinfo.WestNodes, info, (sbyte) 8);
				this.AddEdgeToSideLists(nodeinfo.WestSecondaryNodes, info, (sbyte) 80);
			}
			// The cast goes through object, so info must really be a BendPenaltyInfo at runtime or
			// an InvalidCastException is thrown. Lower neighbours are told with false and upper
			// neighbours with true.
			BendPenaltyInfo bw = (BendPenaltyInfo) (object) info;
			ICursor affectedKeinrga = bw.LowerNeighbors.Cursor();
			while (affectedKeinrga.Ok)
			{
				((BendPenaltyInfo) affectedKeinrga.Current).UpdateNeighbor(false, bw);
				affectedKeinrga.Next();
			}
			ICursor bwKeinrga = bw.UpperNeighbors.Cursor();
			while (bwKeinrga.Ok)
			{
				((BendPenaltyInfo) bwKeinrga.Current).UpdateNeighbor(true, bw);
				bwKeinrga.Next();
			}
		}

		/**
		* Adds dummy nodes for node labels that are not contained in their node.
		*/
		private class DummyNodeSet
		{
			/// <summary>
			/// The graph that dummy nodes are created in and removed from. The list keeps those
			/// dummies so they can be taken out again.
			/// </summary>
			private LayoutGraph graph;
			private NodeList dummyNodes;

			internal DummyNodeSet(LayoutGraph graph)
			{
				this.graph = graph;
				dummyNodes = new NodeList();
			}

			public virtual NodeList CreateDummyNodes()
			{
				// Dummies from an earlier call are removed first, so calling this twice does not
				// pile up extra nodes. The returned list is the instance this object keeps, and
				// RemoveDummyNodes clears it later.
				this.RemoveDummyNodes();
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					RectangleD nodeBox = graph.GetRectangle(node);
					INodeWithLabels[] labels = graph.GetNodeLabelLayouts(nodeCursor.Node);
					if (labels != null && labels.Length > 0)
					{
						for (int i = 0; i < labels.Length; i++)
						{
							RectangleD labelBox = labels[i].Box;
							// A label that does not fit inside its node's box, widened by 3 units
							// on every side, gets a dummy node with the label's size and position.
							// This lets routing treat the label as an obstacle.
							if (!this.IntersectsWithMargin(nodeBox, labelBox, 3.0))
							{
								Node dummy = graph.CreateNode();
								graph.SetSize(dummy, (Dimension2D) labelBox);
								graph.SetLocation(dummy, labelBox.Location);
								dummyNodes.Add(dummy);
							}
						}
					}
					nodeCursor.Next();
				}
				return dummyNodes;
			}

			/// <summary>
			/// Despite the name, this tests whether the label lies inside nodeBox loosened by
			/// margin, using strict comparisons. With node (0,0,50,30) and margin 3, a label at x =
			/// -2 passes, while a label at x = -5 fails because 0 &lt; -2 is false.
			/// </summary>
			private bool IntersectsWithMargin(RectangleD nodeBox, RectangleD labelBox, double margin)
			{
				return nodeBox.Y < labelBox.Y + margin
					&& nodeBox.X < labelBox.X + margin
					&& nodeBox.Y + nodeBox.Height > labelBox.Y + labelBox.Height - margin
					&& nodeBox.X + nodeBox.Width > labelBox.X + labelBox.Width - margin;
			}

			/// <summary>
			/// The dummies must still be in graph when this runs, because each one is removed from
			/// it before the list is cleared.
			/// </summary>
			public virtual void RemoveDummyNodes()
			{
				if (!dummyNodes.Empty)
				{
					for (INodeCursor nodeCursor = dummyNodes.Nodes(); nodeCursor.Ok; nodeCursor.Next())
					{
						graph.RemoveNode(nodeCursor.Node);
					}
					dummyNodes.Clear();
				}
			}
		}

		/// <summary>
		/// Computes a port constraint for each edge when asked, allowing any side. The second
		/// argument is HasFreeRoute(edge, true). Only Edge holders are valid here, since the holder
		/// is cast directly.
		/// </summary>
		private sealed class PositivePortConstraintSource : DataAccessor
		{
			private readonly OrthogonalEdgeRouter2 router;

			public PositivePortConstraintSource(OrthogonalEdgeRouter2 router)
			{
				this.router = router;
			}

			public override object Get(object dataHolder)
			{
				return PortConstraint.Create(PortSide.Any, this.router.HasFreeRoute((Edge) dataHolder, true));
			}
		}

		/// <summary>
		/// Same as the class above, but passes false to HasFreeRoute.
		/// </summary>
		private sealed class NegativePortConstraintSource : DataAccessor
		{
			private readonly OrthogonalEdgeRouter2 router;

			public NegativePortConstraintSource(OrthogonalEdgeRouter2 router)
			{
				this.router = router;
			}

			public override object Get(object dataHolder)
			{
				return PortConstraint.Create(PortSide.Any, this.router.HasFreeRoute((Edge) dataHolder, false));
			}
		}

		internal class BorderPortTable
		{
			/// <summary>
			/// Every candidate goes into allPortCandidates. Fixed candidates add their connections
			/// to portCounts, keyed by their offset. Free candidates add to the counter of each
			/// direction they allow, so a candidate open to north and west counts in both.
			/// </summary>
			internal BorderPortTable (SlotCounts candidates) : this ()
			{
				IIterator entries;
				SlotCounts.IPortCandidateEntry entry;
				PortCandidate candidate;

				entries = candidates.Entries;
				while (entries.HasNext)
				{
					entry = (SlotCounts.IPortCandidateEntry) entries.Next();
					candidate = entry.PortCandidate;
					allPortCandidates.Add (candidate);
					if (candidate.Fixed)
					{
						object key = ToGridKey (candidate.XOffset, candidate.YOffset);
						int count = entry.Connections;
						if (this.portCounts.ContainsKey (key))
						{
							count += ConvertUtil.ToInt32 ((System.IConvertible) this.portCounts.Get (key));
						}
						this.portCounts.Put (key, count);
						continue;
					}
					if (candidate.HasDirection (PortDirections.North))
					{
						// Math.Max lifts the -1 marker to 0 before adding. A first north candidate
						// with 3 connections gives 0 + 3 = 3, and a later one with 2 gives 5.
						sideConnectionCounts[0] = System.Math.Max (sideConnectionCounts[0], 0) + entry.Connections;
					}
					if (candidate.HasDirection (PortDirections.South))
					{
						sideConnectionCounts[1] = System.Math.Max (sideConnectionCounts[1], 0) + entry.Connections;
					}
					if (candidate.HasDirection (PortDirections.West))
					{
						sideConnectionCounts[2] = System.Math.Max (sideConnectionCounts[2], 0) + entry.Connections;
					}
					if (candidate.HasDirection (PortDirections.East))
					{
						sideConnectionCounts[3] = System.Math.Max (sideConnectionCounts[3], 0) + entry.Connections;
					}
				}
			}

			internal BorderPortTable ()
			{
				int i;

				// Index 0 tracks north, 1 south, 2 west and 3 east. Both the constructor above and
				// the bit mapping below depend on this order.
				portCounts = null;
				sideLists = new DoublyLinkedList[4];
				sideConnectionCounts = new int[4];
				allPortCandidates = new DoublyLinkedList ();
				portCounts = new BusMap ();
				for (i = 0; i < 4; i++)
				{
					this.sideLists[i] = new DoublyLinkedList ();
					// -1 marks a side that has no free candidate yet. The first addition then
					// starts from 0.
					this.sideConnectionCounts[i] = - 1;
				}
			}

			private static object ToGridKey (double x, double y)
			{
				// Offsets are floored to tenths, so 1.27 and 1.21 share key 12 and their counts
				// merge. A negative value such as -0.05 floors to -1.
				return new Point2D (ConvertUtil.Round (System.Math.Floor (x * 10.0)), ConvertUtil.Round (System.Math.Floor (y * 10.0)));
			}

			public virtual DoublyLinkedList GetAllCandidates ()
			{
				return allPortCandidates;
			}

			/// <summary>
			/// Returns the summed connections of fixed candidates at that rounded offset, or -1
			/// when no fixed candidate is there.
			/// </summary>
			public virtual int ConnectionCountAt (double x, double y)
			{
				object key = ToGridKey (x, y);
				if (portCounts.ContainsKey (key))
				{
					return ConvertUtil.ToInt32 ((System.IConvertible) portCounts.Get (key));
				}
				else
				{
					return - 1;
				}
			}

			/// <summary>
			/// Bit 1 reads north, 2 south, 4 east (index 3) and 8 west (index 2). If any requested
			/// side has no free candidate (still -1), the result is Int32.MaxValue. Otherwise the
			/// counts are summed: sides 3 with north 2 and south 4 gives 6, and sides 0 gives 0.
			/// </summary>
			public virtual int ConnectionCountForSides (int sides)
			{
				int i = 0;
				if ((sides & 1) != 0)
				{
					if (sideConnectionCounts [0] < 0)
					{
						return System.Int32.MaxValue;
					}
					i += sideConnectionCounts[0];
				}
				if ((sides & 2) != 0)
				{
					if (sideConnectionCounts [1] < 0)
					{
						return System.Int32.MaxValue;
					}
					i += sideConnectionCounts[1];
				}
				if ((sides & 4) != 0)
				{
					if (sideConnectionCounts [3] < 0)
					{
						return System.Int32.MaxValue;
					}
					i += sideConnectionCounts[3];
				}
				if ((sides & 8) != 0)
				{
					if (sideConnectionCounts [2] < 0)
					{
						return System.Int32.MaxValue;
					}
					i += sideConnectionCounts[2];
				}
				return i;
			}

			/// <summary>
			/// Uses the same bit-to-index mapping as ConnectionCountForSides. The returned cell is
			/// the handle that RemovePortCandidate needs, and it must be passed with the same side
			/// code. Any code other than 1, 2, 4 or 8 throws.
			/// </summary>
			public virtual LinkedNode AddPortCandidate (Point2D point, int side)
			{
				switch (side)
				{

					case 1:
						return this.sideLists[0].AddLast (point);

					case 4:
						return this.sideLists[3].AddLast (point);

					case 2:
						return this.sideLists[1].AddLast (point);

					case 8:
						return this.sideLists[2].AddLast (point);

					default:
						throw new System.Exception ("unknown direction");
				}
			}

			public virtual void RemovePortCandidate (LinkedNode cell, int side)
			{
				switch (side)
				{

					case 1:

						this.sideLists[0].RemoveCell (cell);
						break;

					case 4:

						this.sideLists[3].RemoveCell (cell);
						break;

					case 2:

						this.sideLists[1].RemoveCell (cell);
						break;

					case 8:

						this.sideLists[2].RemoveCell (cell);
						break;

					default:
						throw new System.Exception ("unknown direction");
				}
			}

			public virtual DoublyLinkedList GetPortCandidatesForSides (int sides)
			{
				// Returns a new list that joins the selected sides in the order north, south,
				// east, west. The per-side lists are left as they are.
				DoublyLinkedList result = new DoublyLinkedList ();
				if ((sides & 1) != 0)
				{
					result.AddAll (this.sideLists[0]);
				}
				if ((sides & 2) != 0)
				{
					result.AddAll (this.sideLists[1]);
				}
				if ((sides & 4) != 0)
				{
					result.AddAll (this.sideLists[3]);
				}
				if ((sides & 8) != 0)
				{
					result.AddAll (this.sideLists[2]);
				}
				return result;
			}

			private const int FirstSide = 0;
			private const int SecondSide = 1;
			private const int ThirdSide = 2;
			private const int FourthSide = 3;
			private BusMap portCounts;
			private DoublyLinkedList[] sideLists;
			private int[] sideConnectionCounts;
			private DoublyLinkedList allPortCandidates;
		}

		private sealed partial class EdgeOrderComparer : System.Collections.IComparer
		{
			/// <summary>
			/// These fields are set once in the constructor and never reassigned: the router, the
			/// two nodes and the route info that the comparison works from.
			/// </summary>
			private readonly Node AnchorNode;
			private readonly Node ReferenceNode;
			private readonly EdgeRouteInfo RouteInfo;
			private readonly OrthogonalEdgeRouter2 Router;

			public EdgeOrderComparer(OrthogonalEdgeRouter2 router, Node anchorNode, Node referenceNode, EdgeRouteInfo routeInfo)
			{
				Router = router;
				this.AnchorNode = anchorNode;
				this.ReferenceNode = referenceNode;
				this.RouteInfo = routeInfo;
			}
		}
	}
}
