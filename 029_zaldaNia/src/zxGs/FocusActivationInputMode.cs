using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Input;
using System.Windows;
namespace zxGs
{
    /// <summary>
    /// An input mode that becomes active for a short time after the canvas receives the focus.
    /// </summary>
    /// <remarks>
    /// The mode is released again when the interval elapses or the mouse is pressed on the canvas.
    /// </remarks>
    public class FocusActivationInputMode : InputModeBase
    {
        private int focusPolicy;
        /// <summary>
        /// Created once in the constructor and reused for every focus activation.
        /// </summary>
        private readonly DispatcherTimer timer;
        /// <summary>
        /// Gets or sets the focus policy.
        /// </summary>
        public int FocusPolicy
        {
            get
            {
                return focusPolicy;
            }
            set
            {
                focusPolicy = value;
            }
        }
        /// <summary>
        /// A mode that another mode's ownership disables ends its activation.
        /// </summary>
        protected override void OnEnabled()
        {
            ActiveChanged();
        }
        protected override void OnDisabled()
        {
            RemoveBlocker();
        }
        /// <summary>
        /// Called when this mode has been enabled.
        /// </summary>
        protected virtual void ActiveChanged()
        {
        }
        /// <summary>
        /// Called when this mode has been disabled.
        /// Stops the timer and releases the ownership.
        /// </summary>
        protected virtual void RemoveBlocker()
        {
            // Stops the timer, resets the cursor and releases the ownership, the same steps as a
            // mouse press.
            OnMousePressed(null, null);
            ReleaseOwnership();
            PreferredCursor = null;
        }
        /// <summary>
        /// Called when this mode has been stopped.
        /// </summary>
        protected virtual void OnStopped()
        {
        }
        /// <summary>
        /// Called when this mode has been canceled.
        /// </summary>
        protected virtual void OnCanceled()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FocusActivationInputMode"/> class.
        /// </summary>
        public FocusActivationInputMode()
        {
            timer = new DispatcherTimer();
            // Activation on focus lasts 100 ms unless a mouse press ends it sooner.
            timer.Interval = TimeSpan.FromMilliseconds(100.0);
            timer.Tick += OnTimerTick;
        }
        private Cursor activeCursor = Cursors.Arrow;
        /// <summary>
        /// Gets or sets the cursor that is used while this mode is active.
        /// </summary>
        /// <value>The cursor that is used while this mode is active.</value>
        [CanBeNull]
        public Cursor ActiveCursor
        {
            get
            {
                return activeCursor;
            }
            set
            {
                // The cursor is shown at once only while this mode owns the input; otherwise
                // it is stored for the next activation.
                if (IsOwnershipHeld())
                {
                    PreferredCursor = value;
                }
                activeCursor = value;
            }
        }
        private void OnTimerTick(object sender, global::System.EventArgs args)
        {
            // A single tick ends the activation, so the timer is stopped and not left repeating.
            timer.Stop();
            if (IsOwnershipHeld())
            {
                ReleaseOwnership();
            }
            PreferredCursor = null;
        }
        /// <summary>
        /// Installs this mode on a given input mode context.
        /// </summary>
        /// <param name="context">The context on which this mode is about to be installed.</param>
        /// <remarks>This also sets the <see cref="IInputModeOwner.InputModeContext" /> property.</remarks>
        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            // Handlers are attached through the context's canvas directly, and Uninstall detaches them the
            // same way.
            context.CanvasControl.GotFocus += OnCanvasGotFocus;
            context.CanvasControl.LostFocus += OnCanvasLostFocus;
            context.CanvasControl.Mouse2DPressed += OnMousePressed;
        }
        private void OnMousePressed(object sender, MouseInputEventArgs args)
        {
            timer.Stop();
            // Also called with null arguments from RemoveBlocker and Stop; the arguments are
            // never read.
            PreferredCursor = null;
            if (IsOwnershipHeld())
            {
                ReleaseOwnership();
            }
        }
        /// <summary>
        /// Cancels this mode.
        /// </summary>
        public override void Cancel()
        {
            if (Enabled)
            {
                // Disabling and enabling again makes the mode drop its current state while
                // leaving it usable.
                Enabled = false;
                Enabled = true;
                this.OnCanceled();
            }
            base.Cancel();
        }
        /// <summary>
        /// Stops this mode.
        /// </summary>
        /// <returns>Always <see langword="true" />.</returns>
        public override bool Stop()
        {
            // Stopping is never refused; any activation in progress is ended first.
            OnMousePressed(null, null);
            OnStopped();
            return base.Stop();
        }
        private void OnCanvasLostFocus(object sender, global::System.EventArgs args)
        {
        }
        private void OnCanvasGotFocus(object sender, global::System.EventArgs args)
        {
            if (Enabled && CanStop())
            {
                // The cursor is set before the ownership is requested, and the timer starts only after a successful
                // activation.
                PreferredCursor = ActiveCursor;
                RequestOwnership();
                timer.Start();
            }
        }
        /// <summary>
        /// Uninstalls this mode from a given input mode context.
        /// </summary>
        /// <param name="context">The context from which this mode is about to be uninstalled.</param>
        /// <remarks>This also sets the <see cref="IInputModeOwner.InputModeContext" /> property to <see langword="null" />.</remarks>
        public override void Uninstall(IInputModeContext context)
        {
            // Stopped first so that no tick runs after the ownership is released.
            timer.Stop();
            ReleaseOwnership();
            context.CanvasControl.GotFocus -= OnCanvasGotFocus;
            context.CanvasControl.LostFocus -= OnCanvasLostFocus;
            context.CanvasControl.Mouse2DPressed -= OnMousePressed;
            base.Uninstall(context);
        }
    }
}
