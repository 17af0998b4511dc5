/*
 * Routes the self-loops of a layout graph, optionally around a wrapped core layouter. When a core
 * layouter is set, PerformLayout hides every self-loop, runs the core layout, restores the loops
 * and then routes them. Loops marked as kept, or all loops when KeepAllSelfloopLayouts is on, are
 * only shifted by the distance their node moved, using node centers recorded before the core
 * layout. Every other loop on a node is drawn as a nested rectangular or rounded loop around one
 * corner of that node. With smart placement that corner is the one least used by the node's other
 * edge ends.
 */
namespace zaldaNia.jalsaTro.Layout {
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Util.Geom;

	public  class SelfLoopLayouter : CoreDelegatingLayouter {

		/// <summary>
		/// Key used to look up a boolean property that marks self-loops whose existing layout
		/// is kept instead of being rerouted by the SelfLoopLayouter.
		/// </summary>
		public static readonly object KeepSelfLoopLayoutDpKey = "y.layout.SelfLoopLayouter.KEEP_SELF_LOOP_LAYOUT_DPKEY";
		/// <summary>
		/// Caps the spacing of loop ends along a node side, and sets the spacing of arc points in
		/// the radius-based CreateArc overload.
		/// </summary>
		private const double DefaultDistance = 5.0;
		/// <summary>
		/// Lower bound for how far a rounded loop's first and last segments stick out from the
		/// node, before the corner radius is added.
		/// </summary>
		private const double MinimalSegmentLength = 15.0;
		/// <summary>
		/// Stack of the edges hidden by HideSelfLoops; it must be emptied by UnhideSelfLoops before
		/// the next hide, or stale edges would be unhidden later.
		/// </summary>
		private EdgeList hiddenSelfLoops;
		/// <summary>
		/// Holds the CornerStyle value as an sbyte; RouteSelfLoops draws rounded loops only when it
		/// equals CornerStyle.Rounded, and orthogonal loops for every other value.
		/// </summary>
		private sbyte cornerStyle;

		private bool smartPlacement = true;

		/// <summary>
		/// Used both as the upper limit of the step between loop ends on a node side and, for
		/// rounded loops, as the extra outward distance per nested loop.
		/// </summary>
		private double lineDistance = DefaultDistance;

		private int cornerApproximationPoints = 2;
		/// <summary>
		/// Node centers recorded before the core layout; non-null only inside PerformLayout, and
		/// only when a keep-layout provider exists or all layouts are kept.
		/// </summary>
		private DataMap originalCenters;
		/// <summary>
		/// The four corner ids must stay the distinct values 0 to 3: they index the usage array in
		/// FindLeastUsedCorner and pick the quarter circle in CreateArc.
		/// </summary>
		private int topRightCorner;
		private int topLeftCorner = 1;
		private int bottomLeftCorner = 2;
		private int bottomRightCorner = 3;
		/// <summary>
		/// When true, IsRoutingRequired is false for every edge, so no self-loop is rerouted and
		/// loops are only shifted with their nodes.
		/// </summary>
		private bool keepAllLayouts;

		/// <summary>
		/// Creates a new instance of <c>SelfLoopLayouter</c>
		/// </summary>
		public SelfLoopLayouter() {
			this.hiddenSelfLoops = new EdgeList();
		}

		/// <param name="coreLayouter">A wrapped CoreLayouter.</param>
		public SelfLoopLayouter(ILayoutStage coreLayouter) : this() {
			CoreLayouter = coreLayouter;
		}

		/// <summary>
		///  Determines the number of approximating points used for approximating the rounded corners.
		///  Increase this value for larger distances to get a smoother looking curve.
		///  Default number of corner approximation points is 2.
		/// </summary>
		public virtual int CornerApproximationPointsCount {
			get {
				return cornerApproximationPoints;
			}
			set {
				cornerApproximationPoints = value;
			}
		}

		/// <summary>
		/// Determines how far apart self-loops on the same node are drawn from each other.
		/// </summary>
		/// <param name="value">the new distance</param>
		public virtual double LineDistance {
			get {
				return lineDistance;
			}
			set {
				lineDistance = value;
			}
		}

		/// <summary>
		/// Returns whether or not the distribution of the edges around the
		/// node is done smartly, i.e. taking into account other adjacent edges.
		/// This property is set to <c>true</c> by default.
		/// </summary>
		public virtual bool SmartSelfloopPlacement {
			get {
				return smartPlacement;
			}
			set {
				smartPlacement = value;
			}
		}

		/// <summary>
		/// Determines the style of the corners of the routed self-loops.
		/// </summary>
		public virtual CornerStyle Style {
			get {
				return (CornerStyle) cornerStyle;
			}
			set {
				this.cornerStyle = ((sbyte) value);
			}
		}

		/// <summary>
		/// The centers must be recorded before the core layout moves nodes, because RouteSelfLoops
		/// shifts kept loops by the difference between old and new centers.
		/// </summary>
		public override void PerformLayout(LayoutGraph graph) {
			IDataAccessor keepLayoutData = graph.GetDataProvider(KeepSelfLoopLayoutDpKey);
			if (keepLayoutData != null || keepAllLayouts) {

				originalCenters = new HashMapping();
				INodeCursor nodeCursor = graph.CreateNodeCursor();
				while (nodeCursor.Ok) {
					originalCenters.Put(nodeCursor.Node, graph.GetCenter(nodeCursor.Node));
					nodeCursor.Next();
				}
			}
			// Without a core layouter the graph keeps its node positions, so kept loops are not
			// shifted and only the others are rerouted.
			if (CoreLayouter == null) {
				RouteSelfLoops(graph);
			} else {
				// The self-loops are hidden so the core layouter never sees them; they are
				// restored before routing, because RouteSelfLoops reads them from the graph.
				this.HideSelfLoops(graph);
				ApplyCoreLayout(graph);
				this.UnhideSelfLoops(graph);
				RouteSelfLoops(graph);
			}
			// Cleared so that later IsRoutingRequired calls outside a layout run ignore the
			// keep-layout provider.
			originalCenters = null;
		}

		/// <summary>
		/// Computes the axis-aligned bounding box of a non-empty list of points; the first point
		/// seeds the minima and maxima, so an empty list cannot be handled here.
		/// </summary>
		private RectangleD GetBounds(DoublyLinkedList points) {
			Point2D first = (Point2D)points.First;
			double minX = first.X;
			double maxX = first.X;
			double minY = first.Y;
			double maxY = first.Y;
			var cursor = points.Cursor();
			while (cursor.Ok) {
				Point2D point = (Point2D)cursor.Current;
				minX = System.Math.Min(minX, point.X);
				maxX = System.Math.Max(maxX, point.X);
				minY = System.Math.Min(minY, point.Y);
				maxY = System.Math.Max(maxY, point.Y);
				cursor.Next();
			}
			return new RectangleD(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Asks the core layouter about the graph with its self-loops hidden, matching what it sees
		/// in PerformLayout; the hide and unhide must stay paired so hiddenSelfLoops ends up empty.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph) {
			if (CoreLayouter == null) {
				return true;
			} else {
				this.HideSelfLoops(graph);
				bool result = CanApplyCoreLayout(graph);
				this.UnhideSelfLoops(graph);
				return result;
			}
		}

		/// <summary>
		/// Returns pointCount points on one quarter circle around center; the corner id picks the
		/// quarter, and clockwise picks the direction in which the points are listed.
		/// </summary>
		private DoublyLinkedList CreateArc(int corner, Point2D center, double radius, bool clockwise, int pointCount) {
			DoublyLinkedList points = new DoublyLinkedList();
			int start;
			double angleStep;
			// Point indices run over the full circle in steps of a quarter divided by
			// pointCount-1, so bottom-right covers angles 0 to pi/2, bottom-left pi/2 to pi,
			// top-left pi to 3pi/2 and top-right 3pi/2 to 2pi, with y growing downward.
			if (corner == this.topRightCorner) {
				start = 3 * (pointCount - 1);
			} else {
				if (corner == this.topLeftCorner) {
					start = 2 * (pointCount - 1);
				} else {
					if (corner == this.bottomLeftCorner) {
						start = pointCount - 1;
					} else {
						start = 0;
					}
				}
			}
			// For pointCount 2 the step is pi/2, so a top-right arc uses indices 3 and 4: the
			// points center+(0,-radius) and center+(radius,0).
			angleStep = System.Math.PI / (2 * (pointCount - 1));
			// Increasing the angle with y pointing down runs clockwise on screen; the other branch
			// lists the same points in reverse order.
			if (clockwise) {
				for (int index = start; index < start + pointCount; index++) {
					double x = System.Math.Cos(index * angleStep) * radius + center.X;
					double y = System.Math.Sin(index * angleStep) * radius + center.Y;
					points.Add(new Point2D(x, y));
				}
			} else {
				for (int index = start + pointCount - 1; index >= start; index--) {
					double x = System.Math.Cos(index * angleStep) * radius + center.X;
					double y = System.Math.Sin(index * angleStep) * radius + center.Y;
					points.Add(new Point2D(x, y));
				}
			}
			return points;
		}

		/// <summary>
		/// Picks enough points that neighbours on the quarter arc lie at most DefaultDistance
		/// apart, but never fewer than 3; for radius 20 the arc length 31.4 divided by 5 gives 7
		/// points.
		/// </summary>
		private DoublyLinkedList CreateArc(int corner, Point2D center, double radius, bool clockwise) {
			int pointCount = System.Math.Max(3, zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(System.Math.Ceiling(System.Math.PI * radius * 0.5 / DefaultDistance)));
			return this.CreateArc(corner, center, radius, clockwise, pointCount);
		}

		/// <summary>
		/// Builds the rounded corners of a rectangle: for each requested corner it centers a
		/// quarter arc radius inside that corner of bounds and appends the arcs in the order given.
		/// </summary>
		private DoublyLinkedList CreateCornerArcs(int[] corners, RectangleD bounds, double radius, bool clockwise) {
			DoublyLinkedList points = new DoublyLinkedList();
			for (int index = 0; index < corners.Length; index++) {
				if (corners[index] == this.topRightCorner) {
					Point2D center = new Point2D(bounds.X + bounds.Width - radius, bounds.Y + radius);
					DoublyLinkedList arc = this.CreateArc(this.topRightCorner, center, radius, clockwise);
					points.AppendAll(arc);
				} else {
					if (corners[index] == this.topLeftCorner) {
						Point2D center = new Point2D(bounds.X + radius, bounds.Y + radius);
						DoublyLinkedList arc = this.CreateArc(this.topLeftCorner, center, radius, clockwise);
						points.AppendAll(arc);
					} else {
						if (corners[index] == this.bottomLeftCorner) {
							Point2D center = new Point2D(bounds.X + radius, bounds.Y + bounds.Height - radius);
							DoublyLinkedList arc = this.CreateArc(this.bottomLeftCorner, center, radius, clockwise);
							points.AppendAll(arc);
						} else {
							if (corners[index] == this.bottomRightCorner) {
								Point2D center = new Point2D(bounds.X + bounds.Width - radius, bounds.Y + bounds.Height - radius);
								DoublyLinkedList arc = this.CreateArc(this.bottomRightCorner, center, radius, clockwise);
								points.AppendAll(arc);
							}
						}
					}
				}
			}
			return points;
		}

		/// <summary>
		/// Routes the self-loops of the given graph. Self-loops whose layout is kept are moved
		/// along with their node.
		/// </summary>
		protected virtual void RouteSelfLoops(LayoutGraph graph) {
			// Moves each kept self-loop by the offset its node was moved, so the loop keeps its
			// shape relative to the node.
			if (originalCenters != null || keepAllLayouts) {
				INodeCursor nodeCursor = graph.CreateNodeCursor();
				while (nodeCursor.Ok) {
					Point2D center = graph.GetCenter(nodeCursor.Node);
					Point2D oldCenter = (Point2D)originalCenters.Get(nodeCursor.Node);
					if (!center.Equals(oldCenter) && oldCenter != null) {
						double dx = center.XValue - oldCenter.XValue;
						double dy = center.YValue - oldCenter.YValue;
						IEdgeCursor edgeCursor = nodeCursor.Node.CreateInEdgeCursor();
						while (edgeCursor.Ok) {
							if (edgeCursor.Edge.SelfLoop && !this.IsRoutingRequired(graph, edgeCursor.Edge)) {
								DoublyLinkedList points = graph.GetEdgePathPoints(edgeCursor.Edge);
								if (points.Count > 0) {
									LinkedNode cell = points.FirstCell;
									while (cell != null) {
										Point2D point = (Point2D)cell.Info;
										point = new Point2D(point.XValue + dx, point.YValue + dy);
										cell.Info = point;
										// Walks from the first cell through Previous. This only
										// visits every point if the list links that way. The
										// shifted list is written back with SetEdgeBends.
										cell = cell.Previous();
									}
									graph.SetEdgeBends(edgeCursor.Edge, points);
								}
							}
							edgeCursor.Next();
						}
					}
					nodeCursor.Next();
				}
			}
			// Second pass: builds new routes for the self-loops that are not kept, node by node.
			INodeCursor cursor = graph.CreateNodeCursor();
			while (cursor.Ok) {
				Node node = cursor.Node;
				EdgeList selfLoops = new EdgeList();
				IEdgeCursor outEdges = node.CreateOutEdgeCursor();
				// Out-edges are used because a self-loop is both an in- and an out-edge of its
				// node, so each loop is collected once.
				while (outEdges.Ok) {
					Edge edge = outEdges.Edge;
					if (edge.SelfLoop && this.IsRoutingRequired(graph, edge)) {
						selfLoops.Add(edge);
					}
					outEdges.Next();
				}
				if (!selfLoops.Empty) {
					int count = selfLoops.Count;
					Edge[] edges = selfLoops.ToEdgeArray();
					INodeLayout layout = graph.GetNodeLayout(node);
					double left = layout.X;
					double top = layout.Y;
					double right = layout.X + layout.Width;
					double bottom = layout.Y + layout.Height;
					double halfWidth = layout.Width * 0.5;
					double halfHeight = layout.Height * 0.5;
					// Example for a 60x40 node with two loops and line distance 5: halfWidth 30
					// and halfHeight 20 give stepX min(10,5)=5, stepY min(6.67,5)=5 and step 5.
					double stepX = System.Math.Min(halfWidth / (count + 1), this.lineDistance);
					double stepY = System.Math.Min(halfHeight / (count + 1), this.lineDistance);
					double step = System.Math.Min(stepY, stepX);
					// Centers the block of loop ends on the half side next to the chosen corner;
					// in the example offsetX=(30-5)/2=12.5 and offsetY=(20-5)/2=7.5.
					double offsetX = (halfWidth - (count - 1) * step) / 2.0;
					double offsetY = (halfHeight - (count - 1) * step) / 2.0;
					// Rounded loops step along each side by that side's own step instead of the
					// common minimum.
					if (cornerStyle == ((sbyte) CornerStyle.Rounded)) {
						offsetX = (halfWidth - (count - 1) * stepX) / 2.0;
						offsetY = (halfHeight - (count - 1) * stepY) / 2.0;
					}
					double radius = 6.0;
					double extent = 12.0;
					// Makes the legs at least MinimalSegmentLength plus the radius; in the example
					// verticalDistance=6+max(15,10.5)=21 and horizontalDistance=6+max(15,5.5)=21.
					double verticalDistance = radius + System.Math.Max(MinimalSegmentLength, radius + extent - offsetY);
					double horizontalDistance = radius + System.Math.Max(MinimalSegmentLength, radius + extent - offsetX);
					// Called even when smart placement is off, in which case its result is ignored
					// and the top-left corner is used.
					int corner = this.FindLeastUsedCorner(graph, node);
					// Each loop leaves the top side, goes up, left and down, and enters the left
					// side; a higher index starts farther from the corner and reaches farther out,
					// so the loops nest without crossing.
					if (!this.smartPlacement || corner == this.topLeftCorner) {
						for (int index = 0; index < edges.Length; index++) {
							Edge edge = edges[index];
							if (cornerStyle == ((sbyte) CornerStyle.Rounded)) {
								Point2D[] corners = new Point2D[5];
								// corners[0] and corners[4] are the end points on the node border,
								// and corners[1] to corners[3] are the three outer bends;
								// corners[2] takes its x from corners[3] and its y from
								// corners[1].
								corners[0] = new Point2D(left + offsetX + index * stepX, top);
								corners[1] = new Point2D(corners[0].X, top - verticalDistance - index * this.lineDistance);
								corners[4] = new Point2D(left, top + offsetY + index * stepY);
								corners[3] = new Point2D(left - horizontalDistance - index * this.lineDistance, corners[4].Y);
								corners[2] = new Point2D(corners[3].X, corners[1].Y);
								// Outer loops get wider arcs; with stepX and stepY of 5 the loop
								// at index 1 gets radius 6+0.25*1*10=8.5.
								double arcRadius = radius + 0.25 * index * (stepX + stepY);
								DoublyLinkedList path = new DoublyLinkedList();
								path.Add(corners[0]);
								// Each bend is replaced by a quarter arc whose corner id matches
								// the bend's position on the loop, traversed counterclockwise
								// because the loop turns left.
								path.AppendAll(this.CreateCorner(corners[1], arcRadius, this.topRightCorner, false, cornerApproximationPoints));
								path.AppendAll(this.CreateCorner(corners[2], arcRadius, this.topLeftCorner, false, cornerApproximationPoints));
								path.AppendAll(this.CreateCorner(corners[3], arcRadius, this.bottomLeftCorner, false, cornerApproximationPoints));
								path.Add(corners[4]);
								graph.SetPath(edge, path);
							} else {
								// Fixed 15-unit legs grown by the shift; in the example loop 0
								// runs (left+12.5,top), (left+12.5,top-15), (left-15,top-15),
								// (left-15,top+7.5), (left,top+7.5), and loop 1 is 5 units farther
								// out on every leg.
								double shift = index * step;
								DoublyLinkedList path = new DoublyLinkedList();
								Point2D start = new Point2D(left + offsetX + shift, top);
								path.Add(start);
								path.Add(new Point2D(left + offsetX + shift, top - 15.0 - shift));
								path.Add(new Point2D(left - 15.0 - shift, top - 15.0 - shift));
								path.Add(new Point2D(left - 15.0 - shift, top + offsetY + shift));
								Point2D end = new Point2D(left, top + offsetY + shift);
								path.Add(end);
								graph.SetPath(edge, path);
							}
						}
					} else {
						// Mirror of the top-left case below the node: the loop leaves the bottom
						// side and enters the left side, turning clockwise.
						if (corner == this.bottomLeftCorner) {
							for (int index = 0; index < edges.Length; index++) {
								Edge edge = edges[index];
								if (cornerStyle == ((sbyte) CornerStyle.Rounded)) {
									Point2D[] corners = new Point2D[5];
									corners[0] = new Point2D(left + offsetX + index * stepX, bottom);
									corners[1] = new Point2D(corners[0].X, bottom + verticalDistance + index * this.lineDistance);
									corners[4] = new Point2D(left, bottom - offsetY - index * stepY);
									corners[3] = new Point2D(left - horizontalDistance - index * this.lineDistance, corners[4].Y);
									corners[2] = new Point2D(corners[3].X, corners[1].Y);
									double arcRadius = radius + 0.25 * index * (stepX + stepY);
									DoublyLinkedList path = new DoublyLinkedList();
									path.Add(corners[0]);
									path.AppendAll(this.CreateCorner(corners[1], arcRadius, this.bottomRightCorner, true, cornerApproximationPoints));
									path.AppendAll(this.CreateCorner(corners[2], arcRadius, this.bottomLeftCorner, true, cornerApproximationPoints));
									path.AppendAll(this.CreateCorner(corners[3], arcRadius, this.topLeftCorner, true, cornerApproximationPoints));
									path.Add(corners[4]);
									graph.SetPath(edge, path);
								} else {
									double shift = index * step;
									DoublyLinkedList path = new DoublyLinkedList();
									Point2D start = new Point2D(left + offsetX + shift, bottom);
									path.Add(start);
									path.Add(new Point2D(left + offsetX + shift, bottom + 15.0 + shift));
									path.Add(new Point2D(left - 15.0 - shift, bottom + 15.0 + shift));
									path.Add(new Point2D(left - 15.0 - shift, bottom - offsetY - shift));
									Point2D end = new Point2D(left, bottom - offsetY - shift);
									path.Add(end);
									graph.SetPath(edge, path);
								}
							}
						} else {
							// Mirror of the top-left case to the right: the loop leaves the top
							// side near the right end and enters the right side.
							if (corner == this.topRightCorner) {
								for (int index = 0; index < edges.Length; index++) {
									Edge edge = edges[index];
									if (cornerStyle == ((sbyte) CornerStyle.Rounded)) {
										Point2D[] corners = new Point2D[5];
										corners[0] = new Point2D(right - offsetX - index * stepX, top);
										corners[1] = new Point2D(corners[0].X, top - verticalDistance - index * this.lineDistance);
										corners[4] = new Point2D(right, top + offsetY + index * stepY);
										corners[3] = new Point2D(right + horizontalDistance + index * this.lineDistance, corners[4].Y);
										corners[2] = new Point2D(corners[3].X, corners[1].Y);
										double arcRadius = radius + 0.25 * index * (stepX + stepY);
										DoublyLinkedList path = new DoublyLinkedList();
										path.Add(corners[0]);
										path.AppendAll(this.CreateCorner(corners[1], arcRadius, this.topLeftCorner, true, cornerApproximationPoints));
										path.AppendAll(this.CreateCorner(corners[2], arcRadius, this.topRightCorner, true, cornerApproximationPoints));
										path.AppendAll(this.CreateCorner(corners[3], arcRadius, this.bottomRightCorner, true, cornerApproximationPoints));
										path.Add(corners[4]);
										graph.SetPath(edge, path);
									} else {
										double shift = index * step;
										DoublyLinkedList path = new DoublyLinkedList();
										Point2D start = new Point2D(right - offsetX - shift, top);
										path.Add(start);
										path.Add(new Point2D(right - offsetX - shift, top - 15.0 - shift));
										path.Add(new Point2D(right + 15.0 + shift, top - 15.0 - shift));
										path.Add(new Point2D(right + 15.0 + shift, top + offsetY + shift));
										Point2D end = new Point2D(right, top + offsetY + shift);
										path.Add(end);
										graph.SetPath(edge, path);
									}
								}
							} else {
								// Mirror of the top-left case to the lower right: the loop leaves
								// the bottom side and enters the right side.
								if (corner == this.bottomRightCorner) {
									for (int index = 0; index < edges.Length; index++) {
										Edge edge = edges[index];
										if (cornerStyle == ((sbyte) CornerStyle.Rounded)) {
											Point2D[] corners = new Point2D[5];
											corners[0] = new Point2D(right - offsetX - index * stepX, bottom);
											corners[1] = new Point2D(corners[0].X, bottom + verticalDistance + index * this.lineDistance);
											corners[4] = new Point2D(right, bottom - offsetY - index * stepY);
											corners[3] = new Point2D(right + horizontalDistance + index * this.lineDistance, corners[4].Y);
											corners[2] = new Point2D(corners[3].X, corners[1].Y);
											double arcRadius = radius + 0.25 * index * (stepX + stepY);
											DoublyLinkedList path = new DoublyLinkedList();
											path.Add(corners[0]);
											path.AppendAll(this.CreateCorner(corners[1], arcRadius, this.bottomLeftCorner, false, cornerApproximationPoints));
											path.AppendAll(this.CreateCorner(corners[2], arcRadius, this.bottomRightCorner, false, cornerApproximationPoints));
											path.AppendAll(this.CreateCorner(corners[3], arcRadius, this.topRightCorner, false, cornerApproximationPoints));
											path.Add(corners[4]);
											graph.SetPath(edge, path);
										} else {
											double shift = index * step;
											DoublyLinkedList path = new DoublyLinkedList();
											Point2D start = new Point2D(right - offsetX - shift, bottom);
											path.Add(start);
											path.Add(new Point2D(right - offsetX - shift, bottom + 15.0 + shift));
											path.Add(new Point2D(right + 15.0 + shift, bottom + 15.0 + shift));
											path.Add(new Point2D(right + 15.0 + shift, bottom - offsetY - shift));
											Point2D end = new Point2D(right, bottom - offsetY - shift);
											path.Add(end);
											graph.SetPath(edge, path);
										}
									}
								}
							}
						}
					}
				}
				cursor.Next();
			}
		}

		/// <summary>
		/// Replaces a sharp bend at point with a quarter arc of the given radius; the arc's center
		/// lies radius inside the bend, so its end points sit on the two segments that meet at
		/// point.
		/// </summary>
		private DoublyLinkedList CreateCorner(Point2D point, double radius, int corner, bool clockwise, int pointCount) {
			DoublyLinkedList points = new DoublyLinkedList();
			if (pointCount >= 2) {
				if (corner == this.topRightCorner) {
					// For a top-right bend the center is left of and below the point, so the arc
					// runs from (x-radius, y) to (x, y+radius).
					return this.CreateArc(this.topRightCorner, point.Translate(-radius, radius), radius, clockwise, pointCount);
				} else {
					if (corner == this.topLeftCorner) {
						return this.CreateArc(this.topLeftCorner, point.Translate(radius, radius), radius, clockwise, pointCount);
					} else {
						if (corner == this.bottomLeftCorner) {
							return this.CreateArc(this.bottomLeftCorner, point.Translate(radius, -radius), radius, clockwise, pointCount);
						} else {
							if (corner == this.bottomRightCorner) {
								return this.CreateArc(this.bottomRightCorner, point.Translate(-radius, -radius), radius, clockwise, pointCount);
							} else {
								// An unknown corner id yields an empty list, so the bend is
								// dropped from the path.
								if (clockwise) {
									points.Reverse();
								}
							}
						}
					}
				}
			} else {
				// With fewer than two points no arc can be formed, so the bend point itself is
				// kept.
				points.Add(point);
			}
			return points;
		}

		/// <summary>
		/// Counts, for each quarter of the node, the edge ends that leave it, and returns the
		/// corner with the fewest.
		/// </summary>
		private int FindLeastUsedCorner(LayoutGraph graph, Node node) {
			Point2D center = graph.GetCenter(node);
			RectangleD bounds = graph.GetBounds(node);
			int[] usage = new int[4];
			IEdgeCursor cursor = node.CreateEdgeCursor();
			while (cursor.Ok) {
				Edge edge = cursor.Edge;
				// Self-loops that are about to be rerouted are skipped, because their current
				// routes will be replaced; kept self-loops are counted.
				if (!edge.SelfLoop || !this.IsRoutingRequired(graph, edge)) {
					DoublyLinkedList path = graph.GetFullPathPoints(edge);
					object endObject;
					if (edge.Source == node) {
						endObject = path.First;
					} else {
						endObject = path.Last;
					}
					Point2D end = (Point2D)endObject;
					object nextObject;
					if (edge.Source == node) {
						nextObject = path.Get(1);
					} else {
						nextObject = path.Get(path.Count - 2);
					}
					Point2D next = (Point2D)nextObject;
					Point2D port;
					// Uses the point where the node's first or last segment leaves the node
					// bounds, or the path end itself when no such crossing is found.
					Point2D intersection = GetBorderIntersection(bounds, end, next);
					if (intersection == null) {
						port = end;
					} else {
						port = intersection;
					}
					double dx = port.X - center.X;
					double dy = port.Y - center.Y;
					// Screen quarter with y growing downward; a port with dx or dy exactly zero
					// falls through to bottom-left.
					if (dx > 0 && dy > 0) {
						usage[this.bottomRightCorner]++;
					} else {
						if (dx > 0 && dy < 0) {
							usage[this.topRightCorner]++;
						} else {
							if (dx < 0 && dy < 0) {
								usage[this.topLeftCorner]++;
							} else {
								usage[this.bottomLeftCorner]++;
							}
						}
					}
				}
				cursor.Next();
			}
			// Strict comparisons settle ties in the order top-right, top-left, bottom-left,
			// bottom-right, so a node without other edges gets top-right.
			int result = this.topRightCorner;
			if (usage[this.topLeftCorner] < usage[result]) {
				result = this.topLeftCorner;
			}
			if (usage[this.bottomLeftCorner] < usage[result]) {
				result = this.bottomLeftCorner;
			}
			if (usage[this.bottomRightCorner] < usage[result]) {
				result = this.bottomRightCorner;
			}
			return result;
		}

		/// <summary>
		/// Returns null unless the segment runs from inside the rectangle to outside it; only then
		/// is the crossing point computed.
		/// </summary>
		private static Point2D GetBorderIntersection(RectangleD bounds, Point2D inside, Point2D outside) {
			if (bounds.Contains(inside)) {
				if (!bounds.Contains(outside)) {
					AbstractPoint.Double intersection = CalculateBorderIntersection(bounds.originX, bounds.originY, bounds.Width, bounds.Height, inside.XValue, inside.YValue, outside.XValue, outside.YValue, null);
					return new Point2D(intersection.xCoord, intersection.yCoord);
				}
			}
			return null;
		}

		/// <summary>
		/// Finds where the ray from (x0,y0) towards (x1,y1) leaves the rectangle, filling result or
		/// a new point when result is null.
		/// </summary>
		private static AbstractPoint.Double CalculateBorderIntersection(double x, double y, double width, double height, double x0, double y0, double x1, double y1, AbstractPoint.Double result) {
			if (result == null) {
				result = new AbstractPoint.Double();
			}
			// A start point outside the rectangle is returned unchanged.
			if (!(x0 >= x && y0 >= y && x0 <= x + width && y0 <= y + height)) {
				result.xCoord = x0;
				result.yCoord = y0;
				return result;
			}
			double dx = x1 - x0;
			double dy = y1 - y0;
			// Vertical and horizontal directions are handled apart because the slope below would
			// divide by zero or be zero.
			if (dx == 0.0) {
				result.xCoord = x0;
				if (dy < 0.0) {
					result.yCoord = y;
				} else {
					result.yCoord = y + height;
				}
				return result;
			}
			if (dy == 0.0) {
				if (dx < 0.0) {
					result.xCoord = x;
				} else {
					result.xCoord = x + width;
				}
				result.yCoord = y0;
				return result;
			}
			// Example: rectangle (0,0,10,10) and a ray from (5,5) to (20,8) give slope 0.2 and y=6
			// at the right border, which lies inside the side, so the result is (10,6).
			double slope = dy / dx;
			double borderY;
			if (dx > 0.0) {
				borderY = y0 + slope * (x + width - x0);
				if (borderY < y) {
					result.xCoord = x0 + (y - y0) / slope;
					result.yCoord = y;
					return result;
				}
				if (borderY <= y + height) {
					result.xCoord = x + width;
					result.yCoord = borderY;
					return result;
				}
			} else {
				borderY = y0 + slope * (x - x0);
				if (borderY < y) {
					result.xCoord = x0 + (y - y0) / slope;
					result.yCoord = y;
					return result;
				}
				if (borderY <= y + height) {
					result.xCoord = x;
					result.yCoord = borderY;
					return result;
				}
			}
			// The crossing is neither above the rectangle nor on the facing side, so the ray
			// leaves through the bottom border.
			result.xCoord = x0 + (y + height - y0) / slope;
			result.yCoord = y + height;
			return result;
		}

		/// <summary>
		/// Tells whether a self-loop gets a new route: never when all layouts are kept, otherwise
		/// unless the keep-layout provider marks the edge with true during a layout run.
		/// </summary>
		private bool IsRoutingRequired(LayoutGraph graph, Edge edge) {
			if (keepAllLayouts) {
				return false;
			}
			if (originalCenters != null) {
				IDataAccessor keepLayoutData = graph.GetDataProvider(KeepSelfLoopLayoutDpKey);
				if (keepLayoutData != null) {
					return !keepLayoutData.GetBool(edge);
				}
			}
			return true;
		}

		/// <summary>
		/// Each hidden self-loop is pushed so UnhideSelfLoops can restore exactly these edges, in
		/// reverse order.
		/// </summary>
		private void HideSelfLoops(LayoutGraph graph) {
			IEdgeCursor cursor = graph.CreateEdgeCursor();
			while (cursor.Ok) {
				if (cursor.Edge.SelfLoop) {
					this.hiddenSelfLoops.Push(cursor.Edge);
					graph.HideEdge(cursor.Edge);
				}
				cursor.Next();
			}
		}

		/// <summary>
		/// Empties the stack, so a later HideSelfLoops starts fresh.
		/// </summary>
		private void UnhideSelfLoops(LayoutGraph graph) {
			while (!this.hiddenSelfLoops.Empty) {
				graph.UnhideEdge(this.hiddenSelfLoops.PopEdge());
			}
		}

		/// <summary>
		/// Determines whether the existing layouts of all self-loops are kept instead of being rerouted.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if all self-loop layouts are kept; otherwise, <c>false</c>.
		/// </value>
		public virtual bool KeepAllSelfloopLayouts {
			get { return keepAllLayouts; }
			set { keepAllLayouts = value; }
		}
	}
}
