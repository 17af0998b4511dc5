/*
 * Turns dropped data into a graph item over the course of one drag. d01D sets up the snap context,
 * the preview and the drop target. Q01h computes DropLocation for each new pointer position,
 * snapping it when possible, and refreshes the preview. t01s calls ItemCreator with DropLocation
 * and DropTarget and raises ItemCreated. t01n, t01s and L07g each end through Cleanup, which
 * undoes the setup in the same order. Subclasses supply content through PopulatePreviewGraph,
 * UpdatePreview and GetDropTarget, which do nothing or return null here.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    /// <summary>
    ///   An abstract mode that creates graph items from dropped data.
    /// </summary>
    public class ItemDropInputMode<T> : Rg0F where T : class
    {
        private O3K4 preview;
        private uVeZ previewGroup;
        private GxZi dropTarget;
        /// <summary>
        /// Holds the context chosen in InitializeSnapContext, or null. Cleanup unregisters and
        /// clears only this field, never snapContext.
        /// </summary>
        private NxC9 activeSnapContext;
        private NxC9 snapContext;
        private PointD dropLocation;
        private RSaw<T> itemCreator;
        private bool highlightDropTarget = true;
        private bool snappingEnabled = true;
        private bool showPreview = true;
        /// <summary>
        /// The default recognizer returns true only for DragEventArgs whose key states include the
        /// Control key.
        /// </summary>
        private dVfz snappingDisabledRecognizer = (source, args) => IsKeyPressed(source, args, DragDropKeyStates.ControlKey);

        /// <summary>
        ///   Occurs when an item has been created by a drop.
        /// </summary>
        public event EventHandler<vxXj<T>> ItemCreated;

        /// <summary>
        ///   Gets or sets whether the mode should show a preview of the item to create.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowPreview
        {
            get => showPreview;
            set => showPreview = value;
        }

        [DefaultValue(true)]
        public bool SnappingEnabled
        {
            get => snappingEnabled;
            set => snappingEnabled = value;
        }

        [Fxfb]
        public dVfz SnappingDisabledRecognizer
        {
            get => snappingDisabledRecognizer;
            set => snappingDisabledRecognizer = value;
        }

        [DefaultValue(true)]
        public bool HighlightDropTarget
        {
            get => highlightDropTarget;
            set => highlightDropTarget = value;
        }

        [CanBeNull]
        public NxC9 SnapContext
        {
            get => snapContext;
            set => snapContext = value;
        }

        public PointD DropLocation
        {
            get => dropLocation;
            private set => dropLocation = value;
        }

        [CanBeNull]
        public GxZi DropTarget
        {
            get => dropTarget;
            protected set => SetDropTarget(value);
        }

        [CanBeNull]
        protected virtual T DraggedItem =>
            Rgey as T;

        [CanBeNull]
        public RSaw<T> ItemCreator
        {
            get => itemCreator;
            set => itemCreator = value;
        }

        protected ItemDropInputMode([Fxfb] string expectedDataFormat) : base(expectedDataFormat)
        {
        }

        protected ItemDropInputMode([Fxfb] Type expectedType) : base(expectedType)
        {
            highlightDropTarget = true;
            snappingEnabled = true;
            showPreview = true;
        }

        /// <summary>
        /// Without arguments, the mode expects data of type T.
        /// </summary>
        protected ItemDropInputMode() : base(typeof(T))
        {
        }

        protected override void d01D([Fxfb] vx7n eventArgs)
        {
            base.d01D(eventArgs);
            InitializeSnapContext();
            InitializePreview();
            InitializeDropTarget();
        }

        private NxC9 GetSnapContext()
        {
            // An explicitly set SnapContext takes precedence over one looked up from g0lH, and a
            // disabled context counts as none.
            NxC9 context = SnapContext ?? (g0lH != null ? PxaH.TxaJ<NxC9>(g0lH) : null);
            return context != null && context.Enabled ? context : null;
        }

        protected virtual void InitializeSnapContext()
        {
            activeSnapContext = GetSnapContext();
            // An enabled context is still dropped when gxC1() returns true, so no handler is
            // attached to it.
            if (activeSnapContext != null && activeSnapContext.gxC1())
            {
                activeSnapContext = null;
            }

            if (activeSnapContext != null)
            {
                // Removal in CleanupSnapContext works because a new delegate over the same method
                // and instance compares equal to this one.
                activeSnapContext.XxqP(new EventHandler<QxOc>(OnSnapContextEvent));
                activeSnapContext.B0yT(SVoF.sVoY(this, null), DropLocation);
                activeSnapContext.s0yp();
            }
        }

        protected virtual void InitializePreview()
        {
            if (ShowPreview)
            {
                preview = null;
                // A GraphControl places the preview in its InputModeGroup; any other canvas places
                // it in fxIn.
                previewGroup = Canvas is zaldaNia.Controls.GraphControl ? Canvas.InputModeGroup.AddGroup() : Canvas.fxIn.AddGroup();
                preview = new O3K4(Canvas, previewGroup);
                // Each drag starts with an empty nxtG graph. PopulatePreviewGraph fills it once,
                // and UpdatePreview then moves it to each new DropLocation.
                preview.Graph = new nxtG();
                PopulatePreviewGraph(preview.Graph);
                UpdatePreview(preview.Graph, DropLocation);
            }
        }

        protected virtual void InitializeDropTarget()
        {
            UpdateDropTarget(DropLocation);
        }

        [CanBeNull]
        protected ox6I PreviewGraph =>
            preview == null ? null : preview.Graph;

        protected virtual void PopulatePreviewGraph([Fxfb] ox6I previewGraph)
        {
        }

        protected virtual void UpdatePreview([Fxfb] ox6I previewGraph, PointD location)
        {
        }

        protected virtual void UpdateDropTarget(PointD location)
        {
            GxZi target = GetDropTarget(location);
            SetDropTarget(target);
        }

        private void SetDropTarget(GxZi target)
        {
            // Highlights change only when the target actually changes. Setting the same target
            // twice does nothing.
            if (dropTarget != target)
            {
                if (HighlightDropTarget)
                {
                    t3G1<GxZi> highlights = g0lH != null ? PxaH.TxaJ<t3G1<GxZi>>(g0lH) : null;
                    if (highlights != null)
                    {
                        if (dropTarget != null)
                        {
                            // d0Ow is applied to the old target and y0Oc to the new one, so at
                            // most one target is highlighted at a time.
                            highlights.d0Ow(dropTarget);
                        }

                        if (target != null)
                        {
                            highlights.y0Oc(target);
                        }
                    }
                }

                // The field is updated even when highlighting is off or no highlight manager is
                // found.
                dropTarget = target;
            }
        }

        [CanBeNull]
        protected virtual GxZi GetDropTarget(PointD location) =>
            null;

        protected override void D01m(vx7n eventArgs)
        {
            base.D01m(Y0Hf());
            UpdateDropTarget(DropLocation);
        }

        protected override void t01n(vx7n eventArgs)
        {
            base.t01n(Y0Hf());
            Cleanup();
        }

        protected override void t01s(vx7n eventArgs)
        {
            // Focus is captured before ItemCreator runs so the deferred check below can tell
            // whether creation moved it.
            IInputElement initialFocus = Keyboard.FocusedElement;
            ox6I graph = Xx6i.hx62(g0lH);
            // No item is created unless both a graph and an ItemCreator are available. ItemCreated
            // fires only for a non-null result.
            if (graph != null && ItemCreator != null)
            {
                T item = ItemCreator(E01X(), graph, DraggedItem, DropTarget, DropLocation);
                if (item != null)
                {
                    OnItemCreated(new vxXj<T>(item));
                }

                IInputElement previousFocus = Keyboard.FocusedElement;
                CanvasControl canvas = Canvas;
                if (canvas != null)
                {
                    // This runs later through BeginInvoke. The canvas is focused only if
                    // ItemCreator left focus where it was, so an element that took focus during
                    // creation keeps it.
                    canvas.Dispatcher.BeginInvoke(new Action(delegate { if (initialFocus == previousFocus) { canvas.SxI3().Focus(); } }));
                }
            }

            base.t01s(Y0Hf());
            Cleanup();
        }

        internal override ex9E E01X() =>
            SVoF.sVoY(this, null);

        protected virtual void OnItemCreated([Fxfb] vxXj<T> args)
        {
            ItemCreated?.Invoke(this, args);
        }

        protected virtual void OnSnapContextEvent([Fxfb] object source, [Fxfb] QxOc args)
        {
        }

        protected override void Q01h(PointD location)
        {
            // Without an active context or with snapping off, the raw location is wrapped
            // unchanged in a VVOM with a default nx2X.
            VVOM snapResult = activeSnapContext != null && SnappingEnabled
                ? activeSnapContext.H0Zb(location, SnappingDisabledRecognizer(((RoutedEventArgs)Hgej).Source, Hgej))
                : new VVOM(location, default(nx2X));
            DropLocation = snapResult.Location;
            // The base receives the unsnapped location, while DropLocation holds the snapped one.
            base.Q01h(location);
            if (ShowPreview && PreviewGraph != null)
            {
                UpdatePreview(PreviewGraph, DropLocation);
            }

            if (activeSnapContext != null && SnappingEnabled)
            {
                // The snap context is given both the raw location and the result that was applied.
                activeSnapContext.w0Za(location, snapResult);
            }
        }

        protected override void L07g()
        {
            // The mode's own state is torn down before the base handles L07g.
            Cleanup();
            base.L07g();
        }

        protected virtual void Cleanup()
        {
            CleanupSnapContext();
            CleanupPreview();
            CleanupDropTarget();
        }

        protected virtual void CleanupPreview()
        {
            if (preview != null)
            {
                // The preview is set to null, so a second Cleanup call skips this block.
                Xx6i.Lx66(preview.Graph);
                previewGroup?.Remove();
                preview = null;
            }
        }

        protected virtual void CleanupSnapContext()
        {
            if (activeSnapContext != null)
            {
                activeSnapContext.DxqE(new EventHandler<QxOc>(OnSnapContextEvent));
                // The context is released with the final DropLocation.
                activeSnapContext.k0Zj(DropLocation, true);
                activeSnapContext = null;
            }
        }

        protected virtual void CleanupDropTarget()
        {
            // Going through the property setter runs SetDropTarget, which also removes the old
            // target's highlight.
            DropTarget = null;
        }

        internal static bool IsKeyPressed(object source, EventArgs args, DragDropKeyStates keyStates) =>
            args is DragEventArgs e && (e.KeyStates & keyStates) == keyStates;
    }
}
