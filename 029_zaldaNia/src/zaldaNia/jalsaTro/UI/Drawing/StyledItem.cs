/*
 * Wraps one model item shown by a style and exposes its Selected, Highlighted and Focused states,
 * its StyleTag and its UserTag as properties that raise PropertyChanged. Subscriptions to the
 * canvas's selection model, input-mode selection and focus model are made lazily. A getter marks
 * its state as requested, and StartListening then attaches a weak listener for each requested
 * state that is not yet attached; this happens on a getter read or when the first PropertyChanged
 * handler is added. Each listener holds this object only through a WeakReference and unsubscribes
 * from its source on the first event after the object has been collected. Setters write back to
 * the canvas services and raise the event themselves.
 */
using System;
using System.ComponentModel;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// This class provides convenient access to selected
    /// <see cref="INotifyPropertyChanged">PropertyChanged</see> notifications
    /// for a model item that is displayed by an <see cref="IUIElementStyle{T}">IUIElementStyle</see>.
    /// </summary>
    ///  <typeparam name="TModelItem">The type of model item.</typeparam>
    public class StyledItem<TModelItem> : INotifyPropertyChanged where TModelItem : class, IModelItem
    {
        #region Membervariables & -constants

        /// <summary>
        /// These argument objects are shared by all instances, so raising a notification allocates
        /// nothing; their names match the public property names.
        /// </summary>
        private static readonly PropertyChangedEventArgs TAG_ARGS = new PropertyChangedEventArgs("UserTag");
        private static readonly PropertyChangedEventArgs STYLE_TAG_ARGS = new PropertyChangedEventArgs("StyleTag");
        private static readonly PropertyChangedEventArgs SELECTED_ARGS = new PropertyChangedEventArgs("Selected");
        private static readonly PropertyChangedEventArgs HIGHLIGHTED_ARGS = new PropertyChangedEventArgs("Highlighted");
        private static readonly PropertyChangedEventArgs FOCUSED_ARGS = new PropertyChangedEventArgs("Focused");

        private readonly TModelItem item;
        /// <summary>
        /// Cached states; these track the canvas only once the matching sel* flag below is true,
        /// and until then they hold the last value read or set.
        /// </summary>
        private bool selected;
        private bool highlighted;
        private bool focused;

        /// <summary>
        /// True once a listener for that state is attached; each flag goes from false to true at
        /// most once and is never reset, so a state is subscribed at most once per instance.
        /// </summary>
        private bool selSelected;
        private bool selHighlighted;
        private bool selFocused;
        /// <summary>
        /// Set by the getters; StartListening attaches listeners only for states someone has read,
        /// so an item whose states are never read subscribes to nothing.
        /// </summary>
        private bool selectedRequested;
        private bool highlightedRequested;
        private bool focusedRequested;

        private readonly CanvasControl canvas;
        private readonly IUIElementStyle<TModelItem> style;
        /// <summary>
        /// Backing delegate for the custom PropertyChanged accessors; its null check tells the add
        /// accessor whether this is the first subscriber.
        /// </summary>
        private PropertyChangedEventHandler handler;

        #endregion

        /// <summary>
        /// Forwards the style's PropertyChanged to the StyledItem while holding it weakly. The
        /// constructor casts the style to INotifyPropertyChanged, so callers must check that
        /// interface first, as the StyledItem constructor does.
        /// </summary>
        internal class WeakStyleListener : WeakReference
        {
            public WeakStyleListener(StyledItem<TModelItem> instance,
                IUIElementStyle<TModelItem> style)
                : base(instance)
            {
                ((INotifyPropertyChanged)style).PropertyChanged += StyleChanged;
            }

            private void StyleChanged(object sender, PropertyChangedEventArgs e)
            {
                // After the target is collected, the next notification removes this handler, so
                // the listener stays reachable through the style's event only until then.
                StyledItem<TModelItem> sh = Target as StyledItem<TModelItem>;
                if (sh == null)
                {
                    ((INotifyPropertyChanged)sender).PropertyChanged -= StyleChanged;
                }
                else
                {
                    // Goes through the virtual hook so subclasses can react to further style
                    // properties.
                    sh.OnStylePropertyChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// Mirrors the canvas selection model into Selected. When the target is gone, it
        /// unsubscribes through the sender cast to ISelectionModel.
        /// </summary>
        internal sealed class WeakSelectionListener : WeakReference
        {
            public WeakSelectionListener(StyledItem<TModelItem> instance, ISelectionModel<IModelItem> selectionModel)
                : base(instance)
            {
                selectionModel.ItemSelected += Selected;
                selectionModel.ItemDeselected += Deselected;
            }

            void Selected(object sender, ItemEventArgs<IModelItem> e)
            {
                StyledItem<TModelItem> sh = Target as StyledItem<TModelItem>;
                if (sh == null)
                {
                    ((ISelectionModel)sender).ItemSelected -= Selected;
                    ((ISelectionModel)sender).ItemDeselected -= Deselected;
                    return;
                }
                // Reference equality, so only this exact item instance matches. The Selected
                // setter then writes the same value back to the selection model and raises
                // PropertyChanged, and does nothing when the cache already matches.
                if (ReferenceEquals(e.Item, sh.item))
                    sh.Selected = true;
            }

            void Deselected(object sender, ItemEventArgs<IModelItem> e)
            {
                StyledItem<TModelItem> sh = Target as StyledItem<TModelItem>;
                if (sh == null)
                {
                    ((ISelectionModel)sender).ItemSelected -= Selected;
                    ((ISelectionModel)sender).ItemDeselected -= Deselected;
                    return;
                }
                if (ReferenceEquals(e.Item, sh.item))
                    sh.Selected = false;
            }
        }

        /// <summary>
        /// Tracks highlight through the input mode's SelectionModel. It is generic so it can attach
        /// to either the TModelItem-typed or the IModelItem-typed input mode, and it keeps the
        /// manager so it can unsubscribe without casting the sender.
        /// </summary>
        internal sealed class WeakHighlightListener<DModelItem> : WeakReference
            where DModelItem : IModelItem
        {
            private readonly SelectionInputMode<DModelItem> manager;

            public WeakHighlightListener(StyledItem<TModelItem> instance, SelectionInputMode<DModelItem> manager)
                : base(instance)
            {
                this.manager = manager;
                this.manager.SelectionModel.ItemSelected += Selected;
                this.manager.SelectionModel.ItemDeselected += Deselected;
            }

            void Selected(object sender, ItemEventArgs<DModelItem> e)
            {
                StyledItem<TModelItem> sh = Target as StyledItem<TModelItem>;
                if (sh == null)
                {
                    manager.SelectionModel.ItemSelected -= Selected;
                    manager.SelectionModel.ItemDeselected -= Deselected;
                    return;
                }
                // Uses object.Equals, unlike the reference check in the selection listener, so an
                // Equals override on the item takes effect here.
                if (object.Equals(e.Item, sh.item))
                    sh.Highlighted = true;
            }

            void Deselected(object sender, ItemEventArgs<DModelItem> e)
            {
                StyledItem<TModelItem> sh = Target as StyledItem<TModelItem>;
                if (sh == null)
                {
                    manager.SelectionModel.ItemSelected -= Selected;
                    manager.SelectionModel.ItemDeselected -= Deselected;
                    return;
                }
                if (object.Equals(e.Item, sh.item))
                    sh.Highlighted = false;
            }
        }

        /// <summary>
        /// Listens to the focus model's PropertyChanged and reacts only to "FocusedItem" changes.
        /// Every event for that name recomputes whether this item is focused.
        /// </summary>
        internal sealed class WeakFocusListener<DModelItem> : WeakReference
            where DModelItem : IModelItem
        {
            private readonly FocusHighlightModel<DModelItem> focus;

            public WeakFocusListener(StyledItem<TModelItem> instance, FocusHighlightModel<DModelItem> focus)
                : base(instance)
            {
                this.focus = focus;
                this.focus.PropertyChanged += FocusChanged;
            }

            void FocusChanged(object sender, PropertyChangedEventArgs e)
            {
                StyledItem<TModelItem> sh = Target as StyledItem<TModelItem>;
                if (sh == null)
                {
                    focus.PropertyChanged -= FocusChanged;
                }

                else if (e.PropertyName == "FocusedItem")
                {
                    // Calls SetFocused rather than the Focused setter, so the cache updates and
                    // the event fires without writing back into the focus model that just reported
                    // the change.
                    sh.SetFocused(object.Equals(focus.FocusedItem, sh.item));
                }
            }
        }

        /// <summary>
        /// Creates the StyledItem.
        /// </summary>
        /// <param name="context">The <see cref="IPaintContext"/> that the containing
        /// <see cref="IUIElementStyle{T}">IUIElementStyle</see> is prepared for.</param>
        /// <param name="modelItem">A modelItem</param>
        /// <param name="style">
        /// The style that is to be hosted by the instance that is constructed.
        /// </param>
        public StyledItem(IPaintContext context, TModelItem modelItem, IUIElementStyle<TModelItem> style)
        {
            // Only the style listener is attached here; selection, highlight and focus listeners
            // wait until those states are requested.
            this.item = modelItem;
            this.style = style;
            // A null context gives a null canvas. Then Selected, Highlighted and Focused return
            // only cached values, and UserTag uses Lookups.Empty.
            canvas = context == null ? null : context.Canvas;
            if (style is INotifyPropertyChanged)
            {
                // The listener is not stored; it stays alive through the style's event invocation
                // list.
                new WeakStyleListener(this, style);
            }
        }

        /// <summary>
        /// Returns the <see cref="CanvasControl">CanvasControl</see> that the
        /// item is displayed in.
        /// </summary>
        /// <remarks>
        /// May be null, in case no context was given.
        /// </remarks>
        public CanvasControl Canvas
        {
            get
            {
                return canvas;
            }
        }

        /// <summary>
        /// Gets a value indicating if the model item is selected in the <see cref="StyledItem{TModelItem}"/>'s canvas.
        /// </summary>
        public bool Selected
        {
            get
            {
                // Marked before StartListening so the selection listener is attached in the same
                // call when a selection model exists.
                selectedRequested = true;
                // Until a listener is attached, each read queries the selection model directly;
                // after that, the cached field is kept current by the listener.
                if (!selSelected)
                {
                    StartListening();
                    if (canvas != null)
                    {
                        ISelectionModel selection = canvas.Lookup(typeof(ISelectionModel)) as ISelectionModel;
                        // Refreshes and returns the cache; without a canvas or selection model the
                        // last cached value is returned instead.
                        if (selection != null) return selected = selection.IsSelected(item);
                    }
                }

                return selected;
            }
            set
            {
                // Compares against the cache, then pushes the value to the selection model before
                // notifying subscribers.
                if (this.selected != value)
                {
                    this.selected = value;
                    if (canvas != null)
                    {
                        ISelectionModel selection = canvas.Lookup(typeof(ISelectionModel)) as ISelectionModel;
                        if (selection != null) selection.SetSelected(item, value);
                    }
                    OnPropertyChanged(SELECTED_ARGS);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the model item is highlighted.
        /// </summary>
        /// <remarks>
        /// If the <see cref="Canvas"/> is not set or if it does not have a
        /// <see cref="SelectionInputMode{TModelItem}"/> instance,
        /// this property will return the value last known.
        /// </remarks>
        public bool Highlighted
        {
            get
            {
                highlightedRequested = true;
                // Both the direct query and the listener setup are skipped without a canvas;
                // StartListening also handles any other requested states.
                if (!selHighlighted && canvas != null)
                {
                    StartListening();

                    // Looks first for an input mode typed to TModelItem and falls back to the
                    // IModelItem one; the setter and StartListening use the same order, so all
                    // three consult the same manager.
                    SelectionInputMode<TModelItem> genManager
                        = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<TModelItem>)) as SelectionInputMode<TModelItem>;
                    if (genManager != null)
                    {
                        return highlighted = genManager.SelectionModel.IsSelected(item);
                    }

                    SelectionInputMode<IModelItem> manager
                        = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
                    if (manager != null) return highlighted = manager.SelectionModel.IsSelected(item);
                }
                return highlighted;
            }
            set
            {
                if (highlighted != value)
                {
                    highlighted = value;
                    if (canvas != null)
                    {
                        SelectionInputMode<TModelItem> genManager
                            = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<TModelItem>)) as SelectionInputMode<TModelItem>;
                        if (genManager != null)
                        {
                            // Highlight is written through AddHighlight/RemoveHighlight but read
                            // back through the manager's SelectionModel.IsSelected.
                            if (value) genManager.AddHighlight(item);
                            else genManager.RemoveHighlight(item);
                        }
                        else
                        {
                            SelectionInputMode<IModelItem> manager
                                = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
                            if (manager != null)
                            {
                                if (value) manager.AddHighlight(item);
                                else manager.RemoveHighlight(item);
                            }
                        }
                    }
                    OnPropertyChanged(HIGHLIGHTED_ARGS);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if model item has the focus.
        /// </summary>
        /// <remarks>
        /// If the <see cref="Canvas"/> is not a <see cref="GraphControl"/>,
        /// this property will return the value last known.
        /// </remarks>
        public bool Focused
        {
            get
            {
                focusedRequested = true;
                // A focus model is only available from a GraphControl canvas, so any other canvas
                // yields the cached value.
                if (!selFocused && canvas is GraphControl)
                {
                    StartListening();
                    FocusHighlightModel<IModelItem> focusedItemManager = ((GraphControl)canvas).FocusPaintManager;
                    // The static Equals also handles a null FocusedItem, which yields false.
                    return this.focused = Equals(item, focusedItemManager.FocusedItem);
                }
                return this.focused;
            }
            set
            {
                if (this.focused != value)
                {
                    this.focused = value;
                    if (canvas is GraphControl)
                    {
                        FocusHighlightModel<IModelItem> focusedItemManager = ((GraphControl)canvas).FocusPaintManager;
                        // Setting true makes this item the focused one; setting false sets the
                        // focus model's item to null.
                        focusedItemManager.FocusedItem = value ? (IModelItem)item : default(TModelItem);
                    }

                    OnPropertyChanged(FOCUSED_ARGS);
                }
            }
        }

        /// <summary>
        /// Updates the cache and notifies without touching the focus model; WeakFocusListener uses
        /// this so a reported change is not written back.
        /// </summary>
        internal void SetFocused(bool value)
        {
            if (this.focused != value)
            {
                this.focused = value;

                OnPropertyChanged(FOCUSED_ARGS);
            }
        }

        /// <summary>
        /// Gets the style of the UIElement.
        /// </summary>
        public IUIElementStyle<TModelItem> Style
        {
            get
            {
                return style;
            }
        }

        /// <summary>
        /// Gets and sets the style tag of the <see cref="Style"/>.
        /// </summary>
        public object StyleTag
        {
            get
            {
                return style.StyleTag;
            }
            set
            {
                // Reference comparison on object. Only UIElementStyle<TModelItem> instances can be
                // written; for any other style the assignment has no effect and raises nothing.
                if (style.StyleTag != value)
                {
                    if (style is UIElementStyle<TModelItem>)
                    {
                        ((UIElementStyle<TModelItem>)style).StyleTag = value;

                        // Raised directly here, in addition to whatever the style itself reports
                        // through OnStylePropertyChanged.
                        OnPropertyChanged(STYLE_TAG_ARGS);
                    }
                }
            }
        }


        /// <summary>
        /// Gets and sets the user tag object.
        /// </summary>
        public object UserTag
        {
            // The canvas is the lookup source for the tag provider, or Lookups.Empty when there is
            // no canvas.
            get { return style.UserTagProvider.GetUserTag(item, (ILookupSource)canvas ?? Lookups.Empty); }
            set
            {
                // Despite its name, oldValue holds the incoming value; it is compared by reference
                // with the tag the provider currently returns.
                object oldValue = value;
                if (oldValue != style.UserTagProvider.GetUserTag(item, (ILookupSource)canvas ?? Lookups.Empty))
                {
                    // Notifies only when the provider reports that it accepted the new tag.
                    if (style.UserTagProvider.SetUserTag(item, value, (ILookupSource)canvas ?? Lookups.Empty))
                    {
                        OnPropertyChanged(TAG_ARGS);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the parameter that is provided at the constructor.
        /// </summary>
        public TModelItem ModelItem
        {
            get { return item; }
        }

        /// <summary>
        /// Notifies subscribers that a property changed, c.f.
        /// <see cref="INotifyPropertyChanged.PropertyChanged"/>
        /// </summary>
        /// <param name="args">The changed property as a PropertyChangeEventArgs object, or null</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The args are passed through as given, including null.
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Event that indicates property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Only the first subscriber triggers StartListening, which attaches listeners for
                // states already requested; a handler added before any getter read attaches
                // nothing yet.
                if (handler == null)
                {
                    handler = value;
                    StartListening();
                }
                else handler += value;
            }
            remove
            {
                // Removing the last handler does not detach listeners; they stay until this object
                // is collected.
                handler -= value;
            }
        }

        /// <summary>
        /// Bootstraps the <see cref="INotifyPropertyChanged"/> maintenance for the requested states.
        /// </summary>
        private void StartListening()
        {
            // Each block runs only when its state was requested and has no listener yet. On
            // success it sets the flag and fetches the current value; if the service is missing
            // the flag stays false, so the next getter read tries again.
            if (selectedRequested && !selSelected)
            {
                ISelectionModel selection = canvas != null ? canvas.Lookup(typeof(ISelectionModel)) as ISelectionModel : null;
                if (selection != null)
                {
                    new WeakSelectionListener(this, selection);
                    selSelected = true;
                    // mark as fetched
                    selected = selection.IsSelected(item);
                }
            }

            if (highlightedRequested && canvas != null && !selHighlighted)
            {
                SelectionInputMode<TModelItem> genManager
                    = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<TModelItem>)) as SelectionInputMode<TModelItem>;
                if (genManager != null)
                {
                    new WeakHighlightListener<TModelItem>(this, genManager);
                    selHighlighted = true;
                    // mark as fetched
                    highlighted = genManager.SelectionModel.IsSelected(item);
                }
                else
                {
                    SelectionInputMode<IModelItem> manager
                        = canvas.InputModeContext.Lookup(typeof(SelectionInputMode<IModelItem>)) as SelectionInputMode<IModelItem>;
                    if (manager != null)
                    {
                        new WeakHighlightListener<IModelItem>(this, manager);
                        selHighlighted = true;
                        // mark as fetched
                        highlighted = manager.SelectionModel.IsSelected(item);
                    }
                }
            }

            // Calls Equals on the item itself, so the item must be non-null when focus is
            // requested on a GraphControl canvas.
            if (focusedRequested && canvas is GraphControl && !selFocused)
            {
                FocusHighlightModel<IModelItem> focusedItemManager = ((GraphControl)canvas).FocusPaintManager;
                new WeakFocusListener<IModelItem>(this, focusedItemManager);
                selFocused = true;
                // mark as fetched
                focused = item.Equals(focusedItemManager.FocusedItem);
            }
        }

        /// <summary>
        /// Override this method to catch interesting changes in the style's properties.
        /// </summary>
        protected virtual void OnStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps style property names onto this object's properties; a UserTagProvider change is
            // reported as UserTag because the tag is read through that provider.
            if (e.PropertyName == "StyleTag")
            {
                OnPropertyChanged(STYLE_TAG_ARGS);
            }
            else if (e.PropertyName == "UserTagProvider")
            {
                OnPropertyChanged(TAG_ARGS);
            }
        }
    }
}
