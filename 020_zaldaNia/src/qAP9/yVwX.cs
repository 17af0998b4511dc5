/*
 * Sets up a layout that pulls and pushes node positions, optionally inside a partition grid and a
 * group hierarchy. MjXK registers the stages and the per-node vector contributions with an SVDe
 * registry. PartitionGrid turns a TlzK grid into extra line nodes (ujJb), wraps those nodes and
 * every node's cell in line and bounds objects (kjJh), realigns lines through a layered constraint
 * graph when spacing or range rules fail, and writes column and row geometry back before dropping
 * all of its state (IjJi). GroupSupport builds a klQi hierarchy and resizes group nodes from their
 * children. The grid arrays and bounds map are shared by all stages and forces, and ujJb must run
 * before kjJh because kjJh reads the node arrays that ujJb allocates.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Holds one PartitionGrid and one GroupSupport, both built in the constructor. The useGroups
	/// flag is fixed at construction and decides only whether the group stages and group forces
	/// reach the registry.
	/// </summary>
	internal class yVwX : YV85
	{
		/// <summary>
		/// Adds the grid stages and three grid forces after the base registrations. Each of the
		/// five force registrations wraps its force in nVyo with the same aVyW, 0 and 200
		/// arguments. The group stages and forces follow only when useGroups is true, after
		/// sjiy(false).
		/// </summary>
		public override void MjXK(SVDe registry)
		{
			base.MjXK(registry);
			// GetGridHandler and GetPreparationStage return the same GridStage instance, so that
			// object is passed to a() here as a PVIA and to g() on the next line as a BVse.
			registry.a(grid.GetGridHandler());
			registry.g(grid.GetPreparationStage());
			registry.a(grid.GetAlignmentStage());
			registry.a(new nVyo(grid.GetLineAttraction(), nVyo.aVyW, 0, 200));
			registry.a(new nVyo((XVsv) grid.GetLineRepulsion(), nVyo.aVyW, 0, 200));
			registry.a(new nVyo((XVsv) grid.GetCellForce(), nVyo.aVyW, 0, 200));
			if (useGroups)
			{
				registry.sjiy(false);
				registry.g(groups.GetSetupStage());
				registry.e(groups.GetSizeStage());
				// CreateCleanupStage returns a new GroupCleanupStage on each call, unlike the
				// other group getters, which return objects built once in the GroupSupport
				// constructor.
				registry.c(groups.CreateCleanupStage());
				registry.a(new nVyo((XVsv) groups.GetParentAttraction(), nVyo.aVyW, 0, 200));
				registry.a(new nVyo(groups.GetGroupAttraction(), nVyo.aVyW, 0, 200));
			}
		}
		
		/// <summary>
		/// Each call builds a new EdgeAttractionForce holding this layout, which it uses to read
		/// grid.columnLines and the grid's cell bounds when it weights edges.
		/// </summary>
		internal override XVsv DjJU()
		{
			return new EdgeAttractionForce(this);
		}
		
		internal override XVsv EjJF()
		{
			return new NodeRepulsionForce();
		}
		
		private readonly bool useGroups;
		private readonly PartitionGrid grid;
		private readonly GroupSupport groups;
		/// <summary>
		/// Reads the exponent from the object returned by sVaF.f(); that object must be a
		/// NodeRepulsionForce, otherwise the cast throws InvalidCastException.
		/// </summary>
		public override int l1()
		{
			return ((NodeRepulsionForce) sVaF.f()).GetExponent();
		}
		
		public override void l2(int value)
		{
			((NodeRepulsionForce) sVaF.f()).SetExponent(value);
		}
		
		/// <summary>
		/// Same pattern as l1, but the object returned by aVaU.f() must be an EdgeAttractionForce.
		/// </summary>
		public override int l3()
		{
			return ((EdgeAttractionForce) aVaU.f()).GetExponent();
		}
		
		public override void l4(int value)
		{
			((EdgeAttractionForce) aVaU.f()).SetExponent(value);
		}
		
		/// <summary>
		/// Both helpers are created even when useGroups is false, so the grid and group fields are
		/// never null after construction.
		/// </summary>
		public yVwX(bool useGroups)
		{
			this.useGroups = useGroups;
			groups = new GroupSupport();
			grid = new PartitionGrid();
		}
		
		/// <summary>
		/// A node counts as constrained only when ls() returns exactly 1. Any other value, 0
		/// included, leaves the node free to be moved by the grid alignment stage.
		/// </summary>
		internal static bool IsConstrainedNode(XV8d node)
		{
			return node.ls() == 1;
		}
		
		/// <summary>
		/// Line nodes are the ones with lh() or li() set. The forces treat lh() nodes as column
		/// lines and li() nodes as row lines.
		/// </summary>
		internal static bool IsGridLineNode(XV8d node)
		{
			return node.lh() || node.li();
		}
		
		/// <summary>
		/// Walks the lf() chain upward from node's parent and stops at null or at group. It returns
		/// true only if group was reached. It returns false at once when group.lg() is false, and
		/// because node itself is never compared, a node is never its own ancestor.
		/// </summary>
		internal static bool IsAncestor(XV8d group, XV8d node)
		{
			if (!group.lg())
				return false;
			XV8d current = node.lf();
			while (current != null && (object) current != (object) group)
			{
				current = current.lf();
			}
			return current != null;
		}
		/// <summary>
		/// Owns the TlzK grid, its columns and rows stored by jjg4() index, and one line object per
		/// boundary. N columns give N+1 column lines, and line i lies between column i-1 and column
		/// i. A map from each layout node to its CellBounds lets the forces find the lines around a
		/// node. The stages and forces created here all share these fields through their owner
		/// reference.
		/// </summary>
		internal sealed class PartitionGrid
		{
			[System.Runtime.CompilerServices.SpecialName]
			public PVIA GetGridHandler()
			{
				return gridStage;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public XVsv GetLineAttraction()
			{
				return lineAttraction;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public CellForce GetCellForce()
			{
				return cellForce;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public LineRepulsionForce GetLineRepulsion()
			{
				return lineRepulsion;
			}
			/// <summary>
			/// Set by ujJb from TlzK.qlzC and reset to null at the end of IjJi. The grid stages and
			/// CellForce do nothing while it is null.
			/// </summary>
			private TlzK partitionGrid;
			/// <summary>
			/// Largest lt() among nodes assigned to a cell whose kYFS() is false. It is reset to 0
			/// in GridStage.kjJh before the cell bounds are built, and it widens every line spacing
			/// by a full diameter.
			/// </summary>
			private double maxNodeRadius;
			/// <summary>
			/// Internal rather than private so EdgeAttractionForce can test it for null to tell
			/// whether a grid run is active.
			/// </summary>
			internal ColumnLine[] columnLines;
			private RowLine[] rowLines;
			private alzP[] columns;
			private zhHu[] rows;
			private Bqwq boundsMap;
			public PartitionGrid()
			{
				alignmentStage = new GridAlignmentStage(this);
				lineRepulsion = new LineRepulsionForce(this);
				lineAttraction = new LineAttractionForce(this);
				gridStage = new GridStage(this);
				cellForce = new CellForce(this);
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public BVse GetAlignmentStage()
			{
				return alignmentStage;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public BVse GetPreparationStage()
			{
				return gridStage;
			}
			/// <summary>
			/// Returns null for any index outside the array. ColumnLine construction relies on
			/// this: index -1 for the first line and index == Length for the last line both give
			/// null neighbours.
			/// </summary>
			internal alzP GetColumn(int index)
			{
				if (index < 0 || index >= columns.Length)
					return null;
				return columns[index];
			}
			
			internal zhHu GetRow(int index)
			{
				if (index < 0 || index >= rows.Length)
					return null;
				return rows[index];
			}
			
			/// <summary>
			/// Dispatches to the row or column rule so the alignment code can handle both axes with
			/// one loop.
			/// </summary>
			internal double GetLineSpacing(int index, bool forRows)
			{
				if (forRows)
				{
					return GetRowSpacing(index);
				}
				return GetColumnSpacing(index);
			}
			
			/// <summary>
			/// Gap needed after column line index: the larger of the column's IYFu() and its two
			/// insets plus twice maxNodeRadius. For example, IYFu() 40, insets 10 and 10, and
			/// maxNodeRadius 25 give max(40, 70) = 70. An index with no column, such as the last
			/// line's, yields 0.
			/// </summary>
			internal double GetColumnSpacing(int index)
			{
				alzP column = GetColumn(index);
				if (column == null)
					return 0;
				else
				{
					double minimumWidth = column.IYFu();
					double insets = column.sYF1() + column.IYF9();
					return System.Math.Max(minimumWidth, insets + 2 * maxNodeRadius);
				}
			}
			
			/// <summary>
			/// Row counterpart of GetColumnSpacing, using JYTH() as the minimum and HYTq() plus
			/// jYTR() as the insets.
			/// </summary>
			internal double GetRowSpacing(int index)
			{
				zhHu row = GetRow(index);
				if (row == null)
					return 0;
				else
				{
					double minimumHeight = row.JYTH();
					double insets = row.HYTq() + row.jYTR();
					return System.Math.Max(minimumHeight, insets + 2 * maxNodeRadius);
				}
			}
			
			/// <summary>
			/// Keys are the iVD8.DV8p objects registered in GridStage.kjJh, covering both line
			/// nodes and regular nodes, so the lookup only matches during a grid run.
			/// </summary>
			internal CellBounds GetBounds(XV8d node)
			{
				return (CellBounds) boundsMap.get_Item(node);
			}
			
			/// <summary>
			/// Passes only if every line lies inside its [minPosition, maxPosition] range and each
			/// line is at least max(insets of the column between, IYFu() of that column) past the
			/// previous one. The previous line's spacing-after and the current line's
			/// spacing-before are both insets of column i-1. Example: lines at 0 and 50, insets 10
			/// and 10, IYFu() 80 give a required gap of 80, so 50 fails.
			/// </summary>
			internal bool AreColumnsValid()
			{
				ColumnLine previous = columnLines[0];
				if (!previous.IsInRange())
					return false;
				for (int i = 1; i < columnLines.Length; ++i)
				{
					ColumnLine current = columnLines[i];
					double spacing = System.Math.Max(current.GetSpacingBefore() + previous.GetSpacingAfter(), columns[i - 1].IYFu());
					if (current.GetPosition() < previous.GetPosition() + spacing)
						return false;
					if (!current.IsInRange())
						return false;
					previous = current;
				}
				return true;
			}
			
			/// <summary>
			/// Row version of AreColumnsValid. It uses JYTH() as each row's minimum gap and the row
			/// insets exposed through RowLine.
			/// </summary>
			internal bool AreRowsValid()
			{
				RowLine previous = rowLines[0];
				if (!previous.IsInRange())
					return false;
				for (int i = 1; i < rowLines.Length; ++i)
				{
					RowLine current = rowLines[i];
					double spacing = System.Math.Max(current.GetSpacingBefore() + previous.GetSpacingAfter(), rows[i - 1].JYTH());
					if (current.GetPosition() < previous.GetPosition() + spacing)
						return false;
					if (!current.IsInRange())
						return false;
					previous = current;
				}
				return true;
			}
			private readonly GridAlignmentStage alignmentStage;
			private readonly GridStage gridStage;
			private readonly LineAttractionForce lineAttraction;
			private readonly LineRepulsionForce lineRepulsion;
			private readonly CellForce cellForce;
			/// <summary>
			/// Rebuilds line positions when the validity checks fail by solving a constraint graph
			/// per axis. It then nudges every free node back inside its cell, and it does so on
			/// every run, not only after a realignment.
			/// </summary>
			internal sealed class GridAlignmentStage : BVse
			{
				/// <summary>
				/// Returns at once when ihRE.fhRe accepts the graph. Otherwise it repeatedly takes
				/// the edge list that Hhh3 returns and hides one node-to-line edge from it,
				/// together with every edge from source.mApB(null) whose source is a line vertex,
				/// remembering them per source vertex. Afterwards it restores each source's edges
				/// through XY6N and, whenever fhRe then rejects the graph, passes those restored
				/// edges to kjbl.
				/// </summary>
				private void BreakCycles(zaldaNia.Algorithms.Graph graph, IDataProvider isNodeVertex)
				{
					if (ihRE.fhRe(graph))
						return;
					NqCc hiddenEdges = uhOT.chOk();
					Cqsf sources = new Cqsf();
					chOO hider = new chOO(graph);
					Phhn cycle;
					// The loop ends only when kqOp() reports the returned edge list as empty. Each
					// pass changes the graph by hiding at least the chosen edge.
					while (!(cycle = Hhhj.Hhh3(graph, true)).kqOp())
					{
						for (fqJR cycleEdges = cycle.thhs(); cycleEdges.vj5N(); cycleEdges.fj57())
						{
							zaldaNia.Algorithms.Edge edge = cycleEdges.SjnK;
							rAp6 source = edge.Source;
							// Only edges running from a node vertex to a line vertex qualify, so
							// the chain of node vertices and the chain of line vertices are never
							// hidden here.
							if (!isNodeVertex.GetBool(source))
								continue;
							if (isNodeVertex.GetBool(edge.Target))
								continue;
							sources.Add(source);
							Phhn hidden = new Phhn();
							hiddenEdges.Set(source, hidden);
							hidden.Add(edge);
							hider.xjbP(edge);
							for (fqJR adjacent = source.mApB(null); adjacent.vj5N(); adjacent.fj57())
							{
								zaldaNia.Algorithms.Edge other = adjacent.SjnK;
								if (!isNodeVertex.GetBool(other.Source))
								{
									hidden.Add(other);
									hider.xjbP(other);
								}
							}
							// At most one edge per returned list is handled, and then Hhh3 is
							// asked again on the graph with those edges hidden.
							break;
						}
					}
					// Sources are restored in the order they were added. The fhRe test after each
					// restore decides whether that source's edges are kept or passed to kjbl.
					for (gqJh sourceCursor = sources.iqsw(); sourceCursor.vj5N(); sourceCursor.fj57())
					{
						rAp6 source = sourceCursor.qjnJ;
						Phhn hidden = (Phhn) hiddenEdges.Get(source);
						hider.XY6N(hidden);
						if (!ihRE.fhRe(graph))
						{
							for (fqJR edges = hidden.thhs(); edges.vj5N(); edges.fj57())
							{
								graph.kjbl(edges.SjnK);
							}
						}
					}
				}
				
				private void PlaceLines(LqyC graph, bool forRows, double start)
				{
					double position = start;
					
					GridLine[] lines;
					if (forRows)
					{
						lines = owner.rowLines;
					}
					else
					{
						lines = owner.columnLines;
					}
					// The increment adds the spacing of index i before advancing i, so line i+1 is
					// placed using the gap after line i.
					for (int i = 0; i < lines.Length; position += owner.GetLineSpacing(i++, forRows))
					{
						GridLine line = lines[i];
						line.SetPosition(position);
						// Rows pass the position as the last djKu argument and columns as the
						// middle one, with 0 for the other.
						if (forRows)
						{
							graph.djKu(line.GetNode().lr(), 0, position);
						}
						else
						{
							graph.djKu(line.GetNode().lr(), position, 0);
						}
					}
				}
				
				/// <summary>
				/// Builds a graph with one vertex per constrained node, chained in sorted order,
				/// and one vertex per grid line, chained by line spacing. It adds edges between
				/// each line and the constrained nodes registered before or after it, with minimum
				/// lengths taken from ceilings of real gaps. After BreakCycles it either falls back
				/// to PlaceLines or layers the graph with ohYl.JhYh and moves only the line nodes
				/// to their layers plus a common offset.
				/// </summary>
				private void AlignLines(LqyC graph, qqOh nodes, bool forRows)
				{
					// With no constrained nodes there is no node vertex to anchor the offset, so
					// the lines are simply stacked from 0 by spacing.
					if (nodes.kqOp())
					{
						PlaceLines(graph, forRows, 0);
						return;
					}
					zaldaNia.Algorithms.Graph constraintGraph = new zaldaNia.Algorithms.Graph();
					XqXT minLengths = uhOT.ahOd();
					NqCc vertexInfo = uhOT.chOk();
					Bqwq vertices = new Bqwq();
					// Sorting by ll() for rows or lk() for columns keeps consecutive coordinate
					// differences non-negative, so every chain edge gets a length of 0 or more.
					nodes.iqOg(new PositionComparer(forRows));
					XV8d previousNode = null;
					rAp6 previousVertex = null;
					for (WVYw cursor = nodes.Cursor(); cursor.vj5N(); cursor.fj57())
					{
						iVD8.DV8p node = (iVD8.DV8p) cursor.sj55;
						rAp6 vertex = constraintGraph.tjbA();
						vertexInfo.Set(vertex, new ConstraintVertex(this, node, 0));
						vertices.set_Item(node, vertex);
						if (previousVertex != null)
						{
							zaldaNia.Algorithms.Edge edge = constraintGraph.fjbV(previousVertex, vertex);
							int length;
							if (forRows)
							{
								// Example: ll() values 10.2 and 35.0 give Math.Ceiling(24.8) = 25
								// as the minimum length between the two vertices.
								length = gqw7.a(System.Math.Ceiling(node.ll() - previousNode.ll()));
							}
							else
							{
								length = gqw7.a(System.Math.Ceiling(node.lk() - previousNode.lk()));
							}
							minLengths.SetInt(edge, length);
						}
						previousNode = node;
						previousVertex = vertex;
					}
					// Sum of the rounded line spacings. It is reused below to weight node-to-node
					// edges.
					int totalSpacing = 0;
					rAp6 previousLineVertex = null;
					GridLine[] lines;
					if (forRows)
					{
						lines = owner.rowLines;
					}
					else
					{
						lines = owner.columnLines;
					}
					for (int i = 0; i < lines.Length; ++i)
					{
						GridLine line = lines[i];
						rAp6 lineVertex = constraintGraph.tjbA();
						vertexInfo.Set(lineVertex, new ConstraintVertex(this, line.GetNode(), 1));
						vertices.set_Item(line.GetNode(), lineVertex);
						// Consecutive line vertices are joined by an edge whose minimum length is
						// the rounded spacing after the earlier line.
						if (i > 0)
						{
							zaldaNia.Algorithms.Edge edge = constraintGraph.fjbV(previousLineVertex, lineVertex);
							int spacing = gqw7.a(System.Math.Ceiling(owner.GetLineSpacing(i - 1, forRows)));
							minLengths.SetInt(edge, spacing);
							totalSpacing += spacing;
						}
						// Each constrained node listed before this line gets a node-to-line edge
						// with length spacing-before plus the node's lt(). Nodes listed after the
						// line get line-to-node edges with spacing-after plus lt(). For example,
						// spacing 10 and lt() 15.5 give Math.Ceiling(25.5) = 26.
						for (WVYw before = line.GetNodesBefore().Cursor(); before.vj5N(); before.fj57())
						{
							XV8d node = (XV8d) before.sj55;
							if (yVwX.IsConstrainedNode(node))
							{
								rAp6 vertex = (rAp6) vertices.get_Item(node);
								zaldaNia.Algorithms.Edge edge = constraintGraph.fjbV(vertex, lineVertex);
								int length = gqw7.a(System.Math.Ceiling(line.GetSpacingBefore() + node.lt()));
								minLengths.SetInt(edge, length);
							}
						}
						for (WVYw after = line.GetNodesAfter().Cursor(); after.vj5N(); after.fj57())
						{
							XV8d node = (XV8d) after.sj55;
							if (yVwX.IsConstrainedNode(node))
							{
								rAp6 vertex = (rAp6) vertices.get_Item(node);
								zaldaNia.Algorithms.Edge edge = constraintGraph.fjbV(lineVertex, vertex);
								int length = gqw7.a(System.Math.Ceiling(line.GetSpacingAfter() + node.lt()));
								minLengths.SetInt(edge, length);
							}
						}
						previousLineVertex = lineVertex;
					}
					IDataProvider isNodeVertex = new NodeVertexPredicate(vertexInfo);
					// Runs before SplitEdge adds dummy vertices, which matters because
					// NodeVertexPredicate expects every vertex it sees to have a ConstraintVertex
					// entry.
					BreakCycles(constraintGraph, isNodeVertex);
					// If AhRC.khRs rejects the graph even after BreakCycles, the lines are stacked
					// from the lx() (rows) or lv() (columns) of the node returned by nodes.HqOL.
					if (!AhRC.khRs(constraintGraph))
					{
						XV8d lastNode = (XV8d) nodes.HqOL;
						PlaceLines(graph, forRows, forRows ? lastNode.lx() : lastNode.lv());
						return;
					}
					XqXT costs = uhOT.ahOd();
					// Example: line spacings 70 and 50 give a cost of 2 * 120 = 240 on every edge
					// between two node vertices. Those edges are kept unsplit.
					int nodeEdgeCost = 2 * totalSpacing;
					// The edge array is taken before splitting, so the dummy edges that SplitEdge
					// adds are never visited by this loop.
					zaldaNia.Algorithms.Edge[] edges = constraintGraph.yAmn();
					for (int i = 0; i < edges.Length; ++i)
					{
						zaldaNia.Algorithms.Edge edge = edges[i];
						ConstraintVertex source = (ConstraintVertex) vertexInfo.Get(edge.Source);
						ConstraintVertex target = (ConstraintVertex) vertexInfo.Get(edge.Target);
						if (source.IsNodeVertex() && target.IsNodeVertex())
						{
							costs.SetInt(edge, nodeEdgeCost);
							continue;
						}
						// Any edge touching a line vertex hands its minimum length to a new
						// source-to-dummy edge with cost 0 and gains a target-to-dummy edge with
						// length 0 and cost 1. The original edge is then left with length 0 and
						// cost 0.
						SplitEdge(constraintGraph, edge, minLengths, costs);
						minLengths.SetInt(edge, 0);
						costs.SetInt(edge, 0);
					}
					NqCc layers = uhOT.chOk();
					// Fills layers with an integer per vertex, computed from the costs and minimum
					// lengths, with long.MaxValue as the last argument.
					ohYl.JhYh(constraintGraph, layers, costs, minLengths, long.MaxValue);
					// After the first loop, previousVertex is the node vertex of the last sorted
					// constrained node. Its real coordinate minus its layer gives the shift from
					// layers to coordinates. Example: ll() 300 in layer 120 gives offset 180, so a
					// line in layer 50 goes to 230.
					ConstraintVertex reference = (ConstraintVertex) vertexInfo.Get(previousVertex);
					double referencePosition = forRows ? reference.GetNode().ll() : reference.GetNode().lk();
					double offset = referencePosition - layers.GetInt(previousVertex);
					for (gqJh vertexCursor = constraintGraph.Vjbm(); vertexCursor.vj5N(); vertexCursor.fj57())
					{
						rAp6 vertex = vertexCursor.qjnJ;
						ConstraintVertex info = (ConstraintVertex) vertexInfo.Get(vertex);
						// Dummy vertices from SplitEdge have no entry and yield null, and node
						// vertices are skipped, so only line nodes are moved.
						if (info == null || info.IsNodeVertex())
							continue;
						int layer = layers.GetInt(vertex);
						if (forRows)
						{
							info.GetNode().b(layer + offset);
						}
						else
						{
							info.GetNode().a(layer + offset);
						}
					}
				}
				
				/// <summary>
				/// Adds a fresh vertex and two edges that both point into it. The caller then sets
				/// the original edge's length and cost to 0.
				/// </summary>
				private void SplitEdge(zaldaNia.Algorithms.Graph graph, zaldaNia.Algorithms.Edge edge, XqXT minLengths, XqXT costs)
				{
					rAp6 dummy = graph.tjbA();
					zaldaNia.Algorithms.Edge first = graph.fjbV(edge.Source, dummy);
					minLengths.SetInt(first, minLengths.GetInt(edge));
					costs.SetInt(first, 0);
					zaldaNia.Algorithms.Edge second = graph.fjbV(edge.Target, dummy);
					minLengths.SetInt(second, 0);
					costs.SetInt(second, 1);
				}
				
				/// <summary>
				/// Reads the graph used for djKu from context.ne().k5(). Columns and rows are each
				/// realigned only when their own validity check fails, and b then runs regardless
				/// of either result.
				/// </summary>
				public void kjJh(fVsQ context, iVD8 layoutData)
				{
					if (owner.partitionGrid != null)
					{
						LqyC graph = context.ne().k5();
						qqOh nodes = CollectConstrainedNodes(layoutData);
						if (!owner.AreColumnsValid())
						{
							AlignLines(graph, nodes, false);
						}
						if (!owner.AreRowsValid())
						{
							AlignLines(graph, nodes, true);
						}
						b(layoutData);
					}
				}
				
				/// <summary>
				/// Keeps only nodes whose data passes IsConstrainedNode, in the order Vjbm() yields
				/// them. AlignLines sorts the list afterwards.
				/// </summary>
				private qqOh CollectConstrainedNodes(iVD8 layoutData)
				{
					qqOh result = new qqOh();
					for (gqJh nodes = layoutData.k5().Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						iVD8.DV8p data = layoutData.b(node);
						if (yVwX.IsConstrainedNode(data))
						{
							result.Add(data);
						}
					}
					return result;
				}
				
				/// <summary>
				/// Skips lg(), line and constrained nodes. For the rest it takes the cell's inner
				/// limits, which are the bounding lines moved inward by their spacing. When the
				/// node's lk() - lt() lies left of the inner left limit, it passes min(center, left
				/// + lt()) to a(), with the mirror rule on the right and the same on the vertical
				/// axis through b(). Example: limits 100 and 300, lk() 90, lt() 20 give 100 &gt;
				/// 70, so a(120).
				/// </summary>
				public void b(iVD8 layoutData)
				{
					for (gqJh nodes = layoutData.k5().Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						iVD8.DV8p data = layoutData.b(node);
						if (data.lg())
							continue;
						if (yVwX.IsGridLineNode(data))
							continue;
						if (yVwX.IsConstrainedNode(data))
							continue;
						CellBounds bounds = owner.GetBounds(data);
						double left = bounds.GetLeft().GetPosition() + bounds.GetLeft().GetSpacingAfter();
						double right = bounds.GetRight().GetPosition() - bounds.GetRight().GetSpacingBefore();
						double centerX = (right + left) / 2;
						if (left > data.lk() - data.lt())
						{
							// Taking the minimum with the center handles cells narrower than the
							// node. For example, limits 100 and 130 with lt() 20 give min(115,
							// 120) = 115.
							data.a(System.Math.Min(centerX, left + data.lt()));
						}
						else if (right < data.lk() + data.lt())
						{
							data.a(System.Math.Max(centerX, right - data.lt()));
						}
						double top = bounds.GetTop().GetPosition() + bounds.GetTop().GetSpacingAfter();
						double bottom = bounds.GetBottom().GetPosition() - bounds.GetBottom().GetSpacingBefore();
						double centerY = (bottom + top) / 2;
						if (top > data.ll() - data.lt())
						{
							data.b(System.Math.Min(centerY, top + data.lt()));
						}
						else if (bottom < data.ll() + data.lt())
						{
							data.b(System.Math.Max(centerY, bottom - data.lt()));
						}
					}
				}
				internal GridAlignmentStage(PartitionGrid owner)
				{
					this.owner = owner;
				}
				/// <summary>
				/// Wraps a constraint vertex's layout node. kind is 0 for a constrained-node vertex
				/// and 1 for a grid-line vertex.
				/// </summary>
				internal class ConstraintVertex
				{
					[System.Runtime.CompilerServices.SpecialName]
					public virtual iVD8.DV8p GetNode()
					{
						return node;
					}
					[System.Runtime.CompilerServices.SpecialName]
					public virtual bool IsNodeVertex()
					{
						return kind == 0;
					}
					internal ConstraintVertex(GridAlignmentStage stage, iVD8.DV8p node, sbyte kind)
					{
						this.stage = stage;
						this.node = node;
						this.kind = kind;
					}
                    private readonly iVD8.DV8p node;
                    private readonly sbyte kind;
					private readonly GridAlignmentStage stage;
				}
                private readonly PartitionGrid owner;
				/// <summary>
				/// Orders nodes through aA0I.uA6H on ll() when byY is true and on lk() otherwise.
				/// </summary>
				private sealed class PositionComparer : System.Collections.Generic.IComparer<object>
				{
					public int Compare(object first, object second)
					{
						XV8d firstNode = (XV8d) first, secondNode = (XV8d) second;
						if (!byY)
						{
							return aA0I.uA6H(firstNode.lk(), secondNode.lk());
						}
						else
						{
							return aA0I.uA6H(firstNode.ll(), secondNode.ll());
						}
					}
					
					public PositionComparer(bool byY)
					{
						this.byY = byY;
					}
                    private readonly bool byY;
				}
				/// <summary>
				/// GetBool casts the ConstraintVertex stored for the given vertex, so it must only
				/// be asked about vertices created with an entry. That holds in BreakCycles because
				/// it runs before any dummy vertex exists.
				/// </summary>
				private sealed class NodeVertexPredicate : DataProviderBase
				{
					private readonly NqCc vertexInfo;
					public NodeVertexPredicate(NqCc vertexInfo)
					{
						this.vertexInfo = vertexInfo;
					}

					public override bool GetBool(object value)
					{
						return ((ConstraintVertex) vertexInfo.Get(value)).IsNodeVertex();
					}
				}
			}
			
			/// <summary>
			/// Three calls share this object's fields. ujJb prepares the grid and adds line nodes,
			/// kjJh wraps them and every node's cell from the layout data, and IjJi writes geometry
			/// back to the TlzK columns and rows and then clears all grid state.
			/// </summary>
			internal sealed class GridStage : BVse, PVIA
			{
				public void  IjJi(LqyC graph)
				{
					if (owner.partitionGrid != null)
					{
						// Columns are handled left to right, so a line pushed for column i is read
						// again as the start of column i+1.
						for (int i = 0; i < owner.columns.Length; ++i)
						{
							alzP column = owner.columns[i];
							column.LYFM(owner.columnLines[i].GetClampedPosition());
							double width = owner.columnLines[i + 1].GetClampedPosition() - owner.columnLines[i].GetClampedPosition();
							column.aYF0(System.Math.Max(0, width));
							if (width < column.IYFu())
							{
								double next = owner.columnLines[i].GetClampedPosition() + column.IYFu();
								if (next < owner.columnLines[i + 1].maxPosition)
								{
									owner.columnLines[i + 1].SetPosition(next);
									column.aYF0(System.Math.Max(0, column.IYFu()));
								}
							}
						}
						for (int i = 0; i < owner.rows.Length; ++i)
						{
							zhHu row = owner.rows[i];
							row.LYFM(owner.rowLines[i].GetClampedPosition());
							double height = owner.rowLines[i + 1].GetClampedPosition() - owner.rowLines[i].GetClampedPosition();
							row.SYTY(System.Math.Max(0, height));
							if (height < row.JYTH())
							{
								double next = owner.rowLines[i].GetClampedPosition() + row.JYTH();
								if (next < owner.rowLines[i + 1].maxPosition)
								{
									owner.rowLines[i + 1].SetPosition(next);
									row.SYTY(System.Math.Max(0, row.JYTH()));
								}
							}
						}
						// The line nodes are passed to ejbq before the bounds of graph are
						// measured.
						for (int i = 0; i < columnLineNodes.Length; ++i)
						{
							graph.ejbq(columnLineNodes[i]);
						}
						for (int i = 0; i < rowLineNodes.Length; ++i)
						{
							graph.ejbq(rowLineNodes[i]);
						}
						// The first column ends at IYFi() + wYFT() and starts at the smaller of
						// bounds.Ajs6() minus sYF1() and the end minus IYFu(). Example: end 200,
						// Ajs6() 50, sYF1() 10, IYFu() 100 give a start of min(40, 100) = 40 and a
						// width of 160.
						DqDb bounds = VlAI.klV1(graph, graph.Vjbm(), graph.Cjbp(), true);
						alzP firstColumn = owner.columns[0];
						double firstColumnEnd = firstColumn.IYFi() + firstColumn.wYFT();
						double firstColumnStart = System.Math.Min(bounds.Ajs6() - firstColumn.sYF1(), firstColumnEnd - firstColumn.IYFu());
						firstColumn.LYFM(firstColumnStart);
						firstColumn.aYF0(System.Math.Max(0, firstColumnEnd - firstColumnStart));
						alzP lastColumn = owner.columns[owner.columns.Length - 1];
						// The last column's width is its IYFu() or enough to reach bounds.rjse()
						// plus IYF9() from IYFi(), whichever is larger.
						double lastColumnWidth = System.Math.Max(lastColumn.IYFu(), bounds.rjse() + lastColumn.IYF9() - lastColumn.IYFi());
						lastColumn.aYF0(lastColumnWidth);
						zhHu firstRow = owner.rows[0];
						double firstRowEnd = firstRow.IYFi() + firstRow.aYTj();
						// The first row uses the same rule as the first column, with aYTj(),
						// ojsB(), HYTq() and JYTH().
						double firstRowStart = System.Math.Min(bounds.ojsB() - firstRow.HYTq(), firstRowEnd - firstRow.JYTH());
						firstRow.LYFM(firstRowStart);
						firstRow.SYTY(System.Math.Max(0, firstRowEnd - firstRowStart));
						zhHu lastRow = owner.rows[owner.rows.Length - 1];
						double lastRowHeight = System.Math.Max(lastRow.JYTH(), bounds.sjsb() + lastRow.jYTR() - lastRow.IYFi());
						lastRow.SYTY(lastRowHeight);
						oVwA.a(graph, hasConstrainedNodes, (Hlxf) null, (IDataProvider) null);
						// Clearing partitionGrid turns the grid stages and CellForce into no-ops
						// until the next ujJb. With columnLines null, EdgeAttractionForce treats
						// every cell distance as 0.
						columnLineNodes = null;
						rowLineNodes = null;
						owner.columns = null;
						owner.rows = null;
						owner.columnLines = null;
						owner.rowLines = null;
						owner.partitionGrid = null;
						constrainedNodes = null;
					}
				}
				
				/// <summary>
				/// Stores columns and rows at their jjg4() index, so each index must lie in
				/// 0..count-1 and be unique; otherwise a slot stays null or the store throws. It
				/// then adds count+1 fresh nodes through tjbA for the column lines and for the row
				/// lines.
				/// </summary>
				public void  ujJb(LqyC graph)
				{
					owner.partitionGrid = TlzK.qlzC(graph);
					if (owner.partitionGrid != null)
					{
						int columnCount = owner.partitionGrid.DYFa().Count;
						owner.columns = new alzP[columnCount];
						WVYw columnCursor = owner.partitionGrid.DYFa().Cursor();
						while (columnCursor.vj5N())
						{
							alzP column = (alzP) columnCursor.sj55;
							owner.columns[column.jjg4()] = column;
							columnCursor.fj57();
						}
						int rowCount = owner.partitionGrid.eYFs().Count;
						owner.rows = new zhHu[rowCount];
						WVYw rowCursor = owner.partitionGrid.eYFs().Cursor();
						while (rowCursor.vj5N())
						{
							zhHu row = (zhHu) rowCursor.sj55;
							owner.rows[row.jjg4()] = row;
							rowCursor.fj57();
						}
						columnLineNodes = new rAp6[columnCount + 1];
						for (int i = 0; i < columnLineNodes.Length; ++i)
						{
							columnLineNodes[i] = graph.tjbA();
						}
						rowLineNodes = new rAp6[rowCount + 1];
						for (int i = 0; i < rowLineNodes.Length; ++i)
						{
							rowLineNodes[i] = graph.tjbA();
						}
					}
				}
				
				/// <summary>
				/// Builds column line i with column i-1 before it and column i after it, so the
				/// outer lines get null neighbours and an outer spacing of 0. Each line node maps
				/// to a CellBounds whose both sides are the line itself, which is how forces find a
				/// line from its node. Line objects must exist before the regular nodes'
				/// CellBounds, because those register themselves with the lines.
				/// </summary>
				public void  kjJh(fVsQ context, iVD8 layoutData)
				{
					if (owner.partitionGrid != null)
					{
						owner.boundsMap = new Bqwq();
						owner.columnLines = new ColumnLine[columnLineNodes.Length];
						int columnIndex = 0;
                        while (columnIndex < columnLineNodes.Length)
						{
							iVD8.DV8p lineNode = layoutData.b(columnLineNodes[columnIndex]);
							lineNode.c();
							ColumnLine line = new ColumnLine(lineNode, columnIndex, owner.GetColumn(columnIndex - 1), owner.GetColumn(columnIndex));
							owner.columnLines[columnIndex] = line;
							owner.boundsMap.set_Item(lineNode, new CellBounds(owner, lineNode, line, line));
                            columnIndex++;
						}
						owner.rowLines = new RowLine[rowLineNodes.Length];
						int rowIndex = 0;
                        while (rowIndex < rowLineNodes.Length)
						{
							iVD8.DV8p lineNode = layoutData.b(rowLineNodes[rowIndex]);
							lineNode.b();
							RowLine line = new RowLine(lineNode, rowIndex, owner.GetRow(rowIndex - 1), owner.GetRow(rowIndex));
							owner.rowLines[rowIndex] = line;
							owner.boundsMap.set_Item(lineNode, new CellBounds(owner, lineNode, line, line));
                            rowIndex++;
						}
						// Reset here because the cell-bounds constructor below raises it for each
						// non-kYFS cell.
						owner.maxNodeRadius = 0;
						LqyC graph = layoutData.k5();
						// Cell membership comes from the graph data provider stored under
						// TlzK.slza. The value may be null, and null is mapped to the whole grid.
						IDataProvider cellIds = graph.ijb7(TlzK.slza);
						constrainedNodes = uhOT.chOk();
						hasConstrainedNodes = false;
						gqJh nodes = graph.Vjbm();
						while (nodes.vj5N())
						{
							rAp6 node = nodes.qjnJ;
							iVD8.DV8p data = layoutData.b(node);
							bool constrained = yVwX.IsConstrainedNode(data);
							constrainedNodes.SetBool(node, constrained);
							hasConstrainedNodes |= constrained;
							// Every non-line node gets a cell CellBounds. Its constructor adds the
							// node to its four bounding lines and narrows their ranges when the
							// node is constrained.
							if (!yVwX.IsGridLineNode(data))
							{
								ihHA cell = (ihHA) cellIds.Get(node);
								owner.boundsMap.set_Item(data, new CellBounds(owner, data, cell));
							}
							nodes.fj57();
						}
					}
				}
				internal GridStage(PartitionGrid owner)
				{
					this.owner = owner;
				}
                private rAp6[] rowLineNodes;
                private rAp6[] columnLineNodes;
                private bool hasConstrainedNodes;
				private NqCc constrainedNodes;
                private readonly PartitionGrid owner;
			}
			
			/// <summary>
			/// Acts only on line nodes, adding a component along the line's own axis that pulls it
			/// toward its neighbouring lines.
			/// </summary>
			internal sealed class LineAttractionForce:XVsv
			{
				[System.Runtime.CompilerServices.SpecialName]
				public int GetExponent()
				{
					return exponent;
				}
				[System.Runtime.CompilerServices.SpecialName]
				public void  SetExponent(int value)
				{
					exponent = value;
				}

                private int exponent = 2;
				internal LineAttractionForce(PartitionGrid owner)
				{
					this.owner = owner;
				}
				/// <summary>
				/// Returns a value with the sign of linePosition - position, and 0 within 0.001.
				/// The scale is the spacing but never below 300. Exponent 1 gives delta / scale and
				/// exponent 2 gives delta * |delta| / scale². Example with exponent 2: delta 150
				/// and spacing 70 give a scale of 300 and 150 * 150 / 90000 = 0.25.
				/// </summary>
				private double ComputeAttraction(double position, double linePosition, double spacing)
				{
					double delta = linePosition - position;
					double distance = System.Math.Abs(delta);
					if (distance < 0.001)
						return 0;
					double scale = System.Math.Max(300, spacing);
					double factor;

					switch (exponent)
					{
						case 1:
							factor = 1 / scale;
							break;
						case 2:
							factor = distance / (scale * scale);
							break;
						default:
							factor = MathUtil.Power(distance / scale, exponent) / distance;
							break;
					}
                    return factor * delta;
				}
				/// <summary>
				/// For a line node, the left bound in its CellBounds is the line itself, so index
				/// is the line's own index and the neighbours are index-1 and index+1.
				/// </summary>
				private double ComputeColumnForce(XV8d node)
				{
					double force = 0;
					int index = owner.GetBounds(node).GetLeft().GetIndex();
					if (index > 0)
					{
						// The gap before the previous line uses GetColumnSpacing(index - 1) and
						// the gap after uses GetColumnSpacing(index), which is the spacing of the
						// column lying between each pair.
						force += ComputeAttraction(node.lk(), owner.columnLines[index - 1].GetPosition(), owner.GetColumnSpacing(index - 1));
					}
					if (index + 1 < owner.columnLines.Length)
					{
						force += ComputeAttraction(node.lk(), owner.columnLines[index + 1].GetPosition(), owner.GetColumnSpacing(index));
					}
					return force;
				}
				private double ComputeRowForce(XV8d node)
				{
					double force = 0;
					int index = owner.GetBounds(node).GetTop().GetIndex();
					if (index > 0)
					{
						force += ComputeAttraction(node.ll(), owner.rowLines[index - 1].GetPosition(), owner.GetRowSpacing(index - 1));
					}
					if (index + 1 < owner.rowLines.Length)
					{
						force += ComputeAttraction(node.ll(), owner.rowLines[index + 1].GetPosition(), owner.GetRowSpacing(index));
					}
					return force;
				}
				
				/// <summary>
				/// Column lines (lh()) get only the first component of WjJx and row lines (li())
				/// only the second. Any other node is returned unchanged.
				/// </summary>
				public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
				{
					if (node.lh())
					{
						force.WjJx(ComputeColumnForce(node), 0, 0);
					}
					else if (node.li())
					{
						force.WjJx(0, ComputeRowForce(node), 0);
					}
					return force;
				}
				private readonly PartitionGrid owner;
			}
			
			/// <summary>
			/// Counterpart of LineAttractionForce that pushes a line away from its neighbours and
			/// strongly back when it has reached or crossed one.
			/// </summary>
			internal sealed class LineRepulsionForce:XVsv
			{
				[System.Runtime.CompilerServices.SpecialName]
				public int GetExponent()
				{
					return exponent;
				}
				[System.Runtime.CompilerServices.SpecialName]
				public void  SetExponent(int value)
				{
					exponent = value;
				}

                private int exponent = 3;
				internal LineRepulsionForce(PartitionGrid owner)
				{
					this.owner = owner;
				}
				/// <summary>
				/// When the line is on the correct side of the neighbour (below it if lineAfter),
				/// the magnitude is spacing/distance to the first or second power for exponents 1
				/// and 2, and points away from the neighbour. Example with exponent 2: position
				/// 100, neighbour 150, spacing 50 gives delta -50, factor 2500/125000 = 0.02,
				/// result -1. Coincident positions count as the wrong side, so no division by zero
				/// occurs.
				/// </summary>
				private double ComputeRepulsion(double position, double linePosition, double spacing, bool lineAfter)
				{
					double delta = position - linePosition;
					bool wrongSide;
					if (lineAfter)
					{
						wrongSide = delta >= 0;
					}
					else
					{
						wrongSide = delta <= 0;
					}
					double distance = System.Math.Abs(delta);
                    if (!wrongSide) {
						double factor;
						switch (exponent)
						{
							case 1:
								factor = spacing / (distance * distance);
								break;
							case 2:
								factor = spacing * spacing / (distance * distance * distance);
								break;
							default:
								factor = MathUtil.Power(spacing / distance, exponent) / distance;
								break;
						}
                        return(delta * factor);
                    }
                    {
						// On the wrong side the result does not fall off with distance. It is
						// MathUtil.Power of distance plus spacing, negative when the neighbour
						// should be after.
						double penalty = MathUtil.Power(distance + spacing, exponent);
						if (lineAfter)
						{
							return-penalty;
						}
						return penalty;
					}
				}
				private double ComputeColumnForce(XV8d node)
				{
					double force = 0;
					int index = owner.GetBounds(node).GetLeft().GetIndex();
					if (index > 0)
					{
						// The spacing passed in is never below 30, so even lines around zero-width
						// columns keep a repulsion scale.
						force += ComputeRepulsion(node.lk(), owner.columnLines[index - 1].GetPosition(), System.Math.Max(30, owner.GetColumnSpacing(index - 1)), false);
					}
					if (index + 1 < owner.columnLines.Length)
					{
						force += ComputeRepulsion(node.lk(), owner.columnLines[index + 1].GetPosition(), System.Math.Max(30, owner.GetColumnSpacing(index)), true);
					}
					return force;
				}
				private double ComputeRowForce(XV8d node)
				{
					double force = 0;
					int index = owner.GetBounds(node).GetTop().GetIndex();
					if (index > 0)
					{
						force += ComputeRepulsion(node.ll(), owner.rowLines[index - 1].GetPosition(), System.Math.Max(30, owner.GetRowSpacing(index - 1)), false);
					}
					if (index + 1 < owner.rowLines.Length)
					{
						force += ComputeRepulsion(node.ll(), owner.rowLines[index + 1].GetPosition(), System.Math.Max(30, owner.GetRowSpacing(index)), true);
					}
					return force;
				}
				
				public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
				{
					if (node.lh())
					{
						force.WjJx(ComputeColumnForce(node), 0, 0);
					}
					else if (node.li())
					{
						force.WjJx(0, ComputeRowForce(node), 0);
					}
					return force;
				}
				private readonly PartitionGrid owner;
			}
			
			/// <summary>
			/// Keeps nodes and lines apart inside the grid. Row and column line nodes are pushed by
			/// the nodes registered on each side of them, and every other node is pushed by the
			/// four lines bounding its cell.
			/// </summary>
			internal sealed class CellForce:XVsv
			{
				[System.Runtime.CompilerServices.SpecialName]
				public int GetExponent()
				{
					return exponent;
				}
				[System.Runtime.CompilerServices.SpecialName]
				public void  SetExponent(int value)
				{
					exponent = value;
				}

                private int exponent = 3;
				internal CellForce(PartitionGrid owner)
				{
					this.owner = owner;
				}
				/// <summary>
				/// Like LineRepulsionForce but measured from the other object's edge: gap is
				/// distance minus radius, floored at 0.001. Example with exponent 1: node at 120,
				/// left line at 100, radius 15, spacing 10 give delta 20, gap 5, factor 10/(5 * 20)
				/// = 0.1, force 2. The wrong-side penalty also adds the radius.
				/// </summary>
				private double ComputeForce(double position, double otherPosition, double radius, double spacing, bool otherAfter)
				{
					double delta = position - otherPosition;
					bool wrongSide;
					if (otherAfter)
					{
						wrongSide = delta >= 0;
					}
					else
					{
						wrongSide = delta <= 0;
					}
					double distance = System.Math.Abs(delta);
                    if (!wrongSide) {
						double factor;
						double gap = System.Math.Max(distance - radius, 0.001);
						switch (exponent)
						{
							case 1:
								factor = spacing / (gap * distance);
								break;
							case 2:
								factor = spacing * spacing / (gap * gap * distance);
								break;
							default:
								factor = MathUtil.Power(spacing / gap, exponent) / distance;
								break;
						}
                        return(delta * factor);
                    }
                    {
						double penalty = MathUtil.Power(distance + radius + spacing, exponent);
						if (otherAfter)
						{
							return-penalty;
						}
						return penalty;
					}
				}
				
				public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
				{
					// No-op outside a grid run. Nodes with lg() set also get nothing from this
					// force.
					if (owner.partitionGrid == null)
						return force;
					if (node.lg())
						return force;
					double x = node.lk();
					double y = node.ll();
					// For a row line node, GetTop() of its CellBounds is the line itself. The
					// other nodes' ll() and lt() give their position and radius.
					if (node.li())
					{
						double forceY = 0;
						RowLine row = owner.GetBounds(node).GetTop();
						double spacingBefore = row.GetSpacingBefore() + 0;
						WVYw before = row.GetNodesBefore().Cursor();
						while (before.vj5N())
						{
							XV8d other = (XV8d) before.sj55;
							forceY += ComputeForce(y, other.ll(), other.lt(), spacingBefore, false);
							before.fj57();
						}
						double spacingAfter = row.GetSpacingAfter() + 0;
						WVYw after = row.GetNodesAfter().Cursor();
						while (after.vj5N())
						{
							XV8d other = (XV8d) after.sj55;
							forceY += ComputeForce(y, other.ll(), other.lt(), spacingAfter, true);
							after.fj57();
						}
						force.WjJx(0, forceY, 0);
					}
					else if (node.lh())
					{
						double forceX = 0;
						ColumnLine column = owner.GetBounds(node).GetLeft();
						double spacingBefore = column.GetSpacingBefore() + 0;
						WVYw before = column.GetNodesBefore().Cursor();
						while (before.vj5N())
						{
							XV8d other = (XV8d) before.sj55;
							forceX += ComputeForce(x, other.lk(), other.lt(), spacingBefore, false);
							before.fj57();
						}
						double spacingAfter = column.GetSpacingAfter() + 0;
						WVYw after = column.GetNodesAfter().Cursor();
						while (after.vj5N())
						{
							XV8d other = (XV8d) after.sj55;
							forceX += ComputeForce(x, other.lk(), other.lt(), spacingAfter, true);
							after.fj57();
						}
						force.WjJx(forceX, 0, 0);
					}
					else
					{
						// A regular node uses its own lt() as the radius against all four lines,
						// with each line's inward spacing.
						double forceX = 0;
						ColumnLine left = owner.GetBounds(node).GetLeft();
						forceX += ComputeForce(x, left.GetPosition(), node.lt(), left.GetSpacingAfter() + 0, false);
						ColumnLine right = owner.GetBounds(node).GetRight();
						forceX += ComputeForce(x, right.GetPosition(), node.lt(), right.GetSpacingBefore() + 0, true);
						double forceY = 0;
						RowLine top = owner.GetBounds(node).GetTop();
						forceY += ComputeForce(y, top.GetPosition(), node.lt(), top.GetSpacingAfter() + 0, false);
						RowLine bottom = owner.GetBounds(node).GetBottom();
						forceY += ComputeForce(y, bottom.GetPosition(), node.lt(), bottom.GetSpacingBefore() + 0, true);
						force.WjJx(forceX, forceY, 0);
					}
					return force;
				}
				private readonly PartitionGrid owner;
			}
			
			/// <summary>
			/// Kind 0 is a column line node (left = right = the line, no rows), kind 1 is a row
			/// line node (top = bottom = the line, no columns), and kind 2 is a regular node
			/// spanning a rectangle of cells. Callers must ask a line node only for the bounds of
			/// its own axis, since the others are null.
			/// </summary>
			internal sealed class CellBounds
			{
                private readonly XV8d node;
				private ColumnLine left;
				private ColumnLine right;
				private RowLine top;
				private RowLine bottom;
                private readonly sbyte kind;
				private readonly PartitionGrid owner;
				internal CellBounds(PartitionGrid owner, XV8d node, ColumnLine left, ColumnLine right)
				{
					this.owner = owner;
					this.left = left;
					this.right = right;
					this.node = node;
					bottom = null;
					top = null;
					kind = 0;
				}
				
				internal CellBounds(PartitionGrid owner, XV8d node, RowLine top, RowLine bottom)
				{
					this.owner = owner;
					this.bottom = bottom;
					this.top = top;
					this.node = node;
					right = null;
					left = null;
					kind = 1;
				}
				
				internal CellBounds(PartitionGrid owner, XV8d node, ihHA cellId)
				{
					this.owner = owner;
					this.node = node;
					kind = 2;
					if (cellId != null)
					{
						int minColumn = System.Int32.MaxValue;
						int maxColumn = System.Int32.MinValue;
						int minRow = System.Int32.MaxValue;
						int maxRow = System.Int32.MinValue;
						for (IIterator cells = mqf8.b(cellId.MYFw); cells.HasNext(); )
						{
							ihHA.Cell cell = (ihHA.Cell) cells.Next();
							int column = cell.EhHR.jjg4();
							minColumn = System.Math.Min(minColumn, column);
							maxColumn = System.Math.Max(maxColumn, column);
							int row = cell.Row.jjg4();
							minRow = System.Math.Min(minRow, row);
							maxRow = System.Math.Max(maxRow, row);
						}
						left = owner.columnLines[minColumn];
						right = owner.columnLines[maxColumn + 1];
						top = owner.rowLines[minRow];
						bottom = owner.rowLines[maxRow + 1];
						if (!cellId.kYFS())
						{
							owner.maxNodeRadius = System.Math.Max(owner.maxNodeRadius, node.lt());
						}
					}
					else
					{
						left = owner.columnLines[0];
						right = owner.columnLines[owner.columnLines.Length - 1];
						top = owner.rowLines[0];
						bottom = owner.rowLines[owner.rowLines.Length - 1];
					}
					left.AddNodeAfter(node);
					right.AddNodeBefore(node);
					top.AddNodeAfter(node);
					bottom.AddNodeBefore(node);
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public bool IsColumnLine()
				{
					return kind == 0;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public bool IsRowLine()
				{
					return kind == 1;
				}
                [System.Runtime.CompilerServices.SpecialName]
                public XV8d GetNode()
                {
                    return node;
                }

				[System.Runtime.CompilerServices.SpecialName]
				public RowLine GetBottom()
				{
					return bottom;
				}

				[System.Runtime.CompilerServices.SpecialName]
				public ColumnLine GetLeft()
				{
					return left;
				}

				[System.Runtime.CompilerServices.SpecialName]
				public ColumnLine GetRight()
				{
					return right;
				}

				[System.Runtime.CompilerServices.SpecialName]
				public RowLine GetTop()
				{
					return top;
				}
			}
			
			/// <summary>
			/// Wraps one line node with the nodes on each side and an allowed range. The range
			/// starts unbounded (Double.MinValue to Double.MaxValue) and only constrained nodes
			/// narrow it.
			/// </summary>
			internal abstract class GridLine
			{
                protected readonly iVD8.DV8p node;
                protected readonly qqOh nodesBefore;
                protected readonly qqOh nodesAfter;
				protected int index;
				protected double minPosition;
				protected internal double maxPosition;
				
				[System.Runtime.CompilerServices.SpecialName]
				public abstract double GetPosition();
				
				[System.Runtime.CompilerServices.SpecialName]
				public abstract void  SetPosition(double position);
				
				[System.Runtime.CompilerServices.SpecialName]
				public virtual int GetIndex()
				{
					return index;
				}
				
				/// <summary>
				/// Both ends are inclusive, so a line exactly at minPosition or maxPosition counts
				/// as in range.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public virtual bool IsInRange()
				{
					double position = GetPosition();
					return position >= minPosition && position <= maxPosition;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public virtual iVD8.DV8p GetNode()
				{
					return node;
				}
				
				/// <summary>
				/// Example: range 50 to 200 maps a position of 30 to 50 and 250 to 200. The stored
				/// position itself is not changed.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public virtual double GetClampedPosition()
				{
					double position = GetPosition();
					if (position < minPosition)
					{
						return minPosition;
					}
					if (position > maxPosition)
					{
						return maxPosition;
					}
					return position;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public virtual qqOh GetNodesBefore()
				{
					return nodesBefore;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public virtual qqOh GetNodesAfter()
				{
					return nodesAfter;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public abstract double GetSpacingBefore();
				
				[System.Runtime.CompilerServices.SpecialName]
				public abstract double GetSpacingAfter();
				
				public abstract void  AddNodeBefore(XV8d node);
				
				public abstract void  AddNodeAfter(XV8d node);
				internal GridLine(iVD8.DV8p node, int index)
				{
					this.node = node;
					this.index = index;
					minPosition = System.Double.MinValue;
					nodesBefore = new qqOh();
					maxPosition = System.Double.MaxValue;
					nodesAfter = new qqOh();
				}
			}
			
			/// <summary>
			/// Its position is the node's lk(), written through a(). Spacing before is the previous
			/// column's IYF9() and spacing after is the next column's sYF1(), both 0 at the outer
			/// lines.
			/// </summary>
			internal sealed class ColumnLine:GridLine
			{
				internal readonly alzP previousColumn;
				internal readonly alzP nextColumn;
				
				[System.Runtime.CompilerServices.SpecialName]
				public override double GetPosition()
				{
					return GetNode().lk();
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public override void  SetPosition(double position)
				{
					GetNode().a(position);
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public override double GetSpacingBefore()
				{
					if (previousColumn != null)
						return previousColumn.IYF9();
					return 0;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public override double GetSpacingAfter()
				{
					if (nextColumn != null)
						return nextColumn.sYF1();
					return 0;
				}
				
				/// <summary>
				/// A constrained node before the line raises minPosition to its lw() plus the
				/// spacing before. For example, lw() 180 and spacing 10 give at least 190. Free
				/// nodes are only listed.
				/// </summary>
				public override void  AddNodeBefore(XV8d node)
				{
					if (yVwX.IsConstrainedNode(node))
					{
						minPosition = System.Math.Max(minPosition, node.lw() + GetSpacingBefore());
					}
					nodesBefore.Add(node);
				}
				
				/// <summary>
				/// A constrained node after the line lowers maxPosition to its lv() minus the
				/// spacing after. This can make minPosition exceed maxPosition, in which case
				/// IsInRange always fails.
				/// </summary>
				public override void  AddNodeAfter(XV8d node)
				{
					if (yVwX.IsConstrainedNode(node))
					{
						maxPosition = System.Math.Min(maxPosition, node.lv() - GetSpacingAfter());
					}
					nodesAfter.Add(node);
				}
				internal ColumnLine(iVD8.DV8p node, int index, alzP previousColumn, alzP nextColumn):base(node, index)
				{
					this.nextColumn = nextColumn;
					this.previousColumn = previousColumn;
				}
			}
			
			/// <summary>
			/// Row counterpart of ColumnLine: the position is the node's ll(), written through b(),
			/// and the limits come from ly() and lx() of constrained nodes.
			/// </summary>
			internal sealed class RowLine:GridLine
			{
				private readonly zhHu previousRow;
				private readonly zhHu nextRow;
				
				[System.Runtime.CompilerServices.SpecialName]
				public override double GetPosition()
				{
					return node.ll();
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public override void  SetPosition(double position)
				{
					node.b(position);
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public override double GetSpacingBefore()
				{
					if (previousRow != null)
						return previousRow.jYTR();
					return 0;
				}
				
				[System.Runtime.CompilerServices.SpecialName]
				public override double GetSpacingAfter()
				{
					if (nextRow != null)
						return nextRow.HYTq();
					return 0;
				}
				
				public override void  AddNodeBefore(XV8d node)
				{
					if (yVwX.IsConstrainedNode(node))
					{
						minPosition = System.Math.Max(minPosition, node.ly() + GetSpacingBefore());
					}
					nodesBefore.Add(node);
				}
				
				public override void  AddNodeAfter(XV8d node)
				{
					if (yVwX.IsConstrainedNode(node))
					{
						maxPosition = System.Math.Min(maxPosition, node.lx() - GetSpacingAfter());
					}
					nodesAfter.Add(node);
				}
				internal RowLine(iVD8.DV8p node, int index, zhHu previousRow, zhHu nextRow):base(node, index)
				{
					this.previousRow = previousRow;
					this.nextRow = nextRow;
				}
			}
		}
		/// <summary>
		/// Shares one hierarchy among its stages and forces. The setup stage builds the hierarchy
		/// and sizes groups, the size stage reshapes them on later calls, and the cleanup stage
		/// releases it.
		/// </summary>
		internal sealed class GroupSupport
		{
			/// <summary>
			/// Null when the graph fails klQi.LlQM or after cleanup. The group force and the size
			/// stage check it first.
			/// </summary>
			internal klQi hierarchy;
			/// <summary>
			/// Order list from wYUa(kYUL), walked from TqOI through dhG5() by both sizing stages.
			/// </summary>
			private Cqsf groupOrder;
			private BVse sizeStage;
			private BVse setupStage;
			private XVsv groupAttraction;
			private ParentAttractionForce parentAttraction;
			public GroupSupport()
			{
				sizeStage = new GroupSizeStage(this);
				setupStage = new GroupSetupStage(this);
				groupAttraction = new GroupAttractionForce(this);
				parentAttraction = new ParentAttractionForce();
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public BVse GetSizeStage()
			{
				return sizeStage;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public BVse GetSetupStage()
			{
				return setupStage;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public XVsv GetGroupAttraction()
			{
				return groupAttraction;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public ParentAttractionForce GetParentAttraction()
			{
				return parentAttraction;
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			public BVse CreateCleanupStage()
			{
				return new GroupCleanupStage(this);
			}
			private sealed class GroupCleanupStage : BVse
			{
				private readonly GroupSupport owner;
				public GroupCleanupStage(GroupSupport owner)
				{
					this.owner = owner;
				}

				/// <summary>
				/// Calls TjeK once and clears the field, so running cleanup twice does nothing the
				/// second time.
				/// </summary>
				public void kjJh(fVsQ context, iVD8 layoutData)
				{
					if (owner.hierarchy != null)
					{
						owner.hierarchy.TjeK();
						owner.hierarchy = null;
					}
				}
			}
			
			/// <summary>
			/// For a group node, adds one pull toward each of its children. Its size is the
			/// distance divided by the group's lt(), raised to the exponent. Example with exponent
			/// 1: a child 40 away and radius 20 give a vector of length 2 toward the child.
			/// </summary>
			internal sealed class GroupAttractionForce:XVsv
			{
				[System.Runtime.CompilerServices.SpecialName]
				public int GetExponent()
				{
					return exponent;
				}
				[System.Runtime.CompilerServices.SpecialName]
				public void  SetExponent(int value)
				{
					exponent = value;
				}

                private int exponent = 1;
				internal GroupAttractionForce(GroupSupport owner)
				{
					this.owner = owner;
				}
				
				public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
				{
					rAp6 group = node.lr();
					if (owner.hierarchy != null && owner.hierarchy.vYUD(group))
					{
						iVIq center = node.lj();
						vV8G layout = context.ne();
						double radius = node.lt();
						for (HhGx cell = owner.hierarchy.aYUs(group).kqOD; cell != null; cell = cell.ShGg())
						{
							rAp6 child = (rAp6) cell.AhGX;
							iVIq childCenter = layout.GjJE(child).lj();
							double dx = childCenter.l5() - center.l5();
							double dy = childCenter.l6() - center.l6();
							double dz = childCenter.l7() - center.l7();
							double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
							// Children closer than 0.001 are skipped, and a zero radius is
							// replaced by 0.001, so no division by zero occurs.
							if (distance < 0.001)
								continue;
							if (radius == 0)
							{
								radius = 0.001;
							}
							double factor;
							switch (exponent)
							{
								case 1:
									factor = 1 / radius;
									break;
								case 2:
									factor = distance / (radius * radius);
									break;
								default:
									factor = MathUtil.Power(distance / radius, exponent) / distance;
									break;
							}
							force.VjJ7(dx * factor, dy * factor, dz * factor);
						}
					}
					return force;
				}
				private readonly GroupSupport owner;
			}
			/// <summary>
			/// For every group in groupOrder with vYUD true and le() false, measures the children's
			/// bounding box including each child's lt(). It takes half the largest side, at least
			/// 50, and passes 0.4 * lt() + 0.6 * extent to f(). Example: lt() 100 and a 300-wide
			/// box give 40 + 90 = 130.
			/// </summary>
			internal sealed class GroupSizeStage:BVse
			{
				public void  kjJh(fVsQ context, iVD8 layoutData)
				{
					klQi hierarchy = owner.hierarchy;
					if (hierarchy != null)
					{
						// Each group reads its children's current lt(), so a child group resized
						// earlier in the same pass contributes its new value.
						for (HhGx cell = owner.groupOrder.TqOI; cell != null; cell = cell.dhG5())
						{
							rAp6 group = (rAp6) cell.AhGX;
							if (!hierarchy.vYUD(group))
								continue;
							if (layoutData.GjJE(group).le())
								continue;
							Cqsf children = hierarchy.aYUs(group);
							double minX = System.Double.MaxValue;
							double minY = System.Double.MaxValue;
							double minZ = System.Double.MaxValue;
							double maxX = System.Double.MinValue;
							double maxY = System.Double.MinValue;
							double maxZ = System.Double.MinValue;
							for (HhGx childCell = children.kqOD; childCell != null; childCell = childCell.ShGg())
							{
								rAp6 child = (rAp6) childCell.AhGX;
								XV8d childData = layoutData.GjJE(child);
								double x = childData.lk();
								double y = childData.ll();
								double z = childData.lm();
								double radius = childData.lt();
								minX = System.Math.Min(minX, x - radius);
								maxX = System.Math.Max(maxX, x + radius);
								minY = System.Math.Min(minY, y - radius);
								maxY = System.Math.Max(maxY, y + radius);
								minZ = System.Math.Min(minZ, z - radius);
								maxZ = System.Math.Max(maxZ, z + radius);
							}
							iVD8.DV8p groupData = layoutData.b(group);
							double extent = (maxX - minX) / 2;
							extent = System.Math.Max(extent, (maxY - minY) / 2);
							extent = System.Math.Max(extent, (maxZ - minZ) / 2);
							// With no children the bounds stay at their initial extremes, the
							// differences overflow to negative infinity, and this floor makes the
							// extent 50.
							extent = System.Math.Max(50, extent);
							groupData.f(groupData.lt() * 0.4 + extent * 0.6);
						}
					}
				}
				internal GroupSizeStage(GroupSupport owner)
				{
					this.owner = owner;
				}
                private readonly GroupSupport owner;
			}
			
			internal sealed class GroupSetupStage:BVse
			{
				/// <summary>
				/// Clears the previous hierarchy, then builds one only when klQi.LlQM accepts the
				/// graph. It marks group nodes through b(true) and links each non-root node's data
				/// to its parent's through a(). It then sets g() and f() for every group that is
				/// not le().
				/// </summary>
				public void  kjJh(fVsQ context, iVD8 layoutData)
				{
					owner.hierarchy = null;
					owner.groupOrder = null;
					LqyC graph = layoutData.k5();
					if (klQi.LlQM(graph))
					{
						owner.hierarchy = new klQi(graph);
						for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
						{
							rAp6 node = nodes.qjnJ;
							iVD8.DV8p data = layoutData.b(node);
							if (owner.hierarchy.vYUD(node))
							{
								data.b(true);
							}
							// Root children are compared by reference to kYUL and get no parent
							// link.
							if ((object) owner.hierarchy.MYUt(node) != (object) owner.hierarchy.kYUL)
							{
								data.a(layoutData.GjJE(owner.hierarchy.MYUt(node)));
							}
						}
						owner.groupOrder = owner.hierarchy.wYUa(owner.hierarchy.kYUL);
						// spacing is the mean of context.nm() and context.nl().
						double spacing = context.nm() * 0.5 + context.nl() * 0.5;
						for (HhGx cell = owner.groupOrder.TqOI; cell != null; cell = cell.dhG5())
						{
							rAp6 group = (rAp6) cell.AhGX;
							if (!owner.hierarchy.vYUD(group))
								continue;
							if (layoutData.GjJE(group).le())
								continue;
							double areaSum = 0;
							Cqsf children = owner.hierarchy.aYUs(group);
							double minX = System.Double.MaxValue;
							double minY = System.Double.MaxValue;
							double minZ = System.Double.MaxValue;
							double maxX = System.Double.MinValue;
							double maxY = System.Double.MinValue;
							double maxZ = System.Double.MinValue;
							for (HhGx childCell = children.kqOD; childCell != null; childCell = childCell.ShGg())
							{
								rAp6 child = (rAp6) childCell.AhGX;
								XV8d childData = layoutData.GjJE(child);
								double radius = childData.lt();
								areaSum += radius * radius * 3;
								double x = childData.lk();
								double y = childData.ll();
								double z = childData.lm();
								minX = System.Math.Min(minX, x - radius);
								maxX = System.Math.Max(maxX, x + radius);
								minY = System.Math.Min(minY, y - radius);
								maxY = System.Math.Max(maxY, y + radius);
								minZ = System.Math.Min(minZ, z - radius);
								maxZ = System.Math.Max(maxZ, z + radius);
							}
							// Example: two children of radius 10 with spacing 20 give areaSum 600,
							// sqrt(600/3) + 18 ≈ 32.14, then sqrt(32.14² * 2) * 0.5 + 20 ≈ 42.73,
							// so g() receives about 38.46.
							double averageSize = System.Math.Sqrt(areaSum / (children.Count + 1)) + spacing * 0.9;
							double preferredRadius = System.Math.Sqrt(averageSize * averageSize * children.Count) * 0.5 + spacing;
							iVD8.DV8p groupData = layoutData.b(group);
							groupData.g(preferredRadius * 0.9);
							double extent = (maxX - minX) / 2;
							extent = System.Math.Max(extent, (maxY - minY) / 2);
							extent = System.Math.Max(extent, (maxZ - minZ) / 2);
							extent = System.Math.Max(50, extent);
							groupData.f(extent);
						}
					}
				}
				internal GroupSetupStage(GroupSupport owner)
				{
					this.owner = owner;
				}
				private readonly GroupSupport owner;
			}
			/// <summary>
			/// Pulls a node back toward its lf() parent once it lies farther than half of the
			/// parent's lu(), unless the parent has le() set. The pull is scaled by how far it
			/// overshoots.
			/// </summary>
			internal sealed class ParentAttractionForce:XVsv
			{
				[System.Runtime.CompilerServices.SpecialName]
				public int GetExponent()
				{
					return exponent;
				}
				[System.Runtime.CompilerServices.SpecialName]
				public void  SetExponent(int value)
				{
					exponent = value;
				}

                private int exponent = 1;
				
				public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
				{
					XV8d parent = node.lf();
					if (parent != null && !parent.le())
					{
						iVIq center = node.lj();
						iVIq parentCenter = parent.lj();
						double dx = parentCenter.l5() - center.l5();
						double dy = parentCenter.l6() - center.l6();
						double dz = parentCenter.l7() - center.l7();
						double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
						// Example with exponent 1: lu() 100 and distance 70 give overshoot 20,
						// scale 50, and a vector length of 20/50 = 0.4 toward the parent. Any
						// overshoot below 0.001 adds nothing.
						double overshoot = distance - parent.lu() * 0.5;
						if (overshoot >= 0.001)
						{
							double scale = parent.lu() * 0.5;
							if (scale == 0)
							{
								scale = 0.001;
							}
							double factor;
							switch (exponent)
							{
								case 1:
									factor = overshoot / (scale * distance);
									break;
								case 2:
									factor = overshoot * overshoot / (scale * scale * distance);
									break;
								default:
									factor = MathUtil.Power(overshoot / scale, exponent) / distance;
									break;
							}
							// When the parent's lt() exceeds its lu(), the pull grows by the
							// square root of their ratio. For example, lt() 400 and lu() 100
							// double it.
							if (parent.lt() > parent.lu())
							{
								factor *= System.Math.Sqrt(parent.lt() / parent.lu());
							}
							force.WjJx(dx * factor, dy * factor, dz * factor);
						}
					}
					return force;
				}
			}
		}
		/// <summary>
		/// Pushes each non-line node away from every other node in the graph, so the cost grows
		/// with the square of the node count. It skips self, le() nodes, line nodes, and pairs
		/// where one node is an ancestor of the other.
		/// </summary>
		internal sealed class NodeRepulsionForce:XVsv
		{
			[System.Runtime.CompilerServices.SpecialName]
			public int GetExponent()
			{
				return exponent;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public void  SetExponent(int value)
			{
				exponent = value;
			}

			private int exponent = 3;
			
			public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
			{
				if (yVwX.IsGridLineNode(node))
					return force;
				rAp6 self = node.lr();
				iVIq center = node.lj();
				vV8G layout = context.ne();
				double radius = node.lt();
				for (gqJh nodes = layout.k5().Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 otherNode = nodes.qjnJ;
					if ((object) otherNode == (object) self)
						continue;
					XV8d other = layout.GjJE(otherNode);
					if (other.le())
						continue;
					if (yVwX.IsGridLineNode(other))
						continue;
					if (yVwX.IsAncestor(node, other) || yVwX.IsAncestor(other, node))
						continue;
					iVIq otherCenter = other.lj();
					double dx = center.l5() - otherCenter.l5();
					double dy = center.l6() - otherCenter.l6();
					double dz = center.l7() - otherCenter.l7();
					double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
					if (distance == 0)
						continue;
					double otherRadius = other.lt();
					// The gap is measured between the two radii and floored at 0.001. Example with
					// exponent 1: distance 50, radii 10 and 15, spacing 25 give gap 25 and a
					// vector of length 1 away from the other node. Coincident nodes are skipped
					// because their direction is undefined.
					double gap = System.Math.Max(distance - (radius + otherRadius), 0.001);
					double spacing = context.nl();
					double factor;
					switch (exponent)
					{
						case 1:
							factor = spacing / (gap * distance);
							break;
						case 2:
							factor = spacing * spacing / (gap * gap * distance);
							break;
						default:
							factor = MathUtil.Power(spacing / gap, exponent) / distance;
							break;
					}
					force.VjJ7(dx * factor, dy * factor, dz * factor);
				}
				return force;
			}
		}
		/// <summary>
		/// Pulls each node toward the other ends of its edges. Edges that cross grid cells or lead
		/// into a different parent group get a longer target length and their own exponent.
		/// </summary>
		internal sealed class EdgeAttractionForce:XVsv
		{
			private readonly yVwX layout;
			[System.Runtime.CompilerServices.SpecialName]
			public int GetExponent()
			{
				return exponent;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public void  SetExponent(int value)
			{
				exponent = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public int GetCrossGroupExponent()
			{
				return crossGroupExponent;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public void  SetCrossGroupExponent(int value)
			{
				crossGroupExponent = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public int GetCrossCellExponent()
			{
				return crossCellExponent;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public void  SetCrossCellExponent(int value)
			{
				crossCellExponent = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public double GetCrossGroupFactor()
			{
				return crossGroupFactor;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public void  SetCrossGroupFactor(double value)
			{
				crossGroupFactor = value;
			}
			private double GetCellDistance(XV8d first, XV8d second)
			{
				if (layout.grid.columnLines == null)
					return 0;
				PartitionGrid.CellBounds firstBounds = layout.grid.GetBounds(first);
				PartitionGrid.CellBounds secondBounds = layout.grid.GetBounds(second);
				if (firstBounds == null || secondBounds == null)
					return 0;
				int firstLeft = firstBounds.GetLeft().GetIndex();
				int firstRight = firstBounds.GetRight().GetIndex();
				int secondLeft = secondBounds.GetLeft().GetIndex();
				int secondRight = secondBounds.GetRight().GetIndex();
				int columnDistance;
				if (firstLeft < secondRight)
				{
					if (secondLeft < firstRight)
					{
						columnDistance = 0;
					}
					else
					{
						columnDistance = secondLeft - firstRight + 1;
					}
				}
				else
				{
					columnDistance = firstLeft - secondRight + 1;
				}
				int firstTop = firstBounds.GetTop().GetIndex();
				int firstBottom = firstBounds.GetBottom().GetIndex();
				int secondTop = secondBounds.GetTop().GetIndex();
				int secondBottom = secondBounds.GetBottom().GetIndex();
				int rowDistance;
				if (firstTop < secondBottom)
				{
					if (secondTop < firstBottom)
					{
						rowDistance = 0;
					}
					else
					{
						rowDistance = secondTop - firstBottom + 1;
					}
				}
				else
				{
					rowDistance = firstTop - secondBottom + 1;
				}
				if (rowDistance == 0)
					return columnDistance;
				if (columnDistance == 0)
					return rowDistance;
				return System.Math.Sqrt(columnDistance * columnDistance + rowDistance * rowDistance);
			}
			
			/// <summary>
			/// Calls force.MjJM() before adding any contribution. Self-loops and ancestor pairs are
			/// skipped, and an edge whose chosen exponent is 0 adds nothing.
			/// </summary>
			public iVIq cjJl(XV8d node, fVsQ context, DVIV force)
			{
				rAp6 self = node.lr();
				iVIq center = node.lj();
				force.MjJM();
				for (fqJR edges = self.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 opposite = edge.jAye(self);
					if ((object) opposite == (object) self)
						continue;
					vV8G layoutGraph = context.ne();
					XV8d other = layoutGraph.GjJE(opposite);
					if (yVwX.IsAncestor(node, other))
						continue;
					if (yVwX.IsAncestor(other, node))
						continue;
					// Example: la() 80 with a cell distance of 1 gives a length of 180 and the
					// cross-cell exponent, so with exponent 1 a node 90 away gets a pull of length
					// 0.5. The cross-group branch applies only when the cell distance is 0.
					double length = layoutGraph.fjJ2(edge).la();
					int edgeExponent = exponent;
					double cellDistance = GetCellDistance(node, other);
					if (cellDistance > 0)
					{
						length += cellDistance * 100;
						edgeExponent = crossCellExponent;
					}
					else if ((object) node.lf() != (object) other.lf())
					{
						length *= crossGroupFactor;
						edgeExponent = crossGroupExponent;
					}
					if (edgeExponent == 0)
						continue;
					iVIq otherCenter = other.lj();
					double dx = otherCenter.l5() - center.l5();
					double dy = otherCenter.l6() - center.l6();
					double dz = otherCenter.l7() - center.l7();
					double distance = System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
					if (distance < 0.001)
						continue;
					// A zero length is replaced by 0.001 so the factor stays finite. The distance
					// test above already excludes coincident nodes.
					if (length == 0)
					{
						length = 0.001;
					}
					double factor;
					switch (edgeExponent)
					{
						case 1:
							factor = 1 / length;
							break;
						case 2:
							factor = distance / (length * length);
							break;
						default:
							factor = MathUtil.Power(distance / length, edgeExponent) / distance;
							break;
					}
					force.VjJ7(dx * factor, dy * factor, dz * factor);
				}
				return force;
			}
			/// <summary>
			/// With crossGroupFactor at 1, cross-group edges keep their length by default and
			/// differ only in the exponent used.
			/// </summary>
			private int exponent = 2;
			private int crossGroupExponent = 1;
			private int crossCellExponent = 1;
			private double crossGroupFactor = 1;
			internal EdgeAttractionForce(yVwX layout)
			{
				this.layout = layout;
			}
		}
	}
}
