/*
 * Shows hover tooltip content in a WPF popup and decides when to close it, keeping it open while
 * the cursor is over the popup or over an optional extended rectangle. OnShow opens the popup,
 * starts a hold stopwatch and a 100 ms DispatcherTimer, and routes every canvas mouse event into
 * MouseMoved so the last cursor position is known. TimerOnTick, PopupOnMouseLeave and OnHide all
 * compare that position with the popup and extended rectangles and call ForceClose, which
 * terminates the popup lifetime. Terminating that lifetime runs the cleanup registered by the
 * CurrentPopupDefinition setter, so the setter must be called before the popup closes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI;

namespace JetBrains.Diagramming.Wrapper
{
    public class CustomMouseHoverInputMode : MouseHoverInputMode
    {
        private readonly IUIApplication myUIApplication;
        private PointD myCurrentMousePointD;
        
        /// <summary>
        /// Lifetime of the popup currently shown; OnHide ignores requests once it is null or
        /// terminated, and ForceClose terminates it.
        /// </summary>
        private LifetimeDefinition myCurrentPopupDefinition;

        /// <summary>
        /// Grace period, checked against myInitialTimer, during which ticks and OnHide never close
        /// the popup; each lifetime cleanup drops it to 200, so only the first popup gets 500
        /// unless HoldOnStart is set.
        /// </summary>
        private int myHoldOnStart = 500; // milliseconds
        
        /// <summary>
        /// Area in canvas coordinates where the cursor may rest without closing the popup; null
        /// means only the popup rectangle counts, and lifetime cleanup clears it.
        /// </summary>
        [CanBeNull]
        private IRectangle myExtendedSize;
        private Stopwatch myInitialTimer;
        private Popup myPopup;
        private DispatcherTimer myTimer;
        private PointD myToolTipLocation;

        public LifetimeDefinition CurrentPopupDefinition
        {
            // Registers cleanup on the new lifetime that stops the timer, drops the stopwatch and
            // extended area and clears IsOurPopupShowing.
            set
            {
                myCurrentPopupDefinition = value;
                IsOurPopupShowing = true;
                myCurrentPopupDefinition.Lifetime.AddAction(() =>
                {
                    if (myTimer != null)
                    {
                        myTimer.IsEnabled = false;
                        myTimer.Tick -= TimerOnTick;
                    }
                    if (myInitialTimer != null)
                    {
                        myInitialTimer.Reset();
                    }
                    myInitialTimer = null;
                    myHoldOnStart = 200;
                    myExtendedSize = null;
                    IsOurPopupShowing = false;
                });
            }
        }

        public IRectangle CurrentNodeSizeD
        {
            set
            {
                myExtendedSize = value;
            }
        }

        public int HoldOnStart
        {
            set
            {
                myHoldOnStart = value;
            }
        }

        /// <summary>
        /// Created once on first access, so MyPopup keeps whatever lifetime definition is current
        /// at that moment; later assignments do not reach it.
        /// </summary>
        public Popup Popup
        {
            get
            {
                if (myPopup == null)
                {
                    myPopup = new MyPopup(myCurrentPopupDefinition);
                }
                return myPopup;
            }
        }

        public bool IsOurPopupShowing { get; private set; }

        private void MouseMoved(object sender, Mouse2DEventArgs mouse2DEventArgs)
        {
            myCurrentMousePointD = mouse2DEventArgs.Location;
        }

        public CustomMouseHoverInputMode([NotNull] IUIApplication uiApplication)
        {
            if (uiApplication == null) throw new ArgumentNullException("uiApplication");
            
            myUIApplication = uiApplication;
        }

        protected override void OnShow(PointD location)
        {
            // Nothing is shown while the application is inactive.
            if (!myUIApplication.IsApplicationActive.Value) return;

            var toolTipContent = GetToolTipContent(location);
            if (toolTipContent == null) return;
            
            myInitialTimer = new Stopwatch();
            myInitialTimer.Start();

            // SureNotInPopup uses this raw hover point, not the computed placement point, as the
            // popup's corner.
            myToolTipLocation = location;
            var toolTipLocation = GetToolTipLocation(location);
            
            // Set tooltip position
            Popup.PlacementTarget = Canvas;
            Popup.PlacementRectangle = new Rect(toolTipLocation.X, toolTipLocation.Y, 4, 4);
            Popup.StaysOpen = true;
            Popup.IsOpen = true;

            // A new DispatcherTimer starts stopped; Start below runs it either way.
            if (myTimer == null)
            {
                myTimer = new DispatcherTimer() {Interval = TimeSpan.FromMilliseconds(100)};
            }
            else
            {
                myTimer.IsEnabled = true;
            }
            
            // Removing before adding keeps one subscription per event however often OnShow runs;
            // every mouse event just records the cursor location.
            Canvas.Mouse2DMoved -= MouseMoved;
            Canvas.Mouse2DExited -= MouseMoved;
            Canvas.Mouse2DClicked -= MouseMoved;
            Canvas.Mouse2DDragged -= MouseMoved;
            Canvas.Mouse2DPressed -= MouseMoved;
            Canvas.Mouse2DReleased -= MouseMoved;
            Canvas.Mouse2DLostCapture -= MouseMoved;
            Canvas.LostMouseCapture -= Canvas_LostFocus;
            Canvas.Mouse2DMoved += MouseMoved;
            Canvas.Mouse2DExited += MouseMoved;
            Canvas.Mouse2DClicked += MouseMoved;
            Canvas.Mouse2DDragged += MouseMoved;
            Canvas.Mouse2DPressed += MouseMoved;
            Canvas.Mouse2DReleased += MouseMoved;
            Canvas.Mouse2DLostCapture += MouseMoved;
            Canvas.LostMouseCapture += Canvas_LostFocus;
            
            myTimer.Tick -= TimerOnTick;
            myTimer.Tick += TimerOnTick;
            myTimer.Start();
            Popup.MouseLeave -= PopupOnMouseLeave;
            Popup.MouseLeave += PopupOnMouseLeave;
        }

        private void Canvas_LostFocus(object sender, RoutedEventArgs e)
        {
            // Closing is deferred by 100 ms through the shell's queue rather than done inside the
            // capture-loss handler.
            myUIApplication.ShellLocks.QueueAt(EternalLifetime.Instance, "ForceClosePopup", TimeSpan.FromMilliseconds(100), ForceClose);
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            // Each tick reopens the popup if something else closed it while the timer runs.
            Popup.IsOpen = true;
            Popup.StaysOpen = true;

            // (0,0) is the default before any mouse event arrives, so no close decision is made
            // until one does.
            if (myCurrentMousePointD.X == 0 && myCurrentMousePointD.Y == 0) return;
            
            if (myInitialTimer != null && myInitialTimer.Elapsed <= TimeSpan.FromMilliseconds(myHoldOnStart)) return;

            // Closes only when outside both areas: with a popup at (100,50) sized 200×80 and no
            // extended area, a cursor at (310,60) after the hold period closes it.
            if (SureNotInPopup())
            {
                if (myExtendedSize == null || !myExtendedSize.Contains(myCurrentMousePointD))
                {
                    ForceClose();
                }
            }
        }

        private void PopupOnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            // Leaving the popup closes it unless the last known cursor point lies in the extended
            // area.
            if (myExtendedSize != null && myExtendedSize.Contains(myCurrentMousePointD))
                return;
            ForceClose();
        }

        protected override void OnHide()
        {
            // Hide requests are ignored with no live popup, during the hold period or inside the
            // extended area; otherwise the popup closes when the cursor is outside it or the timer
            // is not running.
            if (myCurrentPopupDefinition == null || myCurrentPopupDefinition.IsTerminated)
                return;
            if (myInitialTimer != null && myInitialTimer.Elapsed <= TimeSpan.FromMilliseconds(myHoldOnStart)) return;
            if (myExtendedSize != null && myExtendedSize.Contains(myCurrentMousePointD)) return;

            // MelbeTra disable once MergeConditionalExpression
            if (SureNotInPopup() || myTimer == null || myTimer.IsEnabled == false)
            {
                ForceClose();
            }
        }
        
        private void ForceClose()
        {
            // Tick is unsubscribed first so it cannot reopen the popup that is being closed.
            if (myTimer != null)
            {
                myTimer.Tick -= TimerOnTick;
                myTimer.Stop();
            }
            // Closing makes MyPopup terminate the definition it captured, and the terminate below
            // ends the current one, which runs the cleanup.
            Popup.IsOpen = false;
            
            if (myCurrentPopupDefinition != null)
            {
                myCurrentPopupDefinition.Terminate();
            }
        }

        /// <summary>
        /// Returns false, meaning the cursor may be inside, when the popup is closed or its child
        /// is not a FrameworkElement; otherwise tests the cursor against a rectangle from
        /// myToolTipLocation and the child's DesiredSize.
        /// </summary>
        private bool SureNotInPopup()
        {
            if (!Popup.IsOpen)
                return false;
            var frameworkElement = Popup.Child as FrameworkElement;
            
            if (frameworkElement == null)
                return false;
            IRectangle  myToolTipRectangleD = new Rectangle(myToolTipLocation,
                new SizeD(frameworkElement.DesiredSize.Width, frameworkElement.DesiredSize.Height));
            
            return !myToolTipRectangleD.Contains(myCurrentMousePointD);
        }
    }
}
