/*
 * Snaps nodes onto shared horizontal and vertical lines and turns the result into constraints for
 * a PlacementSolver, while the concrete AlignNodes, line relevance, cell lookup and interleaving
 * are left abstract. Initialize allocates the per-node arrays, detects grouping and a partition
 * grid, and wraps the cell-id provider so that group nodes and their descendants share one cell.
 * ApplyLayout then records clamped per-node offsets, runs AlignNodes, publishes each node's line
 * index, recomputes group bounds and calls Cleanup, which restores the original cell provider and
 * drops all per-run state. The protected helpers build node items, elements, lines and grid
 * boundaries and add alignment, separation, gap and grid constraints. NodeItem.SetBounds and
 * GridBoundary.SetBounds carry the solved coordinates back to the graph and grid.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace zaldaNia.Algorithms.Alignment
{
	/// <summary>
	/// Abstract base class of layout stages that snap nodes to common horizontal and vertical lines.
	/// </summary>
	internal abstract class AlignmentStageBase
	{
		protected LayoutGraph graph;
		protected GraphLayoutInfo graphInfo;
		protected Grouping grouping;
		protected bool grouped;
		/// <summary>
		/// Accumulated vertical displacement per node, indexed by node index; allocated only when
		/// the graph has groups and written by NodeItem.SetBounds.
		/// </summary>
		internal double[] nodeShiftY;
		internal double[] nodeShiftX;
		protected bool hasPartitionGrid;
		protected PartitionGrid partitionGrid;
		protected IDataProvider originalCellIds;
		private bool cellProviderReplaced;
		protected CellIdProvider cellIdProvider;
		protected GridBoundary[] columnBoundaries;
		protected GridBoundary[] rowBoundaries;
		/// <summary>
		/// Line position of each node in the last built horizontal line list, indexed by node
		/// index; nodes on no line keep the array default of 0.
		/// </summary>
		protected internal int[] horizontalLineIndices;
		protected internal int[] verticalLineIndices;
		protected SnapLineBuilder.Result horizontalLineResult;
		protected SnapLineBuilder.Result verticalLineResult;
		protected bool preserveOrder;
		protected bool keepEdgePaths;
		/// <summary>
		/// Clamped alignment offset of every node, filled by InitializeNodeOffsets before
		/// AlignNodes runs and read through GetNodeOffset.
		/// </summary>
		private INodeMap nodeOffsets;

		protected double minimumNodeDistance = 15d;
		protected double snapDistance = 50d;
		protected bool considerNodeLabels = true;
		/// <summary>
		/// Default 2 makes BuildLines and CreateGridBoundaries handle both axes; 0 selects only
		/// horizontal lines and row boundaries, 1 only vertical lines and column boundaries.
		/// </summary>
		protected sbyte alignmentAxis = 2;

		/// <summary>
		/// Entry kinds for CreateSortedEntries; EntryComparer puts a boundary before a line with
		/// the same position.
		/// </summary>
		private const sbyte LineEntry = 1;
		private const sbyte BoundaryEntry = 2;

		protected AlignmentStageBase()
		{
		}

		/// <summary>
		/// Places the nodes of the given graph on alignment lines.
		/// </summary>
		/// <param name="graph">The graph on which to operate.</param>
		protected abstract void AlignNodes(LayoutGraph graph);

		/// <summary>
		/// Determines whether the given line takes part in the constraints.
		/// </summary>
		protected abstract bool IsRelevant(SnapLineBuilder.Line line);

		/// <summary>
		/// Determines the partition cell the given line belongs to.
		/// </summary>
		protected abstract PartitionCellId GetCell(SnapLineBuilder.Line line);

		/// <summary>
		/// Adds the constraints that interleave the given element.
		/// </summary>
		protected abstract void AddInterleavingConstraint(PlacementSolver solver, sbyte dimension, SnapLineBuilder.Element element, ILayoutItem item);

		/// <summary>
		/// Whether the existing edge paths are kept instead of being reset.
		/// </summary>
		public virtual bool KeepEdgePaths
		{
			get => keepEdgePaths;
			set => keepEdgePaths = value;
		}

		/// <summary>
		/// Applies the alignment to the specified graph.
		/// </summary>
		internal virtual void ApplyLayout(LayoutGraph graph)
		{
			// The graph and its layout info must be set before AlignNodes, because BuildLines and
			// the node items read them.
			this.graph = graph;
			graphInfo = GraphLayoutInfo.Create(graph);
			// Offsets are stored first because CreateNodeItem reads them through GetNodeOffset
			// during AlignNodes.
			InitializeNodeOffsets();
			AlignNodes(graph);
			// Publishing must come before Cleanup, which nulls the line index arrays.
			PublishLineIndices();
			if (grouping != null)
			{
				// Group bounds are recomputed only after the children have moved, so the groups
				// enclose their final positions.
				CalculateGroupBounds();
			}
			Cleanup(graph);
		}

		/// <summary>
		/// Reads the offset provider once and stores a value for every node, so GetNodeOffset never
		/// returns null for a node of this graph.
		/// </summary>
		private void InitializeNodeOffsets()
		{
			var offsets = graph.GetDataProvider(AlignmentKeys.NodeOffsetDpKey);
			nodeOffsets = Maps.CreateHashedNodeMap();
			var cursor = graph.GetNodeCursor();
			while (cursor.Ok())
			{
				var node = cursor.Node;
				var offset = GetAlignmentOffset(offsets, node);
				nodeOffsets.Set(node, offset);
				cursor.Next();
			}
		}

		/// <summary>
		/// Returns (0, 0) when there is no provider, no value for the node, or the node is a group
		/// with children; grouping is set only by Initialize, so group offsets are zeroed only if
		/// Initialize ran first.
		/// </summary>
		private YPoint GetAlignmentOffset(IDataProvider offsets, Node node)
		{
			if (offsets == null)
			{
				return new YPoint(0d, 0d);
			}
			var offset = (YPoint)offsets.Get(node);
			if (offset == null)
			{
				return new YPoint(0d, 0d);
			}
			if (grouping != null && grouping.HasChildren(node))
			{
				return new YPoint(0d, 0d);
			}
			// The offset is clamped to the node's own box: for width 40 and offset X 30, halfWidth
			// is 20 and X becomes 20; an offset of -30 becomes -20.
			var halfWidth = graph.GetWidth(node) * 0.5;
			var halfHeight = graph.GetHeight(node) * 0.5;
			var x = Math.Max(-halfWidth, Math.Min(halfWidth, offset.X));
			var y = Math.Max(-halfHeight, Math.Min(halfHeight, offset.Y));
			return new YPoint(x, y);
		}

		/// <summary>
		/// Prepares grouping and partition grid information of the graph.
		/// </summary>
		internal virtual void Initialize(LayoutGraph graph)
		{
			// Sized by node count because both arrays are indexed by node index.
			horizontalLineIndices = new int[graph.NodeCount()];
			verticalLineIndices = new int[graph.NodeCount()];
			hasPartitionGrid = PartitionGrid.GetPartitionGrid(graph) != null;
			grouped = !Grouping.IsFlat(graph);
			if (grouped)
			{
				grouping = new Grouping(graph);
				nodeShiftX = new double[graph.NodeCount()];
				nodeShiftY = new double[graph.NodeCount()];
			}
			if (hasPartitionGrid)
			{
				partitionGrid = PartitionGrid.GetPartitionGrid(graph);
				originalCellIds = graph.GetDataProvider(PartitionGrid.PartitionCellIdDpKey);
				// The flag keeps a second Initialize from wrapping the wrapper; Cleanup restores
				// the original provider and clears the flag.
				if (!cellProviderReplaced)
				{
					cellProviderReplaced = true;
					cellIdProvider = new CellIdProvider(originalCellIds);
					graph.AddDataProvider(PartitionGrid.PartitionCellIdDpKey, cellIdProvider);
				}
				// Runs after the wrapper is registered, because AssignCell writes its inferred
				// cells into cellIdProvider's override map.
				AssignGroupCells();
			}
		}

		/// <summary>
		/// Starts at the top-level nodes; AssignCell recurses into each group from there.
		/// </summary>
		private void AssignGroupCells()
		{
			if (grouping != null)
			{
				var cursor = grouping.GetChildren(grouping.Root).Nodes();
				while (cursor.Ok())
				{
					var node = cursor.Node;
					AssignCell(node, grouping, cellIdProvider);
					cursor.Next();
				}
			}
		}

		/// <summary>
		/// Builds the alignment lines for the given elements and stores the line of each node.
		/// </summary>
		protected virtual SnapLineBuilder.Result BuildLines(sbyte axis, ObjectList elements)
		{
			// Builds the lines once, then records each node's line position for the directions
			// that the axis selects; axis 2 stores both.
			var result = new SnapLineBuilder(elements, snapDistance, axis, graphInfo).Build();
			if (axis == 0 || axis == 2)
			{
				StoreLineIndices(result.HorizontalLines, true);
			}
			if (axis == 1 || axis == 2)
			{
				StoreLineIndices(result.VerticalLines, false);
			}
			return result;
		}

		/// <summary>
		/// A missing cell matches any cell, so null never causes a conflict; otherwise row and
		/// column indices must both be equal.
		/// </summary>
		private bool SameCell(PartitionCellId first, PartitionCellId second)
		{
			if (first == null || second == null)
			{
				return true;
			}
			if (first.Row.GetIndex() != second.Row.GetIndex())
			{
				return false;
			}
			return first.Column.GetIndex() == second.Column.GetIndex();
		}

		/// <summary>
		/// Returns the node's cell after making its subtree consistent: plain nodes and empty
		/// groups return the provider value as is.
		/// </summary>
		private PartitionCellId AssignCell(Node node, Grouping grouping, CellIdProvider provider)
		{
			if (!grouping.IsGroupNode(node) || !grouping.HasChildren(node))
			{
				return (PartitionCellId)provider.Get(node);
			}

			var cell = (PartitionCellId)provider.Get(node);
			var children = grouping.GetChildren(node);
			PartitionCellId childCell = null;
			var cursor = children.Nodes();
			while (cursor.Ok())
			{
				var child = cursor.Node;
				// Children are resolved first, so a nested group's inferred cell counts as that
				// child's cell.
				var assigned = AssignCell(child, grouping, provider);
				// A child may not differ from the group's own cell, and all children with a cell
				// must share it; nulls pass both checks.
				if (!SameCell(cell, assigned))
				{
					throw new InvalidOperationException("Node in a group node must be assigned to the same cell as the group node");
				}
				if (!SameCell(childCell, assigned))
				{
					throw new InvalidOperationException("Child nodes of group node must be assigned to the same cell.");
				}
				// childCell keeps the first non-null child cell and is the reference for the later
				// children.
				if (childCell == null && assigned != null)
				{
					childCell = assigned;
				}
				cursor.Next();
			}

			// Second pass: children still without a cell, along with their whole subtree, get the
			// common child cell; when childCell is null this sets null, which leaves them falling
			// back to the original provider.
			var unassigned = children.Nodes();
			while (unassigned.Ok())
			{
				var child = unassigned.Node;
				if (provider.Get(child) == null)
				{
					AssignCellRecursively(child, grouping, provider, childCell);
				}
				unassigned.Next();
			}

			// A group with no cell of its own takes the cell of its children, so a group whose
			// children sit in cell (1, 2) is placed in (1, 2) as well.
			if (childCell != null && cell == null)
			{
				provider.Set(node, childCell);
				cell = childCell;
			}
			return cell;
		}

		private void AssignCellRecursively(Node node, Grouping grouping, CellIdProvider provider, PartitionCellId cell)
		{
			provider.Set(node, cell);
			if (grouping.HasChildren(node))
			{
				var cursor = grouping.GetChildren(node).Nodes();
				while (cursor.Ok())
				{
					AssignCellRecursively(cursor.Node, grouping, provider, cell);
					cursor.Next();
				}
			}
		}

		/// <summary>
		/// Recalculates the bounds of the group nodes after the alignment.
		/// </summary>
		private void CalculateGroupBounds()
		{
			if (!keepEdgePaths)
			{
				// Without kept paths the edges are reset before the group bounds are recomputed.
				LayoutGraphUtilities.ResetPaths(graph, true);
			}
			var calculator = new InsetsGroupBoundsCalculator();
			// Zero insets make each group fit its children's extended bounds exactly.
			calculator.Insets = new Insets(0d, 0d, 0d, 0d);
			calculator.SetConsiderNodeLabels(considerNodeLabels);

			// Both providers are removed for the run of RecursiveGroupLayout and added back
			// afterwards, so the caller's registrations are the same as before.
			var groupNodeLayouts = graph.GetDataProvider(RecursiveGroupLayout.GroupNodeLayoutDpKey);
			if (groupNodeLayouts != null)
			{
				graph.RemoveDataProvider(RecursiveGroupLayout.GroupNodeLayoutDpKey);
			}
			var affectedNodes = graph.GetDataProvider(LayoutKeys.AffectedNodesDpKey);
			if (affectedNodes != null)
			{
				graph.RemoveDataProvider(LayoutKeys.AffectedNodesDpKey);
			}

			// The group layout is built with a null core algorithm and sketch disabled, together
			// with the insets calculator set up above.
			var groupLayout = new RecursiveGroupLayout((ILayoutAlgorithm)null, calculator);
			groupLayout.SetConsiderSketch(false);
			groupLayout.ApplyLayout(graph);

			if (groupNodeLayouts != null)
			{
				graph.AddDataProvider(RecursiveGroupLayout.GroupNodeLayoutDpKey, groupNodeLayouts);
			}
			if (affectedNodes != null)
			{
				graph.AddDataProvider(LayoutKeys.AffectedNodesDpKey, affectedNodes);
			}
		}

		/// <summary>
		/// Writes the line index of each node to the registered data acceptors.
		/// </summary>
		private void PublishLineIndices()
		{
			var horizontalAcceptor = graph.GetDataProvider(AlignmentKeys.HorizontalLineIndexDpKey) as IDataAcceptor;
			var verticalAcceptor = graph.GetDataProvider(AlignmentKeys.VerticalLineIndexDpKey) as IDataAcceptor;
			if (horizontalAcceptor == null && verticalAcceptor == null)
			{
				return;
			}
			var cursor = graph.GetNodeCursor();
			while (cursor.Ok())
			{
				var node = cursor.Node;
				if (horizontalAcceptor != null)
				{
					horizontalAcceptor.SetInt(node, horizontalLineIndices[node.GetIndex()]);
				}
				if (verticalAcceptor != null)
				{
					verticalAcceptor.SetInt(node, verticalLineIndices[node.GetIndex()]);
				}
				cursor.Next();
			}
		}

		/// <summary>
		/// Stores the index of the line each node belongs to.
		/// </summary>
		protected virtual void StoreLineIndices(ObjectList lines, bool horizontal)
		{
			// The stored index is the line's position in the list; for a node that appears on
			// several lines the last of them wins.
			for (var i = 0; i < lines.Size(); i++)
			{
				var line = (SnapLineBuilder.Line)lines.Get(i);
				for (var j = 0; j < line.Elements.Size(); j++)
				{
					var element = (SnapLineBuilder.Element)line.Elements.Get(j);
					// Only node elements carry an index; elements owned by other items, such as
					// grid boundaries, are skipped.
					var item = element.Owner as NodeItem;
					if (item == null)
					{
						continue;
					}
					if (horizontal)
					{
						horizontalLineIndices[item.GetNode().GetIndex()] = i;
					}
					else
					{
						verticalLineIndices[item.GetNode().GetIndex()] = i;
					}
				}
			}
		}

		/// <summary>
		/// Restores the graph and releases the state of the last run.
		/// </summary>
		protected virtual void Cleanup(LayoutGraph graph)
		{
			// Self-loops are hidden while paths are reset so the reset does not reach them, then
			// shown again.
			var hider = new LayoutGraphHider(graph);
			var cursor = graph.GetEdgeCursor();
			while (cursor.Ok())
			{
				Edge edge = cursor.Edge;
				if (edge.IsSelfLoop())
				{
					hider.Hide(edge);
				}
				cursor.Next();
			}
			if (!keepEdgePaths)
			{
				LayoutGraphUtilities.ResetPaths(graph, true);
			}
			hider.UnhideAll();
			if (cellProviderReplaced)
			{
				// Puts the caller's original cell provider back in place of the wrapper registered
				// by Initialize.
				graph.AddDataProvider(PartitionGrid.PartitionCellIdDpKey, cellIdProvider.OriginalProvider);
			}

			if (grouping != null)
			{
				grouping.Dispose();
				nodeShiftX = null;
				nodeShiftY = null;
				grouping = null;
			}

			columnBoundaries = null;
			rowBoundaries = null;
			partitionGrid = null;
			originalCellIds = null;
			nodeShiftX = null;
			nodeShiftY = null;
			horizontalLineIndices = null;
			verticalLineIndices = null;
			horizontalLineResult = null;
			verticalLineResult = null;
			graphInfo = null;
			cellIdProvider = null;
			cellProviderReplaced = false;
			nodeOffsets = null;
		}

		/// <summary>
		/// Stores the horizontal lines of the first result and the vertical lines of the second,
		/// each with only the elements of that direction.
		/// </summary>
		internal virtual void SetLineResults(SnapLineBuilder.Result horizontalResult, SnapLineBuilder.Result verticalResult)
		{
			horizontalLineResult = Split(horizontalResult, true);
			verticalLineResult = Split(verticalResult, false);
		}

		/// <summary>
		/// Copies the lines of one direction into a new result with an empty list for the other
		/// direction, then keeps only elements for which IsInDirection matches.
		/// </summary>
		private SnapLineBuilder.Result Split(SnapLineBuilder.Result result, bool horizontal)
		{
			SnapLineBuilder.Result split;
			if (horizontal)
			{
				split = new SnapLineBuilder.Result(result.HorizontalLines, new ObjectList(), new ObjectList());
			}
			else
			{
				split = new SnapLineBuilder.Result(new ObjectList(), result.VerticalLines, new ObjectList());
			}
			var elements = result.Elements;
			for (var i = 0; i < elements.Size(); i++)
			{
				var element = (SnapLineBuilder.Element)elements.Get(i);
				if (element.IsInDirection(horizontal))
				{
					split.Elements.Add(element);
				}
			}
			return split;
		}

		/// <summary>
		/// Writes the computed positions and sizes back to the rows and columns of the partition grid.
		/// </summary>
		protected virtual void UpdatePartitionGrid()
		{
			var rows = partitionGrid.GetRows();
			var columns = partitionGrid.GetColumns();
			if (rowBoundaries != null)
			{
				var rowCursor = rows.Cursor();
				while (rowCursor.Ok())
				{
					var row = (RowDescriptor)rowCursor.Current;
					var start = rowBoundaries[row.GetIndex()].Coordinate;
					var end = rowBoundaries[row.GetIndex() + 1].Coordinate;
					row.SetComputedPosition(start);
					row.SetComputedHeight(end - start);
					rowCursor.Next();
				}
			}
			if (columnBoundaries != null)
			{
				var columnCursor = columns.Cursor();
				while (columnCursor.Ok())
				{
					var column = (ColumnDescriptor)columnCursor.Current;
					var start = columnBoundaries[column.GetIndex()].Coordinate;
					var end = columnBoundaries[column.GetIndex() + 1].Coordinate;
					column.SetComputedPosition(start);
					column.SetComputedWidth(end - start);
					columnCursor.Next();
				}
			}
		}

		/// <summary>
		/// Creates the snap line elements for the given node items.
		/// </summary>
		protected virtual ObjectList CreateElements(ObjectList items)
		{
			var result = new ObjectList();
			for (var i = 0; i < items.Size(); i++)
			{
				var item = (NodeItem)items.Get(i);
				// The element box is the item's extended bounds around its center; for a point
				// item with left extent 35 and right extent 15 it runs from centerX - 35 with
				// width 50.
				var box = new YRectangle(item.CenterX - item.GetLeftExtent(), item.CenterY - item.GetTopExtent(), item.GetLeftExtent() + item.RightExtent, item.GetTopExtent() + item.GetBottomExtent());
				result.Add(new NodeElement(this, item, box, new YPoint(item.CenterX, item.CenterY), 0, 2, item.Index));
			}
			return result;
		}

		/// <summary>
		/// Creates the boundaries between the rows and columns of the partition grid.
		/// </summary>
		protected virtual ObjectList CreateGridBoundaries(int rowCount, int columnCount, sbyte axis)
		{
			var result = new ObjectList();
			if (axis == 0 || axis == 2)
			{
				rowBoundaries = new GridBoundary[rowCount + 1];
				for (var i = 0; i < rowBoundaries.Length; i++)
				{
					rowBoundaries[i] = new GridBoundary(0, i);
					result.Add(rowBoundaries[i]);
				}
			}
			if (axis == 1 || axis == 2)
			{
				columnBoundaries = new GridBoundary[columnCount + 1];
				for (var j = 0; j < columnBoundaries.Length; j++)
				{
					columnBoundaries[j] = new GridBoundary(1, j);
					result.Add(columnBoundaries[j]);
				}
			}
			return result;
		}

		internal virtual void AddInterleavingConstraints(PlacementSolver solver, ObjectList verticalLines, ObjectList horizontalLines, sbyte axis)
		{
			// Interleaving works on one line direction only, so axis 2 is rejected.
			if (axis == 2)
			{
				throw new InvalidOperationException("Can't interleave in both directions at once");
			}
			var horizontal = axis == 0;
			// Horizontal lines are separated along dimension 1, vertical lines along dimension 0,
			// matching AddLineSeparations.
			var dimension = (sbyte)(horizontal ? 1 : 0);
			var lines = horizontal ? horizontalLines : verticalLines;
			// Elements are sorted along each line before the per-element hook runs.
			SnapLineBuilder.SortElements(lines, horizontal);
			for (var i = 0; i < lines.Size(); i++)
			{
				var elements = ((SnapLineBuilder.Line)lines.Get(i)).Elements;
				for (var j = 0; j < elements.Size(); j++)
				{
					var element = (SnapLineBuilder.Element)elements.Get(j);
					var item = (ILayoutItem)element.Owner;
					AddInterleavingConstraint(solver, dimension, element, item);
				}
			}
		}

		/// <summary>
		/// Keeps the lines inside the rows and columns of the partition grid.
		/// </summary>
		protected virtual void AddPartitionGridConstraints(PlacementSolver solver, ObjectList verticalLines, ObjectList horizontalLines, sbyte axis, bool nearestOnly)
		{
			// Columns are constrained only if some vertical line has a cell; otherwise the column
			// boundaries are dropped so UpdatePartitionGrid leaves the columns alone.
			if (axis == 1 || axis == 2)
			{
				if (AddCellConstraints(columnBoundaries, verticalLines, solver, true, nearestOnly))
				{
					// Starts at 1 so each column lies between boundary index - 1 and boundary
					// index, at least the column's minimum width apart.
					var index = 1;
					var cursor = partitionGrid.GetColumns().Cursor();
					while (cursor.Ok())
					{
						var column = (ColumnDescriptor)cursor.Current;
						solver.AddSeparation(Wrap(columnBoundaries[index - 1]), Wrap(columnBoundaries[index]), 0, column.GetMinimumWidth());
						cursor.Next();
						index++;
					}
				}
				else
				{
					columnBoundaries = null;
				}
			}
			if (axis == 0 || axis == 2)
			{
				if (AddCellConstraints(rowBoundaries, horizontalLines, solver, false, nearestOnly))
				{
					var index = 1;
					var cursor = partitionGrid.GetRows().Cursor();
					while (cursor.Ok())
					{
						var row = (RowDescriptor)cursor.Current;
						solver.AddSeparation(Wrap(rowBoundaries[index - 1]), Wrap(rowBoundaries[index]), 1, row.GetMinimumHeight());
						cursor.Next();
						index++;
					}
				}
				else
				{
					rowBoundaries = null;
				}
			}
		}

		/// <summary>
		/// Boundary i and lines of column or row i share position i; after sorting, the order is
		/// boundary 0, lines of cell 0, boundary 1, lines of cell 1, and so on up to the last
		/// boundary.
		/// </summary>
		private ObjectList CreateSortedEntries(GridBoundary[] boundaries, ObjectList lines, bool horizontal, PartitionCellId[] cells)
		{
			var result = new ObjectList();
			for (var i = 0; i < boundaries.Length; i++)
			{
				var boundary = boundaries[i];
				result.Add(new Entry(boundary.Index, BoundaryEntry, boundary, null));
			}
			for (var k = 0; k < lines.Size(); k++)
			{
				var line = (SnapLineBuilder.Line)lines.Get(k);
				var cell = cells[k];
				// Horizontal mode, used with vertical lines and column boundaries, positions a
				// line by its column; otherwise by its row.
				var position = horizontal ? cell.Column.GetIndex() : cell.Row.GetIndex();
				result.Add(new Entry(position, LineEntry, line, cell));
			}
			result.Sort(new EntryComparer());
			return result;
		}

		/// <summary>
		/// Returns false if no line has a cell. For every boundary it walks backwards over the
		/// adjacent line entries, which lie in the cell before it, and forwards over those in the
		/// cell after it, stopping at the next boundary.
		/// </summary>
		private bool AddCellConstraints(GridBoundary[] boundaries, ObjectList lines, PlacementSolver solver, bool horizontal, bool nearestOnly)
		{
			var cells = GetLineCells(lines);
			if (cells == null)
			{
				return false;
			}
			var dimension = (sbyte)(!horizontal ? 1 : 0);
			var entries = CreateSortedEntries(boundaries, lines, horizontal, cells);
			for (var k = 0; k < entries.Size(); k++)
			{
				var entry = (Entry)entries.Get(k);
				if (entry.Kind != BoundaryEntry)
				{
					continue;
				}
				var boundary = (GridBoundary)entry.Item;
				for (var n = k - 1; n >= 0; n--)
				{
					var before = (Entry)entries.Get(n);
					if (before.Kind != LineEntry)
					{
						break;
					}
					// The line's last element has to stay before the boundary by the cell's
					// trailing inset, and below the first element of a following line must stay
					// after it by the leading inset.
					var lastItem = GetEndItem((SnapLineBuilder.Line)before.Item, true);
					var inset = GetTrailingInset(before.Cell, horizontal);
					solver.AddSeparation(Wrap(lastItem), Wrap(boundary), dimension, inset);
					// With nearestOnly only the line next to the boundary on each side is
					// constrained; otherwise every line in the adjacent cell is.
					if (nearestOnly)
					{
						break;
					}
				}
				for (var s = k + 1; s < entries.Size(); s++)
				{
					var after = (Entry)entries.Get(s);
					if (after.Kind != LineEntry)
					{
						break;
					}
					var firstItem = GetEndItem((SnapLineBuilder.Line)after.Item, false);
					var inset = GetLeadingInset(after.Cell, horizontal);
					solver.AddSeparation(Wrap(boundary), Wrap(firstItem), dimension, inset);
					if (nearestOnly)
					{
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Determines the partition cell of each line; lines without a cell take the one of their predecessor.
		/// </summary>
		/// <returns>The cells or <c>null</c> if no line belongs to a cell.</returns>
		internal virtual PartitionCellId[] GetLineCells(ObjectList lines)
		{
			var cells = new PartitionCellId[lines.Size()];
			PartitionCellId previous = null;
			PartitionCellId firstCell = null;
			for (var k = 0; k < lines.Size(); k++)
			{
				var line = (SnapLineBuilder.Line)lines.Get(k);
				var cell = GetCell(line);
				if (firstCell == null)
				{
					firstCell = cell;
				}
				if (cell == null)
				{
					cell = previous;
				}
				cells[k] = cell;
				previous = cell;
			}
			if (firstCell == null)
			{
				return null;
			}
			for (var n = 0; n < lines.Size(); n++)
			{
				if (cells[n] != null)
				{
					break;
				}
				cells[n] = firstCell;
			}
			return cells;
		}

		private double GetTrailingInset(PartitionCellId cell, bool horizontal)
		{
			if (horizontal)
			{
				return cell.Column.GetRightInset();
			}
			return cell.Row.GetBottomInset();
		}

		private double GetLeadingInset(PartitionCellId cell, bool horizontal)
		{
			if (horizontal)
			{
				return cell.Column.GetLeftInset();
			}
			return cell.Row.GetTopInset();
		}

		/// <summary>
		/// Returns the owner of the line's first or last element, which the grid constraints treat
		/// as its outermost item.
		/// </summary>
		private ILayoutItem GetEndItem(SnapLineBuilder.Line line, bool last)
		{
			var element = last ? line.Last : line.First;
			return (ILayoutItem)element.Owner;
		}

		/// <summary>
		/// Puts a single item into a list, because the solver's separation and alignment calls take
		/// lists of items.
		/// </summary>
		protected static ObjectList Wrap(ILayoutItem item)
		{
			var result = new ObjectList();
			result.Add(item);
			return result;
		}

		/// <summary>
		/// Keeps subsequent lines at least the minimum node distance apart.
		/// </summary>
		protected virtual void AddLineSeparations(PlacementSolver solver, ObjectList verticalLines, ObjectList horizontalLines)
		{
			// Irrelevant lines are skipped without resetting the previous line, so the relevant
			// lines on either side of them are still separated by minimumNodeDistance.
			ObjectList previousVertical = null;
			for (var j = 0; j < verticalLines.Size(); j++)
			{
				var line = (SnapLineBuilder.Line)verticalLines.Get(j);
				if (!IsRelevant(line))
				{
					continue;
				}
				// Each separation runs from the last element of the previous relevant line to the
				// first element of the current one.
				var first = new ObjectList();
				first.Add(line.First.Owner);
				if (previousVertical != null)
				{
					solver.AddSeparation(previousVertical, first, 0, minimumNodeDistance);
				}
				previousVertical = new ObjectList();
				previousVertical.Add(line.Last.Owner);
			}

			ObjectList previousHorizontal = null;
			for (var p = 0; p < horizontalLines.Size(); p++)
			{
				var line = (SnapLineBuilder.Line)horizontalLines.Get(p);
				if (!IsRelevant(line))
				{
					continue;
				}
				var first = new ObjectList();
				first.Add(line.First.Owner);
				if (previousHorizontal != null)
				{
					solver.AddSeparation(previousHorizontal, first, 1, minimumNodeDistance);
				}
				previousHorizontal = new ObjectList();
				previousHorizontal.Add(line.Last.Owner);
			}
		}

		internal virtual void AddLineGaps(PlacementSolver solver, ObjectList verticalLines, ObjectList horizontalLines)
		{
			AddLineGaps(solver, verticalLines, horizontalLines, null);
		}

		/// <summary>
		/// Keeps the order of subsequent lines using the given gaps or a small default gap.
		/// </summary>
		internal virtual void AddLineGaps(PlacementSolver solver, ObjectList verticalLines, ObjectList horizontalLines, LineGapProvider gaps)
		{
			// Unlike AddLineSeparations, a gap is added only between directly adjacent lines that
			// are both relevant, so an irrelevant line breaks the chain.
			for (var g = 1; g < horizontalLines.Size(); g++)
			{
				var previous = (SnapLineBuilder.Line)horizontalLines.Get(g - 1);
				var current = (SnapLineBuilder.Line)horizontalLines.Get(g);
				if (!IsRelevant(previous) || !IsRelevant(current))
				{
					continue;
				}
				var previousItem = (NodeItem)((SnapLineBuilder.Element)previous.Elements.Get(0)).Owner;
				var currentItem = (NodeItem)((SnapLineBuilder.Element)current.Elements.Get(0)).Owner;
				// Without a gap provider a gap of 0.01 is used; with one, gap g - 1 is the gap
				// that follows the line at position g - 1.
				var gap = 0.01;
				if (gaps != null)
				{
					gap = gaps.GetHorizontalLineGap(g - 1);
				}
				solver.AddSeparation(Wrap(previousItem), Wrap(currentItem), 1, gap, 3, true);
			}
			for (var o = 1; o < verticalLines.Size(); o++)
			{
				var previous = (SnapLineBuilder.Line)verticalLines.Get(o - 1);
				var current = (SnapLineBuilder.Line)verticalLines.Get(o);
				if (!IsRelevant(previous) || !IsRelevant(current))
				{
					continue;
				}
				var previousItem = (NodeItem)((SnapLineBuilder.Element)previous.Elements.Get(0)).Owner;
				var currentItem = (NodeItem)((SnapLineBuilder.Element)current.Elements.Get(0)).Owner;
				var gap = 0.01;
				if (gaps != null)
				{
					gap = gaps.GetVerticalLineGap(o - 1);
				}
				solver.AddSeparation(Wrap(previousItem), Wrap(currentItem), 0, gap, 3, true);
			}
		}

		/// <summary>
		/// Aligns the items of each relevant line.
		/// </summary>
		protected virtual void AddAlignments(PlacementSolver solver, ObjectList verticalLines, ObjectList horizontalLines)
		{
			for (var g = 0; g < verticalLines.Size(); g++)
			{
				var line = (SnapLineBuilder.Line)verticalLines.Get(g);
				if (!IsRelevant(line))
				{
					continue;
				}
				// Collects the owner of every element on the line and passes them to the solver as
				// one alignment group.
				var items = new ObjectList();
				for (var k = 0; k < line.Elements.Size(); k++)
				{
					var element = (SnapLineBuilder.Element)line.Elements.Get(k);
					items.Add(element.Owner);
				}
				solver.AddAlignment(items, 1);
			}
			for (var m = 0; m < horizontalLines.Size(); m++)
			{
				var line = (SnapLineBuilder.Line)horizontalLines.Get(m);
				if (!IsRelevant(line))
				{
					continue;
				}
				var items = new ObjectList();
				for (var p = 0; p < line.Elements.Size(); p++)
				{
					var element = (SnapLineBuilder.Element)line.Elements.Get(p);
					items.Add(element.Owner);
				}
				solver.AddAlignment(items, 0);
			}
		}

		internal virtual bool GetPreserveOrder()
		{
			return preserveOrder;
		}

		internal virtual void SetPreserveOrder(bool value)
		{
			preserveOrder = value;
		}

		internal virtual void SetConsiderNodeLabels(bool value)
		{
			considerNodeLabels = value;
		}

		internal virtual bool GetConsiderNodeLabels()
		{
			return considerNodeLabels;
		}

		internal virtual double GetMinimumNodeDistance()
		{
			return minimumNodeDistance;
		}

		internal virtual void SetMinimumNodeDistance(double value)
		{
			if (snapDistance < 0d)
			{
				throw new ArgumentException("The minimum node distance must be at least 0.");
			}
			minimumNodeDistance = value;
		}

		internal virtual sbyte GetAlignmentAxis()
		{
			return alignmentAxis;
		}

		internal virtual void SetAlignmentAxis(sbyte value)
		{
			// Accepts only the three values 0, 1 and 2 used by BuildLines and
			// CreateGridBoundaries.
			if (value >= 0 && value <= 2)
			{
				alignmentAxis = value;
				return;
			}
			throw new ArgumentException("Invalid alignment axis: " + value.ToString());
		}

		internal virtual double GetSnapDistance()
		{
			return snapDistance;
		}

		internal virtual void SetSnapDistance(double value)
		{
			if (value < 0d)
			{
				throw new ArgumentException("The snap distance must be at least 0.");
			}
			snapDistance = value;
		}

		protected virtual YPoint GetNodeOffset(Node node)
		{
			// Only valid after InitializeNodeOffsets; a node that was not in the graph at that
			// time has no entry.
			return (YPoint)nodeOffsets.Get(node);
		}

		/// <summary>
		/// Creates the placement item of a node; normal nodes are represented by their alignment point.
		/// </summary>
		internal virtual NodeItem CreateNodeItem(LayoutGraph graph, Node node, int index)
		{
			// The extents reach from the node center to its extended bounds, which include labels
			// when considerNodeLabels is set.
			var box = graph.GetBoundingBox(node);
			var insets = GetNodeInsets(graph, node, considerNodeLabels);
			var center = graph.GetCenter(node);
			var rightExtent = box.Width / 2d + insets.Right;
			var bottomExtent = box.Height / 2d + insets.Bottom;
			var leftExtent = box.Width / 2d + insets.Left;
			var topExtent = box.Height / 2d + insets.Top;
			var offset = GetNodeOffset(node);
			// Groups with children keep their full box and no shift, because their offset is
			// always zero.
			if (grouping != null && grouping.HasChildren(node))
			{
				return new NodeItem(this, graph, node, index, box, insets, center, offset);
			}
			// Any other node becomes a zero-size point at its alignment point, with insets
			// reaching to the extended bounds: for width 40, side insets 5 and offset X 10, the
			// point sits 10 right of center with left inset 35 and right inset 15.
			var right = rightExtent - offset.X;
			var left = leftExtent + offset.X;
			var bottom = bottomExtent - offset.Y;
			var shiftedInsets = new Insets(topExtent + offset.Y, left, bottom, right);
			var point = new YPoint(center.X + offset.X, center.Y + offset.Y);
			var pointBox = new YRectangle(point.X, point.Y, 0d, 0d);
			return new NodeItem(this, graph, node, index, pointBox, shiftedInsets, point, offset);
		}

		/// <summary>
		/// Determines the space between the node and its extended bounds on each side.
		/// </summary>
		protected static Insets GetNodeInsets(LayoutGraph graph, Node node, bool considerLabels)
		{
			// Each inset is the gap between the node box and its extended bounds: center (100,
			// 100), size 40x20 and bounds (70, 85, 60, 30) give top 5, left 10, bottom 5 and right
			// 10.
			var center = graph.GetCenter(node);
			var size = graph.GetSize(node);
			var bounds = NodeLayoutItem.GetExtendedBounds(graph, node, considerLabels);
			var x = bounds.X;
			var y = bounds.Y;
			var height = bounds.Height;
			var width = bounds.Width;
			return new Insets(center.Y - size.Height / 2d - y, center.X - size.Width / 2d - x, y + height - (center.Y + size.Height / 2d), x + width - (center.X + size.Width / 2d));
		}

		private sealed class NodeElement : SnapLineBuilder.Element
		{
			private readonly NodeItem item;
			private readonly AlignmentStageBase stage;

			public NodeElement(AlignmentStageBase stage, NodeItem item, YRectangle bounds, YPoint center, sbyte kind, sbyte direction, int index) : base(bounds, center, kind, direction, index)
			{
				this.stage = stage;
				this.item = item;
			}

			public override object Owner
			{
				get { return item; }
			}

			public override int[] CellIndices
			{
				// Reads the original provider, not the wrapper, so cells inferred for groups are
				// not seen here; a node without a cell gives {-1, -1}.
				get
				{
					var node = ((NodeItem)Owner).GetNode();
					if (stage.originalCellIds == null || stage.originalCellIds.Get(node) == null)
					{
						return new int[] { -1, -1 };
					}
					var cell = (PartitionCellId)stage.originalCellIds.Get(node);
					return new int[] { cell.Row.GetIndex(), cell.Column.GetIndex() };
				}
			}
		}

		/// <summary>
		/// One sortable entry of CreateSortedEntries: a grid boundary, or a line with its cell.
		/// </summary>
		private class Entry
		{
			internal int Position;
			internal sbyte Kind;
			internal object Item;
			internal PartitionCellId Cell;

			public Entry(int position, sbyte kind, object item, PartitionCellId cell)
			{
				Position = position;
				Kind = kind;
				Item = item;
				Cell = cell;
			}
		}

		private sealed class EntryComparer : IComparer<object>
		{
			public EntryComparer()
			{
			}

			/// <summary>
			/// Orders by position; at the same position a boundary comes first, and two lines keep
			/// the relative order of their Order values.
			/// </summary>
			public int Compare(object x, object y)
			{
				var first = (Entry)x;
				var second = (Entry)y;
				if (first.Position == second.Position)
				{
					if (first.Kind == BoundaryEntry)
					{
						return -1;
					}
					if (second.Kind == BoundaryEntry)
					{
						return 1;
					}
					var firstLine = (SnapLineBuilder.Line)first.Item;
					var secondLine = (SnapLineBuilder.Line)second.Item;
					return Comparers.Compare(firstLine.Order, secondLine.Order);
				}
				return Comparers.Compare(first.Position, second.Position);
			}
		}

		/// <summary>
		/// Provides partition cell ids that are overridden locally and otherwise taken from the original provider.
		/// </summary>
		internal class CellIdProvider : DataProviderAdapter
		{
			internal IDataProvider OriginalProvider;
			internal INodeMap Overrides;

			internal CellIdProvider(IDataProvider originalProvider)
			{
				OriginalProvider = originalProvider;
				Overrides = Maps.CreateHashedNodeMap();
			}

			public virtual void Set(Node node, object cell)
			{
				Overrides.Set(node, cell);
			}

			public virtual void Remove(Node node)
			{
				Overrides.Set(node, null);
			}

			public override object Get(object key)
			{
				var node = (Node)key;
				var cell = Overrides.Get(node);
				if (cell == null)
				{
					cell = OriginalProvider.Get(node);
				}
				return cell;
			}
		}

		/// <summary>
		/// A boundary between two rows or two columns of the partition grid.
		/// </summary>
		internal class GridBoundary : LayoutItemBase
		{
			internal double Coordinate;
			internal readonly sbyte Orientation;
			internal readonly int Index;

			internal GridBoundary(sbyte orientation, int index) : base(null)
			{
				Orientation = orientation;
				Index = index;
			}

			public override bool IsFixed
			{
				get { return true; }
			}

			public override double GetWeight()
			{
				return 0d;
			}

			public override YRectangle GetBounds()
			{
				return new YRectangle(0d, 0d, 0d, 0d);
			}

			/// <summary>
			/// Orientation 0, used for row boundaries, takes the Y coordinate; column boundaries
			/// take X.
			/// </summary>
			public override void SetBounds(YRectangle bounds)
			{
				if (Orientation == 0)
				{
					Coordinate = bounds.Y;
					return;
				}
				Coordinate = bounds.X;
			}
		}

		/// <summary>
		/// The placement item of a node.
		/// </summary>
		internal class NodeItem : NodeLayoutItem
		{
			private YRectangle bounds;
			private YPoint center;
			private YPoint offset;
			private readonly AlignmentStageBase stage;
			private int index = -1;

			internal NodeItem(AlignmentStageBase stage, LayoutGraph graph, Node node, int index, YRectangle bounds, Insets insets, YPoint center, YPoint offset) : base(graph, node, true)
			{
				this.stage = stage;
				this.index = index;
				this.insets = insets;
				this.bounds = bounds;
				this.center = center;
				this.offset = offset;
			}

			protected internal virtual int Index
			{
				get { return index; }
			}

			public override bool CanMoveX
			{
				get { return true; }
			}

			public override bool CanMoveY
			{
				get { return true; }
			}

			public override bool CanResize
			{
				get { return false; }
			}

			public override YRectangle GetBounds()
			{
				return bounds;
			}

			public override Insets GetInsets()
			{
				return insets;
			}

			public virtual YRectangle ExtendedBounds
			{
				get
				{
					var x = center.X - GetLeftExtent();
					var y = center.Y - GetTopExtent();
					var width = GetLeftExtent() + RightExtent;
					var height = GetTopExtent() + GetBottomExtent();
					return new YRectangle(x, y, width, height);
				}
			}

			/// <summary>
			/// Subtracting the offset turns the solved alignment point back into a node center: a
			/// point at (110, 50) with offset (10, 0) puts the center at (100, 50).
			/// </summary>
			public override void SetBounds(YRectangle newBounds)
			{
				var centerX = newBounds.X + newBounds.Width / 2d;
				var centerY = newBounds.Y + newBounds.Height / 2d;
				var oldX = graph.GetCenterX(node);
				var oldY = graph.GetCenterY(node);
				var x = centerX - offset.X;
				var y = centerY - offset.Y;
				// With groups the move is added to nodeShiftX and nodeShiftY, and a group with
				// children also takes the solved size.
				if (stage.grouping != null)
				{
					stage.nodeShiftX[node.GetIndex()] += x - oldX;
					stage.nodeShiftY[node.GetIndex()] += y - oldY;
					if (stage.grouping.HasChildren(node))
					{
						graph.SetSize(GetNode(), newBounds.Width, newBounds.Height);
					}
				}
				graph.SetCenter(GetNode(), x, y);
				bounds = newBounds;
				center = new YPoint(centerX, centerY);
			}

			public virtual double CenterX
			{
				get { return center.X; }
			}

			public virtual double CenterY
			{
				get { return center.Y; }
			}

			public virtual double RightExtent
			{
				// For a point item the width is 0, so the extent is just the inset.
				get { return bounds.Width / 2d + insets.Right; }
			}

			internal virtual double GetLeftExtent()
			{
				return bounds.Width / 2d + insets.Left;
			}

			internal virtual double GetBottomExtent()
			{
				return bounds.Height / 2d + insets.Bottom;
			}

			internal virtual double GetTopExtent()
			{
				return bounds.Height / 2d + insets.Top;
			}
		}
	}
}
