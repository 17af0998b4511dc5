using System;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Source of events about partition cells.
	/// </summary>
	public interface IRoutingEventSource
	{
		/// <summary>
		/// Listeners receive cell creation, split and finalization through
		/// CellEvents.ICellListener.
		/// </summary>
		void AddListener(CellEvents.ICellListener listener);

		void RemoveListener(CellEvents.ICellListener listener);
	}

	/// <summary>
	/// Index that relates obstacles to partition cells.
	/// </summary>
	public interface IObstacleIndex : IObstacleQuery
	{
		/// <summary>
		/// Populate must come before the cell and obstacle queries, and Clear discards what it
		/// built.
		/// </summary>
		void Populate(IList obstacles, RectangleD bounds);

		IList GetCellObstacles(PartitionCell cell);

		IList GetObstacleCells(ObstacleItem obstacle);

		void Clear();
	}

	/// <summary>
	/// Visits the cells entered during a path search.
	/// </summary>
	public interface IEntranceVisitor
	{
		/// <summary>
		/// commonInterval is the interval shared by the current entrance and the entered cell.
		/// allEnterIntervals holds every interval through which the cell may be entered.
		/// </summary>
		void Visit(SearchEntrance currentEntrance, PartitionCell enteredCell, CellInterval commonInterval, IList allEnterIntervals, EdgeRoutingContext context);
	}

	/// <summary>
	/// Kinds of bounds.
	/// </summary>
	public enum BoundKind : sbyte
	{
		/// <summary>
		/// The sign gives the side: -1 for minimum, +1 for maximum and 0 for either. Code may
		/// multiply by it or compare signs.
		/// </summary>
		Min = -1,
		Max = 1,
		Any = 0
	}

	/// <summary>
	/// A router that is notified about partition cells.
	/// </summary>
	public interface IPolylineRouter : CellEvents.ICellListener
	{
		/// <summary>
		/// Configure must run before cell events arrive, and Finish runs after the last one.
		/// </summary>
		void Configure(PolylineRoutingContext configuration, GraphPartition graphPartition);

		void Finish();
	}

	/// <summary>
	/// Events about partition cells.
	/// </summary>
	public static class CellEvents
	{
		/// <summary>
		/// Listens to the creation, splitting and finalization of partition cells.
		/// </summary>
		public interface ICellListener
		{
			void OnCellCreated(PartitionCell createdCell);

			/// <summary>
			/// subCells replaces cell. The split cell itself is not finalized through this call.
			/// </summary>
			void OnCellSplit(PartitionCell cell, IList subCells);

			void OnCellFinalized(PartitionCell finalizedCell);
		}
	}

	/// <summary>
	/// Queries obstacles and intervals of a partition.
	/// </summary>
	public interface IObstacleQuery
	{
		IList GetCellIntervals(PartitionCell cell);

		IList GetObstaclesInRect(RectangleD rect);

		RectangleD Bounds
		{
			get;
		}
	}

	/// <summary>
	/// Kinds of bends.
	/// </summary>
	public enum BendKind : sbyte
	{
		Straight = 0,
		StraightBending = 1,
		Bending = 2,
		UTurn = 3,
		End = 4
	}
}
