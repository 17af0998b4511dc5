using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using System.Reflection;
using System;

namespace zxGs
{
    /// <summary>
    /// A node style implementation based on <see cref="System.Windows.Media.Visual"/>s
    /// created by method call.
    /// Method <see cref="CreateVisual"/> must be overridden to adjust the display
    /// for a certain node.
    /// </summary>
    /// <see cref="CreateVisual"/>
    public abstract class AbstractNodeStyleRenderer<TVisual> : Fxkm, System.ICloneable where TVisual : System.Windows.Media.Visual
    {
        /// <summary>
        /// Creates the visual for a given node.
        /// </summary>
        /// <param name="context">The render context to create the visual for.</param>
        /// <param name="node">The node to create the visual for</param>
        /// <returns>The visual for the given node.</returns>
        [CanBeNull]
        protected abstract TVisual CreateVisual([Fxfb] BxAn context, [Fxfb] INode node);

        /// <summary>The renderer that will create the rendering for this style.</summary>
        private readonly AbstractNodeStyleRenderer<TVisual>.StyleRenderer renderer = new AbstractNodeStyleRenderer<TVisual>.StyleRenderer();

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractNodeStyleRenderer{TVisual}"/> class.
        /// </summary>
        protected AbstractNodeStyleRenderer()
        {
        }

        /// <summary>
        /// Gets the actual renderer that will be used to render the node.
        /// </summary>
        /// <value>The renderer.</value>
        public Nxna Renderer
        {
            get { return renderer; }
        }

        /// <summary>
        /// Updates the visual for a given node.
        /// </summary>
        /// <remarks>
        /// The default implementation creates a new visual.
        /// </remarks>
        /// <param name="context">The render context.</param>
        /// <param name="oldVisual">The visual that has been created previously.</param>
        /// <param name="node">The node to update the visual for.</param>
        /// <returns>The visual for the given node.</returns>
        [CanBeNull]
        protected virtual TVisual UpdateVisual([Fxfb] BxAn context, [Fxfb] TVisual oldVisual, [Fxfb] INode node)
        {
            return CreateVisual(context, node);
        }

        /// <summary>
        /// Queries the bounds of the visualization provided by this style.
        /// </summary>
        /// <param name="context">The render context to get the bounds for.</param>
        /// <param name="node">The node.</param>
        /// <returns>The bounds rectangle.</returns>
        protected virtual RectD GetBounds([Fxfb] rxOl context, [Fxfb] INode node)
        {
            return mxor.cxoI(node.Layout);
        }

        /// <summary>
        /// Tests whether the visualization intersects a given box.
        /// </summary>
        /// <param name="context">The render context to check for.</param>
        /// <param name="rectangle">The rectangle to check against.</param>
        /// <param name="node">The node.</param>
        /// <returns>Whether there is an overlap</returns>
        protected virtual bool IsVisible([Fxfb] rxOl context, RectD rectangle,
          [Fxfb] INode node)
        {
            return GetBounds(context, node).Pxrv(rectangle);
        }

        /// <summary>
        /// Hit-tests this instance.
        /// </summary>
        /// <param name="context">The context holding information about the hit test.</param>
        /// <param name="location">The (world) coordinates of the location to test.</param>
        /// <param name="node">The node.</param>
        /// <returns>true, iff the styled instance is hit.</returns>
        protected virtual bool IsHit([Fxfb] ex9E context, PointD location, [Fxfb] INode node)
        {
            var outline = D09b(node);
            if (outline!=null)
            {
                if (outline.bxdD(location))
                {
                    return true;
                }
                return outline.nxLV(location, context.R0Zr);
            }

            var layout = node.Layout;

            return mxor.sxoX(layout.X, layout.Y, layout.Width, layout.Height, location.X, location.Y, context.R0Zr);

        }

        /// <summary>
        /// Tests whether the visualization intersects the given box.
        /// </summary>
        /// <param name="context">The context holding information about the hit test.</param>
        /// <param name="box">The world bounds to test against.</param>
        /// <param name="node">The node.</param>
        /// <returns>Whether the element intersects the given box.</returns>
        protected virtual bool IsInBox([Fxfb] ex9E context, RectD box, [Fxfb] INode node)
        {
            return GetBounds(context, node).Pxrv(box);
        }

        /// <summary>
        /// Checks for intersection of this instance with the given path.
        /// </summary>
        /// <param name="context">The context holding information about the hit test.</param>
        /// <param name="path">The world coordinates of the path to test against.</param>
        /// <param name="node">The node.</param>
        /// <returns>Whether the element intersects the given path</returns>
        protected virtual bool IsInPath([Fxfb] ex9E context, [Fxfb] dxfu path,
          [Fxfb] INode node)
        {
            return path.DxLx((GxoV)GetBounds(context, node), context.R0Zr);
        }

        /// <summary>
        /// Provides user defined context information.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="type">The context type to query.</param>
        /// <returns>The renderer if the type is matching else <code>null</code></returns>
        [CanBeNull]
        protected virtual object Lookup([Fxfb] INode node, [Fxfb] Type type)
        {
            // Only the inner renderer is served, and only for types it implements; all other
            // queries return null.
            if (type.IsInstanceOfType(renderer))
                return renderer;
            else
                return null;
        }

        /// <summary>
        /// Calculates an intersection of the given line segment with
        /// the style's outline.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="inner">The coordinates of the start point.</param>
        /// <param name="outer">The coordinates of the end point.</param>
        /// <returns>
        /// The intersection point, or <see langword="null"/>
        /// if there is no such intersection.
        /// </returns>
        [CanBeNull]
        protected virtual PointD? v09M([Fxfb] INode node,
          PointD inner,
          PointD outer)
        {
            dxfu outline = D09b(node);
            if (outline!=null)
            {
                // The segment runs from outer toward inner here, so position is a fraction
                // measured from outer; 0.5 on (100,0)-(0,0) would give (50,0).
                double position = outline.mxdg(outer, inner, 0.5);
                if (position < double.PositiveInfinity)
                {
                    return outer + position * (inner - outer);
                }
            }
            else
            {
                // Without an outline the crossing with the layout rectangle is used; with an
                // outline but no crossing, null is returned.
                RectD bounds = mxor.cxoI(node.Layout);
                return bounds.Oxrk(inner, outer);
            }
            return null;
        }

        /// <summary>
        /// Tests whether the given point is inside the outline of the node.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> when the point is inside the outline of this
        /// geometry, <see langword="false"/> otherwise.
        /// </returns>
        protected virtual bool V09B([Fxfb] INode node, PointD point)
        {
            dxfu outline = D09b(node);
            if (outline == null) return mxor.QxoU(node.Layout, point);

            return outline.bxdD(point);
        }

        /// <summary>
        /// Queries the node's outline.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>A path enclosing the node, or <see langword="null"/> to use the node's layout.</returns>
        [CanBeNull]
        protected virtual dxfu D09b([Fxfb] INode node)
        {
            return null;
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>The clone of this instance.</returns>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Implementation class that combines the different interfaces and forwards to the actual
        /// style methods.
        /// </summary>
        private sealed class StyleRenderer : Nxna, mx2Q, Lx1I, v3CP, ix1k, ixDF, DxDI, VxaX,
          MxnN
        {
            /// <summary>
            /// node and style are overwritten on every Get* call, so the renderer reflects only the
            /// most recent query.
            /// </summary>
            private INode node;
            private AbstractNodeStyleRenderer<TVisual> style;

            public mx2Q GetVisualCreator(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            public Lx1I GetBoundsProvider(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            public v3CP GetVisibilityTestable(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            public ix1k GetHitTestable(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            public ixDF GetMarqueeTestable(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            public VxaX GetContext(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            public MxnN a04t(INode node, Fxkm style)
            {
                this.node = node;
                this.style = (AbstractNodeStyleRenderer<TVisual>)style;
                return this;
            }

            System.Windows.Media.Visual mx2Q.CreateVisual(BxAn context)
            {
                return this.style.CreateVisual(context, this.node);
            }

            System.Windows.Media.Visual mx2Q.UpdateVisual(BxAn context,
              System.Windows.Media.Visual oldVisual)
            {
                // An old visual of another type can't be passed to UpdateVisual, so a fresh one is
                // created.
                return oldVisual is TVisual
                  ? (System.Windows.Media.Visual)this.style.UpdateVisual(context, (TVisual)oldVisual, this.node)
                  : (System.Windows.Media.Visual)this.style.CreateVisual(context, this.node);
            }

            RectD Lx1I.GetBounds(rxOl context)
            {
                return this.style.GetBounds(context, this.node);
            }

            bool v3CP.IsVisible(rxOl context, RectD rectangle)
            {
                return this.style.IsVisible(context, rectangle, this.node);
            }

            bool ix1k.IsHit(ex9E context, PointD location)
            {
                return this.style.IsHit(context, location, this.node);
            }

            bool ixDF.IsInBox(ex9E context, RectD box)
            {
                return this.style.IsInBox(context, box, this.node);
            }

            bool DxDI.IsInPath(ex9E context, dxfu path)
            {
                return this.style.IsInPath(context, path, this.node);
            }

            object VxaX.Lookup(Type type)
            {
                object obj = this.style.Lookup(this.node, type);
                // DxDI is answered with this renderer when the style's lookup returns nothing, so
                // lasso testing still works for subclasses that don't override Lookup.
                return obj == null
                  ? type == typeof(DxDI) ? (object)this : (object)null
                  : obj;
            }

            PointD? MxnN.v09M(PointD inner, PointD outer)
            {
                return this.style.v09M(this.node, inner, outer);
            }

            bool MxnN.V09B(PointD point)
            {
                return this.style.V09B(this.node, point);
            }

            dxfu MxnN.D09b()
            {
                return this.style.D09b(this.node);
            }
        }
    }
}
