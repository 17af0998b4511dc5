/*
 * Resolves node overlaps by turning each node into an integer box padded by half the minimal
 * distance, then running a contour sweep that only ever moves boxes toward larger y. Other
 * directions come from transforming the boxes around that sweep: flip mirrors them vertically,
 * flipVertically swaps the axes, and barycenter mode averages a forward and a mirrored sweep. In
 * the default mode, pairs chosen for horizontal separation are first narrowed so the vertical pass
 * leaves them for the later horizontal pass. All working state lives in fields that doLayout fills
 * and clears, and NodeComparer reads nodeBoxes, so each sort reflects the boxes as they are at
 * that moment.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Organic
{
  /// Removes overlaps between the nodes of a graph layout.
  /// Before removing the overlaps this layout-algorithm invokes a core layout
  /// algorithm, if one is set, that computes an initial layout for the graph.
  public class ShuffleLayouter : ILayoutStage
  {
    /// <summary>
    /// Optional stage run on the graph before overlap removal; null skips it.
    /// </summary>
    private ILayoutStage coreLayouter;
    /// <summary>
    /// Padding between boxes; half of it is added on every side of each box, so two neighbours end
    /// up this far apart.
    /// </summary>
    private double minimalNodeDistance;
    private bool simpleModeActive;
    /// <summary>
    /// Stored as an sbyte and cast back to NodeIntersectionMode by the property and
    /// OverlapResolver; the constructor defaults it to LessMovement.
    /// </summary>
    private sbyte horizontalOverlapCriteriumType;

    /// <summary>
    /// Working boxes indexed by Node.Index, in padded integer coordinates, possibly flipped,
    /// transposed or doubled during doLayout.
    /// </summary>
    private Rectangle[] nodeBoxes;
    /// <summary>
    /// Widths and x values saved by computeNodeReductions before narrowing, so
    /// restoreNodeReductions can undo it.
    /// </summary>
    private int[] nodeWidth, nodeX;
    private Node[] nodeArray;
    private IComparer barycenterComparer;
    private bool barycenterModeActive;
    /// <summary>
    /// Per-layout data provider marking nodes the sweep must not move; cleared at the end of
    /// doLayout.
    /// </summary>
    private IDataAccessor fixedNodeProvider;
    /// <summary>
    /// Set by its initializer and never changed here, so the fixed-node passes depend only on
    /// whether a fixed-node provider is registered.
    /// </summary>
    private bool ignoreElementSizes = true;

    /// <summary>
    /// A per-node value above zero replaces MinimalNodeDistance for that node; zero or negative
    /// values fall back to it.
    /// </summary>
    public static readonly object MinimalDistanceDpKey = "y.layout.organic.ShuffleLayouter.MINIMAL_DISTANCE_DPKEY";
    public static readonly object FixedNodeDpKey = "y.layout.organic.ShuffleLayouter.FIXED_NODE_DPKEY";

    /// This constructor sets the minimal node distance to 5 and disables the simple mode.
    public ShuffleLayouter()
    {
      this.minimalNodeDistance = 5;
      this.simpleModeActive = false;
      this.horizontalOverlapCriteriumType = (sbyte)NodeIntersectionMode.LessMovement;
    }

    /// <summary>
    /// Overlap removal is skipped for an empty graph, but the core layouter still runs.
    /// </summary>
    public virtual void PerformLayout(LayoutGraph graph)
    {
      if (coreLayouter != null)
      {
        coreLayouter.PerformLayout(graph);
      }
      if (graph.N > 0)
      {
        doLayout(graph);
      }
    }

    /// <summary>
    /// With a core layouter, the answer is entirely its answer; otherwise any non-null graph is
    /// accepted.
    /// </summary>
    public virtual bool CanLayout(LayoutGraph graph)
    {
      if (coreLayouter != null)
      {
        return coreLayouter.CanLayout(graph);
      }
      return graph != null;
    }

    /// The layouter that is used to layout the graph
    /// before the shuffle algorithm is applied. The default is null.
    public virtual ILayoutStage CoreLayouter
    {
      get { return coreLayouter; }
      set
      {
        this.coreLayouter = value;
      }
    }
    public virtual NodeIntersectionMode HorizontalOverlapCriterium
    {
      get
      {
        return (NodeIntersectionMode)horizontalOverlapCriteriumType;
      }
      set
      {
        this.horizontalOverlapCriteriumType = (sbyte)value;
      }
    }
    public virtual double MinimalNodeDistance
    {
      get
      {
        return minimalNodeDistance;
      }
      set
      {
        // Zero is allowed and makes doLayout skip padding unless a per-node distance provider is
        // present.
        if (value < 0)
        {
          throw new System.ArgumentException("Minimal distance must be non-negative");
        }
        this.minimalNodeDistance = value;
      }
    }

    public virtual bool SimpleModeActive
    {
      get { return simpleModeActive; }
      set { this.simpleModeActive = value; }
    }

    /// <summary>
    /// Boxes and sizes are stored at each node's position in GetNodeArray but read back through
    /// Node.Index, so the two must agree for every node.
    /// </summary>
    private void doLayout(LayoutGraph graph)
    {
      nodeArray = graph.GetNodeArray();

      nodeBoxes = new Rectangle[graph.N];
      // Original width and height at slots 2i and 2i+1, written back at the end so the padding
      // never changes node sizes.
      double[] sizes = new double[graph.N * 2];

      this.fixedNodeProvider = graph.GetDataProvider(FixedNodeDpKey);
      IDataAccessor nodeDistanceProvider = graph.GetDataProvider(MinimalDistanceDpKey);

      double additionalMinimalDistance = this.MinimalNodeDistance;
      // Padding is needed if either a global distance or a per-node provider exists; otherwise the
      // cheaper loop below builds unpadded boxes.
      if (additionalMinimalDistance != 0 || nodeDistanceProvider != null)
      {
        for (int i = nodeArray.Length - 1; i >= 0; --i)
        {
          double halfDistance = additionalMinimalDistance * 0.5;
          if (nodeDistanceProvider != null)
          {
            double nodeDistance = nodeDistanceProvider.GetDouble(nodeArray[i]);
            if (nodeDistance > 0)
            {
              halfDistance = nodeDistance * 0.5;
            }
          }
          INodeLayout s = graph.GetLayout(nodeArray[i]);
          sizes[i << 1] = s.Width;
          sizes[(i << 1) + 1] = s.Height;

          int minX, minY, maxX, maxY;

          // Floor on the low side and ceiling on the high side keep the integer box covering the
          // real one; X=10.3, width 20, half distance 2.5 gives minX 7, maxX 33, width 26.
          minX = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Floor(s.X - halfDistance));
          minY = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Floor(s.Y - halfDistance));
          maxX = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Ceiling(s.X + s.Width + halfDistance));
          maxY = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Ceiling(s.Y + s.Height + halfDistance));
  
          nodeBoxes[i] = new Rectangle(
            minX, minY,
            maxX - minX, maxY - minY);
        }
      }
      else
      {
        for (int i = nodeArray.Length - 1; i >= 0; --i)
        {
          INodeLayout s = graph.GetLayout(nodeArray[i]);
          sizes[i << 1] = s.Width;
          sizes[(i << 1) + 1] = s.Height;
          int minX, minY, maxX, maxY;

          minX = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Floor(s.X));
          minY = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Floor(s.Y));
          maxX = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Ceiling(s.X + s.Width));
          maxY = zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Ceiling(s.Y + s.Height));
  
          nodeBoxes[i] = new Rectangle(
            minX, minY,
            maxX - minX, maxY - minY);
        }
      }

      // Created per layout; it reads nodeBoxes and IsFixed through this instance.
      barycenterComparer = new NodeComparer(this);

      // Simple mode runs a single vertical pass with no narrowing and no horizontal pass.
      if (SimpleModeActive)
      {
        if (!barycenterModeActive)
        {
          SortHelper.Sort(nodeArray, barycenterComparer);
          verticalCompaction();
        }
        else
        {
          // Start and end positions of the forward sweep, reused for the mirrored sweep and the
          // final average.
          int[] p_leftX = new int[nodeBoxes.Length];
          int[] p_leftY = new int[nodeBoxes.Length];
          int[] p_rightX = new int[nodeBoxes.Length];
          int[] p_rightY = new int[nodeBoxes.Length];

          assertLeft(nodeBoxes, p_leftX, p_leftY);
          SortHelper.Sort(nodeArray, barycenterComparer);
          verticalCompaction();
          assertLeft(nodeBoxes, p_rightX, p_rightY);
          // Restores the starting positions so the mirrored sweep starts from the same layout as
          // the forward one.
          putLeft(p_leftX, p_leftY, nodeBoxes);
          flip();
          // After flip, the reversed order puts the nodes in ascending centre order again, so no
          // re-sort is needed.
          assertReverseArray(nodeArray);
          verticalCompaction();
          flip();
          // Each node ends halfway between where the forward sweep and the mirrored sweep put it.
          computeNodeBarycenters(p_rightX, p_rightY, nodeBoxes);
        }
      }
      else if (!barycenterModeActive)
      {
        // Narrows boxes whose overlap OverlapResolver chooses to settle horizontally, so the
        // vertical pass does not separate them.
        computeNodeReductions();
        SortHelper.Sort(nodeArray, barycenterComparer);
        verticalCompaction();

        // With fixed nodes, each pass is repeated on the mirrored layout so free nodes can also
        // move toward smaller y.
        bool fixedNodes = ignoreElementSizes && fixedNodeProvider != null;
        if (fixedNodes)
        {
          flip();
          SortHelper.Sort(nodeArray, barycenterComparer);
          verticalCompaction();
          flip();
        }

        // Full widths must return before the horizontal pass, which is the one that separates the
        // narrowed pairs.
        restoreNodeReductions();
        // Swaps x and y so the same downward sweep now moves boxes along the original x axis.
        flipVertically();
        SortHelper.Sort(nodeArray, barycenterComparer);
        verticalCompaction();
        if (fixedNodes)
        {
          flip();
          SortHelper.Sort(nodeArray, barycenterComparer);
          verticalCompaction();
          flip();
        }
        // Swaps x and y back to original orientation before the final fixed-node passes.
        flipVertically();
        if (fixedNodes)
        {
          SortHelper.Sort(nodeArray, barycenterComparer);
          verticalCompaction();
          flip();
          SortHelper.Sort(nodeArray, barycenterComparer);
          verticalCompaction();
          flip();
        }
      }
      else
      {
        int[] p_leftX = new int[nodeBoxes.Length];
        int[] p_leftY = new int[nodeBoxes.Length];
        int[] p_rightX = new int[nodeBoxes.Length];
        int[] p_rightY = new int[nodeBoxes.Length];

        // Doubles all coordinates so the averaging shift in computeNodeBarycenters loses less to
        // rounding; the second doubling below is undone by the two halvings at the end.
        sizeToDouble(nodeBoxes);
        computeNodeReductions();
        assertLeft(nodeBoxes, p_leftX, p_leftY);
        SortHelper.Sort(nodeArray, barycenterComparer);
        verticalCompaction();
        assertLeft(nodeBoxes, p_rightX, p_rightY);
        putLeft(p_leftX, p_leftY, nodeBoxes);
        flip();
        assertReverseArray(nodeArray);
        verticalCompaction();
        flip();
        computeNodeBarycenters(p_rightX, p_rightY, nodeBoxes);
        // Restores widths saved after the first doubling, so they match the current scale.
        restoreNodeReductions();

        sizeToDouble(nodeBoxes);
        flipVertically();
        assertLeft(nodeBoxes, p_leftX, p_leftY);
        SortHelper.Sort(nodeArray, barycenterComparer);
        verticalCompaction();
        assertLeft(nodeBoxes, p_rightX, p_rightY);
        putLeft(p_leftX, p_leftY, nodeBoxes);
        flip();
        assertReverseArray(nodeArray);
        verticalCompaction();
        flip();
        computeNodeBarycenters(p_rightX, p_rightY, nodeBoxes);
        flipVertically();
        // Two halvings undo the two doublings above, returning boxes to the original scale.
        doubleToSize(nodeBoxes);
        doubleToSize(nodeBoxes);
      }

      // The new centre is the box centre, so symmetric padding leaves the node in the middle of
      // its padded box.
      for (int i = nodeArray.Length - 1; i >= 0; --i)
      {
        Node n = nodeArray[i];
        int nPos = n.Index;
        graph.SetSize(n, sizes[nPos << 1], sizes[(nPos << 1) + 1]);
        graph.SetCenter(n,
                        nodeBoxes[nPos].x + nodeBoxes[nPos].width * 0.5,
                        nodeBoxes[nPos].y + nodeBoxes[nPos].height * 0.5);
      }

      // Releases the working arrays and provider so nothing is kept between layouts.
      nodeArray = null;
      nodeBoxes = null;
      fixedNodeProvider = null;
    }

    private void assertReverseArray(Object[] a)
    {
      // For length 4, half is 1 and pairs (1,2) then (0,3) are swapped; for odd lengths the middle
      // element is swapped with itself.
      int half = (a.Length - 1) / 2;
      for (int i = half; i >= 0; --i)
      {
        Object temp = a[i];
        a[i] = a[a.Length - 1 - i];
        a[a.Length - 1 - i] = temp;
      }
    }

    /// <summary>
    /// Reverts the horizontal narrowing, using the values saved by computeNodeReductions; clears
    /// those arrays afterward, so it must follow exactly one reduction.
    /// </summary>
    private void restoreNodeReductions()
    {
      for (int i = nodeArray.Length - 1; i >= 0; --i)
      {
        nodeBoxes[i].width = nodeWidth[i];
        nodeBoxes[i].x = nodeX[i];
      }
      nodeWidth = null;
      nodeX = null;
    }

    /// <summary>
    /// Left shift by one doubles every coordinate and size exactly.
    /// </summary>
    private void sizeToDouble(Rectangle[] r)
    {
      for (int i = r.Length - 1; i >= 0; --i)
      {
        r[i].x = r[i].x << 1;
        r[i].y = r[i].y << 1;
        r[i].width = r[i].width << 1;
        r[i].height = r[i].height << 1;
      }
    }

    /// <summary>
    /// Arithmetic right shift halves with rounding toward negative infinity, so odd values lose
    /// their last bit.
    /// </summary>
    private void doubleToSize(Rectangle[] r)
    {
      for (int i = r.Length - 1; i >= 0; --i)
      {
        r[i].x = r[i].x >> 1;
        r[i].y = r[i].y >> 1;
        r[i].width = r[i].width >> 1;
        r[i].height = r[i].height >> 1;
      }
    }

    /// <summary>
    /// Saves each box's width and x, then lets IntersectionFinder report overlapping pairs to
    /// OverlapResolver, which may narrow them.
    /// </summary>
    private void computeNodeReductions()
    {
      nodeWidth = new int[nodeBoxes.Length];
      nodeX = new int[nodeBoxes.Length];
      SortHelper.Sort(nodeArray, barycenterComparer);
      DoublyLinkedList shapes = new DoublyLinkedList();

      for (int i = nodeArray.Length - 1; i >= 0; --i)
      {
        nodeWidth[i] = nodeBoxes[i].width;
        nodeX[i] = nodeBoxes[i].x;
        shapes.Add(new RectangleShape(nodeBoxes[i]));
      }
      // RectangleShape keeps its bounding box from construction, so narrowing a box here does not
      // change what IntersectionFinder tests.
      IntersectionFinder.Intersect(shapes, new OverlapResolver(this));
    }

    /// <summary>
    /// Transposes each box; applying it twice restores the original boxes.
    /// </summary>
    private void flipVertically()
    {
      for (int i = nodeBoxes.Length - 1; i >= 0; --i)
      {
        Rectangle us = nodeBoxes[i];
        int us_X = us.x;
        int us_Y = us.y;
        int us_W = us.width;
        int us_H = us.height;
        us.x = us_Y;
        us.y = us_X;
        us.width = us_H;
        us.height = us_W;
      }
    }

    /// <summary>
    /// Averages the current positions with the saved ones; (7 + 10) &gt;&gt; 1 is 8 and (-3 + 0)
    /// &gt;&gt; 1 is -2.
    /// </summary>
    private void computeNodeBarycenters(int[] posXArray, int[] posYArray, Rectangle[] p)
    {
      for (int i = p.Length - 1; i >= 0; --i)
      {
        p[i].x = (p[i].x + posXArray[i]) >> 1;
        p[i].y = (p[i].y + posYArray[i]) >> 1;
      }
    }

    /// <summary>
    /// Copies the current top-left corners into the given arrays.
    /// </summary>
    private void assertLeft(Rectangle[] p, int[] posXArray, int[] posYArray)
    {
      for (int i = p.Length - 1; i >= 0; --i)
      {
        posXArray[i] = p[i].x;
        posYArray[i] = p[i].y;
      }
    }

    /// <summary>
    /// Writes the saved corners back into the boxes, leaving sizes unchanged.
    /// </summary>
    private void putLeft(int[] posXArray, int[] posYArray, Rectangle[] p)
    {
      for (int i = p.Length - 1; i >= 0; --i)
      {
        p[i].x = posXArray[i];
        p[i].y = posYArray[i];
      }
    }

    /// <summary>
    /// Mirrors each box across the x axis by setting its top to minus its bottom; y 2, height 3
    /// becomes y -5, and a second call restores 2.
    /// </summary>
    private void flip()
    {
      for (int i = nodeBoxes.Length - 1; i >= 0; --i)
      {
        Rectangle t = nodeBoxes[i];
        t.y = -(t.y + t.height);
      }
    }

    /// Places the nodes in their sort order on a sweep contour so that the node boxes don't overlap.
    private void verticalCompaction()
    {
      // Bounding box of all boxes, used to seed the contour.
      int minX, minY;
      minX = minY = int.MaxValue;
      int maxX, maxY;
      maxX = maxY = int.MinValue;

      for (int k = nodeBoxes.Length - 1; k >= 0; --k)
      {
        Rectangle activeNode = nodeBoxes[k];
        if (activeNode.x < minX)
          minX = activeNode.x;
        if (activeNode.y < minY)
          minY = activeNode.y;
        if (activeNode.x + activeNode.width > maxX)
          maxX = activeNode.x + activeNode.width;
        if (activeNode.y + activeNode.height > maxY)
          maxY = activeNode.y + activeNode.height;
      }

      Rectangle box = new Rectangle(minX, minY, maxX - minX, maxY - minY);
      DoublyLinkedList contour = new DoublyLinkedList();

      // The initial segment reaches 10 beyond both sides, so every box's x range lies inside the
      // contour and both searches below find a segment.
      SweepSegment head = new SweepSegment(box.y, box.x - 10, box.x + box.width + 10);
      contour.Add(head);
      // Boxes are placed in the order of nodeArray, so the caller's sort decides who yields to
      // whom.
      for (int k = 0; k < nodeArray.Length; ++k)
      {
        Rectangle a = nodeBoxes[nodeArray[k].Index];
        int ay = a.y;
        int aLeftX = a.x, aRightX = a.x + a.width;
        LinkedNode theBefore = null, theAfter = null;
        int startY = box.y;

        // Walks the contour via Previous(), which runs in increasing x; the first segment ending
        // right of the box's left edge is theBefore.
        LinkedNode cell = contour.FirstCell;
        for (; cell != null; cell = cell.Previous())
        {
          SweepSegment f = (SweepSegment) cell.Info;
          if (aLeftX < f.EndX)
          {
            theBefore = cell;
            startY = System.Math.Max(startY, f.Position);
            break;
          }
        }
        // Continues from theBefore, taking the highest contour position under the box, until the
        // segment that reaches the box's right edge.
        for (; cell != null; cell = cell.Previous())
        {
          SweepSegment f = (SweepSegment) cell.Info;
          startY = System.Math.Max(startY, f.Position);
          if (aRightX <= f.EndX)
          {
            theAfter = cell;
            break;
          }
        }

        // A free node, or a fixed node already clear of the contour, is placed at the larger of
        // its own top and the contour, so boxes only move toward larger y.
        if (!IsFixed(nodeArray[k]) || startY <= ay)
        {
          int top = System.Math.Max(ay, startY);
          int bottom = top + a.height;
          a.y = top;
          SweepSegment segment = new SweepSegment(bottom, aLeftX, aRightX);
          SweepSegment left = (SweepSegment) theBefore.Info;
          SweepSegment right = (SweepSegment) theAfter.Info;
          // Example: contour -10..110 at y -5 and box 0..20 with height 10 placed at -5 splits it
          // into -10..0 at -5, 0..20 at 5 and 20..110 at -5.
          if (theBefore == theAfter)
          {
            if (left.StartX == aLeftX && left.EndX == aRightX)
            {
              theBefore.Info = segment;
            }
            else
            {
              right = new SweepSegment(left.Position, aRightX, left.EndX);
              left.EndX = aLeftX;
              theAfter = contour.InsertAfter(right, theBefore);
              contour.InsertAfter(segment, theBefore);
              // Splitting at an edge that coincides with a segment end leaves an empty piece,
              // which is dropped.
              if (left.EndX == left.StartX)
                contour.RemoveCell(theBefore);
              if (right.EndX == right.StartX)
                contour.RemoveCell(theAfter);
            }
          }
          else
          {
            // The box spans several segments: the outer two are clipped to its edges and those in
            // between are replaced by the new segment.
            left.EndX = aLeftX;
            right.StartX = aRightX;
            for (LinkedNode c = theBefore.Previous(); c != theAfter; c = c.Previous())
            {
              contour.RemoveCell(c);
            }
            contour.InsertAfter(segment, theBefore);
            if (left.EndX == left.StartX)
              contour.RemoveCell(theBefore);
            if (right.EndX == right.StartX)
              contour.RemoveCell(theAfter);
          }
        }
        else
        {
          // A fixed node that would collide stays put; the contour is only raised to its bottom
          // where it lies lower, so later boxes go below it.
          int bottom = ay + a.height;
          SweepSegment segment = new SweepSegment(bottom, aLeftX, aRightX);
          SweepSegment left = (SweepSegment) theBefore.Info;
          SweepSegment right = (SweepSegment) theAfter.Info;
          if (theBefore == theAfter)
          {
            // If the single segment is already below the fixed box's bottom, the contour is left
            // unchanged.
            if (left.Position < segment.Position)
            {
              if (left.StartX == aLeftX && left.EndX == aRightX)
              {
                theBefore.Info = segment;
              }
              else
              {
                right = new SweepSegment(left.Position, aRightX, left.EndX);
                left.EndX = aLeftX;
                theAfter = contour.InsertAfter(right, theBefore);
                contour.InsertAfter(segment, theBefore);
                if (left.EndX == left.StartX)
                  contour.RemoveCell(theBefore);
                if (right.EndX == right.StartX)
                  contour.RemoveCell(theAfter);
              }
            }
          }
          else
          {
            // previous tracks the last segment kept to the left, so neighbours raised to the same
            // position can be merged into it.
            SweepSegment previous = left;
            LinkedNode next = theBefore.Previous();
            if (left.Position < segment.Position)
            {
              contour.InsertAfter(previous = new SweepSegment(bottom, aLeftX, left.EndX), theBefore);
              left.EndX = aLeftX;
            }
            if (right.Position < segment.Position)
            {
              contour.InsertBefore(new SweepSegment(bottom, right.StartX, aRightX), theAfter);
              right.StartX = aRightX;
            }
            // Inner segments at or above the bottom are raised to it and merged with an equal left
            // neighbour; deeper ones stay as they are.
            for (LinkedNode c = next; c != theAfter; c = c.Previous())
            {
              SweepSegment current = (SweepSegment) c.Info;
              if (current.Position <= bottom)
              {
                current.Position = bottom;
                if (previous.Position == bottom)
                {
                  contour.RemoveCell(c);
                  previous.EndX = current.EndX;
                }
                else
                {
                  previous = current;
                }
              }
              else
              {
                previous = current;
              }
            }
            if (left.EndX == left.StartX)
              contour.RemoveCell(theBefore);
            if (right.EndX == right.StartX)
              contour.RemoveCell(theAfter);
          }
        }
      }
    }

    /// <summary>
    /// One horizontal piece of the sweep contour: the lowest occupied y from StartX to EndX.
    /// </summary>
    internal class SweepSegment
    {
      internal int Position;
      internal int StartX;
      internal int EndX;

      internal SweepSegment(int position, int startX, int endX)
      {
        this.Position = position;
        this.StartX = startX;
        this.EndX = endX;
      }

      public override String ToString()
      {
        return "y=" + Position + " x1=" + StartX + " x2=" + EndX;
      }
    }

    /// <summary>
    /// Adapts a box for IntersectionFinder while keeping the Rectangle that OverlapResolver
    /// changes.
    /// </summary>
    internal class RectangleShape : IBoundingBoxProvider
    {
      public Rectangle Box;
      private RectangleD boundingBox;

      internal RectangleShape(Rectangle r)
      {
        Box = r;
        boundingBox = new RectangleD((double)r.x, (double)r.y, (double)r.width, (double)r.height);
      }

      public virtual RectangleD BoundingBox
      {
        get { return boundingBox; }
      }
    }

    /// <summary>
    /// Callback given to IntersectionFinder by computeNodeReductions for each candidate pair.
    /// </summary>
    private sealed class OverlapResolver : IntersectionFinder.IntersectionCallback
    {
      private readonly ShuffleLayouter _enclosing;
      public OverlapResolver(ShuffleLayouter enclosing)
      {
        this._enclosing = enclosing;
      }

      /// Shrinks two overlapping boxes horizontally, if the chosen criterium asks for it.
      public void TestIntersection(Object o1, Object o2)
      {
        Rectangle r1 = ((RectangleShape)o1).Box;
        Rectangle r2 = ((RectangleShape)o2).Box;

        // Pairs that only touch, with an empty intersection, are ignored.
        Rectangle ir = r1.Intersection(r2);
        if (ir.width == 0 || ir.height == 0)
        {
          return;
        }

        NodeIntersectionMode mode = (NodeIntersectionMode)_enclosing.horizontalOverlapCriteriumType;
        bool horizontalMove;
        // IntersectionBox: separate horizontally when the overlap is narrower than it is tall.
        if (mode == NodeIntersectionMode.IntersectionBox)
        {
          horizontalMove = ir.width < ir.height;
        }
        else if (mode == NodeIntersectionMode.NodeCenter)
        {
          // NodeCenter: separate horizontally when the centres are further apart in x than in y,
          // with halves rounded by integer division.
          horizontalMove = System.Math.Abs(r1.x - r2.x + (r1.width - r2.width) / 2)
                           > System.Math.Abs(r1.y - r2.y + (r1.height - r2.height) / 2);
        }
        else if (Overlaps(r1, r2))
        {
          // Any other mode, when r1 contains r2: compare the least shift needed in each axis and
          // take the smaller one.
          int deltaH = System.Math.Min(r2.y + r2.height - r1.y, r1.y + r1.height - r2.y);
          int deltaW = System.Math.Min(r2.x + r2.width - r1.x, r1.x + r1.width - r2.x);
          horizontalMove = deltaW < deltaH;
        }
        else if (Overlaps(r2, r1))
        {
          int deltaH = System.Math.Min(r1.y + r1.height - r2.y, r2.y + r2.height - r1.y);
          int deltaW = System.Math.Min(r1.x + r1.width - r2.x, r2.x + r2.width - r1.x);
          horizontalMove = deltaW < deltaH;
        }
        else
        {
          horizontalMove = ir.width < ir.height;
        }

        // Pairs settled vertically are left for the vertical sweep.
        if (!horizontalMove)
        {
          return;
        }

        // r2's left edge lies inside r1: both lose half the overlap rounded up; r1 x 0 width 10
        // and r2 x 6 width 10 give delta 2, so r1 covers 0..8 and r2 8..16.
        if (r2.x >= r1.x && r2.x < r1.x + r1.width)
        {
          // The check below skips pairs where narrowing would leave a box with zero or negative
          // width.
          int delta = (1 + r1.x + r1.width - r2.x) / 2;
          if (delta < r1.width && delta < r2.width)
          {
            r1.width -= delta;
            r2.x += delta;
            r2.width -= delta;
          }
        }
        else if (r1.x >= r2.x && r1.x < r2.x + r2.width)
        {
          int delta = (1 + r2.x + r2.width - r1.x) / 2;
          if (delta < r1.width && delta < r2.width)
          {
            r2.width -= delta;
            r1.x += delta;
            r1.width -= delta;
          }
        }
      }
    }

    /// <summary>
    /// Without a fixed-node provider, no node is fixed.
    /// </summary>
    internal bool IsFixed(Node n)
    {
      return fixedNodeProvider != null && fixedNodeProvider.GetBool(n);
    }

    /// Whether the node positions are averaged from compactions in both directions.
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

    /// Returns whether inner lies completely within outer; boxes without area never do.
    internal static bool Overlaps(Rectangle outer, Rectangle inner)
    {
      if (outer.width <= 0 || outer.height <= 0 || inner.width <= 0 || inner.height <= 0)
      {
        return false;
      }
      return inner.x >= outer.x
             && inner.x + inner.width <= outer.x + outer.width
             && inner.y >= outer.y
             && inner.y + inner.height <= outer.y + outer.height;
    }

    /// <summary>
    /// Orders nodes for the sweep by vertical centre, with an exception for horizontally
    /// overlapping pairs where exactly one node is fixed.
    /// </summary>
    internal sealed class NodeComparer : IComparer, IStableComparer
    {
      private readonly ShuffleLayouter _enclosing;

      internal NodeComparer(ShuffleLayouter enclosing)
      {
        this._enclosing = enclosing;
      }

      public int Compare(Object o1, Object o2)
      {
        Node u = (Node) o1;
        Rectangle ru = this._enclosing.nodeBoxes[u.Index];

        Node v = (Node) o2;
        Rectangle rv = this._enclosing.nodeBoxes[v.Index];

        bool fixedU = this._enclosing.IsFixed(u);
        bool fixedV = this._enclosing.IsFixed(v);
        // The x test counts touching edges as overlapping.
        if (fixedU != fixedV && ru.x <= rv.x + rv.width && ru.x + ru.width >= rv.x)
        {
          // one of the two horizontally overlapping nodes is fixed
          if (!fixedU)
          {
            // The free node comes first only if it lies wholly above the fixed one; otherwise the
            // fixed node is placed first and the free one is swept below it.
            return ru.y + ru.height < rv.y ? -1 : 1;
          }
          return rv.y + rv.height < ru.y ? 1 : -1;
        }

        // Equal centres fall back to reverse index order, so the node with the larger index comes
        // first.
        int result = SortHelper.Compare(ru.y + ru.height * 0.5, rv.y + rv.height * 0.5);
        return result == 0 ? SortHelper.Compare(v.Index, u.Index) : result;
      }
    }
  }
}
