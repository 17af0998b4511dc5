using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// InputMode for the a drag and drop input gesture.
    /// All controls with AllowDrop=true can take part in a drag and drop operation
    /// If you need access to drop data within an drop event, you can use the property <see cref="DropLocation"/> or <see cref="DropData"/>
    /// </summary>
    public class DropInputMode : InputMode
    {
        /// <summary>
        /// Constructs a new instance that handles data of the given format.
        /// </summary>
        public DropInputMode(string expectedDataFormat)
        {
            this.expectedDataFormat = expectedDataFormat;
        }

        /// <summary>
        /// Constructs a new instance that handles data of the given type.
        /// </summary>
        public DropInputMode(Type expectedType)
        {
            this.expectedType = expectedType;
        }

        private bool originalAllowDrop;
        private readonly string expectedDataFormat;
        private readonly Type expectedType;

        private DragEventArgs lastDragEventArgs;
        private PointD dropLocation;
        /// <summary>
        /// A single mutable instance is exposed by MousePosition, so readers see updates in place.
        /// </summary>
        private readonly MutablePoint mousePosition = new zaldaNia.Canvas.Geometry.Point(0, 0);
        private IDataObject dropData;
        private bool mouseInputCaptured;
        private bool captureMouseInputDuringDrag = true;
        /// <summary>
        /// This value is combined with the source's AllowedEffects by bitwise AND. For example,
        /// Copy &amp; (Copy|Move) gives Copy, and Copy &amp; Move gives None.
        /// </summary>
        private DragDropEffects dragDropEffect = DragDropEffects.Copy;
        private IHitTestable validDropHitTestable = HitTestability.Always;

        /// <summary>
        /// Raised when the drag enters the canvas.
        /// </summary>
        public event EventHandler<EventArgs> DragEntered;

        /// <summary>
        /// Raised when the drag moves over the canvas.
        /// </summary>
        public event EventHandler<EventArgs> DragOver;

        /// <summary>
        /// Raised when the drag leaves the canvas.
        /// </summary>
        public event EventHandler<EventArgs> DragLeft;

        /// <summary>
        /// Raised when the data has been dropped onto the canvas.
        /// </summary>
        public event EventHandler<EventArgs> DragDropped;

        /// <summary>
        /// Gets/Sets the allowed drag&amp;drop effect(s). <c>DragDropEffects.Copy</c> is the initial states.
        /// </summary>
        public DragDropEffects DragDropEffect
        {
            set
            {
                this.dragDropEffect = value;
            }
            get { return dragDropEffect; }
        }

        /// <summary>
        /// Gets or sets the hit testable used to determine valid drop locations for this operation.
        /// </summary>
        public IHitTestable ValidDropHitTestable
        {
            get { return validDropHitTestable; }
            set { validDropHitTestable = value; }
        }

        /// <summary>
        /// Returns the current location in the diagram of the mouse during the drag.
        /// </summary>
        public dsttre MousePosition
        {
            get { return mousePosition; }
        }

        /// <summary>
        /// Returns the current location in the diagram of the drop operation.
        /// </summary>
        public PointD DropLocation
        {
            get { return dropLocation; }
        }

        /// <summary>
        /// Returns the current drop data during the drop operation.
        /// </summary>
        public Object DropData
        {
            get
            {
                if (dropData != null)
                {
                    // The type-based constructor leaves the format null, so a null format means
                    // lookup by type.
                    if (expectedDataFormat == null)
                    {
                        return dropData.GetData(expectedType);
                    }
                    else
                    {
                        // Passing true allows the data to be converted to the requested format.
                        return dropData.GetData(expectedDataFormat, true);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets whether to temporarily capture mouse input events during drag and drop operations.
        /// The default is <code>true</code>.
        /// <para>
        /// Enable this feature e.g. if drag and drop is initiated from outside of your application and the window
        /// cannot be activated on entering the canvas boundaries.
        /// </para>
        /// <para>
        /// Note: If this is set to <code>false</code>, the drag and drop operation might not be aborted
        /// on pressing the ESC key.
        /// </para>
        /// </summary>
        [DefaultValue(true)]
        public bool CaptureMouseInputDuringDrag
        {
            get
            {
                return captureMouseInputDuringDrag;
            }
            set
            {
                if (value != captureMouseInputDuringDrag)
                {
                    captureMouseInputDuringDrag = value;
                    if (captureMouseInputDuringDrag)
                    {
                        // Capture is applied immediately only when the setting changes during a
                        // drag. mouseInputCaptured records that this mode, and not something else,
                        // turned capture on.
                        if (omargnpl() && Canvas != null && !Canvas.CaptureAllMouseInput)
                        {
                            Canvas.CaptureAllMouseInput = true;
                            mouseInputCaptured = true;
                        }
                    }
                    else if (omargnpl())
                    {
                        ReleaseMouseInput();
                    }
                }
            }
        }

        public override void Cancel()
        {
            // Without this, viewport changes after a cancel would keep updating the position.
            Canvas.ViewportChanged -= OnViewportChanged;
            ReleaseMouseInput();
            dropData = null;
            base.Cancel();
        }

        public override void Install(InputModeContext2 context)
        {
            base.Install(context);

            CanvasContentHost contentHost = GetContentHost(context);
            if (contentHost != null)
            {
                // Saved so Uninstall can restore the previous value.
                originalAllowDrop = contentHost.AllowDrop;
                if (Enabled)
                {
                    contentHost.AllowDrop = true;

                    // Registered with handledEventsToo set to true, so the enter is seen even when
                    // a child has already handled it. This lets capture start before the regular
                    // DragEnter.
                    contentHost.AddHandler(DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnPreviewDragEnter), true);
                    contentHost.DragEnter += OnDragEnter;
                    contentHost.Drop += OnDrop;
                    contentHost.DragLeave += OnDragLeave;
                    contentHost.DragOver += OnDragOver;
                }
            }
        }

        private CanvasContentHost GetContentHost(InputModeContext2 context)
        {
            CanvasControl canvasControl = context.CanvasControl;
            // The host may not exist until the template is applied. The template is therefore
            // forced once and the lookup repeated.
            CanvasContentHost contentHost = canvasControl.cqsbbjnssdgqbj();
            if (contentHost == null)
            {
                canvasControl.ApplyTemplate();
                contentHost = canvasControl.cqsbbjnssdgqbj();
            }
            return contentHost;
        }

        private void OnViewportChanged(object sender, PropertyChangedEventArgs e)
        {
            if (lastDragEventArgs != null)
            {
                UpdateMousePosition(lastDragEventArgs);
                // Panning or zooming during a drag changes the diagram point under a pointer that
                // has not moved. The position is therefore recomputed from the last event.
                SetMousePosition(MousePosition.rmlocka());
            }
        }

        public override void Uninstall(InputModeContext2 context)
        {
            CanvasControl canvasControl = context.CanvasControl;
            ReleaseMouseInput();
            CanvasContentHost contentHost = canvasControl != null ? canvasControl.cqsbbjnssdgqbj() : null;
            if (contentHost != null)
            {
                contentHost.RemoveHandler(DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnPreviewDragEnter));
                contentHost.DragEnter -= OnDragEnter;
                contentHost.Drop -= OnDrop;
                contentHost.DragLeave -= OnDragLeave;
                contentHost.DragOver -= OnDragOver;

                contentHost.AllowDrop = originalAllowDrop;
            }
            base.Uninstall(context);
        }

        protected override void OnDisabled()
        {
            // Capture is released first so it is not left on after the handlers are removed.
            ReleaseMouseInput();
            base.OnDisabled();
            CanvasContentHost contentHost = Canvas != null ? Canvas.cqsbbjnssdgqbj() : null;
            if (contentHost != null)
            {
                contentHost.RemoveHandler(DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnPreviewDragEnter));
                contentHost.DragEnter -= OnDragEnter;
                contentHost.Drop -= OnDrop;
                contentHost.DragLeave -= OnDragLeave;
                contentHost.DragOver -= OnDragOver;
            }
        }

        protected override void OnEnabled()
        {
            CanvasContentHost contentHost = Canvas != null ? GetContentHost(InputModeContext) : null;
            if (contentHost != null)
            {
                contentHost.AllowDrop = true;

                contentHost.AddHandler(DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnPreviewDragEnter), true);
                contentHost.DragEnter += OnDragEnter;
                contentHost.Drop += OnDrop;
                contentHost.DragLeave += OnDragLeave;
                contentHost.DragOver += OnDragOver;
            }
            base.OnEnabled();
        }

        private void OnPreviewDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (CaptureMouseInputDuringDrag && Canvas != null)
            {
                // With capture enabled, the enter is also processed in the preview phase. The
                // regular DragEnter may then run again for the same drag.
                OnDragEnter(sender, e);
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // The position must be current before CanAcceptDrop tests the location.
            UpdateMousePosition(e);
            if (CanAcceptDrop(e))
            {
                eifgqgqsbrlo();
                lastDragEventArgs = e;
                // Reset so that a later release undoes only capture taken during this drag.
                mouseInputCaptured = false;
                if (CaptureMouseInputDuringDrag && Canvas != null && !Canvas.CaptureAllMouseInput)
                {
                    Canvas.CaptureAllMouseInput = true;
                    mouseInputCaptured = true;
                }

                dropData = e.Data;
                // Removing before adding means repeated enters, from the preview and regular
                // events, leave exactly one subscription.
                Canvas.ViewportChanged -= OnViewportChanged;
                Canvas.ViewportChanged += OnViewportChanged;
                RaiseDragEntered(e);
                e.Handled = true;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (Enabled && omargnpl())
            {
                lastDragEventArgs = e;
                UpdateMousePosition(e);
                // The return value is ignored. The call is made to update e.Effects for the new
                // location.
                CanAcceptDrop(e);
                RaiseDragOver(e);
                e.Handled = true;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The subscription and state are cleared first, on every path, so a finished drag
            // stops tracking viewport changes.
            Canvas.ViewportChanged -= OnViewportChanged;
            lastDragEventArgs = null;
            if (omargnpl())
            {
                UpdateMousePosition(e);
                CanAcceptDrop(e);
                biqkhajlgnfm();
                ReleaseMouseInput();
                // None means the data was rejected or the location is invalid. The drop is then
                // handled as a cancel, which clears dropData.
                if (e.Effects != DragDropEffects.None)
                {
                    // A copy of the current diagram position, so later pointer moves do not change
                    // it.
                    dropLocation = mousePosition.rmlocka();
                    dropData = e.Data;
                    RaiseDragDropped(e);
                    e.Handled = true;
                }
                else
                {
                    Cancel();
                }
            }
            else
            {
                biqkhajlgnfm();
            }
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            Canvas.ViewportChanged -= OnViewportChanged;
            lastDragEventArgs = null;
            if (omargnpl())
            {
                biqkhajlgnfm();
                ReleaseMouseInput();
                RaiseDragLeft(e);
                e.Handled = true;
            }
        }

        private void ReleaseMouseInput()
        {
            if (Canvas != null)
            {
                // Only capture that this mode set is undone. If capture was already on when the
                // drag entered, it is left on.
                if (mouseInputCaptured)
                {
                    Canvas.CaptureAllMouseInput = false;
                }
            }
            mouseInputCaptured = false;
        }

        /// <summary>
        /// Invoked when the drag once entered the boundaries of the canvas.
        /// <seealso cref="DragEntered"/>
        /// </summary>
        /// <param name="e"></param>
        protected virtual void RaiseDragEntered(DragEventArgs e)
        {
            if (DragEntered != null)
            {
                DragEntered.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invokes when the drag moves above the canvas.
        /// <seealso cref="DragOver"/>
        /// </summary>
        /// <param name="e"></param>
        protected virtual void RaiseDragOver(DragEventArgs e)
        {
            if (DragOver != null)
            {
                DragOver.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invoked when the drop once hit the boundaries of the canvas.
        /// <seealso cref="DragDropped"/>
        /// </summary>
        /// <param name="e"></param>
        protected virtual void RaiseDragDropped(DragEventArgs e)
        {
            // Repeats the release done in OnDrop. A second call has no effect because the flag is
            // already cleared.
            ReleaseMouseInput();
            if (DragDropped != null)
            {
                DragDropped.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invoked when the drop leaves the boundaries of the canvas.
        /// <seealso cref="DragLeft"/>
        /// </summary>
        /// <param name="e"></param>
        protected virtual void RaiseDragLeft(DragEventArgs e)
        {
            ReleaseMouseInput();
            if (DragLeft != null)
            {
                DragLeft.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Determines whether the dragged data is accepted and sets the effects of the event
        /// to none if the current location is not a valid drop location.
        /// </summary>
        protected virtual bool CanAcceptDrop(DragEventArgs e)
        {
            // Returns without touching e.Effects, so the effects stay as they came in.
            if (!Enabled || !Canvas.Editable)
            {
                return false;
            }
            // At an invalid location the data is still accepted and true is returned, but Effects
            // becomes None, so a drop there ends as a cancel.
            var isInvalidLocation = !validDropHitTestable.IsHit(mousePosition.rmlocka(), cdlpqarstpticgcn());
            if (expectedDataFormat != null)
            {
                if (e.Data.GetDataPresent(expectedDataFormat))
                {
                    e.Effects = isInvalidLocation ? 0 : (dragDropEffect & e.AllowedEffects);
                    return true;
                }
                return false;
            }
            if (e.Data.GetDataPresent(expectedType))
            {
                e.Effects = isInvalidLocation ? 0 : (dragDropEffect & e.AllowedEffects);
                return true;
            }
            return false;
        }

        private void UpdateMousePosition(DragEventArgs e)
        {
            lastDragEventArgs = e;
            // The position is taken relative to the content host, then converted by the canvas
            // into diagram coordinates.
            System.Windows.Point position = e.GetPosition(Canvas.cqsbbjnssdgqbj());
            PointD coordinates = Canvas.ejlqaopjkqmcehdkan(PointD.jlfbrbnlg(position));

            SetMousePosition(coordinates);
        }

        /// <summary>
        /// Called to update the values of <see cref="MousePosition"/>.
        /// </summary>
        /// <param name="coordinates">The location in model or world coordinates.</param>
        protected virtual void SetMousePosition(PointD coordinates)
        {
            mousePosition.X = coordinates.X;
            mousePosition.Y = coordinates.Y;
        }
    }
}
