using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// A position handler implementation that allows for arbitrary movable items
  /// to be added and removed from it.
  /// </summary>
  /// <remarks>
  /// This class implements an aggregated position handler. It tracks the movement of
  /// a number of different items, each of which is wrapped into a position handler that
  /// knows how to update the item's position. All items are moved together as a single unit.
  /// </remarks>
  /// <seealso cref="IHandle"/>
  /// <seealso cref="IMovable"/>
  /// <seealso cref="IMutablePoint"/>
  public class CompositePositionHandler<T> : IPositionHandle, IPoint
  {
    readonly List<IPositionHandle> handlerList;
    readonly DefaultKeyMap<T, IPositionHandle> mutable;
    readonly List<IPositionHandle> selectedHandlers = new List<IPositionHandle>();
    PointD loc;
    readonly IDictionary<T, IPositionHandle> dictionary;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <remarks>
    /// Use this instance's methods to add and remove handler objects via a dictionary API.
    /// </remarks>
    public CompositePositionHandler()
    {
      this.handlerList = new List<IPositionHandle>();
      dictionary = new Dictionary<T, IPositionHandle>(); 
      mutable = new DefaultKeyMap<T, IPositionHandle>(dictionary);
    }

    ///<summary>
    /// Returns the set of currently added items.
    ///</summary>
    ///<remarks>
    /// This directly returns the set of keys used for adding the handlers to this instance.
    ///</remarks>
    public IEnumerable<T> MovedItems {
      get {
        return dictionary.Keys;
      }
    }

    /// <summary>
    /// Adds an instance of either <see cref="IPositionHandle"/> or
    /// <see cref="IHandle"/> or <see cref="IMutablePoint"/> or
    /// <see cref="IMovable"/>
    /// contained in the given <paramref name="lookup"/> using the <paramref name="tag"/> as key.
    /// </summary>
    /// <param name="tag">The object to associate with the position handler.</param>
    /// <param name="lookup">The lookup context from which to retrieve the handler.</param>
    /// <returns><see langword="true"/> if a handler instance was available and added; otherwise <see langword="false"/>.</returns>
    public virtual bool AddPositionHandler(T tag, ILookupSource lookup) {
      // The lookup order sets precedence: a full position handler wins over a handle, a handle
      // over a mutable point, and a mutable point over a movable.
      IPositionHandle ph = lookup.Lookup(typeof(IPositionHandle)) as IPositionHandle;
      if(ph != null) {
        AddPositionHandler(tag, ph);
        return true;
      }
      IHandle hdl = lookup.Lookup(typeof(IHandle)) as IHandle;
      if(hdl != null) {
        AddHandle(tag, hdl);
        return true;
      }
      IMutablePoint mp = lookup.Lookup(typeof(IMutablePoint)) as IMutablePoint;
      if(mp != null) {
        AddMutablePoint(tag, mp);
        return true;
      }
      IMovable mov = lookup.Lookup(typeof(IMovable)) as IMovable;
      if(mov != null) {
        // A movable with a known location is moved relative to its real position; without one, its
        // position is tracked internally from zero.
        IPoint located = lookup.Lookup(typeof(IPoint)) as IPoint;
        if(located != null) {
          AddLocatedMovable(tag, located, mov);
          return true;
        }
        AddMovable(tag, mov);
        return true;
      }
      // Nothing is added when the lookup offers none of the four types.
      return false;
    }

    /// <summary>
    /// Adds the <paramref name="handler"/> using the <paramref name="tag"/> as a key.
    /// </summary>
    /// <param name="tag">The object to associate with the position handler.</param>
    /// <param name="handler">The position handler to add.</param>
    public void AddPositionHandler(T tag, IPositionHandle handler) {
      // Each handler is wrapped so that drag calls are translated to its own starting location
      // rather than the shared mouse location.
      OffsetPositionHandler wrapper = new OffsetPositionHandler(handler);
      this.handlerList.Add(wrapper);
      mutable.SetValue(tag, wrapper);
    }

    /// <summary>
    /// Adds a <see cref="IPoint"/> and a <see cref="IMovable"/>, using the <paramref name="tag"/> as a key.
    /// </summary>
    /// <param name="tag">The object to associate with the position handler.</param>
    /// <param name="location">The object representing the item's location.</param>
    /// <param name="handler">The handler which is used to move an item around.</param>
    public void AddLocatedMovable(T tag, IPoint location, IMovable handler) {
      IPositionHandle wrapper = new LocatedMovableHandler(handler, location);
      this.handlerList.Add(wrapper);
      mutable.SetValue(tag, wrapper);
    }

    /// <summary>
    /// Adds the <paramref name="handle"/> using the <paramref name="tag"/> as a key.
    /// </summary>
    /// <param name="tag">The object to associate with the position handler.</param>
    /// <param name="handle">The position handler to add.</param>
    public void AddHandle(T tag, IHandle handle) {
      IPositionHandle wrapper = new HandleAdapter(handle);
      this.handlerList.Add(wrapper);
      mutable.SetValue(tag, wrapper);
    }

    /// <summary>
    /// Adds the <paramref name="point"/> using the <paramref name="tag"/> as a key.
    /// </summary>
    /// <param name="tag">The object to associate with the position handler.</param>
    /// <param name="point">The position handler to add.</param>
    public void AddMutablePoint(T tag, IMutablePoint point) {
      IPositionHandle wrapper = new MutablePointHandler(point);
      this.handlerList.Add(wrapper);
      mutable.SetValue(tag, wrapper);
    }

    /// <summary>
    /// Adds the <paramref name="movable"/> using the <paramref name="tag"/> as a key.
    /// </summary>
    /// <remarks>
    /// The item is positioned by moving it by the difference between the new and the
    /// previously tracked location.
    /// </remarks>
    /// <param name="tag">The object to associate with the position handler.</param>
    /// <param name="movable">The position handler to add.</param>
    public void AddMovable(T tag, IMovable movable) {
      IPositionHandle wrapper = new MovableHandler(movable);
      this.handlerList.Add(wrapper);
      mutable.SetValue(tag, wrapper);
    }

    /// <summary>
    /// Removes a position handler for the passed tag.
    /// </summary>
    /// <param name="tag">The object associated with the position handler.</param>
    public void RemovePositionHandler(T tag) {
      // The handler is taken from the map before the key is removed, so the matching list entry
      // can still be found and dropped.
      IPositionHandle handler = mutable.GetValue(tag);
      if (handler != null) this.handlerList.Remove(handler);
      mutable.RemoveValue(tag);
    }

    double IPoint.X {
      get {
        return loc.X;
      }
    }

    double IPoint.Y {
      get {
        return loc.Y;
      }
    }

    /// <summary>
    /// Updates the location of the items composited by this instance.
    /// </summary>
    /// <remarks>
    /// The location is updated by calling the <see cref="IPositionHandle.SetPosition"/> method of the contained children.
    /// </remarks>
    public virtual void SetPosition(PointD location) {
      // Every child is shifted by the same delta from the last tracked location, e.g. loc (10,10)
      // to (15,12) moves each child by (5,2) from its own current location.
      PointD delta = location - loc;
      // The list is copied before iterating so a child's SetPosition can add or remove handlers
      // without breaking the enumeration.
      foreach (IPositionHandle ph in new List<IPositionHandle>(this.handlerList)) {
        IPoint locatedObject = ph.Location;
        ph.SetPosition(delta + locatedObject.ToPointD());
      }
      loc = location;
    }

    /// <summary>
    /// Returns <see langword="this" /> as the location.
    /// </summary>
    public IPoint Location {
      get { return this; }
    }

    /// <summary>
    /// Called when the handler starts dragging the object.
    /// </summary>
    public virtual void InitializeDrag(IInputModeContext ctx) {
      selectedHandlers.Clear();
      // A snapshot of the handlers at drag start is taken, so items added or removed during the
      // drag are not moved, cancelled or finished by it.
      selectedHandlers.AddRange(this.handlerList);
      foreach (IPositionHandle item in selectedHandlers) {
        item.InitializeDrag(ctx);
      }
    }

    /// <summary>
    /// Called to move an object on a certain position during a drag.
    /// </summary>
    public virtual bool HandleMove(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
      // The tracked location follows the mouse so that Location and a later SetPosition start from
      // the dragged point.
      loc = newLocation;
      bool moved = false;
      foreach (IPositionHandle item in this.selectedHandlers) {
        // Every selected handler is always asked to move, because |= does not short-circuit; the
        // result is true if any one of them moved.
        moved |= item.HandleMove(ctx, originalLocation, newLocation);
      }
      return moved;
    }

    /// <summary>
    /// Called when a dragging has been cancelled.
    /// </summary>
    public virtual void CancelDrag(IInputModeContext ctx, PointD originalLocation) {
      // The location is reset before the children are restored, so Location reports the original
      // point even if a child throws.
      loc = originalLocation;
      try
      {
        foreach (IPositionHandle item in this.selectedHandlers)
        {
          item.CancelDrag(ctx, originalLocation);
        }
      }
      finally {
        // The snapshot is cleared even if a child throws, so a failed cancel does not leak into
        // the next drag.
        this.selectedHandlers.Clear();
      }
    }

    /// <summary>
    /// Called when dragging has been finished and the object has settled on its final location.
    /// </summary>
    public virtual void DragFinished(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
      loc = newLocation;
      try
      {
        foreach (IPositionHandle item in this.selectedHandlers)
        {
          item.DragFinished(ctx, originalLocation, newLocation);
        }
      }
      finally {
        // The snapshot is cleared even if a child throws, so a failed finish does not leak into
        // the next drag.
        this.selectedHandlers.Clear();
      }
    }

    /// <summary>
    /// Removes all items from this instance. 
    /// </summary>
    public virtual void Clear() {
      // Both stores are cleared together, so the list and the key map never disagree about which
      // items are held.
      this.handlerList.Clear();
      this.mutable.Clear();
    }

    #region Private classes

    /// <summary>
    /// Implementation for <see cref="IMovable"/>.
    /// </summary>
    private class MovableHandler : IPositionHandle, IPoint
    {
      private readonly IMovable movable;
      /// <summary>
      /// pos starts at the origin and is only known relative to earlier moves, because a plain
      /// movable exposes no location of its own.
      /// </summary>
      private PointD pos, initialPos;

      public MovableHandler(IMovable movable)
      {
        this.movable = movable;
      }

      public IPoint Location
      {
        get { return this; }
      }

      public double X {
        get { return pos.X; }
      }

      public double Y {
        get { return pos.Y; }
      }

      public void SetPosition(PointD location) {
        PointD delta = location - pos;
        movable.Move(delta);
        pos = location;
      }

      public void InitializeDrag(IInputModeContext control) {
        initialPos = pos;
      }

      public bool HandleMove(IInputModeContext ct, PointD originalLocation, PointD newLocation) {
        // The target is computed from the drag start rather than accumulated, so repeated calls
        // with the same mouse point move the item only once.
        PointD delta = newLocation - originalLocation;
        PointD nloc = initialPos + delta;
        PointD trans = nloc - pos;
        movable.Move(trans);
        pos = nloc;
        // True only when a non-zero step was passed to Move.
        return trans.X != 0.0 || trans.Y != 0.0;
      }

      public void CancelDrag(IInputModeContext ctx, PointD originalLocation) {
        // SetPosition moves by the difference to the stored pos, so this undoes every step made
        // during the drag.
        SetPosition(initialPos);
      }

      public void DragFinished(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        // nothing to do
      }
    }

    /// <summary>
    /// Implementation for <see cref="IHandle"/>.
    /// </summary>
    private class HandleAdapter : IPositionHandle
    {
      private readonly IHandle handle;
      private PointD initialPos;

      public HandleAdapter(IHandle handle)
      {
        this.handle = handle;
      }

      public IPoint Location
      {
        get { return handle.Location; }
      }

      public void SetPosition(PointD location) {
        // Handles currently don't allow direct moving!
      }

      public void InitializeDrag(IInputModeContext ctx) {
        // The start is captured before the handle's own InitializeDrag runs, so it reflects the
        // position before any drag work.
        initialPos = this.handle.Location.ToPointD();
        handle.InitializeDrag(ctx);
      }

      public bool HandleMove(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        PointD delta = newLocation - originalLocation;
        // The mouse delta is replayed from the handle's own start, so each handle moves by the
        // same amount as the others.
        return handle.HandleMove(ctx, initialPos, initialPos + delta);
      }

      public void CancelDrag(IInputModeContext ctx, PointD originalLocation) {
        handle.CancelDrag(ctx, initialPos);
      }

      public void DragFinished(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        PointD delta = newLocation - originalLocation;
        handle.DragFinished(ctx, initialPos, initialPos + delta);
      }
    }

    /// <summary>
    /// Implementation for <see cref="IMutablePoint"/>.
    /// </summary>
    private class MutablePointHandler : IPositionHandle
    {
      private readonly IMutablePoint point;
      private PointD initialLocation;

      public MutablePointHandler(IMutablePoint point)
      {
        this.point = point;
      }

      public IPoint Location
      {
        get { return point; }
      }

      public void SetPosition(PointD location) {
        point.Set(location);
      }

      public void InitializeDrag(IInputModeContext ctx) {
        initialLocation = point.ToPointD();
      }

      public bool HandleMove(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        PointD ploc = point.ToPointD();
        PointD nloc = initialLocation + (newLocation - originalLocation);
        point.Set(nloc);
        // The change is judged by reading the point back after Set, so a point that clamps or
        // rejects the value reports no move.
        return point.X != ploc.X || point.Y != ploc.Y;
      }

      public void CancelDrag(IInputModeContext ctx, PointD originalLocation) {
        point.Set(initialLocation);
      }

      public void DragFinished(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        // nothing to do
      }
    }

    /// <summary>
    /// Implementation for <see cref="IPoint"/> and <see cref="IMovable"/>.
    /// <see cref="IPoint"/> instances are used for determining the actual position,
    /// <see cref="IMovable"/> instances are used for deltaed movement.
    /// </summary>
    private class LocatedMovableHandler : IPositionHandle
    {
      private readonly IMovable movable;
      private readonly IPoint locatedMovable;
      private PointD initialLoc, orig;

      public LocatedMovableHandler(IMovable movable, IPoint locatedMovable)
      {
        this.movable = movable;
        this.locatedMovable = locatedMovable;
      }

      public IPoint Location
      {
        get { return locatedMovable; }
      }

      public void SetPosition(PointD location) {
        double dx = location.X - locatedMovable.X;
        double dy = location.Y - locatedMovable.Y;
        movable.Move(new PointD(dx, dy));
      }

      public void InitializeDrag(IInputModeContext ctx) {
        // orig tracks the last applied location, so each HandleMove moves only by the step since
        // the previous call.
        initialLoc = orig = locatedMovable.ToPointD();
      }

      public bool HandleMove(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        // The target is computed from the drag start, and the item steps from the previously
        // applied location; the delta is taken against orig, not originalLocation.
        PointD target = initialLoc + (newLocation - originalLocation);
        PointD delta = target - orig;
        bool moved = movable.Move(delta);
        this.orig = target;
        return moved;
      }

      public void CancelDrag(IInputModeContext ctx, PointD originalLocation) {
        // SetPosition measures from the current real location, so this moves the item back to
        // where it was at drag start.
        SetPosition(initialLoc);
      }

      public void DragFinished(IInputModeContext ctx, PointD originalLocation, PointD newLocation)
      {
        //nothing to do
      }
    }

    private class OffsetPositionHandler : IPositionHandle
    {
      private readonly IPositionHandle handler;
      private PointD initialLocation;

      public OffsetPositionHandler(IPositionHandle handler)
      {
        this.handler = handler;
      }

      public IPoint Location
      {
        get { return handler.Location; }
      }

      public void SetPosition(PointD location) {
        handler.SetPosition(location);
      }

      public void InitializeDrag(IInputModeContext ctx) {
        IPoint loc = handler.Location;
        // The location is copied into a value, so later moves of the handler do not change the
        // recorded start.
        initialLocation = new PointD(loc);
        handler.InitializeDrag(ctx);
      }

      public bool HandleMove(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        PointD delta = newLocation - originalLocation;
        // Example: start (100,50), mouse from (0,0) to (8,3) gives the handler the target
        // (108,53).
        newLocation = this.initialLocation + delta;
        return handler.HandleMove(ctx, this.initialLocation, newLocation);
      }

      public void CancelDrag(IInputModeContext ctx, PointD originalLocation) {
        handler.CancelDrag(ctx, this.initialLocation);
      }

      public void DragFinished(IInputModeContext ctx, PointD originalLocation, PointD newLocation) {
        PointD delta = newLocation - originalLocation;
        newLocation = initialLocation + delta;
        handler.DragFinished(ctx, initialLocation, newLocation);
      }
    }

    #endregion
  }

}
