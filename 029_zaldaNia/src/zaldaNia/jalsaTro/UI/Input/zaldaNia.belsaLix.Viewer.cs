/*
 * Provides keyboard navigation over the items of a graph in a GraphControl, plus commands that
 * expand, collapse, enter and exit group nodes of a folding view. Install attaches the WPF command
 * bindings to the control and Uninstall detaches them, while AvailableCommands keeps the bindings
 * in step when commands are added or removed later. Navigation commands become a direction;
 * FindNextItem scores candidates by a direction-weighted distance, and Navigate makes the winner
 * current, may select it and scrolls nodes into view. Group commands resolve nodes from the
 * parameter, selection or current item, change the IFoldingView, raise paired events and fit the
 * content.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Linq;
using System.ComponentModel;
using zaldaNia.jalsaTro.UI.Model;
using System.Reflection;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Input mode that keeps the same binding objects in commandBindings and in the GraphControl's
    /// CommandBindings, so removal by reference works in both places. Graph, Selection and
    /// InputModeContext are read on each call rather than cached, so lookups follow whatever
    /// context the mode is installed in.
    /// </summary>
    public class GroupNavigationInputMode: zaldaNia.Canvas.Input.InputModeBase
    {
        /// <summary>
        /// Set once the SelectableItems setter has run, even if it stored the default value;
        /// IsSelectableItem then combines the type check with any predicate from ItemFilters
        /// instead of using the predicate alone.
        /// </summary>
        private bool selectableItemsSet;
        /// <summary>
        /// Set once the NavigableItems setter has run; IsNavigableItem uses it in the same way to
        /// decide whether the NavigableItems type check still applies when an ItemFilters predicate
        /// exists.
        /// </summary>
        private bool navigableItemsSet;
        /// <summary>
        /// Observable list of the commands this mode answers; its ItemAdded and ItemRemoved events
        /// drive OnCommandAdded and OnCommandRemoved after construction.
        /// </summary>
        private readonly DefaultCollectionModel<ICommand> availableCommands;
        /// <summary>
        /// Anchor used by AdjustGroupNodeLocation when a group changes size; None makes that method
        /// return at once.
        /// </summary>
        private NodeAlignmentPolicy alignmentPolicy;
        /// <summary>
        /// Control that currently holds this mode's bindings; changed only through
        /// ChangeGraphControl so the bindings move along with it.
        /// </summary>
        private GraphControl graphControl;private bool useCurrentItemForCommands=false;
        
        /// <summary>
        /// Explicitly assigned selection and graph; while null, the Selection and Graph getters
        /// fall back to a lookup on InputModeContext.
        /// </summary>
        private zaldaNia.jalsaTro.UI.Model.ISelectionModel selection;private IGraph graph;
        
        /// <summary>
        /// Item types that arrow, focus and page commands may move to; None makes
        /// OnNavigationCanExecute report false and the execute handlers return unhandled. Setting
        /// it also marks it as explicitly set for IsNavigableItem.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public zaldaNia.jalsaTro.UI.Model.GraphItemTypes
        NavigableItems {
            get {
                return navigableItems;
            }
            set {
                navigableItemsSet = true;
                navigableItems = value;
            }
        }
        
        /// <summary>
        /// Item types that MoveTo and ExtendSelectionTo may select; a navigated item that fails
        /// IsSelectableItem still becomes current but is not selected.
        /// </summary>
        [DefaultValue(zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node)]
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public zaldaNia.jalsaTro.UI.Model.GraphItemTypes
         SelectableItems {
            get {
                return selectableItems;
            }
            set {
                selectableItemsSet = true;
                selectableItems = value;
            }
        }
        
        /// <summary>
        /// How a group node is repositioned after collapsing or expanding so that one anchor point
        /// of its old and new bounds coincides; None leaves the location as the folding view
        /// produced it.
        /// </summary>
        [DefaultValue(NodeAlignmentPolicy.None)]
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public NodeAlignmentPolicy AutoGroupNodeAlignmentPolicy { get { return alignmentPolicy; } set { alignmentPolicy = value; } }
        /// <summary>
        /// Binds to the control only when the context's canvas is a GraphControl; for other
        /// canvases no bindings are attached and GraphControl stays as it was.
        /// </summary>
        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            
            if (context.CanvasControl is GraphControl) {
                ChangeGraphControl((GraphControl) context.CanvasControl);
            }
        }
        /// <summary>
        /// Detaches the bindings before the base class uninstalls, while the control reference is
        /// still held.
        /// </summary>
        public override void Uninstall(IInputModeContext context)
        {
            ChangeGraphControl(null);
            base.Uninstall(context);
        }
        /// <summary>
        /// Assigning a different control moves all bindings from the old control to the new one;
        /// assigning the same control does nothing.
        /// </summary>
        public GraphControl GraphControl
        {
            get
            {
                return graphControl;
            }
            set
            {
                
                if (graphControl != value) {
                    ChangeGraphControl(value);
                }
            }
        }
        
        /// <summary>
        /// Permission flags read by the default CanCollapseGroup, CanExpandGroup, CanEnterGroup and
        /// CanExitGroup; all start as true.
        /// </summary>
        private bool collapsingGroupsAllowed=true;
        
        private bool expandingGroupsAllowed=true,enteringGroupsAllowed=true,exitingGroupAllowed=true;
        
        /// <summary>
        /// Both item type sets default to Node, matching the DefaultValue attributes, so out of the
        /// box only nodes are navigated and selected.
        /// </summary>
        private zaldaNia.jalsaTro.UI.Model.GraphItemTypes navigableItems=zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node,selectableItems=zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node;
        
        
        /// <summary>
        /// The list capacity of 10 is only an initial size; the constructor adds 23 bindings and
        /// the list grows as needed.
        /// </summary>
        private readonly IList<CommandBinding>commandBindings = new List<CommandBinding>(10);
        
        /// <summary>
        /// fitContentAfterGroupActions gates FitContent; ensureNodeVisible makes Navigate scroll a
        /// newly current node into view and is not reassigned anywhere in this class.
        /// </summary>
        private bool fitContentAfterGroupActions=true,ensureNodeVisible=true;
        
        /// <summary>
        /// Registers six move, six focus-move, six selection-extending and five group commands,
        /// then copies each bound command into availableCommands.
        /// </summary>
        public GroupNavigationInputMode()
        {
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveLeft, OnMoveExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveRight, OnMoveExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveUp, OnMoveExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveDown, OnMoveExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveToPageUp, OnMoveExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveToPageDown, OnMoveExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveFocusBack, OnMoveFocusExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveFocusForward, OnMoveFocusExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveFocusUp, OnMoveFocusExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveFocusDown, OnMoveFocusExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveFocusPageDown, OnMoveFocusExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.MoveFocusPageUp, OnMoveFocusExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.ExtendSelectionLeft, OnExtendSelectionExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.ExtendSelectionRight, OnExtendSelectionExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.ExtendSelectionUp, OnExtendSelectionExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.ExtendSelectionDown, OnExtendSelectionExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.SelectToPageUp, OnExtendSelectionExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(ComponentCommands.SelectToPageDown, OnExtendSelectionExecuted, OnNavigationCanExecute));
            commandBindings.Add(new CommandBinding(GraphCommands.CollapseGroupCommand, OnGroupCommandExecuted, OnGroupCommandCanExecute));
            commandBindings.Add(new CommandBinding(GraphCommands.EnterGroupCommand, OnGroupCommandExecuted, OnGroupCommandCanExecute));
            commandBindings.Add(new CommandBinding(GraphCommands.ExitGroupCommand, OnGroupCommandExecuted, OnGroupCommandCanExecute));
            commandBindings.Add(new CommandBinding(GraphCommands.ExpandGroupCommand, OnGroupCommandExecuted, OnGroupCommandCanExecute));
            commandBindings.Add(new CommandBinding(GraphCommands.ToggleGroupStateCommand, OnGroupCommandExecuted, OnGroupCommandCanExecute));
            // The collection is filled before its events are subscribed, so these initial adds do
            // not reach OnCommandAdded, which would otherwise create a second binding for each
            // command.
            availableCommands = new DefaultCollectionModel<ICommand>();
            foreach (CommandBinding binding in commandBindings) {
                availableCommands.Add(binding.Command);
            }
            availableCommands.ItemAdded += new SelectionChangedHandler<ICommand>(OnCommandAdded);
            availableCommands.ItemRemoved += new SelectionChangedHandler<ICommand>(OnCommandRemoved);
        }
        /// <summary>
        /// Creates a binding for a navigation command newly added to AvailableCommands and, when a
        /// control is attached, registers it there too. The handler is chosen by command group, for
        /// example ExtendSelectionUp gets OnExtendSelectionExecuted. Adding any other command,
        /// including the group commands, leaves executed null and creates no binding.
        /// </summary>
        private void OnCommandAdded(object sender, ItemEventArgs<ICommand> args)
        {
            ICommand command = args.Item;
            ExecutedRoutedEventHandler executed = null;
            
            CanExecuteRoutedEventHandler canExecute = null;
            if (command == ComponentCommands.ExtendSelectionDown || command == ComponentCommands.ExtendSelectionLeft || command == ComponentCommands.ExtendSelectionRight || command == ComponentCommands.ExtendSelectionUp || command == ComponentCommands.SelectToPageDown || command == ComponentCommands.SelectToPageUp) {
                executed = new ExecutedRoutedEventHandler(OnExtendSelectionExecuted);
                canExecute = new CanExecuteRoutedEventHandler(OnNavigationCanExecute);
            } else if (command == ComponentCommands.MoveFocusBack || command == ComponentCommands.MoveFocusForward || command == ComponentCommands.MoveFocusUp || command == ComponentCommands.MoveFocusDown || command == ComponentCommands.MoveFocusPageDown || command == ComponentCommands.MoveFocusPageUp) {
                executed = new ExecutedRoutedEventHandler(OnMoveFocusExecuted);
                canExecute = new CanExecuteRoutedEventHandler(OnNavigationCanExecute);
            } else if (command == ComponentCommands.MoveLeft || command == ComponentCommands.MoveRight || command == ComponentCommands.MoveUp || command == ComponentCommands.MoveDown || command == ComponentCommands.MoveToPageUp || command == ComponentCommands.MoveToPageDown) {
                executed = new ExecutedRoutedEventHandler(OnMoveExecuted);
                canExecute = new CanExecuteRoutedEventHandler(OnNavigationCanExecute);
            }
            
            // Only a recognized navigation command reaches here; the binding goes into
            // commandBindings so a later ChangeGraphControl carries it to a new control.
            if (executed != null) {
                CommandBinding binding = new CommandBinding(command, executed, canExecute);
                commandBindings.Add(binding);
                if (graphControl != null) {
                    graphControl.CommandBindings.Add(binding);
                }
            }
        }
        
        /// <summary>
        /// Removes every binding whose command matches the removed one, from the local list and
        /// from the attached control. The loop walks an array copy because commandBindings is
        /// modified inside it, which would break enumeration of the list itself.
        /// </summary>
        private void OnCommandRemoved(object sender, ItemEventArgs<ICommand> args)
        {
            ICommand command = args.Item;
            CommandBinding binding;
            CommandBinding[] bindings = commandBindings.ToArray();
            for (int index = 0; index < bindings.Length; index++) {
                binding=bindings[index];
                if (command == binding.Command) {
                    commandBindings.Remove(binding);
                    if (graphControl != null) {
                        graphControl.CommandBindings.Remove(binding);
                    }
                }
            }
        }
        
        /// <summary>
        /// Exposes the live command collection; adding or removing items here changes which
        /// bindings exist on the control.
        /// </summary>
        public ICollection<ICommand> AvailableCommands
        {
            get {
                return availableCommands;
            }
        }
        /// <summary>
        /// Both can-execute handlers test Enabled, so WPF is asked to re-query command state
        /// whenever the mode is switched on or off.
        /// </summary>
        protected override void OnEnabled()
        {
            base.OnEnabled();
            CommandManager.InvalidateRequerySuggested();
        }
        protected override void OnDisabled()
        {
            base.OnDisabled();
            CommandManager.InvalidateRequerySuggested();
        }
        
        /// <summary>
        /// Reports whether a group command can run. When the mode is disabled or no graph is found,
        /// args is left untouched so the query keeps routing. Each branch marks the query handled,
        /// and a missing IFoldingView always yields false.
        /// </summary>
        private void OnGroupCommandCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (!Enabled || Graph == null) {
                return;
            }
            
            // Expand is possible if at least one candidate node is in the graph, visible in the
            // view, not yet expanded and accepted by CanExpandGroup; FirstOrDefault stops at the
            // first match.
            if (args.Command == GraphCommands.ExpandGroupCommand) {
                IEnumerable<INode> nodes;
                IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
                if (view == null) {
                    args.CanExecute = false;
                    args.Handled = true;
                    return;
                }
                // The final argument false is passed for this can-execute query, while
                // OnGroupCommandExecuted passes true when resolving nodes for execution.
                nodes = GetNodes(args.Parameter, UseCurrentItemForCommands, false);
                args.CanExecute = nodes.FirstOrDefault(node => Graph.Contains(node) &&
                                                    view.IsItemVisible(node) && !view.IsExpanded(node) && CanExpandGroup(node)) != null;
                args.Handled = true;
            } else
                if (args.Command == GraphCommands.EnterGroupCommand) {
                    // Entering needs a single node. A node of the view's hierarchy is checked
                    // through its master item, a node of the master hierarchy is checked directly,
                    // and any other node or a null one gives false.
                    IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
                    if (view == null || !EnteringGroupsAllowed) {
                        args.CanExecute = false;
                        args.Handled = true;
                        return;
                    }
                    INode node = GetNode(args.Parameter, UseCurrentItemForCommands);
                    if (node != null) {
                        if (view.Hierarchy.Contains(node)) {
                            args.CanExecute = !view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(node)) && CanEnterGroup(node);
                        } else
                            if (view.Manager.MasterHierarchy.Contains(node)) {
                                args.CanExecute = !view.Manager.MasterHierarchy.IsLeaf(node) && CanEnterGroup(node);
                            } else {
                                args.CanExecute = false;
                            }
                    } else {
                        args.CanExecute = false;
                    }
                    args.Handled = true;
                } else
                    if (args.Command == GraphCommands.ExitGroupCommand) {
                        // Exiting is possible only while the view's local root is not the master
                        // hierarchy's root, that is, while some group has been entered.
                        IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
                        if (view == null || !ExitingGroupAllowed) {
                            args.CanExecute = false;
                            args.Handled = true;
                            return;
                        }
                        args.CanExecute = (view.LocalRoot != view.Manager.MasterHierarchy.Root) && CanExitGroup();
                        args.Handled = true;
                    } else
                        if (args.Command == GraphCommands.CollapseGroupCommand) {
                            IEnumerable<INode> nodes;
                            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
                            if (view == null) {
                                args.CanExecute = false;
                                args.Handled = true;
                                return;
                            }
                            nodes = GetNodes(args.Parameter, UseCurrentItemForCommands, false);
                            args.CanExecute = nodes.FirstOrDefault(node => Graph.Contains(node) &&
                                                                !view.Hierarchy.IsLeaf(node) && view.IsExpanded(node) && CanCollapseGroup(node)) != null;
                            args.Handled = true;
                        } else
                            if (args.Command == GraphCommands.ToggleGroupStateCommand) {
                                IEnumerable<INode> nodes;
                                IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
                                if (view == null) {
                                    args.CanExecute = false;
                                    args.Handled = true;
                                    return;
                                }
                                nodes = GetNodes(args.Parameter, UseCurrentItemForCommands, false);
                                args.CanExecute = nodes.FirstOrDefault(node => Graph.Contains(node) &&
                                                                !view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(node)) && CanToggleGroup(node)) != null;
                                args.Handled = true;
                            }
        }
        
        /// <summary>
        /// Dispatches a group command to the matching action. An unknown command returns early with
        /// Handled untouched so other bindings can still receive it.
        /// </summary>
        private void OnGroupCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (args.Command == GraphCommands.ExpandGroupCommand)
                ExpandGroups(GetNodes(args.Parameter, UseCurrentItemForCommands, true));
            else
                if (args.Command == GraphCommands.EnterGroupCommand)
                    EnterGroupOrSelected(GetNode(args.Parameter, UseCurrentItemForCommands));
                else
                    if (args.Command == GraphCommands.ExitGroupCommand)
                        ExitGroupIfAllowed();
                    else
                        if (args.Command == GraphCommands.ToggleGroupStateCommand)
                            ToggleGroups(GetNodes(args.Parameter, UseCurrentItemForCommands, true));
                        else
                            if (args.Command == GraphCommands.CollapseGroupCommand)
                                CollapseGroups(GetNodes(args.Parameter, UseCurrentItemForCommands, true));
                            else
                                return;
            args.Handled = true;
        }
        
        /// <summary>
        /// Passed to GetNodes and GetNode as useCurrentItem when a command parameter is resolved.
        /// Changing it re-queries command state only while the mode is installed and enabled.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public bool UseCurrentItemForCommands
        {
            get {
                return useCurrentItemForCommands;
            }
            set {
                if (useCurrentItemForCommands != value) {
                    useCurrentItemForCommands = value;
                    if (Installed && Enabled)
                        CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        /// <summary>
        /// Resolves a single target node from a command parameter through the shared InputModeBase
        /// helper, using this mode's Selection and GraphControl; may return null.
        /// </summary>
        [CanBeNull]private INode GetNode(object parameter, bool useCurrentItem)
        {
            return InputModeBase.GetNodeFromParameter(parameter, Selection, GraphControl, useCurrentItem);
        }
        /// <summary>
        /// Resolves the target nodes from a command parameter through the shared InputModeBase
        /// helper; callers iterate the result without a null check.
        /// </summary>
        [NotNull]private IEnumerable<INode> GetNodes(object parameter, bool useCurrentItem, bool forExecution)
        {
            return InputModeBase.GetNodesFromParameter(parameter, Selection, GraphControl, useCurrentItem, forExecution);
        }
        /// <summary>
        /// Returns the explicitly set selection if any, otherwise the ISelectionModel looked up
        /// from InputModeContext, or null when there is no context.
        /// </summary>
        [CanBeNull]public zaldaNia.jalsaTro.UI.Model.ISelectionModel Selection
        {
            get {
                zaldaNia.jalsaTro.UI.Model.ISelectionModel result = selection;
                
                if (result == null) {
                    if (InputModeContext != null) {
                        result = LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.ISelectionModel>(InputModeContext);
                    } else {
                        return null;
                    }
                }
                return result;
            }
            set {
                selection = value;
            }
        }
        
        /// <summary>
        /// Returns the explicitly set graph if any, otherwise the IGraph looked up from
        /// InputModeContext, or null when the mode has no context.
        /// </summary>
        [CanBeNull]public IGraph Graph
        {
            get {
                IGraph result = graph;
                if (result == null) {
                    if (InputModeContext != null) {
                        result = LookupExtensions.Get<IGraph>(InputModeContext);
                    } else {
                        return null;
                    }
                }
                return result;
            }
            set {
                graph = value;
            }
        }
        
        
        /// <summary>
        /// Expands only the first qualifying node and then stops, applying the same test as the
        /// can-execute check. For example, with three collapsed groups selected, one expand command
        /// opens the first of them.
        /// </summary>
        private void ExpandGroups([NotNull]IEnumerable<INode>nodes)
        {
            if (Graph == null) {
                return;
            }
            
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view == null) {
                return;
            }
            
            foreach (var node in nodes) {
                if (Graph.Contains(node) &&
                    view.IsItemVisible(node) && !view.IsExpanded(node) && CanExpandGroup(node)) {
                    ExpandGroup(node);
                    break;
                }
            }
        }
        /// <summary>
        /// With a null node, enters the first selected node that is a group in the master hierarchy
        /// and passes CanEnterGroup, then stops. With a given node, enters it when it is a non-leaf
        /// of the master hierarchy or when its master item is a non-leaf.
        /// </summary>
        private void EnterGroupOrSelected([CanBeNull]INode node)
        {
            if (Graph == null)
                return;
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view == null)
                return;
            if (node == null) {
                if (Selection != null) {
                    foreach (var selectedNode in Selection.SelectedNodes) {
                        if (view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(selectedNode))) {
                            continue;
                        }
                        if (CanEnterGroup(selectedNode)) {
                            EnterGroup(selectedNode);
                            return;
                        }
                    }
                }
                return;
            }
            if (view.Manager.MasterHierarchy.Contains(node)) {
                if (!view.Manager.MasterHierarchy.IsLeaf(node) && CanEnterGroup(node)) {
                    EnterGroup(node);
                }
            }
            if (view.Graph.Contains(node)) {
                if (!view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(node)) && CanEnterGroup(node)) {
                    EnterGroup(node);
                }
            }
        }
        
        /// <summary>
        /// Exits one level only when a group has been entered and CanExitGroup agrees.
        /// </summary>
        private void ExitGroupIfAllowed()
        {
            if (Graph == null) {
                return;
            }
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view != null) {
                if (view.LocalRoot != view.Manager.MasterHierarchy.Root) {
                    if (CanExitGroup()) {
                        ExitGroup();
                    }
                }
            }
        }
        /// <summary>
        /// Makes the chosen group the view's local root. A node of the view graph is mapped to its
        /// master item; a node of the master hierarchy is used as is, and that check runs second so
        /// it wins when both apply. Entering carries the old local root, Entered the new one.
        /// </summary>
        public virtual void EnterGroup(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            if (Graph == null) {
                return;
            }
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view != null) {
                INode newRoot = null;
                bool found = false;
                if (Graph.Contains(node) && !view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(node))) {
                    newRoot = view.FindMasterItem(node);
                    found = true;
                }
                if (view.Manager.MasterHierarchy.Contains(node) && !view.Manager.MasterHierarchy.IsLeaf(node)) {
                    newRoot = node;
                    found = true;
                }
                
                if (found) {
                    OnGroupEntering(new ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>(view.LocalRoot));
                    // The local root change and the recalculation of all group bounds run inside
                    // the SuspendAutoAdjust scope, which ends when the using block disposes it
                    // before the events and fitting run.
                    using (GroupNodeExtensions.SuspendAutoAdjust(view.ViewState)) {
                        view.LocalRoot = newRoot;
                        GroupNodeExtensions.UpdateAllGroupBounds(view.ViewState, InputModeContext2.Create(this));
                    }
                    
                    OnGroupEntered(new ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>(view.LocalRoot));
                    FitContent();
                }
            }
        }
        /// <summary>
        /// Fits the view after a group action unless the group navigation hook reports that fitting
        /// should be skipped for this context or FitContentAfterGroupActions is false. The
        /// control's FitGraphBoundsCommand is preferred; FitContent6 is used when that command
        /// cannot execute.
        /// </summary>
        protected virtual void FitContent()
        {
            ServiceRegistry.GroupNavigationHook service = ServiceRegistry.h().GetGroupNavigationHook();
            if (service.SkipsFitContent(InputModeContext)) {
                return;
            }
            if (FitContentAfterGroupActions) {
                if (zaldaNia.jalsaTro.UI.GraphControl.FitGraphBoundsCommand.CanExecute(null, GraphControl)) {
                    zaldaNia.jalsaTro.UI.GraphControl.FitGraphBoundsCommand.Execute(null, GraphControl);
                } else {
                    GraphControl.FitContent6();
                }
            }
        }
        /// <summary>
        /// Moves the local root up to its parent in the master hierarchy. Both the Exiting and
        /// Exited events carry the group that was left, and after the Exited event the navigation
        /// hook is told about the view and that group before the content is fitted.
        /// </summary>
        public virtual void ExitGroup()
        {
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view != null && view.Manager.MasterHierarchy.Root != view.LocalRoot) {
                INode exitedGroup = view.LocalRoot;
                OnGroupExiting(new ItemEventArgs<INode>(exitedGroup));
                using (GroupNodeExtensions.SuspendAutoAdjust(view.ViewState)) {
                    view.LocalRoot = view.Manager.MasterHierarchy.GetParent(view.LocalRoot);
                    GroupNodeExtensions.UpdateAllGroupBounds(view.ViewState);
                }
                
                OnGroupExited(new ItemEventArgs<INode>(exitedGroup));
                
                ServiceRegistry.h().GetGroupNavigationHook().OnGroupExited(InputModeContext, view, exitedGroup);
                FitContent();
            }
        }
        /// <summary>
        /// Extension point for entering; by default it returns the EnteringGroupsAllowed flag for
        /// every node.
        /// </summary>
        protected virtual bool CanEnterGroup(INode node)
        {
            return EnteringGroupsAllowed;
        }
        
        /// <summary>
        /// Checked by the can-execute handler for EnterGroupCommand before any node is examined,
        /// and by the default CanEnterGroup.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public bool EnteringGroupsAllowed
        {
            get {
                return enteringGroupsAllowed;
            }
            set {
                enteringGroupsAllowed = value;
            }
        }
        
        /// <summary>
        /// Read by the default CanCollapseGroup; overriding that method makes this flag irrelevant.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public bool CollapsingGroupsAllowed
        {
            get {
                return collapsingGroupsAllowed;
            }
            set {
                collapsingGroupsAllowed = value;
            }
        }
        
        /// <summary>
        /// Read by the default CanExpandGroup; overriding that method makes this flag irrelevant.
        /// </summary>
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public bool ExpandingGroupsAllowed
        {
            get {
                return expandingGroupsAllowed;
            }
            set {
                expandingGroupsAllowed = value;
            }
        }
        
        /// <summary>
        /// Checked by the can-execute handler for ExitGroupCommand and by the default CanExitGroup.
        /// </summary>
        [DefaultValue(true)]
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public bool ExitingGroupAllowed
        {
            get {
                return exitingGroupAllowed;
            }
            set {
                exitingGroupAllowed = value;
            }
        }
        
        /// <summary>
        /// When false, FitContent does nothing after entering, exiting, collapsing, expanding or
        /// resizing a group.
        /// </summary>
        [DefaultValue(true)]
        [Obfuscation(StripAfterObfuscation=false,Exclude = true)]public bool FitContentAfterGroupActions
        {
            get {
                return fitContentAfterGroupActions;
            }
            set {
                fitContentAfterGroupActions = value;
            }
        }
        
        /// <summary>
        /// Extension point for exiting; by default it returns the ExitingGroupAllowed flag.
        /// </summary>
        protected virtual bool CanExitGroup()
        {
            return ExitingGroupAllowed;
        }
        
        /// <summary>
        /// Flips every node in the list that is in the graph and a group in the master hierarchy:
        /// expanded ones collapse and collapsed ones expand, each only if the matching Can method
        /// allows it.
        /// </summary>
        private void ToggleGroups(IEnumerable<INode>nodes)
        {
            if (Graph == null) {
                return;
            }
            
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view == null) {
                return;
            }
            
            foreach (var node in nodes) {
                if (Graph.Contains(node)) {
                    if (view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(node))) {
                        continue;
                    }
                    if (view.IsExpanded(node)) {
                        if (CanCollapseGroup(node)) {
                            CollapseGroup(node);
                        }
                        continue;
                    }
                    if (CanExpandGroup(node)) {
                        ExpandGroup(node);
                    }
                }
            }
        }
        
        /// <summary>
        /// Expands a collapsed group and does nothing if it is already expanded. The parent is read
        /// before Expand, and the expand, relocation and bounds update run inside one
        /// SuspendAutoAdjust scope.
        /// </summary>
        public virtual void ExpandGroup(zaldaNia.jalsaTro.UI.Model.INode groupNode)
        {
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view != null && !view.IsExpanded(groupNode)) {
                OnGroupExpanding(new ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>(groupNode));
                var parent = view.Hierarchy.GetParent(groupNode);
                using (GroupNodeExtensions.SuspendAutoAdjust(view.ViewState)) {
                    view.Expand(groupNode);
                    AdjustGroupNodeLocation(false, groupNode);
                    UpdateBoundsAfterExpand(view, groupNode, parent);
                }
                
                OnGroupExpanded(new ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>(groupNode));
                FitContent();
            }
        }
        
        /// <summary>
        /// Recomputes group bounds from the innermost groups outwards, because
        /// GetDescendantsBottomUp lists descendants before their ancestors and each outer group's
        /// bounds depend on its children. Leaves are skipped. The last argument is true for
        /// groupNode only when it has a parent other than the hierarchy root, false for every
        /// descendant.
        /// </summary>
        private void UpdateBoundsAfterExpand(IFoldingView view,zaldaNia.jalsaTro.UI.Model.INode groupNode,zaldaNia.jalsaTro.UI.Model.INode parent)
        {
            var descendants = HierarchyExtensions.GetDescendantsBottomUp<INode>(view.Hierarchy, groupNode);
            foreach (var descendant in descendants) {
                if (view.Hierarchy.IsLeaf(descendant)) {
                    continue;
                }
                GroupNodeExtensions.UpdateGroupBounds(view.ViewState,InputModeContext2.Create(this),descendant,false);
            }
            if (parent == view.Hierarchy.Root) {
                GroupNodeExtensions.UpdateGroupBounds(view.ViewState,InputModeContext2.Create(this),groupNode,false);
            } else {
                GroupNodeExtensions.UpdateGroupBounds(view.ViewState,InputModeContext2.Create(this),groupNode,true);
            }
        }
        
        /// <summary>
        /// Paired before/after events for each group action; the before event fires ahead of any
        /// change to the view and the after event before content fitting.
        /// </summary>
        public event SelectionChangedHandler<INode> GroupCollapsing;
        
        public event SelectionChangedHandler<INode>
         GroupCollapsed;
        public event SelectionChangedHandler<INode>
        GroupExpanding;
        public event SelectionChangedHandler<INode>
         GroupExpanded;
        public event SelectionChangedHandler<INode> GroupEntering;
        
        public event SelectionChangedHandler<INode>
         GroupEntered;
        public event SelectionChangedHandler<INode> GroupExiting;
        
        public event SelectionChangedHandler<INode> GroupExited;
        
        /// <summary>
        /// Raises GroupCollapsed if any handler is attached; overriders should call the base method
        /// to keep the event firing.
        /// </summary>
        protected virtual void OnGroupCollapsed(ItemEventArgs<INode>argument)
        {
            if (GroupCollapsed != null) {
                GroupCollapsed(this, argument);
            }
        }
        
        protected virtual void OnGroupExpanded(ItemEventArgs<INode>argument)
        {
            if (GroupExpanded != null) {
                GroupExpanded(this, argument);
            }
        }
        
        protected virtual void OnGroupEntered(ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>argument)
        {
            if (GroupEntered != null) {
                GroupEntered(this, argument);
            }
        }
        
        protected virtual void OnGroupExited(ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>argument)
        {
            if (GroupExited != null) {
                GroupExited(this, argument);
            }
        }
        
        protected virtual void OnGroupCollapsing(ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>argument)
        {
            if (GroupCollapsing != null) {
                GroupCollapsing(this, argument);
            }
        }
        
        protected virtual void OnGroupExpanding(ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>argument)
        {
            if (GroupExpanding != null) {
                GroupExpanding(this, argument);
            }
        }
        
        protected virtual void OnGroupEntering(ItemEventArgs<INode>argument)
        {
            if (GroupEntering != null) {
                GroupEntering(this, argument);
            }
        }
        
        protected virtual void OnGroupExiting(ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>argument)
        {
            if (GroupExiting != null) {
                GroupExiting(this, argument);
            }
        }
        /// <summary>
        /// Extension point for expanding; by default it returns ExpandingGroupsAllowed for every
        /// node.
        /// </summary>
        protected virtual bool CanExpandGroup(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            return ExpandingGroupsAllowed;
        }
        /// <summary>
        /// Asks the permission for the action a toggle would perform on this node: CanCollapseGroup
        /// if it is expanded, CanExpandGroup otherwise, and false when the graph has no
        /// IFoldingView.
        /// </summary>
        protected virtual bool CanToggleGroup(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            var currentGraph = Graph;
            var view = LookupExtensions.Get<IFoldingView>(currentGraph);
            if (view != null) {
                if (view.IsExpanded(node)) {
                    return CanCollapseGroup(node);
                }
            } else {
                return false;
            }
            return CanExpandGroup(node);
        }
        
        /// <summary>
        /// Collapses every node in the list that is in the graph, is a group in the master
        /// hierarchy, is expanded and passes CanCollapseGroup.
        /// </summary>
        private void CollapseGroups([NotNull]IEnumerable<INode>nodes)
        {
            if (Graph == null) {
                return;
            }
            
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view == null) {
                return;
            }
            
            foreach (var node in nodes) {
                if (Graph.Contains(node)) {
                    if (view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(node))) {
                        continue;
                    }
                    if (view.IsExpanded(node) && CanCollapseGroup(node)) {
                        CollapseGroup(node);
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses a null parameter with useCurrentItem false, so the nodes come from whatever
        /// GetNodesFromParameter yields without a parameter.
        /// </summary>
        public virtual void CollapseSelectedGroups()
        {
            CollapseGroups(GetNodes(null, false, true));
        }
        
        
        public virtual void ExpandSelectedGroups()
        {
            ExpandGroups(GetNodes(null, false, true));
        }
        
        
        public virtual void EnterSelectedGroup()
        {
            EnterGroupOrSelected(null);
        }
        
        
        /// <summary>
        /// Collapses a group without first checking whether it is expanded. For a top-level group
        /// the collapse and relocation run directly; for a nested group they run inside a
        /// SuspendAutoAdjust scope together with an update of the parent's bounds.
        /// </summary>
        public virtual void CollapseGroup(zaldaNia.jalsaTro.UI.Model.INode groupNode)
        {
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            if (view != null) {
                OnGroupCollapsing(new ItemEventArgs<zaldaNia.jalsaTro.UI.Model.INode>(groupNode));
                var parent = view.Hierarchy.GetParent(groupNode);
                if (parent == view.Hierarchy.Root) {
                    view.Collapse(groupNode);
                    AdjustGroupNodeLocation(true, groupNode);
                } else {
                    using (GroupNodeExtensions.SuspendAutoAdjust(view.ViewState)) {
                        view.Collapse(groupNode);
                        AdjustGroupNodeLocation(true, groupNode);
                        GroupNodeExtensions.UpdateGroupBounds(view.ViewState, InputModeContext2.Create(this), parent, true);
                    }
                }
                
                OnGroupCollapsed(new ItemEventArgs<INode>(groupNode));
                FitContent();
            }
        }
        /// <summary>
        /// Repositions a group after its size changed so the anchor named by the alignment policy
        /// stays in place. Expanding aligns the current bounds with the stored master layout;
        /// collapsing aligns the collapsed size with the master item's layout.
        /// </summary>
        protected virtual void AdjustGroupNodeLocation(bool collapse, [NotNull] INode groupNode)
        {
            if (alignmentPolicy == NodeAlignmentPolicy.None) {
                return;
            }
            IFoldingView view = LookupExtensions.Get<IFoldingView>(Graph);
            
            if (!collapse) {
                // storedLayout is the master node's layout for this view node and currentLayout
                // the bounds right after expanding. delta moves the current anchor onto the stored
                // one: TopRight with stored (100,50,80,40) and current (0,0,200,120) gives anchors
                // (180,50) and (200,0), so delta is (-20,50) and newLocation (-20,50).
                zaldaNia.Canvas.Geometry.IRectangle storedLayout = view.Manager.GetMasterNode(new NodeKey(view, groupNode)).Layout;
                zaldaNia.Canvas.Geometry.IRectangle currentLayout = groupNode.Layout;
                PointD delta;
                PointD newLocation;
                switch (this.alignmentPolicy) {
                    case NodeAlignmentPolicy.TopLeft:
                        delta = RectangleExtensions.GetLocation(storedLayout) - RectangleExtensions.GetLocation(currentLayout);
                        newLocation = RectangleExtensions.GetLocation(storedLayout);
                        break;
                    case NodeAlignmentPolicy.TopRight:
                        delta = RectangleExtensions.GetTopRight(storedLayout) - RectangleExtensions.GetTopRight(currentLayout);
                        newLocation = RectangleExtensions.GetTopRight(storedLayout) - new PointD(currentLayout.Width, 0);
                        break;
                    case NodeAlignmentPolicy.BottomRight:
                        delta = RectangleExtensions.GetBottomRight(storedLayout) - RectangleExtensions.GetBottomRight(currentLayout);
                        newLocation = RectangleExtensions.GetBottomRight(storedLayout) - new PointD(currentLayout.Width, currentLayout.Height);
                        break;
                    case NodeAlignmentPolicy.BottomLeft:
                        delta = RectangleExtensions.GetBottomLeft(storedLayout) - RectangleExtensions.GetBottomLeft(currentLayout);
                        newLocation = RectangleExtensions.GetBottomLeft(storedLayout) - new PointD(0, currentLayout.Height);
                        break;
                    case NodeAlignmentPolicy.Center:
                        delta = RectangleExtensions.GetCenterPoint(storedLayout) - RectangleExtensions.GetCenterPoint(currentLayout);
                        newLocation = RectangleExtensions.GetCenterPoint(storedLayout) - new PointD(currentLayout.Width, currentLayout.Height) / 2d;
                        break;
                    // The expand path covers only the corner and center policies; TopCenter,
                    // BottomCenter, CenterLeft and CenterRight return here without moving the
                    // node.
                    default:
                        return;
                }
                
                // Without a position handle the new bounds are set directly; with one, the move is
                // replayed as a drag from the handle's location by delta inside an undo unit, and
                // a zero-length delta skips it.
                IPositionHandle handle = LookupExtensions.Get<IPositionHandle>(groupNode);
                if (handle == null) {
                    SetGroupBounds(groupNode, new RectD(newLocation, RectangleExtensions.GetSize(currentLayout)));
                    return;
                }
                if (delta.VectorLength > 0) {
                    IInputModeContext context = CreateContext();
                    using (GraphExtensions.CreateUndoUnit(Graph, CommandFactory.GetString("ResizeNode.UndoName"), CommandFactory.GetString("ResizeNode.RedoName"))) {
                        handle.InitializeDrag(context);
                        PointD start = PointExtensions.ToPointD(handle.Location);
                        handle.HandleMove(context, start, start + delta);
                        handle.DragFinished(context, start, start + delta);
                    }
                }
                return;
            }
            
            // The collapsed size is kept and only the location changes. For example, TopCenter
            // with master (0,0,200,100) and size 60x30 gives x = (200 - 60) * 0.5 = 70, so
            // location (70,0); BottomCenter gives (200,100) - (130,30) = (70,70).
            zaldaNia.Canvas.Geometry.IRectangle masterLayout = view.FindMasterItem(groupNode).Layout;
            SizeD size = RectangleExtensions.GetSize(groupNode.Layout);
            PointD location;
            switch (this.alignmentPolicy) {
                case NodeAlignmentPolicy.TopLeft:
                    location = RectangleExtensions.GetLocation(masterLayout);
                    break;
                case NodeAlignmentPolicy.TopRight:
                    location = RectangleExtensions.GetTopRight(masterLayout) - new PointD(size.Width, 0);
                    break;
                case NodeAlignmentPolicy.TopCenter:
                    location = RectangleExtensions.GetLocation(masterLayout) + new PointD((masterLayout.Width - size.Width) * 0.5, 0);
                    break;
                case NodeAlignmentPolicy.Center:
                    location = RectangleExtensions.GetCenterPoint(masterLayout) - new PointD(size.Width, size.Height) / 2d;
                    break;
                case NodeAlignmentPolicy.BottomRight:
                    location = RectangleExtensions.GetBottomRight(masterLayout) - new PointD(size.Width, size.Height);
                    break;
                case NodeAlignmentPolicy.BottomLeft:
                    location = RectangleExtensions.GetBottomLeft(masterLayout) - new PointD(0, size.Height);
                    break;
                case NodeAlignmentPolicy.BottomCenter:
                    location = RectangleExtensions.GetBottomRight(masterLayout) - new PointD((masterLayout.Width + size.Width) * 0.5, size.Height);
                    break;
                case NodeAlignmentPolicy.CenterRight:
                    location = RectangleExtensions.GetBottomRight(masterLayout) - new PointD(size.Width, (masterLayout.Height + size.Height) * 0.5);
                    break;
                case NodeAlignmentPolicy.CenterLeft:
                    location = RectangleExtensions.GetLocation(masterLayout) + new PointD(0, (masterLayout.Height - size.Height) * 0.5);
                    break;
                default:
                    return;
            }
            
            SetGroupBounds(groupNode, new RectD(location, size));
        }
        /// <summary>
        /// Sets new bounds only when they differ from the node's current layout, inside an undo
        /// unit named by the ResizeNode resources; fitting runs inside the unit and the displays
        /// are refreshed afterwards.
        /// </summary>
        private void SetGroupBounds([NotNull]INode node,RectD bounds)
        {
            if (bounds != RectangleExtensions.ToRectD(node.Layout)) {
                using (GraphExtensions.CreateUndoUnit(Graph, CommandFactory.GetString("ResizeNode.UndoName"), CommandFactory.GetString("ResizeNode.RedoName"))) {
                    GroupNodeExtensions.SetGroupBoundsWithUndo(this.Graph, CreateContext(), node, bounds);
                    FitContent();
                }
                Graph.RefreshDisplays();
            }
        }
        /// <summary>
        /// Child context of this mode whose lookups go to the installed InputModeContext.
        /// </summary>
        private IInputModeContext CreateContext()
        {
            return InputModeContext2.Create(this, (ILookupSource)InputModeContext);
        }
        
        /// <summary>
        /// Expands a collapsed group or collapses an expanded one when it is in the view graph and
        /// a group in the master hierarchy. It does not consult CanExpandGroup or CanCollapseGroup.
        /// </summary>
        public virtual void ToggleGroupState(zaldaNia.jalsaTro.UI.Model.INode groupNode)
        {
            if (Graph != null) {
                var view = LookupExtensions.Get<IFoldingView>(Graph);
                if (view != null && view.Graph.Contains(groupNode)) {
                    if (!view.Manager.MasterHierarchy.IsLeaf(view.FindMasterItem(groupNode))) {
                        bool expanded = view.IsExpanded(groupNode);
                        if (!expanded) {
                            ExpandGroup(groupNode);
                        } else {
                            CollapseGroup(groupNode);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Extension point for collapsing; by default it returns CollapsingGroupsAllowed for every
        /// node.
        /// </summary>
        protected virtual bool CanCollapseGroup(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            return CollapsingGroupsAllowed;
        }
        
        /// <summary>
        /// While enabled, claims all navigation commands and reports them executable unless
        /// NavigableItems is None; while disabled it leaves args unhandled so others may answer.
        /// </summary>
        private void OnNavigationCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (Enabled) {
                args.CanExecute = (NavigableItems != zaldaNia.jalsaTro.UI.Model.GraphItemTypes.None);
                args.Handled = true;
            }
        }
        /// <summary>
        /// Removes every binding from the previous control before storing the new one and adding
        /// them there, so a binding is never registered on two controls at once. A null control
        /// only detaches.
        /// </summary>
        protected virtual void ChangeGraphControl([CanBeNull] GraphControl newControl)
        {
            if (graphControl != null) {
                foreach (var binding in commandBindings) {
                    graphControl.CommandBindings.Remove(binding);
                }
            }
            
            graphControl = newControl;
            if (graphControl != null) {
                foreach (var binding in commandBindings) {
                    graphControl.CommandBindings.Add(binding);
                }
            }
        }
        
        /// <summary>
        /// Makes the next item in the direction current and selects it, replacing the selection.
        /// </summary>
        public virtual void MoveTo(NavigationDirection direction)
        {
            this.Navigate(direction, this.GraphControl, true, true, false);
        }
        /// <summary>
        /// Same as MoveTo, but the selection is extended rather than cleared first.
        /// </summary>
        public virtual void ExtendSelectionTo(NavigationDirection direction)
        {
            this.Navigate(direction, this.GraphControl, true, true, true);
        }
        /// <summary>
        /// Moves only the current item; the selection stays as it is.
        /// </summary>
        public virtual void MoveFocusTo(NavigationDirection direction)
        {
            this.Navigate(direction, this.GraphControl, true, false, false);
        }
        
        /// <summary>
        /// Returns true when no item lies in the direction, so a key press with nowhere to go still
        /// counts as handled by the callers. Selection and scrolling happen only if SetCurrentItem
        /// succeeded; only nodes are scrolled into view.
        /// </summary>
        private bool Navigate(NavigationDirection direction,GraphControl control,bool setCurrent,bool select,bool extendSelection)
        {
            IModelItem item = FindNextItem(control, direction, NavigableItems);
            if (item == null) {
                return true;
            }
            
            bool success = true;
            if (setCurrent) {
                success = SetCurrentItem(control, item);
            }
            if (select && success) {
                if (IsSelectableItem(item)) {
                    SelectItem(control, item, extendSelection);
                }
            }
            
            if (success && ensureNodeVisible && item is INode) {
                RectD bounds = RectangleExtensions.ToRectD(((INode) item).Layout);
                control.EnsureVisible(bounds);
            }
            return success;
        }
        
        /// <summary>
        /// Returns the current node's parent, or the node itself when the parent is the hierarchy
        /// root or the graph has no hierarchy; null when the current item is not a node or no graph
        /// is found.
        /// </summary>
        private INode GetParentNode(GraphControl control)
        {
            INode node = control.CurrentItem as INode;
            if (node == null) {
                return null;
            }
            IGraph currentGraph = Graph;
            if (currentGraph == null) {
                return null;
            }
            IHierarchy<INode> hierarchy = LookupExtensions.Get<IHierarchy<INode>>(currentGraph);
            if (hierarchy == null) {
                return node;
            }
            INode parent = hierarchy.GetParent(node);
            if (parent != hierarchy.Root) {
                return parent;
            }
            return node;
        }
        
        /// <summary>
        /// Returns the first of the current node's children, passed through
        /// ReferenceHandleFilter.GetFirst, or the node itself when it is a leaf, has no children or
        /// no hierarchy exists; null when the current item is not a node.
        /// </summary>
        private INode GetFirstChildNode(GraphControl control)
        {
            INode node = control.CurrentItem as INode;
            if (node == null) {
                return null;
            }
            IGraph currentGraph = Graph;
            if (currentGraph == null) {
                return null;
            }
            IHierarchy<INode> hierarchy = LookupExtensions.Get<IHierarchy<INode>>(currentGraph);
            if (hierarchy == null) {
                return node;
            }
            if (hierarchy.IsLeaf(node)) {
                return node;
            }
            if (hierarchy.GetChildCount(node) != 0) {
                return ReferenceHandleFilter.GetFirst<INode>(hierarchy.GetChildren(node));
            }
            return node;
        }
        
        /// <summary>
        /// Maps a move command to a direction and navigates with selection. Page up and page down
        /// mean parent and child, but only while nodes are navigable; otherwise the direction stays
        /// None, Navigate finds nothing and the command is still marked handled.
        /// </summary>
        private void OnMoveExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            GraphControl control = sender as GraphControl;
            if (control == null || NavigableItems == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.None) {
                args.Handled = false;
                return;
            }
            ICommand command = args.Command;
            NavigationDirection direction = NavigationDirection.None;
            if (command == ComponentCommands.MoveLeft) {
                direction = NavigationDirection.Left;
            } else if (command == ComponentCommands.MoveRight) {
                direction = NavigationDirection.Right;
            } else if (command == ComponentCommands.MoveDown) {
                direction = NavigationDirection.Down;
            } else if (command == ComponentCommands.MoveUp) {
                direction = NavigationDirection.Up;
            } else if (command == ComponentCommands.MoveToPageUp) {
                if ((NavigableItems & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    direction = NavigationDirection.Parent;
                }
            } else if (command == ComponentCommands.MoveToPageDown) {
                if ((NavigableItems & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    direction = NavigationDirection.Child;
                }
            }
            args.Handled |= Navigate(direction, this.GraphControl, true, true, false);
        }
        
        /// <summary>
        /// Same mapping as OnMoveExecuted, with back and forward read as left and right; only the
        /// current item moves and the selection is left unchanged.
        /// </summary>
        private void OnMoveFocusExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            GraphControl control = sender as GraphControl;
            if (control == null || NavigableItems == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.None) {
                args.Handled = false;
                return;
            }
            ICommand command = args.Command;
            NavigationDirection direction = NavigationDirection.None;
            if (command == ComponentCommands.MoveFocusBack) {
                direction = NavigationDirection.Left;
            } else if (command == ComponentCommands.MoveFocusForward) {
                direction = NavigationDirection.Right;
            } else if (command == ComponentCommands.MoveFocusDown) {
                direction = NavigationDirection.Down;
            } else if (command == ComponentCommands.MoveFocusUp) {
                direction = NavigationDirection.Up;
            } else if (command == ComponentCommands.MoveFocusPageUp) {
                if ((NavigableItems & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    direction = NavigationDirection.Parent;
                }
            } else if (command == ComponentCommands.MoveFocusPageDown) {
                if ((NavigableItems & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    direction = NavigationDirection.Child;
                }
            }
            args.Handled |= Navigate(direction, this.GraphControl, true, false, false);
        }
        
        /// <summary>
        /// Delegates to the control's SetCurrentItemCommand so the control decides whether the item
        /// may become current; false stops Navigate from selecting or scrolling.
        /// </summary>
        protected virtual bool SetCurrentItem(GraphControl graphControl, IModelItem item)
        {
            if (zaldaNia.jalsaTro.UI.GraphControl.SetCurrentItemCommand.CanExecute(item, graphControl)) {
                zaldaNia.jalsaTro.UI.GraphControl.SetCurrentItemCommand.Execute(item, graphControl);
                return true;
            }
            return false;
        }
        
        public virtual void SetCurrentItem(IModelItem item)
        {
            SetCurrentItem(this.GraphControl, item);
        }
        
        /// <summary>
        /// Same mapping as OnMoveExecuted, with select-to-page commands meaning parent and child;
        /// the found item is added to the selection instead of replacing it.
        /// </summary>
        private void OnExtendSelectionExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            GraphControl control = sender as GraphControl;
            if (control == null || NavigableItems == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.None) {
                args.Handled = false;
                return;
            }
            ICommand command = args.Command;
            NavigationDirection direction = NavigationDirection.None;
            if (command == ComponentCommands.ExtendSelectionLeft) {
                direction = NavigationDirection.Left;
            } else if (command == ComponentCommands.ExtendSelectionRight) {
                direction = NavigationDirection.Right;
            } else if (command == ComponentCommands.ExtendSelectionDown) {
                direction = NavigationDirection.Down;
            } else if (command == ComponentCommands.ExtendSelectionUp) {
                direction = NavigationDirection.Up;
            } else if (command == ComponentCommands.SelectToPageUp) {
                if ((NavigableItems & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    direction = NavigationDirection.Parent;
                }
            } else if (command == ComponentCommands.SelectToPageDown) {
                if ((NavigableItems & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    direction = NavigationDirection.Child;
                }
            }
            args.Handled |= Navigate(direction, this.GraphControl, true, true, true);
        }
        
        /// <summary>
        /// Unless extending, the selection is cleared first. The control's SelectItemCommand is
        /// preferred; when it cannot execute, the item is marked selected on the passed control's
        /// selection model directly.
        /// </summary>
        protected virtual void SelectItem(GraphControl graphControl, IModelItem item, bool extendSelection)
        {
            zaldaNia.jalsaTro.UI.Model.ISelectionModel controlSelection = graphControl.Selection;
            if (!extendSelection) {
                ClearSelection();
            }
            if (GraphCommands.SelectItemCommand.CanExecute(item, this.GraphControl)) {
                GraphCommands.SelectItemCommand.Execute(item, this.GraphControl);
                return;
            }
            controlSelection.SetSelected(item, true);
        }
        
        /// <summary>
        /// Selects only the control's current item, replacing the previous selection; does nothing
        /// without a control or current item.
        /// </summary>
        public virtual void SelectCurrentItem()
        {
            if (this.GraphControl != null && this.GraphControl.CurrentItem != null) {
                SelectItem(this.GraphControl, this.GraphControl.CurrentItem, false);
            }
        }
        
        /// <summary>
        /// Prefers the control's DeselectAllCommand and falls back to clearing Selection when that
        /// command cannot execute.
        /// </summary>
        public virtual void ClearSelection()
        {
            if (GraphCommands.DeselectAllCommand.CanExecute(null, this.GraphControl)) {
                GraphCommands.DeselectAllCommand.Execute(null, this.GraphControl);
                return;
            }
            if (Selection != null) {
                Selection.Clear();
            }
        }
        
        /// <summary>
        /// Finds the item to move to. Parent and child directions use the hierarchy and bypass
        /// IsNavigableItem. Otherwise the origin is the current item if it matches the first
        /// applicable type test, else the control's center; siblings of the current item are tried
        /// first, then every item of the navigable types.
        /// </summary>
        private IModelItem FindNextItem(GraphControl control, NavigationDirection direction, zaldaNia.jalsaTro.UI.Model.GraphItemTypes
        types)
        {
            if (direction == NavigationDirection.None) {
                return null;
            }
            if (direction == NavigationDirection.Parent) {
                if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    return GetParentNode(control);
                }
                return null;
            }
            if (direction == NavigationDirection.Child) {
                if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                    return GetFirstChildNode(control);
                }
                return null;
            }
            // Under right-to-left flow, left and right are swapped so a key press follows the
            // reading direction.
            if (control.FlowDirection == System.Windows.FlowDirection.RightToLeft) {
                switch (direction) {
                    case NavigationDirection.Left:
                        direction = NavigationDirection.Right;
                        break;
                    case NavigationDirection.Right:
                        direction = NavigationDirection.Left;
                        break;
                }
            }
            
            PointD origin = control.Center;
            IModelItem current = null;
            IModelItem currentItem = control.CurrentItem;
            // The first matching test decides which current item counts as origin. With Node and
            // Edge both navigable but not All, the Node test comes first, so a current edge is not
            // used and the control's center becomes the origin.
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.All) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.All) {
                current = currentItem;
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.LabeledItem) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.LabeledItem) {
                current = currentItem as ILabelOwner;
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                current = currentItem as INode;
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Edge) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Edge) {
                current = currentItem as IEdge;
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Label) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Label) {
                current = currentItem as ILabel;
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.EdgeLabel) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.EdgeLabel) {
                if (currentItem is ILabel && ((ILabel) currentItem).Owner is IEdge) {
                    current = currentItem;
                }
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.NodeLabel) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.NodeLabel) {
                if (currentItem is ILabel && ((ILabel) currentItem).Owner is INode) {
                    current = currentItem;
                }
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Bend) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Bend) {
                current = currentItem as IBend;
            } else if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Port) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Port) {
                current = currentItem as IPort;
            }
            
            if (current != null) {
                origin = GetItemLocation(current);
            }
            
            // nearCandidates holds items related to the current one (hierarchy siblings, labels of
            // the same owner, bends of the same edge, ports of the same node); candidates holds
            // every item of each navigable type.
            List<IModelItem> nearCandidates = new List<IModelItem>();
            List<IModelItem> candidates = new List<IModelItem>();
            
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Node) {
                INode currentNode = current as INode;
                if (currentNode != null) {
                    IHierarchy<INode> hierarchy = LookupExtensions.Get<IHierarchy<INode>>(control.Graph);
                    if (hierarchy != null) {
                        INode parent = hierarchy.GetParent(currentNode);
                        foreach (var sibling in hierarchy.GetChildren(parent)) {
                            nearCandidates.Add(sibling);
                        }
                    }
                }
                foreach (var node in control.Graph.Nodes) {
                    candidates.Add(node);
                }
            }
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Edge) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Edge) {
                foreach (var edge in control.Graph.Edges) {
                    candidates.Add(edge);
                }
            }
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.NodeLabel) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.NodeLabel) {
                ILabel currentLabel = current as ILabel;
                if (currentLabel != null) {
                    INode owner = currentLabel.Owner as INode;
                    if (owner != null) {
                        foreach (var label in owner.Labels) {
                            nearCandidates.Add(label);
                        }
                    }
                }
                foreach (var label in control.Graph.NodeLabels) {
                    candidates.Add(label);
                }
            }
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.EdgeLabel) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.EdgeLabel) {
                ILabel currentLabel = current as ILabel;
                if (currentLabel != null) {
                    IEdge owner = currentLabel.Owner as IEdge;
                    if (owner != null) {
                        foreach (var label in owner.Labels) {
                            nearCandidates.Add(label);
                        }
                    }
                }
                foreach (var label in control.Graph.EdgeLabels) {
                    candidates.Add(label);
                }
            }
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Bend) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Bend) {
                IBend currentBend = current as IBend;
                if (currentBend != null) {
                    IEdge owner = currentBend.Owner;
                    foreach (var bend in owner.Bends) {
                        nearCandidates.Add(bend);
                    }
                }
                foreach (var bend in control.Graph.Bends) {
                    candidates.Add(bend);
                }
            }
            if ((types & zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Port) == zaldaNia.jalsaTro.UI.Model.GraphItemTypes.Port) {
                IPort currentPort = current as IPort;
                if (currentPort != null) {
                    INode owner = currentPort.Owner as INode;
                    if (owner != null) {
                        foreach (var port in owner.Ports) {
                            nearCandidates.Add(port);
                        }
                    }
                }
                foreach (var port in control.Graph.Ports) {
                    candidates.Add(port);
                }
            }
            
            // Any near candidate lying in the direction wins even if an unrelated item is closer.
            // Candidates behind the origin score double.MaxValue and never win, because only
            // strictly smaller distances replace the best. The current item is skipped by
            // reference.
            double bestDistance = double.MaxValue;
            IModelItem best = null;
            foreach (var candidate in nearCandidates) {
                if (!IsNavigableItem(candidate)) {
                    continue;
                }
                double distance = GetDirectionalDistance(origin, GetItemLocation(candidate), direction);
                if (distance < bestDistance && !ReferenceEquals(candidate, current)) {
                    bestDistance = distance;
                    best = candidate;
                }
            }
            if (best != null) {
                return best;
            }
            
            // This pass runs only when no near candidate qualified, in which case bestDistance is
            // still double.MaxValue.
            foreach (var candidate in candidates) {
                if (!IsNavigableItem(candidate)) {
                    continue;
                }
                double distance = GetDirectionalDistance(origin, GetItemLocation(candidate), direction);
                if (distance < bestDistance && !ReferenceEquals(candidate, current)) {
                    bestDistance = distance;
                    best = candidate;
                }
            }
            return best;
        }
        /// <summary>
        /// With an ItemFilters predicate and an explicitly set NavigableItems, both the type test
        /// and the predicate must hold; with the predicate but no explicit setting, the predicate
        /// alone decides; without a predicate, only the type test.
        /// </summary>
        protected virtual bool IsNavigableItem([NotNull] IModelItem modelItem)
        {
            var filters = LookupExtensions.Get<ItemFilters>(InputModeContext);
            if (filters != null && filters.NavigableItemPredicate != null) {
                if (navigableItemsSet) {
                    return zaldaNia.jalsaTro.UI.Model.GraphItemTypeExtensions.Is(NavigableItems, modelItem) & filters.NavigableItemPredicate(modelItem);
                } else {
                    return filters.NavigableItemPredicate(modelItem);
                }
            } else {
                return zaldaNia.jalsaTro.UI.Model.GraphItemTypeExtensions.Is(NavigableItems, modelItem);
            }
        }
        /// <summary>
        /// Same rule as IsNavigableItem, using SelectableItems, selectableItemsSet and the
        /// selectable-item predicate.
        /// </summary>
        protected virtual bool IsSelectableItem([NotNull] IModelItem modelItem)
        {
            var filters = LookupExtensions.Get<ItemFilters>(InputModeContext);
            if (filters != null && filters.SelectableItemPredicate != null) {
                if (selectableItemsSet) {
                    return zaldaNia.jalsaTro.UI.Model.GraphItemTypeExtensions.Is(SelectableItems, modelItem) & filters.SelectableItemPredicate(modelItem);
                } else {
                    return filters.SelectableItemPredicate(modelItem);
                }
            } else {
                return zaldaNia.jalsaTro.UI.Model.GraphItemTypeExtensions.Is(SelectableItems, modelItem);
            }
        }
        /// <summary>
        /// Reference point used for distances: the midpoint between an edge's source and target
        /// port locations, a node's layout center, a port or bend location, or a label's center.
        /// Any other item maps to the default point.
        /// </summary>
        private PointD GetItemLocation(IModelItem item)
        {
            if (item is IEdge) {
                IEdge edge = (IEdge) item;
                IPort sourcePort = edge.SourcePort;
                IPort targetPort = edge.TargetPort;
                return 0.5 * (PointExtensions.ToPointD(sourcePort.Location) + PointExtensions.ToPointD(targetPort.Location));
            } else
                if (item is INode) {
                    return RectangleExtensions.GetCenterPoint(((INode) item).Layout);
                } else
                    if (item is IPort) {
                        return PointExtensions.ToPointD(((IPort) item).Location);
                    } else
                        if (item is IBend) {
                            return PointExtensions.ToPointD(((IBend) item).Location);
                        } else
                            if (item is ILabel) {
                                return OrientedRectangleExtensions.GetCenter(((ILabel) item).Layout);
                            }
            return default(PointD);
        }
        /// <summary>
        /// Scores a target by its distance, penalized by its angle from the direction axis and
        /// rejected at 90 degrees or more. Straight right by 10 scores 10; at 45 degrees and
        /// distance 14.142 the factor is 1 + 0.5^8, giving about 14.197; at 60 degrees and distance
        /// 10 it is about 10.39.
        /// </summary>
        private static double GetDirectionalDistance(PointD origin, PointD target, NavigationDirection direction)
        {
            PointD offset = target - origin;
            PointD axis = new PointD();
            switch (direction) {
                case NavigationDirection.Left:
                    axis = new PointD(-1, 0);
                    break;
                case NavigationDirection.Up:
                    axis = new PointD(0, -1);
                    break;
                case NavigationDirection.Right:
                    axis = new PointD(1, 0);
                    break;
                case NavigationDirection.Down:
                    axis = new PointD(0, 1);
                    break;
                default:
                    break;
            }
            
            // A target at exactly the origin scores 0 in any direction, so it beats every other
            // candidate unless it is the current item itself.
            double distance = origin.DistanceTo(target);
            if (distance == 0) {
                return distance;
            }
            
            double cosine = axis.Dot(offset) / distance;
            
            double angle = System.Math.Acos(cosine);
            if (angle >= System.Math.PI / 2) {
                return double.MaxValue;
            }
            
            // The eighth power keeps the penalty small near the axis and steep close to 90
            // degrees: at 30 degrees the factor is 1 + (1/3)^8, about 1.0002, while at 80 degrees
            // it is about 1.39.
            return distance * (1 + System.Math.Pow(2 * angle / System.Math.PI, 8));
        }
        
        /// <summary>
        /// Optional predicates looked up from the input mode context; IsSelectableItem and
        /// IsNavigableItem combine them with the SelectableItems and NavigableItems type sets.
        /// </summary>
        internal class ItemFilters
        {
            public Predicate<IModelItem> SelectableItemPredicate
            {
                get {
                    return selectableItemPredicate;
                }
                set {
                    selectableItemPredicate = value;
                }
            }
            
            public Predicate<IModelItem> NavigableItemPredicate
            {
                get {
                    return navigableItemPredicate;
                }
                set {
                    navigableItemPredicate = value;
                }
            }
            private Predicate<IModelItem>selectableItemPredicate,navigableItemPredicate;
        }
    }
}
