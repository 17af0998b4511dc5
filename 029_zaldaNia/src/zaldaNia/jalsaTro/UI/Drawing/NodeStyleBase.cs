using System;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// A node style that uses visuals of type <typeparamref name="TVisual" />.
    /// </summary>
    public abstract class NodeStyleBase<TVisual> : INodeStyle where TVisual : Visual
    {
        /// <summary>
        /// One adapter instance serves every node this style draws; it is retargeted on each
        /// renderer request, so it is not safe for concurrent use or for holding two returned
        /// interfaces for different nodes at once.
        /// </summary>
        private readonly ICanvasObjectInstaller<INode> adapter = new NodeStyleAdapter();

        /// <summary>
        /// A renderer implementation that delegates all calls to this style.
        /// </summary>
        public INodeStyleRenderer Renderer
        {
            get
            {
                // The adapter is created as NodeStyleAdapter, which implements INodeStyleRenderer,
                // so this cast always succeeds.
                return (INodeStyleRenderer) adapter;
            }
        }

        /// <summary>
        /// Creates the visual for the given node.
        /// </summary>
        /// <param name="node">The node for which to create the visual.</param><param name="renderContext">The context of the rendering process.</param>
        [CanBeNull]
        protected abstract TVisual CreateVisual([NotNull] INode node, [NotNull] IPaintContext renderContext);

        /// <summary>
        /// Updates the visual for the given node.
        /// </summary>
        /// <remarks>
        /// The <paramref name="oldVisual" /> can be reused by creating a new one and copying the relevant information.
        /// However, the default implementation will always call <see cref="CreateVisual" />
        /// to create a new visual.
        /// </remarks>
        /// <param name="node">The node for which to create or update the visual.</param><param name="renderContext">The context of the rendering process.</param><param name="oldVisual">The <see cref="T:System.Windows.Media.Visual" /> that has been created by an earlier call to <see cref="CreateVisual" /></param>
        [CanBeNull]
        protected virtual TVisual UpdateVisual([NotNull] INode node, [NotNull] IPaintContext renderContext, TVisual oldVisual)
        {
            // Discards the old visual, so every update builds a fresh one unless a subclass
            // overrides this to reuse it.
            return CreateVisual(node, renderContext);
        }

        /// <summary>
        /// Gets the bounds of the visualization usually used for painting the node.
        /// </summary>
        /// <param name="node">The node for which to get the bounds.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// The bounds of the UI representation for the given <paramref name="node" />. 
        /// </returns>
        protected virtual RectD GetBounds(INode node, ICanvasContext canvasContext)
        {
            // Uses the node layout unchanged; a subclass that paints outside the layout must
            // override this, or visibility and box tests will clip its drawing.
            return node.Layout.ToRectD();
        }

        /// <summary>
        /// Checks whether or not the visual has been visible the last available clip area used for painting.
        /// </summary>
        /// <remarks>
        /// This and all of the testing methods that can be overridden are indirectly called by the system. The Renderer calls
        /// them when the <see cref="IVisibilityTest" />, <see cref="IHitTestable" /> and <see cref="IBoxHitTester" />
        /// interfaces are requested.
        /// </remarks>
        /// <param name="node">The node for which to get the visibility.</param><param name="clip">The rectangle that defines the bounds of the rendering target.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// True if the visual is inside the clipping area, false otherwise.
        /// </returns>
        protected virtual bool IsVisible([NotNull] INode node, RectD clip, [NotNull] ICanvasContext canvasContext)
        {
            // Relies on GetBounds, so an override of GetBounds also changes which nodes are
            // culled.
            return GetBounds(node, canvasContext).Intersects(clip);
        }

        /// <summary>
        /// Checks whether or not the given point hits this node.
        /// </summary>
        /// <remarks>
        /// The base implementation checks if the point is inside or near the outline path or if the path is <c>null</c> 
        /// it tests for the bounds of the node.
        /// </remarks>
        /// <param name="node">The node for which to get test the hit.</param><param name="p">The world point to check.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// True if the style treats the given point as a hit.
        /// </returns>
        protected virtual bool IsHit([NotNull] INode node, PointD p, [NotNull] ICanvasContext canvasContext)
        {
            // With no outline the test falls back to the layout rectangle, not GetBounds.
            var outline = GetOutline(node);
            if (outline != null)
            {
                // Points strictly inside the shape hit without measuring the distance to the path.
                if (outline.Contains(p))
                {
                    return true;
                }
                // Points just outside the shape still hit if they lie within HitTestRadius of the
                // outline.
                return outline.OutlineContains(p, canvasContext.HitTestRadius);
            }
            // For example, a 30 by 20 layout with HitTestRadius 3 accepts points in a 36 by 26
            // rectangle centred on the node.
            RectD inflated = node.Layout.ToRectD().Inflate(canvasContext.HitTestRadius);
            return inflated.Contains(p);
        }

        /// <summary>
        /// Checks whether or not the given rectangle contains this node.
        /// </summary>
        /// <remarks>
        /// 
        ///             The base implementation checks if the rectangle contains the bounds
        ///             of this node.  
        ///             Subclasses need to overwrite this method if they do not use the bounds
        ///             provided by the node object to determine their shape.
        ///           
        /// </remarks>
        /// <param name="node">The node for which to get test the hit.</param><param name="box">The world rectangle given in world coordinates.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// True if the style treats the given rectangle as a hit.
        /// </returns>
        protected virtual bool IsInBox([NotNull] INode node, RectD box, [NotNull] ICanvasContext canvasContext)
        {
            // Any overlap counts, so a box that only touches part of the node still selects it.
            return GetBounds(node, canvasContext).Intersects(box);
        }

        /// <summary>
        /// Gets the adapter for the given type or <c>null</c> if the adapter was not
        /// found.
        /// </summary>
        /// <param name="node">The node for which to get the adapter.</param><param name="type">The type of adapter interface that this style is supposed to support.</param>
        [CanBeNull]
        protected virtual object Lookup([NotNull] INode node, Type type)
        {
            // Only the shared adapter is offered; any requested type it does not implement yields
            // null.
            if (type.IsInstanceOfType(adapter))
            {
                return adapter;
            }
            return null;
        }

        /// <summary>
        /// For the infinite path starting at the point <paramref name="inner" /> going in the direction from <paramref name="inner" /> to <paramref name="outer" />
        /// determines the closest intersection with the outline of the given node.
        /// </summary>
        protected virtual PointD? GetIntersection([NotNull] INode node, PointD inner, PointD outer)
        {
            GeometryPath outline = GetOutline(node);
            if (outline != null)
            {
                // The distance is measured from outer towards inner, so the result is a factor
                // along outer to inner, or positive infinity when the line misses the outline.
                double factor = outline.GetDistanceToLine(outer, inner);
                if (factor < double.PositiveInfinity)
                {
                    // For example, outer (0,0), inner (10,0) and factor 0.4 give the point (4,0).
                    return outer + factor*(inner - outer);
                }
            }
            else
            {
                // Without an outline the layout rectangle is used as the shape.
                return node.Layout.ToRectD().FindBoundaryIntersection(inner, outer);
            }
            // Reached only when an outline exists but the line never meets it.
            return null;
        }

        /// <summary>
        /// Returns whether the given point is located inside the node's shape.
        /// </summary>
        protected virtual bool IsInside([NotNull] INode node, PointD point)
        {
            GeometryPath outline = GetOutline(node);
            if (outline == null)
            {
                return node.Layout.ToRectD().Contains(point);
            }
            return outline.Contains(point);
        }

        /// <summary>
        /// Returns the shape of this style.
        /// </summary>
        [CanBeNull]
        protected virtual GeometryPath GetOutline([NotNull] INode node)
        {
            // Null makes the hit, inside and intersection tests fall back to the layout rectangle.
            return null;
        }

        /// <summary>
        /// Installs the adapter of this style to the given context.
        /// </summary>
        /// <param name="context">The context to install this style to.</param><param name="item">The item to install the adapters for.</param>
        void ICanvasObjectInstaller<INode>.Install(ICanvasInstallContext context, INode item)
        {
            adapter.Install(context, item);
        }

        /// <summary>
        /// Creates a copy of this style.
        /// </summary>
        /// <returns>
        /// A field-wise copy.
        /// </returns>
        public virtual object Clone()
        {
            // Shallow copy: the clone shares the adapter instance with the original.
            return MemberwiseClone();
        }

        /// <summary>
        /// Stateful bridge: each Get method stores the node and style and returns this, so calls on
        /// the returned interface act on whichever node was set last.
        /// </summary>
        private sealed class NodeStyleAdapter : INodeStyleRenderer, ICanvasObjectInstaller<INode>, IVisualCreator, IBoundsProvider, IVisibilityTest, IHitTestable, IBoxHitTester, ILookupSource, IShapeGeometry
        {
            private INode currentNode;

            private NodeStyleBase<TVisual> currentStyle;

            Visual IVisualCreator.CreateVisual(IPaintContext context)
            {
                return (Visual)currentStyle.CreateVisual(currentNode, context);
            }

            Visual IVisualCreator.UpdateVisual(IPaintContext context, Visual oldVisual)
            {
                // A visual of another type cannot be passed to UpdateVisual, so a new one is
                // created instead.
                if (oldVisual != null && oldVisual is TVisual)
                {
                    return (Visual) currentStyle.UpdateVisual(currentNode, context, (TVisual) oldVisual);
                }
                return (Visual) currentStyle.CreateVisual(currentNode, context);
            }

            RectD IBoundsProvider.GetBounds(ICanvasContext context)
            {
                return currentStyle.GetBounds(currentNode, context);
            }

            bool IVisibilityTest.IsVisible(RectD clip, ICanvasContext context)
            {
                return currentStyle.IsVisible(currentNode, clip, context);
            }

            bool IHitTestable.IsHit(PointD p, ICanvasContext context)
            {
                return currentStyle.IsHit(currentNode, p, context);
            }

            bool IBoxHitTester.IsInBox(RectD box, ICanvasContext context)
            {
                return currentStyle.IsInBox(currentNode, box, context);
            }

            object ILookupSource.Lookup(Type type)
            {
                return currentStyle.Lookup(currentNode, type);
            }

            PointD? IShapeGeometry.GetIntersection(PointD inner, PointD outer)
            {
                return currentStyle.GetIntersection(currentNode, inner, outer);
            }

            bool IShapeGeometry.IsInside(PointD point)
            {
                return currentStyle.IsInside(currentNode, point);
            }

            GeometryPath IShapeGeometry.GetOutline()
            {
                return currentStyle.GetOutline(currentNode);
            }

            public IVisualCreator GetVisualCreator(INode item, INodeStyle style)
            {
                currentNode = item;
                // Throws InvalidCastException if the style passed is not a NodeStyleBase with the
                // same TVisual.
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public IBoundsProvider GetBoundsProvider(INode item, INodeStyle style)
            {
                currentNode = item;
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public IVisibilityTest GetVisibilityTest(INode item, INodeStyle style)
            {
                currentNode = item;
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public IHitTestable GetHitTestable(INode item, INodeStyle style)
            {
                currentNode = item;
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public IBoxHitTester GetMarqueeTestable(INode item, INodeStyle style)
            {
                currentNode = item;
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public ILookupSource GetContext(INode item, INodeStyle style)
            {
                currentNode = item;
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
            {
                currentNode = node;
                currentStyle = (NodeStyleBase<TVisual>) style;
                return this;
            }

            public void Install(ICanvasInstallContext context, INode item)
            {
                // Registers the node with the shared descriptor rather than with this adapter.
                context.Add(item, NodeStyleDescriptor.Instance);
            }
        }
    }
}
