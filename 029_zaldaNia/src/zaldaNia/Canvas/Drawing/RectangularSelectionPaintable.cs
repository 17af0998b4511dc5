/*
 * Paints a rectangular selection on the canvas from a WPF DataTemplate. The constructor loads a
 * shared default template once from the resource dictionary. Install picks the template: a canvas
 * resource under GetTemplateKey, unless RectangleTemplate was read or set first. It then asks
 * GetBoundsForItem for a rectangle and, if one exists, adds it to the canvas with a
 * SelectionVisualCreator and registers the result. That nested object serves as descriptor, visual
 * creator, bounds provider and visibility test at once, so its cached rectangle is shared by all
 * four roles.
 */
namespace zaldaNia.Canvas.Drawing
{
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class RectangularSelectionPaintable : zaldaNia.Canvas.Model.CanvasItemModel, zaldaNia.Canvas.Input.HighlightPaintableKey, zaldaNia.Canvas.Input.FocusPaintableKey
    {
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly System.Windows.ResourceKey TemplateKey = new System.Windows.ComponentResourceKey(typeof(RectangularSelectionPaintable), "TemplateKey");

        private readonly zaldaNia.Canvas.Geometry.IRectangle selectionBounds;
        /// <summary>
        /// Shared by all instances and loaded on the first construction; it is null if the resource
        /// entry is missing or is not a DataTemplate.
        /// </summary>
        private static System.Windows.DataTemplate defaultTemplate;
        private System.Windows.DataTemplate template;
        /// <summary>
        /// Once true, Install keeps the current template instead of looking one up on the canvas.
        /// </summary>
        private bool templateSet;
        /// <summary>
        /// When true, the templated root element has its Background (for a Control) or Fill (for a
        /// Shape) cleared to null.
        /// </summary>
        private bool clearFill;

        [System.ComponentModel.DefaultValue(false)]
        public bool ClearFillProperty
        {
            get
            {
                return clearFill;
            }
            set
            {
                clearFill = value;
            }
        }

        public RectangularSelectionPaintable()
        {
            if (defaultTemplate == null)
            {
                defaultTemplate = global::Resources.GetResourceDictionary()[(object)"RectangularSelectionPaintable.Template"] as System.Windows.DataTemplate;
            }

            template = defaultTemplate;
        }

        /// <summary>
        /// Only this constructor sets selectionBounds; with the parameterless one it stays null, so
        /// the base Install adds nothing unless GetBoundsForItem is overridden.
        /// </summary>
        public RectangularSelectionPaintable(zaldaNia.Canvas.Geometry.IRectangle bounds)
            : this()
        {
            selectionBounds = bounds;
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public System.Windows.DataTemplate RectangleTemplate
        {
            get
            {
                // Reading counts as setting, so after any read Install no longer replaces the
                // template with a canvas resource.
                templateSet = true;
                return template;
            }
            set
            {
                template = value;
                templateSet = true;
            }
        }

        public void Install(zaldaNia.Canvas.Model.ICanvasInstallContext context, object item)
        {
            CanvasControl canvas = context.Canvas;

            // If no template was set, a canvas resource under GetTemplateKey() is used, falling
            // back to defaultTemplate when the lookup yields no DataTemplate.
            if (!this.templateSet)
            {
                template = (canvas.TryGetResource(GetTemplateKey()) as System.Windows.DataTemplate) ?? defaultTemplate;
            }

            zaldaNia.Canvas.Geometry.IRectangle bounds = GetBoundsForItem(item);

            // Null bounds mean nothing is added to the canvas or registered.
            if (bounds != null)
            {
                // The rectangle itself is the canvas object's user object, which is why the
                // creator's Get methods cast their argument to IRectangle.
                context.RegisterCanvasObject(canvas.Add(bounds, new SelectionVisualCreator(template, clearFill), context.CanvasObjectGroup));
            }
        }

        [zaldaNia.Support.Annotations.NotNull]
        protected virtual System.Windows.ResourceKey GetTemplateKey()
        {
            return TemplateKey;
        }

        protected virtual zaldaNia.Canvas.Geometry.IRectangle GetBoundsForItem(object userObject)
        {
            // The base version ignores userObject; subclasses can return per-item bounds, or null
            // to skip painting.
            return selectionBounds;
        }

        private class SelectionVisualCreator : ICanvasObjectDescriptor, IVisualCreator, IBoundsProvider, IVisibilityTest
        {
            private const int Margin = 10;
            private readonly System.Windows.DataTemplate template;
            private readonly bool clearFill;
            /// <summary>
            /// Refreshed as a RectD snapshot by each GetVisualCreator, GetBoundsProvider and
            /// GetVisibilityTest call, so later UpdateVisual, GetBounds and IsVisible calls use the
            /// rectangle from the most recent of those calls.
            /// </summary>
            private zaldaNia.Canvas.Geometry.Structs.RectD bounds;

            public SelectionVisualCreator(System.Windows.DataTemplate template, bool clearFill)
            {
                this.template = template;
                this.clearFill = clearFill;
            }

            public IVisualCreator GetVisualCreator(object forUserObject)
            {
                bounds = zaldaNia.Support.Extensions.RectangleExtensions.ToRectD((zaldaNia.Canvas.Geometry.IRectangle)forUserObject);
                return this;
            }

            public IBoundsProvider GetBoundsProvider(object forUserObject)
            {
                bounds = zaldaNia.Support.Extensions.RectangleExtensions.ToRectD((zaldaNia.Canvas.Geometry.IRectangle)forUserObject);
                return this;
            }

            public IVisibilityTest GetVisibilityTest(object forUserObject)
            {
                bounds = zaldaNia.Support.Extensions.RectangleExtensions.ToRectD((zaldaNia.Canvas.Geometry.IRectangle)forUserObject);
                return this;
            }

            public IHitTestable GetHitTestable(object forUserObject)
            {
                return HitTests.Never;
            }

            public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
            {
                return true;
            }

            public System.Windows.Media.Visual CreateVisual(IPaintContext ctx)
            {
                CanvasLayer result = new CanvasLayer();
                // The element is created at the origin; its placement and size come from
                // ArrangeElement in UpdateVisual.
                System.Windows.FrameworkElement child = CanvasControl.CreateTemplateElement(template, new zaldaNia.Canvas.Geometry.Structs.PointD(0.0D, 0.0D));
                result.Children.Add(child);
                // Only Control and Shape roots are affected; other element types keep their fill.
                if (this.clearFill)
                {
                    if (child as System.Windows.Controls.Control != null)
                    {
                        ((System.Windows.Controls.Control)child).Background = null;
                    }
                    else if (child as System.Windows.Shapes.Shape != null)
                    {
                        ((System.Windows.Shapes.Shape)child).Fill = null;
                    }
                }
                // UpdateVisual does the first arrangement; it receives a CanvasLayer here, so it
                // does not call back into CreateVisual.
                return this.UpdateVisual(ctx, result);
            }

            public System.Windows.Media.Visual UpdateVisual(IPaintContext ctx, System.Windows.Media.Visual oldVisual)
            {
                CanvasLayer rrv = oldVisual as CanvasLayer;
                if (rrv != null)
                {
                    // A layer that does not hold exactly one child is returned as is, without
                    // rearranging.
                    if (rrv.Children.Count == 1)
                    {
                        System.Windows.FrameworkElement child = rrv.Children[0] as System.Windows.FrameworkElement;
                        if (child != null)
                        {
                            CanvasRenderer.ArrangeElement(ctx, child, rrv, bounds);
                        }
                    }
                    return rrv;
                }
                // Anything other than a CanvasLayer is replaced by a newly built visual.
                return this.CreateVisual(ctx);
            }

            public zaldaNia.Canvas.Geometry.Structs.RectD GetBounds(ICanvasContext ctx)
            {
                // The margin scales with zoom: for example, at zoom 2 the rectangle is inflated by
                // 20.
                return bounds.Inflate(ctx.Zoom * 10.0);
            }

            public bool IsVisible(zaldaNia.Canvas.Geometry.Structs.RectD clip, ICanvasContext ctx)
            {
                // Uses the same inflated rectangle as GetBounds, so the visibility test and the
                // reported bounds agree.
                return bounds.Inflate(ctx.Zoom * 10.0).Intersects(clip);
            }
        }
    }
}
