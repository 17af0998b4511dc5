using System;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// A port style that displays a visual of type <typeparamref name="TVisual" />.
    /// </summary>
    public abstract class PortStyleBase<TVisual> : IPortStyle where TVisual : Visual
    {
        /// <summary>
        /// One adapter instance serves every port this style draws; it is retargeted on each
        /// renderer request, so two returned interfaces for different ports cannot be used side by
        /// side.
        /// </summary>
        private readonly ICanvasObjectInstaller<IPort> adapter = new PortStyleAdapter();

        /// <summary>
        /// A renderer implementation that delegates all calls to this style.
        /// </summary>
        public IPortStyleRenderer Renderer
        {
            get
            {
                // The adapter is created as PortStyleAdapter, which implements IPortStyleRenderer, so
                // this cast always succeeds.
                return (IPortStyleRenderer) adapter;
            }
        }

        /// <summary>
        /// Creates the visual for the given port.
        /// </summary>
        /// <param name="port">The port for which to create the visual.</param><param name="renderContext">The context of the rendering process.</param>
        [CanBeNull]
        protected abstract TVisual CreateVisual([NotNull] IPort port, [NotNull] IPaintContext renderContext);

        /// <summary>
        /// Updates the visual for the given port.
        /// </summary>
        /// <remarks>
        /// The <paramref name="oldVisual" /> can be reused by creating a new one and copying the relevant information.
        /// However, the default implementation will always call <see cref="CreateVisual" />
        /// to create a new visual.
        /// </remarks>
        /// <param name="port">The port for which to create or update the visual.</param><param name="renderContext">The context of the rendering process.</param><param name="oldVisual">The <see cref="T:System.Windows.Media.Visual" /> that has been created by an earlier call to <see cref="CreateVisual" /></param>
        [CanBeNull]
        protected virtual TVisual UpdateVisual([NotNull] IPort port, [NotNull] IPaintContext renderContext, TVisual oldVisual)
        {
            // Discards the old visual, so every update builds a fresh one unless a subclass
            // overrides this to reuse it.
            return CreateVisual(port, renderContext);
        }

        /// <summary>
        /// Gets the bounds of the visualization usually used for painting the port.
        /// </summary>
        /// <param name="port">The port for which to get the bounds.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// The bounds of the UI representation for the given <paramref name="port" />. 
        /// </returns>
        protected abstract RectD GetBounds(IPort port, ICanvasContext canvasContext);

        /// <summary>
        /// Checks whether or not the visual has been visible the last available clip area used for painting.
        /// </summary>
        /// <remarks>
        /// This and all of the testing methods that can be overridden are indirectly called by the system. The Renderer calls
        /// them when the <see cref="IVisibilityTest" />, <see cref="IHitTestable" /> and <see cref="IBoxHitTester" />
        /// interfaces are requested.
        /// </remarks>
        /// <param name="port">The port for which to get the visibility.</param><param name="clip">The rectangle that defines the bounds of the rendering target.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// True if the visual is inside the clipping area, false otherwise.
        /// </returns>
        protected virtual bool IsVisible([NotNull] IPort port, RectD clip, [NotNull] ICanvasContext canvasContext)
        {
            // Relies on the abstract GetBounds, so the subclass bounds decide culling.
            return GetBounds(port, canvasContext).Intersects(clip);
        }

        /// <summary>
        /// Checks whether or not the given point hits the bounds of the port.
        /// </summary>
        /// <param name="port">The port for which to test the hit.</param><param name="p">The world point to check.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// True if the style treats the given point as a hit.
        /// </returns>
        protected virtual bool IsHit([NotNull] IPort port, PointD p, [NotNull] ICanvasContext canvasContext)
        {
            // For example, 6 by 6 bounds with HitTestRadius 2 accept points in a 10 by 10
            // rectangle around the port.
            RectD inflated = GetBounds(port, canvasContext).Inflate(canvasContext.HitTestRadius);
            return inflated.Contains(p);
        }

        /// <summary>
        /// Checks whether or not the given rectangle contains bounds of the port.
        /// </summary>
        /// <param name="port">The port for which to get test the hit.</param><param name="box">The world rectangle given in world coordinates.</param><param name="canvasContext">The context information used for the coordinate transformation.</param>
        /// <returns>
        /// True if the style treats the given rectangle as a hit.
        /// </returns>
        protected virtual bool IsInBox([NotNull] IPort port, RectD box, [NotNull] ICanvasContext canvasContext)
        {
            // Any overlap counts, so a box touching part of the port selects it.
            return GetBounds(port, canvasContext).Intersects(box);
        }

        /// <summary>
        /// Gets the adapter for the given type or <c>null</c> if the adapter was not
        /// found.
        /// </summary>
        /// <param name="port">The item for which to get the adapter.</param><param name="type">The type of adapter interface that this style is supposed to support.</param>
        [CanBeNull]
        protected virtual object Lookup([NotNull] IPort port, Type type)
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
        /// Installs the adapter of this style to the given context.
        /// </summary>
        /// <param name="context">The context to install this style to.</param><param name="item">The item to install the adapters for.</param>
        void ICanvasObjectInstaller<IPort>.Install(ICanvasInstallContext context, IPort item)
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
        /// Stateful bridge: each Get method stores the port and style and returns this, so calls on
        /// the returned interface act on whichever port was set last.
        /// </summary>
        private sealed class PortStyleAdapter : IPortStyleRenderer, ICanvasObjectInstaller<IPort>, IVisualCreator, IBoundsProvider, IVisibilityTest, IHitTestable, IBoxHitTester, ILookupSource
        {
            private IPort currentPort;

            private PortStyleBase<TVisual> currentStyle;

            Visual IVisualCreator.CreateVisual(IPaintContext context)
            {
                return (Visual)currentStyle.CreateVisual(currentPort, context);
            }

            Visual IVisualCreator.UpdateVisual(IPaintContext context, Visual oldVisual)
            {
                // A visual of another type cannot be passed to UpdateVisual, so a new one is
                // created instead.
                if (oldVisual != null && oldVisual is TVisual)
                {
                    return (Visual) currentStyle.UpdateVisual(currentPort, context, (TVisual) oldVisual);
                }
                return (Visual) currentStyle.CreateVisual(currentPort, context);
            }

            RectD IBoundsProvider.GetBounds(ICanvasContext context)
            {
                return currentStyle.GetBounds(currentPort, context);
            }

            bool IVisibilityTest.IsVisible(RectD clip, ICanvasContext context)
            {
                return currentStyle.IsVisible(currentPort, clip, context);
            }

            bool IHitTestable.IsHit(PointD p, ICanvasContext context)
            {
                return currentStyle.IsHit(currentPort, p, context);
            }

            bool IBoxHitTester.IsInBox(RectD box, ICanvasContext context)
            {
                return currentStyle.IsInBox(currentPort, box, context);
            }

            object ILookupSource.Lookup(Type type)
            {
                return currentStyle.Lookup(currentPort, type);
            }

            public IVisualCreator GetVisualCreator(IPort item, IPortStyle style)
            {
                currentPort = item;
                // Throws InvalidCastException if the style passed is not a PortStyleBase with the
                // same TVisual.
                currentStyle = (PortStyleBase<TVisual>) style;
                return this;
            }

            public IBoundsProvider GetBoundsProvider(IPort item, IPortStyle style)
            {
                currentPort = item;
                currentStyle = (PortStyleBase<TVisual>) style;
                return this;
            }

            public IVisibilityTest GetVisibilityTest(IPort item, IPortStyle style)
            {
                currentPort = item;
                currentStyle = (PortStyleBase<TVisual>) style;
                return this;
            }

            public IHitTestable GetHitTestable(IPort item, IPortStyle style)
            {
                currentPort = item;
                currentStyle = (PortStyleBase<TVisual>) style;
                return this;
            }

            public IBoxHitTester GetMarqueeTestable(IPort item, IPortStyle style)
            {
                currentPort = item;
                currentStyle = (PortStyleBase<TVisual>) style;
                return this;
            }

            public ILookupSource GetContext(IPort item, IPortStyle style)
            {
                currentPort = item;
                currentStyle = (PortStyleBase<TVisual>) style;
                return this;
            }

            public void Install(ICanvasInstallContext context, IPort item)
            {
                // Registers the port with the shared descriptor rather than with this adapter.
                context.Add(item, PortStyleDescriptor.Instance);
            }
        }
    }
}
