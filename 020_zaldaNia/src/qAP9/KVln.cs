/*
 * Splits a graph into components, lays out each component on its own through the core layouter,
 * and then places the component rectangles so that they do not overlap. ApplyLayout numbers the
 * nodes with ujxQ, which can honor per-node ids from the CVla provider and group parents. It then
 * isolates one component at a time to measure it, run Yji9 on it, and record its old and new
 * centers and its spaced bounds in componentInfos. ejgh picks an arrangement from the low five
 * bits of style: row, column, packing, aspect ratio, original position, or the cell-grid Occupancy
 * search in Fjg6. Sjgj then shifts each component's nodes, bends and edge labels into its box.
 * componentInfos is only set while ApplyLayout runs, and its finally block clears it.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    public class KVln : nAvr
    {
        /// <summary>
        /// When a provider is registered under this key, a component is marked Affected and passed
        /// to Yji9 only if at least one of its nodes gives true from GetBool. Without the provider,
        /// every component is laid out.
        /// </summary>
        [NotNull]
        public static readonly ThhK<bool> rVls = new ThhK<bool>(typeof(KVln), "ComponentLayout", "AffectedComponentsDpKey");

        /// <summary>
        /// Key for an optional per-node id provider. ujxQ numbers nodes with equal non-null ids as
        /// one component, and ApplyLayout hides edges between nodes whose ids differ until its end.
        /// </summary>
        [NotNull]
        public static readonly ThhK<IComparable> CVla = new ThhK<IComparable>(typeof(KVln), "ComponentLayout", "ComponentIdDpKey");

        /// <summary>
        /// Fresh object used by GetNodeId for nodes without an id and by GetComponentId for node
        /// sets with mixed ids. As a reference it is distinct from every id the provider hands out.
        /// </summary>
        private static readonly object NoComponentId = new object();

        /// <summary>
        /// Only set through SetPreferredSize or the rjxz setter, both of which demand a positive
        /// value. The width/height ratio is the target aspect for Place and ArrangeWithAspectRatio,
        /// and both values go to the packed arrangements.
        /// </summary>
        private double preferredWidth;
        private double preferredHeight;
        /// <summary>
        /// Zero means no grid. A positive value widens SpacedBounds to whole grid steps in
        /// ApplyLayout, snaps final offsets to multiples of itself in ejgh, and sets the cell size
        /// in Fjg6.
        /// </summary>
        private double gridSpacing;

        /// <summary>
        /// Added to each component's width and height in SpacedBounds, and used at half its value
        /// as padding around every node, bend and label in CreateOccupancy. With no grid the cell
        /// size in Fjg6 is max(45, 25) = 45 at this default.
        /// </summary>
        private double componentSpacing = 45;

        /// <summary>
        /// Read through Sjg9 in ComputeComponents. When true and klQi.LlQM accepts the graph, nodes
        /// are joined to their parents before numbering.
        /// </summary>
        private bool groupingSupported = true;

        /// <summary>
        /// When false, ApplyLayout skips ejgh, so each component stays where the core layout left
        /// it.
        /// </summary>
        private bool arrangeComponents = true;

        /// <summary>
        /// The low five bits select the arrangement, and sjg0 accepts only 0 to 14. Bit 32 makes
        /// row, column and Fjg6 arrangements follow the original positions, and bit 64 adds overlap
        /// removal to arrangement 0. The default 1 falls to the default branch of ejgh.
        /// </summary>
        private sbyte style = 1;

        /// <summary>
        /// One entry per component number, indexed the same way as compNumber. ArrangeInRow,
        /// ArrangeInColumn and case 0 of ejgh read it, so they depend on ApplyLayout having filled
        /// it.
        /// </summary>
        private ComponentInfo[] componentInfos;

        /// <summary>
        /// Read through kjgq. It decides whether mjMG and CreateOccupancy take node and edge labels
        /// into account.
        /// </summary>
        private bool considerLabels = true;

        /// <summary>
        /// Orders ids by their counts in frequencies, with the result of aA0I.a negated, so the
        /// order is the reverse of what aA0I.a gives for (c, d). CreateComponentOrder ranks ids
        /// with it.
        /// </summary>
        private sealed class FrequencyComparer : IComparer<object>
        {
            private readonly CAMh frequencies;

            public FrequencyComparer(CAMh c)
            {
                frequencies = c;
            }

            public int Compare(object c, object d)
            {
                return -aA0I.a(this.frequencies.GetInt(c), this.frequencies.GetInt(d));
            }
        }

        /// <summary>
        /// Per-component record filled in ApplyLayout. OldCenter and NewCenter are mean node
        /// positions before and after the core layout. Bounds and LayoutBounds hold the measured
        /// extent after layout. SpacedBounds is the enlarged copy that arrangements move, and
        /// LayoutBounds is the reference corner that Sjgj shifts from. NewCenter is summed with +=
        /// onto the fresh fl0g made here.
        /// </summary>
        internal sealed class ComponentInfo
        {
            internal Cqsf Nodes;
            internal Phhn Edges;
            internal fl0g NewCenter;
            internal DqDb Bounds;
            internal fl0g OldCenter;
            internal DqDb BoundsBeforeLayout;
            internal DqDb SpacedBounds;
            internal vAxE LayoutBounds;
            /// <summary>
            /// ApplyLayout overwrites this default for every component, based on whether the rVls
            /// provider exists.
            /// </summary>
            internal bool Affected = true;

            public ComponentInfo()
            {
                Nodes = new Cqsf();
                Edges = new Phhn();
                NewCenter = new fl0g();
                Bounds = new DqDb();
                OldCenter = new fl0g();
                BoundsBeforeLayout = new DqDb();
            }
        }

        /// <summary>
        /// Grid of Width by Height cells whose top-left cell sits at (X, Y) in cell coordinates. It
        /// is stored row-major, so cell (x, y) lives at index (y - Y) * Width + (x - X). OffsetX
        /// and OffsetY add up every Translate and every successful TryMove, and Fjg6 turns that
        /// total back into a graph offset.
        /// </summary>
        internal sealed class Occupancy
        {
            internal int Width;
            internal int Height;
            internal int X;
            internal int Y;
            internal int OffsetX;
            internal int OffsetY;
            internal tqfT Cells;

            internal Occupancy(long x, long y, long width, long height)
            {
                // Each coordinate and size must fit an int. The product width * height must also
                // fit and must not be negative, because Cells is created with that many cells. For
                // example, 50000 by 50000 gives 2.5e9 and throws here.
                if (KVln.IsOutOfIntRange(x) || KVln.IsOutOfIntRange(y) || KVln.IsOutOfIntRange(width) || KVln.IsOutOfIntRange(height) || KVln.IsOutOfIntRange(width * height) || width * height < 0L)
                {
                    throw new ArgumentException("The specified component arrangement style of the component layout is not able to handle the given input - the problem is likely caused by very large coordinate and/or size values of the graph elements (node locations and sizes, edge segment coordinates, label locations and sizes). Please check those values or use another component arrangement style.");
                }
                Width = (int)width;
                Height = (int)height;
                X = (int)x;
                Y = (int)y;
                OffsetX = 0;
                OffsetY = 0;
                Cells = new tqfT((int)(width * height));
            }

            internal int GetOffsetX()
            {
                return OffsetX;
            }

            internal int GetOffsetY()
            {
                return OffsetY;
            }

            /// <summary>
            /// Right and bottom are exclusive. SetRange also rejects a right value equal to X +
            /// Width, so callers must keep rectangles at least one column short of the right edge.
            /// The two-cell margin in CreateOccupancy does that.
            /// </summary>
            internal void FillRect(int left, int top, int right, int bottom)
            {
                for (int row = top; row < bottom; ++row)
                {
                    this.SetRange(left, right, row, true);
                }
            }

            /// <summary>
            /// Marks enclosed holes. A cell is filled when it lies between the leftmost cell and
            /// before the rightmost cell of its row, and its row also lies within the top and
            /// bottom occupied rows of its column. A ring's empty middle therefore becomes
            /// occupied, while an opening on a side stays free.
            /// </summary>
            internal void FillGaps()
            {
                int[] rowMin = new int[Height];
                int[] rowMax = new int[Height];
                int[] columnMin = new int[Width];
                int[] columnMax = new int[Width];

                for (int i = 0; i < rowMin.Length; i++)
                {
                    rowMin[i] = Width;
                    rowMax[i] = -1;
                }

                for (int j = 0; j < columnMin.Length; j++)
                {
                    columnMin[j] = Height;
                    columnMax[j] = -1;
                }

                // Visits each index Cells.i yields, starting at 0 and stopping at a negative
                // result, and splits it into column and row using the row-major layout.
                for (int i = Cells.i(0); i >= 0; i = Cells.i(i + 1))
                {
                    int column = i % Width;
                    int row = i / Width;
                    rowMin[row] = Math.Min(rowMin[row], column);
                    columnMin[column] = Math.Min(columnMin[column], row);
                    rowMax[row] = Math.Max(rowMax[row], column);
                    columnMax[column] = Math.Max(columnMax[column], row);
                }

                int rowStart = 0;
                for (int row = 0; row < Height; row++, rowStart += Width)
                {
                    int column = rowMin[row];
                    // A qualifying column starts a run, which extends rightward while the next
                    // columns also span this row. The run is passed to Cells.a with an exclusive
                    // end, the same call SetRange uses for true values.
                    while (column < rowMax[row])
                    {
                        if (columnMin[column] <= row && columnMax[column] >= row)
                        {
                            int end = column + 1;
                            while (columnMin[end] <= row && columnMax[end] >= row)
                            {
                                end++;
                            }
                            Cells.a(rowStart + column, rowStart + end);
                        }
                        column++;
                    }
                }
            }

            /// <summary>
            /// Moves this grid so its center cell lands on (centerX, centerY), searches outward for
            /// the nearest offset without overlap against target, and merges the result into
            /// target. Only the search differs between the two modes. The offsets accumulated along
            /// the way tell Fjg6 how far to move the component.
            /// </summary>
            internal void Place(KVln.Occupancy target, int centerX, int centerY, double aspectRatio, bool ringSearch)
            {
                // For example, X = 10 and Width = 7 give currentX = 13. With centerX = 20,
                // Translate shifts by 7, and the shift is also counted in OffsetX.
                int currentX = this.X + Width / 2;
                int currentY = this.Y + Height / 2;
                this.Translate(centerX - currentX, centerY - currentY);
                // Radius 0 tries the centered spot itself. Each larger radius tries one ring of
                // offsets, so the first free ring found is used. The loop only ends once some
                // offset fits.
                if (ringSearch)
                {
                    int radius = 0;
                    while (!this.TryRing(target, 0, 0, radius))
                    {
                        radius++;
                    }
                    target.Merge(this);
                    return;
                }

                bool placed = this.TryMove(target, 0, 0);
                int reachX = 0;
                int reachY = 0;
                while (!placed)
                {
                    // The ratios compare the search reach with the preferred aspect, and inverting
                    // values below 1 makes both measure distance from 1. On the first pass reachY
                    // is 0, so ratioX is +infinity and ratioY becomes 1/0 = +infinity; with equal
                    // values the else branch grows reachY to 1. With aspect 1 the next pass gives
                    // ratioX = 1 and ratioY = infinity, so reachX grows.
                    double ratioX = (double)(reachX + 1) / (double)reachY / aspectRatio;
                    double ratioY = (double)reachX / (double)(reachY + 1) / aspectRatio;
                    if (ratioX < 1.0)
                    {
                        ratioX = 1.0 / ratioX;
                    }
                    if (ratioY < 1.0)
                    {
                        ratioY = 1.0 / ratioY;
                    }

                    if (ratioX < ratioY)
                    {
                        reachX++;
                        // The new outer columns at plus and minus reachX are tried first on the
                        // center row, then at each row offset up to reachY. The loop stops at the
                        // first fit.
                        placed = this.TryMove(target, -reachX, 0) || this.TryMove(target, reachX, 0);
                        for (int k = 1; !placed && k <= reachY; k++)
                        {
                            placed = this.TryMove(target, -reachX, -k) || this.TryMove(target, -reachX, k) || this.TryMove(target, reachX, -k) || this.TryMove(target, reachX, k);
                        }
                    }
                    else
                    {
                        reachY++;
                        // Mirror of the column step: the new rows at plus and minus reachY are
                        // tried across every column offset up to reachX.
                        placed = this.TryMove(target, 0, -reachY) || this.TryMove(target, 0, reachY);
                        for (int k = 1; !placed && k <= reachX; k++)
                        {
                            placed = this.TryMove(target, k, -reachY) || this.TryMove(target, k, reachY) || this.TryMove(target, -k, -reachY) || this.TryMove(target, -k, reachY);
                        }
                    }
                }
                // Merge grows target when needed, so later components are tested against
                // everything placed so far.
                target.Merge(this);
            }

            /// <summary>
            /// Tries offsets on a ring of the given radius around (dx, dy), eight mirrored
            /// positions per step. Radius 1 tries (±1, 0) and (0, ±1), then the error update ends
            /// the loop. Radius 2 tries the four axis points at distance 2, then the diagonals (±1,
            /// ±1).
            /// </summary>
            internal bool TryRing(KVln.Occupancy target, int dx, int dy, int radius)
            {
                if (radius == 0)
                {
                    return this.TryMove(target, dx, dy);
                }
                int outer = radius;
                int inner = 0;
                int limit = radius * radius;
                int error = limit;
                while (outer >= inner)
                {
                    if (this.TryMove(target, dx + outer, dy + inner)
                        || this.TryMove(target, dx + outer, dy - inner)
                        || this.TryMove(target, dx - outer, dy + inner)
                        || this.TryMove(target, dx - outer, dy - inner)
                        || this.TryMove(target, dx + inner, dy + outer)
                        || this.TryMove(target, dx + inner, dy - outer)
                        || this.TryMove(target, dx - inner, dy + outer)
                        || this.TryMove(target, dx - inner, dy - outer))
                    {
                        return true;
                    }

                    // Takes the diagonal step while error has reached limit, otherwise steps
                    // inward only. The loop stops once inner passes outer, because the eight
                    // mirrors already cover the remaining octants.
                    if (error >= limit)
                    {
                        error += 2 - 2 * outer + 2 * inner;
                        outer--;
                        inner++;
                    }
                    else
                    {
                        error += 1 + 2 * inner;
                        inner++;
                    }
                }

                return false;
            }

            /// <summary>
            /// Applies the move, keeps it when no cell collides with target, and records it in the
            /// offsets. Otherwise it restores X and Y, so a failed try leaves no trace.
            /// </summary>
            private bool TryMove(KVln.Occupancy target, int dx, int dy)
            {
                this.X += dx;
                this.Y += dy;
                if (!this.Overlaps(target))
                {
                    this.OffsetX += dx;
                    this.OffsetY += dy;
                    return true;
                }

                this.X -= dx;
                this.Y -= dy;
                return false;
            }

            /// <summary>
            /// Coordinates are absolute cell coordinates. Anything outside the grid throws
            /// IndexOutOfRangeException. True goes through Cells.BjeZ and false through Cells.f.
            /// </summary>
            public void SetCell(int x, int y, bool value)
            {
                if (x >= this.X && x < this.X + this.Width && y >= this.Y && y < this.Y + this.Height)
                {
                    int index = (y - this.Y) * this.Width + x - this.X;
                    if (value)
                    {
                        this.Cells.BjeZ(index);
                        return;
                    }
                    this.Cells.f(index);
                    return;
                }

                throw new IndexOutOfRangeException();
            }

            /// <summary>
            /// Same addressing as SetCell for a row span whose end index is computed like the
            /// start. endX must be strictly below X + Width.
            /// </summary>
            public void SetRange(int startX, int endX, int y, bool value)
            {
                if (startX >= this.X && endX < this.X + this.Width && y >= this.Y && y < this.Y + this.Height)
                {
                    int start = (y - this.Y) * this.Width + startX - this.X;
                    int end = (y - this.Y) * this.Width + endX - this.X;
                    if (value)
                    {
                        this.Cells.a(start, end);
                        return;
                    }
                    this.Cells.b(start, end);
                    return;
                }

                throw new IndexOutOfRangeException();
            }

            public void Translate(int dx, int dy)
            {
                this.X += dx;
                this.Y += dy;
                this.OffsetX += dx;
                this.OffsetY += dy;
            }

            /// <summary>
            /// Copies every cell of other into this grid, using absolute coordinates so that grids
            /// with different origins and widths line up.
            /// </summary>
            public void Merge(KVln.Occupancy other)
            {
                // Resizes to the union of both extents whenever other's origin or far edge lies
                // outside this grid. Without this, the index computed below would fall outside
                // Cells.
                if (other.X < this.X || other.X >= this.X + this.Width || other.Y < this.Y || other.Y >= this.Y + this.Height || other.X + other.Width > this.X + this.Width || other.Y + other.Height > this.Y + this.Height)
                {
                    this.Resize(Math.Min(other.X, this.X), Math.Min(other.Y, this.Y), Math.Max(other.X + other.Width, this.X + this.Width), Math.Max(other.Y + other.Height, this.Y + this.Height));
                }
                for (int i = other.Cells.i(0); i >= 0; i = other.Cells.i(i + 1))
                {
                    int x = i % other.Width + other.X;
                    int y = i / other.Width + other.Y;
                    int index = x - this.X + (y - this.Y) * this.Width;
                    this.Cells.BjeZ(index);
                }
            }

            /// <summary>
            /// Rebuilds Cells for the new extent, re-addressing each existing index through
            /// absolute coordinates. For example, index 5 in a grid of width 4 at (2, 3) is cell
            /// (3, 4); in a new grid at (0, 0) of width 10 it becomes 3 + 4 * 10 = 43.
            /// </summary>
            internal void Resize(int left, int top, int right, int bottom)
            {
                int newWidth = right - left;
                tqfT newCells = new tqfT(newWidth * (bottom - top));
                for (int i = this.Cells.i(0); i >= 0; i = this.Cells.i(i + 1))
                {
                    int x = i % this.Width + this.X;
                    int y = i / this.Width + this.Y;
                    newCells.BjeZ(x - left + (y - top) * newWidth);
                }
                this.Cells = newCells;
                this.X = left;
                this.Y = top;
                this.Width = newWidth;
                this.Height = bottom - top;
            }

            /// <summary>
            /// A quick rejection on the two extents comes first. After that, cursors over both
            /// grids move through the shared window in row-major order.
            /// </summary>
            public bool Overlaps(KVln.Occupancy other)
            {
                if (other.X >= this.X + this.Width || other.Y >= this.Y + this.Height || other.X + other.Width <= this.X || other.Y + other.Height <= this.Y)
                {
                    return false;
                }

                int left = Math.Max(this.X, other.X);
                int right = Math.Min(this.X + this.Width, other.X + other.Width);
                int top = Math.Max(this.Y, other.Y);
                int bottom = Math.Max(this.Y + this.Height, other.Y + other.Height);
                if (left >= right || top >= bottom)
                {
                    return false;
                }

                // Each cursor starts at the window's top-left. On each step, the cursor that is
                // behind jumps to the other's absolute position through NextSetCell. Equal
                // positions mean a cell both grids hold, and a negative cursor means one grid has
                // nothing left, so no overlap.
                int own = this.NextSetCell(left, top, left, top, right, bottom);
                int others = other.NextSetCell(left, top, left, top, right, bottom);
                while (own >= 0 && others >= 0)
                {
                    int ownX = own % this.Width + this.X;
                    int otherX = others % other.Width + other.X;
                    int ownY = own / this.Width + this.Y;
                    int otherY = others / other.Width + other.Y;
                    if (ownY != otherY)
                    {
                        if (ownY > otherY)
                        {
                            others = other.NextSetCell(ownX, ownY, left, top, right, bottom);
                        }
                        else
                        {
                            own = this.NextSetCell(otherX, otherY, left, top, right, bottom);
                        }
                    }
                    else if (ownX != otherX)
                    {
                        if (ownX > otherX)
                        {
                            others = other.NextSetCell(ownX, ownY, left, top, right, bottom);
                        }
                        else
                        {
                            own = this.NextSetCell(otherX, otherY, left, top, right, bottom);
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Converts the start point and window to local coordinates, then returns the first
            /// index at or after the start that Cells.i yields inside the window, or -1. Indices
            /// returned are local to grid.
            /// </summary>
            internal static int NextSetCell(KVln.Occupancy grid, int x, int y, int left, int top, int right, int bottom)
            {
                int index = x - grid.X + (y - grid.Y) * grid.Width;
                left -= grid.X;
                right -= grid.X;
                top -= grid.Y;
                bottom -= grid.Y;
                bool inside = index >= 0 && index % grid.Width >= left && index % grid.Width < right && index / grid.Width >= top && index / grid.Width < bottom;
                if (!inside)
                {
                    // Outside the window, the index jumps either to the left column of the same
                    // row or to column 0 of the next row. For example, with Width 10 and a window
                    // from column 2 to 5, index 17 (column 7) moves to 20, and a hit at 20 (column
                    // 0) is then pushed to 22.
                    index += index % grid.Width >= left ? grid.Width - index % grid.Width : left - index % grid.Width;
                }
                while (true)
                {
                    index = grid.Cells.i(index);
                    if (index < 0)
                    {
                        return -1;
                    }
                    if (index % grid.Width >= left && index % grid.Width < right && index / grid.Width >= top && index / grid.Width < bottom)
                    {
                        return index;
                    }
                    index += index % grid.Width >= left ? grid.Width - index % grid.Width : left - index % grid.Width;
                }
            }

            public int NextSetCell(int x, int y, int left, int top, int right, int bottom)
            {
                return NextSetCell(this, x, y, left, top, right, bottom);
            }

            /// <summary>
            /// Debug view: a header with X and Y, then one text line per row, with '#' where
            /// Cells.Vjew is true and '.' elsewhere.
            /// </summary>
            public override string ToString()
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(this.Width * this.Height + this.Height + 1);
                for (int i = 0; i < this.Height; i++)
                {
                    for (int j = 0; j < this.Width; j++)
                    {
                        int index = i * this.Width + j;
                        if (!this.Cells.Vjew(index))
                        {
                            stringBuilder.Append('.');
                        }
                        else
                        {
                            stringBuilder.Append('#');
                        }
                    }
                    stringBuilder.Append('\n');
                }
                string result = string.Concat(new string[]
                {
                    "x: ",
                    this.X.ToString(),
                    " y: ",
                    this.Y.ToString(),
                    "\n",
                    stringBuilder.ToString()
                });
                return result;
            }
        }

        /// <summary>
        /// Pairs a component's occupancy with its index into the nodes, edges and bbox arrays.
        /// CellCount, taken once at creation, is the sort key for Fjg6.
        /// </summary>
        internal sealed class OccupancyEntry
        {
            internal int Index;
            internal KVln.Occupancy Occupancy;
            internal int CellCount;

            public OccupancyEntry()
            {
            }
        }

        /// <summary>
        /// Calls aA0I.a with the arguments swapped, giving the reverse of its order for (first,
        /// second). With this, Fjg6 starts from the entry with the most cells.
        /// </summary>
        private sealed class EntrySizeComparer : IComparer<object>
        {
            public EntrySizeComparer()
            {
            }

            public int Compare(object c, object d)
            {
                KVln.OccupancyEntry first = (KVln.OccupancyEntry)c;
                KVln.OccupancyEntry second = (KVln.OccupancyEntry)d;
                return aA0I.a(second.CellCount, first.CellCount);
            }
        }

        /// <summary>
        /// Sorts boxed component indices. When useCenters is set, they are sorted first by
        /// OldCenter along the arrangement axis (jl0o for rows, tl0W for columns). Ties, or all
        /// pairs when centers are off, fall back to the ranks in order of the ids from WApz.a.
        /// </summary>
        private class ComponentOrderComparer : IComparer<object>
        {
            private readonly ComponentInfo[] infos;
            private readonly bool useCenters;
            private readonly IDataProvider order;
            private readonly bool horizontal;
            private readonly WApz[] boxes;

            internal ComponentOrderComparer(ComponentInfo[] c, bool d, IDataProvider e, bool f, WApz[] g)
            {
                infos = c;
                useCenters = d;
                order = e;
                horizontal = f;
                boxes = g;
            }

            public virtual int Compare(object c, object d)
            {
                int first = gqw7.b((IConvertible)(int?)c);
                int second = gqw7.b((IConvertible)(int?)d);
                int result = 0;
                if (this.useCenters)
                {
                    double firstValue = this.horizontal ? this.infos[first].OldCenter.jl0o : this.infos[first].OldCenter.tl0W;
                    double secondValue = this.horizontal ? this.infos[second].OldCenter.jl0o : this.infos[second].OldCenter.tl0W;
                    result = aA0I.uA6H(firstValue, secondValue);
                }
                // A non-zero center comparison decides. Without an order provider, ties stay as 0.
                if (result != 0 || this.order == null)
                {
                    return result;
                }
                object firstId = this.boxes[first].a();
                object secondId = this.boxes[second].a();
                return aA0I.a(this.order.GetInt(firstId), this.order.GetInt(secondId));
            }
        }

        /// <summary>
        /// Passes null to the base and stores the optional core layouter in fjMc. The preferred
        /// size starts at 400 by 400, which is an aspect ratio of 1.
        /// </summary>
        public KVln([CanBeNull] jAYF coreLayouter = null) : base(null)
        {
            this.fjMc = coreLayouter;
            this.SetPreferredSize(400.0, 400.0);
        }

        private void SetPreferredSize(double width, double height)
        {
            // Written as a negated comparison, so NaN is rejected along with zero and negative
            // values.
            if (!(width > 0.0) || !(height > 0.0))
            {
                throw new ArgumentException(string.Concat(new string[]
                {
                    "Width (",
                    width.ToString(),
                    ") and height (",
                    height.ToString(),
                    ") must be greater than 0."
                }));
            }
            this.preferredWidth = width;
            this.preferredHeight = height;
        }

        [NotNull]
        public virtual Bhm5 rjxz
        {
            // Returns a fresh Bhm5 on each call, so changing the returned value does not change
            // the stored fields.
            get
            {
                return new Bhm5(this.preferredWidth, this.preferredHeight);
            }
            set
            {
                // Both dimensions must be positive. Otherwise the fields stay unchanged and an
                // ArgumentException reports the values.
                if (value != null && value.Width > 0.0 && value.Height > 0.0)
                {
                    this.preferredWidth = value.Width;
                    this.preferredHeight = value.Height;
                    return;
                }
                throw new ArgumentException(string.Concat(new string[]
                {
                    "Width (",
                    value.Width.ToString(),
                    ") and height (",
                    value.Height.ToString(),
                    ") must be greater than 0."
                }));
            }
        }

        /// <summary>
        /// Fills compNumber with component numbers from 0 to the returned count minus 1. Without a
        /// CVla provider it uses plain numbering. With one, nodes are grouped by id in first-seen
        /// order, and the null key collects nodes without an id.
        /// </summary>
        protected internal virtual int ujxQ([NotNull] LqyC graph, [NotNull] NqCc compNumber)
        {
            IDataProvider componentIds = graph.ijb7(CVla);
            if (componentIds == null)
            {
                return this.ComputeComponents(graph, compNumber);
            }

            Lqf3 ids = new Lqf3();
            IDictionary<object, object> nodesById = new Bqwq();
            nodesById[null] = new Lqf3();
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                object id = componentIds.Get(node);
                // An id seen for the first time gets a new list and is appended to ids, so ids
                // lists each distinct id once.
                IList<object> list = (IList<object>)nodesById[id];
                if (list == null)
                {
                    list = new Lqf3();
                    nodesById[id] = list;
                    ids.Add(id);
                }
                list.Add(node);
                nodeCursor.fj57();
            }

            IList<object> nodesWithoutId = (IList<object>)nodesById[null];
            nodesById.Remove(null);
            if (nodesWithoutId.Count == 0)
            {
                // Every node has an id. With fewer than two distinct ids the whole graph is one
                // component numbered 0, even when it is disconnected.
                if (nodesById.Count < 2)
                {
                    nodeCursor = graph.Vjbm();
                    while (nodeCursor.vj5N())
                    {
                        compNumber.SetInt(nodeCursor.qjnJ, 0);
                        nodeCursor.fj57();
                    }
                    return 1;
                }

                // Otherwise each distinct id, after Eqfc.a has run on ids, becomes its own
                // component numbered by its position in ids, whatever the edges are.
                Eqfc.a(ids, (IComparer<object>)null);
                for (int i = 0; i < ids.get_Count(); i++)
                {
                    IIterator cursor = mqf8.c<object>((IList<object>)nodesById[ids.get_Item(i)]);
                    while (cursor.HasNext())
                    {
                        rAp6 node = (rAp6)cursor.Next();
                        compNumber.SetInt(node, i);
                    }
                }
                return ids.get_Count();
            }

            // When mqf8.b returns true for the id map, the ids are ignored and plain numbering is
            // used.
            if (mqf8.b<object, object>(nodesById))
            {
                return this.ComputeComponents(graph, compNumber);
            }

            // Mixed case. mapping sends each plain component number to the index of an id whose
            // nodes it contains; a later id overwrites an earlier one. Leftover components get
            // numbers from ids.Count upward. For example, with ids A and B, plain components 0, 1
            // and 2, A in 0, B in 2, and 1 without ids, mapping is [0, 2, 1] and the result is 3.
            int[] mapping = new int[this.ComputeComponents(graph, compNumber)];
            for (int i = 0; i < mapping.Length; i++)
            {
                mapping[i] = -1;
            }
            for (int i = 0; i < ids.get_Count(); i++)
            {
                IIterator cursor = mqf8.c<object>((IList<object>)nodesById[ids.get_Item(i)]);
                while (cursor.HasNext())
                {
                    rAp6 node = (rAp6)cursor.Next();
                    mapping[compNumber.GetInt(node)] = i;
                }
            }
            int nextComponent = ids.get_Count();
            for (int i = 0; i < mapping.Length; i++)
            {
                if (mapping[i] < 0)
                {
                    mapping[i] = nextComponent++;
                }
            }
            // Nodes without an id take the renumbered value of their plain component. This must
            // happen before the loop below overwrites the plain numbers of nodes that have ids.
            IIterator withoutIdCursor = mqf8.c<object>(nodesWithoutId);
            while (withoutIdCursor.HasNext())
            {
                rAp6 node = (rAp6)withoutIdCursor.Next();
                compNumber.SetInt(node, mapping[compNumber.GetInt(node)]);
            }
            for (int i = 0; i < ids.get_Count(); i++)
            {
                IIterator cursor = mqf8.c<object>((IList<object>)nodesById[ids.get_Item(i)]);
                while (cursor.HasNext())
                {
                    rAp6 node = (rAp6)cursor.Next();
                    compNumber.SetInt(node, i);
                }
            }
            return nextComponent;
        }

        /// <summary>
        /// Numbers nodes through AhRC.qhRt. When grouping is enabled and klQi.LlQM accepts the
        /// graph, each node is first linked to its parent node so a group and its children share a
        /// number.
        /// </summary>
        private int ComputeComponents(LqyC graph, NqCc compNumber)
        {
            if (!this.Sjg9() || !klQi.LlQM(graph))
            {
                return AhRC.qhRt(graph, compNumber);
            }

            IDataProvider nodeIds = graph.ijb7(LlQv.QlQB);
            IDataProvider parentIds = graph.ijb7(LlQv.ilQE);
            IDictionary<object, object> nodesById = new Bqwq();
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                // Maps node ids from the LlQv.QlQB provider to nodes, so parent ids from LlQv.ilQE
                // can be resolved. A parent id without a matching node is skipped.
                nodesById[nodeIds.Get(nodeCursor.qjnJ)] = nodeCursor.qjnJ;
                nodeCursor.fj57();
            }

            Phhn groupEdges = new Phhn();
            nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                object parentId = parentIds.Get(node);
                if (parentId != null)
                {
                    rAp6 parent = (rAp6)nodesById[parentId];
                    if (parent != null)
                    {
                        groupEdges.zqOU(graph.fjbV(node, parent));
                    }
                }
                nodeCursor.fj57();
            }

            // The count comes from the graph while the parent links are present. The links are
            // then drained from groupEdges and passed to graph.kjbl, so only the numbering keeps
            // their effect.
            int count = AhRC.qhRt(graph, compNumber);
            while (groupEdges.Count > 0)
            {
                graph.kjbl(groupEdges.Ohh8());
            }
            return count;
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // Returns at once when graph.fAm4() is true, before any data is created.
            if (graph.fAm4())
            {
                return;
            }

            // compNumber is taken from IjbT and always handed back through Djb6 in the finally
            // block, even when the layout throws.
            NqCc compNumber = graph.IjbT();
            try
            {
                // Edges between different CVla ids are hidden before numbering, so they cannot
                // join id groups. Edges between the resulting components are hidden afterwards.
                // hider.xY6i() at the end of the try block is only reached when a CVla provider
                // exists.
                chOO hider = new chOO(graph);
                IDataProvider componentIds = graph.ijb7(CVla);
                if (componentIds != null)
                {
                    this.HideEdgesBetweenIds(hider, graph, componentIds);
                }
                int count = this.ujxQ(graph, compNumber);
                if (componentIds != null)
                {
                    this.HideEdgesBetweenComponents(hider, graph, (IDataProvider)compNumber);
                }

                this.componentInfos = new ComponentInfo[count];
                IDataProvider affected = graph.ijb7(rVls);
                for (int i = 0; i < count; i++)
                {
                    this.componentInfos[i] = new ComponentInfo();
                    this.componentInfos[i].SpacedBounds = new DqDb();
                    // Without an rVls provider every component is Affected. With one, all start
                    // unaffected and the node loop below sets those with a marked node.
                    this.componentInfos[i].Affected = affected == null;
                }

                fqJR edgeCursor = graph.Cjbp();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    this.componentInfos[compNumber.GetInt(edge.Source)].Edges.Add(edge);
                    // With more than one component, every edge and node is passed to graph.xjbP
                    // here. In the loop below, each component's own elements go through Ajbj
                    // before mjMG and Yji9, and through xjbP again afterwards, so each measurement
                    // and layout covers one component.
                    if (count > 1)
                    {
                        graph.xjbP(edge);
                    }
                    edgeCursor.fj57();
                }

                gqJh nodeCursor = graph.Vjbm();
                while (nodeCursor.vj5N())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    if (affected != null && affected.GetBool(node))
                    {
                        this.componentInfos[compNumber.GetInt(node)].Affected = true;
                    }
                    this.componentInfos[compNumber.GetInt(node)].Nodes.Add(node);
                    if (count > 1)
                    {
                        graph.xjbP(node);
                    }
                    nodeCursor.fj57();
                }

                khli stage = khli.shl7(graph);
                // The packed arrangements 8 to 14 get integer-rounded spaced sizes below.
                int arrangement = (sbyte)this.xjgT() & 31;
                bool roundBounds = arrangement >= 8 && arrangement <= 14;
                for (int i = 0; i < count; i++)
                {
                    stage.nYq9();
                    ComponentInfo info = this.componentInfos[i];
                    // Mean node position before layout, for example nodes at x = 0 and x = 100
                    // give 50. Case 0 in ejgh uses the difference to NewCenter to put the
                    // component back.
                    info.OldCenter.jl0o = 0.0;
                    info.OldCenter.tl0W = 0.0;
                    gqJh componentNodes = info.Nodes.iqsw();
                    while (componentNodes.vj5N())
                    {
                        info.OldCenter.jl0o += graph.ajKU(componentNodes.qjnJ);
                        info.OldCenter.tl0W += graph.EjKF(componentNodes.qjnJ);
                        if (count > 1)
                        {
                            graph.Ajbj(componentNodes.qjnJ);
                        }
                        componentNodes.fj57();
                    }
                    info.OldCenter.jl0o /= info.Nodes.Count;
                    info.OldCenter.tl0W /= info.Nodes.Count;

                    if (count > 1)
                    {
                        fqJR componentEdges = info.Edges.thhs();
                        while (componentEdges.vj5N())
                        {
                            graph.Ajbj(componentEdges.SjnK);
                            componentEdges.fj57();
                        }
                    }

                    // Measured before Yji9, so BoundsBeforeLayout keeps the original extent. The
                    // later measurement gives the extent after layout.
                    DqDb bounds = this.mjMG(graph);
                    info.BoundsBeforeLayout = new DqDb(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
                    if (info.Affected)
                    {
                        this.Yji9(graph);
                    }
                    bounds = this.mjMG(graph);
                    info.LayoutBounds = new vAxE(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
                    info.Bounds = new DqDb(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
                    // The size is rounded up to whole grid steps plus one, then spacing is added.
                    // For example, a width of 95 with grid 10 and spacing 45 gives ceil(96 / 10) =
                    // 10, plus 1 is 11, times 10 is 110, plus 45 is 155. When packing without a
                    // grid, 95.2 becomes ceil(140.7) = 141. Otherwise the result is 140.2.
                    if (this.gridSpacing > 0.0)
                    {
                        double width = this.componentSpacing + (Math.Ceiling((bounds.Aj2A + 1.0) / this.gridSpacing) + 1.0) * this.gridSpacing;
                        double height = this.componentSpacing + (Math.Ceiling((bounds.Vj2V + 1.0) / this.gridSpacing) + 1.0) * this.gridSpacing;
                        info.SpacedBounds.Mjsp(bounds.X, bounds.Y, width, height);
                    }
                    else if (roundBounds)
                    {
                        info.SpacedBounds.Mjsp(bounds.X, bounds.Y, Math.Ceiling(0.5 + bounds.Aj2A + this.componentSpacing), Math.Ceiling(0.5 + bounds.Vj2V + this.componentSpacing));
                    }
                    else
                    {
                        info.SpacedBounds.Mjsp(bounds.X, bounds.Y, bounds.Aj2A + this.componentSpacing, bounds.Vj2V + this.componentSpacing);
                    }

                    if (count > 1)
                    {
                        fqJR componentEdges = info.Edges.thhs();
                        while (componentEdges.vj5N())
                        {
                            graph.xjbP(componentEdges.SjnK);
                            componentEdges.fj57();
                        }
                    }

                    // Mean node position after layout, summed onto NewCenter and divided by the
                    // node count.
                    componentNodes = info.Nodes.iqsw();
                    while (componentNodes.vj5N())
                    {
                        info.NewCenter.jl0o += graph.ajKU(componentNodes.qjnJ);
                        info.NewCenter.tl0W += graph.EjKF(componentNodes.qjnJ);
                        if (count > 1)
                        {
                            graph.xjbP(componentNodes.qjnJ);
                        }
                        componentNodes.fj57();
                    }
                    info.NewCenter.jl0o /= info.Nodes.Count;
                    info.NewCenter.tl0W /= info.Nodes.Count;
                }

                // Passes every node and edge of every component back through Ajbj, so the graph is
                // whole again before arrangement moves it.
                if (count > 1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        gqJh componentNodes = this.componentInfos[i].Nodes.iqsw();
                        while (componentNodes.vj5N())
                        {
                            graph.Ajbj(componentNodes.qjnJ);
                            componentNodes.fj57();
                        }
                        fqJR componentEdges = this.componentInfos[i].Edges.thhs();
                        while (componentEdges.vj5N())
                        {
                            graph.Ajbj(componentEdges.SjnK);
                            componentEdges.fj57();
                        }
                    }
                }

                if (this.arrangeComponents)
                {
                    Cqsf[] nodes = new Cqsf[count];
                    Phhn[] edges = new Phhn[count];
                    vAxE[] bbox = new vAxE[count];
                    DqDb[] boxes = new DqDb[count];
                    for (int i = 0; i < count; i++)
                    {
                        nodes[i] = this.componentInfos[i].Nodes;
                        edges[i] = this.componentInfos[i].Edges;
                        bbox[i] = this.componentInfos[i].LayoutBounds;
                        boxes[i] = this.componentInfos[i].SpacedBounds;
                    }
                    this.ejgh(graph, nodes, edges, bbox, boxes);
                }

                if (componentIds != null)
                {
                    hider.xY6i();
                }
            }
            finally
            {
                this.componentInfos = null;
                graph.Djb6(compNumber);
            }
        }

        /// <summary>
        /// Returns null without a provider. Otherwise it returns the shared id when every node has
        /// the same non-null id, and the sentinel otherwise. For example, ids X, X and null give
        /// NoComponentId.
        /// </summary>
        internal static object GetComponentId(Cqsf nodes, IDataProvider ids)
        {
            if (ids == null)
            {
                return null;
            }
            // The node from CqsZ sets the reference id. The loop below checks all nodes against
            // it, that node included.
            object id = GetNodeId(nodes.CqsZ(), ids);
            if (id.Equals(NoComponentId))
            {
                return NoComponentId;
            }
            gqJh cursor = nodes.iqsw();
            while (cursor.vj5N())
            {
                if (!id.Equals(GetNodeId(cursor.qjnJ, ids)))
                {
                    return NoComponentId;
                }
                cursor.fj57();
            }
            return id;
        }

        private static object GetNodeId(rAp6 node, IDataProvider ids)
        {
            object id = ids.Get(node);
            if (id == null)
            {
                return NoComponentId;
            }
            return id;
        }

        /// <summary>
        /// Its result is read before and after Yji9 in ApplyLayout. Labels are included according
        /// to kjgq, passed twice.
        /// </summary>
        [NotNull]
        protected virtual DqDb mjMG([NotNull] LqyC graph)
        {
            return VlAI.tlVm(graph, graph.Vjbm(), graph.Cjbp(), this.kjgq(), this.kjgq(), true);
        }

        public virtual bool kjgq()
        {
            return considerLabels;
        }

        public virtual void Rjgl(bool c)
        {
            considerLabels = c;
        }

        /// <summary>
        /// Wraps each spaced box in a WApz together with its component's common id from the
        /// ElHJ.QlHL provider. The id is null when that provider is missing.
        /// </summary>
        private static WApz[] CreateBoxes(LqyC graph, Cqsf[] nodes, DqDb[] boxes)
        {
            WApz[] result = new WApz[boxes.Length];
            IDataProvider ids = graph.ijb7(ElHJ.QlHL);
            for (int i = 0; i < result.Length; i++)
            {
                object id = KVln.GetComponentId(nodes[i], ids);
                result[i] = new WApz(boxes[i], id);
            }
            return result;
        }

        /// <summary>
        /// Moves the spaced boxes according to the chosen arrangement, then shifts each component
        /// so its LayoutBounds corner lands on its box corner. Arrangement 0 and the row and column
        /// cases read componentInfos.
        /// </summary>
        protected virtual void ejgh([NotNull] LqyC graph, [NotNull] Cqsf[] nodes, [NotNull] Phhn[] edges, [NotNull] vAxE[] bbox, [NotNull] DqDb[] boxes)
        {
            bool fromSketch = (this.style & 32) == 32;
            bool compact = (this.style & 31) == 14;
            WApz[] boxesWithIds = CreateBoxes(graph, nodes, boxes);
            int arrangement = this.style & 31;

            switch (arrangement)
            {
                // Moves each box by the shift between old and new centers, undoing the drift of
                // the core layout. For example, an OldCenter x of 100 and a NewCenter x of 60 move
                // the box 40 to the right.
                case 0:
                    for (int i = 0; i < boxes.Length; i++)
                    {
                        ComponentInfo info = this.componentInfos[i];
                        double dx = info.OldCenter.jl0o - info.NewCenter.jl0o;
                        double dy = info.OldCenter.tl0W - info.NewCenter.tl0W;
                        boxes[i].bjsR(boxes[i].X + dx, boxes[i].Y + dy, boxes[i].Aj2A, boxes[i].Vj2V);
                    }

                    if ((this.style & 64) == 64)
                    {
                        // Builds a separate graph with one node per box at the box's size and
                        // position, runs FlXN on it, and copies the resulting rectangles back into
                        // boxes.
                        LqyC boxGraph = new vqgT();
                        rAp6[] boxNodes = new rAp6[this.componentInfos.Length];
                        for (int j = 0; j < this.componentInfos.Length; j++)
                        {
                            boxNodes[j] = boxGraph.tjbA();
                            eAYX nodeLayout = boxGraph.yj2l(boxNodes[j]);
                            nodeLayout.Mjem(boxes[j].Aj2A, boxes[j].Vj2V);
                            nodeLayout.Hje1(boxes[j].X, boxes[j].Y);
                        }

                        FlXN overlapRemoval = new FlXN();
                        overlapRemoval.kYjQ(true);
                        overlapRemoval.MYjy(false);
                        overlapRemoval.bjcK(0.0);
                        overlapRemoval.oYjf(HlgW.Balanced);
                        overlapRemoval.ApplyLayout(boxGraph);
                        for (int k = 0; k < this.componentInfos.Length; k++)
                        {
                            eAYX nodeLayout = boxGraph.yj2l(boxNodes[k]);
                            boxes[k].Mjsp(nodeLayout.X, nodeLayout.Y, nodeLayout.Aj2A, nodeLayout.Vj2V);
                        }
                    }
                    break;
                case 2:
                    this.ArrangeInRow(graph, boxesWithIds, fromSketch);
                    break;
                case 3:
                    this.ArrangeInColumn(graph, boxesWithIds, fromSketch);
                    break;
                case 4:
                    this.Fjg6(graph, nodes, edges, bbox, boxes, false, true, fromSketch);
                    break;
                case 5:
                    this.Fjg6(graph, nodes, edges, bbox, boxes, false, false, fromSketch);
                    break;
                case 6:
                    this.Fjg6(graph, nodes, edges, bbox, boxes, true, true, fromSketch);
                    break;
                case 7:
                    this.Fjg6(graph, nodes, edges, bbox, boxes, true, false, fromSketch);
                    break;
                case 8:
                case 14:
                    this.ArrangePacked(boxesWithIds, false, 0, compact);
                    break;
                case 9:
                    this.ArrangePacked(boxesWithIds, true, 0, compact);
                    break;
                case 10:
                    this.ArrangePacked(boxesWithIds, false, 1, compact);
                    break;
                case 11:
                    this.ArrangePacked(boxesWithIds, true, 1, compact);
                    break;
                case 12:
                    this.ArrangePacked(boxesWithIds, false, 2, compact);
                    break;
                case 13:
                    this.ArrangePacked(boxesWithIds, true, 2, compact);
                    break;
                // sjg0 admits only values 0 to 14, so 1, the default, is the only value that
                // reaches this branch.
                default:
                    this.ArrangeWithAspectRatio(boxesWithIds);
                    break;
            }

            if (this.gridSpacing <= 0.0)
            {
                // Without a grid the LayoutBounds corner goes exactly to the box corner. The
                // spacing added to SpacedBounds stays as free space to the right and below.
                for (int i = 0; i < boxes.Length; i++)
                {
                    this.Sjgj(graph, nodes[i], edges[i], new fhpl(boxes[i].X, boxes[i].Y), bbox[i]);
                }
                return;
            }

            // The shift is floored to a multiple of the grid, so a component keeps its grid
            // alignment. For example, grid 10, box x 123 and bounds x 7 give floor(11.6) = 11, so
            // 110, and x = 117.
            for (int i = 0; i < boxes.Length; i++)
            {
                double dx = Math.Floor((boxes[i].X - bbox[i].X) / this.gridSpacing) * this.gridSpacing;
                double dy = Math.Floor((boxes[i].Y - bbox[i].Y) / this.gridSpacing) * this.gridSpacing;
                double x = bbox[i].X + dx;
                double y = bbox[i].Y + dy;
                this.Sjgj(graph, nodes[i], edges[i], new fhpl(x, y), bbox[i]);
            }
        }

        private void ArrangePacked(WApz[] boxes, bool alternate, sbyte mode, bool compact)
        {
            VlAI.a(boxes, null, this.preferredWidth, this.preferredHeight, alternate, mode, 1, compact);
        }

        private void ArrangeWithAspectRatio(WApz[] boxes)
        {
            // Passes the preferred width/height ratio, 1 for the default 400 by 400.
            VlAI.a(boxes, null, this.preferredWidth / this.preferredHeight, 1);
        }

        /// <summary>
        /// Stacks boxes from y = 0 downward in index order, or in sketch or id-rank order when
        /// available. Each box is centered against the widest Bounds width. For example, a maximum
        /// of 200 and a spaced width of 145 give x = 27.5, and heights 145 and 90 put the second
        /// box at y = 145.
        /// </summary>
        private void ArrangeInColumn(LqyC graph, WApz[] boxes, bool fromSketch)
        {
            int?[] indices = new int?[boxes.Length];
            // Starts at the lowest double, so the first Max call takes the first width.
            double maxWidth = -1.7976931348623157E+308;
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = new int?(i);
                maxWidth = Math.Max(maxWidth, this.componentInfos[i].Bounds.Aj2A);
            }
            IDataProvider order = this.CreateComponentOrder(graph, boxes);
            if (fromSketch || order != null)
            {
                Mqfm.a(indices, new KVln.ComponentOrderComparer(this.componentInfos, fromSketch, order, false, boxes));
            }
            double y = 0;
            for (int i = 0; i < indices.Length; i++)
            {
                int index = gqw7.b((IConvertible)indices[i]);
                DqDb box = boxes[index].b();
                box.Mjsp((maxWidth - box.Aj2A) * 0.5, y, box.Aj2A, box.Vj2V);
                y += box.Vj2V;
            }
        }

        /// <summary>
        /// Row counterpart of ArrangeInColumn. Boxes run from x = 0 to the right, centered against
        /// the tallest Bounds height, and sorting compares x centers.
        /// </summary>
        private void ArrangeInRow(LqyC graph, WApz[] boxes, bool fromSketch)
        {
            int?[] indices = new int?[boxes.Length];
            double maxHeight = -1.7976931348623157E+308;
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = new int?(i);
                maxHeight = Math.Max(maxHeight, this.componentInfos[i].Bounds.Vj2V);
            }
            IDataProvider order = this.CreateComponentOrder(graph, boxes);
            if (fromSketch || order != null)
            {
                Mqfm.a(indices, new KVln.ComponentOrderComparer(this.componentInfos, fromSketch, order, true, boxes));
            }
            double x = 0;
            for (int i = 0; i < indices.Length; i++)
            {
                int index = gqw7.b((IConvertible)indices[i]);
                DqDb box = boxes[index].b();
                box.Mjsp(x, (maxHeight - box.Vj2V) * 0.5, box.Aj2A, box.Vj2V);
                x += box.Aj2A;
            }
        }

        /// <summary>
        /// Ranks the box ids from WApz.a. Each distinct id is counted, the distinct ids are sorted
        /// with FrequencyComparer, and ranks are given from 1 in that order. For example, ids A, A,
        /// B count as A: 2 and B: 1.
        /// </summary>
        private IDataProvider CreateComponentOrder(LqyC graph, WApz[] boxes)
        {
            if (graph.ijb7(ElHJ.QlHL) == null)
            {
                return null;
            }
            Lqf3 ids = new Lqf3();
            CAMh frequencies = uhOT.ehOg();
            for (int i = 0; i < boxes.Length; i++)
            {
                object id = boxes[i].a();
                if (frequencies.Get(id) == null)
                {
                    ids.Add(id);
                    frequencies.SetInt(id, 1);
                }
                else
                {
                    frequencies.SetInt(id, frequencies.GetInt(id) + 1);
                }
            }
            // With no ElHJ.QlHL provider or with fewer than two distinct ids there is nothing to
            // order, and null makes the callers skip the id tiebreak.
            if (ids.get_Count() < 2)
            {
                return null;
            }
            Eqfc.a(ids, new KVln.FrequencyComparer(frequencies));
            CAMh order = uhOT.ehOg();
            int rank = 1;
            IIterator cursor = ids.ri();
            while (cursor.HasNext())
            {
                order.SetInt(cursor.Next(), rank++);
            }
            return order;
        }

        public virtual bool rjgG()
        {
            return this.arrangeComponents;
        }

        public virtual void EjgP(bool c)
        {
            this.arrangeComponents = c;
        }

        /// <summary>
        /// Shifts a component by origin minus the rectangle's corner. For example, a rectangle at
        /// (30, 40) and origin (200, 0) move everything by (170, -40). Node locations, every edge
        /// point, and edge labels from the DlAc.flAd provider all move by the same amount.
        /// </summary>
        protected virtual void Sjgj([NotNull] LqyC graph, [NotNull] Cqsf nodes, [NotNull] Phhn edges, [NotNull] fhpl origin, [NotNull] vAxE rectangle)
        {
            double dx = -rectangle.X + origin.X;
            double dy = -rectangle.Y + origin.Y;
            gqJh nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                fhpl location = graph.Oja1(nodeCursor.qjnJ);
                graph.Hje1(nodeCursor.qjnJ, new fhpl(location.X + dx, location.Y + dy));
                nodeCursor.fj57();
            }

            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                // Edge points are rebuilt into a new list and set through hjaE as a new mhpm,
                // rather than moved in place.
                Lqf3 points = new Lqf3();
                WVYw pointCursor = graph.VjaT(edge).Cursor();
                while (pointCursor.vj5N())
                {
                    fhpl point = (fhpl)pointCursor.sj55;
                    points.Add(new fhpl(point.X + dx, point.Y + dy));
                    pointCursor.fj57();
                }
                graph.hjaE(edge, new mhpm(points));
                edgeCursor.fj57();
            }
            this.MoveEdgeLabels(graph, nodes, edges, origin, rectangle);
        }

        private void HideEdgesBetweenIds(chOO hider, LqyC graph, IDataProvider ids)
        {
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                // An edge is hidden only when both ends have an id and the ids differ. An end
                // without an id never causes hiding.
                if (ids.Get(edge.Source) != null && ids.Get(edge.Target) != null && !ids.Get(edge.Source).Equals(ids.Get(edge.Target)))
                {
                    hider.xjbP(edge);
                }
                edgeCursor.fj57();
            }
        }

        private void HideEdgesBetweenComponents(chOO hider, LqyC graph, IDataProvider components)
        {
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                // Reads the final component numbers from compNumber, so it must run after ujxQ.
                if (components.GetInt(edge.Source) != components.GetInt(edge.Target))
                {
                    hider.xjbP(edge);
                }
                edgeCursor.fj57();
            }
        }

        private void MoveEdgeLabels(LqyC graph, Cqsf nodes, Phhn edges, fhpl origin, vAxE rectangle)
        {
            // Labels move only when a YlAN array provider is registered under DlAc.flAd. Edges
            // without an array are skipped.
            IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
            if (edgeLabels != null)
            {
                double dx = -rectangle.X + origin.X;
                double dy = -rectangle.Y + origin.Y;
                fqJR edgeCursor = edges.thhs();
                while (edgeCursor.vj5N())
                {
                    YlAN[] labels = (YlAN[])edgeLabels.Get(edgeCursor.SjnK);
                    if (labels != null)
                    {
                        for (int i = 0; i < labels.Length; i++)
                        {
                            labels[i].Hje1(labels[i].X + dx, labels[i].Y + dy);
                        }
                    }
                    edgeCursor.fj57();
                }
            }
        }

        public virtual double Xjgu()
        {
            return this.gridSpacing;
        }

        public virtual void djg3(double c)
        {
            // Only values below zero are rejected. Zero turns off all grid handling.
            if (c < 0.0)
            {
                throw new ArgumentException("Negative grid spacing value: " + c.ToString());
            }
            this.gridSpacing = c;
        }

        public virtual double yjg1()
        {
            return this.componentSpacing;
        }

        public virtual void Kjgm(double c)
        {
            if (c < 0.0)
            {
                throw new ArgumentException("Negative component spacing: " + c.ToString());
            }
            this.componentSpacing = c;
        }

        public virtual bool Sjg9()
        {
            return groupingSupported;
        }

        public virtual void HjgU(bool c)
        {
            groupingSupported = c;
        }

        public virtual Bq4a xjgT()
        {
            return (Bq4a)style;
        }

        public virtual void sjg0(Bq4a c)
        {
            // Only the low five bits are checked, so flag bits 32 and 64 may be combined freely.
            // For example, 42 is 32 + 10 and is accepted, while 15 is rejected.
            int arrangement = (sbyte)c & 31;
            if (arrangement <= 14)
            {
                style = (sbyte)c;
                return;
            }
            throw new ArgumentException("Unknown style: " + ((sbyte)c).ToString());
        }

        /// <summary>
        /// Rasterizes one component into an Occupancy at the given cell size. Each node, bend point
        /// and label box is padded by half the component spacing, so two padded components end up
        /// at least one spacing apart. A first pass finds the extent and a second pass marks cells.
        /// fillGaps fills enclosed holes.
        /// </summary>
        private KVln.Occupancy CreateOccupancy(LqyC graph, Cqsf nodes, Phhn edges, double cellWidth, double cellHeight, bool fillGaps)
        {
            long minX = long.MaxValue;
            long maxX = long.MinValue;
            long minY = long.MaxValue;
            long maxY = long.MinValue;
            DqDb box = new DqDb();
            bool withLabels = this.kjgq();
            Lqf3 labelBoxes;
            if (withLabels)
            {
                labelBoxes = new Lqf3();
            }
            else
            {
                labelBoxes = null;
            }
            double halfSpacing = this.yjg1() * 0.5;
            IDataProvider nodeLabels = graph.ijb7(DlAc.dlAx);
            gqJh nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                eAYX nodeLayout = graph.yj2l(nodeCursor.qjnJ);
                box.Mjsp(nodeLayout.X - halfSpacing, nodeLayout.Y - halfSpacing, nodeLayout.Aj2A + halfSpacing * 2.0, nodeLayout.Vj2V + halfSpacing * 2.0);
                // For example, cell size 45, a node at x 100 with width 30, and spacing 45 give a
                // box from 77.5 to 152.5, so columns floor(1.72) = 1 through floor(3.39) = 3.
                minX = Math.Min(gqw7.c(Math.Floor(box.LqDN / cellWidth)), minX);
                minY = Math.Min(gqw7.c(Math.Floor(box.xqD7 / cellHeight)), minY);
                maxX = Math.Max(gqw7.c(Math.Floor((box.LqDN + box.oqDk) / cellWidth)), maxX);
                maxY = Math.Max(gqw7.c(Math.Floor((box.xqD7 + box.DqDc) / cellHeight)), maxY);
                if (withLabels)
                {
                    KVln.CollectNodeLabelBoxes(graph, nodeCursor.qjnJ, nodeLabels, labelBoxes);
                }
                nodeCursor.fj57();
            }

            IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                qhmN points = graph.hja6(edgeCursor.SjnK).Points();
                while (points.vj5N())
                {
                    // Bend points count without padding. Only their own cells widen the extent.
                    minX = Math.Min(minX, gqw7.c(Math.Floor(points.CjDf.rhp3 / cellWidth)));
                    maxX = Math.Max(maxX, gqw7.c(Math.Floor(points.CjDf.rhp3 / cellWidth)));
                    minY = Math.Min(minY, gqw7.c(Math.Floor(points.CjDf.LhpO / cellHeight)));
                    maxY = Math.Max(maxY, gqw7.c(Math.Floor(points.CjDf.LhpO / cellHeight)));
                    points.fj57();
                }
                if (withLabels)
                {
                    KVln.CollectEdgeLabelBoxes(graph, edgeCursor.SjnK, edgeLabels, labelBoxes);
                }
                edgeCursor.fj57();
            }

            if (labelBoxes != null && !labelBoxes.rr())
            {
                IIterator labelCursor = labelBoxes.ri();
                while (labelCursor.HasNext())
                {
                    vAxE labelBox = (vAxE)labelCursor.Next();
                    box.Mjsp(labelBox.X - halfSpacing, labelBox.Y - halfSpacing, labelBox.Width + halfSpacing * 2.0, labelBox.Height + halfSpacing * 2.0);
                    minX = Math.Min(gqw7.c(Math.Floor(box.LqDN / cellWidth)), minX);
                    minY = Math.Min(gqw7.c(Math.Floor(box.xqD7 / cellHeight)), minY);
                    maxX = Math.Max(gqw7.c(Math.Floor((box.LqDN + box.oqDk) / cellWidth)), maxX);
                    maxY = Math.Max(gqw7.c(Math.Floor((box.xqD7 + box.DqDc) / cellHeight)), maxY);
                }
            }

            // Adds two empty cells on each side. A filled rectangle's exclusive right edge, at
            // most one past the maximum, therefore stays below X + Width, as SetRange requires.
            minX -= 2L;
            minY -= 2L;
            maxX += 2L;
            maxY += 2L;
            KVln.Occupancy occupancy = new KVln.Occupancy(minX, minY, maxX - minX, maxY - minY);

            nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                eAYX nodeLayout = graph.yj2l(nodeCursor.qjnJ);
                box.Mjsp(nodeLayout.X - halfSpacing, nodeLayout.Y - halfSpacing, nodeLayout.Aj2A + halfSpacing * 2.0, nodeLayout.Vj2V + halfSpacing * 2.0);
                // The same floored values as the first pass, plus 1 for the exclusive right and
                // bottom, so the node's last column and row are marked.
                occupancy.FillRect(gqw7.a(Math.Floor(box.LqDN / cellWidth)), gqw7.a(Math.Floor(box.xqD7 / cellHeight)), 1 + gqw7.a(Math.Floor((box.LqDN + box.oqDk) / cellWidth)), 1 + gqw7.a(Math.Floor((box.xqD7 + box.DqDc) / cellHeight)));
                nodeCursor.fj57();
            }

            edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                ohmq segments = graph.hja6(edgeCursor.SjnK).ShpT();
                while (segments.vj5N())
                {
                    AA4F segment = segments.xYv3;
                    // Edges are rasterized segment by segment, without padding.
                    KVln.MarkSegment(occupancy, segment.mjxT.rhp3, segment.mjxT.LhpO, segment.djx6.rhp3, segment.djx6.LhpO, cellWidth, cellHeight);
                    segments.fj57();
                }
                edgeCursor.fj57();
            }

            if (labelBoxes != null && !labelBoxes.rr())
            {
                IIterator labelCursor = labelBoxes.ri();
                while (labelCursor.HasNext())
                {
                    vAxE labelBox = (vAxE)labelCursor.Next();
                    box.Mjsp(labelBox.X - halfSpacing, labelBox.Y - halfSpacing, labelBox.Width + halfSpacing * 2.0, labelBox.Height + halfSpacing * 2.0);
                    occupancy.FillRect(gqw7.a(Math.Floor(box.LqDN / cellWidth)), gqw7.a(Math.Floor(box.xqD7 / cellHeight)), 1 + gqw7.a(Math.Floor((box.LqDN + box.oqDk) / cellWidth)), 1 + gqw7.a(Math.Floor((box.xqD7 + box.DqDc) / cellHeight)));
                }
            }

            if (fillGaps)
            {
                occupancy.FillGaps();
            }
            return occupancy;
        }

        /// <summary>
        /// Uses the YlAN arrays from the provider when one is given. Otherwise each label rectangle
        /// is derived through label.hjez.HjEM from its size and the edge and end-node layouts.
        /// </summary>
        private static void CollectEdgeLabelBoxes(LqyC graph, zaldaNia.Algorithms.Edge edge, IDataProvider labelMap, Lqf3 result)
        {
            if (labelMap != null)
            {
                KVln.AddLabelBoxes((YlAN[])labelMap.Get(edge), result);
                return;
            }
            PAYe[] labels = graph.bjL5(edge);
            for (int i = 0; i < labels.Length; i++)
            {
                PAYe label = labels[i];
                Bhm5 size = label.CjeS.lj5o;
                result.Add(label.hjez.HjEM(size, graph.OjLx(edge), graph.OjLx(edge.Source), graph.OjLx(edge.Target), label.djeQ).Oje4);
            }
        }

        private static void CollectNodeLabelBoxes(LqyC graph, rAp6 node, IDataProvider labelMap, Lqf3 result)
        {
            if (labelMap != null)
            {
                KVln.AddLabelBoxes((YlAN[])labelMap.Get(node), result);
                return;
            }
            gAYd[] labels = graph.bjL5(node);
            for (int i = 0; i < labels.Length; i++)
            {
                gAYd label = labels[i];
                Bhm5 size = label.CjeS.lj5o;
                result.Add(label.hjez.HjEM(size, graph.yj2l(node), label.djeQ).Oje4);
            }
        }

        /// <summary>
        /// A null array adds nothing, for example an element without labels in the provider.
        /// </summary>
        private static void AddLabelBoxes(YlAN[] labels, Lqf3 result)
        {
            if (labels != null)
            {
                for (int i = 0; i < labels.Length; i++)
                {
                    YlAN label = labels[i];
                    result.Add(new vAxE(label.X, label.Y, label.Aj2A, label.Vj2V));
                }
            }
        }

        /// <summary>
        /// Marks every cell a segment passes through. Nearly vertical or horizontal segments fill a
        /// straight run. Other segments step along their longer axis, column by column or row by
        /// row, marking the cell at the entry height and, if different, the cell at the exit
        /// height. The final cell and the end cell are always marked.
        /// </summary>
        internal static void MarkSegment(KVln.Occupancy occupancy, double x1, double y1, double x2, double y2, double cellWidth, double cellHeight)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;

            double epsilonX = 0.1;
            if (cellWidth > 1.0)
            {
                int digits = 1 + gqw7.a(gqw7.e(cellWidth));
                while (digits > 0)
                {
                    epsilonX /= 10.0;
                    digits /= 10;
                }
            }
            // The loop divides by ten per digit group, but the Min caps the tolerance at 1E-05
            // whatever the cell size.
            epsilonX = Math.Min(epsilonX, 1E-05);

            double epsilonY = 0.1;
            if (cellHeight > 1.0)
            {
                int digits = 1 + gqw7.a(gqw7.e(cellHeight));
                while (digits > 0)
                {
                    epsilonY /= 10.0;
                    digits /= 10;
                }
            }
            epsilonY = Math.Min(epsilonY, 1E-05);

            int startX = gqw7.a(Math.Floor(x1 / cellWidth));
            int startY = gqw7.a(Math.Floor(y1 / cellHeight));
            int endX = gqw7.a(Math.Floor(x2 / cellWidth));
            int endY = gqw7.a(Math.Floor(y2 / cellHeight));
            int cellsX = endX - startX;
            int cellsY = endY - startY;

            // A segment within one column, or with almost no horizontal extent, fills that column
            // between its rows. For example, (5, 0) to (5, 40) with 10-unit cells fills column 0,
            // rows 0 to 4.
            if (cellsX == 0 || Math.Abs(dx) < epsilonX)
            {
                occupancy.FillRect(startX, Math.Min(startY, endY), startX + 1, Math.Max(startY, endY) + 1);
                return;
            }

            if (cellsY == 0 || Math.Abs(dy) < epsilonY)
            {
                occupancy.FillRect(Math.Min(startX, endX), startY, Math.Max(startX, endX) + 1, startY + 1);
                return;
            }

            if (Math.Abs(dx) > Math.Abs(dy))
            {
                // Stepping always runs from the lower column, so the reversed branch below repeats
                // this one starting from the second point.
                if (startX <= endX)
                {
                    double slope = dy / dx;
                    double current = y1;
                    double next = (Math.Floor(x1 / cellWidth) + 1.0 - startX) * slope + y1;
                    double step = cellWidth * slope;
                    for (int column = startX; column < endX; column++)
                    {
                        int from = gqw7.a(Math.Floor(current / cellHeight));
                        int to = gqw7.a(Math.Floor(next / cellHeight));
                        occupancy.SetCell(column, from, true);
                        if (from != to)
                        {
                            occupancy.SetCell(column, to, true);
                        }
                        current = next;
                        next += step;
                    }
                    int last = gqw7.a(Math.Floor(current / cellHeight));
                    occupancy.SetCell(endX, last, true);
                    if (last != endY)
                    {
                        occupancy.SetCell(endX, endY, true);
                    }
                }
                else
                {
                    double slope = dy / dx;
                    double current = y2;
                    double next = (Math.Floor(x2 / cellWidth) + 1.0 - endX) * slope + y2;
                    double step = cellWidth * slope;
                    for (int column = endX; column < startX; column++)
                    {
                        int from = gqw7.a(Math.Floor(current / cellHeight));
                        int to = gqw7.a(Math.Floor(next / cellHeight));
                        occupancy.SetCell(column, from, true);
                        if (from != to)
                        {
                            occupancy.SetCell(column, to, true);
                        }
                        current = next;
                        next += step;
                    }
                    int last = gqw7.a(Math.Floor(current / cellHeight));
                    occupancy.SetCell(startX, last, true);
                    if (last != startY)
                    {
                        occupancy.SetCell(startX, startY, true);
                    }
                }
            }
            else
            {
                // Row-stepping counterpart for steeper segments, with the roles of x and y
                // swapped.
                if (startY <= endY)
                {
                    double slope = dx / dy;
                    double current = x1;
                    double next = (Math.Floor(y1 / cellHeight) + 1.0 - startY) * slope + x1;
                    double step = cellHeight * slope;
                    for (int row = startY; row < endY; row++)
                    {
                        int from = gqw7.a(Math.Floor(current / cellWidth));
                        int to = gqw7.a(Math.Floor(next / cellWidth));
                        occupancy.SetCell(from, row, true);
                        if (from != to)
                        {
                            occupancy.SetCell(to, row, true);
                        }
                        current = next;
                        next += step;
                    }
                    int last = gqw7.a(Math.Floor(current / cellWidth));
                    occupancy.SetCell(last, endY, true);
                    if (last != endX)
                    {
                        occupancy.SetCell(endX, endY, true);
                    }
                }
                else
                {
                    double slope = dx / dy;
                    double current = x2;
                    double next = (Math.Floor(y2 / cellHeight) + 1.0 - endY) * slope + x2;
                    double step = cellHeight * slope;
                    for (int row = endY; row < startY; row++)
                    {
                        int from = gqw7.a(Math.Floor(current / cellWidth));
                        int to = gqw7.a(Math.Floor(next / cellWidth));
                        occupancy.SetCell(from, row, true);
                        if (from != to)
                        {
                            occupancy.SetCell(to, row, true);
                        }
                        current = next;
                        next += step;
                    }
                    int last = gqw7.a(Math.Floor(current / cellWidth));
                    occupancy.SetCell(last, startY, true);
                    if (last != startX)
                    {
                        occupancy.SetCell(startX, startY, true);
                    }
                }
            }
        }

        internal static bool IsOutOfIntRange(long value)
        {
            return value < -2147483648L || value > 2147483647L;
        }

        /// <summary>
        /// Arranges by cell occupancy. c chooses ring search over the aspect-driven search, d fills
        /// enclosed gaps, and e centers each component on its sketch position instead of the
        /// current center. Components are placed largest first, each merged into the growing
        /// occupancy, and moved by its cell offset.
        /// </summary>
        protected virtual void Fjg6([NotNull] LqyC graph, [NotNull] Cqsf[] nodes, [NotNull] Phhn[] edges, [NotNull] vAxE[] bbox, [NotNull] DqDb[] boxes, bool c, bool d, bool e)
        {
            double cellWidth;
            double cellHeight;
            // A grid above 10 is the cell size. A smaller grid is multiplied up past 10, for
            // example grid 3 times ceil(3.33) = 4 gives cells of 12. Without a grid the cell size
            // is max(spacing, 25).
            if (this.Xjgu() > 0.0)
            {
                if (this.Xjgu() > 10.0)
                {
                    cellWidth = this.Xjgu();
                    cellHeight = this.Xjgu();
                }
                else
                {
                    int factor = gqw7.a(Math.Ceiling(10.0 / this.Xjgu()));
                    if (factor < 1)
                    {
                        factor = 1;
                    }
                    cellWidth = cellHeight = this.Xjgu() * factor;
                }
            }
            else
            {
                cellWidth = cellHeight = Math.Max(this.yjg1(), 25.0);
            }

            KVln.OccupancyEntry[] entries = new KVln.OccupancyEntry[nodes.Length];
            for (int i = 0; i < nodes.Length; i++)
            {
                entries[i] = new KVln.OccupancyEntry();
                entries[i].Index = i;
                entries[i].Occupancy = this.CreateOccupancy(graph, nodes[i], edges[i], cellWidth, cellHeight, d);
                entries[i].CellCount = entries[i].Occupancy.Cells.a();
            }
            // After sorting, entries[0] has the most cells and stays where it is, serving as the
            // target everyone else is placed against.
            Mqfm.a(entries, new KVln.EntrySizeComparer());
            KVln.Occupancy placed = entries[0].Occupancy;
            for (int i = 1; i < entries.Length; i++)
            {
                KVln.OccupancyEntry entry = entries[i];
                int centerX;
                int centerY;
                if (e)
                {
                    vAxE rect = bbox[entry.Index];
                    // With sketch mode the search starts at the component's own center, converted
                    // to cells. Otherwise it starts at the center of everything merged so far,
                    // which moves as placed grows.
                    centerX = (int)gqw7.d((rect.X + rect.Width * 0.5) / cellWidth);
                    centerY = (int)gqw7.d((rect.Y + rect.Height * 0.5) / cellHeight);
                }
                else
                {
                    centerX = placed.X + placed.Width / 2;
                    centerY = placed.Y + placed.Height / 2;
                }
                entry.Occupancy.Place(placed, centerX, centerY, this.preferredWidth / this.preferredHeight, c);
                int index = entry.Index;
                // The component moves so its rectangle corner shifts by the accumulated cell
                // offset times the cell size. For example, an OffsetX of 3 with 45-unit cells
                // moves it 135 to the right.
                this.Sjgj(graph, nodes[index], edges[index], new fhpl(bbox[index].BAxN + entry.Occupancy.GetOffsetX() * cellWidth, bbox[index].cAx7 + entry.Occupancy.GetOffsetY() * cellHeight), bbox[index]);
                // Drops the reference to the merged-in grid once its offset has been applied,
                // since placed already holds its cells.
                entry.Occupancy = null;
            }
        }
    }
}
