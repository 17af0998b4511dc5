using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// Base implementation of <see cref="IStyleRenderer{TModelItem,TModelStyle}"/> which implements
    /// the query interfaces itself.
    /// </summary>
    /// <remarks>
    /// The query methods configure this instance with the given item and style and return
    /// this instance if the style is a <typeparamref name="TStyle"/>.
    /// </remarks>
    /// <seealso cref="AbstractNodeStyleRenderer{TNodeStyle}"/>
    [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
    public abstract class AbstractStyleRenderer<TModelItem,TModelStyle,TStyle>
        : IBoundsProvider, IVisibilityTest, IBoxHitTester,IHitTestable,ILookupSource,IVisualCreator,IStyleRenderer<TModelItem,TModelStyle>,ICanvasObjectInstaller<TModelItem>
          where TModelItem : class,IModelItem
          where TModelStyle : class,IStyle<TModelItem> where TStyle:class, TModelStyle
    {
        /// <summary>
        /// The style instance that has been set with <see cref="SetStyle"/>, also implicitly by the query methods.
        /// </summary>
        /// <seealso cref="GetVisualCreator"/>
        /// <seealso cref="GetContext"/>
        /// <seealso cref="GetHitTestable"/>
        /// <seealso cref="GetMarqueeTestable"/>
        /// <seealso cref="GetVisibilityTest"/>
        /// <seealso cref="GetBoundsProvider"/>
        protected TStyle style;
        /// <summary>
        /// The item instance that has been set with <see cref="SetItem"/>, also implicitly by the query methods.
        /// </summary>
        /// <seealso cref="GetVisualCreator"/>
        /// <seealso cref="GetContext"/>
        /// <seealso cref="GetHitTestable"/>
        /// <seealso cref="GetMarqueeTestable"/>
        /// <seealso cref="GetVisibilityTest"/>
        /// <seealso cref="GetBoundsProvider"/>
        protected TModelItem item;
        /// <summary>
        /// The implementation for the <see cref="StyleDescriptor"/> instance.
        /// </summary>
        private ICanvasObjectDescriptor styleDescriptor;



        /// <summary>
        /// Return <c>true</c> if the specified world coordinates point hits the item.
        /// </summary>
        /// <seealso cref="GetHitTestable(TModelItem,TModelStyle)"/>
        /// <seealso cref="IHitTestable"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public abstract bool IsHit( PointD p, ICanvasContext ctx );

        /// <summary>
        /// Returns <c>true</c> if the specified <c>box</c> intersects with
        /// with the item.
        /// </summary>
        /// <seealso cref="GetMarqueeTestable(TModelItem,TModelStyle)"/>
        /// <seealso cref="IBoxHitTester"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public abstract bool IsInBox( RectD box, ICanvasContext ctx );

        /// <summary>
        /// Returns the bounding box of the visual of the item that is used by
        /// <see cref="IsVisible"/>.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public abstract RectD GetBounds( ICanvasContext ctx );

        /// <summary>
        /// Creates a new descriptor instance specific for this renderer instance.
        /// </summary>
        /// <seealso cref="StyleDescriptor"/>
        protected abstract ICanvasObjectDescriptor CreateStyleDescriptor();

        /// <summary>
        /// Updates the internal state according to the configured <see cref="style"/> and
        /// <see cref="item"/>.
        /// </summary>
        /// <remarks>
        /// This method is called by
        /// <ul>
        /// <li><see cref="GetVisualCreator"/>.</li>
        /// <li><see cref="GetMarqueeTestable"/>.</li>
        /// <li><see cref="GetHitTestable"/>.</li>
        /// <li><see cref="GetBoundsProvider"/>.</li>
        /// <li><see cref="IsVisible"/>.</li>
        /// <li><see cref="Lookup"/>, if this instance is returned.</li>
        /// </ul>
        /// </remarks>
        /// <seealso cref="SetItem"/>
        /// <seealso cref="SetStyle"/>
        protected abstract void Configure();

        /// <summary>
        /// Creates the visual for the configured style and item.
        /// </summary>
        /// <seealso cref="GetVisualCreator"/>
        /// <seealso cref="UpdateVisual"/>
        public abstract Visual CreateVisual([CanBeNull] IPaintContext ctx);

        /// <summary>
        /// Configures this instance and checks if the calculated bounds
        /// intersect with the clip bounds.
        /// </summary>
        /// <seealso cref="GetVisibilityTest"/>
        /// <seealso cref="GetBounds"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsVisible(RectD clip, ICanvasContext ctx) {
            // Configure runs first because GetVisibilityTest sets the item and style without
            // configuring, so the bounds would otherwise come from the previous configuration.
            Configure();
            return clip.Intersects( GetBounds( ctx ));
        }
    

        /// <summary>
        /// Returns the lazily created local instance of the style descriptor that is specific to this renderer instance.
        /// </summary>
        /// <seealso cref="CreateStyleDescriptor"/>
        public ICanvasObjectDescriptor StyleDescriptor {
            get {
                // Created on first access and then reused for the lifetime of this renderer, so
                // every installed item shares one descriptor.
                if( styleDescriptor == null ) {
                    styleDescriptor = CreateStyleDescriptor();
                }
                return styleDescriptor;
            }
        }

        /// <summary>
        /// Adds the given item to the canvas of the context using the <see cref="StyleDescriptor"/>
        /// and registers the resulting canvas object with the context.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual void Install( ICanvasInstallContext context, TModelItem modelItem ) 
        {
            // Every installed item goes through the same descriptor, which queries this renderer
            // again for each item when painting.
            context.RegisterCanvasObject(context.Canvas.Add(modelItem, StyleDescriptor, context.CanvasObjectGroup));
        }

        /// <summary>
        /// Sets the style to use for this style renderer.
        /// </summary>
        /// <seealso cref="Style"/>
        protected virtual void SetStyle(TStyle style) {
            this.style = style;
        }

        /// <summary>
        /// Sets the item to use for this style renderer.
        /// </summary>
        /// <seealso cref="Item"/>
        protected virtual void SetItem( TModelItem item) {
            this.item = item;
        }

        /// <summary>
        /// Gets the style instance that was set explicitly with <see cref="SetStyle"/> or implicitly
        /// with <see cref="GetVisualCreator"/>, <see cref="GetHitTestable"/>, <see cref="GetMarqueeTestable"/>, <see cref="GetVisibilityTest"/>, <see cref="GetBoundsProvider"/>, <see cref="GetContext"/>.
        /// </summary>
        /// <seealso cref="SetStyle(TStyle)"/>
        public TStyle Style {
            get { return style; }
        }

        /// <summary>
        /// Gets the item that was set explicitly with <see cref="SetItem"/> or implicitly
        /// with <see cref="GetVisualCreator"/>, <see cref="GetHitTestable"/>, <see cref="GetMarqueeTestable"/>, <see cref="GetVisibilityTest"/>, <see cref="GetBoundsProvider"/>, <see cref="GetContext"/>.
        /// </summary>
        public TModelItem Item
        {
            get { return item; }
        }

        /// <summary>
        /// Provides this instance as <see cref="IVisualCreator"/> if the given <c>style</c>
        /// is a <typeparamref name="TStyle"/>, otherwise a visual creator that creates nothing.
        /// </summary>
        /// <seealso cref="Configure"/>
        /// <seealso cref="CreateVisual"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IVisualCreator GetVisualCreator(TModelItem item, TModelStyle style) {
            // Each query overwrites the shared item and style, so the returned instance is only
            // valid until the next query on this renderer; callers must use it right away.
            if( style is TStyle) {
                SetStyle((TStyle)style);
                SetItem(item);
                Configure();
                return this;
            }
            else {
                // For a style of another type nothing is configured and the renderer's state keeps
                // its previous item and style.
                return NullVisualProvider.Instance;
            }
        }

        /// <summary>
        /// Updates the visual by creating a new one with <see cref="CreateVisual"/>.
        /// </summary>
        public virtual Visual UpdateVisual([CanBeNull] IPaintContext ctx, Visual oldVisual) {
            // The old visual is never reused; every update creates a new one.
            return CreateVisual(ctx);
        }

        /// <summary>
        /// Provides this instance as <see cref="IBoundsProvider"/> if the given <c>style</c>
        /// is a <typeparamref name="TStyle"/>, otherwise empty bounds.
        /// </summary>
        /// <seealso cref="Configure"/>
        /// <seealso cref="GetBounds"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IBoundsProvider GetBoundsProvider(TModelItem item, TModelStyle style) {
            if( style is TStyle){
                SetStyle((TStyle)style);
                SetItem(item);
                Configure();
                return this;
            }
            else {
                // Styles of another type report empty bounds and are treated as occupying no
                // space.
                return RectBounds.Empty;
            }
        }

        /// <summary>
        /// Provides this instance as <see cref="IHitTestable"/> if the given <c>style</c>
        /// is a <typeparamref name="TStyle"/>, otherwise a hit testable that is never hit.
        /// </summary>
        /// <seealso cref="Configure"/>
        /// <seealso cref="IsHit"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IHitTestable GetHitTestable(TModelItem item, TModelStyle style) {
            if( style is TStyle) {
                SetStyle((TStyle) style);
                SetItem(item);
                Configure();
                return this;
            }
            else {
                // Styles of another type are never hit.
                return HitTests.Never;
            }
        }

        /// <summary>
        /// Provides this instance as <see cref="IBoxHitTester"/> if the given <c>style</c>
        /// is a <typeparamref name="TStyle"/>, otherwise a tester that never reports an intersection.
        /// </summary>
        /// <seealso cref="Configure"/>
        /// <seealso cref="IsInBox"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IBoxHitTester GetMarqueeTestable(TModelItem item, TModelStyle style) {
            if( style is TStyle) {
                SetStyle((TStyle) style);
                SetItem(item);
                Configure();
                return this;
            }else {
                // Styles of another type are never included in a marquee selection.
                return ConstantInBoxTest.Never;
            }
        }

        /// <summary>
        /// Provides this instance as <see cref="IVisibilityTest"/> if the given <c>style</c>
        /// is a <typeparamref name="TStyle"/>, otherwise a test that is never visible.
        /// </summary>
        /// <seealso cref="IsVisible"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual IVisibilityTest GetVisibilityTest(TModelItem item, TModelStyle style) {
            // Configure is skipped here on purpose; IsVisible calls it itself, so the work is only
            // done when visibility is actually tested.
            if( style is TStyle) {
                SetStyle((TStyle) style);
                SetItem(item);
                return this;
            }
            else {
                return VisibilityTests.Never;
            }
        }

        /// <summary>
        /// Provides this instance as <see cref="ILookupSource"/> if the given <c>style</c>
        /// is a <typeparamref name="TStyle"/>, otherwise an empty lookup.
        /// </summary>
        /// <seealso cref="Lookup"/>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual ILookupSource GetContext(TModelItem item, TModelStyle style) {
            // Configure is skipped here as well; Lookup configures only when it returns this
            // instance.
            if( style is TStyle) {
                SetStyle((TStyle) style);
                SetItem(item);
                return this;
            }
            else {
                return Lookups.Empty;
            }
        }

        /// <summary>
        /// Returns this instance, configured, if it is an instance of the given type, otherwise <c>null</c>.
        /// </summary>
        public virtual object Lookup(Type type) {
            // The instance is configured before being returned so that it reflects the item and
            // style set last; for other types null lets callers try the next source.
            if( type.IsInstanceOfType(this) ) {
                Configure();
                return this;
            } else {
                return null;
            }
        }
    }
}
