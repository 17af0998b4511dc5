/*
 * Runs animations frame by frame from the WPF CompositionTarget.Rendering event for one canvas.
 * OVRc registers an animation, optionally blocks input, and returns a task that completes when the
 * animation ends, is cancelled or fails. Each frame, OnRendering calls Step, which advances a
 * snapshot of the registered animations, removes and completes the finished ones, and redraws the
 * canvas. The Rendering handler is attached only while animations exist and the runner is not
 * paused. A priority other than Send makes steps wait for a dispatcher idle callback.
 */
namespace zxGs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Threading;
    using zaldaNia.Controls;
    using zaldaNia.Controls.Input;
    using zaldaNia.Graph.Animations;

    public class TVRP
    {
        [Fxfb]
        private readonly CanvasControl canvasControl;
        [Fxfb]
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// When false, Step skips redrawing the canvas.
        /// </summary>
        private bool updateVisualEnabled = true;
        private bool userInteractionAllowed;
        /// <summary>
        /// Cleared by OnRendering once the dictionary is empty and by KSvz, and set by
        /// AddAnimation.
        /// </summary>
        private bool running;
        private bool renderingHooked;
        /// <summary>
        /// Set by OnIdle and when the handler is hooked, so the next frame may step.
        /// </summary>
        private bool idleReached;
        /// <summary>
        /// Prevents queuing more than one OnIdle callback at a time.
        /// </summary>
        private bool idleCallbackPending;
        /// <summary>
        /// Keyed by the animation itself and guarded by locking this dictionary.
        /// </summary>
        private readonly Dictionary<jVVj, RunningAnimation> animations = new Dictionary<jVVj, RunningAnimation>();
        private bool paused;
        private DispatcherPriority idlePriority;

        /// <summary>
        /// Captures the canvas's dispatcher for later thread checks, and defaults stepping to every
        /// frame through Send priority.
        /// </summary>
        public TVRP([Fxfb] CanvasControl canvas)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException("canvas");
            }
            iVRd = DispatcherPriority.Send;
            canvasControl = canvas;
            dispatcher = canvas.Dispatcher;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool vVR0() => userInteractionAllowed;

        [System.Runtime.CompilerServices.SpecialName]
        public void mVRe(bool a) { userInteractionAllowed = a; }

        [Fxfb]
        public CanvasControl Control => canvasControl;

        /// <summary>
        /// Builds an animation from callback and duration a through iVRF.xVRt and runs it like
        /// OVRc.
        /// </summary>
        [Fxfb]
        public System.Threading.Tasks.Task IVRE([CanBeNull] CVg8 callback, TimeSpan a, System.Threading.CancellationToken d = default)
        => OVRc(iVRF.xVRt(callback, a), d);

        /// <summary>
        /// The returned task belongs to tcs. It ends through Complete, Cancel or Fail on the entry,
        /// and a token cancellation is noticed on the next frame.
        /// </summary>
        [Fxfb]
        public System.Threading.Tasks.Task OVRc([Fxfb] jVVj animation, System.Threading.CancellationToken a = default)
        {
            if (animation == null)
            {
                throw new ArgumentNullException("animation");
            }
            xgNv inputBlocker = null;
            TVyb<object> tcs = new TVyb<object>();
            // When input was blocked, the function passed to iVyj calls PgNp(false) on the blocker
            // and then returns the result unchanged.
            if ((inputBlocker = BlockInput()) != null)
            {
                TVyb<object>.iVyj<object, object>(tcs.c(), new Func<object, object>((result) => { inputBlocker.PgNp(false); return result; }));
            }
            // The entry starts paused if the runner is currently paused.
            RunningAnimation entry = new RunningAnimation(animation, a, tcs, BVRb());
            AddAnimation(entry);
            return tcs.c();
        }

        private void AddAnimation(RunningAnimation entry)
        {
            lock (animations)
            {
                running = true;
                // Dictionary.Add throws if the same animation instance is already registered.
                animations.Add(entry.Animation, entry);
                // While paused, nothing is hooked; jVRR hooks the handler on resume. Removing
                // before adding keeps the handler from being attached twice.
                if (!renderingHooked && !BVRb())
                {
                    renderingHooked = true;
                    idleReached = true;
                    CompositionTarget.Rendering -= OnRendering;
                    CompositionTarget.Rendering += OnRendering;
                }
                System.Threading.Monitor.Pulse(animations);
            }
        }

        /// <summary>
        /// Runs once per rendered frame on the UI thread. It unhooks itself when nothing is left to
        /// animate.
        /// </summary>
        private void OnRendering(object sender, EventArgs e)
        {
            Dictionary<jVVj, RunningAnimation> gate = animations;
            lock (gate)
            {
                running &= (animations.Count > 0);
            }
            if (!running)
            {
                renderingHooked = false;
                CompositionTarget.Rendering -= OnRendering;
                return;
            }
            DispatcherPriority priority = iVRd;
            // With Send priority every frame steps. Otherwise a frame steps only after OnIdle has
            // run at the chosen priority, which limits stepping to when the dispatcher reaches
            // that priority.
            if (idleReached || priority == DispatcherPriority.Send)
            {
                idleReached = false;
                idleCallbackPending = false;
                // Step returns true when no animations remain, which is checked again under the
                // lock before the handler is unhooked.
                if (Step() || !running)
                {
                    lock (gate)
                    {
                        if (animations.Count == 0 || !running)
                        {
                            renderingHooked = false;
                            CompositionTarget.Rendering -= OnRendering;
                        }
                    }
                }
            }
            // Queues the idle signal for the next step; the pending flag keeps this to one queued
            // callback.
            if (!idleCallbackPending && priority != DispatcherPriority.Send)
            {
                idleCallbackPending = true;
                dispatcher.BeginInvoke(new Action(OnIdle), priority);
            }
        }

        private void OnIdle() { idleReached = true; }

        /// <summary>
        /// Only acts when user interaction is not allowed and the canvas's lookup yields an xgNv
        /// for which pgNT() is false. PgNp(true) is called on the UI thread only if b0Ad() holds.
        /// The blocker is returned even when b0Ad() was false, so PgNp(false) is still attached
        /// later.
        /// </summary>
        private xgNv BlockInput()
        {
            if (canvasControl != null && !vVR0())
            {
                xgNv blocker = canvasControl.Lookup(typeof(xgNv)) as xgNv;
                if (blocker != null && !blocker.pgNT())
                {
                    if (dispatcher.CheckAccess())
                    {
                        if (blocker.b0Ad())
                        {
                            blocker.PgNp(true);
                        }
                    }
                    else
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            if (blocker.b0Ad())
                            {
                                blocker.PgNp(true);
                            }
                        }));
                    }
                    return blocker;
                }
            }
            return null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool BVRb() => paused;

        /// <summary>
        /// Pausing unhooks the frame handler and freezes each entry's clock. Resuming re-hooks it,
        /// marks idle so the next frame steps, and shifts each entry's start time.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void jVRR(bool a)
        {
            paused = a;
            if (a)
            {
                if (renderingHooked)
                {
                    renderingHooked = false;
                    CompositionTarget.Rendering -= OnRendering;
                }
            }
            else if (!renderingHooked)
            {
                renderingHooked = true;
                idleReached = true;
                CompositionTarget.Rendering += OnRendering;
            }
            foreach (RunningAnimation entry in animations.Values)
            {
                if (paused)
                {
                    entry.Pause();
                }
                else
                {
                    entry.Resume();
                }
            }
        }

        /// <summary>
        /// Stops stepping and completes every remaining task successfully, marshalling each
        /// completion to the UI thread when called from another thread.
        /// </summary>
        public virtual void KSvz()
        {
            running = false;
            if (renderingHooked)
            {
                CompositionTarget.Rendering -= OnRendering;
                renderingHooked = false;
            }
            CompleteAll(false);
        }

        /// <summary>
        /// Takes the entries out under the lock and completes them outside it. Every entry is
        /// attempted, and the last exception caught is rethrown afterwards unless finalizing.
        /// </summary>
        private void CompleteAll(bool finalizing)
        {
            Exception exception = null;
            RunningAnimation[] pending;
            Dictionary<jVVj, RunningAnimation> gate = animations;
            lock (gate)
            {
                pending = animations.Values.ToArray();
                animations.Clear();
            }
            foreach (RunningAnimation entry in pending)
            {
                try
                {
                    // During finalization the dispatcher is not used, and completion runs on the
                    // finalizer thread.
                    if (!finalizing && !dispatcher.CheckAccess())
                    {
                        dispatcher.Invoke(DispatcherPriority.Normal, new Action(entry.Complete));
                    }
                    else
                    {
                        entry.Complete();
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
            }
            if (exception != null && !finalizing)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Completes any tasks left over when the runner is collected, and ignores every exception.
        /// </summary>
        ~TVRP()
        {
            running = false;
            try
            {
                CompleteAll(true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Advances a snapshot of the entries outside the lock, so animation code never runs while
        /// the dictionary is locked. Finished entries are removed before the redraw, and their
        /// tasks are completed after it. An exception from Complete is stored in the entry's Error
        /// instead of propagating.
        /// </summary>
        private bool Step()
        {
            if (!running)
            {
                return true;
            }
            RunningAnimation[] array;
            Dictionary<jVVj, RunningAnimation> gate = animations;
            lock (gate)
            {
                array = animations.Values.ToArray();
            }
            List<RunningAnimation> finished = new List<RunningAnimation>();
            for (int i = 0; i < array.Length; i++)
            {
                RunningAnimation entry = array[i];
                if (!entry.Advance())
                {
                    finished.Add(entry);
                }
            }
            lock (gate)
            {
                foreach (RunningAnimation entry in finished)
                {
                    animations.Remove(entry.Animation);
                }
            }
            if (zVRK())
            {
                P06T(canvasControl);
            }
            foreach (RunningAnimation entry in finished)
            {
                try
                {
                    entry.Complete();
                }
                catch (Exception exception)
                {
                    if (entry.Error == null)
                    {
                        entry.Error = exception;
                    }
                }
            }
            bool empty;
            lock (gate)
            {
                empty = (animations.Count == 0);
            }
            // True when the dictionary is empty, which tells OnRendering to unhook.
            return empty;
        }

        /// <summary>
        /// Redraws with UpdateVisual on the dispatcher thread and otherwise calls rxNS.
        /// </summary>
        protected virtual void P06T([Fxfb] CanvasControl canvas)
        {
            if (dispatcher.CheckAccess())
            {
                canvas.UpdateVisual();
            }
            else
            {
                canvas.rxNS();
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool zVRK() => updateVisualEnabled;

        [System.Runtime.CompilerServices.SpecialName]
        public void FVRj(bool a) => updateVisualEnabled = a;

        [System.ComponentModel.DefaultValueAttribute(DispatcherPriority.Send)]
        public DispatcherPriority iVRd { get => idlePriority; set => idlePriority = value; }

        /// <summary>
        /// Tracks one animation's timing and its completion source; setting completion to null
        /// ensures the task is finished at most once.
        /// </summary>
        private class RunningAnimation
        {
            internal readonly jVVj Animation;
            private DateTime startTime;
            internal readonly System.Threading.CancellationToken Cancellation;
            private bool paused;
            private DateTime pauseTime;
            internal Exception Error;
            private TVyb<object> completion;

            public RunningAnimation(jVVj animation, System.Threading.CancellationToken cancellation, TVyb<object> completion, bool paused)
            {
                Animation = animation;
                Cancellation = cancellation;
                this.completion = completion;
                // Elapsed time is measured from this moment using JVBj.b().
                startTime = JVBj.b();
                Animation.Initialize();
                // Pause runs before the field is assigned, so it still sees false and records the
                // pause time.
                if (paused)
                {
                    Pause();
                }
                this.paused = paused;
            }

            /// <summary>
            /// Returns true while the animation should keep running. A false result means it was
            /// cancelled, reached progress 1 or threw, and CleanUp has already run in each case.
            /// </summary>
            public bool Advance()
            {
                if (Cancellation.IsCancellationRequested)
                {
                    Cancel();
                    return false;
                }
                // While paused, elapsed time is frozen at the moment of pausing.
                TimeSpan time = (paused ? pauseTime : JVBj.b()).Subtract(startTime);
                // Example: 250 ms elapsed of a 500 ms duration gives 0.5. A zero duration gives
                // infinity or NaN, and either one takes the final-frame branch on the first step.
                double advancement = time.TotalMilliseconds / Animation.PreferredDuration.TotalMilliseconds;
                try
                {
                    if (advancement < 1)
                    {
                        Animation.Animate(Math.Max(0, advancement));
                        return true;
                    }
                    else
                    {
                        Animation.Animate(1);
                    }
                }
                catch (Exception exception)
                {
                    // Faulting the task and clearing completion means the later Complete call from
                    // Step does nothing.
                    Fail(exception);
                }
                Animation.CleanUp();
                return false;
            }

            public void Fail(Exception exception)
            {
                completion.nVyd(exception);
                completion = null;
            }

            public void Pause()
            {
                if (!paused)
                {
                    paused = true;
                    pauseTime = JVBj.b();
                }
            }

            public void Resume()
            {
                if (paused)
                {
                    // Moves the start later by the length of the pause. Example: pausing at 300 ms
                    // elapsed for 200 ms resumes at 300 ms elapsed.
                    startTime += JVBj.b().Subtract(pauseTime);
                    paused = false;
                }
            }

            /// <summary>
            /// Cleans up the animation and cancels the task through oVyf, unless the task has
            /// already been finished.
            /// </summary>
            public void Cancel()
            {
                Animation.CleanUp();
                if (completion != null)
                {
                    completion.oVyf();
                    completion = null;
                }
            }

            /// <summary>
            /// Finishes the task successfully with a null result, unless it was already finished by
            /// Cancel or Fail.
            /// </summary>
            public void Complete()
            {
                if (completion != null)
                {
                    completion.pVya(null);
                    completion = null;
                }
            }
        }
    }
}
