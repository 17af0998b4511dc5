using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The input controller for the <see cref="GraphControl"/> that allows the user to select, move, reshape, and
  /// create items in a graph.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class GraphEditorInputMode : SelectionInputMode
  {
    /// <summary>
    /// Stores the margins for extra space to be added around the content bounds.
    /// These margins are used for adding a margin around the canvas content when updating the ContentRect property.
    /// </summary>
    private InsetsD contentRectMargins;

    /// <summary>
    /// Starts out holding every entry of AvailableCommandsStatic; later additions and removals are
    /// forwarded to the keyboard mode by the ItemAdded and ItemRemoved handlers, but only for
    /// commands that appear in the static list.
    /// </summary>
    private readonly DefaultCollectionModel<ICommand> availableCommands;
    /// <summary>
    /// Filter pair handed out by LookupService for GroupNavigationInputMode.ItemFilters; built on
    /// the first lookup and cached, so the same instance answers every later lookup.
    /// </summary>
    private GroupNavigationInputMode.ItemFilters itemFilters;
    private INodeReparentHandler reparentHandler;
    private bool useCurrentItemForCommands;
    private IGraph graph;
    private GraphControl graphControl;
    private LabelMoveInputMode moveLabelMode;
    /// <summary>
    /// Remembers the Enabled value the label move mode had before this mode overrode it with
    /// LabelMovementAllowed, so OnMoveLabelModeChanged can restore it on a mode that gets replaced.
    /// </summary>
    private bool labelMovementEnabled;
    private GroupNavigationInputMode navigationMode;
    /// <summary>
    /// Returned from LookupService instead of the configured ReparentHandler, so every reparent
    /// query passes the ReparentNodesAllowed check and every actual reparent goes through
    /// ReparentNode and its event.
    /// </summary>
    private readonly ReparentHandlerAdapter reparentHandlerAdapter;
    /// <summary>
    /// Hand-off slot between the GetItemAt and GetItemsAt overloads: the overloads taking a context
    /// park it here and the three-argument overloads consume and clear it, falling back to a fresh
    /// hit test context when it is null.
    /// </summary>
    private IInputModeContext pendingHitTestContext;
    /// <summary>
    /// Called by CreateNodeViaClick; defaults to CreateNodeDefault and setting it to null turns off
    /// node creation by click.
    /// </summary>
    private NodeCreator nodeCreator;
    private TextEditorInputMode textEditorInputMode;
    private EdgeCreationInputMode createEdgeMode;
    /// <summary>
    /// Created on the first non-null handle mode in OnHandleModeChanged and reused afterwards; its
    /// handles are merged into the handle mode's collection together with
    /// selectionHandleInputMode's.
    /// </summary>
    private SelectionHandlesProvider<IModelItem> selectionHandlesProvider;
    private SelectionHandleInputMode selectionHandleInputMode;
    private CreateBendInputMode bendCreationMode;
    /// <summary>
    /// Wraps drags of the handle mode in an undo transaction; subscribed to whichever handle mode
    /// OnHandleModeChanged receives.
    /// </summary>
    private readonly DragUndoHandler moveHandleUndoHandler;
    /// <summary>
    /// Wraps drags of the move mode in an undo transaction; subscribed to whichever move mode
    /// OnMoveModeChanged receives.
    /// </summary>
    private readonly DragUndoHandler moveUndoHandler;
    private NodeDropInputMode nodeDropMode;
    private LabelEditorMode labelEditor;
    private OrthogonalEdgeEditingInputMode orthogonalEdgeEditingMode;
    /// <summary>
    /// Anchor used by ApplyNodeResize when a node control reports a new size; the constructor sets
    /// Center.
    /// </summary>
    private NodeAlignmentPolicy nodeControlResizePolicy;
    /// <summary>
    /// Priority under which Initialize adds the node drop mode; the constructor sets it to 70.
    /// </summary>
    private int nodeDropInputModePriority;

    /// <summary>
    /// Filters marquee selection and is also the test behind CanSelect, which the item mode uses as
    /// its selectable predicate and the marquee bend and port passes use per item.
    /// </summary>
    private GraphItemTypes marqueeSelectableItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.Bend;
    private GraphItemTypes clickSelectableItems = GraphItemTypes.All;
    private GraphItemTypes clickableItems = GraphItemTypes.All;
    private GraphItemTypes selectableItems = GraphItemTypes.All;
    private GraphItemTypes showHandleItems = GraphItemTypes.All;
    private GraphItemTypes movableItems = GraphItemTypes.All;
    private GraphItemTypes labelEditableItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel;
    /// <summary>
    /// With Union the content rectangle is fitted and then combined with the previous one; with
    /// Always it is simply fitted; any other value leaves it untouched.
    /// </summary>
    private UpdateMode contentRectUpdateMode = UpdateMode.Union;
    /// <summary>
    /// Undo, item, grouping and hit-test helpers are installed together in Install with one shared
    /// context and uninstalled in Uninstall; their enabled state follows this mode through
    /// OnEnabled and OnDisabled.
    /// </summary>
    private readonly UndoInputMode undoInputMode = new UndoInputMode();
    private readonly ItemInputMode itemInputMode = new ItemInputMode();
    private readonly GroupingInputMode groupingInputMode = new GroupingInputMode();
    private readonly CanvasHelper canvasHelper = new CanvasHelper();
    private bool labelEditingAllowed = true;
    private bool labelAddingAllowed = true;
    private bool groupSelectionAllowed = true;
    private bool adjustGroupNodeSizeAllowed = true;
    private bool ungroupSelectionAllowed = true;
    private bool clearSelectionAllowed = true;
    private bool reparentNodesAllowed = true;
    /// <summary>
    /// Default priorities for the child modes added in Initialize; the label move mode is not
    /// listed here because it is added one below MoveModePriority.
    /// </summary>
    private int navigationModePriority = 55;
    private int createEdgeModePriority = 45;
    private int createBendModePriority = 42;
    private int textEditorInputModePriority = 100;
    private bool autoSelectSelfloopBends = true;
    private bool autoRemoveEmptyLabels = true;
    /// <summary>
    /// Holding Shift by default makes a click test all queried types in a single pass instead of
    /// following clickHitTestOrder.
    /// </summary>
    private IEventFilter detailSelectionRecognizer = InputGestures.ShiftPressed;
    /// <summary>
    /// Holding Control by default makes a click toggle the clicked item and keeps the selection
    /// when empty space is clicked.
    /// </summary>
    private IEventFilter multiSelectionRecognizer = InputGestures.ControlPressed;
    private bool nodeCreationAllowed = true;
    /// <summary>
    /// Order in which HandleClick and HandleDoubleClick test item types; an entry is used only when
    /// all of its flags are among the queried types, and All comes last so it only joins the test
    /// when every type is queried.
    /// </summary>
    private GraphItemTypes[] clickHitTestOrder = new GraphItemTypes[]
      {
        GraphItemTypes.Bend, GraphItemTypes.EdgeLabel, GraphItemTypes.Edge, GraphItemTypes.Node,
        GraphItemTypes.NodeLabel, GraphItemTypes.Port, GraphItemTypes.All
      };
    /// <summary>
    /// Only items of these types become the navigation mode's current item after a click, a click
    /// creation or a drop.
    /// </summary>
    private GraphItemTypes focusableItems = GraphItemTypes.Node;
    private GraphItemTypes contextMenuItems = GraphItemTypes.LabeledItem;
    private GraphItemTypes toolTipItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port;

    #region Commands

    // all Commands understood by this mode
    private static readonly List<ICommand> AvailableCommandsStatic = 
      new List<ICommand>(20)
        {
            GraphCommands.SelectItemCommand,
            GraphCommands.DeselectItemCommand,
            GraphCommands.ToggleItemSelectionCommand,
            GraphCommands.GroupSelectionCommand,
            GraphCommands.AdjustGroupNodeSizeCommand,
            GraphCommands.UngroupSelectionCommand,
            GraphCommands.EditLabelCommand,
            GraphCommands.AddLabelCommand,
            GraphCommands.DeselectAllCommand,
            CanvasControl.UpdateContentRectCommand,
            ApplicationCommands.Cut,
            ApplicationCommands.Copy,
            ApplicationCommands.Paste,
            ApplicationCommands.Undo,
            ApplicationCommands.Redo,
            ApplicationCommands.SelectAll,
            ApplicationCommands.Delete,
            NodeControl.UpdateNodeSizeCommand,
            LabelControl.UpdateLabelSizeCommand
        };

    /// <summary>
    /// Gets all commands that are understood by this mode.
    /// </summary>
    public ICollection<ICommand> AvailableCommands
    {
      get { return availableCommands; }
    }

    /// <summary>
    /// Binds a command added to AvailableCommands at run time to the current keyboard mode;
    /// commands outside the static list are kept in the collection but never bound, and
    /// ShouldBindCommand is not consulted here.
    /// </summary>
    private void AvailableCommands_ItemAddedHandler(object sender, ItemEventArgs<ICommand> e)
    {
      ICommand cmd = e.Item;
      if (AvailableCommandsStatic.Contains(cmd))
      {
        KeyboardMode.AddCommandHandler(cmd, Keyboard_ExecutedRoutedHandler, Keyboard_CanExecuteHandler);
      }
    }

    /// <summary>
    /// Unbinds a removed command from the current keyboard mode, again only for commands that the
    /// static list knows.
    /// </summary>
    private void AvailableCommands_ItemRemovedHandler(object sender, ItemEventArgs<ICommand> e)
    {
      ICommand cmd = e.Item;
      if (AvailableCommandsStatic.Contains(cmd))
      {
        KeyboardMode.RemoveCommandHandler(cmd, Keyboard_ExecutedRoutedHandler, Keyboard_CanExecuteHandler);
      }
    }
    #endregion

    #region Factory methods

    /// <summary>
    /// Creates a new instance that works on a new default graph.
    /// </summary>
    public GraphEditorInputMode()
      : this(new DefaultGraph())
    {
    }

    /// <summary>
    /// Creates an input mode that is initialized for the given graph.
    /// </summary>
    /// <param name="graph">The graph to use for this instance.</param>
    private GraphEditorInputMode(IGraph graph)
      : this(graph, new zaldaNia.jalsaTro.UI.Model.GraphSelectionModel(graph))
    {
    }

    /// <summary>
    /// Creates an input mode that is initialized for the given graph and selection model.
    /// </summary> 
    /// <param name="graph">The graph to use for this instance.</param>
    /// <param name="selectionModel">The selection model to use for this instance.</param>
    public GraphEditorInputMode(IGraph graph, ISelectionModel selectionModel)
      : base(graph.CollectionModel, selectionModel)
    {
      // Set before any child mode exists; Initialize reads it later when it adds the drop mode.
      NodeDropInputModePriority = 70;
      this.graph = graph;
      // The default creator; replace it through NodeCreator or set that property to null to stop
      // creating nodes on a click.
      nodeCreator = CreateNodeDefault;
      reparentHandlerAdapter = new ReparentHandlerAdapter(this);

      // Handle drags and plain move drags get separate handlers with their own undo and redo
      // names, so each keeps its own transaction.
      moveHandleUndoHandler = new DragUndoHandler(this, CommandFactory.GetString("MoveHandle.UndoName"), CommandFactory.GetString("MoveHandle.RedoName"));
      moveUndoHandler = new DragUndoHandler(this, CommandFactory.GetString("Move.UndoName"), CommandFactory.GetString("Move.RedoName"));
      // The item mode asks back into this mode for deletability, pasted-item handling and
      // selectability, so overrides of IsItemDeletable and CanSelect affect delete, cut and paste.
      itemInputMode.SetDeletablePredicate(IsItemDeletable);
      itemInputMode.SetPastedItemHandler(OnItemPasted);
      itemInputMode.SetSelectablePredicate(CanSelect);
      // Created after the predicates above are in place because its constructor reads
      // IsLabelEditable and Graph from this mode.
      labelEditor = new LabelEditorMode(this);
      NodeControlResizePolicy = NodeAlignmentPolicy.Center;
      // The initial commands are added before the ItemAdded subscription so they are not bound
      // here; they are bound when a keyboard mode is assigned and OnKeyboardModeChanged runs.
      availableCommands = new DefaultCollectionModel<ICommand>();
      foreach (ICommand cmd in AvailableCommandsStatic)
      {
        availableCommands.Add(cmd);
      }
      availableCommands.ItemAdded += AvailableCommands_ItemAddedHandler;
      availableCommands.ItemRemoved += AvailableCommands_ItemRemovedHandler;
    }

    #endregion

    #region Creation helper methods

    /// <summary>
    /// Default node creator: creates a node at the clicked point in the given graph and snaps its
    /// bounds to the grid when a snapper is available.
    /// </summary>
    private INode CreateNodeDefault(IInputModeContext context, IGraph graph, PointD point)
    {
      IFoldingView foldingView = GraphExtensions.GetLayoutContext(graph);
      // An invalid folding view yields null, which HandleClick treats as nothing created, so the
      // click stays unhandled.
      if (foldingView != null && foldingView.Invalid)
      {
        return null;
      }
      INode node = GraphExtensions.CreateNode(graph, point);
      // Snapping runs after creation so the node's default size is known and can be rounded up to
      // the grid.
      SnapToGrid(context, node);
      return node;
    }

    /// <summary>
    /// Gets or sets the orthogonal edge editing mode that is provided to child modes.
    /// </summary>
    [DefaultValue(null)]
    public new OrthogonalEdgeEditingInputMode HandleInputMode
    {
      get { return orthogonalEdgeEditingMode; }
      set { orthogonalEdgeEditingMode = value; }
    }

    /// <summary>
    /// Snaps the bounds of a newly created node to the grid, if a grid snapper is available.
    /// </summary>
    public virtual void SnapToGrid(IInputModeContext context, INode node)
    {
      // Without a grid snapper in the context, or without a graph, the node keeps its bounds
      // unchanged.
      IGridSnapper<INode> snapper = context.Lookup(typeof(IGridSnapper<INode>)) as IGridSnapper<INode>;
      if (snapper != null && Graph != null)
      {
        double width = node.Layout.Width;
        double height = node.Layout.Height;
        zaldaNia.Canvas.Geometry.Point location = zaldaNia.Canvas.Geometry.Point.Create(node.Layout);
        // Grid widths below 1 are raised to 1, which keeps the divisions below away from zero and
        // negative values.
        double gridWidth = Math.Max(snapper.HorizontalGridWidth, 1d);
        double gridHeight = Math.Max(snapper.VerticalGridWidth, 1d);
        // Each side is rounded up to a multiple of the grid: a 25 by 15 node on a 10 by 10 grid
        // becomes 30 by 20.
        double newWidth = Math.Ceiling(node.Layout.Width / gridWidth) * gridWidth;
        double newHeight = Math.Ceiling(node.Layout.Height / gridHeight) * gridHeight;
        bool changed = false;
        if (newWidth != width || newHeight != height)
        {
          // Half of the growth is taken from the location so the center stays put; in the example
          // above the corner moves by 2.5 left and 2.5 up.
          location.X -= (newWidth - width) / 2d;
          location.Y -= (newHeight - height) / 2d;
          changed = true;
        }
        // The snapper receives the location point and the result is read from that point
        // afterwards; its return value is ORed in so a snap alone also triggers the bounds update.
        changed |= snapper.SnapToGrid(context, node, location, SnapPolicy.ToNearest, SnapPolicy.ToNearest);
        if (changed)
        {
          // The lower right corner is computed from the snapped location plus the rounded size and
          // snapped with ToGreater on both axes, and the final rectangle spans the two snapped
          // corners.
          zaldaNia.Canvas.Geometry.Point lowerRight = zaldaNia.Canvas.Geometry.Point.Create(location.X + newWidth, location.Y + newHeight);
          snapper.SnapToGrid(context, node, lowerRight, SnapPolicy.ToGreater, SnapPolicy.ToGreater);
          // Applied through the group bounds helper with undo so the change can be reverted.
          GroupNodeExtensions.SetGroupBoundsWithUndo(Graph, context, node,
            new RectD(location.X, location.Y, lowerRight.X - location.X, lowerRight.Y - location.Y));
        }
      }
    }

    /// <summary>
    /// Answers lookups for the services this mode provides itself before falling back to the base
    /// lookup.
    /// </summary>
    protected override object LookupService(Type type)
    {
      // The SnapController is only returned when the current snap context really is one; otherwise
      // the base lookup answers.
      if (type == typeof(SnapController) && SnapContext is SnapController)
      {
        return SnapContext as SnapController;
      }
      // The orthogonal edge editing mode is only returned when one was assigned; a null
      // HandleInputMode falls through to the base lookup.
      if (type == typeof(OrthogonalEdgeEditingInputMode) && HandleInputMode != null)
      {
        return HandleInputMode;
      }
      // Always the adapter, never the configured handler, so ReparentNodesAllowed gates every
      // query coming through the lookup.
      if (type == typeof(INodeReparentHandler))
      {
        return reparentHandlerAdapter;
      }
      if (type == typeof(GroupNavigationInputMode.ItemFilters))
      {
        // Built lazily with this mode's selectable and focusable tests, then cached for all later
        // lookups.
        if (itemFilters == null)
        {
          GroupNavigationInputMode.ItemFilters filters = new GroupNavigationInputMode.ItemFilters();
          filters.SelectableItemPredicate = IsSelectableItem;
          filters.NavigableItemPredicate = IsFocusable;
          itemFilters = filters;
        }
        return itemFilters;
      }
      return base.LookupService(type);
    }

    #endregion

    #region Reparenting

    /// <summary>
    /// Gets or sets the reparent node handler used by this mode.
    /// </summary>
    /// <exception cref="ArgumentNullException">If the given value is null.</exception>
    [NotNull]
    public INodeReparentHandler ReparentHandler
    {
      // Creates the default handler on first read and reports it through OnReparentHandlerChanged
      // with a null old value.
      get
      {
        if (reparentHandler == null)
        {
          // The old value is evaluated as the first argument before the assignment in the second,
          // so the callback receives old and new in the right order.
          OnReparentHandlerChanged(null, reparentHandler = CreateReparentHandler());
        }
        return reparentHandler;
      }
      set
      {
        // Null is rejected so the getter never has to recreate a handler after an explicit
        // assignment.
        if (value == null) throw new ArgumentNullException("value", "value cannot be null!");
        if (reparentHandler != value)
        {
          // Same argument order as in the getter: the first argument still holds the previous
          // handler when it is evaluated.
          OnReparentHandlerChanged(reparentHandler, reparentHandler = value);
        }
      }
    }

    /// <summary>
    /// Called by the setter of the <see cref="ReparentHandler"/> property.
    /// </summary>
    /// <param name="oldReparentNodeHandler">The value before the change.</param>
    /// <param name="newReparentNodeHandler">The new value.</param>
    protected virtual void OnReparentHandlerChanged(INodeReparentHandler oldReparentNodeHandler, INodeReparentHandler newReparentNodeHandler)
    {
    }

    /// <summary>
    /// Creates the reparent handler to be used by default.
    /// </summary>
    protected virtual INodeReparentHandler CreateReparentHandler()
    {
      // Returns a ReparentInputMode as the default handler; override to supply a different one.
      return new ReparentInputMode();
    }

    #endregion

    #region HitTestEnumerator property

    /// <summary>
    /// Gets or sets the hit test enumerator that is used to find items.
    /// </summary>
    [NotNull]
    public IHitEnumerator<IModelItem> HitTestEnumerator
    {
      get
      {
        // The enumerator lives in the canvas helper, which also performs the hit tests behind
        // GetItemAt and GetItemsAt.
        return canvasHelper.GetHitTestEnumerator();
      }
      set { canvasHelper.SetHitTestEnumerator(value); }
    }
    #endregion

    #region GraphItemTypes property

    /// <summary>
    /// Gets or sets the types of items that are included in the marquee selection gesture.
    /// </summary>
    /// <remarks>Default value is <see cref="GraphItemTypes.Node"/> | <see cref="GraphItemTypes.Edge"/> | <see cref="GraphItemTypes.Bend"/></remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes MarqueeSelectableItems
    {
      get { return marqueeSelectableItems; }
      set { marqueeSelectableItems = value; }
    }

    /// <summary>
    /// Gets or sets the types of items that can be selected by clicking.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes ClickSelectableItems
    {
      get { return clickSelectableItems; }
      set { clickSelectableItems = value; }
    }

    /// <summary>
    /// Gets or sets the types of items that react to click gestures.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes ClickableItems
    {
      get { return clickableItems; }
      set { clickableItems = value; }
    }
    
    /// <summary>
    /// Gets or sets a flags enumeration of the item types that can be selected.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes SelectableItems
    {
      get { return selectableItems; }
      set { selectableItems = value; }
    }

    /// <summary>
    /// Gets or sets a flags enumeration of the item types that can be moved with mouse drag.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes MovableItems
    {
      get { return movableItems; }
      set
      {
        // Only a real change re-evaluates the label move mode, whose Enabled state follows whether
        // MovableItems includes any label flag.
        if (movableItems != value)
        {
          movableItems = value;

          // The label move mode may not exist yet; when it is created later,
          // OnMoveLabelModeChanged applies the same rule.
          if (moveLabelMode != null)
          {
            moveLabelMode.Enabled = LabelMovementAllowed();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a flags enumeration indicating the items that may be deleted. 
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes DeletableItems
    {
      // Stored in the item mode; IsItemDeletable reads it back and the item mode uses that
      // predicate when deleting or cutting.
      get { return itemInputMode.DeletableItems; }
      set { itemInputMode.DeletableItems = value; }
    }

    /// <summary>
    /// Gets or sets the types of items whose labels can be edited.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes LabelEditableItems
    {
      get { return labelEditableItems; }
      set { labelEditableItems = value; }
    }

    /// <summary>
    /// Gets or sets the item types for which handles will be displayed when selected.
    /// </summary>
    /// <remarks>
    /// Default is <see cref="GraphItemTypes.All"/>.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes ShowHandleItems
    {
      get { return showHandleItems; }
      set { showHandleItems = value; }
    }

    #endregion

    /// <summary>
    /// Moves the selection handle sources and the handle drag undo subscriptions from the old
    /// handle mode to the new one.
    /// </summary>
    protected override void OnHandleModeChanged(zaldaNia.Canvas.Input.HandleInputMode oldHandleInputMode, zaldaNia.Canvas.Input.HandleInputMode newHandleInputMode)
    {
      base.OnHandleModeChanged(oldHandleInputMode, newHandleInputMode);

      // The old handle mode loses its handle collection and both selection handle sources drop
      // their selection, so stale handles are no longer shown.
      if (oldHandleInputMode != null)
      {
        oldHandleInputMode.Handles = null;
        if (selectionHandleInputMode != null)
        {
          selectionHandleInputMode.SetSelection(null);
        }
        if (selectionHandlesProvider != null)
        {
          selectionHandlesProvider.SetSelection(null);
        }
      }

      if (newHandleInputMode != null)
      {
        // The selection handle mode and the handle provider are created once and later only
        // pointed at the current selection again.
        if (selectionHandleInputMode == null)
        {
          selectionHandleInputMode = new SelectionHandleInputMode(GraphSelectionModel, this);
        }
        else
        {
          selectionHandleInputMode.SetSelection(GraphSelectionModel);
        }
        if (selectionHandlesProvider == null)
        {
          selectionHandlesProvider = new SelectionHandlesProvider<IModelItem>(GraphSelectionModel, this);
        }
        else
        {
          selectionHandlesProvider.SetSelection(SelectionModel);
        }
        // The new handle mode shows the controller's handles for selected items followed by the
        // selection handle mode's handles and the provider's handles, merged in nested combined
        // collections.
        CombinedCollection<IHandle, IHandle, IHandle> handles =
          new CombinedCollection<IHandle, IHandle, IHandle>(selectionHandleInputMode.Handles, selectionHandlesProvider.Handles);
        newHandleInputMode.Handles = new CombinedCollection<IHandle, IHandle, IHandle>(
          InputModeController.SelectedItemsHandles,
          handles);
      }

      // Unsubscribing from the old mode first keeps one drag from feeding two transactions through
      // the same undo handler.
      if (oldHandleInputMode != null)
      {
        oldHandleInputMode.DragStarting -= moveHandleUndoHandler.OnDragStarting;
        oldHandleInputMode.DragFinished -= moveHandleUndoHandler.OnDragFinished;
        oldHandleInputMode.DragCanceled -= moveHandleUndoHandler.OnDragCanceled;
        oldHandleInputMode.DragStarted -= moveHandleUndoHandler.OnDragStarted;
      }

      // From here on every drag of the new handle mode begins, ends or cancels a transaction in
      // moveHandleUndoHandler.
      if (newHandleInputMode != null)
      {
        newHandleInputMode.DragStarting += moveHandleUndoHandler.OnDragStarting;
        newHandleInputMode.DragFinished += moveHandleUndoHandler.OnDragFinished;
        newHandleInputMode.DragCanceled += moveHandleUndoHandler.OnDragCanceled;
        newHandleInputMode.DragStarted += moveHandleUndoHandler.OnDragStarted;
      }
    }

    #region Keyboard support

    /// <summary>
    /// Moves the command bindings from the old keyboard mode to the new one.
    /// </summary>
    /// <param name="oldKeyboardInputMode">The old keyboard input mode to remove the bindings from.</param>
    /// <param name="keyboardInputMode">The new keyboard input mode to add the bindings to.</param>
    protected override void OnKeyboardModeChanged(CommandInputMode oldKeyboardInputMode, CommandInputMode keyboardInputMode)
    {
      // Unbinds every command of the collection from the old keyboard mode, then binds to the new
      // one only the commands that ShouldBindCommand accepts.
      if (oldKeyboardInputMode != null)
      {
        foreach (ICommand command in availableCommands)
          oldKeyboardInputMode.RemoveCommandHandler(command, Keyboard_ExecutedRoutedHandler, Keyboard_CanExecuteHandler);
      }
      // The base call sits between unbinding and binding so the old mode is cleaned up before the
      // base class switches modes.
      base.OnKeyboardModeChanged(oldKeyboardInputMode, keyboardInputMode);
      if (keyboardInputMode != null)
      {
        foreach (ICommand cmd in availableCommands)
        {
          if (ShouldBindCommand(cmd))
          {
            keyboardInputMode.AddCommandHandler(cmd, Keyboard_ExecutedRoutedHandler, Keyboard_CanExecuteHandler);
          }
        }
      }
    }

    /// <summary>
    /// Determines whether the given command should be bound to the keyboard mode.
    /// </summary>
    protected virtual bool ShouldBindCommand(ICommand command)
    {
      // Hook for subclasses; returning false keeps a command in AvailableCommands but off the
      // keyboard mode when the keyboard mode is assigned.
      return true;
    }

    /// <summary>
    /// Answers CanExecute for every known command; the undo, clipboard and grouping commands are
    /// delegated to their helper modes, and an unknown command gets CanExecute false without being
    /// marked handled, so other handlers can still answer it.
    /// </summary>
    private void Keyboard_CanExecuteHandler(object sender, CanExecuteRoutedEventArgs e)
    {
      if (e.Command == CanvasControl.UpdateContentRectCommand)
      {
        // The content rectangle can only be updated when this mode has a canvas.
        e.CanExecute = Canvas != null;
        e.Handled = true;
      }
      else if (e.Command == ApplicationCommands.SelectAll)
      {
        // SelectAll is offered whenever any item type is selectable, even if the graph is empty.
        e.CanExecute = SelectableItems != GraphItemTypes.None;
        e.Handled = true;
      }
      else if (e.Command == ApplicationCommands.Undo)
      {
        // Undo and Redo availability is decided by the undo helper mode.
        undoInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == ApplicationCommands.Redo)
      {
        undoInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == ApplicationCommands.Delete)
      {
        // Delete, Cut, Copy and Paste availability is decided by the item helper mode.
        itemInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == ApplicationCommands.Cut)
      {
        itemInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == ApplicationCommands.Copy)
      {
        itemInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == ApplicationCommands.Paste)
      {
        itemInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == GraphCommands.UngroupSelectionCommand)
      {
        // The grouping helper answers the three grouping commands and also receives
        // UseCurrentItemForCommands through its setter.
        groupingInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == GraphCommands.GroupSelectionCommand)
      {
        groupingInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == GraphCommands.AdjustGroupNodeSizeCommand)
      {
        groupingInputMode.CanExecuteCommand(sender, e);
      }
      else if (e.Command == GraphCommands.EditLabelCommand)
      {
        // With an explicit item, or the current item when UseCurrentItemForCommands is on, that
        // belongs to the graph and is a label or label owner, the answer comes from
        // IsLabelEditable for that item; otherwise it is judged from the selection against
        // LabelEditableItems.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, UseCurrentItemForCommands);
        if (LabelEditingAllowed && item != null && Graph != null && Graph.Contains(item) && (item is ILabelOwner || item is ILabel))
        {
          e.CanExecute = IsLabelEditable(item);
          e.Handled = true;
        }
        else
        {
          e.CanExecute = LabelEditingAllowed
              && GraphSelectionModel != null
              && GraphItemTypeExtensions.Contains(LabelEditableItems, SelectionModel);
          e.Handled = true;
        }
      }
      else if (e.Command == GraphCommands.AddLabelCommand)
      {
        // Like the edit case but only label owners qualify, and the selection fallback tests a
        // fixed set of node, edge and label types instead of LabelEditableItems.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, UseCurrentItemForCommands);
        if (LabelAddingAllowed && item != null && Graph != null && Graph.Contains(item) && item is ILabelOwner)
        {
          e.CanExecute = IsLabelEditable(item);
          e.Handled = true;
        }
        else
        {
          e.CanExecute = LabelAddingAllowed
              && GraphSelectionModel != null
              && GraphItemTypeExtensions.Contains(GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel,
              SelectionModel);
          e.Handled = true;
        }
      }
      else if (e.Command == GraphCommands.SelectItemCommand)
      {
        // Select and Toggle take the parameter as an IModelItem or fall back to the current item
        // regardless of UseCurrentItemForCommands.
        IModelItem item = e.Parameter as IModelItem ?? ((GraphControl != null) ? GraphControl.CurrentItem : null);
        e.CanExecute = item != null &&
            Graph.Contains(item) &&
            GraphItemTypeExtensions.Is(SelectableItems, item);
        e.Handled = true;
      }
      else if (e.Command == GraphCommands.DeselectItemCommand)
      {
        // Deselect never falls back to the current item: without a usable parameter the helper
        // returns null and the command is disabled.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, false);
        e.CanExecute = item != null &&
            Graph.Contains(item) &&
            SelectionModel != null &&
            SelectionModel.IsSelected(item);
        e.Handled = true;
      }
      else if (e.Command == GraphCommands.ToggleItemSelectionCommand)
      {
        IModelItem item = e.Parameter as IModelItem ?? ((GraphControl != null) ? GraphControl.CurrentItem : null);
        e.CanExecute = item != null &&
            Graph.Contains(item) &&
            SelectionModel != null &&
            GraphItemTypeExtensions.Is(SelectableItems, item);
        e.Handled = true;
      }
      else if (e.Command == GraphCommands.DeselectAllCommand)
      {
        // DeselectAll is only offered when something is selected.
        e.CanExecute = SelectionModel != null && SelectionModel.Count > 0;
        e.Handled = true;
      }
      else if (e.Command == NodeControl.UpdateNodeSizeCommand)
      {
        // The command can be executed with bounds parameters, or without them if a resize policy is set.
        e.CanExecute = e.OriginalSource is NodeControl && 
          (e.Parameter is RectD || e.Parameter is Rect || NodeControlResizePolicy != NodeAlignmentPolicy.None) &&
          Graph.Contains(((NodeControl)e.OriginalSource).Item);
        e.Handled = true;
      }
      else if (e.Command == LabelControl.UpdateLabelSizeCommand)
      {
        e.CanExecute = e.OriginalSource is LabelControl 
          && Graph.Contains(((LabelControl)e.OriginalSource).Item);
        e.Handled = true;
      }
      else
      {
        // Unknown commands are left unhandled so the routed event keeps bubbling.
        e.CanExecute = false;
      }
    }

    /// <summary>
    /// Resolves the command target from the parameter through InputModeBase.GetItemFromParameter,
    /// falling back to the control's current item only when useCurrent is set and a GraphControl
    /// exists; otherwise null.
    /// </summary>
    private IModelItem GetItemOrCurrentFromParameter(object parameter, bool useCurrent)
    {
      IModelItem item = InputModeBase.GetItemFromParameter(parameter, SelectionModel);
      if (item == null)
      {
        if (GraphControl == null)
        {
          return null;
        }
        else if (useCurrent)
        {
          item = GraphControl.CurrentItem;
        }
        else
        {
          return null;
        }
      }
      return item;
    }

    /// <summary>
    /// Executes the known commands; most branches fall through to the final Handled assignment even
    /// when their permission flag blocked the action, while the item-specific branches return early
    /// and may leave the event unhandled.
    /// </summary>
    private void Keyboard_ExecutedRoutedHandler(object sender, ExecutedRoutedEventArgs e)
    {
      if (e.Command == CanvasControl.UpdateContentRectCommand)
      {
        // InsetsD margins in the parameter apply to this one update only; the previous
        // ContentRectMargins are put back right after.
        if (e.Parameter is InsetsD)
        {
          InsetsD oldMargins = ContentRectMargins;
          ContentRectMargins = (InsetsD)e.Parameter;
          UpdateContentRect();
          ContentRectMargins = oldMargins;
        }
        else
        {
          UpdateContentRect();
        }
        e.Handled = true;
        return;
      }
      // SelectAll is marked handled even when nothing is selectable and nothing happened.
      if (e.Command == ApplicationCommands.SelectAll)
      {
        if (SelectableItems != GraphItemTypes.None)
        {
          SelectAll();
        }
      }
      else if (e.Command == GraphCommands.DeselectAllCommand)
      {
        if (ClearSelectionAllowed)
        {
          ClearSelection();
        }
      }
      else if (e.Command == ApplicationCommands.Undo)
      {
        // UndoOperationsAllowed reads the undo helper's enabled state, so disabling that helper
        // also blocks the command here.
        if (UndoOperationsAllowed)
        {
          Undo();
        }
      }
      else if (e.Command == ApplicationCommands.Redo)
      {
        if (UndoOperationsAllowed)
        {
          Redo();
        }
      }
      else if (e.Command == ApplicationCommands.Delete)
      {
        // Deletion runs only when some item type is deletable; DeleteSelection itself then does
        // nothing on an empty selection.
        if (DeletableItems != GraphItemTypes.None)
        {
          DeleteSelection();
        }
      }
      else if (e.Command == ApplicationCommands.Cut)
      {
        if (ClipboardOperationsAllowed)
        {
          Cut();
        }
      }
      else if (e.Command == ApplicationCommands.Copy)
      {
        if (ClipboardOperationsAllowed)
        {
          Copy();
        }
      }
      else if (e.Command == ApplicationCommands.Paste)
      {
        if (ClipboardOperationsAllowed)
        {
          Paste();
        }
      }
      else if (e.Command == GraphCommands.GroupSelectionCommand)
      {
        if (GroupSelectionAllowed)
        {
          CreateGroupNode();
        }
      }
      else if (e.Command == GraphCommands.AdjustGroupNodeSizeCommand)
      {
        if (AdjustGroupNodeSizeAllowed)
        {
          // Adjusts the sizes of the group nodes resolved from the parameter, the selection, the
          // control and UseCurrentItemForCommands by InputModeBase.GetNodesFromParameter.
          GroupNodes(InputModeBase.GetNodesFromParameter(e.Parameter, GraphSelectionModel, graphControl, UseCurrentItemForCommands, false));
        }
      }
      else if (e.Command == GraphCommands.UngroupSelectionCommand)
      {
        if (UngroupSelectionAllowed)
        {
          UngroupSelection();
        }
      }
      else if (e.Command == GraphCommands.EditLabelCommand)
      {
        // The edit target follows UseCurrentItemForCommands, as in the CanExecute handler.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, UseCurrentItemForCommands);
        if (item == null)
        {
          // Without a target, editing starts on the selection through the label editor.
          if (LabelEditingAllowed)
          {
            StartLabelEditing();
          }
        }
        else
        {
          // Editing disallowed with a target returns without marking the event handled.
          if (!LabelEditingAllowed)
          {
            return;
          }
          ILabel selected = null;
          ILabelOwner labeledItem = null;

          // A label is edited directly, but if the item is also a label owner its first label
          // replaces it; a label owner without labels leaves selected null.
          if (item is ILabel)
          {
            selected = (ILabel)item;
          }
          if (item is ILabelOwner)
          {
            labeledItem = (ILabelOwner)item;
            if (labeledItem.Labels.Count > 0)
            {
              selected = labeledItem.Labels[0];
            }
          }

          // An owner without labels asks the label editor to start editing on the owner, which
          // counts as handled only when it starts.
          if (selected == null && labeledItem != null)
          {
            if (labelEditor.TryStartEditing(new IModelItem[] { labeledItem }))
            {
              e.Handled = true;
              return;
            }
          }

          // The label itself must pass IsLabelEditable against LabelEditableItems before editing
          // begins.
          if (selected != null && IsLabelEditable(selected))
          {
            e.Handled = true;
            BeginEditingLabel(selected);
          }
          return;
        }
      }
      else if (e.Command == GraphCommands.AddLabelCommand)
      {
        // A label owner target gets a new label through EditItemLabel; when adding is disallowed
        // the branch returns unhandled.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, UseCurrentItemForCommands);
        if (item is ILabelOwner)
        {
          if (LabelAddingAllowed)
          {
            e.Handled = true;
            EditItemLabel((ILabelOwner)item);
          }
          return;
        }
        // Without an owner target, adding starts on the selection through the label editor.
        if (LabelAddingAllowed)
        {
          StartLabelAdding();
        }
      }
      else if (e.Command == GraphCommands.SelectItemCommand)
      {
        // Always falls back to the current item, matching the CanExecute branch for this command.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, true);
        if (item != null && Graph.Contains(item) && GraphItemTypeExtensions.Is(SelectableItems, item))
        {
          // With AutoSelectSelfloopBends a node is selected with the bends of its self loops;
          // other items are selected alone.
          if (item is INode && AutoSelectSelfloopBends)
          {
            SelectNodeAndEdges((INode)item);
          }
          else
          {
            SetSelected(item, true);
          }
          e.Handled = true;
        }
        // Returning here skips the final Handled assignment, so an unusable item leaves the
        // command unhandled.
        return;
      }
      else if (e.Command == GraphCommands.DeselectItemCommand)
      {
        // Deselects only an item of the graph that is currently selected; no fallback to the
        // current item.
        IModelItem item = GetItemOrCurrentFromParameter(e.Parameter, false);
        if (item != null && Graph.Contains(item) && SelectionModel.IsSelected(item))
        {
          SetSelected(item, false);
          e.Handled = true;
        }
        return;
      }
      else if (e.Command == GraphCommands.ToggleItemSelectionCommand)
      {
        // Flips the selection state of the parameter item or the current item when its type is
        // selectable.
        IModelItem item = e.Parameter as IModelItem ?? ((GraphControl != null) ? GraphControl.CurrentItem : null);
        if (item != null && Graph.Contains(item) && GraphItemTypeExtensions.Is(SelectableItems, item))
        {
          SetSelected(item, !SelectionModel.IsSelected(item));
          e.Handled = true;
        }
        return;
      }
      else if (e.Command == NodeControl.UpdateNodeSizeCommand)
      {
        // Only a NodeControl source is resized; any other source returns unhandled.
        NodeControl nodeControl = e.OriginalSource as NodeControl;
        if (nodeControl == null)
        {
          return;
        }
        ApplyNodeResize(nodeControl, e.Parameter);
        e.Handled = true;
      }
      else if (e.Command == LabelControl.UpdateLabelSizeCommand)
      {
        LabelControl labelControl = e.OriginalSource as LabelControl;
        if (labelControl == null)
        {
          return;
        }
        ApplyLabelResize(labelControl, e.Parameter);
        e.Handled = true;
      }
      // Reached by the branches that did not return, marking them handled whether or not they
      // acted.
      e.Handled = true;
    }


    /// <summary>
    /// Changes the size of the node of the node control.
    /// If the parameter is a <see cref="RectD"/> or <see cref="Rect"/>, the node's bounds are set directly,
    /// otherwise the new size is aligned according to the <see cref="NodeControlResizePolicy"/>.
    /// </summary>
    /// <param name="nodeControl">the node control to change</param>
    /// <param name="parameter">null, a <see cref="System.Windows.Size"/>, a <see cref="SizeD"/> or bounds.</param>
    protected virtual void ApplyNodeResize([NotNull] NodeControl nodeControl, [CanBeNull] object parameter)
    {
      // Removed nodes are ignored so a late size update from a stale control cannot touch the
      // graph.
      INode node = nodeControl.Item;
      if (node == null || !Graph.Contains(node)) return;

      // Explicit bounds are applied as given, bypassing the resize policy and the size provider
      // limits.
      if (parameter is Rect)
      {
        SetNodeBounds(node, RectD.FromWpfRect((Rect)parameter));
        return;
      }
      if (parameter is RectD)
      {
        SetNodeBounds(node, (RectD)parameter);
        return;
      }
      // With policy None only explicit bounds are honored.
      if (NodeControlResizePolicy == NodeAlignmentPolicy.None)
      {
        return;
      }

      double width;
      double height;
      // The new size comes from a Size or SizeD parameter, or else from the control's desired
      // size.
      if (parameter is Size)
      {
        Size s = (Size)parameter;
        width = s.Width;
        height = s.Height;
      }
      else if (parameter is SizeD)
      {
        SizeD s = (SizeD)parameter;
        width = s.Width;
        height = s.Height;
      }
      else
      {
        // The control is measured against its maximum size first when its measurement is stale, so
        // DesiredSize is current.
        if (!nodeControl.IsMeasureValid)
        {
          nodeControl.Measure(new Size(nodeControl.MaxWidth, nodeControl.MaxHeight));
        }
        Size size = nodeControl.DesiredSize;
        width = size.Width;
        height = size.Height;
      }
      zaldaNia.Canvas.Geometry.IRectangle layout = node.Layout;
      // A size provider in the node's lookup clamps the size to its minimum, and to its maximum
      // only when that maximum is non-empty and finite.
      IItemSizeProvider<INode> sizeProvider = LookupExtensions.Get<IItemSizeProvider<INode>>(node);
      if (sizeProvider != null)
      {
        SizeD minSize = sizeProvider.GetMinimumSize(node);
        if (width < minSize.Width)
        {
          width = minSize.Width;
        }
        if (height < minSize.Height)
        {
          height = minSize.Height;
        }
        SizeD maxSize = sizeProvider.GetMaximumSize(node);
        if (!maxSize.IsEmpty && maxSize.IsFinite)
        {
          if (width > maxSize.Width)
          {
            width = maxSize.Width;
          }
          if (height > maxSize.Height)
          {
            height = maxSize.Height;
          }
        }
      }
      // The size change decides the shift: a 100 by 50 node at 0,0 growing to 120 by 60 under
      // Center gets dw 20 and dh 10 and moves to -10,-5, keeping its center.
      double dw = width - layout.Width;
      double dh = height - layout.Height;

      double x = layout.X;
      double y = layout.Y;
      // Each policy subtracts none, half or all of the change on each axis, which keeps the named
      // edge or point of the node in place.
      switch (NodeControlResizePolicy)
      {
        case NodeAlignmentPolicy.Center:
          x -= dw * 0.5;
          y -= dh * 0.5;
          break;
        case NodeAlignmentPolicy.BottomCenter:
          x -= dw * 0.5;
          y -= dh;
          break;
        case NodeAlignmentPolicy.None:
        case NodeAlignmentPolicy.TopLeft:
          break;
        case NodeAlignmentPolicy.CenterRight:
          x -= dw;
          y -= dh * 0.5;
          break;
        case NodeAlignmentPolicy.CenterLeft:
          y -= dh * 0.5;
          break;
        case NodeAlignmentPolicy.TopRight:
          x -= dw;
          break;
        case NodeAlignmentPolicy.TopCenter:
          x -= dw * 0.5;
          break;
        case NodeAlignmentPolicy.BottomRight:
          x -= dw;
          y -= dh;
          break;
        case NodeAlignmentPolicy.BottomLeft:
          y -= dh;
          break;
        default:
          break;
      }
      RectD newBounds = new RectD(x, y, width, height);
      // A non-empty minimum enclosed area from the size provider is combined into the new bounds
      // with RectD's + operator.
      if (sizeProvider != null)
      {
        RectD minimumArea = sizeProvider.GetMinimumEnclosedArea(node);
        if (!minimumArea.IsEmpty)
        {
          newBounds += minimumArea;
        }
      }
      // Goes through SetNodeBounds so the resize is undoable and the content rectangle is updated.
      SetNodeBounds(node, newBounds);
    }

    /// <summary>Contains the customizable policy for the sizing of <see cref="NodeControl">node controls</see>.</summary>
    /// <remarks>
    /// This member is used when the NodeControl is resized using the
    /// <see cref="NodeControl.UpdateNodeSizeCommand"/>.
    /// </remarks>
    public NodeAlignmentPolicy NodeControlResizePolicy
    {
      get { return nodeControlResizePolicy; }
      set { nodeControlResizePolicy = value; }
    }

    /// <summary>
    /// Changes the preferred size of the label of the LabelControl.
    /// </summary>
    protected virtual void ApplyLabelResize([NotNull] LabelControl labelControl, [CanBeNull] object parameter)
    {
      // Labels no longer in the graph are ignored.
      ILabel label = labelControl.Item;
      if (label == null || !Graph.Contains(label)) return;
      SizeD size;

      if (parameter is Size)
        size = SizeD.ConvertFrom((Size)parameter);
      else if (parameter is SizeD)
        size = (SizeD)parameter;
      else
      {
        if (!labelControl.IsMeasureValid)
          labelControl.Measure(new Size(labelControl.MaxWidth, labelControl.MaxHeight));
        // Without a size parameter the label control's measured desired size becomes the preferred
        // size, measuring first when needed.
        size = (SizeD)labelControl.DesiredSize;
      }

      // Only the preferred size is changed; the label's layout follows from the graph.
      Graph.SetLabelPreferredSize(label, size);
    }

    /// <summary>
    /// Gets or sets a value indicating whether commands without parameter should act on the current item.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(false)]
    public bool UseCurrentItemForCommands
    {
      get { return useCurrentItemForCommands; }
      set
      {
        // Only a change is forwarded to the grouping helper, and WPF is asked to requery
        // CanExecute only while installed and enabled, since the answers of several commands
        // depend on this flag.
        if (useCurrentItemForCommands != value)
        {
          useCurrentItemForCommands = value;
          groupingInputMode.SetUseCurrentItemForCommands(value);

          if (Installed && Enabled)
          {
            CommandManager.InvalidateRequerySuggested();
          }
        }
      }
    }
    #endregion

    #region Grouping

    /// <summary>
    /// Applies the grouping operation to the selected nodes.
    /// </summary>
    public virtual void GroupSelectedNodes()
    {
      // Adjusts the group node sizes for the selected nodes; nothing happens without a graph
      // selection model.
      if (GraphSelectionModel != null)
      {
        GroupNodes(GraphSelectionModel.SelectedNodes);
      }
    }

    /// <summary>
    /// Adjusts the given group nodes.
    /// </summary>
    protected virtual void GroupNodes(IEnumerable<INode> nodes)
    {
      // Delegates to the grouping helper's AdjustGroupNodeSizes; GroupSelectedNodes and the
      // AdjustGroupNodeSize command both end here.
      groupingInputMode.AdjustGroupNodeSizes(nodes);
    }

    #endregion

    #region clipboard IO

    /// <summary>
    /// Pastes the clipboard contents.
    /// </summary>
    public virtual void Paste()
    {
      // Pasting runs in the item helper; every pasted item is then selected through OnItemPasted.
      itemInputMode.Paste();
    }

    /// <summary>
    /// Gets or sets the offset that will be used to place pasted items.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(typeof(PointD), "15,15")]
    public PointD PasteDelta
    {
      // The paste offset is stored in the item helper.
      get { return itemInputMode.GetPasteDelta(); }
      set { itemInputMode.SetPasteDelta(value); }
    }

    /// <summary>
    /// Cuts the selected items.
    /// </summary>
    public virtual void Cut()
    {
      itemInputMode.Cut();
    }

    /// <summary>
    /// Copies the selected items to the clipboard.
    /// </summary>
    public virtual void Copy()
    {
      itemInputMode.Copy();
    }

    /// <summary>
    /// Undoes the last operation.
    /// </summary>
    public virtual void Undo()
    {
      // Undo and Redo run in the undo helper mode.
      undoInputMode.Undo();
    }

    /// <summary>
    /// Redoes the last undone operation.
    /// </summary>
    public virtual void Redo()
    {
      undoInputMode.Redo();
    }

    #endregion

    #region ungrouping

    /// <summary>
    /// Ungroups the selected nodes.
    /// </summary>
    public virtual void UngroupSelection()
    {
      // Ungrouping runs in the grouping helper.
      groupingInputMode.Ungroup();
    }

    /// <summary>
    /// Groups the selected nodes into a new group node and selects it.
    /// </summary>
    /// <returns>The newly created group node or null.</returns>
    [CanBeNull]
    public virtual INode CreateGroupNode()
    {
      // The grouping helper creates the group; on success the content rectangle grows, the
      // selection is replaced by the group node when its type is selectable, and NodeCreated
      // reports it.
      INode groupNode = groupingInputMode.GroupSelection();
      if (groupNode != null)
      {
        UpdateContentRect();
        // The clear and the reselect are bracketed by multi-selection events so listeners can
        // treat them as one change.
        OnMultiSelectionStarted(new EventArgs());
        ClearSelection();
        if (GraphItemTypeExtensions.Is(SelectableItems, groupNode))
        {
          SetSelected(groupNode, true);
        }
        OnMultiSelectionFinished(new EventArgs());
        OnNodeCreated(new ItemEventArgs<INode>(groupNode));
      }
      return groupNode;
    }

    /// <summary>
    /// Selects all selectable nodes and bends.
    /// </summary>
    public virtual void SelectAll()
    {
      // Only nodes and bends are selected, even if SelectableItems also includes edges, labels or
      // ports.
      OnMultiSelectionStarted(new EventArgs());
      ClearSelection();

      // Each kind is added only when its flag is fully contained in SelectableItems.
      if ((SelectableItems & GraphItemTypes.Node) == GraphItemTypes.Node)
      {
        foreach (INode node in Graph.Nodes)
        {
          SetSelected(node, true);
        }
      }
      if ((SelectableItems & GraphItemTypes.Bend) == GraphItemTypes.Bend)
      {
        foreach (IBend bend in Graph.Bends)
        {
          SetSelected(bend, true);
        }
      }

      OnMultiSelectionFinished(new EventArgs());
    }
    #endregion

    #region label related methods

    /// <summary>
    /// Gets or sets whether labels can be edited. 
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool LabelEditingAllowed
    {
      get { return labelEditingAllowed; }
      set { labelEditingAllowed = value; }
    }

    /// <summary>
    /// Gets or sets whether labels can be created.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool LabelAddingAllowed
    {
      get { return labelAddingAllowed; }
      set { labelAddingAllowed = value; }
    }

    /// <summary>
    /// Selection-based entry points into the label editor, used by the edit and add commands when
    /// no target item is given.
    /// </summary>
    protected virtual void StartLabelEditing()
    {
      labelEditor.StartEditing();
    }

    protected virtual void StartLabelAdding()
    {
      labelEditor.StartAdding();
    }

    /// <summary>
    /// Starts editing a label of the given item.
    /// </summary>
    public virtual ResultHandle<ILabel> EditItemLabel([NotNull] ILabelOwner labeledItem)
    {
      // Starts editing a label of the owner through the label editor and returns its result
      // handle.
      return labelEditor.EditLabel(labeledItem);
    }

    /// <summary>
    /// Dispatches the event <see cref="LabelAdded"/>.
    /// </summary>
    protected virtual void OnLabelAdded(ItemEventArgs<ILabel> args)
    {
      if (LabelAdded != null)
        LabelAdded(this, args);
    }

    /// <summary>
    /// Occurs when a label has been added.
    /// </summary>
    public event EventHandler<ItemEventArgs<ILabel>> LabelAdded;

    /// <summary>
    /// Determines the label model parameter and style for a new label of the given item.
    /// </summary>
    /// <param name="labeledItem">The item to add the label to.</param>
    protected virtual void GetLabelDefaults(ILabelOwner labeledItem, out ILabelModelParameter param, out ILabelStyle style, out SizeD? preferredSize)
    {
      // Picks the label defaults by owner kind: leaf nodes, or any node when the graph offers no
      // grouping support, use node defaults; group nodes use group node defaults; edges use edge
      // defaults; other owners get null parameter and style.
      ILabelDefaults labelDefaults;
      if (labeledItem is INode)
      {
        IGroupingSupport grouping = LookupExtensions.Get<IGroupingSupport>(Graph);
        if (grouping == null || grouping.Hierarchy.IsLeaf((INode)labeledItem))
        {
          labelDefaults = Graph.NodeDefaults.Labels;
        }
        else
        {
          labelDefaults = grouping.GroupNodeDefaults.Labels;
        }
      }
      else if (labeledItem is IEdge)
        labelDefaults = Graph.EdgeDefaults.Labels;
      else
        labelDefaults = null;

      if (labelDefaults != null)
      {
        param = labelDefaults.CreateLabelModelParameter(labeledItem);
        style = labelDefaults.CreateLabelStyle(labeledItem);
      }
      else
      {
        param = null;
        style = null;
      }
      // No preferred size is proposed here, so the caller decides how to size the label.
      preferredSize = null;
    }

    /// <summary>
    /// Starts editing the given label.
    /// </summary>
    public virtual void BeginEditingLabel([NotNull] ILabel label)
    {
      labelEditor.BeginEditing(label);
    }

    /// <summary>
    /// Runs the ValidateLabelText event first; a handler may cancel the change or replace the text
    /// through NewText before it reaches the graph.
    /// </summary>
    protected virtual void SetLabelText([NotNull] ILabel label, [NotNull] string text)
    {
      var args = new TextEditingEventArgs(CreateModeContext(), label, text);
      OnValidateLabelText(args);

      if (!args.Cancel)
      {
        UpdateLabelTextInGraph(label, args.NewText);
      }
    }

    protected virtual void OnValidateLabelText([NotNull] TextEditingEventArgs args)
    {
      if (ValidateLabelText != null)
        ValidateLabelText(this, args);
    }

    /// <summary>
    /// Occurs before the edited text is applied to a label.
    /// </summary>
    public event EventHandler<TextEditingEventArgs> ValidateLabelText;

    /// <summary>
    /// Adds a label to the given item.
    /// </summary>
    public virtual ResultHandle<ILabel> AddLabel([NotNull] ILabelOwner item)
    {
      return labelEditor.AddLabel(item);
    }

    /// <summary>
    /// Ends an ongoing label editing.
    /// </summary>
    public virtual void EndLabelEditing(bool cancel)
    {
      labelEditor.EndEditing(cancel);
    }

    /// <summary>
    /// Sets the current item of the navigation mode to the given <paramref name="currentItem"/>.
    /// </summary>
    /// <param name="currentItem">The new current item or <code>null</code>.</param>
    public virtual void SetCurrentItem([CanBeNull] IModelItem currentItem)
    {
      // Reading NavigationMode creates the navigation mode if it does not exist yet.
      this.NavigationMode.SetCurrentItem(currentItem);
    }

    /// <summary>
    /// Sets the label's text.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="text">The new label's text.</param>
    public virtual void UpdateLabelTextInGraph([NotNull] ILabel label, [NotNull] string text)
    {
      // The label editor removes a label whose new text is empty when AutoRemoveEmptyLabels is on,
      // and otherwise sets the text and raises LabelChanged.
      labelEditor.UpdateLabelText(label, text);
    }

    /// <summary>
    /// Occurs when the text of a label has been changed.
    /// </summary>
    public event EventHandler<ItemEventArgs<ILabel>> LabelChanged;

    /// <summary>
    /// Raises the <see cref="LabelChanged"/> event.
    /// </summary>
    protected virtual void OnLabelChanged([NotNull] ItemEventArgs<ILabel> args)
    {
      if (LabelChanged != null)
        LabelChanged(this, args);
    }

    /// <summary>
    /// Adjusts the bounds of the given node.
    /// </summary>
    /// <param name="node">The node to adjust.</param>
    public virtual void AutoSizeNode([NotNull] INode node)
    {
      // The node's current bounds are passed through GraphExtensions.ClampBounds and applied with
      // undo; unchanged bounds cause no undo entry.
      RectD rect = RectangleExtensions.ToRectD(node.Layout);
      RectD newRect = GraphExtensions.ClampBounds(node, rect);
      SetNodeBounds(node, newRect);
    }

    /// <summary>
    /// Sets the bounds of the given node in an undoable way.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="newBounds">The new bounds.</param>
    public virtual void SetNodeBounds([NotNull] INode node, RectD newBounds)
    {
      // Equal bounds return early, so no empty undo entry is recorded.
      if (newBounds != RectangleExtensions.ToRectD(node.Layout))
      {
        // The bounds change and the content rectangle update share one undo unit.
        using (GraphExtensions.CreateUndoUnit(Graph, CommandFactory.GetString("ResizeNode.UndoName"), CommandFactory.GetString("ResizeNode.RedoName")))
        {
          GroupNodeExtensions.SetGroupBoundsWithUndo(Graph, CreateModeContext(), node, newBounds);
          UpdateContentRect();
        }
        // Displays are refreshed after the undo unit has closed.
        Graph.RefreshDisplays();
      }
    }

    /// <summary>
    /// Deletes the currently selected deletable items.
    /// </summary>
    public virtual void DeleteSelection()
    {
      // An empty selection raises none of the deletion events.
      if (SelectionModel.Count > 0)
      {
        var args = new InputContextEventArgs(CreateModeContext());
        OnDeletingSelection(args);
        // The per-item callback is only passed when DeletedItem has subscribers at this moment, so
        // the helper can skip it otherwise.
        itemInputMode.DeleteSelection(DeletedItem != null ? RaiseDeletedItem : (Action<IModelItem>)null);
        OnDeletedSelection(args);
      }
    }

    /// <summary>
    /// Callback for the item helper and the label editor; OnDeletedItem checks for subscribers
    /// itself.
    /// </summary>
    private void RaiseDeletedItem(IModelItem item)
    {
      OnDeletedItem(new ItemEventArgs<IModelItem>(item));
    }

    /// <summary>
    /// Raises the <see cref="DeletingSelection"/> event.
    /// </summary>
    protected virtual void OnDeletingSelection([NotNull] InputContextEventArgs args)
    {
      if (DeletingSelection != null)
        DeletingSelection(this, args);
    }

    /// <summary>
    /// Raises the <see cref="DeletedItem"/> event.
    /// </summary>
    /// <param name="args">The instance containing the event data.</param>
    protected void OnDeletedItem([NotNull] ItemEventArgs<IModelItem> args)
    {
      if (DeletedItem != null)
        DeletedItem(this, args);
    }

    /// <summary>
    /// Raises the <see cref="DeletedSelection"/> event.
    /// </summary>
    /// <param name="args">The instance containing the event data.</param>
    protected virtual void OnDeletedSelection([NotNull] InputContextEventArgs args)
    {
      if (DeletedSelection != null)
        DeletedSelection(this, args);
    }

    /// <summary>
    /// Occurs before the selection is deleted.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DeletingSelection;

    /// <summary>
    /// Occurs for each item that has been deleted.
    /// </summary>
    public event SelectionChangedHandler<IModelItem> DeletedItem;

    /// <summary>
    /// Occurs after the selection has been deleted.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DeletedSelection;

    #region Deletable Items Testing

    /// <summary>
    /// Tests whether an item can be deleted.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>Whether or not the item can be deleted.</returns>
    protected virtual bool IsItemDeletable(IModelItem item)
    {
      // Deletability is decided only by the item type against DeletableItems.
      return GraphItemTypeExtensions.Is(DeletableItems, item);
    }

    /// <summary>
    /// Tests whether the labels of an item can be edited.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>Whether or not the labels of the item can be edited.</returns>
    protected virtual bool IsLabelEditable(IModelItem item)
    {
      GraphItemTypes test = LabelEditableItems;
      return GraphItemTypeExtensions.Is(test, item);
    }
    #endregion
    #endregion

    /// <summary>
    /// Keeps exactly one move mode subscribed to moveUndoHandler, so drags of the current move mode
    /// are undoable as a single step.
    /// </summary>
    protected override void OnMoveModeChanged(MoveInputMode oldMoveInputMode, MoveInputMode newMoveInputMode)
    {
      base.OnMoveModeChanged(oldMoveInputMode, newMoveInputMode);

      if (oldMoveInputMode != null)
      {
        oldMoveInputMode.DragStarting -= moveUndoHandler.OnDragStarting;
        oldMoveInputMode.DragFinished -= moveUndoHandler.OnDragFinished;
        oldMoveInputMode.DragCanceled -= moveUndoHandler.OnDragCanceled;
        oldMoveInputMode.DragStarted -= moveUndoHandler.OnDragStarted;
      }

      if (newMoveInputMode != null)
      {
        newMoveInputMode.DragStarting += moveUndoHandler.OnDragStarting;
        newMoveInputMode.DragFinished += moveUndoHandler.OnDragFinished;
        newMoveInputMode.DragCanceled += moveUndoHandler.OnDragCanceled;
        newMoveInputMode.DragStarted += moveUndoHandler.OnDragStarted;
      }
    }

    /// <summary>
    /// Each modified move mode gets a DragUndoHandler of its own, so its transaction and
    /// edge-editing state are not shared with the main move mode.
    /// </summary>
    public override MoveInputMode CreateModifiedMoveMode(IEventFilter modifierRecognizer)
    {
      MoveInputMode moveMode = base.CreateModifiedMoveMode(modifierRecognizer);
      DragUndoHandler undoHandler = new DragUndoHandler(this, CommandFactory.GetString("Move.UndoName"), CommandFactory.GetString("Move.RedoName"));
      moveMode.DragStarting += undoHandler.OnDragStarting;
      moveMode.DragFinished += undoHandler.OnDragFinished;
      moveMode.DragCanceled += undoHandler.OnDragCanceled;
      moveMode.DragStarted += undoHandler.OnDragStarted;
      return moveMode;
    }

    /// <summary>
    /// Gets or sets how the content rectangle is updated.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public UpdateMode ContentRectUpdateMode
    {
      get { return contentRectUpdateMode; }
      set { contentRectUpdateMode = value; }
    }

    /// <summary>
    /// Updates the content rectangle of the graph control using the <see cref="ContentRectMargins"/>.
    /// </summary>
    public virtual void UpdateContentRect()
    {
      // Uses the configured ContentRectMargins; the update command may substitute other margins
      // for one call.
      UpdateContentRect(ContentRectMargins);
    }

    private void UpdateContentRect(InsetsD margins)
    {
      // The margins are passed to FitContent3 on the graph control.
      switch (ContentRectUpdateMode)
      {
        case UpdateMode.Always:
          GraphControl.FitContent3(margins);
          return;
        case UpdateMode.Union:
          // With Union the fitted rectangle is combined with the previous one through RectD's +
          // operator instead of replacing it.
          RectD oldRect = GraphControl.ContentRect;
          GraphControl.FitContent3(margins);
          RectD newRect = GraphControl.ContentRect;
          GraphControl.ContentRect = oldRect + newRect;
          return;
        default:
          return;
      }
    }

    /// <summary>
    /// Contains the inset margins that are included in content rectangle calculation.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public InsetsD ContentRectMargins
    {
      get { return contentRectMargins; }
      set { contentRectMargins = value; }
    }

    /// <summary>
    /// The controller tests handles against ShowHandleItems and lets the main move mode move
    /// everything in MovableItems except labels, which have their own move mode.
    /// </summary>
    protected override SelectionManager<IModelItem> CreateInputModeController()
    {
      return new SelectionHitTestables(Graph, SelectionModel, InputModeContext)
        {
          UseHandlesPredicate = CanUseHandles,
          AllowMovingPredicate = IsMovableNonLabel
        };
    }

    /// <summary>
    /// The selected items of the given types that the predicate accepts and that have a handle (their lookup's
    /// <see cref="IHandleProvider"/>) within the canvas's hit test radius of the location.
    /// </summary>
    public IEnumerable<IModelItem> EnumerateSelectionHandleHits(PointD location, GraphItemTypes[] types, Predicate<IModelItem> predicate, IInputModeContext context)
    {
      // Without a canvas there are no view coordinates and nothing is yielded.
      CanvasControl canvas = context.CanvasControl;
      if (canvas == null)
        yield break;
      PointD view = canvas.WorldToView(location);
      // Iterates over a copy of the selection, so selection changes made while the caller consumes
      // the results do not disturb the loop.
      foreach (IModelItem item in new List<IModelItem>(SelectionModel))
      {
        var provider = item.Lookup(typeof(IHandleProvider)) as IHandleProvider;
        // Items without a handle provider, rejected by the predicate or matching none of the types
        // are skipped.
        if (provider == null || !predicate(item) || !Array.Exists(types, type => type.Is(item)))
          continue;
        foreach (IHandle handle in provider.GetHandles(context))
        {
          PointD handleView = canvas.WorldToView(handle.Location.ToPointD());
          // A square tolerance in view coordinates: with HitTestRadius 3, a handle at 10,10 and
          // the pointer at 12,13 give distances 2 and 3 and count as a hit.
          if (Math.Abs(handleView.X - view.X) <= canvas.HitTestRadius && Math.Abs(handleView.Y - view.Y) <= canvas.HitTestRadius)
          {
            yield return item;
            // One hit is enough, so each item is yielded at most once.
            break;
          }
        }
      }
    }

    /// <summary>
    /// Gets the graph selection model.
    /// </summary>
    public ISelectionModel GraphSelectionModel
    {
      // The same object as SelectionModel when that implements ISelectionModel, otherwise null.
      get { return SelectionModel as ISelectionModel; }
    }

    /// <summary>
    /// Gets the current graph.
    /// </summary>
    public IGraph Graph
    {
      get { return graph; }
    }

    /// <summary>
    /// Gets the graph control this mode is installed in.
    /// </summary>
    public GraphControl GraphControl 
    {
      get { return graphControl; }
    }

    /// <summary>
    /// Moves the GraphChanged and SelectionChanged subscriptions from the old control to the new
    /// one, so a later graph or selection swap on the control reaches this mode.
    /// </summary>
    protected virtual void SetGraphControl(GraphControl graphControl)
    {
      if (this.graphControl != graphControl)
      {
        if (this.graphControl != null)
        {
          this.graphControl.GraphChanged -= graphControl_GraphChanged;
          this.graphControl.SelectionChanged -= graphControl_SelectionChanged;
        }

        // The first argument is read before the assignment in the second, so the callback gets the
        // old and the new control.
        OnGraphControlChanged(this.graphControl, this.graphControl = graphControl);

        if (this.graphControl != null)
        {
          this.graphControl.GraphChanged += graphControl_GraphChanged;
          this.graphControl.SelectionChanged += graphControl_SelectionChanged;
        }
      }
    }

    /// <summary>
    /// Adapts the graph and the selection model to the given graph control.
    /// </summary>
    protected virtual void OnGraphControlChanged(GraphControl oldControl, GraphControl newControl)
    {
      // A new control supplies graph, selection and canvas group; without a control a fresh
      // DefaultGraph with its own selection model takes over, so Graph and SelectionModel stay
      // usable.
      if (newControl != null)
      {
        SetGraph(newControl.Graph);
        SetSelectionModel(newControl.Selection);
        InputModeCanvasGroup = newControl.InputModeGroup;
        return;
      }
      DefaultGraph defaultGraph = new DefaultGraph();
      SetGraph(defaultGraph);
      SetSelectionModel(new zaldaNia.jalsaTro.UI.Model.GraphSelectionModel(defaultGraph));
      InputModeCanvasGroup = null;
    }

    /// <summary>
    /// The control's selection property changed: take its new selection, then let the install
    /// context override it if it provides one.
    /// </summary>
    private void graphControl_SelectionChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      SetSelectionModel(graphControl.Selection);
      UpdateContext(InputModeContext);
    }

    /// <summary>
    /// The control's graph property changed: take the new graph, then let the install context
    /// override it if it provides one.
    /// </summary>
    private void graphControl_GraphChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      SetGraph(GraphControl.Graph);
      UpdateContext(InputModeContext);
    }

    /// <summary>
    /// The hit-testing controller and both handle sources are pointed at the new selection so hits
    /// and handles follow it.
    /// </summary>
    protected virtual void OnSelectionModelChanged(ISelectionModel oldSelection, ISelectionModel newSelection)
    {
      ModeController.SelectionModel = newSelection;
      if (selectionHandlesProvider != null)
      {
        selectionHandlesProvider.SetSelection(newSelection);
      }
      if (selectionHandleInputMode != null)
      {
        selectionHandleInputMode.SetSelection(newSelection);
      }
    }

    /// <summary>
    /// The old model is captured before the assignment, and nothing happens when the model is
    /// unchanged.
    /// </summary>
    protected void SetSelectionModel(ISelectionModel newSelection)
    {
      if (GraphSelectionModel != newSelection)
      {
        ISelectionModel old = GraphSelectionModel;
        SelectionModel = newSelection;
        OnSelectionModelChanged(old, GraphSelectionModel);
      }
    }

    /// <summary>
    /// The controller cast holds for the controller built by CreateInputModeController, which is a
    /// SelectionHitTestables; the collection model of the base class follows the new graph.
    /// </summary>
    protected virtual void UpdateGraph(IGraph oldGraph, IGraph newGraph)
    {
      ((SelectionHitTestables)InputModeController).Graph = newGraph;
      CollectionModel = newGraph.CollectionModel;
    }

    /// <summary>
    /// Unchanged graphs are ignored; the field is set before UpdateGraph so overrides already see
    /// the new graph through Graph.
    /// </summary>
    protected void SetGraph(IGraph newGraph)
    {
      if (Graph != newGraph)
      {
        IGraph old = Graph;
        graph = newGraph;
        UpdateGraph(old, newGraph);
      }
    }

    #region Initialize InputMode

    /// <summary>
    /// Adopts a GraphControl canvas, takes graph and selection from the context, installs the base,
    /// then installs the four helpers with one new mode context.
    /// </summary>
    public override void Install(IInputModeContext context)
    {
      if (context.CanvasControl is GraphControl)
      {
        SetGraphControl((GraphControl)context.CanvasControl);
      }
      // Runs before the base install, so a graph or selection found in the context wins over the
      // one taken from the control.
      UpdateContext(context);
      base.Install(context);

      IInputModeContext ctx = CreateModeContext();
      ((InputModeBase)itemInputMode).Install(ctx);
      ((InputModeBase)undoInputMode).Install(ctx);
      ((InputModeBase)groupingInputMode).Install(ctx);
      ((InputModeBase)canvasHelper).Install(ctx);

      // move the own canvas objects into the input mode group of the graph control
      if (context.CanvasControl is GraphControl)
      {
        // When the control's input mode group differs from the one in use, every canvas object is
        // moved into the control's group and the old group is removed.
        ICanvasObjectGroup group = ((GraphControl)context.CanvasControl).InputModeGroup;
        if (group != InputModeCanvasGroup)
        {
          ICanvasObject canvasObject = InputModeCanvasGroup.First;
          while (canvasObject != null)
          {
            // The next object is read before Group is reassigned so the walk does not depend on
            // Next after the object has moved.
            ICanvasObject next = canvasObject.Next;
            canvasObject.Group = group;
            canvasObject = next;
          }
          InputModeCanvasGroup.Remove();
          InputModeCanvasGroup = group;
        }
      }
    }
  
    /// <summary>
    /// The helpers are disabled before the base, and on enabling the base comes first; both paths
    /// also set the undo helper's Enabled, which UndoOperationsAllowed reads.
    /// </summary>
    protected override void OnDisabled()
    {
      ((InputModeBase)itemInputMode).Enabled = false;
      undoInputMode.Enabled = false;
      groupingInputMode.Enabled = false;
      base.OnDisabled();
    }

    protected override void OnEnabled()
    {
      base.OnEnabled();
      ((InputModeBase)itemInputMode).Enabled = true;
      undoInputMode.Enabled = true;
      groupingInputMode.Enabled = true;
    }

    /// <summary>
    /// A graph or selection model in the context's lookup replaces the current one; a context
    /// without them leaves both unchanged.
    /// </summary>
    private void UpdateContext(IInputModeContext context)
    {
      if (context != null)
      {
        // update Graph and Selection from the context where possible
        IGraph newGraph = LookupExtensions.Get<IGraph>(context);
        if (newGraph != null)
        {
          SetGraph(newGraph);
        }
        ISelectionModel newSelection = LookupExtensions.Get<ISelectionModel>(context);
        if (newSelection != null)
        {
          SetSelectionModel(newSelection);
        }
      }
    }

    /// <summary>
    /// The canvas group reference is dropped only when it is the control's own group, then the base
    /// and the helpers are uninstalled and the control is released, which switches to a fresh
    /// default graph.
    /// </summary>
    public override void Uninstall(IInputModeContext context)
    {
      if (context.CanvasControl is GraphControl && InputModeCanvasGroup == ((GraphControl)context.CanvasControl).InputModeGroup)
      {
        InputModeCanvasGroup = null;
      }
      base.Uninstall(context);
      itemInputMode.Uninstall();
      undoInputMode.Uninstall();
      groupingInputMode.Uninstall();
      canvasHelper.Uninstall();
      SetGraphControl(null);
    }

    #endregion

    /// <summary>
    /// Gets the input mode controller that manages the selection hit testables.
    /// </summary>
    protected virtual SelectionHitTestables ModeController
    {
      // Valid as long as CreateInputModeController returns a SelectionHitTestables.
      get { return (SelectionHitTestables)InputModeController; }
    }

    #region Move Label InputMode configuration

    /// <summary>
    /// Gets or sets the mode that moves labels. 
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public LabelMoveInputMode MoveLabelMode
    {
      // Created on first read and configured through OnMoveLabelModeChanged, so a mode read before
      // Install is the same one Initialize adds.
      get
      {
        if (moveLabelMode == null)
        {
          OnMoveLabelModeChanged(null, moveLabelMode = CreateMoveLabelMode());
        }
        return moveLabelMode;
      }
      set
      {
        if (moveLabelMode != value)
        {
          // Replacing the mode while installed throws, since the mode has already been added as a
          // child.
          if (Installed) throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
          OnMoveLabelModeChanged(moveLabelMode, moveLabelMode = value);
        }
      }
    }

    /// <summary>
    /// Configures a newly set <see cref="MoveLabelMode"/> and restores the old one.
    /// </summary>
    protected virtual void OnMoveLabelModeChanged(LabelMoveInputMode oldMoveLabelInputMode, LabelMoveInputMode newMoveLabelInputMode)
    {
      // The outgoing mode gets back its original Enabled value and loses the callback into this
      // mode; the incoming mode's Enabled value is saved, then set from LabelMovementAllowed.
      if (oldMoveLabelInputMode != null)
      {
        oldMoveLabelInputMode.Enabled = labelMovementEnabled;
        oldMoveLabelInputMode.ShouldBeMovableFromParent = null;
      }

      if (newMoveLabelInputMode != null)
      {
        labelMovementEnabled = newMoveLabelInputMode.Enabled;
        newMoveLabelInputMode.Enabled = LabelMovementAllowed();
        // The label move mode asks CanMove, and thus MovableItems, whether a label may be moved.
        newMoveLabelInputMode.ShouldBeMovableFromParent = CanMove;
      }
    }

    /// <summary>
    /// Creates the mode that moves labels.
    /// </summary>
    protected virtual LabelMoveInputMode CreateMoveLabelMode()
    {
      return new LabelMoveInputMode();
    }

    #endregion


    #region Navigation InputMode configuration
    /// <summary>
    /// Gets or sets the navigation input mode.     
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GroupNavigationInputMode NavigationMode
    {
      // Created on first read; SetCurrentItem also triggers creation.
      get
      {
        if (navigationMode == null)
        {
          OnNavigationModeChanged(null, navigationMode = CreateNavigationMode());
        }
        return navigationMode;
      }
      set
      {
        if (navigationMode != value)
        {
          if (Installed) throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
          OnNavigationModeChanged(navigationMode, navigationMode = value);
        }
      }
    }

    /// <summary>
    /// Called when the <see cref="NavigationMode"/> has been changed.   
    /// </summary>   
    protected virtual void OnNavigationModeChanged(GroupNavigationInputMode oldNavigationInputMode, GroupNavigationInputMode newNavigationInputMode)
    {
    }

    /// <summary>
    /// Creates the navigation mode.
    /// </summary>
    protected virtual GroupNavigationInputMode CreateNavigationMode()
    {
      return new GroupNavigationInputMode();
    }
    #endregion


    #region Marquee selection
    /// <summary>
    /// Clears the selection unless Control was held at the end of the marquee, then selects in the
    /// marquee every type in both MarqueeSelectableItems and SelectableItems, all inside one
    /// multi-selection bracket.
    /// </summary>
    public override void SelectInMarquee(RectD marqueeRectangle)
    {
      OnMultiSelectionStarted(new EventArgs());

      if ((MarqueeSelectionInputMode.LastModifierState & ModifierKeys.Control) == 0)
      {
        ClearSelection();
      }

      // Without a canvas context the extra bend and port passes are skipped and only the plain
      // per-collection selection runs.
      ICanvasContext context = GetCanvasContext();
      GraphItemTypes marqueeTestItems = MarqueeSelectableItems & SelectableItems;

      if ((marqueeTestItems & GraphItemTypes.Node) != 0)
      {
        SelectItemsInMarquee<INode>(marqueeRectangle, Graph.Nodes);
      }
      if ((marqueeTestItems & GraphItemTypes.Edge) != 0)
      {
        SelectItemsInMarquee<IEdge>(marqueeRectangle, Graph.Edges);
      }
      if ((marqueeTestItems & GraphItemTypes.NodeLabel) != 0)
      {
        SelectItemsInMarquee<ILabel>(marqueeRectangle, Graph.NodeLabels);
      }
      if ((marqueeTestItems & GraphItemTypes.EdgeLabel) != 0)
      {
        SelectItemsInMarquee<ILabel>(marqueeRectangle, Graph.EdgeLabels);
      }
      if ((marqueeTestItems & GraphItemTypes.Port) != 0)
      {
        SelectItemsInMarquee<IPort>(marqueeRectangle, Graph.Ports);
      }
      if ((marqueeTestItems & GraphItemTypes.Bend) != 0)
      {
        SelectItemsInMarquee<IBend>(marqueeRectangle, Graph.Bends);
        // In addition to the plain bend test, each edge's bend finder is asked for bends in the
        // box, and CanSelect filters them.
        if (context != null)
        {
          foreach (IEdge edge in Graph.Edges)
          {
            IBendFinder bendFinder = edge.Lookup(typeof(IBendFinder)) as IBendFinder;
            if (bendFinder != null)
            {
              foreach (IBend bend in bendFinder.GetBendsInBox(marqueeRectangle, context))
              {
                if (CanSelect(bend))
                {
                  SetSelected(bend, true);
                }
              }
            }
          }
        }
      }
      // Ports are also found through each node's hit tester, again filtered by CanSelect.
      if ((marqueeTestItems & GraphItemTypes.Port) != 0 && context != null)
      {
        foreach (INode node in Graph.Nodes)
        {
          IHitTester hitTester = node.Lookup(typeof(IHitTester)) as IHitTester;
          if (hitTester != null)
          {
            foreach (IPort port in hitTester.GetPortsInBox(marqueeRectangle, context))
            {
              if (CanSelect(port))
              {
                SetSelected(port, true);
              }
            }
          }
        }
      }

      OnMultiSelectionFinished(new EventArgs());
    }

    /// <summary>
    /// Decides by MarqueeSelectableItems, and is also the selectable predicate given to the item
    /// helper in the constructor.
    /// </summary>
    protected override bool CanSelect(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(MarqueeSelectableItems, item);
    }
    #endregion

    #region Allowed operations

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool GroupSelectionAllowed
    {
      get { return groupSelectionAllowed; }
      set { groupSelectionAllowed = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AdjustGroupNodeSizeAllowed
    {
      get { return adjustGroupNodeSizeAllowed; }
      set { adjustGroupNodeSizeAllowed = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool UngroupSelectionAllowed
    {
      get { return ungroupSelectionAllowed; }
      set { ungroupSelectionAllowed = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool ClearSelectionAllowed
    {
      get { return clearSelectionAllowed; }
      set { clearSelectionAllowed = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool ClipboardOperationsAllowed
    {
      get { return itemInputMode.ClipboardOperationsAllowed; }
      set { itemInputMode.ClipboardOperationsAllowed = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool PasteAllowed
    {
      get { return itemInputMode.PasteAllowed; }
      set { itemInputMode.PasteAllowed = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool UndoOperationsAllowed
    {
      // Because OnEnabled and OnDisabled also set the undo helper's Enabled, this value follows
      // this mode's enabled state after either runs.
      get { return undoInputMode.IsEnabled(); }
      set { undoInputMode.Enabled = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool ReparentNodesAllowed
    {
      get { return reparentNodesAllowed; }
      set { reparentNodesAllowed = value; }
    }

    #endregion

    #region Reparenting events

    /// <summary>
    /// Reparents through the configured handler and raises NodeReparented only when the node's
    /// parent actually changed, as far as a hierarchy can tell.
    /// </summary>
    private void ReparentNode(IInputModeContext context, INode node, INode newParent)
    {
      INodeReparentHandler handler = ReparentHandler;
      // The grouping support is taken from the context first and from the graph's hierarchy
      // second.
      IGroupingSupport grouping = GroupNodeExtensions.GetGroupedGraph(context);
      if (grouping == null)
      {
        grouping = GraphExtensions.GetGraphHierarchy(Graph);
      }
      if (grouping != null)
      {
        INode oldParent = grouping.Hierarchy.GetParent(node);
        handler.Reparent(context, node, newParent);
        // If the node left the hierarchy, newParent is assumed to be the result; the event fires
        // only when that differs from the recorded old parent.
        INode actualParent = grouping.Hierarchy.Contains(node) ? grouping.Hierarchy.GetParent(node) : newParent;
        if (actualParent != oldParent)
        {
          OnNodeReparented(new HierarchyEventArgs<INode>(ChangeType.Moved, node, oldParent, actualParent));
        }
        return;
      }
      // Without any hierarchy the old parent cannot be known, so the event always fires with a
      // null old parent.
      handler.Reparent(context, node, newParent);
      OnNodeReparented(new HierarchyEventArgs<INode>(ChangeType.Moved, node, null, newParent));
    }

    /// <summary>
    /// Occurs when a node has been reparented interactively.
    /// </summary>
    public event EventHandler<HierarchyEventArgs<INode>> NodeReparented;

    protected virtual void OnNodeReparented(HierarchyEventArgs<INode> args)
    {
      if (NodeReparented != null)
        NodeReparented(this, args);
    }

    #endregion

    #region Clicking and other notable events

    /// <summary>
    /// Marquee selection is skipped entirely when no item type is marquee selectable.
    /// </summary>
    protected override void OnMarqueeSelected(object sender, EventArgs e)
    {
      if (MarqueeSelectableItems != GraphItemTypes.None)
      {
        base.OnMarqueeSelected(sender, e);
      }
    }

    /// <summary>
    /// Clicks and taps share HandleClick; taps pass no modifiers, no mouse button and a click count
    /// of 1.
    /// </summary>
    protected override void OnClicked(object sender, MouseInputEventArgs2 e)
    {
      e.Handled = HandleClick(e.Handled, e.Location, e.Context, e.ModifierState, e.MouseButton, e.ClickCount);
    }

    /// <summary>
    /// Hit tests the clicked or selectable types, lets ProcessItemClick handle a hit, clears the
    /// selection on an unhandled click unless multi-selecting, and tries node creation only when no
    /// type is queried or the selection was already empty.
    /// </summary>
    private bool HandleClick(bool handled, PointD location, IInputModeContext context, ModifierKeys modifierState, MouseButtonFlags buttonState, int clickCount)
    {
      // & binds tighter than |, so this is ClickableItems united with the part of
      // ClickSelectableItems that is also selectable.
      GraphItemTypes queryTypes = ClickableItems | ClickSelectableItems & SelectableItems;
      if (queryTypes != GraphItemTypes.None)
      {
        List<GraphItemTypes> types;
        // A detail selection gesture tests all queried types in one pass, so the topmost item of
        // any type wins instead of the configured order.
        bool isDetailSelection = detailSelectionRecognizer.Filter(context.CanvasControl, context.CanvasControl != null ? context.CanvasControl.LastMouse2DEvent : null);
        if (isDetailSelection)
        {
          types = new List<GraphItemTypes>(1);
          types.Add(queryTypes);
        }
        else
        {
          types = new List<GraphItemTypes>(9);
          // Keeps the configured order but drops entries not fully queried: with Node and Edge
          // queried, the tests become Edge then Node.
          foreach (GraphItemTypes hitTestTypeKey in clickHitTestOrder)
          {
            if ((queryTypes & hitTestTypeKey) == hitTestTypeKey)
            {
              types.Add(hitTestTypeKey);
            }
          }
        }
        GraphItemTypes[] tests = types.ToArray();
        // Only items passing IsClickableOrSelectable count as hits.
        IModelItem clickedItem = GetItemAt(location, tests, IsClickableOrSelectable, context);
      
        if (clickedItem != null)
        {
          // The mouse data is put into the context's lookup so ProcessItemClick can tell the left
          // button from the right.
          handled |= ProcessItemClick(InputModeContext2.Create(context.ParentInputMode, context,
            Lookups.Single<MouseInputEventArgs2>(new MouseInputEventArgs2(context, location, modifierState, buttonState, clickCount))), clickedItem);

          if (handled)
          {
            return true;
          }
        }
        if (SelectionModel.Count > 0)
        {
          // A multi-selection click on empty space keeps the selection, and the method returns
          // without creating a node.
          bool isMultiSelectEvent = MultiSelectionRecognizer.Filter(context.CanvasControl, context.CanvasControl != null ? context.CanvasControl.LastMouse2DEvent : null);
          // do not deselect when extending the selection
          if (!isMultiSelectEvent)
          {
            ClearSelection();
            handled = true;
          }
          return handled;
        }
      }
      // finally try to create a node
      if (CreateNodeViaClick(location) != null)
      {
        handled = true;
      }
      return handled;
    }

    protected override void OnDoubleClicked(object sender, MouseInputEventArgs2 e)
    {
      e.Handled = HandleDoubleClick(e.Handled, e.Location, e.Context, e.ModifierState, e.MouseButton, e.ClickCount);
    }

    /// <summary>
    /// Tests only ClickableItems in the configured order; a double click never changes the
    /// selection or creates a node.
    /// </summary>
    private bool HandleDoubleClick(bool handled, PointD location, IInputModeContext context, ModifierKeys modifierState, MouseButtonFlags buttonState, int clickCount)
    {
      GraphItemTypes queryTypes = ClickableItems;
      if (queryTypes != GraphItemTypes.None)
      {
        List<GraphItemTypes> types = new List<GraphItemTypes>(9);
        foreach (GraphItemTypes hitTestTypeKey in clickHitTestOrder)
        {
          if ((queryTypes & hitTestTypeKey) == hitTestTypeKey)
          {
            types.Add(hitTestTypeKey);
          }
        }
        GraphItemTypes[] tests = types.ToArray();
        // Only items that are clickable by type and pass CanDoubleClick count as hits.
        IModelItem clickedItem = GetItemAt(location, tests, IsDoubleClickable, context);

        if (clickedItem != null)
        {
          handled |= ProcessItemDoubleClick(InputModeContext2.Create(context.ParentInputMode, context,
            Lookups.Single<MouseInputEventArgs2>(new MouseInputEventArgs2(context, location, modifierState, buttonState, clickCount))), clickedItem);
          return handled;
        }
      }
      return handled;
    }

    /// <summary>
    /// Taps reuse the click path with no modifiers and no button, so only ItemClicked fires, not
    /// the left or right events.
    /// </summary>
    protected override void OnTapped(object sender, InputLocationEventArgs e)
    {
      e.Handled = HandleClick(e.Handled, e.Location, e.Context, ModifierKeys.None, MouseButtonFlags.None, 1);
    }

    protected override void OnDoubleTapped(object sender, InputLocationEventArgs e)
    {
      e.Handled = HandleDoubleClick(e.Handled, e.Location, e.Context, ModifierKeys.None, MouseButtonFlags.None, 2);
    }

    protected virtual bool IsClickSelectable(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(ClickSelectableItems, item);
    }

    protected virtual bool IsClickable(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(ClickableItems, item);
    }

    /// <summary>
    /// By default every clickable item can be double clicked.
    /// </summary>
    protected virtual bool CanDoubleClick(IModelItem item)
    {
      return IsClickable(item);
    }

    /// <summary>
    /// Returns the topmost item of the given types at the given location.
    /// </summary>
    [CanBeNull]
    public virtual IModelItem GetItemAt(PointD location, params GraphItemTypes[] tests)
    {
      // Uses no predicate and a fresh hit test context from the canvas helper.
      return GetItemAt(location, tests, null, canvasHelper.CreateHitTestContext());
    }

    /// <summary>
    /// Consumes a context parked by the four-argument overload, or creates a fresh one, and clears
    /// the slot before testing.
    /// </summary>
    [Obsolete("Use the overload with the context instead.")]
    [CanBeNull]
    public virtual IModelItem GetItemAt(PointD location, [NotNull] GraphItemTypes[] tests, [CanBeNull] Predicate<IModelItem> predicate)
    {
      IInputModeContext context = pendingHitTestContext ?? canvasHelper.CreateHitTestContext();
      pendingHitTestContext = null;
      return canvasHelper.GetItemAt(location, tests, predicate, context);
    }

    [CanBeNull]
    public virtual IModelItem GetItemAt(PointD location, [NotNull] GraphItemTypes[] tests, [CanBeNull] Predicate<IModelItem> predicate, [NotNull] IInputModeContext hitTestContext)
    {
      // Routing through the three-argument overload means a subclass override of it still sees
      // every call; the finally block clears the slot even when that override throws.
      pendingHitTestContext = hitTestContext;
      try
      {
        return GetItemAt(location, tests, predicate);
      }
      finally
      {
        pendingHitTestContext = null;
      }
    }

    [NotNull]
    [Obsolete("Use the overload with the context argument instead")]
    public virtual IEnumerable<IModelItem> GetItemsAt(PointD location, [NotNull] GraphItemTypes[] tests, [CanBeNull] Predicate<IModelItem> predicate)
    {
      // Same hand-off as GetItemAt for collecting every hit at the location.
      IInputModeContext context = pendingHitTestContext ?? canvasHelper.CreateHitTestContext();
      pendingHitTestContext = null;
      return canvasHelper.GetItemsAt(location, tests, predicate, context);
    }

    [NotNull]
    public virtual IEnumerable<IModelItem> GetItemsAt(PointD location, [NotNull] GraphItemTypes[] tests, [CanBeNull] Predicate<IModelItem> predicate, [NotNull] IInputModeContext hitTestContext)
    {
      pendingHitTestContext = hitTestContext;
      try
      {
        return GetItemsAt(location, tests, predicate);
      }
      finally
      {
        pendingHitTestContext = null;
      }
    }

    /// <summary>
    /// Creates a node at the given location using the <see cref="NodeCreator"/>.
    /// </summary>    
    [CanBeNull]
    public virtual INode CreateNodeViaClick(PointD clickPoint)
    {
      // Returns null when no creator is set or node creation is disallowed.
      if (nodeCreator != null)
      {
        if (!NodeCreationAllowed)
        {
          return null;
        }
        IGraph currentGraph = Graph;
        // The creator gets a fresh context for this mode and the current graph; a null result
        // means no node was created.
        INode node = nodeCreator(InputModeContext2.Create(this), currentGraph, clickPoint);
        if (node != null)
        {
          // A created node grows the content rectangle, is reported through NodeCreated and
          // becomes the current item when focusable.
          UpdateContentRect();
          OnNodeCreated(new ItemEventArgs<INode>(node));
          if (IsFocusable(node))
          {
            SetCurrentItem(node);
          }
        }
        return node;
      }
      return null;
    }

    protected virtual bool IsFocusable(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(FocusableItems, item);
    }

    protected virtual void OnNodeCreated(ItemEventArgs<INode> args)
    {
      if (NodeCreated != null)
        NodeCreated(this, args);
    }

    /// <summary>
    /// Occurs when a node has been created interactively.
    /// </summary>
    public event EventHandler<ItemEventArgs<INode>> NodeCreated;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool NodeCreationAllowed
    {
      get { return nodeCreationAllowed; }
      set { nodeCreationAllowed = value; }
    }

    /// <summary>
    /// Gets or sets whether bends can be created.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool BendCreationAllowed
    {
      get
      {
        // Reports true before the mode exists, since the mode is created enabled on demand.
        return bendCreationMode == null || bendCreationMode.Enabled;
      }
      set
      {
        // Setting false before the mode exists creates it through the property so the disabled
        // state is stored; setting true leaves creation to first use.
        if (bendCreationMode != null)
          bendCreationMode.Enabled = value;
        else if (!value)
          this.BendCreationMode.Enabled = false; // this will trigger creation
      }
    }

    /// <summary>
    /// Gets or sets whether new edges can be created.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool EdgeCreationAllowed
    {
      get
      {
        // Same pattern as BendCreationAllowed for the edge creation mode.
        return createEdgeMode == null || createEdgeMode.Enabled;
      }
      set
      {
        if (createEdgeMode != null)
          this.CreateEdgeMode.Enabled = value;
        else if (!value)
          this.CreateEdgeMode.Enabled = false; // this will trigger creation
      }
    }
    
    [CanBeNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public NodeCreator NodeCreator
    {
      get { return nodeCreator; }
      set { nodeCreator = value; }
    }

    /// <summary>
    /// Raises the left or right event and then ItemClicked for clickable items; if none of their
    /// handlers sets Handled and the item is click selectable, the click selects it and may make it
    /// the current item.
    /// </summary>
    protected virtual bool ProcessItemClick([NotNull] IInputModeContext context, IModelItem item)
    {
      HandledItem<IModelItem> args = new HandledItem<IModelItem>(item);

      if (IsClickable(item))
      {
        MouseInputEventArgs2 ep = LookupExtensions.Get<MouseInputEventArgs2>(context);
        if (ep != null)
        {
          // The left button is checked first, so a click reporting both buttons only raises the
          // left event.
          if ((ep.MouseButton & MouseButtonFlags.Left) == MouseButtonFlags.Left)
          {
            OnItemLeftClicked(args);
          }
          else if ((ep.MouseButton & MouseButtonFlags.Right) == MouseButtonFlags.Right)
          {
            OnItemRightClicked(args);
          }
        }
        OnItemClicked(args);
      }

      // Selection happens only when no click handler claimed the event, and then always counts as
      // handled.
      if (!args.Handled && IsClickSelectable(item))
      {
        SelectForClickEvent(context, item);
        args.Handled = true;

        if (IsFocusable(item))
        {
          SetCurrentItem(item);
        }
      }
      return args.Handled;
    }

    /// <summary>
    /// Raises the left or right double click event and then ItemDoubleClicked, and reports whether
    /// any handler claimed it.
    /// </summary>
    protected virtual bool ProcessItemDoubleClick([NotNull] IInputModeContext context, IModelItem item)
    {
      HandledItem<IModelItem> args = new HandledItem<IModelItem>(item);

      if (CanDoubleClick(item))
      {
        MouseInputEventArgs2 ep = LookupExtensions.Get<MouseInputEventArgs2>(context);
        if (ep != null)
        {
          if ((ep.MouseButton & MouseButtonFlags.Left) == MouseButtonFlags.Left)
          {
            OnItemLeftDoubleClicked(args);
          }
          else if ((ep.MouseButton & MouseButtonFlags.Right) == MouseButtonFlags.Right)
          {
            OnItemRightDoubleClicked(args);
          }
        }
        OnItemDoubleClicked(args);
      }
      return args.Handled;
    }

    /// <summary>
    /// A multi-selection gesture toggles the item and leaves the rest of the selection alone;
    /// otherwise the selection is replaced by the item, or by a node and its self-loop bends.
    /// </summary>
    private void SelectForClickEvent([NotNull] IInputModeContext context, IModelItem item)
    {
      bool selectionMulti = context.CanvasControl != null &&
        MultiSelectionRecognizer.Filter(context.CanvasControl, context.CanvasControl.LastMouse2DEvent);
      if (selectionMulti)
      {
        SetSelected(item, !SelectionModel.IsSelected(item));
        return;
      }
      OnMultiSelectionStarted(new EventArgs());
      ClearSelection();
      if (item is INode && AutoSelectSelfloopBends)
      {
        SelectNodeAndEdges((INode)item);
      }
      else
      {
        SetSelected(item, true);
      }
      OnMultiSelectionFinished(new EventArgs());
    }

    [DefaultValue(GraphItemTypes.Node)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GraphItemTypes FocusableItems
    {
      get { return focusableItems; }
      set { focusableItems = value; }
    }

    /// <summary>
    /// Handlers run from the last subscribed to the first and stop as soon as one sets Handled;
    /// subscribers A, B and C run as C, then B, and A is skipped if B handles the event.
    /// </summary>
    protected virtual void OnItemClicked(HandledItem<IModelItem> args)
    {
      // handlers are called in reverse order until one handles the event
      EventHandler<HandledItem<IModelItem>> hdl = ItemClicked;
      if (hdl != null)
      {
        Delegate[] clickHandlers = hdl.GetInvocationList();
        for (int i = clickHandlers.Length - 1; i >= 0 && !args.Handled; i--)
        {
          ((EventHandler<HandledItem<IModelItem>>)clickHandlers[i])(this, args);
        }
      }
    }

    protected virtual void OnItemLeftClicked(HandledItem<IModelItem> args)
    {
      EventHandler<HandledItem<IModelItem>> hdl = ItemLeftClicked;
      if (hdl != null)
      {
        Delegate[] clickHandlers = hdl.GetInvocationList();
        for (int i = clickHandlers.Length - 1; i >= 0 && !args.Handled; i--)
        {
          ((EventHandler<HandledItem<IModelItem>>)clickHandlers[i])(this, args);
        }
      }
    }

    protected virtual void OnItemRightClicked(HandledItem<IModelItem> args)
    {
      EventHandler<HandledItem<IModelItem>> hdl = ItemRightClicked;
      if (hdl != null)
      {
        Delegate[] clickHandlers = hdl.GetInvocationList();
        for (int i = clickHandlers.Length - 1; i >= 0 && !args.Handled; i--)
        {
          ((EventHandler<HandledItem<IModelItem>>)clickHandlers[i])(this, args);
        }
      }
    }

    protected virtual void OnItemDoubleClicked(HandledItem<IModelItem> args)
    {
      EventHandler<HandledItem<IModelItem>> hdl = ItemDoubleClicked;
      if (hdl != null)
      {
        Delegate[] clickHandlers = hdl.GetInvocationList();
        for (int i = clickHandlers.Length - 1; i >= 0 && !args.Handled; i--)
        {
          ((EventHandler<HandledItem<IModelItem>>)clickHandlers[i])(this, args);
        }
      }
    }

    protected virtual void OnItemLeftDoubleClicked(HandledItem<IModelItem> args)
    {
      EventHandler<HandledItem<IModelItem>> hdl = ItemLeftDoubleClicked;
      if (hdl != null)
      {
        Delegate[] clickHandlers = hdl.GetInvocationList();
        for (int i = clickHandlers.Length - 1; i >= 0 && !args.Handled; i--)
        {
          ((EventHandler<HandledItem<IModelItem>>)clickHandlers[i])(this, args);
        }
      }
    }

    protected virtual void OnItemRightDoubleClicked(HandledItem<IModelItem> args)
    {
      EventHandler<HandledItem<IModelItem>> hdl = ItemRightDoubleClicked;
      if (hdl != null)
      {
        Delegate[] clickHandlers = hdl.GetInvocationList();
        for (int i = clickHandlers.Length - 1; i >= 0 && !args.Handled; i--)
        {
          ((EventHandler<HandledItem<IModelItem>>)clickHandlers[i])(this, args);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event EventHandler<HandledItem<IModelItem>> ItemClicked;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event EventHandler<HandledItem<IModelItem>> ItemLeftClicked;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event EventHandler<HandledItem<IModelItem>> ItemRightClicked;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event EventHandler<HandledItem<IModelItem>> ItemDoubleClicked;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event EventHandler<HandledItem<IModelItem>> ItemLeftDoubleClicked;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event EventHandler<HandledItem<IModelItem>> ItemRightDoubleClicked;

    /// <summary>
    /// Selects the given node together with the bends of its self loops.
    /// </summary>
    public virtual void SelectNodeAndEdges(INode node)
    {
      // Adds to the current selection without clearing it; callers that need a fresh selection
      // clear it first.
      OnMultiSelectionStarted(new EventArgs());
      SetSelected(node, true);
      foreach (IEdge edge in Graph.GetAdjacentEdges(node, EdgeDirections.All))
      {
        // An edge whose source and target port belong to the same owner is a self loop, and all of
        // its bends are selected.
        if (edge.SourcePort.Owner == edge.TargetPort.Owner)
        {
          foreach (IBend bend in edge.Bends)
          {
            SetSelected(bend, true);
          }
        }
      }
      OnMultiSelectionFinished(new EventArgs());
    }
    #endregion

    #region Child modes

    /// <summary>
    /// Reading each child mode property creates the mode if needed, so every lazily created mode is
    /// present when the base has finished initializing.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();
      EdgeCreationInputMode edgeMode = CreateEdgeMode;
      if (edgeMode != null)
      {
        Add(edgeMode, CreateEdgeModePriority);
      }
      CreateBendInputMode bendMode = BendCreationMode;
      if (bendMode != null)
      {
        Add(bendMode, CreateBendModePriority);
      }
      MoveInputMode labelMode = MoveLabelMode;
      if (labelMode != null)
      {
        // The label move mode sits one below the main move mode's priority.
        Add(labelMode, MoveModePriority - 1);
      }
      TextEditorInputMode textMode = TextEditorInputMode;
      if (textMode != null)
      {
        Add(textMode, TextEditorInputModePriority);
      }
      GroupNavigationInputMode navigation = NavigationMode;
      if (navigation != null)
      {
        Add(navigation, NavigationModePriority);
      }
      NodeDropInputMode dropMode = NodeDropMode;
      if (dropMode != null)
      {
        // The drop mode is added even though the default one starts disabled.
        Add(dropMode, NodeDropInputModePriority);
      }
    }

    [DefaultValue(55)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int NavigationModePriority
    {
      get { return navigationModePriority; }
      set { navigationModePriority = value; }
    }

    [DefaultValue(45)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int CreateEdgeModePriority
    {
      get { return createEdgeModePriority; }
      set { createEdgeModePriority = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(42)]
    public int CreateBendModePriority
    {
      get { return createBendModePriority; }
      set { createBendModePriority = value; }
    }

    [DefaultValue(100)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int TextEditorInputModePriority
    {
      get { return textEditorInputModePriority; }
      set { textEditorInputModePriority = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public TextEditorInputMode TextEditorInputMode
    {
      get
      {
        // Created on first read, with AutoStartEditing turned off so editing only starts through
        // the label editor.
        if (textEditorInputMode == null)
        {
          OnTextEditorInputModeChanged(null, textEditorInputMode = CreateTextEditorInputMode());
        }
        return textEditorInputMode;
      }
      set
      {
        if (textEditorInputMode != value)
        {
          if (Installed) throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
          OnTextEditorInputModeChanged(textEditorInputMode, textEditorInputMode = value);
        }
      }
    }

    protected virtual void OnTextEditorInputModeChanged(TextEditorInputMode oldTextEditorInputMode, TextEditorInputMode newTextEditorInputMode)
    {
    }

    protected virtual TextEditorInputMode CreateTextEditorInputMode()
    {
      return new TextEditorInputMode { AutoStartEditing = false };
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public EdgeCreationInputMode CreateEdgeMode
    {
      get
      {
        if (createEdgeMode == null)
        {
          OnCreateEdgeModeChanged(null, createEdgeMode = CreateEdgeModeInstance());
        }
        return createEdgeMode;
      }
      set
      {
        if (createEdgeMode != value)
        {
          if (Installed) throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
          OnCreateEdgeModeChanged(createEdgeMode, createEdgeMode = value);
        }
      }
    }

    protected virtual void OnCreateEdgeModeChanged(EdgeCreationInputMode oldCreateEdgeInputMode, EdgeCreationInputMode newCreateEdgeInputMode)
    {
    }

    protected virtual EdgeCreationInputMode CreateEdgeModeInstance()
    {
      return new EdgeCreationInputMode();
    }

    /// <summary>
    /// Gets or sets whether labels with empty text are removed after editing.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AutoRemoveEmptyLabels
    {
      get { return autoRemoveEmptyLabels; }
      set { autoRemoveEmptyLabels = value; }
    }

    /// <summary>
    /// Gets or sets whether the bends of self loops are selected together with their node.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AutoSelectSelfloopBends
    {
      get { return autoSelectSelfloopBends; }
      set { autoSelectSelfloopBends = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public IEventFilter MultiSelectionRecognizer
    {
      get { return multiSelectionRecognizer; }
      set { multiSelectionRecognizer = value; }
    }

    /// <summary>
    /// Gets or sets the order in which item types are queried during hit test at a click gesture.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public GraphItemTypes[] ClickHitTestOrder
    {
      // Null is rejected because both click handlers enumerate this array.
      get { return clickHitTestOrder; }
      set
      {
        if (value == null) throw new ArgumentNullException();
        clickHitTestOrder = value;
      }
    }

    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public IEventFilter DetailSelectionRecognizer
    {
      get { return detailSelectionRecognizer; }
      set
      {
        if (value == null) throw new ArgumentNullException();
        detailSelectionRecognizer = value;
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public CreateBendInputMode BendCreationMode
    {
      get
      {
        if (bendCreationMode == null)
        {
          OnBendCreationModeChanged(null, bendCreationMode = CreateBendCreationMode());
        }
        return bendCreationMode;
      }
      set
      {
        // Unlike the other child mode setters, the Installed check runs before the equality test,
        // so any assignment while installed throws.
        if (Installed) throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
        if (bendCreationMode != value)
        {
          OnBendCreationModeChanged(bendCreationMode, bendCreationMode = value);
        }
      }
    }

    protected virtual void OnBendCreationModeChanged(CreateBendInputMode oldCreateBendInputMode, CreateBendInputMode newCreateBendInputMode)
    {
      // Moves the BendCreated subscription so only the current bend creation mode triggers
      // OnBendCreated.
      if (oldCreateBendInputMode != null)
      {
        oldCreateBendInputMode.BendCreated -= OnBendCreated;
      }
      if (newCreateBendInputMode != null)
      {
        newCreateBendInputMode.BendCreated += OnBendCreated;
      }
    }

    /// <summary>
    /// Selects the new bend and lets the handle mode drag it; a BendCreationUndo watches that drag
    /// and removes the bend again if the drag is canceled.
    /// </summary>
    protected virtual void OnBendCreated(object sender, ItemEventArgs<IBend> e)
    {
      IBend bend = e.Item;
      if (bend != null)
      {
        // Attached before the selection so it also sees a drag started by activating the bend's
        // handle.
        BendCreationUndo bendUndo = new BendCreationUndo(bend, Graph);
        bendUndo.Attach(base.HandleInputMode);
        try
        {
          SelectBendHandles(bend);
        }
        finally
        {
          // Complete detaches at once when no drag started; otherwise the drag's finish or cancel
          // detaches it.
          bendUndo.Complete();
        }
      }
    }

    /// <summary>
    /// Selects the given bend and activates its handle if it is the only one.
    /// </summary>
    public virtual void SelectBendHandles(IBend bend)
    {
      // Replaces the selection with the bend and, when the handle mode is enabled and shows
      // exactly one handle, activates that handle.
      OnMultiSelectionStarted(new EventArgs());
      ClearSelection();
      SetSelected(bend, true);
      OnMultiSelectionFinished(new EventArgs());
      if (base.HandleInputMode.Enabled)
      {
        IObservableCollection<IHandle> handles = base.HandleInputMode.Handles;
        IEnumerator<IHandle> enumerator = handles.GetEnumerator();
        if (handles.Count == 1 && enumerator.MoveNext())
        {
          base.HandleInputMode.ActivateHandle(enumerator.Current);
        }
      }
    }

    protected virtual CreateBendInputMode CreateBendCreationMode()
    {
      return new CreateBendInputMode();
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int NodeDropInputModePriority
    {
      get { return nodeDropInputModePriority; }
      set { nodeDropInputModePriority = value; }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public NodeDropInputMode NodeDropMode
    {
      get
      {
        if (nodeDropMode == null)
        {
          OnNodeDropModeChanged(null, nodeDropMode = CreateNodeDropMode());
        }
        return nodeDropMode;
      }
      set
      {
        if (Installed) throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
        if (nodeDropMode != value)
        {
          OnNodeDropModeChanged(nodeDropMode, nodeDropMode = value);
        }
      }
    }

    [NotNull]
    protected virtual NodeDropInputMode CreateNodeDropMode()
    {
      // The default drop mode starts disabled and has to be enabled explicitly.
      return new NodeDropInputMode { Enabled = false };
    }

    /// <summary>
    /// Moves the NodeCreated subscription so dropped nodes go through OnNodeDropped.
    /// </summary>
    protected virtual void OnNodeDropModeChanged(NodeDropInputMode oldNodeDropInputMode, NodeDropInputMode newNodeDropInputMode)
    {
      if (oldNodeDropInputMode != null)
      {
        oldNodeDropInputMode.NodeCreated -= OnNodeDropped;
      }
      if (newNodeDropInputMode != null)
      {
        newNodeDropInputMode.NodeCreated += OnNodeDropped;
      }
    }

    /// <summary>
    /// A dropped node is handled like a clicked-in node: the content rectangle grows, NodeCreated
    /// fires and the node becomes current when focusable.
    /// </summary>
    protected virtual void OnNodeDropped(object sender, ItemEventArgs<INode> e)
    {
      UpdateContentRect();
      OnNodeCreated(e);
      if (IsFocusable(e.Item))
      {
        SetCurrentItem(e.Item);
      }
    }

    #endregion

    #region Item tests

    protected override bool CanUseHandles(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(ShowHandleItems, item);
    }

    protected override bool CanMove(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(MovableItems, item);
    }

    /// <summary>
    /// Labels are excluded here because the separate label move mode moves them.
    /// </summary>
    protected virtual bool IsMovableNonLabel(IModelItem item)
    {
      return CanMove(item) && !GraphItemTypeExtensions.Is(GraphItemTypes.Label, item);
    }

    /// <summary>
    /// Any label flag in MovableItems enables the label move mode.
    /// </summary>
    private bool LabelMovementAllowed()
    {
      return (MovableItems & GraphItemTypes.Label) != 0;
    }

    internal bool IsHandleItem(IModelItem item)
    {
      return CanUseHandles(item);
    }

    /// <summary>
    /// Wired in the constructor so every pasted item joins the selection.
    /// </summary>
    private void OnItemPasted(object sender, ItemEventArgs<IModelItem> e)
    {
      SetSelected(e.Item, true);
    }

    private bool IsSelectableItem(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(SelectableItems, item);
    }

    /// <summary>
    /// An item of a clickable type that passes IsClickable counts, otherwise an item of a click
    /// selectable type counts when IsClickSelectable accepts it.
    /// </summary>
    private bool IsClickableOrSelectable(IModelItem item)
    {
      if (GraphItemTypeExtensions.Is(ClickableItems, item) && IsClickable(item))
      {
        return true;
      }
      if (GraphItemTypeExtensions.Is(ClickSelectableItems, item))
      {
        return IsClickSelectable(item);
      }
      return false;
    }

    private bool IsDoubleClickable(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(ClickableItems, item) && CanDoubleClick(item);
    }

    #endregion

    #region Context menu and tool tips

    protected override void OnQueryToolTip(object src, ToolTipQueryEventArgs args)
    {
      HandleQueryToolTip(src, args);
    }

    protected override void OnPopulateContextMenu(object src, ContextMenuQueryEventArgs args)
    {
      HandlePopulateContextMenu(src, args);
    }

    /// <summary>
    /// Gets or sets the types of items for which a context menu can be populated.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(GraphItemTypes.LabeledItem)]
    public GraphItemTypes ContextMenuItems
    {
      get { return contextMenuItems; }
      set { contextMenuItems = value; }
    }

    /// <summary>
    /// Offers each item under the pointer in turn and stops at the first query a handler marks
    /// handled; only when no item was found at all is a query with a null item raised for empty
    /// space.
    /// </summary>
    private void HandlePopulateContextMenu(object sender, ContextMenuQueryEventArgs args)
    {
      if (args.Handled || ContextMenuItems == GraphItemTypes.None)
      {
        return;
      }
      bool itemFound = false;
      // GetItemsAt uses the query's own context and filters by ContextMenuItems.
      foreach (IModelItem item in GetItemsAt(args.QueryLocation, new GraphItemTypes[] { contextMenuItems }, IsContextMenuItem, args.Context))
      {
        ItemContextMenuQuery<IModelItem> query = new ItemContextMenuQuery<IModelItem>(InputModeContext2.Create(this), args.QueryLocation, args.ContextMenu, item);
        itemFound = true;
        OnPopulateItemContextMenu(query);
        if (query.Handled)
        {
          args.ShowMenu = query.ShowMenu;
          args.Handled = true;
          break;
        }
      }
      // Found items that no handler claimed still suppress the empty-space query.
      if (args.Handled || itemFound)
      {
        return;
      }
      ItemContextMenuQuery<IModelItem> emptyQuery = new ItemContextMenuQuery<IModelItem>(InputModeContext2.Create(this), args.QueryLocation, args.ContextMenu, null);
      OnPopulateItemContextMenu(emptyQuery);
      if (emptyQuery.Handled)
      {
        args.ShowMenu = emptyQuery.ShowMenu;
        args.Handled = true;
      }
    }

    protected virtual bool IsContextMenuItem(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(contextMenuItems, item);
    }

    protected virtual void OnPopulateItemContextMenu(ItemContextMenuQuery<IModelItem> args)
    {
      if (PopulateItemContextMenu != null)
        PopulateItemContextMenu(this, args);
    }

    /// <summary>
    /// Occurs when the context menu for an item is about to be shown.
    /// </summary>
    public event EventHandler<ItemContextMenuQuery<IModelItem>> PopulateItemContextMenu;

    /// <summary>
    /// Gets or sets the cursor shown while the pointer hovers over an item that can be moved (the move mode's cursor).
    /// </summary>
    public System.Windows.Input.Cursor HoverCursor
    {
      // The hover cursor is stored as the move mode's cursor.
      get { return MoveMode.MoveCursor; }
      set { MoveMode.MoveCursor = value; }
    }

    /// <summary>
    /// Gets or sets how many milliseconds the pointer rests on an item before its tool tip is queried.
    /// </summary>
    public int MouseHoverTimeout
    {
      // A null HoverDelay falls back to the system hover time, and the cast truncates: 400.7
      // milliseconds reads as 400.
      get { return (int) (MouseHoverInputMode.HoverDelay ?? SystemParameters.MouseHoverTime).TotalMilliseconds; }
      set { MouseHoverInputMode.HoverDelay = TimeSpan.FromMilliseconds(value); }
    }

    /// <summary>
    /// Gets or sets the types of items for which tool tips can be queried.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port)]
    public GraphItemTypes ToolTipItems
    {
      get { return toolTipItems; }
      set { toolTipItems = value; }
    }

    /// <summary>
    /// Queries each item under the pointer in turn and takes the tool tip of the first query a
    /// handler marks handled.
    /// </summary>
    private void HandleQueryToolTip(object sender, ToolTipQueryEventArgs args)
    {
      if (args.Handled || ToolTipItems == GraphItemTypes.None)
      {
        return;
      }
      foreach (IModelItem item in GetItemsAt(args.QueryLocation, new GraphItemTypes[] { toolTipItems }, IsToolTipItem, args.Context))
      {
        ItemToolTipQuery<IModelItem> query = new ItemToolTipQuery<IModelItem>(InputModeContext2.Create(this), args.QueryLocation, item);
        // Each query starts from the tool tip already in the event and is reset to unhandled.
        query.ToolTip = args.ToolTip;
        query.Handled = false;
        OnQueryItemToolTip(query);
        if (query.Handled)
        {
          args.ToolTip = query.ToolTip;
          args.Handled = true;
          return;
        }
      }
    }

    protected virtual bool IsToolTipItem(IModelItem item)
    {
      return GraphItemTypeExtensions.Is(toolTipItems, item);
    }

    protected virtual void OnQueryItemToolTip(ItemToolTipQuery<IModelItem> args)
    {
      if (QueryItemToolTip != null)
        QueryItemToolTip(this, args);
    }

    /// <summary>
    /// Occurs when the tool tip for an item is queried.
    /// </summary>
    public event EventHandler<ItemToolTipQuery<IModelItem>> QueryItemToolTip;

    #endregion

    #region Helper classes

    /// <summary>
    /// Turns one drag into one undo transaction and, when an orthogonal edge editing mode is found
    /// in the context, drives its drag lifecycle alongside.
    /// </summary>
    private class DragUndoHandler
    {
      private readonly GraphEditorInputMode inputMode;
      private ITransaction transaction;
      private readonly string undoName;
      private readonly string redoName;
      private OrthogonalEdgeEditingInputMode orthogonalEdgeEditing;

      public DragUndoHandler([NotNull] GraphEditorInputMode inputMode, string undoName, string redoName)
      {
        this.inputMode = inputMode;
        this.redoName = redoName;
        this.undoName = undoName;
      }

      public void OnDragStarting(object sender, InputContextEventArgs e)
      {
        IUndoManager undoManager = LookupExtensions.Get<IUndoManager>(inputMode.Graph);
        // Without an undo manager on the graph the drag runs without a transaction.
        transaction = undoManager != null ? undoManager.BeginTransaction(undoName, redoName) : null;
        IInputModeContext context = e.Context;
        OrthogonalEdgeEditingInputMode edgeEditing = LookupExtensions.Get<OrthogonalEdgeEditingInputMode>(context);
        // The edge editing mode is only initialized when it is not already initializing or
        // initialized, so a drag that another party prepared is left alone.
        if (edgeEditing != null && !edgeEditing.IsInitializing && !edgeEditing.IsInitialized)
        {
          orthogonalEdgeEditing = edgeEditing;
          orthogonalEdgeEditing.InitializeDrag(context);
          return;
        }
        orthogonalEdgeEditing = null;
      }

      /// <summary>
      /// Ends the edge editing drag and commits the transaction, then updates the content rectangle
      /// for the moved items.
      /// </summary>
      public void OnDragFinished(object sender, EventArgs e)
      {
        if (orthogonalEdgeEditing != null)
        {
          orthogonalEdgeEditing.DragFinished();
          orthogonalEdgeEditing = null;
        }
        if (transaction != null)
        {
          transaction.End();
          transaction = null;
        }
        inputMode.UpdateContentRect();
      }

      /// <summary>
      /// A canceled drag rolls back the transaction and leaves the content rectangle as it was.
      /// </summary>
      public void OnDragCanceled(object sender, EventArgs e)
      {
        if (orthogonalEdgeEditing != null)
        {
          orthogonalEdgeEditing.CancelDrag();
          orthogonalEdgeEditing = null;
        }
        if (transaction != null)
        {
          transaction.Cancel();
          transaction = null;
        }
      }

      /// <summary>
      /// Initialization of the edge editing mode is finished once the drag has really started.
      /// </summary>
      public void OnDragStarted(object sender, EventArgs e)
      {
        if (orthogonalEdgeEditing != null)
        {
          orthogonalEdgeEditing.FinishInitialization();
        }
      }
    }

    /// <summary>
    /// Forwards reparent queries to the current ReparentHandler, read on each call so later
    /// replacements take effect, and answers false for all of them while ReparentNodesAllowed is
    /// off.
    /// </summary>
    private sealed class ReparentHandlerAdapter : INodeReparentHandler
    {
      private readonly GraphEditorInputMode inputMode;

      public ReparentHandlerAdapter(GraphEditorInputMode inputMode)
      {
        this.inputMode = inputMode;
      }

      public bool IsReparentGesture(IInputModeContext context, INode node)
      {
        INodeReparentHandler handler = inputMode.ReparentHandler;
        return inputMode.ReparentNodesAllowed && handler.IsReparentGesture(context, node);
      }

      public bool CanReparent(IInputModeContext context, INode node)
      {
        INodeReparentHandler handler = inputMode.ReparentHandler;
        return inputMode.ReparentNodesAllowed && handler.CanReparent(context, node);
      }

      public bool IsValidParent(IInputModeContext context, INode node, INode newParent)
      {
        INodeReparentHandler handler = inputMode.ReparentHandler;
        return inputMode.ReparentNodesAllowed && handler.IsValidParent(context, node, newParent);
      }

      /// <summary>
      /// The reparent itself is not gated by ReparentNodesAllowed, since it only follows a
      /// successful query, and goes through ReparentNode so NodeReparented is raised.
      /// </summary>
      public void Reparent(IInputModeContext context, INode node, INode newParent)
      {
        inputMode.ReparentNode(context, node, newParent);
      }
    }

    /// <summary>
    /// Lives for one bend creation: it listens to the handle mode's drag events and removes the new
    /// bend if the following drag is canceled.
    /// </summary>
    private sealed class BendCreationUndo
    {
      private readonly IBend bend;
      private readonly IGraph graph;
      private bool dragStarted;
      private zaldaNia.Canvas.Input.HandleInputMode handleInputMode;

      public BendCreationUndo(IBend bend, IGraph graph)
      {
        this.bend = bend;
        this.graph = graph;
      }

      public void Attach(zaldaNia.Canvas.Input.HandleInputMode mode)
      {
        this.handleInputMode = mode;
        mode.DragStarted += OnDragStarted;
        mode.DragCanceled += OnDragCanceled;
        mode.DragFinished += OnDragFinished;
      }

      private void OnDragFinished(object sender, InputContextEventArgs e)
      {
        Detach();
      }

      /// <summary>
      /// A canceled drag removes the new bend if it is still in the graph.
      /// </summary>
      private void OnDragCanceled(object sender, InputContextEventArgs e)
      {
        Detach();
        if (graph.Contains(bend))
        {
          graph.Remove(bend);
        }
      }

      private void OnDragStarted(object sender, InputContextEventArgs e)
      {
        dragStarted = true;
      }

      /// <summary>
      /// Called right after the selection step; without a started drag nothing can be canceled
      /// later, so it detaches immediately.
      /// </summary>
      public void Complete()
      {
        if (!dragStarted)
        {
          Detach();
        }
      }

      private void Detach()
      {
        handleInputMode.DragStarted -= OnDragStarted;
        handleInputMode.DragCanceled -= OnDragCanceled;
        handleInputMode.DragFinished -= OnDragFinished;
      }
    }

    /// <summary>
    /// Connects the shared label editor logic to this mode's text editor, graph, selection, label
    /// defaults, permissions and events.
    /// </summary>
    internal class LabelEditorMode : LabelEditorBase
    {
      private readonly GraphEditorInputMode inputMode;

      public LabelEditorMode(GraphEditorInputMode inputMode)
      {
        this.inputMode = inputMode;
        // Editability follows LabelEditableItems, and a label counts as removed once the graph no
        // longer contains it.
        EditablePredicate = inputMode.IsLabelEditable;
        RemovedLabelPredicate = label => !inputMode.Graph.Contains(label);
      }

      protected override TextEditorInputMode GetTextEditorMode()
      {
        return inputMode.TextEditorInputMode;
      }

      protected override void SetLabelTextValue(ILabel label, string text)
      {
        inputMode.SetLabelText(label, text);
      }

      protected override void RaiseValidateLabelText(TextEditingEventArgs args)
      {
        inputMode.OnValidateLabelText(args);
      }

      protected override IInputModeContext GetInputModeContext()
      {
        return inputMode.InputModeContext;
      }

      protected override void GetLabelDefaults(ILabelOwner owner, out ILabelModelParameter param, out ILabelStyle style, out SizeD? preferredSize)
      {
        inputMode.GetLabelDefaults(owner, out param, out style, out preferredSize);
      }

      protected override ILabelModelParameter GetLabelModel(ILabelOwner owner)
      {
        return GraphExtensions.GetLabelModelParameter(inputMode.Graph, owner);
      }

      protected override ILabelStyle GetLabelStyle(ILabelOwner owner)
      {
        return GraphExtensions.GetLabelStyle(inputMode.Graph, owner);
      }

      protected override IInputModeContext CreateModeContext()
      {
        return inputMode.CreateModeContext();
      }

      protected override ILabel AddLabelInternal(ILabelOwner owner, string text, SizeD? preferredSize, ILabelModelParameter param, ILabelStyle style)
      {
        ILabel label = null;
        // Empty text creates no label when AutoRemoveEmptyLabels is on, and null is returned.
        if (text.Length > 0 || !inputMode.autoRemoveEmptyLabels)
        {
          if (inputMode.Graph != null)
          {
            // A preferred size goes to the graph's full AddLabel overload; otherwise the extension
            // picks the size.
            if (preferredSize.HasValue)
            {
              label = inputMode.Graph.AddLabel(owner, param, style, text, preferredSize.Value, null);
            }
            else
            {
              label = GraphExtensions.AddLabel(inputMode.Graph, owner, param, style, text);
            }
            // A node owner is resized after the label is added so it can fit the new label.
            if (owner is INode)
            {
              inputMode.AutoSizeNode((INode)owner);
            }
          }
        }
        return label;
      }

      /// <summary>
      /// Unchanged text does nothing; empty text with AutoRemoveEmptyLabels removes the label and
      /// reports it through DeletedItem, while other text is applied and reported through
      /// LabelChanged.
      /// </summary>
      public override void UpdateLabelText(ILabel label, string text)
      {
        if (label.Text != text)
        {
          // The preferred size is recorded before the change so a node owner is only resized when
          // the new text changed it.
          SizeD oldSize = label.PreferredSize;
          if (text.Length < 1 && inputMode.autoRemoveEmptyLabels)
          {
            inputMode.Graph.Remove(label);
            inputMode.RaiseDeletedItem(label);
          }
          else
          {
            inputMode.Graph.SetLabelText(label, text);
            if (label.PreferredSize != oldSize && label.Owner is INode)
            {
              inputMode.AutoSizeNode((INode)label.Owner);
            }
            RaiseLabelChanged(new ItemEventArgs<ILabel>(label));
          }
          // Invalidates this mode after removal or text change so the display is redrawn.
          inputMode.Invalidate();
        }
      }

      protected override void RaiseLabelAdded(ItemEventArgs<ILabel> args)
      {
        inputMode.OnLabelAdded(args);
      }

      protected override void RaiseLabelChanged(ItemEventArgs<ILabel> args)
      {
        inputMode.OnLabelChanged(args);
      }

      protected override bool CanEditLabel()
      {
        // Editing is refused outright when no item type has editable labels.
        return inputMode.LabelEditableItems != GraphItemTypes.None;
      }

      protected override IEnumerable<IModelItem> GetSelectedItems()
      {
        // The label editor works on the live selection model of this mode.
        return inputMode.SelectionModel;
      }
    }

    #endregion
  }
}
