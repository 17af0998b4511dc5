using System;

namespace zaldaNia.Canvas.Model
{
  ///<summary>
  /// A special kind of collection model that takes care of installing and updating <see cref="CanvasObject">canvas objects</see>
  /// according to the model items store in this collection model.
  ///</summary>
  /// <remarks>
  /// In contrast to <see cref="InstallingCanvasModel{T}"/>, this mapper makes use of the <see cref="IObservableCollection{T}"/>
  /// infrastructure and will update the screen representation whenever the collection model is changed. This implementation
  /// also stores the <see cref="ICanvasObjectWrapper{T}"/> instances created for the items in a provided mapper.
  /// </remarks>
  public class CollectionCanvasModel<T> : InstallingCanvasModel<T> where T:class
  {
    /// <summary>
    /// While disabled, all collection events and Update calls are ignored. Items changed in that
    /// time are caught up only by the full install on re-enable.
    /// </summary>
    private bool enabled = true;
    private IObservableCollection<T> collectionModel;
    private readonly IRemovableMap<T, object> mapper;

    /// <summary>
    /// Gets or sets whether updates/synchronization should occur.
    /// </summary>
    /// <remarks>
    /// Setting this property to true will immediately trigger a full synchronization.
    /// </remarks>
    public bool Enabled
    {
      get { return enabled; }
      set
      {
        // Order matters: enabled is set to true before OnEnabled and to false only after
        // OnDisabled, because the add and remove handlers do nothing while it is false.
        if (enabled != value)
        {
          if (value)
          {
            enabled = true;
            OnEnabled();
          }
          else
          {
            OnDisabled();
            enabled = false;
          }
        }
      }
    }

    /// <summary>
    /// Called just before the built-in synchronization is disabled.
    /// </summary>
    /// <remarks>
    /// By default, all visuals are cleared from the canvas.
    /// </remarks>
    protected virtual void OnDisabled()
    {
      if (collectionModel != null)
      {
        RemoveAll();
      }
    }

    /// <summary>
    /// Called when the built-in synchronization is enabled.
    /// </summary>
    /// <remarks>
    /// By default, a full synchronization is performed.
    /// </remarks>
    protected virtual void OnEnabled()
    {
      if (collectionModel != null)
      {
        InstallAll();
      }
    }

    /// <summary>
    /// Creates a new instance of this class for the given canvas and <see cref="CollectionModel"/>.
    /// </summary>
    /// <param name="canvas">The canvas that will be used to install canvas objects.</param>
    /// <param name="mapper">Used to store and retrieve the descriptors created for the model items in <see cref="CollectionModel"/>.</param>
    public CollectionCanvasModel(CanvasControl canvas, IRemovableMap<T, object> mapper)
      : this(canvas, null, mapper)
    {
    }

    /// <summary>
    /// Creates a new instance of this class for the given canvas and <see cref="CollectionModel"/>.
    /// </summary>
    /// <param name="canvas">The canvas that will be used to install canvas objects.</param>
    /// <param name="model">The model that contains the model items that are to be mapped to visual objects.</param>
    public CollectionCanvasModel(CanvasControl canvas, IObservableCollection<T> model)
      : this(canvas, model, new DefaultKeyMap<T, object>())
    {
    }

    /// <summary>
    /// Creates a new instance of this class for the given canvas and <see cref="CollectionModel"/>.
    /// </summary>
    /// <param name="canvas">The canvas that will be used to install canvas objects.</param>
    /// <param name="model">The model that contains the model items that are to be mapped to visual objects.</param>
    /// <param name="mapper">Used to store and retrieve the descriptors created for the model items in <see cref="CollectionModel"/></param>
    public CollectionCanvasModel(CanvasControl canvas, IObservableCollection<T> model, IRemovableMap<T, object> mapper)
      : base(canvas)
    {
      // The mapper has to be assigned before CollectionModel, since that setter runs InstallAll
      // and fills the mapper.
      this.mapper = mapper;
      CollectionModel = model;
    }

    ///<summary>
    /// Creates a new instance of this class for the given canvas.
    ///</summary>
    /// <param name="canvas">The canvas that will be used for this model.</param>
    public CollectionCanvasModel(CanvasControl canvas) : this(canvas, new DefaultKeyMap<T, object>())
    {
    }

    /// <summary>
    /// Gets or sets the collection model associated with this canvas model implementation.
    /// </summary>
    /// <remarks>
    /// This model is responsible for installing canvas objects for the items in the collection model.
    /// </remarks>
    public IObservableCollection<T> CollectionModel
    {
      get
      { 
        return collectionModel;
      }
      set
      {
        // Assigning the same collection again does not resynchronize it.
        if (collectionModel != value)
        {
          if (collectionModel != null)
          {
            // Visuals of the old collection are removed while still subscribed and while it is
            // still the current collection, because RemoveAll iterates collectionModel.
            RemoveAll();
            collectionModel.ItemAdded -= OnItemAdded;
            collectionModel.ItemRemoved -= OnItemRemoved;
            collectionModel.ItemChanged -= OnItemChanged;
          }
          collectionModel = value;
          if (collectionModel != null)
          {
            collectionModel.ItemAdded += OnItemAdded;
            collectionModel.ItemRemoved += OnItemRemoved;
            collectionModel.ItemChanged += OnItemChanged;
            // Items already in the new collection are installed right away, but only when Enabled
            // is true.
            InstallAll();
          }
        }
      }
    }

    /// <summary>
    /// Returns a CanvasObject instance associated with the given model item.
    /// </summary>
    /// <remarks>
    /// The CanvasObject returned is usually the canvas object most used for hit testing.
    /// </remarks>
    /// <param name="item">The item to retrieve the associated <see cref="CanvasObject"/> instance.</param>
    /// <returns>The requested canvas object instance, or null.</returns>
    public virtual ICanvasObject GetCanvasObject(T item)
    {
      var canvasObjectDescriptor = GetDescriptor(item);
      // The first registered canvas object stands for the item; null when the item has no
      // descriptor or the descriptor holds no objects.
      return (canvasObjectDescriptor != null && canvasObjectDescriptor.CanvasObjects.Count > 0)
               ? canvasObjectDescriptor.CanvasObjects[0]
               : null;
    }

    /// <summary>
    /// Requires collectionModel to be non-null. It replays a remove event for each item, with a
    /// null sender.
    /// </summary>
    private void RemoveAll()
    {
      foreach (var item in collectionModel)
      {
        // Only items still in the collection are reached; descriptors of items outside it stay in
        // the mapper.
        OnItemRemoved(null, new ItemEventArgs<T>(item));
      }
    }

    /// <summary>
    /// Requires collectionModel to be non-null. It replays an add event for each item, with a null
    /// sender.
    /// </summary>
    private void InstallAll()
    {
      foreach (var item in collectionModel)
      {
        OnItemAdded(null, new ItemEventArgs<T>(item));
      }
    }

    private void OnItemAdded(object sender, ItemEventArgs<T> args)
    {
      if (enabled)
      {
        // An add for an item that already has a descriptor updates that descriptor instead of
        // installing a duplicate.
        var descriptor = GetDescriptor(args.Item);
        if (descriptor != null)
        {
          // If the update fails, the mapping is dropped and no reinstall is attempted here.
          if (!UpdateDescriptor(descriptor))
          {
            mapper.RemoveValue(args.Item);
          }
          return;
        }
        descriptor = base.Add(args.Item);
        // No descriptor is produced when nothing could be installed; the item then stays unmapped
        // and a later Update can retry.
        if (descriptor == null)
        {
          return;
        }
        var item = args.Item;
        mapper[item] = descriptor;
      }
    }

    private void OnItemRemoved(object sender, ItemEventArgs<T> args)
    {
      if (enabled)
      {
        var item = args.Item;
        // Reads the map before removing the entry, so the canvas objects can still be found and
        // removed.
        var descriptor2 = (ICanvasObjectWrapper<T>) mapper[item];
        if (descriptor2 != null)
        {
          base.RemoveDescriptor(descriptor2);
        }
        // The entry is removed even when there was no descriptor, which keeps the map free of
        // stale keys.
        mapper.RemoveValue(args.Item);
      }
    }

    private void OnItemChanged(object sender, ItemEventArgs<T> args)
    {
      if (enabled)
      {
        Update(args.Item);
      }
    }

    /// <summary>
    /// Synchronizes representation for the given item.
    /// </summary>
    /// <param name="item">The item to synchronize.</param>
    /// <remarks>
    /// If the collection contains the given item and
    /// there is no canvas representation yet, then representation will be created, if possible. If there
    /// already is a representation, then it is synchronized and removed from the mapping if that fails.
    /// </remarks>
    public virtual void Update(T item)
    {
      if (enabled)
      {
        var GetDescriptor = this.GetDescriptor(item);
        if (GetDescriptor != null)
        {
          if (!UpdateDescriptor(GetDescriptor))
          {
            mapper.RemoveValue(item);
          }
        }
        else
        {
          // Items outside the current collection are never installed by Update, so it cannot add
          // visuals for foreign objects.
          if ((collectionModel == null) || !collectionModel.Contains(item))
          {
            return;
          }
          GetDescriptor = Add(item);
          if (GetDescriptor == null)
          {
            mapper.RemoveValue(item);
          }
          else
          {
            mapper[item] = GetDescriptor;
          }
        }
      }
    }

    /// <summary>
    /// Invalidates the evaluated visuals for the descriptor
    /// associated with the given item.
    /// </summary>
    /// <param name="item">The item to invalidate.</param>
    /// <remarks>
    /// If no descrptor is associated with the given item, then this call
    /// is ignored.
    /// </remarks>
    public virtual void Invalidate(T item)
    {
      var GetDescriptor = this.GetDescriptor(item);
      if (GetDescriptor != null)
      {
        InvalidateDescriptor(GetDescriptor);
      }
    }

    /// <summary>
    /// Invalidates the evaluated visuals for the given descriptor.
    /// </summary>
    /// <param name="descriptor">The descriptor to invalidate.</param>
    protected virtual void InvalidateDescriptor(ICanvasObjectWrapper<T> descriptor)
    {
      foreach(var canvasObject in descriptor.CanvasObjects)
      {
        canvasObject.Invalidate();
      }
    }

    /// <summary>
    /// Returns the descriptor associated with the given model item.
    /// </summary>
    /// <param name="item">The item the descriptor should be returned for.</param>
    /// <returns>Returns the decriptor associated with the item, or null if the item is not managed by this mapper. </returns>
    public virtual ICanvasObjectWrapper<T> GetDescriptor(T item)
    {
      return (ICanvasObjectWrapper<T>)mapper[item];
    }

    ///<summary>
    /// Returns the model item that the canvas is associated with.
    ///</summary>
    /// <remarks>
    /// This implementation simply iterates over its model items and asks each of their descriptors
    /// whether they manage the given <see cref="ICanvasObjectWrapper{T}.CanvasObjects">canvas object instances</see>. In other words:
    /// it performs a "reverse lookup" of the canvas objects provided by a particular descriptor with a '==' comparision.
    /// </remarks>
    /// <param name="forObject">The object to retrieve the model item for.</param>
    ///<returns>
    /// The item bound to the given canvas object, or null if nonexistent.
    ///</returns>
    public virtual T GetItem(ICanvasObject forObject)
    {
      // Fast path: when the canvas object carries a T, only that item's descriptor is checked, and
      // a mismatch returns null without a full scan.
      var managedItem = forObject.UserObject as T;
      if (managedItem != null)
      {
        var GetDescriptor = this.GetDescriptor(managedItem);
        if (GetDescriptor != null)
        {
          foreach (var canvasObject in GetDescriptor.CanvasObjects)
          {
            // Reference comparison: an object that is equal but not the same instance does not
            // match.
            if (canvasObject == forObject)
            {
              return managedItem;
            }
          }
        }
        return default(T);
      }
      // Slow path is linear in items times objects, and throws if no collection model is set.
      foreach (var item in collectionModel)
      {
        var GetDescriptor = this.GetDescriptor(item);
        if (GetDescriptor != null)
        {
          foreach (var canvasObject in GetDescriptor.CanvasObjects)
          {
            if (canvasObject == forObject)
            {
              return item;
            }
          }
        }
      }
      return default(T);
    }
  }
}
