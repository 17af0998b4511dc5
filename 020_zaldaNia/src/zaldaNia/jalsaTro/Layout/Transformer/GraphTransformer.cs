using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Transformer
{
	///
	///The layouter that transforms the layout.
	///
	///
	///It mirrors the whole layout on the x- or y-axis, rotates it by a given or a best fitting angle,
	/// scales it or moves it. It is also possible to perform the transformation after a core layout.
	/// The node sizes are scaled as well if ScaleNodeSize is set to true.
	///
	public class GraphTransformer : MultiStageLayouter, ILayoutStage
	{
		
		public GraphTransformer()
		{
			ComponentLayouterEnabled = false;
			SelfLoopLayouterEnabled = false;
			ParallelEdgeLayouterEnabled = false;
			GroupingEnabled = false;
			AddLeadingStage(new GroupingLayouterStage());
		}
		
		/// Specifies the core layout algorithm to work with in cases where
		/// the transformation operations are to be applied to a
		/// graph that has not been laid out before.
		public virtual ILayoutStage CoreLayouter
		{
			set
			{
				this.coreLayouter = value;
			}
			get
			{
				return this.coreLayouter;
			}
		}
		
		/// Chooses the type of this transformer. The type specifies which transformation operation
		/// is applied to the graph. Any type other than Rotate disables the best fit rotation.
		public virtual TransformKind Operation
		{
			set
			{
				type = (int)value;
				if (value != TransformKind.Rotate)
				{
					fitBestRotationAngle = false;
				}
			}
			
			get
			{
				return (TransformKind)this.type;
			}
			
		}
		
		/// Specifies the rotation angle in degrees.
		/// The angle is only used if the type of this transformer is set to Rotate.
		public virtual double RotationAngle
		{
			set
			{
				this.rotationAngle = value;
			}
			
			get
			{
				return rotationAngle;
			}
			
		}
		
		/// Indicates whether this transformer calculates the best fitting rotation angle.
		/// The angle is calculated performing the test on angle values from 0 to 360 degrees in steps of 10 degrees.
		/// This feature is only used for the type Rotate
		/// and ignores any given rotation angle.
		public virtual bool BestFitRotationEnabled
		{
			set
			{
				this.fitBestRotationAngle = value;
			}
			
			get
			{
				return fitBestRotationAngle;
			}
			
		}
		
		/// Specifies whether node sizes are scaled as well when scaling.
		public virtual bool ScaleNodeSize
		{
			set
			{
				this.scaleNodeSize = value;
			}
			
			get
			{
				return this.scaleNodeSize;
			}
			
		}
		
		/// Specifies a value used to scale the graph.
		/// This value is used for scaling both the x- and -y axis.
		public virtual double ScaleFactor
		{
			set
			{
				scaleX = scaleY = value;
			}
		}
		
		/// Specifies a value used to scale the graph.
		/// Use this method to apply different values for the x- and y-axis, respectively.
		public virtual void  SetScaleFactor(double xFactor, double yFactor)
		{
			scaleX = xFactor;
			scaleY = yFactor;
		}
		
		/// Returns the scale factor of the y-axis.
		public virtual double ScaleFactorY
		{
			get
			{
				return this.scaleY;
			}
		}
		
		/// Returns the scale factor of the x-axis.
		public virtual double ScaleFactorX
		{
			get
			{
				return this.scaleX;
			}
		}
		
		/// Specifies the horizontal offset for the type Translate.
		/// The graph is moved by the offsets specified.
		///
		/// Value 0 or not specifying an offset at all has no effect (i.e. doesn't move the layout).
		public virtual double TranslateX
		{
			set
			{
				this.translateX = value;
			}
			
			get
			{
				return this.translateX;
			}
			
		}
		
		/// Specifies the vertical offset for the type Translate
		/// for a detailed description see TranslateX.
		///
		/// Value 0 or not specifying an offset at all has no effect (i.e., doesn't move the layout).
		public virtual double TranslateY
		{
			set
			{
				this.translateY = value;
			}
			
			get
			{
				return this.translateY;
			}
			
		}
		
		/// Specifies the width and height of the area whose aspect ratio
		/// the best fit rotation tries to match.
		public virtual void  SetFittingSize(double width, double height)
		{
			this.fittingWidth = width;
			this.fittingHeight = height;
		}
		
		/// This transformer can handle any graph.
		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return true;
		}
		
		/// Performs the transformation for the specified graph.
		public override void  LayoutCore(LayoutGraph graph)
		{
			// The core layout runs first so that the bounding box and every transformation below
			// see its result, not the incoming coordinates.
			if (CoreLayouter != null)
			{
				CoreLayouter.PerformLayout(graph);
			}
			
			Rectangle bound = graph.GetBoundingBox();
			// An empty graph or one whose nodes all lie on a single horizontal or vertical line
			// has a zero-sized box, so no operation runs, not even Translate.
			if (bound.width <= 0 || bound.height <= 0)
			{
				return;
			}
			
			// do the transformation
			switch ((TransformKind) type)
			{
				
				case TransformKind.Translate:
					LayoutHelper.MoveSubgraph(graph, graph.CreateNodeCursor(), TranslateX, TranslateY);
					return;
				
				case TransformKind.MirrorXaxis:
				{
					// Update the node coordinates
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node n = nc.Node;
						Point2D center = graph.GetCenter(n);
						// Mirroring around the box's own horizontal middle keeps the graph inside
						// the same bounding box. Example: y = 0, height = 100 maps 20 to 80.
						graph.SetCenter(n, flipVertically(center, bound));
						nc.Next();
					}
					
					// Update ports and bends
					IEdgeCursor ec = graph.CreateEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						Point2D sourcePoint = graph.GetSourcePoint(edge);
						// Port offsets are relative to the node center, so negating Y mirrors them
						// without needing the bounding box.
						graph.SetSourcePoint(edge, new Point2D(sourcePoint.X, -sourcePoint.Y));
						Point2D targetPoint = graph.GetTargetPoint(edge);
						graph.SetTargetPoint(edge, new Point2D(targetPoint.X, -targetPoint.Y));
						// A fresh list is made for each edge here, while the other cases reuse one
						// list and clear it per edge.
						ObjectList wd = new ObjectList();
						IPointCursor pc = graph.GetPath(edge).Points();
						while (pc.Ok)
						{
							// Bends are absolute points and are mirrored like node centers.
							wd.Add(flipVertically(pc.Point, bound));
							pc.Next();
						}
						graph.SetPath(edge, new PointPath(wd));
						ec.Next();
					}
					return;
				}
				
				case TransformKind.MirrorYaxis:
				{
					// Update the node coordinates
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node n = nc.Node;
						Point2D center = graph.GetCenter(n);
						graph.SetCenter(n, flipHorizontally(center, bound));
						nc.Next();
					}
					
					// Update ports and bends
					ObjectList wd = new ObjectList();
					IEdgeCursor ec = graph.CreateEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						Point2D sourcePoint = graph.GetSourcePoint(edge);
						graph.SetSourcePoint(edge, new Point2D(-sourcePoint.X, sourcePoint.Y));
						Point2D targetPoint = graph.GetTargetPoint(edge);
						graph.SetTargetPoint(edge, new Point2D(-targetPoint.X, targetPoint.Y));
						// The list is reused across edges and must be cleared, or each edge would
						// get the bends of every earlier edge as well.
						wd.Clear();
						IPointCursor pc = graph.GetPath(edge).Points();
						while (pc.Ok)
						{
							wd.Add(flipHorizontally(pc.Point, bound));
							pc.Next();
						}
						graph.SetPath(edge, new PointPath(wd));
						ec.Next();
					}
					return;
				}
				
				case TransformKind.Scale:
				{
					TransformMatrix matrix = new TransformMatrix();
					double midX = bound.x + bound.width / 2;
					double midY = bound.y + bound.height / 2;
					// One mutable point is reused for every node and bend, and is transformed in
					// place.
					AbstractPoint s = new AbstractPoint.Double();
					// The transforms compose so that points are scaled about the box center, not
					// the origin. Example: center (50, 50) with factor 2 maps (60, 50) to (70,
					// 50).
					matrix.Translate(midX, midY);
					matrix.Scale(scaleX, scaleY);
					matrix.Translate(- midX, - midY);
					
					// Update the node coordinates
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node n = nc.Node;
						s.SetLocation(graph.GetCenterX(n), graph.GetCenterY(n));
						matrix.Transform(s, s);
						if (scaleNodeSize)
						{
							// Only sizes are scaled here; node centers are moved by the matrix
							// below, independent of this flag.
							graph.SetSize(n, graph.GetWidth(n) * scaleX, graph.GetHeight(n) * scaleY);
							
							// Update the ports at this node
							IEdgeCursor ac = n.CreateEdgeCursor();
							while (ac.Ok)
							{
								Edge edge = ac.Edge;
								// A self-loop has both ends at this node, so both checks can hold
								// for one edge and both ports are scaled.
								if (edge.Source == n)
								{
									Point2D sourcePoint = graph.GetSourcePoint(edge);
									// Relative port offsets scale with the node so ports keep
									// their place on the resized node; they are left alone when
									// sizes are not scaled.
									graph.SetSourcePoint(edge, new Point2D(sourcePoint.XValue * scaleX, sourcePoint.YValue * scaleY));
								}
								if (edge.Target == n)
								{
									Point2D targetPoint = graph.GetTargetPoint(edge);
									graph.SetTargetPoint(edge, new Point2D(targetPoint.XValue * scaleX, targetPoint.YValue * scaleY));
								}
								ac.Next();
							}
						}
						// The center is set after the ports, because only the port offsets are
						// touched above.
						graph.SetCenter(n, s.X, s.Y);
						nc.Next();
					}
					
					// Update bends
					ObjectList wd = new ObjectList();
					IEdgeCursor ec = graph.CreateEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						wd.Clear();
						IPointCursor pc = graph.GetPath(edge).Points();
						while (pc.Ok)
						{
							Point2D p = pc.Point;
							s.SetLocation(p.X, p.Y);
							matrix.Transform(s, s);
							wd.Add(new Point2D(s.X, s.Y));
							pc.Next();
						}
						graph.SetPath(edge, new PointPath(wd));
						ec.Next();
					}
					return;
				}
				
				case TransformKind.Rotate:
					if (fitBestRotationAngle)
					{
						// Best fit measures and rotates about the graph's current box, so the
						// bound computed above is not used here.
						ApplyBestFitRotationAngle(graph, this.fittingWidth, this.fittingHeight);
					}
					else
					{
						rotate(graph, this.rotationAngle, bound);
					}
					return;
				
				default: 
					return ;
			}
		}
		
		private static void  rotate(LayoutGraph graph, double angle, Rectangle bound)
		{
			TransformMatrix matrix = new TransformMatrix();
			double midX = bound.x + bound.width / 2;
			double midY = bound.y + bound.height / 2;
			
			AbstractPoint s = new AbstractPoint.Double();
			// Rotation is about the box center, so the graph keeps its middle while its extent may
			// grow beyond the old box.
			matrix.Translate(midX, midY);
			matrix.Rotate(AngleConverter.ToRadians(angle));
			matrix.Translate(- midX, - midY);
			
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node n = nc.Node;
				s.SetLocation(graph.GetCenterX(n), graph.GetCenterY(n));
				matrix.Transform(s, s);
				graph.SetCenter(n, s.X, s.Y);
				nc.Next();
			}
			
			ObjectList wp = new ObjectList();
			IEdgeCursor ec = graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				wp.Clear();
				IPointCursor pc = graph.GetPath(edge).Points();
				while (pc.Ok)
				{
					Point2D p = pc.Point;
					s.SetLocation(p.X, p.Y);
					matrix.Transform(s, s);
					wp.Add(new Point2D(s.X, s.Y));
					pc.Next();
				}
				graph.SetPath(edge, new PointPath(wp));
				ec.Next();
			}
		}
		
		/// Rotates the graph by the angle that best fits the given width and height and returns that angle.
		public static double  ApplyBestFitRotationAngle(LayoutGraph graph, double width, double height)
		{
			double angle = FindBestFitRotationAngle(graph, width, height);
			// The box is taken after the angle search; both use the same unchanged graph.
			rotate(graph, angle, graph.GetBoundingBox());
			return angle;
		}
		
		/// Calculates the rotation angle for which the bounds of the given graph
		/// best match the ratio between the given width and height.
		public static double  FindBestFitRotationAngle(LayoutGraph graph, double width, double height)
		{
			// With zero or one node there is no shape to fit, so the angle is 0.
			if (graph.NodeCount > 1)
			{
				// Calculate convex hull
				DoublyLinkedList convexHull;
				convexHull = calculateConvexHull(graph);
				
				double bestCost = double.MaxValue;
				double bestAngle = 0;
				double curAngle;
				Dimension2D curBB;
				
				// Only the 36 angles 0, 10, ..., 350 are tried; the first with the lowest cost
				// wins, so ties keep the smaller angle.
				for (curAngle = 0; curAngle < 360; curAngle += 10)
				{
					curBB = calcBoundingSizes(convexHull, curAngle);
					// The cross-multiplied ratio difference avoids dividing by a zero height.
					// Example: box 100 by 50 against 2 by 1 costs |100*1 - 2*50| = 0.
					double cost = System.Math.Abs((curBB.Width * height) - (width * curBB.Height));
					if (cost < bestCost)
					{
						bestCost = cost;
						bestAngle = curAngle;
					}
				}
				return bestAngle;
			}
			return 0;
		}
		
		/// Scales the graph to fit into the given rectangle and moves it there.
		/// Returns the scale factors used for the x- and y-axis.
		public static double[] ScaleToRect(LayoutGraph g, Rectangle rect)
		{
			double[] scale = new double[2];
			// An empty graph returns factors of 0, 0, not 1, 1.
			if (g.NodeCount == 0)
			{
				return scale;
			}
			
			// find the outermost nodes of the graph
			Node left = null;
			Node right = null;
			Node top = null;
			Node bottom = null;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			
			
			INodeCursor nodes = g.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				INodeLayout layout = g.GetLayout(node);
				if (layout.X < minX)
				{
					minX = layout.X;
					left = node;
				}
				if ((layout.X + layout.Width) > maxX)
				{
					maxX = layout.X + layout.Width;
					right = node;
				}
				if (layout.Y < minY)
				{
					minY = layout.Y;
					top = node;
				}
				if ((layout.Y + layout.Height) > maxY)
				{
					maxY = layout.Y + layout.Height;
					bottom = node;
				}
				nodes.Next();
			}
			
			// The spread is measured between centers of the outermost nodes and truncated to
			// integers.
			Rectangle s = new Rectangle(MathUtils.ToInt(g.GetCenterX(left)), MathUtils.ToInt(g.GetCenterY(top)), MathUtils.ToInt(g.GetCenterX(right) - g.GetCenterX(left)), MathUtils.ToInt(g.GetCenterY(bottom) - g.GetCenterY(top)));
			
			// calculate maximal (allowed) values for scaling
			double mWidth = g.GetWidth(left) / 2;
			double mWidth2 = g.GetWidth(right) / 2;
			double mHeight = g.GetHeight(top) / 2;
			double mHeight2 = g.GetHeight(bottom) / 2;
			
			// Half the outer nodes' sizes is reserved at each side so that nodes, not only their
			// centers, fit into rect.
			Rectangle maximum = new Rectangle(MathUtils.ToInt(rect.x + mWidth), MathUtils.ToInt(rect.y + mHeight), MathUtils.ToInt(rect.width - mWidth - mWidth2), MathUtils.ToInt(rect.height - mHeight - mHeight2));
			
			// A spread of one unit or less on either axis would give a huge or infinite factor, so
			// the graph is left as is and factors of 1 are returned.
			if (s.width > 1)
			{
				if (s.height > 1)
				{
					double sx = (double) (maximum.width) / (double) (s.width);
					double sy = (double) (maximum.height) / (double) (s.height);
					scale[0] = sx;
					scale[1] = sy;
					
					// scale node positions
					nodes = g.CreateNodeCursor();
					while (nodes.Ok)
					{
						Node node = nodes.Node;
						// Scaling here is about the origin, not the graph center; the translation
						// below moves the result back into rect.
						g.SetCenter(node, g.GetCenterX(node) * sx, g.GetCenterY(node) * sy);
						nodes.Next();
					}
					
					// scale bends
					ObjectList wp = new ObjectList();
					IEdgeCursor ec = g.CreateEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						wp.Clear();
						IPointCursor pc = g.GetPath(edge).Points();
						while (pc.Ok)
						{
							Point2D p = pc.Point;
							wp.Add(new Point2D(p.XValue * sx, p.YValue * sy));
							pc.Next();
						}
						g.SetPath(edge, new PointPath(wp));
						ec.Next();
					}
					
					// move the graph to the rectangle
					Rectangle bounds = g.GetBoundingBox();
					double dx = rect.x - bounds.x;
					double dy = rect.y - bounds.y;
					// After scaling, the box's top-left corner is moved to rect's top-left corner.
					Translate(g, dx, dy);
					return scale;
				}
			}
			
			scale[0] = 1.0;
			scale[1] = 1.0;
			return scale;
		}
		
		/// Scales the graph down so that it fits into the given bounds and moves it
		/// into these bounds if it does not lie inside them.
		public static void  FitToRect(LayoutGraph graph, double x, double y, double width, double height)
		{
			RectangleBase.Double requestedBounds = new RectangleBase.Double(x, y, width, height);
			
			// if there are no nodes, there is nothing to scale.
			if (graph.N == 0)
			{
				return ;
			}
			
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				// If any single node is larger than the target area, the graph is neither scaled
				// nor moved.
				if (graph.GetWidth(node) > width)
				{
					// don't scale it. It's too wide...
					return ;
				}
				if (graph.GetHeight(node) > height)
				{
					// don't scale it. It's too high...
					return ;
				}
				
				minX = System.Math.Min(minX, graph.GetCenterX(node));
				minY = System.Math.Min(minY, graph.GetCenterY(node));
				maxX = System.Math.Max(maxX, graph.GetCenterX(node));
				maxY = System.Math.Max(maxY, graph.GetCenterY(node));
				nodes.Next();
			}
			
			double midX = minX + ((maxX - minX) / 2);
			double midY = minY + ((maxY - minY) / 2);
			
			// Width and height become half-extents, measured from the centers' midpoint.
			width /= 2;
			height /= 2;
			
			double scaleX = 1.0;
			double scaleY = 1.0;
			
			nodes = graph.CreateNodeCursor();
			while (nodes.Ok)
			{
				Node node = nodes.Node;
				// A node at the midpoint gives w or h of 0 and thus an infinite ratio, which Min
				// ignores.
				double w = System.Math.Abs(midX - graph.GetCenterX(node));
				double h = System.Math.Abs(midY - graph.GetCenterY(node));
				double availableWidth = width - graph.GetWidth(node) / 2;
				double availableHeight = height - graph.GetHeight(node) / 2;
				// Factors start at 1, so this method only shrinks, never enlarges. Example:
				// half-width 100, node width 20, distance 180 gives (100 - 10) / 180 = 0.5.
				scaleX = System.Math.Min(scaleX, availableWidth / w);
				scaleY = System.Math.Min(scaleY, availableHeight / h);
				nodes.Next();
			}
			
			if (scaleX < 1 || scaleY < 1)
			{
				GraphTransformer fl = new GraphTransformer();
				fl.Operation = TransformKind.Scale;
				fl.SetScaleFactor(scaleX, scaleY);
				fl.ScaleNodeSize = false;
				// LayoutCore is called directly, so the leading grouping stage and any core layout
				// are skipped.
				fl.LayoutCore(graph);
			}
			
			// the new graph bounds do not have to fit the requested ones.
			// check it here to see if the graph should be moved...
			
			RectangleBase b = LayoutHelper.GetBoundingBox(graph, graph.CreateNodeCursor(), graph.CreateEdgeCursor());
			
			if (requestedBounds.Contains(b) == false)
			{
				// Only when the box does not lie fully inside the requested area is the graph
				// centered on it; a box larger than the area stays larger.
				LayoutHelper.MoveSubgraph(graph, graph.CreateNodeCursor(), requestedBounds.CenterX - b.CenterX, requestedBounds.CenterY - b.CenterY);
			}
		}
		
		/// Moves all nodes and bends of the graph by the given offsets.
		public static void  Translate(LayoutGraph g, double dx, double dy)
		{
			INodeCursor nc = g.CreateNodeCursor();
			// update node positions
			while (nc.Ok)
			{
				Node n = nc.Node;
				g.SetCenter(n, g.GetCenterX(n) + dx, g.GetCenterY(n) + dy);
				nc.Next();
			}
			
			ObjectList wp = new ObjectList();
			IEdgeCursor ec = g.CreateEdgeCursor();
			// update bends
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				wp.Clear();
				IPointCursor pc = g.GetPath(edge).Points();
				while (pc.Ok)
				{
					Point2D p = pc.Point;
					wp.Add(new Point2D(p.XValue + dx, p.YValue + dy));
					pc.Next();
				}
				g.SetPath(edge, new PointPath(wp));
				ec.Next();
			}
		}
		
		private static Point2D flipVertically(Point2D point, Rectangle bound)
		{
			return new Point2D(point.XValue, 2 * bound.y + bound.height - point.YValue);
		}
		
		private static Point2D flipHorizontally(Point2D point, Rectangle bound)
		{
			return new Point2D(2 * bound.x + bound.width - point.XValue, point.YValue);
		}
		
		private static DoublyLinkedList calculateConvexHull(LayoutGraph g)
		{
			DoublyLinkedList pp = new DoublyLinkedList();
			INodeCursor nc = g.CreateNodeCursor();
			
			// Add the node centers
			while (nc.Ok)
			{
				INodeLayout nl = g.GetLayout(nc.Node);
				// Node centers, not node corners, enter the hull, so node sizes do not affect the
				// best-fit angle.
				pp.Add(new Point2D(nl.X + nl.Width / 2, nl.Y + nl.Height / 2));
				nc.Next();
			}
			
			// Add the edge points
			IEdgeCursor ec = g.CreateEdgeCursor();
			while (ec.Ok)
			{
				IEdgeLayout el = g.GetLayout(ec.Edge);
				int i = 0;
				while (i < el.GetPointCount())
				{
					pp.Add(el.GetPoint(i));
					i++;
				}
				ec.Next();
			}
			
			// Calculate the convex hull of the point set
			return AngleConverter.ConvexHull(pp);
		}
		
		/// 
		/// Calculates the width and height of the bounding box of the
		/// given point set after the given rotation.
		/// 
		private static Dimension2D calcBoundingSizes(DoublyLinkedList convexHull, double angle)
		{
			// Rotation is about the origin; only the box's width and height are used, so where it
			// lies does not matter.
			angle = AngleConverter.ToRadians(angle);
			
			// Init bounding variables
			double yMin = double.MaxValue;
			double yMax = double.MinValue;
			double xMin = double.MaxValue;
			double xMax = double.MinValue;
			
			// Get rotation components
			double cosAngle = System.Math.Cos(angle);
			double sinAngle = System.Math.Sin(angle);
			
			// Rotate each point and update the bounding values
			ICursor cursor = convexHull.Cursor();
			while (cursor.Ok)
			{
				Point2D p = (Point2D) cursor.Current;
				double xR = p.X * cosAngle - p.Y * sinAngle;
				double yR = p.X * sinAngle + p.Y * cosAngle;
				if (xR < xMin)
					xMin = xR;
				if (xR > xMax)
					xMax = xR;
				if (yR < yMin)
					yMin = yR;
				if (yR > yMax)
					yMax = yR;
				cursor.Next();
			}
			
			// Return the size of the bounding box
			return new Dimension2D(xMax - xMin, yMax - yMin);
		}
				
		///the type which is currently used
		private int type = (int) TransformKind.Scale;
		
		///the angle for the type Rotate
		private double rotationAngle;
		
		///indicates whether the nodes are scaled while scaling
		private bool scaleNodeSize;
		
		///the factor used for scaling horizontally
		private double scaleX = 1;
		
		///the factor used for scaling vertically
		private double scaleY = 1;
		
		///x-offset when translating
		private double translateX;
		
		///y-offset when translating
		private double translateY;
		
		///the width of the fit area
		private double fittingWidth = 1.41;
		
		///the height of the fit area
		private double fittingHeight = 1;
		
		///indicates if new rotation angle will be calculated or not.
		private bool fitBestRotationAngle;
		
		///the core layout algorithm
		private ILayoutStage coreLayouter;
		
		private sealed class GroupingLayouterStage : CoreDelegatingLayouter
		{
			public override bool CanLayout(LayoutGraph graph)
			{
				return base.CanApplyCoreLayout(graph);
			}
			
			public override void PerformLayout(LayoutGraph graph)
			{
				base.ApplyCoreLayout(graph);
				// Empty groups are removed only when grouping is present, after the core layout
				// has run.
				if (!GroupHierarchy.IsFlat(graph))
				{
					new EmptyGroupRemover().PerformLayout(graph);
				}
			}
		}
	}
}
