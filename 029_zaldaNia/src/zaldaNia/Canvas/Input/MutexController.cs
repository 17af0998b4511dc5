/*
 * Gives one registered IToggleableInputMode exclusive use of input at a time. AcquireMutex creates
 * a MutexLock for the requesting mode and disables every other enabled registered mode, recording
 * them in the lock's pendingOwners. ReleaseMutex clears the lock and re-enables those recorded
 * modes. Register and Unregister keep that pending list in step with modes added or removed while
 * a lock is held, and turning Enabled off forces the current owner to stop or cancel first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
        public class MutexController {
                /// <summary>
                /// Registered modes in registration order; DisableOtherModes walks this list.
                /// </summary>
                private readonly IList<IToggleableInputMode> modes = new List<IToggleableInputMode>();
                /// <summary>
                /// Non-null exactly while some mode holds the lock; CanAcquire, AcquireMutex,
                /// Register, Unregister and CurrentOwner all depend on it.
                /// </summary>
                private MutexLock mutex;
                private bool enabled = true;
                /// <summary>
                /// True only while Enabled is being switched off; it blocks acquisition meanwhile
                /// and makes a nested switch-off skip the stop step.
                /// </summary>
                private bool disabling;
                private System.EventHandler mutexRequested;
                private System.EventHandler mutexReleased;
                /// <summary>
                /// True only with no lock held, no disable in progress and the controller enabled,
                /// which are the same three conditions AcquireMutex checks before its null check.
                /// </summary>
                public virtual bool CanAcquire() {
                        return (this.mutex != null) ? false : (this.disabling ? false : this.enabled);
                }
                /// <summary>
                /// Checks run in order: lock held, disabling, disabled, then a null mode. So with a
                /// lock held, even a null mode gets InvalidOperationException rather than
                /// ArgumentNullException.
                /// </summary>
                public virtual MutexLock AcquireMutex([NotNull] IToggleableInputMode mode) {
                        if (this.mutex != null) {
                                throw new InvalidOperationException("Mutex currently not available. Current mutex owner is " + this.CurrentOwner + ".");
                        }
                        if (this.disabling) {
                                throw new InvalidOperationException("Controller is currently being disable. Cannot request mutex now.");
                        }
                        if (!this.enabled) {
                                throw new InvalidOperationException("Controller is currently disabled. Cannot request mutex now.");
                        }
                        if (mode == null) {
                                throw new ArgumentNullException("mode", "mode cannot be null!");
                        }
                        // The lock is stored before DisableOtherModes runs, because that method
                        // adds to its pendingOwners.
                        this.mutex = new MutexLock(this, mode);
                        this.DisableOtherModes(mode);
                        return this.mutex;
                }
                /// <summary>
                /// Accepts only the lock currently held; any other MutexLock instance gets
                /// ArgumentException.
                /// </summary>
                public virtual void ReleaseMutex([NotNull] MutexLock mutex) {
                        if (mutex != this.mutex) {
                                throw new ArgumentException("Mutex not the current mutex of this controller.");
                        }
                        IToggleableInputMode oldOwner = this.mutex.mutexOwner;
                        IList<IToggleableInputMode> pending = this.mutex.pendingOwners;
                        // The lock is cleared before pending modes are re-enabled, so code
                        // triggered by a mode's Enabled setter already sees no owner.
                        // MutexReleased is raised last.
                        this.mutex = null;
                        for (int i = 0; i < pending.Count; i++) {
                                IToggleableInputMode mode = pending[i];
                                if (!mode.Enabled) {
                                        mode.Enabled = true;
                                }
                        }
                        this.OnMutexReleased(oldOwner);
                }
                /// <summary>
                /// Lock-free subscription: the combined delegate is swapped in only if the field
                /// still holds the value read, and otherwise the loop retries, so concurrent add
                /// and remove lose no handler.
                /// </summary>
                public event EventHandler MutexRequested {
                        add {
                                EventHandler handler2;
                                EventHandler handler = this.mutexRequested;
                                do {
                                        handler2 = handler;
                                        EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler>(ref this.mutexRequested, handler3, handler2);
                                } while (handler != handler2);
                        }
                        remove {
                                EventHandler handler2;
                                EventHandler handler = this.mutexRequested;
                                do {
                                        handler2 = handler;
                                        EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler>(ref this.mutexRequested, handler3, handler2);
                                } while (handler != handler2);
                        }
                }
                /// <summary>
                /// Same retrying compare-and-swap pattern as MutexRequested, applied to the release
                /// event.
                /// </summary>
                public event EventHandler MutexReleased {
                        add {
                                EventHandler handler2;
                                EventHandler handler = this.mutexReleased;
                                do {
                                        handler2 = handler;
                                        EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler>(ref this.mutexReleased, handler3, handler2);
                                } while (handler != handler2);
                        }
                        remove {
                                EventHandler handler2;
                                EventHandler handler = this.mutexReleased;
                                do {
                                        handler2 = handler;
                                        EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler>(ref this.mutexReleased, handler3, handler2);
                                } while (handler != handler2);
                        }
                }
                /// <summary>
                /// A null or already registered mode throws ArgumentException. A mode that is
                /// enabled while another mode holds the lock is cancelled, disabled and queued in
                /// pendingOwners, so release enables it just like modes that were registered
                /// earlier.
                /// </summary>
                public virtual void Register([NotNull] IToggleableInputMode mode) {
                        if (mode == null) {
                                throw new ArgumentException("mode");
                        }
                        if (this.modes.Contains(mode)) {
                                throw new ArgumentException("mode");
                        }
                        if (this.mutex != null && mode.Enabled) {
                                mode.Cancel();
                                mode.Enabled = false;
                                this.mutex.pendingOwners.Add(mode);
                        }
                        this.modes.Add(mode);
                        mode.Controller = this;
                }
                /// <summary>
                /// An unknown mode is ignored. Removing the mode from pendingOwners keeps
                /// ReleaseMutex from re-enabling a mode that is no longer registered.
                /// </summary>
                public virtual void Unregister(IToggleableInputMode mode) {
                        if (this.modes.Contains(mode)) {
                                this.modes.Remove(mode);
                                if (this.mutex != null) {
                                        this.mutex.pendingOwners.Remove(mode);
                                }
                                mode.Controller = null;
                        }
                }
                [CanBeNull]
                public IToggleableInputMode CurrentOwner {
                        get { return (this.mutex == null) ? null : this.mutex.mutexOwner; }
                }
                /// <summary>
                /// Enabling only calls OnEnabled. Disabling while a lock is held sets disabling,
                /// asks the owner to Stop, and calls Cancel when Stop returns false. For example, a
                /// waiting WaitInputMode refuses Stop and its Cancel ends the wait.
                /// </summary>
                public bool Enabled {
                        get { return this.enabled; }
                        set {
                                if (this.enabled != value) {
                                        if (value) {
                                                this.enabled = true;
                                                this.OnEnabled();
                                        } else {
                                                if (!this.disabling) {
                                                        try {
                                                                this.disabling = true;
                                                                if (this.mutex != null) {
                                                                        IToggleableInputMode mode = this.mutex.mutexOwner;
                                                                        if (!mode.Stop()) {
                                                                                mode.Cancel();
                                                                        }
                                                                        // If the lock is still held after that, this throws;
                                                                        // the finally clears disabling and enabled stays
                                                                        // true.
                                                                        if (this.mutex != null) {
                                                                                throw new InvalidOperationException("Could not disable controller, because mutex could not be reobtained from " + this.mutex.MutexOwner);
                                                                        }
                                                                }
                                                        } finally {
                                                                this.disabling = false;
                                                        }
                                                }
                                                this.enabled = false;
                                                this.OnDisabled();
                                        }
                                }
                        }
                }
                protected virtual void OnDisabled() {
                }
                protected virtual void OnEnabled() {
                }
                /// <summary>
                /// Every other mode is cancelled, disabled ones included, but only modes that were
                /// enabled are disabled and queued, so a mode already disabled stays disabled after
                /// release. MutexRequested is raised afterwards.
                /// </summary>
                protected virtual void DisableOtherModes(IToggleableInputMode newOwner) {
                        for (int i = 0; i < this.modes.Count; i++) {
                                IToggleableInputMode mode = this.modes[i];
                                if (mode != newOwner) {
                                        mode.Cancel();
                                        if (mode.Enabled) {
                                                this.mutex.pendingOwners.Add(mode);
                                                mode.Enabled = false;
                                        }
                                }
                        }
                        if (this.mutexRequested != null) {
                                this.mutexRequested(this, EventArgs.Empty);
                        }
                }
                protected virtual void OnMutexReleased(IToggleableInputMode oldOwner) {
                        if (this.mutexReleased != null) {
                                this.mutexReleased(this, EventArgs.Empty);
                        }
                }
        }
}
