/*
 * Removes overlaps between node boxes, optionally after an inner layouter has placed the nodes.
 * Each box is grown by half its minimal distance on every side and rounded outward to integers. A
 * skyline sweep then places the boxes in comparer order, pushing each one down onto the boxes
 * already placed. Depending on the mode flags, sweeps run downward, upward (via flipY and reversed
 * order) and sideways (via transpose), and barycenter mode averages a downward and an upward
 * result. The arrays nodes and bounds exist only during one doShuffleLayout call, and NodeComparer
 * and OverlapResolver read them through the enclosing instance.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/**
	 * An algorithm to avoid node overlaps.
	 *
	 * <p>The default layouter interface is left untouched, but
	 * additionally the user may set information about mobility of
	 * single nodes using the FixedNodeDpKey
	 * data provider as well as minimal node distance values using the
	 * MinimalDistanceDpKey one. <p>
	 */
	public class ShuffleLayouter : LayouterBase
	{
		//--------------------------
		// fields
		private ILayouter coreLayouter;
		/// <summary>
		/// Global gap between nodes. Half of it is added on each side of a box, so two boxes that
		/// merely touch leave their nodes this far apart.
		/// </summary>
		private double minimalNodeDistance;
		private bool simpleModeActive;
		/// <summary>
		/// 0 compares the intersection's width and height, 1 compares the center offsets, and any
		/// other value tries a containment test first. Only OverlapResolver reads it.
		/// </summary>
		private sbyte horizontalOverlapCriterium;
		/// <summary>
		/// Grown integer boxes of the nodes. They are filled in node-array order and later looked
		/// up by Node.Index.
		/// </summary>
		private Rectangle[] bounds;
		/// <summary>
		/// Holds the x and width of each box saved by backupTmpValues before OverlapResolver
		/// narrows boxes. restoreTmpValues puts them back.
		/// </summary>
		private int[] tmpWidth;
		private int[] tmpX;
		/// <summary>
		/// Sorted again before most sweeps; sweep places the boxes in this order.
		/// </summary>
		private Node[] nodes;
		private IComparer input_comparator;
		private bool barycenterModeActive;
		private IDataMapReader fixedNodeDp;
		/// <summary>
		/// Together with a fixed-node provider, makes the full non-barycenter mode add upward
		/// sweeps and a final pair of vertical sweeps.
		/// </summary>
		private bool verticalPassesActive = true;

		public ShuffleLayouter()
		{
			minimalNodeDistance = 5;
			simpleModeActive = false;
			horizontalOverlapCriterium = 2;
		}

		//---------------------------
		// methods defined in Layouter interface
		public virtual void Layout(LayoutGraph graph)
		{
			// The inner layout runs first, so overlap removal works on the coordinates it
			// produced.
			if (coreLayouter != null)
			{
				coreLayouter.ApplyLayout(graph);
			}
			// An empty graph is left untouched, and doShuffleLayout is never entered with no
			// nodes.
			if (graph.N > 0)
			{
				doShuffleLayout(graph);
			}
		}

		public virtual bool CanLayout(LayoutGraph graph)
		{
			// When a core layouter is set, its acceptance test decides. Otherwise any non-null
			// graph is accepted.
			if (coreLayouter != null)
			{
				return coreLayouter.AcceptsGraph(graph);
			}
			else
			{
				return graph != null;
			}
		}

		//---------------------------
		// exported methods
		/**
		 * Sets the core layouter. 
		 */
		public virtual ILayouter CoreLayouter
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				this.coreLayouter = value;
			}
		}

		/**
		 * Sets the criterium that decides whether an overlap of two nodes is resolved horizontally.
		 * Default is <code>2</code>.
		 */
		public virtual EdgeAnchorMode HorizontalOverlapCriterium
		{
			get
			{
				return (EdgeAnchorMode) horizontalOverlapCriterium;
			}
			set
			{
				// Stored as sbyte; OverlapResolver compares the raw value with 0 and 1.
				this.horizontalOverlapCriterium = (sbyte) value;
			}
		}

		/**
		 * Sets the minimal node distance to be
		 * kept. Default is <code>5.0d</code>. 
		 * @see #MinimalDistanceDpKey
		 */
		public virtual double MinimalNodeDistance
		{
			get
			{
				return minimalNodeDistance;
			}
			set
			{
				// Zero is allowed. With no per-node provider it skips box growing altogether.
				if (value < 0)
				{
					throw new System.ArgumentException("Minimal distance must be non-negative");
				}
				minimalNodeDistance = value;
			}
		}

		/**
		 * Set to <code>true</code> (default is <code>false</code>) to
		 * use fewer sweeps over the nodes.
		 */
		public virtual bool SimpleModeActive
		{
			get
			{
				return simpleModeActive;
			}
			set
			{
				this.simpleModeActive = value;
			}
		}

		public virtual bool BarycenterModeActive
		{
			get
			{
				return barycenterModeActive;
			}
			set
			{
				this.barycenterModeActive = value;
			}
		}

		//---------------------------
		// algorithm implementation

		/** 
		 * Specifies individual minimal distances for nodes. Default is
		 * not to be set in which case all nodes get the global minimal distance.
		 *
		 * <p>A positive <code>double</code> value present with a given node replaces
		 * the global minimal distance for that node.</p>
		 */
		public static readonly System.Object MinimalDistanceDpKey = "y.layout.organic.ShuffleLayouter.MINIMAL_DISTANCE_DPKEY";

		/** 
		 * Gives information which nodes are not to be moved (<code>true</code> in that case). Default is
		 * not to be set in which case all nodes are movable.
		 */
		public static readonly System.Object FixedNodeDpKey = "y.layout.organic.ShuffleLayouter.FIXED_NODE_DPKEY";

		/**
		 * Compute layout and apply it to the <code>graph</code>.
		 */
		private void doShuffleLayout(LayoutGraph graph)
		{
			nodes = graph.GetNodeArray();
			bounds = new Rectangle[graph.N];
			double[] origSizes = new double[graph.N * 2];
			double[] origCoords = new double[graph.N * 2];
			fixedNodeDp = graph.GetDataProvider(FixedNodeDpKey);
			IDataMapReader minimalDistanceDp = graph.GetDataProvider(MinimalDistanceDpKey);
			double myMinimalDistance = MinimalNodeDistance;
			// No gap is needed here, so boxes are just the node bounds rounded outward to whole
			// units.
			if (myMinimalDistance == 0 && minimalDistanceDp == null)
			{
				for (int i = nodes.Length - 1; i >= 0; --i)
				{
					INodeLayout r = graph.GetLayout(nodes[i]);
					origSizes[i << 1] = r.Width;
					origSizes[(i << 1) + 1] = r.Height;
					int x1 = DoubleUtil.ToInt(System.Math.Floor(r.X));
					int y1 = DoubleUtil.ToInt(System.Math.Floor(r.Y));
					int x2 = DoubleUtil.ToInt(System.Math.Ceiling(r.X + r.Width));
					int y2 = DoubleUtil.ToInt(System.Math.Ceiling(r.Y + r.Height));
					bounds[i] = new Rectangle(x1, y1, x2 - x1, y2 - y1);
				}
			}
			else
			{
				double half_distance = myMinimalDistance * 0.5;
				for (int i = nodes.Length - 1; i >= 0; --i)
				{
					// The half distance is chosen again for every node, so one node's override
					// does not carry over to the next node. A positive provider value wins;
					// otherwise the global value is used.
					if (minimalDistanceDp != null)
					{
						double individual_minimal_distance = minimalDistanceDp.GetDouble(nodes[i]);
						if (individual_minimal_distance > 0)
						{
							half_distance = individual_minimal_distance * 0.5;
						}
						else
						{
							half_distance = myMinimalDistance * 0.5;
						}
					}
					INodeLayout r = graph.GetLayout(nodes[i]);
					origSizes[i << 1] = r.Width;
					origSizes[(i << 1) + 1] = r.Height;
					origCoords[i << 1] = r.X;
					origCoords[(i << 1) + 1] = r.Y;
					// Example: half distance 2.5, X 10.2, width 20 gives x1 = floor(7.7) = 7, x2 =
					// ceil(32.7) = 33 and box width 26.
					int x1 = DoubleUtil.ToInt(System.Math.Floor(r.X - half_distance));
					int y1 = DoubleUtil.ToInt(System.Math.Floor(r.Y - half_distance));
					int x2 = DoubleUtil.ToInt(System.Math.Ceiling(r.X + r.Width + half_distance));
					int y2 = DoubleUtil.ToInt(System.Math.Ceiling(r.Y + r.Height + half_distance));
					bounds[i] = new Rectangle(x1, y1, x2 - x1, y2 - y1);
				}
			}
			input_comparator = new NodeComparer(this);
			// Simple mode does a single downward sweep, plus a mirrored upward sweep and averaging
			// in barycenter mode.
			if (SimpleModeActive)
			{
				// The code sweeps down from the start positions and saves the result. It then
				// restores the start positions and sweeps upward by mirroring y and reversing the
				// order, mirrors back, and averages the two results.
				if (barycenterModeActive)
				{
					int[] start_x = new int[bounds.Length];
					int[] start_y = new int[bounds.Length];
					int[] first_x = new int[bounds.Length];
					int[] first_y = new int[bounds.Length];
					backupCoordinates(bounds, start_x, start_y);
					Comparers.Sort(nodes, input_comparator);
					sweep();
					backupCoordinates(bounds, first_x, first_y);
					restoreCoordinates(start_x, start_y, bounds);
					flipY();
					reverse(nodes);
					sweep();
					flipY();
					averageCoordinates(first_x, first_y, bounds);
				}
				else
				{
					Comparers.Sort(nodes, input_comparator);
					sweep();
				}
			}
			else
			{
				if (barycenterModeActive)
				{
					int[] start_x = new int[bounds.Length];
					int[] start_y = new int[bounds.Length];
					int[] first_x = new int[bounds.Length];
					int[] first_y = new int[bounds.Length];
					// Doubling first lets the halving shift in averageCoordinates keep a fraction.
					// The second scaleUp before the horizontal pass and the two scaleDown calls at
					// the end undo both doublings.
					scaleUp(bounds);
					// Narrows boxes whose overlap is to be resolved sideways, so the vertical
					// sweep does not separate them. restoreTmpValues later puts the original x and
					// width back before the axes are swapped.
					backupTmpValues();
					backupCoordinates(bounds, start_x, start_y);
					Comparers.Sort(nodes, input_comparator);
					sweep();
					backupCoordinates(bounds, first_x, first_y);
					restoreCoordinates(start_x, start_y, bounds);
					flipY();
					reverse(nodes);
					sweep();
					flipY();
					averageCoordinates(first_x, first_y, bounds);
					restoreTmpValues();
					scaleUp(bounds);
					// sweep only moves y, so swapping the axes makes it move x. The second
					// transpose swaps them back.
					transpose();
					backupCoordinates(bounds, start_x, start_y);
					Comparers.Sort(nodes, input_comparator);
					sweep();
					backupCoordinates(bounds, first_x, first_y);
					restoreCoordinates(start_x, start_y, bounds);
					flipY();
					reverse(nodes);
					sweep();
					flipY();
					averageCoordinates(first_x, first_y, bounds);
					transpose();
					scaleDown(bounds);
					scaleDown(bounds);
				}
				else
				{
					backupTmpValues();
					Comparers.Sort(nodes, input_comparator);
					sweep();
					// Extra upward sweeps run only when nodes can be fixed and vertical passes are
					// enabled.
					bool consider_fixed_nodes = verticalPassesActive && fixedNodeDp != null;
					if (consider_fixed_nodes)
					{
						flipY();
						Comparers.Sort(nodes, input_comparator);
						sweep();
						flipY();
					}
					restoreTmpValues();
					transpose();
					Comparers.Sort(nodes, input_comparator);
					sweep();
					if (consider_fixed_nodes)
					{
						flipY();
						Comparers.Sort(nodes, input_comparator);
						sweep();
						flipY();
					}
					transpose();
					// After the horizontal pass, a downward and an upward sweep run once more to
					// settle boxes against fixed nodes.
					if (consider_fixed_nodes)
					{
						Comparers.Sort(nodes, input_comparator);
						sweep();
						flipY();
						Comparers.Sort(nodes, input_comparator);
						sweep();
						flipY();
					}
				}
			}
			// Each node gets its original size back and the center of its box. Box growth is
			// symmetric up to rounding, so the gap stays around the node.
			for (int i = nodes.Length - 1; i >= 0; --i)
			{
				Node node = nodes[i];
				int index = node.Index;
				graph.SetSize(node, origSizes[index << 1], origSizes[(index << 1) + 1]);
				graph.SetCenter(node, bounds[index].x + bounds[index].width * 0.5, bounds[index].y + bounds[index].height * 0.5);
			}
			nodes = null; bounds = null; fixedNodeDp = null; //help the garbage collector a little
		} //doShuffleLayout

		/// <summary>
		/// Swaps item i with item Length-1-i. With 4 items, i runs 1 then 0, swapping 1↔2 and 0↔3.
		/// With an odd count, the middle item swaps with itself.
		/// </summary>
		private void reverse(object[] items)
		{
			for (int i = (items.Length - 1) / 2; i >= 0; --i)
			{
				object backup = items[i];
				items[i] = items[items.Length - 1 - i];
				items[items.Length - 1 - i] = backup;
			}
		}

		/// <summary>
		/// Must follow backupTmpValues. Only x and width are restored, so y values found by the
		/// vertical sweeps are kept.
		/// </summary>
		private void restoreTmpValues()
		{
			for (int i = nodes.Length - 1; i >= 0; --i)
			{
				bounds[i].width = tmpWidth[i];
				bounds[i].x = tmpX[i];
			}
			tmpWidth = null;
			tmpX = null;
		}

		/// <summary>
		/// Doubles every coordinate and size, for example box (3,5,7,2) becomes (6,10,14,4).
		/// </summary>
		private void scaleUp(Rectangle[] bounds)
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				bounds[i].x <<= 1;
				bounds[i].y <<= 1;
				bounds[i].width <<= 1;
				bounds[i].height <<= 1;
			}
		}

		/// <summary>
		/// Arithmetic shift halves toward negative infinity, for example -3 becomes -2 and 7
		/// becomes 3.
		/// </summary>
		private void scaleDown(Rectangle[] bounds)
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				bounds[i].x >>= 1;
				bounds[i].y >>= 1;
				bounds[i].width >>= 1;
				bounds[i].height >>= 1;
			}
		}

		/// <summary>
		/// Saves x and width of every box. It then runs the intersection search over all boxes,
		/// which hands overlapping items to OverlapResolver to narrow them.
		/// </summary>
		private void backupTmpValues()
		{
			tmpWidth = new int[bounds.Length];
			tmpX = new int[bounds.Length];
			Comparers.Sort(nodes, input_comparator);
			PointPath rl = new PointPath();
			for (int i = nodes.Length - 1; i >= 0; --i)
			{
				tmpWidth[i] = bounds[i].width;
				tmpX[i] = bounds[i].x;
				rl.Add(new RectangleItem(bounds[i]));
			}
			IntersectionAlgorithm.Intersect(rl, new OverlapResolver(this));
		}

		/// <summary>
		/// Swaps x with y and width with height for every box. Applying it twice gives the start
		/// values back.
		/// </summary>
		private void transpose()
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				int backup_x, backup_y, backup_width, backup_height;
				Rectangle bound = bounds[i];
				backup_x = bound.x;
				backup_y = bound.y;
				backup_width = bound.width;
				backup_height = bound.height;
				bound.x = backup_y;
				bound.y = backup_x;
				bound.width = backup_height;
				bound.height = backup_width;
			}
		}

		/// <summary>
		/// Halves the sum with a shift, for example (10+13)&gt;&gt;1 = 11 and (-3+0)&gt;&gt;1 = -2.
		/// </summary>
		private void averageCoordinates(int[] other_x, int[] other_y, Rectangle[] bounds)
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				bounds[i].x = (bounds[i].x + other_x[i]) >> 1;
				bounds[i].y = (bounds[i].y + other_y[i]) >> 1;
			}
		}

		private void backupCoordinates(Rectangle[] bounds, int[] new_backup_x, int[] new_backup_y)
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				new_backup_x[i] = bounds[i].x;
				new_backup_y[i] = bounds[i].y;
			}
		}

		private void restoreCoordinates(int[] backup_x, int[] backup_y, Rectangle[] bounds)
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				bounds[i].x = backup_x[i];
				bounds[i].y = backup_y[i];
			}
		}

		/// <summary>
		/// Mirrors each box about y = 0 and reverses the vertical order, so a downward sweep acts
		/// upward. Example: y 10, height 5 becomes -15, and a second flip gives 10 again.
		/// </summary>
		private void flipY()
		{
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				Rectangle bound = bounds[i];
				bound.y = -(bound.y + bound.height);
			}
		}

		/**
		 * Places the nodes in the current order on top of a skyline that grows downwards.
		 */
		private void sweep()
		{
			// Bounding box of all boxes. The skyline starts at its top edge.
			int min_x, min_y;
			min_x = min_y = int.MaxValue;
			int max_x, max_y;
			max_x = max_y = int.MinValue;
			for (int i = bounds.Length - 1; i >= 0; --i)
			{
				Rectangle r = bounds[i];
				if (r.x < min_x)
				{
					min_x = r.x;
				}
				if (r.y < min_y)
				{
					min_y = r.y;
				}
				if (r.x + r.width > max_x)
				{
					max_x = r.x + r.width;
				}
				if (r.y + r.height > max_y)
				{
					max_y = r.y + r.height;
				}
			}
			Rectangle starting_rect = new Rectangle(min_x, min_y, max_x - min_x, max_y - min_y);

			// Skyline of Intervals ordered by x. The single start interval reaches 10 beyond the
			// bounding box on both sides, so the searches below always find a first and a last
			// cell.
			PointPath horizontal_slice = new PointPath();
			horizontal_slice.Add(new Interval(starting_rect.y, starting_rect.x - 10, starting_rect.x + starting_rect.width + 10));
			for (int g = 0; g < nodes.Length; ++g)
			{
				Rectangle r = bounds[nodes[g].Index];
				int r_beginY = r.y, r_beginX = r.x, r_endX = r.x + r.width;
				CellCursor first_cell = null, last_cell = null;
				int level = starting_rect.y;
				CellCursor cell = horizontal_slice.FirstCell;
				// Finds the first interval that reaches past the box's left edge.
				while (cell != null)
				{
					Interval line = (Interval) cell.Info;
					if (r_beginX < line.End)
					{
						first_cell = cell;
						level = System.Math.Max(level, line.Level);
						break;
					}
					cell = cell.Next();
				}
				// Continues across the covered intervals, taking the highest level (largest y),
				// until an interval reaches the right edge.
				while (cell != null)
				{
					Interval line = (Interval) cell.Info;
					level = System.Math.Max(level, line.Level);
					if (r_endX <= line.End)
					{
						last_cell = cell;
						break;
					}
					cell = cell.Next();
				}

				// A fixed box that pokes above the skyline stays where it is. The skyline is
				// raised to its bottom only where it lies lower, and deeper parts are kept.
				if (IsFixed(nodes[g]) && level > r_beginY)
				{
					int bottom = r_beginY + r.height;
					Interval blocked_line = new Interval(bottom, r_beginX, r_endX);
					Interval first_line = (Interval) first_cell.Info;
					Interval last_line = (Interval) last_cell.Info;
					if (first_cell != last_cell)
					{
						Interval previous_line = first_line;
						CellCursor next_cell = first_cell.Next();
						// When the first interval is lower than the box bottom, it is split at the
						// box's left edge and the new right part gets the bottom level. The last
						// interval is split the same way at the right edge.
						if (first_line.Level < blocked_line.Level)
						{
							horizontal_slice.InsertAfter(previous_line = new Interval(bottom, r_beginX, first_line.End), first_cell);
							first_line.End = r_beginX;
						}
						if (last_line.Level < blocked_line.Level)
						{
							horizontal_slice.InsertBefore(new Interval(bottom, last_line.Start, r_endX), last_cell);
							last_line.Start = r_endX;
						}
						cell = next_cell;
						while (cell != last_cell)
						{
							Interval line = (Interval) cell.Info;
							// Inner intervals above the bottom are lowered to it. A run of such
							// intervals is merged into the previous one when that one already has
							// this level.
							if (line.Level <= bottom)
							{
								line.Level = bottom;
								if (previous_line.Level != bottom)
								{
									previous_line = line;
								}
								else
								{
									horizontal_slice.RemoveCell(cell);
									previous_line.End = line.End;
								}
							}
							else
							{
								previous_line = line;
							}
							cell = cell.Next();
						}
						// Zero-length leftovers of the split end intervals are removed.
						if (first_line.End == first_line.Start)
						{
							horizontal_slice.RemoveCell(first_cell);
						}
						if (last_line.End == last_line.Start)
						{
							horizontal_slice.RemoveCell(last_cell);
						}
					}
					else if (first_line.Level < blocked_line.Level)
					{
						// A box covering exactly one interval just replaces it. Otherwise the
						// interval is split into left rest, blocked part and right rest.
						if (first_line.Start == r_beginX && first_line.End == r_endX)
						{
							first_cell.Info = blocked_line;
						}
						else
						{
							Interval rest_line = new Interval(first_line.Level, r_endX, first_line.End);
							first_line.End = r_beginX;
							last_cell = horizontal_slice.InsertAfter(rest_line, first_cell);
							horizontal_slice.InsertAfter(blocked_line, first_cell);
							if (first_line.End == first_line.Start)
							{
								horizontal_slice.RemoveCell(first_cell);
							}
							if (rest_line.End == rest_line.Start)
							{
								horizontal_slice.RemoveCell(last_cell);
							}
						}
					}
				}
				else
				{
					// A movable box only moves down. Example: top 40, skyline level 55 gives new
					// top 55, and the skyline over the box becomes 55 + height.
					int new_y = System.Math.Max(r_beginY, level);
					int bottom = new_y + r.height;
					r.y = new_y;
					Interval placed_line = new Interval(bottom, r_beginX, r_endX);
					Interval first_line = (Interval) first_cell.Info;
					Interval last_line = (Interval) last_cell.Info;
					// The box spans several intervals. The end intervals are trimmed to the box
					// edges, the inner ones are dropped, and the new level is inserted between
					// them.
					if (first_cell != last_cell)
					{
						first_line.End = r_beginX;
						last_line.Start = r_endX;
						cell = first_cell.Next();
						while (cell != last_cell)
						{
							horizontal_slice.RemoveCell(cell);
							cell = cell.Next();
						}
						horizontal_slice.InsertAfter(placed_line, first_cell);
						if (first_line.End == first_line.Start)
						{
							horizontal_slice.RemoveCell(first_cell);
						}
						if (last_line.End == last_line.Start)
						{
							horizontal_slice.RemoveCell(last_cell);
						}
					}
					else if (first_line.Start == r_beginX && first_line.End == r_endX)
					{
						// The box spans exactly one interval's range, so the new level replaces
						// it.
						first_cell.Info = placed_line;
					}
					else
					{
						// The box lies inside one interval, which is split into left rest, new
						// level and right rest. Empty rests are removed.
						Interval rest_line = new Interval(first_line.Level, r_endX, first_line.End);
						first_line.End = r_beginX;
						last_cell = horizontal_slice.InsertAfter(rest_line, first_cell);
						horizontal_slice.InsertAfter(placed_line, first_cell);
						if (first_line.End == first_line.Start)
						{
							horizontal_slice.RemoveCell(first_cell);
						}
						if (rest_line.End == rest_line.Start)
						{
							horizontal_slice.RemoveCell(last_cell);
						}
					}
				}
			}
		}

		/// <summary>
		/// A node counts as fixed only when the provider exists and returns true for it.
		/// </summary>
		internal bool IsFixed(Node node)
		{
			return fixedNodeDp != null && fixedNodeDp.GetBool(node);
		}

		/**
		 * Determines whether the second rectangle lies within the first one.
		 */
		internal static bool Intersects(Rectangle r1, Rectangle r2)
		{
			// Tests containment, not mere overlap. Both boxes need positive width and height.
			// Example: r1 (0,0,10,10) contains r2 (2,2,5,5), but not r2 (8,2,5,5).
			if (r1.width > 0)
			{
				if (r1.height <= 0)
				{
					return false;
				}
				if (r2.width <= 0)
				{
					return false;
				}
				if (r2.height > 0)
				{
					if (r2.x < r1.x)
					{
						return false;
					}
					if (r2.x + r2.width > r1.x + r1.width)
					{
						return false;
					}
					if (r2.y < r1.y)
					{
						return false;
					}
					return (r2.y + r2.height <= r1.y + r1.height);
				}
			}
			return false;
		}

		/// <summary>
		/// Orders boxes for the sweep. A fixed and a movable box overlapping in x are ordered by
		/// the fixed box, so it comes first unless the movable box lies wholly above it. All other
		/// pairs go by center y, with ties putting the higher node index first.
		/// </summary>
		internal sealed class NodeComparer : IComparer, Comparers.IPartialOrder
		{
			private readonly ShuffleLayouter enclosingInstance;

			public int Compare(System.Object o1, System.Object o2)
			{
				Node node1 = (Node) o1;
				Rectangle r1 = enclosingInstance.bounds[node1.Index];
				Node node2 = (Node) o2;
				Rectangle r2 = enclosingInstance.bounds[node2.Index];
				bool r1_isFixed = enclosingInstance.IsFixed(node1);
				bool r2_isFixed = enclosingInstance.IsFixed(node2);
				// Boxes that only touch in x also count as overlapping.
				if (r1_isFixed != r2_isFixed && r1.x <= r2.x + r2.width && r1.x + r1.width >= r2.x)
				{
					if (!r1_isFixed)
					{
						if (r1.y + r1.height < r2.y)
						{
							return -1;
						}
						return 1;
					}
					else
					{
						if (r2.y + r2.height < r1.y)
						{
							return 1;
						}
						return -1;
					}
				}
				int result_y_overlap = Comparers.Compare(r1.y + r1.height * 0.5, r2.y + r2.height * 0.5);
				if (result_y_overlap == 0)
				{
					return Comparers.Compare(((Node) o2).Index, ((Node) o1).Index);
				}
				else
				{
					return result_y_overlap;
				}
			}

			internal NodeComparer(ShuffleLayouter enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
		}

		private sealed class OverlapResolver : IntersectionAlgorithm.IIntersectionHandler
		{
			private readonly ShuffleLayouter enclosingInstance;

			public OverlapResolver(ShuffleLayouter enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			public void OnOverlap(System.Object o1, System.Object o2)
			{
				// Shrinks a pair of overlapping boxes in x when the chosen criterium says the
				// overlap should be resolved sideways. Other pairs are left for the vertical
				// sweep.
				Rectangle r1 = ((RectangleItem) o1).Bounds;
				Rectangle r2 = ((RectangleItem) o2).Bounds;
				Rectangle intersection = r1.CreateIntersection(r2);
				// Touching boxes with a zero-size intersection are ignored.
				if (intersection.width == 0 || intersection.height == 0)
				{
					return;
				}
				bool shrinkHorizontally;
				if (enclosingInstance.horizontalOverlapCriterium == 0)
				{
					shrinkHorizontally = intersection.width < intersection.height;
				}
				else if (enclosingInstance.horizontalOverlapCriterium == 1)
				{
					shrinkHorizontally = Math.Abs(r1.x - r2.x + (r1.width - r2.width) / 2) > Math.Abs(r1.y - r2.y + (r1.height - r2.height) / 2);
				}
				else if (Intersects(r1, r2))
				{
					// When one box contains the other, cy and cx are the smallest shifts that
					// would clear it vertically and horizontally. The cheaper axis is chosen.
					int cy = Math.Min(r2.y + r2.height - r1.y, r1.y + r1.height - r2.y);
					int cx = Math.Min(r2.x + r2.width - r1.x, r1.x + r1.width - r2.x);
					shrinkHorizontally = cx < cy;
				}
				else if (Intersects(r2, r1))
				{
					int cy = Math.Min(r1.y + r1.height - r2.y, r2.y + r2.height - r1.y);
					int cx = Math.Min(r1.x + r1.width - r2.x, r2.x + r2.width - r1.x);
					shrinkHorizontally = cx < cy;
				}
				else
				{
					shrinkHorizontally = intersection.width < intersection.height;
				}
				if (!shrinkHorizontally)
				{
					return;
				}
				if (r2.x >= r1.x && r2.x < r1.x + r1.width)
				{
					// The overlap is split between the boxes, rounded up so none is left. Example:
					// r1 (0, width 10), r2 (6, width 10): overlap 4, removal 2, r1 ends at 8 and
					// r2 starts at 8. The boxes are changed only if both keep positive width.
					int minimalRemoval = (1 + r1.x + r1.width - r2.x) / 2;
					if (minimalRemoval < r1.width && minimalRemoval < r2.width)
					{
						r1.width -= minimalRemoval;
						r2.x += minimalRemoval;
						r2.width -= minimalRemoval;
					}
				}
				else if (r1.x >= r2.x && r1.x < r2.x + r2.width)
				{
					int minimalRemoval = (1 + r2.x + r2.width - r1.x) / 2;
					if (minimalRemoval < r1.width && minimalRemoval < r2.width)
					{
						r2.width -= minimalRemoval;
						r1.x += minimalRemoval;
						r1.width -= minimalRemoval;
					}
				}
			}
		}

		/// <summary>
		/// One segment of the sweep's skyline: Level is its y, and Start to End is its x range.
		/// </summary>
		internal class Interval
		{
			internal int Level;
			internal int Start;
			internal int End;

			internal Interval(int y, int x1, int x2)
			{
				this.Level = y;
				this.Start = x1;
				this.End = x2;
			}

			public override string ToString()
			{
				return string.Concat(new object[] { "y=", Level, " x1=", Start, " x2=", End });
			}
		}

		/// <summary>
		/// Wraps a box for the intersection search. Shape is taken once at construction, so later
		/// width changes made through Bounds do not alter it.
		/// </summary>
		internal class RectangleItem : IBoundingBoxProvider
		{
			public Rectangle Bounds;
			private RectD shape;

			internal RectangleItem(Rectangle realOne)
			{
				this.Bounds = realOne;
				this.shape = new RectD(realOne.x, realOne.y, realOne.width, realOne.height);
			}

			public virtual RectD Shape
			{
				get
				{
					return this.shape;
				}
			}
		}
	}
}
