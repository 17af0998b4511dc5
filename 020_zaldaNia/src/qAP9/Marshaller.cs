/*
 * Fits a laid out graph to its partition grid by recomputing the positions and sizes of the grid's
 * columns and rows, and by moving nodes where that is not enough. redoCoordinates drives the
 * process and returns early when the grid already holds every node. Otherwise it tries to solve
 * column and row positions from the node extents with alignGrid, which builds an integer
 * constraint graph per axis in alignLines and solves it with RankAssignment.Simplex. If that
 * fails, either the unaffected nodes steer the grid and affected nodes are pushed into their cells
 * by moveIntoCells, or nodes are bundled per cell and each bundle is moved to its cell center
 * after assignSizes. A Context shared by the helpers carries the graph, the GraphGrouping and a
 * GridModel whose node-to-cell map is fixed when it is built.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Geometry;

namespace qAP9 {
	/// <summary>
	/// Re-aligns the nodes of a laid out graph with the rows and columns of its partition grid.
	/// Positions and sizes of rows and columns are derived from the node extents, and nodes
	/// that do not fit into their cells are moved inside.
	/// </summary>
	internal class Marshaller {
		private Marshaller() { }

		/// <summary>
		/// Same as the five-argument overload with skipInitialLayout false, so a non-null layouter
		/// runs before the alignment.
		/// </summary>
		public static void redoCoordinates(LayoutGraph graph, bool alignUnaffectedFirst, ILayoutAlgorithm layouter, IDataProvider nodeSizes) {
			redoCoordinates(graph, alignUnaffectedFirst, layouter, nodeSizes, false);
		}

		/// <summary>
		/// Re-aligns the layout of the given graph with its partition grid.
		/// </summary>
		/// <param name="graph">the graph to re-align</param>
		/// <param name="alignUnaffectedFirst">whether the nodes that are not marked as affected are aligned first</param>
		/// <param name="layouter">the layout algorithm that is applied around the alignment, may be null</param>
		/// <param name="nodeSizes">provides the sizes used for the nodes, may be null</param>
		/// <param name="skipInitialLayout">whether the layout algorithm is not applied before the alignment</param>
		public static void redoCoordinates(LayoutGraph graph, bool alignUnaffectedFirst, ILayoutAlgorithm layouter, IDataProvider nodeSizes, bool skipInitialLayout) {
			// Without a partition grid there is nothing to align, and not even the layouter is
			// applied.
			if (PartitionGrid.GetPartitionGrid(graph) == null) {
				return;
			}
			// The layouter runs inside a HideGroupsStage that keeps empty group nodes; the same
			// stage is reused for the second run in the unaffected-first branch.
			HideGroupsStage stage = new HideGroupsStage((ILayoutStage)null, layouter);
			stage.SetHidingEmptyGroupNodes(false);
			if (!skipInitialLayout && layouter != null) {
				stage.ApplyLayout(graph);
			}

			// The grouping must be disposed on every exit path after this point, which is why each
			// return below calls Dispose first.
			GraphGrouping grouping = new GraphGrouping(graph);
			// GridModel records each node's cell now, from its cell id or from its center, so
			// later node moves do not change which cell a node belongs to.
			GridModel grid = new GridModel(graph, grouping);
			// isValid checks the strict column and row constraints; if they hold, the layout
			// already fits and nothing changes.
			if (grid.isValid()) {
				grouping.Dispose();
				return;
			}

			Context context = new Context(graph, grouping, grid);
			// First attempt: strict alignment over all nodes with minimum sizes only; success
			// means columns and rows were repositioned around the existing node coordinates
			// without moving any node.
			if (alignGrid(context, null, true, false, null)) {
				grouping.Dispose();
				return;
			}

			IDataProvider affectedNodes = graph.GetDataProvider(LayoutKeys.AffectedNodesDpKey);
			if (alignUnaffectedFirst && affectedNodes != null) {
				// The negated provider selects every node not marked affected, group nodes
				// included; a non-strict alignment that keeps current line sizes is tried on them.
				bool failed = !alignGrid(context, DataProviders.CreateNegatedDataProvider(affectedNodes), false, true, null);
				if (failed) {
					// The fallback ignores group nodes and measures nodes by nodeSizes where
					// given; its result is not checked, and moveIntoCells below handles the
					// remaining nodes.
					alignGrid(context, new UnaffectedNodeFilter(grouping, affectedNodes), false, true, nodeSizes);
				}
				// Only affected nodes are pushed into their cells; nodeSizes is used for their
				// bounds only when the fallback ran.
				moveIntoCells(context, affectedNodes, failed ? nodeSizes : null);
				if (layouter != null) {
					stage.ApplyLayout(graph);
				}
			} else {
				// Without affected-node information, or when it is not wanted, nodes are bundled
				// per cell, the lines are resized to fit the bundles, and each bundle is shifted
				// as a whole so its box, including cell insets, is centered in its cell.
				YList groups = collectCellGroups(context);
				assignSizes(context, groups);
				for (ICursor cursor = groups.Cursor(); cursor.Ok(); cursor.Next()) {
					CellGroup group = (CellGroup)cursor.Current;
					// getCellCenter reads the computed positions that assignSizes just set, so
					// assignSizes must run first.
					YPoint center = getCellCenter(group);
					LayoutGraphUtilities.MoveNodes(graph, group.getNodes().Nodes(), center.X - group.getCenterX(), center.Y - group.getCenterY());
				}
			}
			grouping.Dispose();
		}

		/// <summary>
		/// Each line starts at its minimum size and grows to the widest or tallest group it holds;
		/// lines are then laid end to end from 0. For example, column widths 30 and 50 give
		/// positions 0 and 30. Lines without a group keep their minimum size.
		/// </summary>
		private static void assignSizes(Context context, YList groups) {
			GridModel grid = context.getGrid();
			ILine[] columns = grid.getColumns();
			ILine[] rows = grid.getRows();
			double[] widths = new double[columns.Length];
			double[] heights = new double[rows.Length];

			for (int i = 0; i < rows.Length; i++) {
				heights[i] = rows[i].getMinimumSize();
			}
			for (int i = 0; i < columns.Length; i++) {
				widths[i] = columns[i].getMinimumSize();
			}
			for (ICursor cursor = groups.Cursor(); cursor.Ok(); cursor.Next()) {
				CellGroup group = (CellGroup)cursor.Current;
				int column = group.getColumnIndex();
				widths[column] = Math.Max(widths[column], group.getWidth());
				int row = group.getRowIndex();
				heights[row] = Math.Max(heights[row], group.getHeight());
			}

			for (int i = 0; i < widths.Length; i++) {
				columns[i].setSize(widths[i]);
				if (i == 0) {
					columns[i].setPosition(0d);
				} else {
					columns[i].setPosition(columns[i - 1].getPosition() + widths[i - 1]);
				}
			}
			for (int i = 0; i < heights.Length; i++) {
				rows[i].setSize(heights[i]);
				if (i == 0) {
					rows[i].setPosition(0d);
				} else {
					rows[i].setPosition(rows[i - 1].getPosition() + heights[i - 1]);
				}
			}
		}

		/// <summary>
		/// Center of the cell from the computed column and row values; a CellGroup is moved so its
		/// own center lands on this point.
		/// </summary>
		private static YPoint getCellCenter(CellGroup group) {
			CellKey cell = group.getCell();
			ColumnDescriptor column = cell.getColumn();
			RowDescriptor row = cell.getRow();
			return new YPoint(column.GetComputedPosition() + column.GetComputedWidth() / 2d, row.GetComputedPosition() + row.GetComputedHeight() / 2d);
		}

		/// <summary>
		/// Returns true only if both axes end up valid. An axis already valid under the given
		/// strictness is left alone; otherwise alignLines solves it. filter limits which nodes
		/// count, keepSizes makes current sizes act as minimums, and nodeSizes replaces node
		/// extents where it has a value.
		/// </summary>
		private static bool alignGrid(Context context, IDataProvider filter, bool strict, bool keepSizes, IDataProvider nodeSizes) {
			LayoutGraph graph = context.getGraph();
			GridModel grid = context.getGrid();

			bool columnsValid = grid.areColumnsValid(strict);
			if (!columnsValid) {
				columnsValid = alignLines(grid.getColumns(), new ColumnMapper(context, nodeSizes), graph, filter, strict, keepSizes);
			}
			bool rowsValid = grid.areRowsValid(strict);
			if (!rowsValid) {
				rowsValid = alignLines(grid.getRows(), new RowMapper(context, nodeSizes), graph, filter, strict, keepSizes);
			}
			return columnsValid & rowsValid;
		}

		/// <summary>
		/// Solves one axis: finds the extent of the filtered nodes in each line, then computes
		/// integer line positions and sizes that enclose those extents plus insets without moving
		/// any node. Returns false when no node passes the filter, when extents of successive lines
		/// overlap, when the constraints are cyclic, or when the solution would need a node extent
		/// to shift; in those cases the lines are not written.
		/// </summary>
		private static bool alignLines(ILine[] lines, IExtentMapper mapper, LayoutGraph graph, IDataProvider filter, bool strict, bool keepSizes) {
			double[] minima = new double[lines.Length];
			double[] maxima = new double[lines.Length];
			// MaxValue and MinValue mark a line that no filtered node maps to; such lines get only
			// size constraints below.
			for (int i = 0; i < lines.Length; i++) {
				minima[i] = double.MaxValue;
				maxima[i] = double.MinValue;
			}

			bool found = false;
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next()) {
				Node node = nodes.Node;
				if (filter == null || filter.GetBool(node)) {
					int index = mapper.getIndex(node);
					minima[index] = Math.Min(minima[index], mapper.getMinimum(node));
					maxima[index] = Math.Max(maxima[index], mapper.getMaximum(node));
					found = true;
				}
			}
			if (!found) {
				return false;
			}

			double lastMaximum = double.MinValue;
			for (int i = 0; i < lines.Length; i++) {
				if (minima[i] < double.MaxValue) {
					if (lastMaximum > minima[i]) {
						return false;
					}
					lastMaximum = maxima[i];
				}
			}

			// In the constraint graph a node's rank is a coordinate, and an edge of length L
			// requires target rank minus source rank to be at least L. Boundary nodes previous and
			// next bound each line, and origin anchors the node extents to absolute coordinates.
			Graph constraints = new Graph();
			IEdgeMap lengths = Maps.CreateHashedEdgeMap();
			IEdgeMap weights = Maps.CreateHashedEdgeMap();
			int heavyWeight = 1;
			int lightWeight = 1;
			Node origin = constraints.CreateNode();
			Edge[] lineEdges = new Edge[lines.Length];
			Node previous = constraints.CreateNode();

			for (int i = 0; i < lines.Length; i++) {
				ILine line = lines[i];
				Node next = constraints.CreateNode();
				lineEdges[i] = constraints.CreateEdge(previous, next);
				// keepSizes lets the current size act as a lower bound when it exceeds the
				// minimum; sizes are rounded up to integers.
				int size = MathUtil.ToInt(Math.Ceiling(keepSizes ? Math.Max(line.getMinimumSize(), line.getSize()) : line.getMinimumSize()));
				if (strict) {
					lengths.SetInt(lineEdges[i], size);
				} else {
					// Non-strict mode makes the size soft: the dummy must lie size past previous
					// and not before next, and the weighted slack edge pulls next toward that
					// spot, so the line may end up smaller than its size.
					Node sizeDummy = constraints.CreateNode();
					Edge sizeEdge = constraints.CreateEdge(previous, sizeDummy);
					lengths.SetInt(sizeEdge, size);
					heavyWeight += lengths.GetInt(sizeEdge);
					Edge slackEdge = constraints.CreateEdge(next, sizeDummy);
					weights.SetInt(slackEdge, lightWeight);
				}

				// Occupied lines get anchor nodes for their node extent, pinned relative to
				// origin.
				if (minima[i] < double.MaxValue) {
					Node minimumNode = constraints.CreateNode();
					// Negative coordinates reverse the edge so lengths stay non-negative. Rounding
					// widens the extent outward: a minimum of -2.5 gives length 3 into origin,
					// placing minimumNode at -3, and a minimum of 2.5 gives length 2 from origin.
					Edge minimumEdge = minima[i] >= 0d ? constraints.CreateEdge(origin, minimumNode) : constraints.CreateEdge(minimumNode, origin);
					lengths.SetInt(minimumEdge, minima[i] < 0d ? MathUtil.ToInt(Math.Ceiling(-minima[i])) : MathUtil.ToInt(Math.Floor(minima[i])));
					// The line start plus the leading inset must not pass the node minimum; in
					// non-strict mode this is softened with a dummy, as for the size.
					Edge leadingEdge = constraints.CreateEdge(previous, minimumNode);
					if (strict) {
						lengths.SetInt(leadingEdge, MathUtil.ToInt(Math.Ceiling(line.getLeadingInset())));
					} else {
						Node leadingDummy = constraints.CreateNode();
						Edge leadingInsetEdge = constraints.CreateEdge(previous, leadingDummy);
						lengths.SetInt(leadingInsetEdge, MathUtil.ToInt(Math.Ceiling(line.getLeadingInset())));
						heavyWeight += lengths.GetInt(leadingInsetEdge);
						Edge leadingSlackEdge = constraints.CreateEdge(minimumNode, leadingDummy);
						weights.SetInt(leadingSlackEdge, lightWeight);
					}

					Node maximumNode = constraints.CreateNode();
					Edge maximumEdge = maxima[i] >= 0d ? constraints.CreateEdge(origin, maximumNode) : constraints.CreateEdge(maximumNode, origin);
					// The maximum also rounds outward: 2.5 gives length 3 from origin, and -2.5
					// gives length 2 into origin, placing maximumNode at -2.
					lengths.SetInt(maximumEdge, maxima[i] < 0d ? MathUtil.ToInt(Math.Floor(-maxima[i])) : MathUtil.ToInt(Math.Ceiling(maxima[i])));
					// The node maximum plus the trailing inset must not pass the line end.
					Edge trailingEdge = constraints.CreateEdge(maximumNode, next);
					if (strict) {
						lengths.SetInt(trailingEdge, MathUtil.ToInt(Math.Ceiling(line.getTrailingInset())));
					} else {
						Node trailingDummy = constraints.CreateNode();
						Edge trailingInsetEdge = constraints.CreateEdge(maximumNode, trailingDummy);
						lengths.SetInt(trailingInsetEdge, MathUtil.ToInt(Math.Ceiling(line.getTrailingInset())));
						heavyWeight += lengths.GetInt(trailingInsetEdge);
						Edge trailingSlackEdge = constraints.CreateEdge(next, trailingDummy);
						weights.SetInt(trailingSlackEdge, lightWeight);
					}
				}
				// Consecutive lines share a boundary node, so the solved lines are contiguous with
				// no gap.
				previous = next;
			}

			// A cyclic constraint graph is rejected before solving.
			if (GraphChecker.IsCyclic(constraints)) {
				return false;
			}
			// Every edge at origin is weighted with heavyWeight, which is 1 plus the sum of all
			// soft lengths in non-strict mode and 1 in strict mode, so the solver leans toward
			// keeping the anchors at their exact lengths.
			for (IEdgeCursor edges = origin.GetEdgeCursor(); edges.Ok(); edges.Next()) {
				weights.SetInt(edges.Edge, heavyWeight);
			}

			INodeMap ranks = Maps.CreateHashedNodeMap();
			// The simplex assigns integer ranks that honor every length while minimizing the
			// weighted edge spans.
			RankAssignment.Simplex(constraints, ranks, weights, lengths, long.MaxValue);
			// An anchor edge that is not tight means the computed extent would lie elsewhere than
			// the nodes actually are, so the result is rejected.
			for (IEdgeCursor edges = origin.GetEdgeCursor(); edges.Ok(); edges.Next()) {
				if (!isTight(edges.Edge, ranks, lengths)) {
					return false;
				}
			}

			// Ranks are relative, so subtracting origin's rank turns them into layout coordinates;
			// each line's size is the distance between its two boundary nodes.
			int originRank = ranks.GetInt(origin);
			for (int i = 0; i < lines.Length; i++) {
				ILine line = lines[i];
				Edge edge = lineEdges[i];
				int start = ranks.GetInt(edge.Source) - originRank;
				line.setPosition(start);
				int end = ranks.GetInt(edge.Target) - originRank;
				line.setSize(end - start);
			}
			return true;
		}

		/// <summary>
		/// An edge is tight when its span equals its length exactly.
		/// </summary>
		private static bool isTight(Edge edge, IDataProvider ranks, IDataProvider lengths) {
			return lengths.GetInt(edge) == ranks.GetInt(edge.Target) - ranks.GetInt(edge.Source);
		}

		/// <summary>
		/// Bounds of the node; with a size from nodeSizes the box keeps the node's current center
		/// and takes that size.
		/// </summary>
		private static YRectangle getNodeBounds(Node node, LayoutGraph graph, IDataProvider nodeSizes) {
			YDimension size = nodeSizes != null ? (YDimension)nodeSizes.Get(node) : null;
			if (size == null) {
				return graph.GetBoundingBox(node);
			}
			YPoint center = graph.GetCenter(node);
			return new YRectangle(center.X - size.Width / 2d, center.Y - size.Height / 2d, size.Width, size.Height);
		}

		/// <summary>
		/// Moves each non-group node that passes filter so its bounds lie inside its cell interior,
		/// or inside the whole grid when it has no cell id, handling each axis separately and
		/// keeping the node where it already fits.
		/// </summary>
		private static void moveIntoCells(Context context, IDataProvider filter, IDataProvider nodeSizes) {
			LayoutGraph graph = context.getGraph();
			GraphGrouping grouping = context.getGrouping();
			GridModel grid = context.getGrid();
			YRectangle gridBounds = grid.getBounds();

			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next()) {
				Node node = nodes.Node;
				if (grouping.IsGroupNode(node)) {
					continue;
				}
				if (filter != null && !filter.GetBool(node)) {
					continue;
				}

				YRectangle bounds = getNodeBounds(node, graph, nodeSizes);
				YRectangle cellInterior = grid.getCellInterior(node);
				YRectangle area = cellInterior != null ? cellInterior : gridBounds;
				// A null area occurs only when the graph has no partition grid; nodes already
				// inside are not moved.
				if (area == null || area.Contains(bounds)) {
					continue;
				}

				double halfWidth = bounds.Width / 2d;
				double centerX = bounds.X + halfWidth;
				// A node larger than the area is centered in it; otherwise it is shifted by the
				// least distance into the area. For example, area X 0 width 100 and bounds X 90
				// width 20 end at 110, so the center becomes 90 and the node spans 80 to 100.
				if (area.Width < bounds.Width) {
					centerX = area.X + area.Width / 2d;
				} else if (area.X > bounds.X) {
					centerX = area.X + halfWidth;
				} else if (area.X + area.Width < bounds.X + bounds.Width) {
					centerX = area.X + area.Width - halfWidth;
				}

				double halfHeight = bounds.Height / 2d;
				double centerY = bounds.Y + halfHeight;
				if (area.Height < bounds.Height) {
					centerY = area.Y + area.Height / 2d;
				} else if (area.Y > bounds.Y) {
					centerY = area.Y + halfHeight;
				} else if (area.Y + area.Height < bounds.Y + bounds.Height) {
					centerY = area.Y + area.Height - halfHeight;
				}

				// SetCenter keeps the node's size; nodeSizes only affects the bounds used for the
				// test.
				graph.SetCenter(node, centerX, centerY);
			}
		}

		/// <summary>
		/// Groups all nodes, group nodes included, by the cell GridModel assigned them; the list
		/// order is the order in which each cell is first seen. CellKey equality lets nodes with
		/// separate but equal cell ids share a group.
		/// </summary>
		private static YList collectCellGroups(Context context) {
			GridModel grid = context.getGrid();
			LayoutGraph graph = context.getGraph();
			YList result = new YList();
			HashMap groupsByCell = new HashMap();

			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next()) {
				Node node = nodes.Node;
				CellKey cell = grid.getCell(node);
				CellGroup group = (CellGroup)groupsByCell[cell];
				if (group == null) {
					group = new CellGroup(cell, graph);
					groupsByCell[cell] = group;
					result.Add(group);
				}
				group.add(node);
			}
			return result;
		}

		/// <summary>
		/// Selects nodes that are neither group nodes nor marked affected.
		/// </summary>
		private sealed class UnaffectedNodeFilter : DataProviderAdapter {
			private readonly GraphGrouping grouping;
			private readonly IDataProvider affectedNodes;

			public UnaffectedNodeFilter(GraphGrouping grouping, IDataProvider affectedNodes) {
				this.grouping = grouping;
				this.affectedNodes = affectedNodes;
			}

			public override bool GetBool(object dataHolder) {
				return !grouping.IsGroupNode((Node)dataHolder) && !affectedNodes.GetBool(dataHolder);
			}
		}

		/// <summary>
		/// Shared state handed to all helpers; its grouping is disposed by redoCoordinates.
		/// </summary>
		private class Context {
			private readonly LayoutGraph graph;
			private readonly GridModel grid;
			private readonly GraphGrouping grouping;

			internal Context(LayoutGraph graph, GraphGrouping grouping, GridModel grid) {
				this.graph = graph;
				this.grid = grid;
				this.grouping = grouping;
			}

			public virtual LayoutGraph getGraph() {
				return graph;
			}

			public virtual GridModel getGrid() {
				return grid;
			}

			public virtual GraphGrouping getGrouping() {
				return grouping;
			}
		}

		/// <summary>
		/// Maps a node to its column index and horizontal extent; with a size from nodeSizes the
		/// extent is centered on the node's center.
		/// </summary>
		private class ColumnMapper : IExtentMapper {
			private readonly Context context;
			private readonly IDataProvider nodeSizes;

			internal ColumnMapper(Context context, IDataProvider nodeSizes) {
				this.context = context;
				this.nodeSizes = nodeSizes;
			}

			public virtual int getIndex(Node node) {
				return context.getGrid().getCell(node).getColumn().GetIndex();
			}

			public virtual double getMinimum(Node node) {
				YDimension size = nodeSizes != null ? (YDimension)nodeSizes.Get(node) : null;
				if (size != null) {
					return context.getGraph().GetCenterX(node) - size.Width / 2d;
				}
				return context.getGraph().GetX(node);
			}

			public virtual double getMaximum(Node node) {
				YDimension size = nodeSizes != null ? (YDimension)nodeSizes.Get(node) : null;
				if (size != null) {
					return context.getGraph().GetCenterX(node) + size.Width / 2d;
				}
				return context.getGraph().GetX(node) + context.getGraph().GetWidth(node);
			}
		}

		/// <summary>
		/// Vertical counterpart of ColumnMapper, using the row index and the node's vertical
		/// extent.
		/// </summary>
		private class RowMapper : IExtentMapper {
			private readonly Context context;
			private readonly IDataProvider nodeSizes;

			internal RowMapper(Context context, IDataProvider nodeSizes) {
				this.context = context;
				this.nodeSizes = nodeSizes;
			}

			public virtual int getIndex(Node node) {
				return context.getGrid().getCell(node).getRow().GetIndex();
			}

			public virtual double getMinimum(Node node) {
				YDimension size = nodeSizes != null ? (YDimension)nodeSizes.Get(node) : null;
				if (size != null) {
					return context.getGraph().GetCenterY(node) - size.Height / 2d;
				}
				return context.getGraph().GetY(node);
			}

			public virtual double getMaximum(Node node) {
				YDimension size = nodeSizes != null ? (YDimension)nodeSizes.Get(node) : null;
				if (size != null) {
					return context.getGraph().GetCenterY(node) + size.Height / 2d;
				}
				return context.getGraph().GetY(node) + context.getGraph().GetHeight(node);
			}
		}

		/// <summary>
		/// Wraps the partition grid as column and row line arrays indexed by descriptor index, and
		/// caches each node's cell at construction.
		/// </summary>
		private class GridModel {
			private readonly LayoutGraph graph;
			private readonly PartitionGrid partitionGrid;
			private readonly GraphGrouping grouping;
			private readonly IDataProvider cellIds;
			private readonly ILine[] columns;
			private readonly ILine[] rows;
			private readonly INodeMap cells;

			internal GridModel(LayoutGraph graph, GraphGrouping grouping) {
				this.graph = graph;
				partitionGrid = PartitionGrid.GetPartitionGrid(graph);
				this.grouping = grouping;
				cellIds = graph.GetDataProvider(PartitionGrid.PartitionCellIdDpKey);

				// Each descriptor lands at its own index, so indices must run from 0 to count
				// minus one.
				YList columnList = partitionGrid.GetColumns();
				columns = new ILine[columnList.Count];
				for (ICursor cursor = columnList.Cursor(); cursor.Ok(); cursor.Next()) {
					ColumnDescriptor column = (ColumnDescriptor)cursor.Current;
					columns[column.GetIndex()] = new ColumnLine(column);
				}

				YList rowList = partitionGrid.GetRows();
				rows = new ILine[rowList.Count];
				for (ICursor cursor = rowList.Cursor(); cursor.Ok(); cursor.Next()) {
					RowDescriptor row = (RowDescriptor)cursor.Current;
					rows[row.GetIndex()] = new RowLine(row);
				}

				cells = Maps.CreateHashedNodeMap();
				for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next()) {
					Node node = nodes.Node;
					cells.Set(node, computeCell(node));
				}
			}

			public virtual ILine[] getColumns() {
				return columns;
			}

			public virtual ILine[] getRows() {
				return rows;
			}

			/// <summary>
			/// Smallest rectangle around every column and row, from their computed values.
			/// </summary>
			public virtual YRectangle getBounds() {
				if (partitionGrid == null) {
					return null;
				}
				double minX = double.MaxValue;
				double maxX = double.MinValue;
				for (int i = 0; i < columns.Length; i++) {
					ILine column = columns[i];
					minX = Math.Min(minX, column.getPosition());
					maxX = Math.Max(maxX, column.getPosition() + column.getSize());
				}
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				for (int i = 0; i < rows.Length; i++) {
					ILine row = rows[i];
					minY = Math.Min(minY, row.getPosition());
					maxY = Math.Max(maxY, row.getPosition() + row.getSize());
				}
				return new YRectangle(minX, minY, maxX - minX, maxY - minY);
			}

			/// <summary>
			/// Half-open test, so a point on a shared border belongs to the later column or row.
			/// </summary>
			private static bool containsPoint(ColumnDescriptor column, YPoint point) {
				return point.X >= column.GetComputedPosition() && point.X < column.GetComputedPosition() + column.GetComputedWidth();
			}

			private static bool containsPoint(RowDescriptor row, YPoint point) {
				return point.Y >= row.GetComputedPosition() && point.Y < row.GetComputedPosition() + row.GetComputedHeight();
			}

			/// <summary>
			/// Cell containing the point; column 0 or row 0 is used when no column or row contains
			/// it.
			/// </summary>
			private static CellKey findCell(YPoint point, PartitionGrid partitionGrid) {
				ColumnDescriptor foundColumn = partitionGrid.GetColumn(0);
				for (ICursor cursor = partitionGrid.GetColumns().Cursor(); cursor.Ok(); cursor.Next()) {
					ColumnDescriptor column = (ColumnDescriptor)cursor.Current;
					if (containsPoint(column, point)) {
						foundColumn = column;
						break;
					}
				}
				RowDescriptor foundRow = partitionGrid.GetRow(0);
				for (ICursor cursor = partitionGrid.GetRows().Cursor(); cursor.Ok(); cursor.Next()) {
					RowDescriptor row = (RowDescriptor)cursor.Current;
					if (containsPoint(row, point)) {
						foundRow = row;
						break;
					}
				}
				return new CellKey(foundColumn, foundRow);
			}

			public virtual CellKey getCell(Node node) {
				return (CellKey)cells.Get(node);
			}

			/// <summary>
			/// A group node takes the cell of its first child if that child has a cell id;
			/// otherwise the node's own id is used, and without one the cell found at its center.
			/// </summary>
			private CellKey computeCell(Node node) {
				if (grouping.IsGroupNode(node)) {
					NodeList children = grouping.GetChildren(node);
					if (!children.IsEmpty() && cellIds.Get(children.FirstNode()) != null) {
						return new CellKey((PartitionCellId)cellIds.Get(children.FirstNode()));
					}
				}
				PartitionCellId cellId = (PartitionCellId)cellIds.Get(node);
				if (cellId != null) {
					return new CellKey(cellId);
				}
				return findCell(graph.GetCenter(node), partitionGrid);
			}

			/// <summary>
			/// Interior of the node's cell after insets, clamped to zero size; null when the node
			/// has no cell id. When the insets fill the whole line, the zero-size interior sits
			/// where the line divides in the ratio of its insets: left 10 and right 30 in a
			/// width-20 column put it 5 past the column start.
			/// </summary>
			public virtual YRectangle getCellInterior(Node node) {
				if (cellIds == null || cellIds.Get(node) == null) {
					return null;
				}
				PartitionCellId cellId = (PartitionCellId)cellIds.Get(node);
				ColumnDescriptor column = cellId.Column;
				RowDescriptor row = cellId.Row;
				double width = Math.Max(0d, column.GetComputedWidth() - column.GetLeftInset() - column.GetRightInset());
				double height = Math.Max(0d, row.GetComputedHeight() - row.GetTopInset() - row.GetBottomInset());

				double x;
				if (width != 0d) {
					x = column.GetComputedPosition() + column.GetLeftInset();
				} else {
					double ratio = column.GetLeftInset() / (column.GetLeftInset() + column.GetRightInset());
					x = column.GetComputedPosition() + column.GetComputedWidth() * ratio;
				}

				double y;
				if (height != 0d) {
					y = row.GetComputedPosition() + row.GetTopInset();
				} else {
					double ratio = row.GetTopInset() / (row.GetTopInset() + row.GetBottomInset());
					y = row.GetComputedPosition() + row.GetComputedHeight() * ratio;
				}
				return new YRectangle(x, y, width, height);
			}

			/// <summary>
			/// Rows are valid when, in strict mode, each meets its minimum height; when successive
			/// rows touch within 1e-06; and when each node with a cell id lies vertically within
			/// its row, inside the insets in strict mode. Nodes without cell ids are not checked.
			/// </summary>
			public virtual bool areRowsValid(bool strict) {
				if (partitionGrid == null) {
					return true;
				}
				if (strict) {
					for (int i = 0; i < rows.Length; i++) {
						ILine row = rows[i];
						if (row.getSize() + 1e-06 < row.getMinimumSize()) {
							return false;
						}
					}
				}
				for (int i = 1; i < rows.Length; i++) {
					double position = rows[i].getPosition();
					double previousPosition = rows[i - 1].getPosition();
					double previousSize = rows[i - 1].getSize();
					if (position + 1e-06 < previousPosition) {
						return false;
					}
					if (Math.Abs(position - previousPosition - previousSize) > 1e-06) {
						return false;
					}
				}

				IDataProvider ids = graph.GetDataProvider(PartitionGrid.PartitionCellIdDpKey);
				for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next()) {
					Node node = nodes.Node;
					PartitionCellId cellId = (PartitionCellId)ids.Get(node);
					if (cellId == null) {
						continue;
					}
					RowDescriptor row = cellId.Row;
					double nodeY = graph.GetY(node);
					double rowY = row.GetComputedPosition();
					double topInset = strict ? row.GetTopInset() : 0d;
					double bottomInset = strict ? row.GetBottomInset() : 0d;
					if (rowY + topInset > nodeY + 1e-06) {
						return false;
					}
					if (rowY + row.GetComputedHeight() - bottomInset + 1e-06 < nodeY + graph.GetHeight(node)) {
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Horizontal counterpart of areRowsValid, with the same 1e-06 tolerance.
			/// </summary>
			public virtual bool areColumnsValid(bool strict) {
				if (partitionGrid == null) {
					return true;
				}
				if (strict) {
					for (int i = 0; i < columns.Length; i++) {
						ILine column = columns[i];
						if (column.getSize() + 1e-06 < column.getMinimumSize()) {
							return false;
						}
					}
				}
				for (int i = 1; i < columns.Length; i++) {
					double position = columns[i].getPosition();
					double previousPosition = columns[i - 1].getPosition();
					double previousSize = columns[i - 1].getSize();
					if (position + 1e-06 < previousPosition) {
						return false;
					}
					if (Math.Abs(position - previousPosition - previousSize) > 1e-06) {
						return false;
					}
				}

				IDataProvider ids = graph.GetDataProvider(PartitionGrid.PartitionCellIdDpKey);
				for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok(); nodes.Next()) {
					Node node = nodes.Node;
					PartitionCellId cellId = (PartitionCellId)ids.Get(node);
					if (cellId == null) {
						continue;
					}
					ColumnDescriptor column = cellId.Column;
					double nodeX = graph.GetX(node);
					double columnX = column.GetComputedPosition();
					double leftInset = strict ? column.GetLeftInset() : 0d;
					double rightInset = strict ? column.GetRightInset() : 0d;
					if (columnX + leftInset > nodeX + 1e-06) {
						return false;
					}
					if (columnX + column.GetComputedWidth() - rightInset + 1e-06 < nodeX + graph.GetWidth(node)) {
						return false;
					}
				}
				return true;
			}

			public virtual bool isValid() {
				return areColumnsValid(true) && areRowsValid(true);
			}
		}

		/// <summary>
		/// Presents a row as a line: position and size are the computed vertical values, and the
		/// leading and trailing insets are top and bottom.
		/// </summary>
		private class RowLine : ILine {
			private readonly RowDescriptor row;

			internal RowLine(RowDescriptor row) {
				this.row = row;
			}

			public virtual double getPosition() {
				return row.GetComputedPosition();
			}

			public virtual double getLeadingInset() {
				return row.GetTopInset();
			}

			public virtual double getTrailingInset() {
				return row.GetBottomInset();
			}

			public virtual void setPosition(double position) {
				row.SetComputedPosition(position);
			}

			public virtual double getMinimumSize() {
				return row.GetMinimumHeight();
			}

			public virtual void setSize(double size) {
				row.SetComputedHeight(size);
			}

			public virtual double getSize() {
				return row.GetComputedHeight();
			}
		}

		/// <summary>
		/// Presents a column as a line: position and size are the computed horizontal values, and
		/// the leading and trailing insets are left and right.
		/// </summary>
		private class ColumnLine : ILine {
			private readonly ColumnDescriptor column;

			internal ColumnLine(ColumnDescriptor column) {
				this.column = column;
			}

			public virtual double getPosition() {
				return column.GetComputedPosition();
			}

			public virtual double getLeadingInset() {
				return column.GetLeftInset();
			}

			public virtual double getTrailingInset() {
				return column.GetRightInset();
			}

			public virtual void setPosition(double position) {
				column.SetComputedPosition(position);
			}

			public virtual double getMinimumSize() {
				return column.GetMinimumWidth();
			}

			public virtual void setSize(double size) {
				column.SetComputedWidth(size);
			}

			public virtual double getSize() {
				return column.GetComputedWidth();
			}
		}

		/// <summary>
		/// Identifies a cell by its column and row descriptors, compared with their own Equals, so
		/// that it can key the HashMap in collectCellGroups.
		/// </summary>
		private class CellKey {
			private readonly ColumnDescriptor column;
			private readonly RowDescriptor row;

			internal CellKey(PartitionCellId cellId) {
				column = cellId.Column;
				row = cellId.Row;
			}

			internal CellKey(ColumnDescriptor column, RowDescriptor row) {
				this.column = column;
				this.row = row;
			}

			public virtual ColumnDescriptor getColumn() {
				return column;
			}

			public virtual RowDescriptor getRow() {
				return row;
			}

			public override bool Equals(object obj) {
				if ((object)this == obj) {
					return true;
				}
				if (obj == null || GetType() != obj.GetType()) {
					return false;
				}
				CellKey other = (CellKey)obj;
				if (column != null ? !column.Equals((object)other.column) : other.column != null) {
					return false;
				}
				if (row != null ? !row.Equals((object)other.row) : other.row != null) {
					return false;
				}
				return true;
			}

			public override int GetHashCode() {
				int hash = column != null ? column.GetHashCode() : 0;
				hash = 31 * hash + (row != null ? row.GetHashCode() : 0);
				return hash;
			}
		}

		/// <summary>
		/// Nodes of one cell with the running bounding box of their boxes; width and height add the
		/// cell's insets, and the centers are those of the inset-padded box. For example, nodes
		/// spanning x 10 to 40 with insets 5 and 5 give width 40 and center 25.
		/// </summary>
		private class CellGroup {
			private readonly NodeList nodes;
			private readonly CellKey cell;
			private readonly LayoutGraph graph;
			/// <summary>
			/// Minimum and maximum start at opposite extremes so the first added node sets them.
			/// </summary>
			private double minX = double.MaxValue;
			private double maxX = double.MinValue;
			private double minY = double.MaxValue;
			private double maxY = double.MinValue;

			internal CellGroup(CellKey cell, LayoutGraph graph) {
				this.cell = cell;
				nodes = new NodeList();
				this.graph = graph;
			}

			public virtual CellKey getCell() {
				return cell;
			}

			public virtual NodeList getNodes() {
				return nodes;
			}

			public virtual void add(Node node) {
				nodes.Add(node);
				YRectangle bounds = graph.GetBoundingBox(node);
				minX = Math.Min(minX, bounds.X);
				maxX = Math.Max(maxX, bounds.X + bounds.Width);
				minY = Math.Min(minY, bounds.Y);
				maxY = Math.Max(maxY, bounds.Y + bounds.Height);
			}

			public virtual int getColumnIndex() {
				return cell.getColumn().GetIndex();
			}

			public virtual int getRowIndex() {
				return cell.getRow().GetIndex();
			}

			public virtual double getWidth() {
				ColumnDescriptor column = cell.getColumn();
				return maxX - minX + column.GetLeftInset() + column.GetRightInset();
			}

			public virtual double getHeight() {
				RowDescriptor row = cell.getRow();
				return maxY - minY + row.GetTopInset() + row.GetBottomInset();
			}

			public virtual double getCenterX() {
				ColumnDescriptor column = cell.getColumn();
				return minX - column.GetLeftInset() + getWidth() / 2d;
			}

			public virtual double getCenterY() {
				RowDescriptor row = cell.getRow();
				return minY - row.GetTopInset() + getHeight() / 2d;
			}
		}

		/// <summary>
		/// Axis-neutral view of a column or row, letting alignLines and assignSizes treat both axes
		/// alike.
		/// </summary>
		private interface ILine {
			double getLeadingInset();
			double getTrailingInset();
			double getPosition();
			void setPosition(double position);
			double getMinimumSize();
			void setSize(double size);
			double getSize();
		}

		/// <summary>
		/// Node extent along one axis and the index of the line the node belongs to.
		/// </summary>
		private interface IExtentMapper {
			double getMinimum(Node node);
			double getMaximum(Node node);
			int getIndex(Node node);
		}
	}
}
