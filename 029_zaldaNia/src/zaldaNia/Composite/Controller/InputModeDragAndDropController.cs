/*
 * Accepts data of one expected format string or one expected type when it is dragged onto the
 * canvas panel, and raises entered, dragged-over, left and dropped events. Install hooks drag
 * handlers onto the panel and links a ConcurrencyController, and Uninstall unhooks both. The
 * handlers act only while that controller is active. A drag is accepted on enter when AdjustEffect
 * finds the expected data; the mode then requests the controller's mutex and holds it until drop
 * or leave. Each handled drag event converts the pointer into world coordinates in a shared mouse
 * position, which viewport changes during the drag recompute from the last event args.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Controls;
using zaldaNia.Input;
using zaldaNia.Support;

namespace zaldaNia.Composite.Controller
{
    /// <summary>
    /// Input mode that accepts data of an expected format or type that is dropped onto the canvas.
    /// </summary>
    public class InputModeDragAndDropController : IInputMode
    {
        /// <summary>
        /// Set by Install and cleared by Uninstall, so it is null while the mode is not installed.
        /// </summary>
        private IInputModeContext inputModeContext;
        private ConcurrencyController controller;
        /// <summary>
        /// Built once by CreateInputModeEventArgs and reused for every event raised afterwards.
        /// </summary>
        private InputModeEventArgs inputModeEventArgs;
        private int priority;
        /// <summary>
        /// Each constructor sets just one of these two fields. DropData and AdjustEffect test the
        /// format first and fall back to the type when the format is null.
        /// </summary>
        [CanBeNull]
        private readonly string expectedDataFormat;
        [CanBeNull]
        private readonly Type expectedType;
        /// <summary>
        /// Written only on an accepted drop, and kept after the drag ends.
        /// </summary>
        private PointD dropLocation;
        /// <summary>
        /// Holds the current drag's data object. It is cleared when enter rejects the data and when
        /// the mode deactivates.
        /// </summary>
        private IDataObject dropData;
        /// <summary>
        /// True only when this mode itself switched CaptureAllMouseInput on, so ReleaseMouseCapture
        /// never turns off a capture that was already on before the drag.
        /// </summary>
        private bool viaCaptureAllMouseInput;
        /// <summary>
        /// Latest drag event args, kept so OnViewportChanged can recompute the position without a
        /// new drag event. It is reset to null after drop and leave.
        /// </summary>
        private DragEventArgs dragEventArgs;
        private bool isDragging;
        private bool exclusive = true;
        private bool enabled = true;
        /// <summary>
        /// Pointer position in world coordinates, updated in place by SetDragLocation and exposed
        /// read-only through MousePosition.
        /// </summary>
        private readonly IMutablePoint mousePosition = new MutablePoint(0d, 0d);
        /// <summary>
        /// Requested effect, intersected with the source's allowed effects: Copy &amp; (Copy|Move)
        /// gives Copy, while Copy &amp; Move gives None.
        /// </summary>
        private DragDropEffects dragDropEffect = DragDropEffects.Copy;
        [NotNull]
        private IHitTestable validDropHitTestable = HitTestables.Always;
        private bool handlePreviewEvents = true;

        /// <summary>
        /// Occurs when an accepted drag enters the canvas.
        /// </summary>
        public event EventHandler<InputModeEventArgs> DragEntered;

        /// <summary>
        /// Occurs when an accepted drag moves over the canvas.
        /// </summary>
        public event EventHandler<InputModeEventArgs> DraggedOver;

        /// <summary>
        /// Occurs when an accepted drag leaves the canvas.
        /// </summary>
        public event EventHandler<InputModeEventArgs> DragLeft;

        /// <summary>
        /// Occurs when accepted data has been dropped onto the canvas.
        /// </summary>
        public event EventHandler<InputModeEventArgs> DragDropped;

        /// <summary>
        /// With a format, DropData fetches the data with autoconversion allowed.
        /// </summary>
        public InputModeDragAndDropController([NotNull] string expectedDataFormat)
        {
            this.expectedDataFormat = expectedDataFormat;
        }

        public InputModeDragAndDropController([NotNull] Type expectedType)
        {
            this.expectedType = expectedType;
        }

        public int Priority
        {
            get
            {
                return priority;
            }

            // Only a real change reaches the controller, which is told to update its priority.
            set
            {
                if (priority == value)
                {
                    return;
                }

                priority = value;
                Controller?.UpdatePriority();
            }
        }

        public bool Exclusive
        {
            get
            {
                return exclusive;
            }

            // Only a real change is pushed to the controller; assigning a new controller also
            // copies the current value.
            set
            {
                if (exclusive == value)
                {
                    return;
                }

                exclusive = value;
                Controller?.SetExclusive(exclusive);
            }
        }

        /// <summary>
        /// Gets or sets whether this mode is enabled.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }

            // Forwarded to the current controller; a controller assigned later receives this value
            // in the Controller setter.
            set
            {
                if (enabled == value)
                {
                    return;
                }

                enabled = value;
                if (controller != null)
                {
                    controller.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Refuses to stop while the mutex is held, that is, during an accepted drag. Otherwise it
        /// runs OnStopped and reports success.
        /// </summary>
        public virtual bool TryStop()
        {
            if (controller != null && controller.HasMutex)
            {
                return false;
            }

            OnStopped();
            return true;
        }

        public IInputModeContext InputModeContext
        {
            get
            {
                return inputModeContext;
            }
        }

        /// <summary>
        /// Gets the associated canvas.
        /// </summary>
        [CanBeNull]
        internal CanvasControl Canvas
        {
            get
            {
                if (inputModeContext == null)
                {
                    return null;
                }
                return inputModeContext.CanvasControl;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [CanBeNull]
        protected ConcurrencyController Controller
        {
            get
            {
                return controller;
            }

            // The old controller is disabled and unsubscribed first, so it no longer drives this
            // mode. A new controller receives the current Exclusive and Enabled values. Assigning
            // null, as Uninstall does, only detaches.
            private set
            {
                if (controller == value)
                {
                    return;
                }

                if (controller != null)
                {
                    controller.Enabled = false;
                    controller.ActiveChanged -= OnControllerActiveChanged;
                }

                controller = value;
                if (controller == null)
                {
                    return;
                }

                controller.ActiveChanged += OnControllerActiveChanged;
                controller.SetExclusive(Exclusive);
                controller.Enabled = Enabled;
            }
        }

        private void OnControllerActiveChanged(object sender, EventArgs e)
        {
            // Maps the controller's activation state onto OnActivated and OnDeactivated.
            if (controller.Active)
            {
                OnActivated();
                return;
            }
            OnDeactivated();
        }

        [NotNull]
        protected virtual InputModeEventArgs CreateInputModeEventArgs()
        {
            // Lazily creates the args with a child context of this mode and caches them in the
            // field.
            return inputModeEventArgs ?? (inputModeEventArgs = new InputModeEventArgs(ContextFactory.CreateChildContext(this)));
        }

        /// <summary>
        /// Context passed to ValidDropHitTestable in AdjustEffect.
        /// </summary>
        internal virtual IInputModeContext CreateHitTestContext()
        {
            return ContextFactory.CreateHitTestContext(this, inputModeContext, ContextLookup.Default);
        }

        protected virtual void OnStopped()
        {
        }

        protected virtual void OnCanceled()
        {
        }

        public DragDropEffects DragDropEffect
        {
            get
            {
                return dragDropEffect;
            }

            set
            {
                dragDropEffect = value;
            }
        }

        [NotNull]
        public IHitTestable ValidDropHitTestable
        {
            get
            {
                return validDropHitTestable;
            }

            set
            {
                validDropHitTestable = value;
            }
        }

        [CanBeNull]
        public DragEventArgs LastDragEventArgs
        {
            get
            {
                return dragEventArgs;
            }
        }

        [NotNull]
        public IPoint MousePosition
        {
            get
            {
                return mousePosition;
            }
        }

        public PointD DropLocation
        {
            get
            {
                return dropLocation;
            }
        }

        /// <summary>
        /// Null whenever no drag data is held. Otherwise the data is read by format with
        /// autoconversion, or by type.
        /// </summary>
        [CanBeNull]
        public object DropData
        {
            get
            {
                if (dropData == null)
                {
                    return null;
                }
                if (expectedDataFormat == null)
                {
                    return dropData.GetData(expectedType);
                }
                return dropData.GetData(expectedDataFormat, true);
            }
        }

        /// <summary>
        /// Gets or sets whether preview drag events are handled and all mouse input of the canvas is captured during a drag.
        /// </summary>
        [DefaultValue(true)]
        public bool HandlePreviewEvents
        {
            get
            {
                return handlePreviewEvents;
            }

            // If the change happens while a drag holds the mutex, switching on starts capture
            // unless the canvas already captures all input. Switching off releases only a capture
            // this mode started.
            set
            {
                if (value == handlePreviewEvents)
                {
                    return;
                }

                handlePreviewEvents = value;
                if (handlePreviewEvents)
                {
                    if (controller != null && controller.HasMutex && Canvas != null && !Canvas.CaptureAllMouseInput)
                    {
                        Canvas.CaptureAllMouseInput = true;
                        viaCaptureAllMouseInput = true;
                    }
                }
                else if (controller != null && controller.HasMutex)
                {
                    ReleaseMouseCapture();
                }
            }
        }

        public bool IsDragging
        {
            get
            {
                return isDragging;
            }

            private set
            {
                isDragging = value;
            }
        }

        /// <summary>
        /// Does nothing when there is no controller or it is disabled. Turning the controller off
        /// and back on passes the cancel through the concurrency controller before OnCanceled runs.
        /// </summary>
        public virtual void Cancel()
        {
            if (controller == null || !controller.Enabled)
            {
                return;
            }

            controller.Enabled = false;
            controller.Enabled = true;
            OnCanceled();
        }

        /// <summary>
        /// The preview enter handler is added with handledEventsToo set to true, so it still runs
        /// when another element has marked the routed event handled. The tunnelling preview lets
        /// this mode see the drag before the bubbling DragEnter.
        /// </summary>
        public virtual void Install(IInputModeContext context, ConcurrencyController concurrencyController)
        {
            inputModeContext = context;
            Controller = concurrencyController;
            CanvasPanel panel = GetCanvasPanel(InputModeContext);
            if (panel != null)
            {
                panel.AddHandler(DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnCanvasPreviewDragEnter), true);
                panel.DragEnter += OnCanvasDragEnter;
                panel.Drop += OnCanvasDrop;
                panel.DragLeave += OnCanvasDragLeave;
                panel.DragOver += OnCanvasDragOver;
            }
        }

        /// <summary>
        /// A control whose template has not been applied has no panel yet, so ApplyTemplate is
        /// called and the lookup retried. The result can still be null.
        /// </summary>
        private CanvasPanel GetCanvasPanel(IInputModeContext context)
        {
            CanvasControl canvas = context.CanvasControl;
            if (canvas == null)
            {
                return null;
            }

            CanvasPanel panel = canvas.GetCanvasPanel();
            if (panel == null)
            {
                canvas.ApplyTemplate();
                panel = canvas.GetCanvasPanel();
            }
            return panel;
        }

        /// <summary>
        /// Scrolling or zooming while the pointer stays still changes its world position, so the
        /// position is rebuilt from the last drag args.
        /// </summary>
        private void OnViewportChanged(object sender, PropertyChangedEventArgs e)
        {
            if (dragEventArgs == null)
            {
                return;
            }

            UpdateDragPosition(dragEventArgs);
            SetDragLocation(PointExtensions.ToPointD(MousePosition));
        }

        /// <summary>
        /// Removes the drag and drop event handlers from the canvas.
        /// </summary>
        /// <param name="context">The context the mode is uninstalled from.</param>
        public virtual void Uninstall(IInputModeContext context)
        {
            // Uses the stored context rather than the parameter. Removing with a new delegate
            // works because delegates compare equal by target and method.
            CanvasPanel panel = GetCanvasPanel(InputModeContext);
            if (panel != null)
            {
                panel.RemoveHandler(DragDrop.PreviewDragEnterEvent, new DragEventHandler(OnCanvasPreviewDragEnter));
                panel.DragEnter -= OnCanvasDragEnter;
                panel.Drop -= OnCanvasDrop;
                panel.DragLeave -= OnCanvasDragLeave;
                panel.DragOver -= OnCanvasDragOver;
            }
            Controller = null;
            inputModeContext = null;
        }

        /// <summary>
        /// Releases capture, stops tracking the viewport, forgets the data and the mutex, and then
        /// notifies the panel.
        /// </summary>
        protected virtual void OnDeactivated()
        {
            ReleaseMouseCapture();
            Canvas.ViewportChanged -= OnViewportChanged;
            dropData = null;
            if (controller != null)
            {
                controller.ReleaseMutex();
            }

            CanvasPanel panel = GetCanvasPanel(InputModeContext);
            if (panel == null)
            {
                return;
            }

            panel.OnInputModeDeactivated();
        }

        protected virtual void OnActivated()
        {
            CanvasPanel panel = GetCanvasPanel(InputModeContext);
            if (panel != null)
            {
                panel.OnInputModeActivated();
            }
        }

        /// <summary>
        /// Forwards the "Preview drag enter" event to the "Drag Enter" handler, if <see cref="HandlePreviewEvents"/>
        /// is <see langword="true"/>.
        /// </summary>
        private void OnCanvasPreviewDragEnter(object sender, DragEventArgs e)
        {
            if (!HandlePreviewEvents || Canvas == null)
            {
                return;
            }

            OnCanvasDragEnter(sender, e);
        }

        /// <summary>
        /// If the mutex is already held, the drag was accepted earlier, so only the position and
        /// effect are refreshed. Rejected data clears dropData and leaves the event unhandled.
        /// </summary>
        private void OnCanvasDragEnter(object sender, DragEventArgs e)
        {
            if (controller == null || !controller.Active)
            {
                return;
            }

            UpdateDragPosition(e);
            dropData = e.Data;
            bool accepted = AdjustEffect(e);
            if (!accepted)
            {
                dropData = null;
                return;
            }
            if (controller.HasMutex)
            {
                return;
            }

            controller.RequestMutex();
            // Capture is taken only when the canvas is not already capturing all input, and the
            // flag records that this mode took it.
            if (HandlePreviewEvents && Canvas != null && !Canvas.CaptureAllMouseInput)
            {
                Canvas.CaptureAllMouseInput = true;
                viaCaptureAllMouseInput = true;
            }
            else
            {
                viaCaptureAllMouseInput = false;
            }

            // Removing before adding keeps the viewport handler from being attached twice.
            Canvas.ViewportChanged -= OnViewportChanged;
            Canvas.ViewportChanged += OnViewportChanged;
            OnDragEntered(CreateInputModeEventArgs());
            IsDragging = true;
            e.Handled = true;
        }

        /// <summary>
        /// Runs only for an accepted drag. AdjustEffect's result is ignored because the data was
        /// checked on enter; it is called to recompute the effect for the new location, for example
        /// None outside ValidDropHitTestable.
        /// </summary>
        private void OnCanvasDragOver(object sender, DragEventArgs e)
        {
            if (controller == null || !controller.Active || !controller.HasMutex)
            {
                return;
            }
            UpdateDragPosition(e);
            AdjustEffect(e);
            OnDraggedOver(CreateInputModeEventArgs());
            e.Handled = true;
        }

        private void OnCanvasDrop(object sender, DragEventArgs e)
        {
            if (controller == null || !controller.Active)
            {
                return;
            }

            Canvas.ViewportChanged -= OnViewportChanged;
            // With the mutex held, a drop whose effect ends as None, such as one at an invalid
            // location, is handled as a cancel. Any other effect records the location and data and
            // raises DragDropped.
            if (!controller.HasMutex)
            {
                controller.ReleaseMutex();
            }
            else
            {
                UpdateDragPosition(e);
                AdjustEffect(e);
                controller.ReleaseMutex();
                ReleaseMouseCapture();
                IsDragging = false;
                if (e.Effects == DragDropEffects.None)
                {
                    Cancel();
                }
                else
                {
                    dropLocation = PointExtensions.ToPointD(mousePosition);
                    dropData = e.Data;
                    ReleaseMouseCapture();
                    OnDragDropped(CreateInputModeEventArgs());
                    e.Handled = true;
                }
            }
            dragEventArgs = null;
        }

        /// <summary>
        /// The args are stored first so DragLeft handlers can read LastDragEventArgs, and they are
        /// cleared afterwards.
        /// </summary>
        private void OnCanvasDragLeave(object sender, DragEventArgs e)
        {
            if (controller == null || !controller.Active)
            {
                return;
            }

            Canvas.ViewportChanged -= OnViewportChanged;
            dragEventArgs = e;

            if (controller.HasMutex)
            {
                controller.ReleaseMutex();
                ReleaseMouseCapture();
                IsDragging = false;
                OnDragLeft(CreateInputModeEventArgs());
                e.Handled = true;
            }
            dragEventArgs = null;
        }

        /// <summary>
        /// The flag is always reset, even when there is no canvas to restore.
        /// </summary>
        private void ReleaseMouseCapture()
        {
            if (Canvas != null && viaCaptureAllMouseInput)
            {
                Canvas.CaptureAllMouseInput = false;
            }
            viaCaptureAllMouseInput = false;
        }

        protected virtual void OnDragEntered([NotNull] InputModeEventArgs eventArgs)
        {
            DragEntered?.Invoke(this, eventArgs);
        }

        protected virtual void OnDraggedOver([NotNull] InputModeEventArgs eventArgs)
        {
            DraggedOver?.Invoke(this, eventArgs);
        }

        protected virtual void OnDragDropped([NotNull] InputModeEventArgs eventArgs)
        {
            DragDropped?.Invoke(this, eventArgs);
        }

        protected virtual void OnDragLeft([NotNull] InputModeEventArgs eventArgs)
        {
            DragLeft?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// The return value says whether the expected data is present, regardless of location; the
        /// location only decides the effect. Expected data over an invalid spot returns true with
        /// Effects None.
        /// </summary>
        protected virtual bool AdjustEffect([NotNull] DragEventArgs e)
        {
            if (controller == null || !controller.Active)
            {
                return false;
            }

            bool invalidLocation = !validDropHitTestable.IsHit(CreateHitTestContext(), PointExtensions.ToPointD(mousePosition));
            if (expectedDataFormat != null)
            {
                if (e.Data.GetDataPresent(expectedDataFormat))
                {
                    e.Effects = invalidLocation ? DragDropEffects.None : dragDropEffect & e.AllowedEffects;
                    return true;
                }
                return false;
            }
            if (e.Data.GetDataPresent(expectedType))
            {
                e.Effects = invalidLocation ? DragDropEffects.None : dragDropEffect & e.AllowedEffects;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The position is taken relative to the panel, then converted from view to world
        /// coordinates through the canvas.
        /// </summary>
        private void UpdateDragPosition(DragEventArgs e)
        {
            dragEventArgs = e;
            Point position = e.GetPosition(Canvas.GetCanvasPanel());
            PointD location = Canvas.ToWorldCoordinates(Canvas.ToViewCoordinates((PointD)position));
            SetDragLocation(location);
        }

        /// <summary>
        /// The shared point is mutated in place, so anyone holding MousePosition sees the new
        /// value.
        /// </summary>
        protected virtual void SetDragLocation(PointD location)
        {
            mousePosition.X = location.X;
            mousePosition.Y = location.Y;
        }
    }
}
