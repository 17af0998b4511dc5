/*
 * Provides table-aware context objects, an input mode that drops a dragged row or column into a
 * table, handle providers for edge ends and port owners, and ready-made edge reconnection
 * candidate providers. A stripe drop runs in a fixed order. OnDragEntered creates a
 * ReparentStripePositionHandler and records its start location, SetDragLocation forwards each move
 * to it, and AdjustEffect asks it for the current gesture. OnDragDropped then finishes the drag
 * through a context whose IReparentStripeHandler is swapped for a wrapper. Instead of moving the
 * dragged stripe, the wrapper creates a new stripe through ItemCreator, reparents that, and raises
 * StripeCreated. Cancel and OnDragLeft cancel the pending drag and clear the handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using zaldaNia.Annotations;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// The context to pass to item creation callbacks.
  /// </summary>
  public class ItemCreatorContextWithTable<TItem> : ItemCreatorContext<TItem>
  {
    /// <summary>
    /// Held in a field and exposed through a read-only property; both it and Region may be null
    /// when the item is not inside a table.
    /// </summary>
    private readonly INode tableNode;

    /// <summary>
    /// Passes the common creation data to the base context and keeps only the table-specific region
    /// and node here.
    /// </summary>
    public ItemCreatorContextWithTable([NotNull] TItem item, [CanBeNull] Region region, [CanBeNull] INode tableNode, [NotNull] IInputModeContext context, PointD location, ModifierKeys modifiers, CreationSource source, int clickCount) 
      : base(item, context, location, modifiers, source, clickCount)
    {
      this.Region = region;
      this.tableNode = tableNode;
    }

    /// <summary>
    ///   The table node related to this context.
    /// </summary>
    [CanBeNull]
    public INode TableNode => tableNode;

    /// <summary>
    ///   The table region related to this context.
    /// </summary>
    [CanBeNull]
    public Region Region { get; }
  }

  /// <summary>
  /// The context to pass to item locator callbacks.
  /// </summary>
  public class ItemLookupContextWithTable<TItem> : ItemLookupContext<TItem>
  {
    /// <summary>
    /// Same split as the creation context: the base gets the lookup data, and this class adds the
    /// nullable table region and table node.
    /// </summary>
    public ItemLookupContextWithTable([NotNull] TItem item, [CanBeNull] Region region, [CanBeNull] INode tableNode, [NotNull] IInputModeContext context, PointD location, int clickCount)
      : base(item, context, location, clickCount)
    {
      Region = region;
      TableNode = tableNode;
    }

    /// <summary>
    /// The table node related to this context.
    /// </summary>
    [CanBeNull]
    public INode TableNode { get; }

    /// <summary>
    /// The table region related to this context.
    /// </summary>
    [CanBeNull]
    public Region Region { get; }
  }

  /// <summary>
  /// Holds a model item together with its table node and table region.
  /// </summary>
  public class TableItemContext
  {
    private readonly INode tableNode;
    private readonly IModelItem item;
    private readonly Region region;

    /// <summary>
    /// Only code in this assembly can create instances; the values are stored as given, without
    /// checks.
    /// </summary>
    internal TableItemContext(INode tableNode, IModelItem item, Region region)
    {
      this.tableNode = tableNode;
      this.item = item;
      this.region = region;
    }

    /// <summary>
    /// The table node.
    /// </summary>
    [CanBeNull]
    public INode TableNode => tableNode;

    /// <summary>
    /// The item.
    /// </summary>
    [NotNull]
    public IModelItem Item => item;

    /// <summary>
    /// The table region.
    /// </summary>
    [CanBeNull]
    public Region Region => region;
  }

  /// <summary>
  /// An input mode that drops rows or columns into tables.
  /// </summary>
  public class StripeDropInputMode : ItemDropInputMode<IStripe>
  {
    /// <summary>
    /// Non-null only between OnDragEntered and the drop, leave or cancel that ends the drag; every
    /// drag callback checks it before use.
    /// </summary>
    private ReparentStripePositionHandler reparentHandler;
    /// <summary>
    /// The handler's location when the drag entered; the same value is passed to every later
    /// HandleMove, DragFinished and CancelDrag call.
    /// </summary>
    private PointD startLocation;

    /// <summary>
    /// By default a stripe is created only when the drop target is itself a stripe; any other
    /// target yields no item.
    /// </summary>
    public StripeDropInputMode() : base(typeof(IStripe))
    {
      ItemCreator = CreateStripeForDropTarget;
    }

    /// <summary>
    /// Raised when a stripe has been created by a drop.
    /// </summary>
    public event EventHandler<ItemEventArgs<IStripe>> StripeCreated;

    /// <inheritdoc />
    public override void Cancel()
    {
      // The pending reparent is cancelled with the recorded start location before the handler is
      // dropped, so the base cancel runs with no drag left open.
      if (reparentHandler != null)
      {
        reparentHandler.CancelDrag(CreateReparentContext(InputModeContext), startLocation);
      }
      reparentHandler = null;
      base.Cancel();
    }

    /// <summary>
    /// Wraps the given context so that a lookup for IReparentStripeHandler returns a
    /// CreatingReparentStripeHandler around the context's own handler; the callback returns null
    /// for every other type.
    /// </summary>
    private IInputModeContext CreateReparentContext(IInputModeContext context)
    {
      return InputModeContexts.Create(context.ParentInputMode, context, (item, type) =>
      {
        if (type != typeof(IReparentStripeHandler))
        {
          return null;
        }
        return new CreatingReparentStripeHandler(context.Lookup<IReparentStripeHandler>(), this);
      });
    }

    /// <summary>
    /// Creates a new stripe of the dragged kind as child of the given parent.
    /// </summary>
    [CanBeNull]
    protected virtual IStripe CreateStripe([NotNull] IInputModeContext context, [NotNull] IStripe newParent)
    {
      // A stripe detached from any table cannot receive a child, so no stripe is created.
      ITable table = newParent.Table;
      if (table == null)
      {
        return null;
      }
      IStripe dropData = DropData;
      IStripe result = null;
      // The new stripe has the same kind as the dragged one, and newParent is cast to that kind,
      // so the parent must match it.
      if (dropData is IRow)
      {
        IRow parentRow = (IRow) newParent;
        double height;
        // A root or a parent that already has children gets the default size. A leaf parent is
        // split by its only child, so that child fills it: for example, actual height 100 minus
        // vertical insets 20 gives a new row of height 80.
        if (newParent.IsRoot() || newParent.GetChildStripes().Any())
        {
          height = table.RowDefaults.Size;
        }
        else
        {
          height = parentRow.GetActualHeight() - newParent.Insets.VerticalInsets;
        }
        result = table.CreateRow(parentRow, height, null, null, null, null, 0);
      }
      else if (dropData is IColumn)
      {
        IColumn parentColumn = (IColumn) newParent;
        double width;
        // Same rule for columns: the default width applies, or the leaf parent's actual width
        // minus its horizontal insets.
        if (newParent.IsRoot() || newParent.GetChildStripes().Any())
        {
          width = table.ColumnDefaults.Size;
        }
        else
        {
          width = parentColumn.GetActualWidth() - newParent.Insets.HorizontalInsets;
        }
        result = table.CreateColumn(parentColumn, width, null, null, null, null, 0);
      }
      return result;
    }

    /// <inheritdoc />
    protected override void OnDragDropped(InputModeEventArgs args)
    {
      if (DropData == null)
      {
        return;
      }
      // The creator is wrapped so that at most one stripe is made per drop, whether the reparent
      // wrapper or the base drop logic asks first. Afterwards the original creator is restored.
      DataItemCreator<IStripe> originalCreator = ItemCreator;
      bool created = false;
      ItemCreator = (context, graph, dropData, dropTarget, location) =>
      {
        if (created)
        {
          return null;
        }
        IStripe result = originalCreator != null ? originalCreator(context, graph, dropData, dropTarget, location) : null;
        created = true;
        return result;
      };
      if (reparentHandler != null)
      {
        // The drag must be finished before the base drop runs. Finishing it goes through
        // CreatingReparentStripeHandler, which uses the wrapped creator and still needs
        // reparentHandler for its location.
        reparentHandler.DragFinished(CreateReparentContext(InputModeContext), startLocation, MousePosition);
      }
      reparentHandler = null;
      // The base receives freshly created event arguments instead of args; if a stripe was already
      // created above, the wrapper returns null here.
      base.OnDragDropped(CreateInputModeEventArgs());
      ItemCreator = originalCreator;
      // A GraphEditorInputMode in the context adjusts the content rectangle itself; without one,
      // the canvas content rectangle is recomputed with empty insets.
      GraphEditorInputMode graphEditorInputMode = args.Context.Lookup<GraphEditorInputMode>();
      if (graphEditorInputMode != null)
      {
        graphEditorInputMode.AdjustContentRect();
        return;
      }
      if (Canvas != null)
      {
        Canvas.UpdateContentRect(new InsetsD(), null);
      }
    }

    /// <inheritdoc />
    protected override void OnDragLeft(InputModeEventArgs args)
    {
      if (reparentHandler != null)
      {
        reparentHandler.CancelDrag(CreateReparentContext(InputModeContext), startLocation);
      }
      reparentHandler = null;
      base.OnDragLeft(CreateInputModeEventArgs());
    }

    /// <inheritdoc />
    protected override void OnDragEntered(InputModeEventArgs args)
    {
      // Without drop data no handler is created and the base is not notified, so the other
      // callbacks see a null handler.
      IStripe stripe = DropData;
      if (stripe == null)
      {
        return;
      }
      ReparentStripePositionHandler handler = new ReparentStripePositionHandler(stripe);
      // Drop mode is switched on before InitializeDrag, and startLocation is read only after
      // initialization has set the handler's location.
      handler.SetDropMode(true);
      reparentHandler = handler;
      reparentHandler.InitializeDrag(CreateReparentContext(InputModeContext));
      startLocation = reparentHandler.Location.ToPointD();
      base.OnDragEntered(CreateInputModeEventArgs());
    }

    /// <inheritdoc />
    protected override void PopulatePreviewGraph(IGraph previewGraph)
    {
      // The preview is a single node styled as the dragged table, laid out at the table's own
      // layout until UpdatePreview moves it.
      ITable table = CreateDraggedTable();
      previewGraph.CreateNode(table.Layout.ToRectD(), new TableNodeStyle(table, null), null);
    }

    /// <inheritdoc />
    protected override bool AdjustEffect(DragEventArgs args)
    {
      // A veto by the base stands. Otherwise the effect becomes None when there is no drop data or
      // when the handler reports an invalid gesture, and the normal effects apply in all other
      // cases.
      if (!base.AdjustEffect(args))
      {
        return false;
      }
      if (DropData == null)
      {
        args.Effects = DragDropEffects.None;
        return false;
      }
      if (reparentHandler != null)
      {
        args.Effects = reparentHandler.GetReparentGesture() == ReparentGesture.Invalid
          ? DragDropEffects.None
          : GetDragDropEffects();
      }
      return true;
    }

    /// <summary>
    /// Returns the table of the dragged stripe or a new table that contains a copy of it.
    /// </summary>
    [NotNull]
    protected virtual ITable CreateDraggedTable()
    {
      // A stripe that already belongs to a table previews that table unchanged.
      IStripe stripe = DropData;
      ITable table = stripe.Table;
      if (table != null)
      {
        return table;
      }
      // A detached stripe is copied into a fresh table, together with one cross stripe of size 300
      // that has a void style and zero insets, so the preview has an area to show. For example, a
      // dragged row of height 40 yields a 300-wide, 40-high table.
      table = new Table();
      if (stripe is IRow row)
      {
        table.CreateRow(table.RootRow, row.GetActualHeight(), row.MinimumSize, row.Insets, row.Style, row.Tag, 0);
        IColumn newColumn = table.CreateColumn(table.RootColumn, 300, null, null, VoidStripeStyle.Instance, null, 0);
        table.SetStripeInsets(newColumn, new InsetsD());
      }
      else if (stripe is IColumn column)
      {
        table.CreateColumn(table.RootColumn, column.GetActualWidth(), column.MinimumSize, column.Insets, column.Style, column.Tag, 0);
        IRow newRow = table.CreateRow(table.RootRow, 300, null, null, VoidStripeStyle.Instance, null, 0);
        table.SetStripeInsets(newRow, new InsetsD());
      }
      return table;
    }

    /// <inheritdoc />
    protected override void SetDragLocation(PointD location)
    {
      // The handler sees the move before the base updates the drag location and preview.
      if (reparentHandler != null)
      {
        reparentHandler.HandleMove(CreateReparentContext(InputModeContext), startLocation, location);
      }
      base.SetDragLocation(location);
    }

    /// <summary>
    /// Raises the <see cref="StripeCreated"/> event.
    /// </summary>
    protected virtual void OnStripeCreated([NotNull] ItemEventArgs<IStripe> args)
    {
      // StripeCreated subscribers are notified before the general item-created notification.
      StripeCreated?.Invoke(this, args);
      OnItemCreated(args);
    }

    /// <inheritdoc />
    protected override void UpdatePreview(IGraph previewGraph, PointD dragLocation)
    {
      // Only the first preview node is moved, which is the table node added by
      // PopulatePreviewGraph. The canvas is repainted to show the new position.
      INode node = previewGraph.Nodes.FirstOrDefault();
      if (node == null)
      {
        return;
      }
      RectD layout = GetNodeLayout(dragLocation, node.Layout.ToSizeD());
      previewGraph.SetNodeLayout(node, layout);
      if (Canvas != null)
      {
        Canvas.Invalidate();
      }
    }

    /// <summary>
    /// Returns the layout of the preview node for the given location and size.
    /// </summary>
    protected virtual RectD GetNodeLayout(PointD location, SizeD size)
    {
      // The preview's top-left corner sits at the pointer location; override this to center or
      // offset the preview.
      return new RectD(location, size);
    }

    /// <summary>
    /// Serves as the default ItemCreator. The graph, drop data and location are ignored; only a
    /// stripe drop target matters.
    /// </summary>
    private IStripe CreateStripeForDropTarget(IInputModeContext context, IGraph graph, IStripe dropData, IModelItem dropTarget, PointD location)
    {
      IStripe newParent = dropTarget as IStripe;
      if (newParent == null)
      {
        return null;
      }
      return CreateStripe(context, newParent);
    }

    /// <summary>
    /// Replaces the context's reparent handler during a drop so that a newly created stripe, not
    /// the dragged one, ends up in the table.
    /// </summary>
    private class CreatingReparentStripeHandler : IReparentStripeHandler
    {
      private readonly IReparentStripeHandler wrappedHandler;
      private readonly StripeDropInputMode inputMode;

      public CreatingReparentStripeHandler(IReparentStripeHandler wrappedHandler, StripeDropInputMode inputMode)
      {
        this.wrappedHandler = wrappedHandler;
        this.inputMode = inputMode;
      }

      public bool ShouldReparent(IInputModeContext context, IStripe stripe)
      {
        // Always true, so every drop position is considered; validity is still decided by the
        // wrapped handler.
        return true;
      }

      public bool IsValidReparent(IInputModeContext context, IStripe stripe, IStripe newParent, int index, ReparentGesture gesture)
      {
        return wrappedHandler.IsValidReparent(context, stripe, newParent, index, gesture);
      }

      public void Reparent(IInputModeContext context, IStripe stripe, IStripe newParent, int index, ReparentGesture gesture)
      {
        // The stripe is created through the mode's current ItemCreator at the handler's location.
        // If there is no creator, or the creator returns null, nothing is reparented and no event
        // is raised.
        IStripe createdStripe = inputMode.ItemCreator != null
          ? inputMode.ItemCreator(context, context.GetGraph(), inputMode.DropData, newParent, inputMode.reparentHandler.Location.ToPointD())
          : null;
        if (createdStripe == null)
        {
          return;
        }
        // Reparenting happens before the event, so StripeCreated listeners see the stripe already
        // placed under newParent at the given index.
        wrappedHandler.Reparent(context, createdStripe, newParent, index, gesture);
        inputMode.OnStripeCreated(new ItemEventArgs<IStripe>(createdStripe));
      }
    }
  }

  /// <summary>
  /// Provides the port relocation handles for the ends of an edge.
  /// </summary>
  public class PortRelocationHandleProvider : IHandleProvider, IEdgePortHandleProvider
  {
    /// <summary>
    /// Settings held here are copied into each new handle, so a change affects only handles created
    /// afterwards.
    /// </summary>
    private bool addExistingPort;
    private bool showPortCandidates;
    private bool showTargetHighlight;
    private double maximumSnapDistance;
    private Visualization visualization;

    [CanBeNull]
    protected readonly IGraph graph;

    [NotNull]
    protected readonly IEdge edge;

    public bool AddExistingPort
    {
      get { return addExistingPort; }
      set { addExistingPort = value; }
    }

    [DefaultValue(true)]
    public bool ShowPortCandidates
    {
      get { return showPortCandidates; }
      set { showPortCandidates = value; }
    }

    [DefaultValue(true)]
    public bool ShowTargetHighlight
    {
      get { return showTargetHighlight; }
      set { showTargetHighlight = value; }
    }

    public double MaximumSnapDistance
    {
      get { return maximumSnapDistance; }
      set { maximumSnapDistance = value; }
    }

    [DefaultValue(Visualization.Dummy)]
    public Visualization Visualization
    {
      get { return visualization; }
      set { visualization = value; }
    }

    /// <summary>
    /// graph may be null; it is then taken from the input mode context on each request. The
    /// constructor sets the defaults: existing ports are reused, snapping reaches up to 50, the
    /// visualization is Dummy, and candidates and target highlight are shown.
    /// </summary>
    public PortRelocationHandleProvider([CanBeNull] IGraph graph, [NotNull] IEdge edge)
    {
      this.graph = graph;
      this.edge = edge;
      AddExistingPort = true;
      MaximumSnapDistance = 50d;
      Visualization = Visualization.Dummy;
      ShowPortCandidates = true;
      ShowTargetHighlight = true;
    }

    /// <summary>
    /// Returns the handles of the edge style's handle provider first, then the source and target
    /// relocation handles. Nulls are skipped, so the list may be shorter than two or longer than
    /// two.
    /// </summary>
    public virtual IEnumerable<IHandle> GetHandles([NotNull] IInputModeContext context)
    {
      IGraph currentGraph = graph ?? context.GetGraph();
      List<IHandle> handles = new List<IHandle>(2);
      IHandleProvider styleHandleProvider = edge.Style.Renderer.GetContext(edge, edge.Style).Lookup<IHandleProvider>();
      if (styleHandleProvider != null)
      {
        handles.AddRange(styleHandleProvider.GetHandles(context));
      }
      IHandle sourceHandle = CreatePortRelocationHandle(currentGraph, edge, true);
      if (sourceHandle != null)
      {
        handles.Add(sourceHandle);
      }
      IHandle targetHandle = CreatePortRelocationHandle(currentGraph, edge, false);
      if (targetHandle != null)
      {
        handles.Add(targetHandle);
      }
      return handles;
    }

    [CanBeNull]
    protected virtual IHandle CreatePortRelocationHandle([CanBeNull] IGraph graph, [NotNull] IEdge edge, bool sourceEnd)
    {
      // Each handle takes a snapshot of the provider's current settings when it is created.
      PortRelocationHandle handle = new PortRelocationHandle(graph, edge, sourceEnd) { AddExistingPort = AddExistingPort };
      handle.MaximumSnapDistance = MaximumSnapDistance;
      handle.Visualization = Visualization;
      handle.ShowPortCandidates = ShowPortCandidates;
      handle.ShowTargetHighlight = ShowTargetHighlight;
      return handle;
    }

    /// <summary>
    /// Uses the edge passed in rather than the provider's own edge, and the provider's graph or, if
    /// that is null, the context's graph.
    /// </summary>
    IHandle IEdgePortHandleProvider.GetHandle([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourceHandle)
    {
      IGraph currentGraph = graph ?? context.GetGraph();
      return CreatePortRelocationHandle(currentGraph, edge, sourceHandle);
    }
  }

  /// <summary>
  /// Collects the handles of all ports of a port owner.
  /// </summary>
  public class PortsHandleProvider : IHandleProvider
  {
    [NotNull]
    protected readonly IPortOwner owner;

    public PortsHandleProvider([NotNull] IPortOwner owner)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Each port contributes the IHandle its lookup returns; ports without one are skipped, and an
    /// owner without ports yields an empty list.
    /// </summary>
    public IEnumerable<IHandle> GetHandles(IInputModeContext context)
    {
      List<IHandle> handles = new List<IHandle>();
      foreach (IPort port in owner.Ports)
      {
        IHandle handle = GetHandle(port);
        if (handle != null)
        {
          handles.Add(handle);
        }
      }
      return handles;
    }

    [CanBeNull]
    protected virtual IHandle GetHandle([NotNull] IPort port)
    {
      return port.Lookup(typeof(IHandle)) as IHandle;
    }
  }

  /// <summary>
  /// Predefined port candidate providers for edge reconnection.
  /// </summary>
  public static class EdgeReconnectionPortCandidateProviders
  {
    [NotNull]
    public static readonly IEdgeReconnectionPortCandidateProvider AllNodeCandidates;

    [NotNull]
    public static readonly IEdgeReconnectionPortCandidateProvider AllNodeAndEdgeCandidates;

    [NotNull]
    public static IEdgeReconnectionPortCandidateProvider FromSourceAndTarget([NotNull] IEdge edge)
    {
      // Rejects a null edge at once rather than when candidates are requested.
      if (edge == null)
      {
        throw new ArgumentNullException();
      }
      return new SourceAndTargetReconnectionPortCandidateProvider(edge);
    }

    /// <summary>
    /// Creates two separate instances; only the second has edge candidates enabled, so changing one
    /// does not affect the other.
    /// </summary>
    static EdgeReconnectionPortCandidateProviders()
    {
      AllNodeCandidates = new AllCandidatesReconnectionPortCandidateProvider();
      AllCandidatesReconnectionPortCandidateProvider provider = new AllCandidatesReconnectionPortCandidateProvider();
      provider.SetEdgeCandidatesEnabled(true);
      AllNodeAndEdgeCandidates = provider;
    }
  }

  /// <summary>
  /// Each basic position is one bit. The combinations are unions: Corners = 1|4|64|256 = 325,
  /// Horizontal = 8|32 = 40, Vertical = 2|128 = 130, Border = 495 and All = 511, which is all nine
  /// bits set.
  /// </summary>
  [Flags]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public enum HandlePositions
  {
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None = 0,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    NorthWest = 1,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    North = 2,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    NorthEast = 4,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    West = 8,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Center = 16,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    East = 32,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    SouthWest = 64,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    South = 128,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    SouthEast = 256,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Corners = NorthWest | NorthEast | SouthWest | SouthEast,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Horizontal = West | East,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Vertical = North | South,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Border = Corners | Horizontal | Vertical,
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    All = Border | Center,
  }


  /// <summary>
  /// Sequential values 0 to 3; PortRelocationHandleProvider starts with Dummy.
  /// </summary>
  public enum Visualization
  {
    None = 0,
    Ghost = 1,
    Dummy = 2,
    Live = 3,
  }
}

namespace zaldaNia.Graph
{
  /// <summary>
  /// Provides the same insets for every node.
  /// </summary>
  public class ConstantNodeInsetsProvider : INodeInsetsProvider
  {
    private InsetsD insets;

    /// <summary>
    /// Every node gets the same insets; setting Insets later changes the result of all subsequent
    /// GetInsets calls.
    /// </summary>
    public ConstantNodeInsetsProvider(InsetsD insets)
    {
      Insets = insets;
    }

    public InsetsD Insets
    {
      get { return insets; }
      set { insets = value; }
    }

    /// <summary>
    /// The node argument is ignored.
    /// </summary>
    public InsetsD GetInsets(INode node)
    {
      return Insets;
    }
  }
}

namespace zaldaNia.Annotations
{
  /// <summary>
  /// A marker without members; it may appear only once on each target and is inherited by
  /// overriding members.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class ItemNotNullAttribute : Attribute
  {
  }
}
