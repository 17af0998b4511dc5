using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Event arguments class for context menu queries that concern a specific data item.
  /// </summary>
  /// <typeparam name="TModelItem">The type of data item.</typeparam>
  public class ItemContextMenuQuery<TModelItem> : ContextMenuQueryEventArgs where TModelItem : class {
    readonly TModelItem item;

    public ItemContextMenuQuery([NotNull] IInputModeContext context, PointD queryLocation, [NotNull] ContextMenu contextMenu, [CanBeNull] TModelItem item) : base(context, queryLocation, contextMenu) {
      this.item = item;
    }

    /// <summary>
    /// The data item that is the subject of the context menu or <c>null</c>
    /// if no such item existed.
    /// </summary>
    [CanBeNull]
    public TModelItem Item {
      get { return item; }
    }
  }

  /// <summary>
  /// Event arguments class that bundles events related to the query tooltip operation.
  /// It allows to get the coordinates where the query was originating from.
  /// Handlers can set the tooltip, which also marks the event as <see cref="Handled"/>.
  /// </summary>
  public class ToolTipQueryEventArgs : InputContextEventArgs {
    readonly PointD queryLocation;
    bool handled;
    /// <summary>
    /// Starts as an empty string, not null, so the getter never returns null even before a handler
    /// sets a tooltip.
    /// </summary>
    object toolTip = string.Empty;
    
    public ToolTipQueryEventArgs([NotNull] IInputModeContext context, PointD queryLocation) : base(context) {
      this.queryLocation = queryLocation;
    }

    /// <summary>
    /// Gets the coordinates in world space where the tooltip was queried.
    /// </summary>
    public PointD QueryLocation {
      get { return queryLocation; }
    }

    /// <summary>
    /// Gets and sets the content of the tooltip that is displayed. Defaults to an empty string.
    /// </summary>
    /// <exception cref="ArgumentNullException">if the value is being set to <c>null</c></exception>
    [NotNull]
    public object ToolTip {
      get { return toolTip; }
      set {
        if (value == null) {
          throw new ArgumentNullException("value");
        }
        toolTip = value;
        // Assigning any tooltip marks the query handled; clearing Handled afterwards is the only
        // way to suppress display while keeping the content.
        handled = true;
      }
    }

    /// <summary>
    /// Specifies whether a tooltip is displayed.
    /// </summary>
    /// <value>
    /// <code>true</code> if the tooltip should be displayed; otherwise <code>false</code>.
    /// The default value is <code>false</code>.
    /// </value>
    public bool Handled {
      get { return handled; }
      set { handled = value; }
    }
  }

  /// <summary>
  /// Event arguments class for tooltip queries that concern a specific data item.
  /// </summary>
  /// <typeparam name="TModelItem">The type of data item.</typeparam>
  public class ItemToolTipQuery<TModelItem> : ToolTipQueryEventArgs where TModelItem : class {
    readonly TModelItem item;

    public ItemToolTipQuery([NotNull] IInputModeContext context, PointD queryLocation, [CanBeNull] TModelItem item) : base(context, queryLocation) {
      this.item = item;
    }

    /// <summary>
    /// The data item that is the subject of the tooltip or <c>null</c>
    /// if no such item existed.
    /// </summary>
    [CanBeNull]
    public TModelItem Item {
      get { return item; }
    }
  }

  /// <summary>
  /// Event args that carry a location in world space and the input mode context.
  /// </summary>
  public class InputLocationEventArgs : EventArgs {
    readonly PointD location;
    readonly IInputModeContext context;
    bool handled;
    /// <summary>
    /// Creates a new instance for the specified location using the empty context.
    /// </summary>
    /// <param name="location">The location in world space.</param>
    public InputLocationEventArgs(PointD location) : this(InputModeContext2.Empty, location) {
      // The chained constructor already stores the location, so this assignment writes the same
      // value again.
      this.location = location;
    }
    /// <summary>
    /// Creates a new instance for the specified parameters.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="location">The location in world space.</param>
    public InputLocationEventArgs(IInputModeContext context, PointD location) {
      this.context = context;
      this.location = location;
    }
    /// <summary>
    /// World space coordinates of the event.
    /// </summary>
    public PointD Location {
      get { return location; }
    }
    /// <summary>
    /// Gets the event's context.
    /// </summary>
    public IInputModeContext Context {
      get { return context; }
    }
    /// <summary>
    /// Gets and sets whether the event has been handled.
    /// </summary>
    public bool Handled {
      get { return handled; }
      set { handled = value; }
    }
  }

  /// <summary>
  /// Implementation of the <see cref="IHandleSource"/> interface that provides handles to resize
  /// the supplied rectangle.
  /// </summary>
  public sealed class RectangleHandleProvider : IHandleSource {
    readonly GeometryBase rectangle;
    ICollection<IHandle> handles;
    HandlePositions handlePositions;

    /// <summary>
    /// Creates a new instance that provides the corner handles for the specified <paramref name="rectangle"/>.
    /// </summary>
    /// <param name="rectangle">The rectangle to provide the handles for.</param>
    public RectangleHandleProvider(GeometryBase rectangle) : this(rectangle, ResizeHandle2.Corners) {
    }

    /// <summary>
    /// Creates a new instance that provides handles as specified by <paramref name="handlePositions"/>
    /// for the specified <paramref name="rectangle"/>.
    /// </summary>
    /// <param name="rectangle">The rectangle to provide the handles for.</param>
    /// <param name="handlePositions">The specification of handles to provide.</param>
    public RectangleHandleProvider(GeometryBase rectangle, HandlePositions handlePositions) {
      this.rectangle = rectangle;
      this.handlePositions = handlePositions;
    }

    /// <summary>
    /// Gets the underlying rectangle.
    /// </summary>
    public GeometryBase Rectangle {
      get { return rectangle; }
    }

    /// <summary>
    /// Specifies what handles shall be provided.
    /// </summary>
    /// <value>
    /// Defaults to the corner handles.
    /// </value>
    public HandlePositions HandlePositions {
      get { return handlePositions; }
      set {
        handlePositions = value;
        // don't forget to invalidate the cache
        handles = null;
      }
    }

    /// <summary>
    /// Returns the handles for changing the rectangle according to <see cref="HandlePositions"/>.
    /// </summary>
    /// <remarks>
    /// Delegates the actual instantiation of the handles to <see cref="ResizeHandle2"/>.
    /// </remarks>
    public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext) {
      if (handles == null) {
        // The cache is built on first request and reused until HandlePositions is set again;
        // capacity 4 only matches the default corner set.
        handles = new List<IHandle>(4);
        // Tests each single-bit flag from 0x1 through 0x200, so only the ten lowest bits of the
        // positions value can produce handles; higher bits are ignored.
        for (int bit = 1; bit < 0x400; bit *= 2) {
          // A bit must be fully set to count, so a combined value such as corners yields one
          // handle per contained position rather than one for the combination.
          if ((((int) handlePositions) & bit) != bit) {
            continue;
          }
          // Each handle is created for exactly one position flag, never for a combination.
          handles.Add(ResizeHandle2.Create((HandlePositions) bit, rectangle));
        }
      }
      return handles;
    }
  }

  /// <summary>
  /// Provider of handles that allow resizing of rectangles by dragging
  /// one specified handle.
  /// </summary>
  public class RectangleResizeHandleFactory : ResizeHandleProvider {
    protected readonly IRectangle rectangle;
    protected readonly IRectangleSetter reshapeable;

    /// <summary>
    /// Creates a new instance to resize the <paramref name="rectangle"/> by dragging its border handles.
    /// </summary>
    /// <param name="rectangle">The rectangle to register for the handle.</param>
    public RectangleResizeHandleFactory(GeometryBase rectangle) : this(rectangle, rectangle, ResizeHandle2.Border) {
    }

    /// <summary>
    /// Creates a new instance to reshape the <paramref name="reshapeable"/> instance by dragging the handles
    /// as provided by <paramref name="handlePositions"/>.
    /// </summary>
    /// <param name="rectangle">The rectangle for basing the handle location as given by <paramref name="handlePositions"/>.</param>
    /// <param name="reshapeable">The target to perform the reshape operations on.</param>
    /// <param name="handlePositions">The handles to provide by this instance.</param>
    public RectangleResizeHandleFactory(IRectangle rectangle, IRectangleSetter reshapeable, HandlePositions handlePositions) {
      this.rectangle = rectangle;
      this.reshapeable = reshapeable;
      // Set through the inherited property rather than a field, so any logic in the base setter
      // also runs.
      HandlePositions = handlePositions;
    }

    public override IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position) {
      // A fresh handle is created per call, so the current size limits are copied into each one at
      // that moment; later changes to this factory do not reach handles already handed out.
      ResizeHandle handle = ResizeHandle.Create(position, rectangle, reshapeable);
      handle.MinimumSize = MinimumSize;
      handle.MaximumSize = MaximumSize;
      handle.MinimumEnclosedArea = MinimumEnclosedArea;
      return handle;
    }
  }

  /// <summary>
  /// Abstract base class that implements <see cref="IDragGesture"/> by delegating to a wrapped instance.
  /// </summary>
  public abstract class DelegatingDragHandler<TDelegate> : IDragGesture where TDelegate : IDragGesture {
    readonly TDelegate delegateHandler;
    PointD newLocation;

    /// <summary>
    /// Creates a new instance that decorates the passed handler.
    /// </summary>
    /// <param name="wrappedHandler">The handler that this instance should decorate.</param>
    protected DelegatingDragHandler([NotNull] TDelegate wrappedHandler) {
      delegateHandler = wrappedHandler;
    }

    /// <summary>
    /// Gets the wrapped handle.
    /// </summary>
    [NotNull]
    protected TDelegate DelegateHandler {
      get { return delegateHandler; }
    }

    /// <inheritdoc/>
    [NotNull]
    public virtual IPoint Location {
      get {
        TDelegate handle = delegateHandler;
        return handle.Location;
      }
    }

    /// <inheritdoc/>
    public void InitializeDrag(IInputModeContext inputModeContext) {
      TDelegate handle = delegateHandler;
      handle.InitializeDrag(inputModeContext);
      // Seeds the stored location from the delegate after it initialized, so a drag finished
      // without any move reports the start location.
      newLocation = handle.Location.ToPointD();
      OnInitialized(inputModeContext, newLocation);
    }

    /// <inheritdoc/>
    public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
      // The constraint is applied before the delegate sees the move, so the wrapped handler only
      // ever receives constrained locations.
      newLocation = ConstrainNewLocation(inputModeContext, originalLocation, newLocation);
      bool result;
      TDelegate handle = delegateHandler;
      result = handle.HandleMove(inputModeContext, originalLocation, newLocation);
      // Remembered only after the delegate accepted the move; DragFinished reports this last
      // constrained location.
      this.newLocation = newLocation;
      OnMoved(inputModeContext, originalLocation, this.newLocation);
      return result;
    }

    /// <inheritdoc/>
    public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation) {
      TDelegate handle = delegateHandler;
      handle.CancelDrag(inputModeContext, originalLocation);
      OnCanceled(inputModeContext, originalLocation);
    }

    /// <summary>
    /// Returns the location the drag should actually be moved to.
    /// </summary>
    /// <remarks>
    /// Subclasses implement this method, e.g. to snap the drag to a particular grid.
    /// </remarks>
    /// <param name="context">The context this drag is operating in.</param>
    /// <param name="originalLocation">The location in the original coordinate system.</param>
    /// <param name="newLocation">The location in the current coordinate system.</param>
    /// <returns>The constrained location.</returns>
    protected abstract PointD ConstrainNewLocation(IInputModeContext context, PointD originalLocation, PointD newLocation);
    
    /// <summary>
    /// Called after the location has been moved.
    /// </summary>
    /// <param name="inputModeContext">the context this drag is operating in.</param>
    /// <param name="originalLocation">the location in the original coordinate system</param>
    /// <param name="newLocation">the constrained new location</param>
    protected virtual void OnMoved(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
    }

    /// <summary>
    /// Called after the drag has been initialized and the original location which is passed
    /// as argument to this method has been determined.
    /// </summary>
    /// <param name="inputModeContext">the context this drag is operating in.</param>
    /// <param name="originalLocation">the location in the original coordinate system</param>
    protected virtual void OnInitialized(IInputModeContext inputModeContext, PointD originalLocation) {
    }

    /// <summary>
    /// Called after a drag that has previously been initialized has been canceled.
    /// </summary>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalLocation">The location in the original coordinate system.</param>
    protected virtual void OnCanceled(IInputModeContext inputModeContext, PointD originalLocation) {
    }

    /// <summary>
    /// Called after a drag has finished.
    /// </summary>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalLocation">The location in the original coordinate system.</param>
    /// <param name="newLocation">The updated location in the new coordinate system.</param>
    protected virtual void OnFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
    }

    /// <inheritdoc/>
    public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
      TDelegate handle = delegateHandler;
      // The newLocation argument is ignored on purpose here: the delegate and OnFinished receive
      // the last constrained location from HandleMove, so an unconstrained final location never
      // reaches them.
      handle.DragFinished(inputModeContext, originalLocation, this.newLocation);
      OnFinished(inputModeContext, originalLocation, this.newLocation);
    }
  }

  /// <summary>
  /// Abstract base class that implements <see cref="IPositionHandle"/> by delegating to a wrapped instance.
  /// </summary>
  public abstract class DelegatingPositionDragHandler : DelegatingDragHandler<IPositionHandle>, IPositionHandle {
    /// <summary>
    /// Creates a new instance that decorates the passed <see cref="IPositionHandle"/>.
    /// </summary>
    /// <param name="wrappedHandler">The <see cref="IPositionHandle"/> that this instance should decorate.</param>
    protected DelegatingPositionDragHandler([NotNull] IPositionHandle wrappedHandler) : base(wrappedHandler) {
    }

    /// <inheritdoc/>
    public virtual void SetPosition(PointD location) {
      DelegateHandler.SetPosition(location);
    }
  }

  /// <summary>
  /// Abstract base class that implements <see cref="IHandle"/> by delegating to a wrapped instance.
  /// </summary>
  public abstract class DelegatingHandle : DelegatingDragHandler<IHandle>, IHandle {
    /// <summary>
    /// Creates a new instance that decorates the passed <see cref="IHandle"/>.
    /// </summary>
    /// <param name="wrappedHandle">The <see cref="IHandle"/> that this instance should decorate.</param>
    protected DelegatingHandle(IHandle wrappedHandle) : base(wrappedHandle) {
    }

    /// <inheritdoc/>
    public virtual HandleType Type {
      get { return DelegateHandler.Type; }
    }

    /// <inheritdoc/>
    public virtual Cursor Cursor {
      get { return DelegateHandler.Cursor; }
    }
  }

  /// <summary>
  /// Abstract base class that implements <see cref="IResizeGesture"/> by delegating to a wrapped instance.
  /// </summary>
  public abstract class DelegatingRectangleDragHandler : IResizeGesture {
    readonly IResizeGesture delegateHandler;
    RectD newBounds;

    /// <summary>
    /// Creates a new instance that decorates the passed <see cref="IResizeGesture"/>.
    /// </summary>
    /// <param name="wrappedHandler">The <see cref="IResizeGesture"/> that this instance should decorate.</param>
    protected DelegatingRectangleDragHandler([NotNull] IResizeGesture wrappedHandler) {
      delegateHandler = wrappedHandler;
    }

    /// <summary>
    /// Gets the wrapped handle.
    /// </summary>
    [NotNull]
    protected IResizeGesture DelegateHandler {
      get { return delegateHandler; }
    }
    
    /// <inheritdoc/>
    public IRectangle Bounds {
      get { return delegateHandler.Bounds; }
    }

    /// <inheritdoc/>
    public void InitializeResize(IInputModeContext inputModeContext) {
      delegateHandler.InitializeResize(inputModeContext);
      // Bounds are snapshotted after the delegate initialized, so a resize finished without any
      // HandleResize call reports the initial bounds.
      newBounds = delegateHandler.Bounds.ToRectD();
      OnInitialized(inputModeContext, newBounds);
    }

    /// <inheritdoc/>
    public bool HandleResize(IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds) {
      // The delegate only ever receives constrained bounds.
      newBounds = ConstrainNewBounds(inputModeContext, originalBounds, newBounds);
      bool result = delegateHandler.HandleResize(inputModeContext, originalBounds, newBounds);
      this.newBounds = newBounds;
      OnMoved(inputModeContext, originalBounds, this.newBounds);
      return result;
    }

    /// <inheritdoc/>
    public void CancelResize(IInputModeContext inputModeContext, RectD originalBounds) {
      delegateHandler.CancelResize(inputModeContext, originalBounds);
      OnCanceled(inputModeContext, originalBounds);
    }

    /// <summary>
    /// Returns the bounds the resize should actually result in.
    /// </summary>
    /// <remarks>
    /// Subclasses implement this method, e.g. to snap the bounds to a particular grid.
    /// </remarks>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalBounds">The bounds in the original coordinate system.</param>
    /// <param name="newBounds">The bounds in the current coordinate system.</param>
    /// <returns>The constrained bounds.</returns>
    protected abstract RectD ConstrainNewBounds([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

    /// <summary>
    /// Called after the bounds have been changed.
    /// </summary>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalBounds">The bounds in the original coordinate system.</param>
    /// <param name="newBounds">The constrained bounds in the current coordinate system.</param>
    protected virtual void OnMoved([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds) {
    }

    /// <summary>
    /// Called after the resize has been initialized and the original bounds which are passed
    /// as argument to this method have been determined.
    /// </summary>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalBounds">The original bounds as specified by this handler's <see cref="Bounds"/> property.</param>
    protected virtual void OnInitialized([NotNull] IInputModeContext inputModeContext, RectD originalBounds) {
    }

    /// <summary>
    /// Called after a resize was canceled.
    /// </summary>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalBounds">The original bounds.</param>
    protected virtual void OnCanceled([NotNull] IInputModeContext inputModeContext, RectD originalBounds) {
    }

    /// <summary>
    /// Called after a resize has finished.
    /// </summary>
    /// <param name="inputModeContext">The context this drag is operating in.</param>
    /// <param name="originalBounds">The original bounds.</param>
    /// <param name="newBounds">The final bounds.</param>
    protected virtual void OnFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds) {
    }

    /// <inheritdoc/>
    public void ResizeFinished(IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds) {
      // The passed newBounds is ignored; the last constrained bounds from HandleResize are used so
      // the final result matches what the delegate last applied.
      delegateHandler.ResizeFinished(inputModeContext, originalBounds, this.newBounds);
      OnFinished(inputModeContext, originalBounds, this.newBounds);
    }
  }

  /// <summary>
  /// Event filter that matches <see cref="CanvasKeyEventArgs"/> of a given kind against
  /// a key and modifiers, or against typed text.
  /// </summary>
  public class KeyEventTrigger : IEventFilter {
    private readonly KeyEventKind type;
    private readonly Key data;
    private readonly ModifierKeys modifier;
    private readonly string typedString;

    /// <summary>
    /// Creates a new instance on the specified key and the specified event type.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="data">The data <see cref="Key"/>.</param>
    public KeyEventTrigger(KeyEventKind type, Key data) : this(type, data, ModifierKeys.None) {
    }

    /// <summary>
    /// Creates a new instance on the specified key and the specified event type and modifier keys.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="data">The data <see cref="Key"/>.</param>
    /// <param name="modifier">The modifier keys for this event.</param>
    public KeyEventTrigger(KeyEventKind type, Key data, ModifierKeys modifier) {
      this.type = type;
      this.data = data;
      this.modifier = modifier;
      // Key based triggers use an empty typed string so GetHashCode and Equals can rely on it
      // being non-null.
      typedString = "";
    }

    /// <summary>
    /// Creates a new instance on the specified character using the "typed" event type.
    /// </summary>
    /// <param name="character">The data character.</param>
    public KeyEventTrigger(char character) {
      type = KeyEventKind.Typed;
      typedString = character.ToString();
      // The key stays at its default value, so two character triggers compare equal exactly when
      // their text matches.
      modifier = ModifierKeys.None;
    }

    /// <summary>
    /// Creates a new instance on the specified string using the "typed" event type.
    /// </summary>
    /// <param name="text">The string data.</param>
    public KeyEventTrigger(string text) {
      type = KeyEventKind.Typed;
      // A null text would make GetHashCode throw; callers need to pass a non-null string.
      typedString = text;
      modifier = ModifierKeys.None;
    }

    /// <summary>
    /// Checks whether the specified event matches this instance.
    /// </summary>
    /// <param name="eventSource">The event source - this is ignored in this instance.</param>
    /// <param name="eventArg">The <see cref="EventArgs"/>.</param>
    /// <returns><c>true</c> if the event matches; <c>false</c> otherwise.</returns>
    public bool Filter(object eventSource, EventArgs eventArg) {
      CanvasKeyEventArgs eventKeyArgs = eventArg as CanvasKeyEventArgs;

      if(eventKeyArgs != null) {
        // The kind must match first; a Pressed trigger never fires on a Released or Typed event
        // for the same key.
        if(eventKeyArgs.EventType != type) {
          return false;
        }
        switch(eventKeyArgs.EventType) {
          case KeyEventKind.Pressed:
          case KeyEventKind.Released:
            // With no modifiers required, the key matches regardless of which modifiers are held,
            // e.g. a trigger on A also fires for Ctrl+A.
            if(modifier == ModifierKeys.None) {
              return eventKeyArgs.KeyCode == data;
            }
            // All required modifiers must be held: a trigger on Ctrl|Shift does not fire when
            // only Ctrl is held.
            if((eventKeyArgs.Modifiers & modifier) == modifier) {
              return eventKeyArgs.KeyCode == data;
            }
            return false;
          case KeyEventKind.Typed:
            if(modifier == ModifierKeys.None) {
              return eventKeyArgs.KeyValue == typedString;
            }
            if((eventKeyArgs.Modifiers & modifier) != 0) {
              return eventKeyArgs.KeyValue == typedString;
            }
            return false;
        }
        return false;
      }
      return false;
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
      // Combines the same four fields that Equals compares, so equal triggers hash equally.
      int result = type.GetHashCode();
      result = 29 * result + data.GetHashCode();
      result = 29 * result + modifier.GetHashCode();
      result = 29 * result + typedString.GetHashCode();
      return result;
    }

    /// <inheritdoc/>
    public override bool Equals(object obj) {
      if(ReferenceEquals(this, obj)) {
        return true;
      }
      var o = obj as KeyEventTrigger;
      if (o != null) {
        return Equals(type, o.type) && Equals(data, o.data) && Equals(modifier, o.modifier) && typedString == o.typedString;
      }
      return false;
    }
  }
}
