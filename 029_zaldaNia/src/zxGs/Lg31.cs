using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Graph.Styles;

namespace zxGs {
    /// <summary>
    /// Rendering implementation for an <see cref="zaldaNia.Graph.Styles.EdgeSegmentControlEdgeStyle"/>.
    /// </summary>
    public class Lg31 : cxDn, mx2Q, VxaX {
        /// <summary>
        /// Edge and style are cached by each Get* call and read by the later visual methods, so one
        /// instance serves one edge at a time; calls for different edges must not interleave.
        /// </summary>
        private txO9 edge;

        private EdgeSegmentControlEdgeStyle edgeStyle;

        ///<summary>
        /// Used to provide a local typed field.
        ///</summary>
        [Fxfb]
        protected txO9 Edge {
            get { return edge; }
            set { edge = value; }
        }

        [Fxfb]
        protected EdgeSegmentControlEdgeStyle kg3m {
            get {
                return edgeStyle;
            }
            set {
                edgeStyle = value;
            }
        }

        ///<summary>
        /// Used to provide visualization for this object.
        ///</summary>
        ///<param name="edge">the object to create the visual for.</param>
        ///<param name="style">the style instance that is requesting the visual.</param>
        public virtual mx2Q GetVisualCreator(txO9 edge, ExDs style) {
            Edge = edge;
            kg3m = style as EdgeSegmentControlEdgeStyle;
            // When the style is not an EdgeSegmentControlEdgeStyle a shared fallback creator is
            // returned instead of this renderer.
            return (kg3m != null) ? (mx2Q)this : fx2C.Ex2q;
        }

        ///<summary>
        /// Gets the bounds provider for the edge, taken from the path style.
        ///</summary>
        ///<param name="edge">the object to provide the bounds for.</param>
        ///<param name="style">the style instance that is requesting the information.</param>
        ///<returns>An implementation that can provide the bounds for a given object.</returns>
        public virtual Lx1I GetBoundsProvider(txO9 edge, ExDs style) {
            Edge = edge;
            kg3m = style as EdgeSegmentControlEdgeStyle;
            if (kg3m == null) {
                return kxT5.QxT9;
            }
            // Bounds, visibility, hit and marquee tests all come from the path style's renderer,
            // so they follow the path geometry and not the segment controls.
            ExDs pathStyle = t01a(kg3m);
            return pathStyle.Renderer.GetBoundsProvider(edge, pathStyle);
        }

        ///<summary>
        /// Yields an instance that can be used to determine whether the visual representation of the edge
        /// will intersect with a given area.
        ///</summary>
        ///<param name="edge">the edge to provide the instance for.</param>
        ///<param name="style">the style instance that is requesting the information.</param>
        ///<returns>An implementation that can provide the visibility test for a given edge.</returns>
        public virtual v3CP GetVisibilityTestable(txO9 edge, ExDs style) {
            Edge = edge;
            kg3m = style as EdgeSegmentControlEdgeStyle;
            if (kg3m == null) {
                return B375.p379;
            }
            ExDs pathStyle = t01a(kg3m);
            return pathStyle.Renderer.GetVisibilityTestable(edge, pathStyle);
        }

        ///<summary>
        /// Yields an instance that can be used to determine whether a given
        /// point lies within the visualization of this domain object.
        ///</summary>
        ///<param name="edge">the object to check against</param>
        ///<param name="style">the style instance that is requesting the information</param>
        public virtual ix1k GetHitTestable(txO9 edge, ExDs style) {
            Edge = edge;
            kg3m = style as EdgeSegmentControlEdgeStyle;
            if (kg3m == null) {
                return Vxka.Yxkf;
            }
            ExDs pathStyle = t01a(kg3m);
            return pathStyle.Renderer.GetHitTestable(edge, pathStyle);
        }

        ///<summary>
        /// Yields an instance that can be used to check if this object intersects
        /// with a given marquee rectangle.
        ///</summary>
        ///<param name="edge">the object to check</param>
        ///<param name="style">the style instance that is requesting the information</param>
        public virtual ixDF GetMarqueeTestable(txO9 edge, ExDs style) {
            Edge = edge;
            kg3m = style as EdgeSegmentControlEdgeStyle;
            if (kg3m == null) {
                return i37l.Q37o;
            }
            ExDs pathStyle = t01a(kg3m);
            return pathStyle.Renderer.GetMarqueeTestable(edge, pathStyle);
        }

        ///<summary>
        /// Gains access to an object's context for a given style.
        ///</summary>
        ///<param name="edge">the object to get the context for.</param>
        ///<param name="style">the style instance that is requesting the context.</param>
        public virtual VxaX GetContext(txO9 edge, ExDs style) {
            Edge = edge;
            kg3m = style as EdgeSegmentControlEdgeStyle;
            // Returned even when the style is not an EdgeSegmentControlEdgeStyle; Lookup then
            // yields null.
            return this;
        }

        ///<summary>
        /// Gets the value for the given type that this context instance provides, if any.
        ///</summary>
        ///<param name="type">the type of the context information.</param>
        public virtual object Lookup(Type type) {
            return (kg3m != null) ? s01j(kg3m, Edge, type) : null;
        }

        ///<summary>
        /// Creates a <see cref="Visual"/> that holds one control for each segment of the edge path.
        ///</summary>
        ///<param name="context">a context that contains the information about the environment to create the visual for</param>
        public virtual Visual CreateVisual(BxAn context) {
            Gg3F groupVisual = new Gg3F();
            ExDs pathStyle = t01a(kg3m);
            // The path always comes from the path style's renderer, so the segments follow
            // whatever geometry that style produces.
            Rxmh path = pathStyle.Renderer.d040(Edge, pathStyle);
            ig3k(context, path.qSpo(), groupVisual);
            // The resolved Style is stored so UpdateVisual can detect a changed style and rebuild
            // instead of reusing controls built from the old one.
            groupVisual.Xg3Y = kg3m.z0U6(context, Edge);
            return groupVisual;
        }

        /// <summary>
        /// Rebuilds the segment controls only when the path differs from the cached copy; an equal
        /// path only refreshes the state of the existing controls.
        /// </summary>
        internal void ig3k(BxAn context, [CanBeNull] dxfu path, Gg3F group) {
            dxfu pathCache = group.Og3h;
            if (pathCache == null) {
                pathCache = new dxfu(0);
            }
            // The cache is an empty path the first time, so any non-empty path counts as a change
            // and the controls get built.
            if (!ReferenceEquals(path, pathCache) && !pathCache.Axfz(path)) {
                // A clone is cached so a later change to the caller's path object still reads as
                // different next time.
                pathCache = (path != null) ? (dxfu)path.Clone() : null;
                group.Og3h = pathCache;
                if (path != null) {
                    dxfu.kx5y pathIterator = path.wxdq();
                    double previousX = 0, previousY = 0;
                    double startX = 0, startY = 0;
                    double x = 0, y = 0;
                    var buffer = new double[6];
                    int segmentCount = 0, segmentIndex = 0;
                    // count the segments first
                    while (pathIterator.Ox5l()) {
                        Ex5H type = pathIterator.GetCurrent(buffer);
                        // Each segment kind adds one control; MoveTo starts a subpath without
                        // adding one. Example: MoveTo, LineTo, LineTo, Close gives 3 segments.
                        if (type == Ex5H.LineTo || type == Ex5H.QuadTo || type == Ex5H.CubicTo || type == Ex5H.Close) {
                            segmentCount++;
                        }
                    }
                    // The iterator is reset so the second pass can visit the same elements after
                    // the counting pass used them up.
                    pathIterator.lx5r();
                    while (pathIterator.Ox5l()) {
                        switch (pathIterator.GetCurrent(buffer)) {
                            case Ex5H.MoveTo:
                                previousX = startX = buffer[0];
                                previousY = startY = buffer[1];
                                break;
                            case Ex5H.LineTo:
                                x = buffer[0];
                                y = buffer[1];
                                UpdateSegment(context, group, segmentIndex++, segmentCount, previousX, previousY, x, y);
                                previousX = x;
                                previousY = y;
                                break;
                            case Ex5H.QuadTo:
                                // Only the end point of a curve is used; the control points are
                                // ignored, so each curve segment is laid out as a straight chord.
                                x = buffer[2];
                                y = buffer[3];
                                UpdateSegment(context, group, segmentIndex++, segmentCount, previousX, previousY, x, y);
                                previousX = x;
                                previousY = y;
                                break;
                            case Ex5H.CubicTo:
                                x = buffer[4];
                                y = buffer[5];
                                UpdateSegment(context, group, segmentIndex++, segmentCount, previousX, previousY, x, y);
                                previousX = x;
                                previousY = y;
                                break;
                            case Ex5H.Close:
                                // Close draws back to the start of the current subpath, as
                                // remembered at the last MoveTo.
                                x = startX;
                                y = startY;
                                UpdateSegment(context, group, segmentIndex++, segmentCount, previousX, previousY, x, y);
                                previousX = x;
                                previousY = y;
                                break;
                        }
                    }

                    // remove old segments
                    while (segmentIndex < group.pxT3.Count) {
                        group.pxT3.RemoveAt(group.pxT3.Count - 1);
                    }
                    return;
                }
                // A null path leaves no segments at all.
                group.pxT3.Clear();
                return;
            }

            // update states
            txO9 edge = Edge;
            EdgeSegmentControlEdgeStyle edgeSegmentControlStyle = kg3m;
            // Hover is read from the group, so every segment shows the same mouse-over state for
            // the whole edge.
            bool mouseOver = group != null && group.a() != null;
            foreach (Visual o in group.pxT3) {
                EdgeSegmentControl segmentControl = o as EdgeSegmentControl;
                if (segmentControl != null) {
                    segmentControl.UpdateStateInternal(context, edge, edgeSegmentControlStyle, mouseOver);
                }
            }
        }

        private void UpdateSegment(BxAn context,
                lxAF group, int index, int segmentCount,
                double startX, double startY, double endX, double endY) {
            // check if there is a visual element in the list that can be reused for the
            // currently available data, create a new visual element otherwise
            // and add it to the list
            EdgeSegmentControl segmentControl;

            // A new layout per segment; it is stored in the wgVS and handed to Arrange, so reusing
            // one instance would leak between segments.
            m3lT segmentLayout = new m3lT();

            EdgeSegmentControlEdgeStyle edgeSegmentControlStyle = kg3m;
            double segmentThickness = e018(edgeSegmentControlStyle);
            double dx = endX - startX, dy = endY - startY, segmentLength = Math.Sqrt(dx * dx + dy * dy);
            segmentLayout.Width = segmentLength;
            segmentLayout.Height = segmentThickness;
            // For a zero-length segment, as with two equal points, the direction cannot be
            // normalized, so a fixed upward vector is used to avoid dividing by zero.
            if (segmentLength > 0) {
                // compute direction vector
                segmentLayout.UpY = -dx / segmentLength;
                segmentLayout.UpX = dy / segmentLength;
            } else {
                // set to unit vectors
                segmentLayout.UpY = -1;
                segmentLayout.UpX = 0;
            }
            double displacement = segmentThickness * 0.5;
            // The anchor sits half a thickness along minus up, so the control is centred on the
            // path line. Example: thickness 4, up (0,-1), start (0,0) gives anchor (0,2).
            segmentLayout.AnchorX = startX - segmentLayout.UpX * displacement;
            segmentLayout.AnchorY = startY - segmentLayout.UpY * displacement;
            bool autoFlip = B013(kg3m);
            // A control at this index is reused; otherwise a new one is created and appended. This
            // keeps list position equal to segment index because segments are visited in order.
            if (index < group.pxT3.Count) {
                segmentControl = (EdgeSegmentControl)group.pxT3[index];
                segmentControl.UpdateFor(context, Edge, edgeSegmentControlStyle,
                        new wgVS(segmentCount, index, segmentLayout, autoFlip && segmentLayout.UpY > 0));
            } else {
                segmentControl = edgeSegmentControlStyle.CreateControl(context, Edge);
                segmentControl.InitializeFrom(context, Edge, edgeSegmentControlStyle,
                        new wgVS(segmentCount, index, segmentLayout, autoFlip && segmentLayout.UpY > 0));
                group.Add(segmentControl);
            }
            Arrange(context, segmentControl, segmentLayout, autoFlip);
        }

        ///<summary>
        /// Layout the element within the provided surrounding.
        ///</summary>
        ///<remarks>
        /// This method does a simple FrameworkElement layout using the layout that 
        /// was offered by the renderer.
        ///</remarks>
        protected virtual void Arrange([Fxfb] BxAn context, [Fxfb] System.Windows.UIElement element,
                [Fxfb] qxot layout, bool autoFlip) {
            n37Q.O37C(context, element, layout, autoFlip);
        }

        ///<summary>
        /// Updates the provided visual to display the domain object.
        ///</summary>
        ///<param name="context">a context that contains the information about the environment to create the visual for</param>
        ///<param name="oldVisual">the old Visual that can be reused.</param>
        public virtual Visual UpdateVisual(BxAn context, Visual oldVisual) {
            // recreate if edge style was changed or the old visual cannot be reused
            Gg3F groupVisual = oldVisual as Gg3F;
            // Controls are reused only when the resolved Style is equal to the stored one; a
            // changed style resource rebuilds all segment controls.
            if (groupVisual != null && Equals(groupVisual.Xg3Y, kg3m.z0U6(context, Edge))) {
                // get path using render
                ExDs pathStyle = t01a(kg3m);
                Rxmh path = pathStyle.Renderer.d040(Edge, pathStyle);
                ig3k(context, path.qSpo(), groupVisual);
                return groupVisual;
            }
            return ((mx2Q)this).CreateVisual(context);
        }

        [CanBeNull]
        protected virtual object s01j([Fxfb] EdgeSegmentControlEdgeStyle style,
                [Fxfb] txO9 edge, [Fxfb] Type type) {
            return style.ContextLookup.Lookup(edge, type);
        }

        protected virtual bool B013([Fxfb] EdgeSegmentControlEdgeStyle style) {
            return style.AutoFlip;
        }

        protected virtual double e018([Fxfb] EdgeSegmentControlEdgeStyle style) {
            return style.SegmentThickness;
        }

        [Fxfb]
        protected virtual ExDs t01a([Fxfb] EdgeSegmentControlEdgeStyle style) {
            return style.PathStyle;
        }

        ///<summary>
        /// Yields a <see cref="Rxmh"/>-instance containing the path for this domain object.
        ///</summary>
        ///<param name="edge">the object being styled</param>
        ///<param name="style">the style being applied</param>
        public virtual Rxmh d040(txO9 edge, ExDs style) {
            // Hard cast: any other style type throws InvalidCastException here.
            ExDs pathStyle = t01a((EdgeSegmentControlEdgeStyle)style);
            return pathStyle.Renderer.d040(edge, pathStyle);
        }

        // class used to keep reference to edge style for visual recreation if required
        internal sealed class Gg3F : lxAF {
            // path for path cache test on update
            public dxfu Og3h;

            // required to check whether reuse is possible
            public System.Windows.Style Xg3Y;

            // keep hovered segment alive to make "over" property working
            private EdgeSegmentControl hoveredSegment;

            public EdgeSegmentControl a() {
                return hoveredSegment;
            }

            /// <summary>
            /// Every segment is told whether any segment of this edge is hovered, so hover shows on
            /// the whole edge.
            /// </summary>
            public void a(EdgeSegmentControl segment) {
                if (hoveredSegment != segment) {
                    foreach (Visual visual in pxT3) {
                        EdgeSegmentControl current = visual as EdgeSegmentControl;
                        if (current != null) {
                            current.UpdateMouseOverEdge(segment != null);
                        }
                    }
                    hoveredSegment = segment;
                }
            }

            protected override void OnVisualChildrenChanged(DependencyObject visualAdded,
                    DependencyObject visualRemoved) {
                base.OnVisualChildrenChanged(visualAdded, visualRemoved);
                // When the hovered control leaves the group, hover is cleared so no removed
                // control stays referenced or marked as hovered.
                if (hoveredSegment != null && hoveredSegment == visualRemoved) {
                    a(null);
                }
            }
        }
    }
}
