using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;


namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// Auxilary class for synthesizing models that can be both selected and hit.
    /// </summary>
    public class SelectionManager<T> where T : IModelItem
    {
        private ISelectionModel<T> _selectionModel;
        private readonly MovableShape shape;
        private readonly ItemHitTester hitArea;
        private readonly IHitTestable allHitArea;
        private CanvasControl canvas;
        private readonly IRemovableMap<T, HandleCache> handles2;

        private IInputModeContext _inputModeContext;
        private Predicate<T> _useHandlesPredicate;
        private Predicate<T> _allowMovingPredicate;
        private IObservableCollection<T> _sourceModel;
        private readonly IHitTestable selectedHitArea;
        private readonly IHitTestable unselectedHitArea;
        private CompositePositionHandler<IModelItem> _selectedItemsPositionHandler;
        private readonly IList<T> _installedItems = new List<T>();

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="collectionModel">the underlying model.</param>
        /// <param name="inputModeContext">the input mode.</param>
        public SelectionManager(IObservableCollection<T> collectionModel, IInputModeContext inputModeContext)
        {
            // The handle map is created before the models are set, because setting SelectionModel
            // registers handles for items that are already selected.
            handles2 = new DefaultKeyMap<T, HandleCache>();
            CollectionModel = collectionModel;
            // This runs after CollectionModel has been set, so the selection model's items get
            // their handles registered here.
            SelectionModel = new DefaultSelectionModel<T>();
            allHitArea = new ItemHitTester(this, true, true);
            hitArea = new ItemHitTester(this, false, true);
            allHitArea = new ItemHitTester(this, true, true);
            _selectedItemsHitArea = new SelectedItemHitTester(this);
            // The hit testers and mover take this instance and read its state when they are used,
            // not when they are made.
            shape = new SelectedItemsMover(this);
            selectedHitArea = new SelectedMovableHitTester(this);
            unselectedHitArea = new UnselectedMovableHitTester(this, false, true);
            _inputModeContext = inputModeContext;
        }

        /// <summary>
        /// Returns the input mode setup.
        /// </summary>
        public IInputModeContext InputModeContext
        {
            get { return _inputModeContext; }
            set { _inputModeContext = value; }
        }

        /// <summary>
        /// Returns an <see cref="IPositionHandle"/> that moves the selected items.
        /// </summary>
        public IPositionHandle SelectedItemsPositionHandler
        {
            get
            {
                if (_selectedItemsPositionHandler == null)
                {
                    // Made on first use; Setup adds the items installed before then, since
                    // RegisterHandle only adds to a handler that already exists.
                    _selectedItemsPositionHandler = Setup();
                }
                return _selectedItemsPositionHandler;
            }
        }

        private CompositePositionHandler<IModelItem> Setup()
        {
            var jointPositionHandler = new CompositePositionHandler<IModelItem>();
            foreach (T t in _installedItems)
            {
                AddToPositionHandler(jointPositionHandler, t);
            }
            return jointPositionHandler;
        }

        // An item's own position handler is preferred; its IHandle is only used as a fallback when
        // it has none.
        private static void AddToPositionHandler(CompositePositionHandler<IModelItem> target, T t)
        {
            IPositionHandle positionHandler = t.Lookup(typeof(IPositionHandle)) as IPositionHandle;
            if (positionHandler != null)
            {
                target.AddPositionHandler(t, positionHandler);
                return;
            }
            IHandle handle = t.Lookup(typeof(IHandle)) as IHandle;
            if(handle != null)
            {
                target.AddHandle(t, handle);
            }
        }

        /// <summary>
        /// Returns an <see cref="IHitTestable"/> that represents the <b>selected</b> and 
        /// <i>hittable</i> elements.
        /// </summary>
        public IHitTestable SelectedMovableItemsHitTestable
        {
            get { return selectedHitArea; }
        }

        /// <summary>
        /// Returns an <see cref="IHitTestable"/> that represents the <b>unselected</b> and 
        /// <i>hittable</i> elements.
        /// </summary>
        public IHitTestable UnselectedMovableItemsHitTestable
        {
            get { return unselectedHitArea; }
        }

        /// <summary>
        /// Hittest for items that are selected.
        /// </summary>
        public IHitTestable SelectedItemHitTestable
        {
            get { return _selectedItemsHitArea; }
        }

        /// <summary>
        /// Returns a <see cref="MovableShape"/> that offers the <b>selected, movable</b> items.
        /// </summary>
        public MovableShape SelectedItemsMovable
        {
            get { return shape; }
        }

        /// <summary>
        /// Returns an <see cref="IHitTestable"/> of <b>all items</b>, selected and
        /// unselected.
        /// Use this hittestable when implementing a tooltipprovider.
        /// </summary>
        public IHitTestable ItemHitTestable
        {
            get { return allHitArea; }
        }

        /// <summary>
        /// Returns an <see cref="IHitTestable"/> of <b>all selected items</b>.
        /// Use this instance when implementing a tooltip provider.
        /// </summary>
        public IHitTestable SelectedItemsHitTestable
        {
            get { return _selectedItemsHitArea; }
        }

        /// <summary>
        /// Returns an <see cref="IHitTestable"/> of <b>unselected items</b>.
        /// </summary>
        public IHitTestable UnselectedItemHitTestable
        {
            get { return hitArea; }
        }

        /// <summary>
        /// Returns the underlying selection model which provides access to the selection state of the items.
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
                        _selectionModel.ItemSelected -= SelectionModelItemSelected;
                        _selectionModel.ItemDeselected -= SelectionModelItemDeselected;
                        // Handles from the old selection are dropped before switching, so handles
                        // from two selections never mix.
                        _installedItems.Clear();
                        foreach (T item in _selectionModel)
                        {
                            UnregisterHandle(item);
                        }
                    }
                    _selectionModel = value;
                    if (_selectionModel != null)
                    {
                        _selectionModel.ItemSelected += SelectionModelItemSelected;
                        _selectionModel.ItemDeselected += SelectionModelItemDeselected;
                        foreach (T item in _selectionModel)
                        {
                            RegisterHandle(item);
                        }                        
                    }
                }
            }
        }

        private void SelectionModelItemDeselected(object source, ItemEventArgs<T> args)
        {
            UnregisterHandle(args.Item);
        }

        private void UnregisterHandle(T t)
        {
            // Items that got no handles have no cache entry, so a null here is expected.
            HandleCache cache = handles2[t];
            if(cache != null)
            {
                foreach (IHandle handler in cache.Handles)
                {
                    // Only the handles recorded for this item are removed from the shared
                    // collection, leaving those of other selected items in place.
                    _selectedItemsHandlesCollection.Remove(handler);
                }
            }
            handles2.RemoveValue(t);            

            if(_selectedItemsPositionHandler != null)
            {
                _selectedItemsPositionHandler.RemovePositionHandler(t);                
            }            
            // This runs for every deselected item, whether or not it was ever added to the
            // installed list.
            _installedItems.Remove(t);
        }

        void SelectionModelItemSelected(object source, ItemEventArgs<T> args)
        {
            RegisterHandle(args.Item);
        }

        private void RegisterHandle(T t)
        {                      
            IEnumerable<IHandle> fromItem = GetHandles(_inputModeContext, t);
            if(fromItem != null)
            {
                // The sequence is copied once so the cache keeps a fixed set; the add loop below
                // uses the same copy.
                IHandle[] handlesArray = new List<IHandle>(fromItem).ToArray();
                if(handlesArray != null && handlesArray.Length > 0)
                {
                    foreach (IHandle handler in handlesArray)
                    {
                        _selectedItemsHandlesCollection.Add(handler);
                    }

                    // The cache is only written when there are handles, which is why
                    // UnregisterHandle has to handle a missing entry.
                    handles2[t] = new HandleCache(handlesArray);
                }
            }
            // With no predicate set, every selected item may be moved.
            if (_allowMovingPredicate == null || _allowMovingPredicate(t))
            {
                _installedItems.Add(t);
                if (_selectedItemsPositionHandler != null)
                {
                    AddToPositionHandler(_selectedItemsPositionHandler, t);
                }
            }
        }

        /// <summary>
        /// Returns an enumeration of handles for the given item and -optional- context.
        /// Subclasses should override this method to implement the creation of custom handles or simply to
        /// avoid the creation of handles for some items.
        /// </summary>
        /// <param name="context">the <see cref="IInputModeContext"/> for which to create the handle(s) for.</param>
        /// <param name="t">the item which to create the handle(s)</param>
        /// <returns>An <see cref="IEnumerable{IHandle}"/> or null</returns>
        protected virtual IEnumerable<IHandle> GetHandles(IInputModeContext context, T t)
        {
            // Items the predicate rejects get an empty sequence; null only means the item offers
            // no handle source.
            if(_useHandlesPredicate == null || _useHandlesPredicate(t))
            {
              IHandleSource handleProvider = GetHandleProvider(t);
              if(handleProvider != null)
                 return handleProvider.GetHandles(context);                
              return null;
            }            
            return EmptyEnumerable<IHandle>.Instance;
        }


        /// <summary>
        /// A predicate that determines whether an item should be assigned the set of default <see cref="IHandle"/>s.
        /// That set is determined by the item's <see cref="IHandleSource"/>.
        /// If this is set to null, all <see cref="IHandleSource"/>s are used.
        /// </summary>
        public Predicate<T> UseHandlesPredicate
        {
            get { return _useHandlesPredicate; }
            set { _useHandlesPredicate = value; }
        }

        /// <summary>
        /// The predicate used to determine if an item should be assigned position handlers that allow
        /// to move this item.
        /// </summary>
        public Predicate<T> AllowMovingPredicate
        {
            get { return _allowMovingPredicate; }
            set { _allowMovingPredicate = value; }
        }

        /// <summary>
        /// Returns the underlying model this instance accesses.
        /// </summary>
        public IObservableCollection<T> CollectionModel
        {
            get { return _sourceModel; }
            set
            {
                if(_sourceModel != value)
                {
                    if (_sourceModel != null)
                    {
                        _sourceModel.ItemAdded -= ItemAdded;
                        _sourceModel.ItemRemoved -= ItemDeleted;
                        _sourceModel.ItemChanged -= ItemChanged;
                    }
                    _sourceModel = value;
                    // The handle collection is emptied first, so after a model change only the
                    // selected items of the new model have handles.
                    _selectedItemsHandlesCollection.Clear();
                    if (_sourceModel != null)
                    {
                        _sourceModel.ItemAdded += ItemAdded;
                        _sourceModel.ItemRemoved += ItemDeleted;
                        _sourceModel.ItemChanged += ItemChanged;
                        if (_selectionModel != null)
                        {
                            foreach (T t in _sourceModel)
                            {
                                // Only items that are both in the model and selected get handles.
                                if(_selectionModel.IsSelected(t))
                                    RegisterHandle(t);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an observable collection of <see cref="IHandle"/>s
        /// that represents all handles currently associated to the selected items.
        /// </summary>
        public IObservableCollection<IHandle> SelectedItemsHandles
        {
            get { return _selectedItemsHandlesCollection; }
        }

        private void ItemDeleted(object source, ItemEventArgs<T> args)
        {
            // The selection model is read directly, so these handlers require SelectionModel to be
            // non-null while a collection model is attached.
            if(_selectionModel.IsSelected(args.Item))
                UnregisterHandle(args.Item);            
        }

        private void ItemChanged(object source, ItemEventArgs<T> args)
        {       
            if (_selectionModel.IsSelected(args.Item))
            {
                // A changed item gets its handles removed and made again, so handles that depend
                // on its state are rebuilt.
                UnregisterHandle(args.Item);
                RegisterHandle(args.Item);
            }
        }

        private void ItemAdded(object source, ItemEventArgs<T> args)
        {
            if (_selectionModel.IsSelected(args.Item))
                RegisterHandle(args.Item);
        }

        /// <summary>
        /// Callback method to return a <see cref="IHandleSource"/> for the given item.
        /// </summary>
        /// <param name="item">the item which to look up a <see cref="IHandleSource"/></param>
        /// <returns>an <see cref="IHandleSource"/> or null.</returns>
        /// <see cref="IHandleSource"/>
        protected virtual IHandleSource GetHandleProvider(T item)
        {
            return item.Lookup(typeof(IHandleSource)) as IHandleSource;
        }

        /// <summary>
        /// The underlying <see cref="CanvasControl"/> this instance accesses.
        /// </summary>
        public CanvasControl Canvas
        {
            get { return canvas; }
            set { canvas = value; }
        }

        private readonly IHitTestable _selectedItemsHitArea;
        private readonly IObservableCollection<IHandle> _selectedItemsHandlesCollection =
            new DefaultCollectionModel<IHandle>(new List<IHandle>());

        /// <summary>
        /// Detaches this instance from its collection model and its selection model.
        /// </summary>
        public virtual void Dispose()
        {
            // The collection model is detached first; detaching the selection model then
            // unregisters the handles of the selected items.
            CollectionModel = null;
            SelectionModel = null;
        }

        // Whether the canvas holds, at the point, an object whose user object is an item the predicate accepts.
        private bool IsItemHit(PointD p, Predicate<T> accept)
        {
            if (Canvas == null || SelectionModel == null)
            {
                return false;
            }
            bool hit = false;
            Canvas.InvokeAtLocation(p, canvasObject =>
            {
                hit = canvasObject.UserObject is T && accept((T) canvasObject.UserObject);
                // Returning false ends the canvas search once a hit is found.
                return !hit;
            });
            return hit;
        }

        internal sealed class HandleCache
        {
            private readonly IHandle[] handles;

            public HandleCache(IHandle[] handles)
            {
                this.handles = handles;
            }

            public IHandle[] Handles
            {
                get { return handles; }
            }
        }

        private class ItemHitTester : IHitTestable
        {
            private readonly SelectionManager<T> owner;
            private readonly bool includeSelected;
            private readonly bool includeUnselected;

            internal ItemHitTester(SelectionManager<T> owner, bool includeSelected, bool includeUnselected)
            {
                this.owner = owner;
                this.includeSelected = includeSelected;
                this.includeUnselected = includeUnselected;
            }

            public bool IsHit(PointD p, ICanvasContext ctx)
            {
                return owner.IsItemHit(p, item => owner.SelectionModel.IsSelected(item) ? includeSelected : includeUnselected);
            }
        }

        private class UnselectedMovableHitTester : IHitTestable
        {
            private readonly SelectionManager<T> owner;
            private readonly bool includeSelected;
            private readonly bool includeUnselected;

            internal UnselectedMovableHitTester(SelectionManager<T> owner, bool includeSelected, bool includeUnselected)
            {
                this.owner = owner;
                this.includeSelected = includeSelected;
                this.includeUnselected = includeUnselected;
            }

            public bool IsHit(PointD p, ICanvasContext ctx)
            {
                return owner.IsItemHit(p, item =>
                    (owner.AllowMovingPredicate == null || owner.AllowMovingPredicate(item)) &&
                    (owner.SelectionModel.IsSelected(item) ? includeSelected : includeUnselected));
            }
        }

        private class SelectedMovableHitTester : IHitTestable
        {
            private readonly SelectionManager<T> owner;

            internal SelectedMovableHitTester(SelectionManager<T> owner)
            {
                this.owner = owner;
            }

            public bool IsHit(PointD p, ICanvasContext ctx)
            {
                // The selected items that may move are those installed with the selection.
                return owner._installedItems.Count > 0 && owner.IsItemHit(p, item => owner._installedItems.Contains(item));
            }
        }

        private class SelectedItemsMover : MovableShape
        {
            private readonly SelectionManager<T> owner;

            internal SelectedItemsMover(SelectionManager<T> owner)
            {
                this.owner = owner;
            }
        }

        private class SelectedItemHitTester : IHitTestable
        {
            private readonly SelectionManager<T> owner;

            internal SelectedItemHitTester(SelectionManager<T> owner)
            {
                this.owner = owner;
            }

            public bool IsHit(PointD p, ICanvasContext ctx)
            {
                // With an empty selection the canvas is never searched.
                if (owner.SelectionModel.Count < 1)
                {
                    return false;
                }
                SelectionHitFinder finder = new SelectionHitFinder(owner.SelectionModel);
                // The search stops at the first canvas object found at the point whose user object
                // is a selected item.
                owner.Canvas.InvokeAtLocation(p, new CanvasObjectPredicate(finder.Visit));
                return finder.hit != null;
            }
        }

        private class SelectionHitFinder
        {
            private readonly ISelectionModel<T> selectionModel;
            internal ICanvasObject hit;

            internal SelectionHitFinder(ISelectionModel<T> selectionModel)
            {
                this.selectionModel = selectionModel;
                hit = null;
            }

            public bool Visit(ICanvasObject canvasObject)
            {
                // Canvas objects whose user object isn't a T are skipped, so other kinds of items
                // never count as hits.
                if (canvasObject.UserObject is T && selectionModel.IsSelected((T)canvasObject.UserObject))
                {
                    hit = canvasObject;
                    // Returning false ends the canvas search once a hit is found.
                    return false;
                }
                return true;
            }
        }
    }
}
