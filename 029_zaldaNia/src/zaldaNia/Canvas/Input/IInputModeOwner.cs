using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Base implementation of the <see cref="IInputMode"/> interface.
  /// An abstract base class for input modes that are concrete implementations of what the
  /// canvas can support like creating edges etc.
  /// </summary>
  /// <seealso cref="IInputModeContext"/>
  public abstract class IInputModeOwner : IInputMode
  {
    /// <summary>
    /// Set only after Initialize returns and never reset, so Initialize and the two initialization
    /// events run on the first successful Install only, not on later reinstalls.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Null whenever the mode is not installed; Installed, Canvas and the context lookups all
    /// derive from this field.
    /// </summary>
    private IInputModeContext inputModeContext;

    /// <summary>
    /// Each capture flag is true only while this mode itself switched the corresponding canvas
    /// capture on, so a release never turns off a capture that was already active before.
    /// </summary>
    private bool mouseInputCaptured;

    private bool keyboardInputCaptured;

    private bool touchInputCaptured;

    private IInputModeOwner.ContextLookup contextLookup;

    /// <summary>
    /// Created lazily once and then shared by every event this mode raises, so handlers receive the
    /// same instance each time.
    /// </summary>
    private InputContextEventArgs cachedEventArgs;

    private EventHandler initializingHandler;

    private EventHandler initializedHandler;

    private EventHandler<InputContextEventArgs> canceledHandler;

    private EventHandler<InputContextEventArgs> stoppedHandler;

    /// <summary>
    /// Triggered when the input mode is being initialized.
    /// </summary>
    public event EventHandler Initializing
    {
      add
      {
        // Lock-free update: delegates are immutable, so a new combined list is built and stored
        // only if the field still holds the list it was built from; otherwise another thread
        // changed it and the loop retries with the newer list.
        EventHandler comparand = initializingHandler;
        EventHandler previous;
        do
        {
          previous = comparand;
          EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
          comparand = Interlocked.CompareExchange(ref initializingHandler, combined, previous);
        }
        while (comparand != previous);
      }
      remove
      {
        // Same retry loop as in add; removing a handler that was never added leaves the list
        // unchanged.
        EventHandler comparand = initializingHandler;
        EventHandler previous;
        do
        {
          previous = comparand;
          EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
          comparand = Interlocked.CompareExchange(ref initializingHandler, remaining, previous);
        }
        while (comparand != previous);
      }
    }

    /// <summary>
    /// Triggered when the input mode has been fully initialized.
    /// </summary>
    public event EventHandler Initialized
    {
      add
      {
        EventHandler comparand = initializedHandler;
        EventHandler previous;
        do
        {
          previous = comparand;
          EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
          comparand = Interlocked.CompareExchange(ref initializedHandler, combined, previous);
        }
        while (comparand != previous);
      }
      remove
      {
        EventHandler comparand = initializedHandler;
        EventHandler previous;
        do
        {
          previous = comparand;
          EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
          comparand = Interlocked.CompareExchange(ref initializedHandler, remaining, previous);
        }
        while (comparand != previous);
      }
    }

    /// <summary>
    /// Returns a cached <see cref="InputContextEventArgs"/> instance
    /// that is used for events dispatched by this mode.
    /// </summary>
    /// <returns>The event argument to use.</returns>
    [NotNull]
    protected virtual InputContextEventArgs CreateEventArgs()
    {
      // Every call after the first returns the same instance, including across install and
      // uninstall.
      return cachedEventArgs ?? (cachedEventArgs = new InputContextEventArgs(InputModeContext2.Create(this)));
    }

    /// <summary>
    /// Triggers the <see cref="Canceled"/> event.
    /// </summary>
    /// <seealso cref="Cancel" />
    /// <param name="eventArgs">The event arguments.</param>
    protected virtual void OnCanceled([NotNull] InputContextEventArgs eventArgs)
    {
      canceledHandler?.Invoke(this, eventArgs);
    }

    /// <summary>
    /// Triggered when the input mode has been canceled.
    /// </summary>
    /// <seealso cref="Cancel"/>
    public event EventHandler<InputContextEventArgs> Canceled
    {
      add
      {
        EventHandler<InputContextEventArgs> comparand = canceledHandler;
        EventHandler<InputContextEventArgs> previous;
        do
        {
          previous = comparand;
          EventHandler<InputContextEventArgs> combined = (EventHandler<InputContextEventArgs>)Delegate.Combine(previous, value);
          comparand = Interlocked.CompareExchange(ref canceledHandler, combined, previous);
        }
        while (comparand != previous);
      }
      remove
      {
        EventHandler<InputContextEventArgs> comparand = canceledHandler;
        EventHandler<InputContextEventArgs> previous;
        do
        {
          previous = comparand;
          EventHandler<InputContextEventArgs> remaining = (EventHandler<InputContextEventArgs>)Delegate.Remove(previous, value);
          comparand = Interlocked.CompareExchange(ref canceledHandler, remaining, previous);
        }
        while (comparand != previous);
      }
    }

    /// <summary>
    /// Triggers the <see cref="Stopped"/> event.
    /// </summary>
    /// <param name="eventArgs">The event arguments.</param>
    protected virtual void OnStopped([NotNull] InputContextEventArgs eventArgs)
    {
      stoppedHandler?.Invoke(this, eventArgs);
    }

    /// <summary>
    /// Triggered when the input mode has ended normally.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Stopped
    {
      add
      {
        EventHandler<InputContextEventArgs> comparand = stoppedHandler;
        EventHandler<InputContextEventArgs> previous;
        do
        {
          previous = comparand;
          EventHandler<InputContextEventArgs> combined = (EventHandler<InputContextEventArgs>)Delegate.Combine(previous, value);
          comparand = Interlocked.CompareExchange(ref stoppedHandler, combined, previous);
        }
        while (comparand != previous);
      }
      remove
      {
        EventHandler<InputContextEventArgs> comparand = stoppedHandler;
        EventHandler<InputContextEventArgs> previous;
        do
        {
          previous = comparand;
          EventHandler<InputContextEventArgs> remaining = (EventHandler<InputContextEventArgs>)Delegate.Remove(previous, value);
          comparand = Interlocked.CompareExchange(ref stoppedHandler, remaining, previous);
        }
        while (comparand != previous);
      }
    }

    /// <summary>
    /// Gets whether this mode is currently installed in a <see cref="Canvas"/>.
    /// </summary>
    /// <seealso cref="Install"/>
    public bool Installed
    {
      get
      {
        return !(inputModeContext == null);
      }
    }

    /// <summary>
    /// Gets the canvas this mode currently works on.
    /// </summary>
    /// <seealso cref="Install"/>
    [CanBeNull]
    public CanvasControl Canvas
    {
      get
      {
        // Null when not installed, so every canvas access below checks for it.
        if (inputModeContext != null)
          return inputModeContext.CanvasControl;
        return null;
      }
    }

    /// <summary>
    /// Gets the input mode context of this input mode.
    /// </summary>
    [CanBeNull]
    public IInputModeContext InputModeContext
    {
      get
      {
        return inputModeContext;
      }
    }

    /// <summary>
    /// Installs this instance in the given <see cref="IInputModeContext"/>.
    /// This is where the input mode becomes active.
    /// On the first installation <see cref="Initialize"/> is called and the
    /// <see cref="Initializing"/> and <see cref="Initialized"/> events are triggered;
    /// afterwards the <see cref="InputModeContext"/> is set.
    /// </summary>
    /// <param name="context">The context to install this mode in.</param>
    /// <seealso cref="Stop"/>
    public virtual void Install(IInputModeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }
      // A mode can live in only one context at a time; it must be uninstalled before it is
      // installed again.
      if (inputModeContext != null)
      {
        throw new ArgumentException("Already installed!");
      }
      // Order matters: Initialize runs before the context is assigned, so during Initialize and
      // both initialization events InputModeContext and Canvas are still null. If Initialize
      // throws, the flag stays false and the next Install starts initialization again, raising
      // Initializing once more.
      if (!initialized)
      {
        OnInitializing(CreateEventArgs());
        Initialize();
        initialized = true;
        OnInitialized(CreateEventArgs());
      }
      // Assigned last, so the mode counts as installed only once initialization has completed.
      inputModeContext = context;
    }

    /// <summary>
    /// Triggers the <see cref="Initializing"/> event.
    /// </summary>
    /// <param name="eventArgs">
    /// A <see cref="InputContextEventArgs"/> instance containing the event data.
    /// </param>
    protected virtual void OnInitializing([NotNull] EventArgs eventArgs)
    {
      if (this.initializingHandler != null)
      {
        this.initializingHandler(this, eventArgs);
      }
    }

    /// <summary>
    /// Triggers the <see cref="Initialized"/> event.
    /// </summary>
    /// <param name="eventArgs">
    /// A <see cref="InputContextEventArgs"/> instance containing the event data.
    /// </param>
    protected virtual void OnInitialized([NotNull] EventArgs eventArgs)
    {
      initializedHandler?.Invoke(this, eventArgs);
    }

    /// <summary>
    /// Initializes this input mode.
    /// This method is called once during the first <see cref="Install(IInputModeContext)"/>,
    /// before the <see cref="InputModeContext"/> is set.
    /// The current implementation of this does not do anything.
    /// </summary>
    protected virtual void Initialize()
    {
    }

    /// <summary>
    /// Cancels the current input mode.
    /// The <see cref="Canceled"/> event is triggered.
    /// </summary>
    public virtual void Cancel()
    {
      OnCanceled(CreateEventArgs());
    }

    /// <summary>
    /// Stops the current input mode.
    /// The <see cref="Stopped"/> event is triggered.
    /// </summary>
    /// <seealso cref="Install"/>
    /// <returns>Always <b>true</b>.</returns>
    public virtual bool Stop()
    {
      OnStopped(CreateEventArgs());
      return true;
    }

    /// <summary>
    /// Uninstalls this instance from the given <see cref="IInputModeContext"/>.
    /// This method sets the <see cref="InputModeContext"/> property to <b>null</b>.
    /// </summary>
    /// <seealso cref="Install(IInputModeContext)"/>
    /// <param name="context">The owning input mode context.</param>
    public virtual void Uninstall(IInputModeContext context)
    {
      // The context must be the same instance that was passed to Install. When the mode is not
      // installed, passing null passes this check and leaves the mode unchanged.
      if (inputModeContext != context)
      {
        throw new ArgumentException("Mode not currently installed in the given context", "context");
      }
      inputModeContext = null;
    }

    /// <summary>
    /// Invalidates the currently showing graph such that visuals are redrawn.
    /// This method does nothing when no canvas is associated.
    /// </summary>
    /// <seealso cref="CanvasControl.Invalidate()"/>
    protected virtual void Invalidate()
    {
      if (this.Canvas != null)
      {
        this.Canvas.Invalidate();
      }
    }

    /// <summary>
    /// Captures all keyboard input.
    /// </summary>
    protected virtual void CaptureKeyboardInput()
    {
      // Cleared first so the flag reflects only this call: when the canvas already captures
      // keyboard input, or no canvas is attached, this mode does not take ownership.
      this.keyboardInputCaptured = false;
      if (this.Canvas != null && !this.Canvas.CaptureAllKeyboardInput)
      {
        this.Canvas.CaptureAllKeyboardInput = true;
        this.keyboardInputCaptured = true;
      }
    }

    /// <summary>
    /// Captures all the touch input.
    /// </summary>
    protected virtual void CaptureTouchInput()
    {
      this.touchInputCaptured = false;
      if (this.Canvas != null && !this.Canvas.CaptureAllTouchInput)
      {
        this.Canvas.CaptureAllTouchInput = true;
        this.touchInputCaptured = true;
      }
    }

    /// <summary>
    /// Returns a cached context instance for this mode.
    /// </summary>
    [NotNull]
    protected virtual ICanvasContext GetCanvasContext()
    {
      if (contextLookup == null)
      {
        contextLookup = new IInputModeOwner.ContextLookup(this);
      }
      return contextLookup;
    }

    /// <summary>
    /// Enumerates the hits at the given point, passing a context for the given mode
    /// if the enumerator supports it.
    /// </summary>
    [NotNull]
    internal static IEnumerable<T> EnumerateHits<T>([NotNull] IHitEnumerator<T> enumerator, PointD location, IInputMode mode, IInputModeContext context)
    {
      // Without a context, or when the enumerator cannot use one, the hits come from the plain
      // location query.
      if (context != null)
      {
        IHitEnumeratorWithContext<T> enumeratorWithContext = enumerator as IHitEnumeratorWithContext<T>;
        if (enumeratorWithContext != null)
        {
          return enumeratorWithContext.EnumerateHitsInContext(location, IInputModeOwner.WrapContext(mode, context));
        }
      }
      return enumerator.EnumerateHits(location);
    }

    internal static IEnumerable<T> EnumerateHits<T>(IHitEnumerator<T> enumerator, PointD location, IInputModeContext context)
    {
      // The context must not be null here, because its parent mode is read before delegating.
      return IInputModeOwner.EnumerateHits(enumerator, location, context.ParentInputMode, context);
    }

    internal static ICanvasContext WrapContext(IInputMode mode, IInputModeContext context)
    {
      // The context is reused only when it already reports the requested mode as its parent;
      // otherwise a wrapper makes lookups of IInputMode answer with that mode.
      if (context is ICanvasContext && mode == context.ParentInputMode)
      {
        return (ICanvasContext)context;
      }
      return new IInputModeOwner.ParentedModeContext(mode, context);
    }

    /// <summary>
    /// Captures all mouse input.
    /// </summary>
    protected virtual void CaptureMouseInput()
    {
      // Same ownership rule as for keyboard capture.
      mouseInputCaptured = false;
      if (this.Canvas != null && !this.Canvas.CaptureAllMouseInput)
      {
        this.Canvas.CaptureAllMouseInput = true;
        mouseInputCaptured = true;
      }
    }

    /// <summary>
    /// Releases all captured keyboard input.
    /// </summary>
    protected virtual void ReleaseKeyboardInput()
    {
      // If no canvas is attached any more when releasing, only the flag is cleared and the canvas
      // setting is left as it is.
      if (this.keyboardInputCaptured)
      {
        if (this.Canvas != null)
        {
          this.Canvas.CaptureAllKeyboardInput = false;
        }
        this.keyboardInputCaptured = false;
      }
    }

    /// <summary>
    /// Releases all captured mouse input.
    /// </summary>
    protected virtual void ReleaseMouseInput()
    {
      if (mouseInputCaptured)
      {
        if (this.Canvas != null)
        {
          this.Canvas.CaptureAllMouseInput = false;
        }
        mouseInputCaptured = false;
      }
    }

    /// <summary>
    /// Releases all captured touch input.
    /// </summary>
    protected virtual void ReleaseTouchInput()
    {
      if (touchInputCaptured)
      {
        if (this.Canvas != null)
        {
          this.Canvas.CaptureAllTouchInput = false;
        }
        touchInputCaptured = false;
      }
    }

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    protected IInputModeOwner()
    {
    }

    /// <summary>
    /// One instance per mode, created on demand; it reads the owner's current state on each call,
    /// so it stays usable across install and uninstall.
    /// </summary>
    private sealed class ContextLookup : ICanvasContext, IInputModeContext
    {
      private readonly IInputModeOwner owner;

      public ContextLookup(IInputModeOwner owner)
      {
        this.owner = owner;
      }

      /// <summary>
      /// Lookup order: the owning mode, this context itself, then the installed context, then the
      /// canvas context. The result is null when nothing matches and no canvas is attached.
      /// </summary>
      public object Lookup(Type type)
      {
        if (type == typeof(IInputMode))
        {
          return owner;
        }
        if (type == typeof(IInputModeContext))
        {
          return this;
        }
        if (owner.inputModeContext != null)
        {
          object result = owner.inputModeContext.Lookup(type);
          if (result != null)
          {
            return result;
          }
        }
        CanvasControl canvasControl = this.CanvasControl;
        if (canvasControl == null)
        {
          return null;
        }
        return canvasControl.Context.Lookup(type);
      }

      public double Zoom
      {
        get
        {
          CanvasControl canvasControl = this.CanvasControl;
          if (canvasControl == null)
          {
            // Fallback when the mode is not installed.
            return 1.0;
          }
          return canvasControl.Context.Zoom;
        }
      }

      public double HitTestRadius
      {
        get
        {
          CanvasControl canvasControl = this.CanvasControl;
          if (canvasControl == null)
          {
            // Fallback radius used when no canvas is attached.
            return 3.0;
          }
          return canvasControl.Context.HitTestRadius;
        }
      }

      public CanvasControl CanvasControl
      {
        get
        {
          // Follows the owner, so this becomes null after Uninstall.
          return owner.Canvas;
        }
      }

      public IInputMode ParentInputMode
      {
        get
        {
          return owner;
        }
      }
    }

    /// <summary>
    /// Presents the given mode as the parent while delegating everything else to the wrapped
    /// context, which must not be null.
    /// </summary>
    private sealed class ParentedModeContext : ICanvasContext, IInputModeContext
    {
      private readonly IInputMode parentMode;

      private readonly IInputModeContext parentContext;

      public ParentedModeContext(IInputMode parentMode, IInputModeContext parentContext)
      {
        this.parentMode = parentMode;
        this.parentContext = parentContext;
      }

      public object Lookup(Type type)
      {
        if (type == typeof(IInputMode))
        {
          return parentMode;
        }
        if (type == typeof(IInputModeContext))
        {
          return this;
        }
        // Falls back to the wrapped context first, and to the canvas context only when that yields
        // nothing.
        object result = parentContext.Lookup(type);
        if (result != null)
        {
          return result;
        }
        CanvasControl canvasControl = this.CanvasControl;
        if (canvasControl == null)
        {
          return null;
        }
        return canvasControl.Context.Lookup(type);
      }

      public double Zoom
      {
        get
        {
          CanvasControl canvasControl = this.CanvasControl;
          if (canvasControl == null)
          {
            return 1.0;
          }
          return canvasControl.Context.Zoom;
        }
      }

      public double HitTestRadius
      {
        get
        {
          CanvasControl canvasControl = this.CanvasControl;
          if (canvasControl == null)
          {
            return 3.0;
          }
          return canvasControl.Context.HitTestRadius;
        }
      }

      public CanvasControl CanvasControl
      {
        get
        {
          // Always the wrapped context's canvas, so it can be null when that context has none.
          return this.parentContext.CanvasControl;
        }
      }

      public IInputMode ParentInputMode
      {
        get
        {
          return parentMode;
        }
      }
    }
  }
}
