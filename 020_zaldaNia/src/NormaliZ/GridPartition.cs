using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Algorithms;

namespace NormaliZ
{
	/// <summary>
	/// Partition of a rectangular area into cells around obstacles.
	/// Cells are subdivided on demand; the position of each cut is chosen by minimizing a cost function.
	/// </summary>
	public class GridPartition : IObstaclePartition, ICellPartition, IDynamicDecomposition
	{
		private const double Epsilon = 1e-6;

		private static readonly IList<object> EmptyList = new List<object>(0).AsReadOnly();

		private Cell rootCell;
		private zaldaNia.Algorithms.Graph graph;
		private INodeMap cells;
		private IDictionary<object, object> finalCellsByObstacle;
		private IDictionary<object, object> openCellsByObstacle;
		private IList<object> partitionListeners;

		private double borderCost = 8;
		private double neighborCost = 2;
		private double nonNeighborCost = 2;

		/// <summary>
		/// Returns the number of nodes in the graph that holds all cells.
		/// </summary>
		internal virtual int GetNodeCount()
		{
			return graph.NodeCount;
		}

		/// <summary>
		/// The weight of the share of obstacles that are intersected by a cut.
		/// Must not be negative.
		/// </summary>
		public virtual double BorderCost
		{
			get { return borderCost; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Cost should be non-negative: " + value);
				}
				borderCost = value;
			}
		}

		/// <summary>
		/// The weight of the imbalance between the numbers of obstacles on both sides of a cut.
		/// Must not be negative.
		/// </summary>
		public virtual double NeighborCost
		{
			get { return neighborCost; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Cost should be non-negative: " + value);
				}
				neighborCost = value;
			}
		}

		/// <summary>
		/// The weight of the aspect ratios of the cells that result from a cut.
		/// Must not be negative.
		/// </summary>
		public virtual double NonNeighborCost
		{
			get { return nonNeighborCost; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Cost should be non-negative: " + value);
				}
				this.nonNeighborCost = value;
			}
		}

		/// <summary>
		/// Adds a <see cref="IPartitionListener" />.
		/// </summary>
		public virtual void AddPartitionListener(IPartitionListener l)
		{
			partitionListeners.Add(l);
		}

		/// <summary>
		/// Removes a <see cref="IPartitionListener" />.
		/// </summary>
		public virtual void RemovePartitionListener(IPartitionListener l)
		{
			partitionListeners.Remove(l);
		}

		/// <summary>
		/// Notifies all <see cref="IPartitionListener">listeners</see> that
		/// a cell has been subdivided.
		/// </summary>
		protected virtual void FirePartitionEvent(Cell cell, IList<object> children)
		{
			if (partitionListeners != null && !CollectionHelper.IsEmpty(partitionListeners))
			{
				foreach (IPartitionListener listener in partitionListeners)
				{
					listener.OnPartitioned(cell, children);
				}
			}
		}

		/// <summary>
		/// Notifies all <see cref="IPartitionListener">listeners</see> that
		/// a cell has become final.
		/// </summary>
		protected virtual void FireFinalizedEvent(Cell cell)
		{
			if (partitionListeners != null && !CollectionHelper.IsEmpty(partitionListeners))
			{
				foreach (IPartitionListener listener in partitionListeners)
				{
					listener.OnFinalized(cell);
				}
			}
		}

		/// <summary>
		/// Notifies all <see cref="IPartitionListener">listeners</see> that
		/// a final cell has become open again.
		/// </summary>
		protected virtual void FireUnfinalizedEvent(Cell cell)
		{
			if (partitionListeners != null && !CollectionHelper.IsEmpty(partitionListeners))
			{
				foreach (IPartitionListener listener in partitionListeners)
				{
					listener.OnUnfinalized(cell);
				}
			}
		}

		/// <summary>
		/// Notifies all <see cref="IPartitionListener">listeners</see> that
		/// a cell has been created.
		/// </summary>
		protected virtual void FireCreatedEvent(Cell cell)
		{
			if (partitionListeners != null && !CollectionHelper.IsEmpty(partitionListeners))
			{
				foreach (IPartitionListener listener in partitionListeners)
				{
					listener.OnCreated(cell);
				}
			}
		}

		/// <summary>
		/// Creates a new instance of GridPartition.
		/// </summary>
		public GridPartition()
		{
			this.partitionListeners = new List<object>();
		}

		/// <summary>
		/// Creates the initial partition of the given area, consisting of a single cell
		/// that holds all given obstacles.
		/// <see cref="Dispose()" /> removes all data.
		/// </summary>
		public virtual void Create(IList<object> obstacles, Rectangle2D area)
		{
			if (graph == null)
			{
				graph = new zaldaNia.Algorithms.Graph();
				finalCellsByObstacle = new Dictionary<object, object>();
				openCellsByObstacle = new Dictionary<object, object>();
			}

			cells = MapFactory.CreateNodeMap();
			Node node = graph.CreateNode();
			rootCell = new Cell(area, this);
			cells.Set(node, rootCell);
			List<object> os = new List<object>(obstacles.OrderBy(o => o, new HorizontalComparator()));
			List<object> os2 = new List<object>(obstacles.OrderBy(o => o, new VerticalComparator()));
			rootCell.Data = new CellData(rootCell, false, os, os2);
			rootCell.Data.Node = node;
			foreach (object obstacle in obstacles)
			{
				IndexedSet openCells = new IndexedSet();
				openCells.Add(rootCell);
				openCellsByObstacle[obstacle] = openCells;
			}
			FireCreatedEvent(rootCell);
		}

		/// <summary>
		/// Returns whether at least one of the given obstacles does not cover the given cell completely.
		/// </summary>
		private bool HasUncoveringObstacle(Cell cell, IList<object> obstacles)
		{
			for (int i = 0; i < obstacles.Count; i++)
			{
				if (!Covers((Obstacle) obstacles[i], cell))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns whether the given obstacle covers the given cell completely.
		/// </summary>
		private bool Covers(Obstacle obstacle, Cell cell)
		{
			Rectangle2D o = obstacle.Bounds;
			Rectangle2D c = cell.Bounds;
			return c.X > o.X - Epsilon
			       && c.X + c.Width < o.X + o.Width + Epsilon
			       && c.Y > o.Y - Epsilon
			       && c.Y + c.Height < o.Y + o.Height + Epsilon;
		}

		/// <summary>
		/// Removes the constructed partition.
		/// </summary>
		public virtual void Dispose()
		{
			if (rootCell != null)
			{
				foreach (Cell cell in GetLeafCells(false))
				{
					cell.Clear();
					cell.Data = null;
				}
				rootCell = null;
				graph.Clear();
				finalCellsByObstacle.Clear();
				openCellsByObstacle.Clear();
				cells = null;
			}
		}

		/// <summary>
		/// Subdivides an open cell into two children along the cut with the least cost.
		/// </summary>
		private void Subdivide(Cell cell)
		{
			CellData data = GetData(cell);
			if (data.Subdivided)
			{
				return;
			}

			List<object> horizontal = data.HorizontalObstacles;
			List<object> vertical = data.VerticalObstacles;
			Rectangle2D bounds = cell.Bounds;
			CandidateLine verticalCut = FindCut(horizontal, bounds, XAccessor);
			CandidateLine horizontalCut = FindCut(vertical, bounds, YAccessor);

			Cell first;
			Cell second;
			if (horizontalCut.Cost <= verticalCut.Cost)
			{
				double location = horizontalCut.Location;
				List<object> firstHorizontal = new List<object>(horizontal.Count);
				List<object> secondHorizontal = new List<object>(horizontal.Count);
				Split(horizontal, YAccessor, location, firstHorizontal, secondHorizontal);
				List<object> firstVertical = new List<object>(vertical.Count);
				List<object> secondVertical = new List<object>(vertical.Count);
				Split(vertical, YAccessor, location, firstVertical, secondVertical);
				Rectangle2D firstBounds = new Rectangle2D(cell.MinX, cell.MinY, cell.Width, location - cell.MinY);
				first = CreateChild(cell, firstHorizontal, firstVertical, firstBounds);
				Rectangle2D secondBounds = new Rectangle2D(cell.MinX, location, cell.Width, cell.MaxY - location);
				second = CreateChild(cell, secondHorizontal, secondVertical, secondBounds);
			}
			else
			{
				double location = verticalCut.Location;
				List<object> firstHorizontal = new List<object>(horizontal.Count);
				List<object> secondHorizontal = new List<object>(horizontal.Count);
				Split(horizontal, XAccessor, location, firstHorizontal, secondHorizontal);
				List<object> firstVertical = new List<object>(vertical.Count);
				List<object> secondVertical = new List<object>(vertical.Count);
				Split(vertical, XAccessor, location, firstVertical, secondVertical);
				Rectangle2D firstBounds = new Rectangle2D(cell.MinX, cell.MinY, location - cell.MinX, cell.Height);
				first = CreateChild(cell, firstHorizontal, firstVertical, firstBounds);
				Rectangle2D secondBounds = new Rectangle2D(location, cell.MinY, cell.MaxX - location, cell.Height);
				second = CreateChild(cell, secondHorizontal, secondVertical, secondBounds);
			}

			CellData firstData = GetData(first);
			CellData secondData = GetData(second);
			if (firstData.Final)
			{
				secondData.FinalNeighbors.Add(first);
			}
			else
			{
				secondData.OpenNeighbors.Add(first);
			}
			if (secondData.Final)
			{
				firstData.FinalNeighbors.Add(second);
			}
			else
			{
				firstData.OpenNeighbors.Add(second);
			}

			for (int i = 0; i < data.FinalNeighbors.Count; i++)
			{
				Cell neighbor = (Cell) data.FinalNeighbors[i];
				GetData(neighbor).OpenNeighbors.Remove(cell);
			}
			for (int i = 0; i < data.OpenNeighbors.Count; i++)
			{
				Cell neighbor = (Cell) data.OpenNeighbors[i];
				GetData(neighbor).OpenNeighbors.Remove(cell);
			}
			for (int i = 0; i < horizontal.Count; i++)
			{
				Obstacle obstacle = (Obstacle) horizontal[i];
				((IndexedSet) openCellsByObstacle[obstacle]).Remove(cell);
			}

			data.Clear();
			data.Subdivided = true;
			IList<object> children = new List<object>(2);
			children.Add(first);
			children.Add(second);
			FirePartitionEvent(cell, children);
			if (firstData.Final)
			{
				FireFinalizedEvent(first);
			}
			if (secondData.Final)
			{
				FireFinalizedEvent(second);
			}
		}

		/// <summary>
		/// Distributes the obstacles to the two sides of a cut at the given location.
		/// Obstacles crossing the cut are added to both sides.
		/// </summary>
		private void Split(IList<object> obstacles, ICoordinateAccessor accessor, double location, IList<object> before, IList<object> after)
		{
			for (int i = 0; i < obstacles.Count; i++)
			{
				Obstacle obstacle = (Obstacle) obstacles[i];
				Rectangle2D bounds = obstacle.Bounds;
				if (accessor.GetMin(bounds) < location - Epsilon)
				{
					before.Add(obstacle);
				}
				if (accessor.GetMax(bounds) > location + Epsilon)
				{
					after.Add(obstacle);
				}
			}
		}

		/// <summary>
		/// Computes the cut with the least cost for the given cell bounds.
		/// Candidate positions are the borders of the obstacles.
		/// </summary>
		/// <param name="obstacles">The obstacles of the cell, ordered by their minimum coordinate along the cut direction.</param>
		/// <param name="bounds">The bounds of the cell.</param>
		/// <param name="accessor">Provides the coordinates along and across the cut direction.</param>
		/// <returns>The location of the best cut and its cost.</returns>
		private CandidateLine FindCut(IList<object> obstacles, Rectangle2D bounds, ICoordinateAccessor accessor)
		{
			double min = accessor.GetMin(bounds);
			double max = accessor.GetMax(bounds);
			double otherMin = accessor.GetOtherMin(bounds);
			double otherMax = accessor.GetOtherMax(bounds);

			double bestLocation = 0;
			double bestCutCost = double.MaxValue;
			int before = 0;
			int cut = 0;
			int after = obstacles.Count;
			// Sorted end coordinates of the obstacles that the sweep line currently crosses.
			List<double> openEnds = new List<double>();

			for (int i = 0; i < obstacles.Count; i++)
			{
				Obstacle obstacle = (Obstacle) obstacles[i];
				double start = accessor.GetMin(obstacle.Bounds);

				while (openEnds.Count > 0 && openEnds[0] <= start + Epsilon)
				{
					double end = openEnds[0];
					openEnds.RemoveAt(0);
					before++;
					cut--;
					double endCost = ComputeCutCost(before, after, cut) + ComputeNeighborCost(end, min, max, otherMin, otherMax);
					if (endCost < bestCutCost)
					{
						bestCutCost = endCost;
						bestLocation = end;
					}
				}

				if (start > min + Epsilon)
				{
					double startCost = ComputeCutCost(before, after, cut) + ComputeNeighborCost(start, min, max, otherMin, otherMax);
					if (startCost < bestCutCost)
					{
						bestCutCost = startCost;
						bestLocation = start;
					}
				}

				cut++;
				after--;
				double obstacleEnd = accessor.GetMax(obstacle.Bounds);
				if (obstacleEnd + Epsilon < max)
				{
					int index = 0;
					while (index < openEnds.Count && openEnds[index] < obstacleEnd)
					{
						index++;
					}
					openEnds.Insert(index, obstacleEnd);
				}
			}

			while (openEnds.Count > 0)
			{
				double end = openEnds[0];
				openEnds.RemoveAt(0);
				before++;
				cut--;
				double endCost = ComputeCutCost(before, after, cut) + ComputeNeighborCost(end, min, max, otherMin, otherMax);
				if (endCost < bestCutCost)
				{
					bestCutCost = endCost;
					bestLocation = end;
				}
			}

			if (!(bestCutCost < double.MaxValue))
			{
				return new CandidateLine((max + min) / 2, double.MaxValue);
			}
			return new CandidateLine(bestLocation, bestCutCost);
		}

		/// <summary>
		/// Implements a cost function for the split of a cell.
		/// </summary>
		/// <param name="before">The number of obstacles completely before the cut.</param>
		/// <param name="after">The number of obstacles completely after the cut.</param>
		/// <param name="cut">The number of obstacles intersected by the cut.</param>
		/// <returns>The cost for the bisection.</returns>
		/// <remarks>
		/// Cuts that intersect few obstacles and leave a similar number of obstacles on both sides are cheap.
		/// </remarks>
		protected virtual double ComputeCutCost(int before, int after, int cut)
		{
			int allComponents = before + after + cut;
			return borderCost * ((double) cut / allComponents) + neighborCost * Math.Abs(before - after) / allComponents;
		}

		/// <summary>
		/// Evaluates the aspect ratios of the two cells that result from a cut at the given location.
		/// </summary>
		protected virtual double ComputeNeighborCost(double location, double min, double max, double otherMin, double otherMax)
		{
			double toMin = location - min;
			double toMax = max - location;
			double otherSize = otherMax - otherMin;
			double firstRatio = toMin > otherSize ? otherSize / toMin : toMin / otherSize;
			double secondRatio = toMax > otherSize ? otherSize / toMax : toMax / otherSize;
			double ratio = Math.Min(firstRatio, secondRatio);
			return (1 - ratio) * nonNeighborCost;
		}

		/// <summary>
		/// Creates a child cell of the given parent with the given obstacles and links it to the parent's neighbors.
		/// </summary>
		private Cell CreateChild(Cell parent, List<object> horizontal, List<object> vertical, Rectangle2D bounds)
		{
			if (horizontal.Count != vertical.Count)
			{
				throw new ArgumentException("Number of obstacles in horizontal and vertical list have to be identical");
			}

			Node parentNode = parent.Data.Node;
			Node node = graph.CreateNode();
			graph.CreateEdge(parentNode, node);
			Cell cell = new Cell(bounds, this);
			cells.Set(node, cell);

			CellData data;
			if (!HasUncoveringObstacle(cell, horizontal))
			{
				data = new CellData(cell, true, horizontal, vertical);
				for (int i = 0; i < horizontal.Count; i++)
				{
					GetFinalCellList((Obstacle) horizontal[i]).Add(cell);
				}
			}
			else
			{
				data = new CellData(cell, false, horizontal, vertical);
				for (int i = 0; i < horizontal.Count; i++)
				{
					((IndexedSet) openCellsByObstacle[horizontal[i]]).Add(cell);
				}
			}
			data.Node = node;
			cell.Data = data;

			CellData parentData = GetData(parent);
			for (int i = 0; i < parentData.FinalNeighbors.Count; i++)
			{
				LinkNeighbors(cell, (Cell) parentData.FinalNeighbors[i], data);
			}
			for (int i = 0; i < parentData.OpenNeighbors.Count; i++)
			{
				LinkNeighbors(cell, (Cell) parentData.OpenNeighbors[i], data);
			}
			FireCreatedEvent(cell);
			return cell;
		}

		/// <summary>
		/// Returns the list of final cells that are completely covered by the given obstacle.
		/// </summary>
		private IList<object> GetFinalCellList(Obstacle obstacle)
		{
			object list;
			if (!finalCellsByObstacle.TryGetValue(obstacle, out list) || list == null)
			{
				list = new List<object>();
				finalCellsByObstacle[obstacle] = list;
			}
			return (IList<object>) list;
		}

		/// <summary>
		/// Returns the set of open cells that are intersected by the given obstacle.
		/// </summary>
		private IndexedSet GetOpenCellSet(Obstacle obstacle)
		{
			object set;
			if (!openCellsByObstacle.TryGetValue(obstacle, out set) || set == null)
			{
				set = new IndexedSet();
				openCellsByObstacle[obstacle] = set;
			}
			return (IndexedSet) set;
		}

		/// <summary>
		/// Registers the given cells as neighbors of each other if they are adjacent.
		/// </summary>
		private void LinkNeighbors(Cell cell, Cell neighbor, CellData data)
		{
			if (AreNeighbors(neighbor, cell))
			{
				CellData neighborData = GetData(neighbor);
				if (data.Final)
				{
					neighborData.FinalNeighbors.Add(cell);
				}
				else
				{
					neighborData.OpenNeighbors.Add(cell);
				}
				if (neighborData.Final)
				{
					data.FinalNeighbors.Add(neighbor);
				}
				else
				{
					data.OpenNeighbors.Add(neighbor);
				}
			}
		}

		/// <summary>
		/// Returns the final neighbor cells of the given cell.
		/// Open neighbors are subdivided until only final neighbors remain.
		/// </summary>
		public virtual IList<object> GetNeighbors(Cell cell)
		{
			CellData data = GetData(cell);
			while (data.OpenNeighbors.Count > 0)
			{
				for (int i = 0; i < data.OpenNeighbors.Count; i++)
				{
					Cell neighbor = (Cell) data.OpenNeighbors[i];
					Subdivide(neighbor);
				}
			}
			return data.FinalNeighbors;
		}

		/// <summary>
		/// Returns the obstacles that intersect the given cell.
		/// </summary>
		public virtual IList<object> GetObstacles(Cell cell)
		{
			return GetData(cell).HorizontalObstacles;
		}

		/// <summary>
		/// Returns the final cells that are covered by the given obstacle.
		/// All open cells intersected by the obstacle are subdivided first.
		/// </summary>
		public virtual IList<object> GetCells(Obstacle obstacle)
		{
			IndexedSet openCells = GetOpenCellSet(obstacle);
			while (!openCells.IsEmpty)
			{
				object[] pending = new object[openCells.Count];
				for (int i = 0; i < pending.Length; i++)
				{
					pending[i] = openCells[i];
				}
				for (int i = 0; i < pending.Length; i++)
				{
					Subdivide((Cell) pending[i]);
				}
			}

			object result;
			if (finalCellsByObstacle.TryGetValue(obstacle, out result) && result != null)
			{
				return (IList<object>) result;
			}
			return EmptyList;
		}

		/// <summary>
		/// Returns the final cells that intersect the given rectangle.
		/// Open cells in the rectangle are subdivided.
		/// </summary>
		public virtual IList<object> GetCells(Rectangle2D extent)
		{
			return CollectCells(extent, true);
		}

		/// <summary>
		/// Collects the leaf cells that intersect the given rectangle.
		/// If <paramref name="subdivide"/> is set, open leaf cells are subdivided, otherwise they are collected as well.
		/// </summary>
		private IList<object> CollectCells(Rectangle2D extent, bool subdivide)
		{
			List<object> result = new List<object>();
			Queue<Cell> queue = new Queue<Cell>();
			queue.Enqueue(rootCell);
			while (queue.Count > 0)
			{
				Cell cell = queue.Dequeue();
				CellData data = GetData(cell);
				if (!Rectangle2D.Intersects(cell.Bounds, extent))
				{
					continue;
				}
				if (data.Final)
				{
					result.Add(cell);
					continue;
				}
				if (!data.Subdivided)
				{
					if (subdivide)
					{
						Subdivide(cell);
					}
					else
					{
						result.Add(cell);
					}
				}
				for (INodeCursor cursor = data.Node.GetSuccessors(); cursor.Ok; cursor.Next())
				{
					queue.Enqueue((Cell) cells.Get(cursor.Node));
				}
			}
			return result;
		}

		private CellData GetData(Cell cell)
		{
			return cell.Data;
		}

		/// <summary>
		/// Adds an obstacle to the partition.
		/// The partition is extended if the obstacle, enlarged by the given margin, lies outside of it.
		/// </summary>
		internal virtual void AddObstacle(Obstacle obstacle, double margin)
		{
			double enlargement = Math.Max(1, margin);
			Rectangle2D bounds = obstacle.Bounds;
			if (bounds.Width < 2 * Epsilon || bounds.Height < 2 * Epsilon)
			{
				return;
			}

			if (!rootCell.Bounds.Contains(Enlarge(bounds, enlargement - Epsilon)))
			{
				ExtendRoot(Enlarge(bounds, enlargement));
			}

			IndexedSet openCells = GetOpenCellSet(obstacle);
			IList<object> finalCells = GetFinalCellList(obstacle);
			Rectangle2D shrunk = Enlarge(bounds, -Epsilon);
			Queue<Cell> queue = new Queue<Cell>();
			queue.Enqueue(rootCell);
			while (queue.Count > 0)
			{
				Cell cell = queue.Dequeue();
				if (!Rectangle2D.Intersects(cell.Bounds, shrunk))
				{
					continue;
				}

				CellData data = GetData(cell);
				if (data.Final)
				{
					if (Covers(obstacle, cell))
					{
						data.AddObstacle(obstacle);
						finalCells.Add(cell);
					}
					else
					{
						for (int i = 0; i < data.HorizontalObstacles.Count; i++)
						{
							Obstacle other = (Obstacle) data.HorizontalObstacles[i];
							GetFinalCellList(other).Remove(cell);
							GetOpenCellSet(other).Add(cell);
						}
						data.AddObstacle(obstacle);
						openCells.Add(cell);

						for (int i = 0; i < data.FinalNeighbors.Count; i++)
						{
							CellData neighborData = GetData((Cell) data.FinalNeighbors[i]);
							neighborData.FinalNeighbors.Remove(cell);
							neighborData.OpenNeighbors.Add(cell);
						}
						for (int i = 0; i < data.OpenNeighbors.Count; i++)
						{
							CellData neighborData = GetData((Cell) data.OpenNeighbors[i]);
							neighborData.FinalNeighbors.Remove(cell);
							neighborData.OpenNeighbors.Add(cell);
						}
						data.Final = false;
						FireUnfinalizedEvent(cell);
					}
				}
				else if (data.Subdivided)
				{
					for (INodeCursor cursor = data.Node.GetSuccessors(); cursor.Ok; cursor.Next())
					{
						queue.Enqueue((Cell) cells.Get(cursor.Node));
					}
				}
				else
				{
					data.AddObstacle(obstacle);
					openCells.Add(cell);
				}
			}
		}

		/// <summary>
		/// Extends the partition so that it contains the given rectangle.
		/// New final cells are added at the sides and a new root cell is created above them.
		/// </summary>
		private void ExtendRoot(Rectangle2D rect)
		{
			Rectangle2D rootBounds = rootCell.Bounds;
			Rectangle2D extended = Union(rect, rootBounds);
			Cell left = CreateBorderCell(rootBounds, extended, Side.Left);
			Cell top = CreateBorderCell(rootBounds, extended, Side.Top);
			Cell right = CreateBorderCell(rootBounds, extended, Side.Right);
			Cell bottom = CreateBorderCell(rootBounds, extended, Side.Bottom);

			CellData leftData = left != null ? GetData(left) : null;
			CellData topData = top != null ? GetData(top) : null;
			CellData rightData = right != null ? GetData(right) : null;
			CellData bottomData = bottom != null ? GetData(bottom) : null;

			if (leftData != null && topData != null)
			{
				leftData.FinalNeighbors.Add(top);
				topData.FinalNeighbors.Add(left);
			}
			if (topData != null && rightData != null)
			{
				topData.FinalNeighbors.Add(right);
				rightData.FinalNeighbors.Add(top);
			}
			if (rightData != null && bottomData != null)
			{
				rightData.FinalNeighbors.Add(bottom);
				bottomData.FinalNeighbors.Add(right);
			}
			if (bottomData != null && leftData != null)
			{
				bottomData.FinalNeighbors.Add(left);
				leftData.FinalNeighbors.Add(bottom);
			}

			WrapRoot(bottom);
			WrapRoot(right);
			WrapRoot(top);
			WrapRoot(left);
		}

		/// <summary>
		/// Creates the final cell that fills the gap between the root bounds and the extended bounds at the given side.
		/// Returns <see langword="null"/> if there is no gap at that side.
		/// </summary>
		private Cell CreateBorderCell(Rectangle2D rootBounds, Rectangle2D extended, Side side)
		{
			Rectangle2D bounds;
			Rectangle2D border;
			double extendedMax;
			double rootMax;
			switch (side)
			{
				case Side.Left:
					if (rootBounds.X <= extended.X)
					{
						return null;
					}
					bounds = new Rectangle2D(extended.X, extended.Y, rootBounds.X - extended.X, extended.Height);
					border = new Rectangle2D(rootBounds.X, rootBounds.Y, 1, rootBounds.Height);
					break;
				case Side.Top:
					if (rootBounds.Y <= extended.Y)
					{
						return null;
					}
					bounds = new Rectangle2D(rootBounds.X, extended.Y, extended.X + extended.Width - rootBounds.X, rootBounds.Y - extended.Y);
					border = new Rectangle2D(rootBounds.X, rootBounds.Y, rootBounds.Width, 1);
					break;
				case Side.Right:
					extendedMax = extended.X + extended.Width;
					rootMax = rootBounds.X + rootBounds.Width;
					if (rootMax >= extendedMax)
					{
						return null;
					}
					bounds = new Rectangle2D(rootMax, rootBounds.Y, extendedMax - rootMax, extended.Y + extended.Height - rootBounds.Y);
					border = new Rectangle2D(rootMax - 1, rootBounds.Y, 1, rootBounds.Height);
					break;
				case Side.Bottom:
					extendedMax = extended.Y + extended.Height;
					rootMax = rootBounds.Y + rootBounds.Height;
					if (rootMax >= extendedMax)
					{
						return null;
					}
					bounds = new Rectangle2D(rootBounds.X, rootMax, rootBounds.Width, extendedMax - rootMax);
					border = new Rectangle2D(rootBounds.X, rootMax - 1, rootBounds.Width, 1);
					break;
				default:
					return null;
			}

			Cell cell = CreateCell(bounds, true);
			CellData data = GetData(cell);
			IList<object> adjacent = CollectCells(border, false);
			for (int i = 0; i < adjacent.Count; i++)
			{
				Cell neighbor = (Cell) adjacent[i];
				bool touches = false;
				switch (side)
				{
					case Side.Left:
						touches = neighbor.MinX < rootBounds.X + Epsilon;
						break;
					case Side.Top:
						touches = neighbor.MinY < rootBounds.Y + Epsilon;
						break;
					case Side.Right:
						touches = neighbor.MaxX > rootBounds.X + rootBounds.Width - Epsilon;
						break;
					case Side.Bottom:
						touches = neighbor.MaxY > rootBounds.Y + rootBounds.Height - Epsilon;
						break;
				}
				if (touches)
				{
					CellData neighborData = GetData(neighbor);
					neighborData.FinalNeighbors.Add(cell);
					if (neighborData.Final)
					{
						data.FinalNeighbors.Add(neighbor);
					}
					else
					{
						data.OpenNeighbors.Add(neighbor);
					}
				}
			}
			return cell;
		}

		/// <summary>
		/// Creates a new root cell that contains the current root cell and the given cell.
		/// </summary>
		private void WrapRoot(Cell cell)
		{
			Cell oldRoot = rootCell;
			if (cell == null)
			{
				return;
			}

			Cell newRoot = CreateCell(Union(oldRoot.Bounds, cell.Bounds), false);
			CellData data = GetData(newRoot);
			data.Subdivided = true;
			data.Clear();
			Node node = newRoot.Data.Node;
			Node oldRootNode = oldRoot.Data.Node;
			Node cellNode = cell.Data.Node;
			graph.CreateEdge(node, oldRootNode);
			graph.CreateEdge(node, cellNode);
			rootCell = newRoot;
			FireCreatedEvent(cell);
			FireCreatedEvent(newRoot);
			FireFinalizedEvent(cell);
		}

		/// <summary>
		/// Creates a cell without obstacles and registers it in the graph.
		/// </summary>
		private Cell CreateCell(Rectangle2D bounds, bool final)
		{
			Node node = graph.CreateNode();
			Cell cell = new Cell(bounds, this);
			cells.Set(node, cell);
			CellData data = new CellData(cell, final, final ? new List<object>() : null, final ? new List<object>() : null);
			data.Node = node;
			cell.Data = data;
			return cell;
		}

		/// <summary>
		/// Returns the final cells that intersect the given rectangle without subdividing any cell.
		/// </summary>
		internal virtual IndexedSet GetFinalCells(Rectangle2D extent)
		{
			IndexedSet result = new IndexedSet();
			Queue<Cell> queue = new Queue<Cell>();
			queue.Enqueue(rootCell);
			while (queue.Count > 0)
			{
				Cell cell = queue.Dequeue();
				CellData data = GetData(cell);
				if (!Rectangle2D.Intersects(cell.Bounds, extent))
				{
					continue;
				}
				if (data.Final)
				{
					result.Add(cell);
				}
				else if (data.Subdivided)
				{
					for (INodeCursor cursor = data.Node.GetSuccessors(); cursor.Ok; cursor.Next())
					{
						queue.Enqueue((Cell) cells.Get(cursor.Node));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the area spanned by this partition.
		/// </summary>
		public virtual Rectangle2D Bounds
		{
			get
			{
				if (rootCell == null)
				{
					return null;
				}
				return rootCell.Bounds;
			}
		}

		/// <summary>
		/// Returns all leaf cells of the partition.
		/// If <paramref name="subdivide"/> is set, open cells are subdivided until only final cells remain.
		/// </summary>
		internal virtual IList<object> GetLeafCells(bool subdivide)
		{
			IList<object> result = new List<object>();
			CollectLeafCells(rootCell, result, subdivide);
			return result;
		}

		private void CollectLeafCells(Cell cell, IList<object> result, bool subdivide)
		{
			CellData data = GetData(cell);
			if (!data.Final && (subdivide || data.Subdivided))
			{
				if (!data.Subdivided)
				{
					Subdivide(cell);
				}
				for (INodeCursor cursor = cell.Data.Node.GetSuccessors(); cursor.Ok; cursor.Next())
				{
					Cell child = (Cell) cells.Get(cursor.Node);
					CollectLeafCells(child, result, subdivide);
				}
				return;
			}
			result.Add(cell);
		}

		/// <summary>
		/// Returns whether the two cells share a border segment of positive length.
		/// </summary>
		private static bool AreNeighbors(Cell first, Cell second)
		{
			double firstMinX = first.MinX;
			double firstMaxX = first.MaxX;
			double secondMinX = second.MinX;
			double secondMaxX = second.MaxX;
			Relation horizontal = Relation.Disjoint;
			if (Math.Abs(firstMaxX - secondMinX) < Epsilon || Math.Abs(firstMinX - secondMaxX) < Epsilon)
			{
				horizontal = Relation.Touching;
			}
			else if (secondMinX <= firstMaxX && firstMinX <= secondMinX || firstMinX <= secondMaxX && secondMinX <= firstMinX)
			{
				horizontal = Relation.Overlapping;
			}

			double firstMinY = first.MinY;
			double firstMaxY = first.MaxY;
			double secondMinY = second.MinY;
			double secondMaxY = second.MaxY;
			Relation vertical = Relation.Disjoint;
			if (Math.Abs(firstMaxY - secondMinY) < Epsilon || Math.Abs(firstMinY - secondMaxY) < Epsilon)
			{
				vertical = Relation.Touching;
			}
			else if (secondMinY <= firstMaxY && firstMinY <= secondMinY || firstMinY <= secondMaxY && secondMinY <= firstMinY)
			{
				vertical = Relation.Overlapping;
			}

			return horizontal == Relation.Overlapping && vertical == Relation.Touching
			       || horizontal == Relation.Touching && vertical == Relation.Overlapping;
		}

		/// <summary>
		/// Checks the consistency of the partition: all leaf cells lie inside the bounds, their areas add up to the
		/// area of the partition, no two cells overlap and the neighbor relations are symmetric.
		/// </summary>
		internal virtual bool IsValid()
		{
			Rectangle2D bounds = rootCell.Bounds;
			Rectangle2D enlarged = Enlarge(bounds, Epsilon);
			IList<object> leafCells = GetLeafCells(false);
			bool insideBorder = true;
			bool neighborsConsistent = true;
			List<object> boxes = new List<object>();
			double area = 0;

			foreach (Cell cell in leafCells)
			{
				area += cell.Height * cell.Width;
				boxes.Add(new CellBox(cell));
				if (!enlarged.Contains(cell.Bounds))
				{
					Console.Out.WriteLine("Cell " + cell.Id + " leaves the border!");
					insideBorder = false;
				}

				CellData data = GetData(cell);
				if (data.OpenNeighbors.Contains(cell) || data.FinalNeighbors.Contains(cell))
				{
					neighborsConsistent = false;
				}

				List<object> neighbors = new List<object>(data.FinalNeighbors.Count + data.OpenNeighbors.Count);
				neighbors.AddRange(data.FinalNeighbors);
				for (int i = 0; i < data.OpenNeighbors.Count; i++)
				{
					neighbors.Add(data.OpenNeighbors[i]);
				}
				foreach (Cell neighbor in neighbors)
				{
					CellData neighborData = GetData(neighbor);
					if (data.Final)
					{
						if (!neighborData.FinalNeighbors.Contains(cell))
						{
							neighborsConsistent = false;
						}
					}
					else if (!neighborData.OpenNeighbors.Contains(cell))
					{
						neighborsConsistent = false;
					}
				}
			}

			IntersectionHandler handler = new IntersectionHandler(this);
			IntersectionDetector.FindIntersections(boxes, handler);
			double expectedArea = bounds.Width * bounds.Height;
			bool areaMatches = true;
			if (Math.Abs(expectedArea - area) > Epsilon)
			{
				areaMatches = false;
			}
			bool valid = areaMatches & insideBorder ? !handler.Found : false;
			return valid & neighborsConsistent;
		}

		private static Rectangle2D Enlarge(Rectangle2D rect, double amount)
		{
			return new Rectangle2D(rect.X - amount, rect.Y - amount, rect.Width + 2 * amount, rect.Height + 2 * amount);
		}

		private static Rectangle2D Union(Rectangle2D first, Rectangle2D second)
		{
			double minX = Math.Min(second.X, first.X);
			double minY = Math.Min(second.Y, first.Y);
			double maxX = Math.Max(second.X + second.Width, first.X + first.Width);
			double maxY = Math.Max(second.Y + second.Height, first.Y + first.Height);
			return new Rectangle2D(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Returns whether the interiors of the two boxes intersect.
		/// </summary>
		internal static bool Overlaps(CellBox first, CellBox second)
		{
			Rectangle2D bounds = first.Box;
			Rectangle2D shrunk = new Rectangle2D(bounds.X + Epsilon, bounds.Y + Epsilon, bounds.Width - 2 * Epsilon, bounds.Height - 2 * Epsilon);
			return Rectangle2D.Intersects(shrunk, second.Box);
		}

		private static readonly XCoordinateAccessor XAccessor = new XCoordinateAccessor();
		private static readonly YCoordinateAccessor YAccessor = new YCoordinateAccessor();

		private enum Side
		{
			Left,
			Top,
			Right,
			Bottom
		}

		private enum Relation
		{
			Touching,
			Overlapping,
			Disjoint
		}

		private sealed class HorizontalComparator : IComparer<object>
		{
			public int Compare(object obj1, object obj2)
			{
				return ((Obstacle) obj1).Bounds.X.CompareTo(((Obstacle) obj2).Bounds.X);
			}
		}

		private sealed class VerticalComparator : IComparer<object>
		{
			public int Compare(object obj1, object obj2)
			{
				return ((Obstacle) obj1).Bounds.Y.CompareTo(((Obstacle) obj2).Bounds.Y);
			}
		}

		internal class XCoordinateAccessor : ICoordinateAccessor
		{
			public virtual double GetMin(Rectangle2D rect)
			{
				return rect.X;
			}

			public virtual double GetMax(Rectangle2D rect)
			{
				return rect.X + rect.Width;
			}

			public virtual double GetOtherMin(Rectangle2D rect)
			{
				return rect.Y;
			}

			public virtual double GetOtherMax(Rectangle2D rect)
			{
				return rect.Y + rect.Height;
			}
		}

		internal class YCoordinateAccessor : ICoordinateAccessor
		{
			public virtual double GetOtherMin(Rectangle2D rect)
			{
				return rect.X;
			}

			public virtual double GetOtherMax(Rectangle2D rect)
			{
				return rect.X + rect.Width;
			}

			public virtual double GetMin(Rectangle2D rect)
			{
				return rect.Y;
			}

			public virtual double GetMax(Rectangle2D rect)
			{
				return rect.Y + rect.Height;
			}
		}

		internal class CandidateLine
		{
			internal readonly double Location;
			internal readonly double Cost;

			internal CandidateLine(double location, double cost)
			{
				Location = location;
				Cost = cost;
			}
		}

		/// <summary>
		/// The partition data of a cell.
		/// </summary>
		internal class CellData
		{
			internal Cell Owner;
			internal bool Final;
			internal bool Subdivided;
			internal List<object> HorizontalObstacles;
			internal List<object> VerticalObstacles;
			internal List<object> FinalNeighbors;
			internal IndexedSet OpenNeighbors;
			internal Node Node;

			internal CellData(Cell owner, bool final, List<object> horizontalObstacles, List<object> verticalObstacles)
			{
				HorizontalObstacles = horizontalObstacles;
				VerticalObstacles = verticalObstacles;
				Owner = owner;
				FinalNeighbors = new List<object>();
				OpenNeighbors = new IndexedSet();
				Final = final;
				Subdivided = false;
			}

			internal virtual void Clear()
			{
				HorizontalObstacles = null;
				VerticalObstacles = null;
				FinalNeighbors = null;
				OpenNeighbors = null;
			}

			/// <summary>
			/// Inserts the obstacle into both ordered obstacle lists.
			/// </summary>
			internal virtual void AddObstacle(Obstacle obstacle)
			{
				if (HorizontalObstacles == null || VerticalObstacles == null)
				{
					return;
				}

				Rectangle2D bounds = obstacle.Bounds;
				double x = bounds.X;
				int index = 0;
				while (index < HorizontalObstacles.Count && !(((Obstacle) HorizontalObstacles[index]).Bounds.X > x))
				{
					index++;
				}
				HorizontalObstacles.Insert(index, obstacle);

				double y = bounds.Y;
				index = 0;
				while (index < VerticalObstacles.Count && !(((Obstacle) VerticalObstacles[index]).Bounds.Y > y))
				{
					index++;
				}
				VerticalObstacles.Insert(index, obstacle);
			}
		}

		internal class IntersectionHandler : IntersectionDetector.IIntersectionHandler
		{
			private bool found;
			private readonly GridPartition partition;

			public virtual bool Found
			{
				get { return found; }
			}

			public virtual void OnIntersection(object first, object second)
			{
				CellBox firstBox = (CellBox) first;
				CellBox secondBox = (CellBox) second;
				if (GridPartition.Overlaps(firstBox, secondBox))
				{
					Console.Out.WriteLine("Found intersection partition cells (cell " + firstBox + " and " + secondBox + ")");
					found = true;
				}
			}

			internal IntersectionHandler(GridPartition partition)
			{
				this.partition = partition;
			}
		}

		internal class CellBox : IBox
		{
			private readonly Cell cell;

			internal CellBox(Cell cell)
			{
				this.cell = cell;
			}

			public virtual Rectangle2D Box
			{
				get { return cell.Bounds; }
			}

			public override string ToString()
			{
				return cell.Id + " (" + cell.Bounds + ")";
			}
		}

		internal interface ICoordinateAccessor
		{
			double GetMin(Rectangle2D rect);
			double GetMax(Rectangle2D rect);
			double GetOtherMin(Rectangle2D rect);
			double GetOtherMax(Rectangle2D rect);
		}
	}
}
