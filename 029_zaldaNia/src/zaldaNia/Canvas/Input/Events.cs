using System;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Contains predefined <see cref="IEventFilter"/>s.
    /// </summary>
    public static class MouseRecognizers
    {
        /// <summary>
        /// An event recognizer that recognizes the
        /// <see cref="System.Windows.Input.Mouse.MouseMoveEvent">preview/mouse move event</see>.
        /// <para>
        /// Unlike <see cref="MouseMovedOrDragged"/> this event recognizer triggers also for
        /// mouse moves without any mouse buttons pressed.
        /// </para>
        /// </summary>
        public static readonly IEventFilter MouseMoved = new MouseEventTypeRecognizer(MouseEventKind.Moved);

        /// <summary>
        /// An event recognizer that recognizes the
        /// <see cref="System.Windows.Input.Mouse.MouseMoveEvent">preview/mouse move event</see>,
        /// the mouse drag event and the mouse entered event.
        /// <para>
        /// This event recognizer triggers for mouse drags as well as for mouse moves without any mouse buttons
        /// pressed.
        /// </para>
        /// </summary>
        public static readonly IEventFilter MouseMovedOrDragged = new MovedOrDraggedRecognizer2();

        /// <summary>
        /// An event recognizer that recognizes the
        /// <see cref="System.Windows.Input.Mouse.PreviewMouseDownEvent">preview/mouse down event</see> and
        /// the <see cref="System.Windows.UIElement.MouseDownEvent">bubbling/mouse down event</see>.
        /// </summary>
        public static readonly IEventFilter MousePressed = new MouseEventTypeRecognizer(MouseEventKind.Pressed);

        /// <summary>
        /// An event recognizer that recognizes the
        /// <see cref="System.Windows.Input.Mouse.PreviewMouseUpEvent">preview/mouse up event</see> and
        /// the <see cref="System.Windows.UIElement.MouseUpEvent">bubbling/mouse up event</see>.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.PreviewMouseUpEvent"/>
        /// <seealso cref="System.Windows.UIElement.MouseUpEvent"/>
        public static readonly IEventFilter MouseReleased = new MouseEventTypeRecognizer(MouseEventKind.Released);

        /// <summary>
        /// An event recognizer that recognizes the mouse lost capture event.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.LostMouseCaptureEvent"/>
        public static readonly IEventFilter MouseLostCapture = new MouseEventTypeRecognizer(MouseEventKind.LostCapture);

        /// <summary>
        /// An event recognizer that recognizes the mouse lost capture event if it was a
        /// forced release during a drag.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.LostMouseCaptureEvent"/>
        public static readonly IEventFilter MouseLostCaptureDuringDrag = new LostCaptureDuringDragRecognizer();

        /// <summary>
        /// An event recognizer that recognizes mouse clicks with the left mouse button.
        /// </summary>
        public static readonly IEventFilter MouseLeftClicked = new ButtonEventRecognizer(MouseEventKind.Clicked, MouseButtonFlags.Left);

        /// <summary>
        /// An event recognizer that recognizes mouse clicks of arbitrary mouse buttons.
        /// </summary>
        public static readonly IEventFilter MouseClicked = new ClickCountRecognizer(1);

        /// <summary>
        /// An event recognizer that recognizes the second mouse click of running double/multi-click
        /// sequences.
        /// </summary>
        public static readonly IEventFilter MouseMultiClicked = new ClickCountRecognizer(2);

        /// <summary>
        /// An event recognizer that recognizes mouse clicks with the right mouse button.
        /// </summary>
        public static readonly IEventFilter MouseRightClicked = new ButtonEventRecognizer(MouseEventKind.Clicked, MouseButtonFlags.Right);

        /// <summary>
        /// An event recognizer that recognizes mouse clicks with the middle mouse button.
        /// </summary>
        public static readonly IEventFilter MouseMiddleClicked = new ButtonEventRecognizer(MouseEventKind.Clicked, MouseButtonFlags.Middle);

        /// <summary>
        /// An event recognizer that recognizes the second click of mouse left button double clicks.
        /// </summary>
        public static readonly IEventFilter MouseLeftDoubleClicked = new DoubleClickRecognizer(MouseButtonFlags.Left);

        /// <summary>
        /// An event recognizer that recognizes the second click of mouse right button double clicks.
        /// </summary>
        public static readonly IEventFilter MouseRightDoubleClicked = new DoubleClickRecognizer(MouseButtonFlags.Right);

        /// <summary>
        /// An event recognizer that recognizes the second click of mouse middle button double clicks.
        /// </summary>
        public static readonly IEventFilter MouseMiddleDoubleClicked = new DoubleClickRecognizer(MouseButtonFlags.Middle);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling mouse down events with the left
        /// mouse button.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.PreviewMouseDownEvent"/>
        /// <seealso cref="System.Windows.UIElement.MouseDownEvent"/>
        public static readonly IEventFilter MouseLeftPressed = new ButtonEventRecognizer(MouseEventKind.Pressed, MouseButtonFlags.Left);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling mouse up events with the left
        /// mouse button.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.PreviewMouseUpEvent"/>
        /// <seealso cref="System.Windows.UIElement.MouseUpEvent"/>
        public static readonly IEventFilter MouseLeftReleased = new ButtonEventRecognizer(MouseEventKind.Released, MouseButtonFlags.Left);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling mouse down events with the right
        /// mouse button.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.PreviewMouseDownEvent"/>
        /// <seealso cref="System.Windows.UIElement.MouseDownEvent"/>
        public static readonly IEventFilter MouseRightPressed = new ButtonEventRecognizer(MouseEventKind.Pressed, MouseButtonFlags.Right);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling mouse up events with the right
        /// mouse button.
        /// </summary>
        /// <seealso cref="System.Windows.Input.Mouse.PreviewMouseUpEvent"/>
        /// <seealso cref="System.Windows.UIElement.MouseUpEvent"/>
        public static readonly IEventFilter MouseRightReleased = new ButtonEventRecognizer(MouseEventKind.Released, MouseButtonFlags.Right);

        /// <summary>
        /// An event recognizer that recognizes the mouse drag event
        /// for any mouse button that is pressed.
        /// Note that this event recognizer does not filter out simultaneous button changes.
        /// </summary>
        public static readonly IEventFilter MouseDragged = new MouseEventTypeRecognizer(MouseEventKind.Dragged);

        /// <summary>
        /// An event recognizer that recognizes the mouse drag event while the left mouse
        /// button is pressed.
        /// </summary>
        public static readonly IEventFilter MouseLeftDragged = new ButtonDragRecognizer(MouseEventKind.Dragged, MouseButtonFlags.Left);

        /// <summary>
        /// An event recognizer that recognizes the mouse exited event.
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.MouseLeaveEvent"/>
        public static readonly IEventFilter MouseExited = new MouseEventTypeRecognizer(MouseEventKind.Exited);

        /// <summary>
        /// An event recognizer that recognizes the mouse entered event.
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.MouseEnterEvent"/>
        public static readonly IEventFilter MouseEntered = new MouseEventTypeRecognizer(MouseEventKind.Entered);

        /// <summary>
        /// An event recognizer that recognizes the mouse drag event while the right mouse
        /// button is pressed.
        /// </summary>
        public static readonly IEventFilter MouseRightDragged = new ButtonDragRecognizer(MouseEventKind.Dragged, MouseButtonFlags.Right);

        /// <summary>
        /// An event recognizer that recognizes the mouse drag event while the middle mouse
        /// button is pressed.
        /// </summary>
        public static readonly IEventFilter MouseMiddleDragged = new ButtonDragRecognizer(MouseEventKind.Dragged, MouseButtonFlags.Middle);

        /// <summary>
        /// Event recognizer for repeated mouse clicks (a click count greater than one) of exactly
        /// the given mouse button.
        /// </summary>
        internal class DoubleClickRecognizer : IEventFilter
        {
            private readonly MouseButtonFlags button;

            public DoubleClickRecognizer(MouseButtonFlags button)
            {
                this.button = button;
            }

            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // Arguments of any other type, including null, are rejected rather than throwing.
                if (eventArgs is MouseInputEventArgs)
                {
                    // A click count above one is required, so the first click of a sequence is
                    // never accepted. Counts of 3, 4 and so on are accepted, because only "greater
                    // than one" is tested.
                    if (((MouseInputEventArgs)eventArgs).EventType == MouseEventKind.Clicked
                        && ((MouseInputEventArgs)eventArgs).ClickCount > 1)
                    {
                        // Only an exact match of the changed buttons counts. A click whose changed
                        // buttons are Left plus Right does not match a Left-only recognizer.
                        return ((MouseInputEventArgs)eventArgs).ChangedButtons == button;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Accepts moves with or without pressed buttons, as well as entering. It keeps no state,
        /// so a single shared instance serves every caller.
        /// </summary>
        private class MovedOrDraggedRecognizer2 : IEventFilter
        {
            public bool Filter(object eventSource, EventArgs eventArg)
            {
                // Arguments of any other type, including null, are rejected rather than throwing.
                if (eventArg is MouseInputEventArgs)
                {
                    MouseInputEventArgs args = (MouseInputEventArgs)eventArg;
                    // Entered is accepted together with Moved and Dragged, so entering the element
                    // is treated like a movement.
                    return args.EventType == MouseEventKind.Dragged || args.EventType == MouseEventKind.Moved || args.EventType == MouseEventKind.Entered;
                }
                return false;
            }
        }

        internal class MouseEventTypeRecognizer : IEventFilter
        {
            private readonly MouseEventKind eventType;

            public MouseEventTypeRecognizer(MouseEventKind eventType)
            {
                this.eventType = eventType;
            }

            public bool MatchesEventType(MouseInputEventArgs args)
            {
                // None never matches, even if the event reports None. A recognizer built
                // with None therefore rejects every event.
                if (eventType != MouseEventKind.None)
                {
                    if (args.EventType == eventType)
                    {
                        return true;
                    }
                }
                return false;
            }

            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // The type test runs first, so the cast and the comparison only happen for mouse
                // arguments. Null or other arguments yield false.
                return eventArgs is MouseInputEventArgs && MatchesEventType((MouseInputEventArgs)eventArgs);
            }
        }

        internal sealed class LostCaptureDuringDragRecognizer : IEventFilter
        {
            public bool IsLostCaptureWithButtons(MouseInputEventArgs args)
            {
                // A lost capture only counts as "during a drag" when the event reports changed
                // buttons. A capture lost with no buttons involved is ignored.
                return args.EventType == MouseEventKind.LostCapture && args.ChangedButtons != MouseButtonFlags.None;
            }

            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // The type test runs first, so the cast only happens for mouse arguments. Null or
                // other arguments yield false.
                return eventArgs is MouseInputEventArgs && IsLostCaptureWithButtons((MouseInputEventArgs)eventArgs);
            }
        }

        /// <summary>
        /// Accepts clicks of any button once the running click count reaches the configured
        /// minimum.
        /// </summary>
        private class ClickCountRecognizer : IEventFilter
        {
            private readonly int clickCount;

            public ClickCountRecognizer(int clickCount)
            {
                this.clickCount = clickCount;
            }

            /// <seealso cref="zaldaNia.Canvas.Input.IEventFilter.Filter"/>
            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                if (eventArgs is MouseInputEventArgs)
                {
                    // The count is a lower bound, not an exact value. With clickCount 2, a triple
                    // click (ClickCount 3) is still accepted, so MouseMultiClicked fires on every
                    // click after the first in a running sequence.
                    return ((MouseInputEventArgs)eventArgs).EventType == MouseEventKind.Clicked && ((MouseInputEventArgs)eventArgs).ClickCount >= clickCount;
                }
                return false;
            }
        }

        /// <summary>
        /// Matches one event kind by the buttons whose state changed in that event, with optional
        /// required and excluded sets.
        /// </summary>
        private class ButtonEventRecognizer : IEventFilter
        {
            private readonly MouseButtonFlags requiredButtons;
            private readonly MouseButtonFlags excludedButtons;
            private readonly MouseEventKind eventType;


            public ButtonEventRecognizer(MouseEventKind eventType, MouseButtonFlags requiredButtons)
                : this(eventType, requiredButtons, MouseButtonFlags.None)
            {
            }

            public ButtonEventRecognizer(MouseEventKind eventType, MouseButtonFlags requiredButtons, MouseButtonFlags excludedButtons)
            {
                this.eventType = eventType;
                this.requiredButtons = requiredButtons;
                this.excludedButtons = excludedButtons;
            }

            public bool MatchesButtonEvent(MouseInputEventArgs args)
            {
                // Required buttons must all be among the changed buttons, but other buttons may
                // change as well. For example, required Left with changed Left|Right passes when
                // nothing is excluded, unlike the exact test in DoubleClickRecognizer.
                if (args.EventType == eventType && (args.ChangedButtons & requiredButtons) == requiredButtons)
                {
                    // Any excluded button appearing among the changed buttons rejects the event.
                    // With excludedButtons None this test always passes.
                    return (args.ChangedButtons & excludedButtons) == 0;
                }
                return false;
            }

            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // The type test runs first, so the cast only happens for mouse arguments. Null or
                // other arguments yield false.
                return eventArgs is MouseInputEventArgs && MatchesButtonEvent((MouseInputEventArgs)eventArgs);
            }
        }

        /// <summary>
        /// Matches one event kind by the buttons held down during the event, rather than those that
        /// changed.
        /// </summary>
        private class ButtonDragRecognizer : IEventFilter
        {
            private readonly MouseButtonFlags requiredButtons;
            private readonly MouseButtonFlags excludedButtons;
            private readonly MouseEventKind eventType;


            public ButtonDragRecognizer(MouseEventKind eventType, MouseButtonFlags requiredButtons)
                : this(eventType, requiredButtons, MouseButtonFlags.None)
            {
            }

            public ButtonDragRecognizer(MouseEventKind eventType, MouseButtonFlags requiredButtons, MouseButtonFlags excludedButtons)
            {
                this.eventType = eventType;
                this.requiredButtons = requiredButtons;
                this.excludedButtons = excludedButtons;
            }

            public bool MatchesButtonDrag(MouseInputEventArgs args)
            {
                // This tests the buttons held down during the event, not the ones that changed. A
                // drag is identified by what stays pressed, so a Left drag still matches while
                // Right is also held, unless Right is excluded.
                if (args.EventType == eventType && (args.ButtonPressedState & requiredButtons) == requiredButtons)
                {
                    // Any excluded button that is held down rejects the drag. With excludedButtons
                    // None this test always passes.
                    return (args.ButtonPressedState & excludedButtons) == 0;
                }
                return false;
            }

            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // The type test runs first, so the cast only happens for mouse arguments. Null or
                // other arguments yield false.
                return eventArgs is MouseInputEventArgs && MatchesButtonDrag((MouseInputEventArgs)eventArgs);
            }
        }
    }

        /// <summary>
    /// Contains predefined <see cref="IEventFilter"/>s.
    /// </summary>
    public static class TouchRecognizers
    {
        #region Recognizer for single touch

        /// <summary>
        /// An event recognizer that recognizes the
        /// <see cref="System.Windows.UIElement.TouchMoveEvent">preview/touch move event</see>
        /// on the primary touch device (index 0).
        /// </summary>
        public static readonly IEventFilter TouchMovedPrimary = new TouchEventTypeRecognizer(PointerEventKind.Moved, 0);

        /// <summary>
        /// An event recognizer that recognizes the touch lost capture event
        /// on any touch device.
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.LostTouchCaptureEvent"/>
        public static readonly IEventFilter LostCapture = new TouchEventTypeRecognizer(PointerEventKind.LostCapture, -1);

        /// <summary>
        /// An event recognizer that recognizes the touch lost capture event
        /// on the primary touch device (index 0).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.LostTouchCaptureEvent"/>
        public static readonly IEventFilter LostCapturePrimary = new TouchEventTypeRecognizer(PointerEventKind.LostCapture, 0);

        /// <summary>
        /// An event recognizer that recognizes the touch lost capture event
        /// on the secondary touch device (index 1).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.LostTouchCaptureEvent"/>
        public static readonly IEventFilter LostCaptureSecondary = new TouchEventTypeRecognizer(PointerEventKind.LostCapture, 1);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling touch down events
        /// on the primary touch device (index 0).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchDownEvent"/>
        public static readonly IEventFilter TouchDownPrimary = new TouchEventTypeRecognizer(PointerEventKind.Down, 0);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling touch up events on the
        /// primary touch device (index 0).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchUpEvent"/>
        public static readonly IEventFilter TouchUpPrimary = new TouchEventTypeRecognizer(PointerEventKind.Up, 0);

        /// <summary>
        /// An event recognizer that recognizes touch tapping (click) events on the
        /// primary touch device (index 0).
        /// </summary>
        public static readonly IEventFilter TouchTappedPrimary = new TouchTapRecognizer(1, 0);

        /// <summary>
        /// An event recognizer that recognizes the second touch tapping (click) of primary double
        /// (double-click) events.
        /// </summary>
        public static readonly IEventFilter TouchDoubleTappedPrimary = new TouchTapRecognizer(2, 0);

        /// <summary>
        /// An event recognizer that recognizes the second touch tapping(click) of running double/multi
        /// gestures on the primary touch device (index 0).
        /// </summary>
        public static readonly IEventFilter TouchMultiTappedPrimary = new TouchTapRecognizer(2, 0);

        /// <summary>
        /// An event recognizer that recognizes touch exit events on the
        /// primary touch device (index 0).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchLeaveEvent"/>
        public static readonly IEventFilter TouchExitedPrimary = new TouchEventTypeRecognizer(PointerEventKind.Exited, 0);

        /// <summary>
        /// An event recognizer that recognizes touch entered events on the
        /// primary touch device (index 0).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchEnterEvent"/>
        public static readonly IEventFilter TouchEnteredPrimary = new TouchEventTypeRecognizer(PointerEventKind.Entered, 0);

        /// <summary>
        /// An event recognizer that recognizes touch long press events on the
        /// primary touch device (index 0).
        /// </summary>
        public static readonly IEventFilter TouchLongPressedPrimary = new TouchEventTypeRecognizer(PointerEventKind.LongPress, 0);

        #endregion

        #region Recognizer for a second simultaneous touch

        /// <summary>
        /// An event recognizer that recognizes the
        /// <see cref="System.Windows.UIElement.TouchMoveEvent">preview/touch move event</see>
        /// on the secondary touch device (index 1).
        /// </summary>
        public static readonly IEventFilter TouchMovedSecondary = new TouchEventTypeRecognizer(PointerEventKind.Moved, 1);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling touch down events
        /// on the secondary touch device (index 1).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchDownEvent"/>
        public static readonly IEventFilter TouchDownSecondary = new TouchEventTypeRecognizer(PointerEventKind.Down, 1);

        /// <summary>
        /// An event recognizer that recognizes preview/bubbling touch up events on the
        /// secondary touch device (index 1).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchUpEvent"/>
        public static readonly IEventFilter TouchUpSecondary = new TouchEventTypeRecognizer(PointerEventKind.Up, 1);

        /// <summary>
        /// An event recognizer that recognizes secondary touch tapping (click) events
        /// on the secondary touch device (index 1).
        /// </summary>
        public static readonly IEventFilter TouchTappedSecondary = new TouchTapRecognizer(1, 1);

        /// <summary>
        /// An event recognizer that recognizes the second touch tapping (click) of secondary double
        /// (double-click) events.
        /// </summary>
        public static readonly IEventFilter TouchDoubleTappedSecondary = new TouchTapRecognizer(2, 1);

        /// <summary>
        /// An event recognizer that recognizes the second touch tapping (click) of running
        /// double/multi gestures on the
        /// secondary touch device (index 1).
        /// </summary>
        public static readonly IEventFilter TouchMultiTappedSecondary = new TouchTapRecognizer(2, 1);

        /// <summary>
        /// An event recognizer that recognizes touch exit events on the
        /// secondary touch device (index 1).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchLeaveEvent"/>
        public static readonly IEventFilter TouchExitedSecondary = new TouchEventTypeRecognizer(PointerEventKind.Exited, 1);

        /// <summary>
        /// An event recognizer that recognizes touch entered events on the
        /// secondary touch device (index 1).
        /// </summary>
        /// <seealso cref="System.Windows.UIElement.TouchEnterEvent"/>
        public static readonly IEventFilter TouchEnteredSecondary = new TouchEventTypeRecognizer(PointerEventKind.Entered, 1);

        /// <summary>
        /// An event recognizer that recognizes touch long press events on the
        /// secondary touch device (index 1).
        /// </summary>
        public static readonly IEventFilter TouchLongPressedSecondary = new TouchEventTypeRecognizer(PointerEventKind.LongPress, 1);

        #endregion

        /// <summary>
        /// An event recognizer that requires a single touch event, as well as a specific event type.
        /// </summary>
        internal class TouchEventTypeRecognizer : IEventFilter
        {
            private readonly PointerEventKind eventType;
            private readonly int deviceIndex;

            public TouchEventTypeRecognizer(PointerEventKind eventType, int deviceIndex)
            {
                this.eventType = eventType;
                this.deviceIndex = deviceIndex;
            }

            public bool MatchesTouch(Touch2DEventArgs args)
            {
                // None is treated as "match nothing", even when the event itself also reports
                // None.
                if (eventType == PointerEventKind.None)
                {
                    return false;
                }
                if (args.EventType != eventType)
                {
                    return false;
                }
                // A negative device index acts as a wildcard, so an event from any touch device
                // passes. LostCapture relies on this by passing -1.
                if (deviceIndex >= 0)
                {
                    // Device is dereferenced without a null check, so touch arguments reaching
                    // this point must carry a device.
                    return args.Device.DeviceIndex == deviceIndex;
                }
                return true;
            }

            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // The type test runs first, so the cast only happens for touch arguments. Null or
                // other arguments yield false.
                return eventArgs is Touch2DEventArgs && MatchesTouch((Touch2DEventArgs)eventArgs);
            }
        }

        /// <summary>
        /// Matches taps from exactly one device index once the running tap count reaches the
        /// configured minimum.
        /// </summary>
        private class TouchTapRecognizer : IEventFilter
        {
            private readonly int tapCount;
            private readonly int deviceIndex;

            public TouchTapRecognizer(int tapCount, int deviceIndex)
            {
                this.tapCount = tapCount;
                this.deviceIndex = deviceIndex;
            }

            /// <seealso cref="zaldaNia.Canvas.Input.IEventFilter.Filter"/>
            public bool Filter(object eventSource, EventArgs eventArgs)
            {
                // Arguments of any other type, including null, are rejected rather than throwing.
                if (eventArgs is Touch2DEventArgs)
                {
                    // The tap count is a lower bound, just like the mouse click count. The device
                    // index is compared exactly, and a negative index would never match here,
                    // unlike in TouchEventTypeRecognizer.
                    return ((Touch2DEventArgs)eventArgs).EventType == PointerEventKind.Tapped
                        && ((Touch2DEventArgs)eventArgs).TapCount >= tapCount
                        && ((Touch2DEventArgs)eventArgs).Device.DeviceIndex == deviceIndex;
                }
                return false;
            }
        }
    }

        /// <summary>
    /// Some utility methods to work with <see cref="IEventFilter"/> instances.
    /// </summary>
    public static class RecognizerFactory
    {
        /// <summary>
        /// Creates an event recognizer from a <see cref="EventFilterPredicate"/> delegate.
        /// </summary>
        public static IEventFilter Create(EventFilterPredicate callback)
        {
            // Each call creates a new wrapper, even for the same callback.
            return new DelegateRecognizer(callback);
        }

        #region Predefined predicates and combinations of recognizers

        /// <summary>
        /// A predicate which always returns true.
        /// </summary>
        public static readonly EventFilterPredicate Always = delegate { return true; };

        /// <summary>
        /// A predicate which always returns false.
        /// </summary>
        public static readonly EventFilterPredicate Never = delegate { return false; };

        /// <summary>
        /// Creates an event recognizer that recognizes events accepted by the given gesture.
        /// Events that are not input events are always accepted.
        /// </summary>
        public static IEventFilter Create(System.Windows.Input.InputGesture gesture)
        {
            // The gesture is stored as given. A null gesture only fails once a real input event is
            // filtered.
            return new GestureRecognizer(gesture);
        }

        /// <summary>
        /// Creates an <see cref="EventFilterPredicate"/> from the given
        /// <see cref="IEventFilter">event recognizer implementation</see>.
        /// </summary>
        public static EventFilterPredicate Create(IEventFilter instance)
        {
            // This returns a delegate bound to the given instance, so later calls go to that same
            // filter object. A null instance throws here instead of when the delegate is invoked.
            return instance.Filter;
        }

        /// <summary>
        /// Creates an event recognizer that returns true if any of the given recognizers accept the event.
        /// </summary>
        public static IEventFilter AnyOf(params IEventFilter[] recognizers)
        {
            // With no recognizers, the result is a filter built from Always, so every event is
            // accepted.
            if (recognizers.Length == 0)
            {
                return Create(Always);
            }
            return new AnyRecognizer(recognizers);
        }

        /// <summary>
        /// Creates an event recognizer that returns true if all of the given recognizers accept the event.
        /// </summary>
        public static IEventFilter AllOf(params IEventFilter[] recognizers)
        {
            // With no recognizers, the result is a filter built from Always, so every event is
            // accepted.
            if (recognizers.Length == 0)
            {
                return Create(Always);
            }
            return new AllRecognizer(recognizers);
        }

        #endregion

        /// <summary>
        /// Adapts a WPF InputGesture so that it can be used as an event filter.
        /// </summary>
        private class GestureRecognizer : IEventFilter
        {
            private readonly System.Windows.Input.InputGesture gesture;

            public GestureRecognizer(System.Windows.Input.InputGesture gesture)
            {
                this.gesture = gesture;
            }

            public bool Filter(object eventSource, EventArgs eventArg)
            {
                // Arguments that are not WPF input events pass without consulting the gesture.
                // Only real input events are checked against it, with the event source passed
                // through unchanged.
                return !(eventArg is System.Windows.Input.InputEventArgs) || gesture.Matches(eventSource, (System.Windows.Input.InputEventArgs)eventArg);
            }
        }

        private class AnyRecognizer : IEventFilter
        {
            private readonly IEventFilter[] recognizers;

            public AnyRecognizer(IEventFilter[] recognizers)
            {
                this.recognizers = recognizers;
            }

            public bool Filter(object eventSource, EventArgs eventArg)
            {
                // The array passed to the constructor is stored without copying, so later changes
                // to it by the caller affect this filter.
                IEventFilter[] filters = recognizers;

                for (int index = 0; index < filters.Length; index++)
                {
                    IEventFilter recognizer = filters[index];
                    if (recognizer.Filter(eventSource, eventArg))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private class AllRecognizer : IEventFilter
        {
            private readonly IEventFilter[] recognizers;

            public AllRecognizer(IEventFilter[] recognizers)
            {
                this.recognizers = recognizers;
            }

            public bool Filter(object eventSource, EventArgs eventArg)
            {
                // The array passed to the constructor is stored without copying, so later changes
                // to it by the caller affect this filter.
                IEventFilter[] filters = recognizers;
                for (int index = 0; index < filters.Length; index++)
                {
                    IEventFilter recognizer = filters[index];
                    if (!recognizer.Filter(eventSource, eventArg))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Wraps a predicate so that it can be used wherever an event filter is expected.
        /// </summary>
        private class DelegateRecognizer : IEventFilter
        {
            private readonly EventFilterPredicate predicate;

            public DelegateRecognizer(EventFilterPredicate predicate)
            {
                this.predicate = predicate;
            }

            public bool Filter(object eventSource, EventArgs eventArg)
            {
                // The predicate is called as-is. A null callback passed to Create is accepted and
                // only fails when Filter runs.
                return predicate(eventSource, eventArg);
            }
        }
    }
}
