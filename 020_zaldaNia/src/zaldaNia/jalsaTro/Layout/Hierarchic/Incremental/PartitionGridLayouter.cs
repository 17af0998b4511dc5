/*
 * Lays out a graph whose nodes are assigned to cells of a partition grid. It hands the work to a
 * core layouter that only knows swimlanes, then writes the resulting geometry back onto the grid.
 * DoLayout first builds a transformed copy of the grid that matches the lane orientation and
 * cross-flow setting, and swaps it in under the grid and cell data keys. It then hides nodes whose
 * cells span several rows or columns, turns each column holding an ordinary node into a lane
 * descriptor, and runs the core layouter. Afterwards it derives column positions from the lane
 * results, sizes the spanning nodes over their cells, copies geometry back to the original rows
 * and columns, and puts the saved cell and grid providers back.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Decorator around CoreLayouter. Its fields are shared by the helper methods of one DoLayout
	/// call and are overwritten by the next call.
	/// </summary>
	public class PartitionGridLayouter : AbstractCoreLayouter
	{
		/// <summary>
		/// Maps each transformed grid column that holds at least one non-spanning node to the lane
		/// descriptor created for it.
		/// </summary>
		private EdgeDataMap columnLanes;
		/// <summary>
		/// Swimlane descriptor provider found on the graph before createLaneDescriptors replaced
		/// it; applyLanePositions puts it back.
		/// </summary>
		private IDataMapReader originalLaneProvider;
		/// <summary>
		/// Maps each lane descriptor to the run of content-free columns directly before its column;
		/// these are packed at minimum width at the lane's left edge.
		/// </summary>
		private EdgeDataMap laneColumns;
		/// <summary>
		/// Trailing columns after the last lane column that hold no non-spanning node, or null if
		/// there are none; they are carved out of the right end of the last lane.
		/// </summary>
		private PointPath fixedColumns;
		/// <summary>
		/// Rightmost transformed column that received a lane.
		/// </summary>
		private GridColumn lastLaneColumn;
		/// <summary>
		/// Original grid provider, saved at the start of DoLayout and restored at its end;
		/// assignFixedSwimlanePositions reads it to reach the original rows and columns.
		/// </summary>
		private IDataMapReader originalGridProvider;
		/// <summary>
		/// Original cell provider, saved and restored like the grid provider; GroupDataProvider
		/// also reads it when asked for a node's cell.
		/// </summary>
		private IDataMapReader nodeCells;
		/// <summary>
		/// Lane orientation taken from the grid; the switch statements handle values 0 to 3, and
		/// the value decides how original rows and columns map onto the transformed grid and back.
		/// </summary>
		private sbyte hMode;
		/// <summary>
		/// When set, the axis mirrored for the lanes flips, and the reverse mapping uses the
		/// opposite edge of each counterpart.
		/// </summary>
		private bool crossFlow;
		/// <summary>
		/// Maps each original row to its transformed counterpart, which is a LayerRow for
		/// orientations 0 and 2 and a GridColumn for 1 and 3.
		/// </summary>
		private EdgeDataMap rowInfo;
		/// <summary>
		/// Maps each original column to its counterpart, which is a GridColumn for orientations 0
		/// and 2 and a LayerRow for 1 and 3.
		/// </summary>
		private EdgeDataMap columnInfos;

		/// <summary>
		/// Data key under which per-node lanes are handed to the core layouter.
		/// </summary>
		private static readonly Object SWIMLANE_INFO_KEY = CriticalEdgeKeys.SwimlaneDescriptorDpKey;

		/// <inheritdoc/>
		public override bool AcceptsGraph(LayoutGraph graph)
		{
			// Accepts any graph when no core layouter is set; otherwise the core decides.
			ILayouter coreLayouter = CoreLayouter;
			return coreLayouter == null || coreLayouter.AcceptsGraph(graph);
		}

		public override void DoLayout(LayoutGraph graph)
		{
			GroupPartitioner originalFilter = GroupPartitioner.FilterFrom(graph);

			//is intended to disable decorator behaviour at all
			if (originalFilter == null)
			{
				// Without a grid the core lays out the graph unchanged and no provider is touched.
				CoreLayouter.ApplyLayout(graph);
				return;
			}
			// Both providers are saved before generateActualRowColumns overwrites their keys.
			originalGridProvider = graph.GetDataProvider(GroupPartitioner.PartitionGridDpKey);
			nodeCells = graph.GetDataProvider(GroupPartitioner.PartitionCellDpKey);

			// Reordering and the default cell only apply when the graph has nodes.
			if (!graph.Empty)
			{
				// Reordering runs on the original grid, before the transformed grid is built from
				// it.
				if (originalFilter.OptimizeColumnOrder)
				{
					originalFilter.CalculateOptimalColumnOrder(graph);
				}
				if (originalFilter.OptimizeRowOrder)
				{
					originalFilter.CalculateOptimalRowOrder(graph);
				}
				// When no node sits in an ordinary cell, every non-group node without a cell is
				// put into cell (0,0), so the core still has one lane to work with.
				if (hasNoPlainCell(graph))
				{
					PartitionCell fakeCell = originalFilter.CreateCell(0, 0);
					IDataMapReader oldProvider = graph.GetDataProvider(GroupingKeys.GroupDpKey);
					IDataMapReader newProvider = new GroupDataProvider(this, oldProvider, fakeCell);
					// Only the key is replaced; nodeCells still holds the original provider, which
					// DoLayout restores at the end.
					graph.SetDataProvider(GroupPartitioner.PartitionCellDpKey, newProvider);
				}
			}

			// From here on, the graph's grid and cell keys point to the transformed grid, and
			// filter refers to it.
			GroupPartitioner filter = generateActualRowColumns(graph, originalFilter);
			// Read after generateActualRowColumns but before collectSpanningNodes overwrites this
			// key, so it holds the caller's parent id provider.
			IDataMapReader parentNodeIds = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			NodeSequence spanningNodes = collectSpanningNodes(graph);
			GraphHider hider = new GraphHider(graph);
			// Spanning nodes stay hidden during the core layout; afterwards they are placed over
			// the rows and columns they cover.
			hider.Hide(spanningNodes);
			// If only spanning nodes exist, the core layouter is skipped and rows and columns just
			// get their minimum sizes.
			if (graph.NodeCount > 0)
			{
				// Lanes must exist before the core runs, and applyLanePositions needs the lanes'
				// computed positions, so these three calls must keep this order.
				createLaneDescriptors(filter, graph);
				CoreLayouter.ApplyLayout(graph);
				applyLanePositions(graph);
			}
			else
			{
				doTrivioalLayout(filter);
			}
			// Spanning nodes must be visible again before they are sized and their edges reset.
			hider.UnhideAll();

			// This is the transformed cell map set by generateActualRowColumns, so the cell pairs
			// refer to transformed rows and columns that now carry computed geometry.
			IDataMapReader cellProvider = graph.GetDataProvider(GroupPartitioner.PartitionCellDpKey);
			for (INodeCursor nc = spanningNodes.Nodes(); nc.IsValid; nc.Next())
			{
				Node node = nc.Node;
				PartitionCell cell = (PartitionCell)cellProvider.Get(node);
				// Bounding box over all covered cells: columns at 0 (width 50) and 50 (width 30)
				// with one row at 10 (height 40) give a node at (0, 10) sized 80 by 40.
				double leftBound = double.MaxValue;
				double topBound = double.MaxValue;
				double rightBound = double.MinValue;
				double bottomBound = double.MinValue;
				for (IIterator it = cell.Cells.Iterator(); it.HasNext; )
				{
					PartitionCell.CellPair pair = (PartitionCell.CellPair)it.Next();
					GridColumn column = pair.Column;
					leftBound = Math.Min(leftBound, column.ComputedPosition);
					rightBound = Math.Max(rightBound, column.ComputedPosition + column.ComputedWidth);
					LayerRow row = pair.Row;
					topBound = Math.Min(topBound, row.ComputedPosition);
					bottomBound = Math.Max(bottomBound, row.ComputedPosition + row.ComputedHeight);
				}
				graph.SetSize(node, rightBound - leftBound, bottomBound - topBound);
				graph.SetLocation(node, leftBound, topBound);
			}

			// Edges at spanning nodes were hidden during the core layout, so EdgePathHelper resets
			// their paths here.
			for (INodeCursor nc = spanningNodes.Nodes(); nc.IsValid; nc.Next())
			{
				for (IEdgeCursor ec = nc.Node.GetEdgeCursor(); ec.IsValid; ec.Next())
				{
					EdgePathHelper.ResetPath(graph, ec.Edge);
				}
			}

			// Runs while columnInfos and rowInfo still hold the transformed counterparts; it reads
			// the original grid through originalGridProvider rather than the graph key.
			assignFixedSwimlanePositions(graph);
			// Puts back the caller's parent id provider; when there was none, the map set by
			// collectSpanningNodes stays under that key.
			if (parentNodeIds != null)
			{
				graph.SetDataProvider(GroupingKeys.ParentNodeIdDpKey, parentNodeIds);
			}
			// Sets the cell and grid keys back to the providers saved at the start, undoing
			// generateActualRowColumns and GroupDataProvider.
			graph.SetDataProvider(GroupPartitioner.PartitionCellDpKey, nodeCells);
			graph.SetDataProvider(GroupPartitioner.PartitionGridDpKey, originalGridProvider);
		}

		/// <exclude/>
		private bool hasNoPlainCell(LayoutGraph graph)
		{
			// Returns true when there is no cell provider or every cell found is null or spanning;
			// the first node with an ordinary cell ends the scan with false.
			IDataMapReader cellProvider = graph.GetDataProvider(GroupPartitioner.PartitionCellDpKey);
			if (cellProvider == null)
			{
				return true;
			}
			for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
			{
				PartitionCell cell = (PartitionCell)cellProvider.Get(nc.Node);
				if (cell != null && !cell.IsSpanning)
				{
					return false;
				}
			}
			return true;
		}

		/// <exclude/>
		private void assignFixedSwimlanePositions(LayoutGraph graph)
		{
			// Reverses the mapping of generateActualRowColumns: each original row and column takes
			// its position and size from its counterpart in columnInfos or rowInfo. Where the
			// counterpart's index was mirrored, the original takes the counterpart's far edge,
			// position plus extent, as its position.
			GroupPartitioner filter = (GroupPartitioner)originalGridProvider.Get(graph);
			switch (hMode)
			{
				// Same orientation: columns stay columns and rows stay rows.
				case 0:
				{
					for (ICursor it = filter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn desc = (GridColumn)it.Current;
						GridColumn trans = (GridColumn)columnInfos.Get(desc);
						if (!crossFlow)
						{
							// For a counterpart at 100 with width 40, the original column gets
							// 100, or 140 with cross flow.
							desc.ComputedPosition = trans.ComputedPosition;
						}
						else
						{
							desc.ComputedPosition = trans.ComputedPosition + trans.ComputedWidth;
						}
						desc.ComputedWidth = trans.ComputedWidth;
					}
					for (ICursor it = filter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow desc = (LayerRow)it.Current;
						LayerRow trans = (LayerRow)rowInfo.Get(desc);
						desc.ComputedPosition = trans.ComputedPosition;
						desc.ComputedHeight = trans.ComputedHeight;
					}
					break;
				}
				// Transposed: original columns came from rows, so their width is the row's height,
				// and original rows take a column's width as their height.
				case 1:
				{
					for (ICursor it = filter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn desc = (GridColumn)it.Current;
						LayerRow trans = (LayerRow)columnInfos.Get(desc);
						desc.ComputedPosition = trans.ComputedPosition;
						desc.ComputedWidth = trans.ComputedHeight;
					}
					for (ICursor it = filter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow desc = (LayerRow)it.Current;
						GridColumn trans = (GridColumn)rowInfo.Get(desc);
						if (!crossFlow)
						{
							desc.ComputedPosition = trans.ComputedPosition + trans.ComputedWidth;
						}
						else
						{
							desc.ComputedPosition = trans.ComputedPosition;
						}
						desc.ComputedHeight = trans.ComputedWidth;
					}
					break;
				}
				// Like case 1, but the columns were mirrored regardless of cross flow, so they
				// always take position plus height.
				case 3:
				{
					for (ICursor it = filter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn desc = (GridColumn)it.Current;
						LayerRow trans = (LayerRow)columnInfos.Get(desc);
						desc.ComputedPosition = trans.ComputedPosition + trans.ComputedHeight;
						desc.ComputedWidth = trans.ComputedHeight;
					}
					for (ICursor it = filter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow desc = (LayerRow)it.Current;
						GridColumn trans = (GridColumn)rowInfo.Get(desc);
						if (!crossFlow)
						{
							desc.ComputedPosition = trans.ComputedPosition;
						}
						else
						{
							desc.ComputedPosition = trans.ComputedPosition + trans.ComputedWidth;
						}
						desc.ComputedHeight = trans.ComputedWidth;
					}
					break;
				}
				// Same axes as case 0: rows always use position plus height, and columns use
				// position plus width when there is no cross flow.
				case 2:
				{
					for (ICursor it = filter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn desc = (GridColumn)it.Current;
						GridColumn trans = (GridColumn)columnInfos.Get(desc);
						if (!crossFlow)
						{
							desc.ComputedPosition = trans.ComputedPosition + trans.ComputedWidth;
						}
						else
						{
							desc.ComputedPosition = trans.ComputedPosition;
						}
						desc.ComputedWidth = trans.ComputedWidth;
					}
					for (ICursor it = filter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow desc = (LayerRow)it.Current;
						LayerRow trans = (LayerRow)rowInfo.Get(desc);
						desc.ComputedPosition = trans.ComputedPosition + trans.ComputedHeight;
						desc.ComputedHeight = trans.ComputedHeight;
					}
					break;
				}
			}
		}

		/// <exclude/>
		private void applyLanePositions(LayoutGraph graph)
		{
			// Reads the transformed grid, because the graph key still points to it at this point.
			GroupPartitioner filter = GroupPartitioner.FilterFrom(graph);
			if (filter == null)
			{
				return;
			}
			// Removes the lane map built by createLaneDescriptors and restores the caller's map,
			// if there was one.
			graph.RemoveDataProvider(SWIMLANE_INFO_KEY);
			if (originalLaneProvider != null)
			{
				graph.SetDataProvider(SWIMLANE_INFO_KEY, originalLaneProvider);
			}
			PointPath columns = filter.Columns;
			if (columns == null)
			{
				return;
			}
			// A lane computed at 100 with width 300, whose column has two empty columns before it
			// (minimum widths 20 and 30), places them at 100 and 120, and the column itself at 150
			// with width 250.
			for (IIterator it = columns.Iterator(); it.HasNext; )
			{
				GridColumn column = (GridColumn)it.Next();
				LaneDescriptor lane = (LaneDescriptor)columnLanes.Get(column);
				// Columns without nodes have no lane; they are placed either as preceding columns
				// of a later lane or as fixed columns below.
				if (lane == null)
				{
					continue;
				}
				double position = lane.ComputedLanePosition;
				double usedWidth = 0d;
				PointPath precedingColumns = (PointPath)laneColumns.Get(lane);
				if (precedingColumns != null)
				{
					for (ICursor cursor = precedingColumns.Cursor(); cursor.IsValid; cursor.Next())
					{
						GridColumn preceding = (GridColumn)cursor.Current;
						preceding.ComputedPosition = position;
						preceding.ComputedWidth = preceding.MinimumWidth;
						usedWidth += preceding.ComputedWidth;
						position += preceding.ComputedWidth;
					}
				}
				column.ComputedPosition = position;
				column.ComputedWidth = lane.ComputedLaneWidth - usedWidth;
			}
			// Trailing empty columns are cut from the right end of the last lane column at minimum
			// width each: a column ending at 400 with fixed widths 20 then 30 puts them at 350 and
			// 370, and the column then ends at 350.
			if (fixedColumns != null)
			{
				double end = lastLaneColumn.ComputedPosition + lastLaneColumn.ComputedWidth;
				// Reverses the list in place so the rightmost column is handled first; the extra
				// right inset added in createLaneDescriptors reserved this space.
				fixedColumns.Reverse();
				for (ICursor cursor = fixedColumns.Cursor(); cursor.IsValid; cursor.Next())
				{
					GridColumn fixedColumn = (GridColumn)cursor.Current;
					end -= fixedColumn.MinimumWidth;
					fixedColumn.ComputedPosition = end;
					fixedColumn.ComputedWidth = fixedColumn.MinimumWidth;
				}
				lastLaneColumn.ComputedWidth = end - lastLaneColumn.ComputedPosition;
			}
		}

		/// <exclude/>
		private void doTrivioalLayout(GroupPartitioner originalFilter)
		{
			// Stacks columns and rows from position 0 at their minimum sizes; widths 40 and 60
			// give positions 0 and 40.
			double pos = 0.0;
			for (int column = 0; column < originalFilter.Columns.Count; ++column)
			{
				GridColumn desc = originalFilter.Column(column);
				desc.ComputedPosition = pos;
				desc.ComputedWidth = desc.MinimumWidth;
				pos += desc.ComputedWidth;
			}
			pos = 0.0;
			for (int row = 0; row < originalFilter.Rows.Count; ++row)
			{
				LayerRow desc = originalFilter.Row(row);
				desc.ComputedPosition = pos;
				desc.ComputedHeight = desc.MinimumHeight;
				pos += desc.ComputedHeight;
			}
		}

		/// <exclude/>
		private NodeSequence collectSpanningNodes(LayoutGraph graph)
		{
			NodeSequence result = new NodeSequence();
			// Only grouped graphs with a cell map are scanned; otherwise the result is empty and
			// no node is hidden.
			if (GroupHierarchy.IsGrouped(graph))
			{
				IDataMapReader nodeId = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
				GroupHierarchy groupingSupport = new GroupHierarchy(graph);
				IDataMapReader partitionCellMap = graph.GetDataProvider(GroupPartitioner.PartitionCellDpKey);
				if (partitionCellMap != null)
				{
					INodeMap parentMap = Maps.CreateHashedNodeMap();
					for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
					{
						Node node = nc.Node;
						PartitionCell cell = (PartitionCell)partitionCellMap.Get(node);
						if (cell != null && cell.IsSpanning)
						{
							result.Add((object)node);
							continue;
						}
						// A node inside spanning groups gets its nearest ancestor with a
						// non-spanning cell as parent, because spanning nodes are hidden during
						// the core layout.
						Node p = groupingSupport.GetParent(node);
						PartitionCell parentCell = (PartitionCell)partitionCellMap.Get(p);
						while (parentCell != null && parentCell.IsSpanning)
						{
							p = groupingSupport.GetParent(p);
							parentCell = (PartitionCell)partitionCellMap.Get(p);
						}
						// The parent is identified by its node id when the id provider has one,
						// otherwise by the node itself.
						object parentId;
						if (nodeId != null && nodeId.Get(p) != null)
						{
							parentId = nodeId.Get(p);
						}
						else
						{
							parentId = p;
						}
						parentMap.Set(node, parentId);
					}
					graph.SetDataProvider(GroupingKeys.ParentNodeIdDpKey, parentMap);
				}
			}
			return result;
		}

		/// <exclude/>
		private void createLaneDescriptors(GroupPartitioner originalFilter, LayoutGraph graph)
		{
			// Each call starts with fresh maps, so lanes from an earlier layout do not carry over.
			columnLanes = new EdgeDataMap();
			laneColumns = new EdgeDataMap();
			LaneFactory laneMap = new LaneFactory();
			fixedColumns = null;
			// Set of transformed columns that hold at least one non-spanning node; only these get
			// lanes.
			NodeSet laneColumnSet = new NodeSet();
			laneColumnSet.Add(null);

			IDataMapReader sc = graph.GetDataProvider(GroupPartitioner.PartitionCellDpKey);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
			{
				PartitionCell cdh = (PartitionCell)sc.Get(nc.Node);
				if (cdh != null && !cdh.IsSpanning)
				{
					laneColumnSet.Add(cdh.Column);
				}
			}

			PointPath columns = originalFilter.Columns;
			if (columns == null || columns.Empty)
			{
				return;
			}
			// The walk below relies on the columns being in sorted order; the list is sorted in
			// place.
			Sorting.Sort((zaldaNia.jalsaTro.Util.IList)columns, (System.Collections.IComparer)null);
			for (IIterator it = columns.Iterator(); it.HasNext; )
			{
				PointPath precedingColumns = new PointPath();
				double laneUpperBound = 0d;
				GridColumn column = (GridColumn)it.Next();
				// Collects consecutive columns without content; their minimum widths add up in
				// laneUpperBound, and they are attached to the next lane column.
				while (!laneColumnSet.Contains(column))
				{
					laneUpperBound += column.MinimumWidth;
					precedingColumns.Add((object)column);
					if (!it.HasNext)
					{
						break;
					}
					column = (GridColumn)it.Next();
				}
				if (laneColumnSet.Contains(column))
				{
					// The lane grows by the empty columns before it: a column of minimum width 50
					// after one empty column of 10 gives a lane with minimum width 60 and 10 more
					// left inset.
					LaneDescriptor dcdw = laneMap.CreateLane(column);
					dcdw.LeftLaneInset = dcdw.LeftLaneInset + laneUpperBound;
					dcdw.MinimumLaneWidth = dcdw.MinimumLaneWidth + laneUpperBound;
					laneColumns.Put(dcdw, precedingColumns);
					columnLanes.Put(column, dcdw);
					lastLaneColumn = column;
				}
				else
				{
					// Columns left at the end with no lane column after them become fixedColumns,
					// and the last lane's right inset and minimum width grow by their total.
					fixedColumns = precedingColumns;
					LaneDescriptor lastDcdw = (LaneDescriptor)columnLanes.Get(lastLaneColumn);
					lastDcdw.RightLaneInset = lastDcdw.RightLaneInset + laneUpperBound;
					lastDcdw.MinimumLaneWidth = lastDcdw.MinimumLaneWidth + laneUpperBound;
				}
			}

			// Every node with an ordinary cell gets its column's lane; spanning nodes and nodes
			// without a cell get none.
			INodeMap swimlaneDescriptors = Maps.CreateHashedNodeMap();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
			{
				Node node = nc.Node;
				PartitionCell cdh = (PartitionCell)sc.Get(node);
				if (cdh != null && !cdh.IsSpanning)
				{
					LaneDescriptor lane = (LaneDescriptor)columnLanes.Get(cdh.Column);
					swimlaneDescriptors.Set(node, lane);
				}
			}
			// Saves the caller's lane provider before replacing it, so that applyLanePositions can
			// restore it.
			originalLaneProvider = graph.GetDataProvider(SWIMLANE_INFO_KEY);
			graph.SetDataProvider(SWIMLANE_INFO_KEY, swimlaneDescriptors);
		}

		/// <exclude/>
		private GroupPartitioner generateActualRowColumns(LayoutGraph graph, GroupPartitioner fixedElementFilter)
		{
			// Builds a new grid whose rows and columns copy the original ones, transposed and
			// mirrored as hMode and crossFlow require, and gives each node a cell in it. Minimum
			// sizes, insets, tightness and fixed index are copied; where an axis is mirrored,
			// leading and trailing insets trade places.
			hMode = fixedElementFilter.LaneOrientation(graph);
			crossFlow = fixedElementFilter.IsSwimlaneCrossFlow(graph);
			rowInfo = new EdgeDataMap();
			columnInfos = new EdgeDataMap();

			IDataMapReader sc = graph.GetDataProvider(GroupPartitioner.PartitionCellDpKey);
			GroupPartitioner result = null;
			INodeMap newCells = Maps.CreateHashedNodeMap();

			switch (hMode)
			{
				// Columns stay columns and rows stay rows; column indices are mirrored with cross
				// flow, so with 4 columns index 0 becomes 3.
				case 0:
				{
					int maxIndex = fixedElementFilter.Columns.Count - 1;
					result = new GroupPartitioner(fixedElementFilter.Rows.Count, fixedElementFilter.Columns.Count);
					for (ICursor it = fixedElementFilter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn origColumn = (GridColumn)it.Current;
						GridColumn wrappedColumn;
						if (!crossFlow)
						{
							wrappedColumn = result.Column(origColumn.Index);
							wrappedColumn.RightInset = origColumn.RightInset;
							wrappedColumn.LeftInset = origColumn.LeftInset;
						}
						else
						{
							wrappedColumn = result.Column(maxIndex - origColumn.Index);
							wrappedColumn.RightInset = origColumn.LeftInset;
							wrappedColumn.LeftInset = origColumn.RightInset;
						}
						wrappedColumn.IndexFixed = origColumn.IndexFixed;
						wrappedColumn.MinimumWidth = origColumn.MinimumWidth;
						wrappedColumn.Tightness = origColumn.Tightness;
						columnInfos.Put(origColumn, wrappedColumn);
					}
					for (ICursor it = fixedElementFilter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow origRow = (LayerRow)it.Current;
						LayerRow wrappedRow = result.Row(origRow.Index);
						wrappedRow.IndexFixed = origRow.IndexFixed;
						wrappedRow.MinimumHeight = origRow.MinimumHeight;
						wrappedRow.TopInset = origRow.TopInset;
						wrappedRow.BottomInset = origRow.BottomInset;
						wrappedRow.Tightness = origRow.Tightness;
						rowInfo.Put(origRow, wrappedRow);
					}
					for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
					{
						Node node = nc.Node;
						PartitionCell origCell = (PartitionCell)sc.Get(node);
						if (origCell == null)
						{
							continue;
						}
						// An ordinary cell maps to one transformed cell; a spanning cell is
						// rebuilt from the counterparts of every covered row and column pair.
						if (!origCell.IsSpanning)
						{
							LayerRow wrappedRow = (LayerRow)rowInfo.Get(origCell.Row);
							GridColumn wrappedColumn = (GridColumn)columnInfos.Get(origCell.Column);
							newCells.Set(node, result.CreateCell(wrappedRow, wrappedColumn));
						}
						else
						{
							PointPath columns = new PointPath();
							PointPath rows = new PointPath();
							for (IIterator cellIt = origCell.Cells.Iterator(); cellIt.HasNext; )
							{
								PartitionCell.CellPair pair = (PartitionCell.CellPair)cellIt.Next();
								LayerRow wrappedRow = (LayerRow)rowInfo.Get(pair.Row);
								rows.Add((object)wrappedRow);
								GridColumn wrappedColumn = (GridColumn)columnInfos.Get(pair.Column);
								columns.Add((object)wrappedColumn);
							}
							newCells.Set(node, result.CreateSpanningCell((zaldaNia.jalsaTro.Util.ICollection)rows, (zaldaNia.jalsaTro.Util.ICollection)columns));
						}
					}
					break;
				}
				// Columns become rows at the same index, and rows become columns, mirrored unless
				// there is cross flow; the new grid has one row per original column.
				case 1:
				{
					result = new GroupPartitioner(fixedElementFilter.Columns.Count, fixedElementFilter.Rows.Count);
					for (ICursor it = fixedElementFilter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn origColumn = (GridColumn)it.Current;
						LayerRow wrappedRow = result.Row(origColumn.Index);
						wrappedRow.IndexFixed = origColumn.IndexFixed;
						wrappedRow.MinimumHeight = origColumn.MinimumWidth;
						wrappedRow.TopInset = origColumn.LeftInset;
						wrappedRow.BottomInset = origColumn.RightInset;
						wrappedRow.Tightness = origColumn.Tightness;
						columnInfos.Put(origColumn, wrappedRow);
					}
					int maxIndex = fixedElementFilter.Rows.Count - 1;
					for (ICursor it = fixedElementFilter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow origRow = (LayerRow)it.Current;
						GridColumn wrappedColumn;
						if (!crossFlow)
						{
							wrappedColumn = result.Column(maxIndex - origRow.Index);
							wrappedColumn.RightInset = origRow.TopInset;
							wrappedColumn.LeftInset = origRow.BottomInset;
						}
						else
						{
							wrappedColumn = result.Column(origRow.Index);
							wrappedColumn.RightInset = origRow.BottomInset;
							wrappedColumn.LeftInset = origRow.TopInset;
						}
						wrappedColumn.IndexFixed = origRow.IndexFixed;
						wrappedColumn.MinimumWidth = origRow.MinimumHeight;
						wrappedColumn.Tightness = origRow.Tightness;
						rowInfo.Put(origRow, wrappedColumn);
					}
					for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
					{
						Node node = nc.Node;
						PartitionCell origCell = (PartitionCell)sc.Get(node);
						if (origCell == null)
						{
							continue;
						}
						if (!origCell.IsSpanning)
						{
							LayerRow wrappedRow = (LayerRow)columnInfos.Get(origCell.Column);
							GridColumn wrappedColumn = (GridColumn)rowInfo.Get(origCell.Row);
							newCells.Set(node, result.CreateCell(wrappedRow, wrappedColumn));
						}
						else
						{
							PointPath columns = new PointPath();
							PointPath rows = new PointPath();
							for (IIterator cellIt = origCell.Cells.Iterator(); cellIt.HasNext; )
							{
								PartitionCell.CellPair pair = (PartitionCell.CellPair)cellIt.Next();
								LayerRow wrappedRow = (LayerRow)columnInfos.Get(pair.Column);
								rows.Add((object)wrappedRow);
								GridColumn wrappedColumn = (GridColumn)rowInfo.Get(pair.Row);
								columns.Add((object)wrappedColumn);
							}
							newCells.Set(node, result.CreateSpanningCell((zaldaNia.jalsaTro.Util.ICollection)rows, (zaldaNia.jalsaTro.Util.ICollection)columns));
						}
					}
					break;
				}
				// Like case 1, but columns become rows at mirrored indices, and rows are mirrored
				// only with cross flow.
				case 3:
				{
					result = new GroupPartitioner(fixedElementFilter.Columns.Count, fixedElementFilter.Rows.Count);
					int maxColumnIndex = fixedElementFilter.Columns.Count - 1;
					for (ICursor it = fixedElementFilter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn origColumn = (GridColumn)it.Current;
						LayerRow wrappedRow = result.Row(maxColumnIndex - origColumn.Index);
						wrappedRow.IndexFixed = origColumn.IndexFixed;
						wrappedRow.MinimumHeight = origColumn.MinimumWidth;
						wrappedRow.TopInset = origColumn.RightInset;
						wrappedRow.BottomInset = origColumn.LeftInset;
						wrappedRow.Tightness = origColumn.Tightness;
						columnInfos.Put(origColumn, wrappedRow);
					}
					int maxRowIndex = fixedElementFilter.Rows.Count - 1;
					for (ICursor it = fixedElementFilter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow origRow = (LayerRow)it.Current;
						GridColumn wrappedColumn;
						if (!crossFlow)
						{
							wrappedColumn = result.Column(origRow.Index);
							wrappedColumn.RightInset = origRow.BottomInset;
							wrappedColumn.LeftInset = origRow.TopInset;
						}
						else
						{
							wrappedColumn = result.Column(maxRowIndex - origRow.Index);
							wrappedColumn.RightInset = origRow.TopInset;
							wrappedColumn.LeftInset = origRow.BottomInset;
						}
						wrappedColumn.IndexFixed = origRow.IndexFixed;
						wrappedColumn.MinimumWidth = origRow.MinimumHeight;
						wrappedColumn.Tightness = origRow.Tightness;
						rowInfo.Put(origRow, wrappedColumn);
					}
					for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
					{
						Node node = nc.Node;
						PartitionCell origCell = (PartitionCell)sc.Get(node);
						if (origCell == null)
						{
							continue;
						}
						if (!origCell.IsSpanning)
						{
							LayerRow wrappedRow = (LayerRow)columnInfos.Get(origCell.Column);
							GridColumn wrappedColumn = (GridColumn)rowInfo.Get(origCell.Row);
							newCells.Set(node, result.CreateCell(wrappedRow, wrappedColumn));
						}
						else
						{
							PointPath columns = new PointPath();
							PointPath rows = new PointPath();
							for (IIterator cellIt = origCell.Cells.Iterator(); cellIt.HasNext; )
							{
								PartitionCell.CellPair pair = (PartitionCell.CellPair)cellIt.Next();
								LayerRow wrappedRow = (LayerRow)columnInfos.Get(pair.Column);
								rows.Add((object)wrappedRow);
								GridColumn wrappedColumn = (GridColumn)rowInfo.Get(pair.Row);
								columns.Add((object)wrappedColumn);
							}
							newCells.Set(node, result.CreateSpanningCell((zaldaNia.jalsaTro.Util.ICollection)rows, (zaldaNia.jalsaTro.Util.ICollection)columns));
						}
					}
					break;
				}
				// Same axes as case 0, with rows always mirrored and columns mirrored unless there
				// is cross flow.
				case 2:
				{
					result = new GroupPartitioner(fixedElementFilter.Rows.Count, fixedElementFilter.Columns.Count);
					int maxColumnIndex = fixedElementFilter.Columns.Count - 1;
					for (ICursor it = fixedElementFilter.Columns.Cursor(); it.IsValid; it.Next())
					{
						GridColumn origColumn = (GridColumn)it.Current;
						GridColumn wrappedColumn;
						if (!crossFlow)
						{
							wrappedColumn = result.Column(maxColumnIndex - origColumn.Index);
							wrappedColumn.RightInset = origColumn.LeftInset;
							wrappedColumn.LeftInset = origColumn.RightInset;
						}
						else
						{
							wrappedColumn = result.Column(origColumn.Index);
							wrappedColumn.RightInset = origColumn.RightInset;
							wrappedColumn.LeftInset = origColumn.LeftInset;
						}
						wrappedColumn.IndexFixed = origColumn.IndexFixed;
						wrappedColumn.MinimumWidth = origColumn.MinimumWidth;
						wrappedColumn.Tightness = origColumn.Tightness;
						columnInfos.Put(origColumn, wrappedColumn);
					}
					int maxRowIndex = fixedElementFilter.Rows.Count - 1;
					for (ICursor it = fixedElementFilter.Rows.Cursor(); it.IsValid; it.Next())
					{
						LayerRow origRow = (LayerRow)it.Current;
						LayerRow wrappedRow = result.Row(maxRowIndex - origRow.Index);
						wrappedRow.IndexFixed = origRow.IndexFixed;
						wrappedRow.MinimumHeight = origRow.MinimumHeight;
						wrappedRow.TopInset = origRow.BottomInset;
						wrappedRow.BottomInset = origRow.TopInset;
						wrappedRow.Tightness = origRow.Tightness;
						rowInfo.Put(origRow, wrappedRow);
					}
					for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
					{
						Node node = nc.Node;
						PartitionCell origCell = (PartitionCell)sc.Get(node);
						if (origCell == null)
						{
							continue;
						}
						if (!origCell.IsSpanning)
						{
							LayerRow wrappedRow = (LayerRow)rowInfo.Get(origCell.Row);
							GridColumn wrappedColumn = (GridColumn)columnInfos.Get(origCell.Column);
							newCells.Set(node, result.CreateCell(wrappedRow, wrappedColumn));
						}
						else
						{
							PointPath columns = new PointPath();
							PointPath rows = new PointPath();
							for (IIterator cellIt = origCell.Cells.Iterator(); cellIt.HasNext; )
							{
								PartitionCell.CellPair pair = (PartitionCell.CellPair)cellIt.Next();
								LayerRow wrappedRow = (LayerRow)rowInfo.Get(pair.Row);
								rows.Add((object)wrappedRow);
								GridColumn wrappedColumn = (GridColumn)columnInfos.Get(pair.Column);
								columns.Add((object)wrappedColumn);
							}
							newCells.Set(node, result.CreateSpanningCell((zaldaNia.jalsaTro.Util.ICollection)rows, (zaldaNia.jalsaTro.Util.ICollection)columns));
						}
					}
					break;
				}
			}
			// From here, the graph's cell and grid keys expose the transformed grid to the core
			// layouter; DoLayout restores the saved providers at its end.
			graph.SetDataProvider(GroupPartitioner.PartitionCellDpKey, newCells);
			graph.SetDataProvider(GroupPartitioner.PartitionGridDpKey, DataProviders.CreateConstantDataProvider(result));
			return result;
		}

		/// <summary>
		/// Returns the original cell of a node if there is one, no cell for group nodes
		/// and a default cell for all other nodes.
		/// </summary>
		private sealed class GroupDataProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly IDataMapReader _oldProvider;
			private readonly PartitionCell _fakeCell;
			private readonly PartitionGridLayouter _enclosingInstance;

			/// <exclude/>
			public GroupDataProvider(PartitionGridLayouter enclosing, IDataMapReader oldProvider,
							PartitionCell fakeCell)
			{
				_enclosingInstance = enclosing;
				this._oldProvider = oldProvider;
				this._fakeCell = fakeCell;
			}

			/// <exclude/>
			public override Object Get(Object dataHolder)
			{
				// Reads nodeCells at call time; DoLayout sets that field before it installs this
				// provider.
				if (this._enclosingInstance.nodeCells != null && this._enclosingInstance.nodeCells.Get(dataHolder) != null)
				{
					return this._enclosingInstance.nodeCells.Get(dataHolder);
				}
				// _oldProvider is the group-node provider; a node it marks gets no cell.
				if (this._oldProvider != null && this._oldProvider.GetBool(dataHolder))
				{
					return null;
				}
				// Every other node shares the single cell (0,0) of the original grid.
				return this._fakeCell;
			}
		}

		/// <summary>
		/// Creates lane descriptors with consecutive ids in creation order and keeps them in a
		/// list.
		/// </summary>
		private sealed class LaneFactory
		{
			private readonly ObjectList lanes;
			private readonly zaldaNia.jalsaTro.Util.ICollection lanesView;

			internal LaneFactory()
			{
				lanes = new ObjectList();
				lanesView = CollectionUtil.Unmodifiable((zaldaNia.jalsaTro.Util.ICollection)lanes);
			}

			internal LaneDescriptor CreateLane(GridColumn column)
			{
				// The id is the count before adding, so the first lane gets 0 and the next 1.
				LaneDescriptor lane = new LaneDescriptor((IComparable)lanes.Count);
				lanes.Add(lane);
				// Each lane starts from its column's minimum width, insets and tightness;
				// createLaneDescriptors then widens it by the adjacent empty columns.
				lane.IndexFixed = true;
				lane.MinimumLaneWidth = column.MinimumWidth;
				lane.LeftLaneInset = column.LeftInset;
				lane.RightLaneInset = column.RightInset;
				lane.LaneTightness = column.Tightness;
				return lane;
			}

			/// <summary>
			/// Returns the read-only wrapper created once in the constructor.
			/// </summary>
			internal zaldaNia.jalsaTro.Util.ICollection GetLanes()
			{
				return lanesView;
			}
		}

		/// <summary>
		/// Creates a new instance of PartitionGridLayouter.
		/// </summary>
		public PartitionGridLayouter()
		{
		}
	}
}
