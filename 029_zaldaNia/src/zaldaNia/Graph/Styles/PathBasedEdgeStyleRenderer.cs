/*
 * Renders graph edges whose geometry comes from an abstract path, and answers bounds, visibility,
 * hit, marquee, lasso and lookup queries for them. Each Get* factory method stores the edge and
 * the style on this single renderer instance and returns the renderer itself, so every answer
 * reflects whichever edge was configured last. UpdatePath builds the raw path, clips it at both
 * ports and smooths it into an outline. It then packs that outline, the pen, the arrows and the
 * bridge settings into a PathVisualData object. That object creates and updates a WPF VisualGroup
 * and performs the pen-based tests. Static helpers build orthogonal self-loop routes and circular
 * hairpin curves from cubic Bézier arcs.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// Class offering the base functionality for styles whose paths can be determined by a <see cref="IPathProvider"/>.
	/// </summary>
	[Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
	public abstract class PathBasedEdgeStyleRenderer<TStyle> : IEdgeStyleRenderer, IPathGeometry, IBoundsProvider,
		IVisibilityTestable, IMarqueeTestable, ILassoTestable, IHitTestable, ILookup, IVisualCreator, IPathProvider
		where TStyle : class, IEdgeStyle
	{
		/// <summary>
		/// How far self-loop routes in GetNormalPath stay outside the loop node's bounds, and how
		/// far routes drawn without a node are offset.
		/// </summary>
		private double selfLoopDistance = 20;
		/// <summary>
		/// Passed unchanged to GeneralPath.Smoothed in UpdatePath, together with GetSmoothingLength
		/// and StraightEndsForSmoothing.
		/// </summary>
		private SmoothingPolicy smoothingPolicy = SmoothingPolicy.Symmetric;

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double SelfLoopDistance
		{
			get { return selfLoopDistance; }
			set { selfLoopDistance = value; }
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public SmoothingPolicy SmoothingPolicy
		{
			get { return smoothingPolicy; }
			set { smoothingPolicy = value; }
		}
		
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool StraightEndsForSmoothing { get; set; }

		/// <summary>
		/// Retrieves the path of the edge.
		/// </summary>
		public virtual GeneralPath GetPath()
		{
			return path;
		}

		/// <summary>
		/// Gets the tangent at the given ratio of the whole path.
		/// </summary>
		public abstract Tangent? GetTangent(double ratio);

		/// <summary>
		/// Gets the tangent at the given ratio of the given segment.
		/// </summary>
		public abstract Tangent? GetTangent(int segmentIndex, double ratio);

		/// <summary>
		/// Gets the number of segments of the path.
		/// </summary>
		public abstract int GetSegmentCount();

		/// <summary>
		/// Gets the arrow at the target end of the edge.
		/// </summary>
		[CanBeNull]
		protected abstract IArrow GetTargetArrow();

		/// <summary>
		/// Gets the arrow at the source end of the edge.
		/// </summary>
		[CanBeNull]
		protected abstract IArrow GetSourceArrow();

		/// <summary>
		/// Creates the unclipped path of the edge.
		/// </summary>
		[NotNull]
		protected abstract GeneralPath CreatePath();

		/// <summary>
		/// Gets the pen the path is drawn with.
		/// </summary>
		[CanBeNull]
		protected abstract Pen GetPen();

		/// <summary>
		/// Set by UpdatePath and cleared by GetHitTestable; IsHit and GetBezierPath use it to
		/// decide whether the path must be rebuilt first.
		/// </summary>
		bool initialized;
		/// <summary>
		/// Holds the smoothed outline and drawing data from the last UpdatePath; null when the raw
		/// or clipped path was not visible, which makes bounds empty and every hit test fail.
		/// </summary>
		PathVisualData pathVisualData;

		/// <summary>
		/// The clipped but unsmoothed path from the last UpdatePath, or the raw path when that path
		/// was invisible; arrow anchors are computed on this path, not on the smoothed outline.
		/// </summary>
		[CanBeNull]
		protected GeneralPath path;

		/// <summary>
		/// Overwritten by every Get* factory call, so this instance describes only the most
		/// recently configured edge.
		/// </summary>
		private TStyle style;
		private IEdge edge;

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual IVisualCreator GetVisualCreator(IEdge edge, IEdgeStyle style)
		{
			var edgeStyle = style as TStyle;
			if (edgeStyle != null)
			{
				// Style and edge must be set before UpdatePath, because CreatePath and ClipPath
				// read them.
				EdgeStyle = edgeStyle;
				Edge = edge;
				UpdatePath();
				return this;
			}
			return VoidVisualCreator.Instance;
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual IBoundsProvider GetBoundsProvider(IEdge edge, IEdgeStyle style)
		{
			var edgeStyle = style as TStyle;
			if (edgeStyle != null)
			{
				EdgeStyle = edgeStyle;
				Edge = edge;
				UpdatePath();
				return this;
			}
			return BoundsProvider.Empty;
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual IMarqueeTestable GetMarqueeTestable(IEdge edge, IEdgeStyle style)
		{
			var edgeStyle = style as TStyle;
			if (edgeStyle != null)
			{
				EdgeStyle = edgeStyle;
				Edge = edge;
				UpdatePath();
				return this;
			}
			return MarqueeTestable.Inconclusive;
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual IVisibilityTestable GetVisibilityTestable(IEdge edge, IEdgeStyle style)
		{
			var edgeStyle = style as TStyle;
			if (edgeStyle != null)
			{
				EdgeStyle = edgeStyle;
				Edge = edge;
				// No path rebuild happens here; IsVisible rebuilds the path itself when it is
				// called.
				return this;
			}
			return VisibilityTestable.True;
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual ILookup GetContext(IEdge edge, IEdgeStyle style)
		{
			var edgeStyle = style as TStyle;
			if (edgeStyle != null)
			{
				EdgeStyle = edgeStyle;
				// Lookup rebuilds the path when an interface of this renderer is requested, so
				// this call only records the edge and style.
				Edge = edge;
				return this;
			}
			return Lookups.Empty;
		}
		
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual bool IsVisible(ICanvasContext context, RectD rectangle)
		{
			// Rebuilds first, so the bounds come from the current edge and not from whatever edge
			// was configured before.
			UpdatePath();
			return rectangle.Intersects(GetBounds(context));
		}

		public IPathGeometry GetPathGeometry(IEdge edge, IEdgeStyle style)
		{
			// The cast is unconditional, so a style that is not a TStyle raises
			// InvalidCastException instead of falling back as the other factory methods do.
			EdgeStyle = (TStyle) style;
			Edge = edge;
			UpdatePath();
			return this;
		}

		/// <summary>
		/// Gets the current <see cref="TStyle"/>.
		/// </summary>
		[NotNull]
		protected TStyle EdgeStyle
		{
			get { return style; }
			set { style = value; }
		}

		/// <summary>
		/// Gets the current <see cref="edge"/>.
		/// </summary>
		[NotNull]
		protected IEdge Edge
		{
			get { return edge; }
			set { edge = value; }
		}

		/// <summary>
		/// Determines the anchor point and direction of the given source arrow on the current path.
		/// </summary>
		[CanBeNull]
		protected virtual Tangent? GetSourceArrowPathClip([NotNull] IArrow arrow)
		{
			PointD pathClipPoint;
			PointD pathDir;
			// Reads the path field, so the anchor is taken on the clipped, unsmoothed path from
			// the last UpdatePath.
			if (ArrowAnchors.TryGetSourceAnchor(path, arrow, out pathClipPoint, out pathDir))
			{
				return new Tangent(pathClipPoint, pathDir);
			}
			return null;
		}

		/// <summary>
		/// Determines the anchor point and direction of the given target arrow on the current path.
		/// </summary>
		protected virtual Tangent? GetTargetArrowPathClip([NotNull] IArrow arrow)
		{
			PointD pathClipPoint;
			PointD pathDir;
			if (ArrowAnchors.TryGetTargetAnchor(path, arrow, out pathClipPoint, out pathDir))
			{
				return new Tangent(pathClipPoint, pathDir);
			}
			return null;
		}

		/// <summary>
		/// Clip the given path by applying the source and target port clip functions.
		/// </summary>
		[NotNull]
		protected virtual GeneralPath ClipPath([NotNull]GeneralPath path)
		{
			// Each port offers clipping through its lookup; when a port returns no
			// ICanClipEdgePaths, that end of the path stays unclipped.
			var sourcePortStyle = (ICanClipEdgePaths)Edge.SourcePort.Lookup(typeof(ICanClipEdgePaths));
			if (sourcePortStyle != null)
			{
				path = sourcePortStyle.ClipPath(Edge, true, GetSourceArrow(), path);
			}

			var targetPortStyle = (ICanClipEdgePaths)Edge.TargetPort.Lookup(typeof(ICanClipEdgePaths));
			if (targetPortStyle != null)
			{
				// Target clipping runs on the path that source clipping already produced, so both
				// clips add up.
				path = targetPortStyle.ClipPath(Edge, false, GetTargetArrow(), path);
			}
			return path;
		}

		protected virtual void UpdatePath()
		{
			// Marked as initialized before any early return, so an invisible path still counts as
			// built and is not rebuilt by IsHit or GetBezierPath.
			initialized = true;

			GeneralPath p = CreatePath();
			// An invisible raw path skips clipping and clears the visual data, but it is still
			// stored so GetPath returns it.
			if (!p.IsVisible)
			{
				pathVisualData = null;
				path = p;
				return;
			}

			// Clipping can consume the whole path, for example when the nodes overlap, so
			// visibility is checked again afterwards.
			p = ClipPath(p);
			if (!p.IsVisible)
			{
				pathVisualData = null;
				path = p;
				return;
			}

			// Smoothing is applied only to the drawn outline; the stored path stays unsmoothed for
			// arrow anchoring and tangents.
			GeneralPath outline = p.Smoothed(GetSmoothingLength(), SmoothingPolicy, StraightEndsForSmoothing);

			// The bridge creator is requested only when bridges are enabled; otherwise
			// PathVisualData receives null.
			bool addBridges = AddBridges;
			pathVisualData = new PathVisualData(outline,
				GetPen(), addBridges, addBridges ? GetBridgeCreator() : null,
				GetSourceArrow(), GetTargetArrow());
			path = p;
		}

		/// <summary>
		/// Gets the bridge creator that is used when bridges are added to the path.
		/// </summary>
		[CanBeNull]
		protected virtual IBridgeCreator GetBridgeCreator()
		{
			// The default creator is null even though AddBridges defaults to true; the
			// BridgeManager found in the render context receives this null value.
			return null;
		}

		/// <summary>
		/// Gets whether bridges are added to the path.
		/// </summary>
		protected virtual bool AddBridges
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the look up or calls <see cref="UpdatePath"/>.
		/// </summary>
		public virtual object Lookup(Type t)
		{
			// Asking for the path provider (or any other interface of this renderer) rebuilds the
			// path for the current edge, so path and tangent queries see up-to-date geometry.
			if (t.IsInstanceOfType(this))
			{
				UpdatePath();
				return this;
			}
			return null;
		}

		/// <summary>
		/// Returns null when the edge lies outside the context's visual bounds; otherwise it
		/// returns a freshly created path that is neither clipped nor smoothed.
		/// </summary>
		public virtual GeneralPath GetBezierPath(IRenderContext context)
		{
			// The base IsVisible already runs UpdatePath, which sets initialized.
			if (!IsVisible(context, context.VisualBounds))
			{
				return null;
			}
			if (!initialized)
			{
				UpdatePath();
			}
			return CreatePath();
		}

		/// <summary>
		/// Creates the visual of the edge.
		/// </summary>
		public virtual Visual CreateVisual(IRenderContext context)
		{
			// A null visual data object means the edge path was invisible after creation or
			// clipping, so no visual is produced.
			if (pathVisualData != null)
			{
				return pathVisualData.CreatePathVisual(context, this);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Updates an edge visual and returns the new visualization
		/// </summary>
		public virtual Visual UpdateVisual(IRenderContext context, Visual oldVisual)
		{
			if (pathVisualData != null)
			{
				// The update is applied to the data object stored on oldVisual, so that object
				// keeps acting as the visual's render data.
				return pathVisualData.UpdatePathVisual(context, oldVisual, this);
			}
			else
			{
				return null;
			}
		}

		protected virtual double GetSmoothingLength()
		{
			// Subclasses override this to choose the smoothing length given to
			// GeneralPath.Smoothed.
			return 0.0;
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual bool IsHit(IInputModeContext context, PointD location)
		{
			// An edge without a pen can never be hit, and no path is built for it.
			if (GetPen() == null)
				return false;
			if (!initialized)
			{
				// The pre-check square is deliberately larger than the final test. For example, a
				// HitTestRadius of 3 and a pen thickness of 2 give a tolerance of 3*3+1=10, so the
				// square is 20 by 20 around the location.
				double hitTolerance = context.HitTestRadius*3 + GetPen().Thickness*0.5;
				var radius = 2*hitTolerance;
				// The base IsVisible rebuilds the path, and that is how initialized becomes true
				// after this check.
				if (!IsVisible(context, new RectD(location.X - hitTolerance, location.Y - hitTolerance, radius, radius)))
				{
					return false;
				}
				if (!initialized)
				{
					UpdatePath();
				}
			}
			if (pathVisualData == null)
			{
				return false;
			}

			// The final test uses the smoothed outline with half the pen thickness plus the hit
			// radius.
			return pathVisualData.IsHit(context, location);
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual bool IsInBox(IInputModeContext context, RectD rectangle)
		{
			// Marquee and lasso tests depend on visual data from an earlier UpdatePath;
			// GetMarqueeTestable provides it, but these methods do not rebuild the path.
			if (pathVisualData == null)
			{
				return false;
			}
			return pathVisualData.IsInBox(context, rectangle);
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual bool IsInPath(IInputModeContext context, GeneralPath path)
		{
			if (pathVisualData == null)
			{
				return false;
			}
			return pathVisualData.IsInPath(context, path);
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual IHitTestable GetHitTestable(IEdge edge, IEdgeStyle style)
		{
			// Clearing the flag lets IsHit reject distant points with a cheap bounds test before
			// it builds the path.
			initialized = false;
			if (style is TStyle)
			{
				EdgeStyle = (TStyle) style;
				Edge = edge;
				return this;
			}
			else
			{
				return HitTestable.Always;
			}
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public virtual RectD GetBounds(ICanvasContext context)
		{
			// The bounds of the stroked outline are unioned with the bounds of each arrow that is
			// not None and that has an anchor on the clipped path.
			if (pathVisualData == null)
			{
				return RectD.Empty;
			}
			var pathBounds = pathVisualData.GetBounds(context);
			var srcArrow = GetSourceArrow();
			if (srcArrow != null && srcArrow != Arrows.None)
			{
				var sourceArrow = GetSourceArrowPathClip(srcArrow);
				if (sourceArrow.HasValue)
				{
					var loc = sourceArrow.Value.Point;
					var dir = sourceArrow.Value.GetDirection();
					var srcBoundsProvider = srcArrow.GetBoundsProvider(Edge, true, loc, dir);
					// The + operator unions the rectangles, so an arrow sticking out past the line
					// end enlarges the bounds.
					pathBounds += srcBoundsProvider.GetBounds(context);
				}
			}
			var tgtArrow = GetTargetArrow();
			if (tgtArrow != null && tgtArrow != Arrows.None)
			{
				var targetArrow = GetTargetArrowPathClip(tgtArrow);
				if (targetArrow.HasValue)
				{
					var loc = targetArrow.Value.Point;
					var dir = targetArrow.Value.GetDirection();
					var tgtBoundsProvider = tgtArrow.GetBoundsProvider(Edge, false, loc, dir);
					pathBounds += tgtBoundsProvider.GetBounds(context);
				}
			}
			return pathBounds;
		}

		/// <summary>
		/// Calculates an orthogonal route for a self-loop edge around its node.
		/// </summary>
		/// <param name="useSpecialRouteForHairpins">A flag indicating whether a special route should be used for hairpins</param>
		/// <returns>The path of the edge.</returns>
		[NotNull]
		protected virtual GeneralPath GetNormalPath(bool useSpecialRouteForHairpins)
		{
			// Port locations are absolute coordinates; sx/sy and tx/ty are the endpoints of every
			// route built below.
			var sPort = Edge.SourcePort.GetLocation();
			double sx = sPort.X;
			double sy = sPort.Y;
			var tPort = Edge.TargetPort.GetLocation();
			double tx = tPort.X;
			double ty = tPort.Y;

			// Exact equality of the ports changes how the second corner is chosen below, so both
			// legs do not lead toward the same side.
			var identicalPortLocations = sx == tx && sy == ty;

			double bx, by;
			double[] coordinates;

			// With a bend, the route is s, (sx,by), (bx,by), (bx,ty), t around the first bend; any
			// further bends are ignored.
			if (Edge.Bends.Count > 0)
			{
				var firstBend = Edge.Bends[0];
				bx = firstBend.Location.X;
				by = firstBend.Location.Y;
				coordinates = new[] {sx, sy, sx, by, bx, by, bx, ty, tx, ty};
			}
			else
			{
				// Without bends, the route goes around the self-loop node at distance d. Each
				// corner gets a side code: -1 top, 1 bottom, -2 left, 2 right.
				var selfLoopNode = Edge.GetSelfLoopNode();
				var d = SelfLoopDistance;
				if (selfLoopNode != null)
				{
					RectD b = selfLoopNode.Layout.ToRectD();
					var maxX = b.MaxX;
					var maxY = b.MaxY;
					var centerX = b.CenterX;
					var centerY = b.CenterY;

					// Ports closer to the center than a quarter of the node's width or height
					// (plus 0.03) count as central along that axis.
					var w = b.Width/4.0 + 0.03;
					var h = b.Height/4.0 + 0.03;
					var sxNearCenter = Math.Abs(sx - centerX) < w;
					var syNearCenter = Math.Abs(sy - centerY) < h;
					var txNearCenter = Math.Abs(tx - centerX) < w;
					var tyNearCenter = Math.Abs(ty - centerY) < h;

					// The distances from each port to the node's four sides decide which side a
					// leg leaves or enters by.
					var dxMinS = sx - b.X;
					var dxMaxS = maxX - sx;
					var dyMinS = sy - b.Y;
					var dyMaxS = maxY - sy;
					var dxMinT = tx - b.X;
					var dxMaxT = maxX - tx;
					var dyMinT = ty - b.Y;
					var dyMaxT = maxY - ty;

					double bx1, by1, bx2, by2;

					// the "first" corner 
					int firstSegmentType;
					// The route leaves the source vertically when its x is central or when it lies
					// nearer to the top or bottom than to both left and right. The tie goes to the
					// top.
					if (sxNearCenter || (dyMaxS < dxMinS && dyMaxS < dxMaxS)
						|| (dyMinS < dxMinS && dyMinS < dxMaxS))
					{
						bx1 = sx;
						if (syNearCenter || dyMinS <= dyMaxS)
						{
							by1 = b.Y - d;
							firstSegmentType = -1;
						}
						else
						{
							by1 = b.MaxY + d;
							firstSegmentType = 1;
						}
					}
					else
					{
						by1 = sy;
						if (dxMinS < dxMaxS)
						{
							bx1 = b.X - d;
							firstSegmentType = -2;
						}
						else
						{
							bx1 = b.X + b.Width + d;
							firstSegmentType = 2;
						}
					}

					// the "second" corner
					int secondSegmentType;
					// The route enters the target horizontally when its y is central or when it
					// lies nearer to the left or right side. With identical ports, it does so only
					// if the first leg was vertical, so the two legs end up on different axes.
					if (tyNearCenter 
						|| ((dxMinT <= dyMinT && dxMinT <= dyMaxT || dxMaxT <= dyMinT && dxMaxT <= dyMaxT)
							&& (!identicalPortLocations || firstSegmentType == 1 || firstSegmentType == -1)
							|| identicalPortLocations && firstSegmentType != 2 && firstSegmentType != -2))
					{
						by2 = ty;
						if (txNearCenter || dxMinT <= dxMaxT)
						{
							bx2 = b.X - d;
							secondSegmentType = -2;
						}
						else
						{
							bx2 = b.X + b.Width + d;
							secondSegmentType = 2;
						}
					}
					else
					{
						bx2 = tx;
						if (dyMinT < dyMaxT)
						{
							by2 = b.Y - d;
							secondSegmentType = -1;
						}
						else
						{
							by2 = b.Y + b.Height + d;
							secondSegmentType = 1;
						}
					}

					// pick up one of the two possibilities left if the two point form a "hairpin" like one of the corners
					int oppositeType;
					// Opposite side codes, such as top and bottom, form a hairpin. The route adds
					// a detour around a third side, chosen by which side the source is nearer to,
					// and has six points.
					if (firstSegmentType == -secondSegmentType)
					{
						coordinates = new double[12];
						oppositeType = 8;
						if ((firstSegmentType == 1) || (firstSegmentType == -1))
						{
							bx = dxMinS < dxMaxS ? b.X - d : b.X + b.Width + d;
							by = by2;
							coordinates[4] = bx;
							coordinates[5] = by1;
							coordinates[6] = bx;
							coordinates[7] = by2;
						}
						else
						{
							by = dyMinS < dyMaxS ? b.Y - d : b.Y + b.Height + d;
							bx = bx2;
							coordinates[4] = bx1;
							coordinates[5] = by;
							coordinates[6] = bx2;
							coordinates[7] = by;
						}
					}
					else if (firstSegmentType == secondSegmentType)
					{
						// Both corners on the same side need no extra corner, so the route is four
						// points: s, corner1, corner2, t.
						coordinates = new double[8];
						oppositeType = 4;
						bx = bx1;
						by = by1;
					}
					else
					{
						// Adjacent sides need one shared corner. For example, with a node at
						// (0,0,40,40), d=20, s=(20,0) and t=(40,20), the codes are -1 and 2. That
						// gives the corner (60,-20) and the route
						// (20,0),(20,-20),(60,-20),(60,20),(40,20).
						coordinates = new double[10];
						oppositeType = 6;
						if (Math.Abs(firstSegmentType) == 2)
						{
							bx = coordinates[4] = bx1;
							by = coordinates[5] = by2;
						}
						else
						{
							bx = coordinates[4] = bx2;
							by = coordinates[5] = by1;
						}
					}
					coordinates[0] = sx;
					coordinates[1] = sy;
					coordinates[2] = bx1;
					coordinates[3] = by1;
					// oppositeType was set to the index where the second corner starts, which is
					// 8, 4 or 6 depending on the array length. It advances through the last four
					// slots.
					coordinates[oppositeType++] = bx2;
					coordinates[oppositeType++] = by2;
					coordinates[oppositeType++] = tx;
					coordinates[oppositeType] = ty;
				}
				else
				{
					// there is no self-loop node, use default
					bx = sx + d;
					by = tPort.Y + d;
					coordinates = new[]
					{sx, sy, sx, by, bx, by, bx, ty, tx, ty};
				}
			}

			GeneralPath path;
			// The hairpin curve uses only the source, the target and the single point (bx,by)
			// chosen above; the full corner list is used only for the orthogonal path.
			if (useSpecialRouteForHairpins)
			{
				path = CreateHairpinEdgePath(sx, sy, bx, by, tx, ty);
			}
			else
			{
				path = CreateNormalEdgePath(coordinates);
			}

			return path;
		}

		/// <summary>
		/// Creates an orthogonal path from the source location over two bends
		/// at (b1X, sy), (b1X, ty) and (b1X, b1Y)-derived corners to the target location.
		/// </summary>
		[NotNull]
		protected static GeneralPath CreateOrthogonalHairpinEdgePath(double sx, double sy,
			double b1X, double b1Y,
			double tx, double ty)
		{
			// The route is s, (sx,b1Y), (b1X,b1Y), (b1X,ty), t, so b1 is the far corner of a
			// rectangular detour.
			return CreateNormalEdgePath(new[] {sx, sy, sx, b1Y, b1X, b1Y, b1X, ty, tx, ty});
		}

		/// <summary>
		/// Creates a path from the given coordinates.
		/// </summary>
		[NotNull]
		protected static GeneralPath CreateNormalEdgePath([NotNull] double[] coordinates)
		{
			// The coordinates are x,y pairs; the first pair is the move-to point and each later
			// pair becomes a straight line segment.
			GeneralPath path = new GeneralPath(coordinates.Length/2 + 1);

			path.MoveTo(coordinates[0], coordinates[1]);
			for (int i = 2; i < coordinates.Length; i += 2)
			{
				path.LineTo(coordinates[i], coordinates[i + 1]);
			}
			return path;
		}

		/// <summary>
		/// Creates a smooth, curved path from the source location to the target location
		/// that runs through the given segment location.
		/// </summary>
		/// <param name="sourceX">x-coordinate of original source port location</param>
		/// <param name="sourceY">y-coordinate of original source port location</param>
		/// <param name="segmentX">x-coordinate of segment</param>
		/// <param name="segmentY">y-coordinate of segment</param>
		/// <param name="targetX">x-coordinate of original target port location</param>
		/// <param name="targetY">y-coordinate of original target port location</param>
		[NotNull]
		protected static GeneralPath CreateHairpinEdgePath(double sourceX, double sourceY, double segmentX, double segmentY, double targetX, double targetY)
		{
			GeneralPath path = new GeneralPath(13);
			path.MoveTo(sourceX, sourceY);

			double snx = Math.Abs(targetX - sourceX);
			double sny = Math.Abs(targetY - sourceY);
			double bx;
			double by;
			double radius;
			double b2x;
			double b2y;
			double b3x;
			double b3y;
			double c2x;
			double c2y;
			// When source and target are within 1 unit on both axes, the loop is a circle through
			// the source and the segment point, centered at their midpoint. For example, with
			// s=(0,0) and segment (0,-20), the center is (0,-10), the radius is 10, b3=(10,-10)
			// and c2=(-10,-10).
			if (snx < 1 && sny < 1)
			{
				bx = segmentX;
				by = segmentY;
				b2x = (sourceX + bx) / 2.0;
				b2y = (sourceY + by) / 2.0;
				b3x = b2x + 0.5 * (sourceY - by);
				b3y = b2y + 0.5 * (bx - sourceX);
				c2x = b2x - 0.5 * (sourceY - by);
				c2y = b2y - 0.5 * (bx - sourceX);
				radius = Math.Sqrt((sourceX - b2x) * (sourceX - b2x) + (sourceY - b2y) * (sourceY - b2y));
			}
			else
			{
				// Otherwise, the segment point is projected onto the perpendicular bisector of
				// source and target. That keeps it equidistant from both ends, so a single circle
				// passes through all three points.
				var targetCenter = new PointD((targetX + sourceX) * 0.5, (targetY + sourceY) * 0.5);
				var normal = new PointD(-(sourceY - targetY), sourceX - targetX);
				var seg = new PointD(segmentX, segmentY).GetProjectionOntoLine(targetCenter, normal);
				bx = seg.X;
				by = seg.Y;
				var dx = bx - sourceX;
				var dy = by - sourceY;
				double ax = (bx + sourceX) * 0.5;
				double ay = (by + sourceY) * 0.5;
				// The center is where the source–target bisector meets the perpendicular bisector
				// of source and b, which makes it equidistant from source, b and target.
				IntersectLines(bx, by, -(sourceY - targetY), sourceX - targetX, ax, ay, -dy, dx, out b2x, out b2y);
				radius = Math.Sqrt((sourceX - b2x) * (sourceX - b2x) + (sourceY - b2y) * (sourceY - b2y));
				// Adding the two radius vectors gives the direction halfway between the source and
				// b on the circle; b3 is the circle point in that direction.
				dx = sourceX - b2x + (bx - b2x);
				dy = sourceY - b2y + (by - b2y);
				double l = Math.Sqrt(dx * dx + dy * dy);
				dx /= l;
				dy /= l;
				b3x = b2x + radius * dx;
				b3y = b2y + radius * dy;
				// c2 is built the same way, as the circle point halfway between b and the target.
				dx = targetX - b2x + (bx - b2x);
				dy = targetY - b2y + (by - b2y);
				l = Math.Sqrt(dx * dx + dy * dy);
				dx /= l;
				dy /= l;
				c2x = b2x + radius * dx;
				c2y = b2y + radius * dy;
			}

			// The four arcs run source, b3, b, c2, target, so each arc spans at most about half of
			// the circle.
			Appendend(path, b2x, b2y, radius, sourceX, sourceY, b3x, b3y);
			Appendend(path, b2x, b2y, radius, b3x, b3y, bx, by);
			Appendend(path, b2x, b2y, radius, bx, by, c2x, c2y);
			Appendend(path, b2x, b2y, radius, c2x, c2y, targetX, targetY);

			// The cubic arcs are returned in flattened form.
			return path.Flatten(0.7);
		}

		/// <summary>
		/// Appends one circular arc around (cx,cy) from p0 to p1. The sign of the cross product of
		/// the two radius vectors decides on which side of the chord the arc bulges.
		/// </summary>
		private static void Appendend(GeneralPath path, double cx, double cy, double r, double p0x, double p0y, double p1x, double p1y)
		{
			double dx = p0x - p1x;
			double dy = p0y - p1y;
			// Orientation
			double o = (p0x - cx) * (p1y - cy) - (p0y - cy) * (p1x - cx);
			double tx, ty;
			if (o < 0)
			{
				var dlen = Math.Sqrt(dx * dx + dy * dy);
				dx /= dlen;
				dy /= dlen;
				// u is the center moved by r perpendicular to the chord; AppendBezier uses it to
				// set how far the curve bulges.
				tx = cx + r * dy;
				ty = cy - r * dx;
			}
			else if (o > 0)
			{
				var dlen = Math.Sqrt(dx * dx + dy * dy);
				dx /= dlen;
				dy /= dlen;
				tx = cx - r * dy;
				ty = cy + r * dx;
			}
			else
			{
				// A zero cross product means the center is collinear with both points, or the
				// points coincide, so a straight line is appended.
				path.LineTo(p1x, p1y);
				return;
			}
			AppendBezier(path, cx, cy, tx, ty, p0x, p0y, p1x, p1y);
		}
		private static void AppendBezier(GeneralPath p, double cx, double cy, double ux, double uy, double p0x, double p0y, double p1x, double p1y)
		{
			// Control points of double bezier polygon
			double q0X = (p1x + p0x) * 0.5;
			double q0Y = (p1y + p0y) * 0.5;
			// Moving from the chord midpoint toward u by 4/3 gives the height of the cubic's
			// control polygon.
			double q1X = q0X + (ux - q0X) * 1.3333333;
			double q1Y = q0Y + (uy - q0Y) * 1.3333333;
			// Tangents through points
			double ax, ay;
			double bx, by;
			// Each control point lies on the circle's tangent at its endpoint, which is
			// perpendicular to the radius. It is where that tangent meets the line through q1
			// parallel to the chord.
			IntersectLines(p0x, p0y, -(p0y - cy), p0x - cx, q1X, q1Y, p1x - p0x, p1y - p0y, out ax, out ay);
			double dx = p1x - cx;
			double dy = p1y - cy;
			IntersectLines(p1x, p1y, -dy, dx, q1X, q1Y, p1x - p0x, p1y - p0y, out bx, out by);
			p.CubicTo(ax, ay, bx, by, p1x, p1y);
		}

		private static bool IntersectLines(double p0x, double p0y, double d0x, double d0y, double p1x, double p1y, double d1x, double d1y,
							 out double ix, out double iy)
		{
			// The lines are p0+t·d0 and p1+u·d1; s is their cross product and is zero for parallel
			// lines.
			double s = d1y * d0x - d1x * d0y;
			if (s != 0)
			{
				double u = (d0x * (p0y - p1y) - d0y * (p0x - p1x)) / s;
				ix = p1x + d1x * u;
				iy = p1y + d1y * u;
				return true;
			}
			else
			{
				// For parallel lines, p0 is returned as the intersection and the result is false.
				ix = p0x;
				iy = p0y;
				return false;
			}
		}

		/// <summary>
		/// Helper class to hold visualization relevant data.
		/// </summary>
		private class PathVisualData : IBoundsProvider, IHitTestable, IMarqueeTestable, ILassoTestable, IVisibilityTestable
		{
			/// <summary>
			/// The smoothed outline that is drawn and hit-tested; it is replaced when an update
			/// finds a different outline or obstacle hash.
			/// </summary>
			private GeneralPath _outline;
			private Pen _pen;
			private readonly bool _addBridges;
			private readonly IBridgeCreator _bridgeCreator;
			/// <summary>
			/// The bridge obstacle hash of the last path build; together with outline equivalence
			/// it decides whether the path geometry must be rebuilt.
			/// </summary>
			private long _obstacleHash;
			private IArrow _sourceArrow;
			private IArrow _targetArrow;

			public PathVisualData(GeneralPath outline, Pen pen, bool addBridges, IBridgeCreator bridgeCreator,
								  IArrow sourceArrow, IArrow targetArrow)
			{
				_outline = outline;
				_pen = pen;
				_addBridges = addBridges;
				_bridgeCreator = bridgeCreator;
				_sourceArrow = sourceArrow;
				_targetArrow = targetArrow;
			}

			/// <summary>
			/// Builds the fixed child layout: index 0 holds the path, index 1 the target arrow and
			/// index 2 the source arrow. EmptyVisual placeholders keep those indices stable when an
			/// earlier child is missing.
			/// </summary>
			private void CreateVisualContent(IRenderContext context, PathBasedEdgeStyleRenderer<TStyle> edgeStyleRenderer, VisualGroup group)
			{
				GeneralPath path = GetPath(context);
				group.Children.Clear();
				if (_pen != null && path != null)
				{
					group.Children.Add(path.CreatePath(null, _pen, null, FillMode.Never));
				}

				var targetArrow = _targetArrow;
				if (targetArrow != Arrows.None)
				{
					var targetAnchor = edgeStyleRenderer.GetTargetArrowPathClip(targetArrow);
					if (targetAnchor.HasValue)
					{
						var targetVisual = targetArrow.GetVisualCreator(edgeStyleRenderer.Edge, false,
							targetAnchor.Value.Point, targetAnchor.Value.GetDirection()).CreateVisual(context);
						if (targetVisual != null)
						{
							// Without a path visual, a placeholder takes index 0 so the target
							// arrow still lands at index 1.
							if (group.Children.Count == 0)
							{
								group.Children.Add(new EmptyVisual());
							}
							group.Children.Add(targetVisual);
						}
					}
				}

				var sourceArrow = _sourceArrow;
				if (sourceArrow != Arrows.None)
				{
					var sourceAnchor = edgeStyleRenderer.GetSourceArrowPathClip(sourceArrow);
					if (sourceAnchor.HasValue)
					{
						var sourceVisual = sourceArrow.GetVisualCreator(edgeStyleRenderer.Edge, true,
							sourceAnchor.Value.Point, sourceAnchor.Value.GetDirection()).CreateVisual(context);
						if (sourceVisual != null)
						{
							// Pads up to two children so the source arrow is always at index 2,
							// even when the path or the target arrow is absent.
							while (group.Children.Count < 2)
							{
								group.Children.Add(new EmptyVisual());
							}
							group.Children.Add(sourceVisual);
						}
					}
				}

				// Stores this data object on the group so that UpdatePathVisual can find it later.
				VisualHelper.SetRenderData(group, this);
			}

			/// <summary>
			/// Called on the data object attached to the visual, with the new values; it mutates
			/// that object and patches the group's children in place.
			/// </summary>
			private void UpdateVisualContent(IRenderContext context, PathBasedEdgeStyleRenderer<TStyle> edgeStyleRenderer, VisualGroup group,
				Pen pen, long obstacleHash, GeneralPath outline, IArrow sourceArrow, IArrow targetArrow)
			{
				var children = group.Children;
				bool changed = false;
				var pathVisual = children.Count > 0 ? children[0] as Path : null;

				if (outline != null && pen != null && pathVisual != null)
				{
					// With an unchanged obstacle hash and an equivalent outline, only the stroke
					// is replaced, which avoids rebuilding the geometry and its bridges.
					if (_obstacleHash == obstacleHash && outline.IsEquivalentTo(_outline))
					{
						_pen = pen;
						VisualHelper.SetStroke(pathVisual, pen);
					}
					else
					{
						_obstacleHash = obstacleHash;
						_pen = pen;
						_outline = outline;
						// GetPath rebuilds bridges and refreshes _obstacleHash, then the existing
						// Path child is updated in place.
						GetPath(context).UpdatePath(pathVisual, null, _pen, null, FillMode.Never);
						changed = true;
					}
				}
				else
				{
					_obstacleHash = obstacleHash;
					_pen = pen;
					_outline = outline;
					if (_pen == null)
					{
						if (pathVisual != null)
						{
							// A null pen turns the path slot into a placeholder instead of
							// removing it, so the arrow indices do not shift.
							children[0] = new EmptyVisual();
						}
					}
					else
					{
						var path = GetPath(context);
						if (path != null)
						{
							if (pathVisual != null)
							{
								path.UpdatePath(pathVisual, null, _pen, null, FillMode.Never);
							}
							else if (children.Count > 0)
							{
								children[0] = path.CreatePath(null, _pen, null, FillMode.Never);
							}
							else
							{
								children.Add(path.CreatePath(null, _pen, null, FillMode.Never));
							}
						}
					}
					changed = true;
				}

				// Arrows are refreshed only when the path changed or an arrow instance differs,
				// because a path change can move the arrow anchors.
				if (!changed && object.Equals(_sourceArrow, sourceArrow) && object.Equals(_targetArrow, targetArrow))
				{
					return;
				}

				// the target arrow is held at index 1
				var oldTargetVisual = children.Count > 1 ? children[1] : null;
				if (targetArrow != Arrows.None)
				{
					var targetAnchor = edgeStyleRenderer.GetTargetArrowPathClip(targetArrow);
					if (targetAnchor.HasValue)
					{
						var targetCreator = targetArrow.GetVisualCreator(edgeStyleRenderer.Edge, false,
							targetAnchor.Value.Point, targetAnchor.Value.GetDirection());
						// The existing arrow visual is updated only when it is real and belongs to
						// the same arrow instance; otherwise a new one is created.
						if (oldTargetVisual != null && !(oldTargetVisual is EmptyVisual) && _targetArrow == targetArrow)
						{
							children[1] = targetCreator.UpdateVisual(context, oldTargetVisual);
						}
						else
						{
							_targetArrow = targetArrow;
							var targetVisual = targetCreator.CreateVisual(context);
							if (targetVisual != null)
							{
								if (children.Count > 1)
								{
									children[1] = targetVisual;
								}
								else
								{
									if (children.Count == 0)
									{
										children.Add(new EmptyVisual());
									}
									children.Add(targetVisual);
								}
							}
							else if (children.Count > 1 && !(oldTargetVisual is EmptyVisual))
							{
								children[1] = new EmptyVisual();
							}
						}
					}
					else
					{
						_targetArrow = targetArrow;
						if (children.Count > 1 && !(oldTargetVisual is EmptyVisual))
						{
							children[1] = new EmptyVisual();
						}
					}
				}
				else
				{
					_targetArrow = targetArrow;
					if (children.Count > 1 && !(oldTargetVisual is EmptyVisual))
					{
						children[1] = new EmptyVisual();
					}
				}

				// the source arrow is held at index 2
				var oldSourceVisual = children.Count > 2 ? children[2] : null;
				if (sourceArrow != Arrows.None)
				{
					var sourceAnchor = edgeStyleRenderer.GetSourceArrowPathClip(sourceArrow);
					if (sourceAnchor.HasValue)
					{
						var sourceCreator = sourceArrow.GetVisualCreator(edgeStyleRenderer.Edge, true,
							sourceAnchor.Value.Point, sourceAnchor.Value.GetDirection());
						if (oldSourceVisual != null && !(oldSourceVisual is EmptyVisual) && _sourceArrow == sourceArrow)
						{
							children[2] = sourceCreator.UpdateVisual(context, oldSourceVisual);
						}
						else
						{
							_sourceArrow = sourceArrow;
							var sourceVisual = sourceCreator.CreateVisual(context);
							if (sourceVisual != null)
							{
								if (children.Count > 2)
								{
									children[2] = sourceVisual;
								}
								else
								{
									while (children.Count < 2)
									{
										children.Add(new EmptyVisual());
									}
									children.Add(sourceVisual);
								}
							}
							else
							{
								// A missing source visual is removed by trimming the children to
								// two, which is possible because it is the last slot.
								while (children.Count > 2)
								{
									children.RemoveAt(2);
								}
							}
						}
					}
					else
					{
						_sourceArrow = sourceArrow;
						while (children.Count > 2)
						{
							children.RemoveAt(2);
						}
					}
				}
				else
				{
					_sourceArrow = sourceArrow;
					if (children.Count > 2 && !(oldSourceVisual is EmptyVisual))
					{
						children[2] = new EmptyVisual();
					}
				}

				VisualHelper.SetRenderData(group, this);
			}

			GeneralPath GetPath(IRenderContext context)
			{
				GeneralPath path = _outline;
				// A fixed default hash that stays in place when bridges are off or no
				// BridgeManager is found.
				_obstacleHash = 42L;
				if (_addBridges && context != null)
				{
					var bridgeManager = context.Lookup(typeof(BridgeManager)) as BridgeManager;
					if (bridgeManager != null)
					{
						_obstacleHash = bridgeManager.GetObstacleHash(context);
						// The BridgeManager from the render context inserts bridges where other
						// obstacles cross the outline; the outline itself stays unchanged.
						path = bridgeManager.AddBridges(context, path, _bridgeCreator);
					}
				}
				return path;
			}

			/// <summary>
			/// Creates the graphical representation of the edge.
			/// </summary>
			/// <param name="context">The context the visual is created for.</param>
			/// <param name="edgeStyleRenderer">The renderer this data object was created with.</param>
			public Visual CreatePathVisual(IRenderContext context, PathBasedEdgeStyleRenderer<TStyle> edgeStyleRenderer)
			{
				var group = new VisualGroup();
				CreateVisualContent(context, edgeStyleRenderer, group);
				return group;
			}

			/// <summary>
			/// Updates the visual.
			/// </summary>
			/// <param name="context">The context the visual is updated for.</param>
			/// <param name="oldVisual">The visual.</param>
			/// <param name="edgeStyleRenderer">The renderer for which this data object was created.</param>
			public Visual UpdatePathVisual(IRenderContext context, Visual oldVisual, PathBasedEdgeStyleRenderer<TStyle> edgeStyleRenderer)
			{
				var group = oldVisual as VisualGroup;
				if (group != null)
				{
					// Without stored data, for example on a group made elsewhere, the visual is
					// rebuilt from scratch.
					var oldData = VisualHelper.GetRenderData<PathVisualData>(oldVisual);
					if (oldData == null)
					{
						return CreatePathVisual(context, edgeStyleRenderer);
					}
					// Reuses the old hash when no BridgeManager exists, so the comparison in
					// UpdateVisualContent can still succeed.
					long obstacleHash = oldData._obstacleHash;
					if (context != null)
					{
						var bridgeManager = context.Lookup(typeof(BridgeManager)) as BridgeManager;
						if (bridgeManager != null)
						{
							obstacleHash = bridgeManager.GetObstacleHash(context);
						}
					}
					// Passes this object's fresh pen, outline and arrows to the old data object,
					// which stays attached as the group's render data.
					oldData.UpdateVisualContent(context, edgeStyleRenderer, group, _pen, obstacleHash, _outline, _sourceArrow, _targetArrow);
					return oldVisual;
				}
				return CreatePathVisual(context, edgeStyleRenderer);
			}

			public bool IsHit(IInputModeContext context, PointD toTest)
			{
				if (_pen == null)
					return false;

				{
					double halfThickness = _pen.Thickness*0.5;
					var hitThreshold = context.HitTestRadius;
					// Half the thickness is used because the stroke extends that far on each side
					// of the outline.
					return _outline.ContainsNear(toTest, halfThickness + hitThreshold);
				}
			}

			public bool IsInBox(IInputModeContext context, RectD marquee)
			{
				if (_pen == null)
					return false;
				{
					var hitThreshold = context.HitTestRadius;
					double thickness = _pen.Thickness;
					// Marquee and lasso tests use the full pen thickness plus the hit radius,
					// which is a wider margin than IsHit uses.
					return _outline.IntersectsBox(marquee, hitThreshold + thickness);
				}
			}

			public bool IsInPath(IInputModeContext context, GeneralPath path)
			{
				if (_pen == null)
					return false;
				{
					var hitThreshold = context.HitTestRadius;
					double thickness = _pen.Thickness;
					return _outline.IntersectsPath(path, hitThreshold + thickness);
				}
			}

			#region IBoundsProvider Members

			public RectD GetBounds(ICanvasContext context)
			{
				if (_pen == null)
				{
					return RectD.Empty;
				}
				var strokeThickness = _pen.Thickness;
				// Enlarged by the full thickness on each side, which also covers stroke overhang
				// at corners and caps.
				return _outline.GetBounds().GetEnlarged(strokeThickness);
			}

			public bool IsVisible(ICanvasContext context, RectD rectangle)
			{
				if (_pen == null)
					return false;
				var strokeThickness = _pen.Thickness;
				// Without a pen nothing is drawn, so the edge counts as invisible.
				return _outline.MayIntersectClip(rectangle, strokeThickness);
			}
			#endregion

			/// <summary>
			/// A placeholder child that holds an index in the group; both hit-test overrides return
			/// null, so it never reports a hit.
			/// </summary>
			private sealed class EmptyVisual : Visual
			{
				protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
				{
					return null;
				}

				protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
				{
					return null;
				}
			}
		}
	}
}
