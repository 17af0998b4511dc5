using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// Specialized image style renderer that uses <see cref="ImageNodeStyle"/> instances to provide
    /// the rendering.
    /// </summary>
    /// <remarks>
    /// This implementation uses an <see cref="Image"/> instance as rendering primitive.
    /// </remarks>
    /// <seealso cref="ImageNodeStyle"/>
    public class ImageNodeStyleRenderer : INodeStyleRenderer, IShapeGeometry, IBoundsProvider, IVisibilityTestable, IMarqueeTestable, ILassoTestable, IHitTestable, IContext, IVisualCreator
    {
        /// <summary>
        /// Mutable state set by each Get* call; every IVisualCreator, IHitTestable and similar
        /// object returned is this same instance, bound to the most recent node and style.
        /// </summary>
        private ImageNodeStyle imageStyle;
        private INode node;

        /// <summary>
        /// The image node to render.
        /// </summary>
        [NotNull]
        protected INode Node
        {
            get { return node; }
            set { node = value; }
        }

        /// <summary>
        /// The image node style to render.
        /// </summary>
        [NotNull]
        protected ImageNodeStyle ImageStyle
        {
            get { return imageStyle; }
            set { imageStyle = value; }
        }

        /// <summary>
        /// Hook that is called after the node and the style have been assigned.
        /// </summary>
        protected virtual void ReInitialize()
        {
        }

        /// <summary>
        /// Factory method to return the visual creator to use for the given node model item
        /// and node style.
        /// </summary>
        /// <param name="node">The node to create a <see cref="IVisualCreator"/> for.</param>
        /// <param name="style">The style instance to retrieve the necessary rendering properties from.</param>
        /// <returns>The <see cref="IVisualCreator"/> instance to use or <see cref="VoidVisual.Instance"/> if this
        /// visual should not be created.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IVisualCreator GetVisualCreator(INode node, INodeStyle style)
        {
            // Styles of any other type get the void result instead of an exception, and the
            // renderer's state is left as it was.
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                // Unlike the visibility and context lookups, this path calls the ReInitialize
                // hook.
                ReInitialize();
                return this;
            }
            return VoidVisual.Instance;
        }

        /// <summary>
        /// Gets the factory that is used to create visual bounds information for the given node.
        /// </summary>
        /// <param name="node">The node model item that should be renderered with the given style.</param>
        /// <param name="style">The style to use.</param>
        /// <returns>The bounds provider for the given node and style.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IBoundsProvider GetBoundsProvider(INode node, INodeStyle style)
        {
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                ReInitialize();
                return this;
            }
            return VoidBoundsProvider.Instance;
        }

        /// <summary>
        /// Gets the <see cref="IHitTestable"/> for the given node and style.
        /// </summary>
        /// <returns>The hit test implementation. This implementation returns <see cref="ImageNodeStyleRenderer"/>.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IHitTestable GetHitTestable(INode node, INodeStyle style)
        {
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                ReInitialize();
                return this;
            }
            return Styles.VoidHitTestable.Instance;
        }

        /// <summary>
        /// Gets the <see cref="IMarqueeTestable"/> for the given node and style.
        /// </summary>
        /// <returns>The marquee selection implementation. This implementation returns <see cref="ImageNodeStyleRenderer"/>.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IMarqueeTestable GetMarqueeTestable(INode node, INodeStyle style)
        {
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                ReInitialize();
                return this;
            }
            return Styles.VoidMarqueeTestable.Instance;
        }

        /// <summary>
        /// Gets the <see cref="IVisibilityTestable"/> for the given node and style.
        /// </summary>
        /// <returns>The visibility test implementation. This implementation returns <see cref="ImageNodeStyleRenderer"/>.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IVisibilityTestable GetVisibilityTestable(INode node, INodeStyle style)
        {
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                return this;
            }
            return Styles.VoidVisibilityTestable.Instance;
        }

        /// <summary>
        /// Gets the context that is used for this node model item, style, etc.
        /// </summary>
        /// <param name="node">The node</param>
        /// <param name="style">The style</param>
        /// <returns>The context instance to use or <see cref="VoidContext.Instance"/> if this cannot
        /// handle the style.</returns>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IContext GetContext(INode node, INodeStyle style)
        {
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                return this;
            }
            return Styles.VoidContext.Instance;
        }

        /// <summary>
        /// Returns this renderer if it is an instance of the requested type.
        /// </summary>
        public virtual object Lookup(System.Type type)
        {
            // Returns this renderer bound to whatever node and style were last assigned; the
            // caller has to have called GetContext first, or Node is null.
            if (type.IsInstanceOfType(this))
            {
                ReInitialize();
                return this;
            }
            return null;
        }

        /// <summary>
        /// Checks whether the node layout intersects the given rectangle.
        /// </summary>
        /// <param name="context">The context that this painting operation should be considering.</param>
        /// <param name="rectangle">The rectangle to check.</param>
        /// <returns>True if the bounds are intersecting (visible), false otherwise.</returns>
        /// <remarks>
        /// Note that this implementation does not actually consider the clip bounds provided by <paramref name="context"/>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsVisible(ICanvasContext context, RectD rectangle)
        {
            IRectangle bounds = node.Layout;
            // Tests the full layout even with KeepAspectRatio, so a letterboxed image can count as
            // visible when only its empty margin is on screen.
            bool visible = rectangle.Intersects(new RectD(bounds));
            return visible;
        }

        /// <summary>
        /// Returns the bounds of the rendered image.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual RectD GetBounds(ICanvasContext context)
        {
            return CalculateBounds(GetImageForRendering());
        }

        #region Outline shape API

        /// <inheritdoc/>
        public virtual IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
        {
            if (style is ImageNodeStyle)
            {
                this.imageStyle = (ImageNodeStyle) style;
                this.node = node;

                ReInitialize();
                return this;
            }
            return VoidShapeGeometry.Instance;
        }

        /// <summary>
        /// Edge intersection with the image bounds when no outline shape is set: returns p if p
        /// already lies outside, and null if both points lie inside.
        /// </summary>
        private PointD? DefaultGetIntersection(PointD p, PointD q)
        {
            RectD rect = CalculateBounds(GetImageForRendering());
            if (!rect.Contains(p, 0))
            {
                // the inner point is outside - return it
                return p;
            }
            if (rect.Contains(q, 0))
            {
                // both points are inside
                return null;
            }
            return rect.Intersection(p, q);
        }

        #endregion

        #region Layout and rendering

        /// <summary>
        /// The current layout of the associated node.
        /// </summary>
        [NotNull]
        public IRectangle Layout
        {
            get { return Node.Layout; }
        }

        /// <summary>
        /// Returns the image that is to be rendered.
        /// </summary>
        /// <returns>The image to render.</returns>
        [NotNull]
        protected virtual ImageSource GetImageForRendering()
        {
            return ImageStyle.Image;
        }

        /// <summary>
        /// Gets whether to keep the aspect ration of the rendered image.
        /// </summary>
        /// <returns><code>true</code> if the aspect ratio should be kept.</returns>
        protected virtual bool KeepsAspectRation()
        {
            return ImageStyle.KeepAspectRatio;
        }

        /// <summary>
        /// Factory method that creates a visual rendering based on the current style, etc. parameters.
        /// </summary>
        /// <param name="context">The context to use for the visual.</param>
        /// <returns>The visual instance used in actual rendering.</returns>
        public virtual Visual CreateVisual(IRenderContext context)
        {
            var img = new Image
            {
                Stretch = Stretch.Fill,
                Source = GetImageForRendering(),
            };

            // With KeepAspectRatio the image is placed in a centred sub-rectangle of the layout,
            // so Stretch.Fill never distorts it.
            var rect = (System.Windows.Rect) CalculateBounds(img.Source);
            img.Measure(rect.Size);
            img.Arrange(rect);

            PVisualWrapper.SetBounds(img, rect);

            return img;
        }

        /// <summary>
        /// Updates the visual that painted the node in a previous paint operation.
        /// </summary>
        /// <remarks>
        /// This implementation tries to re-use old Visual instances as much as possible instead of creating
        /// new Visual instances, i.e. it tries to adapt the old <paramref name="oldVisual"/> to the new style parameters.
        /// In the worst case, e.g. when the oldVisual is not compatible with the current parameters, this method
        /// falls back to <see cref="ImageNodeStyleRenderer.CreateVisual"/> to create a new instance.
        /// </remarks>
        public virtual Visual UpdateVisual(IRenderContext context, Visual oldVisual)
        {
            var img = oldVisual as Image;
            if (img != null)
            {
                img.Source = GetImageForRendering();
                img.Stretch = Stretch.Fill;

                var rect = (System.Windows.Rect) CalculateBounds(img.Source);
                // avoid update if possible
                if (img.ActualWidth != rect.Width || img.ActualHeight != rect.Height) {
                    img.Measure(rect.Size);
                }
                img.Arrange(rect);

                PVisualWrapper.SetBounds(img, rect);

                return img;
            }
            // Any old visual that is not an Image, including null, is replaced by a new one.
            return CreateVisual(context);
        }

        /// <summary>
        /// Calculates the appropriate bounds of a node.
        /// </summary>
        private RectD CalculateBounds([CanBeNull] ImageSource image)
        {
            // A null image or aspect ratio turned off means the image fills the whole layout.
            if (image == null || !KeepsAspectRation())
            {
                return RectangleExtensions.ToRectD(Node.Layout);
            }
            return MapImageRectangleToNode(image);
        }

        /// <summary>
        /// Maps an image to a rectangle that is as large as possible given the node layout.
        /// </summary>
        /// <param name="image">The image that should be rendered.</param>
        /// <returns>The calculated bounds.</returns>
        /// <seealso cref="ImageNodeStyle.KeepAspectRatio"/>
        protected virtual RectD MapImageRectangleToNode([NotNull] ImageSource image)
        {
            IRectangle layout = Node.Layout;
            var size = new SizeD(image.Width, image.Height);
            // A zero or negative image size would give an infinite or negative scale, so it falls
            // back to the whole layout.
            if (size.Width <= 0 || size.Height <= 0)
            {
                return new RectD(layout.X, layout.Y, layout.Width, layout.Height);
            }
            var bounds = RectangleExtensions.GetSize(layout);
            var scaleX = bounds.Width/size.Width;
            var scaleY = bounds.Height/size.Height;
            // The smaller factor keeps the image inside the layout, e.g. a 200x100 image in a
            // 100x100 layout scales by 0.5 to 100x50, centred so 25 is left above and below.
            var scale = Math.Min(scaleX, scaleY);
            var scaled = size*scale;
            return RectD.FromCenter(RectangleExtensions.GetCenter(layout), scaled);
        }

        # region Hit testing

        ///<inheritdoc/>
        public virtual bool IsHit(IInputModeContext context, PointD p)
        {
            // Quick reject against the layout widened by the hit radius; every finer bounds below
            // lies inside the layout.
            if (!RectangleExtensions.Contains(Layout.X, Layout.Y, Layout.Width, Layout.Height, p.X, p.Y, context.HitTestRadius))
            {
                return false;
            }
            RectD bounds = CalculateBounds(GetImageForRendering());
            GeneralPath outline = GeomUtilities.GetOutlineShape(imageStyle.OutlineShape, bounds);
            if (outline != null)
            {
                if (outline.AreaContains(p, context.HitTestRadius))
                {
                    return true;
                }
                return outline.PathContains(p, context.HitTestRadius);
            }
            // Without an outline and without aspect ratio the image covers the whole layout, which
            // already passed.
            if (!KeepsAspectRation())
            {
                return true;
            }
            return RectangleExtensions.Contains(bounds.X, bounds.Y, bounds.Width, bounds.Height, p.X, p.Y, context.HitTestRadius);
        }

        ///<inheritdoc/>
        public virtual bool IsInBox(IInputModeContext context, RectD box)
        {
            if (!box.Intersects(new RectD(Layout)))
            {
                return false;
            }
            Shape shape = imageStyle.OutlineShape;
            if (shape == null)
            {
                if (KeepsAspectRation())
                {
                    // layout fully inside the box
                    IRectangle layout = Layout;
                    // A box holding the whole layout also holds the smaller image bounds, so the
                    // exact check is skipped.
                    if (box.Contains(RectangleExtensions.GetTopLeft(layout), 0) && box.Contains(RectangleExtensions.GetBottomRight(layout), 0))
                    {
                        return true;
                    }
                    return box.Intersects(CalculateBounds(GetImageForRendering()));
                }
                return true;
            }
            RectD bounds = CalculateBounds(GetImageForRendering());
            if (box.Contains(bounds.TopLeft, 0) && box.Contains(bounds.BottomRight, 0))
            {
                return true;
            }
            // FindOutlineShape may return null; GetOutlineShape is then used as the fallback.
            GeneralPath outline = GeomUtilities.FindOutlineShape(shape, bounds);
            if (outline == null)
            {
                return GeomUtilities.GetOutlineShape(shape, bounds).IntersectsBox(box, context.HitTestRadius);
            }
            // check more accurately
            return outline.IntersectsBox(box, context.HitTestRadius);
        }

        ///<inheritdoc/>
        public virtual bool IsInPath(IInputModeContext context, GeneralPath path)
        {
            var rect = RectangleExtensions.ToRectD(Layout);
            // outside path bounds
            if (!path.Intersects(rect, context.HitTestRadius))
            {
                return false;
            }
            Shape shape = imageStyle.OutlineShape;
            if (shape == null)
            {
                // aspect ratio constant
                if (KeepsAspectRation())
                {
                    var imageBounds = CalculateBounds(GetImageForRendering());
                    if (path.Contains(imageBounds.TopLeft) && path.Contains(imageBounds.BottomRight))
                    {
                        return true;
                    }
                    return path.Intersects(imageBounds, context.HitTestRadius);
                }
                return true;
            }
            var target = CalculateBounds(GetImageForRendering());
            // inside path
            if (path.Contains(target.TopLeft) && path.Contains(target.BottomRight))
            {
                return true;
            }
            GeneralPath outline = GeomUtilities.FindOutlineShape(shape, target);
            if (outline == null)
            {
                outline = GeomUtilities.GetOutlineShape(shape, target);
            }
            // A filled path's geometry, so lasso containment means the outline overlaps the
            // lasso's enclosed area.
            System.Windows.Media.Geometry bounds1D = path.CreateGeometry(null, PathType.Filled);
            System.Windows.Media.Geometry bounds2D = outline.CreateGeometry(null, PathType.Filled);

            if (bounds1D.FillContainsWithDetail(bounds2D, context.HitTestRadius, ToleranceType.Absolute) != IntersectionDetail.Empty)
            {
                return true;
            }

            // The outline also counts when it only touches the lasso's edge within the hit radius;
            // the pen is used only as the stroke for this test.
            return bounds1D.StrokeContainsWithDetail(zaldaNia.Controls.Pens.Black, bounds2D, context.HitTestRadius, ToleranceType.Absolute) != IntersectionDetail.Empty;
        }

        #endregion

        #region Curve intersection

        /// <inheritdoc/>
        /// <remarks>
        /// Determines the intersection of the line (p, q) with the
        /// outline of the rendered image.
        /// </remarks>
        public virtual PointD? GetIntersection(PointD p, PointD q)
        {
            Shape shape = ImageStyle.OutlineShape;
            if (shape == null)
            {
                return DefaultGetIntersection(p, q);
            }
            RectD bounds = CalculateBounds(GetImageForRendering());
            if (shape is Ellipse)
            {
                // Only a filled ellipse matches the bounds exactly; any other stretch falls
                // through to the general path.
                if (shape.Stretch == Stretch.Fill)
                {
                    return EllipseD.GetIntersection(bounds, p, q);
                }
            }
            else if (shape is Rectangle)
            {
                var rct = (Rectangle) shape;
                // A filled rectangle without rounded corners is exactly the bounds, so the plain
                // rectangle intersection is enough.
                if (rct.Stretch == Stretch.Fill
                    && rct.RadiusX == 0
                    && rct.RadiusY == 0)
                {
                    return bounds.Intersection(p, q);
                }
            }
            GeneralPath outline = GeomUtilities.GetOutlineShape(shape, bounds);
            if (outline == null)
            {
                return DefaultGetIntersection(p, q);
            }
            // The factor is a fraction of the segment from p to q; infinity means no crossing, so
            // null is returned.
            double factor = outline.FindLineIntersection(p, q, 1);
            if (!(factor < double.PositiveInfinity))
            {
                return null;
            }
            return new PointD(p.X + (q.X - p.X) * factor, p.Y + (q.Y - p.Y) * factor);
        }

        #endregion region

        #region Inside test

        /// <inheritdoc/>
        public virtual bool IsInside(PointD p)
        {
            RectD bounds = RectangleExtensions.ToRectD(Layout);
            if (!bounds.Contains(p, 0))
            {
                return false;
            }
            Shape shape = imageStyle.OutlineShape;
            if (shape == null)
            {
                if (KeepsAspectRation())
                {
                    bounds = CalculateBounds(GetImageForRendering());
                    return bounds.Contains(p, 0);
                }
                return true;
            }
            bounds = CalculateBounds(GetImageForRendering());
            if (shape is Ellipse && shape.Stretch == Stretch.Fill)
            {
                return EllipseD.Contains(bounds, p, 0);
            }
            GeneralPath outline = GeomUtilities.FindOutlineShape(shape, bounds);
            if (outline != null)
            {
                return outline.AreaContains(p, 1);
            }
            // A filled rectangle outline equals the image bounds, so only they need to contain p.
            if (shape is Rectangle && shape.Stretch == Stretch.Fill)
            {
                return bounds.Contains(p, 0);
            }
            // Lays the shape out in a unit square so p can be mapped to 0..1 coordinates; e.g. a
            // point 50 in from the left of a 200-wide box maps to 0.25.
            shape.Measure(new System.Windows.Size(1, 1));
            shape.Arrange(new System.Windows.Rect(0, 0, 1, 1));
            return shape.RenderedGeometry.FillContains(
                new System.Windows.Point((p.X - bounds.X) / bounds.Width, (p.Y - bounds.Y) / bounds.Height),
                0.5 / Math.Max(1, Math.Max(bounds.Width, bounds.Height)), ToleranceType.Absolute);
        }
        #endregion

        /// <summary>
        /// Gets the outline information for the given node.
        /// </summary>
        public virtual GeneralPath GetOutline()
        {
            var bounds = CalculateBounds(GetImageForRendering());
            var shapeGeometry = GeomUtilities.GetOutlineShape(imageStyle.OutlineShape, bounds);

            if (shapeGeometry!= null)
            {
                return shapeGeometry;
            }
            // With no outline shape the outline is the rectangle of the image bounds.
            var voidShapeGeometry = new GeneralPath(4);
            voidShapeGeometry.AppendRectangle(bounds, false);
            return voidShapeGeometry;
        }

        #endregion
    }
}
