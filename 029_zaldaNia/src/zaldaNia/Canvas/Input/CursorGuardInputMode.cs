using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Provides a way to guard from other input modes.
    /// <para>
    /// When the canvas gains focus, the guard cursor is shown for a short time.
    /// </para>
    /// </summary>
    public class CursorGuardInputMode : InputMode
    {
        private readonly Timer timer;
        private Cursor guardCursor = Cursors.Arrow;
        private Dispatcher uiDispatcher;
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public CursorGuardInputMode()
        {
            timer = new Timer();
            // The interval is in milliseconds, so the guard cursor lasts about 0.1 s.
            timer.Interval = 100;
            timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// The cursor to be used.
        /// <para>
        /// By default cursor is <see cref="Cursors.Arrow"/>.
        /// </para>
        /// </summary>
        public Cursor GuardCursor
        {
            get { return guardCursor; }
            set { guardCursor = value; }
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer fire once. System.Timers.Timer raises
            // Elapsed on a thread-pool thread.
            timer.Stop();
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                // Ends only what this mode started, so it must still own the controller.
                if (Controller != null && Controller.CurrentOwner == this && omargnpl()) biqkhajlgnfm();
                PreferredCursor = null;
            }));
        }

        /// <summary>
        /// Callback Called by the canvas component when this input model is installed.
        /// </summary>
        /// <param name="context">The canvas context.</param>
        public override void Install(InputModeContext2 context)
        {
            base.Install(context);
            PreferredCursor = null;
            context.CanvasControl.GotFocus += OnGotFocus;
            context.CanvasControl.LostFocus += OnLostFocus;
            context.CanvasControl.Mouse2DPressed += OnMouse2DPressed;
        }

        private void OnMouse2DPressed(object sender, Mouse2DEventArgs e)
        {
            timer.Stop();
            PreferredCursor = null;
            if (Controller != null && Controller.CurrentOwner == this && omargnpl()) biqkhajlgnfm();
        }

        /// <summary>
        /// Cancels this input mode and resets the cursor.
        /// </summary>
        public override void Cancel()
        {
            // Reuses the press handler, which never reads its arguments, to stop the timer and
            // reset the cursor.
            OnMouse2DPressed(null, null);
            base.Cancel();
        }

        /// <summary>
        /// Stops the gesture started via the trigger.
        /// </summary>
        public override bool Stop()
        {
            OnMouse2DPressed(null, null);
            // Always reports success, and base.Stop is not called.
            return true;
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
        }

        private void OnGotFocus(object sender, EventArgs e)
        {
            // Takes over only when no other mode owns the controller, so an active gesture is not
            // interrupted.
            if (Controller != null && Controller.CurrentOwner == null && htkkpptdeodifse())
            {
                PreferredCursor = GuardCursor;
                eifgqgqsbrlo();
                uiDispatcher = Dispatcher.CurrentDispatcher;
                timer.Start();
            }
        }

        /// <summary>
        /// Callback Called by the canvas component when this input model is uninstalled.
        /// </summary>
        /// <param name="context">The canvas context.</param>
        public override void Uninstall(InputModeContext2 context)
        {
            // The timer is stopped first so a pending tick does not run after uninstall.
            timer.Stop();
            PreferredCursor = null;
            context.CanvasControl.GotFocus -= OnGotFocus;
            context.CanvasControl.LostFocus -= OnLostFocus;
            context.CanvasControl.Mouse2DPressed -= OnMouse2DPressed;
            base.Uninstall(context);
        }
    }
}
