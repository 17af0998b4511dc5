using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Geometry;

namespace zxGs
{
    /// <summary>
    /// Installs a canvas object that renders a single point as a small dot.
    /// </summary>
    public class PointInstaller : QxAM, WVBZ
    {
        #region The actual creation method

        /// <summary>
        /// Creates the point instance.
        /// </summary>
        /// <param name="userObject">The associated data item if there is one. <c>null</c> is specified if there is no associated
        /// data item.</param>
        /// <returns>The point to visualize.</returns>
        [CanBeNull]
        protected virtual jxy3 CreatePoint([CanBeNull] object userObject)
        {
            // The base implementation always returns the point passed to the constructor and
            // ignores the data item.
            return point;
        }

        /// <summary>
        /// Adds the visualization of the point to the given canvas object group.
        /// </summary>
        public DV0m AddCanvasObject(rxOl context, uVeZ group, object item)
        {
            // A subclass may return null from CreatePoint, and then nothing is added to the group.
            jxy3 createdPoint = CreatePoint(item);
            if (createdPoint != null)
            {
                return group.AddChild(createdPoint, pointVisual);
            }
            return null;
        }
        #endregion

        #region Point Visualization

        private readonly jxy3 point;
        /// <summary>
        /// One creator serves as visual creator, bounds provider and visibility test, so Pen, Brush
        /// and UseViewCoordinates all act on this one instance.
        /// </summary>
        private readonly PointVisualCreator pointVisual = new PointVisualCreator();

        /// <summary>
        /// Initializes a new instance of the <see cref="PointInstaller"/> class.
        /// </summary>
        /// <param name="point">The point to visualize.</param>
        public PointInstaller([Fxfb] jxy3 point)
        {
            this.point = point;
        }

        /// <summary>
        /// Gets or sets the pen for drawing the outline of the point.
        /// </summary>
        [CanBeNull]
        public Pen Pen
        {
            get { return pointVisual.Pen; }
            set { pointVisual.Pen = value; }
        }

        /// <summary>
        /// Gets or sets the brush for drawing the point.
        /// </summary>
        [CanBeNull]
        public Brush Brush
        {
            get { return pointVisual.Brush; }
            set { pointVisual.Brush = value; }
        }

        /// <summary>
        /// Gets or sets whether the point is drawn in view coordinates rather than in world coordinates.
        /// </summary>
        [DefaultValue(true)]
        public bool UseViewCoordinates
        {
            get { return pointVisual.UseViewCoordinates; }
            set { pointVisual.UseViewCoordinates = value; }
        }

        /// <summary>
        /// Creates the visual representation of a point.
        /// </summary>
        private class PointVisualCreator : TV0D, Lx1I, mx2Q, v3CP
        {
            /// <summary>
            /// Creates a new instance located at the origin.
            /// </summary>
            public PointVisualCreator()
            {
                // The location starts at the origin and is overwritten from the item whenever a
                // lookup method is called.
                location = new PxrR(0d, 0d);
            }

            public RectD GetBounds(rxOl context)
            {
                if (UseViewCoordinates)
                {
                    BxAn renderContext = context as BxAn;
                    // Without a render context, the transform is taken from the general context,
                    // so bounds can be computed outside of rendering.
                    if (renderContext == null)
                    {
                        PointD viewPoint = context.Q0Zo.ExNo(cxou.Ux5E(location)); // the screen position
                        double radius = 3d;
                        // All four corners of the 6-pixel view square are mapped back into world
                        // coordinates, so the bounds stay correct even if that mapping is not
                        // axis-aligned.
                        return RectD.Empty + context.Q0Zo.kxNa(viewPoint - new PointD(radius, radius)) +
                            context.Q0Zo.kxNa(viewPoint + new PointD(-radius, radius)) +
                            context.Q0Zo.kxNa(viewPoint + new PointD(radius, -radius)) +
                            context.Q0Zo.kxNa(viewPoint + new PointD(radius, radius));
                    }
                    else
                    {
                        PointD viewPoint = renderContext.r05J(cxou.Ux5E(location)); // the screen position
                        Transform transform = renderContext.w056;
                        double radius = 3d;
                        // Same corner mapping as above, but through the render context's
                        // transform, which also places the view-mode group.
                        return RectD.Empty + TransformPoint(viewPoint - new PointD(radius, radius), transform) +
                            TransformPoint(viewPoint + new PointD(-radius, radius), transform) +
                            TransformPoint(viewPoint + new PointD(radius, -radius), transform) +
                            TransformPoint(viewPoint + new PointD(radius, radius), transform);
                    }
                }
                else
                {
                    // Dividing by the zoom keeps the dot 6 pixels wide on screen in world mode: at
                    // zoom 4 the scale is 0.25 and the bounds are 1.5 world units wide, centered
                    // on the location.
                    double scale = 1.0d / context.B0Zl;
                    return new RectD(location.X - (3 * scale), location.Y - (3 * scale), 6 * scale, 6 * scale);
                }
            }

            private PointD TransformPoint(PointD point, GeneralTransform transform)
            {
                return (PointD)transform.Transform((Point)point);
            }

            /// <summary>
            /// Creates the visual presentation of the point.
            /// </summary>
            /// <param name="context">Describes information important for rendering.</param>
            /// <returns>The visual that renders the point.</returns>
            public Visual CreateVisual(BxAn context)
            {
                if (!UseViewCoordinates)
                {
                    double scale = 1.0d / context.B0Zl;
                    Ellipse worldEllipse = new Ellipse
                    {
                        Width = 6 * scale,
                        Height = 6 * scale,
                        Fill = Brush
                    };
                    worldEllipse.Stroke = Pen != null ? Pen.Brush : null;
                    // The pen thickness is scaled like the size so the outline also keeps its
                    // screen width; with no pen the thickness is 1.
                    worldEllipse.StrokeThickness = Pen != null ? Pen.Thickness * scale : 1;
                    dxTS.NxTe(worldEllipse, (Rect)GetBounds(context));
                    // The scale is stored on the ellipse so UpdateVisual can detect a zoom change
                    // and tell this world-mode visual from the view-mode group.
                    dxTS.axTM<double>(worldEllipse, scale);
                    return worldEllipse;
                }
                Ellipse viewEllipse = new Ellipse
                {
                    Width = 6,
                    Height = 6,
                    Fill = Brush
                };
                dxTS.sxT0(viewEllipse, Pen);
                // In view mode the ellipse is positioned in view coordinates, a 6 by 6 square
                // centered on the mapped location; the wrapping group's transform then places it
                // on the canvas.
                dxTS.NxTe(viewEllipse, (Rect)RectD.Kxrp(context.r05J(cxou.Ux5E(location)), new SizeD(6, 6)));
                return new lxAF
                {
                    Transform = context.w056,
                    pxT3 = { viewEllipse }
                };
            }

            /// <summary>
            /// Changes an existing visual to reflect changes of the model data.
            /// </summary>
            /// <param name="context">Describes information important for rendering.</param>
            /// <param name="oldVisual">The visual created in the last call
            /// to <see cref="CreateVisual"/>.</param>
            /// <returns>The updated visual.</returns>
            public Visual UpdateVisual(BxAn context, Visual oldVisual)
            {
                object storedScale = dxTS.RxTB<object>(oldVisual);
                // The stored scale tells the two modes apart: a double means a world-coordinate
                // ellipse, null means a view-coordinate group. If the mode changed since creation,
                // the old visual has the wrong shape and is rebuilt.
                if ((storedScale is double && UseViewCoordinates) || (storedScale == null && !UseViewCoordinates))
                    return CreateVisual(context);
                if (storedScale is double)
                {
                    Ellipse ellipse = (Ellipse)oldVisual;
                    double scale = 1.0d / context.B0Zl;
                    double oldScale = (double)storedScale;
                    RectD bounds = GetBounds(context);
                    // Size and stroke thickness only change when the zoom changed; at zoom 2 the
                    // scale is 0.5, so the ellipse is 3 units wide and looks 6 pixels wide on
                    // screen.
                    if (oldScale != scale)
                    {
                        ellipse.Width = 6 * scale;
                        ellipse.Height = 6 * scale;
                        ellipse.StrokeThickness = Pen != null ? Pen.Thickness * scale : 1;
                        dxTS.axTM<double>(ellipse, scale);
                    }
                    if (ellipse.Fill != Brush)
                    {
                        ellipse.Fill = Brush;
                    }
                    if (ellipse.Stroke != (Pen != null ? Pen.Brush : null))
                    {
                        ellipse.Stroke = Pen != null ? Pen.Brush : null;
                    }
                    // Placement is refreshed on every update because the location may have
                    // changed, even when the zoom did not.
                    dxTS.NxTe(ellipse, (Rect)bounds);
                }
                else
                {
                    lxAF visual = (lxAF)oldVisual;
                    Ellipse ellipse = (Ellipse)visual.pxT3[0];
                    // The transform is only reassigned when it differs, to avoid needless changes
                    // to the visual tree.
                    if (visual.Transform != context.w056)
                    {
                        visual.Transform = context.w056;
                    }
                    dxTS.sxT0(ellipse, Pen);
                    if (ellipse.Fill != Brush)
                    {
                        ellipse.Fill = Brush;
                    }
                    // The view position follows both the location and the current view transform,
                    // so it is recomputed on every update.
                    dxTS.NxTe(ellipse, (Rect)RectD.Kxrp(context.r05J(cxou.Ux5E(location)), new SizeD(6, 6)));
                }

                return oldVisual;
            }

            /// <summary>
            /// Determines whether the point is visible in the given rectangle.
            /// </summary>
            public bool IsVisible(rxOl context, RectD rectangle)
            {
                // Visibility uses the same bounds as GetBounds, so in both modes it depends on the
                // current zoom.
                return GetBounds(context).Pxrv(rectangle);
            }

            /// <summary>
            /// Takes over the location of the given point and returns this instance.
            /// </summary>
            public mx2Q GetVisualCreator(object item)
            {
                // The single creator instance is shared, so every lookup copies the item's
                // location into it before it is used. The item must be a jxy3 or the cast throws.
                cxou.sx5P(location, (jxy3)item);
                return this;
            }

            public bool E06I(rxOl context, DV0m canvasObject)
            {
                return true;
            }

            /// <summary>
            /// Takes over the location of the given point and returns this instance
            /// as provider of the bounds.
            /// </summary>
            /// <param name="item">The point provided when creating the visual creator.</param>
            /// <returns>This instance.</returns>
            public Lx1I GetBoundsProvider(object item)
            {
                cxou.sx5P(location, (jxy3)item);
                return this;
            }

            /// <summary>
            /// Takes over the location of the given point and returns this instance
            /// for visibility tests.
            /// </summary>
            /// <param name="item">The point provided when creating the visual creator.</param>
            /// <returns>This instance.</returns>
            public v3CP GetVisibilityTestable(object item)
            {
                cxou.sx5P(location, (jxy3)item);
                return this;
            }

            /// <summary>
            /// Returns an instance that is never hit.
            /// </summary>
            public ix1k GetHitTestable(object item)
            {
                // The dot never takes part in hit tests, so clicks pass through to whatever lies
                // below it.
                return Vxka.Yxkf;
            }

            private readonly PxrR location;
            [CanBeNull]
            public Brush Brush = System.Windows.Media.Brushes.Black;
            [CanBeNull]
            public Pen Pen = zaldaNia.Controls.Pens.White;
            public bool UseViewCoordinates = true;
        }
        #endregion
    }
}
