using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Convenience implementation of an IItemModelSelectionInstaller that supports different
    /// {@link ISelectionModel selection model}s.
    /// This implementation will synchronize the installers with a given selection model.
    /// </summary>
    /// <typeparam name="T">The type of items this model deals with.</typeparam>
    public class SelectionInputMode<T> : InstallingCanvasModel<T>, ICanvasObjectInstaller<T> where T : ILookupSource
    {
        /// <summary>
        /// Maps each highlighted item to what Add returned. An entry means the item is already
        /// installed, which stops AddSelection from installing it twice.
        /// </summary>
        readonly DefaultKeyMap<T, object> installerCache;
        private ISelectionModel<T> selectionModel;
        /// <summary>
        /// Starts enabled, so highlights are installed as soon as a selection model is set.
        /// </summary>
        private bool enabled = true;
        private IInputModeContext inputModeContext;

        /// <summary>
        /// Enables syncing with the model, when set to true. Disables it otherwise.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Assigning the current value does nothing, so highlights are not installed or
                // removed twice.
                if (enabled != value)
                {
                    enabled = value;
                    if (enabled)
                    {
                        OnEnabled();
                    }
                    else
                    {
                        OnDisabled();
                    }
                }
            }
        }

        /// <summary>
        /// This method gets invoked whenever this highlight IInstaller implementation got disabled.
        /// </summary>
        protected virtual void OnDisabled()
        {
            if (selectionModel != null)
            {
                RemoveHighlights();
            }
        }

        /// <summary>
        /// This method gets invoked whenever this highlight IInstaller implementation got enabled.
        /// </summary>
        protected virtual void OnEnabled()
        {
            if (selectionModel != null)
            {
                InitHighlights();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionInputMode&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="inputMode">The input mode whose context is used for lookups of the installed items.
        /// Items will be synchronized with an <see cref="ISelectionModel{T}"/>.</param>
        public SelectionInputMode(IInputModeOwner inputMode) : this(inputMode.Canvas)
        {
            // The chained constructor has already set an OwnerInputModeContext; it is replaced so
            // lookups are answered through inputMode.
            inputModeContext = new InputModeContextAdapter(inputMode);
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SelectionInputMode&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="canvas">The {@link CanvasControl} for which this model should
        /// organize the registered installers.</param>
        public SelectionInputMode(CanvasControl canvas) : this(canvas, new DefaultSelectionModel<T>())
        {
        }


        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SelectionInputMode&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="canvas">The {@link CanvasControl} for which this model should
        /// organize the registered installers.</param>
        /// <param name="selectionModel">The {@link ISelectionModel selection model} to keep in sync with.</param>
        public SelectionInputMode(CanvasControl canvas, ISelectionModel<T> selectionModel) : base(canvas)
        {
            // Set before SelectionModel so that lookups made while the initial highlights are
            // installed have a context.
            inputModeContext = new OwnerInputModeContext(this);
            // Must exist before SelectionModel is assigned, because InitHighlights reaches
            // AddSelection, which reads this cache.
            installerCache = new DefaultKeyMap<T, object>();

            // Goes through the setter so the events are hooked and already selected items get
            // highlights.
            SelectionModel = selectionModel;

            AddInstaller(this);
        }

        /// <summary>
        /// Gets or sets the {@link IInputModeContext} that is used for
        /// lookups performed by the installed items.
        /// </summary>
        public IInputModeContext InputModeContext
        {
            get { return inputModeContext; }
            set { inputModeContext = value; }
        }

        /// <summary>
        /// Gets or sets the selection model to which this model should sync the installed contexts.
        /// </summary>
        public ISelectionModel<T> SelectionModel
        {
            get { return selectionModel; }
            set
            {
                // Reassigning the same model does not subscribe its handlers twice.
                if (selectionModel != value)
                {
                    if (selectionModel != null)
                    {
                        selectionModel.ItemSelected -= OnItemSelected;
                        selectionModel.ItemDeselected -= OnItemDeselected;
                        if (enabled)
                        {
                            RemoveHighlights();
                        }
                    }
                    selectionModel = value;
                    if (selectionModel != null)
                    {
                        selectionModel.ItemSelected += OnItemSelected;
                        selectionModel.ItemDeselected += OnItemDeselected;
                        if (enabled)
                        {
                            InitHighlights();
                        }
                    }
                }
            }
        }

        private void RemoveHighlights()
        {
            if (selectionModel != null)
            {
                foreach (T member in selectionModel)
                {
                    if (selectionModel.IsSelected(member))
                    {
                        Remove(member);
                    }
                }
            }
        }

        /// <summary>
        /// AddSelection skips items already in the cache, so calling this twice installs each
        /// highlight once.
        /// </summary>
        private void InitHighlights()
        {
            if (selectionModel != null)
            {
                foreach (T o in selectionModel)
                {
                    AddSelection(o);
                }
            }
        }


        private void OnItemDeselected(object sender, ItemEventArgs<T> e)
        {
            // Repaint is requested even while disabled.
            Canvas.Invalidate();

            // respect enabled property
            if (!enabled)
            {
                return;
            }

            Remove(e.Item);
        }

        /// <summary>
        /// Removes the given item from present highlight.
        /// </summary>
        /// <param name="item">Item to be removed</param>
        protected virtual void Remove(T item)
        {
            // Only wrapper values are taken off the canvas. The cache entry is dropped either way,
            // so a later selection installs the highlight afresh.
            ICanvasObjectWrapper<T> descr = MapperExtensions.GetValue<T, object>(installerCache, item) as ICanvasObjectWrapper<T>;
            if (descr != null)
            {
                RemoveDescriptor(descr);
            }
            installerCache.RemoveValue(item);
        }

        private void OnItemSelected(object sender, ItemEventArgs<T> e)
        {
            // respect enabled property
            if (!enabled)
            {
                return;
            }
            AddSelection(e.Item);
        }

        /// <summary>
        /// Clears the selected items model.
        /// </summary>
        /// <see cref="SelectionModel"/>
        public virtual void ClearSelection()
        {
            // Requires a selection model; a null one throws NullReferenceException.
            SelectionModel.Clear();
        }

        /// <summary>
        /// Sets the highlight state for the given item to <code>true</code>.
        /// </summary>
        /// <param name="item">The item to highlight.</param>
        public virtual void AddHighlight(T item)
        {
            // Works through the selection model. The highlight itself appears via OnItemSelected,
            // and only while enabled.
            SelectionModel.SetSelected(item, true);
        }

        /// <summary>
        /// Sets the highlight state for the given item to <code>false</code>.
        /// </summary>
        public virtual void RemoveHighlight(T item)
        {
            SelectionModel.SetSelected(item, false);
        }

        /// <summary>
        /// Adds to, or creates and adds a selection to this model.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public virtual ICanvasObjectWrapper<T> AddSelection(T item)
        {
            Canvas.Invalidate();
            // respect enabled property
            if (!enabled)
            {
                return null;
            }
            // An entry holding null counts as absent, so if Add returns null the next call tries
            // again.
            if (MapperExtensions.GetValue<T, object>(installerCache, item) == null)
            {
                ICanvasObjectWrapper<T> descr = Add(item);
                MapperExtensions.SetValue<T, object>(installerCache, item, descr);
                return descr;
            }
            // Returns null both when disabled and when the item was already highlighted.
            return null;
        }

        /// <summary>
        /// This method gets invoked when the given item model gets installed.
        /// This method will use <see cref="GetHighlightInstaller"/>
        /// to determine a highlight installer for the given item and use it to install it with the given context.
        /// </summary>
        /// <param name="context">The context to install into.</param>
        /// <param name="item">The item to install.</param>
        public void Install(ICanvasInstallContext context, T item)
        {
            // Items whose lookup offers no HighlightPaintableKey get no highlight and raise no
            // error.
            HighlightPaintableKey highlightInstaller = GetHighlightInstaller(item);
            if (highlightInstaller != null)
            {
                highlightInstaller.Install(context, item);
            }
        }

        #region Overrides of InstallingCanvasModel<T>

        protected override DefaultInstallContext CreateInstallerContext(T member)
        {
            DefaultInstallContext context = base.CreateInstallerContext(member);
            // Lookups from installed items are routed through InputModeContext.
            context.LookupHandler = GetParentInstaller;
            return context;
        }
        #endregion

        /// <summary>
        /// Returns a highlight installer for the given item or <code>null</code> if none is available.
        /// </summary>
        /// <param name="item">The item to query.</param>
        protected virtual HighlightPaintableKey GetHighlightInstaller(T item)
        {
            return LookupExtensions.Get<HighlightPaintableKey>(item);
        }

        /// <summary>
        /// Requests for IInputModeContext get the context itself and everything else is delegated
        /// to it. InputModeContext must therefore not be null while items are installed.
        /// </summary>
        private object GetParentInstaller(object context, System.Type service)
        {
            if (service == typeof(IInputModeContext))
            {
                return InputModeContext;
            }
            return InputModeContext.Lookup(service);
        }

        /// <summary>
        /// Fallback context used when only a canvas is given: it has no owner, and every lookup
        /// yields null.
        /// </summary>
        private class OwnerInputModeContext : IInputModeContext
        {
            private readonly SelectionInputMode<T> parent;
            public OwnerInputModeContext(SelectionInputMode<T> parent)
            {
                this.parent = parent;
            }

            public CanvasControl CanvasControl
            {
                get { return parent.canvas; }
            }

            public IInputMode ParentInputMode
            {
                get { return null; }
            }

            public object Lookup(System.Type type)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the owner's context on each lookup, so a context set later on the owner is still
        /// seen. Without one, lookups return null.
        /// </summary>
        private class InputModeContextAdapter : IInputModeContext
        {
            readonly IInputModeOwner inputMode;
            internal InputModeContextAdapter(IInputModeOwner inputMode)
            {
                this.inputMode = inputMode;
            }

            public CanvasControl CanvasControl
            {
                get { return inputMode.Canvas; }
            }

            public IInputMode ParentInputMode
            {
                get { return inputMode; }
            }

            public object Lookup(System.Type type)
            {
                IInputModeContext context = inputMode.InputModeContext;
                if (context == null)
                {
                    return null;
                }
                return context.Lookup(type);
            }
        }
    }
}
