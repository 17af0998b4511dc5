using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	
	/// <summary>
	/// Holds additional context information that is needed to lay out indventual edges.
	/// </summary>
	public class EdgeRoutingContext
	{
		private readonly PathSearch pathSearch;

		private readonly PolylineRoutingContext configuration;

		private readonly double boundsCircumference;

		private readonly PathInfoCache pathInfos;

		private EdgeList edges;

		private Edge currentEdge;
		private ISet sourceCells;
		private ISet targetCells;
		private IList sourcePartitionCells;
		private IList targetPartitionCells;

		private PartitionCell combinedSourceCell;
		private PartitionCell combinedTargetCell;

		private PolylineRouterSettings edgeLayoutDescriptor;

		private long maximumDurationForEdges;
		private long minimalAllowedDurationPerEdge;


		protected internal EdgeRoutingContext(PathSearch pathSearch, PolylineRoutingContext configuration)
		{
			this.pathSearch = pathSearch;
			this.configuration = configuration;
			RectangleD bounds = configuration.Edgerouter.Partition.Bounds;
			// This is width plus height, i.e. half the perimeter of the partition bounds, e.g. 300
			// by 200 gives 500; GetRoutingSize hands this value out as the routing size.
			this.boundsCircumference = bounds.Width + bounds.Height;
			// One cache per edge routing context, so cached path data is shared by every edge
			// routed with this context.
			this.pathInfos = new PathInfoCache(configuration);
		}


		public virtual PathSearch PathSearch
		{
			get { return this.pathSearch; }
		}

		public virtual PolylineRoutingContext Configuration
		{
			get { return this.configuration; }
		}

		public virtual IEdgeCursor Edges
		{
			// Calls Edges() on the list each time this is read; it fails if SetEdges has not been
			// called, because the list is still null.
			get { return this.edges.Edges(); }
		}

		
		protected internal virtual void SetEdges(EdgeList edges)
		{
			this.edges = edges;
		}

		public virtual Edge CurrentEdge
		{
			get { return this.currentEdge; }
			protected internal set
			{
				// Every per-edge cell field is reset here, so setting the current edge discards
				// cells added for the previous edge.
				this.currentEdge = value;
				
				// initialize source cell variables
				this.sourcePartitionCells = this.configuration.Edgerouter.Partition.GetCells(value.Source);
				this.sourceCells = new NodeSet(this.sourcePartitionCells);
				// Cleared so the combined cell is recomputed from the new edge's cells on the next
				// read.
				this.combinedSourceCell = null;
				// initialize target cell variables
				this.targetPartitionCells = this.configuration.Edgerouter.Partition.GetCells(value.Target);
				this.targetCells = new NodeSet(this.targetPartitionCells);
				this.combinedTargetCell = null;

				// Looked up once per edge; CurrentEdgeLayoutDescriptor returns this value until
				// the next edge is set.
				this.edgeLayoutDescriptor = this.configuration.Edgerouter.GetEdgeLayoutDescriptor(value);
			}
		}

		public virtual PolylineRouterSettings CurrentEdgeLayoutDescriptor
		{
			get { return this.edgeLayoutDescriptor; }
		}

		/// <summary>
		/// Returns the number of the cells occupied by the source node.
		/// </summary>
		public virtual int GetSourceCellCount()
		{
			// Fails with a null reference if no current edge has been set yet.
			return this.sourcePartitionCells.Count;
		}


		/// <summary>
		/// Adds a cell to the cells occupied by the source node.
		/// </summary>
		public virtual void AddSourceCell(PartitionCell cell)
		{
			// The set guards against duplicates: the list only grows, and the cached combined cell
			// is only dropped, when the cell is new.
			if (this.sourceCells.Add(cell))
			{
				this.sourcePartitionCells.Add(cell);
				// Invalidated because the spanning rectangle may grow with the new cell.
				this.combinedSourceCell = null;
			}
		}

		/// <summary>
		/// Returns the indexed cell occupied by the source node.
		/// </summary>
		public virtual PartitionCell GetSourceCell(int index)
		{
			return (PartitionCell)this.sourcePartitionCells.Get(index);
		}

		/// <summary>
		/// Check for containment.
		/// </summary>
		public virtual bool ContainsSourceCell(PartitionCell cell)
		{
			return this.sourceCells.Contains(cell);
		}


		/// <summary>
		/// Returns the cell that spans all cells occupied by the source node.
		/// </summary>
		public virtual PartitionCell CombinedSourceCell
		{
			get
			{
				// Null means no value has been computed yet since the cells last changed; the
				// result is then cached until the next change.
				if (this.combinedSourceCell == null)
				{
					this.combinedSourceCell = this.CreateCombinedCell(
							this.sourcePartitionCells);
				}
				return this.combinedSourceCell;
			}
		}

		/// <summary>
		/// Returns the number of the cells occupied by the target node.
		/// </summary>
		public virtual int GetTargetCellCount()
		{
			return this.targetPartitionCells.Count;
		}

		/// <summary>
		/// Adds a cell to the cells occupied by the target node.
		/// </summary>
		public virtual void AddTargetCell(PartitionCell cell)
		{
			// Same duplicate guard as for the source cells; a repeated cell changes nothing.
			if (this.targetCells.Add(cell))
			{
				this.targetPartitionCells.Add(cell);
				// Invalidated so the next read covers the added cell.
				this.combinedTargetCell = null;
			}
		}


		/// <summary>
		/// Returns the indexed cell occupied by the target node.
		/// </summary>
		public virtual PartitionCell GetTargetCell(int index)
		{
			return (PartitionCell)this.targetPartitionCells.Get(index);
		}

		/// <summary>
		/// Check for containment.
		/// </summary>
		public virtual bool ContainsTarget(PartitionCell cell)
		{
			return this.targetCells.Contains(cell);
		}

		/// <summary>
		/// Returns the cell that spans all cells occupied by the target node.
		/// </summary>
		public virtual PartitionCell CombinedTargetCell
		{
			get
			{
				if (this.combinedTargetCell == null)
				{
					this.combinedTargetCell = this.CreateCombinedCell(
							this.targetPartitionCells);
				}
				return this.combinedTargetCell;
			}
		}

		
		/// <summary>
		/// Creates the cell spanning all cells of the given cell list.
		/// </summary>
		/// <param name="cells"> The list of cells to compute the combined cell rectangle.</param>
		/// <returns> The cell corresponding to the given cell list.</returns>
		private PartitionCell CreateCombinedCell(IList cells)
		{
			// Bounds start at opposite extremes so the first cell always replaces them.
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			// The negated maximum is used because double.MinValue is the smallest positive value,
			// not the most negative one.
			double maxX = - double.MaxValue;
			double maxY = - double.MaxValue;
			IIterator it = cells.GetIterator();
			while (it.HasNext)
			{
				PartitionCell cell = (PartitionCell) it.Next();
				minX = Math.Min(minX, cell.MinX);
				maxX = Math.Max(maxX, cell.MaxX);
				minY = Math.Min(minY, cell.MinY);
				maxY = Math.Max(maxY, cell.MaxY);
			}
			// With an empty list the bounds stay at their extremes and the width and height become
			// negative infinity. Otherwise, e.g. cells spanning 0..10 and 20..40 in x give x 0
			// with width 40.
			return new PartitionCell(minX, minY, maxX - minX, maxY - minY, null);
		}

		internal virtual double GetRoutingSize()
		{
			return this.boundsCircumference;
		}

		/// <summary>
		/// Returns the cache of the edge specific path data.
		/// </summary>
		public virtual PathInfoCache PathInfos
		{
			get { return this.pathInfos; }
		}

		internal virtual void SetMaximumDurationForEdges(long maximumDurationForEdges)
		{
			this.maximumDurationForEdges = maximumDurationForEdges;
		}

		internal virtual long GetMaximumDurationForEdges()
		{
			return this.maximumDurationForEdges;
		}

		internal virtual void SetMinimalDurationPerEdge(long minimalAllowedDurationPerEdge)
		{
			this.minimalAllowedDurationPerEdge = minimalAllowedDurationPerEdge;
		}

		internal virtual long GetMinimalDurationPerEdge()
		{
			return this.minimalAllowedDurationPerEdge;
		}
	}
}
