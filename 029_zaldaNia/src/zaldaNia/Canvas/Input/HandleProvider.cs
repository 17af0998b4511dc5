using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{

  /// <summary>
  /// Used to group together a number of wrapped handles and communicate events across
  /// the group.
  /// </summary>
  public class HandleProvider<T>
  {
    private readonly IObservableCollection<IHandle> handles; 
    private readonly DefaultKeyMap<T, HandleGroup> handleMap;
    private readonly List<HandleGroup> taggedHandles;

    /// <summary>
    /// Initializes a new instance of the <see cref="HandleProvider&lt;T&gt;"/> class.
    /// </summary>
    public HandleProvider()
    {
      handles = new DefaultCollectionModel<IHandle>();
      handleMap = new DefaultKeyMap<T, HandleGroup>();
      taggedHandles = new List<HandleGroup>();
    }

    /// <summary>
    /// Returns all handles currently associated with this grouping.
    /// </summary>
    public IObservableCollection<IHandle> Handles{
      get { return handles; }
    }

    /// <summary>
    /// Associates the <paramref name="tag"/> with the <paramref name="handleArray"/>.
    /// </summary>
    /// <remarks>If a previous mapping with that <paramref name="tag"/> existed, it is replaced.</remarks>
    public void AddHandles(T tag, IHandle[] handleArray) {
      // A null or empty array is ignored, so the tag keeps any earlier mapping and nothing is
      // added to Handles.
      if (handleArray != null && handleArray.Length > 0) {
        RemoveHandles(tag);
        foreach (IHandle handle in handleArray) {
          handles.Add(handle);
        }

        WrappedHandle[] handlesList = new WrappedHandle[handleArray.Length];
        for (int i = 0; i < handleArray.Length; i++) {
          // Every element must be a handle returned by this provider's Wrap; any other IHandle
          // makes this cast throw InvalidCastException, and by then the earlier elements have
          // already been added to Handles.
          handlesList[i] = (WrappedHandle) handleArray[i];
        }

        HandleGroup wrapper = new HandleGroup(handlesList);
        // Any earlier group for this tag was removed above, from taggedHandles and from Handles,
        // so the key map entry here replaces it.
        handleMap.SetValue(tag, wrapper);
        taggedHandles.Add(wrapper);
      }
    }

    /// <summary>
    /// Removes all wrapped handles associated with the <paramref name="tag"/> from this
    /// <see cref="HandleProvider&lt;T&gt;"/>.
    /// </summary>
    public void RemoveHandles(T tag) {
      HandleGroup wrapper = handleMap.GetValue(tag);
      if (wrapper != null) {
        // Only the handles of the group currently mapped to the tag are taken out of Handles.
        foreach (WrappedHandle handle in wrapper.Handles2) {
          handles.Remove(handle);
        }
        handleMap.RemoveValue(tag);
        taggedHandles.Remove(wrapper);
      }
    }

    /// <summary>
    /// Returns an <see cref="IHandle"/> that can be used in the context of this provider with the
    /// given <paramref name="position"/> in relation to the wrapped <paramref name="handle"/>.
    /// </summary>
    public IHandle Wrap(HandlePositions position, IHandle handle) {
      return new WrappedHandle(position, this, handle);
    }

    /// <summary>
    /// Returns an <see cref="IHandle"/> that can be used in the context of this provider with the
    /// given <paramref name="position"/> in relation to the <see cref="IHandle"/> that is created by the
    /// <paramref name="handleFactory"/> using the provided <paramref name="handleFactoryContext"/>.
    /// </summary>
    public IHandle Wrap(HandlePositions position, ContextResolver<IHandle, T> handleFactory, T handleFactoryContext) {
      if(handleFactory == null) {
        throw new ArgumentNullException("handleFactory");
      }
      return new WrappedHandle(position, this, handleFactory, handleFactoryContext);
    }

    /// <summary>
    /// Returns an <see cref="IHandle"/> that can be used in the context of this provider with the
    /// given <paramref name="position"/> in relation to the <paramref name="initialHandle"/> or if that
    /// is null in relation to the <see cref="IHandle"/> that is created by the
    /// <paramref name="handleFactory"/> using the provided <paramref name="handleFactoryContext"/>.
    /// </summary>
    public IHandle Wrap(HandlePositions position, IHandle initialHandle, ContextResolver<IHandle, T> handleFactory, T handleFactoryContext) {
      if (handleFactory == null) {
        throw new ArgumentNullException("handleFactory");
      }
      return new WrappedHandle(position, this, initialHandle, handleFactory, handleFactoryContext);
    }

    internal virtual void InitializeDrag(HandlePositions position, IInputModeContext context) {
      foreach (HandleGroup wrapper in taggedHandles) {
        foreach (WrappedHandle handle in wrapper.Handles2) {
          // A handle joins the drag only if its Position contains every flag of the dragged
          // handle's position. For example, a handle with TopLeft|Left reacts to a drag on Left,
          // but a handle with only Left does not react to a drag on TopLeft|Left.
          if((handle.Position & position) != position) {
            continue;
          }
          handle.StartDrag(context);
        }
      }
    }
   
    /// <summary>
    /// Returns true if at least one member reported a change; every matching member is still moved
    /// even after one returns true.
    /// </summary>
    internal virtual bool HandleMove(IInputModeContext ctx, HandlePositions position, PointD originalLoaction, PointD newLocation) {
      bool ret = false;

      foreach (HandleGroup wrapper in taggedHandles) {
        foreach (WrappedHandle handle in wrapper.Handles2) {
          if ((handle.Position & position) != position) {
            continue;
          }
          // The same offset from the dragged handle's original location is handed to every member,
          // so each one moves by the same amount relative to its own start point rather than to
          // the pointer location.
          ret |= handle.MoveByDelta(ctx, newLocation - originalLoaction);
        }
      }
      return ret;
    }

    internal virtual void CancelDrag(HandlePositions position, IInputModeContext control, PointD originalLocation) {
      foreach (HandleGroup wrapper in taggedHandles) {
        foreach (WrappedHandle handle in wrapper.Handles2) {
          if ((handle.Position & position) != position) {
            continue;
          }
          handle.AbortDrag(control);
        }
      }
    }

    internal virtual void DragFinished(HandlePositions position, IInputModeContext control, PointD originalLocation, PointD newLocation) {
      foreach (HandleGroup wrapper in taggedHandles) {
        foreach (WrappedHandle handle in wrapper.Handles2) {
          if ((handle.Position & position) != position) {
            continue;
          }
          handle.FinishDragBy(control, newLocation - originalLocation);
        }
      }
    }

    private class HandleGroup
    {
      /// <summary>
      /// Holds the wrappers registered under one tag, in the order they were given to AddHandles.
      /// </summary>
      internal readonly WrappedHandle[] Handles2;

      public HandleGroup(WrappedHandle[] taggedHandles) {
        this.Handles2 = taggedHandles;
      }
    }

    private class WrappedHandle : IHandle
    {
      internal readonly HandlePositions Position;
      private readonly HandleProvider<T> tProvider;
      private IHandle handle;
      private PointD initialHandleLocation;
      private readonly ContextResolver<IHandle, T> handleFactory;
      private readonly T context;

      internal WrappedHandle(HandlePositions position, HandleProvider<T> provider, IHandle handle)
          : this(position, provider, handle, null, default(T)) {
      }

      internal WrappedHandle(HandlePositions position, HandleProvider<T> provider, ContextResolver<IHandle, T> handleFactory, T context)
          : this(position, provider, null, handleFactory, context) {
      }

      internal WrappedHandle(HandlePositions position, HandleProvider<T> provider, IHandle initialHandle, ContextResolver<IHandle, T> handleFactory, T context) {
        this.Position = position;
        this.context = context;
        this.handleFactory = handleFactory;
        this.tProvider = provider;
        // An explicit initial handle takes precedence; the factory is only used here when none was
        // given. The inner handle may still be null if the factory returns null, and then every
        // IHandle member throws.
        if(initialHandle == null && handleFactory != null) {
          initialHandle = handleFactory(context);
        }
        handle = initialHandle;
      }

      #region Implementation of IHandle

      public zaldaNia.Canvas.Geometry.IPoint Location {
        get { return handle.Location; }
      }

      public HandleType Type {
        get { return handle.Type; }
      }

      /// <summary>
      /// Gets the cursor 
      /// </summary>
      public System.Windows.Input.Cursor Cursor {
        get { return handle.Cursor; }
      }

      /// <summary>
      /// Initializes the drag operation
      /// <param name="context">the control context</param>
      /// </summary>
      public void InitializeDrag(IInputModeContext context) {
        // Starting a drag on any wrapper starts it on every matching wrapper in the provider,
        // including this one, so StartDrag runs once per member and not here directly.
        tProvider.InitializeDrag(Position, context);
      }

      internal void StartDrag(IInputModeContext context) {
        // With a factory the inner handle is fetched again at each drag start, because the item it
        // belongs to may have changed since wrapping; a null result keeps the previous handle.
        if (handleFactory != null) {
          IHandle newHandle = handleFactory(this.context);
          if (newHandle != null) {
            handle = newHandle;
          }
        }
        // The start point is captured before the inner drag begins, and every later move, cancel
        // and finish is measured from it. For example, a start at (10, 20) with an offset of (5,
        // -3) moves the inner handle to (15, 17).
        initialHandleLocation = handle.Location.ToPointD();
        handle.InitializeDrag(context);
      }

      /// <summary>
      /// Handles movement of the handle position
      /// </summary>
      /// <param name="context">control context</param>
      /// <param name="originalLocation">original position of the handle</param>
      /// <param name="newLocation">new position of the handle</param>
      /// <returns>whether processing the movement of the handle succeeded</returns>
      public bool HandleMove(IInputModeContext context, PointD originalLocation, PointD newLocation) {
        return tProvider.HandleMove(context, Position, originalLocation, newLocation);
      }

      internal bool MoveByDelta(IInputModeContext context, PointD reversedAdjustedMoveVector) {
        // The offset is added to this wrapper's own start point, so all moves within a drag stay
        // relative to that same start point rather than accumulating step by step.
        PointD newPosition = this.initialHandleLocation + reversedAdjustedMoveVector;
        return handle.HandleMove(context, this.initialHandleLocation, newPosition);
      }

      /// <summary>
      /// Cancels a drag operation
      /// </summary>
      /// <param name="context">the control context</param>
      /// <param name="originalLocation">the original location of the handle</param>
      public void CancelDrag(IInputModeContext context, PointD originalLocation) {
        tProvider.CancelDrag(Position, context, originalLocation);
      }

      internal void AbortDrag(IInputModeContext context) {
        // The inner handle is told to return to the location captured at drag start; the
        // originalLocation passed to the provider is not used.
        handle.CancelDrag(context, this.initialHandleLocation);
      }

      /// <summary>
      /// Indicates that the drag operation is finished
      /// </summary>
      /// <param name="context">the control context</param>
      /// <param name="originalLocation">the original location of the handle</param>
      /// <param name="newLocation">the new location of the handle</param>
      public void DragFinished(IInputModeContext context, PointD originalLocation, PointD newLocation) {
        tProvider.DragFinished(Position, context, originalLocation, newLocation);
      }

      internal void FinishDragBy(IInputModeContext context, PointD reversedAdjustedMoveVector) {
        PointD newPosition = this.initialHandleLocation + reversedAdjustedMoveVector;
        handle.DragFinished(context, this.initialHandleLocation, newPosition);
      }

      #endregion
    }
  }
}
