/*
 * Serves as the abstract base for an input mode. The mode is installed into a context together
 * with a controller, raises initializing, initialized, canceled and stopped notifications, and
 * passes its enabled, priority and exclusive settings on to that controller. Install checks its
 * arguments, hands the context to the xgXH helper, runs one-time initialization between the
 * initializing and initialized events, then stores the context and attaches the controller;
 * Uninstall undoes those steps. The controller setter subscribes to the controller's active-change
 * notification, so a deactivated controller leads to L07g. Handler add and remove methods use
 * compare-and-swap loops, so concurrent subscriptions are not lost.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using zaldaNia.Controls;

namespace zxGs
{
    public abstract class CgXM : qx6N
    {
        /// <summary>
        /// Set on the first Install and never cleared, so Initialize and the two initialization
        /// events run once per instance even across uninstall and reinstall.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Non-null exactly while the mode is installed; Install and Uninstall both check it.
        /// </summary>
        private ex9E inputModeContext;
        /// <summary>
        /// Reused by Y0Hf for as long as it is called with the same context reference as
        /// lastContext.
        /// </summary>
        private vx7n cachedEventArgs;
        private CVaG controller;
        private EventHandler<vx7n> initializingHandler;
        private EventHandler<vx7n> initializedHandler;
        [CanBeNull]
        private ex9E lastContext;
        private EventHandler<vx7n> canceledHandler;
        private EventHandler<vx7n> stoppedHandler;
        private int priority;
        private bool exclusive;
        /// <summary>
        /// Receives the context on Install and null on Uninstall; several protected hooks below
        /// simply delegate to it.
        /// </summary>
        private readonly rVKy xgXH = new rVKy();
        /// <summary>
        /// Starts true and is copied to each controller when it is attached.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Reads the current delegate, builds the combined list, and stores it only if no other
        /// thread replaced the field in between; otherwise it retries, so no concurrent
        /// subscription is lost. The other add and remove methods follow the same loop.
        /// </summary>
        public void NgX5(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = initializingHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Combine(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref initializingHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        /// <summary>
        /// Delegate.Remove returns the list unchanged when the handler was never added, so removing
        /// an unknown handler is harmless.
        /// </summary>
        public void PgX4(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = initializingHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Remove(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref initializingHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        public void JgXQ(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = initializedHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Combine(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref initializedHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        public void WgXC(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = initializedHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Remove(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref initializedHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        /// <summary>
        /// A mode built with the parameterless constructor starts exclusive.
        /// </summary>
        protected CgXM() : this(true)
        {
        }

        protected CgXM(bool exclusive)
        {
            this.exclusive = exclusive;
        }

        [Fxfb]
        protected virtual vx7n Y0Hf([CanBeNull] ex9E context)
        {
            // Builds new args when none exist or when the context differs by reference from the
            // last call. A null context falls back to SVoF.sVoY(this, null). Example: Y0Hf(null)
            // twice returns the same instance, but Y0Hf(c) followed by Y0Hf(null) creates two
            // instances.
            if (cachedEventArgs == null || lastContext != context)
            {
                cachedEventArgs = new vx7n(context ?? SVoF.sVoY(this, null));
            }

            lastContext = context;
            return cachedEventArgs;
        }
        
        protected virtual void OnCanceled([Fxfb] vx7n eventArgs)
        {
            if (canceledHandler != null)
            {
                canceledHandler(this, eventArgs);
            }
        }

        public void KgXO(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = canceledHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Combine(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref canceledHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        public void VgX7(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = canceledHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Remove(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref canceledHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        protected virtual void S0vV([Fxfb] vx7n eventArgs)
        {
            if (stoppedHandler != null)
            {
                stoppedHandler(this, eventArgs);
            }
        }

        public void YgXN(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = stoppedHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Combine(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref stoppedHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        public void vgXI(EventHandler<vx7n> value)
        {
            EventHandler<vx7n> ctvTemp;
            EventHandler<vx7n> ctvOrig;
            do {
                ctvOrig = stoppedHandler;
                ctvTemp = (EventHandler<vx7n>) Delegate.Remove(ctvOrig, value);
            } while ((object) Interlocked.CompareExchange(ref stoppedHandler, ctvTemp, ctvOrig) != ctvOrig);
        }

        /// <summary>
        /// True between Install and Uninstall.
        /// </summary>
        public bool NgXj()
        {
            return inputModeContext != null;
        }

        /// <summary>
        /// The canvas that is the current input focus.
        /// </summary>
        [CanBeNull]
        internal CanvasControl Canvas
        {
            get
            {
                if (inputModeContext != null)
                {
                    // Returns the Q0Zo of the installed context, or null while not installed.
                    return inputModeContext.Q0Zo;
                }
                return null;
            }
        }

        [CanBeNull]
        public ex9E g0lH
        {
            get
            {
                return inputModeContext;
            }
        }

        public int RSkr()
        {
            return priority;
        }

        /// <summary>
        /// The controller is told through lVaL only when the value actually changes; without a
        /// controller the value is just stored.
        /// </summary>
        public void kgXf(int value)
        {
            if (priority != value)
            {
                priority = value;
                if (dgXo != null)
                {
                    dgXo.lVaL();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                //When the enabled state changes, forward it to the controller managed by this mode
                if(enabled != value)
                {
                    enabled = value;
                    if(controller != null)
                    {
                        controller.Enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// False whenever no controller is attached.
        /// </summary>
        public bool Active => dgXo != null && dgXo.Active;

        /// <summary>
        /// Runs when the controller reports it is no longer active: it clears the controller's JVaO
        /// and, if the controller is in its GVaK state, leaves it through YgXG.
        /// </summary>
        protected virtual void L07g()
        {
            dgXo.JVaO = null;
            if (dgXR())
            {
                YgXG();
            }
        }

        /// <summary>
        /// Hook for the controller becoming active; empty here.
        /// </summary>
        protected virtual void t07S()
        {
        }

        public bool mgXL()
        {
            return exclusive;
        }

        /// <summary>
        /// Pushes the new flag to an attached controller only on change; a controller attached
        /// later receives it in the dgXo setter.
        /// </summary>
        public void ygXy(bool value)
        {
            if (exclusive != value)
            {
                exclusive = value;
                if (dgXo != null)
                {
                    dgXo.pVa9(exclusive);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [CanBeNull]
        protected CVaG dgXo
        {
            get
            {
                return controller;
            }

            // Assigning the same controller does nothing. The old controller is disabled and
            // unsubscribed before the swap so it no longer calls back into this mode. The new one
            // is subscribed and given the current exclusive and enabled values.
            private set
            {
                if(controller != value)
                {
                    if(controller != null)
                    {
                        controller.Enabled = false;
                        controller.JVa2(OnControllerActiveChanged);                    
                    }
                    
                    controller = value;
                    if(controller != null)
                    {
                        controller.VVav(OnControllerActiveChanged);
                        controller.pVa9(mgXL());
                        controller.Enabled = Enabled;
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads the controller field rather than sender, so it reflects whichever controller is
        /// attached at that moment.
        /// </summary>
        private void OnControllerActiveChanged(object sender, EventArgs evt)
        {
            if (controller.Active)
            {
                t07S();
            }
            else
            {
                L07g();
            }
        }

        /// <param name="context">the context to install this mode in</param>
        /// <exception cref="InvalidOperationException">The input mode has already been installed in a context</exception>
        /// <exception cref="ArgumentNullException"><c>context</c> is <c>null</c></exception>
        public virtual void Install(ex9E context, CVaG controller)
        {
            if(context == null)
            {
                throw new ArgumentNullException("context");
            }
            if(inputModeContext != null)
            {
                throw new InvalidOperationException("Already installed!");
            }
        
            // The helper receives the context before initialization, so Initialize and the
            // initialization handlers run with it already set.
            xgXH.a(context);

            if (!initialized)
            {
                // Both events receive Y0Hf(context); because the context is unchanged, they get
                // the same cached args instance.
                h0ZB(Y0Hf(context));
                Initialize();
                initialized = true;
                w0ZM(Y0Hf(context));
            }
            // Set the input mode context.
            inputModeContext = context;
            // Assigned last, after inputModeContext, so the setter's subscription and settings
            // sync happen on a fully installed mode.
            dgXo = controller;
        }

        protected virtual void h0ZB([Fxfb] vx7n eventArgs)
        {
            if (initializingHandler != null)
            {
                initializingHandler(this, eventArgs);
            }
        }

        protected virtual void w0ZM([Fxfb] vx7n eventArgs)
        {
            if (initializedHandler != null)
            {
                // Invoke the listener
                initializedHandler(this, eventArgs);
            }
        }

        protected virtual void Initialize(){
        }

        /// <summary>
        /// Has an effect only while the controller is enabled: it turns the controller's Enabled
        /// off and back on, then raises canceled with args for a null context.
        /// </summary>
        public virtual void NS9s(){
            if (dgXo.Enabled)
            {
                dgXo.Enabled = false;
                dgXo.Enabled = true;
                OnCanceled(Y0Hf(null));
            }
        }

        /// <summary>
        /// Raises stopped first, then returns true unless a controller is still in its GVaK state.
        /// </summary>
        public virtual bool g0l2()
        {
            S0vV(Y0Hf(null));
            return !dgXR();
        }

        public virtual void Uninstall(ex9E context)
        {
            // Compared by reference, so calling Uninstall(null) on a mode that is not installed
            // passes the check.
            if(inputModeContext != context)
            {
                throw new ArgumentException("Mode not currently installed in the given context", "context");
            }
            // Clearing the controller first disables and unsubscribes it before the context is
            // dropped.
            dgXo = null;
            xgXH.a(null);
            inputModeContext = null;
        }

        protected virtual void O0T3()
        {
            xgXH.d();
        }

        protected virtual void F0TV()
        {
            xgXH.e();
        }

        [Fxfb]
        protected virtual ex9E E01X()
        {
            // The variable is declared before the lambda so the lambda captures it and can return
            // the created context itself when asked for ex9E; a request for qx6N yields this mode
            // and any other type yields null.
            ex9E childContext = null;
            childContext = SVoF.nVot(this, new a3rF((source, type) =>
            {
                if (type == typeof(qx6N))
                {
                    return this;
                }
                if (type == typeof(ex9E))
                {
                    return childContext;
                }
                return null;
            }));
            return childContext;
        }

        protected virtual void s0Tg()
        {
            xgXH.cVKZ();
        }

        protected virtual void I0TS()
        {
            xgXH.HVKl();
        }

        protected virtual void K0T0()
        {
            xgXH.iVKr();
        }

        protected virtual void H0Te()
        {
            xgXH.i();
        }

        /// <summary>
        /// Does nothing without a controller or when it is already in its GVaK state; otherwise it
        /// calls KVa8 and then the c0TM hook.
        /// </summary>
        protected void mgXb()
        {
            if(controller == null)
            {
                return;
            }
            if(controller.GVaK())
            {
                return;
            }
            controller.KVa8();
            c0TM();
        }

        protected bool dgXR()
        {
            return controller != null && controller.GVaK();
        }

        /// <summary>
        /// Hook run after mgXb has changed the controller's state; empty here.
        /// </summary>
        protected virtual void c0TM()
        {
        }

        /// <summary>
        /// Mirror of mgXb: acts only when a controller is in its GVaK state, calling iVaa and then
        /// the n0TB hook.
        /// </summary>
        protected void YgXG()
        {
            if(controller == null)
            {
                return;
            }
            if(!controller.GVaK())
            {
                return;
            }
            controller.iVaa();
            n0TB();
        }

        /// <summary>
        /// Hook run after YgXG has changed the controller's state; empty here.
        /// </summary>
        protected virtual void n0TB()
        {
        }

        /// <summary>
        /// Returns false when no controller is attached; otherwise it returns the controller's wVaj
        /// result.
        /// </summary>
        protected bool BgXK()
        {
            if (controller != null)
            {
                return controller.wVaj();
            }
            return false;
        }
    }
}
