using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zaldaNia.Geometry;

namespace zaldaNia.Controls
{
    /// <summary>
    /// Represents a control featuring a single canvas.
    /// </summary>
    public partial class CanvasControl : Control, IPrintable
    {
        /// <summary>
        /// Only the ScrollCommands bit is mirrored into AnimateScrollCommands. The value is
        /// compared first so the property is set only when it actually changes.
        /// </summary>
        private static void AdapterForAnimatedViewportChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cc = (CanvasControl)d;
            var animateScrollCommands = ((AnimatedViewportChanges)e.NewValue & AnimatedViewportChanges.ScrollCommands) != 0;
            if (cc.AnimateScrollCommands != animateScrollCommands)
            {
                cc.AnimateScrollCommands = animateScrollCommands;
            }
        }

        /// <summary>
        /// Raises the <see cref="Mouse2DWheelTurned"/> event and then zooms or scrolls the view
        /// according to <see cref="MouseWheelBehavior"/>.
        /// </summary>
        /// <remarks>
        /// This method may be overridden in subclasses to provide optionally different behavior
        /// for the mouse wheel.
        /// </remarks>
        /// <param name="e"></param>
        protected internal virtual void OnMouse2DWheelTurned(Mouse2DEventArgs e)
        {
            // The last event is stored and the event is raised before any focus or behavior check.
            // Handlers therefore see every wheel turn, even ones that neither zoom nor scroll.
            LastMouseEvent = m_MouseEventArgs = e;
            bxiU?.Invoke(this, e);

            var host = GetScrollableCanvasPanel();
            DateTime now = DateTime.Now;
            // A wheel delta smaller than 1 in magnitude marks the wheel as precise. The flag is
            // OR-ed in, so one precise event within a burst keeps the whole burst precise.
            var isPrecise = Math.Abs(e.DeltaValue) < 1;
            hxi2 |= isPrecise;
            // A pause of more than half a second starts a new burst, and the flag is then reset to
            // the precision of this event alone. Example: deltas 0.3 and then 1.0 arriving 0.2 s
            // apart leave the flag true; the same 1.0 arriving 0.8 s later sets it to false.
            if ((now - DxiH).TotalSeconds > 0.5)
            {
                hxi2 = isPrecise;
            }
            DxiH = now;

            var zoom = (MouseWheelBehavior & MouseWheelBehaviors.Zoom) == MouseWheelBehaviors.Zoom;
            var scroll = (MouseWheelBehavior & MouseWheelBehaviors.Scroll) == MouseWheelBehaviors.Scroll;

            if (scroll || zoom)
            {
                // With OnlyWhenFocused, the wheel does nothing unless the canvas panel or
                // something inside it has keyboard focus. If there is no panel, the wheel also
                // does nothing.
                if ((MouseWheelBehavior & MouseWheelBehaviors.OnlyWhenFocused) == MouseWheelBehaviors.OnlyWhenFocused)
                {
                    if (host == null || (!host.IsKeyboardFocused && !host.IsKeyboardFocusWithin))
                    {
                        return;
                    }
                }

                if (zoom)
                {
                    // When only zoom is enabled, the wheel always zooms. When both zoom and scroll
                    // are enabled, the recognizer decides, and every event it rejects falls
                    // through to scrolling.
                    if (!scroll || MouseWheelZoomEventRecognizer.Invoke(this, e))
                    {
                        ProcessMouse2DWheelTurnedForZooming(e);
                        return;
                    }
                }
                ProcessMouse2DWheelTurnedForScrolling(e);
            }
        }

        /// <summary>
        /// Processes the mouse wheel event when <see cref="MouseWheelBehaviors.Zoom"/> is enabled.
        /// </summary>
        /// <remarks>
        /// The current zoom value is multiplied or divided by <see cref="MouseWheelZoomFactor"/>
        /// raised to the wheel delta. Unless <see cref="CenterZoomEventRecognizer"/> matches the event,
        /// the mouse location is used as the zoom center point.
        /// </remarks>
        /// <param name="e"></param>
        protected virtual void ProcessMouse2DWheelTurnedForZooming(Mouse2DEventArgs e)
        {
            // A zero delta changes nothing, so it is ignored.
            if (e.DeltaValue != 0)
            {
                var zoom = Zoom;
                // If the center recognizer matches, the zoom keeps the view center. Otherwise the
                // point under the mouse stays fixed.
                var needsDelayedAssignment = !CenterZoomEventRecognizer.Invoke(this, e);
                bool animate = (AnimatedViewportChanges & AnimatedViewportChanges.MouseWheelZoom) != 0;
                double factor;
                // The factor is raised to the absolute delta, so opposite turns cancel out.
                // Example: with factor 1.2, a delta of +2 multiplies the zoom by 1.44 and a delta
                // of -2 divides it by 1.44.
                if (e.DeltaValue > 0)
                {
                    factor = Math.Pow(MouseWheelZoomFactor, e.DeltaValue);
                    if (needsDelayedAssignment)
                    {
                        ZoomTo(e.Location, zoom * factor, AnimatedViewportChanges.MouseWheelZoom, animate);
                    }
                    else
                    {
                        ZoomTo(zoom * factor, AnimatedViewportChanges.MouseWheelZoom, animate);
                    }
                }
                else
                {
                    factor = Math.Pow(MouseWheelZoomFactor, -e.DeltaValue);
                    if (needsDelayedAssignment)
                    {
                        ZoomTo(e.Location, zoom / factor, AnimatedViewportChanges.MouseWheelZoom, animate);
                    }
                    else
                    {
                        ZoomTo(zoom / factor, AnimatedViewportChanges.MouseWheelZoom, animate);
                    }
                }
            }
        }

        /// <summary>
        /// Processes the mouse wheel event when <see cref="MouseWheelBehaviors.Scroll"/> is enabled.
        /// </summary>
        /// <remarks>
        /// The view scrolls horizontally while the shift key is pressed and vertically otherwise.
        /// Page-wise wheel events scroll by 90% of the viewport; other events scroll by the
        /// event's scroll amount, scaled by <see cref="MouseWheelScrollFactor"/>.
        /// </remarks>
        /// <param name="e"></param>
        protected internal virtual void ProcessMouse2DWheelTurnedForScrolling(Mouse2DEventArgs e)
        {
            if (e.DeltaValue != 0)
            {
                double unit;
                // Shift turns the wheel into horizontal scrolling. A positive delta moves toward
                // the left or the top because of the negation.
                if ((e.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    // A page-wise delta scrolls 90% of the viewport per unit, which keeps a small
                    // overlap with the previous view.
                    if (e.DeltaMode == MouseWheelDeltaMode.Page)
                    {
                        ScrollByCommand(-e.DeltaValue * 0.9, 0);

                        return;
                    }

                    // The unit is a fraction of the viewport width. ScrollByCommand multiplies it
                    // by the width again, so the net shift is delta × ScrollAmount ×
                    // MouseWheelScrollFactor. Example: delta 1, amount 3 and factor 1 shift the
                    // view by 3 to the left.
                    unit = e.ScrollAmount / ViewportWidth*MouseWheelScrollFactor;
                    ScrollByCommand(-e.DeltaValue*unit, 0);
                }
                else
                {
                    if (e.DeltaMode == MouseWheelDeltaMode.Page)
                    {
                        ScrollByCommand(0, -e.DeltaValue*0.9);
                        return;
                    }

                    // This works the same way as the horizontal case, relative to the viewport
                    // height.
                    unit = e.ScrollAmount/ViewportHeight*MouseWheelScrollFactor;
                    ScrollByCommand(0, -e.DeltaValue*unit);
                }
            }
        }

        /// <summary>
        /// x and y are fractions of the viewport size and are converted to absolute amounts before
        /// scrolling.
        /// </summary>
        void ScrollByCommand(double x, double y)
        {
            // In right-to-left layout the horizontal direction is mirrored, so the wheel moves the
            // content the way the user sees it.
            if (FlowDirection == FlowDirection.RightToLeft)
            {
                x = -x;
            }

            // A zero shift, for example from a zero scroll amount, is skipped so that no animation
            // starts.
            if (x!=0 || y!=0)
            {
                // Only the MouseWheelScroll flag controls animation here, even for page-wise
                // scrolling.
                bool animate = (AnimatedViewportChanges & AnimatedViewportChanges.MouseWheelScroll) != 0;
                JxiE.ScrollBy(x * ViewportWidth, y * ViewportHeight, animate, AnimatedViewportChanges.MouseWheelScroll);
            }
        }

        /// <summary>
        /// Gets or sets which viewport parameters can be changed with animation.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        [DefaultValue(AnimatedViewportChanges.All)]
        public AnimatedViewportChanges AnimatedViewportChanges
        {
            get { return (AnimatedViewportChanges)GetValue(AnimatedViewportChangesProperty); }
            set { SetValue(AnimatedViewportChangesProperty, value); }
        }

        /// <summary>
        /// Returns the <see cref="TimeSpan"/> to be used for animated viewport changes.
        /// </summary>
        /// <returns>The duration to be used for the animation.</returns>
        /// <param name="targetCenter">The target center.</param>
        /// <param name="targetZoom">The target zoom.</param>
        /// <param name="animation">The current viewport change mode.</param>
        /// <remarks>
        /// Mouse wheel changes coming from a precise wheel, as well as changes that barely move
        /// or zoom the view, are not animated. All other changes take 200 milliseconds.
        /// </remarks>
        protected internal virtual TimeSpan GetDuration(PointD targetCenter, double targetZoom, AnimatedViewportChanges animation)
        {
            // While the flag is set, wheel scrolls and wheel zooms jump at once. Animating every
            // small step of a precise wheel would stack many short animations.
            if (hxi2 && (animation == AnimatedViewportChanges.MouseWheelScroll || animation == AnimatedViewportChanges.MouseWheelZoom))
            {
                return TimeSpan.Zero;
            }

            // Taking the larger of the two ratios makes zooming in and zooming out count alike.
            // Example: zoom 2 to 1 and zoom 1 to 2 both give 2, so the deviation is 1.
            double gr = Math.Max((targetZoom/Zoom), (Zoom/targetZoom));
            double ld = Math.Abs(1 - gr);
            // The distance is measured in view units at the larger of the two zooms. The "barely
            // moves" test is therefore judged at the scale where the motion looks largest. With a
            // projection, both centers go through the world-to-view mapping instead of a plain
            // scale.
            double vl1 = (HasProjection()
                ? WorldToViewCoordinates(targetCenter, null, Math.Max(Zoom, targetZoom)) - WorldToViewCoordinates(Center, null, Math.Max(Zoom, targetZoom))
                : (targetCenter - Center)*Math.Max(Zoom, targetZoom)).VectorLength;
            // Only a change with both an almost unchanged zoom and a shift of under one view unit
            // is not animated. Any other change gets the fixed duration below.
            if (ld < 0.00001 && vl1 < 1)
            {
                return TimeSpan.Zero;
            }
            
            return new TimeSpan(0,0,0,0,200);
        }


        /// <exclude />
        protected internal virtual void OnMouse2DPressed(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            TxiC?.Invoke(this, e);
        }

        /// <exclude />
        protected internal virtual void OnMouse2DMoved(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            dxiQ?.Invoke(this, e);
        }

        /// <exclude />
        protected internal virtual void OnMouse2DEntered(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            Sxi9?.Invoke(this, e);
        }

        /// <exclude />
        protected internal virtual void OnMouse2DExited(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            Dxi4?.Invoke(this, e);
        }

        /// <exclude />
        protected internal virtual void OnMouse2DClicked(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            AxiN?.Invoke(this, e);
        }

        /// <exclude/>
        protected internal virtual void OnMouse2DDragged(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            dxiq?.Invoke(this, e);
        }

        /// <exclude />
        protected internal virtual void OnMouse2DReleased(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            AxiO?.Invoke(this, e);
        }

        /// <exclude/>
        protected internal virtual void OnMouse2DLostCapture(Mouse2DEventArgs e)
        {
            LastMouseEvent = m_MouseEventArgs = e;
            cxi7?.Invoke(this, e);
        }

        #region Event-raising methods and event declarations

        /// <summary>
        /// Invoked when the <see cref="CompoundKeyReleased"/> event occurs.
        /// </summary>
        /// <remarks>
        /// The event is not acted upon (i.e. the event is not marked as handled) by default.
        /// Clients may either override this method or add a callback to the corresponding event.
        /// </remarks>
        protected internal virtual void OnCompoundKeyReleased(KeyModEventArgs e)
        {
            // Handlers run in subscription order. Nothing is marked as handled here.
            hxi6?.Invoke(this, e);
        }

        /// <summary>
        /// Invoked when the <see cref="CompoundKeyTyped"/> event occurs.
        /// </summary>
        protected internal virtual void OnCompoundKeyTyped(KeyModEventArgs e)
        {
            Axii?.Invoke(this, e);
        }

        /// <summary>
        /// Invoked when the <see cref="CompoundKeyPressed"/> event occurs.
        /// </summary>
        protected internal virtual void OnCompoundKeyPressed(KeyModEventArgs e)
        {
            AxiI?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the viewport has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event PropertyChangedEventHandler ViewportChanged
        {
            // The viewport event is only stored here. It is raised elsewhere in the control.
            add { Yxiv += value; }
            remove { Yxiv -= value; }
        }

        /// <summary>
        /// Occurs when the mouse pointer lost the capture to the control.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DLostCapture
        {
            add { cxi7 += value; }
            remove { cxi7 -= value; }
        }

        /// <summary>
        /// Occurs when a mouse button is pressed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DPressed
        {
            add { TxiC += value; }
            remove { TxiC -= value; }
        }

        /// <summary>
        /// Occurs when the mouse is moved.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DMoved
        {
            add { dxiQ += value; }
            remove { dxiQ -= value; }
        }

        /// <summary>
        /// Occurs when the mouse enters the control's bounds.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DEntered
        {
            add { Sxi9 += value; }
            remove { Sxi9 -= value; }
        }

        /// <summary>
        /// Occurs when a mouse drag action is performed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DDragged
        {
            add { dxiq += value; }
            remove { dxiq -= value; }
        }

        /// <summary>
        /// Occurs when a mouse button is released.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DReleased
        {
            add { AxiO += value; }
            remove { AxiO -= value; }
        }

        /// <summary>
        /// Occurs when the mouse wheel is turned.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DWheelTurned
        {
            add { bxiU += value; }
            remove { bxiU -= value; }
        }

        /// <summary>
        /// Occurs when a mouse button has been pressed and released in the same location.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<Mouse2DEventArgs> Mouse2DClicked
        {
            add { AxiN += value; }
            remove { AxiN -= value; }
        }


        /// <summary>
        /// Occurs when a key is pressed, i.e.
        /// it differs slightly from the semantics of the
        /// <see href="http://msdn.microsoft.com/en-us/library/system.windows.uielement.keydown.aspx">KeyDown event in the base UIElement class</see>.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<KeyModEventArgs> CompoundKeyPressed
        {
            add { AxiI += value; }
            remove { AxiI -= value; }
        }

        /// <summary>
        /// Occurs when a key is pressed, and released again, i.e.
        /// it differs slightly from the semantics of the
        /// <see href="http://msdn.microsoft.com/en-us/library/system.windows.uielement.keyup.aspx">KeyUp event in the base UIElement class</see>.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<KeyModEventArgs> CompoundKeyTyped
        {
            add { Axii += value; }
            remove { Axii -= value; }
        }

        /// <summary>
        /// Occurs when a key is released, i.e.
        /// it differs slightly from the semantics of the
        /// <see href="http://msdn.microsoft.com/en-us/library/system.windows.uielement.keyup.aspx">KeyUp event in the base UIElement class</see>.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<KeyModEventArgs> CompoundKeyReleased
        {
            add { hxi6 += value; }
            remove { hxi6 -= value; }
        }

        /// <summary>
        /// Occurs when a touch down happens.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<TouchEventArgs> Touch2DDown
        {
            add { ixiJ += value; }
            remove { ixiJ -= value; }
        }

        /// <summary>
        /// Occurs when a touch up happens.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<TouchEventArgs> Touch2DUp
        {
            add { axi1 += value; }
            remove { axi1 -= value; }
        }

        /// <summary>
        /// Occurs when a touch point is moved.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<TouchEventArgs> Touch2DMoved
        {
            add { Hxik += value; }
            remove { Hxik -= value; }
        }

        /// <summary>
        /// Occurs when a touch point enters the control.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<TouchEventArgs> Touch2DEntered
        {
            add { hxiA += value; }
            remove { hxiA -= value; }
        }

        /// <summary>
        /// Occurs when a touch point exits the control.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false, Exclude=true)]
        public event EventHandler<TouchEventArgs> Touch2DExited
        {
            add { CxiT += value; }
            remove { CxiT -= value; }
        }

        #endregion
    }
}
