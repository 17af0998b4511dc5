using System;
using System.Windows.Input;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// Manages the exclusive input mutex of an input mode, optionally shared through a parent.
  /// </summary>
  public sealed class ConcurrencyController
  {
    private readonly IInputMode mode;
    private readonly MultiplexingInputMode parent;
    private bool ownsMutex;
    private bool enabled;
    private bool active;
    private bool exclusive;
    private Cursor preferredCursor;

    /// <summary>
    /// Creates a controller for the given input mode.
    /// </summary>
    public ConcurrencyController([NotNull] IInputMode mode)
    {
      this.mode = mode;
    }

    internal ConcurrencyController([NotNull] IInputMode mode, [NotNull] MultiplexingInputMode parent) : this(mode)
    {
      this.parent = parent;
      exclusive = true;
    }

    /// <summary>
    /// Raised when the mutex has been obtained.
    /// </summary>
    public event EventHandler<EventArgs> MutexObtained;

    /// <summary>
    /// Raised when the mutex has been released.
    /// </summary>
    public event EventHandler<EventArgs> MutexReleased;

    /// <summary>
    /// Raised when <see cref="Active"/> changes.
    /// </summary>
    public event EventHandler<EventArgs> ActiveChanged;

    /// <summary>
    /// Raised when <see cref="PreferredCursor"/> changes.
    /// </summary>
    public event EventHandler<EventArgs> PreferredCursorChanged;

    /// <summary>
    /// Raised by <see cref="RequestCancel"/>.
    /// </summary>
    public event EventHandler<EventArgs> CancelRequested;

    /// <summary>
    /// Determines whether the mode currently holds the mutex.
    /// </summary>
    public bool HasMutex()
    {
      if (!ownsMutex)
      {
        // Without its own mutex, the mode still counts as holding it when the parent's shared
        // mutex names this mode.
        return UsesParentMutex() && parent.MutexOwner == mode;
      }
      return true;
    }

    /// <summary>
    /// Determines whether the mutex can be requested now.
    /// </summary>
    public bool CanRequestMutex()
    {
      // Only an active mode that does not yet hold the mutex may ask for it, so a granted request
      // always changes ownership.
      return Active && !HasMutex();
    }

    /// <summary>
    /// Requests the mutex for the mode.
    /// </summary>
    /// <exception cref="InvalidOperationException">The controller is not active.</exception>
    public void RequestMutex()
    {
      if (!Active)
      {
        // An inactive mode must never take the mutex, since active modes are the ones allowed to
        // compete for it.
        throw new InvalidOperationException("ConcurrencyController is currently deactivated. Cannot request mutex now.");
      }
      if (UsesParentMutex())
      {
        // Asking again while already the owner does nothing, so MutexObtained fires once per
        // acquisition.
        if (parent.MutexOwner != mode)
        {
          // The parent records the owner and may deactivate sibling controllers through
          // UpdateActive.
          parent.RequestMutex(mode);
          MutexObtained?.Invoke(this, EventArgs.Empty);
        }
      }
      else if (!ownsMutex)
      {
        ownsMutex = true;
        MutexObtained?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Releases the mutex if the mode holds it.
    /// </summary>
    public void ReleaseMutex()
    {
      if (UsesParentMutex())
      {
        // Only the owner releases, so a mode that never held the mutex cannot free a sibling's
        // claim.
        if (parent.MutexOwner == mode)
        {
          parent.ReleaseMutex(mode);
          MutexReleased?.Invoke(this, EventArgs.Empty);
        }
      }
      else if (ownsMutex)
      {
        ownsMutex = false;
        MutexReleased?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets the current owner of the mutex, or <see langword="null"/>.
    /// </summary>
    [CanBeNull]
    public IInputMode MutexOwner
    {
      get
      {
        // With a shared parent mutex the owner may be another mode, not just this one or null.
        if (UsesParentMutex())
        {
          return parent.MutexOwner;
        }
        if (ownsMutex)
        {
          return mode;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets or sets whether the controller is enabled.
    /// </summary>
    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if (enabled != value)
        {
          enabled = value;
          // A change in Enabled can change Active, which is derived from it.
          UpdateActive();
        }
      }
    }

    /// <summary>
    /// Gets whether the controller is active.
    /// </summary>
    public bool Active
    {
      get { return active; }
      private set
      {
        if (active != value)
        {
          active = value;
          ActiveChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Recomputes Active from Enabled, the parent's Active state and who holds the parent's mutex.
    /// </summary>
    internal void UpdateActive()
    {
      bool newActive;
      // A disabled controller, or one whose parent is inactive, is never active.
      if (Enabled && (parent == null || parent.Active))
      {
        if (UsesParentMutex())
        {
          // While another mode holds the shared mutex this one is inactive, so only the owner or
          // everyone can act.
          newActive = parent.MutexOwner == null || parent.MutexOwner == mode;
        }
        else
        {
          newActive = true;
        }
      }
      else
      {
        newActive = false;
      }
      Active = newActive;
    }

    /// <summary>
    /// Gets or sets whether the mutex is shared through the parent.
    /// </summary>
    public bool Exclusive
    {
      get { return exclusive; }
      set
      {
        if (exclusive != value)
        {
          // Cycling Enabled through false and back makes UpdateActive run with the new sharing
          // rule and fires ActiveChanged as needed.
          if (Enabled)
          {
            Enabled = false;
            exclusive = value;
            Enabled = true;
          }
          else
          {
            exclusive = value;
          }
        }
      }
    }

    private bool UsesParentMutex()
    {
      // A top-level controller, created without a parent, always manages its own mutex, whatever
      // Exclusive says.
      return parent != null && Exclusive;
    }

    /// <summary>
    /// Gets or sets the cursor the mode would like to show.
    /// </summary>
    [CanBeNull]
    public Cursor PreferredCursor
    {
      get { return preferredCursor; }
      set
      {
        // This is a reference comparison, so setting the same cursor again raises no event.
        if (value != preferredCursor)
        {
          preferredCursor = value;
          PreferredCursorChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises <see cref="CancelRequested"/>.
    /// </summary>
    public void RequestCancel()
    {
      CancelRequested?.Invoke(this, EventArgs.Empty);
    }
  }
}
