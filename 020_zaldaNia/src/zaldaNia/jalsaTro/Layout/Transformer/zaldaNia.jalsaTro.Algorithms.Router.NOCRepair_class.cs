namespace zaldaNia.jalsaTro.Layout.Transformer
{
	public class GraphTransformLayouter: LayouterBase,IGraphLayouter
	{
		private double rotationAngle;
		private bool scaleNodeSize;
		private double translateX;
		private double translateY;
		private bool bestFitRotationEnabled;
		private ILayouter coreLayouter;
		private TransformKind operation = TransformKind.Scale;
		private double scaleFactorX = 1d;
		private double scaleFactorY = 1d;
		private double preferredWidth = 1.41;
		private double preferredHeight = 1d;

		/// <summary>
		/// The component, self-loop, parallel-edge and orientation stages are turned off, so only
		/// the chosen transform acts on the whole drawing.
		/// </summary>
		public GraphTransformLayouter()
		{
			ComponentLayouterEnabled = false;
			SelfLoopLayouterEnabled = false;
			ParallelEdgeLayouterEnabled = false;
			OrientationLayouterEnabled=false;
		}
		/// <summary>
		/// The core layout algorithm which is to be automatically invoked before
		/// transforming.
		/// </summary>
		public virtual ILayouter CoreLayouter
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				coreLayouter=value;
			}
		}
		/// <summary>
		/// This specifies how this algorithm transforms its input graph:
		/// it mirrors it at the x- or the y-axis, rotates, scales or translates it.
		/// Setting any operation other than <b>Rotate</b> turns best fit rotation off.
		/// It defaults to <b>Scale</b>
		/// </summary>
		public virtual TransformKind Operation
		{
			get
			{
				return operation;
			}
			set
			{
				// Best fit rotation only has a meaning for Rotate, so any other operation clears
				// it. Setting Rotate afterwards does not turn it back on.
				operation=value;
				if(value != TransformKind.Rotate)
				{
					bestFitRotationEnabled=false;
				}
			}
		}
		/// <summary>
		/// Retrieves the current angle, this algorithm rotates it's input by.
		/// The initial value is 0.
		/// </summary>
		public virtual double RotationAngle
		{
			set
			{
				rotationAngle=value;
			}
			get
			{
				return rotationAngle;
			}
		}

		/// <summary>
		/// Returns whether best rotation is turned on or off.
		/// </summary>
		public virtual bool BestFitRotationEnabled
		{
			get
			{
				return bestFitRotationEnabled;
			}
			set
			{
				bestFitRotationEnabled=value;
			}
		}
	
		/// <summary>
		/// Sets the width and height whose aspect ratio the best fit rotation
		/// tries to match.
		/// </summary>
		/// <param name="width">the preferred width</param>
		/// <param name="height">the preferred height</param>
		public virtual void SetNodeSize(double width, double height)
		{
			preferredWidth=width;
			preferredHeight=height;
		}

		/// <summary>
		/// Returns whether node sizes should be scaled as well if scaling
		/// is done.
		/// </summary>
		/// <seealso cref="ScaleFactor"/>
		public virtual bool ScaleNodeSize
		{
			get
			{
				return scaleNodeSize;
			}
			set
			{
				scaleNodeSize=value;
			}
		}

   		/// <summary>
		/// Sets the current scaling factor.
		/// A factor of "2" makes the graph twice as large.
		/// </summary>
		public virtual double ScaleFactor
		{
			set
			{
				scaleFactorX=scaleFactorY=value;
			}
		}
		/// <summary>
		/// Sets separate scaling factors for x- and y axis.
		/// </summary>
		public virtual void SetScaleFactors(double xFactor, double yFactor)
		{
			scaleFactorX=xFactor;
			scaleFactorY=yFactor;
		}

		/// <summary>
		/// Returns the current y-scaling factor.
		/// </summary>
		public virtual double ScaleFactorY
		{
			get
			{
				return scaleFactorY;
			}
		}

		/// <summary>
		/// Returns the current x-scaling factor.
		/// </summary>
		public virtual double ScaleFactorX
		{
			get
			{
				return scaleFactorX;
			}
		}
		
		/// <summary>
		/// moves the graph to the right for <c>dx</c> units.
		/// </summary>
		public virtual double TranslateX
		{
			get
			{
				return translateX;
			}
			set
			{
				translateX = value;
			}
		}
		
		/// <summary>
		/// moves the graph down for <c>dy</c> units.
		/// </summary>
		public virtual double TranslateY
		{
			get
			{
				return translateY;
			}
			set
			{
				translateY = value;
			}
		}

		/// <summary>
		/// Returns always <c>true</c>.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			return true;
		}
		
		/// <summary>
		/// Performs the actual layout algorithm.
		/// </summary>
		public override void DoLayout(LayoutGraph graph)
		{
			// The core layout runs first, so the bounding box below and every transform work on
			// its result rather than on the incoming coordinates.
			if(CoreLayouter!=null)
			{
				CoreLayouter.ApplyLayout(graph);
			}
			zaldaNia.jalsaTro.Util.Geom.Rectangle bounds=graph.GetBoundingBox();
			// An empty graph, or one whose bounding box has zero width or height, is left exactly
			// as the core layout produced it. That includes skipping the group bounds update
			// below.
			if(bounds.width>0&&bounds.height>0)
			{
				switch(operation)
				{
					case TransformKind.MirrorXAxis:
					{
						// All mirror points are reflected in the box measured before any node
						// moved, so every node and bend uses the same axis.
						zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
						while(nodeCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center = graph.GetCenter(node);
							graph.SetCenter(node, FlipVertically(center, bounds));
							nodeCursor.Next();
						}
						zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
						while(edgeCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
							// Port offsets are relative to the node center. Moving the center does
							// not mirror them, so their y component is negated here. Without this,
							// edge ends would attach on the wrong side of the node.
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point3 = graph.GetSourcePointRelative(edge);
							graph.SetSourcePointRelative(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point3.X, - point3.Y));
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point4 = graph.GetTargetPointRelative(edge);
							graph.SetTargetPointRelative(edge,new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point4.X,-point4.Y));
							ObjectList pointList = new ObjectList();
							zaldaNia.jalsaTro.Algorithms.Geometry.IPointCursor pointCursor = graph.GetPath(edge).Points();
							while(pointCursor.IsValid)
							{
								pointList.Add(FlipVertically(pointCursor.Point, bounds));
								
								pointCursor.Next();
							}
							graph.SetPoints(edge,new zaldaNia.jalsaTro.Algorithms.Geometry.Polyline(pointList));
							edgeCursor.Next();
						}
						break;
					}
					case TransformKind.MirrorYAxis:
					{
						zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
						while(nodeCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center = graph.GetCenter(node);
							graph.SetCenter(node, FlipHorizontally(center, bounds));
							nodeCursor.Next();
						}
						zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
						while(edgeCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
							// Same as the x-axis mirror, but the x component of the relative port
							// offsets is negated.
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point3 = graph.GetSourcePointRelative(edge);
							graph.SetSourcePointRelative(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(- point3.X, point3.Y));
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point4 = graph.GetTargetPointRelative(edge);
							graph.SetTargetPointRelative(edge,new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(-point4.X,point4.Y));
							ObjectList pointList = new ObjectList();
							zaldaNia.jalsaTro.Algorithms.Geometry.IPointCursor pointCursor = graph.GetPath(edge).Points();
							while(pointCursor.IsValid)
							{
								pointList.Add(FlipHorizontally(pointCursor.Point, bounds));
								
								pointCursor.Next();
							}
							graph.SetPoints(edge,new zaldaNia.jalsaTro.Algorithms.Geometry.Polyline(pointList));
							edgeCursor.Next();
						}
						break;
					}
					case TransformKind.Rotate:
						// With best fit on, the rotation angle property is ignored and the angle
						// is searched for instead.
						if(bestFitRotationEnabled)
						{
							RotateToBestFit(graph, preferredWidth, preferredHeight);
						}
						else
						{
							RotateGraph(graph, rotationAngle, bounds);
						}
						break;
					case TransformKind.Scale:
					{
						// Translating to the box center, scaling and translating back scales about
						// that center. For example, with center (100,50) and factors 2 and 2, the
						// point (110,50) moves to (120,50) while the center stays put.
						AffineTransform matrix=new AffineTransform();
						double x=bounds.x+bounds.width/2;
						double y=bounds.y+bounds.height/2;            
						zaldaNia.jalsaTro.Util.Geom.MutablePoint2D point = new zaldaNia.jalsaTro.Util.Geom.MutablePoint2D.Double();
						matrix.Translate(x,y);
						matrix.Scale(scaleFactorX,scaleFactorY);
						matrix.Translate(-x,-y);            
						zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
						while(nodeCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
							point.SetLocation(graph.GetCenterX(node),graph.GetCenterY(node));
							matrix.Transform(point,point);
							// When node sizes are scaled, the relative port offsets are scaled by
							// the same factors, so edge ends keep their place on the node outline.
							// A self-loop has this node as both source and target, so both of its
							// ends are scaled.
							if(scaleNodeSize)
							{
								graph.SetSize(node, graph.GetWidth(node)*scaleFactorX, graph.GetHeight(node)*scaleFactorY);
								zaldaNia.jalsaTro.Algorithms.IEdgeCursor adjacencies=node.GetEdgeCursor();
								while(adjacencies.IsValid)
								{
									zaldaNia.jalsaTro.Algorithms.Edge edge = adjacencies.Edge;
									if(edge.Source==node)
									{
										zaldaNia.jalsaTro.Algorithms.Geometry.Point2D sourcePoint = graph.GetSourcePointRelative(edge);
										graph.SetSourcePointRelative(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(sourcePoint.x * scaleFactorX, sourcePoint.y * scaleFactorY));
									}
							
									if (edge.Target==node)
									{
										zaldaNia.jalsaTro.Algorithms.Geometry.Point2D targetPoint = graph.GetTargetPointRelative(edge);
										graph.SetTargetPointRelative(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(targetPoint.x * scaleFactorX, targetPoint.y * scaleFactorY));
									}
									adjacencies.Next();
								}
							}
							graph.SetCenter(node,point.X,point.Y);
							nodeCursor.Next();
						}
						// Bends go through the same matrix as the node centers, so edges keep
						// their shape relative to the nodes.
						zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
						while(edgeCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
							ObjectList pointList = new ObjectList();
							zaldaNia.jalsaTro.Algorithms.Geometry.IPointCursor pointCursor = graph.GetPath(edge).Points();
							while(pointCursor.IsValid)
							{
								zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p = pointCursor.Point;
								point.SetLocation(p.X, p.Y);
								matrix.Transform(point, point);
								pointList.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.X, point.Y));
								pointCursor.Next();
							}
							graph.SetPoints(edge,new zaldaNia.jalsaTro.Algorithms.Geometry.Polyline(pointList));
							edgeCursor.Next();
						}
						break;
					}
					case TransformKind.Translate:
						// The cursor covers every node, so the whole drawing is shifted by
						// TranslateX and TranslateY.
						EdgePathHelper.MoveSubgraph(graph, graph.GetNodeCursor(), TranslateX, TranslateY);
						break;
				}
				// Group nodes were moved like ordinary nodes. Their bounds are recomputed so that
				// they enclose their children again after the transform.
				if(!zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.IsFlat(graph))
				{
					new zaldaNia.jalsaTro.Layout.Grouping.GroupBoundsLayouter().ApplyLayout(graph);
				}
			}
		}

		private static void RotateGraph(LayoutGraph graph,double angle,zaldaNia.jalsaTro.Util.Geom.Rectangle bounds)
		{
			// Rotation is about the center of the given box, so the drawing turns in place instead
			// of swinging around the origin. The angle is in degrees and is converted to radians.
			AffineTransform matrix=new AffineTransform();
			double x=bounds.x+bounds.width/2;
			double y=bounds.y+bounds.height/2;            
			zaldaNia.jalsaTro.Util.Geom.MutablePoint2D point = new zaldaNia.jalsaTro.Util.Geom.MutablePoint2D.Double();
			matrix.Translate(x, y);
			matrix.Rotate(zaldaNia.jalsaTro.Algorithms.Geometry.GeometryUtil.ToRadians(angle));
			matrix.Translate(-x, -y);            
            zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
				point.SetLocation(graph.GetCenterX(node),graph.GetCenterY(node));
				matrix.Transform(point, point);
				graph.SetCenter(node, point.X, point.Y);
				
				nodeCursor.Next();
			}
            zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while(edgeCursor.IsValid)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				ObjectList pointList = new ObjectList();
				zaldaNia.jalsaTro.Algorithms.Geometry.IPointCursor pointCursor = graph.GetPath(edge).Points();
				while(pointCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p = pointCursor.Point;
					point.SetLocation(p.X, p.Y);
					matrix.Transform(point, point);
					pointList.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.X, point.Y));
					pointCursor.Next();
				}
				graph.SetPoints(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Polyline(pointList));
				edgeCursor.Next();
			}	
		}
		/// <summary>
		/// Rotates the graph around the center of its bounding box by the angle
		/// that makes its bounding box best match the ratio of <code>width</code> and
		/// <code>height</code>.
		/// </summary>
		/// <param name="graph">the graph to operate on.</param>
		/// <param name="width">the preferred width</param>
		/// <param name="height">the preferred height</param>
		/// <returns>The angle the graph was rotated by.</returns>
		public static double RotateToBestFit(LayoutGraph graph, double width, double height)
		{
			double rotation = FindBestFitAngle(graph, width, height);
			// The box is measured again here, because the graph given to this method may have
			// changed since any earlier box was taken.
			RotateGraph(graph, rotation, graph.GetBoundingBox());
			return rotation;
		}
		/// <summary>
		/// Best rotation so that the graph's boundingbox has the same aspect
		/// ratio as <code>width</code> and <code>height</code>.
		/// </summary>
		/// <param name="graph">Input graph.</param>
		/// <param name="width">The total width upper bound.</param>
		/// <param name="height">The total height upper bound.</param>
		/// <returns>Best rotation angle.</returns>
		public static double FindBestFitAngle(LayoutGraph graph, double width, double height)
		{
			// With no nodes or a single node, no rotation changes the shape, so 0 is returned.
			if(graph.NodeCount > 1)
			{
				// The hull of node centers and bend points stands in for the drawing. Only its
				// rotated extent matters for choosing the angle.
				zaldaNia.jalsaTro.Algorithms.PointPath hull = GetConvexHull(graph);
				
				double minDiffWidth = double.MaxValue;
				double minW = 0;

				// Only multiples of 10 degrees from 0 to 350 are tried, 36 candidates in all. On a
				// tie the smaller angle wins, because only a strictly smaller difference replaces
				// the best one.
				for(double rotate=0; rotate < 360; rotate+=10)
				{
					zaldaNia.jalsaTro.Algorithms.Geometry.Size2D vector = GetRotatedSize(hull, rotate);

					// Comparing the cross products vector.Width*height and width*vector.Height
					// avoids dividing by a zero height. For example, a 141 by 100 extent against
					// the default 1.41 by 1 gives 141 - 141 = 0, a perfect match.
					double diff = System.Math.Abs(vector.Width * height - width * vector.Height);
					if (diff < minDiffWidth)
					{
						minDiffWidth = diff;
						minW = rotate;
					}
				}
				return minW;
			}
			return 0;
		}
		
		/// <summary>
		/// Scales a graph so that all nodes are inside a given rectangle.
		/// </summary>
		/// <param name="g">the given graph.</param>
		/// <param name="rect">the rectangle to scale the graph into.</param>
		/// <returns>The scale factors used for x and y.</returns>
		public static double[] ComputeFitScale(LayoutGraph g, zaldaNia.jalsaTro.Util.Geom.Rectangle rect)
		{
			double[] res = new double[2];
			
			// For an empty graph the result is {0, 0} and nothing is changed.
			if(g.NodeCount != 0)
			{
				zaldaNia.jalsaTro.Algorithms.Node minNodeX = null, minNodeY = null, maxNodeX = null, maxNodeY = null;
				double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;

				zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = g.GetNodeCursor();
				while(nodeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
					INodeLayout layout=g.GetLayout(node);
					if(layout.X<minX)
					{
						minX=layout.X;
						minNodeX=node;
					}
					if(layout.Y<minY)
					{
						minY = layout.Y;
						minNodeY = node;
					}


					if(layout.X+layout.Width>maxX)
					{
						maxX=layout.X+layout.Width;
						maxNodeX=node;
					}
					if(layout.Y+layout.Height>maxY)
					{
						maxY = layout.Y + layout.Height;
						maxNodeY = node;
					}

					nodeCursor.Next();
				}
				// This box spans the centers of the extreme nodes, not their outer edges. Half of
				// the extreme nodes' sizes is then taken off the target rectangle, so the node
				// outlines still fit.
				zaldaNia.jalsaTro.Util.Geom.Rectangle graphBox = new zaldaNia.jalsaTro.Util.Geom.Rectangle(DoubleUtil.Round(g.GetCenterX(minNodeX)), DoubleUtil.Round(g.GetCenterY(minNodeY)), DoubleUtil.Round(g.GetCenterX(maxNodeX)-g.GetCenterX(minNodeX)), DoubleUtil.Round(g.GetCenterY(maxNodeY)-g.GetCenterY(minNodeY)));
				double sizeXmin = g.GetWidth(minNodeX)/2d, sizeXmax = g.GetWidth(maxNodeX)/2d;
				double sizeYmin = g.GetHeight(minNodeY)/2d;
				double sizeYmax=g.GetHeight(maxNodeY)/2d;
				zaldaNia.jalsaTro.Util.Geom.Rectangle newRect = new zaldaNia.jalsaTro.Util.Geom.Rectangle(DoubleUtil.Round(rect.x+sizeXmin),DoubleUtil.Round(rect.y+sizeXmax), DoubleUtil.Round(rect.width-sizeXmin-sizeXmax), DoubleUtil.Round(rect.height-sizeYmin-sizeYmax));
                
				// If the centers span 1 unit or less on either axis, no scaling is done and {1, 1}
				// is returned without moving the graph.
				if(graphBox.width>1 && graphBox.height>1)
				{
					double ta = (double)newRect.width / (double)graphBox.width;
					double tb = (double)newRect.height / (double)graphBox.height;

					res[0] = ta;
					res[1] = tb;
					
					nodeCursor = g.GetNodeCursor();
					while(nodeCursor.IsValid)
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;

                        // Coordinates are multiplied directly, so this scales about the origin.
                        // The translation at the end moves the result back into the rectangle.
                        g.SetCenter(node, g.GetCenterX(node) * ta, g.GetCenterY(node) * tb);

						nodeCursor.Next();
					}

					zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = g.GetEdgeCursor();
					while(edgeCursor.IsValid)
					{
						zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
						ObjectList pointList = new ObjectList();
						zaldaNia.jalsaTro.Algorithms.Geometry.IPointCursor pointCursor = g.GetPath(edge).Points();
						while(pointCursor.IsValid)
						{
							zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = pointCursor.Point;
							pointList.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.x*ta, point.y*tb));
							pointCursor.Next();
						}
						g.SetPoints(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Polyline(pointList));
						edgeCursor.Next();
					}
				}
				else
				{
					res[0] = 1;
					res[1] = 1;
					return res;
				}
				// After scaling, the graph is shifted so that the top-left corner of its bounding
				// box lands on the top-left corner of the rectangle.
				zaldaNia.jalsaTro.Util.Geom.Rectangle bounds=g.GetBoundingBox();
				double dx=rect.x-bounds.x;
				double dy=rect.y-bounds.y;
				Translate(g, dx, dy);
			}
			return res;
		}
		
		/// <summary>
		/// Scales the graph down so that all nodes fit into the specified rectangle
		/// and moves it into the rectangle if necessary.
		/// Nothing happens if a single node is larger than the rectangle.
		/// </summary>
		/// <param name="graph">the graph to scale.</param>
		/// <param name="x">the x coordinate of the target rectangle.</param>
		/// <param name="y">the y coordinate of the target rectangle.</param>
		/// <param name="w">the width of the target rectangle.</param>
		/// <param name="h">the height of the target rectangle.</param>
		public static void FitIntoRectangle(LayoutGraph graph, double x, double y, double w, double h)
		{
            zaldaNia.jalsaTro.Util.Geom.Rectangle2D newRect = new zaldaNia.jalsaTro.Util.Geom.Rectangle2D.Double(x, y, w, h);

			// scale nodes.
			double alpha = 0, beta = 0;
			if(graph.N != 0)
			{
				double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
				zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
				while(nodeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Node node =nodeCursor.Node;

					// too big?
					if(graph.GetWidth(node) > w || graph.GetHeight(node) > h)
						return;

					minX = System.Math.Min(minX, graph.GetCenterX(node));
					minY = System.Math.Min(minY, graph.GetCenterY(node));
					maxX = System.Math.Max(maxX, graph.GetCenterX(node));
					maxY = System.Math.Max(maxY, graph.GetCenterY(node));
					nodeCursor.Next();
				}
				// alpha and beta are the midpoint of the span of node centers. Halving w and h
				// turns them into half extents measured from that midpoint.
				alpha = minX+(maxX-minX)/2d;
				beta = minY+(maxY-minY)/2d;
				w /= 2d;
				h /= 2d;

				// Both factors start at 1 and can only get smaller, so this method never enlarges
				// the graph.
				double ta = 1, tb = 1;
				nodeCursor = graph.GetNodeCursor();
				while(nodeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Node node =nodeCursor.Node;
					
					double dax=System.Math.Abs(alpha-graph.GetCenterX(node));
					double dby=System.Math.Abs(beta-graph.GetCenterY(node));
					
					// Each node may move out from the midpoint by at most the half extent minus
					// half its own size. That limit, divided by the node's current distance from
					// the midpoint, caps the factor.
					double mWidth = w-graph.GetWidth(node)/2d;
					double mHeight = h-graph.GetHeight(node)/2d;
					ta = System.Math.Min(ta, mWidth/dax);
					tb = System.Math.Min(tb, mHeight/dby);
					nodeCursor.Next();
				}

				// must we shrink the graph?
				if(ta < 1 || tb < 1)
				{
					// The scale runs through a fresh layouter about the bounding box center,
					// keeping node sizes fixed so that the size check above still holds.
					GraphTransformLayouter layout = new GraphTransformLayouter();
					layout.Operation = TransformKind.Scale;
					layout.SetScaleFactors(ta, tb);
					layout.ScaleNodeSize = false;
					layout.DoLayout(graph);
				}
			}
			else
			{
				return;
			}

			// move graph if necessary.
			zaldaNia.jalsaTro.Util.Geom.Rectangle2D graphBox = EdgePathHelper.GetBoundingBox(graph, graph.GetNodeCursor(), graph.GetEdgeCursor());
			// The graph is moved only when its box, bends included, does not already fit. It is
			// then centered on the rectangle.
			if(!newRect.Contains(graphBox))
			{
				EdgePathHelper.MoveSubgraph(graph, graph.GetNodeCursor(), newRect.CenterX-graphBox.CenterX, newRect.CenterY-graphBox.CenterY);
			}
		}
		/// <summary>
		/// Moves a graph toward a certain vector.
		/// </summary>
		/// <param name="g">The graph to modify.</param>
		/// <param name="dx">The displacement in x-direction.</param>
		/// <param name="dy">The displacement in y-direction.</param>
		public static void Translate(LayoutGraph g, double dx, double dy)
		{
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = g.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;

				g.SetCenter(node, g.GetCenterX(node)+dx, g.GetCenterY(node)+dy);

				nodeCursor.Next();
			}

			zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = g.GetEdgeCursor();
			while(edgeCursor.IsValid)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				ObjectList pointList = new ObjectList();
				zaldaNia.jalsaTro.Algorithms.Geometry.IPointCursor pointCursor = g.GetPath(edge).Points();
				while(pointCursor.IsValid)
				{
					zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = pointCursor.Point;
					pointList.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.x+dx, point.y+dy));
					pointCursor.Next();
				}
				g.SetPoints(edge, new zaldaNia.jalsaTro.Algorithms.Geometry.Polyline(pointList));
				edgeCursor.Next();
			}
		}

		/// <summary>
		/// Mirrors a point at the horizontal center line of a rectangle.  
		/// </summary>
		/// <param name="point"> the point to mirror.</param>
		/// <param name="rect"> the rectangle whose center line is used.</param>
		/// <returns>Returns the mirrored point.</returns>
		private static zaldaNia.jalsaTro.Algorithms.Geometry.Point2D FlipVertically(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point,zaldaNia.jalsaTro.Util.Geom.Rectangle rect)
		{
			// Reflects y about the horizontal center line at rect.y + rect.height/2. For example,
			// with y = 10, height = 20 and point.y = 12, the result is 28.
			return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(point.x,2*rect.y+rect.height-point.y);
		}
		/// <summary>
		/// Mirrors a point at the vertical center line of a rectangle.  
		/// </summary>
		/// <param name="point"> the point to mirror.</param>
		/// <param name="rect"> the rectangle whose center line is used.</param>
		/// <returns>Returns the mirrored point.</returns>
		
		private static zaldaNia.jalsaTro.Algorithms.Geometry.Point2D FlipHorizontally(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point, zaldaNia.jalsaTro.Util.Geom.Rectangle rect)
		{
			// Reflects x about the vertical center line at rect.x + rect.width/2.
			return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(2 * rect.x+rect.width-point.x, point.y);
		}

		private static zaldaNia.jalsaTro.Algorithms.PointPath GetConvexHull(LayoutGraph graph)
		{
			zaldaNia.jalsaTro.Algorithms.PointPath list = new zaldaNia.jalsaTro.Algorithms.PointPath();
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				INodeLayout rect = graph.GetLayout(nodeCursor.Node);
				list.Add(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
				nodeCursor.Next();
			}
			zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while(edgeCursor.IsValid)
			{
				
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				IEdgeLayout pl = graph.GetLayout(edge);
				for(int i=0;i<pl.PointCount();i++)
				{
					list.Add(pl.GetPoint(i));
				}
				edgeCursor.Next();
			}
			return zaldaNia.jalsaTro.Algorithms.Geometry.GeometryUtil.ConvexHull(list);
		}

		private static zaldaNia.jalsaTro.Algorithms.Geometry.Size2D GetRotatedSize(zaldaNia.jalsaTro.Algorithms.PointPath points,double angle)
		{
			angle = zaldaNia.jalsaTro.Algorithms.Geometry.GeometryUtil.ToRadians(angle);

			double min_x = double.MaxValue, max_x = double.MinValue, min_y = double.MaxValue, max_y = double.MinValue;

			double cosRotate = System.Math.Cos(angle);
			double sinRotate = System.Math.Sin(angle);
			zaldaNia.jalsaTro.Algorithms.ICursor nodeEnum = points.Cursor();
			while(nodeEnum.IsValid)
			{
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D coord = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D)nodeEnum.Current;

				// This rotates about the origin. The width and height of the rotated extent do not
				// depend on the center of rotation, so no shift is needed.
				double newX = coord.X * cosRotate - coord.Y * sinRotate;
				double newY = coord.X * sinRotate + coord.Y * cosRotate;
				if(newX < min_x)
					min_x = newX;
				if(newX > max_x)
					max_x = newX;

				if(newY < min_y)
					min_y = newY;
				if(newY > max_y)
					max_y = newY;

				nodeEnum.Next();
			}
			return new zaldaNia.jalsaTro.Algorithms.Geometry.Size2D(max_x-min_x,max_y-min_y);
		}

	}
}
