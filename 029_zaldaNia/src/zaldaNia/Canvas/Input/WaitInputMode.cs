/*
 * Blocks user interaction on the canvas while Waiting is true. Turning waiting on stops or cancels
 * the CompositeInputMode's current owner, shows WaitCursor, requests ownership and makes the
 * canvas non-editable, then raises WaitingStarted; turning it off undoes those steps and raises
 * WaitingEnded. On Install the mode adds itself to the canvas's LookupChain, and
 * AnimationController finds a WaitInputMode through the canvas's Lookup to toggle Waiting around
 * animations. Stop refuses while waiting, so callers fall back to Cancel, which ends the wait.
 */
using System;
using System.Threading;
using System.Windows.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
        public class WaitInputMode : InputModeBase {
                /// <summary>
                /// Changed only in the Waiting setter, after the wait state has been applied or
                /// restored.
                /// </summary>
                private bool waiting;
                /// <summary>
                /// The canvas's Editable value captured when waiting starts; it is restored only
                /// when it was true.
                /// </summary>
                private bool wasEditable;
                private EventHandler<InputContextEventArgs> waitingStarted;
                private System.EventHandler<InputContextEventArgs> waitingEnded;
                private System.Windows.Input.Cursor waitCursor = System.Windows.Input.Cursors.Wait;
                /// <summary>
                /// The entry added in Install, kept so that Uninstall removes exactly this entry.
                /// </summary>
                private IChainedLookup lookupEntry;
                /// <summary>
                /// Setting the same value does nothing. While the mode is not installed only the
                /// flag changes, with no cursor, editable or event side effects. The flag is
                /// assigned last, so if ApplyWaitState throws, Waiting stays false.
                /// </summary>
                public bool Waiting {
                        get { return this.waiting; }
                        set {
                                if (this.waiting != value) {
                                        if (this.Installed) {
                                                if (value) {
                                                        ApplyWaitState();
                                                        this.RaiseWaitingStarted(new InputContextEventArgs(this.InputModeContext));
                                                } else {
                                                        this.RestoreCanvasState();
                                                        this.RaiseWaitingEnded(new InputContextEventArgs(this.InputModeContext));
                                                }
                                        }
                                        this.waiting = value;
                                }
                        }
                }
                /// <summary>
                /// Clears the cursor and releases ownership. Editable is set back to true only if
                /// it was true before, so a canvas that was read-only before the wait stays
                /// read-only. OnStopped is then raised.
                /// </summary>
                protected virtual void RestoreCanvasState() {
                        this.PreferredCursor = null;
                        ReleaseOwnership();
                        if (this.wasEditable && this.Canvas != null) {
                                this.Canvas.Editable = this.wasEditable;
                        }
                        this.wasEditable = false;
                        this.OnStopped(this.CreateEventArgs());
                }
                protected virtual void RaiseWaitingEnded([NotNull] InputContextEventArgs inputModeEventArgs) {
                        if (this.waitingEnded != null) {
                                this.waitingEnded(this, inputModeEventArgs);
                        }
                }
                /// <summary>
                /// Throws when the mode is not installed.
                /// </summary>
                protected virtual void ApplyWaitState() {
                        if (!this.Installed) {
                                throw new InvalidOperationException("This mode is not installed, currently.");
                        }
                        CompositeInputMode controller = this.LookupCompositeInputMode();
                        if (controller != null) {
                                IToggleableInputMode owner = controller.GetCurrentOwner();
                                // The composite's current owner is stopped, or cancelled when Stop
                                // returns false, before this mode asks for ownership.
                                if ((owner != null) && !owner.Stop()) {
                                        owner.Cancel();
                                }
                        }
                        // When CanStop returns false, this throws InvalidOperationException before
                        // the cursor or Editable is touched.
                        if (this.CanStop()) {
                                this.PreferredCursor = this.WaitCursor;
                                // Captured before Editable is set to false, so the restore step
                                // sees the value from before the wait.
                                this.wasEditable = ((this.Canvas != null) && this.Canvas.Editable);
                                this.RequestOwnership();
                                if (this.Canvas != null) {
                                        this.Canvas.Editable = false;
                                }
                        } else {
                                throw new InvalidOperationException("Could not request mutex!");
                        }
                }
                protected virtual void RaiseWaitingStarted([NotNull] InputContextEventArgs inputModeEventArgs) {
                        if (this.waitingStarted != null) {
                                this.waitingStarted(this, inputModeEventArgs);
                        }
                }
                /// <summary>
                /// Same retrying compare-and-swap subscription as the other events: the swap is
                /// repeated until no concurrent change intervened.
                /// </summary>
                public event EventHandler<InputContextEventArgs> WaitingStarted {
                        add {
                                EventHandler<InputContextEventArgs> handler2;
                                EventHandler<InputContextEventArgs> handler = this.waitingStarted;
                                do {
                                        handler2 = handler;
                                        EventHandler<InputContextEventArgs> handler3 = (EventHandler<InputContextEventArgs>)Delegate.Combine(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler<InputContextEventArgs>>(ref this.waitingStarted, handler3, handler2);
                                } while (handler != handler2);
                        }
                        remove {
                                EventHandler<InputContextEventArgs> handler2;
                                EventHandler<InputContextEventArgs> handler = this.waitingStarted;
                                do {
                                        handler2 = handler;
                                        EventHandler<InputContextEventArgs> handler3 = (EventHandler<InputContextEventArgs>)Delegate.Remove(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler<InputContextEventArgs>>(ref this.waitingStarted, handler3, handler2);
                                } while (handler != handler2);
                        }
                }
                /// <summary>
                /// Identical lock-free add and remove pattern for the end-of-wait event.
                /// </summary>
                public event EventHandler<InputContextEventArgs> WaitingEnded {
                        add {
                                EventHandler<InputContextEventArgs> handler2;
                                EventHandler<InputContextEventArgs> handler = this.waitingEnded;
                                do {
                                        handler2 = handler;
                                        EventHandler<InputContextEventArgs> handler3 = (EventHandler<InputContextEventArgs>)Delegate.Combine(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler<InputContextEventArgs>>(ref this.waitingEnded, handler3, handler2);
                                } while (handler != handler2);
                        }
                        remove {
                                EventHandler<InputContextEventArgs> handler2;
                                EventHandler<InputContextEventArgs> handler = this.waitingEnded;
                                do {
                                        handler2 = handler;
                                        EventHandler<InputContextEventArgs> handler3 = (EventHandler<InputContextEventArgs>)Delegate.Remove(handler2, value);
                                        handler = Interlocked.CompareExchange<EventHandler<InputContextEventArgs>>(ref this.waitingEnded, handler3, handler2);
                                } while (handler != handler2);
                        }
                }
                /// <summary>
                /// Null when there is no input mode context or its lookup yields no
                /// CompositeInputMode.
                /// </summary>
                protected virtual CompositeInputMode LookupCompositeInputMode() {
                        return (this.InputModeContext == null) ? null : (this.InputModeContext.Lookup(typeof(CompositeInputMode)) as CompositeInputMode);
                }
                /// <summary>
                /// Read only in ApplyWaitState, so a new cursor takes effect at the next wait.
                /// </summary>
                public Cursor WaitCursor {
                        get { return this.waitCursor; }
                        set { this.waitCursor = value; }
                }
                /// <summary>
                /// Ends any wait first, which restores the canvas and raises WaitingEnded if the
                /// mode is installed, then clears the cursor and cancels the base mode.
                /// </summary>
                public override void Cancel() {
                        this.Waiting = false;
                        this.PreferredCursor = null;
                        base.Cancel();
                }
                /// <summary>
                /// Succeeds only when not waiting; a waiting mode must be cancelled instead, as the
                /// MutexController Enabled setter and ApplyWaitState do.
                /// </summary>
                public override bool Stop() {
                        return !this.waiting;
                }
                /// <summary>
                /// The lookup entry is added after the base install, and only when the canvas
                /// supplies a LookupChain.
                /// </summary>
                public override void Install(IInputModeContext context) {
                        base.Install(context);
                        CanvasControl canvasControl = context.CanvasControl;
                        if (canvasControl != null) {
                                LookupChain lookup = canvasControl.Lookup(typeof(LookupChain)) as LookupChain;
                                if (lookup != null) {
                                        this.lookupEntry = Lookups.ForInstanceOfType(typeof(WaitInputMode), this);
                                        lookup.Add(this.lookupEntry);
                                }
                        }
                }
                /// <summary>
                /// The entry is removed before the base uninstall; if no LookupChain is found,
                /// lookupEntry is kept.
                /// </summary>
                public override void Uninstall(IInputModeContext context) {
                        CanvasControl canvasControl = context.CanvasControl;
                        if ((canvasControl != null) && (this.lookupEntry != null)) {
                                LookupChain lookup = canvasControl.Lookup(typeof(LookupChain)) as LookupChain;
                                if (lookup != null) {
                                        lookup.Remove(this.lookupEntry);
                                        this.lookupEntry = null;
                                }
                        }
                        base.Uninstall(context);
                }
        }
}
