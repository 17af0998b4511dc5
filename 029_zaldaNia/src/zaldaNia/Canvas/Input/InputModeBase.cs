namespace zaldaNia.Canvas.Input {
  #region Using directives

  using System;
  using System.ComponentModel;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Input;

  #endregion

  /// <summary>
  /// Abstract base class for input modes that can be switched on and off, that may own the mutex of a
  /// <see cref="MutexController"/> and that store an associated <see cref="Cursor"/>.
  /// </summary>
  public abstract partial class InputModeBase : IInputModeOwner, IToggleableInputMode {
    private MutexController controller;
    /// <summary>
    /// This is non-null only while a controller-granted lock is held.
    /// </summary>
    private MutexLock cursorLease;
    /// <summary>
    /// This is true only while ownership was requested without a controller.
    /// </summary>
    private bool forceCursor;
    private Cursor preferredCursor;
    private bool enabled = true;

    /// <summary>
    /// Occurs when the <see cref="PreferredCursor"/> has changed.
    /// </summary>
    public event EventHandler PreferredCursorChanged;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    protected InputModeBase() {
    }

    /// <summary>
    /// Gets / sets whether this instance is enabled.
    /// </summary>
    /// <remarks>
    /// Enabling fails if the mutex of the <see cref="Controller"/> is owned by another mode.
    /// Disabling calls <see cref="OnDisabled"/>, enabling calls <see cref="OnEnabled"/>.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Enabled {
      get { return enabled; }
      set {
        if (enabled != value) {
          if (value) {
            if (Controller != null) {
              if (Controller.CurrentOwner != null) {
                // A mode that already owns the mutex may enable itself; enabling with a free mutex
                // or with no controller always succeeds.
                if (Controller.CurrentOwner == this)
                  enabled = value;
                else
                  throw new Exception("Cannot enable ConcurrentMode that does not own the mutex.");
              } else
                enabled = value;
            } else
              enabled = value;
          } else
            enabled = value;
          // The hooks run only on a real change, because of the enabled != value guard above.
          if (enabled)
            OnEnabled();
          else
            OnDisabled();
        }
      }
    }

    /// <summary>
    /// Gets or sets the cursor that is active when this mode is executed. If null,
    /// the default cursor is restored.
    /// </summary>
    /// <seealso cref="InputModeBase.OnPreferredCursorChanged"/>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Browsable(false)]
    public Cursor PreferredCursor {
      get { return preferredCursor; }
      protected set {
        // Setting the same cursor again raises no event and does not touch the canvas.
        if (!Equals(value, preferredCursor)) {
          preferredCursor = value;
          OnPreferredCursorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="PreferredCursorChanged"/> event.
    /// </summary>
    /// <param name="args">EventArgs.Empty.</param>
    /// <seealso cref="InputModeBase.PreferredCursorChanged"/>
    protected virtual void OnPreferredCursorChanged(EventArgs args) {
      // The canvas cursor is set here only when there is no controller; with a controller, this
      // method only raises the event.
      if (Canvas != null)
        if (Controller == null)
          if (preferredCursor != null)
            Canvas.Cursor = preferredCursor;
          else
            Canvas.ClearValue(FrameworkElement.CursorProperty);
      // The handler is copied to a local so that an unsubscribe between the null check and the
      // call cannot cause a null invocation.
      var h = PreferredCursorChanged;
      if (h != null)
        h(this, args);
    }

    /// <summary>
    /// Handles the disabling of this mode: The preferred cursor is cleared and the ownership is released.
    /// </summary>
    protected virtual void OnDisabled() {
      // Clearing the cursor raises PreferredCursorChanged, and that happens before ownership is
      // released.
      PreferredCursor = null;
      if (IsOwnershipHeld())
        ReleaseOwnership();
    }

    /// <summary>
    /// Releases the ownership of this mode before cancelling it.
    /// </summary>
    public override void Cancel() {
      if (IsOwnershipHeld())
        ReleaseOwnership();
      base.Cancel();
    }

    /// <summary>
    /// The mode will only stop if it does not
    /// hold the ownership.
    /// </summary>
    public override bool Stop() {
      // The non-short-circuit & makes base.Stop() run even while ownership is held, so the base
      // stop work always happens, but the result is false until ownership is given back.
      return !IsOwnershipHeld() & base.Stop();
    }

    /// <summary>
    /// Performs further work after this mode has been enabled.
    /// </summary>
    protected virtual void OnEnabled() {}

    /// <summary>
    /// Gets / sets the <see cref="MutexController"/> that decides which mode owns the canvas.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public MutexController Controller {
      get { return controller; }
      set {
        if (!Equals(controller, value)) {
          // The ownership is released before the field changes, so a lease taken from the old
          // controller is returned to that controller and not left held.
          ReleaseOwnership();
        }
        controller = value;
      }
    }

    /// <summary>
    /// Acquires the mutex of the <see cref="Controller"/> unless this mode already owns it.
    /// Without a controller, the ownership is held by this mode alone.
    /// </summary>
    protected void RequestOwnership() {
      if (Controller != null) {
        if (Controller.CurrentOwner != this) {
          // The lease is kept so that ReleaseOwnership can return exactly this acquisition; it
          // also serves as the marker that ownership came from a controller.
          cursorLease = Controller.AcquireMutex(this);
          OnOwnershipChanged();
        }
      } else {
        forceCursor = true;
        OnOwnershipChanged();
      }
    }

    /// <summary>
    /// Checks whether or not this mode currently holds the ownership.
    /// </summary>
    protected bool IsOwnershipHeld() {
      // Without a controller, ownership is tracked only by this flag, so it is checked before the
      // controller.
      if (forceCursor)
        return true;
      return Controller != null && Controller.CurrentOwner == this;
    }

    /// <summary>
    /// Releases the ownership if this mode holds it.
    /// </summary>
    /// <seealso cref="RequestOwnership"/>
    protected void ReleaseOwnership() {
      // The lease is checked first. The flag path runs only when no lease exists, and the hook
      // runs once per actual release, never when nothing was held.
      if (cursorLease != null) {
        cursorLease.Release();
        cursorLease = null;
        OnOwnershipReleased();
      } else if (forceCursor) {
        forceCursor = false;
        OnOwnershipReleased();
      }
    }

    /// <summary>
    /// Method to perform additional work when <see cref="RequestOwnership"/>
    /// has acquired the ownership.
    /// </summary>
    protected virtual void OnOwnershipChanged() {}

    /// <summary>
    /// Method to perform additional work when <see cref="ReleaseOwnership"/>
    /// has released the ownership.
    /// </summary>
    protected virtual void OnOwnershipReleased() {}

    /// <summary>
    /// Returns true if there is no controller or the controller allows acquiring, or false otherwise.
    /// </summary>
    protected bool CanStop() {
      // Without a controller, stopping is never blocked by another mode.
      return Controller == null || Controller.CanAcquire();
    }
  }
}
