/*
 * Removes node overlaps by running a shuffle stage on the graph, measuring how far the nodes moved
 * from their cached pre-shuffle centers, and, while that movement is large compared with the
 * drawing's size, spreading the cached centers away from their centroid and shuffling again.
 * PerformLayout fills the parallel arrays NodeCenterX, NodeCenterY, NodeWidths and NodeHeights,
 * all indexed by a node's position in the nodes array. Every other helper reads those arrays, so
 * PerformLayout must run before any of them. IntersectionHelper turns each pair of overlapping
 * boxes into a work-graph edge that carries the factor needed to separate the pair.
 * ScaleComponents pushes the centers radially outward around a connected component, using such
 * edge factors.
 */
using System;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	
	/// <summary> Removes node overlaps by repeatedly shuffling the nodes apart and
	/// spreading the drawing around its center until the nodes hardly move anymore.
	/// </summary>
	public class OverlapRemover:ICoreLayoutStage
	{
		
        private const bool FlagOn = true;
		private const bool FlagOff = false;
		ILayoutStage coreLayouter;
		
		protected LayoutGraph graph;
		protected ExtendedRandom random;
		/// <summary>
		/// These arrays are filled together in PerformLayout and share its indexing. When minDist
		/// is positive, the widths and heights are inflated by it, so any box built from them
		/// already includes the required spacing.
		/// </summary>
		protected double[] NodeCenterX;
		protected double[] NodeCenterY;
		protected double[] NodeWidths;
		protected double[] NodeHeights;
		protected zaldaNia.jalsaTro.Algorithms.Node[] nodes;
		
		private zaldaNia.jalsaTro.Algorithms.Graph workGraph;
		private zaldaNia.jalsaTro.Algorithms.Node[] workNodes;
		/// <summary>
		/// A node counts as visited only while its marks entry equals markStamp. Incrementing the
		/// stamp forgets every earlier visit without clearing the array.
		/// </summary>
		private int[] marks;
		private int markStamp;
		private LayoutQueue queue;
		private zaldaNia.jalsaTro.Algorithms.Node[] nodeBuffer;
		private double[] valueBuffer;
		private double minDist;

        /// <summary>
        /// The fixed seed makes the random jitter, and therefore the result, repeat for the same
        /// input.
        /// </summary>
        public OverlapRemover(double minDist) : this(new ExtendedRandom(42L), minDist)
        {
        }
		
		/// <summary> Creates a new instance of a Overlap remover with a random number generator and a given minimal node distance.
		/// 
		/// </summary>
		/// <param name="random">the random number generator
		/// </param>
		/// <param name="minDist">the enforced minimal node distance
		/// </param>
		public OverlapRemover(ExtendedRandom random, double minDist)
		{
			
			// A null generator is replaced by a new ExtendedRandom built without an explicit seed.
			if (random == null)
			{
				random = new ExtendedRandom();
			}
			this.random = random;
			this.minDist = minDist;
		}
		
		
		/// <summary> Sets the layouter that should be applied to the input graph before the
		/// Overlap removing takes place (and consequently the resulting preprocessed graph is
		/// the input for the Overlap removing)
		/// </summary>
		public virtual ILayoutStage CoreLayouter
		{
			set
			{
				this.coreLayouter = value;
			}
			
			get
			{
				return coreLayouter;
			}
			
		}
		/// <summary> The canLayout method is simply delegated to its CoreLayouter if it has already been set.
		/// Otherwise this method returns true.
		/// </summary>
		/// <seealso cref="CoreLayouter">
		/// </seealso>
		/// <param name="graph">the graph to be tested
		/// </param>
		/// <returns> true if this instance can process the given graph.
		/// </returns>
		public virtual bool CanLayout(LayoutGraph graph)
		{
			return this.coreLayouter == null || coreLayouter.CanLayout(graph);
		}


        public virtual void PerformLayout(LayoutGraph graph)
		{
			// The core layouter runs first, so overlap removal works on its output. An empty graph
			// still passes through the core layouter before the early return.
			if (coreLayouter != null)
			{
				coreLayouter.PerformLayout(graph);
			}
			if (graph.N < 1)
			{
				return ;
			}
			
			//cache nodes
			this.graph = graph;
			nodes = graph.GetNodeArray();
			NodeCenterX = new double[nodes.Length];
			NodeCenterY = new double[nodes.Length];
			NodeWidths = new double[nodes.Length];
			NodeHeights = new double[nodes.Length];
			
			double avgX = 0.0;
			double avgY = 0.0;
			
			//compute bounding box
			double minX = System.Double.MaxValue, minY = System.Double.MaxValue, maxX = System.Double.MinValue, maxY = System.Double.MinValue;
			
			for (int i = nodes.Length - 1;i >= 0;--i)
			{
				
				INodeLayout rect = graph.GetLayout(nodes[i]);
				// Adding minDist to both dimensions makes boxes count as overlapping when they are
				// closer than minDist.
				if (minDist > 0)
				{
					NodeWidths[i] = rect.Width + minDist;
					NodeHeights[i] = rect.Height + minDist;
				}
				else
				{
					NodeWidths[i] = rect.Width;
					NodeHeights[i] = rect.Height;
				}
				double xk = rect.X + rect.Width / 2.0;
				double yk = rect.Y + rect.Height / 2.0;
				
				avgX += this.NodeCenterX[i] = xk;
				avgY += this.NodeCenterY[i] = yk;
				// The bounding box uses the real node sizes, not the inflated ones.
				double halfWidth = 0.5 * rect.Width;
				double halfHeight = 0.5 * rect.Height;
				if (xk + halfWidth > maxX)
					maxX = xk + halfWidth;
				if (yk + halfHeight > maxY)
					maxY = yk + halfHeight;
				if (xk - halfWidth < minX)
					minX = xk - halfWidth;
				if (yk - halfHeight < minY)
					minY = yk - halfHeight;
			}
			
			
			// The floor of 1 keeps the square root used below nonzero for a degenerate drawing,
			// such as a single node of zero size.
			double areaRatio = System.Math.Max((maxX - minX) * (maxY - minY), 1.0);
			ShuffleLayouter shuffler = new ShuffleLayouter();
			shuffler.MinimalNodeDistance = this.minDist;
			shuffler.SimpleModeActive = false;
			shuffler.BarycenterModeActive = true;
			shuffler.HorizontalOverlapCriterium = NodeIntersectionMode.LessMovement;
			// The counter is decremented only after curRatio exceeds 1.01, so repeat becomes true
			// at most 10 times, which allows at most 11 shuffle runs.
			int iterations = 10;
			bool repeat;
			do
			{
				shuffler.PerformLayout(graph);
				double avgNodeDistance = 0.0;
				double maxNodeDistance = 0.0;
				for (int i = this.nodes.Length - 1; i >= 0; --i)
				{
					// The cached centers still hold the positions from before this shuffle, so
					// each difference is how far the shuffler moved that node.
					double xDiff = this.NodeCenterX[i] - graph.GetCenterX(nodes[i]);
					double yDiff = this.NodeCenterY[i] - graph.GetCenterY(nodes[i]);
					avgNodeDistance += xDiff * xDiff + yDiff * yDiff;
					maxNodeDistance = System.Math.Max(maxNodeDistance, (xDiff) * (xDiff) + (yDiff) * (yDiff));
				}
				avgNodeDistance /= nodes.Length;
				// Root-mean-square movement is compared with 2.5% of the square root of the area.
				// For example, an area of 10000 gives a yardstick of 2.5, and an RMS move of 5
				// gives curRatio 2.
				double curRatio = System.Math.Sqrt(avgNodeDistance) / (System.Math.Sqrt(areaRatio) * 0.025);
				// Another round is taken only while movement is above the yardstick, rounds
				// remain, and the largest single move is at least minDist.
				repeat = curRatio > 1.01 && iterations-- > 0 && System.Math.Sqrt(maxNodeDistance) >= minDist;
				if (repeat)
				{
					// Scaling about the centroid leaves the centroid where it is, so the sums
					// rebuilt below yield the same center in the next round.
					double centerX = avgX / nodes.Length;
					double centerY = avgY / nodes.Length;
					avgX = avgY = 0.0;
					// For curRatio 2, the factor is 1.05 + √2 × 0.05 ≈ 1.12, and it is capped at
					// 2. The area grows by the factor squared, so the yardstick keeps pace with
					// the spread.
					double decrement = System.Math.Min(2.0, 1.05 + System.Math.Sqrt(curRatio) * 0.05);
					areaRatio *= decrement * decrement;
					for (int i = nodes.Length - 1;i >= 0;--i)
					{
						// The scaling is applied to the cached pre-shuffle centers, not the
						// shuffled ones, so each round restarts from the original layout spread
						// further apart.
						avgX += this.NodeCenterX[i] = centerX + (this.NodeCenterX[i] - centerX) * decrement;
						avgY += this.NodeCenterY[i] = centerY + (this.NodeCenterY[i] - centerY) * decrement;
						graph.SetCenter(nodes[i], this.NodeCenterX[i], this.NodeCenterY[i]);
					}
				}
			}
			while (repeat);
        }

        /// <summary>
        /// For each connected component of the work graph, a queue traversal finds the bounding box
        /// of its centers and the largest edge factor on the edges that reached new nodes. All
        /// cached centers are then pushed outward from the box's middle using a piecewise radial
        /// curve.
        /// </summary>
        private void ScaleComponents(zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeFactors)
        {
			++markStamp;
			for (int i = workNodes.Length - 1;i >= 0;--i)
			{
				zaldaNia.jalsaTro.Algorithms.Node curr = workNodes[i];
				int curIndex = curr.Index;
				
				if (marks[curIndex] == markStamp)
					continue;
				// Isolated nodes start no traversal, but they can still be reached from a
				// neighbour's traversal.
				if (curr.Degree == 0)
				{
					continue;
				}
				
				queue.Push(curr);
				marks[curIndex] = markStamp;
				double minX, maxX, minY, maxY;
				minX = maxX = this.NodeCenterX[curIndex];
				minY = maxY = this.NodeCenterY[curIndex];
				double maxCurRatio = 1.0;
				while (!queue.IsEmpty())
				{
					
					zaldaNia.jalsaTro.Algorithms.Node stackNode = (zaldaNia.jalsaTro.Algorithms.Node) queue.Pop();
					double nodeX = this.NodeCenterX[stackNode.Index];
					double nodeY = this.NodeCenterY[stackNode.Index];
					if (nodeX > maxX)
						maxX = nodeX;
					else if (nodeX < minX)
						minX = nodeX;
					if (nodeY > maxY)
						maxY = nodeY;
					else if (nodeY < minY)
						minY = nodeY;
					for (zaldaNia.jalsaTro.Algorithms.Edge e = stackNode.FirstInEdge;e != null;e = e.NextInEdge)
					{
						zaldaNia.jalsaTro.Algorithms.Node n = e.Source;
						int nIndex = n.Index;
						// Only an edge that discovers an unmarked node contributes its factor, so
						// edges that close a cycle are ignored.
						if (marks[nIndex] != this.markStamp)
						{
							marks[nIndex] = this.markStamp;
							queue.Push(n);
							double dist = edgeFactors.GetDouble(e);
							if (dist > maxCurRatio)
							{
								maxCurRatio = dist;
							}
						}
					}
					
					for (zaldaNia.jalsaTro.Algorithms.Edge e = stackNode.FirstOutEdge;e != null;e = e.NextOutEdge)
					{
						zaldaNia.jalsaTro.Algorithms.Node n = e.Target;
						int nIndex = n.Index;
						if (marks[nIndex] != this.markStamp)
						{
							marks[nIndex] = this.markStamp;
							queue.Push(n);
							double dist = edgeFactors.GetDouble(e);
							if (dist > maxCurRatio)
								maxCurRatio = dist;
						}
					}
				}
				
				// The negated comparison also skips a NaN factor. A component whose factors are
				// all 1 or less needs no expansion.
				if (!(maxCurRatio > 1.0))
				{
					continue;
				}
				// Extents under 5 are widened by 0.25 on each side, which keeps the
				// height-to-width ratio below finite.
				if (maxX - minX < 5)
				{
					maxX += 0.25;
					minX -= 0.25;
				}
				if (maxY - minY < 5)
				{
					maxY += 0.25;
					minY -= 0.25;
				}
				// h1 is half the box diagonal. The aspect ratio is clamped to [0.2, 5]. For a
				// non-negative minDist, the minimum picks 1.5 × h1.
				double h1 = System.Math.Sqrt((maxX - minX) * (maxX - minX) + (maxY - minY) * (maxY - minY)) * 0.5;
				double ratio = System.Math.Min(5, System.Math.Max((maxY - minY) / (maxX - minX), 0.2));
				double h2 = System.Math.Min(h1 * 1.5, h1 * 1.05 + h1 + 20 + this.minDist * 2);
				double desiredRatio = maxCurRatio * 1.01;
				
				double midx = (maxX + minX) * 0.5;
				double midy = (maxY + minY) * 0.5;
				System.Console.Out.WriteLine("scaling " + midx + " " + midy + " " + desiredRatio);
				// b is chosen so that the second curve piece has slope exactly 1 at the unshifted
				// h2, and cC is the outward shift it has accumulated there. For example,
				// desiredRatio 1.5, h1 100 and h2 150 give cC 62.5 and b 0.005.
				double cC = (desiredRatio - 1) * (0.5 * (h1 + h2));
				double b = (desiredRatio - 1) / (2 * (h2 - h1));
				double slide = System.Math.Sqrt(cC / b);
				double slope = cC / slide;
				double jumpFactor = 0.975;
				double h3;
				double quadFactor;
				// With those numbers, slide ≈ 111.8 and slope ≈ 0.56, which exceeds 0.025. The
				// first branch then gives shift 2.5, h2 152.5 and slide ≈ 4999, so h3 ≈ 5151.5.
				if (slope > (1.0 - jumpFactor))
				{
					slope = 1.0 - jumpFactor;
					double shift = slope / (2 * b);
					slide = 2 * (cC - b * shift) / slope;
					h2 += shift;
					h3 = h2 + slide;
					quadFactor = slope / (2 * slide);
				}
				else
				{
					h3 = h2 + slide;
					h2 += slide / 2;
					quadFactor = b;
				}
				// linearPart is the second piece evaluated at the final h2, so the second and
				// third pieces meet there.
				double linearPart = desiredRatio * h2 - b * (h2 - h1) * (h2 - h1);
				// Every cached center is moved, not only the centers of the component that was
				// traversed.
				for (int j = NodeCenterX.Length - 1;j >= 0;--j)
				{
					// Dividing y by the ratio measures distance in a space where the box's ellipse
					// becomes a circle. The ratio is multiplied back in when the center is
					// written.
					double xDist = this.NodeCenterX[j] - midx;
					double yDist = (this.NodeCenterY[j] - midy) / ratio;
					double dist = System.Math.Sqrt(xDist * xDist + yDist * yDist);
					
					// A center at the midpoint has no direction and stays where it is, which also
					// avoids dividing by zero.
					if (dist == 0)
						continue;
					
					double newDist;
					if (dist < h1)
					{
						// Inside h1, positions scale uniformly. With desiredRatio 1.5, a distance
						// of 50 becomes 75.
						newDist = dist * desiredRatio;
					}
					else if (dist < h2)
					{
						newDist = dist * desiredRatio - (dist - h1) * (dist - h1) * b;
					}
					else if (dist < h3)
					{
						newDist = linearPart + (dist - h2) * jumpFactor + (dist - h2) * (dist - h2) * quadFactor;
					}
					else
					{
						// Centers beyond h3 stay unchanged.
						continue;
					}
					this.NodeCenterX[j] = midx + xDist * newDist / dist;
					this.NodeCenterY[j] = midy + ratio * yDist * newDist / dist;
				}
			}
		}


        /// <summary>
        /// gets the node positions from the graph.
        /// </summary>
        protected virtual void FetchNodePositions()
        {
            // Refreshes the cached centers from the graph, keeping the nodes array's indexing.
            for (int i = nodes.Length - 1; i >= 0; --i)
            {
                this.NodeCenterX[i] = graph.GetCenterX(nodes[i]);
                this.NodeCenterY[i] = graph.GetCenterY(nodes[i]);
            }
        }

        private void SeparateCoincidentNodes()
        {
            // The loop repeats until no two cached centers coincide exactly. Each pass nudges the
            // offending nodes by random offsets in [-1, 1] on each axis.
            ObjectList tempArray = new ObjectList(nodes.Length / 8 + 10);
            do
            {
                tempArray.Clear();
                for (int i = nodes.Length - 1; i >= 0; --i)
                {
                    // Only the higher-index node of a coincident pair is collected, and only once,
                    // because of the break.
                    for (int j = i - 1; j >= 0; j--)
                    {
                        double xDiff = NodeCenterX[i] - NodeCenterX[j];
                        double yDiff = NodeCenterY[i] - NodeCenterY[j];
                        double dist = System.Math.Sqrt(xDiff * xDiff + yDiff * yDiff);
                        if (dist <= 0)
                        {
                            tempArray.Add(nodes[i]);
                            break;
                        }
                    }
                }
                for (int k = tempArray.Count - 1; k >= 0; --k)
                {
                    int node = ((zaldaNia.jalsaTro.Algorithms.Node)tempArray.Get(k)).Index;
                    this.NodeCenterX[node] += random.NextDoubleInRange(-1, 1);
                    this.NodeCenterY[node] += random.NextDoubleInRange(-1, 1);
                }
            }
            while (tempArray.Empty == false);
        }

        /// <summary>
        /// Collects the overlapping node boxes into a work graph. Each overlapping pair becomes an
        /// edge whose value is the factor by which the pair's center distance must grow so that the
        /// boxes just touch.
        /// </summary>
        internal class IntersectionHelper : zaldaNia.jalsaTro.Algorithms.Geometry.IntersectionFinder.IntersectionCallback
        {
            internal zaldaNia.jalsaTro.Algorithms.Graph WorkGraph;
            internal zaldaNia.jalsaTro.Algorithms.Node[] LayoutNodes;
            internal zaldaNia.jalsaTro.Algorithms.DoublyLinkedList Rectangles;
            internal zaldaNia.jalsaTro.Algorithms.INodeMap NodeValues;
            internal zaldaNia.jalsaTro.Algorithms.IEdgeMap EdgeLengths;
            internal double ScaleFactor;
            private readonly OverlapRemover owner;
            internal IntersectionHelper(OverlapRemover remover, 
                    zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.Node[] nodes, zaldaNia.jalsaTro.Algorithms.INodeMap nodeValues, zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeLengths) : base()
            {
                owner = remover;
                Rectangles = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                this.EdgeLengths = edgeLengths;
                // AddFirst over descending indices leaves the box for index 0 in the first cell.
                for (int i = owner.NodeCenterX.Length - 1; i >= 0; --i)
                {
                    zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD rect = new zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD(owner.NodeCenterX[i] - owner.NodeWidths[i] / 2.0, owner.NodeCenterY[i] - owner.NodeHeights[i] / 2.0, owner.NodeWidths[i], owner.NodeHeights[i]);
                    Rectangles.AddFirst(new OverlapRemover.IndexedBox(i, rect));
                }
                LayoutNodes = nodes;
                NodeValues = nodeValues;
                WorkGraph = graph;
            }
            /// <summary>
            /// Rebuilds the boxes from the current cached centers. It pairs a running counter,
            /// starting at 0, with cells from the first cell onward.
            /// </summary>
            public virtual void UpdateRectangles()
            {
                int index = 0;
                zaldaNia.jalsaTro.Algorithms.LinkedNode cell = Rectangles.FirstCell;
                while (cell != null)
                {
                    zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD rect = new zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD(owner.NodeCenterX[index] - owner.NodeWidths[index] / 2.0, owner.NodeCenterY[index] - owner.NodeHeights[index] / 2.0, owner.NodeWidths[index], owner.NodeHeights[index]);
                    ((OverlapRemover.IndexedBox)cell.Info).Rectangle = rect;
                    index++;
                    cell = cell.Previous();
                }
            }

            public virtual void IntersectRectangles()
            {
                // Each run starts from a clean state: factor 1, no edges, and every node's value
                // set to 1.
                ScaleFactor = 1.0;
                if (WorkGraph.E > 0)
                {
                    zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = WorkGraph.CreateEdgeCursor();
                    while (cursor.Ok)
                    {
                        WorkGraph.RemoveEdge(cursor.Edge);
                        cursor.Next();
                    }
                }
                for (int i = LayoutNodes.Length - 1; i >= 0; --i)
                {
                    NodeValues.SetDouble(LayoutNodes[i], 1.0);
                }
                // IntersectionFinder reports overlapping box pairs through TestIntersection.
                zaldaNia.jalsaTro.Algorithms.Geometry.IntersectionFinder.Intersect(Rectangles, this);
            }
            public virtual double GetScaleFactor()
            {
                return ScaleFactor;
            }
            public virtual void TestIntersection(object a, object b)
            {
                OverlapRemover.IndexedBox info = (OverlapRemover.IndexedBox)a;
                OverlapRemover.IndexedBox pos = (OverlapRemover.IndexedBox)b;
                // One edge is created for each reported pair.
                zaldaNia.jalsaTro.Algorithms.Edge edge = WorkGraph.CreateEdge(LayoutNodes[info.Index], LayoutNodes[pos.Index]);
                int aIndex = info.Index, cIndex = pos.Index;
                double xAC = owner.NodeCenterX[cIndex] - owner.NodeCenterX[aIndex];
                double yAC = owner.NodeCenterY[cIndex] - owner.NodeCenterY[aIndex];
                double wAC2 = owner.NodeWidths[aIndex], hAC2 = owner.NodeHeights[aIndex];
                double wBC2 = owner.NodeWidths[cIndex], hBC2 = owner.NodeHeights[cIndex];
                double wLength = System.Math.Sqrt(xAC * xAC + yAC * yAC);
                double requF;
                // For centers on a common vertical or horizontal line, the factor is the half-sum
                // of the sizes along that axis divided by the center distance.
                if (xAC == 0)
                {
                    requF = (hAC2 + hBC2) / (2 * wLength);
                }
                else if (yAC == 0)
                {
                    requF = (wAC2 + wBC2) / (2 * wLength);
                }
                else
                {
                    // This is the general case. Take two 10×10 boxes with offset (4, 3) and
                    // distance 5. The candidates are 13.33 and 10, so xOfBottom is 10 and requF =
                    // √(100 + 56.25) / 5 = 2.5. Scaling the offset to (10, 7.5) makes the boxes
                    // just touch horizontally.
                    double slope = yAC / xAC;
                    double xOfBottom = System.Math.Min(System.Math.Abs((hAC2 + hBC2) / (slope * 2)), (wAC2 + wBC2) * 0.5);
                    requF = System.Math.Sqrt(xOfBottom * xOfBottom + xOfBottom * xOfBottom * slope * slope)
                            / wLength;
                }
                // Each node keeps the largest factor among its overlaps, and ScaleFactor keeps the
                // largest factor overall.
                if (NodeValues.GetDouble(LayoutNodes[aIndex]) < requF)
                {
                    NodeValues.SetDouble(LayoutNodes[aIndex], requF);
                }
                if (NodeValues.GetDouble(LayoutNodes[cIndex]) < requF)
                {
                    NodeValues.SetDouble(LayoutNodes[cIndex], requF);
                }
                if (requF > ScaleFactor) ScaleFactor = requF;
                EdgeLengths.SetDouble(edge, requF);
            }
        }
        /// <summary>
        /// Pairs a node index with its box, so IntersectionFinder can read the bounds and
        /// TestIntersection can map them back to nodes.
        /// </summary>
        internal class IndexedBox : zaldaNia.jalsaTro.Algorithms.Geometry.IBoundingBoxProvider
        {
            internal int Index;
            internal zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD Rectangle;
            internal IndexedBox(int index, zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD rectangle) : base()
            {
                this.Index = index;
                Rectangle = rectangle;
            }
            public virtual zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD BoundingBox
            {
                get
                {
                    return Rectangle;
                }
            }
        }
    }
}
