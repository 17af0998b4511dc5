/*
 * Turns the WPF touch events of one oVMn device on a CanvasControl into T3y8 input events passed
 * to the canvas. A press (GVMZ) captures the device, sends Down and arms a one-shot long-press
 * timer. Moves (xVMl, HandleMove, e()) send Moved once the touch has left a small drag box or the
 * drag time has passed. A release (wVMo) sends Up and, if nothing moved and no long press fired, a
 * Click with a running tap count. pendingDownEvent links these paths: any move or a fired long
 * press clears it and so suppresses the Click.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class   bVMy
    {
        private CanvasControl canvas;
        private hVSN inputElement;
        private oVMn device;
        /// <summary>
        /// Last touch position in inputElement coordinates; events convert it to canvas locations
        /// via canvas.kxNa and then canvas.SxIe.
        /// </summary>
        private PointD viewPosition;
        private ModifierKeys lastModifiers;

        /// <summary>
        /// Timer whose first tick sends the stored LongPress event once and then stops; after
        /// Cancel, or with a null PendingEvent, a tick does nothing.
        /// </summary>
        private class   LongPressTimer : DispatcherTimer
        {
            public T3y8 PendingEvent;

            public bVMy Owner;

            public LongPressTimer(TimeSpan interval)
            {
                base.Interval = interval;
                base.Tick += new EventHandler(OnTick);
            }

            /// <summary>
            /// Stopping before starting makes the interval count from now rather than from the
            /// earlier start.
            /// </summary>
            public void Restart()
            {
                base.IsEnabled = false;
                Stop();
                base.IsEnabled = true;
                Start();
            }

            private void OnTick(object sender, EventArgs args)
            {
                FireLongPress(args);
            }

            private void FireLongPress(EventArgs args)
            {
                if (Owner != null && Owner.canvas != null && PendingEvent != null)
                {
                    IsEnabled = false;
                    Stop();
                    // Clearing the owner's pending Down event here is what stops the following
                    // release from also producing a Click.
                    Owner.pendingDownEvent = null;
                    Owner.canvas.B0lw(PendingEvent);
                    PendingEvent = null;
                }
            }

            public void Cancel()
            {
                Stop();
                IsEnabled = false;
                PendingEvent = null;
            }
        }

        private T3y8 pendingDownEvent;

        private PointD downLocation;

        /// <summary>
        /// These tick-zero values make the first tap fail the double-tap time check, so it counts
        /// as 1.
        /// </summary>
        private DateTime lastTapTime = new DateTime(0L);

        private DateTime downTime;

        private PointD lastTapLocation = new PointD(0.0, 0.0);

        private bool moved;

        private int tapCount;
        private readonly bVMy.LongPressTimer longPressTimer;

        private Point lastPosition;

        private PointD lastLocation;

        private readonly lVS9 gestureTracker;

        private bool touching;

        public bVMy(CanvasControl canvas, oVMn device)
        {
            this.canvas = canvas;
            this.device = device;
            inputElement = this.canvas.SxI3();
            longPressTimer = new LongPressTimer(this.canvas.LongPressTime);
            // Only the device whose id is 0 gets a gesture tracker, and only when the canvas
            // exposes an input element.
            if (device.hVBP() && inputElement != null)
            {
                gestureTracker = new lVS9(inputElement);
            }
        }

        public oVMn c()
        {
            return device;
        }

        public Point d()
        {
            return (Point)c().tVBc();
        }

        internal void GVMZ(TouchEventArgs args)
        {
            device.YVB0(true);
            touching = true;
            // Focus is requested only when the element lacks keyboard focus and both it and the
            // canvas are enabled. A SecurityException from Focus is ignored and the press is still
            // processed.
            if (!inputElement.IsKeyboardFocused)
            {
                if (canvas.IsEnabled)
                {
                    if (inputElement.IsEnabled)
                    {
                        try
                        {
                            inputElement.Focus();
                        }
                        catch (System.Security.SecurityException)
                        {
                        }
                    }
                }
            }
            lastPosition = args.GetTouchPoint(inputElement).Position;
            viewPosition = new PointD(lastPosition);
            PointD location = canvas.SxIe(canvas.kxNa(viewPosition));
            ModifierKeys modifiers = Keyboard.Modifiers;
            // XOR of the previous and current modifiers gives the keys that changed since the last
            // event was sent; each event then stores the current modifiers in lastModifiers.
            ModifierKeys modifierKeys = lastModifiers ^ modifiers;
            longPressTimer.Cancel();
            longPressTimer.Owner = this;
            // The LongPress and Down events carry the same modifiers and change mask, because
            // modifierKeys is computed once, before lastModifiers is updated.
            longPressTimer.PendingEvent = new T3y8(vVBK.LongPress, location, device, lastModifiers = modifiers, modifierKeys);
            longPressTimer.Restart();
            // Capture is taken before Down is dispatched, so later moves and the release are
            // routed to this element.
            device.bVMF(canvas);
            lastLocation = location;
            device.PVBw(viewPosition);
            device.GVBV(JVBj.b());
            pendingDownEvent = new T3y8(vVBK.Down, location, device, lastModifiers = modifiers, modifierKeys);
            downLocation = location;
            downTime = JVBj.b();
            moved = false;
            canvas.a0Zt(pendingDownEvent);
            args.Handled = true;
        }

        internal void xVMl(TouchDevice touchDevice)
        {
            Point position = touchDevice.GetTouchPoint(inputElement).Position;
            // Unchanged positions are ignored, so repeated reports do not produce duplicate Moved
            // events.
            if (lastPosition != position)
            {
                lastPosition = position;
                viewPosition = new PointD(position);
                HandleMove();
            }
        }

        private void HandleMove()
        {
            device.PVBw(viewPosition);
            device.GVBV(JVBj.b());
            PointD location = canvas.SxIe(canvas.kxNa(viewPosition));
            if (gestureTracker != null)
            {
                gestureTracker.dVSq(viewPosition);
            }
            ModifierKeys modifiers = Keyboard.Modifiers;
            ModifierKeys modifierKeys = lastModifiers ^ modifiers;
            // Within DragTime of the press, a move must first leave the drag box; moves inside the
            // box send nothing and leave lastModifiers unchanged.
            if (JVBj.b().Subtract(downTime) < canvas.DragTime)
            {
                PointD delta;
                // The offset from the press point is measured in view units, through ExNo when
                // OxIY() is true, or otherwise by scaling by Zoom.
                if (canvas.OxIY())
                {
                    delta = canvas.ExNo(location) - canvas.ExNo(downLocation);
                }
                else
                {
                    delta = (location - downLocation) * canvas.Zoom;
                }
                SizeD dragSizeTouch = canvas.DragSizeTouch;
                // The box is half of DragSizeTouch per axis. With a 10 by 10 size and zoom 2, a
                // canvas offset of 3 becomes 6 view units, which exceeds 5 and starts the drag.
                if (Math.Abs(delta.X) > dragSizeTouch.Width * 0.5 || Math.Abs(delta.Y) > dragSizeTouch.Height * 0.5)
                {
                    // Resetting downTime to tick zero makes later moves take the else branch, so
                    // once a drag starts every move is reported.
                    downTime = new DateTime(0L);
                    longPressTimer.Cancel();
                    moved = true;
                    pendingDownEvent = null;
                    lastLocation = location;
                    canvas.g0Zu(new T3y8(vVBK.Moved, location, device, lastModifiers = modifiers, modifierKeys));
                }
            }
            else
            {
                // Past DragTime even a tiny move sends Moved, cancels the long press and rules out
                // a Click.
                longPressTimer.Cancel();
                moved = true;
                pendingDownEvent = null;
                lastLocation = location;
                canvas.g0Zu(new T3y8(vVBK.Moved, location, device, lastModifiers = modifiers, modifierKeys));
            }
        }

        internal void wVMo(TouchEventArgs args)
        {
            Point position = args.GetTouchPoint(inputElement).Position;
            // If the release point differs from the last recorded one, it is run through the move
            // path first, so any Moved is sent before Up.
            if (device.tVBc() != (PointD)position)
            {
                lastLocation = (PointD)position;
                xVMl(args.TouchDevice);
            }
            device.YVB0(false);
            touching = false;
            FinishGesture();
            longPressTimer.Cancel();
            lastPosition = position;
            viewPosition = new PointD(position);
            device.PVBw(viewPosition);
            PointD location = canvas.SxIe(canvas.kxNa(viewPosition));
            ModifierKeys modifiers = Keyboard.Modifiers;
            ModifierKeys modifierKeys = lastModifiers ^ modifiers;
            canvas.X0Zz(new T3y8(vVBK.Up, location, device, lastModifiers = modifiers, modifierKeys));
            // A Click is sent only for a press that never moved and whose long press did not fire.
            if (!moved && pendingDownEvent != null)
            {
                DateTime dateTime = JVBj.b();
                double zoom = canvas.Zoom;
                // The double-tap box is half of DoubleTapSize in view units, converted to canvas
                // units: a width of 20 at zoom 2 allows 5 units each way.
                double maxDistanceX = canvas.DoubleTapSize.Width * 0.5 / zoom;
                double maxDistanceY = canvas.DoubleTapSize.Height * 0.5 / zoom;
                if (Math.Abs(lastTapLocation.X - location.X) < maxDistanceX
                    && Math.Abs(lastTapLocation.Y - location.Y) < maxDistanceY
                    && dateTime.Subtract(lastTapTime) < canvas.DoubleTapTime)
                {
                    // Taps that land close to the previous one and within DoubleTapTime of it
                    // raise the count (2 for a double tap); any other tap restarts the count at 1.
                    tapCount++;
                }
                else
                {
                    tapCount = 1;
                }
                lastTapLocation = location;
                lastTapTime = dateTime;
                pendingDownEvent = null;
                // The Click is placed at the press location, while the tap distance is measured
                // from the release location.
                canvas.y0lc(new T3y8(vVBK.Click, downLocation, device, lastModifiers = modifiers, modifierKeys, tapCount));
            }
            args.Handled = true;
        }

        /// <summary>
        /// Sends Entered at the last known view position rather than the position in args, and
        /// cancels any pending long press.
        /// </summary>
        public void yVM5(TouchEventArgs args)
        {
            longPressTimer.Cancel();
            PointD location = canvas.SxIe(canvas.kxNa(viewPosition));
            device.PVBw(viewPosition);
            device.GVBV(JVBj.b());
            ModifierKeys modifiers = Keyboard.Modifiers;
            ModifierKeys modifierKeys = lastModifiers ^ modifiers;
            canvas.t0lW(new T3y8(vVBK.Entered, location, device, lastModifiers = modifiers, modifierKeys));
            args.Handled = true;
        }

        /// <summary>
        /// Sends Exited, then releases the device's capture if the canvas input element still holds
        /// it.
        /// </summary>
        public void d(TouchEventArgs args)
        {
            longPressTimer.Cancel();
            PointD location = canvas.SxIe(canvas.kxNa(viewPosition));
            device.PVBw(viewPosition);
            device.GVBV(JVBj.b());
            ModifierKeys modifiers = Keyboard.Modifiers;
            ModifierKeys modifierKeys = lastModifiers ^ modifiers;
            canvas.M0lP(new T3y8(vVBK.Exited, location, device, lastModifiers = modifiers, modifierKeys));
            args.Handled = true;
            device.VVMh(canvas);
        }

        /// <summary>
        /// While touching, reruns move handling at the unchanged view position, so the location is
        /// recomputed through the canvas mappings and may send Moved.
        /// </summary>
        public void e()
        {
            if (touching)
            {
                device.PVBw(viewPosition);
                device.GVBV(JVBj.b());
                HandleMove();
            }
        }

        /// <summary>
        /// On lost capture, ends any gesture. LostCapture is sent only if the device was still
        /// pressed, which also clears the pressed flag, and no Up follows.
        /// </summary>
        public void e(TouchEventArgs args)
        {
            FinishGesture();
            if (device.wVBS())
            {
                PointD location = canvas.SxIe(canvas.kxNa(viewPosition));
                device.GVBV(JVBj.b());
                device.YVB0(false);
                ModifierKeys modifiers = Keyboard.Modifiers;
                ModifierKeys modifierKeys = lastModifiers ^ modifiers;
                canvas.a0lE(new T3y8(vVBK.LostCapture, location, device, lastModifiers = modifiers, modifierKeys));
            }
        }

        private void FinishGesture()
        {
            if (gestureTracker != null)
            {
                // The tracker's e() is called only when mVSQ() reports true.
                if (gestureTracker.mVSQ())
                {
                    gestureTracker.e();
                }
            }
        }
    }

}
