using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// An input mode which receives data dropped on the viewport area.
    /// </summary>
    public class DragDropBehavior : InputModeBase
    {
        #region event handling

        public event EventHandler<EventArgs> DragEntered;
        public event EventHandler<EventArgs> DragOver;
        public event EventHandler<EventArgs> DragLeft;
        public event EventHandler<EventArgs> DragDropped;

        protected virtual void RaiseDragEntered(DragEventArgs e)
        {
            var dragEnteredCallback = DragEntered;
            if (dragEnteredCallback != null) dragEnteredCallback(this, EventArgs.Empty);
        }

        protected virtual void RaiseDragOver(DragEventArgs e)
        {
            var dragEnteredCallback = DragOver;
            if (dragEnteredCallback != null) dragEnteredCallback(this, EventArgs.Empty);
        }

        protected virtual void RaiseDragDropped(DragEventArgs e)
        {
            // capturing is no longer necessary
            ReleaseMouseCapture();

            var dragEnteredCallback = DragDropped;
            if (dragEnteredCallback != null) dragEnteredCallback(this, EventArgs.Empty);
        }

        protected virtual void RaiseDragLeft(DragEventArgs e)
        {
            ReleaseMouseCapture();

            var dragEnteredCallback = DragLeft;
            if (dragEnteredCallback != null) dragEnteredCallback(this, EventArgs.Empty);

        }

        #endregion


        /// <summary>
        /// Exactly one of expectedDataFormat and expectedType is set, depending on the constructor
        /// used; the other stays null and selects the lookup path in DropData and CanAcceptDrop.
        /// </summary>
        private readonly string expectedDataFormat;
        private readonly Type expectedType;
        private DragDropEffects effect = DragDropEffects.Copy;
        /// <summary>
        /// Kept as one mutable instance so that MousePosition hands out a live view that follows
        /// the drag rather than a snapshot.
        /// </summary>
        readonly IMutablePoint mousePosition = new zaldaNia.Canvas.Geometry.Point(0, 0);
        private PointD dropLocation;
        private IDataObject dataObject;
        private IHitTestable hitTestable = HitTests.Always;
        /// <summary>
        /// True only while this mode itself switched Canvas.CaptureAllMouseInput on, so a release
        /// never clears a capture that someone else set.
        /// </summary>
        private bool capturedMouseInput;
        private bool captureMouseInputDuringDrag = true;
        /// <summary>
        /// The AllowDrop value found at install time, written back on uninstall.
        /// </summary>
        private bool canvasAllowDrop;
        private DragEventArgs lastDragEventArgs;

        /// <summary>
        /// Instantiates a new DragDropBehavior input mode that accepts data of the given format.
        /// </summary>
        /// <param name="expectedDataFormat">The data format of data objects that this input mode instance will accept in the DragDropped event.</param>
        public DragDropBehavior(string expectedDataFormat)
        {
            this.expectedDataFormat = expectedDataFormat;
        }

        /// <summary>
        /// Instantiates a new DragDropBehavior input mode that accepts data of the given type.
        /// </summary>
        /// <param name="expectedType">The type of data objects that this input mode instance will accept in the DragDropped event.</param>
        public DragDropBehavior(Type expectedType)
        {
            this.expectedType = expectedType;
        }

        /// <summary>
        /// The <see cref="DragDropEffects"/> to use for the drag operation.
        /// </summary>
        public DragDropEffects DragDropEffect
        {
            get { return effect; }
            set { effect = value; }
        }

        /// <summary>
        /// Determines if the currently dragged input element indicates that the data can be dropped at the current place.
        /// 
        /// By default, <see cref="HitTests.Always"/> is used, which indicates that data can be dropped anywhere on the viewport.
        /// Under circumstances, e.g. depending on the data, the place, the existing data, other states, this can be changed.
        /// </summary>
        public IHitTestable ValidDropHitTestable
        {
            get { return hitTestable; }
            set { hitTestable = value; }
        }

        /// <summary>
        /// Gets the current mouse position in world coordinates as drag occurs.
        /// 
        /// During Drag Over
        /// </summary>
        public zaldaNia.Canvas.Geometry.IPoint MousePosition
        {
            get
            {
                return mousePosition;
            }
        }

        /// <summary>
        /// Gets the drop location as <see cref="PointD"/> in world coordinates. This is only valid
        /// after the drag has finished, i.e. in the DragDropped event of this class.
        /// 
        /// In the DragOver, DragEntered,... Events or during the drag, this is not valid.
        /// </summary>
        public PointD DropLocation
        {
            get { return dropLocation; }
        }

        /// <summary>
        /// Gets the data object that was dropped on the Canvas as part of the DragDropped event. After the drop, this
        /// object will be cleaned up, so it must be stored in a place that comes after the handling of the dragging part.
        /// </summary>
        public object DropData
        {
            get
            {
                if (dataObject != null)
                {
                    // With no format given the type constructor was used, so the lookup goes by
                    // type; a format lookup also allows auto-converted data.
                    if (expectedDataFormat == null)
                    {
                        return dataObject.GetData(expectedType);
                    }
                    return dataObject.GetData(expectedDataFormat, true);
                }
                return null;
            }
        }

        [DefaultValue(true)]
        /// <summary>
        /// Returns or sets whether the mode shall capture all mouse input during the drag operation. It should be enabled 
        /// if a mechanism to cancel the drag with the escape key is desired.
        /// </summary>
        public bool CaptureMouseInputDuringDrag
        {
            get { return captureMouseInputDuringDrag; }
            set
            {
                if (captureMouseInputDuringDrag != value)
                {
                    captureMouseInputDuringDrag = value;
                    // turn off if is unnecessary
                    if (!captureMouseInputDuringDrag)
                    {
                        // Capture is only switched while a drag owns the input, so a toggle
                        // outside a drag does nothing until the next DragEnter.
                        if (IsOwnershipHeld())
                        {
                            ReleaseMouseCapture();
                        }
                    }
                    else if (IsOwnershipHeld())
                    {
                        CaptureMouseInput();
                    }
                }
            }
        }

        #region life cycle


        public override void Cancel()
        {
            // Unsubscribing before the base cancel stops late viewport changes from moving the
            // pointer position after the drag has ended.
            Canvas.ViewportChanged -= OnCanvasViewportChanged;
            ReleaseMouseCapture();
            // Dropping the reference makes DropData return null after a cancel.
            dataObject = null;

            base.Cancel();
        }

        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            CanvasContentHost canvasContentHost = GetCanvasContentHost(context);
            if (canvasContentHost != null)
            {
                canvasAllowDrop = canvasContentHost.AllowDrop;
                // if initial state is enabled, enable allow drop
                if (Enabled)
                {
                    canvasContentHost.AllowDrop = true;
                    // Registered with handledEventsToo so the preview enter is seen even when
                    // something earlier in the route marked it handled.
                    canvasContentHost.AddHandler(DragDrop.PreviewDragEnterEvent,
                                                 new DragEventHandler(OnPreviewDragEnterCanvasContentHost),
                                                 true);
                    canvasContentHost.DragEnter += OnDragEnter;
                    canvasContentHost.Drop += OnDrop;
                    canvasContentHost.DragLeave += OnDragLeave;
                    canvasContentHost.DragOver += OnDragOver;
                }
            }
        }

        private CanvasContentHost GetCanvasContentHost(IInputModeContext context)
        {
            CanvasControl canvasControl = context.CanvasControl;
            // is absolutely critical as Install occurs before the CanvasContentHost has been created during OnApplyTemplate.
            CanvasContentHost canvasContentHost = canvasControl.GetContentHost();
            if(canvasContentHost == null)
            {
                // Still null after this means the template holds no host, and the caller then
                // wires nothing.
                canvasControl.ApplyTemplate();
                canvasContentHost = canvasControl.GetContentHost();
            }
            return canvasContentHost;
        }

        private void OnCanvasViewportChanged(object sender, PropertyChangedEventArgs e)
        {
            // a viewport change can occur during a drag, if for example the mouse is moved outside the canvas and the canvas starts to scroll.
            // in this case, we need to recompute the mouse position, because it may have changed.
            if (lastDragEventArgs != null)
            {
                UpdateMousePosition(lastDragEventArgs);
                SetMousePosition(PointExtensions.ToPointD(MousePosition));
            }
        }

        public override void Uninstall(IInputModeContext context)
        {
            CanvasControl canvasControl = context.CanvasControl;
            ReleaseMouseCapture();
            if (canvasControl != null)
            {
                CanvasContentHost canvasContentHost = canvasControl.GetContentHost();
                if (canvasContentHost != null)
                {
                    // RemoveHandler matches on the method and target of the delegate, so a fresh
                    // delegate removes the one added earlier.
                    canvasContentHost.RemoveHandler(DragDrop.PreviewDragEnterEvent,
                                                    new DragEventHandler(OnPreviewDragEnterCanvasContentHost));
                    canvasContentHost.DragEnter -= OnDragEnter;
                    canvasContentHost.Drop -= OnDrop;
                    canvasContentHost.DragLeave -= OnDragLeave;
                    canvasContentHost.DragOver -= OnDragOver;
                    canvasContentHost.AllowDrop = canvasAllowDrop;
                }
            }
            base.Uninstall(context);
        }

        /// <summary>
        /// Releases the mouse capture and removes the drag and drop event handlers when the mode is disabled.
        /// </summary>
        protected override void OnDisabled()
        {
            ReleaseMouseCapture();

            base.OnDisabled();
            if (Canvas != null)
            {
                CanvasContentHost canvasContentHost = Canvas.GetContentHost();
                if (canvasContentHost != null)
                {
                    // drop events are routed to the CanvasContentHost instance, so we have to handle them at that place and not
                    // in the form of an override like OnMouseDown
                    canvasContentHost.RemoveHandler(DragDrop.PreviewDragEnterEvent,
                                                    new DragEventHandler(OnPreviewDragEnterCanvasContentHost));
                    canvasContentHost.DragEnter -= OnDragEnter;
                    canvasContentHost.Drop -= OnDrop;
                    canvasContentHost.DragLeave -= OnDragLeave;
                    canvasContentHost.DragOver -= OnDragOver;
                }
            }
        }

        /// <summary>
        /// Ensures that drop events are enabled.
        /// </summary>
        protected override void OnEnabled()
        {
            if (Canvas != null)
            {
                CanvasContentHost canvasContentHost = GetCanvasContentHost(InputModeContext);
                if (canvasContentHost != null)
                {
                    canvasContentHost.AllowDrop = true;
                    canvasContentHost.AddHandler(DragDrop.PreviewDragEnterEvent,
                                                 new DragEventHandler(OnPreviewDragEnterCanvasContentHost),
                                                 true);
                    canvasContentHost.DragEnter += OnDragEnter;
                    canvasContentHost.Drop += OnDrop;
                    canvasContentHost.DragLeave += OnDragLeave;
                    canvasContentHost.DragOver += OnDragOver;
                }
            }
            base.OnEnabled();
        }

        #endregion

        private void OnPreviewDragEnterCanvasContentHost(object sender, DragEventArgs e)
        {
            // The preview path only runs when capture is wanted, so capture starts on the
            // tunnelling event before any child can handle the bubbling DragEnter.
            if (CaptureMouseInputDuringDrag && Canvas != null)
            {
                OnDragEnter(sender, e);
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // The position has to be current before CanAcceptDrop, because the valid-place hit
            // test reads it.
            UpdateMousePosition(e);

            if (CanAcceptDrop(e))
            {
                RequestOwnership();
                lastDragEventArgs = e;
                // Reset before capturing so a stale flag from an earlier drag cannot make a later
                // release clear a capture this mode did not take.
                capturedMouseInput = false;
                if (CaptureMouseInputDuringDrag)
                {
                    CaptureMouseInput();
                }
                dataObject = e.Data;
                // Removing first keeps one subscription even when both the preview and the
                // bubbling enter reach this method.
                Canvas.ViewportChanged -= OnCanvasViewportChanged;
                Canvas.ViewportChanged += OnCanvasViewportChanged;

                RaiseDragEntered(e);
                // has been handled, so that may not listened for in the canvascontenthost 
                e.Handled = true;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (Enabled && IsOwnershipHeld())
            {
                lastDragEventArgs = e;
                UpdateMousePosition(e);
                // The result is ignored here; the call is made for the Effects it sets, which give
                // the cursor feedback while dragging.
                CanAcceptDrop(e);
                RaiseDragOver(e);
                e.Handled = true;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {

            Canvas.ViewportChanged -= OnCanvasViewportChanged;
            lastDragEventArgs = null;

            // Without ownership no drag is reported, but ReleaseOwnership is still called.
            if (!IsOwnershipHeld())
            {
                ReleaseOwnership();
            }
            else
            {
                UpdateMousePosition(e);
                CanAcceptDrop(e);
                ReleaseOwnership();
                ReleaseMouseCapture();
                // Effects is None when the data no longer matches, or when the hit test says the
                // place is not valid; that case ends as a cancel and no DragDropped is raised.
                if (e.Effects == DragDropEffects.None)
                {
                    Cancel();
                    return;
                }
                // Copied to a value so the drop location stays fixed while later drags keep
                // changing mousePosition.
                dropLocation = PointExtensions.ToPointD(mousePosition);
                dataObject = e.Data;

                RaiseDragDropped(e);
                e.Handled = true;
            }
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            Canvas.ViewportChanged -= OnCanvasViewportChanged;
            lastDragEventArgs = null;
            
            if (IsOwnershipHeld())
            {
                ReleaseOwnership();

                ReleaseMouseCapture();
                RaiseDragLeft(e);
                e.Handled = true;
            }
        }
    

        private void CaptureMouseInput()
        {
            // If the canvas is already capturing, the flag stays false and the release leaves that
            // capture alone.
            if (Canvas != null && !Canvas.CaptureAllMouseInput)
            {
                Canvas.CaptureAllMouseInput = true;
                capturedMouseInput = true;
            }
        }

        private void ReleaseMouseCapture()
        {
            if (Canvas != null && capturedMouseInput)
            {
                Canvas.CaptureAllMouseInput = false;
            }
            capturedMouseInput = false;
        }

        protected virtual bool CanAcceptDrop(DragEventArgs e)
        {
            if (!Enabled || !Canvas.Editable) return false;

            // A hit on ValidDropHitTestable gives effect None. With the default HitTests.Always
            // every point gives None, so a drop only goes through after the property is replaced.
            bool isValidCoordinates = !hitTestable.IsHit(PointExtensions.ToPointD(mousePosition), GetCanvasContext());
            if (expectedDataFormat != null)
            {
                if (e.Data.GetDataPresent(expectedDataFormat))
                {
                    // The effect is masked by what the source allows, e.g. Copy with allowed
                    // Copy|Move gives Copy, and Copy with allowed Move gives None.
                    e.Effects = isValidCoordinates ? DragDropEffects.None : (effect & e.AllowedEffects);
                    // True means the data format matches, whatever the place; whether the place is
                    // accepted shows only in e.Effects.
                    return true;
                }
                return false;
            } 
            if (e.Data.GetDataPresent(expectedType))
            {
                e.Effects = isValidCoordinates ? DragDropEffects.None : (effect & e.AllowedEffects);
                return true;
            }
            return false;
        }

        private void UpdateMousePosition(DragEventArgs drag)
        {
            lastDragEventArgs = drag;

            // Positions are taken relative to the content host, the element the drag events are
            // routed to, and then mapped from view to world.
            System.Windows.Point dragMousePosition = drag.GetPosition(Canvas.GetContentHost());

            PointD worldCoordinates = Canvas.ViewToWorld(PointD.From(dragMousePosition));

            SetMousePosition(worldCoordinates);
        }

        /// <summary>
        /// Template method that is called to update the mouse position during a drag operation.
        /// </summary>
        /// <param name="coordinates"></param>
        protected virtual void SetMousePosition(PointD coordinates)
        {
            mousePosition.X = coordinates.X;
            mousePosition.Y = coordinates.Y;
        }
    }
}
