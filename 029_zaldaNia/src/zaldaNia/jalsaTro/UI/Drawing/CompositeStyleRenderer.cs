/*
 * Abstract canvas descriptor that binds a user object through SetUserObject and then serves as its
 * own visual creator, bounds provider and visibility test, or returns empty objects when no model
 * item results. The bound user object is shared state: each Get* call sets it, and later calls to
 * CreateVisual, UpdateVisual or GetBounds read it through Prepare and the inner providers, so they
 * act on whichever object was bound last. Visuals from the inner creator are wrapped in a
 * CanvasLayer. The layer's transform, and whether bounds are converted, depend on the coordinate
 * space and the current zoom.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;

namespace zaldaNia.jalsaTro.UI.Drawing {
    
    /// <summary>
    /// Similar to forwarding renderers, this class forwards desired methods to the current repository style renderer, which is obtained using the forUserObject.
    /// </summary>
    abstract class CompositeStyleRenderer : ICanvasObjectDescriptor, IVisualCreator, IBoundsProvider, IVisibilityTest {

        /// <summary>
        /// Stores the object that GetItem, the inner creator and the inner bounds provider work on;
        /// every Get* method calls it before testing GetItem.
        /// </summary>
        protected abstract void SetUserObject(object userObject);

        protected abstract IModelItem GetItem();
        protected abstract IVisualCreator GetInnerVisualCreator();
        protected abstract IBoundsProvider GetInnerBoundsProvider();
        protected abstract CoordinateSpace GetCoordinateSpace();
        /// <summary>
        /// Runs with the current context before the inner creator or bounds provider is fetched.
        /// </summary>
        protected abstract void Prepare(ICanvasContext context);
        
        /// <summary>
        /// Forwards this call to the indicated style's renderer.
        /// </summary>
        public virtual IVisualCreator GetVisualCreator(object forUserObject) {
            SetUserObject(forUserObject);
            // Returning this instead of a new object means the visual is built from the state set
            // here, so it must be used before another object is bound.
            if (GetItem() == null)
                return NullVisualProvider.Instance;
            return this;
        }

        /// <summary>
        /// Forwards this call to the indicated style's renderer.
        /// </summary>
        public virtual IBoundsProvider GetBoundsProvider(object forUserObject) {
            SetUserObject(forUserObject);
            if (GetItem() == null)
                return RectBounds.Empty;
            return this;
        }

        /// <summary>
        /// Forwards this call to the indicated style's renderer.
        /// </summary>
        public virtual IVisibilityTest GetVisibilityTest(object forUserObject) {
            SetUserObject(forUserObject);
            if (GetItem() == null)
                return VisibilityTests.Never;
            return this;
        }

        /// <summary>
        /// Returns a hit testable that never reports a hit.
        /// </summary>
        public virtual IHitTestable GetHitTestable(object forUserObject) { return HitTests.Never; }

        /// <summary>
        /// Accepts every canvas object.
        /// </summary>
        public virtual bool Accepts(ICanvasObject canvasObject, ICanvasContext context) { return true; }

        /// <summary>
        /// Forwards this call to the indicated style's renderer.
        /// </summary>
        public virtual Visual CreateVisual(IPaintContext ctx) {
            CanvasLayer root = new CanvasLayer();
            // Prepare runs first, ahead of the coordinate-space check in UpdateTransform and the
            // fetch of the inner creator.
            Prepare(ctx);
            UpdateTransform(ctx, root);
            var visualCreator = GetInnerVisualCreator();
            
            UIElement editedVisual = visualCreator.CreateVisual(ctx) as UIElement;
            // Only UIElement results can go into the layer; a null result or, for example, a plain
            // DrawingVisual leaves the layer empty and it is returned as it is.
            if(editedVisual == null)
                return root;
            root.Children.Add(editedVisual);
            return root;
        }

        /// <inheritdoc/>
        public virtual Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
            // An old visual that is not a CanvasLayer with exactly one child is not reused; a
            // fresh visual is created instead.
            CanvasLayer root = oldVisual as CanvasLayer;
            if (root == null)
                return CreateVisual(ctx);
            
            if (root.Children.Count == 1)
            {
                UIElement editedVisual = root.Children[0] as UIElement;
                if (editedVisual == null)
                    return CreateVisual(ctx);
                Prepare(ctx);
                UpdateTransform(ctx, root);
                var visualCreator = GetInnerVisualCreator();
                UIElement newEditedVisual = visualCreator.UpdateVisual(ctx, editedVisual) as UIElement;
                // A null from the inner update is passed on as null and the old layer is dropped.
                if (newEditedVisual == null)
                    return null;
                // The inner creator may return a new object; only then is the child replaced,
                // keeping the layer at one child.
                if (newEditedVisual != editedVisual)
                {
                    root.Remove(editedVisual);
                    root.Add(newEditedVisual);    
                }
            }
            else
                return CreateVisual(ctx);
            return root;
        }

        /// <summary>
        /// Forwards this call to the indicated style's renderer.
        /// </summary>
        public virtual RectD GetBounds(ICanvasContext ctx) {
            Prepare(ctx);
            RectD result = GetInnerBoundsProvider().GetBounds(ctx);
            // Content scaled by zoom keeps the inner world bounds; otherwise the rectangle goes
            // through ToViewRect.
            return IsScaledByZoom(ctx) ? result : ToViewRect(ctx, result);
        }

        /// <summary>
        /// Forwards this call to the indicated style's renderer.
        /// </summary>
        public virtual bool IsVisible(RectD clip, ICanvasContext ctx) { return GetBounds(ctx).Intersects(clip); }

        void UpdateTransform([NotNull] IPaintContext context, [NotNull] CanvasLayer layer) {
            // Scaled content needs no extra transform; other content gets the context's view
            // transform.
            if (IsScaledByZoom(context)) {
                layer.Transform = Transform.Identity;
                return;
            }
            Transform viewTransform = context.ViewTransform;
            // Only reassigns when a different transform object is given, which avoids needless
            // property changes.
            if (layer.Transform ==  viewTransform)
                return;
            layer.Transform = viewTransform;
        }
        
        protected bool IsScaledByZoom([NotNull] ICanvasContext context) {
            // Mixed switches on zoom. At zoom 2 this returns true and the content scales; at zoom
            // 1 or 0.5 it returns false. Any other enum value also gives false.
            switch (GetCoordinateSpace()) {
                case CoordinateSpace.ViewCoordinates:
                    return false;
                case CoordinateSpace.WorldCoordinates:
                    return true;
                case CoordinateSpace.Mixed:
                    return context.Zoom > 1;
            }
            return false;
        }

        internal static PointD ToViewPoint(ICanvasContext context, PointD worldPoint) {
            // Looks for a paint context on the context itself first, then through Lookup, then
            // falls back to a CanvasControl; with neither, the point is returned unchanged.
            var paintContext = (context as IPaintContext ??
                         context.Lookup(typeof (IPaintContext)) as IPaintContext);
            if (paintContext != null)
                return paintContext.Canvas.WorldToView(worldPoint);
            CanvasControl canvasControl = context.Lookup(typeof(CanvasControl)) as CanvasControl;
            if (canvasControl != null)
                return canvasControl.WorldToView(worldPoint);
            return worldPoint;
        }

        internal static IRectangle ToViewLayout(ICanvasContext context, IRectangle rectangle) {
            var paintContext = (context as IPaintContext ??
                         context.Lookup(typeof (IPaintContext)) as IPaintContext);
            if (paintContext != null) {
                return (IRectangle) GetCanvasBounds(paintContext.Canvas, rectangle);
            }
            CanvasControl canvasControl = context.Lookup(typeof(CanvasControl)) as CanvasControl;
            if (canvasControl != null)
                return (IRectangle) GetCanvasBounds(canvasControl, rectangle);
            // The fallback keeps X and Y and multiplies the size by zoom, so 10x20 at zoom 2
            // becomes 20x40.
            return (IRectangle) new RectD(rectangle.X, rectangle.Y, rectangle.Width * context.Zoom, rectangle.Height * context.Zoom);
        }
        
        internal static RectD ToViewRect(ICanvasContext context, RectD rect) {
            var paintContext = (context as IPaintContext ??
                         context.Lookup(typeof (IPaintContext)) as IPaintContext);
            if (paintContext != null)
                return GetCanvasRect(paintContext.Canvas, rect);
            CanvasControl canvasControl = context.Lookup(typeof(CanvasControl)) as CanvasControl;
            if (canvasControl != null)
                return GetCanvasRect(canvasControl, rect);
            // The fallback here divides instead, so 10x20 at zoom 2 becomes 5x10, and the location
            // stays unchanged.
            rect.Width/= context.Zoom;
            rect.Height/= context.Zoom;
            return rect;
        }

        internal static RectD GetCanvasBounds(CanvasControl canvas, IRectangle rectangle) {
            // Both corners are converted and rounded; the size is clamped at 0 and truncated to
            // int. For example, c1=(10,10) and c2=(5,30) give a width of 0 and a height of 20.
            PointD c1 = canvas.WorldToView(rectangle.GetLocation()).Rounded(); PointD c2 = canvas.WorldToView(rectangle.GetBottomRight()).Rounded();
            return new RectD(c1.X, c1.Y, (double) (int) Math.Max(0,c2.X - c1.X), (double) (int) Math.Max(0,c2.Y - c1.Y));
        }
        
        internal static RectD GetCanvasRect(CanvasControl canvas, RectD rect) {
            // Same as GetCanvasBounds, but the corners go through ViewToWorld.
            PointD c1 = canvas.ViewToWorld(((IRectangle) rect).GetLocation()).Rounded(); PointD c2 = canvas.ViewToWorld(((IRectangle) rect).GetBottomRight()).Rounded();
            return new RectD(c1.X, c1.Y, (double) (int) Math.Max(0, c2.X - c1.X), (double) (int) Math.Max(0,c2.Y - c1.Y));
        }
        
        protected CompositeStyleRenderer(){}
    }
}
