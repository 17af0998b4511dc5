/*
 * Runs time-based animations off WPF's CompositionTarget.Rendering event. Animate wraps an
 * IAnimation in an ActiveAnimation and Enqueue hooks OnRendering. On each frame, StepAll advances
 * every queued animation, completes those that reached their end and redraws the target, and the
 * hook is dropped once the queue is empty. The animation list is also the lock shared by queueing,
 * stepping and cancelling, which can run on different threads. Over a CanvasControl, an animation
 * can switch the canvas's WaitInputMode into waiting for its lifetime and end that wait from its
 * cleanup. AnimateAndWait either runs an animation to its end on the dispatcher thread, or queues
 * it and blocks the calling thread until it completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Animation {
        public class AnimationController {
                /// <summary>
                /// Element redrawn after each step while AutoInvalidation is on; its Dispatcher
                /// becomes the thread that stepping and completion are tied to.
                /// </summary>
                [NotNull] private readonly UIElement target;
                /// <summary>
                /// Cleared by CancelAll, by the finalizer, and by OnRendering when the queue is
                /// empty; while false, StepAll does nothing and OnRendering unsubscribes itself.
                /// </summary>
                private bool running = false;
                /// <summary>
                /// Null when the UIElement constructor is used, which turns off the WaitInputMode
                /// handling in CreateCleanupHandler for this controller.
                /// </summary>
                private readonly CanvasControl canvasControl;
                /// <summary>
                /// Every read and write of this list happens inside lock on the list itself;
                /// StepAll and CompleteAll work on array copies so animation code runs outside the
                /// lock.
                /// </summary>
                private readonly List<ActiveAnimation> animations = new List<ActiveAnimation>();
                [NotNull] private readonly Dispatcher dispatcher;
                private bool useWaitInputMode = true;
                /// <summary>
                /// True while OnRendering is subscribed; Enqueue checks it so the handler is
                /// attached only once per run of the queue.
                /// </summary>
                private bool renderingHooked;
                /// <summary>
                /// Forces a step on the next frame; set by Enqueue for the first frame and by
                /// RequestStep after a lower-priority dispatcher item has run.
                /// </summary>
                private bool stepRequested;
                /// <summary>
                /// True while a RequestStep call sits in the dispatcher queue, so at most one is
                /// posted at a time.
                /// </summary>
                private bool stepScheduled = false;
                private bool autoInvalidation = true;
                private DispatcherPriority animationPriority = DispatcherPriority.Send;
                /// <summary>
                /// Throws ArgumentNullException for a null control; the dispatcher is captured here
                /// so later calls can test CheckAccess and marshal work to the control's thread.
                /// </summary>
                public AnimationController([NotNull] UIElement control) {
                        if (control == null) {
                                throw new ArgumentNullException("control");
                        }
                        AnimationPriority = DispatcherPriority.Send;
                        this.target = control;
                        this.dispatcher = control.Dispatcher;
                }
                /// <summary>
                /// Chains to the UIElement constructor and then keeps the canvas, so animations
                /// queued through this instance can engage the canvas's WaitInputMode.
                /// </summary>
                public AnimationController([NotNull] CanvasControl canvasControl)
                        : this((UIElement)canvasControl) {
                        this.canvasControl = canvasControl;
                }
                /// <summary>
                /// Read by CreateCleanupHandler at the moment an animation is queued, so changing
                /// it does not affect animations already running.
                /// </summary>
                public bool UseWaitInputMode {
                        get { return this.useWaitInputMode; }
                        set { this.useWaitInputMode = value; }
                }
                public void Animate(AnimationStepHandler handler, TimeSpan duration) {
                        Animate(new DelegateAnimation(handler, duration));
                }
                /// <summary>
                /// The callback runs from the animation's cleanup, after any waiting state it
                /// started has ended, and it also runs when the animation is cancelled or throws,
                /// not only on a normal finish.
                /// </summary>
                public void Animate(AnimationStepHandler handler, TimeSpan duration, EventHandler finishedCallback) {
                        Animate(new DelegateAnimation(handler, duration), finishedCallback);
                }
                public void AnimateAndWait(AnimationStepHandler handler, TimeSpan duration) {
                        AnimateAndWait(new DelegateAnimation(handler, duration));
                }
                public void Animate([NotNull] IAnimation animation) {
                        Animate(animation, null);
                }
                /// <summary>
                /// Throws ArgumentNullException for a null animation. The cleanup handler is built
                /// first, which may already start waiting, and constructing ActiveAnimation calls
                /// Initialize and starts its clock, so elapsed time counts from this call rather
                /// than from the first rendered frame.
                /// </summary>
                public void Animate([NotNull] IAnimation animation, EventHandler finishedCallback) {
                        if (animation == null) {
                                throw new ArgumentNullException("animation");
                        }
                        EventHandler cleanupHandler = CreateCleanupHandler(finishedCallback);
                        ActiveAnimation generator = new ActiveAnimation(animation, null, cleanupHandler);
                        Enqueue(generator);
                }
                /// <summary>
                /// running is set under the same lock in which OnRendering clears it, so a frame
                /// that just saw an empty queue cannot cancel this new entry. Removing the handler
                /// before adding it keeps OnRendering from being subscribed twice, and
                /// stepRequested makes the first frame step even at a non-Send priority.
                /// </summary>
                private void Enqueue(ActiveAnimation generator) {
                        lock (this.animations) {
                                this.running = true;
                                this.animations.Add(generator);
                                if (!this.renderingHooked) {
                                        this.renderingHooked = true;
                                        this.stepRequested = true;
                                        CompositionTarget.Rendering -= new EventHandler(this.OnRendering);
                                        CompositionTarget.Rendering += new EventHandler(this.OnRendering);
                                }
                                // Wakes one thread blocked in Monitor.Wait on the list, if there
                                // is one.
                                Monitor.Pulse(this.animations);
                        }
                }
                private void OnRendering(object sender, EventArgs e) {
                        lock (this.animations) {
                                // running survives only while the queue has entries; an empty
                                // queue ends the run and unhooks the handler below.
                                this.running &= this.animations.Count > 0;
                        }
                        if (!this.running) {
                                this.renderingHooked = false;
                                CompositionTarget.Rendering -= new EventHandler(this.OnRendering);
                                return;
                        }
                        DispatcherPriority priority = this.AnimationPriority;
                        // At Send, every frame steps. At any other priority, a frame steps only if
                        // Enqueue or a RequestStep run by the dispatcher set stepRequested, so
                        // steps fall behind frames while the dispatcher is busy. Example at
                        // Background: frame 1 steps and posts RequestStep; frame 2 steps only if
                        // that item has already run, and otherwise skips without posting again
                        // because stepScheduled is still true.
                        if (this.stepRequested || priority == DispatcherPriority.Send) {
                                this.stepRequested = false;
                                this.stepScheduled = false;
                                // StepAll returns true when the queue emptied or running is off.
                                // The list is checked again under the lock because Enqueue may
                                // have added an animation meanwhile, and in that case the hook
                                // stays.
                                if (this.StepAll() || !this.running) {
                                        lock (this.animations) {
                                                if (this.animations.Count == 0 || !this.running) {
                                                        this.renderingHooked = false;
                                                        CompositionTarget.Rendering -= new EventHandler(this.OnRendering);
                                                }
                                        }
                                }
                        }
                        // Posts at most one pending RequestStep; when the dispatcher reaches it at
                        // this priority, the next frame will step.
                        if (!this.stepScheduled && priority != DispatcherPriority.Send) {
                                this.stepScheduled = true;
                                this.dispatcher.BeginInvoke(new Action(this.RequestStep), priority);
                        }
                }

                private void RequestStep() {
                        this.stepRequested = true;
                }
                /// <summary>
                /// The finished callback is returned unchanged when there is no canvas,
                /// UseWaitInputMode is off, no WaitInputMode is found, or the mode is already
                /// waiting. That last case leaves the wait to whoever started it, so a nested
                /// animation does not end it early. Otherwise waiting is switched on now and a
                /// handler ending it is returned.
                /// </summary>
                private EventHandler CreateCleanupHandler(EventHandler finishedCallback) {
                        CallbackHolder holder = new CallbackHolder();
                        holder.callback = finishedCallback;
                        EventHandler result = holder.callback;
                        if (this.canvasControl != null && this.useWaitInputMode) {
                                WaitingHandler waitingHandler = new WaitingHandler();
                                waitingHandler.callbackHolder = holder;
                                waitingHandler.waitMode = this.canvasControl.Lookup(typeof(WaitInputMode)) as WaitInputMode;
                                if (waitingHandler.waitMode == null || waitingHandler.waitMode.Waiting) {
                                        return result;
                                }
                                // ActivateWaiting has to run on the dispatcher thread; from
                                // another thread, Invoke blocks until it has run.
                                if (this.dispatcher.CheckAccess()) {
                                        waitingHandler.ActivateWaiting(this, EventArgs.Empty);
                                } else {
                                        this.dispatcher.Invoke(DispatcherPriority.Normal, new EventHandler(waitingHandler.ActivateWaiting), this, EventArgs.Empty);
                                }
                                // The returned handler clears Waiting and then calls the original
                                // callback through the holder.
                                result = new EventHandler(waitingHandler.OnWaitingEnded);
                        }
                        return result;
                }
                /// <summary>
                /// On the dispatcher thread the animation bypasses the queue and rendering hook
                /// entirely. Elsewhere, it is queued like Animate and this thread blocks until it
                /// completes.
                /// </summary>
                public void AnimateAndWait([NotNull] IAnimation animation) {
                        if (this.dispatcher.CheckAccess()) {
                                EventHandler cleanupHook = this.CreateCleanupHandler(null);
                                try {
                                        ActiveAnimation generator = new ActiveAnimation(animation, null, null);
                                        // Steps back to back with no frame pacing until the
                                        // elapsed time reaches the duration, holding the
                                        // dispatcher thread the whole time; the final Step already
                                        // calls Update(1) and Finish.
                                        while (generator.Step()) {
                                                if (this.AutoInvalidation) {
                                                        this.InvalidateTarget(this.target);
                                                }
                                        }
                                        generator.Complete();
                                } finally {
                                        if (cleanupHook != null) {
                                                cleanupHook(this, EventArgs.Empty);
                                        }
                                }
                        } else {
                                // WaitOne returns once ActiveAnimation.Complete sets the event,
                                // which happens when StepAll removes the animation or when
                                // CancelAll or CompleteAll runs. ObjectDisposedException and
                                // AbandonedMutexException from the wait are swallowed and the
                                // method simply returns.
                                using (AutoResetEvent finishWatchEvent = new AutoResetEvent(false)) {
                                        this.EnqueueWithSignal(animation, finishWatchEvent);
                                        try {
                                                finishWatchEvent.WaitOne();
                                        } catch (ObjectDisposedException) {
                                        } catch (AbandonedMutexException) {
                                        }
                                }
                        }
                }
                private void EnqueueWithSignal(IAnimation animation, AutoResetEvent finishWatchEvent) {
                        EventHandler cleanupHandler = this.CreateCleanupHandler(null);
                        ActiveAnimation movementToFinish = new ActiveAnimation(animation, finishWatchEvent, cleanupHandler);
                        this.Enqueue(movementToFinish);
                }
                /// <summary>
                /// Stops stepping and completes every queued animation without Update(1) or Finish,
                /// so each stays at its last progress. Finished callbacks, waiting states and
                /// threads blocked in AnimateAndWait are still released.
                /// </summary>
                public virtual void CancelAll() {
                        this.running = false;
                        if (this.renderingHooked) {
                                CompositionTarget.Rendering -= new EventHandler(this.OnRendering);
                                this.renderingHooked = false;
                        }
                        this.CompleteAll(false);
                }
                /// <summary>
                /// The queue is emptied under the lock before any Complete runs. Each Complete is
                /// attempted even if an earlier one throws, and only the last exception is
                /// rethrown, and only when terminate is false. Off the dispatcher thread without
                /// terminate, each Complete is marshalled through a blocking Invoke.
                /// </summary>
                private void CompleteAll(bool terminate) {
                        ActiveAnimation[] pending;
                        lock (this.animations) {
                                pending = this.animations.ToArray();
                                this.animations.Clear();
                        }
                        Exception latestException = null;
                        foreach (ActiveAnimation generator in pending) {
                                try {
                                        if (this.dispatcher.CheckAccess() || terminate) {
                                                generator.Complete();
                                        } else {
                                                this.dispatcher.Invoke(DispatcherPriority.Normal, new Action(generator.Complete));
                                        }
                                } catch (Exception exception) {
                                        latestException = exception;
                                }
                        }
                        if (latestException != null && !terminate) {
                                throw latestException;
                        }
                }
                /// <summary>
                /// Completes leftover animations directly on the finalizer thread via terminate, so
                /// nothing is marshalled and no exception escapes.
                /// </summary>
                ~AnimationController() {
                        running = false;
                        try {
                                this.CompleteAll(true);
                        } catch (Exception) {
                        }
                }
                /// <summary>
                /// Returns true when nothing is left to step, which tells OnRendering to unhook; a
                /// stopped controller also returns true without stepping.
                /// </summary>
                private bool StepAll() {
                        if (!this.running) {
                                return true;
                        }
                        ActiveAnimation[] array;
                        lock (this.animations) {
                                array = this.animations.ToArray();
                        }
                        List<ActiveAnimation> animationsToRemove = new List<ActiveAnimation>();
                        // Animations are stepped outside the lock so Enqueue on another thread
                        // need not wait; one added during this pass is first stepped on the next
                        // pass.
                        for (int i = 0; i < array.Length; i++) {
                                ActiveAnimation a = array[i];
                                try {
                                        if (!a.Step()) {
                                                animationsToRemove.Add(a);
                                        }
                                } catch (Exception exception) {
                                        Console.WriteLine("An exception occured during IAnimation.Animate() - removing animation:");
                                        Console.WriteLine(a.animation);
                                        Console.WriteLine("Exception:");
                                        Console.WriteLine(exception);
                                        Console.WriteLine(exception.StackTrace);
                                        animationsToRemove.Add(a);
                                }
                        }
                        bool finished;
                        lock (this.animations) {
                                foreach (ActiveAnimation animation in animationsToRemove) {
                                        this.animations.Remove(animation);
                                }
                                finished = this.animations.Count == 0;
                        }
                        // Redraws once per pass, after every animation has updated and before any
                        // completion callbacks run.
                        if (this.AutoInvalidation) {
                                this.InvalidateTarget(this.target);
                        }
                        // Completion happens only after the animation has left the list; a
                        // throwing cleanup is logged and the remaining ones still run.
                        foreach (ActiveAnimation animation2 in animationsToRemove) {
                                try {
                                        animation2.Complete();
                                } catch (Exception exception) {
                                        Console.WriteLine("An exception occured during IAnimation.Cleanup() - continuing:");
                                        Console.WriteLine("Animation :" + animation2.animation);
                                        Console.WriteLine("Exception:");
                                        Console.WriteLine(exception);
                                        Console.WriteLine(exception.StackTrace);
                                }
                        }
                        return finished;
                }
                /// <summary>
                /// For a CanvasControl, a call off the dispatcher thread uses Invalidate and a call
                /// on it uses UpdateVisual. Any other element gets InvalidateVisual, and a null
                /// control is ignored.
                /// </summary>
                protected virtual void InvalidateTarget([NotNull] UIElement control) {
                        if (control != null) {
                                if (control is CanvasControl) {
                                        CanvasControl canvasControl = (CanvasControl)control;
                                        if (!this.dispatcher.CheckAccess()) {
                                                canvasControl.Invalidate();
                                        } else {
                                                canvasControl.UpdateVisual();
                                        }
                                } else {
                                        control.InvalidateVisual();
                                }
                        }
                }
                /// <summary>
                /// When false, nothing in this class redraws the target after a step.
                /// </summary>
                public bool AutoInvalidation {
                        get { return this.autoInvalidation; }
                        set { this.autoInvalidation = value; }
                }
                /// <summary>
                /// Send steps on every rendered frame, while any other value ties each step to a
                /// dispatcher item posted at that priority (see OnRendering). DefaultValue only
                /// informs designers and serializers; the actual default comes from the field and
                /// the constructor.
                /// </summary>
                [DefaultValue(DispatcherPriority.Send)]
                public DispatcherPriority AnimationPriority {
                        get { return this.animationPriority; }
                        set { this.animationPriority = value; }
                }
                /// <summary>
                /// Pairs an IAnimation with its start time, the event a blocked AnimateAndWait
                /// caller waits on, and the cleanup handler.
                /// </summary>
                private class ActiveAnimation {
                        internal readonly IAnimation animation;
                        private readonly DateTime startTime;
                        private EventHandler cleanupHandler;
                        private AutoResetEvent finishEvent;
                        public ActiveAnimation(IAnimation animation, AutoResetEvent finishEvent, EventHandler cleanupHandler) {
                                this.animation = animation;
                                this.cleanupHandler = cleanupHandler;
                                this.finishEvent = finishEvent;
                                this.startTime = DateTime.Now;
                                this.animation.Initialize();
                        }
                        /// <summary>
                        /// Progress is elapsed time divided by PreferredDuration. For a 500 ms
                        /// animation, 250 ms elapsed gives Update(0.5), and 600 ms gives Update(1),
                        /// then Finish, then false. A negative ratio is clamped to 0, and a zero
                        /// duration gives Infinity or NaN, neither of which is below 1, so the
                        /// animation finishes on its first step.
                        /// </summary>
                        public bool Step() {
                                TimeSpan actualDuration = DateTime.Now.Subtract(this.startTime);
                                double percent = actualDuration.TotalMilliseconds / this.animation.PreferredDuration.TotalMilliseconds;
                                if (percent < 1) {
                                        this.animation.Update(Math.Max(0, percent));
                                        return true;
                                }
                                this.animation.Update(1);
                                this.animation.Finish();
                                return false;
                        }
                        /// <summary>
                        /// Both the signal and the cleanup fire at most once because each field is
                        /// nulled after use; the cleanup receives the IAnimation as sender.
                        /// </summary>
                        public void Complete() {
                                if (this.finishEvent != null) {
                                        this.finishEvent.Set();
                                        this.finishEvent = null;
                                }
                                if (this.cleanupHandler != null) {
                                        this.cleanupHandler(this.animation, EventArgs.Empty);
                                        this.cleanupHandler = null;
                                }
                        }
                }
                /// <summary>
                /// Holds the finished callback for WaitingHandler, which reads it only when waiting
                /// ends.
                /// </summary>
                private sealed class CallbackHolder {
                        public EventHandler callback;
                }
                /// <summary>
                /// Links one animation to the WaitInputMode it switched into waiting.
                /// </summary>
                private sealed class WaitingHandler {
                        public CallbackHolder callbackHolder;
                        public WaitInputMode waitMode;
                        /// <summary>
                        /// Waiting is only turned on when the mode has a controller whose
                        /// CanAcquire returns true; otherwise the animation runs without the wait
                        /// state.
                        /// </summary>
                        public void ActivateWaiting(object sender, EventArgs e) {
                                if (waitMode.Controller != null && waitMode.Controller.CanAcquire()) {
                                        waitMode.Waiting = true;
                                }
                        }
                        /// <summary>
                        /// Clears Waiting whether or not ActivateWaiting set it, then forwards its
                        /// own sender and arguments to the stored callback.
                        /// </summary>
                        public void OnWaitingEnded(object sender, EventArgs e) {
                                waitMode.Waiting = false;
                                if (callbackHolder.callback != null) {
                                        callbackHolder.callback(sender, e);
                                }
                        }
                }
        }
}
