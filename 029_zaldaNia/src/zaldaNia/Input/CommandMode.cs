using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Input
{
  /// <summary>
  /// Provides a mechanism that defines key bindings for several commands that act on an <see cref="IGraph"/>.
  /// </summary>
  /// <remarks>
  /// This class defines and implements command bindings for the navigation commands located in the <see cref="ComponentCommands"/> class
  /// and for the group commands located in the <see cref="GraphCommands"/> class.
  /// </remarks>
  public class CommandMode : IInputMode {
    private IInputModeContext inputModeContext;
    private ConcurrencyController controller;
    private int priority;
    private bool selectableItemsSet;
    private bool navigableItemsSet;
    private readonly ObservableList<ICommand> availableCommands;
    private NodeAlignmentPolicy autoGroupNodeAlignmentPolicy;
    private GraphControl graphControl;
    private bool useCurrentItemForCommands;
    private bool fitContentAfterGroupActions;
    private bool scrollToSelection;
    private bool useViewCoordinates;
    private bool exclusive = true;
    private bool enabled = true;
    private bool allowCollapseGroup = true;
    private bool allowExpandGroup = true;
    private bool allowEnterGroup = true;
    private bool allowExitGroup = true;
    private GraphItemTypes navigableItems = GraphItemTypes.Node;
    private GraphItemTypes selectableItems = GraphItemTypes.Node;

    private readonly IList<CommandBinding> commandBindings = new List<CommandBinding>(10);

    /// <summary>
    /// Gets or sets the priority of this input mode.
    /// </summary>
    public int Priority {
      get => priority;
      set {
        if(priority != value) {
          priority = value;
          if(Controller != null) {
            Controller.NotifyPriorityChanged();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets whether this input mode runs exclusively.
    /// </summary>
    public bool Exclusive {
      get => exclusive;
      set {
        if(exclusive != value) {
          exclusive = value;
          if(Controller != null) {
            Controller.Exclusive = exclusive;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets whether this input mode is enabled.
    /// </summary>
    [Browsable(false)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool Enabled {
      get => enabled;
      set {
        if(enabled != value) {
          enabled = value;
          if(controller != null) {
            // The controller is enabled only while the mode is installed. The non-short-circuit &
            // still yields false when no context is set.
            controller.Enabled = inputModeContext != null & value;
          }
        }
      }
    }

    /// <summary>
    /// Tries to stop this input mode.
    /// </summary>
    /// <returns><see langword="true"/> if the mode does not hold the mutex and has been stopped.</returns>
    public virtual bool TryStop() {
      // A mode holding the mutex is in the middle of an interaction and refuses to stop.
      if(controller != null && controller.HasMutex()) {
        return false;
      }
      OnStopped();
      return true;
    }

    /// <summary>
    /// Cancels this input mode.
    /// </summary>
    public virtual void Cancel() {
      // Toggling the controller off and on releases any held state without leaving the mode
      // disabled.
      if(controller.Enabled) {
        controller.Enabled = false;
        controller.Enabled = true;
        OnCanceled();
      }
    }

    /// <summary>
    /// Gets the context this mode has been installed in.
    /// </summary>
    public IInputModeContext InputModeContext {
      get { return inputModeContext; }
    }

    [CanBeNull]
    internal CanvasControl Canvas {
      get {
        if(inputModeContext == null) {
          return null;
        }
        return inputModeContext.CanvasControl;
      }
    }

    /// <summary>
    /// Gets the controller that manages the concurrency of this mode.
    /// </summary>
    [Browsable(false)]
    [CanBeNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected ConcurrencyController Controller {
      get { return controller; }
      // Switching controllers detaches and disables the old one before the new one is wired up.
      // The new one receives this mode's current Exclusive and Enabled values.
      private set {
        if(controller != value) {
          if(controller != null) {
            controller.Enabled = false;
            controller.ActiveChanged -= OnActiveChanged;
          }
          controller = value;
          if(controller != null) {
            controller.ActiveChanged += OnActiveChanged;
            controller.Exclusive = Exclusive;
            controller.Enabled = Enabled;
          }
        }
      }
    }

    private void OnActiveChanged(object sender, EventArgs e) {
      if(controller.Active) {
        OnConcurrencyControllerActivated();
        return;
      }
      OnConcurrencyControllerDeactivated();
    }

    /// <summary>
    /// Called when the controller of this mode has been activated.
    /// </summary>
    protected virtual void OnConcurrencyControllerActivated() {
      // CommandManager is asked to re-query CanExecute, because command availability depends on
      // whether the controller is active.
      CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Called when the controller of this mode has been deactivated.
    /// </summary>
    protected virtual void OnConcurrencyControllerDeactivated() {
      // The mutex is released when the mode is deactivated so that other modes can acquire it.
      if(controller != null && controller.HasMutex()) {
        controller.ReleaseMutex();
      }
      CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Called after this mode has been stopped.
    /// </summary>
    protected virtual void OnStopped() {
    }

    /// <summary>
    /// Called after this mode has been canceled.
    /// </summary>
    protected virtual void OnCanceled() {
    }

    /// <summary>
    /// Gets or sets the types of items that can be navigated to.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes NavigableItems {
      get => navigableItems;
      set {
        navigableItemsSet = true;
        navigableItems = value;
      }
    }

    /// <summary>
    /// Gets or sets the types of items that can be selected by navigation.
    /// </summary>
    [DefaultValue(GraphItemTypes.Node)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes SelectableItems {
      get => selectableItems;
      set {
        selectableItemsSet = true;
        selectableItems = value;
      }
    }

    /// <summary>
    /// Gets or sets how group nodes are aligned when they are expanded or collapsed.
    /// </summary>
    [DefaultValue(NodeAlignmentPolicy.None)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public NodeAlignmentPolicy AutoGroupNodeAlignmentPolicy {
      get => autoGroupNodeAlignmentPolicy;
      set => autoGroupNodeAlignmentPolicy = value;
    }

    /// <summary>
    /// Installs this mode in the given context.
    /// </summary>
    public virtual void Install(IInputModeContext context, ConcurrencyController controller) {
      inputModeContext = context;
      // Command bindings are attached only when the canvas is a GraphControl.
      if(context.CanvasControl is GraphControl) {
        SetGraphControl((GraphControl) context.CanvasControl);
      }
      Controller = controller;
    }

    /// <summary>
    /// Uninstalls this mode from the given context.
    /// </summary>
    public virtual void Uninstall(IInputModeContext context) {
      // The controller is cleared first, which disables it, before the bindings are removed and
      // the context is dropped.
      Controller = null;
      SetGraphControl(null);
      inputModeContext = null;
    }

    /// <summary>
    /// Gets or sets the control whose command bindings are managed by this mode.
    /// </summary>
    [CanBeNull]
    public GraphControl GraphControl {
      get => graphControl;
      set {
        if(graphControl != value) {
          SetGraphControl(value);
        }
      }
    }

    /// <summary>
    /// Initializes a new <see cref="CommandMode"/> instance with default values.
    /// </summary>
    public CommandMode() {
      commandBindings.Add(new CommandBinding(
       ComponentCommands.MoveLeft,
       OnMoveCurrentCommand,
       OnCanExecuteCurrentCommand
       ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveRight,
        OnMoveCurrentCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveUp,
        OnMoveCurrentCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveDown,
        OnMoveCurrentCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveToPageUp,
        OnMoveCurrentCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveToPageDown,
        OnMoveCurrentCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
       ComponentCommands.MoveFocusBack,
       OnMoveCurrentFocusCommand,
       OnCanExecuteCurrentCommand
       ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveFocusForward,
        OnMoveCurrentFocusCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveFocusUp,
        OnMoveCurrentFocusCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveFocusDown,
        OnMoveCurrentFocusCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveFocusPageDown,
        OnMoveCurrentFocusCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.MoveFocusPageUp,
        OnMoveCurrentFocusCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
       ComponentCommands.ExtendSelectionLeft,
        OnSelectByDirectionCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.ExtendSelectionRight,
        OnSelectByDirectionCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.ExtendSelectionUp,
        OnSelectByDirectionCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.ExtendSelectionDown,
        OnSelectByDirectionCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.SelectToPageUp,
        OnSelectByDirectionCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        ComponentCommands.SelectToPageDown,
        OnSelectByDirectionCommand,
        OnCanExecuteCurrentCommand
        ));
      commandBindings.Add(new CommandBinding(
        GraphCommands.CollapseGroup,
        OnGroupCommand,
        OnCanExecuteCurrentGroupCommand
        ));
      commandBindings.Add(new CommandBinding(
        GraphCommands.EnterGroup,
        OnGroupCommand,
        OnCanExecuteCurrentGroupCommand
        ));
      commandBindings.Add(new CommandBinding(
        GraphCommands.ExitGroup,
        OnGroupCommand,
        OnCanExecuteCurrentGroupCommand
        ));
      commandBindings.Add(new CommandBinding(
        GraphCommands.ExpandGroup,
        OnGroupCommand,
        OnCanExecuteCurrentGroupCommand
        ));
      commandBindings.Add(new CommandBinding(
        GraphCommands.ToggleExpansionState,
        OnGroupCommand,
        OnCanExecuteCurrentGroupCommand
        ));

      availableCommands = new ObservableList<ICommand>();
      foreach (CommandBinding cb in commandBindings) {
        availableCommands.Add(cb.Command);
      }
      // The handlers are subscribed only after the initial fill, so the constructor's own bindings
      // are not added twice.
      availableCommands.ItemAdded += OnCommandAdded;
      availableCommands.ItemRemoved += OnCommandRemoved;
      ScrollToSelection = true;
    }

    private void OnCommandAdded(object sender, ItemEventArgs<ICommand> e) {
      var command = e.Item;
      ExecutedRoutedEventHandler handler = null;
      CanExecuteRoutedEventHandler canExecuteHandler = null;
      // Re-adding a group command creates no binding, because only navigation commands are mapped
      // here.
      if(command == ComponentCommands.MoveLeft ||
         command == ComponentCommands.MoveRight ||
         command == ComponentCommands.MoveUp ||
         command == ComponentCommands.MoveDown ||
         command == ComponentCommands.MoveToPageUp ||
         command == ComponentCommands.MoveToPageDown) {
        handler = OnMoveCurrentCommand;
        canExecuteHandler = OnCanExecuteCurrentCommand;
      } else if(command == ComponentCommands.MoveFocusBack ||
                command == ComponentCommands.MoveFocusForward ||
                command == ComponentCommands.MoveFocusUp ||
                command == ComponentCommands.MoveFocusDown ||
                command == ComponentCommands.MoveFocusPageUp ||
                command == ComponentCommands.MoveFocusPageDown) {
        handler = OnMoveCurrentFocusCommand;
        canExecuteHandler = OnCanExecuteCurrentCommand;
      } else if(command == ComponentCommands.ExtendSelectionLeft ||
                command == ComponentCommands.ExtendSelectionRight ||
                command == ComponentCommands.ExtendSelectionUp ||
                command == ComponentCommands.ExtendSelectionDown ||
                command == ComponentCommands.SelectToPageUp ||
                command == ComponentCommands.SelectToPageDown) {
        handler = OnSelectByDirectionCommand;
        canExecuteHandler = OnCanExecuteCurrentCommand;
      }
      if(handler != null) {
        var commandBinding = new CommandBinding(command, handler, canExecuteHandler);

        commandBindings.Add(commandBinding);
        if(graphControl != null) {
          graphControl.CommandBindings.Add(commandBinding);
        }
      }
    }

    private void OnCommandRemoved(object sender, ItemEventArgs<ICommand> e) {
      var command = e.Item;
      // The code iterates over a copy because matching bindings are removed from the list inside
      // the loop. Every binding for the command is removed, including duplicates.
      CommandBinding[] commandBindings = this.commandBindings.ToArray();
      for(int i = 0; i < commandBindings.Length; i++) {
        CommandBinding cb = commandBindings[i];
        if(command == cb.Command) {
          this.commandBindings.Remove(cb);
          if(graphControl != null) {
            graphControl.CommandBindings.Remove(cb);
          }
        }
      }
    }

    /// <summary>
    /// Gets the collection of commands included in this input mode.
    /// </summary>
    /// <remarks>
    /// Commands can be removed to exclude them from being available for interaction.
    /// Commands not included in this mode are handled by other components.
    /// </remarks>
    [NotNull]
    public ICollection<ICommand> AvailableCommands => availableCommands;

    private void OnCanExecuteCurrentGroupCommand(object target, CanExecuteRoutedEventArgs args) {
      if(Controller == null || !Controller.Active || Graph == null) {
        return;
      }

      // The group commands answer CanExecute only while this mode is active and a graph exists.
      // Each command is enabled if at least one target node qualifies.
      if(args.Command == GraphCommands.ExpandGroup) {
        var view = Graph.Lookup<IFoldingView>();
        if(view == null) {
          args.CanExecute = false;
          args.Handled = true;
        } else {
          var groupNodes = GetTargetNodes(args.Parameter, UseCurrentItemForCommands, false);
          args.CanExecute = groupNodes.FirstOrDefault(node => Graph.Contains(node) && view.IsExpandable(node) && CanExpandGroup(node)) != null;
          args.Handled = true;
        }
      } else if(args.Command == GraphCommands.EnterGroup) {
        var view = Graph.Lookup<IFoldingView>();
        if(view == null || !AllowEnterGroup) {
          args.CanExecute = false;
          args.Handled = true;
        } else {
          var node = GetTargetNode(args.Parameter, UseCurrentItemForCommands);
          if(node != null) {
            // The target may be a view item or a master item, and group status is always checked
            // in the master graph. A collapsed folder counts as a group there even though it is
            // not one in the view graph.
            if(view.Graph.Contains(node)) {
              args.CanExecute = view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(node)) && CanEnterGroup(node);
            } else {
              if(view.Manager.MasterGraph.Contains(node)) {
                args.CanExecute = view.Manager.MasterGraph.IsGroupNode(node) && CanEnterGroup(node);
              } else {
                args.CanExecute = false;
              }
            }
          } else {
            args.CanExecute = false;
          }
          args.Handled = true;
        }
      } else if(args.Command == GraphCommands.ExitGroup) {
        var view = Graph.Lookup<IFoldingView>();
        if(view == null || !AllowExitGroup) {
          args.CanExecute = false;
          args.Handled = true;
        } else {
          // Exiting needs a local root. At the top level it is null and the command is disabled.
          args.CanExecute = view.LocalRoot != null && CanExitGroup();
          args.Handled = true;
        }
      } else if(args.Command == GraphCommands.CollapseGroup) {
        var view = Graph.Lookup<IFoldingView>();
        if(view == null) {
          args.CanExecute = false;
          args.Handled = true;
        } else {
          var groupNodes = GetTargetNodes(args.Parameter, UseCurrentItemForCommands, false);
          args.CanExecute = groupNodes.FirstOrDefault(node => Graph.Contains(node) && view.Graph.IsGroupNode(node) && view.IsExpanded(node) && CanCollapseGroup(node)) != null;
          args.Handled = true;
        }
      } else if(args.Command == GraphCommands.ToggleExpansionState) {
        var view = Graph.Lookup<IFoldingView>();
        if(view == null) {
          args.CanExecute = false;
          args.Handled = true;
        } else {
          var groupNodes = GetTargetNodes(args.Parameter, UseCurrentItemForCommands, false);
          args.CanExecute =
            groupNodes.FirstOrDefault(node => Graph.Contains(node) && view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(node)) && CanToggleExpansionState(node)) != null;
          args.Handled = true;
        }
      }
    }

    private void OnGroupCommand(object sender, ExecutedRoutedEventArgs e) {
      if(e.Command == GraphCommands.ExpandGroup) {
        ExpandGroups(GetTargetNodes(e.Parameter, UseCurrentItemForCommands, true));
      } else if(e.Command == GraphCommands.EnterGroup) {
        ExecuteEnterGroup(GetTargetNode(e.Parameter, UseCurrentItemForCommands));
      } else if(e.Command == GraphCommands.ExitGroup) {
        ExecuteExitGroup();
      } else if(e.Command == GraphCommands.ToggleExpansionState) {
        ToggleExpansionStates(GetTargetNodes(e.Parameter, UseCurrentItemForCommands, true));
      } else if(e.Command == GraphCommands.CollapseGroup) {
        CollapseGroups(GetTargetNodes(e.Parameter, UseCurrentItemForCommands, true));
      } else {
        return;
      }
      e.Handled = true;
    }

    /// <summary>
    /// Gets or sets whether to use the current item as command target.
    /// </summary>
    /// <remarks>
    /// By default, this property is assigned <see langword="false" />. So the commands adhere to the commands specification.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(false)]
    public bool UseCurrentItemForCommands {
      get => useCurrentItemForCommands;
      set {
        if(useCurrentItemForCommands != value) {
          useCurrentItemForCommands = value;
          // The command state is re-queried immediately only while the mode is active. An inactive
          // mode does not answer CanExecute anyway.
          if(Controller != null && Controller.Active) {
            CommandManager.InvalidateRequerySuggested();
          }
        }
      }
    }

    [CanBeNull]
    private INode GetTargetNode(object o, bool currentItem) {
      return CommandParameterHelper.GetNode(o, GraphSelection, GraphControl, currentItem);
    }

    [NotNull]
    private IEnumerable<INode> GetTargetNodes(object o, bool currentItem, bool includeChildren) {
      return CommandParameterHelper.GetNodes(o, GraphSelection, GraphControl, currentItem, includeChildren);
    }

    /// <summary>
    /// Gets the selection of the graph that is being edited by this mode.
    /// </summary>
    [CanBeNull]
    public IGraphSelection GraphSelection {
      get {
        if(InputModeContext == null) {
          return null;
        }
        return InputModeContext.Lookup<IGraphSelection>();
      }
    }

    /// <summary>
    /// Gets the graph that is being edited by this mode.
    /// </summary>
    /// <seealso cref="GraphControl"/>
    [CanBeNull]
    public IGraph Graph {
      get {
        if(InputModeContext == null) {
          return null;
        }
        return InputModeContext.Lookup<IGraph>();
      }
    }

    private void ExpandGroups([NotNull] IEnumerable<INode> groupNodes) {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view != null) {
          foreach(var groupNode in groupNodes) {
            if(Graph.Contains(groupNode) && view.IsExpandable(groupNode) && CanExpandGroup(groupNode)) {
              ExpandGroup(groupNode);
            }
          }
        }
      }
    }

    private void ExecuteEnterGroup([CanBeNull] INode groupNode) {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view != null) {
          if(groupNode == null) {
            if(GraphSelection != null) {
              // With no explicit target, only the first selected node that is an enterable group
              // is entered.
              foreach(var selectedNode in GraphSelection.SelectedNodes) {
                if(view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(selectedNode)) && CanEnterGroup(selectedNode)) {
                  EnterGroup(selectedNode);
                  return;
                }
              }
            }
            return;
          }
          var masterGraph = view.Manager.MasterGraph;
          // The node may be both a master and a view item. Both checks can then succeed, and
          // EnterGroup runs twice; the second call does nothing because the local root is already
          // set.
          if(masterGraph.Contains(groupNode) && masterGraph.IsGroupNode(groupNode) && CanEnterGroup(groupNode)) {
            EnterGroup(groupNode);
          }
          if(view.Graph.Contains(groupNode)) {
            if(masterGraph.IsGroupNode(view.GetMasterItem(groupNode)) && CanEnterGroup(groupNode)) {
              EnterGroup(groupNode);
            }
          }
        }
      }
    }

    private void ExecuteExitGroup() {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view != null) {
          if(view.LocalRoot != null && CanExitGroup()) {
            ExitGroup();
          }
        }
      }
    }

    /// <summary>
    /// Enters the specified group node.
    /// </summary>
    /// <param name="node">The node to enter or <see langword="null"/> to enter the top level.</param>
    /// <remarks>
    /// This method will execute the command even if the user cannot interactively perform this action.
    /// </remarks>
    public virtual void EnterGroup([CanBeNull] INode node) {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view == null) {
          return;
        }
        INode groupNode = null;
        bool enter = false;
        if(node == null) {
          enter = true;
        } else {
          // A node is first accepted as a view item, then as a master item. If it is both, the
          // master interpretation, checked second, wins.
          if(Graph.Contains(node) && view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(node))) {
            groupNode = view.GetMasterItem(node);
            enter = true;
          }
          if(view.Manager.MasterGraph.Contains(node) && view.Manager.MasterGraph.IsGroupNode(node)) {
            groupNode = node;
            enter = true;
          }
        }
        // Entering the group that is already the local root does nothing. A null node means the
        // top level.
        if(enter && view.LocalRoot != groupNode) {
          OnGroupNodeEntering(new ItemEventArgs<INode>(groupNode));
          view.LocalRoot = groupNode;
          // The selection is reset because items of the previous local root are no longer in the
          // view graph.
          GraphEditingSupport.Get(view.Graph).ResetSelection(ChildInputModeContext.Create(this, null));
          // The event reports the new LocalRoot rather than groupNode, because the view may hold a
          // different instance.
          OnGroupNodeEntered(new ItemEventArgs<INode>(view.LocalRoot));
          AdjustContentRect();
          if(FitContentAfterGroupActions) {
            FitContent();
          }
          CommandManager.InvalidateRequerySuggested();
        }
      }
    }

    /// <summary>
    /// Updates the content rectangle of the canvas after a group action.
    /// </summary>
    /// <remarks>
    /// If a <see cref="GraphEditorInputMode"/> is available, it performs the update; otherwise the content rectangle of the canvas is updated.
    /// </remarks>
    protected virtual void AdjustContentRect() {
      var inputMode = InputModeContext != null ? InputModeContext.Lookup<GraphEditorInputMode>() : null;
      if(inputMode != null) {
        inputMode.AdjustContentRect();
        return;
      }
      var control = InputModeContext != null ? InputModeContext.CanvasControl : null;
      control?.UpdateContentRect(default(InsetsD), null);
    }

    /// <summary>
    /// Fits the content of the graph control into the view.
    /// </summary>
    protected virtual void FitContent() {
      if(CanvasControl.FitContentCommand.CanExecute(null, GraphControl)) {
        CanvasControl.FitContentCommand.Execute(null, GraphControl);
        return;
      }
      GraphControl.FitContent(false);
    }

    /// <summary>
    /// Exits the current group node.
    /// </summary>
    /// <remarks>
    /// This method will execute the command even if the user cannot normally do this interactively.
    /// </remarks>
    public virtual void ExitGroup() {
      var view = Graph.Lookup<IFoldingView>();
      if(view != null && view.LocalRoot != null) {
        // cache value since it changes in the event handlers
        INode exitingGroup = view.LocalRoot;
        OnGroupNodeExiting(new ItemEventArgs<INode>(exitingGroup));
        // The new local root is the master parent, which is null for a group at the top level.
        view.LocalRoot = view.Manager.MasterGraph.GetParent(view.LocalRoot);
        GraphEditingSupport.Get(view.Graph).ResetSelection(InputModeContext);
        OnGroupNodeExited(new ItemEventArgs<INode>(exitingGroup));
        // After exiting, the group just left is selected, looked up as its item in the new view.
        // This happens only when the editor allows nodes to be selected and the selection to be
        // cleared.
        SelectExitedGroup(InputModeContext, view, exitingGroup);
        AdjustContentRect();
        if(FitContentAfterGroupActions) {
          FitContent();
        }
        CommandManager.InvalidateRequerySuggested();
      }
    }

    private void SelectExitedGroup(IInputModeContext context, IFoldingView view, INode oldGroupNode) {
      var inputMode = context != null ? context.Lookup<GraphEditorInputMode>() : null;
      if(inputMode != null && (inputMode.SelectableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
        var groupNode = view.GetViewItem(oldGroupNode);
        if(inputMode.AllowClearSelection) {
          inputMode.ClearSelection();
          inputMode.SetSelected(groupNode, true);
        }
      }
    }

    /// <summary>
    /// Whether entering the given node is allowed.
    /// </summary>
    /// <remarks>
    /// This implementation returns <see cref="AllowEnterGroup"/>.
    /// </remarks>
    /// <param name="node">the node in question.</param>
    protected virtual bool CanEnterGroup([CanBeNull] INode node) {
      return AllowEnterGroup;
    }

    /// <summary>
    /// Gets or sets whether group nodes may be entered.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AllowEnterGroup {
      get => allowEnterGroup;
      set => allowEnterGroup = value;
    }

    /// <summary>
    /// Gets or sets whether group nodes may be collapsed.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AllowCollapseGroup {
      get => allowCollapseGroup;
      set => allowCollapseGroup = value;
    }

    /// <summary>
    /// Gets or sets whether group nodes may be expanded.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AllowExpandGroup {
      get => allowExpandGroup;
      set => allowExpandGroup = value;
    }

    /// <summary>
    /// Gets or sets whether the current group node may be exited.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AllowExitGroup {
      get => allowExitGroup;
      set => allowExitGroup = value;
    }

    /// <summary>
    /// Gets or sets whether the content is fitted into the view after group actions.
    /// </summary>
    [DefaultValue(false)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool FitContentAfterGroupActions {
      get => fitContentAfterGroupActions;
      set => fitContentAfterGroupActions = value;
    }

    /// <summary>
    /// Gets or sets whether the view scrolls to a node that has been navigated to.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool ScrollToSelection {
      get => scrollToSelection;
      set => scrollToSelection = value;
    }

    /// <summary>
    /// Whether exiting the current group node is allowed.
    /// </summary>
    /// <remarks>
    /// This implementation returns <see cref="AllowExitGroup"/>.
    /// </remarks>
    protected virtual bool CanExitGroup() {
      return AllowExitGroup;
    }

    private void ToggleExpansionStates(IEnumerable<INode> groupNodes) {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view != null) {
          foreach(var groupNode in groupNodes) {
            if(Graph.Contains(groupNode) && view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(groupNode))) {
              if(view.IsExpanded(groupNode)) {
                if(CanCollapseGroup(groupNode)) {
                  CollapseGroup(groupNode);
                }
              } else if(CanExpandGroup(groupNode)) {
                ExpandGroup(groupNode);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Expands the specified group node.
    /// </summary>
    /// <param name="groupNode">The group node to expand.</param>
    /// <remarks>
    /// This method will execute the command even if the user cannot interactively perform this action.
    /// </remarks>
    public virtual void ExpandGroup([NotNull] INode groupNode) {
      var view = Graph.Lookup<IFoldingView>();
      if(view != null && !view.IsExpanded(groupNode)) {
        OnGroupNodeExpanding(new ItemEventArgs<INode>(groupNode));
        // The parent must be read before Expand, because AdjustGroupNodeLayout uses it to decide
        // whether the enclosing groups are adjusted too.
        INode parent = view.Graph.GetParent(groupNode);
        view.Expand(groupNode);
        // Nested groups revealed by the expansion are fitted to their contents before the expanded
        // group itself is sized.
        AdjustChildGroupNodes(view, groupNode, parent);
        // The order depends on how the node is moved. Without a policy, or with a position
        // handler, the node is aligned first against its predicted expanded bounds (the content
        // bounds united with its current layout) and the group is resized after that. Otherwise it
        // is resized first and then aligned on its real layout.
        if(autoGroupNodeAlignmentPolicy == NodeAlignmentPolicy.None || groupNode.Lookup<IPositionHandler>() != null) {
          RectD layout = groupNode.Layout.ToRectD();
          RectD expandedLayout = GraphExtensions.CalculateGroupBounds(groupNode, GraphEditingSupport.Get(view.Graph).GetContentBounds(groupNode) + layout, false);
          AlignGroupNode(false, groupNode, expandedLayout);
          AdjustGroupNodeLayout(view, groupNode, parent);
        } else {
          AdjustGroupNodeLayout(view, groupNode, parent);
          AlignGroupNode(false, groupNode, null);
        }
        OnGroupNodeExpanded(new ItemEventArgs<INode>(groupNode));
        AdjustContentRect();
        // Fitting the content is skipped whenever an alignment policy is active, so the viewport
        // does not jump after the node was aligned in place.
        if(AutoGroupNodeAlignmentPolicy == NodeAlignmentPolicy.None && FitContentAfterGroupActions) {
          FitContent();
        }
        CommandManager.InvalidateRequerySuggested();
      }
    }

    private void AdjustChildGroupNodes(IFoldingView view, INode groupNode, INode parent) {
      foreach(var descendant in GraphEditingSupport.Get(view.Graph).GetDescendants(groupNode)) {
        if(view.Graph.IsGroupNode(descendant)) {
          GraphEditingSupport.Get(view.Graph).AdjustGroupNodeLayout(ChildInputModeContext.Create(this, null), descendant, false);
        }
      }
    }

    private void AdjustGroupNodeLayout(IFoldingView view, INode groupNode, INode parent) {
      GraphEditingSupport.Get(view.Graph).AdjustGroupNodeLayout(ChildInputModeContext.Create(this, null), groupNode, parent != null);
    }

    /// <summary>
    /// Occurs when a group node starts collapsing.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeCollapsing;
    /// <summary>
    /// Occurs when a group node is collapsed.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeCollapsed;
    /// <summary>
    /// Occurs when a group node starts expanding.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeExpanding;
    /// <summary>
    /// Occurs when a group node is expanded.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeExpanded;
    /// <summary>
    /// Occurs when a group node is about to be entered.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeEntering;
    /// <summary>
    /// Occurs when a group node has been entered.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeEntered;
    /// <summary>
    /// Occurs when the current group node is about to be exited.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeExiting;
    /// <summary>
    /// Occurs when the current group node has been exited.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> GroupNodeExited;

    /// <summary>
    /// Raises the <see cref="GroupNodeCollapsed"/> event.
    /// </summary>
    protected virtual void OnGroupNodeCollapsed([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeCollapsed?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeExpanded"/> event.
    /// </summary>
    protected virtual void OnGroupNodeExpanded([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeExpanded?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeEntered"/> event.
    /// </summary>
    protected virtual void OnGroupNodeEntered([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeEntered?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeExited"/> event.
    /// </summary>
    protected virtual void OnGroupNodeExited([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeExited?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeCollapsing"/> event.
    /// </summary>
    protected virtual void OnGroupNodeCollapsing([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeCollapsing?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeExpanding"/> event.
    /// </summary>
    protected virtual void OnGroupNodeExpanding([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeExpanding?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeEntering"/> event.
    /// </summary>
    protected virtual void OnGroupNodeEntering([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeEntering?.Invoke(this, argument);
    }

    /// <summary>
    /// Raises the <see cref="GroupNodeExiting"/> event.
    /// </summary>
    protected virtual void OnGroupNodeExiting([NotNull] ItemEventArgs<INode> argument) {
      GroupNodeExiting?.Invoke(this, argument);
    }

    /// <summary>
    /// Whether expanding the given node is allowed.
    /// </summary>
    /// <remarks>
    /// This implementation returns <see cref="AllowExpandGroup"/>.
    /// </remarks>
    /// <param name="node">the node in question.</param>
    protected virtual bool CanExpandGroup([NotNull]INode node) {
      return AllowExpandGroup;
    }

    /// <summary>
    /// Whether toggling the expansion state of the given node is allowed.
    /// </summary>
    /// <remarks>
    /// Expanded nodes are checked with <see cref="CanCollapseGroup"/>, all others with <see cref="CanExpandGroup"/>.
    /// </remarks>
    /// <param name="node">the node in question.</param>
    protected virtual bool CanToggleExpansionState([NotNull]INode node) {
      // Without a folding view, toggling is never allowed.
      var view = Graph.Lookup<IFoldingView>();
      if(view == null) {
        return false;
      }
      if(view.IsExpanded(node)) {
        return CanCollapseGroup(node);
      }
      return CanExpandGroup(node);
    }    

    private void CollapseGroups([NotNull] IEnumerable<INode> groupNodes) {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view != null) {
          foreach(var groupNode in groupNodes) {
            if(Graph.Contains(groupNode) && view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(groupNode)) && view.IsExpanded(groupNode) && CanCollapseGroup(groupNode)) {
              CollapseGroup(groupNode);
            }
          }
        }
      }
    }

    /// <summary>
    /// Collapses the group nodes that are the command targets when no parameter is given.
    /// </summary>
    public virtual void CollapseGroups() {
      // This passes no parameter and does not fall back to the current item, so the targets come
      // from the selection, including children.
      CollapseGroups(GetTargetNodes(null, false, true));
    }

    /// <summary>
    /// Expands the group nodes that are the command targets when no parameter is given.
    /// </summary>
    public virtual void ExpandGroups() {
      ExpandGroups(GetTargetNodes(null, false, true));
    }

    /// <summary>
    /// Enters the first selected group node that may be entered.
    /// </summary>
    public virtual void EnterSelectedGroup() {
      ExecuteEnterGroup(null);
    }

    /// <summary>
    /// Collapses the specified group node.
    /// </summary>
    /// <param name="groupNode">The group node to collapse.</param>
    /// <remarks>
    /// This method will execute the command even if the user cannot interactively perform this action.
    /// </remarks>
    public virtual void CollapseGroup([NotNull] INode groupNode) {
      CollapseGroup(groupNode, true);
    }

    /// <summary>
    /// When fireEvent is false, the Collapsing and Collapsed events are suppressed. The layout and
    /// view updates still happen.
    /// </summary>
    internal void CollapseGroup(INode collapsingGroup, bool fireEvent) {
      var view = Graph.Lookup<IFoldingView>();
      if(view != null) {
        if(fireEvent) {
          OnGroupNodeCollapsing(new ItemEventArgs<INode>(collapsingGroup));
        }
        // The parent is captured before Collapse so the enclosing group can be shrunk or fitted
        // afterwards.
        INode parent = view.Graph.GetParent(collapsingGroup);
        view.Collapse(collapsingGroup);
        // Alignment must follow Collapse, because it reads the collapsed size from the node's new
        // layout.
        AlignGroupNode(true, collapsingGroup, null);
        if(parent != null) {
          GraphEditingSupport.Get(view.Graph).AdjustGroupNodeLayout(ChildInputModeContext.Create(this, null), parent, true);
        }

        if(fireEvent) {
          OnGroupNodeCollapsed(new ItemEventArgs<INode>(collapsingGroup));
        }

        AdjustContentRect();
        if(AutoGroupNodeAlignmentPolicy == NodeAlignmentPolicy.None && FitContentAfterGroupActions) {
          FitContent();
        }
        CommandManager.InvalidateRequerySuggested();
      }
    }

    /// <summary>
    /// Aligns a group node that has been collapsed or expanded according to <see cref="AutoGroupNodeAlignmentPolicy"/>.
    /// </summary>
    /// <param name="collapsing">If <see langword="true" /> the group node has been collapsed, otherwise it has been expanded.</param>
    /// <param name="groupNode">The group node.</param>
    /// <param name="expandedLayout">The layout to use for an expanded group node instead of its current layout.</param>
    protected virtual void AlignGroupNode(bool collapsing, [NotNull] INode groupNode, RectD? expandedLayout = null) {
      // With policy None, no alignment is done at all, for collapsing or expanding.
      if(autoGroupNodeAlignmentPolicy == NodeAlignmentPolicy.None) {
        return;
      }
      var view = Graph.Lookup<IFoldingView>();
      // On collapse, the collapsed node is placed against the master node's layout, which holds
      // the expanded bounds. It keeps its own size and takes the anchor point the policy names.
      // Example for Center: expanded bounds (0,0,100,60) and a collapsed size of 20×10 give the
      // location (50,30)−(10,5) = (40,25).
      if(collapsing) {
        IRectangle expandedBounds = view.GetMasterItem(groupNode).Layout;
        SizeD size = groupNode.Layout.ToSizeD();
        PointD location;
        switch(autoGroupNodeAlignmentPolicy) {
          case NodeAlignmentPolicy.Center:
            location = expandedBounds.GetCenter() - new PointD(size.Width, size.Height) / 2d;
            break;
          case NodeAlignmentPolicy.TopLeft:
            location = expandedBounds.GetTopLeft();
            break;
          case NodeAlignmentPolicy.BottomLeft:
            location = expandedBounds.GetBottomLeft() - new PointD(0d, size.Height);
            break;
          case NodeAlignmentPolicy.TopRight:
            location = expandedBounds.GetTopRight() - new PointD(size.Width, 0d);
            break;
          case NodeAlignmentPolicy.BottomRight:
            location = expandedBounds.GetBottomRight() - new PointD(size.Width, size.Height);
            break;
          case NodeAlignmentPolicy.TopCenter:
            // TopCenter example: expanded bounds (0,0,100,60) and a size of 20×10 give X = 0 +
            // (100−20)·0.5 = 40 and Y = 0.
            location = expandedBounds.GetTopLeft() + new PointD((expandedBounds.Width - size.Width) * 0.5, 0d);
            break;
          case NodeAlignmentPolicy.BottomCenter:
            // This gives the bottom-center anchor: X is right minus the average of the two widths,
            // and Y is bottom minus the height. With bounds (0,0,100,60) and a size of 20×10 the
            // location is (40,50).
            location = expandedBounds.GetBottomRight() - new PointD((expandedBounds.Width + size.Width) * 0.5, size.Height);
            break;
          case NodeAlignmentPolicy.CenterLeft:
            location = expandedBounds.GetTopLeft() + new PointD(0d, (expandedBounds.Height - size.Height) * 0.5);
            break;
          case NodeAlignmentPolicy.CenterRight:
            // With bounds (0,0,100,60) and a size of 20×10, this yields (80,25).
            location = expandedBounds.GetBottomRight() - new PointD(size.Width, (expandedBounds.Height + size.Height) * 0.5);
            break;
          default:
            return;
        }
        SetGroupNodeLayout(groupNode, new RectD(location, size));
        return;
      }

      // On expand, the node is shifted so that the chosen anchor of its expanded bounds meets the
      // same anchor of the stored collapsed folder layout. Only its location changes; its size is
      // kept.
      IRectangle collapsedBounds = view.Manager.GetFolderNodeState(view.GetMasterItem(groupNode)).Layout;
      IRectangle currentBounds;
      // ExpandGroup passes precomputed bounds when it aligns before the size has been adjusted. In
      // that case the anchor is measured on those bounds rather than on the node's current layout.
      if(expandedLayout.HasValue) {
        currentBounds = (IRectangle) expandedLayout.Value;
      } else {
        currentBounds = groupNode.Layout;
      }
      PointD delta;
      switch(autoGroupNodeAlignmentPolicy) {
        case NodeAlignmentPolicy.BottomLeft:
          delta = collapsedBounds.GetBottomLeft() - currentBounds.GetBottomLeft();
          break;
        case NodeAlignmentPolicy.BottomRight:
          delta = collapsedBounds.GetBottomRight() - currentBounds.GetBottomRight();
          break;
        case NodeAlignmentPolicy.Center:
          delta = collapsedBounds.GetCenter() - currentBounds.GetCenter();
          break;
        case NodeAlignmentPolicy.BottomCenter:
          // BottomCenter delta: the centers are matched in X and the bottoms in Y. Example:
          // collapsed (40,50,20,10) and current (0,0,100,60) give (40+0.5·(20−100), 50+10−60) =
          // (0,0).
          delta = new PointD(collapsedBounds.X - currentBounds.X + 0.5 * (collapsedBounds.Width - currentBounds.Width),
                             collapsedBounds.Y - currentBounds.Y + collapsedBounds.Height - currentBounds.Height);
          break;
        case NodeAlignmentPolicy.TopRight:
          delta = collapsedBounds.GetTopRight() - currentBounds.GetTopRight();
          break;
        case NodeAlignmentPolicy.CenterLeft:
          delta = new PointD(collapsedBounds.X - currentBounds.X,
                             collapsedBounds.Y - currentBounds.Y + 0.5 * (collapsedBounds.Height - currentBounds.Height));
          break;
        case NodeAlignmentPolicy.TopLeft:
          delta = collapsedBounds.GetTopLeft() - currentBounds.GetTopLeft();
          break;
        case NodeAlignmentPolicy.TopCenter:
          delta = new PointD(collapsedBounds.X - currentBounds.X + 0.5 * (collapsedBounds.Width - currentBounds.Width),
                             collapsedBounds.Y - currentBounds.Y);
          break;
        case NodeAlignmentPolicy.CenterRight:
          delta = new PointD(collapsedBounds.X + collapsedBounds.Width - currentBounds.X - currentBounds.Width,
                             collapsedBounds.Y - currentBounds.Y + 0.5 * (collapsedBounds.Height - currentBounds.Height));
          break;
        default:
          return;
      }

      // Without a position handler, the node layout is set directly. With one, the move is
      // replayed as a drag so the handler can move children and bends too. Zero-length moves are
      // skipped so they leave no empty undo entry.
      var positionHandler = groupNode.Lookup<IPositionHandler>();
      if(positionHandler == null) {
        SetGroupNodeLayout(groupNode, groupNode.Layout.ToRectD().GetTranslated(delta));
      } else if(delta.VectorLength > 0d) {
        IInputModeContext context = CreateChildContext();
        // Everything is wrapped in a single compound edit, so the alignment is undone as one step.
        using(GraphExtensions.BeginEdit(Graph, ResourceStrings.Get("ResizeNode.UndoName"), ResourceStrings.Get("ResizeNode.RedoName"))) {
          positionHandler.InitializeDrag(context);
          PointD start = positionHandler.Location.ToPointD();
          positionHandler.HandleMove(context, start, start + delta);
          positionHandler.DragFinished(context, start, start + delta);
        }
      }
    }

    private void SetGroupNodeLayout([NotNull] INode groupNode, RectD newBounds) {
      // Equal bounds skip the edit, so no no-op undo unit is created.
      if(newBounds != groupNode.Layout.ToRectD()) {
        using(GraphExtensions.BeginEdit(Graph, ResourceStrings.Get("ResizeNode.UndoName"), ResourceStrings.Get("ResizeNode.RedoName"))) {
          GraphEditingSupport.Get(Graph).SetNodeLayout(CreateChildContext(), groupNode, newBounds);
          AdjustContentRect();
        }
        Graph.InvalidateDisplays();
      }
    }

    private IInputModeContext CreateChildContext() {
      return ChildInputModeContext.Create(this, InputModeContext);
    }

    /// <summary>
    /// Toggles the state of the specified group node.
    /// </summary>
    /// <param name="groupNode">The group node to toggle.</param>
    /// <remarks>
    /// This method will execute the command even if the user cannot normally do this interactively.
    /// </remarks>
    public virtual void ToggleExpansionState([NotNull] INode groupNode) {
      if(Graph != null) {
        var view = Graph.Lookup<IFoldingView>();
        if(view != null) {
          // Unlike the command path, this checks view-graph membership and ignores the Allow and
          // Can checks.
          if(view.Graph.Contains(groupNode) && view.Manager.MasterGraph.IsGroupNode(view.GetMasterItem(groupNode))) {
            if(view.IsExpanded(groupNode)) {
              CollapseGroup(groupNode);
            } else {
              ExpandGroup(groupNode);
            }
          }
        }
      }
    }

    /// <summary>
    /// Whether collapsing the given group node is allowed.
    /// </summary>
    /// <remarks>
    /// This implementation forwards to <see cref="AllowCollapseGroup"/>.
    /// </remarks>
    /// <param name="groupNode">The group node in question.</param>
    protected virtual bool CanCollapseGroup([NotNull] INode groupNode) {
      return AllowCollapseGroup;
    }

    /// <summary>
    /// When the mode is inactive, CanExecute is left untouched and unhandled, so other bindings on
    /// the route can answer.
    /// </summary>
    private void OnCanExecuteCurrentCommand(object sender, CanExecuteRoutedEventArgs e) {
      if(Controller != null && Controller.Active) {
        e.CanExecute = NavigableItems != GraphItemTypes.None;
        e.Handled = true;
      }
    }

    /// <summary>
    /// Called when the <see cref="GraphControl"/> is changed via the property or when this mode is installed or uninstalled.
    /// </summary>
    /// <remarks>
    /// The command bindings of this mode are removed from the old control and added to the new one.
    /// </remarks>
    protected virtual void SetGraphControl([CanBeNull] GraphControl graphControl) {
      // The bindings are moved from the old control to the new one, so at most one control ever
      // holds them.
      if(this.graphControl != null) {
        foreach(var binding in commandBindings) {
          this.graphControl.CommandBindings.Remove(binding);
        }
      }
      this.graphControl = graphControl;
      if(this.graphControl != null) {
        foreach(var binding in commandBindings) {
          this.graphControl.CommandBindings.Add(binding);
        }
      }
    }

    /// <summary>
    /// Moves the current item in the given direction and selects it.
    /// </summary>
    public virtual void Move(MoveFocusDirection direction) {
      NavigateCurrentItem(direction, GraphControl, true, true, false);
    }

    /// <summary>
    /// Moves the current item in the given direction and adds it to the selection.
    /// </summary>
    public virtual void ExtendSelection(MoveFocusDirection direction) {
      NavigateCurrentItem(direction, GraphControl, true, true, true);
    }

    /// <summary>
    /// Moves the current item in the given direction without changing the selection.
    /// </summary>
    public virtual void MoveFocus(MoveFocusDirection direction) {
      NavigateCurrentItem(direction, GraphControl, true, false, false);
    }

    /// <summary>
    /// The return value says whether the event counts as handled. When no item lies in the
    /// requested direction, it returns true so the key is still consumed. When the current item
    /// cannot be set, it returns false.
    /// </summary>
    private bool NavigateCurrentItem(MoveFocusDirection direction, GraphControl graphControl, bool setCurrent, bool select, bool extendSelection) {
      var next = GetNextCurrentItem(CreateChildContext(), direction);
      if(next == null) {
        return true;
      }
      bool isCurrent = true;
      if(setCurrent) {
        isCurrent = SetCurrentItem(graphControl, next);
      }
      // Selection and scrolling happen only if the item actually became current, and selection
      // only for items that pass the selectable filter.
      if(select & isCurrent) {
        if(FilterSelectable(next)) {
          SelectItem(graphControl, next, extendSelection);
        }
      }
      // Only nodes are scrolled into view. Edges, labels, ports and bends never trigger scrolling.
      if(isCurrent && ScrollToSelection && next is INode) {
        RectD bounds = ((INode) next).Layout.ToRectD();
        graphControl.EnsureVisible(bounds, graphControl.ContentMargins);
      }
      return isCurrent;
    }

    [CanBeNull]
    private INode GetParentNode(GraphControl graphControl) {
      // Returns the parent of the current node. For a top-level node the node itself is returned,
      // so moving to the parent stays in place instead of yielding null.
      var node = graphControl.CurrentItem as INode;
      if(node == null) {
        return null;
      }
      var graph = Graph;
      if(graph == null) {
        return null;
      }
      var parent = graph.GetParent(node);
      if(parent != null) {
        return parent;
      }
      return node;
    }

    [CanBeNull]
    private INode GetFirstChildNode(GraphControl graphControl) {
      var node = graphControl.CurrentItem as INode;
      if(node == null) {
        return null;
      }
      var graph = Graph;
      if(graph == null) {
        return null;
      }
      // A group with no children, or a plain node, returns itself. Otherwise the first child in
      // the graph's child order is returned.
      if(graph.IsGroupNode(node) && graph.GetChildren(node).Count != 0) {
        return graph.GetChildren(node).First();
      }
      return node;
    }

    private void OnMoveCurrentCommand(object target, ExecutedRoutedEventArgs args) {
      if(target is GraphControl && NavigableItems != GraphItemTypes.None) {
        MoveFocusDirection direction;
        var command = args.Command;
        if(command == ComponentCommands.MoveLeft) {
          direction = MoveFocusDirection.Left;
        } else if(command == ComponentCommands.MoveRight) {
          direction = MoveFocusDirection.Right;
        } else if(command == ComponentCommands.MoveDown) {
          direction = MoveFocusDirection.Down;
        } else if(command == ComponentCommands.MoveUp) {
          direction = MoveFocusDirection.Up;
        } else if(command == ComponentCommands.MoveToPageUp && (NavigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
          direction = MoveFocusDirection.Parent;
        } else if(command == ComponentCommands.MoveToPageDown && (NavigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
          direction = MoveFocusDirection.Child;
        } else {
          direction = MoveFocusDirection.None;
        }
        // The |= operator keeps Handled true if another handler already set it.
        args.Handled |= NavigateCurrentItem(direction, GraphControl, true, true, false);
      } else {
        args.Handled = false;
      }
    }

    private void OnMoveCurrentFocusCommand(object target, ExecutedRoutedEventArgs args) {
      if(target is GraphControl && NavigableItems != GraphItemTypes.None) {
        MoveFocusDirection direction;
        ICommand command = args.Command;
        if(command == ComponentCommands.MoveFocusBack) {
          direction = MoveFocusDirection.Left;
        } else if(command == ComponentCommands.MoveFocusForward) {
          direction = MoveFocusDirection.Right;
        } else if(command == ComponentCommands.MoveFocusDown) {
          direction = MoveFocusDirection.Down;
        } else if(command == ComponentCommands.MoveFocusUp) {
          direction = MoveFocusDirection.Up;
        } else if(command == ComponentCommands.MoveFocusPageUp && (NavigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
          direction = MoveFocusDirection.Parent;
        } else if(command == ComponentCommands.MoveFocusPageDown && (NavigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
          direction = MoveFocusDirection.Child;
        } else {
          direction = MoveFocusDirection.None;
        }
        args.Handled |= NavigateCurrentItem(direction, GraphControl, true, false, false);
      } else {
        args.Handled = false;
      }
    }

    /// <summary>
    /// Tries to set the current item to the given item.
    /// </summary>
    /// <param name="graphControl">The <see cref="CanvasControl"/> whose <see cref="CanvasControl.CurrentItem"/>
    /// should be set.</param>
    /// <param name="item">The <see cref="IModelItem"/> to set as current item.</param>
    /// <returns><see langword="true"/> if the item was current after execution.</returns>
    protected virtual bool SetCurrentItem([NotNull] GraphControl graphControl, [CanBeNull] IModelItem item) {
      // This goes through the routed command so that the control can refuse the item. In that case
      // the method returns false and the caller skips selection and scrolling.
      if(GraphControl.SetCurrentItemCommand.CanExecute(item, graphControl)) {
        GraphControl.SetCurrentItemCommand.Execute(item, graphControl);
        return true;
      }
      return false;
    }
    
    /// <summary>
    /// Tries to set the current item of the control to the given item.
    /// </summary>
    /// <param name="item">The <see cref="IModelItem"/> to set as current item.</param>
    public virtual void SetCurrentItem([CanBeNull] IModelItem item) {
      if(GraphControl != null) {
        SetCurrentItem(GraphControl, item);
      }
    }

    private void OnSelectByDirectionCommand(object target, ExecutedRoutedEventArgs args) {
      if(target is GraphControl && NavigableItems != GraphItemTypes.None) {
        MoveFocusDirection direction;
        ICommand command = args.Command;
        if(command == ComponentCommands.ExtendSelectionLeft) {
          direction = MoveFocusDirection.Left;
        } else if(command == ComponentCommands.ExtendSelectionRight) {
          direction = MoveFocusDirection.Right;
        } else if(command == ComponentCommands.ExtendSelectionDown) {
          direction = MoveFocusDirection.Down;
        } else if(command == ComponentCommands.ExtendSelectionUp) {
          direction = MoveFocusDirection.Up;
        } else if(command == ComponentCommands.SelectToPageUp && (NavigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
          direction = MoveFocusDirection.Parent;
        } else if(command == ComponentCommands.SelectToPageDown && (NavigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
          direction = MoveFocusDirection.Child;
        } else {
          direction = MoveFocusDirection.None;
        }
        args.Handled |= NavigateCurrentItem(direction, GraphControl, true, true, true);
      } else {
        args.Handled = false;
      }
    }

    /// <summary>
    /// Selects the given <see cref="IModelItem"/> in the given <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="graphControl">The <see cref="CanvasControl"/> in whose <see cref="CanvasControl.Selection"/> 
    /// the given <see cref="IModelItem"/> should be included.</param>
    /// <param name="item">The <see cref="IModelItem"/> to be included in the selection.</param>
    /// <param name="extendSelection">Whether the other selected items should stay selected.</param>
    protected virtual void SelectItem([NotNull] GraphControl graphControl, [NotNull] IModelItem item, bool extendSelection) {
      var selection = graphControl.Selection;
      if(!extendSelection) {
        ClearSelection();
      }
      // The routed SelectItem command is preferred so that other handlers can take part. The
      // selection model is used directly only when the command cannot execute.
      if(GraphCommands.SelectItem.CanExecute(item, GraphControl)) {
        GraphCommands.SelectItem.Execute(item, GraphControl);
        return;
      }
      selection.SetSelected(item, true);
    }

    /// <summary>
    /// Selects the current item in the current graph control. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// Other items are deselected. Nothing happens if there is no current item.
    /// </para>
    /// </remarks>
    public virtual void SelectCurrentItem() {
      if(GraphControl != null && GraphControl.CurrentItem != null) {
        SelectItem(GraphControl, GraphControl.CurrentItem, false);
      }
    }
    
    /// <summary>
    /// Clears the selection in the canvas' selection model.
    /// </summary>
    public virtual void ClearSelection() {
      // The routed command is tried first, and the selection model is cleared directly only when
      // the command cannot execute.
      if(GraphCommands.DeselectAll.CanExecute(null, GraphControl)) {
        GraphCommands.DeselectAll.Execute(null, GraphControl);
      } else if(GraphSelection != null) {
        GraphSelection.Clear();
      }
    }

    /// <summary>
    /// Called whenever the user instantiated a navigation command to get the next current item in the given
    /// direction. 
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="direction">Specifies the <b>requested</b> direction to navigate relative to the current item.</param>
    /// <returns>The next current item or <see langword="null" /> if there is no such item.</returns>
    [CanBeNull]
    protected virtual IModelItem GetNextCurrentItem([NotNull] IInputModeContext context, MoveFocusDirection direction) {
      // This assumes a GraphControl is set. Every navigation entry point passes through here and
      // dereferences control.
      var control = GraphControl;
      GraphItemTypes navigableItems = NavigableItems;

      if(direction == MoveFocusDirection.None) {
        return null;
      }
      // Parent and Child do not use geometry. They are valid only when nodes are navigable.
      if(direction == MoveFocusDirection.Parent) {
        if((navigableItems & GraphItemTypes.Node) != GraphItemTypes.Node) {
          return null;
        }
        return GetParentNode(control);
      }
      if(direction == MoveFocusDirection.Child) {
        if((navigableItems & GraphItemTypes.Node) != GraphItemTypes.Node) {
          return null;
        }
        return GetFirstChildNode(control);
      }
      // In a right-to-left layout the meaning of Left and Right is swapped, so what the user means
      // by "Left" still points toward the visual left.
      if(control.FlowDirection == FlowDirection.RightToLeft) {
        if(direction == MoveFocusDirection.Left) {
          direction = MoveFocusDirection.Right;
        } else if(direction == MoveFocusDirection.Right) {
          direction = MoveFocusDirection.Left;
        }
      }

      // With no current item, the search starts from the center of the view.
      PointD center = control.Center;
      var currentItem = control.CurrentItem;
      if(currentItem != null) {
        center = GetPosition(currentItem);
      }

      var graph = control.Graph;
      // items that share the owner or parent of the current item are preferred
      var siblings = new List<IModelItem>();
      var others = new List<IModelItem>();

      if((navigableItems & GraphItemTypes.Node) == GraphItemTypes.Node) {
        if(currentItem is INode) {
          var currentNode = (INode) currentItem;
          var parent = graph.GetParent(currentNode);
          siblings.AddRange(graph.GetChildren(parent));
          // When the current item is a node, that node's own children are left out of the others
          // list. Its parent's children are still added as siblings.
          others.AddRange(graph.Nodes.Where(n => graph.GetParent(n) != currentNode));
        } else {
          others.AddRange(graph.Nodes);
        }
      }

      if((navigableItems & GraphItemTypes.Edge) == GraphItemTypes.Edge) {
        others.AddRange(graph.Edges);
      }

      if((navigableItems & GraphItemTypes.NodeLabel) == GraphItemTypes.NodeLabel) {
        if(currentItem is ILabel) {
          var owner = ((ILabel) currentItem).Owner as INode;
          if(owner != null) {
            siblings.AddRange(owner.Labels);
          }
          others.AddRange(graph.Labels.Where(l => l.Owner is INode && l.Owner != owner));
        } else {
          others.AddRange(graph.Labels.Where(l => l.Owner is INode));
        }
      }

      if((navigableItems & GraphItemTypes.EdgeLabel) == GraphItemTypes.EdgeLabel) {
        if(currentItem is ILabel) {
          var owner = ((ILabel) currentItem).Owner as IEdge;
          if(owner != null) {
            siblings.AddRange(owner.Labels);
          }
          others.AddRange(graph.Labels.Where(l => l.Owner is IEdge && l.Owner != owner));
        } else {
          others.AddRange(graph.Labels.Where(l => l.Owner is IEdge));
        }
      }

      if((navigableItems & GraphItemTypes.PortLabel) == GraphItemTypes.PortLabel) {
        var currentLabel = currentItem as ILabel;
        if(currentLabel != null) {
          var owner = currentLabel.Owner as IPort;
          if(owner != null) {
            siblings.AddRange(owner.Labels);
          }
          // Only the port-label branch removes currentLabel explicitly. The final Where in the
          // search removes the current item in every case anyway.
          others.AddRange(graph.Labels.Where(l => l != currentLabel && l.Owner is IPort && l.Owner != owner));
        } else {
          others.AddRange(graph.Labels.Where(l => l.Owner is IPort));
        }
      }

      if((navigableItems & GraphItemTypes.Bend) == GraphItemTypes.Bend) {
        if(currentItem is IBend) {
          var edge = ((IBend) currentItem).Owner;
          siblings.AddRange(edge.Bends);
          // Bends of the same edge become siblings. Bends of all other edges are the fallback.
          others.AddRange(graph.Edges.Where(e => e != edge).SelectMany(e => e.Bends));
        } else {
          others.AddRange(graph.Edges.SelectMany(e => e.Bends));
        }
      }

      if((navigableItems & GraphItemTypes.Port) == GraphItemTypes.Port) {
        if(currentItem is IPort) {
          var owner = ((IPort) currentItem).Owner as INode;
          if(owner != null) {
            siblings.AddRange(owner.Ports);
          }
          // Ports whose owner is not a node give a null owner here, so every port with an owner
          // counts as "other".
          others.AddRange(graph.Ports.Where(p => p.Owner == null || p.Owner != owner));
        } else {
          others.AddRange(graph.Ports);
        }
      }

      // Siblings are searched first. The full candidate set is searched only if no sibling lies in
      // the requested direction. The current item is always excluded so that navigation never
      // stays on the same item.
      var closest = FindNextItemInDirection(context, center, direction, siblings.Where(item => item != currentItem && FilterNavigable(item)));
      if(closest == null) {
        closest = FindNextItemInDirection(context, center, direction, others.Where(item => item != currentItem && FilterNavigable(item)));
      }
      return closest;
    }

    /// <summary>
    /// Finds the item that is closest to the position of the current item.
    /// </summary>
    /// <remarks>
    /// The position of the current item depends on its type: node center, edge center position, 
    /// port position, label center position, or bend position.
    /// </remarks>
    /// <param name="context">The current context.</param>
    /// <param name="center">The current position.</param>
    /// <param name="direction">The navigation direction.</param>
    /// <param name="itemsToCheck">The items that can be navigated to.</param>
    /// <returns>The next item.</returns>
    [CanBeNull]
    protected virtual IModelItem FindNextItemInDirection(
      [NotNull] IInputModeContext context,
      PointD center,
      MoveFocusDirection direction,
      [NotNull] IEnumerable<IModelItem> itemsToCheck) {
      double minWeight = double.MaxValue;
      IModelItem best = null;

      foreach(var item in itemsToCheck) {
        var position = GetPosition(item);

        double distance;
        // Measuring distances in view coordinates makes direction and distance follow the
        // on-screen geometry when the view has a transform, for example a non-uniform one.
        // Otherwise world coordinates are used.
        if(context.CanvasControl != null && context.CanvasControl.HasViewTransform() && UseViewCoordinates) {
          PointD viewCenter = context.CanvasControl.ToViewCoordinates(center);
          PointD viewPosition = context.CanvasControl.ToViewCoordinates(position);
          distance = ComputeWeight(viewCenter, viewPosition, direction);
        } else {
          distance = ComputeWeight(center, position, direction);
        }

        // The comparison is strict, so on equal weights the earliest item in enumeration order
        // wins. Items weighted double.MaxValue are never picked, and the result is null if all of
        // them are excluded.
        if(distance < minWeight) {
          minWeight = distance;
          best = item;
        }
      }

      return best;
    }

    /// <summary>
    /// Filters items that should be included in navigation.
    /// </summary>
    protected virtual bool FilterNavigable([NotNull] IModelItem item) {
      var filters = InputModeContext.Lookup<NavigationFilters>();
      if(filters != null && filters.NavigablePredicate != null) {
        // NavigableItems counts only when it was set explicitly. If a filter predicate exists and
        // the property was never assigned, the predicate alone decides, even against the default
        // of Node.
        if(navigableItemsSet) {
          // combine filter
          return GraphItemTypeHelper.Matches(NavigableItems, item) & filters.NavigablePredicate(item);
        }
        // use filter
        return filters.NavigablePredicate(item);
      }
      return GraphItemTypeHelper.Matches(NavigableItems, item);
    }

    /// <summary>
    /// Filters items that should be included in selection.
    /// </summary>
    protected virtual bool FilterSelectable([NotNull] IModelItem item) {
      var filters = InputModeContext.Lookup<NavigationFilters>();
      if(filters != null && filters.SelectablePredicate != null) {
        // This follows the same rule as FilterNavigable. SelectableItems is combined with the
        // predicate only after it has been assigned.
        if(selectableItemsSet) {
          // combine filter
          return GraphItemTypeHelper.Matches(SelectableItems, item) & filters.SelectablePredicate(item);
        }
        // use filter
        return filters.SelectablePredicate(item);
      }
      return GraphItemTypeHelper.Matches(SelectableItems, item);
    }

    private PointD GetPosition(IModelItem item) {
      if(item is IEdge) {
        var edge = (IEdge) item;
        var sourcePort = edge.SourcePort;
        var targetPort = edge.TargetPort;
        // An edge's navigation position is the midpoint between its source and target port
        // locations. Bends are ignored. Example: ports at (0,0) and (10,4) give (5,2).
        return 0.5*(GraphExtensions.GetLocation(sourcePort) + GraphExtensions.GetLocation(targetPort));
      }
      if(item is INode) {
        return ((INode)item).Layout.GetCenter();
      }
      if(item is IPort) {
        return GraphExtensions.GetLocation((IPort)item);
      }
      if(item is IBend) {
        return ((IBend)item).Location.ToPointD();
      }
      if(item is ILabel) {
        return OrientedRectangleExtensions.GetCenter(GraphExtensions.GetLayout((ILabel)item));
      }
      // Unknown item types map to the origin.
      return default;
    }

    /// <summary>
    /// Scores a candidate for directional navigation; lower is better. The result is the distance
    /// multiplied by 1 plus (2·angle/π)^8, where the angle is measured against the requested axis.
    /// Candidates at 90° or more off the axis get double.MaxValue, so they are never chosen.
    /// Example: with a distance of 10 and an angle of π/4, the weight is 10·(1+0.5^8) ≈ 10.04. At
    /// an angle of 0 the weight is exactly 10.
    /// </summary>
    private static double ComputeWeight(PointD start, PointD end, MoveFocusDirection direction) {
      PointD difference = end - start;
      // Parent, Child and None leave dir at (0,0). The scalar product is then 0 and the angle is
      // π/2, so every candidate scores double.MaxValue.
      PointD dir = default;
      switch(direction) {
        case MoveFocusDirection.Down:
          dir = new PointD(0, 1);
          break;
        case MoveFocusDirection.Left:
          dir = new PointD(-1, 0);
          break;
        case MoveFocusDirection.Up:
          dir = new PointD(0, -1);
          break;
        case MoveFocusDirection.Right:
          dir = new PointD(1, 0);
          break;
      }
      double length = start.DistanceTo(end);
      // A candidate at exactly the same position returns weight 0 and wins over every other
      // candidate. Returning here also avoids dividing by zero in the Acos call below.
      if(length == 0) {
        return length;
      }
      // dir is a unit vector, so the scalar product divided by the length is the cosine of the
      // angle between dir and the offset. Example: dir (1,0) and offset (3,4) give 3/5, which is
      // an angle of about 0.927 rad.
      double angle = Math.Acos(dir.ScalarProduct(difference)/length);
      // This excludes items that lie sideways to or behind the requested direction.
      if(angle >= Math.PI*0.5) {
        return double.MaxValue;
      }
      // The 8th power keeps the penalty tiny for small angles and makes it grow steeply as the
      // angle nears 90°. At π/2 the factor would reach 2.
      return length*(1 + Math.Pow(2*angle/Math.PI, 8));
    }

    /// <summary>
    /// Gets or sets whether the distances to the candidate items are measured in view coordinates.
    /// </summary>
    [DefaultValue(false)]
    public bool UseViewCoordinates {
      get => useViewCoordinates;
      set => useViewCoordinates = value;
    }

    internal class NavigationFilters {
      /// <summary>
      /// Optional predicates looked up from the context. When set, they replace or narrow the
      /// type-based navigation and selection filters.
      /// </summary>
      public Predicate<IModelItem> SelectablePredicate { get; set; }
      public Predicate<IModelItem> NavigablePredicate { get; set; }
    }
  }
}
