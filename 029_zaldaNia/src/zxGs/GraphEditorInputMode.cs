using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Controls.Input;

namespace zxGs
{
    /// <summary>
    /// Input mode that handles the delete, cut, copy, paste and duplicate commands for a graph.
    /// </summary>
    internal class GraphEditorInputMode : XVLx
    {
        private static readonly string SelectionStorageKey = "zaldaNia.jalsaTro.UI.Input.GraphClipboardCommandBindings.SelectionStorage";

        private jVrE clipboardManager;
        private bool clipboardManagerSet;

        private PointD pasteOffset = new PointD(15, 15);

        /// <summary>
        /// Gets/sets the <see cref="GraphItemTypes"/> that may be deleted.
        /// </summary>
        /// <remarks>
        /// Defaults to <see cref="GraphItemTypes.All"/>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public GraphItemTypes DeletableItems { get; set; } = GraphItemTypes.All;

        /// <summary>
        /// Determines if cut, copy and paste operations are allowed.
        /// </summary>
        /// <remarks>
        /// The default value is <code>true</code>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AllowClipboardOperations { get; set; } = true;

        /// <summary>
        /// Gets or sets if paste is allowed.
        /// </summary>
        /// <remarks>
        /// The default value is <code>true</code>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AllowPaste { get; set; } = true;

        /// <summary>
        /// Determines if duplication is allowed.
        /// </summary>
        /// <remarks>
        /// The default value is <code>true</code>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AllowDuplicate { get; set; } = true;

        /// <summary>
        /// Gets or sets the item types that are selected after they have been pasted or duplicated.
        /// </summary>
        public GraphItemTypes SelectablePastedItems { get; set; } = GraphItemTypes.Node | GraphItemTypes.Bend;

        /// <summary>
        /// Gets or sets the predicate that decides whether a pasted or duplicated item is selected.
        /// </summary>
        public Predicate<GxZi> ShouldSelectPastedItem { get; set; }

        /// <summary>
        /// Gets or sets the predicate that decides whether a selected item is deleted.
        /// </summary>
        public Predicate<GxZi> ShouldDelete { get; set; }

        /// <summary>
        /// Gets or sets how bends are removed when edges are edited orthogonally.
        /// </summary>
        public QVom BendRemovalPolicy { get; set; }

        /// <summary>
        /// Gets or sets whether only copies of items that were selected in the original graph get selected.
        /// </summary>
        public bool RetainSelection { get; set; }

        /// <summary>
        /// Raised instead of the select command when a pasted or duplicated item should be selected.
        /// </summary>
        public event EventHandler<vxXj<GxZi>> SelectItemRequested;

        /// <summary>
        /// Raised before the pasted items are selected.
        /// </summary>
        public event EventHandler<DVlX<GxZi>> PasteSelectionStarted;

        /// <summary>
        /// Raised after the pasted items have been selected.
        /// </summary>
        public event EventHandler<DVlX<GxZi>> PasteSelectionFinished;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphEditorInputMode"/> class.
        /// </summary>
        public GraphEditorInputMode()
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphEditorInputMode"/> class.
        /// </summary>
        /// <param name="graph">The graph to edit.</param>
        public GraphEditorInputMode([Fxfb] ox6I graph)
            : base(graph)
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphEditorInputMode"/> class.
        /// </summary>
        /// <param name="source">The source passed to the base mode.</param>
        /// <param name="graph">The graph to edit.</param>
        public GraphEditorInputMode([Fxfb] U3Bf source, [Fxfb] ox6I graph)
            : base(source, graph)
        {
            Init();
        }

        private void Init()
        {
            dVLV(ApplicationCommands.Delete);
            dVLV(ApplicationCommands.Cut);
            dVLV(ApplicationCommands.Copy);
            dVLV(ApplicationCommands.Paste);

            // The defaults filter by SelectablePastedItems and DeletableItems. Replacing these
            // predicates bypasses those type filters.
            ShouldSelectPastedItem = IsSelectablePastedItem;
            ShouldDelete = IsDeletable;

            // RetainSelection defaults to true, so only copies of selected originals are
            // reselected after a paste.
            RetainSelection = true;
        }

        /// <summary>
        /// Gets or sets the clipboard that is used. If none has been set, it is looked up from the context.
        /// </summary>
        public jVrE ClipboardManager
        {
            get
            {
                // Until the setter is called, the manager is looked up from q() on every access.
                // Setting null still counts as set and switches the lookup off.
                if (!clipboardManagerSet)
                {
                    return PxaH.TxaJ<jVrE>(q());
                }
                return clipboardManager;
            }
            set
            {
                clipboardManager = value;
                clipboardManagerSet = true;
            }
        }

        #region Clipboard 

        private bool CanClipboardCommands()
        {
            jVrE manager = ClipboardManager;
            if (!AllowClipboardOperations || manager == null || manager.WVrY == GraphItemTypes.None)
            {
                return false;
            }

            // Selected nodes are enough when nodes may be copied. Otherwise, at least one selected
            // item must be of a type that is both copyable and in AVrn.
            if (t().SelectedNodes.Count > 0 && (manager.WVrY & GraphItemTypes.Node) == GraphItemTypes.Node)
            {
                return true;
            }

            var independentItems = manager.WVrY & manager.AVrn;
            if (independentItems == GraphItemTypes.None)
            {
                return false;
            }

            return XxZq.RxZU(independentItems, u());
        }
        #endregion Clipboard

        #region command handling

        /// <summary>
        /// Determines whether one of the handled commands can be executed.
        /// </summary>
        /// <param name="sender">The command source.</param>
        /// <param name="args">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        public override void b06D(object sender, CanExecuteRoutedEventArgs args)
        {
            // Every command is disabled while o() is false, or while the graph's folding view
            // reports I0C7.
            if (!o() || Xx6i.QxvC(v()) is { I0C7: true })
            {
                args.CanExecute = false;
                return;
            }
            if (args.Command == ApplicationCommands.Delete)
            {
                args.CanExecute = (DeletableItems != GraphItemTypes.None) && XxZq.RxZU(DeletableItems, u());
                args.Handled = true;
            }
            else if (args.Command == ApplicationCommands.Copy)
            {
                args.CanExecute = CanClipboardCommands();
                args.Handled = true;
            }
            else if (args.Command == ApplicationCommands.Cut)
            {
                // Cut also requires that the selection contains deletable types, because the items
                // are removed from the graph.
                args.CanExecute = CanClipboardCommands() && XxZq.RxZU(DeletableItems, u());
                args.Handled = true;
            }
            else if (args.Command == ApplicationCommands.Paste)
            {
                jVrE clipboard = ClipboardManager;
                // Paste does not look at the selection. It only needs a manager with zSTl false
                // and both clipboard flags set.
                args.CanExecute = clipboard != null && AllowClipboardOperations && !clipboard.zSTl
                                  && AllowPaste;
                args.Handled = true;
            }
            else if (args.Command == GraphCommands.Duplicate)
            {
                args.CanExecute = AllowDuplicate && CanClipboardCommands();
                args.Handled = true;
            }
            else
            {
                // Commands that are not handled here are left unhandled, so other bindings can
                // still answer for them.
                args.CanExecute = false;
            }
        }

        /// <summary>
        /// Executes one of the handled commands.
        /// </summary>
        /// <param name="sender">The command source.</param>
        /// <param name="args">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        public override void N06m(object sender, ExecutedRoutedEventArgs args)
        {
            if (!o())
            {
                return;
            }
            if (args.Command == ApplicationCommands.Delete)
            {
                if (DeletableItems != GraphItemTypes.None)
                {
                    DeleteSelection(null);
                }
            }
            else if (args.Command == ApplicationCommands.Copy)
            {
                if (AllowClipboardOperations)
                {
                    Copy();
                }
            }
            else if (args.Command == ApplicationCommands.Cut)
            {
                if (AllowClipboardOperations)
                {
                    Cut();
                }
            }
            else if (args.Command == GraphCommands.Duplicate)
            {
                if (AllowClipboardOperations && AllowDuplicate)
                {
                    DuplicateSelection();
                }
            }
            else if (args.Command == ApplicationCommands.Paste)
            {
                if (AllowClipboardOperations && AllowPaste)
                {
                    // A jxy3 parameter pastes centred at that location. Any other parameter,
                    // including null, pastes at the stored offset.
                    if (args.Parameter is jxy3 location)
                    {
                        Paste(cxou.Ux5E(location));
                    }
                    else
                    {
                        Paste();
                    }
                }
            }
            else
            {
                // Returning here leaves Handled unset for commands this mode does not own.
                return;
            }
            args.Handled = true;
        }
        #endregion

        #region Clipboard wrappers

        /// <summary>
        /// Gets or sets the offset between consecutive pastes.
        /// </summary>
        /// <remarks>
        /// It is used as the initial offset after copying and for duplicating,
        /// and it is added to the current offset after each paste.
        /// </remarks>
        public PointD DefaultPasteOffset
        {
            get { return pasteOffset; }
            set { pasteOffset = value; }
        }

        /// <summary>
        /// Called by the <see cref="ApplicationCommands.Cut"/> command.
        /// </summary>
        /// <remarks>
        /// Moves the selected items to the clipboard.
        /// </remarks>
        public virtual void Cut()
        {
            jVrE manager = ClipboardManager;
            if (manager != null)
            {
                // Cut uses a zero offset so the first paste after a cut lands where the items were
                // removed from.
                manager.OVrZ(PointD.Origin);
                k3gA undoUnit = CreateUndoUnit("Cut");
                try
                {
                    // The tracker must be attached before the cut so it sees every item-copied
                    // event. It is detached right afterwards so later clipboard operations do not
                    // feed it.
                    SelectionTracker tracker = CreateSelectionTracker(manager);
                    manager.Cut(v(), manager.x0vy(t(), v()));
                    tracker.Detach(manager.MVr9);
                }
                catch (Exception)
                {
                    // On failure the undo unit is cancelled and the exception is rethrown. Only a
                    // successful cut is committed.
                    if (undoUnit != null)
                    {
                        undoUnit.NS9s();
                    }
                    throw;
                }
                if (undoUnit != null)
                {
                    undoUnit.q0qE();
                }
                // sSIY is skipped when zSTl is true afterwards.
                if (!manager.zSTl)
                {
                    sSIY();
                }
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private SelectionTracker CreateSelectionTracker(jVrE manager)
        {
            var tracker = new SelectionTracker(u(), manager.MVr9, v());
            // Any tracker left under the key by an earlier Cut or Copy is removed first, so Paste
            // only ever sees the tracker of the latest operation.
            manager.qVr2.D0lm.q0qx(SelectionStorageKey);
            manager.qVr2.D0lm.P0qw<ox6I, SelectionTracker>(SelectionStorageKey, kVWa.lVWd<ox6I, SelectionTracker>(tracker));
            return tracker;
        }

        /// <summary>
        /// Called by the <see cref="ApplicationCommands.Copy"/> command.
        /// </summary>
        /// <remarks>
        /// Copies the selected items to the clipboard.
        /// </remarks>
        public virtual void Copy()
        {
            jVrE manager = ClipboardManager;
            if (manager != null)
            {
                // Copy starts with DefaultPasteOffset so the first paste is visibly shifted away
                // from the originals.
                manager.OVrZ(DefaultPasteOffset);
                SelectionTracker tracker = CreateSelectionTracker(manager);
                manager.b0qU(v(), manager.g0vZ(t(), v()));
                tracker.Detach(manager.MVr9);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Pastes the clipboard contents so that they are centered at the given location.
        /// </summary>
        /// <param name="location">The location to paste to.</param>
        public void Paste(PointD location)
        {
            // The delta is measured before the location is handed to the manager, so it depends
            // only on the current clipboard contents. For example, contents centred at (50, 50)
            // pasted at (200, 100) give a delta of (150, 50).
            PointD? delta = GetPasteDelta(location);
            jVrE manager = ClipboardManager;
            if (manager == null)
            {
                return;
            }
            manager.eVrJ(location);
            if (delta.HasValue)
            {
                manager.OVrZ(delta.Value);
            }
            Paste();
            // The location is cleared afterwards so that a later plain Paste() is not positioned
            // at this location.
            manager.eVrJ(null);
        }

        /// <summary>
        /// Calculates the offset that moves the center of the clipboard contents to the given location.
        /// </summary>
        /// <param name="location">The location to paste to.</param>
        /// <returns>The offset, or <code>null</code> if the clipboard contents have no bounds.</returns>
        public PointD? GetPasteDelta(PointD location)
        {
            jVrE manager = ClipboardManager;
            rxOl context;
            if (q().Q0Zo != null)
            {
                context = q().Q0Zo.CanvasContext;
            }
            else
            {
                context = SVoF.Default;
            }

            PointD? delta = null;
            if (manager != null)
            {
                RectD bounds = RectD.Empty;

                foreach (GxZi item in Xx6i.zxvv(manager.qVr2))
                {
                    if (manager.qVrG(item))
                    {
                        continue;
                    }
                    Lx1I boundsProvider = PxaH.TxaJ<Lx1I>(item);
                    if (boundsProvider != null)
                    {
                        RectD itemBounds = boundsProvider.GetBounds(context);
                        if (itemBounds.wxrm() && !itemBounds.vxrX())
                        {
                            bounds += itemBounds;
                        }
                    }
                }

                if (!bounds.vxrX())
                {
                    delta = location - bounds.Center;
                }
            }
            return delta;
        }

        /// <summary>
        /// Called by the <see cref="ApplicationCommands.Paste"/> command.
        /// </summary>
        /// <remarks>
        /// Adds the items in <see cref="ClipboardManager"/> to the graph, selects them and brings them into view.
        /// </remarks>
        public virtual void Paste()
        {
            jVrE manager = ClipboardManager;
            if (manager == null || manager.zSTl)
            {
                return;
            }

            k3gA undoUnit = CreateUndoUnit("Paste");
            var itemsToSelect = new List<GxZi>();
            RectD pastedBounds = RectD.Empty;
            EventHandler<NVlH<ox6I>> pastedHandler = null;
            try
            {
                // This reads the tracker that the last Cut or Copy stored under
                // SelectionStorageKey. Without that earlier call there is no stored tracker, and
                // every copy is selected.
                var trackerMapper = manager.qVr2.D0lm.e0qc<ox6I, SelectionTracker>(SelectionStorageKey);
                SelectionTracker storedTracker = trackerMapper != null ? trackerMapper[manager.qVr2] : null;
                // When RetainSelection is false the tracker is ignored, so every pasted copy
                // becomes a selection candidate.
                SelectionTracker tracker = RetainSelection ? storedTracker : null;

                // The selection work runs from the manager's pasted event rather than after Paste
                // returns, so it sees the complete set of copies while still inside the undo unit.
                pastedHandler = (sender, args) =>
                {
                    DeselectAll();
                    var control = q().Q0Zo;
                    rxOl context = control != null ? control.CanvasContext : null;
                    if (itemsToSelect.Count <= 0)
                    {
                        return;
                    }

                    var startedHandler = PasteSelectionStarted;
                    if (startedHandler != null)
                    {
                        startedHandler(this, new DVlX<GxZi>(q(), u()));
                    }

                    foreach (GxZi item in itemsToSelect)
                    {
                        if (ShouldSelectPastedItem(item))
                        {
                            SelectPastedItem(item);
                        }
                        Lx1I boundsProvider = PxaH.TxaJ<Lx1I>(item);
                        if (boundsProvider != null && context != null)
                        {
                            RectD itemBounds = boundsProvider.GetBounds(context);
                            if (itemBounds.wxrm())
                            {
                                pastedBounds += itemBounds;
                            }
                        }
                    }

                    var finishedHandler = PasteSelectionFinished;
                    if (finishedHandler != null)
                    {
                        finishedHandler(this, new DVlX<GxZi>(q(), u()));
                    }
                };
                // This subscription is always removed in the finally block, so a handler from a
                // failed paste never fires on a later paste.
                manager.NVrq.V3RN(pastedHandler);

                manager.Paste(q(), v(), manager.a0vL(), (original, copy) =>
                {
                    // Bend copies are always candidates because the tracker only records copied
                    // edges, nodes, labels and ports. Other copies count only if their original
                    // was selected when copied.
                    if (copy is WxLX || tracker == null || tracker.WasSelected(original))
                    {
                        itemsToSelect.Add(copy);
                    }
                }, IsSelected);
            }
            catch (Exception)
            {
                if (undoUnit != null)
                {
                    undoUnit.NS9s();
                }
                throw;
            }
            finally
            {
                if (pastedHandler != null)
                {
                    manager.NVrq.b3RI(pastedHandler);
                }
            }

            if (undoUnit != null)
            {
                undoUnit.q0qE();
            }
            // The offset grows after each paste so repeated pastes cascade instead of stacking.
            // For example, a current offset of (15, 15) plus a default of (15, 15) gives (30, 30)
            // for the next paste.
            manager.OVrZ(manager.kVry() + DefaultPasteOffset);
            sSIY();

            var canvas = q().Q0Zo;
            // The view is only scrolled when at least one pasted item contributed valid, non-empty
            // bounds.
            if (canvas != null && !pastedBounds.vxrX() && pastedBounds.wxrm())
            {
                canvas.z0lU(pastedBounds, canvas.ContentMargins);
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Called by command bindings from <see cref="GraphCommands"/>.
        /// </summary>
        /// <remarks>
        /// Duplicates the current selection, selects the duplicates and brings them into view.
        /// </remarks>
        public virtual void DuplicateSelection()
        {
            var manager = ClipboardManager;
            if (manager != null)
            {
                k3gA undoUnit = CreateUndoUnit("DuplicateSelection");
                var duplicates = new List<GxZi>();
                // The paste offset is saved here and restored on line 608, so duplicating does not
                // disturb the cascade of later pastes.
                PointD oldDelta = manager.kVry();
                manager.OVrZ(DefaultPasteOffset);
                RectD bounds = RectD.Empty;
                try
                {
                    manager.Duplicate(q(), v(), manager.K0vl(t(), v()), (original, copy) =>
                    {
                        // Bends are always kept. With RetainSelection on, other duplicates are
                        // kept only if their originals are still selected.
                        if (original is WxLX || !RetainSelection || t().IsSelected(original))
                        {
                            duplicates.Add(copy);
                        }
                    });
                    // Deselecting happens after the duplicate is made, so the selection used on
                    // line 569 is still the original one.
                    DeselectAll();

                    var control = q().Q0Zo;
                    rxOl context = control != null ? control.CanvasContext : null;
                    foreach (GxZi item in duplicates)
                    {
                        if (ShouldSelectPastedItem(item))
                        {
                            SelectPastedItem(item);
                        }
                        Lx1I boundsProvider = PxaH.TxaJ<Lx1I>(item);
                        if (boundsProvider != null && context != null)
                        {
                            RectD itemBounds = boundsProvider.GetBounds(context);
                            if (itemBounds.wxrm())
                            {
                                bounds += itemBounds;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    if (undoUnit != null)
                    {
                        undoUnit.NS9s();
                    }
                    throw;
                }

                if (undoUnit != null)
                {
                    undoUnit.q0qE();
                }
                manager.OVrZ(oldDelta);
                sSIY();

                var canvas = q().Q0Zo;
                if (canvas != null && !bounds.vxrX() && bounds.wxrm())
                {
                    canvas.z0lU(bounds, canvas.ContentMargins);
                }
            }
        }
        #endregion

        #region Selection

        /// <summary>
        /// Determines whether a pasted item is selected by default.
        /// </summary>
        protected virtual bool IsSelectablePastedItem(GxZi item)
        {
            return XxZq.cxZ7(SelectablePastedItems, item);
        }

        /// <summary>
        /// Selects a pasted or duplicated item.
        /// </summary>
        protected virtual void SelectPastedItem(GxZi item)
        {
            // When SelectItemRequested has a subscriber, it replaces the SelectItem command
            // completely.
            var handler = SelectItemRequested;
            if (handler != null)
            {
                handler(this, new vxXj<GxZi>(item));
                return;
            }
            var control = q().Q0Zo;
            if (control != null && GraphCommands.SelectItem.CanExecute(item, control))
            {
                GraphCommands.SelectItem.Execute(item, control);
            }
        }

        private void DeselectAll()
        {
            var control = q().Q0Zo;
            if (control != null && GraphCommands.DeselectAll.CanExecute(null, control))
            {
                GraphCommands.DeselectAll.Execute(null, control);
            }
        }

        private bool IsSelected(GxZi item)
        {
            return u().IsSelected(item);
        }
        #endregion

        #region Deletion

        /// <summary>
        /// Deletes the selected items that may be deleted.
        /// </summary>
        /// <param name="itemDeleted">Called for every deleted item.</param>
        public virtual void DeleteSelection([CanBeNull] Action<hVln> itemDeleted)
        {
            // Candidates are taken up front, so an empty or fully filtered selection returns
            // before any undo unit is created.
            var items = new List<GxZi>(u().Where(item => ShouldDelete(item)));
            if (items.Count == 0)
            {
                return;
            }

            k3gA undoUnit = CreateUndoUnit("DeleteSelection");
            bool deleted = false;

            // Nodes go first. Removing a node can also take away its edges, labels and ports, so
            // each later pass re-reads the selection and checks BSo8 before removing anything.
            foreach (GxZi item in items)
            {
                // ShouldDelete is checked again because the delete information is built and the
                // item removed only for items that pass at this moment.
                if (item is INode node && v().BSo8(item) && ShouldDelete(item))
                {
                    deleted = true;
                    var info = new Q3SW(node, v().X0jD(node), v().z0jh(node));
                    var deletion = new hVln(item, GraphItemTypes.Node, info);
                    v().Remove(item);
                    if (itemDeleted != null)
                    {
                        itemDeleted(deletion);
                    }
                }
            }

            // The selection is copied into a new list because Remove changes the live selection
            // while it is being iterated.
            items = new List<GxZi>(u());
            foreach (GxZi item in items)
            {
                if (item is txO9 edge && v().BSo8(item) && ShouldDelete(item))
                {
                    deleted = true;
                    var info = new c3SV(edge, edge.SourcePort, edge.TargetPort, Xx6i.wx61(edge), Xx6i.wx6k(edge));
                    var deletion = new hVln(item, GraphItemTypes.Edge, info);
                    v().Remove(item);
                    if (itemDeleted != null)
                    {
                        itemDeleted(deletion);
                    }
                }
            }

            items = new List<GxZi>(u());
            foreach (GxZi item in items)
            {
                if (item is sxyv label && v().BSo8(item) && ShouldDelete(item))
                {
                    deleted = true;
                    var info = new ExXQ(label, label.Owner);
                    var deletion = new hVln(item, GraphItemTypes.Label, info);
                    v().Remove(item);
                    if (itemDeleted != null)
                    {
                        itemDeleted(deletion);
                    }
                }
            }

            items = new List<GxZi>(u());
            foreach (GxZi item in items)
            {
                if (item is YxZ2 port && v().BSo8(item) && ShouldDelete(item))
                {
                    deleted = true;
                    var info = new T3Sl(port, port.Owner);
                    var deletion = new hVln(item, GraphItemTypes.Port, info);
                    v().Remove(item);
                    if (itemDeleted != null)
                    {
                        itemDeleted(deletion);
                    }
                }
            }

            // Bends are collected only after nodes, edges, labels and ports have been removed, so
            // bends of removed edges are not handled twice.
            var bends = new List<WxLX>(u().Where(item => item is WxLX).Cast<WxLX>());
            WxLX removedBend = null;
            hVln bendDeletion = null;
            // The before and after callbacks work as a pair. Before captures the bend and its
            // delete information while the bend still has its owner. After reports it and resets
            // both fields for the next bend.
            Action<GxZi> beforeBendRemoved = item =>
            {
                removedBend = item as WxLX;
                if (removedBend != null && itemDeleted != null)
                {
                    var info = new m3Sa(removedBend, removedBend.Owner, Xx6i.Jx6X(removedBend));
                    bendDeletion = new hVln(item, GraphItemTypes.Bend, info);
                }
            };
            Action<GxZi> afterBendRemoved = item =>
            {
                if (removedBend != null)
                {
                    // The deleted flag is set only when a bend was actually captured, so sSIY runs
                    // only if something really went away.
                    deleted = true;
                    if (itemDeleted != null && bendDeletion != null)
                    {
                        itemDeleted(bendDeletion);
                    }
                    removedBend = null;
                    bendDeletion = null;
                }
            };

            fxOv editingContext = null;
            // With Always, a context from q() is used, or a new one if none is found. With Auto, a
            // context is used only if q() supplies one that is enabled. Otherwise bends are
            // removed with UV5x, without a context.
            if (BendRemovalPolicy == QVom.Always)
            {
                editingContext = PxaH.TxaJ<fxOv>(q()) ?? new fxOv();
            }
            else if (BendRemovalPolicy == QVom.Auto)
            {
                fxOv availableContext = PxaH.TxaJ<fxOv>(q());
                if (availableContext != null && availableContext.Enabled)
                {
                    editingContext = PxaH.TxaJ<fxOv>(q()) ?? new fxOv();
                }
            }

            if (editingContext != null)
            {
                // RxO2 and PxOH surround the removal of the bends.
                editingContext.RxO2(q());
                oV5w.oV53(v(), bends, ShouldDelete, beforeBendRemoved, afterBendRemoved, editingContext);
                editingContext.PxOH();
            }
            else
            {
                oV5w.UV5x(v(), bends, ShouldDelete, beforeBendRemoved, afterBendRemoved);
            }

            if (undoUnit != null)
            {
                undoUnit.q0qE();
            }
            // sSIY runs only when at least one item was removed. The commands are requeried in
            // every case.
            if (deleted)
            {
                sSIY();
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Determines whether an item may be deleted by default.
        /// </summary>
        protected virtual bool IsDeletable(GxZi item)
        {
            return XxZq.cxZ7(DeletableItems, item);
        }
        #endregion

        private k3gA CreateUndoUnit(string name)
        {
            // Without a B3e4 the unit is null, and every caller checks for null before committing
            // or cancelling.
            var manager = PxaH.TxaJ<B3e4>(v());
            k3gA unit = null;
            if (manager != null)
            {
                unit = manager.b0qb(nxTn.d(name + ".UndoName"),
                        nxTn.d(name + ".RedoName"));
            }
            return unit;
        }

        /// <summary>
        /// Remembers which copied items had selected originals.
        /// </summary>
        internal class SelectionTracker
        {
            private readonly VVGO<GxZi> selection;
            private readonly HashSet<GxZi> selectedCopies;
            private o3Ps foldingView;

            public SelectionTracker(VVGO<GxZi> selection, M3bt clipboardEvents, ox6I graph)
            {
                Attach(clipboardEvents);
                foldingView = Xx6i.QxvC(graph);
                this.selection = selection;
                selectedCopies = new HashSet<GxZi>();
            }

            public void OnItemCopied<T>(object sender, NVlH<T> args) where T : class, GxZi
            {
                // Items that are not in the folding view's bS27 are mapped through q0CT before the
                // selection is checked. Items that are in it, or any item when there is no folding
                // view, are checked as they are.
                GxZi original = GetMasterItem(args.AVl1);
                if (original != null && selection.IsSelected(original))
                {
                    selectedCopies.Add(args.HVlA);
                }
            }

            private GxZi GetMasterItem(GxZi item)
            {
                if (foldingView != null)
                {
                    if (!foldingView.bS27.BSo8(item))
                    {
                        return foldingView.q0CT<GxZi>(item);
                    }
                    return item;
                }
                return item;
            }

            public bool WasSelected(GxZi item)
            {
                return selectedCopies.Contains(item);
            }

            /// <summary>
            /// Attach and Detach must register the same four item types. An unmatched subscription
            /// would keep this tracker alive and collecting copies.
            /// </summary>
            internal void Attach(M3bt clipboardEvents)
            {
                clipboardEvents.o3R5(OnItemCopied<txO9>);
                clipboardEvents.E3Ra(OnItemCopied<INode>);
                clipboardEvents.O3RO(OnItemCopied<sxyv>);
                clipboardEvents.S3RQ(OnItemCopied<YxZ2>);
            }

            internal void Detach(M3bt clipboardEvents)
            {
                clipboardEvents.J3R4(OnItemCopied<txO9>);
                clipboardEvents.r3Rf(OnItemCopied<INode>);
                clipboardEvents.Y3R7(OnItemCopied<sxyv>);
                clipboardEvents.v3RC(OnItemCopied<YxZ2>);
            }
        }
    }
}
