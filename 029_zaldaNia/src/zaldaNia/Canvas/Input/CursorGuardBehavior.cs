using System.Timers;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Input mode that shows the <see cref="GuardCursor"/> while it holds the input ownership.
    /// 
    /// Ownership is requested when the Canvas gets the focus and is released again after a
    /// short delay or when the mouse is pressed on the Canvas.
    /// </summary>
    public class CursorGuardBehavior : InputModeBase
    {
        private readonly Timer fireUpTimer;
        private Cursor guardCursor = Cursors.Arrow;
        private System.Windows.Threading.Dispatcher leaseDispatcher;

        /// <summary>
        /// Instantiates a new CursorGuardBehavior.
        /// </summary>
        public CursorGuardBehavior()
        {
            fireUpTimer = new Timer();
            // In milliseconds, so the guard cursor shows for about a tenth of a second after focus
            // is gained.
            fireUpTimer.Interval = 100;
            fireUpTimer.Elapsed += OnUpTimerTime;
        }

        /// <summary>
        /// Returns or sets the cursor to use to indicate that the Canvas is guarded.
        /// </summary>
        public Cursor GuardCursor
        {
            get
            {
                return guardCursor;
            }
            set
            {
                guardCursor = value;
            }
        }

        /// <summary>
        /// Delayed method that releases the ownership after it was taken.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpTimerTime(object sender, System.EventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread;
            // stopping first makes it fire only once per lease.
            fireUpTimer.Stop();
            if (leaseDispatcher != null && !leaseDispatcher.CheckAccess())
            {
                leaseDispatcher.BeginInvoke(new System.Action(() => OnUpTimerTime(sender, e)));
                return;
            }
            if (Controller != null)
            {
                // this interval elapsed
                if (Controller.CurrentOwner == this && IsOwnershipHeld())
                {
                    ReleaseOwnership();
                }
            }
            // Cleared even when ownership was lost earlier, so the guard cursor never outlives the
            // lease.
            PreferredCursor = null;
        }

        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            PreferredCursor = null;
            context.CanvasControl.GotFocus += Lease;
            context.CanvasControl.LostFocus += OnLostFocus;
            context.CanvasControl.Mouse2DPressed += Drop;
        }

        private void Drop(object sender, MouseInputEventArgs args)
        {
            fireUpTimer.Stop();
            PreferredCursor = null;
            if (Controller != null)
            {
                if (Controller.CurrentOwner == this && IsOwnershipHeld())
                {
                    ReleaseOwnership();
                }
            }
        }

        public override void Cancel()
        {
            // Both Cancel and Stop end the guard the same way, through the mouse-press path with
            // null arguments, which Drop never reads.
            Drop(null, null);
            base.Cancel();
        }

        public override bool Stop()
        {
            Drop(null,null);
            // Stopping always succeeds, so other modes can take over at once.
            return true;
        }

        /// <summary>
        /// Is called if the containing Canvas loses focus. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void OnLostFocus(object sender, System.EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Is called if the containing Canvas gets focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void Lease(object sender, System.EventArgs eventArgs)
        {
            if (Controller != null)
            {
                // take over Guard
                if (Controller.CurrentOwner == null && CanStop())
                {
                    PreferredCursor = GuardCursor;
                    leaseDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    RequestOwnership();
                    fireUpTimer.Start();
                }
            }
        }

        public override void Uninstall(IInputModeContext context)
        {
            fireUpTimer.Stop();
            PreferredCursor = null;
            context.CanvasControl.GotFocus -= Lease;
            context.CanvasControl.LostFocus -= OnLostFocus;
            context.CanvasControl.Mouse2DPressed -= Drop;
            base.Uninstall(context);
        }
    }
}
