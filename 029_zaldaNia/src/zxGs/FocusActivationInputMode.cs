using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using System.Windows;
namespace zxGs
{
    /// <summary>
    /// An input mode that becomes active for a short time after the canvas receives the focus.
    /// </summary>
    /// <remarks>
    /// The mode is released again when the interval elapses or the mouse is pressed on the canvas.
    /// </remarks>
    public class FocusActivationInputMode : qx6N
    {
        /// <summary>
        /// Assigned by Install and cleared by Uninstall.
        /// </summary>
        private ex9E inputModeContext;
        private CVaG controller;
        private int focusPolicy;
        /// <summary>
        /// Created once in the constructor and reused for every focus activation.
        /// </summary>
        private readonly DispatcherTimer timer;
        private bool enabled = true;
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
                if (focusPolicy != value)
                {
                    focusPolicy = value;
                    if (Controller != null)
                    {
                        // Only a change notifies the controller.
                        Controller.lVaL();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether this mode should be Enabled.
        /// </summary>
        [global::System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false), global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden), global::System.ComponentModel.Browsable(false)]
        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    if (controller != null)
                    {
                        controller.Enabled = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the assigned input mode context.
        /// </summary>
        public ex9E InputModeContext
        {
            get
            {
                return inputModeContext;
            }
        }
        /// <summary>
        /// Gets the canvas this mode is assigned to.
        /// </summary>
        [Lxvk]
        internal CanvasControl Canvas
        {
            get
            {
                if (inputModeContext == null)
                {
                    return null;
                }
                return inputModeContext.Q0Zo;
            }
        }
        /// <summary>
        /// Gets the controller of this mode.
        /// </summary>
        [Lxvk, global::System.ComponentModel.Browsable(false), global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        protected CVaG Controller
        {
            get
            {
                return controller;
            }
            private set
            {
                if (controller != value)
                {
                    if (controller != null)
                    {
                        controller.Enabled = false;
                        controller.JVa2(new global::System.EventHandler<global::System.EventArgs>(OnControllerActiveChanged));
                    }
                    controller = value;
                    if (controller != null)
                    {
                        controller.VVav(new global::System.EventHandler<global::System.EventArgs>(OnControllerActiveChanged));
                        // This mode always lets its controller take focus, unlike
                        // ContextMenuInputMode, whose setting can be changed.
                        controller.pVa9(true);
                        controller.Enabled = Enabled;
                    }
                }
            }
        }
        private void OnControllerActiveChanged(object sender, global::System.EventArgs args)
        {
            if (controller.Active)
            {
                ActiveChanged();
            }
            else
            {
                RemoveBlocker();
            }
        }
        /// <summary>
        /// Called when the controller of this mode has become active.
        /// </summary>
        protected virtual void ActiveChanged()
        {
        }
        /// <summary>
        /// Called when the controller of this mode has become inactive.
        /// Stops the timer and releases the controller.
        /// </summary>
        protected virtual void RemoveBlocker()
        {
            // Stops the timer, resets the cursor and releases the controller, the same steps as a
            // mouse press.
            OnMousePressed(null, null);
            if (Controller != null)
            {
                Controller.iVaa();
                Controller.JVaO = null;
            }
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
        [Lxvk]
        public Cursor ActiveCursor
        {
            get
            {
                return activeCursor;
            }
            set
            {
                CVaG cVaG = Controller;
                // The cursor is shown at once only while controller.GVaK() returns true; otherwise
                // it is stored for the next activation.
                if (cVaG != null && cVaG.GVaK())
                {
                    cVaG.JVaO = value;
                }
                activeCursor = value;
            }
        }
        private void OnTimerTick(object sender, global::System.EventArgs args)
        {
            // A single tick ends the activation, so the timer is stopped and not left repeating.
            timer.Stop();
            if (controller != null && controller.GVaK())
            {
                controller.iVaa();
            }
            Controller.JVaO = null;
        }
        /// <summary>
        /// Installs this mode on a given input mode context.
        /// </summary>
        /// <param name="context">The context on which this mode is about to be installed.</param>
        /// <param name="controller">The controller of this mode.</param>
        /// <remarks>This also sets the <see cref="InputModeContext" /> property.</remarks>
        public virtual void Install(ex9E context, CVaG controller)
        {
            inputModeContext = context;
            // Handlers are attached through context.Q0Zo directly, and Uninstall detaches them the
            // same way.
            context.Q0Zo.GotFocus += OnCanvasGotFocus;
            context.Q0Zo.LostFocus += OnCanvasLostFocus;
            context.Q0Zo.Mouse2DPressed += OnMousePressed;
            // The controller is set last, after the canvas handlers are hooked.
            Controller = controller;
        }
        private void OnMousePressed(object sender, I3LX args)
        {
            timer.Stop();
            // Also called with null arguments from RemoveBlocker and TryStop; the arguments are
            // never read.
            Controller.JVaO = null;
            if (controller != null && controller.GVaK())
            {
                controller.iVaa();
            }
        }
        /// <summary>
        /// Cancels this mode.
        /// </summary>
        public virtual void Cancel()
        {
            if (controller.Enabled)
            {
                // Disabling and enabling again makes the controller drop its current state while
                // leaving the mode usable.
                controller.Enabled = false;
                controller.Enabled = true;
                this.OnCanceled();
            }
        }
        /// <summary>
        /// Stops this mode.
        /// </summary>
        /// <returns>Always <see langword="true" />.</returns>
        public virtual bool TryStop()
        {
            // Stopping is never refused; any activation in progress is ended first.
            OnMousePressed(null, null);
            OnStopped();
            return true;
        }
        private void OnCanvasLostFocus(object sender, global::System.EventArgs args)
        {
        }
        private void OnCanvasGotFocus(object sender, global::System.EventArgs args)
        {
            if (controller != null && controller.wVaj())
            {
                // The cursor is set before KVa8, and the timer starts only after a successful
                // activation.
                Controller.JVaO = ActiveCursor;
                controller.KVa8();
                timer.Start();
            }
        }
        /// <summary>
        /// Uninstalls this mode from a given input mode context.
        /// </summary>
        /// <param name="context">The context from which this mode is about to be uninstalled.</param>
        /// <remarks>This also sets the <see cref="InputModeContext" /> property to <see langword="null" />.</remarks>
        public virtual void Uninstall(ex9E context)
        {
            // Stopped first so that no tick runs after the controller is removed.
            timer.Stop();
            Controller = null;
            context.Q0Zo.GotFocus -= OnCanvasGotFocus;
            context.Q0Zo.LostFocus -= OnCanvasLostFocus;
            context.Q0Zo.Mouse2DPressed -= OnMousePressed;
            inputModeContext = null;
        }
    }
}
