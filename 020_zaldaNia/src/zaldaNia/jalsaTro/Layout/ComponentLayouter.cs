/*
 * Splits a graph into components and lays each one out on its own with the core layouter. It then
 * arranges the finished components according to the packing style. PerformLayout numbers the nodes
 * through AssignComponentNumbers and ComputeComponents, then hides the whole graph and shows one
 * component at a time, so that the core layout and the bounds see only that component.
 * PlaceComponentBoxes then positions one padded box per component: at its old center, in a single
 * row or column, in rectangle rows, or packed on an occupancy grid built by CreateOccupancyGrid,
 * RasterizeSegment and the OccupancyGrid search. TranslateComponent and MoveEdgeLabels finally
 * move nodes, bends and edge labels by each box's offset. The components array is filled at the
 * start of PerformLayout and cleared in its finally block, so the comparers and the StyleNone
 * branch only work while a layout is running.
 */
namespace zaldaNia.jalsaTro.Layout
{
	using System;
	using System.Text;
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Algorithms.Util;
	using zaldaNia.jalsaTro.Layout.Grouping;
	using zaldaNia.jalsaTro.Layout.Organic;
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Util.Geom;

	/// <summary>
	/// Wraps a core layouter. Each component gets its own core layout, and then the components are
	/// arranged so that they sit side by side instead of on top of each other.
	/// </summary>
	public class ComponentLayouter : CoreDelegatingLayouter
	{
		/// <summary>
		/// Orders boxed component indices by the x of each component's pre-layout center. It reads
		/// layouter.components, so it only works during PerformLayout; the single-row style uses it
		/// when the from-sketch flag is set.
		/// </summary>
		private sealed class ComponentXComparer : System.Collections.IComparer
		{
			private readonly ComponentLayouter layouter;
			public ComponentXComparer(ComponentLayouter layouter)
			{
				this.layouter = layouter;
			}
			
			public int Compare(object o1,object o2)
			{
				// The order arrays hold int? values, and a boxed int? that has a value unboxes as
				// a plain int, so this cast is valid.
				int first = (int)o1;
				int second = (int)o2;
				return SortHelper.Compare(this.layouter.components[first].layoutCenter.xCoord,this.layouter.components[second].layoutCenter.xCoord);
			}
		}

		/// <summary>
		/// Vertical counterpart of ComponentXComparer, used by the single-column style to keep the
		/// components' old top-to-bottom order.
		/// </summary>
		private sealed class ComponentYComparer : System.Collections.IComparer
		{
			private readonly ComponentLayouter layouter;
			public ComponentYComparer(ComponentLayouter layouter)
			{
				this.layouter = layouter;
			}
			
			public int Compare(object o1,object o2)
			{
				int first = (int)o1;
				int second = (int)o2;
				return SortHelper.Compare(this.layouter.components[first].layoutCenter.yCoord,this.layouter.components[second].layoutCenter.yCoord);
			}
		}

		/// <summary>
		/// Per-component record built in PerformLayout: the member nodes and edges, two mean
		/// centers, and several rectangles that are captured before and after the core layout.
		/// </summary>
		internal sealed class ComponentInfo
		{
			internal NodeList nodes;
			internal EdgeList edges;
			/// <summary>
			/// Mean of the node centers after the component's core layout. It is summed from the
			/// constructor's zero value, so each layout run needs a fresh instance.
			/// </summary>
			internal AbstractPoint.Double originalCenter;

			/// <summary>
			/// Bounds after the core layout; the row and column styles read its height or width to
			/// center the boxes.
			/// </summary>
			internal RectangleBase.Double bounds;

			/// <summary>
			/// Mean of the node centers before the core layout. StyleNone moves the component back
			/// by the difference between this center and originalCenter.
			/// </summary>
			internal AbstractPoint.Double layoutCenter;
			/// <summary>
			/// Bounds of the component as it was before the core layout ran.
			/// </summary>
			internal RectangleBase.Double labelBounds;
			/// <summary>
			/// Post-layout bounds enlarged by componentSpacing, and rounded up to whole grid cells
			/// when gridSpacing is positive. PlaceComponentBoxes receives it as the box to
			/// position.
			/// </summary>
			internal RectangleBase.Double gridBox;
			/// <summary>
			/// The same post-layout bounds, used as the reference rectangle that TranslateComponent
			/// moves away from.
			/// </summary>
			internal RectangleD bbox;
			/// <summary>
			/// Decides whether the core layout runs on this component. It is true when no
			/// LayoutNodeDpKey provider exists, or when any node of the component returns true from
			/// that provider.
			/// </summary>
			internal bool labelFree = true;
			public ComponentInfo()
			{
				this.nodes = new NodeList();
				this.edges = new EdgeList();
				this.originalCenter = new AbstractPoint.Double();
				bounds = new RectangleBase.Double();
				this.layoutCenter = new AbstractPoint.Double();
				this.labelBounds = new RectangleBase.Double();
				gridBox = new RectangleBase.Double();
			}
		}

		/// <summary>
		/// Rectangular bitmap of occupied cells, stored row-major. The cell at absolute cell
		/// coordinate (x, y) has index (y - originY) * width + (x - originX). shiftX and shiftY add
		/// up every successful move of the origin, so after placement they give how many cells the
		/// component must move.
		/// </summary>
		internal sealed class OccupancyGrid
		{
			internal int width;

			internal int height;

			internal int originX;
			internal int originY;
			internal int shiftX;

			internal int shiftY;
			internal zaldaNia.jalsaTro.Util.BitSet cells;
			/// <summary>
			/// Shifts start at zero, so they count only moves made after construction, not the
			/// starting origin.
			/// </summary>
			internal OccupancyGrid(int originX,int originY,int width,int height)
			{
				this.width = width;
				this.height = height;
				this.originX = originX;
				this.shiftX = 0;
				this.originY = originY;
				shiftY = 0;
				cells = new zaldaNia.jalsaTro.Util.BitSet(width * height);
			}
			
			/// <summary>
			/// Total horizontal cell shift so far; ArrangeOnGrid multiplies it by the cell width to
			/// get the drawing offset.
			/// </summary>
			internal int GetShiftX()
			{
				return this.shiftX;
			}
			
			internal int GetShiftY()
			{
				return shiftY;
			}
			
			/// <summary>
			/// Marks the block of columns x1 up to x2 (as passed to SetCellRange) on every row from
			/// y1 to y2 - 1. Callers pass x2 and y2 as exclusive ends, and SetCellRange throws
			/// unless x2 is below originX + width.
			/// </summary>
			internal void FillColumnSpan(int x1,int y1,int x2,int y2)
			{
				for(int y = y1; y < y2; y++)
				{
					this.SetCellRange(x1,x2,y,true);
				}
			}
			
			/// <summary>
			/// Marks every cell that lies between set cells both in its row and in its column. For
			/// example, the inside of a closed ring of cells becomes solid, while cells outside the
			/// ring's row or column extent stay clear.
			/// </summary>
			internal void FillEnclosedCells()
			{
				int[] rowMin = new int[height];
				int[] rowMax = new int[height];
				int[] columnMin = new int[width];
				int[] columnMax = new int[width];
				// rowMin starts at width and rowMax at -1, so a row without set cells makes the
				// later column loop run zero times. The column arrays work the same way with
				// height.
				for(int i = 0; i < rowMin.Length; i++)
				{
					rowMin[i] = width;
					rowMax[i] = -1;
				}
				for(int i = 0; i < columnMin.Length; i++)
				{
					columnMin[i] = height;
					columnMax[i] = -1;
				}
				
				// The first pass records, for each row and each column, the smallest and largest
				// coordinate of a set cell.
				int index = this.cells.NextSetBit(0);
				while(index >= 0)
				{
					int column = index % width;
					int row = index / width;
					rowMin[row] = Math.Min(rowMin[row],column);
					columnMin[column] = Math.Min(columnMin[column],row);
					rowMax[row] = Math.Max(rowMax[row],column);
					columnMax[column] = Math.Max(columnMax[column],row);
					index = this.cells.NextSetBit(index + 1);
				}
				
				int rowOffset = 0;
				for(int row = 0; row < height; row++)
				{
					// Walks the columns strictly inside the row's extent. A column whose vertical
					// extent covers this row starts a run that extends over the following covered
					// columns before the run is set.
					for(int column = rowMin[row]; column < rowMax[row]; column++)
					{
						if(columnMin[column] <= row && columnMax[column] >= row)
						{
							int end = column + 1;
							while(columnMin[end] <= row && columnMax[end] >= row)
							{
								end++;
							}
							
							this.cells.Set(rowOffset + column,rowOffset + end);
						}
					}
					
					// rowOffset tracks row * width, so rowOffset + column is the bit index of the
					// cell.
					rowOffset += width;
				}
			}
			
			/// <summary>
			/// Moves this grid so its center lands on (centerX, centerY), then searches outward for
			/// the nearest position that does not overlap placed, and merges its cells into placed.
			/// Every candidate is an offset from the centered position, because TryOffset undoes a
			/// move that fails.
			/// </summary>
			internal void PlaceComponentCells(ComponentLayouter.OccupancyGrid placed,int centerX,int centerY,
				double aspectRatio,bool circular)
			{
				// Integer division picks the middle cell; for width 5 and originX 10 the own
				// center is 12.
				int ownCenterX = this.originX + width / 2;
				int ownCenterY = this.originY + height / 2;
				// MoveOrigin also adds to the shift, so the centering move becomes part of the
				// final translation.
				this.MoveOrigin(centerX - ownCenterX,centerY - ownCenterY);
				if(circular)
				{
					int radius = 0;
					// The radius keeps growing until a ring position is free. This always ends,
					// because at a large enough radius the candidate lies outside placed's extent
					// and Overlaps returns false.
					while(!this.TryPlaceOnRing(placed,0,0,radius))
					{
						radius++;
					}
				}
				else if(!this.TryOffset(placed,0,0))
				{
					// The searched area grows as a rectangle of half-size columns by rows. Each
					// round adds either one column on both sides or one row on top and bottom,
					// whichever keeps columns/rows closer to aspectRatio.
					int columns = 0;
					int rows = 0;
					bool done = false;
					while(!done)
					{
						// Both ratios are folded to be at least 1, so the smaller one is the step
						// whose shape is nearer aspectRatio. On the first round rows is 0, so
						// widerRatio is +Infinity, and tallerRatio is 0, which becomes +Infinity
						// when inverted. Infinity is not less than infinity, so a row is added
						// first. With aspectRatio 1, the next round compares 1 against +Infinity
						// and adds a column.
						double widerRatio = (double)(columns + 1) / (double)rows / aspectRatio;
						double tallerRatio = (double)columns / (double)(rows + 1) / aspectRatio;
						if(widerRatio < 1d)
						{
							widerRatio = 1d / widerRatio;
						}
						
						if(tallerRatio < 1d)
						{
							tallerRatio = 1d / tallerRatio;
						}
						
						if(widerRatio < tallerRatio)
						{
							// A new column pair is tried first on the center row and then on rows
							// 1 through rows above and below; the search stops at the first free
							// position.
							columns++;
							done = this.TryOffset(placed,-columns,0) || this.TryOffset(placed,columns,0);
							for(int row = 1; !done && row <= rows; row++)
							{
								done = this.TryOffset(placed,-columns,-row) || this.TryOffset(placed,-columns,row) ||
									this.TryOffset(placed,columns,-row) || this.TryOffset(placed,columns,row);
							}
						}
						else
						{
							// A new row pair is tried first on the center column and then on
							// columns 1 through columns to the right and left.
							rows++;
							done = this.TryOffset(placed,0,-rows) || this.TryOffset(placed,0,rows);
							for(int column = 1; !done && column <= columns; column++)
							{
								done = this.TryOffset(placed,column,-rows) || this.TryOffset(placed,column,rows) ||
									this.TryOffset(placed,-column,-rows) || this.TryOffset(placed,-column,rows);
							}
						}
					}
				}
				
				// placed grows in place, so the next component is tested against all components
				// placed so far.
				placed.MergeGrid(this);
			}
			
			/// <summary>
			/// Tries positions on a rasterized circle of the given radius around (centerX,
			/// centerY). It walks one octant and tests the eight mirrored points at each step, and
			/// returns true at the first free one. Radius 0 tests only the center.
			/// </summary>
			internal bool TryPlaceOnRing(ComponentLayouter.OccupancyGrid placed,int centerX,int centerY,
				int radius)
			{
				if(radius == 0)
				{
					return this.TryOffset(placed,centerX,centerY);
				}
				
				int dx = radius;
				int dy = 0;
				// error starts at radius squared and decides when dx steps inward. For radius 1
				// the first step tests (±1,0) and (0,±1); error stays at 1, so dx drops to 0, dy
				// rises to 1, and the loop ends. For radius 2 the axis points at distance 2 come
				// first and then the four (±1,±1) diagonals.
				int limit = radius * radius;
				int error = limit;
				while(dx >= dy)
				{
					if(this.TryOffset(placed,centerX + dx,centerY + dy) ||
						this.TryOffset(placed,centerX + dx,centerY - dy) ||
						this.TryOffset(placed,centerX - dx,centerY + dy) ||
						this.TryOffset(placed,centerX - dx,centerY - dy) ||
						this.TryOffset(placed,centerX + dy,centerY + dx) ||
						this.TryOffset(placed,centerX + dy,centerY - dx) ||
						this.TryOffset(placed,centerX - dy,centerY + dx) ||
						this.TryOffset(placed,centerX - dy,centerY - dx))
					{
						return true;
					}
					
					if(error >= limit)
					{
						error += 2 - (2 * dx) + (2 * dy);
						dx--;
					}
					else
					{
						error += 1 + (2 * dy);
					}
					
					dy++;
				}
				
				return false;
			}
			
			/// <summary>
			/// Moves the origin by (dx, dy) and keeps the move, adding it to the shift, only when
			/// the grid no longer overlaps placed. Otherwise it restores the origin, so the shift
			/// changes only on success.
			/// </summary>
			private bool TryOffset(ComponentLayouter.OccupancyGrid placed,int dx,int dy)
			{
				originX += dx;
				this.originY += dy;
				if(!this.Overlaps(placed))
				{
					this.shiftX += dx;
					shiftY += dy;
					return true;
				}
				
				originX -= dx;
				this.originY -= dy;
				return false;
			}
			
			/// <summary>
			/// x and y are absolute cell coordinates; any cell outside the grid's rectangle throws
			/// IndexOutOfRangeException instead of writing into a neighboring row.
			/// </summary>
			public void SetCell(int x,int y,bool value)
			{
				if(x < originX || x >= originX + width || y < this.originY || y >= this.originY + height)
				{
					throw new IndexOutOfRangeException();
				}
				
				if(value)
				{
					this.cells.Set((y - this.originY) * width + x - originX);
				}
				else
				{
					this.cells.Clear((y - this.originY) * width + x - originX);
				}
			}
			
			/// <summary>
			/// Sets or clears the cells from x1 up to x2 on row y through a BitSet range call. The
			/// bounds check requires x2 to be below originX + width, which is why callers leave
			/// padding around the occupied area.
			/// </summary>
			public void SetCellRange(int x1,int x2,int y,bool value)
			{
				if(x1 < originX || x2 >= originX + width || y < this.originY || y >= this.originY + height)
				{
					throw new IndexOutOfRangeException();
				}
				
				if(value)
				{
					this.cells.Set((y - this.originY) * width + x1 - originX,(y - this.originY) * width + x2 - originX);
				}
				else
				{
					this.cells.Clear((y - this.originY) * width + x1 - originX,(y - this.originY) * width + x2 - originX);
				}
			}
			
			/// <summary>
			/// Unlike TryOffset, this moves unconditionally and always counts the move in the
			/// shift.
			/// </summary>
			public void MoveOrigin(int dx,int dy)
			{
				originX += dx;
				this.originY += dy;
				this.shiftX += dx;
				shiftY += dy;
			}
			
			/// <summary>
			/// ORs the set cells of other into this grid. When other's rectangle is not fully
			/// inside this one, the grid is first enlarged to the union of both rectangles. Each
			/// bit of other is converted to an absolute cell and then to this grid's index.
			/// </summary>
			public void MergeGrid(ComponentLayouter.OccupancyGrid other)
			{
				if(other.originX < originX || other.originX >= originX + width || other.originY < this.originY ||
					other.originY >= this.originY + height || other.originX + other.width > originX + width ||
					other.originY + other.height > this.originY + height)
				{
					this.ResizeGrid(Math.Min(other.originX,originX),Math.Min(other.originY,this.originY),Math.Max(other.originX + other.width,originX + width),Math.Max(
						other.originY + other.height,this.originY + height));
				}
				
				int index = other.cells.NextSetBit(0);
				while(index >= 0)
				{
					int x = index % other.width + other.originX;
					int y = index / other.width + other.originY;
					int target = x - originX + (y - this.originY) * width;
					this.cells.Set(target);
					index = other.cells.NextSetBit(index + 1);
				}
			}
			
			/// <summary>
			/// Reallocates the bitmap to cover [minX, maxX) by [minY, maxY) and copies each set
			/// cell by its absolute coordinates. The new bounds must contain every set cell;
			/// MergeGrid passes the union of both rectangles for this reason. The shift is left
			/// unchanged.
			/// </summary>
			internal void ResizeGrid(int minX,int minY,int maxX,int maxY)
			{
				int newWidth = maxX - minX;
				zaldaNia.jalsaTro.Util.BitSet resized = new zaldaNia.jalsaTro.Util.BitSet(newWidth * (maxY - minY));
				for(int index = this.cells.NextSetBit(0); index >= 0; )
				{
					int x = index % width + originX;
					int y = index / width + this.originY;
					resized.Set(x - minX + (y - minY) * newWidth);
					index = this.cells.NextSetBit(index + 1);
				}
				
				this.cells = resized;
				originX = minX;
				this.originY = minY;
				width = newWidth;
				height = maxY - minY;
			}
			
			/// <summary>
			/// Returns false at once when the two rectangles do not intersect. Otherwise it walks
			/// the set cells of both grids inside a shared band in row-major order, like a merge of
			/// two sorted lists, and reports an overlap as soon as both stand on the same absolute
			/// cell.
			/// </summary>
			public bool Overlaps(ComponentLayouter.OccupancyGrid other)
			{
				if(other.originX >= originX + width || other.originY >= this.originY + height || other.originX + other.width <= originX || other.originY +
					other.height <= this.originY)
				{
					return false;
				}
				
				int minX = Math.Max(this.originX,other.originX);
				int maxX = Math.Min(this.originX + this.width,other.originX + other.width);
				int minY = Math.Max(this.originY,other.originY);
				int maxY = Math.Max(this.originY + this.height,other.originY + other.height);
				if(minX >= maxX || minY >= maxY)
				{
					return false;
				}
				
				// Both searches start at the band's top-left corner and return grid-local bit
				// indices, or -1 when no set cell remains.
				int own = this.FindCellInBandFrom(minX,minY,minX,minY,maxX,maxY);
				int others = other.FindCellInBandFrom(minX,minY,minX,minY,maxX,maxY);
				while(own >= 0 && others >= 0)
				{
					int ownX = own % this.width + this.originX;
					int otherX = others % other.width + other.originX;
					int ownY = own / this.width + this.originY;
					int otherY = others / other.width + other.originY;
					if(ownY == otherY && ownX == otherX)
					{
						return true;
					}
					
					// Positions are compared by row and then by column. The grid that is behind
					// jumps straight to the first set cell at or after the other grid's position,
					// so cells that cannot match are skipped. When either side runs out, the loop
					// ends with false.
					if(ownY > otherY || (ownY == otherY && ownX > otherX))
					{
						others = other.FindCellInBandFrom(ownX,ownY,minX,minY,maxX,maxY);
					}
					else
					{
						own = this.FindCellInBandFrom(otherX,otherY,minX,minY,maxX,maxY);
					}
				}
				
				return false;
			}
			
			/// <summary>
			/// Static form of FindCellInBandFrom that takes the grid as an argument; the search
			/// steps are the same.
			/// </summary>
			internal static int FindCellInBand(ComponentLayouter.OccupancyGrid grid,
				int x,int y,int minX,int minY,int maxX,int maxY)
			{
				// The start cell and band are converted to grid-local coordinates; the result is a
				// bit index of this grid.
				int index = x - grid.originX + (y - grid.originY) * grid.width;
				minX -= grid.originX;
				maxX -= grid.originX;
				minY -= grid.originY;
				maxY -= grid.originY;
				if(!(index >= 0 && index % grid.width >= minX && index % grid.width < maxX &&
					index / grid.width >= minY && index / grid.width < maxY))
				{
					// A start outside the band moves to the start of the next row when its column
					// is at or past minX, or to column minX of the same row.
					if(index % grid.width >= minX)
					{
						index += grid.width - index % grid.width;
					}
					else
					{
						index += minX - index % grid.width;
					}
				}
				
				while(true)
				{
					index = grid.cells.NextSetBit(index);
					if(index < 0)
					{
						return -1;
					}
					
					int column = index % grid.width;
					int row = index / grid.width;
					if(column >= minX && column < maxX && row >= minY && row < maxY)
					{
						return index;
					}
					
					if(column >= minX)
					{
						index += grid.width - column;
					}
					else
					{
						index += minX - column;
					}
				}
			}
			
			/// <summary>
			/// Finds the first set cell at or after absolute position (x, y) in row-major order
			/// whose column lies in [minX, maxX) and whose row lies in [minY, maxY); it returns the
			/// grid-local bit index or -1.
			/// </summary>
			public int FindCellInBandFrom(int x,int y,int minX,int minY,int maxX,int maxY)
			{
				// Everything below works in grid-local coordinates, so the band limits are shifted
				// by the origin as well.
				int index = x - originX + (y - this.originY) * width;
				minX -= originX;
				maxX -= originX;
				minY -= this.originY;
				maxY -= this.originY;
				// A start outside the band is moved forward: to the start of the next row when its
				// column is at or past minX, or to column minX of the same row.
				if(!(index >= 0 && index % width >= minX && index % width < maxX &&
					index / width >= minY && index / width < maxY))
				{
					if(index % width >= minX)
					{
						index += width - index % width;
					}
					else
					{
						index += minX - index % width;
					}
				}
				
				while(true)
				{
					// The loop skips set bits outside the column band. With width 10 and local
					// band columns 3 to 5, a bit at index 27 (column 7) moves the search to index
					// 30, the start of the next row. A bit at index 31 (column 1) then moves it to
					// index 33, column minX. The scan ends only when no set bit is left.
					index = this.cells.NextSetBit(index);
					if(index < 0)
					{
						return -1;
					}
					
					int column = index % width;
					int row = index / width;
					if(column >= minX && column < maxX && row >= minY && row < maxY)
					{
						return index;
					}
					
					if(column >= minX)
					{
						index += width - column;
					}
					else
					{
						index += minX - column;
					}
				}
			}
			
			/// <summary>
			/// Renders the grid as text, with '#' for a set cell, '.' for a clear one and one line
			/// per row, after a line giving the origin.
			/// </summary>
			public override string ToString()
			{
				StringBuilder text = new StringBuilder(width * height + height + 1);
				int index = 0;
				for(int row = 0; row < height; )
				{
					for(int column = 0; column < width; column++)
					{
						if(this.cells.Get(index))
						{
							text.Append('#');
						}
						else
						{
							text.Append('.');
						}
						
						index++;
					}
					
					text.Append('\n');
					row++;
				}
				
				return "x: " + originX + " y: " + this.originY + "\n" + text.ToString();
			}
		}

		/// <summary>
		/// Pairs a component index with its occupancy grid and the number of set cells. The count
		/// is used only to sort the components by size.
		/// </summary>
		internal sealed class ComponentCell
		{
			internal int index;
			internal ComponentLayouter.OccupancyGrid grid;

			internal int cellCount;
		}

		/// <summary>
		/// Sorts by cellCount in descending order, because the arguments are passed to
		/// SortHelper.Compare in swapped order. The largest component therefore comes first and
		/// becomes the starting grid.
		/// </summary>
		private sealed class CellSizeComparer : System.Collections.IComparer
		{
			public CellSizeComparer()
			{
			}
			
			public int Compare(object o1,object o2)
			{
				ComponentLayouter.ComponentCell first = (ComponentLayouter.ComponentCell)o1;
				ComponentLayouter.ComponentCell second = (ComponentLayouter.ComponentCell)o2;
				return SortHelper.Compare(second.cellCount,first.cellCount);
			}
		}

		/// <summary>
		/// Data provider key. When a provider is registered, only components that contain at least
		/// one node for which it returns true get a core layout; the others keep their coordinates.
		/// </summary>
		public static readonly object LayoutNodeDpKey = 
			"y.layout.ComponentLayouter.LAYOUT_NODE_DPKEY";

		/// <summary>
		/// Data provider key that returns a component id for each node. Nodes with the same id are
		/// grouped together, and edges between different ids are hidden during the layout.
		/// </summary>
		public static readonly object GivenComponentDpKey = 
			"y.layout.ComponentLayouter.GIVEN_COMPONENT_ID_DPKEY";

		/// <summary>
		/// Selects the base style from the style value; the higher flags add modifiers. For
		/// example, 2 | 32 = 34 means single row with the from-sketch ordering.
		/// </summary>
		private const int StyleMask = 31;
		private const int FromSketchModifier = 32;
		private const int NoOverlapModifier = 64;
		/// <summary>
		/// Base styles from StyleFilledGrid upward use grid packing. The field's default value 1
		/// has no named constant here and falls through to the default rectangle-row arrangement.
		/// </summary>
		private const int StyleNone = 0;
		private const int StyleSingleRow = 2;
		private const int StyleSingleColumn = 3;
		private const int StyleFilledGrid = 4;
		private const int StyleGrid = 5;
		private const int StyleFilledCircular = 6;
		private const int StyleCircular = 7;

		/// <summary>
		/// preferredWidth / preferredHeight is the aspect ratio that the rectangle-row style and
		/// the non-circular grid search aim for.
		/// </summary>
		private double preferredWidth;

		private double preferredHeight;
		/// <summary>
		/// A value of zero or less turns off grid snapping and grid-sized boxes; any positive value
		/// is used as the grid step.
		/// </summary>
		private double gridSpacing;
		/// <summary>
		/// Added to each component's box size. In the occupancy grids, half of it is added on every
		/// side of nodes and labels.
		/// </summary>
		private double componentSpacing = 45;
		private bool groupingActive = true;
		private bool componentArrangement = true;
		private sbyte style = 1;
		/// <summary>
		/// Valid only during PerformLayout; the finally block sets it back to null.
		/// </summary>
		private ComponentLayouter.ComponentInfo[] components;
		private bool considerLabels = true;

		public ComponentLayouter(ILayoutStage coreLayouter) : this()
		{
			this.CoreLayouter = coreLayouter;
		}

		/// <summary>
		/// The default preferred size of 400 by 400 gives an aspect ratio of 1.
		/// </summary>
		public ComponentLayouter()
		{
			this.SetPreferredSize(400,400);
		}

		/// <summary>
		/// Sets the preferred size of this component layouter.
		/// </summary>
		/// <param name="width">The preferred width.</param>
		/// <param name="height">The preferred height.</param>
		public virtual void SetPreferredSize(double width,double height)
		{
			// Only the ratio of the two values is read by the layout code shown here.
			preferredWidth = width;
			preferredHeight = height;
		}
		
		/// <summary>
		/// Returns the preferred size of this component layouter.
		/// </summary>
		public virtual Dimension2D PreferredLayoutSize
		{
			get
			{
				return new Dimension2D(preferredWidth,preferredHeight);
			}
		}
		
		public override bool CanLayout(LayoutGraph graph)
		{
			// An empty graph, or one without a core layouter, is reported as layoutable without
			// further checks.
			if(graph.Empty)
			{
				return true;
			}
			
			if(this.CoreLayouter == null)
			{
				return true;
			}
			
			// Hides the whole graph, then shows one component at a time and asks
			// CanApplyCoreLayout about it. It stops at the first refusal and restores every
			// element at the end.
			bool canLayout = true;
			INodeMap compNumber = graph.CreateNodeMap();
			int count = AssignComponentNumbers(graph,compNumber);
			IList[] nodeLists = new ObjectList[count];
			IList[] edgeLists = new ObjectList[count];
			bool[] layoutComponent = new bool[count];
			// Initial list capacity is the average component size, with a minimum of 15; for
			// example, 100 nodes in 4 components gives 25.
			int nodeCapacity = Math.Max(15,graph.N / count);
			int edgeCapacity = Math.Max(15,graph.E / count);
			IDataAccessor layoutNodes = graph.GetDataProvider(LayoutNodeDpKey);
			for(int i = 0; i < count; i++)
			{
				nodeLists[i] = new ObjectList(nodeCapacity);
				edgeLists[i] = new ObjectList(edgeCapacity);
				// Without a LayoutNodeDpKey provider every component is checked; with one, a
				// component is checked only after one of its nodes is flagged.
				layoutComponent[i] = layoutNodes == null;
			}
			
			IEdgeCursor ec = graph.CreateEdgeCursor();
			while(ec.Ok)
			{
				Edge edge = ec.Edge;
				// Each edge is filed under the component of its source node.
				edgeLists[compNumber.GetInt(edge.Source)].Add(edge);
				graph.Hide(edge);
				ec.Next();
			}
			
			INodeCursor nc = graph.CreateNodeCursor();
			while(nc.Ok)
			{
				Node node = nc.Node;
				nodeLists[compNumber.GetInt(node)].Add(node);
				graph.Hide(nc.Node);
				if(layoutNodes != null && layoutNodes.GetBool(node))
				{
					layoutComponent[compNumber.GetInt(node)] = true;
				}
				
				nc.Next();
			}
			
			for(int i = 0; i < count; i++)
			{
				if(!layoutComponent[i])
				{
					continue;
				}
				
				// Nodes are shown before their edges, and edges are hidden before their nodes, so
				// an edge is never visible while its end nodes are hidden.
				for(int j = nodeLists[i].Count - 1; j >= 0; j--)
				{
					graph.Unhide((Node)nodeLists[i].Get(j));
				}
				
				for(int j = edgeLists[i].Count - 1; j >= 0; j--)
				{
					graph.Unhide((Edge)edgeLists[i].Get(j));
				}
				
				// Each checked component overwrites canLayout. Because the loop stops at the first
				// false, the final value is false whenever any component fails.
				canLayout = CanApplyCoreLayout(graph);
				for(int j = edgeLists[i].Count - 1; j >= 0; j--)
				{
					graph.Hide((Edge)edgeLists[i].Get(j));
				}
				
				for(int j = nodeLists[i].Count - 1; j >= 0; j--)
				{
					graph.Hide((Node)nodeLists[i].Get(j));
				}
				
				if(!canLayout)
				{
					break;
				}
			}
			
			// Every component is shown again, the unchecked ones included, so the graph ends up
			// fully visible.
			for(int i = 0; i < count; i++)
			{
				for(int j = nodeLists[i].Count - 1; j >= 0; j--)
				{
					graph.Unhide((Node)nodeLists[i].Get(j));
				}
				
				for(int j = edgeLists[i].Count - 1; j >= 0; j--)
				{
					graph.Unhide((Edge)edgeLists[i].Get(j));
				}
			}
			
			graph.DisposeNodeMap(compNumber);
			return canLayout;
		}

		/// <summary>
		/// Assigns a component number to each node of the given graph and returns the number of components.
		/// </summary>
		protected virtual int AssignComponentNumbers(LayoutGraph graph,INodeMap compNumber
			)
		{
			// Without a GivenComponentDpKey provider, the components come from the graph's
			// structure. With one, nodes that have an id are grouped by id, and nodes without an
			// id fall back to their structural component.
			IDataAccessor givenIds = graph.GetDataProvider(GivenComponentDpKey);
			if(givenIds != null)
			{
				IList ids = new ObjectList();
				DataMap nodesById = new HashMapping();
				// A list stored under the null key collects the nodes without an id. It is removed
				// afterwards, so the map's size counts only real ids.
				nodesById.Put(null,new ObjectList());
				INodeCursor nc = graph.CreateNodeCursor();
				while(nc.Ok)
				{
					Node node = nc.Node;
					object id = givenIds.Get(node);
					IList idNodes = (IList)nodesById.Get(id);
					if(idNodes == null)
					{
						idNodes = new ObjectList();
						nodesById.Put(id,idNodes);
						ids.Add(id);
					}
					
					idNodes.Add(node);
					nc.Next();
				}
				
				IList unassigned = (IList)nodesById.Get(null);
				nodesById.Remove(null);
				// When every node has an id, the component number is the id's position after
				// SortHelper.Sort. Fewer than two distinct ids put every node into component 0.
				if(unassigned.Count == 0)
				{
					if(nodesById.Size() < 2)
					{
						INodeCursor zeroCursor = graph.CreateNodeCursor();
						while(zeroCursor.Ok)
						{
							compNumber.SetInt(zeroCursor.Node,0);
							zeroCursor.Next();
						}
						
						return 1;
					}
					
					SortHelper.Sort(ids,null);
					for(int i = 0; i < ids.Count; i++)
					{
						IIterator it = ((IList)nodesById.Get(ids.Get(i))).GetIterator();
						while(it.HasNext)
						{
							Node node = (Node)it.Next();
							compNumber.SetInt(node,i);
						}
					}
					
					return ids.Count;
				}
				
				// No node carries an id, so only the structure decides.
				if(nodesById.Empty)
				{
					return this.ComputeComponents(graph,compNumber);
				}
				
				// Mixed case. Each structural component that contains a node with an id takes that
				// id's index, and if it holds several ids the last one listed wins. Components
				// without ids get new numbers from ids.Count upward. Example: ids A and B, with
				// components {a(A), u1}, {b(B)} and {u2}, give mapping [0, 1, 2]; u1 becomes 0 and
				// u2 becomes 2. Here ids keep the order in which they were first seen and are not
				// sorted.
				int computed = this.ComputeComponents(graph,compNumber);
				int[] mapping = new int[computed];
				for(int i = 0; i < mapping.Length; i++)
				{
					mapping[i] = -1;
				}
				
				for(int i = 0; i < ids.Count; i++)
				{
					IIterator it = ((IList)nodesById.Get(ids.Get(i))).GetIterator();
					while(it.HasNext)
					{
						Node node = (Node)it.Next();
						mapping[compNumber.GetInt(node)] = i;
					}
				}
				
				int count = ids.Count;
				for(int i = 0; i < mapping.Length; i++)
				{
					if(mapping[i] < 0)
					{
						mapping[i] = count++;
					}
				}
				
				IIterator unassignedIt = unassigned.GetIterator();
				while(unassignedIt.HasNext)
				{
					Node node = (Node)unassignedIt.Next();
					compNumber.SetInt(node,mapping[compNumber.GetInt(node)]);
				}
				
				// Nodes with an id always end up with their id's index, even when their structural
				// component was mapped to another id.
				for(int i = 0; i < ids.Count; i++)
				{
					IIterator it = ((IList)nodesById.Get(ids.Get(i))).GetIterator();
					while(it.HasNext)
					{
						Node node = (Node)it.Next();
						compNumber.SetInt(node,i);
					}
				}
				
				return count;
			}
			
			return this.ComputeComponents(graph,compNumber);
		}
		
		private int ComputeComponents(LayoutGraph graph,INodeMap compNumber)
		{
			// When grouping is active and grouping data exists, each node gets a temporary edge to
			// its parent group node. The group and its members then end up in one component, and
			// the edges are removed again after labeling.
			if(GroupingActive && GroupHierarchy.HasGroupingData(graph))
			{
				IDataAccessor nodeIds = graph.GetDataProvider(
					GroupingKeys.NodeIdDpKey);
				IDataAccessor parentIds = graph.GetDataProvider(
					GroupingKeys.ParentNodeIdDpKey);
				DataMap nodesById = new HashMapping();
				INodeCursor nc = graph.CreateNodeCursor();
				while(nc.Ok)
				{
					nodesById.Put(nodeIds.Get(nc.Node),nc.Node);
					nc.Next();
				}
				
				EdgeList helperEdges = new EdgeList();
				INodeCursor pc = graph.CreateNodeCursor();
				while(pc.Ok)
				{
					Node node = pc.Node;
					object parentId = parentIds.Get(node);
					if(parentId != null)
					{
						Node parent = (Node)nodesById.Get(parentId);
						// A parent id that matches no node adds no helper edge, so that node is
						// connected only through its real edges.
						if(parent != null)
						{
							helperEdges.Push(graph.CreateEdge(node,parent));
						}
					}
					
					pc.Next();
				}
				
				int count = ConnectivityAlgorithms.LabelComponents(graph,compNumber);
				while(helperEdges.Count > 0)
				{
					graph.RemoveEdge(helperEdges.PopEdge());
				}
				
				return count;
			}
			
			return ConnectivityAlgorithms.LabelComponents(graph,compNumber);
		}

		/// <summary>
		/// Calculates and then applies the component layout.
		/// </summary>
		public override void PerformLayout(LayoutGraph graph)
		{
			// An empty graph is left unchanged and the components field is never set.
			if(graph.Empty)
			{
				return;
			}
			
			INodeMap compNumber = graph.CreateNodeMap();
			try
			{
				// The hider is used only for the edges between different given ids. While these
				// edges are hidden, they do not connect components and are not collected into any
				// component's edge list. They are shown again after the arrangement.
				GraphHider hider = new GraphHider(graph);
				IDataAccessor givenIds = graph.GetDataProvider(GivenComponentDpKey);
				if(givenIds != null)
				{
					this.HideInterComponentEdges(hider,graph,givenIds);
				}
				
				int count = this.AssignComponentNumbers(graph,compNumber);
				this.components = new ComponentLayouter.ComponentInfo[count];
				IDataAccessor layoutNodes = graph.GetDataProvider(LayoutNodeDpKey);
				for(int i = 0; i < count; i++)
				{
					this.components[i] = new ComponentLayouter.ComponentInfo();
					this.components[i].labelFree = layoutNodes == null;
				}
				
				// Every edge and node is sorted into its component and hidden, so the
				// per-component loop below can show exactly one component at a time.
				IEdgeCursor ec = graph.CreateEdgeCursor();
				while(ec.Ok)
				{
					Edge edge = ec.Edge;
					this.components[compNumber.GetInt(edge.Source)].edges.Add(edge);
					graph.Hide(edge);
					ec.Next();
				}
				
				INodeCursor nc = graph.CreateNodeCursor();
				while(nc.Ok)
				{
					Node node = nc.Node;
					if(layoutNodes != null && layoutNodes.GetBool(node))
					{
						this.components[compNumber.GetInt(node)].labelFree = true;
					}
					
					this.components[compNumber.GetInt(node)].nodes.Add(node);
					graph.Hide(nc.Node);
					nc.Next();
				}
				
				// For each component: show its nodes and edges, record the mean center and the
				// bounds, run the core layout when labelFree is set, measure again, derive the
				// padded box, record the post-layout mean center, and hide the component again
				// before the next one.
				for(int i = 0; i < count; i++)
				{
					ComponentLayouter.ComponentInfo info = this.components[i];
					info.layoutCenter.xCoord = 0d;
					info.layoutCenter.yCoord = 0d;
					INodeCursor cnc = info.nodes.Nodes();
					while(cnc.Ok)
					{
						info.layoutCenter.xCoord += graph.GetCenterX(cnc.Node);
						info.layoutCenter.yCoord += graph.GetCenterY(cnc.Node);
						graph.Unhide(cnc.Node);
						cnc.Next();
					}
					
					info.layoutCenter.xCoord /= info.nodes.Count;
					info.layoutCenter.yCoord /= info.nodes.Count;
					IEdgeCursor cec = info.edges.Edges();
					while(cec.Ok)
					{
						graph.Unhide(cec.Edge);
						cec.Next();
					}
					
					RectangleBase bounds = GetComponentBounds(graph);
					info.labelBounds = new RectangleBase.Double(bounds.X,bounds.Y,bounds.Width,bounds.Height);
					if(info.labelFree)
					{
						ApplyCoreLayout(graph);
					}
					
					bounds = GetComponentBounds(graph);
					info.bbox = new RectangleD(bounds.X,bounds.Y,bounds.Width,bounds.Height);
					info.bounds = new RectangleBase.Double(bounds.X,bounds.Y,bounds.Width,bounds.Height);
					// With a grid, the size is rounded up to whole grid steps plus one extra step,
					// and then the spacing is added. Width 95 with grid 10 gives ceil(96 / 10) =
					// 10, plus 1 = 11 steps, which is 110, plus 45 = 155. Without a grid it would
					// be 95 + 45 = 140.
					if(gridSpacing > 0d)
					{
						double boxWidth = componentSpacing + (Math.Ceiling((bounds.Width + 1d) / gridSpacing) + 1d) * gridSpacing;
						double boxHeight = componentSpacing + (Math.Ceiling((bounds.Height + 1d) / gridSpacing) + 1d) * gridSpacing;
						info.gridBox.SetFrame(bounds.X,bounds.Y,boxWidth,boxHeight);
					}
					else
					{
						info.gridBox.SetFrame(bounds.X,bounds.Y,bounds.Width + componentSpacing,bounds.Height + componentSpacing);
					}
					
					IEdgeCursor hec = info.edges.Edges();
					while(hec.Ok)
					{
						graph.Hide(hec.Edge);
						hec.Next();
					}
					
					INodeCursor hnc = info.nodes.Nodes();
					while(hnc.Ok)
					{
						info.originalCenter.xCoord += graph.GetCenterX(hnc.Node);
						info.originalCenter.yCoord += graph.GetCenterY(hnc.Node);
						graph.Hide(hnc.Node);
						hnc.Next();
					}
					
					info.originalCenter.xCoord /= info.nodes.Count;
					info.originalCenter.yCoord /= info.nodes.Count;
				}
				
				// The whole graph is visible again before the arrangement, which needs all
				// components at once.
				for(int i = 0; i < count; i++)
				{
					INodeCursor unc = this.components[i].nodes.Nodes();
					while(unc.Ok)
					{
						graph.Unhide(unc.Node);
						unc.Next();
					}
					
					IEdgeCursor uec = this.components[i].edges.Edges();
					while(uec.Ok)
					{
						graph.Unhide(uec.Edge);
						uec.Next();
					}
				}
				
				// When arrangement is off, each component keeps the position its core layout
				// produced, and overlaps between components remain.
				if(componentArrangement)
				{
					NodeList[] nodeLists = new NodeList[count];
					EdgeList[] edgeLists = new EdgeList[count];
					RectangleD[] bboxes = new RectangleD[count];
					RectangleBase.Double[] boxes = new RectangleBase.Double[count];
					for(int i = 0; i < count; i++)
					{
						nodeLists[i] = this.components[i].nodes;
						edgeLists[i] = this.components[i].edges;
						bboxes[i] = this.components[i].bbox;
						boxes[i] = this.components[i].gridBox;
					}
					
					PlaceComponentBoxes(graph,nodeLists,edgeLists,bboxes,boxes);
				}
				
				if(givenIds != null)
				{
					this.RestoreHiddenEdges(hider);
				}
				
				Logger.Log(this,"done !");
			}
			finally
			{
				// Runs even when an exception occurs, so the node map is always released and the
				// components array is never left from an earlier run.
				this.components = null;
				graph.DisposeNodeMap(compNumber);
			}
		}
		
		/// <summary>
		/// Calculates the bounding rectangle for the given graph.
		/// </summary>
		protected virtual RectangleBase GetComponentBounds(LayoutGraph graph
			)
		{
			// Measures every visible node and edge, and labels when ConsiderLabels is set. During
			// PerformLayout only the current component is visible, so the result is that
			// component's extent.
			return LayoutHelper.GetBoundingBox(graph,graph.CreateNodeCursor(),graph.CreateEdgeCursor(),
				ConsiderLabels);
		}
		
		public virtual bool ConsiderLabels
		{
			get
			{
				return this.considerLabels;
			}
			set
			{
				this.considerLabels = value;
			}
		}
		
		/// <summary>
		/// Arranges the boxes of the components and moves the components into their boxes.
		/// </summary>
		protected virtual void PlaceComponentBoxes(LayoutGraph graph,
			NodeList[] nodes,
			EdgeList[] edges,
			RectangleD[] bbox,
			RectangleBase[] boxes)
		{
			// Base styles from StyleFilledGrid upward go to grid packing: 4 fills enclosed cells,
			// 5 does not fill, 6 fills and uses the ring search, 7 uses the ring search without
			// fill. Base values above 7 take the default branch, the same as 4.
			sbyte styleValue = (sbyte)Style;
			int baseStyle = styleValue & StyleMask;
			if(baseStyle >= StyleFilledGrid)
			{
				bool fromSketch = (styleValue & FromSketchModifier) == FromSketchModifier;
				switch(baseStyle)
				{
					case StyleFilledCircular:
						ArrangeOnGrid(graph,nodes,edges,bbox,boxes,true,true,fromSketch);
						return;
					case StyleGrid:
						ArrangeOnGrid(graph,nodes,edges,bbox,boxes,false,false,fromSketch);
						return;
					case StyleCircular:
						ArrangeOnGrid(graph,nodes,edges,bbox,boxes,true,false,fromSketch);
						return;
					default:
						ArrangeOnGrid(graph,nodes,edges,bbox,boxes,false,true,fromSketch);
						return;
				}
			}
			
			switch(baseStyle)
			{
				case StyleNone:
				{
					// Each box moves by the difference between the pre-layout and post-layout mean
					// centers, so the component returns to its old position. If the nodes were
					// centered at (100, 50) before the layout and at (20, 20) after it, the box
					// moves by (80, 30).
					for(int i = 0; i < boxes.Length; i++)
					{
						ComponentLayouter.ComponentInfo info = this.components[i];
						double dx = info.layoutCenter.xCoord - info.originalCenter.xCoord;
						double dy = info.layoutCenter.yCoord - info.originalCenter.yCoord;
						boxes[i].SetRect(boxes[i].X + dx,boxes[i].Y + dy,boxes[i].Width,boxes[i].Height);
					}
					
					// Overlaps are removed on a separate graph with one node per box;
					// ShuffleLayouter spreads these nodes apart, and their final frames are copied
					// back into the boxes.
					if((styleValue & NoOverlapModifier) == NoOverlapModifier)
					{
						LayoutGraph boxGraph = new DefaultLayoutGraph();
						Node[] boxNodes = new Node[this.components.Length];
						for(int i = 0; i < this.components.Length; i++)
						{
							boxNodes[i] = boxGraph.CreateNode();
							INodeLayout boxLayout = boxGraph.GetLayout(boxNodes[i]);
							boxLayout.SetSize(boxes[i].Width,boxes[i].Height);
							boxLayout.SetLocation(boxes[i].X,boxes[i].Y);
						}
						
						ShuffleLayouter shuffler = new ShuffleLayouter();
						shuffler.BarycenterModeActive = true;
						shuffler.SimpleModeActive = false;
						shuffler.MinimalNodeDistance = 0d;
						shuffler.HorizontalOverlapCriterium = NodeIntersectionMode.LessMovement;
						shuffler.PerformLayout(boxGraph);
						for(int i = 0; i < this.components.Length; i++)
						{
							INodeLayout boxLayout = boxGraph.GetLayout(boxNodes[i]);
							boxes[i].SetFrame(boxLayout.X,boxLayout.Y,boxLayout.Width,boxLayout.Height);
						}
					}
					
					break;
				}
				case StyleSingleRow:
				{
					// The order array starts as the component indices. The from-sketch flag
					// reorders it by the old x centers, and the boxes are then placed left to
					// right from x = 0.
					int?[] order = new int?[nodes.Length];
					double maxHeight = double.MinValue;
					for(int i = 0; i < order.Length; i++)
					{
						order[i] = i;
						maxHeight = Math.Max(maxHeight,this.components[i].bounds.Height);
					}
					
					if((styleValue & FromSketchModifier) == FromSketchModifier)
					{
						SortHelper.Sort(order,new ComponentLayouter.ComponentXComparer(this));
					}
					
					double x = 0d;
					for(int i = 0; i < order.Length; i++)
					{
						int index = (int)order[i];
						// Each box is centered vertically on the tallest component bounds. With a
						// maximum bounds height of 100, a box 85 high gets y = 7.5, and a box 145
						// high gets y = -22.5.
						boxes[index].SetFrame(x,(maxHeight - boxes[index].Height) * 0.5,boxes[index].Width,boxes[index].Height);
						x += boxes[index].Width;
					}
					
					break;
				}
				case StyleSingleColumn:
				{
					// Column counterpart of the row style: the boxes are stacked from y = 0 and
					// centered horizontally on the widest component bounds.
					int?[] order = new int?[nodes.Length];
					double maxWidth = double.MinValue;
					for(int i = 0; i < order.Length; i++)
					{
						order[i] = i;
						maxWidth = Math.Max(maxWidth,this.components[i].bounds.Width);
					}
					
					if((styleValue & FromSketchModifier) == FromSketchModifier)
					{
						SortHelper.Sort(order,new ComponentLayouter.ComponentYComparer(this));
					}
					
					double y = 0d;
					for(int i = 0; i < order.Length; i++)
					{
						int index = (int)order[i];
						boxes[index].SetFrame((maxWidth - boxes[index].Width) * 0.5,y,boxes[index].Width,boxes[index].Height);
						y += boxes[index].Height;
					}
					
					break;
				}
				default:
					// Boxes are packed into rows by LayoutHelper, aiming for the preferred aspect
					// ratio.
					LayoutHelper.ArrangeRectangleRows(boxes,null,preferredWidth / preferredHeight);
					break;
			}
			
			// Without a grid, each component moves so that its bounds' top-left corner lands on
			// its box's top-left corner.
			if(gridSpacing <= 0d)
			{
				for(int i = 0; i < boxes.Length; i++)
				{
					TranslateComponent(graph,nodes[i],edges[i],new Point2D(boxes[i].X,boxes[i].Y),bbox[i]);
				}
				
				return;
			}
			
			for(int i = 0; i < boxes.Length; i++)
			{
				// With a grid, the move is rounded down to whole grid steps, so the component
				// keeps its position relative to the grid. With grid 10, box.X = 37 and bbox.X =
				// 5, the move is floor(3.2) * 10 = 30, and the new x is 35.
				double dx = Math.Floor((boxes[i].X - bbox[i].X) / gridSpacing) * gridSpacing;
				double dy = Math.Floor((boxes[i].Y - bbox[i].Y) / gridSpacing) * gridSpacing;
				TranslateComponent(graph,nodes[i],edges[i],new Point2D(bbox[i].X + dx,bbox[i].Y + dy),bbox[i]);
			}
		}
		
		/// <summary>
		/// True if the components are arranged after their individual layout.
		/// </summary>
		public virtual bool ComponentArrangement
		{
			get
			{
				return this.componentArrangement;
			}
			set
			{
				this.componentArrangement = value;
			}
		}
		
		/// <summary>
		/// Moves the nodes and bends of a component to the given origin and transforms the edge labels accordingly.
		/// </summary>
		protected virtual void TranslateComponent(LayoutGraph graph,
			NodeList nl,
			EdgeList el,
			Point2D org,
			RectangleD r)
		{
			// The offset moves the reference rectangle's top-left corner to org. The same offset
			// is applied to every node, every path point (edge end points included), and then to
			// the edge labels.
			double dx = -r.X + org.X;
			double dy = -r.Y + org.Y;
			INodeCursor nc = nl.Nodes();
			while(nc.Ok)
			{
				Point2D location = graph.GetLocation(nc.Node);
				graph.SetTopLeft(nc.Node,new Point2D(location.X + dx,location.Y + dy));
				nc.Next();
			}
			
			IEdgeCursor ec = el.Edges();
			while(ec.Ok)
			{
				Edge edge = ec.Edge;
				// Each path is rebuilt from shifted copies of its points and set back through
				// SetPath, instead of being changed in place.
				IList points = new ObjectList();
				ICursor pc = graph.GetPath(edge).Cursor();
				while(pc.Ok)
				{
					Point2D point = (Point2D)pc.Current;
					points.Add(new Point2D(point.X + dx,point.Y + dy));
					pc.Next();
				}
				
				graph.SetPath(edge,new PointPath(points));
				ec.Next();
			}
			
			this.MoveEdgeLabels(graph,nl,el,org,r);
		}
		
		private void HideInterComponentEdges(GraphHider hider,LayoutGraph graph,IDataAccessor givenIds)
		{
			// An edge is hidden only when both of its end nodes have an id and the ids differ.
			// Edges that touch a node without an id stay visible.
			IEdgeCursor ec = graph.CreateEdgeCursor();
			while(ec.Ok)
			{
				Edge edge = ec.Edge;
				if(givenIds.Get(edge.Source) != null && givenIds.Get(edge.Target) != null &&
					!givenIds.Get(edge.Source).Equals(givenIds.Get(edge.Target)))
				{
					hider.HideEdge(edge);
				}
				
				ec.Next();
			}
		}
		
		private void RestoreHiddenEdges(GraphHider hider)
		{
			// Shows every edge that HideInterComponentEdges hid. These edges are not part of any
			// component's edge list, so their paths were not moved.
			hider.UnhideAll();
		}
		
		private void MoveEdgeLabels(LayoutGraph graph,NodeList nl,EdgeList el,Point2D org,RectangleD r)
		{
			// Edge labels are moved by the same offset as their component, computed again from org
			// and r. Edges without label data are skipped.
			IDataAccessor labels = graph.GetDataProvider(
				LabelLayoutKeys.EdgeLabelLayoutDpKey);
			if(labels != null)
			{
				double tx = -r.X + org.X;
				double ty = -r.Y + org.Y;
				IEdgeCursor it = el.Edges();
				while(it.Ok)
				{
					LabelLayoutInfo[] caption = (LabelLayoutInfo[])labels.Get(it.Edge);
					if(caption != null)
					{
						for(int i = 0; i < caption.Length; i++)
						{
							caption[i].MoveTo(caption[i].X + tx,caption[i].Y + ty);
						}
					}
					
					it.Next();
				}
			}
		}
		
		/// <summary>
		/// The spacing of the grid the components are placed on.
		/// </summary>
		public virtual double GridSpacing
		{
			get
			{
				return this.gridSpacing;
			}
			set
			{
				this.gridSpacing = value;
			}
		}
		
		/// <summary>
		/// The minimal spacing between arranged components.
		/// </summary>
		/// <seealso cref="GridSpacing">
		/// </seealso>
		public virtual double ComponentSpacing
		{
			get
			{
				return this.componentSpacing;
			}
			set
			{
				this.componentSpacing = value;
			}
		}
		
		/// <summary>
		/// If active, the group hierarchy of the graph is taken into account when the components are determined.
		/// </summary>
		public virtual bool GroupingActive
		{
			get
			{
				return this.groupingActive;
			}
			set
			{
				this.groupingActive = value;
			}
		}
		
		/// <summary>
		/// The layout in which to arrange the components.
		/// </summary>
		public virtual PackingStyle Style
		{
			get
			{
				// The style is stored as an sbyte, so its low bits can be masked for the base
				// style and the flags in PlaceComponentBoxes.
				return (PackingStyle)this.style;
			}
			set
			{
				this.style = (sbyte)value;
			}
		}
		
		private ComponentLayouter.OccupancyGrid CreateOccupancyGrid(LayoutGraph graph,
			NodeList nodes,
			EdgeList edges,double cellWidth,double cellHeight,bool fill)
		{
			// Builds the component's occupancy grid in two passes. The first pass finds the cell
			// extent of the nodes and edge labels, each enlarged by half the component spacing,
			// and of the edge path points. The second pass allocates the grid and marks those
			// cells, rasterizing each edge segment.
			int minX = int.MaxValue;
			int maxX = int.MinValue;
			int minY = int.MaxValue;
			int maxY = int.MinValue;
			IDataAccessor labels = graph.GetDataProvider(
				LabelLayoutKeys.EdgeLabelLayoutDpKey);
			RectangleBase.Double rect = new RectangleBase.Double();
			double halfSpacing = this.ComponentSpacing * 0.5;
			INodeCursor nc = nodes.Nodes();
			while(nc.Ok)
			{
				INodeLayout nodeLayout = graph.GetLayout(nc.Node);
				rect.SetFrame(nodeLayout.X - halfSpacing,nodeLayout.Y - halfSpacing,nodeLayout.Width + halfSpacing * 2d,
					nodeLayout.Height + halfSpacing * 2d);
				// Example: with cell size 25 and half spacing 22.5, a node at x = 0 with width 30
				// spans -22.5 to 52.5, which covers cells -1 to 2.
				minX = Math.Min(ArrayFactory.ToInt(Math.Floor(rect.x / cellWidth)),minX);
				minY = Math.Min(ArrayFactory.ToInt(Math.Floor(rect.y / cellHeight)),minY);
				maxX = Math.Max(ArrayFactory.ToInt(Math.Floor((rect.x + rect.width) / cellWidth)),maxX);
				maxY = Math.Max(ArrayFactory.ToInt(Math.Floor((rect.y + rect.height) / cellHeight)),maxY);
				nc.Next();
			}
			
			IEdgeCursor ec = edges.Edges();
			while(ec.Ok)
			{
				PointPath path = graph.GetPath(ec.Edge);
				IPointCursor pc = path.Points();
				while(pc.Ok)
				{
					minX = Math.Min(minX,ArrayFactory.ToInt(Math.Floor(pc.Point.XValue / cellWidth)));
					maxX = Math.Max(maxX,ArrayFactory.ToInt(Math.Floor(pc.Point.XValue / cellWidth)));
					minY = Math.Min(minY,ArrayFactory.ToInt(Math.Floor(pc.Point.YValue / cellHeight)));
					maxY = Math.Max(maxY,ArrayFactory.ToInt(Math.Floor(pc.Point.YValue / cellHeight)));
					pc.Next();
				}
				
				ec.Next();
			}
			
			if(labels != null)
			{
				IEdgeCursor lec = edges.Edges();
				while(lec.Ok)
				{
					LabelLayoutInfo[] edgeLabels = (LabelLayoutInfo[])labels.Get(lec.Edge);
					if(edgeLabels != null)
					{
						for(int i = 0; i < edgeLabels.Length; i++)
						{
							LabelLayoutInfo label = edgeLabels[i];
							rect.SetFrame(label.X - halfSpacing,label.Y - halfSpacing,label.Width + halfSpacing * 2d,
								label.Height + halfSpacing * 2d);
							minX = Math.Min(ArrayFactory.ToInt(Math.Floor(rect.x / cellWidth)),minX);
							minY = Math.Min(ArrayFactory.ToInt(Math.Floor(rect.y / cellHeight)),minY);
							maxX = Math.Max(ArrayFactory.ToInt(Math.Floor((rect.x + rect.width) / cellWidth)),maxX);
							maxY = Math.Max(ArrayFactory.ToInt(Math.Floor((rect.y + rect.height) / cellHeight)),maxY);
						}
					}
					
					lec.Next();
				}
			}
			
			// Two spare cells on each side keep the exclusive end cell passed to FillColumnSpan
			// below originX + width, which SetCellRange requires.
			minX -= 2;
			minY -= 2;
			maxX += 2;
			maxY += 2;
			ComponentLayouter.OccupancyGrid placedBitmap = new ComponentLayouter.OccupancyGrid(minX,minY,maxX - minX,maxY - minY);
			INodeCursor fnc = nodes.Nodes();
			while(fnc.Ok)
			{
				INodeLayout nodeLayout = graph.GetLayout(fnc.Node);
				rect.SetFrame(nodeLayout.X - halfSpacing,nodeLayout.Y - halfSpacing,nodeLayout.Width + halfSpacing * 2d,
					nodeLayout.Height + halfSpacing * 2d);
				// The end is one past the last covered cell, because FillColumnSpan takes
				// exclusive ends.
				placedBitmap.FillColumnSpan(ArrayFactory.ToInt(Math.Floor(rect.x / cellWidth)),
					ArrayFactory.ToInt(Math.Floor(rect.y / cellHeight)),1 + ArrayFactory.ToInt(Math.Floor(
					(rect.x + rect.width) / cellWidth)),1 + ArrayFactory.ToInt(Math.Floor((rect.y +
					rect.height) / cellHeight)));
				fnc.Next();
			}
			
			IEdgeCursor sec = edges.Edges();
			while(sec.Ok)
			{
				PointPath path = graph.GetPath(sec.Edge);
				ILineSegmentCursor sc = path.GetLineSegments();
				while(sc.Ok)
				{
					LineSegment segment = sc.LineSegment;
					// Edge segments are marked without the spacing margin; only the cells the line
					// passes through are set.
					RasterizeSegment(placedBitmap,segment.FirstEndPoint.XValue,segment.FirstEndPoint.YValue,
						segment.SecondEndPoint.XValue,segment.SecondEndPoint.YValue,cellWidth,cellHeight);
					sc.Next();
				}
				
				sec.Next();
			}
			
			if(labels != null)
			{
				IEdgeCursor lec = edges.Edges();
				while(lec.Ok)
				{
					LabelLayoutInfo[] edgeLabels = (LabelLayoutInfo[])labels.Get(lec.Edge);
					if(edgeLabels != null)
					{
						for(int i = 0; i < edgeLabels.Length; i++)
						{
							LabelLayoutInfo label = edgeLabels[i];
							rect.SetFrame(label.X - halfSpacing,label.Y - halfSpacing,label.Width + halfSpacing * 2d,
								label.Height + halfSpacing * 2d);
							placedBitmap.FillColumnSpan(ArrayFactory.ToInt(Math.Floor(rect.x / cellWidth)),
								ArrayFactory.ToInt(Math.Floor(rect.y / cellHeight)),1 + ArrayFactory.ToInt(Math.Floor(
								(rect.x + rect.width) / cellWidth)),1 + ArrayFactory.ToInt(Math.Floor((rect.y +
								rect.height) / cellHeight)));
						}
					}
					
					lec.Next();
				}
			}
			
			// With fill set, cells enclosed by the component's own cells count as occupied, so no
			// other component is placed inside it.
			if(fill)
			{
				placedBitmap.FillEnclosedCells();
			}
			
			return placedBitmap;
		}
		
		/// <summary>
		/// Marks the cells touched by the segment from (x1, y1) to (x2, y2). Nearly vertical and
		/// nearly horizontal segments are filled as a straight run of cells. Other segments are
		/// walked one cell at a time along their longer axis, marking the cell at each step and the
		/// neighboring cell when the line crosses into the next row or column.
		/// </summary>
		internal static void RasterizeSegment(ComponentLayouter.OccupancyGrid grid,double x1,
			double y1,double x2,double y2,double cellWidth,double cellHeight)
		{
			double dx = x2 - x1;
			double dy = y2 - y1;
			// The digit loop divides by 10 once for each decimal digit of the digit count, so it
			// can reach at most about 1e-4 for finite cell sizes. After the Min below, the
			// tolerance is 1e-05 in every finite case.
			double epsilonX = 0.1;
			if(cellWidth > 1d)
			{
				int digits = 1 + ArrayFactory.ToInt(Math.Log10(cellWidth));
				while(digits > 0)
				{
					epsilonX /= 10d;
					digits /= 10;
				}
			}
			
			epsilonX = Math.Min(epsilonX,1e-05);
			double epsilonY = 0.1;
			if(cellHeight > 1d)
			{
				int digits = 1 + ArrayFactory.ToInt(Math.Log10(cellHeight));
				while(digits > 0)
				{
					epsilonY /= 10d;
					digits /= 10;
				}
			}
			
			epsilonY = Math.Min(epsilonY,1e-05);
			int startX = ArrayFactory.ToInt(Math.Floor(x1 / cellWidth));
			int startY = ArrayFactory.ToInt(Math.Floor(y1 / cellHeight));
			int endX = ArrayFactory.ToInt(Math.Floor(x2 / cellWidth));
			int endY = ArrayFactory.ToInt(Math.Floor(y2 / cellHeight));
			// A segment that stays in one column, or whose horizontal change is below the
			// tolerance, fills its start column from the lower row to the higher row inclusive.
			if(endX - startX == 0 || Math.Abs(dx) < epsilonX)
			{
				grid.FillColumnSpan(startX,Math.Min(startY,endY),startX + 1,Math.Max(startY,endY) + 1);
				return;
			}
			
			if(endY - startY == 0 || Math.Abs(dy) < epsilonY)
			{
				grid.FillColumnSpan(Math.Min(startX,endX),startY,Math.Max(startX,endX) + 1,startY + 1);
				return;
			}
			
			// Shallow segment: one step per column. The row at the column's entry and the row at
			// nextY are both marked, and nextY starts one slope step past y1 and then advances by
			// cellWidth * slope per column. The end cell is marked explicitly after the loop.
			if(Math.Abs(dx) > Math.Abs(dy))
			{
				if(startX <= endX)
				{
					double slope = dy / dx;
					double y = y1;
					double nextY = (Math.Floor(x1 / cellWidth) + 1d - startX) * slope + y1;
					double step = cellWidth * slope;
					for(int x = startX; x < endX; x++)
					{
						int row = ArrayFactory.ToInt(Math.Floor(y / cellHeight));
						int nextRow = ArrayFactory.ToInt(Math.Floor(nextY / cellHeight));
						grid.SetCell(x,row,true);
						if(row != nextRow)
						{
							grid.SetCell(x,nextRow,true);
						}
						
						y = nextY;
						nextY += step;
					}
					
					int lastRow = ArrayFactory.ToInt(Math.Floor(y / cellHeight));
					grid.SetCell(endX,lastRow,true);
					if(lastRow != endY)
					{
						grid.SetCell(endX,endY,true);
					}
				}
				else
				{
					// Same walk, started from the second end point, so that x always increases.
					double slope = dy / dx;
					double y = y2;
					double nextY = (Math.Floor(x2 / cellWidth) + 1d - endX) * slope + y2;
					double step = cellWidth * slope;
					for(int x = endX; x < startX; x++)
					{
						int row = ArrayFactory.ToInt(Math.Floor(y / cellHeight));
						int nextRow = ArrayFactory.ToInt(Math.Floor(nextY / cellHeight));
						grid.SetCell(x,row,true);
						if(row != nextRow)
						{
							grid.SetCell(x,nextRow,true);
						}
						
						y = nextY;
						nextY += step;
					}
					
					int lastRow = ArrayFactory.ToInt(Math.Floor(y / cellHeight));
					grid.SetCell(startX,lastRow,true);
					if(lastRow != startY)
					{
						grid.SetCell(startX,startY,true);
					}
				}
			}
			else
			{
				// Steep segment: the same scheme with the roles of x and y swapped, one step per
				// row.
				if(startY <= endY)
				{
					double slope = dx / dy;
					double x = x1;
					double nextX = (Math.Floor(y1 / cellHeight) + 1d - startY) * slope + x1;
					double step = cellHeight * slope;
					for(int y = startY; y < endY; y++)
					{
						int column = ArrayFactory.ToInt(Math.Floor(x / cellWidth));
						int nextColumn = ArrayFactory.ToInt(Math.Floor(nextX / cellWidth));
						grid.SetCell(column,y,true);
						if(column != nextColumn)
						{
							grid.SetCell(nextColumn,y,true);
						}
						
						x = nextX;
						nextX += step;
					}
					
					int lastColumn = ArrayFactory.ToInt(Math.Floor(x / cellWidth));
					grid.SetCell(lastColumn,endY,true);
					if(lastColumn != endX)
					{
						grid.SetCell(endX,endY,true);
					}
				}
				else
				{
					// Same steep walk, started from the second end point, so that y always
					// increases.
					double slope = dx / dy;
					double x = x2;
					double nextX = (Math.Floor(y2 / cellHeight) + 1d - endY) * slope + x2;
					double step = cellHeight * slope;
					for(int y = endY; y < startY; y++)
					{
						int column = ArrayFactory.ToInt(Math.Floor(x / cellWidth));
						int nextColumn = ArrayFactory.ToInt(Math.Floor(nextX / cellWidth));
						grid.SetCell(column,y,true);
						if(column != nextColumn)
						{
							grid.SetCell(nextColumn,y,true);
						}
						
						x = nextX;
						nextX += step;
					}
					
					int lastColumn = ArrayFactory.ToInt(Math.Floor(x / cellWidth));
					grid.SetCell(lastColumn,startY,true);
					if(lastColumn != startX)
					{
						grid.SetCell(startX,startY,true);
					}
				}
			}
		}
		
		/// <summary>
		/// Places the components on a grid so that they do not overlap.
		/// </summary>
		protected virtual void ArrangeOnGrid(LayoutGraph graph,
			NodeList[] nodes,
			EdgeList[] edges,
			RectangleD[] bbox,
			RectangleBase[] boxes,
			bool circular,
			bool fill,
			bool fromSketch)
		{
			// Cell size: a grid step above 10 is used directly. A smaller positive step is
			// multiplied up to at least 10; a step of 3 gives factor ceil(10 / 3) = 4 and cells of
			// 12. Without a grid the cell is max(ComponentSpacing, 25), which is 45 with the
			// default spacing.
			double cellWidth;
			double cellHeight;
			if(GridSpacing > 0d)
			{
				if(GridSpacing > 10d)
				{
					cellWidth = GridSpacing;
					cellHeight = GridSpacing;
				}
				else
				{
					int factor = ArrayFactory.ToInt(Math.Ceiling(10d / GridSpacing));
					if(factor < 1)
					{
						factor = 1;
					}
					
					cellWidth = cellHeight = GridSpacing * factor;
				}
			}
			else
			{
				cellWidth = cellHeight = Math.Max(ComponentSpacing,25d);
			}
			
			ComponentLayouter.ComponentCell[] cells = new ComponentLayouter.ComponentCell[nodes.Length];
			for(int i = 0; i < nodes.Length; i++)
			{
				cells[i] = new ComponentLayouter.ComponentCell();
				cells[i].index = i;
				cells[i].grid = this.CreateOccupancyGrid(graph,nodes[i],edges[i],cellWidth,cellHeight,fill);
				cells[i].cellCount = cells[i].grid.cells.Cardinality();
			}
			
			// The largest grid becomes the starting placed grid. Its component is never translated
			// and stays where its core layout put it.
			SortHelper.Sort(cells,new ComponentLayouter.CellSizeComparer());
			ComponentLayouter.OccupancyGrid placedSummary = cells[0].grid;
			for(int i = 1; i < cells.Length; i++)
			{
				ComponentLayouter.ComponentCell cell = cells[i];
				int x;
				int y;
				// From sketch, the target cell is the center of the component's post-layout
				// bounds. Otherwise the target is the center of everything placed so far.
				if(fromSketch)
				{
					RectangleD r = bbox[cell.index];
					x = (int)Math.Floor((r.X + r.Width * 0.5) / cellWidth);
					y = (int)Math.Floor((r.Y + r.Height * 0.5) / cellHeight);
				}
				else
				{
					x = placedSummary.originX + placedSummary.width / 2;
					y = placedSummary.originY + placedSummary.height / 2;
				}
				
				// PlaceComponentCells merges the grid into placedSummary, so later components
				// avoid this one.
				cell.grid.PlaceComponentCells(placedSummary,x,y,preferredWidth / preferredHeight,circular);
				int index = cell.index;
				// The grid's shift in cells becomes the drawing offset. A shift of (3, -2) with
				// 45-unit cells moves the component by (135, -90) from its bounds' top-left
				// corner.
				this.TranslateComponent(graph,nodes[index],edges[index],
					new Point2D(bbox[index].originX + cell.grid.GetShiftX() * cellWidth,bbox[index].originY + cell.grid.GetShiftY() * cellHeight),bbox[index]);
				// The grid is no longer needed after its cells have been merged into the placed
				// grid.
				cell.grid = null;
			}
		}
	}
}
