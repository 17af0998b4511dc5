/*
 * Runs the main interactive graph editor on a canvas. It answers routed commands (clipboard, undo,
 * grouping, labels, z-order, edge reversal, node and label sizing) partly through helper objects
 * and partly through its own methods, creates nodes on unconsumed clicks, and opens an in-place
 * text editor to add or edit labels. It owns lazily created child input modes for handles, moving
 * selected and unselected items, moving labels, creating edges and bends, text editing and
 * dropping nodes, labels and ports, and it hooks undo, group adjustment and content-rect updates
 * to their events. Install binds it to a GraphControl, points the handle models at the current
 * selection and creates the snap bindings; Uninstall undoes this, and child modes can be replaced
 * only while it is not installed. Label requests pass through the LabelEditing or LabelAdding
 * events and ILabelEditingHelper lookups before the editor opens, and their results arrive as
 * tasks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Controls.Input
{
	[Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
	public class GraphEditorInputMode : CanvasInputMode
	{
		/// <summary>
		/// Margins added around the graph bounds on every AdjustContentRect call; the
		/// UpdateContentRect command can swap them in for a single update.
		/// </summary>
		private InsetsD contentRectMargins;
		/// <summary>
		/// Each of the three drag sources (handles, moving the selection, moving unselected items)
		/// has its own undo-support and group-adjuster pair, so the drag events of one mode cannot
		/// close an edit that another mode opened.
		/// </summary>
		private readonly DragUndoSupport handleUndoSupport;
		private readonly DragGroupAdjuster handleDragAdjuster;
		private readonly DragUndoSupport moveUndoSupport;
		private readonly DragGroupAdjuster moveDragAdjuster;
		private readonly DragUndoSupport moveUnselectedUndoSupport;
		private readonly DragGroupAdjuster moveUnselectedDragAdjuster;
		/// <summary>
		/// Handed to child modes through ChildInputModeContextLookup, and only while it is
		/// non-null.
		/// </summary>
		private OrthogonalEdgeEditingContext orthogonalEdgeEditingContext;
		/// <summary>
		/// Created lazily by the ReparentNodeHandler getter; child modes do not get this object
		/// directly but reparentHandlerWrapper, which applies the reparenting flags first.
		/// </summary>
		private IReparentNodeHandler reparentNodeHandler;
		private Predicate<IModelItem> deletablePredicate;
		private HandleInputMode handleInputMode;
		/// <summary>
		/// Both handle models are created on the first call to OnHandleInputModeChanged and then
		/// re-pointed at whichever selection is current.
		/// </summary>
		private SelectionHandleModel selectionHandles;
		private SelectionReshapeHandleModel reshapeHandles;
		private NodeAlignmentPolicy nodeAlignment;
		/// <summary>
		/// Backs UseCurrentItemForCommands; its setter copies the value into groupingSupport as
		/// well.
		/// </summary>
		private bool useCurrentItem;
		private bool allowEditLabelOnDoubleClick;
		private TextEditorConfigurator textEditorInputModeConfigurator;
		private MoveInputMode moveInputMode;
		private MoveInputMode moveUnselectedInputMode;
		private GraphControl graphControl;
		private SnapContext snapContext;
		private CanvasObjectBinding<ISnapResult> snapContextBinding;
		private SnapContext labelSnapContext;
		private CanvasObjectBinding<ISnapResult> labelSnapContextBinding;
		private MoveLabelInputMode moveLabelInputMode;
		/// <summary>
		/// The Enabled value the label-moving mode had before OnMoveLabelInputModeChanged overrode
		/// it; written back when that mode is replaced.
		/// </summary>
		private bool moveLabelInputModeWasEnabled;
		private readonly ReparentHandlerWrapper reparentHandlerWrapper;
		private bool allowReparentToNonGroupNodes;
		/// <summary>
		/// Called by CreateNode to build a node; starts as DefaultNodeCreator, and setting it to
		/// null stops CreateNode from creating nodes.
		/// </summary>
		private NodeCreationCallback nodeCreator;
		private TextEditorInputMode textEditorInputMode;
		private CreateEdgeInputMode createEdgeInputMode;
		private CreateBendInputMode createBendInputMode;
		private NodeDropInputMode nodeDropInputMode;
		private LabelDropInputMode labelDropInputMode;
		private PortDropInputMode portDropInputMode;

		/// <summary>
		/// Type masks consulted by ShouldSelectPastedItem, ShouldShowHandles and ShouldMove; all
		/// three start with every item type.
		/// </summary>
		private GraphItemTypes pasteSelectableItems = GraphItemTypes.All;
		private GraphItemTypes showHandleItems = GraphItemTypes.All;
		private GraphItemTypes movableItems = GraphItemTypes.All;
		/// <summary>
		/// The default mask names nodes, edges, ports and the node, edge and port labels;
		/// ShouldEditLabel and ShouldAddLabel both test against it.
		/// </summary>
		private GraphItemTypes labelEditableItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port | GraphItemTypes.PortLabel;
		/// <summary>
		/// Union lets the content rect only grow; see AdjustContentRect(InsetsD) for the other
		/// policies.
		/// </summary>
		private AdjustContentRectPolicy adjustContentRectPolicy = AdjustContentRectPolicy.Union;
		/// <summary>
		/// Both helpers are installed with the child context in Install, cleaned up in Uninstall,
		/// and switched on and off together with this mode.
		/// </summary>
		private readonly UndoCommandHandler undoSupport = new UndoCommandHandler();
		private readonly GroupingCommandHandler groupingSupport = new GroupingCommandHandler();
		private bool allowEditLabel = true;
		private bool allowAddLabel = true;
		private bool allowClearSelection = true;
		private bool allowReparentNodes = true;
		private bool allowReverseEdge = true;
		private bool autoSelectSelfloopBends = true;
		private bool autoRemoveEmptyLabels = true;
		private bool hideLabelDuringEditing = true;
		private bool allowCreateNode = true;

		/// <summary>
		/// Shared, stateless default instances; OnMoveInputModeChanged assigns the first two to the
		/// selection move mode.
		/// </summary>
		[NotNull]
		public static readonly IPositionHandler DefaultSelectionPositionHandler = new SelectionPositionHandler();

		[NotNull]
		public static readonly IHitTestable DefaultSelectionHitTestable = new SelectionHitTestable();

		/// <summary>
		/// Kept as one static delegate instance so that OnMoveUnselectedInputModeChanged can
		/// unsubscribe the exact delegate it subscribed.
		/// </summary>
		[NotNull]
		public static readonly EventHandler<QueryPositionHandlerEventArgs> QueryUnselectedPositionHandler = OnQueryUnselectedPositionHandler;

		[NotNull]
		public static readonly IHitTestable DefaultUnselectedHitTestable = new UnselectedHitTestable();

		/// <summary>
		/// Registers every command this mode answers and connects ClipboardHelper to the virtual
		/// predicates and selection callbacks below, so overrides of ShouldDelete and
		/// ShouldSelectPastedItem also steer clipboard operations.
		/// </summary>
		public GraphEditorInputMode()
		{
			HandledCommands.Add(GraphCommands.GroupSelection);
			HandledCommands.Add(GraphCommands.AdjustGroupNodeSize);
			HandledCommands.Add(GraphCommands.UngroupSelection);
			HandledCommands.Add(GraphCommands.EditLabel);
			HandledCommands.Add(GraphCommands.AddLabel);
			HandledCommands.Add(GraphCommands.Duplicate);
			HandledCommands.Add(GraphCommands.ReverseEdge);
			HandledCommands.Add(GraphCommands.Raise);
			HandledCommands.Add(GraphCommands.Lower);
			HandledCommands.Add(GraphCommands.ToFront);
			HandledCommands.Add(GraphCommands.ToBack);
			HandledCommands.Add(CanvasControl.UpdateContentRectCommand);
			HandledCommands.Add(ApplicationCommands.Cut);
			HandledCommands.Add(ApplicationCommands.Paste);
			HandledCommands.Add(ApplicationCommands.Undo);
			HandledCommands.Add(ApplicationCommands.Redo);
			HandledCommands.Add(ApplicationCommands.Delete);
			HandledCommands.Add(NodeControl.SetNodeSizeCommand);
			HandledCommands.Add(LabelControl.SetLabelSizeCommand);
			// The backing field starts as false, so the documented default of true is set here.
			AllowEditLabelOnDoubleClick = true;
			nodeCreator = new NodeCreationCallback(DefaultNodeCreator);
			reparentHandlerWrapper = new ReparentHandlerWrapper(this);
			handleUndoSupport = new DragUndoSupport(ResourceStrings.Get("MoveHandle.UndoName"), ResourceStrings.Get("MoveHandle.RedoName"));
			handleDragAdjuster = new DragGroupAdjuster();
			moveUndoSupport = new DragUndoSupport(ResourceStrings.Get("Move.UndoName"), ResourceStrings.Get("Move.RedoName"));
			moveDragAdjuster = new DragGroupAdjuster();
			moveUnselectedUndoSupport = new DragUndoSupport(ResourceStrings.Get("Move.UndoName"), ResourceStrings.Get("Move.RedoName"));
			moveUnselectedDragAdjuster = new DragGroupAdjuster();
			// From here on, ClipboardHelper asks ShouldDelete before deleting and reports pasted
			// items and selection changes back to this instance.
			ClipboardHelper.SetDeletablePredicate(ShouldDelete);
			ClipboardHelper.SetItemPastedHandler(OnClipboardItemPasted);
			ClipboardHelper.SetSelectionChangingHandler(OnClipboardSelectionChanging);
			ClipboardHelper.SetSelectionChangedHandler(OnClipboardSelectionChanged);
			ClipboardHelper.SetPasteSelectablePredicate(ShouldSelectPastedItem);
			// Center alignment keeps a node's center fixed when SetNodeSize changes its size.
			NodeAlignment = NodeAlignmentPolicy.Center;
		}

		/// <summary>
		/// Resolves a position handler for an item that need not be selected. It walks the hits at
		/// the query location in hit order and stops at the first item that passes ShouldMove and
		/// has an IPositionHandler. For a node, the bends of its self-loops are added to a
		/// composite through their IHandle, so they travel with the node; otherwise the handler is
		/// only wrapped. If no hit qualifies, e.PositionHandler keeps the value it had.
		/// </summary>
		private static void OnQueryUnselectedPositionHandler(object sender, QueryPositionHandlerEventArgs e)
		{
			IInputModeContext context = e.Context;
			var inputMode = context.Lookup<GraphEditorInputMode>();
			var hitTester = context.Lookup<IHitTester<IModelItem>>();
			// Without the editor or a hit tester in the context there is nothing to query, and the
			// event keeps its current handler.
			if (inputMode == null || hitTester == null) {
				return;
			}
			foreach (IModelItem item in hitTester.EnumerateHits(context, e.QueryLocation)) {
				if (inputMode.ShouldMove(item)) {
					IPositionHandler positionHandler = item.Lookup<IPositionHandler>();
					if (positionHandler != null) {
						CompositePositionHandler<IModelItem> composite = null;
						var node = item as INode;
						if (node != null) {
							// A self-loop is incoming at its own node, so scanning only incoming
							// edges visits each self-loop once; the owner comparison filters out
							// ordinary edges.
							foreach (IEdge edge in e.Context.GetGraph().EdgesAt(node, AdjacencyTypes.Incoming)) {
								if (edge.SourcePort.Owner == edge.TargetPort.Owner) {
									foreach (IBend bend in edge.Bends) {
										var handle = bend.Lookup<IHandle>();
										if (handle != null) {
											if (composite == null) {
												composite = new CompositePositionHandler<IModelItem>();
											}
											composite.AddHandle(bend, handle);
										}
									}
								}
							}
						}
						// The composite is created lazily, so it exists only if at least one
						// self-loop bend had a handle; the node's own handler is then added next
						// to those bends.
						if (composite != null) {
							composite.AddPositionHandler(item, positionHandler);
							e.PositionHandler = composite;
							return;
						}
						// With no self-loop bends the lone handler is still wrapped, so the move
						// mode receives a handler of the same kind in both cases.
						e.PositionHandler = new CompositePositionHandler<object>.Wrapper(positionHandler);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Replaces the base press recognizer so viewport panning starts on a middle-button press,
		/// and puts the mode into mouse gesture handling.
		/// </summary>
		[NotNull]
		protected override MoveViewportInputMode CreateMoveViewportInputMode()
		{
			MoveViewportInputMode mode = base.CreateMoveViewportInputMode();
			mode.PressedRecognizer = EventRecognizers.Create(MouseEventKind.Pressed, MouseButtonKind.Middle);
			mode.SetGestureMode(ViewportGestureMode.Mouse);
			return mode;
		}

		/// <summary>
		/// Default NodeCreator. It returns null for a read-only graph, so CreateNode then raises no
		/// events. Otherwise it creates a node of the default size centered on the location, inside
		/// the given parent (null for top level), passes null for style and tag, and snaps it to
		/// the grid.
		/// </summary>
		private INode DefaultNodeCreator(IInputModeContext context, IGraph graph, PointD location, INode parent)
		{
			var editingState = graph.GetEditingState();
			if (editingState != null && editingState.IsReadOnly) {
				return null;
			}
			INode node = graph.CreateNode(parent, RectD.FromCenter(location, graph.NodeDefaults.Size), (INodeStyle) null, null);
			SnapToGrid(context, node);
			return node;
		}

		[DefaultValue(null)]
		[CanBeNull]
		public OrthogonalEdgeEditingContext OrthogonalEdgeEditingContext
		{
			get { return orthogonalEdgeEditingContext; }
			set { orthogonalEdgeEditingContext = value; }
		}

		[DefaultValue(PasteSelectionMode.Auto)]
		public PasteSelectionMode PasteSelectionMode
		{
			get { return ClipboardHelper.PasteSelectionMode; }
			set { ClipboardHelper.PasteSelectionMode = value; }
		}

		/// <summary>
		/// Grows a node to whole grid cells and aligns it to the grid. Example with a 10x10 grid
		/// and a 25x15 node at (0,0): newWidth = ceil(2.5)*10 = 30 and newHeight = ceil(1.5)*10 =
		/// 20; the top-left moves by (-2.5,-2.5) to keep the center, is snapped downward, and the
		/// bottom-right (top-left + 30x20) is snapped upward. It does nothing without an
		/// IGridConstraintProvider in the context or without a graph.
		/// </summary>
		public virtual void SnapToGrid([NotNull] IInputModeContext context, [NotNull] INode node)
		{
			var gridProvider = context.Lookup(typeof(IGridConstraintProvider<INode>)) as IGridConstraintProvider<INode>;
			if (gridProvider != null && Graph != null) {
				double oldWidth = node.Layout.Width;
				double oldHeight = node.Layout.Height;
				var topLeft = new MutablePoint((IPoint) node.Layout);
				// A grid size of 0 would make the division below infinite; clamping to 1 keeps the
				// rounding finite.
				double gridWidth = Math.Max(gridProvider.GridWidth, 1d);
				double gridHeight = Math.Max(gridProvider.GridHeight, 1d);
				double newWidth = Math.Ceiling(node.Layout.Width / gridWidth) * gridWidth;
				double newHeight = Math.Ceiling(node.Layout.Height / gridHeight) * gridHeight;
				bool changed = false;
				// Half the added width and height goes to each side, so the node's center stays
				// where it was before snapping.
				if (newWidth != oldWidth || newHeight != oldHeight) {
					topLeft.X -= (newWidth - oldWidth) / 2d;
					topLeft.Y -= (newHeight - oldHeight) / 2d;
					changed = true;
				}
				// The top-left snap may move the point even when the size did not change; either
				// change triggers the layout update.
				changed |= gridProvider.SnapToGrid(context, node, topLeft, GridSnapPolicy.Floor, GridSnapPolicy.Floor);
				if (changed) {
					double right = topLeft.X + newWidth;
					double bottom = topLeft.Y + newHeight;
					var bottomRight = new MutablePoint(right, bottom);
					// The right and bottom edges are computed from the already snapped top-left
					// and then rounded upward, so the final width and height are never below
					// newWidth and newHeight.
					gridProvider.SnapToGrid(context, node, bottomRight, GridSnapPolicy.Ceiling, GridSnapPolicy.Ceiling);
					NodeLayoutSetter.Get(Graph).SetNodeLayout(context, node, new RectD(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
				}
			}
		}

		/// <summary>
		/// Answers lookups from child modes for the snap contexts, the orthogonal edge editing
		/// context and the reparent handler before the base lookup. A GraphSnapContext is returned
		/// only when SnapContext is of that type, and a LabelSnappingContext only when
		/// LabelSnapContext is.
		/// </summary>
		protected override object ChildInputModeContextLookup(Type type)
		{
			if (type == typeof(SnapContext) && SnapContext != null) {
				return SnapContext;
			}
			if (type == typeof(GraphSnapContext) && SnapContext is GraphSnapContext) {
				return SnapContext as GraphSnapContext;
			}
			if (type == typeof(LabelSnappingContext) && LabelSnapContext is LabelSnappingContext) {
				return LabelSnapContext as LabelSnappingContext;
			}
			if (type == typeof(OrthogonalEdgeEditingContext) && OrthogonalEdgeEditingContext != null) {
				return OrthogonalEdgeEditingContext;
			}
			// Child modes always get the wrapper, so AllowReparentNodes and
			// AllowGroupingOperations are checked before any call reaches ReparentNodeHandler.
			if (type == typeof(IReparentNodeHandler)) {
				return reparentHandlerWrapper;
			}
			return base.ChildInputModeContextLookup(type);
		}

		/// <summary>
		/// Created on first read through CreateReparentNodeHandler, which raises
		/// OnReparentNodeHandlerChanged with null as the old value. Unlike the child mode
		/// properties, it may be replaced while installed.
		/// </summary>
		[NotNull]
		public IReparentNodeHandler ReparentNodeHandler
		{
			get {
				if (reparentNodeHandler == null) {
					// The assignment inside the argument list runs before the call, so the hook
					// sees the field already set to the new handler.
					OnReparentNodeHandlerChanged(null, reparentNodeHandler = CreateReparentNodeHandler());
				}
				return reparentNodeHandler;
			}
			set {
				// Null is rejected so that the getter's lazy creation stays the only source of a
				// default handler.
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				if (reparentNodeHandler != value) {
					OnReparentNodeHandlerChanged(reparentNodeHandler, reparentNodeHandler = value);
				}
			}
		}

		protected virtual void OnReparentNodeHandlerChanged([CanBeNull] IReparentNodeHandler oldMode, [NotNull] IReparentNodeHandler newMode)
		{
		}

		[NotNull]
		protected virtual IReparentNodeHandler CreateReparentNodeHandler()
		{
			return new ReparentNodeHandler();
		}

		/// <summary>
		/// Stored on HitTestHelper, the object Install installs with the child context alongside
		/// the command helpers.
		/// </summary>
		[NotNull]
		public IHitTester<IModelItem> ItemHitTester
		{
			get { return HitTestHelper.HitTester; }
			set { HitTestHelper.HitTester = value; }
		}

		/// <summary>
		/// Read by ShouldSelectPastedItem, which ClipboardHelper calls for each pasted item.
		/// </summary>
		[DefaultValue(GraphItemTypes.All)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public GraphItemTypes PasteSelectableItems
		{
			get { return pasteSelectableItems; }
			set { pasteSelectableItems = value; }
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(true)]
		public bool SmartPasteSelection
		{
			get { return ClipboardHelper.SmartPasteSelection; }
			set { ClipboardHelper.SmartPasteSelection = value; }
		}

		/// <summary>
		/// Changing the mask also enables or disables label moving according to its label bits.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public GraphItemTypes MovableItems
		{
			get { return movableItems; }
			set {
				if (movableItems != value) {
					movableItems = value;
					// The field is checked rather than the property so that setting the mask does
					// not create the label-moving mode as a side effect.
					if (moveLabelInputMode != null) {
						moveLabelInputMode.Enabled = AreLabelsMovable();
					}
				}
			}
		}

		/// <summary>
		/// Stored on ClipboardHelper; the Delete command runs only while this mask is not None.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public GraphItemTypes DeletableItems
		{
			get { return ClipboardHelper.DeletableItems; }
			set { ClipboardHelper.DeletableItems = value; }
		}

		/// <summary>
		/// Extra filter used by ShouldDelete after the type mask; null means the mask alone
		/// decides.
		/// </summary>
		[CanBeNull]
		public Predicate<IModelItem> DeletablePredicate
		{
			get { return deletablePredicate; }
			set { deletablePredicate = value; }
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public GraphItemTypes LabelEditableItems
		{
			get { return labelEditableItems; }
			set { labelEditableItems = value; }
		}

		/// <summary>
		/// Created on first read through CreateHandleInputMode. Assigning a different mode throws
		/// while installed (InputModeContext non-null); assigning the same instance is ignored.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public HandleInputMode HandleInputMode
		{
			get {
				if (handleInputMode == null) {
					OnHandleInputModeChanged(null, handleInputMode = CreateHandleInputMode());
				}
				return handleInputMode;
			}
			set {
				if (handleInputMode != value) {
					if (InputModeContext != null) {
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					}
					OnHandleInputModeChanged(handleInputMode, handleInputMode = value);
				}
			}
		}

		[NotNull]
		protected virtual HandleInputMode CreateHandleInputMode()
		{
			return new HandleInputMode();
		}

		/// <summary>
		/// A change is applied at once through RequeryHandles, so items that are already selected
		/// gain or lose handles without being reselected.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public GraphItemTypes ShowHandleItems
		{
			get { return showHandleItems; }
			set {
				if (showHandleItems != value) {
					showHandleItems = value;
					RequeryHandles();
				}
			}
		}

		/// <summary>
		/// Rebuilds the handle lists of all selected items in both handle models; call it after
		/// anything that ShouldShowHandles depends on has changed.
		/// </summary>
		public virtual void RequeryHandles()
		{
			if (reshapeHandles != null) {
				reshapeHandles.Requery();
			}
			if (selectionHandles != null) {
				selectionHandles.Requery();
			}
		}

		/// <summary>
		/// Moves the handle models and drag wiring from the old handle mode to the new one. The new
		/// mode gets a composite of the selection handles and the reshape handles of
		/// GraphSelection. Each handle drag then opens and closes an undo unit, adjusts enclosing
		/// groups and, when it finishes, updates the content rect. The removals mirror the
		/// additions, so a replaced mode keeps no links to this editor.
		/// </summary>
		protected virtual void OnHandleInputModeChanged([CanBeNull] HandleInputMode oldMode, [NotNull] HandleInputMode newMode)
		{
			if (oldMode != null) {
				// Setting the models' selection to null also unsubscribes them from
				// ItemSelectionChanged and drops their handles.
				oldMode.Handles = null;
				if (reshapeHandles != null) {
					reshapeHandles.Selection = null;
				}
				if (selectionHandles != null) {
					selectionHandles.Selection = null;
				}
			}
			if (newMode != null) {
				if (reshapeHandles != null) {
					reshapeHandles.Selection = GraphSelection;
				} else {
					reshapeHandles = new SelectionReshapeHandleModel(GraphSelection, this);
				}
				if (selectionHandles != null) {
					selectionHandles.Selection = GraphSelection;
				} else {
					selectionHandles = new SelectionHandleModel(GraphSelection, this);
				}
				// The models are reused when they exist, so the handles seen by the new mode stay
				// in step with the selection the old mode used.
				newMode.Handles = new CompositeCollectionModel<IHandle, IHandle, IHandle>(selectionHandles, reshapeHandles.GetHandles());
			}
			if (oldMode != null) {
				oldMode.DragStarting -= handleUndoSupport.OnDragStarting;
				oldMode.DragFinished -= handleUndoSupport.OnDragFinished;
				oldMode.DragCanceled -= handleUndoSupport.OnDragCanceled;
				oldMode.DragStarting -= handleDragAdjuster.OnDragStarting;
				oldMode.DragFinished -= handleDragAdjuster.OnDragFinished;
				oldMode.DragCanceled -= handleDragAdjuster.OnDragCanceled;
				oldMode.DragStarted -= handleDragAdjuster.OnDragStarted;
				oldMode.DragFinished -= OnDragFinishedAdjustContentRect;
			}
			if (newMode != null) {
				newMode.DragStarting += handleUndoSupport.OnDragStarting;
				newMode.DragFinished += handleUndoSupport.OnDragFinished;
				newMode.DragCanceled += handleUndoSupport.OnDragCanceled;
				newMode.DragStarting += handleDragAdjuster.OnDragStarting;
				newMode.DragFinished += handleDragAdjuster.OnDragFinished;
				newMode.DragCanceled += handleDragAdjuster.OnDragCanceled;
				newMode.DragStarted += handleDragAdjuster.OnDragStarted;
				newMode.DragFinished += OnDragFinishedAdjustContentRect;
			}
		}

		/// <summary>
		/// Decides availability for each handled command. Undo and Redo go to undoSupport, the
		/// clipboard commands to ClipboardHelper and the grouping commands to groupingSupport; the
		/// remaining commands are answered here, and unknown ones go to the base class.
		/// </summary>
		internal override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Updating the content rect needs only a canvas; no other state is checked.
			if (e.Command == CanvasControl.UpdateContentRectCommand) {
				e.CanExecute = Canvas != null;
				e.Handled = true;
			} else if (e.Command == ApplicationCommands.Undo) {
				undoSupport.CanExecute(sender, e);
			} else if (e.Command == ApplicationCommands.Redo) {
				undoSupport.CanExecute(sender, e);
			} else if (e.Command == ApplicationCommands.Delete) {
				ClipboardHelper.CanExecute(sender, e);
			} else if (e.Command == ApplicationCommands.Cut) {
				ClipboardHelper.CanExecute(sender, e);
			} else if (e.Command == ApplicationCommands.Paste) {
				ClipboardHelper.CanExecute(sender, e);
			} else if (e.Command == GraphCommands.Duplicate) {
				ClipboardHelper.CanExecute(sender, e);
			} else if (e.Command == GraphCommands.UngroupSelection) {
				groupingSupport.CanExecute(sender, e);
			} else if (e.Command == GraphCommands.GroupSelection) {
				groupingSupport.CanExecute(sender, e);
			} else if (e.Command == GraphCommands.AdjustGroupNodeSize) {
				groupingSupport.CanExecute(sender, e);
			} else if (e.Command == GraphCommands.ReverseEdge) {
				if (AllowReverseEdge) {
					// A single edge passed as parameter is tried first; otherwise a collection
					// parameter or the selected edges are searched for any edge that passes
					// ShouldReverseEdge. If none passes, the event is left untouched.
					if (e.Parameter is IEdge && ShouldReverseEdge((IEdge)e.Parameter)) {
						e.CanExecute = true;
						e.Handled = true;
						return;
					}
					var edges = e.Parameter as IEnumerable<IEdge>;
					if (edges == null) {
						edges = GraphSelection.SelectedEdges;
					}
					foreach (IEdge edge in edges) {
						if (ShouldReverseEdge(edge)) {
							e.Handled = true;
							e.CanExecute = true;
							return;
						}
					}
				}
			} else if (e.Command == GraphCommands.EditLabel) {
				// A resolved item (the parameter, or the current item when
				// UseCurrentItemForCommands is set) that is a label or label owner in the graph
				// decides alone; otherwise the command is available when any selected item matches
				// LabelEditableItems.
				IModelItem item = ResolveCommandItem(e.Parameter, UseCurrentItemForCommands);
				if (AllowEditLabel && item != null && Graph != null && Graph.Contains(item)) {
					if (item is ILabelOwner || item is ILabel) {
						e.CanExecute = ShouldEditLabel(item);
						e.Handled = true;
						return;
					}
				}
				e.CanExecute = AllowEditLabel && GraphSelection != null && LabelEditableItems.AnySelected(GraphSelection);
				e.Handled = true;
			} else if (e.Command == GraphCommands.AddLabel) {
				IModelItem item = ResolveCommandItem(e.Parameter, UseCurrentItemForCommands);
				if (AllowAddLabel && item != null && Graph != null && Graph.Contains(item) && item is ILabelOwner) {
					e.CanExecute = ShouldAddLabel(item);
					e.Handled = true;
					return;
				}
				// The fallback mask for adding names nodes, edges and their labels plus port
				// labels, but not ports, unlike the default LabelEditableItems.
				e.CanExecute = AllowAddLabel && GraphSelection != null && (
					GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel |
					GraphItemTypes.PortLabel).AnySelected(GraphSelection);
				e.Handled = true;
			} else if (e.Command == GraphCommands.Raise || e.Command == GraphCommands.Lower ||
			           e.Command == GraphCommands.ToFront || e.Command == GraphCommands.ToBack) {
				// Z-order commands without a parameter are available when any selected item has a
				// canvas object, or, with an empty selection and UseCurrentItemForCommands, when
				// the current item has one.
				var gmm = GraphControl.GraphModelManager;
				if (e.Parameter == null) {
					e.CanExecute = GraphControl.Selection.Any(item => gmm.GetCanvasObject(item) != null) ||
					               GraphControl.Selection.Count == 0 && UseCurrentItemForCommands &&
					               GraphControl.CurrentItem != null &&
					               gmm.GetCanvasObject(GraphControl.CurrentItem) != null;
				} else {
					e.CanExecute = (e.Parameter is IModelItem && gmm.GetCanvasObject((IModelItem) e.Parameter) != null) ||
					               (e.Parameter is IEnumerable<IModelItem> &&
					                ((IEnumerable<IModelItem>) e.Parameter).Any(item => gmm.GetCanvasObject(item) != null));
				}
				e.Handled = true;
			} else if (e.Command == NodeControl.SetNodeSizeCommand) {
				// Resizing needs a NodeControl source whose node is in the graph, and either an
				// explicit rectangle parameter or a NodeAlignment other than None, because
				// SetNodeSize measures and aligns only in that case.
				e.CanExecute = e.OriginalSource is NodeControl &&
				               (e.Parameter is RectD || e.Parameter is Rect || NodeAlignment != NodeAlignmentPolicy.None) &&
				               Graph.Contains(((NodeControl) e.OriginalSource).Item);
				e.Handled = true;
			} else if (e.Command == LabelControl.SetLabelSizeCommand) {
				e.CanExecute = e.OriginalSource is LabelControl && Graph.Contains(((LabelControl) e.OriginalSource).Item);
				e.Handled = true;
			} else {
				base.OnCanExecute(sender, e);
			}
		}

		/// <summary>
		/// Runs the handled commands, either through helper objects or through the public methods
		/// below. Commands gated by a flag stay unhandled while the flag is off; unknown commands
		/// go to the base class.
		/// </summary>
		internal override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command == CanvasControl.UpdateContentRectCommand) {
				// InsetsD given as parameter replaces the margins for this one update; the
				// previous margins are restored right after.
				if (e.Parameter is InsetsD) {
					var currentMargins = ContentRectMargins;
					ContentRectMargins = (InsetsD)e.Parameter;
					AdjustContentRect();
					ContentRectMargins = currentMargins;
				} else {
					AdjustContentRect();
				}
				e.Handled = true;
			} else if (e.Command == GraphCommands.DeselectAll) {
				// With AllowClearSelection off the event stays unhandled.
				if (AllowClearSelection) {
					ClearSelection();
					e.Handled = true;
				}
			} else if(e.Command == ApplicationCommands.Undo)
			{
				if (AllowUndoOperations) { 
					Undo();
					e.Handled = true;
				}
			}
			else if(e.Command == ApplicationCommands.Redo)
			{
				if (AllowUndoOperations) {
					Redo();
					e.Handled = true;
				}
			}
			else if(e.Command == ApplicationCommands.Delete)
			{
				// Deleting is attempted whenever any item type is deletable; ShouldDelete filters
				// the individual items.
				if(DeletableItems != GraphItemTypes.None)
				{
					DeleteSelection();
					e.Handled = true;
				}
			}
			else if(e.Command == ApplicationCommands.Cut)
			{
				if(AllowClipboardOperations) {
					Cut();
					e.Handled = true;
				}
			}
			else if(e.Command == ApplicationCommands.Copy)
			{
				if(AllowClipboardOperations) {
					CopySelection();
					e.Handled = true;
				}
			}
			else if(e.Command == ApplicationCommands.Paste)
			{
				if(AllowClipboardOperations)
				{
					// A point parameter pastes at that location through PasteAt; otherwise Paste
					// uses the clipboard's own offset.
					if (e.Parameter is IPoint) {
						PasteAt(((IPoint)e.Parameter).ToPointD());
					} else {
						Paste();
					}
					e.Handled = true;
				}
			}
			else if(e.Command == GraphCommands.Duplicate)
			{
				if (AllowClipboardOperations)
				{
					DuplicateSelection();
					e.Handled = true;
				}
			}
			else if(e.Command == GraphCommands.GroupSelection)
			{
				if(AllowGroupSelection && AllowGroupingOperations)
				{
					GroupSelection();
					e.Handled = true;
				}
			}
			else if (e.Command == GraphCommands.AdjustGroupNodeSize) {
				if (AllowAdjustGroupNodeSize && AllowGroupingOperations) {
					// CollectNodes gathers the target nodes from the parameter, the selection or,
					// if allowed, the current item.
					AdjustGroupNodeSize(CommandHandlerBase.CollectNodes(e.Parameter, GraphSelection, GraphControl, UseCurrentItemForCommands, false));
					e.Handled = true;
				}
			}
			else if(e.Command == GraphCommands.UngroupSelection)
			{
				if(AllowUngroupSelection && AllowGroupingOperations)
				{
					UngroupSelection();
					e.Handled = true;
				}
			}
			else if(e.Command == GraphCommands.EditLabel)
			{
				OnEditLabelCommandExecuted(sender, e);
			}
			else if(e.Command == GraphCommands.AddLabel)
			{
				OnAddLabelCommandExecuted(sender, e);
			}
			else if(e.Command == GraphCommands.SelectItem)
			{
				// The current item is used as fallback regardless of UseCurrentItemForCommands;
				// the item is added to the existing selection, which is not cleared.
				IModelItem item = ResolveCommandItem(e.Parameter, true);
				if (item != null && Graph.Contains(item) && ShouldSelectItem(item)) {
					if (item is INode && AutoSelectSelfloopBends) {
						SelectAllSelfloopBends((INode) item);
					} else {
						SetSelected(item, true);
					}
					e.Handled = true;
				}
			}
			else if(e.Command == GraphCommands.ReverseEdge)
			{
				if(AllowReverseEdge) {
					// The parameter may be a collection of edges or a single edge, which is
					// wrapped; with neither, the selected edges are reversed.
					var edges = e.Parameter as IEnumerable<IEdge>;
					if (edges == null && e.Parameter is IEdge) {
						edges = new SingleItemEnumerable<IEdge>((IEdge) e.Parameter);
					}
					if (edges != null) {
						ReverseEdges(edges);
					} else {
						ReverseSelectedEdges();
					}
					e.Handled = true;
				}
			} else if (e.Command == GraphCommands.Raise) {
				// Without a parameter the selection wins; the current item is used only when
				// nothing is selected and UseCurrentItemForCommands is set. The event is marked
				// handled in every branch, even when nothing moved.
				if (e.Parameter == null) {
					if (GraphControl.Selection.Count > 0) {
						RaiseSelection();
					} else if (UseCurrentItemForCommands && GraphControl.CurrentItem != null) {
						GraphControl.GraphModelManager.Raise(GraphControl.CurrentItem);
					}
				} else if (e.Parameter is IModelItem) {
					GraphControl.GraphModelManager.Raise((IModelItem)e.Parameter);
				} else if (e.Parameter is IEnumerable<IModelItem>) {
					GraphControl.GraphModelManager.Raise((IEnumerable<IModelItem>)e.Parameter);
				}
				e.Handled = true;
			} else if (e.Command == GraphCommands.Lower) {
				if (e.Parameter == null) {
					if (GraphControl.Selection.Count > 0) {
						LowerSelection();
					} else if (UseCurrentItemForCommands && GraphControl.CurrentItem != null) {
						GraphControl.GraphModelManager.Lower(GraphControl.CurrentItem);
					}
				} else if (e.Parameter is IModelItem) {
					GraphControl.GraphModelManager.Lower((IModelItem)e.Parameter);
				} else if (e.Parameter is IEnumerable<IModelItem>) {
					GraphControl.GraphModelManager.Lower((IEnumerable<IModelItem>)e.Parameter);
				}
				e.Handled = true;
			} else if (e.Command == GraphCommands.ToFront) {
				if (e.Parameter == null) {
					if (GraphControl.Selection.Count > 0) {
						ToFrontSelection();
					} else if (UseCurrentItemForCommands && GraphControl.CurrentItem != null) {
						GraphControl.GraphModelManager.ToFront(GraphControl.CurrentItem);
					}
				} else if (e.Parameter is IModelItem) {
					GraphControl.GraphModelManager.ToFront((IModelItem)e.Parameter);
				} else if (e.Parameter is IEnumerable<IModelItem>) {
					GraphControl.GraphModelManager.ToFront((IEnumerable<IModelItem>)e.Parameter);
				}
				e.Handled = true;
			} else if (e.Command == GraphCommands.ToBack) {
				if (e.Parameter == null) {
					if (GraphControl.Selection.Count > 0) {
						ToBackSelection();
					} else if (UseCurrentItemForCommands && GraphControl.CurrentItem != null) {
						GraphControl.GraphModelManager.ToBack(GraphControl.CurrentItem);
					}
				} else if (e.Parameter is IModelItem) {
					GraphControl.GraphModelManager.ToBack((IModelItem)e.Parameter);
				} else if (e.Parameter is IEnumerable<IModelItem>) {
					GraphControl.GraphModelManager.ToBack((IEnumerable<IModelItem>)e.Parameter);
				}
				e.Handled = true;
			} else if (e.Command == NodeControl.SetNodeSizeCommand) {
				// Both size commands read the control from OriginalSource, the control that raised
				// the command.
				var nodeControl = e.OriginalSource as NodeControl;
				if (nodeControl != null) {
					SetNodeSize(nodeControl, e.Parameter);
					e.Handled = true;
				}
			} else if (e.Command == LabelControl.SetLabelSizeCommand) {
				var labelControl = e.OriginalSource as LabelControl;
				if (labelControl != null) {
					SetLabelSize(labelControl, e.Parameter);
					e.Handled = true;
				}
			} else {
				base.OnExecuted(sender, e);
			}
		}

		/// <summary>
		/// Adds a label to the resolved item when it is a label owner that passes ShouldAddLabel;
		/// without a resolved item it adds to the selection, and Handled reports whether that
		/// started. EditOrAddLabel may still edit an existing label if a LabelAdding handler
		/// supplies one.
		/// </summary>
		private void OnAddLabelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (!AllowAddLabel) {
				return;
			}
			IModelItem item = ResolveCommandItem(e.Parameter, UseCurrentItemForCommands);
			if (item != null) {
				var labeledItem = item as ILabelOwner;
				if (labeledItem != null && ShouldAddLabel(labeledItem)) {
					EditOrAddLabel(labeledItem);
					e.Handled = true;
				}
			} else {
				e.Handled = AddSelectionLabel();
			}
		}

		/// <seealso cref="TextEditorInputMode"/>
		private void OnEditLabelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Starts label editing for the resolved item, which may be a label, a label owner or,
			// if absent, the selection. For a label, CanEditLabel gives handlers a veto; for an
			// owner, FindEditableLabel searches for a label, and when none is found and the search
			// was not canceled, a new label is added. Both item branches mark the event handled
			// even when no editor opened.
			if (!AllowEditLabel || LabelEditableItems == GraphItemTypes.None) {
				return;
			}
			IModelItem item = ResolveCommandItem(e.Parameter, UseCurrentItemForCommands);
			if (item != null) {
				var label = item as ILabel;
				if (label != null) {
					LabelEditingEventArgs args;
					if (ShouldEditLabel(label) && CanEditLabel(label, out args)) {
						// A handler may supply a label that is not in the graph; with adding
						// allowed, its args are then used as the template for a new label instead
						// of being edited.
						if (AllowAddLabel && !Graph.Contains(args.Label)) {
							AddLabelInternal(args);
						} else if (args.Label != null) {
							EditLabel(args.Label);
						}
					}
					e.Handled = true;
					return;
				}
				var owner = item as ILabelOwner;
				if (owner != null) {
					if (ShouldEditLabel(owner)) {
						LabelEditingEventArgs args;
						LabelSearchResult result = FindEditableLabel(owner, ShouldEditLabel, out args);
						if (result == LabelSearchResult.Found && args != null) {
							if (AllowAddLabel && !Graph.Contains(args.Label)) {
								AddLabelInternal(args);
							} else if (args.Label != null) {
								EditLabel(args.Label);
							}
						} else if (result != LabelSearchResult.Canceled && AllowAddLabel && ShouldAddLabel(owner)) {
							// A handler may have redirected to another owner during the search;
							// the new label goes to that owner, or to the original one when there
							// are no args or no owner in them.
							EditOrAddLabel(args == null ? owner : args.Owner ?? owner);
						}
					}
					e.Handled = true;
				}
			} else {
				e.Handled = EditSelectionLabel();
			}
		}

		/// <summary>
		/// Looks for a label of owner to edit, asking handlers at owner level first. A handled
		/// owner request can cancel, name a label (which is asked again at label level), or name
		/// another owner, which is either given a new label (AddNewLabel) or searched. An unhandled
		/// request falls back to scanning owner's own labels. Found comes with the label's args,
		/// Canceled with null args, and NotFound with args that may name the owner for a new label.
		/// </summary>
		private LabelSearchResult FindEditableLabel(ILabelOwner owner, Func<IModelItem, bool> filter, out LabelEditingEventArgs args)
		{
			Predicate<ILabel> isEditable = ShouldEditLabel;
			LabelEditingEventArgs ownerArgs = RaiseLabelEditing(owner, null, true);
			if (ownerArgs.Handled) {
				if (ownerArgs.Cancel) {
					args = null;
					return LabelSearchResult.Canceled;
				}
				if (ownerArgs.Label != null) {
					LabelEditingEventArgs labelArgs = RaiseLabelEditing(owner, ownerArgs.Label, false);
					if (labelArgs.Handled) {
						if (labelArgs.Cancel) {
							args = null;
							return LabelSearchResult.Canceled;
						}
						if (isEditable(labelArgs.Label)) {
							args = labelArgs;
							return LabelSearchResult.Found;
						}
						args = null;
						return LabelSearchResult.NotFound;
					}
					// When the label-level request is unhandled, the label named at owner level is
					// used if it passes ShouldEditLabel.
					if (isEditable(ownerArgs.Label)) {
						args = ownerArgs;
						return LabelSearchResult.Found;
					}
					args = null;
					return LabelSearchResult.NotFound;
				}
				if (ownerArgs.Owner != null) {
					if (ownerArgs.AddNewLabel) {
						args = ownerArgs;
						// NotFound with non-null args tells the caller to add a new label to
						// ownerArgs.Owner rather than to edit.
						return LabelSearchResult.NotFound;
					}
					LabelEditingEventArgs nestedArgs;
					LabelSearchResult result = FindEditableLabelAmongLabels(ownerArgs.Owner, out nestedArgs, isEditable);
					// When the nested search produces no args, the owner-level args are kept so
					// the caller still knows the redirected owner.
					args = nestedArgs == null ? ownerArgs : nestedArgs;
					return result;
				}
			}
			return FindEditableLabelAmongLabels(owner, out args, isEditable);
		}

		/// <summary>
		/// Scans owner's labels in order and returns the first editable one. A handled request may
		/// offer a replacement label, used if editable; otherwise the label itself is tested. A
		/// canceled label ends the scan with NotFound and its own args rather than Canceled.
		/// </summary>
		private LabelSearchResult FindEditableLabelAmongLabels(ILabelOwner owner, out LabelEditingEventArgs args, Predicate<ILabel> isEditable)
		{
			foreach (ILabel label in owner.Labels) {
				LabelEditingEventArgs labelArgs = RaiseLabelEditing(null, label, false);
				if (labelArgs.Handled) {
					if (labelArgs.Cancel) {
						args = labelArgs;
						return LabelSearchResult.NotFound;
					}
					if (labelArgs.Label != null && isEditable(labelArgs.Label)) {
						args = labelArgs;
						return LabelSearchResult.Found;
					}
				}
				if (isEditable(label)) {
					// The args are marked handled, and whatever Label the event left in them is
					// what the caller edits.
					labelArgs.Handled = true;
					args = labelArgs;
					return LabelSearchResult.Found;
				}
			}
			args = null;
			return LabelSearchResult.NotFound;
		}

		/// <summary>
		/// Lets handlers veto editing label: first at label level, then, if that request is
		/// unhandled, by an owner-level cancel, then through the owner's ILabelEditingHelper. It
		/// returns false only when the final args are both handled and canceled; args is always set
		/// for the caller.
		/// </summary>
		private bool CanEditLabel(ILabel label, out LabelEditingEventArgs args)
		{
			args = RaiseLabelEditing(label.Owner, label, false);
			if (!args.Handled && label.Owner != null) {
				LabelEditingEventArgs ownerArgs = RaiseLabelEditing(label.Owner, null, true);
				if (ownerArgs.Handled && ownerArgs.Cancel) {
					args.Cancel = true;
					return false;
				}
			}
			if (!args.Handled && label.Owner != null) {
				var helper = label.Owner.Lookup<ILabelEditingHelper>();
				if (helper != null) {
					helper.OnLabelEditing(args);
				}
			}
			if (args.Handled && args.Cancel) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// The same LabelEditableItems mask governs both adding and editing, so by default an owner
		/// that accepts editing also accepts new labels.
		/// </summary>
		protected virtual bool ShouldAddLabel([NotNull] IModelItem item)
		{
			return LabelEditableItems.Matches(item);
		}

		/// <summary>
		/// Resizes the node of the given <see cref="NodeControl"/> to the size given by the parameter or,
		/// if none is given, to the desired size of the control, aligned according to <see cref="NodeAlignment"/>.
		/// </summary>
		protected virtual void SetNodeSize([NotNull] NodeControl nodeControl, [CanBeNull] object parameter)
		{
			var item = nodeControl.Item;
			if (item == null || !Graph.Contains(item)) return;
			// An explicit rectangle is applied as given, without size constraints or alignment.
			if (parameter is Rect) {
				var rect = (Rect)parameter;
				ResizeNode(item, new RectD(rect));
			} else if (parameter is RectD) {
				ResizeNode(item, (RectD)parameter);
			} else if (NodeAlignment != NodeAlignmentPolicy.None) {
				// In general ActualWidth and ActualHeight properties of the current control are preferred to DesiredSize property
				// because their values correspond more precisely to the real size than the DesiredSize.
				// Minor issues were noticed e.g. when using Binding that sets Width and Heights values for a control while using DesiredSize.
				// However, NodeControl ignores assigned Width and Height that's why we have to use the DesiredSize.
				double width;
				double height;
				if (parameter is Size) {
					var size = (Size) parameter;
					width = size.Width;
					height = size.Height;
				} else if (parameter is SizeD) {
					var size = (SizeD) parameter;
					width = size.Width;
					height = size.Height;
				} else {
					// Measures only when the measure is out of date, offering MaxWidth and
					// MaxHeight as the available size, so DesiredSize reflects the current
					// content.
					if (!nodeControl.IsMeasureValid) {
						nodeControl.Measure(new Size(nodeControl.MaxWidth, nodeControl.MaxHeight));
					}
					var size = nodeControl.DesiredSize;
					width = size.Width;
					height = size.Height;
				}
				var currentLayout = item.Layout;
			    // An INodeSizeConstraintProvider clamps the new size: the minimum always applies,
			    // the maximum only when it is non-empty and finite.
			    var customSizeProvider = item.Lookup<INodeSizeConstraintProvider>();
			    if (customSizeProvider != null) {
			        var minimumSize = customSizeProvider.GetMinimumSize(item);
			        if (width < minimumSize.Width) {
			            width = minimumSize.Width;
			        }
			        if (height < minimumSize.Height) {
			            height = minimumSize.Height;
			        }
			        var maximumSize = customSizeProvider.GetMaximumSize(item);
			        if (!maximumSize.IsEmpty && maximumSize.IsFinite) {
			            if (width > maximumSize.Width) {
			                width = maximumSize.Width;
			            }
			            if (height > maximumSize.Height) {
			                height = maximumSize.Height;
			            }
			        }
			    }
			    // Example: a node at (100,50) of size 40x20 resized to 60x30 has changes of 20 and
			    // 10. Center puts it at (90,45), TopLeft keeps (100,50), BottomRight gives
			    // (80,40), TopCenter gives (90,50).
			    var widthChange = width - currentLayout.Width;
				var heightChange = height - currentLayout.Height;
				var xOffset = currentLayout.X;
				var yOffset = currentLayout.Y;
				// Calculate offsets w.r.t. the side this node is aligned with
				switch (NodeAlignment) {
					case NodeAlignmentPolicy.Center:
						xOffset -= widthChange*0.5;
						yOffset -= heightChange*0.5;
						break;
					case NodeAlignmentPolicy.TopLeft:
						break;
					case NodeAlignmentPolicy.BottomLeft:
						yOffset -= heightChange;
						break;
					case NodeAlignmentPolicy.TopRight:
						xOffset -= widthChange;
						break;
					case NodeAlignmentPolicy.BottomRight:
						xOffset -= widthChange;
						yOffset -= heightChange;
						break;
					case NodeAlignmentPolicy.TopCenter:
						xOffset -= widthChange*0.5;
						break;
					case NodeAlignmentPolicy.BottomCenter:
						xOffset -= widthChange*0.5;
						yOffset -= heightChange;
						break;
					case NodeAlignmentPolicy.CenterLeft:
						yOffset -= heightChange*0.5;
						break;
					case NodeAlignmentPolicy.CenterRight:
						xOffset -= widthChange;
						yOffset -= heightChange*0.5;
						break;
				}
				var newNodeBounds = new RectD(xOffset, yOffset, width, height);
				// A non-empty minimum enclosed area from the provider is merged into the bounds
				// with RectD's + operator before resizing.
				if (customSizeProvider != null) {
					var enclosedArea = customSizeProvider.GetMinimumEnclosedArea(item);
					if (!enclosedArea.IsEmpty) {
						newNodeBounds += enclosedArea;
					}
				}
				ResizeNode(item, newNodeBounds);
			}
		}

		/// <summary>
		/// Gets or sets the policy used to align a node after the platform adjusted its size.
		/// The default value is <see cref="NodeAlignmentPolicy.Center"/>.
		/// </summary>
		public NodeAlignmentPolicy NodeAlignment
		{
			get { return nodeAlignment; }
			set { nodeAlignment = value; }
		}

		/// <summary>
		/// Sets the preferred size of the label of the given <see cref="LabelControl"/> to the size given by
		/// the parameter or, if none is given, to the desired size of the control.
		/// </summary>
        protected virtual void SetLabelSize([NotNull] LabelControl labelControl, [CanBeNull] object parameter)
		{
			// Items that are gone from the graph are skipped. Without a size parameter the control
			// is measured as in SetNodeSize, and the result becomes the label's preferred size
			// without alignment or constraints.
			var l = labelControl.Item;
			if (l == null || !Graph.Contains(l)) return;
			SizeD size;
			if (parameter is Size) {
				var wpfSize = ((Size)parameter);
				size = new SizeD(wpfSize);
			} else if (parameter is SizeD) {
				size = (SizeD)parameter;
			} else {
				if (!labelControl.IsMeasureValid) {
					labelControl.Measure(new Size(labelControl.MaxWidth, labelControl.MaxHeight));
				}
				size = (SizeD) labelControl.DesiredSize;
			}
			Graph.SetLabelPreferredSize(l, size);
		}

		/// <summary>
		/// Controls wether the actual selection or the hit item should be used to dertermine the 
		/// target element of the keyboard commands.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(false)]
		public bool UseCurrentItemForCommands
		{
			// The value is copied into groupingSupport, which resolves its own targets.
			get { return useCurrentItem; }
			set {
				if (useCurrentItem != value) {
					useCurrentItem = value;
					groupingSupport.UseCurrentItemForCommands = value;
					// Command availability depends on this flag, so WPF is asked to re-query
					// CanExecute, but only while the mode is installed and enabled.
					if (InputModeContext != null && Enabled) {
						CommandManager.InvalidateRequerySuggested();
					}
				}
			}
		}

		/// <summary>
		/// Adjusts the selected nodes; without a selection nothing happens.
		/// </summary>
		public virtual void AdjustGroupNodeSize()
		{
			if (GraphSelection != null) {
				AdjustGroupNodeSize(GraphSelection.SelectedNodes);
			}
		}

		protected virtual void AdjustGroupNodeSize([NotNull] IEnumerable<INode> nodes)
		{
			groupingSupport.AdjustGroupNodeSize(nodes);
		}

		public virtual void Paste()
		{
			// The handler is attached only around this call, so Pasted fires for pastes started
			// through this method and not for other uses of the same clipboard.
			ClipboardHelper.Clipboard.ItemsPasted += OnClipboardItemsPasted;
			ClipboardHelper.Paste();
			ClipboardHelper.Clipboard.ItemsPasted -= OnClipboardItemsPasted;
		}

		private void OnClipboardItemsPasted(object sender, EventArgs e) {
			if (Pasted != null) {
				Pasted(sender, e);
			}
		}

		/// <summary>
		/// Fires when the content of the clipboard was pasted to the graph.
		/// </summary>
		public event EventHandler<EventArgs> Pasted;

		public virtual void PasteAt(PointD position)
		{
			// The clipboard's paste target is set for the duration of the paste and cleared
			// afterwards. When ClipboardHelper supplies an origin, the paste offset is reset to it
			// first, so the pasted items are placed relative to position.
			PointD? origin = ClipboardHelper.GetPasteOrigin(position);
			var clipboard = ClipboardHelper.Clipboard;
			clipboard.PasteTarget = position;
			if(origin.HasValue) {
				clipboard.ResetPasteOffset(origin.Value);
				Paste();
			}
			else {
				Paste();
			}
			clipboard.PasteTarget = null;
		}

		/// <summary>
		/// Duplicates the current selection in the graph.
		/// </summary>
		public virtual void DuplicateSelection()
		{
			// Same scoped subscription as Paste, forwarding ItemsDuplicated as Duplicated for this
			// call only.
			ClipboardHelper.Clipboard.ItemsDuplicated += OnClipboardItemsDuplicated;
			ClipboardHelper.Duplicate();
			ClipboardHelper.Clipboard.ItemsDuplicated -= OnClipboardItemsDuplicated;
		}

		private void OnClipboardItemsDuplicated(object sender, EventArgs e) {
			if (Duplicated != null) {
				Duplicated(sender, e);
			}
		}

		/// <summary>
		/// Fires when the selection was duplicated in the graph.
		/// </summary>
		public event EventHandler<EventArgs> Duplicated;

		/// <summary>
		/// Gets or sets the distance between the starting position of the <em>Paste</em> 
		/// operation and its end position.
		/// </summary>
		[DefaultValue(typeof(PointD), "15,15")]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public PointD PasteDelta
		{
			// Stored on ClipboardHelper; the default of 15,15 comes from the attribute.
			get { return ClipboardHelper.PasteDelta; }
			set { ClipboardHelper.PasteDelta = value; }
		}

		/// <summary>
		/// Deletes the selection from the graph and puts a representation of the 
		/// selection on the clipboard.
		/// </summary>
		public virtual void Cut()
		{
			// Same scoped subscription as Paste, forwarding ItemsCut as Cutted.
			ClipboardHelper.Clipboard.ItemsCut += OnClipboardItemsCut;
			ClipboardHelper.Cut();
			ClipboardHelper.Clipboard.ItemsCut -= OnClipboardItemsCut;
		}

		private void OnClipboardItemsCut(object sender, EventArgs e) {
			if (Cutted != null) {
				Cutted(sender, e);
			}
		}

		/// <summary>
		/// Fires when the selection was cut from the graph, i.e. 
		/// caused by the <see cref="Cut()"/> method.
		/// </summary>
		public event EventHandler<EventArgs> Cutted;

		public virtual void Undo()
		{
			// undoSupport is enabled or disabled with this mode, and AllowUndoOperations reads the
			// same flag.
			undoSupport.Undo();
		}

		public virtual void Redo()
		{
			undoSupport.Redo();
		}

		public virtual void UngroupSelection()
		{
			// Both events get the same args, created from the selection before ungrouping; with an
			// empty selection nothing happens and no events fire.
			if (GraphSelection.Count > 0) {
				SelectionEventArgs<IModelItem> args = CreateSelectionEventArgs(GetChildContext());
				OnUngroupingSelection(args);
				groupingSupport.UngroupSelection();
				OnUngroupedSelection(args);
			}
		}

		protected virtual void OnUngroupingSelection([NotNull] SelectionEventArgs<IModelItem> args)
		{
			if (UngroupingSelection != null) {
				UngroupingSelection(this, args);
			}
		}

		protected virtual void OnUngroupedSelection([NotNull] SelectionEventArgs<IModelItem> args)
		{
			if (UngroupedSelection != null) {
				UngroupedSelection(this, args);
			}
		}

		public event EventHandler<SelectionEventArgs<IModelItem>> UngroupingSelection;
		public event EventHandler<SelectionEventArgs<IModelItem>> UngroupedSelection;

		[CanBeNull]
		public virtual INode GroupSelection()
		{
			// Returns the new group node, or null for an empty selection or when the helper
			// created none. On success the content rect is updated, the selection is replaced by
			// the group node inside one multi-selection bracket, and NodeCreated fires.
			// GroupedSelection fires even when the helper returned null.
			if (GraphSelection.Count > 0) {
				SelectionEventArgs<IModelItem> args = CreateSelectionEventArgs(GetChildContext());
				OnGroupingSelection(args);
				INode groupNode = groupingSupport.GroupSelection();
				if (groupNode != null) {
					AdjustContentRect();
					OnMultiSelectionStarted(args);
					ClearSelection();
					// The group is selected only if ShouldSelectItem allows it, so the selection
					// may end up empty.
					if (ShouldSelectItem(groupNode)) {
						SetSelected(groupNode, true);
					}
					OnMultiSelectionFinished(args);
					OnNodeCreated(new ItemEventArgs<INode>(groupNode));
				}
				OnGroupedSelection(args);
				return groupNode;
			}
			return null;
		}

		protected virtual void OnGroupingSelection([NotNull] SelectionEventArgs<IModelItem> args)
		{
			if (GroupingSelection != null)
				GroupingSelection(this, args);
		}

		protected virtual void OnGroupedSelection([NotNull] SelectionEventArgs<IModelItem> args)
		{
			if (GroupedSelection != null)
				GroupedSelection(this, args);
		}

		public event EventHandler<SelectionEventArgs<IModelItem>> GroupingSelection;

		/// <summary>
		/// Fires when the items were grouped via <see cref="GroupSelection()"/>.
		/// </summary>
		public event EventHandler<SelectionEventArgs<IModelItem>> GroupedSelection;

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowEditLabel
		{
			get { return allowEditLabel; }
			set { allowEditLabel = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowEditLabelOnDoubleClick
		{
			get { return allowEditLabelOnDoubleClick; }
			set { allowEditLabelOnDoubleClick = value; }
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(true)]
		public bool AllowAddLabel
		{
			get { return allowAddLabel; }
			set { allowAddLabel = value; }
		}

		protected virtual bool EditSelectionLabel()
		{
			// First pass: selected labels that pass ShouldEditLabel, in selection order. The first
			// label whose request is not handled-and-canceled and still names a label is edited.
			foreach (ILabel label in GraphSelection.Where(IsEditableLabel).Cast<ILabel>()) {
				LabelEditingEventArgs args = RaiseLabelEditing(label.Owner, label, false);
				if (!args.Handled && label.Owner != null) {
					var helper = label.Owner.Lookup<ILabelEditingHelper>();
					if (helper != null) {
						helper.OnLabelEditing(args);
					}
				}
				// Proceeds unless the request is both handled and canceled; a handler may also
				// have swapped args.Label.
				if (!args.Handled || !args.Cancel) {
					if (args.Label != null) {
						EditLabel(args.Label);
						return true;
					}
				}
			}
			// Second pass: every selected item passing ShouldEditLabel, labels included. Handlers
			// may skip the item (cancel), ask for a new label, name a label to edit, or redirect
			// to another owner.
			foreach (IModelItem item in GraphSelection.Where(IsLabelEditable)) {
				IModelItem target = item;
				var args = new LabelEditingEventArgs(GetChildContext(), item as ILabelOwner, null);
				// A selected label is not an ILabelOwner, so its args have no owner, the
				// LabelEditing event is not raised, and only the item's own helper is asked.
				if (args.Owner != null) {
					OnLabelEditing(args);
				}
				if (!args.Handled) {
					var helper = item.Lookup<ILabelEditingHelper>();
					if (helper != null) {
						helper.OnLabelEditing(args);
					}
				}
				if (args.Handled) {
					if (args.Cancel) {
						continue;
					}
					if (args.Label == null && args.AddNewLabel) {
						// An explicit request for a new label with no label named switches to
						// AddSelectionLabel, which starts from the first addable selected owner.
						return AddSelectionLabel();
					}
					if (args.Label != null) {
						EditLabel(args.Label);
						return true;
					}
					if (args.Owner != null) {
						target = args.Owner;
					}
				}
				if (target is ILabelOwner && ShouldEditLabel(target)) {
					var owner = (ILabelOwner) target;
					foreach (ILabel label in owner.Labels) {
						if (ShouldEditLabel(label)) {
							LabelEditingEventArgs labelArgs = RaiseLabelEditing(null, label, false);
							if (!labelArgs.Handled || !labelArgs.Cancel) {
								if (labelArgs.Label != null) {
									EditLabel(labelArgs.Label);
									return true;
								}
							}
						}
					}
					// With no editable label on the owner, EditOrAddLabel runs, and LabelAdding
					// can still hand back an existing label to edit.
					EditOrAddLabel(owner);
					return true;
				}
			}
			return false;
		}

		protected virtual bool AddSelectionLabel()
		{
			// Uses the first selected owner that passes ShouldAddLabel and whose LabelAdding
			// request is not canceled. A handled request adds with the handler's args (style,
			// parameter, size, tag, configurator); an unhandled one goes through AddLabel, which
			// raises LabelAdding once more for the same owner.
			foreach (ILabelOwner owner in GraphSelection.Where(IsLabelAddable).Cast<ILabelOwner>()) {
				LabelEditingEventArgs args = RaiseLabelAdding(owner);
				if (args.Handled) {
					if (args.Cancel) {
						continue;
					}
					AddLabelInternal(args);
					return true;
				}
				AddLabel(owner);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Raises LabelAdding for owner and then acts on the answer: canceled gives a task already
		/// completed with null; handled without a label adds one from the handler's args; handled
		/// with a label opens the editor on that label; unhandled adds with default args. The label
		/// task yields the label only after the editor committed text that passed validation and
		/// was applied, and null otherwise.
		/// </summary>
		[NotNull]
		public virtual Task<ILabel> EditOrAddLabel([NotNull] ILabelOwner owner)
		{
			LabelEditingEventArgs args = RaiseLabelAdding(owner);
			if (args.Handled) {
				if (args.Cancel) {
					// A completed task keeps the return type uniform, so callers can always await
					// the result.
					var completion = new TaskCompletion<ILabel>();
					completion.SetResult(null);
					return completion.Task;
				}
				if (args.Label == null) {
					return AddLabelInternal(args);
				}
				return TaskCompletion<ILabel>.Then<bool, ILabel>(
					TaskCompletion<bool>.ContinueWith<string, bool>(OpenLabelEditor(args.Label, args.TextEditorInputModeConfigurator),
						text => text != null ? ValidateAndSetLabelText(args.Label, text) : TaskCompletion<bool>.FromResult(false)).Task,
					success => success ? args.Label : null).Task;
			}
			return AddLabelInternal(new LabelEditingEventArgs(GetChildContext(), owner, null));
		}

		/// <summary>
		/// LabelAdding handlers go first; the owner's ILabelEditingHelper is asked only when none
		/// of them handled the request.
		/// </summary>
		private LabelEditingEventArgs RaiseLabelAdding(ILabelOwner owner)
		{
			var args = new LabelEditingEventArgs(GetChildContext(), owner, null);
			OnLabelAdding(args);
			if (!args.Handled) {
				var helper = owner.Lookup<ILabelEditingHelper>();
				if (helper != null) {
					helper.OnLabelAdding(args);
				}
			}
			return args;
		}

		/// <summary>
		/// Raises the <see cref="LabelAdded"/> event.
		/// </summary>
		protected virtual void OnLabelAdded([NotNull] LabelEventArgs args)
		{
			// Raised after AddLabelInternal created a label and when a dropped label is reported.
			if (LabelAdded != null) {
				LabelAdded(this, args);
			}
		}

		public event EventHandler<LabelEventArgs> LabelAdded;

		/// <summary>
		/// Applied to the text editor on every OpenLabelEditor call, before any per-request
		/// configurator, which can therefore override it.
		/// </summary>
		[CanBeNull]
		public TextEditorConfigurator TextEditorInputModeConfigurator
		{
			get { return textEditorInputModeConfigurator; }
			set { textEditorInputModeConfigurator = value; }
		}

		/// <summary>
		/// Opens the editor on label after collecting a configurator: from the label-level request,
		/// or borrowed from an owner-level request when the first was unhandled (the owner-level
		/// Cancel is not consulted here), then from the owner's helper. The editor opens regardless
		/// of args.Cancel; that flag only turns the task's result into null. A cancelled editor or
		/// rejected text also gives null.
		/// </summary>
		[NotNull]
		public virtual Task<ILabel> EditLabel([NotNull] ILabel label)
		{
			LabelEditingEventArgs args = RaiseLabelEditing(label.Owner, label, false);
			if (!args.Handled && label.Owner != null) {
				LabelEditingEventArgs ownerArgs = RaiseLabelEditing(label.Owner, null, true);
				if (ownerArgs.Handled && ownerArgs.TextEditorInputModeConfigurator != null) {
					args.TextEditorInputModeConfigurator = ownerArgs.TextEditorInputModeConfigurator;
				}
			}
			if (!args.Handled && label.Owner != null) {
				var helper = label.Owner.Lookup<ILabelEditingHelper>();
				if (helper != null) {
					helper.OnLabelEditing(args);
				}
			}
			return TaskCompletion<ILabel>.Then<bool, ILabel>(
				TaskCompletion<bool>.ContinueWith<string, bool>(OpenLabelEditor(label, args.TextEditorInputModeConfigurator),
					text => text != null ? ValidateAndSetLabelText(label, text) : TaskCompletion<bool>.FromResult(false)).Task,
				success => success && !args.Cancel ? label : null).Task;
		}

		/// <summary>
		/// A null owner is taken from label, so label must then be non-null. Event handlers go
		/// first; if none handled the request, the ILabelEditingHelper of the label or, with
		/// lookupOnOwner, of the owner is asked.
		/// </summary>
		private LabelEditingEventArgs RaiseLabelEditing(ILabelOwner owner, ILabel label, bool lookupOnOwner)
		{
			if (owner == null) {
				owner = label.Owner;
			}
			var args = new LabelEditingEventArgs(GetChildContext(), owner, label);
			OnLabelEditing(args);
			if (!args.Handled) {
				ILookup source;
				if (!lookupOnOwner) {
					source = label;
				} else {
					source = owner;
				}
				var helper = source.Lookup<ILabelEditingHelper>();
				if (helper != null) {
					helper.OnLabelEditing(args);
				}
			}
			return args;
		}

		/// <summary>
		/// Prepares and opens the shared text editor for label. The text box starts with the
		/// label's text, and the editor is centered on the label layout, rotated by its up vector
		/// and anchored at its middle. The task completes with the entered text on commit, or with
		/// null after LabelTextEditingCanceled on cancel.
		/// </summary>
		[NotNull]
		protected virtual Task<string> OpenLabelEditor([NotNull] ILabel label, [CanBeNull] TextEditorConfigurator configurator)
		{
			// A session still open is committed first, so its own task completes before this
			// session reuses the editor.
			StopLabelEditing(true);
			TextEditorInputMode.TextBox.Text = label.Text;
			var layout = label.GetLayout();
			TextEditorInputMode.Location = layout.GetCenter().ToPointD();
			double upX = layout.UpX;
			double upY = layout.UpY;
			TextEditorInputMode.UpVector = new MutablePoint(upX, upY);
			TextEditorInputMode.Anchor = new MutablePoint(0.5, 0.5);
			// The mode-wide configurator runs first and the per-request one second, so the latter
			// wins where both set the same property.
			if (TextEditorInputModeConfigurator != null) {
				TextEditorInputModeConfigurator(GetChildContext(), TextEditorInputMode, label);
			}
			if (configurator != null) {
				configurator(GetChildContext(), TextEditorInputMode, label);
			}
			EventHandler<TextEventArgs> textEditedHandler = null;
			EventHandler<TextEventArgs> editingCanceledHandler = null;
			EventHandler<TextEventArgs> editingStartedHandler = null;
			var completion = new TaskCompletion<string>();
			// Each completion handler removes all three handlers, so a later session of the shared
			// editor cannot complete this task a second time.
			textEditedHandler = (sender, e) => {
				var mode = (TextEditorInputMode) sender;
				mode.TextEdited -= textEditedHandler;
				mode.EditingCanceled -= editingCanceledHandler;
				mode.EditingStarted -= editingStartedHandler;
				completion.SetResult(e.Text);
			};
			editingCanceledHandler = (sender, e) => {
				var mode = (TextEditorInputMode) sender;
				mode.TextEdited -= textEditedHandler;
				mode.EditingCanceled -= editingCanceledHandler;
				mode.EditingStarted -= editingStartedHandler;
				OnLabelTextEditingCanceled(new LabelEventArgs(label, label.Owner));
				completion.SetResult(null);
			};
			// Only the start notification is forwarded; hiding the label and restoring it are set
			// up in OnTextEditorStarted.
			editingStartedHandler = (sender, e) => OnTextEditorStarted(label);
			TextEditorInputMode.TextEdited += textEditedHandler;
			TextEditorInputMode.EditingCanceled += editingCanceledHandler;
			TextEditorInputMode.EditingStarted += editingStartedHandler;
			TextEditorInputMode.Editing = true;
			return completion.Task;
		}

		/// <summary>
		/// With HideLabelDuringEditing and a GraphControl, removes the label's selection, focus and
		/// highlight indicators and hides its canvas object while the editor is open. Handlers
		/// attached here restore exactly what was removed on commit or cancel, and update the
		/// content rect after a commit. LabelTextEditingStarted fires in every case.
		/// </summary>
		private void OnTextEditorStarted(ILabel label)
		{
			if (HideLabelDuringEditing && GraphControl != null) {
				IGraph graph = InputModeContext.GetGraph();
				var selectionIndicatorManager = GraphControl.SelectionIndicatorManager;
				bool wasSelected = selectionIndicatorManager.SelectedItems.Contains<IModelItem>(label);
				if (wasSelected) {
					selectionIndicatorManager.RemoveSelection(label);
				}
				var focusIndicatorManager = GraphControl.FocusIndicatorManager;
				bool wasFocused = focusIndicatorManager.FocusedItem == label;
				if (wasFocused) {
					focusIndicatorManager.FocusedItem = null;
				}
				var highlightIndicatorManager = GraphControl.HighlightIndicatorManager;
				bool wasHighlighted = highlightIndicatorManager.HighlightedItems.Contains<IModelItem>(label);
				if (wasHighlighted) {
					highlightIndicatorManager.RemoveHighlight(label);
				}
				ICanvasObject canvasObject = label.Owner != null ? GraphControl.GraphModelManager.GetLabelCanvasObject(label) : null;
				bool wasVisible = false;
				if (canvasObject != null) {
					wasVisible = canvasObject.Visible;
					canvasObject.Visible = false;
					canvasObject.Invalidate();
				}
				EventHandler<TextEventArgs> restoreHandler = null;
				EventHandler<TextEventArgs> adjustHandler = null;
				// Visibility is restored only when the label still has the same canvas object,
				// since the one hidden here may have been replaced during editing.
				restoreHandler = (sender, e) => {
					ICanvasObject current = label.Owner != null ? GraphControl.GraphModelManager.GetLabelCanvasObject(label) : null;
					if (canvasObject != null && current == canvasObject) {
						canvasObject.Visible = wasVisible;
						canvasObject.Invalidate();
					}
					if (wasSelected) {
						selectionIndicatorManager.AddSelection(label);
					}
					if (wasFocused) {
						focusIndicatorManager.FocusedItem = label;
					}
					if (wasHighlighted) {
						highlightIndicatorManager.AddHighlight(label);
					}
					TextEditorInputMode.EditingCanceled -= restoreHandler;
					TextEditorInputMode.TextEdited -= restoreHandler;
				};
				// Subscribed after restoreHandler, so on commit the label is visible again before
				// this check runs; the content rect is updated only for a label still shown and
				// still in the graph.
				adjustHandler = (sender, e) => {
					ICanvasObject current = label.Owner != null ? GraphControl.GraphModelManager.GetLabelCanvasObject(label) : null;
					if (canvasObject != null && current == canvasObject && canvasObject.Visible && graph != null && graph.Contains(label)) {
						AdjustContentRect();
					}
					TextEditorInputMode.TextEdited -= adjustHandler;
				};
				TextEditorInputMode.EditingCanceled += restoreHandler;
				TextEditorInputMode.TextEdited += restoreHandler;
				TextEditorInputMode.TextEdited += adjustHandler;
			}
			OnLabelTextEditingStarted(new LabelEventArgs(label, label.Owner));
		}

		/// <summary>
		/// Fires after the text editor for a label has been opened.
		/// </summary>
		public event EventHandler<LabelEventArgs> LabelTextEditingStarted;

		protected virtual void OnLabelTextEditingStarted([NotNull] LabelEventArgs args)
		{
			if (LabelTextEditingStarted != null) {
				LabelTextEditingStarted(this, args);
			}
		}

		public event EventHandler<LabelEventArgs> LabelTextEditingCanceled;

		protected virtual void OnLabelTextEditingCanceled([NotNull] LabelEventArgs args)
		{
			if (LabelTextEditingCanceled != null) {
				LabelTextEditingCanceled(this, args);
			}
		}

		/// <summary>
		/// Raises ValidateLabelText, then waits for the validated text. Null means rejected and
		/// leaves the label unchanged; any other text is applied through SetLabelText. The task
		/// yields whether text was applied.
		/// </summary>
		[NotNull]
		protected virtual Task<bool> ValidateAndSetLabelText([NotNull] ILabel label, [NotNull] string text)
		{
			var args = new LabelTextValidatingEventArgs(GetChildContext(), label, text);
			OnValidateLabelText(args);
			return TaskCompletion<bool>.Then<string, bool>(args.GetValidatedText(), validatedText => {
				if (validatedText != null) {
					SetLabelText(label, validatedText);
				}
				return validatedText != null;
			}).Task;
		}

		protected virtual void OnValidateLabelText([NotNull] LabelTextValidatingEventArgs args)
		{
			if (ValidateLabelText != null) {
				ValidateLabelText(this, args);
			}
		}

		public event EventHandler<LabelTextValidatingEventArgs> ValidateLabelText;

		/// <summary>
		/// Always adds a new label. Unlike EditOrAddLabel, a label named by a LabelAdding handler
		/// is not edited; such a request falls through to default args, and the handler's style or
		/// parameter values are not used.
		/// </summary>
		[NotNull]
		public virtual Task<ILabel> AddLabel([NotNull] ILabelOwner owner)
		{
			LabelEditingEventArgs args = RaiseLabelAdding(owner);
			if (args.Handled) {
				if (args.Cancel) {
					var completion = new TaskCompletion<ILabel>();
					completion.SetResult(null);
					return completion.Task;
				}
				if (args.Label == null) {
					return AddLabelInternal(args);
				}
			}
			return AddLabelInternal(new LabelEditingEventArgs(GetChildContext(), owner, null));
		}

		/// <summary>
		/// Opens the editor on a temporary SimpleLabel that is not in the graph, with empty text
		/// and the args' or default parameter and style. After commit, the text is validated
		/// against that temporary label, the real label is added through AddLabel, and LabelAdded
		/// fires if one was created. The task yields the new label, or null after cancel, rejection
		/// or a refused add.
		/// </summary>
		[NotNull]
		protected virtual Task<ILabel> AddLabelInternal([NotNull] LabelEditingEventArgs args)
		{
			ILabelOwner owner = args.Owner;
			ILabelModelParameter layoutParameter = args.LayoutParameter ?? Graph.GetDefaultLabelParameter(owner);
			ILabelStyle style = args.Style ?? Graph.GetDefaultLabelStyle(owner);
			SizeD? preferredSize = args.PreferredSize;
			object tag = args.Tag;
			var dummyLabel = new SimpleLabel(owner, string.Empty, layoutParameter);
			SizeD size = preferredSize ?? style.Renderer.GetPreferredSize(dummyLabel, style);
			// The editor area is at least 10 wide and 20 high; a renderer size of 4x12 becomes
			// 10x20.
			dummyLabel.PreferredSize = new SizeD(Math.Max(10d, size.Width), Math.Max(20d, size.Height));

			return TaskCompletion<ILabel>.Then<string, ILabel>(
				TaskCompletion<Task<string>>.ContinueWith<string, string>(OpenLabelEditor(dummyLabel, args.TextEditorInputModeConfigurator), text => {
					if (text != null) {
						var validation = new LabelTextValidatingEventArgs(GetChildContext(), dummyLabel, text);
						OnValidateLabelText(validation);
						return validation.GetValidatedText();
					}
					return TaskCompletion<string>.FromResult(null);
				}).Task,
				text => {
					if (text != null) {
						// preferredSize is the args' value, not the editor size; when it is null,
						// AddLabel computes the size from the entered text.
						ILabel label = AddLabel(owner, text, layoutParameter, style, preferredSize, tag);
						if (label != null) {
							OnLabelAdded(new LabelEventArgs(label, owner));
						}
						return label;
					}
					return null;
				}).Task;
		}

		/// <summary>
		/// Returns null and adds nothing when text is empty while AutoRemoveEmptyLabels is on, or
		/// when the owner is not in the graph. A null preferredSize is computed by the graph from
		/// text, parameter and style. A node owner is then enlarged by AdjustNodeSize to fit its
		/// labels.
		/// </summary>
		[CanBeNull]
		public virtual ILabel AddLabel(
			[NotNull] ILabelOwner labelOwner, 
			[NotNull] string newText,
			[CanBeNull] ILabelModelParameter param = null,
			[CanBeNull] ILabelStyle style = null,
			[CanBeNull] SizeD? preferredSize = null, 
			[CanBeNull] object tag = null)
		{
			ILabel label = null;
			if (labelOwner != null && newText != null && ((newText.Length > 0) || !AutoRemoveEmptyLabels)) {
				if (Graph != null && Graph.Contains(labelOwner)) {
					label = preferredSize.HasValue ? 
						Graph.AddLabel(labelOwner, newText, param, style, preferredSize.Value, tag)
						: Graph.AddLabel(labelOwner, newText, param, style, Graph.CalculateLabelPreferredSize(labelOwner, newText, param, style, tag), tag);

					if (labelOwner is INode) {
						AdjustNodeSize((INode) labelOwner);
					}
				}
			}

			return label;
		}

		/// <summary>
		/// Closes the editor. If <paramref name="saveChanges"/> is true the new text will be applied to the edited label.
		/// </summary>
		public virtual void StopLabelEditing(bool saveChanges) {
			// Without an open editor nothing happens. Discarding first tries Cancel and commits
			// through StopEditing if Cancel returns false; saving commits directly.
			if (TextEditorInputMode.Editing) {
				if (!saveChanges) {
					if (!TextEditorInputMode.Cancel()) {
						TextEditorInputMode.StopEditing();
					}
				} else {
					TextEditorInputMode.StopEditing();
				}
			}
		}

		/// <summary>
		/// A plain click replaces the selection inside one multi-selection bracket, adding
		/// self-loop bends for nodes when enabled; with the multi-selection gesture the item's
		/// selection state is toggled instead. Without a canvas the click counts as plain.
		/// </summary>
		internal override void SelectItem(IInputModeContext context, IModelItem item)
		{
			var canvas = context.CanvasControl;
			if (!(canvas != null && MultiSelectionRecognizer(canvas, canvas.LastInputEvent))) {
				SelectionEventArgs<IModelItem> args = CreateSelectionEventArgs(context);
				OnMultiSelectionStarted(args);
				ClearSelection();
				if (item is INode && AutoSelectSelfloopBends) {
					SelectAllSelfloopBends((INode) item);
				} else {
					SetSelected(item, true);
				}
				OnMultiSelectionFinished(args);
				return;
			}
			SetSelected(item, !GraphSelection.IsSelected(item));
		}

		/// <summary>
		/// Sets the text of <paramref name="label"/> to <paramref name="text"/> and adjusts the size of its owner.
		/// </summary>
		public virtual void SetLabelText([NotNull] ILabel label, [NotNull] string text)
		{
			// Nothing happens when the text is unchanged. A SimpleLabel, such as the temporary
			// label of AddLabelInternal, is changed directly. A graph label becomes a deletion
			// when the new text is empty and AutoRemoveEmptyLabels is on; otherwise its text is
			// set and a node owner is resized if the preferred size changed.
			// OnLabelTextChangedCore runs for every actual change.
			if (label.Text != text) {
				SizeD oldPreferredSize = label.PreferredSize;
				var simpleLabel = label as SimpleLabel;
				if (simpleLabel != null) {
					simpleLabel.Text = text;
					OnLabelTextChanged(new LabelEventArgs(label, label.Owner));
				} else if (Graph != null && Graph.Contains(label)) {
					if (text.Length < 1 && AutoRemoveEmptyLabels) {
						var labelArgs = new LabelEventArgs(label, label.Owner);
						var deletedArgs = new DeletedItemEventArgs(label, GraphItemTypes.Label, labelArgs);
						Graph.Remove(label);
						RaiseDeletedItem(deletedArgs);
						AdjustContentRect();
					} else {
						Graph.SetLabelText(label, text);

						if (label.PreferredSize != oldPreferredSize && label.Owner is INode) {
							var labeledNode = (INode)label.Owner;
							AdjustNodeSize(labeledNode);
						}
						OnLabelTextChanged(new LabelEventArgs(label, label.Owner));
					}
				}
				OnLabelTextChangedCore();
			}
		}

		public event EventHandler<LabelEventArgs> LabelTextChanged;

		/// <summary>
		/// Raises the <see cref="LabelTextChanged"/> event.
		/// </summary>
		protected virtual void OnLabelTextChanged([NotNull] LabelEventArgs args)
		{
			// Not raised when the label was removed for having empty text; DeletedItem is raised
			// for that case instead.
			if (LabelTextChanged != null) {
				LabelTextChanged(this, args);
			}
		}

		/// <summary>
		/// CalculateLabelAwareLayout derives a layout that takes the node's labels into account;
		/// ResizeNode ignores it when it equals the current layout.
		/// </summary>
		public virtual void AdjustNodeSize([NotNull] INode node)
		{
			RectD layout = node.Layout.ToRectD();
			RectD newLayout = node.CalculateLabelAwareLayout(layout, false);
			ResizeNode(node, newLayout);
		}

		public virtual void ResizeNode([NotNull] INode node, RectD layout)
		{
			// A new layout becomes one undo unit, with the content rect updated inside the same
			// edit and displays invalidated after it closes.
			if (layout != node.Layout.ToRectD()) {
				using (Graph.BeginEdit(ResourceStrings.Get("ResizeNode.UndoName"), ResourceStrings.Get("ResizeNode.RedoName"))) {
					NodeLayoutSetter.Get(Graph).SetNodeLayout(GetChildContext(), node, layout);
					AdjustContentRect();
				}
				Graph.InvalidateDisplays();
			}
		}

		/// <summary>
		/// Deletes the selection.
		/// </summary>
		public virtual void DeleteSelection()
		{
			// Brackets the deletion with DeletingSelection and DeletedSelection, which share one
			// args instance. The per-item callback is passed only when DeletedItem has
			// subscribers.
			if (GraphSelection.Count > 0) {
				SelectionEventArgs<IModelItem> args = CreateSelectionEventArgs(GetChildContext());
				OnDeletingSelection(args);
				ClipboardHelper.DeleteSelection(DeletedItem != null ? new Action<DeletedItemEventArgs>(RaiseDeletedItem) : null);
				OnDeletedSelection(args);
			}
		}

		private void RaiseDeletedItem(DeletedItemEventArgs args)
		{
			OnDeletedItem(args);
		}

		protected virtual void OnDeletingSelection([NotNull] SelectionEventArgs<IModelItem> args)
		{
			if (DeletingSelection != null)
				DeletingSelection(this, args);
		}

		protected virtual void OnDeletedItem([NotNull] DeletedItemEventArgs args)
		{
			if (DeletedItem != null)
				DeletedItem(this, args);
		}

		protected virtual void OnDeletedSelection([NotNull] SelectionEventArgs<IModelItem> args)
		{
			if (DeletedSelection != null)
				DeletedSelection(this, args);
		}

		/// <summary>
		/// Fires when the current selection is about to get deleted via 
		/// <see cref="DeleteSelection"/>.
		/// </summary>
		public event EventHandler<SelectionEventArgs<IModelItem>> DeletingSelection;

		/// <summary>
		/// Fires when an item was finally deleted.
		/// </summary>
		public event EventHandler<DeletedItemEventArgs> DeletedItem;

		public event EventHandler<SelectionEventArgs<IModelItem>> DeletedSelection;

		/// <summary>
		/// Both the type mask and the optional predicate must agree; ClipboardHelper calls this for
		/// each candidate item.
		/// </summary>
		protected virtual bool ShouldDelete([NotNull] IModelItem item)
		{
			return DeletableItems.Matches(item) && (DeletablePredicate == null || DeletablePredicate(item));
		}

		protected virtual bool ShouldEditLabel([NotNull] IModelItem item)
		{
			return LabelEditableItems.Matches(item);
		}

		/// <summary>
		/// Created on first read. Unlike HandleInputMode, the installed check comes before the
		/// equality test, so even reassigning the same mode throws while installed.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		public MoveInputMode MoveInputMode
		{
			get {
				if (moveInputMode == null) {
					OnMoveInputModeChanged(null, moveInputMode = CreateMoveInputMode());
				}
				return moveInputMode;
			}
			set {
				if (InputModeContext != null) {
					throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
				}
				if (moveInputMode != value) {
					OnMoveInputModeChanged(moveInputMode, moveInputMode = value);
				}
			}
		}

		/// <summary>
		/// Priorities used by the default child modes: label move 39, move 40, unselected move 41,
		/// bend creation 42, edge creation 45, the three drop modes 70, text editor 100.
		/// </summary>
		[NotNull]
		protected virtual MoveInputMode CreateMoveInputMode()
		{
			var mode = new MoveInputMode();
			mode.Priority = 40;
			return mode;
		}

		/// <summary>
		/// The old mode keeps nothing behind: its handler is cleared, it can no longer hit
		/// anything, and its drag events are detached. The new mode moves the selection through the
		/// shared default handler and hit-testable, with undo, group adjustment and content-rect
		/// updates hooked to its drags.
		/// </summary>
		protected virtual void OnMoveInputModeChanged([CanBeNull] MoveInputMode oldMode, [NotNull] MoveInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.PositionHandler = null;
				oldMode.HitTestable = HitTestables.Never;
				oldMode.DragStarting -= moveUndoSupport.OnDragStarting;
				oldMode.DragFinished -= moveUndoSupport.OnDragFinished;
				oldMode.DragCanceled -= moveUndoSupport.OnDragCanceled;
				oldMode.DragStarting -= moveDragAdjuster.OnDragStarting;
				oldMode.DragFinished -= moveDragAdjuster.OnDragFinished;
				oldMode.DragCanceled -= moveDragAdjuster.OnDragCanceled;
				oldMode.DragStarted -= moveDragAdjuster.OnDragStarted;
				oldMode.DragFinished -= OnDragFinishedAdjustContentRect;
			}
			if (newMode != null) {
				newMode.PositionHandler = DefaultSelectionPositionHandler;
				newMode.HitTestable = DefaultSelectionHitTestable;
				newMode.DragStarting += moveUndoSupport.OnDragStarting;
				newMode.DragFinished += moveUndoSupport.OnDragFinished;
				newMode.DragCanceled += moveUndoSupport.OnDragCanceled;
				newMode.DragStarting += moveDragAdjuster.OnDragStarting;
				newMode.DragFinished += moveDragAdjuster.OnDragFinished;
				newMode.DragCanceled += moveDragAdjuster.OnDragCanceled;
				newMode.DragStarted += moveDragAdjuster.OnDragStarted;
				newMode.DragFinished += OnDragFinishedAdjustContentRect;
			}
		}

		/// <summary>
		/// Same lazy creation and installed check as MoveInputMode.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public MoveInputMode MoveUnselectedInputMode
		{
			get {
				if (moveUnselectedInputMode == null) {
					OnMoveUnselectedInputModeChanged(null, moveUnselectedInputMode = CreateMoveUnselectedInputMode());
				}
				return moveUnselectedInputMode;
			}
			set {
				if (InputModeContext != null) {
					throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
				}
				if (moveUnselectedInputMode != value) {
					OnMoveUnselectedInputModeChanged(moveUnselectedInputMode, moveUnselectedInputMode = value);
				}
			}
		}

		/// <summary>
		/// Starts disabled; once enabled it resolves what to move under the pointer through
		/// QueryUnselectedPositionHandler instead of a fixed position handler.
		/// </summary>
		[NotNull]
		protected virtual MoveInputMode CreateMoveUnselectedInputMode()
		{
			var mode = new MoveInputMode();
			mode.Priority = 41;
			mode.Enabled = false;
			return mode;
		}

		/// <summary>
		/// Same wiring as OnMoveInputModeChanged, using the query event and the unselected
		/// hit-testable together with its own undo and adjuster pair.
		/// </summary>
		protected virtual void OnMoveUnselectedInputModeChanged([CanBeNull] MoveInputMode oldMode, [NotNull] MoveInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.QueryPositionHandler -= QueryUnselectedPositionHandler;
				oldMode.HitTestable = HitTestables.Never;
				oldMode.DragStarting -= moveUnselectedUndoSupport.OnDragStarting;
				oldMode.DragFinished -= moveUnselectedUndoSupport.OnDragFinished;
				oldMode.DragCanceled -= moveUnselectedUndoSupport.OnDragCanceled;
				oldMode.DragStarting -= moveUnselectedDragAdjuster.OnDragStarting;
				oldMode.DragFinished -= moveUnselectedDragAdjuster.OnDragFinished;
				oldMode.DragCanceled -= moveUnselectedDragAdjuster.OnDragCanceled;
				oldMode.DragStarted -= moveUnselectedDragAdjuster.OnDragStarted;
				oldMode.DragFinished -= OnDragFinishedAdjustContentRect;
			}
			if (newMode != null) {
				newMode.QueryPositionHandler += QueryUnselectedPositionHandler;
				newMode.HitTestable = DefaultUnselectedHitTestable;
				newMode.DragStarting += moveUnselectedUndoSupport.OnDragStarting;
				newMode.DragFinished += moveUnselectedUndoSupport.OnDragFinished;
				newMode.DragCanceled += moveUnselectedUndoSupport.OnDragCanceled;
				newMode.DragStarting += moveUnselectedDragAdjuster.OnDragStarting;
				newMode.DragFinished += moveUnselectedDragAdjuster.OnDragFinished;
				newMode.DragCanceled += moveUnselectedDragAdjuster.OnDragCanceled;
				newMode.DragStarted += moveUnselectedDragAdjuster.OnDragStarted;
				newMode.DragFinished += OnDragFinishedAdjustContentRect;
			}
		}

		[DefaultValue(AdjustContentRectPolicy.Union)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public AdjustContentRectPolicy AdjustContentRectPolicy
		{
			get { return adjustContentRectPolicy; }
			set { adjustContentRectPolicy = value; }
		}

		/// <summary>
		/// Uses ContentRectMargins; the UpdateContentRect command can run it with other margins.
		/// </summary>
		public virtual void AdjustContentRect()
		{
			AdjustContentRect(ContentRectMargins);
		}

		/// <summary>
		/// Union grows the content rect to include the graph bounds plus margins and never shrinks
		/// it; when viewport limits are set, they are recomputed from the margin-free content
		/// bounds and the old limits plus margins. Always recomputes the content rect from scratch
		/// through UpdateContentRect, so it may shrink. Never, and any other value, leaves
		/// everything unchanged. Every policy except Never needs a GraphControl.
		/// </summary>
		private void AdjustContentRect(InsetsD margins)
		{
			switch (AdjustContentRectPolicy) {
				default:
					return;
				case AdjustContentRectPolicy.Union:
					RectD contentRect = GraphControl.ContentRect;
					RectD graphBounds = GraphControl.CalculateGraphBounds(GraphControl.Graph) + margins;
					if (GraphControl.HasViewportLimits()) {
						RectD bounds = GraphControl.CalculateContentBounds(default(InsetsD), false);
						GraphControl.InvalidateViewportLimits();
						RectD limits = GraphControl.ViewportLimits + margins;
						GraphControl.ViewportLimits = bounds + limits;
					}
					GraphControl.ContentRect = contentRect + graphBounds;
					return;
				case AdjustContentRectPolicy.Always:
					GraphControl.UpdateContentRect(margins, null);
					return;
				case AdjustContentRectPolicy.Never:
					return;
			}
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public InsetsD ContentRectMargins
		{
			get { return contentRectMargins; }
			set { contentRectMargins = value; }
		}

		/// <summary>
		/// Re-points both handle models; a null selection detaches them and drops their handles.
		/// </summary>
		protected virtual void OnGraphSelectionChanged([CanBeNull] IGraphSelection oldSelection, [NotNull] IGraphSelection newSelection)
		{
			if (reshapeHandles != null) {
				reshapeHandles.Selection = newSelection;
			}
			if (selectionHandles != null) {
				selectionHandles.Selection = newSelection;
			}
		}

		/// <summary>
		/// Gets the graph control instance that this mode instance queries
		/// for its provider instances.
		/// </summary>
		/// <value>The graph control instance or <see langword="null" />.</value>
		[CanBeNull]
		public GraphControl GraphControl
		{
			get { return graphControl; }
		}

		/// <summary>
		/// Moves the SelectionModelChanged subscription from the old control to the new one; the
		/// hook runs with the field already updated.
		/// </summary>
		private void SetGraphControl([CanBeNull] GraphControl graphControl)
		{
			if (this.graphControl != graphControl) {
				if (this.graphControl != null) {
					this.graphControl.SelectionModelChanged -= GraphControlSelectionChangedHandler;
				}
				OnGraphControlChanged(this.graphControl, this.graphControl = graphControl);
				if (this.graphControl != null) {
					this.graphControl.SelectionModelChanged += GraphControlSelectionChangedHandler;
				}
			}
		}

		protected virtual void OnGraphControlChanged([CanBeNull] GraphControl oldGraphControl, [CanBeNull] GraphControl newGraphControl)
		{
		}

		/// <summary>
		/// Forwards a swapped selection model of the control so the handle models follow it.
		/// </summary>
		private void GraphControlSelectionChangedHandler(object sender,
			DependencyPropertyChangedEventArgs e)
		{
			OnGraphSelectionChanged(e.OldValue as IGraphSelection, e.NewValue as IGraphSelection);
		}

		/// <inheritdoc/>
		public override void Install(IInputModeContext context, ConcurrencyController controller)
		{
			// Runs after base.Install, because the steps below use the context and canvas it sets
			// up. The GraphControl is captured only when the canvas is one; then the handle
			// models, snap bindings and helpers are attached.
			base.Install(context, controller);
			GraphControl graphContext = context.CanvasControl as GraphControl;
			if (graphContext != null) {
				SetGraphControl(graphContext);
			}
			OnGraphSelectionChanged(null, GraphSelection);
			InstallSnapContextBinding();
			InstallLabelSnapContextBinding();
			IInputModeContext childContext = GetChildContext();
			((CommandHandlerBase) undoSupport).Install(childContext);
			((CommandHandlerBase) groupingSupport).Install(childContext);
			((CommandHandlerBase) HitTestHelper).Install(childContext);
		}

		protected override void OnDisabled()
		{
			// The helpers follow the mode's enabled state. Because AllowUndoOperations reads
			// undoSupport.Enabled, disabling the mode also makes AllowUndoOperations false, and
			// enabling it sets it back to true.
			undoSupport.Enabled = false;
			groupingSupport.Enabled = false;
			base.OnDisabled();
		}

		protected override void OnEnabled()
		{
			base.OnEnabled();
			undoSupport.Enabled = true;
			groupingSupport.Enabled = true;
		}

		/// <inheritdoc/>
		public override void Uninstall(IInputModeContext context)
		{
			// Tears down in roughly reverse order of Install and calls base.Uninstall last, while
			// the context is still available.
			UninstallSnapContextBinding();
			UninstallLabelSnapContextBinding();
			undoSupport.Cleanup();
			groupingSupport.Cleanup();
			OnGraphSelectionChanged(GraphSelection, null);
			SetGraphControl(null);
			base.Uninstall(context);
		}

		/// <summary>
		/// Replacing the context rebuilds its canvas binding at once.
		/// </summary>
		[CanBeNull]
		[DefaultValue(null)]
		public SnapContext SnapContext
		{
			get { return snapContext; }
			set {
				if (snapContext != value) {
					OnSnapContextChanged(snapContext, snapContext = value);
				}
			}
		}

		protected virtual void OnSnapContextChanged([CanBeNull] SnapContext oldContext, [CanBeNull] SnapContext newContext)
		{
			UninstallSnapContextBinding();
			InstallSnapContextBinding();
		}

		/// <summary>
		/// Without a canvas, that is before Install, no binding is made; Install creates it later.
		/// </summary>
		private void InstallSnapContextBinding()
		{
			if (SnapContext != null && Canvas != null) {
				snapContextBinding = SnapContext.CreateBinding(Canvas);
				snapContextBinding.LookupChain = Canvas.InputModeGroup;
			}
		}

		/// <summary>
		/// The binding's model is replaced by an empty collection so snap results still shown
		/// vanish, and its lookup chain is cleared before the reference is dropped.
		/// </summary>
		private void UninstallSnapContextBinding()
		{
			if (snapContextBinding != null) {
				snapContextBinding.Model = new CollectionModel<ISnapResult>();
				snapContextBinding.LookupChain = null;
				snapContextBinding = null;
			}
		}

		/// <summary>
		/// Same binding lifecycle as SnapContext, but for label snapping.
		/// </summary>
		[CanBeNull]
		[DefaultValue(null)]
		public SnapContext LabelSnapContext
		{
			get { return labelSnapContext; }
			set {
				if (labelSnapContext != value) {
					OnLabelSnapContextChanged(labelSnapContext, labelSnapContext = value);
				}
			}
		}

		protected virtual void OnLabelSnapContextChanged([CanBeNull] SnapContext oldContext, [CanBeNull] SnapContext newContext)
		{
			UninstallLabelSnapContextBinding();
			InstallLabelSnapContextBinding();
		}

		private void InstallLabelSnapContextBinding()
		{
			if (LabelSnapContext != null && Canvas != null) {
				labelSnapContextBinding = LabelSnapContext.CreateBinding(Canvas);
				labelSnapContextBinding.LookupChain = Canvas.InputModeGroup;
			}
		}

		private void UninstallLabelSnapContextBinding()
		{
			if (labelSnapContextBinding != null) {
				labelSnapContextBinding.Model = new CollectionModel<ISnapResult>();
				labelSnapContextBinding.LookupChain = null;
				labelSnapContextBinding = null;
			}
		}

		/// <summary>
		/// Same lazy creation and installed check as HandleInputMode.
		/// </summary>
		[NotNull]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public MoveLabelInputMode MoveLabelInputMode
		{
			get {
				if (moveLabelInputMode == null) {
					OnMoveLabelInputModeChanged(null, moveLabelInputMode = CreateMoveLabelInputMode());
				}
				return moveLabelInputMode;
			}
			set {
				if (moveLabelInputMode != value) {
					if (InputModeContext != null) {
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					}
					OnMoveLabelInputModeChanged(moveLabelInputMode, moveLabelInputMode = value);
				}
			}
		}

		/// <summary>
		/// The new mode's Enabled value is remembered and then overridden by the label bits of
		/// MovableItems; the remembered value is written back when the mode is replaced. Only
		/// labels that pass ShouldMove can be dragged, and every finished drag updates the content
		/// rect.
		/// </summary>
		protected virtual void OnMoveLabelInputModeChanged([CanBeNull] MoveLabelInputMode oldMode, [NotNull] MoveLabelInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.Enabled = moveLabelInputModeWasEnabled;
				oldMode.SetLabelFilter(null);
				oldMode.DragFinished -= OnMoveLabelFinished;
			}
			if (newMode != null) {
				moveLabelInputModeWasEnabled = newMode.Enabled;
				newMode.Enabled = AreLabelsMovable();
				newMode.SetLabelFilter(new Predicate<ILabel>(ShouldMove));
				newMode.DragFinished += OnMoveLabelFinished;
			}
		}

		[NotNull]
		protected virtual MoveLabelInputMode CreateMoveLabelInputMode()
		{
			var mode = new MoveLabelInputMode();
			mode.Priority = 39;
			return mode;
		}

		private void OnMoveLabelFinished(object sender, InputModeEventArgs e)
		{
			AdjustContentRect();
		}

		protected virtual bool ShouldSelectPastedItem([NotNull] IModelItem item)
		{
			return PasteSelectableItems.Matches(item);
		}

		/// <summary>
		/// Stored on groupingSupport. Grouping commands, reparenting through the wrapper and
		/// finding a group parent in CreateNode all require it, and it defaults to false.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(false)]
		public bool AllowGroupingOperations
		{
			get { return groupingSupport.AllowGroupingOperations; }
			set { groupingSupport.AllowGroupingOperations = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowGroupSelection
		{
			get { return groupingSupport.AllowGroupSelection; }
			set { groupingSupport.AllowGroupSelection = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowAdjustGroupNodeSize
		{
			get { return groupingSupport.AllowAdjustGroupNodeSize; }
			set { groupingSupport.AllowAdjustGroupNodeSize = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowUngroupSelection
		{
			get { return groupingSupport.AllowUngroupSelection; }
			set { groupingSupport.AllowUngroupSelection = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowClearSelection
		{
			get { return allowClearSelection; }
			set { allowClearSelection = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowPaste
		{
			get { return ClipboardHelper.AllowPaste; }
			set { ClipboardHelper.AllowPaste = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowDuplicate
		{
			get { return ClipboardHelper.AllowDuplicate; }
			set { ClipboardHelper.AllowDuplicate = value; }
		}

		/// <summary>
		/// Reads and writes undoSupport.Enabled, which OnEnabled and OnDisabled also set.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(true)]
		public bool AllowUndoOperations
		{
			get { return undoSupport.Enabled; }
			set { undoSupport.Enabled = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowReparentNodes
		{
			get { return allowReparentNodes; }
			set { allowReparentNodes = value; }
		}

		[DefaultValue(false)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowReparentToNonGroupNodes
		{
			get { return allowReparentToNonGroupNodes; }
			set { allowReparentToNonGroupNodes = value; }
		}

		/// <summary>
		/// Lets the handler reparent node and raises NodeReparented only when the parent changed.
		/// The old parent and group state are read before the call. If the handler removed the node
		/// from the graph, newParent is taken as the parent that resulted.
		/// </summary>
		private void Reparent(IInputModeContext context, INode node, INode newParent)
		{
			IReparentNodeHandler handler = ReparentNodeHandler;
			IGraph graph = context.GetGraph();
			if (graph == null) {
				graph = Graph;
			}
			INode oldParent = graph.GetParent(node);
			bool wasGroupNode = graph.IsGroupNode(node);
			handler.Reparent(context, node, newParent);
			var parentAfterReparent = graph.Contains(node) ? graph.GetParent(node) : newParent;
			if (parentAfterReparent != oldParent) {
				OnNodeReparented(new NodeReparentedEventArgs(node, oldParent, wasGroupNode));
			}
		}

		/// <summary>
		/// Fires when a node has been moved to another parent.
		/// </summary>
		public event EventHandler<NodeReparentedEventArgs> NodeReparented;

		/// <summary>
		/// Raises the <see cref="NodeReparented"/> event.
		/// </summary>
		/// <param name="args">The argument.</param>
		protected virtual void OnNodeReparented([NotNull] NodeReparentedEventArgs args)
		{
			if (NodeReparented != null) {
				NodeReparented(this, args);
			}
		}

		/// <summary>
		/// Gives the base class and child modes the first chance; only an unconsumed tap or left
		/// click creates a node at the location, after which the current item is cleared and the
		/// event counts as consumed.
		/// </summary>
		internal sealed override bool OnBeforeMouseDown(
			IInputModeContext context, EventArgs sender, PointD location, ModifierKeys modifiers,
			MouseButtons mouseButtons, int clicks)
		{
			bool result = base.OnBeforeMouseDown(context, sender, location, modifiers, mouseButtons, clicks);
			bool isClick = sender is ClickEventArgs;
			bool isLeftDown = sender is TapEventArgs ||
			             (isClick && ((mouseButtons & MouseButtons.Left) == MouseButtons.Left));
			if (!result) {
				if (isLeftDown && TryCreateNode(context, location)) {
					ClearCurrentItem(context);
					return true;
				}
			}
			return result;
		}

		/// <summary>
		/// Editing on double tap needs the item to pass ShouldClick and to be a label or label
		/// owner, and runs through the EditLabel command.
		/// </summary>
		protected override void OnItemDoubleTapped(IModelItem item, TapEventArgs e)
		{
			base.OnItemDoubleTapped(item, e);
			if (e.Handled || !ShouldClick(item)) {
				return;
			}
			if (AllowEditLabelOnDoubleClick && (item is ILabelOwner || item is ILabel)) {
				e.Handled = TryEditLabel(item);
			}
		}

		/// <summary>
		/// Same as the double-tap case, limited to the left mouse button.
		/// </summary>
		protected override void OnItemDoubleClicked(IModelItem item, ClickEventArgs e)
		{
			base.OnItemDoubleClicked(item, e);
			if (e.Handled || !ShouldClick(item)) {
				return;
			}
			if ((e.MouseButtons & MouseButtons.Left) == MouseButtons.Left && AllowEditLabelOnDoubleClick && (item is ILabelOwner || item is ILabel)) {
				e.Handled = TryEditLabel(item);
			}
		}

		/// <summary>
		/// Invokes <see cref="NodeCreator"/> to create a new node at the given location and raises
		/// <see cref="NodeCreated"/> if a node was created.
		/// </summary>
		[CanBeNull]
		public virtual INode CreateNode(PointD location) {
			// The parent is the first group node hit at the location, and only when grouping is
			// allowed; otherwise the node is created at top level. A created node updates the
			// content rect, fires NodeCreated and may become the current item. Returns null when
			// creation is disabled or the callback declined.
			if (nodeCreator != null && AllowCreateNode) {
				INode parent = AllowGroupingOperations ?
					FindItems(location, new[] {GraphItemTypes.Node}, IsGroupNode).FirstOrDefault() as INode
					: null;
				IGraph graph = Graph;
				INode node = nodeCreator(GetChildContext(), graph, location, parent);
				if (node != null) {
					AdjustContentRect();
					OnNodeCreated(new ItemEventArgs<INode>(node));
					if (ShouldSetCurrentItem(node)) {
						SetCurrentItem(node);
					}
				}
				return node;
			}
			return null;
		}

		/// <summary>
		/// Raises the <see cref="NodeCreated"/> event.
		/// </summary>
		protected virtual void OnNodeCreated([NotNull] ItemEventArgs<INode> args)
		{
			if (NodeCreated != null) {
				NodeCreated(this, args);
			}
		}

		/// <summary>
		/// Fires after a new node has been created. 
		/// </summary>
		public event EventHandler<ItemEventArgs<INode>> NodeCreated;

		/// <summary>
		/// Gets or sets a value indicating whether new node may be created by a mouse interaction.
		/// </summary>
		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowCreateNode
		{
			get { return allowCreateNode; }
			set { allowCreateNode = value; }
		}

		/// <summary>
		/// Reports true while the bend mode has not been created. Setting false before creation
		/// creates the mode through the property just to disable it; setting true before creation
		/// leaves the default mode to be created later.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(true)]
		public bool AllowCreateBend
		{
			get { return createBendInputMode == null || createBendInputMode.Enabled; }
			set {
				if (createBendInputMode == null) {
					if (!value) {
						CreateBendInputMode.Enabled = false;
					}
				} else {
					createBendInputMode.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Same lazy pattern as AllowCreateBend, applied to the edge creation mode.
		/// </summary>
		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowCreateEdge
		{
			get { return createEdgeInputMode == null || createEdgeInputMode.Enabled; }
			set {
				if (createEdgeInputMode == null) {
					if (!value) {
						CreateEdgeInputMode.Enabled = false;
					}
				} else {
					createEdgeInputMode.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Reverses the selected edges in one undo unit; edges failing ShouldReverseEdge are
		/// skipped.
		/// </summary>
		public virtual void ReverseSelectedEdges()
		{
			ReverseEdges(GraphSelection.SelectedEdges);
		}

		public virtual void ReverseEdges([NotNull] IEnumerable<IEdge> edges)
		{
			// A separate enumerator checks for emptiness first, so an empty input opens no undo
			// unit; edges is therefore enumerated twice.
			if (edges.GetEnumerator().MoveNext()) {
				using (Graph.BeginEdit(ResourceStrings.Get("ReverseEdge.UndoName"), ResourceStrings.Get("ReverseEdge.RedoName"))) {
					foreach (IEdge edge in edges) {
						if (ShouldReverseEdge(edge)) {
							ReverseEdge(edge);
						}
					}
				}
			}
		}

		/// <summary>
		/// After Graph.Reverse the edge's TargetPort is the former source port and its SourcePort
		/// the former target, so EdgePortsChanged gets the ports as they were before: for an edge
		/// from A to B, the arguments are A then B.
		/// </summary>
		public virtual void ReverseEdge([NotNull] IEdge edge)
		{
			Graph.Reverse(edge);
			OnEdgePortsChanged(new EdgeEventArgs(edge, edge.TargetPort, edge.SourcePort, null, null));
		}

		/// <summary>
		/// Depends only on AllowReverseEdge; overrides can decide per edge.
		/// </summary>
		protected virtual bool ShouldReverseEdge([NotNull] IEdge edge)
		{
			return AllowReverseEdge;
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowReverseEdge
		{
			get { return allowReverseEdge; }
			set { allowReverseEdge = value; }
		}

		/// <summary>
		/// Reports port changes made elsewhere, but only while installed and only for edges still
		/// in the graph.
		/// </summary>
		internal void RaiseEdgePortsChanged(EdgeEventArgs args)
		{
			if (InputModeContext != null) {
				IGraph graph = Graph;
				if (graph != null && graph.Contains(args.Item)) {
					OnEdgePortsChanged(args);
				}
			}
		}

		protected virtual void OnEdgePortsChanged([NotNull] EdgeEventArgs args)
		{
			if (EdgePortsChanged != null) {
				EdgePortsChanged(this, args);
			}
		}

		public event EventHandler<EdgeEventArgs> EdgePortsChanged;

		/// <summary>
		/// The four z-order methods act on the whole selection and do nothing when it is empty.
		/// </summary>
		public virtual void RaiseSelection()
		{
			if (GraphControl.Selection.Count > 0) {
				GraphControl.GraphModelManager.Raise(GraphControl.Selection);
			}
		}

		public virtual void LowerSelection()
		{
			if (GraphControl.Selection.Count > 0) {
				GraphControl.GraphModelManager.Lower(GraphControl.Selection);
			}
		}

		public virtual void ToFrontSelection()
		{
			if (GraphControl.Selection.Count > 0) {
				GraphControl.GraphModelManager.ToFront(GraphControl.Selection);
			}
		}

		public virtual void ToBackSelection()
		{
			if (GraphControl.Selection.Count > 0) {
				GraphControl.GraphModelManager.ToBack(GraphControl.Selection);
			}
		}

		/// <summary>
		/// See the nodeCreator field; hidden from designer serialization because it holds a
		/// delegate.
		/// </summary>
		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NodeCreationCallback NodeCreator
		{
			get { return nodeCreator; }
			set { nodeCreator = value; }
		}

		/// <summary>
		/// Counts as success only when CreateNode returned a node.
		/// </summary>
		protected virtual bool TryCreateNode([NotNull] IInputModeContext context, PointD location)
		{
			return CreateNode(location) != null;
		}

		/// <summary>
		/// Routes through the EditLabel command with the item as parameter, so double-clicks obey
		/// the same CanExecute rules as the keyboard command.
		/// </summary>
		protected virtual bool TryEditLabel([NotNull] IModelItem item)
		{
			if (GraphCommands.EditLabel.CanExecute(item, GraphControl)) {
				GraphCommands.EditLabel.Execute(item, GraphControl);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds the node and every bend of its self-loops to the selection inside one bracket; the
		/// existing selection is kept. A self-loop may be listed twice among all adjacent edges,
		/// and selecting its bends again changes nothing.
		/// </summary>
		public virtual void SelectAllSelfloopBends([NotNull] INode node)
		{
			SelectionEventArgs<IModelItem> args = CreateSelectionEventArgs(null);
			OnMultiSelectionStarted(args);
			SetSelected(node, true);
			foreach (IEdge edge in Graph.EdgesAt(node, AdjacencyTypes.All)) {
				if (edge.SourcePort.Owner == edge.TargetPort.Owner) {
					foreach (IBend bend in edge.Bends) {
						SetSelected(bend, true);
					}
				}
			}
			OnMultiSelectionFinished(args);
		}

		/// <summary>
		/// The properties create missing child modes on first read and are marked NotNull, so the
		/// default modes are always added; the null checks cover overrides returning null.
		/// </summary>
		internal override void AddConcurrentModes()
		{
			base.AddConcurrentModes();
			if (HandleInputMode != null) {
				Add(HandleInputMode);
			}
			if (MoveInputMode != null) {
				Add(MoveInputMode);
			}
			if (MoveUnselectedInputMode != null) {
				Add(MoveUnselectedInputMode);
			}
			if (CreateEdgeInputMode != null) {
				Add(CreateEdgeInputMode);
			}
			if (CreateBendInputMode != null) {
				Add(CreateBendInputMode);
			}
			if (MoveLabelInputMode != null) {
				Add(MoveLabelInputMode);
			}
			if (TextEditorInputMode != null) {
				Add(TextEditorInputMode);
			}
			if (NodeDropInputMode != null) {
				Add(NodeDropInputMode);
			}
			if (LabelDropInputMode != null) {
				Add(LabelDropInputMode);
			}
			if (PortDropInputMode != null) {
				Add(PortDropInputMode);
			}
		}

		/// <summary>
		/// Reading the properties here can also create a mode that was never added, before removing
		/// it.
		/// </summary>
		internal override void RemoveConcurrentModes()
		{
			Remove(HandleInputMode);
			Remove(MoveInputMode);
			Remove(CreateEdgeInputMode);
			Remove(CreateBendInputMode);
			Remove(MoveLabelInputMode);
			Remove(MoveUnselectedInputMode);
			Remove(TextEditorInputMode);
			Remove(NodeDropInputMode);
			Remove(LabelDropInputMode);
			Remove(PortDropInputMode);
			base.RemoveConcurrentModes();
		}

		/// <summary>
		/// Same lazy creation and installed check as HandleInputMode.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		public TextEditorInputMode TextEditorInputMode
		{
			get {
				if (textEditorInputMode == null) {
					OnTextEditorInputModeChanged(null, textEditorInputMode = CreateTextEditorInputMode());
				}
				return textEditorInputMode;
			}
			set {
				if (textEditorInputMode != value) {
					if (InputModeContext != null) {
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					}
					OnTextEditorInputModeChanged(textEditorInputMode, textEditorInputMode = value);
				}
			}
		}

		protected virtual void OnTextEditorInputModeChanged([CanBeNull] TextEditorInputMode oldMode, [NotNull] TextEditorInputMode newMode)
		{
		}

		/// <summary>
		/// AutoStartEditing is off, so the editor opens only when OpenLabelEditor sets Editing.
		/// </summary>
		[NotNull]
		protected virtual TextEditorInputMode CreateTextEditorInputMode()
		{
			var mode = new TextEditorInputMode();
			mode.Priority = 100;
			mode.AutoStartEditing = false;
			return mode;
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		public CreateEdgeInputMode CreateEdgeInputMode
		{
			get {
				if (createEdgeInputMode == null) {
					OnCreateEdgeInputModeChanged(null, createEdgeInputMode = CreateCreateEdgeInputMode());
				}
				return createEdgeInputMode;
			}
			set {
				if (createEdgeInputMode != value) {
					if (InputModeContext != null) {
						throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
					}
					OnCreateEdgeInputModeChanged(createEdgeInputMode, createEdgeInputMode = value);
				}
			}
		}

		/// <summary>
		/// Every created edge updates the content rect through the same handler used for drag ends.
		/// </summary>
		protected virtual void OnCreateEdgeInputModeChanged([CanBeNull] CreateEdgeInputMode oldMode, [NotNull] CreateEdgeInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.EdgeCreated -= OnDragFinishedAdjustContentRect;
			}
			if (newMode != null) {
				newMode.EdgeCreated += OnDragFinishedAdjustContentRect;
			}
		}

		/// <summary>
		/// Shared by drag, edge creation and label move events; the arguments are not used.
		/// </summary>
		private void OnDragFinishedAdjustContentRect(object sender, EventArgs e)
		{
			AdjustContentRect();
		}

		[NotNull]
		protected virtual CreateEdgeInputMode CreateCreateEdgeInputMode()
		{
			var mode = new CreateEdgeInputMode();
			mode.Priority = 45;
			return mode;
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AutoRemoveEmptyLabels
		{
			get { return autoRemoveEmptyLabels; }
			set { autoRemoveEmptyLabels = value; }
		}

		[DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AutoSelectSelfloopBends
		{
			get { return autoSelectSelfloopBends; }
			set { autoSelectSelfloopBends = value; }
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[DefaultValue(true)]
		public bool HideLabelDuringEditing
		{
			get { return hideLabelDuringEditing; }
			set { hideLabelDuringEditing = value; }
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		public CreateBendInputMode CreateBendInputMode
		{
			get {
				if (createBendInputMode == null) {
					OnCreateBendInputModeChanged(null, createBendInputMode = CreateCreateBendInputMode());
				}
				return createBendInputMode;
			}
			set {
				if (InputModeContext != null) {
					throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
				}
				if (createBendInputMode != value) {
					OnCreateBendInputModeChanged(createBendInputMode, createBendInputMode = value);
				}
			}
		}

		protected virtual void OnCreateBendInputModeChanged([CanBeNull] CreateBendInputMode oldMode, [NotNull] CreateBendInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.BendCreated -= OnBendCreated;
			}
			if (newMode != null) {
				newMode.BendCreated += OnBendCreated;
			}
		}

		/// <summary>
		/// Selects a new bend and starts dragging it. If the bend mode drags the bend itself,
		/// dragging just starts. Otherwise a listener on HandleInputMode removes the bend if that
		/// drag is canceled, and stops listening at once if no drag started, so a bend without a
		/// drag stays in the graph.
		/// </summary>
		protected virtual void OnBendCreated([NotNull] object sender, [NotNull] ItemEventArgs<IBend> e)
		{
			IBend bend = e.Item;
			if (bend != null) {
				var bendMode = sender as CreateBendInputMode;
				if (bendMode != null && bendMode.HandlesDrag(bend)) {
					BeginBendDrag(bend);
					return;
				}
				var dragListener = new CreatedBendDragListener(bend, Graph);
				dragListener.Register(HandleInputMode);
				try {
					BeginBendDrag(bend);
				} finally {
					dragListener.Finish();
				}
			}
		}

		/// <summary>
		/// Replaces the selection with the bend and, when the handle mode is enabled and exactly
		/// one handle is present (the bend's own), starts dragging that handle.
		/// </summary>
		public virtual void BeginBendDrag([NotNull] IBend bend)
		{
			SelectionEventArgs<IModelItem> args = CreateSelectionEventArgs(null);
			OnMultiSelectionStarted(args);
			ClearSelection();
			SetSelected(bend, true);
			OnMultiSelectionFinished(args);
			if (HandleInputMode.Enabled) {
				var handles = HandleInputMode.Handles;
				IEnumerator<IHandle> enumerator = handles.GetEnumerator();
				if (handles.Count == 1 && enumerator.MoveNext()) {
					HandleInputMode.BeginDragging(enumerator.Current);
				}
			}
		}

		[NotNull]
		protected virtual CreateBendInputMode CreateCreateBendInputMode()
		{
			var mode = new CreateBendInputMode();
			mode.Priority = 42;
			return mode;
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		public NodeDropInputMode NodeDropInputMode
		{
			get {
				if (nodeDropInputMode == null) {
					OnNodeDropInputModeChanged(null, nodeDropInputMode = CreateNodeDropInputMode());
				}
				return nodeDropInputMode;
			}
			set {
				if (InputModeContext != null) {
					throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
				}
				if (nodeDropInputMode != value) {
					OnNodeDropInputModeChanged(nodeDropInputMode, nodeDropInputMode = value);
				}
			}
		}

		/// <summary>
		/// The three drop modes start disabled, share priority 70 and must be enabled to accept
		/// drops.
		/// </summary>
		[NotNull]
		protected virtual NodeDropInputMode CreateNodeDropInputMode()
		{
			var mode = new NodeDropInputMode {Enabled = false};
			mode.Priority = 70;
			return mode;
		}

		protected virtual void OnNodeDropInputModeChanged([CanBeNull] NodeDropInputMode oldMode, [NotNull] NodeDropInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.ItemCreated -= OnNodeDropped;
			}
			if (newMode != null) {
				newMode.ItemCreated += OnNodeDropped;
			}
		}

		/// <summary>
		/// NodeCreated fires for every dropped node; only a node that ended up in the graph updates
		/// the content rect and may become the current item.
		/// </summary>
		protected virtual void OnNodeDropped([NotNull] object sender, [NotNull] ItemEventArgs<INode> e)
		{
			INode node = e.Item;
			IGraph graph = Graph;
			if (graph != null && graph.Contains(node)) {
				AdjustContentRect();
				OnNodeCreated(e);
				if (ShouldSetCurrentItem(node)) {
					SetCurrentItem(node);
				}
			} else {
				OnNodeCreated(e);
			}
		}

		[NotNull]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public LabelDropInputMode LabelDropInputMode
		{
			get {
				if (labelDropInputMode == null) {
					OnLabelDropInputModeChanged(null, labelDropInputMode = CreateLabelDropInputMode());
				}
				return labelDropInputMode;
			}
			set {
				if (InputModeContext != null) {
					throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
				}
				if (labelDropInputMode != value) {
					OnLabelDropInputModeChanged(labelDropInputMode, labelDropInputMode = value);
				}
			}
		}

		[NotNull]
		protected virtual LabelDropInputMode CreateLabelDropInputMode()
		{
			var mode = new LabelDropInputMode {Enabled = false};
			mode.Priority = 70;
			return mode;
		}

		protected virtual void OnLabelDropInputModeChanged([CanBeNull] LabelDropInputMode oldMode, [NotNull] LabelDropInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.ItemCreated -= OnLabelDropped;
			}
			if (newMode != null) {
				newMode.ItemCreated += OnLabelDropped;
			}
		}

		/// <summary>
		/// Same pattern as OnNodeDropped, but raises LabelAdded for the dropped label.
		/// </summary>
		protected virtual void OnLabelDropped([NotNull] object sender, [NotNull] ItemEventArgs<ILabel> e)
		{
			ILabel label = e.Item;
			IGraph graph = Graph;
			if (graph != null && graph.Contains(label)) {
				AdjustContentRect();
				OnLabelAdded(new LabelEventArgs(e.Item, e.Item.Owner));
				if (ShouldSetCurrentItem(label)) {
					SetCurrentItem(label);
				}
			} else {
				OnLabelAdded(new LabelEventArgs(e.Item, e.Item.Owner));
			}
		}

		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		public PortDropInputMode PortDropInputMode
		{
			get {
				if (portDropInputMode == null) {
					OnPortDropInputModeChanged(null, portDropInputMode = CreatePortDropInputMode());
				}
				return portDropInputMode;
			}
			set {
				if (InputModeContext != null) {
					throw new NotSupportedException("Changing the mode while this mode is Installed is not supported.");
				}
				if (portDropInputMode != value) {
					OnPortDropInputModeChanged(portDropInputMode, portDropInputMode = value);
				}
			}
		}

		[NotNull]
		protected virtual PortDropInputMode CreatePortDropInputMode()
		{
			var mode = new PortDropInputMode {Enabled = false};
			mode.Priority = 70;
			return mode;
		}

		protected virtual void OnPortDropInputModeChanged([CanBeNull] PortDropInputMode oldMode, [NotNull] PortDropInputMode newMode)
		{
			if (oldMode != null) {
				oldMode.ItemCreated -= OnPortDropped;
			}
			if (newMode != null) {
				newMode.ItemCreated += OnPortDropped;
			}
		}

		/// <summary>
		/// Same pattern as OnNodeDropped, but raises PortAdded for the dropped port.
		/// </summary>
		protected virtual void OnPortDropped([NotNull] object sender, [NotNull] ItemEventArgs<IPort> e)
		{
			IPort port = e.Item;
			IGraph graph = Graph;
			if (graph != null && graph.Contains(port)) {
				AdjustContentRect();
				OnPortAdded(new PortEventArgs(e.Item, e.Item.Owner));
				if (ShouldSetCurrentItem(port)) {
					SetCurrentItem(port);
				}
			} else {
				OnPortAdded(new PortEventArgs(e.Item, e.Item.Owner));
			}
		}

		protected virtual void OnPortAdded([NotNull] PortEventArgs args)
		{
			if (PortAdded != null) {
				PortAdded(this, args);
			}
		}

		public event EventHandler<PortEventArgs> PortAdded;

		/// <summary>
		/// Checked by both handle models whenever an item is selected or handles are requeried.
		/// </summary>
		protected virtual bool ShouldShowHandles([NotNull] IModelItem item)
		{
			return ShowHandleItems.Matches(item);
		}

		/// <summary>
		/// Used for unselected moves, as the label filter of MoveLabelInputMode, and by the
		/// internal helpers below.
		/// </summary>
		protected virtual bool ShouldMove([NotNull] IModelItem item)
		{
			return MovableItems.Matches(item);
		}

		internal bool ShouldMoveNonLabel(IModelItem item)
		{
			return ShouldMove(item) && !GraphItemTypes.Label.Matches(item);
		}

		internal bool IsMovable(IModelItem item)
		{
			return ShouldMove(item);
		}

		/// <summary>
		/// True when any label bit is set in MovableItems.
		/// </summary>
		private bool AreLabelsMovable()
		{
			return (MovableItems & GraphItemTypes.Label) != 0;
		}

		/// <summary>
		/// Without a WaitInputMode the getter reports false and the setter has no effect.
		/// </summary>
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public virtual bool Waiting
		{
			get { return WaitInputMode != null && WaitInputMode.Waiting; }
			set {
				if (WaitInputMode != null) {
					WaitInputMode.Waiting = value;
				}
			}
		}

		public event EventHandler<LabelEditingEventArgs> LabelAdding;

		/// <summary>
		/// Handlers run from the last subscribed to the first, and the loop stops as soon as one
		/// marks the request handled, so a newer subscriber can overrule older ones.
		/// </summary>
		protected virtual void OnLabelAdding([NotNull] LabelEditingEventArgs args)
		{
			if (LabelAdding != null) {
				Delegate[] handlers = LabelAdding.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0; i--) {
					if (args.Handled) {
						return;
					}
					((EventHandler<LabelEditingEventArgs>) handlers[i])(this, args);
				}
			}
		}

		public event EventHandler<LabelEditingEventArgs> LabelEditing;

		/// <summary>
		/// Same reverse order and early stop as OnLabelAdding.
		/// </summary>
		protected virtual void OnLabelEditing([NotNull] LabelEditingEventArgs args)
		{
			if (LabelEditing != null) {
				Delegate[] handlers = LabelEditing.GetInvocationList();
				for (int i = handlers.Length - 1; i >= 0; i--) {
					if (args.Handled) {
						return;
					}
					((EventHandler<LabelEditingEventArgs>) handlers[i])(this, args);
				}
			}
		}

		/// <summary>
		/// Called by ClipboardHelper for each pasted item; the item is selected only if
		/// ShouldSelectItem allows it.
		/// </summary>
		private void OnClipboardItemPasted(object sender, ItemEventArgs<IModelItem> e)
		{
			if (ShouldSelectItem(e.Item)) {
				SetSelected(e.Item, true);
			}
		}

		/// <summary>
		/// These two forward the clipboard's selection bracket, so a paste changes the selection
		/// inside one multi-selection bracket.
		/// </summary>
		private void OnClipboardSelectionChanging(object sender, SelectionEventArgs<IModelItem> e)
		{
			OnMultiSelectionStarted(e);
		}

		private void OnClipboardSelectionChanged(object sender, SelectionEventArgs<IModelItem> e)
		{
			OnMultiSelectionFinished(e);
		}

		/// <summary>
		/// Filter for the first pass of EditSelectionLabel: editable items that are labels.
		/// </summary>
		private bool IsEditableLabel(IModelItem item)
		{
			return ShouldEditLabel(item) && item is ILabel;
		}

		private bool IsLabelEditable(IModelItem item)
		{
			return ShouldEditLabel(item);
		}

		private bool IsLabelAddable(IModelItem item)
		{
			return item is ILabelOwner && ShouldAddLabel(item);
		}

		/// <summary>
		/// Only used with a node-only type filter in CreateNode, so the cast receives nodes.
		/// </summary>
		private bool IsGroupNode(IModelItem item)
		{
			return Graph.IsGroupNode((INode) item);
		}

		/// <summary>
		/// The IReparentNodeHandler that child modes see. The three queries return false unless
		/// both AllowReparentNodes and AllowGroupingOperations are set, and otherwise ask the
		/// current ReparentNodeHandler. Reparent itself is not gated; it goes through
		/// GraphEditorInputMode.Reparent so NodeReparented fires.
		/// </summary>
		private sealed class ReparentHandlerWrapper : IReparentNodeHandler
		{
			private readonly GraphEditorInputMode inputMode;

			public ReparentHandlerWrapper(GraphEditorInputMode inputMode)
			{
				this.inputMode = inputMode;
			}

			public bool IsReparentGesture(IInputModeContext context, INode node)
			{
				IReparentNodeHandler handler = inputMode.ReparentNodeHandler;
				if (inputMode.AllowReparentNodes && inputMode.AllowGroupingOperations) {
					return handler.IsReparentGesture(context, node);
				}
				return false;
			}

			public bool ShouldReparent(IInputModeContext context, INode node)
			{
				IReparentNodeHandler handler = inputMode.ReparentNodeHandler;
				if (inputMode.AllowReparentNodes && inputMode.AllowGroupingOperations) {
					return handler.ShouldReparent(context, node);
				}
				return false;
			}

			public bool IsValidParent(IInputModeContext context, INode node, INode newParent)
			{
				IReparentNodeHandler handler = inputMode.ReparentNodeHandler;
				if (inputMode.AllowReparentNodes && inputMode.AllowGroupingOperations) {
					return handler.IsValidParent(context, node, newParent);
				}
				return false;
			}

			public void Reparent(IInputModeContext context, INode node, INode newParent)
			{
				inputMode.Reparent(context, node, newParent);
			}
		}

		/// <summary>
		/// Watches the handle drag of a freshly created bend: a canceled drag removes the bend, and
		/// a finished or canceled drag unsubscribes the listener.
		/// </summary>
		private sealed class CreatedBendDragListener
		{
			private readonly IBend bend;
			private readonly IGraph graph;
			private bool dragStarted;
			private HandleInputMode handleInputMode;

			public CreatedBendDragListener(IBend bend, IGraph graph)
			{
				this.bend = bend;
				this.graph = graph;
			}

			public void Register(HandleInputMode mode)
			{
				handleInputMode = mode;
				mode.DragStarted += OnDragStarted;
				mode.DragCanceled += OnDragCanceled;
				mode.DragFinished += OnDragFinished;
			}

			private void OnDragFinished(object sender, InputModeEventArgs e)
			{
				Unregister();
			}

			/// <summary>
			/// Unsubscribes first, then removes the bend if it is still in the graph.
			/// </summary>
			private void OnDragCanceled(object sender, InputModeEventArgs e)
			{
				Unregister();
				if (graph.Contains(bend)) {
					graph.Remove(bend);
				}
			}

			private void OnDragStarted(object sender, InputModeEventArgs e)
			{
				dragStarted = true;
			}

			/// <summary>
			/// Called right after BeginBendDrag returns. If no drag started, nothing will end one,
			/// so the listener is detached here; otherwise it stays until the drag finishes or is
			/// canceled.
			/// </summary>
			public void Finish()
			{
				if (!dragStarted) {
					Unregister();
				}
			}

			private void Unregister()
			{
				handleInputMode.DragStarted -= OnDragStarted;
				handleInputMode.DragCanceled -= OnDragCanceled;
				handleInputMode.DragFinished -= OnDragFinished;
			}
		}

		/// <summary>
		/// Collects the handles of the selected items, kept in step with the selection through
		/// ItemSelectionChanged. An item's handles come from its IHandleProvider, or for a bend
		/// without one, from its IHandle wrapped as a center handle. itemHandles records which
		/// handles belong to which item so they can be removed again.
		/// </summary>
		private class SelectionHandleModel : CollectionModel<IHandle>
		{
			private IGraphSelection selection;
			private GraphEditorInputMode inputMode;
			private readonly LookupMap<IModelItem, IEnumerable<IHandle>> itemHandles;
			private readonly HandleCollectionModel<IBend> bendHandles;

			public SelectionHandleModel(IGraphSelection selection, GraphEditorInputMode inputMode)
			{
				itemHandles = new LookupMap<IModelItem, IEnumerable<IHandle>>();
				bendHandles = new HandleCollectionModel<IBend>();
				this.inputMode = inputMode;
				// Going through the property subscribes to the selection and adds handles for
				// items that are already selected.
				Selection = selection;
			}

			public IGraphSelection Selection
			{
				get { return selection; }
				set {
					if (selection != value) {
						if (selection != null) {
							selection.ItemSelectionChanged -= OnItemSelectionChanged;
							foreach (IModelItem item in selection) {
								RemoveItemHandles(item);
							}
						}
						selection = value;
						if (selection != null) {
							selection.ItemSelectionChanged += OnItemSelectionChanged;
							foreach (IModelItem item in selection) {
								AddItemHandles(item);
							}
						}
					}
				}
			}

			/// <summary>
			/// Removes and re-adds each selected item's handles, so changes in ShouldShowHandles or
			/// in the providers take effect.
			/// </summary>
			internal void Requery()
			{
				if (selection != null) {
					foreach (IModelItem item in selection) {
						RemoveItemHandles(item);
						AddItemHandles(item);
					}
				}
			}

			private void OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs<IModelItem> e)
			{
				if (e.ItemSelected) {
					AddItemHandles(e.Item);
					return;
				}
				RemoveItemHandles(e.Item);
			}

			/// <summary>
			/// Items for which no handles result get no entry in itemHandles.
			/// </summary>
			private void AddItemHandles(IModelItem item)
			{
				IEnumerable<IHandle> handles = GetHandles(inputMode.InputModeContext, item);
				if (handles != null) {
					var list = new List<IHandle>();
					foreach (IHandle handle in handles) {
						Add(handle);
						list.Add(handle);
					}
					if (list.Count > 0) {
						itemHandles[item] = list;
					}
				}
			}

			/// <summary>
			/// The handles recorded for the item leave the collection, a bend's wrapper is
			/// released, and the map entry is removed in every case.
			/// </summary>
			private void RemoveItemHandles(IModelItem item)
			{
				IEnumerable<IHandle> handles = itemHandles[item];
				if (handles != null) {
					foreach (IHandle handle in handles) {
						Remove(handle);
					}
					var bend = item as IBend;
					if (bend != null) {
						bendHandles.RemoveHandles(bend);
					}
				}
				itemHandles.Remove(item);
			}

			/// <summary>
			/// Returns null when the item should not show handles or has nothing to offer. An
			/// IHandleProvider takes precedence over the bend fallback.
			/// </summary>
			private IEnumerable<IHandle> GetHandles(IInputModeContext context, IModelItem item)
			{
				if (!inputMode.ShouldShowHandles(item)) {
					return null;
				}
				var handleProvider = item.Lookup<IHandleProvider>();
				if (handleProvider != null) {
					return handleProvider.GetHandles(context);
				}
				var bend = item as IBend;
				if (bend != null) {
					var handle = item.Lookup<IHandle>();
					if (handle == null) {
						return null;
					}
					// bendHandles creates the wrapper and records it under the bend so
					// RemoveItemHandles can release it later.
					IHandle wrapped = bendHandles.CreateHandle(HandlePositions.Center, handle);
					bendHandles.SetHandles(bend, new[] {wrapped});
					return new SingleItemList<IHandle>(wrapped);
				}
				return null;
			}
		}

		/// <summary>
		/// Keeps the reshape handles of the selected items, up to one per compass position, built
		/// from each item's IReshapeHandleProvider and kept in step with the selection.
		/// </summary>
		private sealed class SelectionReshapeHandleModel : HandleCollectionModel<IModelItem>
		{
			/// <summary>
			/// The order in which positions are queried, and thus the order of an item's handles:
			/// for an available mask of NorthEast and South, South comes before NorthEast.
			/// </summary>
			private static readonly HandlePositions[] HandleOrder = {
				HandlePositions.North, HandlePositions.South, HandlePositions.West, HandlePositions.East,
				HandlePositions.NorthEast, HandlePositions.SouthWest, HandlePositions.NorthWest, HandlePositions.SouthEast
			};

			private readonly GraphEditorInputMode inputMode;
			private IGraphSelection selection;

			public SelectionReshapeHandleModel(IGraphSelection selection, GraphEditorInputMode inputMode)
			{
				this.inputMode = inputMode;
				// Going through the property subscribes to the selection and adds reshape handles
				// for items already selected that pass ShouldShowHandles.
				Selection = selection;
			}

			public IGraphSelection Selection
			{
				get { return selection; }
				set {
					if (selection != value) {
						if (selection != null) {
							selection.ItemSelectionChanged -= OnItemSelectionChanged;
							foreach (IModelItem item in selection) {
								RemoveHandles(item);
							}
						}
						selection = value;
						if (selection != null) {
							selection.ItemSelectionChanged += OnItemSelectionChanged;
							foreach (IModelItem item in selection) {
								if (inputMode.ShouldShowHandles(item)) {
									AddReshapeHandles(item);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Same remove-and-re-add pass as SelectionHandleModel.Requery, applying
			/// ShouldShowHandles again.
			/// </summary>
			internal void Requery()
			{
				if (selection != null) {
					foreach (IModelItem item in selection) {
						RemoveHandles(item);
						if (inputMode.ShouldShowHandles(item)) {
							AddReshapeHandles(item);
						}
					}
				}
			}

			private void OnItemSelectionChanged(object sender, ItemSelectionChangedEventArgs<IModelItem> e)
			{
				IModelItem item = e.Item;
				if (e.ItemSelected) {
					if (inputMode.ShouldShowHandles(item)) {
						AddReshapeHandles(item);
					}
				} else {
					RemoveHandles(item);
				}
			}

			/// <summary>
			/// Builds one handle per position in HandleOrder whose bit is set in the provider's
			/// available mask, each wrapped by CreateHandle with its position.
			/// </summary>
			private void AddReshapeHandles(IModelItem item)
			{
				IHandle[] handles = null;
				var provider = item.Lookup<IReshapeHandleProvider>();
				if (provider != null) {
					HandlePositions available = provider.GetAvailableHandles(inputMode.InputModeContext);
					// One handle per position listed in HandleOrder that is set in the mask.
					var handleList = new List<IHandle>(HandleOrder.Length);
					foreach (HandlePositions position in HandleOrder) {
						// The position is tested as a flag mask, so it counts as available only if
						// all of its bits are set.
						if ((available & position) == position) {
							IHandle handle = provider.GetHandle(inputMode.InputModeContext, position);
							handleList.Add(CreateHandle(position, handle));
						}
					}
					handles = handleList.ToArray();
				}
				// An item without a provider gets null here as its handle array.
				SetHandles(item, handles);
			}
		}
	}
}
