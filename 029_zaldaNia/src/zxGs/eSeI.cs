/*
 * Provides an input mode for table nodes in a graph canvas that handles their rows and columns
 * (stripes): selecting and deleting them, raising click, double-click and tap events for their
 * parts, and adding or editing their labels. Child modes are created lazily by overridable factory
 * methods and added to this mode in Initialize. When the context holds a GraphEditorInputMode,
 * Install moves the command bindings and click handling onto that editor and disables the local
 * keyboard, click and text-editor modes, and Uninstall reverses each of those steps. Clicks are
 * hit-tested against the table node under the pointer and then become stripe selection changes,
 * made either in the local stripe selection (pSMr) or in a combined selection installed on the
 * GraphControl. Label creation, editing and validation go through the nested helper, which calls
 * back into this mode for events and writes changes to the owning table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Input;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;

namespace zxGs
{
    public class eSeI : zgmI
    {
        /// <summary>
        /// Each lazily created child mode below may only be replaced while g0lH is null; every
        /// setter throws NotSupportedException once the mode is installed.
        /// </summary>
        private rSgk resizeStripeInputMode;
        private YS8p contextLookupItem;
        private dSL4 reparentStripeInputMode;
        private ex9E childContext;
        private mSLT stripeDropInputMode;
        private tgFQ keyboardInputMode;
        private TextEditorInputMode textEditorInputMode;
        private wgXY clickInputMode;
        /// <summary>
        /// Commands that E024 registers on, or removes from, a keyboard mode. The same list is used
        /// in both directions, so a command added here is moved to and from the editor's keyboard
        /// mode together with the others.
        /// </summary>
        private static readonly List<ICommand> handledCommands;
        /// <summary>
        /// StripeTypes filters start as All, so rows and columns alike are editable, deletable,
        /// selectable and clickable until narrowed.
        /// </summary>
        private StripeTypes labelEditableItems = StripeTypes.All;
        private bool autoRemoveEmptyLabels = true;
        private StripeSelectionInstaller stripeSelectionInstaller;
        private StripeTypes deletableItems = StripeTypes.All;
        private StripeTypes selectableItems = StripeTypes.All;
        /// <summary>
        /// The GraphControl selection that combinedSelection replaced. It is put back when
        /// synchronization is switched off and on Uninstall.
        /// </summary>
        private U3Bf originalSelection;
        /// <summary>
        /// Wraps originalSelection together with pSMr. It is non-null only while installed with
        /// SynchronizeWithGraphSelection on and a GraphControl present, and every branch that tests
        /// it falls back to pSMr when it is null.
        /// </summary>
        private uVGy combinedSelection;
        private StripeTypes clickSelectableItems = StripeTypes.All;
        /// <summary>
        /// These three flags hold the Enabled state of the local keyboard, click and text-editor
        /// modes from just before Install disabled them, and Uninstall writes them back.
        /// </summary>
        private bool keyboardInputModeEnabled;
        private bool clickInputModeEnabled;
        private bool allowEditLabel = true;
        private bool allowAddLabel = true;
        private readonly LabelEditingHelper labelEditingHelper;
        private bool textEditorInputModeEnabled;
        /// <summary>
        /// Consulted in HandleSelectionClick only when no GraphEditorInputMode is present;
        /// otherwise the editor's own recognizer decides whether a click extends the selection.
        /// </summary>
        private dVfz multiSelectionRecognizer = dgi9.Vgik;
        private yVzz clickSelectableRegions = yVzz.Header;
        /// <summary>
        /// Backing field for pSMr; o02j and OnGraphChanged test it for null so that they do not
        /// force the selection into existence.
        /// </summary>
        private lVG7 stripeSelection;
        private StripeTypes clickableItems = StripeTypes.All;
        private yVzz clickableRegions = yVzz.Header;
        private bool synchronizeWithGraphSelection = true;
        private LabelSelectionInstaller labelSelectionInstaller;
        private bool synchronizeLabelSelection = true;
        private bool allowEditLabelOnDoubleClick;
        /// <summary>
        /// Backing delegates for the custom event accessors in the Events region; RaiseUntilHandled
        /// reads them directly rather than going through the events.
        /// </summary>
        private EventHandler<ESyl<GxZi>> itemClickedHandler, itemLeftClickedHandler, itemRightClickedHandler;
        private EventHandler<oSyC<GxZi>> itemTappedHandler;
        private EventHandler<ESyl<GxZi>> itemDoubleClickedHandler, itemLeftDoubleClickedHandler, itemRightDoubleClickedHandler;
        private EventHandler<oSyC<GxZi>> itemDoubleTappedHandler;

        public event EventHandler<gVLN> LabelAdding;
        public event EventHandler<gVLN> LabelEditing;
        public event EventHandler<ExXQ> LabelAdded;
        public event EventHandler<vxXj<sxyv>> LabelTextChanged;
        public event EventHandler<vxXj<sxyv>> LabelTextEditingStarted;
        public event EventHandler<vxXj<sxyv>> LabelTextEditingCanceled;
        public event EventHandler<YVZI> ValidateLabelText;
        public event EventHandler<DVlX<MxHz>> DeletingSelection;
        public event EventHandler<vxXj<GxZi>> DeletedItem;
        public event EventHandler<DVlX<MxHz>> DeletedSelection;

        /// <summary>
        /// Fills the shared command list once per type: eight selection, deletion and label
        /// commands.
        /// </summary>
        static eSeI()
        {
            handledCommands = new List<ICommand>
            {
                GraphCommands.SelectItem,
                GraphCommands.DeselectItem,
                GraphCommands.ToggleItemSelection,
                GraphCommands.EditLabel,
                GraphCommands.AddLabel,
                GraphCommands.DeselectAll,
                ApplicationCommands.SelectAll,
                ApplicationCommands.Delete
            };
        }

        /// <summary>
        /// The helper is given this instance so that its predicates bind to H07W and H0ON.
        /// AllowEditLabelOnDoubleClick is switched on here although its field starts out false.
        /// </summary>
        public eSeI()
        {
            labelEditingHelper = new LabelEditingHelper(this);
            AllowEditLabelOnDoubleClick = true;
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true), Fxfb]
        public rSgk ResizeStripeInputMode
        {
            // The first read builds the default through S0Tu and reports it to I0Tt with a null
            // old value, so subclasses see the same hook for a default as for an explicit
            // assignment.
            get
            {
                if (resizeStripeInputMode == null)
                {
                    I0Tt(null, resizeStripeInputMode = S0Tu());
                }
                return resizeStripeInputMode;
            }
            set
            {
                // Assigning the current instance does nothing; a real change while installed
                // throws before the field is touched.
                if (resizeStripeInputMode != value)
                {
                    if (g0lH != null)
                    {
                        throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
                    }

                    I0Tt(resizeStripeInputMode, resizeStripeInputMode = value);
                }
            }
        }

        /// <summary>
        /// Empty hook, called after every change of the resize mode with the old and new instance.
        /// </summary>
        protected virtual void I0Tt([CanBeNull] rSgk oldMode, [Fxfb] rSgk newMode)
        {
        }

        [Fxfb]
        protected virtual rSgk S0Tu()
        {
            return new rSgk();
        }

        /// <summary>
        /// Answers lookups for YS8p with KSMa, which creates the default on first request; every
        /// other type goes to the base lookup.
        /// </summary>
        protected override object u0O4(Type type)
        {
            if (type == typeof(YS8p))
            {
                return KSMa;
            }
            return base.u0O4(type);
        }

        [Fxfb]
        public YS8p KSMa
        {
            get
            {
                if (contextLookupItem == null)
                {
                    k0Tz(null, contextLookupItem = q0pW());
                }
                return contextLookupItem;
            }
            set
            {
                // Null is refused here, while the getter would in any case recreate a default
                // whenever the field is empty.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (contextLookupItem != value)
                {
                    k0Tz(contextLookupItem, contextLookupItem = value);
                }
            }
        }

        protected virtual void k0Tz([CanBeNull] YS8p oldHandler, [Fxfb] YS8p newHandler)
        {
        }

        [Fxfb]
        protected virtual YS8p q0pW()
        {
            // The default handler is an fS8F instance.
            return new fS8F();
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true), Fxfb]
        public dSL4 ReparentStripeInputMode
        {
            get
            {
                if (reparentStripeInputMode == null)
                {
                    n0pP(null, reparentStripeInputMode = g0pE());
                }
                return reparentStripeInputMode;
            }
            set
            {
                if (reparentStripeInputMode != value)
                {
                    if (g0lH != null)
                    {
                        throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
                    }

                    n0pP(reparentStripeInputMode, reparentStripeInputMode = value);
                }
            }
        }

        protected virtual void n0pP([CanBeNull] dSL4 oldHandler, [Fxfb] dSL4 newHandler)
        {
        }

        [Fxfb]
        protected virtual dSL4 g0pE()
        {
            // The default reparent mode uses IsReparentGesture as its cga3 condition, so a
            // reparent drag can only begin where that predicate returns true.
            return new dSL4
            {
                cga3 = Vxka.Create(new Txk8(IsReparentGesture))
            };
        }

        /// <summary>
        /// Created once from E01X and reused for the editor hit queries in IsReparentGesture.
        /// </summary>
        private ex9E GetChildContext()
        {
            return childContext ?? (childContext = E01X());
        }

        /// <summary>
        /// Returns true only when no selected graph item lies under the location, a table node is
        /// hit there, and one of that node's stripe hits covers a Header region and has a stripe
        /// offering Fx5n. A selected graph item under the pointer therefore keeps the gesture for
        /// the editor.
        /// </summary>
        private bool IsReparentGesture(ex9E context, PointD location)
        {
            if (Canvas == null)
            {
                return false;
            }

            GraphEditorInputMode geim = g0lH != null ? PxaH.TxaJ<GraphEditorInputMode>(g0lH) : null;
            if (geim != null)
            {
                // Queries the editor for any item type at the location, filtered by the editor's
                // IsSelected; any result at all cancels the reparent gesture.
                if (geim.s02C(GetChildContext(), location, new[] { GraphItemTypes.All }, geim.k0vv.IsSelected).Any())
                {
                    return false;
                }
            }

            INode element = zSMb(Canvas, g0lH, location);
            if (element == null)
            {
                return false;
            }

            JgWK hitTester = PxaH.TxaJ<JgWK>(element);
            if (hitTester == null)
            {
                return false;
            }

            // The Header flag only has to be among the hit's regions. A hit reporting Header
            // together with another region still qualifies if its stripe looks up an Fx5n.
            return hitTester.TgWj(g0lH, location, element).Any(hit => (hit.AgWV() & yVzz.Header) != 0 && PxaH.TxaJ<Fx5n>(hit.zgW0) != null);
        }

        [Fxfb, Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public mSLT StripeDropInputMode
        {
            get
            {
                if (stripeDropInputMode == null)
                {
                    F0pw(null, stripeDropInputMode = X0pc());
                }
                return stripeDropInputMode;
            }
            set
            {
                // Unlike the other child-mode setters, the installed check runs before the
                // equality test, so even reassigning the same instance while installed throws.
                if (g0lH != null)
                {
                    throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
                }

                if (stripeDropInputMode != value)
                {
                    F0pw(stripeDropInputMode, stripeDropInputMode = value);
                }
            }
        }

        [Fxfb]
        protected virtual mSLT X0pc()
        {
            // The default drop mode starts disabled, so dropping stripes stays off until a caller
            // enables it; Bgec is given 70 before the mode is returned.
            mSLT dropInputMode = new mSLT
            {
                Enabled = false
            };
            dropInputMode.Bgec(70);
            return dropInputMode;
        }

        protected virtual void F0pw([CanBeNull] mSLT oldMode, [Fxfb] mSLT newMode)
        {
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true), Fxfb]
        public tgFQ KeyboardInputMode
        {
            get
            {
                if (keyboardInputMode == null)
                {
                    E024(null, keyboardInputMode = W029());
                }
                return keyboardInputMode;
            }
            set
            {
                if (keyboardInputMode != value)
                {
                    if (g0lH != null)
                    {
                        throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
                    }

                    E024(keyboardInputMode, keyboardInputMode = value);
                }
            }
        }

        [Fxfb]
        protected virtual tgFQ W029()
        {
            return new tgFQ();
        }

        /// <summary>
        /// Moves the handled commands between keyboard modes. Install calls it with (local,
        /// editor), so the bindings end up on the editor's keyboard mode, and Uninstall calls it
        /// with (editor, local) to bring them back. Removal from the old mode covers every listed
        /// command, while registration on the new mode skips commands that o02Q rejects.
        /// </summary>
        protected virtual void E024([CanBeNull] tgFQ oldMode, [Fxfb] tgFQ newMode)
        {
            if (oldMode != null)
            {
                foreach (ICommand command in handledCommands)
                {
                    // The same two handler delegates that were used for registration are passed
                    // here, so the removal matches the earlier AddCommand.
                    oldMode.IgF7(command, OnExecutedCommand, OnCanExecuteCommand);
                }
            }

            if (newMode != null)
            {
                foreach (ICommand command in handledCommands)
                {
                    if (o02Q(command))
                    {
                        newMode.AddCommand(command, OnExecutedCommand, OnCanExecuteCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Filter for command registration; the default accepts all eight commands.
        /// </summary>
        protected virtual bool o02Q([Fxfb] ICommand command)
        {
            return true;
        }

        /// <summary>
        /// Works out CanExecute for each handled command. Handled is set when isEditorInput is
        /// true, that is when no editor exists, or when this mode can execute the command. With an
        /// editor present and CanExecute false, the routed event stays unhandled and the editor's
        /// own binding can answer.
        /// </summary>
        private void OnCanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var editor = GetGraphEditorInputMode();
            var isEditorInput = editor == null;

            if (e.Command == ApplicationCommands.SelectAll)
            {
                // SelectAll is possible whenever any stripe type is selectable, even when no table
                // exists yet.
                e.CanExecute = SelectableItems != StripeTypes.None;
                e.Handled = isEditorInput || e.CanExecute;
            }
            else if (e.Command == GraphCommands.SelectItem)
            {
                MxHz stripe = e.Parameter as MxHz;
                // For SelectItem only an explicit stripe parameter counts; a null parameter gives
                // false here.
                e.CanExecute = stripe != null && MatchesStripeTypes(SelectableItems, stripe);
                e.Handled = isEditorInput || e.CanExecute;
            }
            else if (e.Command == GraphCommands.DeselectItem)
            {
                // A null parameter falls back to the single selected stripe, because
                // GetCommandTarget is given an empty label list.
                MxHz stripe = GetCommandTarget(e.Parameter, xxDX<sxyv>.YxDD, pSMr) as MxHz;
                e.CanExecute = stripe != null && pSMr != null && pSMr.IsSelected(stripe);
                e.Handled = isEditorInput || e.CanExecute;
            }
            else if (e.Command == GraphCommands.ToggleItemSelection)
            {
                MxHz stripe = e.Parameter as MxHz;
                e.CanExecute = stripe != null && pSMr != null && MatchesStripeTypes(SelectableItems, stripe);
                e.Handled = isEditorInput || e.CanExecute;
            }
            else if (e.Command == GraphCommands.DeselectAll)
            {
                e.CanExecute = pSMr != null && pSMr.Count > 0;
                e.Handled = isEditorInput || e.CanExecute;
            }
            else if (e.Command == ApplicationCommands.Delete)
            {
                MxHz stripe = e.Parameter as MxHz;
                // An explicit stripe is checked with o0Oz; without one, any non-empty stripe
                // selection allows Delete.
                e.CanExecute = stripe != null ? o0Oz(stripe) : (pSMr.Count > 0);
                e.Handled = isEditorInput || e.CanExecute;
            }
            else if (e.Command == GraphCommands.EditLabel)
            {
                OnCanExecuteEditLabel(sender, e);
            }
            else if (e.Command == GraphCommands.AddLabel)
            {
                OnCanExecuteAddLabel(sender, e);
            }
        }

        /// <summary>
        /// Carries out the commands. Each branch sets Handled only when it acted, so unhandled
        /// commands can reach the editor's binding. SelectAll, DeselectAll and selection-wide
        /// Delete also forward to the editor, so that one command acts on graph items and stripes
        /// together.
        /// </summary>
        private void OnExecutedCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var editor = GetGraphEditorInputMode();

            if (e.Command == ApplicationCommands.SelectAll)
            {
                if (SelectableItems != StripeTypes.None)
                {
                    // Stripes are selected first and graph items second, each gated by its own
                    // selectable-items setting.
                    s02d();

                    if (editor != null && editor.SelectableItems != GraphItemTypes.None)
                    {
                        editor.s02d();
                    }

                    e.Handled = true;
                }
            }

            else if (e.Command == GraphCommands.DeselectAll)
            {
                // DeselectAll is always marked handled; the editor's selection is cleared only if
                // the editor allows clearing.
                o02j();
                if (editor != null && editor.AllowClearSelection)
                {
                    editor.o02j();
                }
                e.Handled = true;
            }

            else if (e.Command == ApplicationCommands.Delete)
            {
                // Delete does nothing and stays unhandled when DeletableItems is None. With a
                // stripe parameter only that stripe is removed, and K0p3 repeats the o0Oz check.
                if (DeletableItems != StripeTypes.None)
                {
                    MxHz stripe = e.Parameter as MxHz;
                    if (stripe != null)
                    {
                        K0p3(stripe);
                    }
                    else
                    {
                        DeleteSelection();
                        if (editor != null && editor.DeletableItems != GraphItemTypes.None)
                        {
                            editor.DeleteSelection();
                        }
                    }
                    e.Handled = true;
                }
            }

            else if (e.Command == GraphCommands.SelectItem)
            {
                // The target may come from the parameter or, when the parameter is null, from a
                // single selected stripe; it must match SelectableItems.
                MxHz stripe = GetCommandTarget(e.Parameter, xxDX<sxyv>.YxDD, pSMr) as MxHz;
                if (stripe != null && MatchesStripeTypes(SelectableItems, stripe))
                {
                    pSMr.SetSelected(stripe, true);
                    e.Handled = true;
                }
            }

            else if (e.Command == GraphCommands.DeselectItem)
            {
                MxHz stripe = GetCommandTarget(e.Parameter, xxDX<sxyv>.YxDD, pSMr) as MxHz;
                if (stripe != null && pSMr.IsSelected(stripe))
                {
                    pSMr.SetSelected(stripe, false);
                    e.Handled = true;
                }
            }

            else if (e.Command == GraphCommands.ToggleItemSelection)
            {
                MxHz stripe = e.Parameter as MxHz;
                if (stripe != null && MatchesStripeTypes(SelectableItems, stripe))
                {
                    // Toggles by writing back the inverse of the current IsSelected value for the
                    // stripe.
                    pSMr.SetSelected(stripe, !pSMr.IsSelected(stripe));
                    e.Handled = true;
                }
            }

            else if (e.Command == GraphCommands.EditLabel)
            {
                OnExecutedEditLabel(sender, e);
            }

            else if (e.Command == GraphCommands.AddLabel)
            {
                OnExecutedAddLabel(sender, e);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true), Fxfb]
        public TextEditorInputMode TextEditorInputMode
        {
            get
            {
                // Created through o079 on first read and reported to the k074 hook, whose default
                // does nothing.
                if (textEditorInputMode == null)
                {
                    k074(null, textEditorInputMode = o079());
                }
                return textEditorInputMode;
            }
            set
            {
                if (textEditorInputMode != value)
                {
                    if (g0lH != null)
                    {
                        throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
                    }

                    k074(textEditorInputMode, textEditorInputMode = value);
                }
            }
        }

        protected virtual void k074([CanBeNull] TextEditorInputMode oldMode, [Fxfb] TextEditorInputMode newMode)
        {
        }

        [Fxfb]
        protected virtual TextEditorInputMode o079()
        {
            // AutoStartEditing is off, so this editor starts editing only when label editing is
            // requested; iVy6 is given 100.
            var textEditorInputMode = new TextEditorInputMode
            {
                AutoStartEditing = false
            };
            textEditorInputMode.iVy6(100);
            return textEditorInputMode;
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public StripeTypes LabelEditableItems
        {
            get
            {
                return labelEditableItems;
            }
            set
            {
                labelEditableItems = value;
            }
        }

        /// <summary>
        /// Resolves the target from the parameter, then from a single selected stripe-owned label,
        /// then from a single selected stripe. Label editing needs AllowEditLabel on this mode and,
        /// if present, on the editor. When the target belongs to a table node in the current graph,
        /// H07W decides and the event is always handled. Otherwise the command is possible if any
        /// selected stripe type is in LabelEditableItems.
        /// </summary>
        private void OnCanExecuteEditLabel(object sender, CanExecuteRoutedEventArgs e)
        {
            // Without combinedSelection there is no label selection to inspect, so an empty
            // sequence stands in and only stripes can be picked.
            GxZi target = GetCommandTarget(e.Parameter, combinedSelection != null ? combinedSelection.get_SelectedLabels().Where(label => label.Owner is MxHz) : xxDX<sxyv>.YxDD, pSMr);

            GraphEditorInputMode editor = GetGraphEditorInputMode();

            bool editorInputEnabled = AllowEditLabel;
            if (editor != null)
            {
                editorInputEnabled &= editor.AllowEditLabel;
            }

            if (editorInputEnabled && IsInGraph(target))
            {
                e.CanExecute = H07W(target);
                e.Handled = true;
            }
            else
            {
                e.CanExecute = editorInputEnabled && pSMr != null && pSMr.Count > 0 && ContainsStripeTypes(LabelEditableItems, pSMr);
                e.Handled = editor == null || e.CanExecute;
            }
        }

        /// <summary>
        /// A label is judged by its owner stripe. Example: LabelEditableItems = Row with a label on
        /// a column gives MatchesStripeTypes(Row, column), which is false.
        /// </summary>
        protected virtual bool H07W([Fxfb] GxZi item)
        {
            StripeTypes types = LabelEditableItems;
            if (item is sxyv)
            {
                item = ((sxyv)item).Owner;
            }
            return MatchesStripeTypes(types, item);
        }

        /// <summary>
        /// A label passed as parameter casts to null here, so such a call falls to the branch that
        /// looks at the selected stripes. Enablement needs AllowAddLabel on this mode and on the
        /// editor when there is one.
        /// </summary>
        private void OnCanExecuteAddLabel(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphEditorInputMode editor = GetGraphEditorInputMode();
            bool isEditorInput = editor == null;
            var target = GetCommandTarget(e.Parameter, xxDX<sxyv>.YxDD, pSMr) as MxHz;
            bool editorInputEnabled = AllowAddLabel;
            if (editor != null)
            {
                editorInputEnabled &= editor.AllowAddLabel;
            }

            if (editorInputEnabled && target != null)
            {
                e.CanExecute = H0ON(target);
                e.Handled = isEditorInput || e.CanExecute;
            }
            else
            {
                e.CanExecute = editorInputEnabled && pSMr != null && pSMr.Count > 0 && ContainsStripeTypes(LabelEditableItems, pSMr);
                e.Handled = isEditorInput || e.CanExecute;
            }
        }

        /// <summary>
        /// Same test as H07W, also against LabelEditableItems, but used wherever a new label is to
        /// be added rather than an existing one edited.
        /// </summary>
        protected virtual bool H0ON([Fxfb] GxZi item)
        {
            StripeTypes types = LabelEditableItems;
            if (item is sxyv)
            {
                item = ((sxyv)item).Owner;
            }
            return MatchesStripeTypes(types, item);
        }

        /// <summary>
        /// True when at least one stripe's type is in types. Example: a selection holding one row,
        /// with types = Column, gives Row &amp; Column = 0, which is false.
        /// </summary>
        private static bool ContainsStripeTypes(StripeTypes types, IEnumerable<MxHz> stripes)
        {
            return (GetStripeTypes(stripes) & types) != 0;
        }

        /// <summary>
        /// Collects Row for each uxTH and Column for each kxHu; other stripes add nothing. The loop
        /// stops as soon as the accumulated flags equal StripeTypes.All, and an empty input yields
        /// None.
        /// </summary>
        private static StripeTypes GetStripeTypes(IEnumerable<MxHz> stripes)
        {
            var resultTypes = StripeTypes.None;
            foreach (var stripe in stripes)
            {
                if (!(stripe is uxTH))
                {
                    if (stripe is kxHu)
                    {
                        resultTypes |= StripeTypes.Column;
                    }
                }
                else
                {
                    resultTypes |= StripeTypes.Row;
                }

                if (resultTypes == StripeTypes.All)
                {
                    break;
                }
            }

            return resultTypes;
        }

        /// <summary>
        /// A non-null parameter always wins and is cast to GxZi, which gives null for other
        /// objects. With a null parameter, exactly one selected label is returned; otherwise
        /// exactly one selected stripe; otherwise null. Example: two labels and one stripe selected
        /// gives the stripe, because the label count is not 1.
        /// </summary>
        private static GxZi GetCommandTarget(object parameter, IEnumerable<sxyv> selectedLabels, IEnumerable<MxHz> selectedStripes)
        {
            if (parameter == null)
            {
                // Count() enumerates the sequence and FirstOrDefault enumerates it again, so
                // lazily filtered sequences are evaluated twice here.
                if (selectedLabels.Count() == 1)
                {
                    return selectedLabels.FirstOrDefault();
                }
            }
            else
            {
                return parameter as GxZi;
            }

            if (selectedStripes.Count() == 1)
            {
                return selectedStripes.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// A stripe counts as in the graph only if it has a table, this mode is installed, a graph
        /// exists, and graph.BSo8 accepts the node found for that table. Labels are judged by their
        /// owner, and anything else is false.
        /// </summary>
        private bool IsInGraph(GxZi item)
        {
            MxHz stripe = item as MxHz;
            if (stripe != null)
            {
                WxkL table = stripe.O0o2;
                if (table == null)
                {
                    return false;
                }

                if (g0lH == null)
                {
                    return false;
                }

                ox6I graph = Xx6i.hx62(g0lH);
                if (graph == null)
                {
                    return false;
                }

                return graph.BSo8(FindTableNode(table));
            }

            sxyv label = item as sxyv;
            if (label != null)
            {
                return IsInGraph(label.Owner);
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless label editing is enabled on both modes and some stripe type is
        /// label-editable. A resolved label is edited once the helper's NVLy produces event args. A
        /// stripe goes through the helper's LVLL: an existing label reported by AddExistingLabel is
        /// edited. Any other result except EditExistingLabel leads to a new label on the args'
        /// owner, or on the stripe when there are no args, provided adding is allowed.
        /// </summary>
        private void OnExecutedEditLabel(object sender, ExecutedRoutedEventArgs e)
        {
            GraphEditorInputMode editor = GetGraphEditorInputMode();
            bool editorInputEnabled = AllowEditLabel;
            if (editor != null)
            {
                editorInputEnabled &= editor.AllowEditLabel;
            }

            if (!editorInputEnabled || LabelEditableItems == StripeTypes.None)
            {
                return;
            }

            var target = GetCommandTarget(e.Parameter, combinedSelection != null ? combinedSelection.get_SelectedLabels().Where(label => label.Owner is MxHz) : xxDX<sxyv>.YxDD, pSMr);
            if (target != null)
            {
                sxyv label = target as sxyv;

                MxHz stripe;
                gVLN eventHandler;
                if (label != null && H07W(label) && labelEditingHelper.NVLy(label, out eventHandler))
                {
                    EditOrAddLabel(eventHandler);
                    e.Handled = true;
                }
                else if ((stripe = target as MxHz) != null && H07W(stripe))
                {
                    gVLN cancelEventArgs;
                    yVLd.HVLq result = labelEditingHelper.LVLL(stripe, H07W, out cancelEventArgs);
                    if (result == yVLd.HVLq.AddExistingLabel && cancelEventArgs.Label != null)
                    {
                        EditOrAddLabel(cancelEventArgs);
                    }
                    else if (result != yVLd.HVLq.EditExistingLabel && AllowAddLabel && H0ON(stripe))
                    {
                        o0OT((MxHz)(cancelEventArgs?.Owner ?? stripe));
                    }

                    // The stripe branch marks the command handled whatever LVLL returned, even if
                    // neither an edit nor an add was started.
                    e.Handled = true;
                }
            }
            else
            {
                // With no resolvable target, Handled is whatever Y0Ok returns.
                e.Handled = Y0Ok();
            }
        }

        /// <summary>
        /// Fallback for EditLabel when no target is found; its result becomes the command's Handled
        /// flag.
        /// </summary>
        protected virtual bool Y0Ok()
        {
            return labelEditingHelper.b();
        }

        /// <summary>
        /// Like editing, but only a stripe can be the target; with a label or no target, s0OA
        /// decides Handled.
        /// </summary>
        private void OnExecutedAddLabel(object sender, ExecutedRoutedEventArgs e)
        {
            GraphEditorInputMode editor = GetGraphEditorInputMode();
            bool editorInputEnabled = AllowAddLabel;
            if (editor != null)
            {
                editorInputEnabled &= editor.AllowAddLabel;
            }

            if (!editorInputEnabled)
            {
                return;
            }

            var target = GetCommandTarget(e.Parameter, xxDX<sxyv>.YxDD, pSMr) as MxHz;
            if (target != null && H0ON(target))
            {
                o0OT(target);
                e.Handled = true;
            }
            else
            {
                e.Handled = s0OA();
            }
        }

        /// <summary>
        /// Fallback for AddLabel when no stripe target is found; its result becomes Handled.
        /// </summary>
        protected virtual bool s0OA()
        {
            return labelEditingHelper.a();
        }

        /// <summary>
        /// Invokes subscribers from the last added to the first and stops as soon as isHandled
        /// reports true. The test runs before every call, so args that arrive already handled reach
        /// no subscriber. Example: with A, B and C subscribed in that order, C runs first, and if C
        /// handles the args, B and A are skipped.
        /// </summary>
        private void RaiseUntilHandled<TArgs>(EventHandler<TArgs> handler, TArgs args, Func<TArgs, bool> isHandled)
        {
            if (handler == null)
            {
                return;
            }

            Delegate[] handlers = handler.GetInvocationList();
            for (int index = handlers.Length - 1; index >= 0 && !isHandled(args); index--)
            {
                ((EventHandler<TArgs>) handlers[index])(this, args);
            }
        }

        protected virtual void S07T([Fxfb] gVLN args)
        {
            // LabelAdding subscribers run newest first until QVLH reports the args as handled.
            RaiseUntilHandled(LabelAdding, args, eventArgs => eventArgs.QVLH());
        }

        protected virtual void z07p([Fxfb] gVLN args)
        {
            RaiseUntilHandled(LabelEditing, args, eventArgs => eventArgs.QVLH());
        }

        protected virtual void T05W([Fxfb] ExXQ args)
        {
            // LabelAdded, like the other plain notifications, reaches every subscriber regardless
            // of any handled state.
            LabelAdded?.Invoke(this, args);
        }

        protected virtual void E09u([Fxfb] vxXj<sxyv> args)
        {
            LabelTextChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Raises ValidateLabelText with args built on a fresh child context, then hands the args'
        /// xVZi result to TVyb&lt;bool&gt;.iVyj. The callback applies a non-null validated text
        /// through the helper's v0vP and reports whether it did; a null text leaves the label
        /// untouched.
        /// </summary>
        protected virtual void v0Om([Fxfb] sxyv label, [Fxfb] string text)
        {
            YVZI validationArgs = new YVZI(E01X(), label, text);
            F0Os(validationArgs);
            TVyb<bool>.iVyj<string, bool>(validationArgs.xVZi(), validatedText =>
            {
                if (validatedText != null)
                {
                    labelEditingHelper.v0vP(label, validatedText);
                }
                return validatedText != null;
            });
        }

        protected virtual void f0OX([Fxfb] ExXQ args)
        {
            // The ExXQ args are cast to vxXj<sxyv> so that they fit the event's handler type.
            LabelTextEditingStarted?.Invoke(this, (vxXj<sxyv>) args);
        }

        protected virtual void t0OD([Fxfb] ExXQ args)
        {
            LabelTextEditingCanceled?.Invoke(this, (vxXj<sxyv>) args);
        }

        protected virtual void F0Os([Fxfb] YVZI args)
        {
            ValidateLabelText?.Invoke(this, args);
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true), DefaultValue(true)]
        public bool AutoRemoveEmptyLabels
        {
            get
            {
                return autoRemoveEmptyLabels;
            }
            set
            {
                autoRemoveEmptyLabels = value;
            }
        }

        [Fxfb, Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public wgXY ClickInputMode
        {
            get
            {
                if (clickInputMode == null)
                {
                    // The default click mode is built by f0vY and hooked up by k0vt on first read.
                    k0vt(null, clickInputMode = f0vY());
                }
                return clickInputMode;
            }
            set
            {
                if (clickInputMode != value)
                {
                    if (g0lH != null)
                    {
                        throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
                    }

                    k0vt(clickInputMode, clickInputMode = value);
                }
            }
        }

        /// <summary>
        /// Swaps the click-mode subscriptions: C0px for two single-click events and n0pV for two
        /// double-click events. Install calls it with (local, null) so that only the editor's item
        /// events, forwarded by AddEditorClickHandlers, reach this mode, and Uninstall reattaches
        /// the local mode with (null, local).
        /// </summary>
        protected virtual void k0vt([CanBeNull] wgXY oldMode, [Fxfb] wgXY newMode)
        {
            if (oldMode != null)
            {
                oldMode.egDD(C0px);
                oldMode.vgDn(C0px);
                oldMode.VgDz(n0pV);
                oldMode.vgmE(n0pV);
            }
            if (newMode != null)
            {
                newMode.CgDX(C0px);
                newMode.bgDs(C0px);
                newMode.pgDu(n0pV);
                newMode.KgmP(n0pV);
            }
        }

        [Fxfb]
        protected virtual wgXY f0vY()
        {
            return new wgXY();
        }

        /// <summary>
        /// Already handled clicks are left alone. Otherwise the result of HandleClick becomes the
        /// args' handled state, so a click consumed by a stripe does not go on to other handlers.
        /// </summary>
        protected virtual void C0px([Fxfb] object sender, [Fxfb] f3bg e)
        {
            if (e.u3bM())
            {
                return;
            }
            e.u3bB(HandleClick(e.Context, e, e.Location, e.D3b0(), e.w3bR(), e.c3bK()));
        }

        /// <summary>
        /// Copies the incoming click or tap into fresh args on a new child context, so handling by
        /// this mode's subscribers is tracked apart from the original args. It then walks the
        /// clickable hits in FindHits order, labels first and then stripe parts, and returns true
        /// at the first hit that marks the shared args handled.
        /// </summary>
        private bool HandleClick(ex9E context, EventArgs eventArgs, PointD location, ModifierKeys modifiers, WVdP buttons, int clickCount)
        {
            bool isClick = eventArgs is f3bg;
            bool isTap = eventArgs is rgFf;
            EventArgs args = null;

            if (isTap)
            {
                var tapArgs = (rgFf) eventArgs;
                args = new rgFf(E01X(), tapArgs.Location, tapArgs.HgFl());
            }
            else if (isClick)
            {
                var clickEventArgs = (f3bg) eventArgs;
                args = new f3bg(E01X(), clickEventArgs.Location, clickEventArgs.D3b0(), clickEventArgs.w3bR(), clickEventArgs.c3bK());
            }

            // The fresh args are reused for every hit, so once one hit marks them handled the loop
            // ends.
            foreach (qSyK tableHitTestResult in FindHits(context, location, j0vJ))
            {
                if (isTap)
                {
                    var tapped = (rgFf) args;
                    F02W(tableHitTestResult, tapped);
                    if (tapped.ngFL())
                    {
                        return true;
                    }
                }
                else if (isClick)
                {
                    var clicked = (f3bg) args;
                    Click(tableHitTestResult, clicked);
                    if (clicked.u3bM())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps the tap into item args that carry the hit's item and parts; a true result from
        /// HandleSelectionClick marks the tap handled.
        /// </summary>
        protected virtual void F02W([Fxfb] qSyK tableHitTestResult, [Fxfb] rgFf args)
        {
            oSyC<GxZi> eventHandler = new oSyC<GxZi>(tableHitTestResult.Item, tableHitTestResult.eSyd, tableHitTestResult.MSy8, args.Context, args.Location, args.HgFl());
            if (HandleSelectionClick(tableHitTestResult, null, eventHandler))
            {
                args.ugFy(true);
            }
        }

        /// <summary>
        /// First raises the per-button and general click events for clickable hits, stopping if a
        /// subscriber handles them. Only left clicks and synthesized taps go on to selection. Hits
        /// that are not click-selectable end there. A non-stripe hit clears the stripe selection,
        /// and only when no editor exists. A stripe hit replaces the selection unless the
        /// multi-selection gesture is active, then becomes selected.
        /// </summary>
        private bool HandleSelectionClick(qSyK hit, [CanBeNull] ESyl<GxZi> clickArgs, [CanBeNull] oSyC<GxZi> tapArgs)
        {
            bool isClick = clickArgs != null;
            bool isTap = tapArgs != null;

            ex9E context = isClick ? clickArgs.Context : tapArgs.Context;

            GraphEditorInputMode editor = GetGraphEditorInputMode();
            bool noEditor = editor == null;

            if (j0vJ(hit))
            {
                // A left click raises q02E, a right click raises l02c. A tap raises c02w and is
                // then rewritten as click args with no buttons, carrying over the tap's handled
                // flag.
                if (isClick && (clickArgs.w3bR() & WVdP.Left) == WVdP.Left)
                {
                    q02E(clickArgs);
                }
                else if (isClick && (clickArgs.w3bR() & WVdP.Right) == WVdP.Right)
                {
                    l02c(clickArgs);
                }
                else if (isTap)
                {
                    c02w(tapArgs);
                    clickArgs = new ESyl<GxZi>(hit.Item, hit.eSyd, hit.MSy8, context, tapArgs.Location, ModifierKeys.None, WVdP.None, tapArgs.HgFl());
                    clickArgs.u3bB(tapArgs.ngFL());
                }

                // The general click event follows the button-specific one, and shares its args, so
                // a handler there sees whether the earlier one already handled the click.
                h02P(clickArgs);
            }

            if (clickArgs.u3bM())
            {
                return clickArgs.u3bM();
            }

            // Example: a right click on a row header raises l02c and h02P, then stops here because
            // its buttons lack Left, so the selection is not touched. A synthesized tap has None
            // and passes.
            if (clickArgs.w3bR() != WVdP.None && (clickArgs.w3bR() & WVdP.Left) != WVdP.Left)
            {
                return clickArgs.u3bM();
            }

            if (!IsClickSelectable(hit))
            {
                return clickArgs.u3bM();
            }

            MxHz stripe = hit.Item as MxHz;
            if (stripe == null)
            {
                if (noEditor)
                {
                    o02j();
                    clickArgs.u3bB(true);
                }
                return clickArgs.u3bM();
            }

            // With synchronization on, the combined selection counts graph items too, so a
            // selected graph node also causes the selection to be cleared before the stripe is
            // selected.
            bool hasSelection = synchronizeWithGraphSelection && combinedSelection != null ? combinedSelection.get_Count() > 0 : pSMr.Count > 0;
            if (hasSelection)
            {
                // The recognizer is given the control and its last input event args, or null when
                // no control exists.
                EventArgs inputArgs = context.Q0Zo != null ? context.Q0Zo.FxIq : null;
                bool multiSelectionActive = noEditor
                    ? MultiSelectionRecognizer(context.Q0Zo, inputArgs)
                    : editor.MultiSelectionRecognizer(context.Q0Zo, inputArgs);
                if (!multiSelectionActive)
                {
                    if (synchronizeWithGraphSelection && combinedSelection != null)
                    {
                        // Clearing the combined selection also clears the graph's selection, so a
                        // plain click on a stripe deselects graph items as well.
                        combinedSelection.Clear();
                    }
                    else
                    {
                        pSMr.Clear();
                    }
                }
            }

            if (synchronizeWithGraphSelection && combinedSelection != null)
            {
                combinedSelection.SetSelected(stripe, true);
            }
            else
            {
                pSMr.SetSelected(stripe, true);
            }
            // Selecting a stripe always consumes the click.
            clickArgs.u3bB(true);
            return clickArgs.u3bM();
        }

        /// <summary>
        /// Labels are never click-selectable. Rows and columns need their type in both
        /// ClickSelectableItems and SelectableItems, and every region of the hit must lie in
        /// ClickSelectableRegions. Example: a hit with regions Header passes with the default
        /// Header, and one with Header plus another region fails.
        /// </summary>
        private bool IsClickSelectable(qSyK hit)
        {
            GxZi item = hit.Item;
            if (item is sxyv)
            {
                return false;
            }

            if (item is uxTH || item is kxHu)
            {
                if (!IsClickSelectableStripe(hit.eSyd))
                {
                    return false;
                }
                return (ClickSelectableRegions & hit.eSyd.AgWV()) == hit.eSyd.AgWV();
            }

            return false;
        }

        protected virtual void Click([Fxfb] qSyK tableHitTestResult, [Fxfb] f3bg args)
        {
            // Builds item args from the hit and the copied click; a true result from
            // HandleSelectionClick marks the click handled.
            ESyl<GxZi> eventHandler = new ESyl<GxZi>(tableHitTestResult.Item, tableHitTestResult.eSyd, tableHitTestResult.MSy8, args.Context, args.Location, args.D3b0(), args.w3bR(), args.c3bK());
            if (HandleSelectionClick(tableHitTestResult, eventHandler, null))
            {
                args.u3bB(true);
            }
        }

        /// <summary>
        /// Mirrors HandleClick for double clicks and double taps, filtering hits with L0v1 and
        /// dispatching to J07j or D07K; it returns true at the first hit that consumes the args.
        /// </summary>
        private bool HandleDoubleClick(ex9E context, EventArgs eventArgs, PointD location, ModifierKeys modifiers, WVdP buttons, int clickCount)
        {
            bool isClick = eventArgs is f3bg;
            bool isTap = eventArgs is rgFf;
            EventArgs args = null;

            if (isTap)
            {
                var tapArgs = (rgFf) eventArgs;
                args = new rgFf(E01X(), tapArgs.Location, tapArgs.HgFl());
            }
            else if (isClick)
            {
                var clickEventArgs = (f3bg) eventArgs;
                args = new f3bg(E01X(), clickEventArgs.Location, clickEventArgs.D3b0(), clickEventArgs.w3bR(), clickEventArgs.c3bK());
            }

            foreach (qSyK tableHitTestResult in FindHits(context, location, L0v1))
            {
                if (isTap)
                {
                    var tapped = (rgFf) args;
                    D07K(tableHitTestResult, tapped);
                    if (tapped.ngFL())
                    {
                        return true;
                    }
                }
                else if (isClick)
                {
                    var clicked = (f3bg) args;
                    J07j(tableHitTestResult, clicked);
                    if (clicked.u3bM())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Labels are clickable only when an editor exists and its ClickableItems include Label.
        /// Rows and columns need their type in ClickableItems, and the hit's regions must form a
        /// subset of ClickableRegions. Example: with ClickableRegions = Header, a hit whose regions
        /// are exactly Header gives Header &amp; Header == Header, which is true; a hit reporting
        /// no region gives 0 == 0, which is also true.
        /// </summary>
        protected virtual bool j0vJ([Fxfb] qSyK tableHitTestResult)
        {
            GxZi item = tableHitTestResult.Item;

            // Label hits are tested before their region is read, because FindHits builds label
            // hits with null in the slot that eSyd comes from.
            if (item is sxyv)
            {
                GraphEditorInputMode editor = GetGraphEditorInputMode();
                return editor != null && (editor.ClickableItems & GraphItemTypes.Label) == GraphItemTypes.Label;
            }

            if (item is uxTH)
            {
                if ((ClickableItems & StripeTypes.Row) != StripeTypes.Row)
                {
                    return false;
                }
                return (ClickableRegions & tableHitTestResult.eSyd.AgWV()) == tableHitTestResult.eSyd.AgWV();
            }

            if (item is kxHu)
            {
                if ((ClickableItems & StripeTypes.Column) != StripeTypes.Column)
                {
                    return false;
                }
                return (ClickableRegions & tableHitTestResult.eSyd.AgWV()) == tableHitTestResult.eSyd.AgWV();
            }

            return false;
        }

        /// <summary>
        /// Double-click filter; by default the same rule as single clicks.
        /// </summary>
        protected virtual bool L0v1([Fxfb] qSyK tableHitTestResult)
        {
            return j0vJ(tableHitTestResult);
        }

        /// <summary>
        /// Returns label hits first and stripe-part hits after them, both for the single table node
        /// under the location and both passed through filter. Label hits come from every label of
        /// every stripe the nx1A enumerations yield for the table's U05K and m058, each checked
        /// with IsHit. Stripe-part hits come from the JgWK looked up on the node style's renderer.
        /// The result is lazy and is evaluated only while it is iterated.
        /// </summary>
        private IEnumerable<qSyK> FindHits([Fxfb] ex9E context, PointD location, [CanBeNull] Predicate<qSyK> filter = null)
        {
            INode tableNode = zSMb(Canvas, context, location);
            if (tableNode != null)
            {
                IEnumerable<qSyK> labelHits = nx1A.Hxkw(PxaH.ixa1<WxkL>(tableNode).U05K)
                    .Concat<MxHz>(nx1A.jxkx(PxaH.ixa1<WxkL>(tableNode).m058))
                    .SelectMany(stripe => stripe.Labels)
                    .Select(label => new qSyK(tableNode, label, null))
                    .Where(hit => IsHit(context, hit, location) && (filter == null || filter(hit)));

                // The renderer is cast to VxaX for the lookup, so a renderer that does not
                // implement it throws here rather than yielding no stripe hits.
                JgWK visualCreator = PxaH.TxaJ<JgWK>((VxaX) tableNode.Style.Renderer);
                IEnumerable<qSyK> stripeHits = xxDX<qSyK>.YxDD;
                if (visualCreator != null)
                {
                    stripeHits = visualCreator.TgWj(g0lH, location, tableNode).Select(element => new qSyK(tableNode, element.zgW0, element)).Where(hit => filter == null || filter(hit));
                }
                return labelHits.Concat(stripeHits);
            }
            return xxDX<qSyK>.YxDD;
        }

        /// <summary>
        /// Moves the location by the point mxor.Rxoi derives from hit.MSy8's layout, then asks the
        /// label's ix1k hit-testable; a label without one is never hit.
        /// </summary>
        private bool IsHit(ex9E context, qSyK hit, PointD location)
        {
            PointD point = location - mxor.Rxoi(hit.MSy8.Layout);
            ix1k tableHitTestable = PxaH.TxaJ<ix1k>(hit.Item);

            return tableHitTestable != null && tableHitTestable.IsHit(context, point);
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AllowEditLabelOnDoubleClick
        {
            get
            {
                return allowEditLabelOnDoubleClick;
            }
            set
            {
                allowEditLabelOnDoubleClick = value;
            }
        }

        /// <summary>
        /// Clears only an existing stripe selection, so calling it before pSMr was ever read
        /// creates nothing.
        /// </summary>
        public virtual void o02j()
        {
            if (stripeSelection != null)
            {
                stripeSelection.Clear();
            }
        }

        /// <summary>
        /// For each graph node carrying a table, selects all rows and then all columns, each only
        /// if its type is in SelectableItems. Graph items are left alone; OnExecutedCommand selects
        /// those separately through the editor.
        /// </summary>
        public virtual void s02d()
        {
            ox6I graph = Xx6i.hx62(g0lH);
            if (graph != null)
            {
                foreach (INode element in graph.bS6c)
                {
                    WxkL table = PxaH.TxaJ<WxkL>(element);
                    if (table != null)
                    {
                        if ((SelectableItems & StripeTypes.Row) == StripeTypes.Row)
                        {
                            foreach (uxTH stripe in table.U05K.g05F)
                            {
                                SelectRows(stripe);
                            }
                        }

                        if ((SelectableItems & StripeTypes.Column) == StripeTypes.Column)
                        {
                            foreach (kxHu stripe in table.m058.F0ov)
                            {
                                SelectColumns(stripe);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recurses into the sub-rows before handling the row itself, so every descendant is
        /// visited. A row for which nx1A.ex1T is true is skipped itself, but its descendants are
        /// still selected.
        /// </summary>
        private void SelectRows(uxTH row)
        {
            foreach (uxTH stripe in row.g05F)
            {
                SelectRows(stripe);
            }

            if (nx1A.ex1T(row))
            {
                return;
            }

            pSMr.SetSelected(row, true);
        }

        /// <summary>
        /// Same depth-first walk as SelectRows for columns, skipping columns for which nx1A.kx1p is
        /// true.
        /// </summary>
        private void SelectColumns(kxHu column)
        {
            foreach (kxHu stripe in column.F0ov)
            {
                SelectColumns(stripe);
            }

            if (nx1A.kx1p(column))
            {
                return;
            }

            pSMr.SetSelected(column, true);
        }

        /// <summary>
        /// Snapshots the selected stripes that o0Oz accepts; with none, no event is raised.
        /// Otherwise DeletingSelection is raised with the live pSMr, and deletion runs inside a
        /// compound edit if undo support exists. For each affected table, selected columns and then
        /// selected rows are deselected and removed, walking the nx1A enumerations in reverse.
        /// Finally z0Tr runs, the edit is committed, and DeletedSelection is raised.
        /// </summary>
        public virtual void DeleteSelection()
        {
            // The list is a copy, because K0p3 deselects stripes and would otherwise change the
            // sequence being walked.
            var allItems = new List<MxHz>(pSMr.Where(o0Oz));

            if (allItems.Count > 0)
            {
                var args = new DVlX<MxHz>(E01X(), pSMr);
                x0OY(args);
                k3gA compoundEdit = BeginCompoundEdit("DeleteSelection");
                HashSet<WxkL> tables = new HashSet<WxkL>();
                foreach (MxHz stripe in allItems)
                {
                    tables.Add(stripe.O0o2);
                }
                // The set gives constant-time membership checks while each table's full stripe
                // enumeration is filtered.
                HashSet<MxHz> allItemsSet = new HashSet<MxHz>(allItems);
                foreach (WxkL table in tables)
                {
                    foreach (kxHu column in nx1A.jxkx(table.m058).Where(allItemsSet.Contains).Reverse())
                    {
                        pSMr.SetSelected(column, false);
                        K0p3(column);
                    }
                    foreach (uxTH row in nx1A.Hxkw(table.U05K).Where(allItemsSet.Contains).Reverse())
                    {
                        pSMr.SetSelected(row, false);
                        K0p3(row);
                    }
                }

                z0Tr();
                // The compound edit is null when no undo support was found, and then nothing is
                // committed.
                compoundEdit?.q0qE();
                f0Ou(args);
            }
        }

        /// <summary>
        /// Opens a compound edit named name on the undo support looked up from the installed
        /// context, or returns null when there is none.
        /// </summary>
        private k3gA BeginCompoundEdit(string name)
        {
            B3e4 undoSupport = GetUndoSupport();
            k3gA changeGroup = null;

            if (undoSupport != null)
            {
                changeGroup = undoSupport.b0qb(name, name);
            }
            return changeGroup;
        }

        private B3e4 GetUndoSupport()
        {
            return PxaH.TxaJ<B3e4>(g0lH);
        }

        protected virtual void x0OY([Fxfb] DVlX<MxHz> args)
        {
            DeletingSelection?.Invoke(this, args);
        }

        protected void WSeu([Fxfb] vxXj<GxZi> args)
        {
            DeletedItem?.Invoke(this, args);
        }

        private void OnDeletedLabel(GxZi item)
        {
            WSeu(new vxXj<GxZi>(item));
        }

        protected virtual void f0Ou([Fxfb] DVlX<MxHz> args)
        {
            DeletedSelection?.Invoke(this, args);
        }

        /// <summary>
        /// Returns silently if o0Oz rejects the stripe. The stripe is deselected before removal so
        /// that no selection indicator remains for a stripe that has left its table. Txky.jxk4 acts
        /// on the table and stripe, DeletedItem is raised, and Xx6i.hx6H is called on the context.
        /// </summary>
        public virtual void K0p3([Fxfb] MxHz stripe)
        {
            if (!o0Oz(stripe))
            {
                return;
            }
            // The table is read before the removal, while the stripe still reports it.
            WxkL table = stripe.O0o2;
            pSMr.SetSelected(stripe, false);

            Txky.jxk4(table, stripe);
            WSeu(new vxXj<GxZi>(stripe));

            Xx6i.hx6H(g0lH);
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public StripeTypes DeletableItems
        {
            get
            {
                return deletableItems;
            }
            set
            {
                deletableItems = value;
            }
        }

        /// <summary>
        /// Refuses deletion when Fx1m holds for Bx1h(stripe), Bx1h(stripe) has exactly one element
        /// in gx1F, and the stripe itself has none in gx1F. Otherwise the stripe's type must be in
        /// DeletableItems.
        /// </summary>
        protected virtual bool o0Oz([Fxfb] MxHz stripe)
        {
            if (nx1A.Fx1m(nx1A.Bx1h(stripe)) && nx1A.gx1F(nx1A.Bx1h(stripe)).Count() == 1 &&
                !nx1A.gx1F(stripe).Any())
            {
                return false;
            }
            return MatchesStripeTypes(DeletableItems, stripe);
        }

        /// <summary>
        /// A null item matches only when types is None; columns and rows need their own flag, and
        /// any other item never matches. Example: types = Row|Column with a kxHu gives true.
        /// </summary>
        private static bool MatchesStripeTypes(StripeTypes types, GxZi item)
        {
            if (item == null)
            {
                return types == StripeTypes.None;
            }
            if (item is kxHu)
            {
                return (types & StripeTypes.Column) != 0;
            }
            if (item is uxTH)
            {
                return (types & StripeTypes.Row) != 0;
            }
            return false;
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public StripeTypes SelectableItems
        {
            get
            {
                return selectableItems;
            }
            set
            {
                selectableItems = value;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public StripeTypes ClickSelectableItems
        {
            get
            {
                return clickSelectableItems;
            }
            set
            {
                clickSelectableItems = value;
            }
        }

        /// <summary>
        /// Needs both filters at once. Example: ClickSelectableItems = All and SelectableItems =
        /// Row give Row, so a column header hit is not click-selectable.
        /// </summary>
        private bool IsClickSelectableStripe(vgW3 hit)
        {
            if (hit == null)
            {
                return false;
            }
            return MatchesStripeTypes(ClickSelectableItems & SelectableItems, hit.zgW0);
        }

        /// <summary>
        /// Double-click counterpart of C0px; the result of HandleDoubleClick becomes the handled
        /// flag.
        /// </summary>
        protected virtual void n0pV([Fxfb] object sender, [Fxfb] f3bg e)
        {
            if (e.u3bM())
            {
                return;
            }
            e.u3bB(HandleDoubleClick(e.Context, e, e.Location, e.D3b0(), e.w3bR(), e.c3bK()));
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true), DefaultValue(true)]
        public bool AllowEditLabel
        {
            get
            {
                return allowEditLabel;
            }
            set
            {
                allowEditLabel = value;
            }
        }

        /// <summary>
        /// Scans the graph's nodes in order for the first one whose lookup yields this exact table.
        /// It returns null when this mode is not installed, no graph exists, or no node carries the
        /// table; several callers use null to mean the table is not displayed.
        /// </summary>
        [CanBeNull]
        private INode FindTableNode(WxkL table)
        {
            ox6I graph = Xx6i.hx62(g0lH);
            return graph == null ? null : graph.bS6c.FirstOrDefault(node => PxaH.TxaJ<WxkL>(node) == table);
        }

        /// <summary>
        /// Without a label in the args, a new label is added to the owner stripe, but only if that
        /// stripe's table is in the graph. A label owned by a stripe is edited, and anything else
        /// is ignored.
        /// </summary>
        private void EditOrAddLabel(gVLN cancelEventArgs)
        {
            var stripe = cancelEventArgs.Owner as MxHz;
            if (cancelEventArgs.Label == null)
            {
                if (stripe != null && FindTableNode(stripe.O0o2) != null)
                {
                    o0OT(stripe);
                }
            }
            else if (cancelEventArgs.Label.Owner is MxHz)
            {
                EditLabel(cancelEventArgs.Label);
            }
        }

        /// <summary>
        /// Returns the helper's task for the edit of the given label.
        /// </summary>
        [Fxfb]
        public virtual Task<sxyv> EditLabel([Fxfb] sxyv label)
        {
            return labelEditingHelper.b(label);
        }

        [DefaultValue(true), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AllowAddLabel
        {
            get
            {
                return allowAddLabel;
            }
            set
            {
                allowAddLabel = value;
            }
        }

        /// <summary>
        /// Casts the stripe to its zxZu owner form and passes it to the helper's a; the returned
        /// task comes from that call.
        /// </summary>
        [Fxfb]
        public virtual Task<sxyv> o0OT([Fxfb] MxHz stripe)
        {
            return labelEditingHelper.a((zxZu) stripe);
        }

        [Fxfb]
        public virtual Task<sxyv> AddLabel([Fxfb] zxZu owner)
        {
            return labelEditingHelper.c(owner);
        }

        [Fxfb, Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public dVfz MultiSelectionRecognizer
        {
            get
            {
                return multiSelectionRecognizer;
            }
            set
            {
                multiSelectionRecognizer = value;
            }
        }

        /// <summary>
        /// Read by IsClickSelectable: all regions of a hit must lie in this set before a click may
        /// select the stripe.
        /// </summary>
        [DefaultValue(yVzz.Header), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public yVzz ClickSelectableRegions
        {
            get
            {
                return clickSelectableRegions;
            }
            set
            {
                clickSelectableRegions = value;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public StripeTypes ClickableItems
        {
            get
            {
                return clickableItems;
            }
            set
            {
                clickableItems = value;
            }
        }

        /// <summary>
        /// Read by j0vJ: all regions of a hit must lie in this set before the item's click events
        /// are raised.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true), DefaultValue(yVzz.Header)]
        public yVzz ClickableRegions
        {
            get
            {
                return clickableRegions;
            }
            set
            {
                clickableRegions = value;
            }
        }

        [DefaultValue(true), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool SynchronizeWithGraphSelection
        {
            get
            {
                return synchronizeWithGraphSelection;
            }
            // While not installed the flag is only stored, and Install reads it. While installed,
            // switching on wraps the control's current selection, and switching off removes the
            // label selection installer, disposes the combined selection and gives the control
            // back its original selection.
            set
            {
                if (synchronizeWithGraphSelection != value)
                {
                    synchronizeWithGraphSelection = value;
                    if (g0lH != null)
                    {
                        var control = g0lH.Q0Zo as GraphControl;
                        if (synchronizeWithGraphSelection)
                        {
                            U3Bf selection = Xx6i.fx6J(g0lH);

                            InstallCombinedSelection(selection, control, Xx6i.hx62(g0lH));
                        }
                        else
                        {
                            UninstallLabelSelection();
                            if (combinedSelection != null)
                            {
                                combinedSelection.Dispose();
                                combinedSelection = null;
                            }
                            if (control != null)
                            {
                                control.Selection = originalSelection;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless both a selection and a GraphControl exist. The combined selection
        /// must be assigned before InstallLabelSelection, which only runs when combinedSelection is
        /// non-null and reads its labels. The control's Selection is replaced last, once the
        /// wrapper is fully set up.
        /// </summary>
        private void InstallCombinedSelection(U3Bf selection, GraphControl control, ox6I graph)
        {
            if (selection != null && control != null)
            {
                originalSelection = selection;
                uVGy newSelection = new uVGy(selection, pSMr);
                newSelection.a(gSML());
                combinedSelection = newSelection;
                combinedSelection.a(graph);
                InstallLabelSelection();
                control.Selection = combinedSelection;
            }
        }

        /// <summary>
        /// Whether label selection is kept in step with the graph selection; mSMy is the setter.
        /// </summary>
        public bool gSML()
        {
            return synchronizeLabelSelection;
        }

        /// <summary>
        /// A change is pushed straight into an existing combined selection; otherwise it applies at
        /// the next InstallCombinedSelection.
        /// </summary>
        public void mSMy(bool value)
        {
            if (synchronizeLabelSelection != value)
            {
                synchronizeLabelSelection = value;
                combinedSelection?.a(synchronizeLabelSelection);
            }
        }

        /// <summary>
        /// Reverses Install. Selection installers are detached and GraphChanged is unsubscribed.
        /// The combined selection is disposed and cut loose from its graph, the original control
        /// selection is restored and the stripe selection drops its graph. After base.Uninstall,
        /// editor integration is undone: commands move back to the local keyboard mode, local modes
        /// regain their saved Enabled state, editor click forwarding is removed, the local click
        /// mode is rehooked, and the deletion callback is removed.
        /// </summary>
        public override void Uninstall(ex9E context)
        {
            UninstallStripeSelection();
            UninstallLabelSelection();
            var control = context.Q0Zo as GraphControl;
            if (control != null)
            {
                control.GraphChanged -= OnGraphChanged;
            }

            if (combinedSelection != null)
            {
                combinedSelection.Dispose();
                combinedSelection.a((ox6I) null);
            }
            // Cleared even when it was already null, so a later Install always starts from a fresh
            // wrapper.
            combinedSelection = null;

            if (originalSelection != null && control != null)
            {
                control.Selection = originalSelection;
            }

            originalSelection = null;

            var selection = pSMr as JgTo;
            if (selection != null)
            {
                selection.Graph = null;
            }

            base.Uninstall(context);

            var geim = PxaH.TxaJ<GraphEditorInputMode>(context);
            if (geim != null)
            {
                E024(geim.KeyboardInputMode, KeyboardInputMode);
                KeyboardInputMode.Enabled = keyboardInputModeEnabled;
                RemoveEditorClickHandlers(geim);
                k0vt(null, ClickInputMode);
                ClickInputMode.Enabled = clickInputModeEnabled;
                k074(geim.TextEditorInputMode, TextEditorInputMode);
                TextEditorInputMode.Enabled = textEditorInputModeEnabled;
                geim.W3fq(OnDeletingSelection);
            }
        }

        /// <summary>
        /// Needs a canvas; without one no stripe selection indicators are installed.
        /// </summary>
        private void InstallStripeSelection()
        {
            if (Canvas != null)
            {
                stripeSelectionInstaller = CreateStripeSelectionInstaller();
            }
        }

        private void InstallLabelSelection()
        {
            if (Canvas != null && combinedSelection != null)
            {
                labelSelectionInstaller = CreateLabelSelectionInstaller();
            }
        }

        /// <summary>
        /// Created on first read through e0pg and kept for the life of this mode; Install and
        /// OnGraphChanged only change its Graph.
        /// </summary>
        [Fxfb]
        public lVG7 pSMr => stripeSelection ?? (stripeSelection = e0pg());

        [Fxfb]
        protected virtual lVG7 e0pg()
        {
            // The default selection is a JgTo with AllowMixedSelection off.
            return new JgTo
            {
                AllowMixedSelection = false,
            };
        }

        /// <summary>
        /// Setting StripeSelection subscribes the installer to row and column selection changes, so
        /// indicators follow the selection from then on.
        /// </summary>
        private StripeSelectionInstaller CreateStripeSelectionInstaller()
        {
            var installer = new StripeSelectionInstaller(this);
            installer.StripeSelection = pSMr;
            installer.Lg1b = Canvas?.InputModeGroup;
            return installer;
        }

        private LabelSelectionInstaller CreateLabelSelectionInstaller()
        {
            var installer = new LabelSelectionInstaller(this);
            installer.LabelSelection = combinedSelection.get_SelectedLabels();
            installer.Lg1b = Canvas?.InputModeGroup;
            return installer;
        }

        /// <summary>
        /// Assigning null unsubscribes the installer and removes its indicators before the
        /// reference is dropped.
        /// </summary>
        private void UninstallStripeSelection()
        {
            if (stripeSelectionInstaller != null)
            {
                stripeSelectionInstaller.StripeSelection = null;
                stripeSelectionInstaller = null;
            }
        }

        private void UninstallLabelSelection()
        {
            if (labelSelectionInstaller != null)
            {
                labelSelectionInstaller.LabelSelection = null;
                labelSelectionInstaller = null;
            }
        }

        /// <summary>
        /// Returns the first stripe part at the location whose stripe matches stripeTypes and whose
        /// regions all lie in regions, then applies filter if one was given. Example: regions =
        /// Header accepts a part reporting Header but not one reporting Header plus another region.
        /// Null means nothing matched or no table node was hit.
        /// </summary>
        [CanBeNull]
        public virtual vgW3 c0pS(PointD location, StripeTypes stripeTypes, yVzz regions, [CanBeNull] Predicate<vgW3> filter = null)
        {
            var tableNode = zSMb(Canvas, g0lH, location);
            if (tableNode != null)
            {
                JgWK visualCreator = PxaH.TxaJ<JgWK>(tableNode);
                if (visualCreator != null)
                {
                    return visualCreator.TgWj(g0lH, location, tableNode).FirstOrDefault(element =>
                    {
                        yVzz everyRegions = element.AgWV();
                        if (MatchesStripeType(element.zgW0, stripeTypes) && (everyRegions & regions) == everyRegions)
                        {
                            if (filter == null)
                            {
                                return true;
                            }
                            return filter(element);
                        }
                        return false;
                    });
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike MatchesStripeTypes, a stripe that is neither row nor column matches when types is
        /// None.
        /// </summary>
        private static bool MatchesStripeType(MxHz stripe, StripeTypes types)
        {
            if (stripe is kxHu)
            {
                return (types & StripeTypes.Column) != 0;
            }
            if (stripe is uxTH)
            {
                return (types & StripeTypes.Row) != 0;
            }
            return types == StripeTypes.None;
        }

        [Fxfb]
        public virtual IEnumerable<vgW3> n0p0(PointD location, StripeTypes stripeTypes, yVzz regions, [CanBeNull] Predicate<vgW3> filter = null)
        {
            return Txky.RxkN(location, stripeTypes, regions, Canvas, filter);
        }

        /// <summary>
        /// Returns null when the owner has no table. Without a size, the default comes from
        /// table.P050 for a kxHu owner and from table.s053 otherwise. The stripe is created by
        /// zxhi.axhp at the given index under owner, and the canvas is then told to update through
        /// rxNS.
        /// </summary>
        [CanBeNull]
        public virtual MxHz f0pe([Fxfb] MxHz owner, int index, double? size = null)
        {
            if (owner.O0o2 == null)
            {
                return null;
            }

            WxkL table = owner.O0o2;
            if (!size.HasValue)
            {
                size = owner is kxHu ? table.P050.Size : table.s053.Size;
            }

            INode tableNode = FindTableNode(table);
            MxHz resultStripe = zxhi.axhp(table, owner, index, size.Value, tableNode, g0lH);

            Canvas?.rxNS();
            return resultStripe;
        }

        /// <summary>
        /// Adds each child mode that its getter yields; reading the getters here also creates the
        /// defaults.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            rSgk resizeStripeInputMode = ResizeStripeInputMode;
            if (resizeStripeInputMode != null)
            {
                Add(resizeStripeInputMode);
            }

            Bg8w reparentInputMode = ReparentStripeInputMode;
            if (reparentInputMode != null)
            {
                Add(reparentInputMode);
            }

            wgXY labelDoubleClickInputMode = ClickInputMode;
            if (labelDoubleClickInputMode != null)
            {
                Add(labelDoubleClickInputMode);
            }

            tgFQ keyboardInputMode = KeyboardInputMode;
            if (keyboardInputMode != null)
            {
                Add(keyboardInputMode);
            }

            TextEditorInputMode textEditorInput = TextEditorInputMode;
            if (textEditorInput != null)
            {
                Add(textEditorInput);
            }

            mSLT dropInputMode = StripeDropInputMode;
            if (dropInputMode != null)
            {
                Add(dropInputMode);
            }
        }

        /// <summary>
        /// With an editor, each local mode's Enabled is saved before it is set false, so Uninstall
        /// can restore it. Commands move to the editor's keyboard mode, the local click mode is
        /// unhooked in favour of the editor's item click events, and the editor's deletion also
        /// calls DeleteSelection. Selection indicators, the stripe selection's graph, the optional
        /// combined selection and the GraphChanged subscription are set up after base.Install.
        /// </summary>
        public override void Install(ex9E context, CVaG controller)
        {
            GraphEditorInputMode geim = PxaH.TxaJ<GraphEditorInputMode>(context);

            if (geim != null)
            {
                E024(KeyboardInputMode, geim.KeyboardInputMode);
                keyboardInputModeEnabled = KeyboardInputMode.Enabled;
                KeyboardInputMode.Enabled = false;

                k0vt(ClickInputMode, null);
                clickInputModeEnabled = ClickInputMode.Enabled;
                ClickInputMode.Enabled = false;
                AddEditorClickHandlers(geim);

                k074(TextEditorInputMode, geim.TextEditorInputMode);
                textEditorInputModeEnabled = TextEditorInputMode.Enabled;
                TextEditorInputMode.Enabled = false;

                geim.K3fC(OnDeletingSelection);
            }

            base.Install(context, controller);

            InstallStripeSelection();

            var selection = pSMr as JgTo;
            if (selection != null)
            {
                selection.Graph = Xx6i.hx62(context);
            }

            var control = context.Q0Zo as GraphControl;
            if (SynchronizeWithGraphSelection)
            {
                InstallCombinedSelection(Xx6i.fx6J(context), control, Xx6i.hx62(context));
            }
            if (control != null)
            {
                control.GraphChanged += OnGraphChanged;
            }
        }

        /// <summary>
        /// Left and right single clicks go to C0px and left and right double clicks to n0pV, the
        /// same handlers the local click mode feeds.
        /// </summary>
        private void AddEditorClickHandlers(GraphEditorInputMode editor)
        {
            editor.ItemLeftDoubleClicked += n0pV;
            editor.ItemRightDoubleClicked += n0pV;
            editor.ItemRightClicked += C0px;
            editor.ItemLeftClicked += C0px;
        }

        private void RemoveEditorClickHandlers(GraphEditorInputMode editor)
        {
            editor.ItemLeftDoubleClicked -= n0pV;
            editor.ItemRightDoubleClicked -= n0pV;
            editor.ItemRightClicked -= C0px;
            editor.ItemLeftClicked -= C0px;
        }

        /// <summary>
        /// Stripes from the old graph cannot stay selected, so the selection is cleared before it
        /// is pointed at the new graph; a new value that is not an ox6I gives null.
        /// </summary>
        private void OnGraphChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (stripeSelection != null)
            {
                stripeSelection.Clear();
                var selection = stripeSelection as JgTo;
                if (selection != null)
                {
                    selection.Graph = e.NewValue as ox6I;
                }
            }
            if (combinedSelection != null)
            {
                combinedSelection.a(e.NewValue as ox6I);
            }
        }

        /// <summary>
        /// Deleting through the editor also deletes the selected stripes.
        /// </summary>
        private void OnDeletingSelection(object sender, DVlX<GxZi> e)
        {
            DeleteSelection();
        }

        /// <summary>
        /// Uses the context's node hit tester when one exists, and then does not fall back to the
        /// canvas. Either way only the first hit node is considered: it is returned if it carries a
        /// table, and otherwise null is returned, even if a table node lies beneath it. The canvas
        /// path considers only canvas objects whose user object is an INode.
        /// </summary>
        [CanBeNull]
        internal static INode zSMb(CanvasControl canvas, ex9E context, PointD location)
        {
            if (context != null)
            {
                G3Gs<INode> nodeHitTester = PxaH.TxaJ<G3Gs<INode>>(context);
                if (nodeHitTester != null)
                {
                    IEnumerator<INode> enumerator = nodeHitTester.d0Ox(context, location).GetEnumerator();
                    if (enumerator.MoveNext())
                    {
                        return PxaH.TxaJ<WxkL>(enumerator.Current) != null ? enumerator.Current : null;
                    }
                    return null;
                }
            }
            if (canvas != null)
            {
                IEnumerator<DV0m> enumerator =
                    canvas.MxNe(location, canvas.fxIn, canvasObject => canvasObject.UserObject is INode).GetEnumerator();
                if (enumerator.MoveNext())
                {
                    var node = enumerator.Current.UserObject as INode;
                    if (node != null && PxaH.TxaJ<WxkL>(node) != null)
                    {
                        return node;
                    }

                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Both this mode and, when present, the editor must allow editing on double click.
        /// </summary>
        private bool IsEditLabelOnDoubleClickAllowed()
        {
            GraphEditorInputMode editor = GetGraphEditorInputMode();
            return AllowEditLabelOnDoubleClick && (editor == null || editor.AllowEditLabelOnDoubleClick);
        }

        /// <summary>
        /// Raises the double-click events first and marks the args handled if a subscriber did.
        /// Otherwise, for a clickable left double click on a label or label owner, with
        /// double-click editing allowed, it tries the EditLabel command, and whether that ran
        /// becomes the handled state.
        /// </summary>
        protected virtual void J07j([Fxfb] qSyK tableHitTestResult, [Fxfb] f3bg args)
        {
            ESyl<GxZi> eventHandler = new ESyl<GxZi>(tableHitTestResult.Item, tableHitTestResult.eSyd, tableHitTestResult.MSy8, args.Context, args.Location, args.D3b0(), args.w3bR(), args.c3bK());
            if (!HandleDoubleClickOrTap(tableHitTestResult, eventHandler, null))
            {
                if (!args.u3bM())
                {
                    if (L0v1(tableHitTestResult))
                    {
                        GxZi item = tableHitTestResult.Item;
                        bool editLabelByClick = (args.w3bR() & WVdP.Left) == WVdP.Left && IsEditLabelOnDoubleClickAllowed() && (item is zxZu || item is sxyv);
                        if (editLabelByClick)
                        {
                            args.u3bB(M07l(item));
                        }
                    }
                }
            }
            else
            {
                args.u3bB(true);
            }
        }

        /// <summary>
        /// Unlike HandleSelectionClick this never changes the selection: it only raises the
        /// button-specific event, or for taps the double-tap event, followed by the general
        /// double-click event. A tap is rewritten as click args with no buttons that carry over its
        /// handled flag.
        /// </summary>
        private bool HandleDoubleClickOrTap(qSyK hit, [CanBeNull] ESyl<GxZi> clickArgs, [CanBeNull] oSyC<GxZi> tapArgs)
        {
            bool isClick = clickArgs != null;
            bool isTap = tapArgs != null;
            if (L0v1(hit))
            {
                if (isClick && (clickArgs.w3bR() & WVdP.Left) == WVdP.Left)
                {
                    Y023(clickArgs);
                }
                else if (isClick && (clickArgs.w3bR() & WVdP.Right) == WVdP.Right)
                {
                    B02V(clickArgs);
                }
                else if (isTap)
                {
                    c02g(tapArgs);
                    clickArgs = new ESyl<GxZi>(hit.Item, hit.eSyd, hit.MSy8, tapArgs.Context, tapArgs.Location, ModifierKeys.None, WVdP.None, tapArgs.HgFl());
                    clickArgs.u3bB(tapArgs.ngFL());
                }

                I02x(clickArgs);
            }
            return clickArgs.u3bM();
        }

        /// <summary>
        /// Tap version of J07j: there is no button to check, so any unhandled, clickable double tap
        /// on a label or label owner may start label editing.
        /// </summary>
        protected virtual void D07K([Fxfb] qSyK tableHitTestResult, [Fxfb] rgFf args)
        {
            oSyC<GxZi> eventHandler = new oSyC<GxZi>(tableHitTestResult.Item, tableHitTestResult.eSyd, tableHitTestResult.MSy8, args.Context, args.Location, args.HgFl());
            if (!HandleDoubleClickOrTap(tableHitTestResult, null, eventHandler))
            {
                if (!args.ngFL() && L0v1(tableHitTestResult))
                {
                    GxZi item = tableHitTestResult.Item;
                    bool editLabelByClick = IsEditLabelOnDoubleClickAllowed() && (item is zxZu || item is sxyv);
                    if (editLabelByClick)
                    {
                        args.ugFy(M07l(item));
                    }
                }
            }
            else
            {
                args.ugFy(true);
            }
        }

        /// <summary>
        /// Goes through the routed EditLabel command rather than the helper, so
        /// OnCanExecuteEditLabel and any other bindings decide. It returns false when the control
        /// is not a GraphControl or the command cannot execute.
        /// </summary>
        protected virtual bool M07l([Fxfb] GxZi item)
        {
            var control = g0lH.Q0Zo as GraphControl;
            if (control != null && GraphCommands.EditLabel.CanExecute(item, control))
            {
                GraphCommands.EditLabel.Execute(item, control);
                return true;
            }
            return false;
        }

        private GraphEditorInputMode GetGraphEditorInputMode()
        {
            if (g0lH != null)
            {
                return PxaH.TxaJ<GraphEditorInputMode>(g0lH);
            }
            return null;
        }

        /// <summary>
        /// All click raisers stop at the first subscriber, newest first, that marks the args
        /// handled.
        /// </summary>
        protected virtual void h02P([Fxfb] ESyl<GxZi> args)
        {
            RaiseUntilHandled(itemClickedHandler, args, eventArgs => eventArgs.u3bM());
        }

        protected virtual void q02E([Fxfb] ESyl<GxZi> args)
        {
            RaiseUntilHandled(itemLeftClickedHandler, args, eventArgs => eventArgs.u3bM());
        }

        protected virtual void l02c([Fxfb] ESyl<GxZi> args)
        {
            RaiseUntilHandled(itemRightClickedHandler, args, eventArgs => eventArgs.u3bM());
        }

        protected virtual void c02w([Fxfb] oSyC<GxZi> args)
        {
            // Tap raisers test handled through ngFL, the tap args' own flag.
            RaiseUntilHandled(itemTappedHandler, args, eventArgs => eventArgs.ngFL());
        }

        protected virtual void I02x([Fxfb] ESyl<GxZi> args)
        {
            RaiseUntilHandled(itemDoubleClickedHandler, args, eventArgs => eventArgs.u3bM());
        }

        protected virtual void Y023([Fxfb] ESyl<GxZi> args)
        {
            RaiseUntilHandled(itemLeftDoubleClickedHandler, args, eventArgs => eventArgs.u3bM());
        }

        protected virtual void B02V([Fxfb] ESyl<GxZi> args)
        {
            RaiseUntilHandled(itemRightDoubleClickedHandler, args, eventArgs => eventArgs.u3bM());
        }

        protected virtual void c02g([Fxfb] oSyC<GxZi> args)
        {
            RaiseUntilHandled(itemDoubleTappedHandler, args, eventArgs => eventArgs.ngFL());
        }

        #region Events

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<ESyl<GxZi>> ItemClicked
        {
            // Lock-free add: combines with the value last read and publishes with CompareExchange,
            // retrying with the fresh value if another thread changed the field in between.
            add
            {
                EventHandler<ESyl<GxZi>> itemClicked = itemClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler = itemClicked;
                    EventHandler<ESyl<GxZi>> combined = (EventHandler<ESyl<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemClicked = Interlocked.CompareExchange(ref itemClickedHandler, combined, eventHandler);
                    if (itemClicked == eventHandler)
                    {
                        return;
                    }
                }
            }
            // Remove uses the same retry loop as add; removing a handler that is not subscribed
            // leaves the list as it was.
            remove
            {
                EventHandler<ESyl<GxZi>> eventHandler = itemClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<ESyl<GxZi>> remaining = (EventHandler<ESyl<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemClickedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<ESyl<GxZi>> ItemLeftClicked
        {
            add
            {
                EventHandler<ESyl<GxZi>> itemLeftClicked = itemLeftClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler = itemLeftClicked;
                    EventHandler<ESyl<GxZi>> combined = (EventHandler<ESyl<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemLeftClicked = Interlocked.CompareExchange(ref itemLeftClickedHandler, combined, eventHandler);
                    if (itemLeftClicked == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<ESyl<GxZi>> eventHandler = itemLeftClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<ESyl<GxZi>> remaining = (EventHandler<ESyl<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemLeftClickedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<ESyl<GxZi>> ItemRightClicked
        {
            add
            {
                EventHandler<ESyl<GxZi>> itemRightClicked = itemRightClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler = itemRightClicked;
                    EventHandler<ESyl<GxZi>> combined = (EventHandler<ESyl<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemRightClicked = Interlocked.CompareExchange(ref itemRightClickedHandler, combined, eventHandler);
                    if (itemRightClicked == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<ESyl<GxZi>> eventHandler = itemRightClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<ESyl<GxZi>> remaining = (EventHandler<ESyl<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemRightClickedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<oSyC<GxZi>> ItemTapped
        {
            add
            {
                EventHandler<oSyC<GxZi>> itemTapped = itemTappedHandler;
                while (true)
                {
                    EventHandler<oSyC<GxZi>> eventHandler = itemTapped;
                    EventHandler<oSyC<GxZi>> combined = (EventHandler<oSyC<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemTapped = Interlocked.CompareExchange(ref itemTappedHandler, combined, eventHandler);
                    if (itemTapped == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<oSyC<GxZi>> eventHandler = itemTappedHandler;
                while (true)
                {
                    EventHandler<oSyC<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<oSyC<GxZi>> remaining = (EventHandler<oSyC<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemTappedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<ESyl<GxZi>> ItemDoubleClicked
        {
            add
            {
                EventHandler<ESyl<GxZi>> itemDoubleClicked = itemDoubleClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler = itemDoubleClicked;
                    EventHandler<ESyl<GxZi>> combined = (EventHandler<ESyl<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemDoubleClicked = Interlocked.CompareExchange(ref itemDoubleClickedHandler, combined, eventHandler);
                    if (itemDoubleClicked == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<ESyl<GxZi>> eventHandler = itemDoubleClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<ESyl<GxZi>> remaining = (EventHandler<ESyl<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemDoubleClickedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<ESyl<GxZi>> ItemLeftDoubleClicked
        {
            add
            {
                EventHandler<ESyl<GxZi>> itemLeftDoubleClicked = itemLeftDoubleClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler = itemLeftDoubleClicked;
                    EventHandler<ESyl<GxZi>> combined = (EventHandler<ESyl<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemLeftDoubleClicked = Interlocked.CompareExchange(ref itemLeftDoubleClickedHandler, combined, eventHandler);
                    if (itemLeftDoubleClicked == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<ESyl<GxZi>> eventHandler = itemLeftDoubleClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<ESyl<GxZi>> remaining = (EventHandler<ESyl<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemLeftDoubleClickedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<ESyl<GxZi>> ItemRightDoubleClicked
        {
            add
            {
                EventHandler<ESyl<GxZi>> itemRightDoubleClicked = itemRightDoubleClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler = itemRightDoubleClicked;
                    EventHandler<ESyl<GxZi>> combined = (EventHandler<ESyl<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemRightDoubleClicked = Interlocked.CompareExchange(ref itemRightDoubleClickedHandler, combined, eventHandler);
                    if (itemRightDoubleClicked == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<ESyl<GxZi>> eventHandler = itemRightDoubleClickedHandler;
                while (true)
                {
                    EventHandler<ESyl<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<ESyl<GxZi>> remaining = (EventHandler<ESyl<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemRightDoubleClickedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<oSyC<GxZi>> ItemDoubleTapped
        {
            add
            {
                EventHandler<oSyC<GxZi>> itemDoubleTapped = itemDoubleTappedHandler;
                while (true)
                {
                    EventHandler<oSyC<GxZi>> eventHandler = itemDoubleTapped;
                    EventHandler<oSyC<GxZi>> combined = (EventHandler<oSyC<GxZi>>) Delegate.Combine(eventHandler, value);
                    itemDoubleTapped = Interlocked.CompareExchange(ref itemDoubleTappedHandler, combined, eventHandler);
                    if (itemDoubleTapped == eventHandler)
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler<oSyC<GxZi>> eventHandler = itemDoubleTappedHandler;
                while (true)
                {
                    EventHandler<oSyC<GxZi>> eventHandler2 = eventHandler;
                    EventHandler<oSyC<GxZi>> remaining = (EventHandler<oSyC<GxZi>>) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref itemDoubleTappedHandler, remaining, eventHandler2);
                    if (eventHandler == eventHandler2)
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        private class LabelEditingHelper : yVLd
        {
            private readonly eSeI tableInputMode;

            /// <summary>
            /// Reports the start of text editing as LabelTextEditingStarted on the outer mode.
            /// </summary>
            protected override void n06F(sxyv label)
            {
                tableInputMode.f0OX(new ExXQ(label, label.Owner));
            }

            protected override void u06h(sxyv label)
            {
                tableInputMode.t0OD(new ExXQ(label, label.Owner));
            }

            private sxyv GetPlacedLabel(sxyv label, zxZu owner)
            {
                if (label.LayoutParameter.S0L2(label))
                {
                    return label;
                }
                MxHz stripe = owner as MxHz;
                if (stripe == null)
                {
                    return label;
                }
                WxkL table = stripe.O0o2;
                INode element = tableInputMode.FindTableNode(table);
                S3Co dummyOwner = new S3Co
                {
                    O3CO = hx8r.Mx8Q(stripe, typeof(MxHz))
                };
                RectD bounds = nx1A.mxke(stripe, element);
                dummyOwner.Layout = (GxoV) bounds;
                dummyOwner.Tag = stripe.Tag;
                return new StripeLabelWrapper(dummyOwner, label);
            }

            /// <summary>
            /// Editing and adding predicates are the outer mode's H07W and H0ON. BVLQ is true for
            /// labels not owned by a stripe and for stripe labels whose table has no node in the
            /// graph.
            /// </summary>
            public LabelEditingHelper(eSeI inputMode)
            {
                tableInputMode = inputMode;
                dVL9 = inputMode.H07W;
                mVLC = inputMode.H0ON;
                BVLQ = label =>
                {
                    MxHz stripe = label.Owner as MxHz;
                    return stripe == null || tableInputMode.FindTableNode(stripe.O0o2) == null;
                };
            }

            /// <summary>
            /// Gets the editor geometry from the base for the placed label and, for a displayed
            /// stripe label, shifts its anchor by the table node's layout origin. Example: anchor
            /// (10, 5) with the node at (100, 200) gives (110, 205); width, height and up vector
            /// stay the same.
            /// </summary>
            protected override qxot H06Y(sxyv label)
            {
                sxyv placedLabel = GetPlacedLabel(label, label.Owner);
                if (placedLabel.Owner is MxHz stripe)
                {
                    INode node = tableInputMode.FindTableNode(stripe.O0o2);
                    if (node != null)
                    {
                        var qxot = base.H06Y(placedLabel);
                        return new m3lT(qxot.AnchorX + node.Layout.X, qxot.AnchorY + node.Layout.Y, qxot.Width, qxot.Height, qxot.UpX, qxot.UpY);
                    }
                }
                return base.H06Y(placedLabel);
            }

            /// <summary>
            /// Prefers the editor's text editor, because the local one is disabled while an editor
            /// is present.
            /// </summary>
            protected override TextEditorInputMode uz()
            {
                GraphEditorInputMode gim = PxaH.TxaJ<GraphEditorInputMode>(u2());
                if (gim != null)
                {
                    return gim.TextEditorInputMode;
                }
                return tableInputMode.TextEditorInputMode;
            }

            protected override void w06s(sxyv label, string text)
            {
                tableInputMode.v0Om(label, text);
            }

            protected override void S06n(YVZI args)
            {
                tableInputMode.F0Os(args);
            }

            protected override ex9E u2()
            {
                return tableInputMode.g0lH;
            }

            /// <summary>
            /// Stripes without a table get StripeLabelModel.North; otherwise the table supplies the
            /// parameter through Txky.cxkl.
            /// </summary>
            protected override Tx8L U06t(zxZu owner)
            {
                MxHz stripe = (MxHz) owner;
                if (stripe.O0o2 == null)
                {
                    return StripeLabelModel.North;
                }
                return Txky.cxkl(stripe.O0o2, stripe);
            }

            /// <summary>
            /// Stripes without a table get VoidLabelStyle.Instance; otherwise the table supplies
            /// the style through Txky.UxkZ.
            /// </summary>
            protected override WxZ6 e06u(zxZu owner)
            {
                MxHz stripe = (MxHz) owner;
                if (stripe.O0o2 == null)
                {
                    return VoidLabelStyle.Instance;
                }
                return Txky.UxkZ(stripe.O0o2, stripe);
            }

            protected override ex9E f06z()
            {
                return tableInputMode.E01X();
            }

            /// <summary>
            /// Creates a label only on a stripe that has a table. Empty text is accepted only when
            /// removal of empty labels is off, and it counts as on only if both modes enable it.
            /// Example: this mode true and editor false gives false, so an empty label is created.
            /// The size is preferredSize, or else Txky.dxkr's measurement. Null is returned
            /// whenever no label was made.
            /// </summary>
            protected override sxyv M0vW(zxZu owner, string text, SizeD? preferredSize, Tx8L layoutParameter, WxZ6 style, object tag)
            {
                sxyv createdLabel = null;
                bool removeEmptyLabels = tableInputMode.AutoRemoveEmptyLabels;
                var editor = tableInputMode.GetGraphEditorInputMode();
                if (editor != null)
                    removeEmptyLabels &= editor.AutoRemoveEmptyLabels;

                MxHz stripe = owner as MxHz;
                if (stripe != null && (text.Length > 0 || !removeEmptyLabels))
                {
                    WxkL table = stripe.O0o2;
                    if (table != null)
                    {
                        SizeD size = preferredSize.HasValue
                            ? preferredSize.Value
                            : Txky.dxkr(table, stripe, style, layoutParameter, text, tag);
                        createdLabel = table.AddLabel(stripe, text, layoutParameter, style, size, tag);
                    }
                }
                return createdLabel;
            }

            /// <summary>
            /// For a stripe whose table is not in the graph, the text is written straight onto a
            /// YxkF label and a change is reported. Otherwise unchanged text and ownerless labels
            /// are ignored. Empty text with removal on removes the label and raises DeletedItem.
            /// Any other text is set through the table, the preferred size is re-measured when the
            /// stripe kind's label defaults ask for it, a change is reported, and z0Tr runs.
            /// </summary>
            internal override void v0vP(sxyv label, string text)
            {
                MxHz ownerStripe = label.Owner as MxHz;
                bool notInGraph = false;
                if (ownerStripe != null)
                {
                    notInGraph = tableInputMode.FindTableNode(ownerStripe.O0o2) == null;
                }

                if (notInGraph)
                {
                    YxkF editableLabel = label as YxkF;
                    if (editableLabel != null)
                    {
                        editableLabel.Text = text;
                        I0vx(new ExXQ(label, ownerStripe));
                    }
                    return;
                }

                var removeEmptyLabels = tableInputMode.AutoRemoveEmptyLabels;
                var editor = tableInputMode.GetGraphEditorInputMode();
                if (editor != null)
                    removeEmptyLabels &= editor.AutoRemoveEmptyLabels;

                if (ownerStripe == null || label.Text == text)
                {
                    return;
                }

                WxkL table = ownerStripe.O0o2;
                if (table == null)
                {
                    return;
                }

                // Example: text "" with removal on in both modes removes the label; with either
                // mode off the label keeps an empty text.
                if (text.Length < 1 && removeEmptyLabels)
                {
                    table.Remove(label);
                    tableInputMode.OnDeletedLabel(label);
                    return;
                }

                table.P0od(label, text);
                kxlL labels = ownerStripe is kxHu ? table.P050.Labels : table.s053.Labels;
                if (labels.AutoAdjustPreferredSize)
                {
                    // Measured on the placed form, so the renderer sizes the label against the
                    // stripe rectangle rather than the bare stripe.
                    SizeD layoutSize = GetPreferredSize(GetPlacedLabel(label, label.Owner));
                    if (layoutSize != label.PreferredSize)
                    {
                        table.m0oL(label, layoutSize);
                    }
                }
                I0vx(new ExXQ(label, ownerStripe));
                tableInputMode.z0Tr();
            }

            /// <summary>
            /// Asks the label's own style renderer for its preferred size.
            /// </summary>
            public static SizeD GetPreferredSize(sxyv label)
            {
                WxZ6 style = label.Style;
                return style.Renderer.GetPreferredSize(label, style);
            }

            protected override void b0vE(gVLN args)
            {
                tableInputMode.S07T(args);
            }

            protected override void s0vc(gVLN args)
            {
                tableInputMode.z07p(args);
            }

            protected override void w0vw(ExXQ args)
            {
                tableInputMode.T05W(args);
            }

            protected override void I0vx(ExXQ args)
            {
                tableInputMode.E09u(args);
            }

            /// <summary>
            /// Returns the selected stripe-owned labels followed by the selected stripes; without a
            /// combined selection only stripes are returned.
            /// </summary>
            protected override IEnumerable<GxZi> e0v3()
            {
                IEnumerable<sxyv> selectedLabels = tableInputMode.combinedSelection != null
                    ? tableInputMode.combinedSelection.get_SelectedLabels().Where(label => label.Owner is MxHz)
                    : xxDX<sxyv>.YxDD;
                return selectedLabels.Cast<GxZi>().Concat(tableInputMode.pSMr);
            }

            private class StripeLabelWrapper : sxyv, GxZi, VxaX, Mxyi
            {
                private readonly zxZu owner;
                private readonly sxyv label;

                public StripeLabelWrapper(zxZu owner, sxyv label)
                {
                    this.owner = owner;
                    this.label = label;
                }

                public object Lookup(Type type)
                {
                    return label.Lookup(type);
                }

                public object Tag
                {
                    get { return label.Tag; }
                    set { label.Tag = value; }
                }

                public WxZ6 Style
                {
                    get { return label.Style; }
                }

                public SizeD PreferredSize
                {
                    get { return label.PreferredSize; }
                }

                public zxZu Owner
                {
                    get { return owner; }
                }

                public string Text
                {
                    get { return label.Text; }
                }

                public Tx8L LayoutParameter
                {
                    get { return label.LayoutParameter; }
                }
            }
        }

        /// <summary>
        /// Mirrors row and column selection changes into its J01f and r01d calls so that indicators
        /// appear and disappear with the selection.
        /// </summary>
        private class StripeSelectionInstaller : qg1c<MxHz>
        {
            private readonly eSeI tableInputMode;
            private lVG7 selection;

            public lVG7 StripeSelection
            {
                get
                {
                    return selection;
                }
                set
                {
                    // Switching selections unsubscribes from the old one and runs U0Au on it
                    // before subscribing to the new one and running m0AY.
                    if (selection != value)
                    {
                        if (selection != null)
                        {
                            U0Au(selection);
                            selection.SelectedRows.ItemSelectionChanged -= OnItemSelectionChanged<uxTH>;
                            selection.SelectedColumns.ItemSelectionChanged -= OnItemSelectionChanged<kxHu>;
                        }
                        selection = value;
                        if (selection != null)
                        {
                            selection.SelectedRows.ItemSelectionChanged += OnItemSelectionChanged<uxTH>;
                            selection.SelectedColumns.ItemSelectionChanged += OnItemSelectionChanged<kxHu>;
                            m0AY(selection);
                        }
                    }
                }
            }

            private void OnItemSelectionChanged<T>(object sender, cVGU<T> e)
                where T : MxHz
            {
                if (e.ItemSelected)
                {
                    J01f(e.Item);
                }
                else
                {
                    r01d(e.Item);
                }
            }

            /// <summary>
            /// When the base finds no stripe for a canvas object, searches the selected columns and
            /// then the selected rows for one whose c0OL result is that object.
            /// </summary>
            public override MxHz G0JL(DV0m canvasObject)
            {
                MxHz stripe = base.G0JL(canvasObject);
                if (stripe != null)
                {
                    return stripe;
                }
                foreach (kxHu column in StripeSelection.SelectedColumns)
                {
                    if (c0OL(column) == canvasObject)
                    {
                        return column;
                    }
                }
                foreach (uxTH row in StripeSelection.SelectedRows)
                {
                    if (c0OL(row) == canvasObject)
                    {
                        return row;
                    }
                }
                return null;
            }

            public StripeSelectionInstaller(eSeI inputMode)
            {
                tableInputMode = inputMode;
            }

            /// <summary>
            /// Creates an indicator only when the stripe's table is displayed and the stripe offers
            /// an xxA0; otherwise it returns null.
            /// </summary>
            protected override TV0D a0N3(MxHz stripe)
            {
                INode tableNode = tableInputMode.FindTableNode(stripe.O0o2);
                if (tableNode != null)
                {
                    xxA0 indicatorFactory = PxaH.TxaJ<xxA0>(stripe);
                    if (indicatorFactory != null)
                    {
                        return new SelectionIndicatorInstaller(indicatorFactory.F057(tableInputMode.g0lH, tableNode, JVU2.Selection));
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the same visual creator for every item, reports true from E06I for any canvas
        /// object, and supplies fixed bounds, visibility and hit-test providers.
        /// </summary>
        private class SelectionIndicatorInstaller : TV0D
        {
            private readonly mx2Q visualCreator;

            public SelectionIndicatorInstaller([Fxfb] mx2Q visualCreator)
            {
                this.visualCreator = visualCreator;
            }

            public mx2Q GetVisualCreator(object item)
            {
                return visualCreator;
            }

            public bool E06I(rxOl context, DV0m canvasObject)
            {
                return true;
            }

            public Lx1I GetBoundsProvider(object item)
            {
                return kxT5.CxTQ;
            }

            public v3CP GetVisibilityTestable(object item)
            {
                return B375.J374;
            }

            public ix1k GetHitTestable(object item)
            {
                return Vxka.Yxkf;
            }
        }

        /// <summary>
        /// Adds and removes selection indicators for labels owned by stripes. trackedLabels records
        /// every label passed to J01f, so that a label whose Owner later reads null can still be
        /// taken out.
        /// </summary>
        private class LabelSelectionInstaller : qg1c<sxyv>
        {
            private readonly eSeI tableInputMode;
            private VVGO<sxyv> selection;
            private readonly HashSet<sxyv> trackedLabels = new HashSet<sxyv>();

            public LabelSelectionInstaller(eSeI inputMode)
            {
                tableInputMode = inputMode;
            }

            public VVGO<sxyv> LabelSelection
            {
                get
                {
                    return selection;
                }
                set
                {
                    if (selection != value)
                    {
                        if (selection != null)
                        {
                            U0Au(selection);
                            selection.ItemSelectionChanged -= OnLabelSelectionChanged<sxyv>;
                        }
                        selection = value;
                        if (selection != null)
                        {
                            selection.ItemSelectionChanged += OnLabelSelectionChanged<sxyv>;
                            m0AY(selection);
                        }
                    }
                }
            }

            private void OnLabelSelectionChanged<T>(object sender, cVGU<T> e)
                where T : sxyv
            {
                // Labels owned by anything other than a stripe are ignored, except that an
                // ownerless label is removed if it was tracked.
                if (e.Item.Owner is MxHz)
                {
                    if (e.ItemSelected)
                    {
                        J01f(e.Item);
                    }
                    else
                    {
                        r01d(e.Item);
                    }
                }
                else if (e.Item.Owner == null && trackedLabels.Contains(e.Item))
                {
                    r01d(e.Item);
                }
            }

            public override void J01f(sxyv label)
            {
                trackedLabels.Add(label);
                base.J01f(label);
            }

            public override void r01d(sxyv label)
            {
                trackedLabels.Remove(label);
                base.r01d(label);
            }

            public override sxyv G0JL(DV0m canvasObject)
            {
                sxyv label = base.G0JL(canvasObject);
                if (label != null)
                {
                    return label;
                }

                // The fallback search considers only selected labels owned by stripes.
                foreach (sxyv selectedLabel in LabelSelection.Where(item => item.Owner is MxHz))
                {
                    if (c0OL(selectedLabel) == canvasObject)
                    {
                        return selectedLabel;
                    }
                }
                return null;
            }

            /// <summary>
            /// Casts the owner to MxHz without a check, so it is only valid for stripe-owned
            /// labels, the only kind the selection handler passes to J01f. A visual creator that
            /// already implements TV0D is used as it is; any other is wrapped in a
            /// SelectionIndicatorInstaller.
            /// </summary>
            protected override TV0D a0N3(sxyv label)
            {
                INode tableNode = tableInputMode.FindTableNode(((MxHz) label.Owner).O0o2);
                if (tableNode != null)
                {
                    xxA0 indicatorFactory = PxaH.TxaJ<xxA0>(label);
                    if (indicatorFactory != null)
                    {
                        mx2Q visualCreator = indicatorFactory.F057(tableInputMode.g0lH, tableNode, JVU2.Selection);
                        TV0D installer = visualCreator as TV0D;
                        if (installer == null)
                        {
                            return new SelectionIndicatorInstaller(visualCreator);
                        }
                        return installer;
                    }
                }
                return null;
            }
        }
    }
}
