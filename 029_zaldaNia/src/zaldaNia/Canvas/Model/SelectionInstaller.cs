using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Installs the representations of the selected items of a model into the canvas.
    /// </summary>
    /// <typeparam name="T">the type that this instance works on.</typeparam>
    public class SelectionInstaller<T> : InstallingCanvasModel<T>, ICanvasObjectInstaller<T> where T : ILookupSource
    {
        private IObservableCollection<T> _model;
        private ISelectionModel<T> _selectionModel;
        private readonly IRemovableMap<T, object> descriptors;

        /// <summary>
        /// Indicates whether this factory is actually working or dead.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if(_enabled != value)
                {
                    _enabled = value;
                    if (!_enabled)
                    {
                        // While disabled, the visuals of selected items are removed, and
                        // AddSelection adds none until the factory is enabled again.
                        OnDisabled();
                    }
                    else
                    {
                        OnEnabled();
                    }
                }
            }
        }

        protected virtual void OnDisabled()
        {
            if (_model != null) RemoveSelections();
        }

        protected virtual void OnEnabled()
        {
            if (_model != null)
                AddSelections();
        }

        private bool _enabled = true;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="canvas">the canvas instance to work on.</param>
        /// <param name="model">the model to use.</param>
        /// <param name="selectionModel">the selection state.</param>
        public SelectionInstaller(CanvasControl canvas, IObservableCollection<T> model, ISelectionModel<T> selectionModel) : base(canvas)
        {
            descriptors = new DefaultKeyMap<T, object>();
            // The model is set before the selection model; AddSelections needs both, so the
            // visuals are first installed when the selection model is set.
            Model = model;
            SelectionModel = selectionModel;
            AddInstaller(this);
        }

        /// <summary>
        /// Sets the underlying selection model.
        /// </summary>
        public ISelectionModel<T> SelectionModel
        {
            get { return _selectionModel; }
            set
            {
                if (_selectionModel != value)
                {
                    if (_selectionModel != null)
                    {
                        _selectionModel.ItemSelected -= OnItemSelected;
                        _selectionModel.ItemDeselected -= OnItemDeselected;
                        // The old selection's visuals are removed before the switch, so visuals
                        // from two selections never stay on the canvas together.
                        RemoveSelections();
                    }
                    _selectionModel = value;
                    if (_selectionModel != null)
                    {
                        _selectionModel.ItemSelected += OnItemSelected;
                        _selectionModel.ItemDeselected += OnItemDeselected;
                        AddSelections();        
                    }

                }
            }
        }

        /// <summary>
        /// Sets the underlying source model.
        /// </summary>
        public IObservableCollection<T> Model
        {
            get { return _model; }
            set
            {
                if (_model != value)
                {
                    if (_model != null)
                    {
                        _model.ItemAdded -= OnItemAdded;
                        _model.ItemRemoved -= OnItemRemoved;
                        // While disabled there are no visuals to remove.
                        if (Enabled)
                            RemoveSelections();
                    }
                    _model = value;
                    if (_model != null)
                    {
                        _model.ItemAdded += OnItemAdded;
                        _model.ItemRemoved += OnItemRemoved;
                        if (Enabled)
                            AddSelections();
                    }
                }
            }
        }

        private void RemoveSelections()
        {
            // Only items that are still in the model are visited; a selected item that is not in
            // the model keeps its visuals.
            if(_selectionModel != null && _model != null)
                foreach (T item in _model)
                {
                    if (_selectionModel.IsSelected(item))
                    {
                        RemoveSelection(item);
                    }
                }
        }

        private void AddSelections()
        {
            if(_selectionModel != null && _model != null)
                foreach (T item in _model)
                {
                    if (_selectionModel.IsSelected(item))
                    {
                        AddSelection(item);
                    }
                }
        }

        private void OnItemDeselected(object source, ItemEventArgs<T> args)
        {
            Remove(args.Item);
        }

        /// <summary>
        /// Removes the given item.
        /// </summary>
        /// <param name="item">the item to be removed.</param>
        protected virtual void Remove(T item)
        {
            // The map holds null for items without visuals, including items whose Add returned
            // null.
            var o = descriptors[item];
            //descriptors values are either ICanvasObjectWrapper or null
            var itemDescriptor = o as ICanvasObjectWrapper<T>;
            if(itemDescriptor != null)
            {
                RemoveDescriptor(itemDescriptor);                
            }
            // The entry is removed even when no descriptor existed, so a later AddSelection of
            // this item starts over.
            descriptors.RemoveValue(item);
            // A redraw is requested so the removed visuals vanish from the screen.
            Canvas.Invalidate();
        }

        private void OnItemSelected(object source, ItemEventArgs<T> args)
        {
            AddSelection(args.Item);            
        }

        private void OnItemRemoved(object source, ItemEventArgs<T> args)
        {                
            // Without a selection model no item counts as selected.
            if (_selectionModel != null && _selectionModel.IsSelected(args.Item))
            {
                Remove(args.Item);
            }
        }

        /// <summary>
        /// Removes the representation of the given item from canvas.
        /// </summary>
        /// <param name="item">the item to be removed.</param>
        public virtual void RemoveSelection(T item)
        {
            Remove(item);
        }

        private void OnItemAdded(object source, ItemEventArgs<T> args)
        {
            if (_selectionModel != null && _selectionModel.IsSelected(args.Item))
            {
                AddSelection(args.Item);
            }
        }
        
        /// <summary>
        /// Adds the representation of the given item to canvas.
        /// </summary>
        /// <param name="item">the item to be represented on canvas.</param>
        /// <returns>the item descriptor of that item or null if this factory is not enabled or the item is already represented</returns>
        public virtual ICanvasObjectWrapper<T> AddSelection(T item)
        {
            // A stored entry means the item already has visuals, so adding it again returns null
            // and installs nothing twice.
            if (descriptors[item] == null)
            {
                if (Enabled)
                {
                    ICanvasObjectWrapper<T> desc = Add(item);
                    // A null from Add is stored as well, so a later call for an item without
                    // visuals tries Add again.
                    descriptors[item] = desc;
                    Canvas.Invalidate();
                    return desc;                    
                }
            }
            return null;
        }

        public virtual void Install(ICanvasInstallContext context, T item)
        {
            // Items that offer no CanvasItemModel are skipped, and nothing is installed for them.
            var installer = GetSelectionInstaller(item);
            if(installer != null)
            {
                installer.Install(context, item);
            }
        }

        /// <summary>
        /// Tries to locate the installer that will do the concrete work of installing
        /// stuff like drawing and hittesting code into the model for the given value.
        /// This implementation looks it up from the item.
        /// </summary>
        /// <param name="item">the item to find a <see cref="CanvasItemModel"/> for</param>
        /// <returns>a <see cref="CanvasItemModel"/> for the given item or null.</returns>
        [CanBeNull]
        protected virtual CanvasItemModel GetSelectionInstaller(T item)
        {
            return item.Get<CanvasItemModel>();
        }
    }
}
