/*
 * Implements cut, copy, paste and duplicate for graphs by moving items through a private clipboard
 * graph with GraphCopier instances. Cut and Copy turn the caller's predicate into a collected item
 * set (ClipboardCollector). Owners that were not selected are added as placeholder "dummy" items
 * whose styles draw nothing and record which dependent items they carry, and Cut then removes the
 * same items from the source. Paste and Duplicate copy back through PasteTargetProvider, which
 * resolves each dummy owner either to the original item still in the target graph or to target
 * items picked by a target filter, possibly over several copy rounds. The field clipboardContext
 * is set for the length of each public operation and doubles as the reentrancy guard, while
 * pasteTargetProvider exists only during Paste and Duplicate. When a graph has an IFoldingView,
 * work happens on the folding manager's master graph, with FoldingFilter translating view-level
 * decisions to master items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zaldaNia.Graph
{
  /// <summary>
  /// Provides cut, copy, paste and duplicate operations for graph items.
  /// </summary>
  public class GraphClipboard
  {
    /// <summary>
    /// Key under which a node-to-bool expansion-state mapper lives in a graph's mapper registry. On
    /// the clipboard graph it records whether each copied group node was expanded, and Duplicate
    /// temporarily swaps in a mapper that reads the live view state.
    /// </summary>
    internal static readonly string ExpansionStateMapperKey = "zaldaNia.jalsaTro.UI.Model.GraphClipboard.DefaultExpansionState";
    /// <summary>
    /// Registry key of a constant mapper that yields, for the graph it is stored on, a dictionary
    /// from each copied item to the id of the item it was copied from. ClipboardCollector fills it
    /// during Cut and Copy, and PasteTargetProvider reads it to resolve originals on paste.
    /// </summary>
    private static readonly object IdMapperId = "zaldaNia.Graph.GraphClipboard.IdMapperId";
    /// <summary>
    /// Registry key of a mapper from graph to the ClipboardCollector, as IFoldingEdgeStateStore,
    /// used for the last copy into that graph, so a later paste can look up the folding edge states
    /// recorded then.
    /// </summary>
    private static readonly object ViewStateMapperId = "zaldaNia.Graph.GraphClipboard.ViewStateMapperId";

    /// <summary>
    /// Created lazily by the ClipboardGraph getter; null means nothing has been cut or copied yet,
    /// which Empty and Clear check without forcing creation.
    /// </summary>
    private IGraph clipboardGraph;
    /// <summary>
    /// Keyed by items of the clipboard graph (the copies), holding the IClipboardHelper of the
    /// source item and the tag it returned; emptied by Clear, read by ShouldPaste, OnPaste and
    /// GetClipboardHelperTag.
    /// </summary>
    private readonly DictionaryMapper<IModelItem, HelperData> helperData;
    private GraphCopier toClipboardCopier;
    private GraphCopier fromClipboardCopier;
    private GraphCopier duplicateCopier;
    /// <summary>
    /// True only while the clipboard graph is one made by CreateClipboardGraph; assigning another
    /// graph through ClipboardGraph resets it, and PrepareFolding then leaves that graph's lookup
    /// and mappers alone.
    /// </summary>
    private bool ownsClipboardGraph;
    /// <summary>
    /// Transient hand-off to CreateSelectionFilter: set just before and reset to null just after
    /// that call in the default copy and cut filters, so the selection wrapper also checks owners
    /// against the helper filter. Outside those calls it is null.
    /// </summary>
    private Predicate<IModelItem> selectionBaseFilter;
    /// <summary>
    /// Non-null exactly while a public Cut, Copy, Paste or Duplicate runs; each of them throws on
    /// entry if it is set and resets it in a finally block. Helpers and the collector receive it as
    /// their context.
    /// </summary>
    [CanBeNull] private IGraphClipboardContext clipboardContext;
    /// <summary>
    /// Offset handed to the copier on each paste round; reset to PasteDelta at the start of a paste
    /// and replaced by InitializeForPaste when pasted content is centered into a selected group.
    /// </summary>
    private PointD currentPasteOffset;
    /// <summary>
    /// Exists only during Paste and Duplicate; the GetTarget overloads and the parameter factories
    /// dereference it, so they only work from inside a copy started by those methods.
    /// </summary>
    private PasteTargetProvider pasteTargetProvider;
    private IClipboardIdProvider idProvider;
    /// <summary>
    /// Default (15, 15). Besides being the copy offset it scales other nudges: ports placed on
    /// existing items move by a fifth of it, (3, 3) by default, and FindParent keeps a parent when
    /// the node center lies within twice it, 30 units, of the parent's bounds.
    /// </summary>
    private PointD pasteDelta = new PointD(15, 15);

    /// <summary>
    /// Each "-ing" event fires after the reentrancy check and context creation but before the
    /// clipboard is cleared or anything is copied; the matching past-tense event fires only after
    /// the copy (and, for Cut, the removal) finished without an exception.
    /// </summary>
    public event EventHandler<EventArgs> ItemsCutting;
    public event EventHandler<EventArgs> ItemsCopying;
    public event EventHandler<EventArgs> ItemsPasting;
    public event EventHandler<EventArgs> ItemsDuplicating;
    public event EventHandler<EventArgs> ItemsCut;
    public event EventHandler<EventArgs> ItemsCopied;
    public event EventHandler<EventArgs> ItemsPasted;
    public event EventHandler<EventArgs> ItemsDuplicated;

    /// <summary>
    /// Initializes a new <see cref="GraphClipboard"/> instance.
    /// </summary>
    public GraphClipboard()
    {
      // The defaults set here equal the DefaultValue attributes on the properties.
      helperData = new DictionaryMapper<IModelItem, HelperData>();
      ParentNodeDetection = ParentNodeDetectionModes.Selection | ParentNodeDetectionModes.PreviousParent;
      // Node is left out of the independent types, so a node that fails the core filter is not
      // accepted just because its parent group passes (see FilterWrapper.Accept); edges, labels,
      // ports and bends can still follow their accepted owners.
      IndependentCopyItems = GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port | GraphItemTypes.PortLabel | GraphItemTypes.Bend;
      DependentCopyItems = GraphItemTypes.All;
      CopyItems = GraphItemTypes.All;
    }

    /// <summary>
    /// Gets or sets the offset that is applied to pasted and duplicated items.
    /// </summary>
    public PointD PasteDelta
    {
      get { return pasteDelta; }
      set { pasteDelta = value; }
    }

    /// <summary>
    /// The returned predicate lets every item pass that has no IClipboardHelper in its lookup and
    /// otherwise defers to the helper's ShouldCopy.
    /// </summary>
    [NotNull]
    public virtual Predicate<IModelItem> GetCopyHelperFilter()
    {
      return new Predicate<IModelItem>(ShouldCopy);
    }

    [NotNull]
    public virtual Predicate<IModelItem> GetPasteHelperFilter()
    {
      return new Predicate<IModelItem>(ShouldPaste);
    }

    /// <summary>
    /// Passes the current clipboardContext to the helper; outside a running clipboard operation
    /// that value is null.
    /// </summary>
    private bool ShouldCopy(IModelItem item)
    {
      var helper = item.Lookup(typeof(IClipboardHelper)) as IClipboardHelper;
      return helper == null || helper.ShouldCopy(clipboardContext, item);
    }

    /// <summary>
    /// Accepts an item only if both the selection wrapper and the helper wrapper accept it. The
    /// non-exclusive selection wrapper extends the selection to related items, such as unselected
    /// labels of a selected node or an edge whose two end nodes are accepted, and checks their
    /// owners against the helper filter; the exclusive wrapper rejects anything a helper declines.
    /// </summary>
    [NotNull]
    public virtual Predicate<IModelItem> CreateDefaultCopyFilter([NotNull] ISelectionModel<IModelItem> selection, [NotNull] IGraph graph)
    {
      Predicate<IModelItem> copyFilter = GetCopyHelperFilter();
      // With every item type independent, dependent and copyable, the exclusive wrapper ends up
      // accepting exactly what the helper filter accepts, for every item type.
      Predicate<IModelItem> wrappedFilter = CreateWrappedFilter(copyFilter, graph, true);
      // Set only for the duration of CreateSelectionFilter so the wrapper it builds receives the
      // helper filter as its owner check.
      selectionBaseFilter = copyFilter;
      Predicate<IModelItem> selectionFilter = CreateSelectionFilter(selection, graph);
      selectionBaseFilter = null;
      return item => selectionFilter(item) && wrappedFilter(item);
    }

    [NotNull]
    public virtual Predicate<IModelItem> CreateDefaultCutFilter([NotNull] ISelectionModel<IModelItem> selection, [NotNull] IGraph graph)
    {
      return CreateCutFilterCore(selection, graph);
    }

    [NotNull]
    private Predicate<IModelItem> CreateCutFilterCore([NotNull] ISelectionModel<IModelItem> selection, [NotNull] IGraph graph)
    {
      // Unlike the copy filter, the exclusive helper wrapper here uses DependentCopyItems and
      // CopyItems, so an item whose type is not in DependentCopyItems also needs its owner to pass
      // the cut helper.
      Predicate<IModelItem> cutFilter = GetCutHelperFilter();
      selectionBaseFilter = cutFilter;
      Predicate<IModelItem> selectionFilter = CreateSelectionFilter(selection, graph);
      selectionBaseFilter = null;
      var wrappedFilter = new FilterWrapper(cutFilter, graph, true, GraphItemTypes.All, DependentCopyItems, CopyItems, null);
      return item => selectionFilter(item) && wrappedFilter.Accept(item);
    }

    [NotNull]
    public virtual Predicate<IModelItem> CreateDefaultRemovalFilter([NotNull] ISelectionModel<IModelItem> selection, [NotNull] IGraph graph)
    {
      // Restricts the cut filter to item types listed in CopyItems.
      Predicate<IModelItem> cutFilter = CreateCutFilterCore(selection, graph);
      return item => CopyItems.Includes(item) && cutFilter(item);
    }

    /// <summary>
    /// Wraps coreFilter with all item types counted as independent, dependent and copyable. In
    /// exclusive mode the result accepts the same items as coreFilter; in non-exclusive mode an
    /// item rejected by coreFilter can still be accepted through its owner or, for an edge, through
    /// its two end nodes.
    /// </summary>
    [NotNull]
    public static Predicate<IModelItem> CreateWrappedFilter([NotNull] Predicate<IModelItem> coreFilter, [NotNull] IGraph graph, bool exclusive)
    {
      return new FilterWrapper(coreFilter, graph, exclusive, GraphItemTypes.All, GraphItemTypes.All, GraphItemTypes.All, null).Accept;
    }

    /// <summary>
    /// Null outside a running clipboard operation.
    /// </summary>
    [CanBeNull]
    protected IGraphClipboardContext Context
    {
      get { return clipboardContext; }
    }

    /// <summary>
    /// Override point for the context handed to helpers; the default ClipboardContext also answers
    /// lookups for the clipboard itself, for its own type and for values added later, such as an
    /// IInputModeContext.
    /// </summary>
    [NotNull]
    protected virtual IGraphClipboardContext CreateContext([NotNull] IGraph sourceGraph, [NotNull] IGraph targetGraph)
    {
      var context = new ClipboardContext(this);
      context.SourceGraph = sourceGraph;
      context.TargetGraph = targetGraph;
      return context;
    }

    [NotNull]
    public virtual Predicate<IModelItem> GetCutHelperFilter()
    {
      // Like the copy helper filter, but asks each helper's ShouldCut.
      return new Predicate<IModelItem>(ShouldCut);
    }

    private bool ShouldCut(IModelItem item)
    {
      var helper = item.Lookup(typeof(IClipboardHelper)) as IClipboardHelper;
      return helper == null || helper.ShouldCut(clipboardContext, item);
    }

    /// <summary>
    /// Builds a non-exclusive wrapper over the selection using IndependentCopyItems,
    /// DependentCopyItems and CopyItems. The owner check is whatever selectionBaseFilter holds at
    /// this moment, which is null unless this is called from the default copy or cut filter.
    /// </summary>
    [NotNull]
    public virtual Predicate<IModelItem> CreateSelectionFilter([NotNull] ISelectionModel<IModelItem> selection, [NotNull] IGraph graph)
    {
      return new FilterWrapper(selection.IsSelected, graph, false, IndependentCopyItems, DependentCopyItems, CopyItems, selectionBaseFilter).Accept;
    }

    /// <summary>
    /// Marks the new graph as owned, which allows PrepareFolding to install a FoldingManager and an
    /// expansion-state mapper on it; undo is switched off for this graph.
    /// </summary>
    [NotNull]
    protected virtual IGraph CreateClipboardGraph()
    {
      ownsClipboardGraph = true;
      return new DefaultGraph { UndoEngineEnabled = false };
    }

    /// <summary>
    /// Gets whether the clipboard holds no nodes and no edges.
    /// </summary>
    public virtual bool Empty
    {
      // Checks the field first so asking for emptiness does not create the clipboard graph.
      get { return clipboardGraph == null || ClipboardGraph.Nodes.Count + ClipboardGraph.Edges.Count == 0; }
    }

    public virtual void Cut([NotNull] IGraph sourceGraph, [CanBeNull] Predicate<IModelItem> filter)
    {
      // A nested clipboard call from a helper or event handler would overwrite the shared context
      // and provider, so it is rejected here.
      if (clipboardContext != null) throw new InvalidOperationException("Reentrant calls to clipboard methods are not supported.");
      if (sourceGraph == null) throw new ArgumentNullException("sourceGraph");
      try
      {
        // The context's target is the clipboard graph; reading ClipboardGraph here creates it
        // before Clear runs.
        clipboardContext = CreateContext(sourceGraph, ClipboardGraph);
        if (filter == null)
        {
          filter = item => true;
        }
        RaiseItemsCutting();
        // Discards previous clipboard contents and helper data before the new items arrive.
        Clear();
        PrepareGrouping(sourceGraph);
        PrepareFolding(sourceGraph);
        // Caches each answer so the copy and the later RemoveItems pass make the same decisions,
        // even though removing items changes the graph the filter may inspect.
        Predicate<IModelItem> cachedFilter = new CachingPredicate<IModelItem>(filter).Evaluate;
        var foldingView = sourceGraph.SafeLookup<IFoldingView>();
        // With folding, items are copied from the master graph. The cached filter is still keyed
        // by view items, because FoldingFilter evaluates it on view representatives, which matches
        // RemoveItems working on the view graph.
        if (foldingView != null)
        {
          var expansionStates = GetExpansionStateMapper(ClipboardGraph, false);
          Predicate<IModelItem> masterFilter = new FoldingFilter(cachedFilter, sourceGraph).Accept;
          // For each copied group node, records whether it was expanded in the view into the
          // clipboard graph's expansion mapper, if PrepareFolding created one, then runs the usual
          // OnCut helper step.
          ElementCopiedCallback callback = (original, copy) =>
          {
            if (expansionStates != null && original is INode && foldingView.Manager.MasterHierarchy.IsGroupNode((INode) original))
            {
              expansionStates[(INode) copy] = foldingView.IsExpanded((INode) original);
            }
            OnCut(original, copy);
          };
          IGraph masterGraph = foldingView.Manager.MasterGraph;
          // The master graph's lookup exposes the view's FoldingManager only during this copy; the
          // finally block takes the link away even when copying throws.
          var link = RegisterFoldingManager(masterGraph, foldingView.Manager);
          try
          {
            Copy(masterGraph, masterFilter, ClipboardGraph, (INode) null, callback);
          }
          finally
          {
            UnregisterFoldingManager(masterGraph, link);
          }
          // Removal happens on the view graph sourceGraph, using the same cached decisions.
          RemoveItems(sourceGraph, cachedFilter);
          RaiseItemsCut();
          return;
        }
        Copy(sourceGraph, cachedFilter, ClipboardGraph, (INode) null, new ElementCopiedCallback(OnCut));
        RemoveItems(sourceGraph, cachedFilter);
        RaiseItemsCut();
      }
      finally
      {
        clipboardContext = null;
      }
    }

    private void PrepareGrouping(IGraph sourceGraph)
    {
      if ((ownsClipboardGraph || clipboardGraph == null) && ToClipboardCopier.CopyGrouping)
      {
        _ = ClipboardGraph as DefaultGraph;
      }
    }

    /// <summary>
    /// Runs only when the source has a folding view, the clipboard graph is owned or not yet
    /// created, and the copier copies folding state. It installs a FoldingManager lookup on the
    /// clipboard graph once and makes sure the expansion-state mapper exists, so the copy callbacks
    /// in Cut and Copy have somewhere to record states.
    /// </summary>
    private void PrepareFolding(IGraph sourceGraph)
    {
      if (sourceGraph.Lookup(typeof(IFoldingView)) != null)
      {
        if ((ownsClipboardGraph || clipboardGraph == null) && ToClipboardCopier.CopyFoldingState && ClipboardGraph is DefaultGraph)
        {
          var graph = (DefaultGraph) ClipboardGraph;
          if (graph.Lookup(typeof(FoldingManager)) == null)
          {
            RegisterFoldingManager(graph, new FoldingManager((IGraph) graph));
          }
          GetExpansionStateMapper(graph, true);
        }
      }
    }

    /// <summary>
    /// Returns null when the graph has no mapper registry, or when no mapper is registered and
    /// create is false; with create it registers a weak dictionary mapper under
    /// ExpansionStateMapperKey.
    /// </summary>
    private IMapper<INode, bool> GetExpansionStateMapper(IGraph graph, bool create)
    {
      IMapper<INode, bool> mapper = null;
      var registry = graph.SafeLookup<IMapperRegistry>();
      if (registry != null)
      {
        mapper = registry.GetMapper<INode, bool>(ExpansionStateMapperKey);
        if (mapper == null & create)
        {
          var dictionaryMapper = new WeakDictionaryMapper<INode, bool>();
          mapper = dictionaryMapper;
          registry.AddMapper<INode, bool>(ExpansionStateMapperKey, dictionaryMapper);
        }
      }
      return mapper;
    }

    /// <summary>
    /// The three copier properties create their copier on first read through an overridable factory
    /// and reject null assignments. ToClipboardCopier is used by Cut and Copy and is also consulted
    /// by PrepareGrouping and PrepareFolding for its settings.
    /// </summary>
    [NotNull]
    public GraphCopier ToClipboardCopier
    {
      get
      {
        if (toClipboardCopier == null)
        {
          toClipboardCopier = CreateToClipboardCopier();
        }
        return toClipboardCopier;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        toClipboardCopier = value;
      }
    }

    /// <summary>
    /// Used for every paste round, and passed to AddPort when ports are created on existing target
    /// items.
    /// </summary>
    [NotNull]
    public GraphCopier FromClipboardCopier
    {
      get
      {
        if (fromClipboardCopier == null)
        {
          fromClipboardCopier = CreateFromClipboardCopier();
        }
        return fromClipboardCopier;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        fromClipboardCopier = value;
      }
    }

    /// <summary>
    /// Used only by Duplicate, which copies within one graph.
    /// </summary>
    [NotNull]
    public GraphCopier DuplicateCopier
    {
      get
      {
        if (duplicateCopier == null)
        {
          duplicateCopier = CreateDuplicateCopier();
        }
        return duplicateCopier;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        duplicateCopier = value;
      }
    }

    [NotNull]
    protected virtual GraphCopier CreateToClipboardCopier()
    {
      return new GraphCopier();
    }

    [NotNull]
    protected virtual GraphCopier CreateFromClipboardCopier()
    {
      return new GraphCopier();
    }

    [NotNull]
    protected virtual GraphCopier CreateDuplicateCopier()
    {
      return new GraphCopier();
    }

    /// <summary>
    /// Maps between items and the ids stored in the id dictionaries. The default provider uses the
    /// item itself as its id, so resolving an id gives back the original source item, which paste
    /// then looks for in the target graph.
    /// </summary>
    [NotNull]
    public IClipboardIdProvider IdProvider
    {
      get
      {
        if (idProvider == null)
        {
          idProvider = CreateIdProvider();
        }
        return idProvider;
      }
      set
      {
        if (value == null) throw new ArgumentNullException();
        idProvider = value;
      }
    }

    [NotNull]
    protected virtual IClipboardIdProvider CreateIdProvider()
    {
      return new DefaultIdProvider();
    }

    /// <summary>
    /// Prepares shared state in the target graph's registry, then copies. The id dictionary for the
    /// target graph is cleared or created so ids from an earlier copy do not linger. The collector
    /// is registered as the target graph's edge-state store and, for the duration of the copy, as
    /// IClipboardDependencyProvider on the source graph's lookup.
    /// </summary>
    protected virtual void Copy([NotNull] IGraph sourceGraph, [NotNull] Predicate<IModelItem> filter, [NotNull] IGraph targetGraph, [CanBeNull] INode targetRootNode, [CanBeNull] ElementCopiedCallback elementCopiedCallback)
    {
      var idMappers = targetGraph.MapperRegistry.GetMapper<IGraph, DictionaryMapper<IModelItem, object>>(IdMapperId);
      if (idMappers != null)
      {
        var ids = idMappers[targetGraph];
        if (ids != null)
        {
          ids.Clear();
        }
        else
        {
          ids = new DictionaryMapper<IModelItem, object>();
          idMappers[targetGraph] = ids;
        }
      }
      else
      {
        var ids = new DictionaryMapper<IModelItem, object>();
        // A constant mapper returns this one dictionary for whatever graph it is asked about.
        idMappers = Mappers.CreateConstantMapper<IGraph, DictionaryMapper<IModelItem, object>>(ids);
        targetGraph.MapperRegistry.AddMapper<IGraph, DictionaryMapper<IModelItem, object>>(IdMapperId, idMappers);
      }
      var edgeStateStores = targetGraph.MapperRegistry.GetMapper<IGraph, IFoldingEdgeStateStore>(ViewStateMapperId);
      if (edgeStateStores == null)
      {
        edgeStateStores = targetGraph.MapperRegistry.CreateMapper<IGraph, IFoldingEdgeStateStore>(ViewStateMapperId);
      }
      // The collector captures the filter, the callback and the current context, whose Clipboard
      // supplies CopyItems and DependentCopyItems.
      var collector = new ClipboardCollector(filter, elementCopiedCallback, clipboardContext);
      edgeStateStores[targetGraph] = collector;
      var decorator = sourceGraph.SafeLookup<ILookupDecorator>();
      var link = decorator.AddConstant<IGraph, IClipboardDependencyProvider>(collector);
      // Collect must run before the copier starts, because Contains reads the item set that
      // Collect builds; that set holds the dummy owners as well as the filtered items.
      collector.Collect(sourceGraph);
      try
      {
        // The copier sees only collected items and reports each copy to the collector, which
        // records ids, applies dummy styles and forwards non-dummy copies to the supplied
        // callback.
        ToClipboardCopier.Copy(sourceGraph, new Predicate<IModelItem>(collector.Contains), targetGraph, targetRootNode, PointD.Origin, new ElementCopiedCallback(collector.OnItemCopied));
      }
      finally
      {
        if (link != null && decorator != null)
        {
          decorator.RemoveLookup(typeof(IGraph), link);
        }
      }
    }

    /// <summary>
    /// Runs one copy per round that the provider grants. InitializeForPaste decides whether
    /// clipboard items attach to their original items (standalone) or are spread over target items
    /// chosen by targetFilter, and EndRound clears the per-round mapping. Example: the clipboard
    /// holds only a label whose owner node is a dummy, and targetFilter accepts nodes B and C and
    /// nothing else; the first round attaches a copy of the label to B, the second to C, and a
    /// third round is refused.
    /// </summary>
    protected virtual void Paste([NotNull] IGraph sourceGraph, [CanBeNull] Predicate<IModelItem> filter, [NotNull] IGraph targetGraph, [CanBeNull] INode targetRootNode, [CanBeNull] ElementCopiedCallback elementCopiedCallback, [CanBeNull] Predicate<IModelItem> targetFilter)
    {
      pasteTargetProvider = new PasteTargetProvider(this);
      // Reset before InitializeForPaste, which may replace it with a centering offset.
      currentPasteOffset = PasteDelta;
      pasteTargetProvider.InitializeForPaste(clipboardContext, targetFilter, new Predicate<IModelItem>(IsDummy));
      // Dummy nodes, edges and ports stand for existing target items and are not copied
      // themselves; the caller's filter applies to the rest.
      Predicate<IModelItem> pasteFilter = item => !IsDummy(item) && (filter == null || filter(item));
      // The provider's wrapper runs the callback first and then repositions copies attached to
      // existing items.
      ElementCopiedCallback callback = pasteTargetProvider.WrapCallback(elementCopiedCallback);
      var decorator = sourceGraph.SafeLookup<ILookupDecorator>();
      // The copier finds the provider through the source graph's lookup; the link is removed in
      // the finally block.
      var link = decorator.AddConstant<IGraph, IGraphCopyTargetProvider>(pasteTargetProvider);
      try
      {
        while (pasteTargetProvider.MoveNext())
        {
          FromClipboardCopier.Copy(sourceGraph, pasteFilter, targetGraph, targetRootNode, currentPasteOffset, callback);
          pasteTargetProvider.EndRound();
        }
      }
      finally
      {
        if (link != null && decorator != null)
        {
          decorator.RemoveLookup(typeof(IGraph), link);
        }
        pasteTargetProvider = null;
      }
    }

    /// <summary>
    /// Removes in dependency order: labels and bends first, then edges, ports and finally nodes,
    /// each time iterating over a snapshot because removal changes the live collection.
    /// </summary>
    protected virtual void RemoveItems([NotNull] IGraph sourceGraph, [NotNull] Predicate<IModelItem> predicate)
    {
      foreach (var label in new List<ILabel>(sourceGraph.Labels))
      {
        if (predicate(label))
        {
          sourceGraph.Remove(label);
        }
      }
      foreach (var bend in new List<IBend>(sourceGraph.GetBends()))
      {
        if (predicate(bend))
        {
          sourceGraph.Remove(bend);
        }
      }
      // An edge or port may already be gone because it hung on something removed earlier, so
      // membership is checked before the predicate and the removal.
      foreach (var edge in new List<IEdge>(sourceGraph.Edges))
      {
        if (sourceGraph.Contains(edge) && predicate(edge))
        {
          sourceGraph.Remove(edge);
        }
      }
      foreach (var port in new List<IPort>(sourceGraph.Ports))
      {
        if (sourceGraph.Contains(port) && predicate(port))
        {
          sourceGraph.Remove(port);
        }
      }
      foreach (var node in new List<INode>(sourceGraph.Nodes))
      {
        if (predicate(node))
        {
          sourceGraph.Remove(node);
        }
      }
    }

    /// <summary>
    /// Same flow as Cut without the removal step and without caching the filter, because the filter
    /// runs only for the copy.
    /// </summary>
    public virtual void Copy([NotNull] IGraph sourceGraph, [CanBeNull] Predicate<IModelItem> filter)
    {
      if (clipboardContext != null) throw new InvalidOperationException("Reentrant calls to clipboard methods are not supported.");
      try
      {
        clipboardContext = CreateContext(sourceGraph, ClipboardGraph);
        if (filter == null)
        {
          filter = item => true;
        }
        RaiseItemsCopying();
        Clear();
        PrepareGrouping(sourceGraph);
        PrepareFolding(sourceGraph);
        var foldingView = sourceGraph.SafeLookup<IFoldingView>();
        if (foldingView != null)
        {
          // Filter decisions are made on view items; hidden master items are judged by their
          // collapsed representative.
          Predicate<IModelItem> masterFilter = new FoldingFilter(filter, sourceGraph).Accept;
          var expansionStates = GetExpansionStateMapper(ClipboardGraph, false);
          ElementCopiedCallback callback = (original, copy) =>
          {
            if (expansionStates != null && original is INode && foldingView.Manager.MasterGraph.IsGroupNode((INode) original))
            {
              expansionStates[(INode) copy] = foldingView.IsExpanded((INode) original);
            }
            OnCopy(original, copy);
          };
          IGraph masterGraph = foldingView.Manager.MasterGraph;
          var link = RegisterFoldingManager(masterGraph, foldingView.Manager);
          try
          {
            // ItemsCopied is raised inside the try, so it fires before the folding manager link is
            // removed.
            Copy(masterGraph, masterFilter, ClipboardGraph, (INode) null, callback);
            RaiseItemsCopied();
            return;
          }
          finally
          {
            UnregisterFoldingManager(masterGraph, link);
          }
        }
        Copy(sourceGraph, filter, ClipboardGraph, (INode) null, new ElementCopiedCallback(OnCopy));
        RaiseItemsCopied();
      }
      finally
      {
        clipboardContext = null;
      }
    }

    /// <summary>
    /// Adds a lookup link that answers FoldingManager queries on the graph with the given manager.
    /// Returns null when the graph has no decorator or it cannot decorate IGraph;
    /// UnregisterFoldingManager accepts that null and does nothing.
    /// </summary>
    private IContextLookupChainLink RegisterFoldingManager(IGraph graph, FoldingManager manager)
    {
      var decorator = graph.SafeLookup<ILookupDecorator>();
      if (decorator != null && decorator.CanDecorate(typeof(IGraph)))
      {
        var link = Lookups.Single(typeof(FoldingManager), manager);
        decorator.AddLookup(typeof(IGraph), link);
        return link;
      }
      return null;
    }

    private void UnregisterFoldingManager(IGraph graph, IContextLookupChainLink link)
    {
      if (link != null)
      {
        var decorator = graph.SafeLookup<ILookupDecorator>();
        if (decorator != null && decorator.CanDecorate(typeof(IGraph)))
        {
          decorator.RemoveLookup(typeof(IGraph), link);
        }
      }
    }

    /// <summary>
    /// Removes all items from the clipboard.
    /// </summary>
    public virtual void Clear()
    {
      if (clipboardGraph != null)
      {
        ClipboardGraph.Clear();
        var expansionStates = GetExpansionStateMapper(ClipboardGraph, false) as WeakDictionaryMapper<INode, bool>;
        if (expansionStates != null)
        {
          expansionStates.Clear();
        }
      }
      helperData.Clear();
    }

    /// <summary>
    /// Items copied without a helper have no entry and pass; otherwise the helper that produced the
    /// entry decides, given the tag it produced.
    /// </summary>
    private bool ShouldPaste(IModelItem item)
    {
      var data = helperData[item];
      return data == null || data.Helper.ShouldPaste(clipboardContext, item, data.Tag);
    }

    /// <summary>
    /// Selects every pasted copy, and ShouldPaste lets helpers veto items. With a folding view the
    /// selection receives view items, because the main Paste translates copies first.
    /// </summary>
    public virtual void Paste([NotNull] IGraph targetGraph, [NotNull] ISelectionModel<IModelItem> selection)
    {
      Paste(targetGraph, new Predicate<IModelItem>(ShouldPaste), (original, copy) => selection.SetSelected(copy, true));
    }

    /// <summary>
    /// No input mode context and no target filter, so no target items exist and exactly one paste
    /// round runs.
    /// </summary>
    public virtual void Paste([NotNull] IGraph targetGraph, [CanBeNull] Predicate<IModelItem> filter = null, [CanBeNull] ElementCopiedCallback elementPasted = null)
    {
      Paste((IInputModeContext) null, targetGraph, filter, elementPasted, (Predicate<IModelItem>) null);
    }

    /// <summary>
    /// Main paste: the context's source is the clipboard graph. An input mode context, if given, is
    /// added to the context so the provider can hit-test, ask label placement advisors and select
    /// placed labels.
    /// </summary>
    public virtual void Paste([CanBeNull] IInputModeContext context, [NotNull] IGraph targetGraph, [CanBeNull] Predicate<IModelItem> filter = null, [CanBeNull] ElementCopiedCallback elementPasted = null, [CanBeNull] Predicate<IModelItem> targetFilter = null)
    {
      if (clipboardContext != null) throw new InvalidOperationException("Reentrant calls to clipboard methods are not supported.");
      try
      {
        clipboardContext = CreateContext(ClipboardGraph, targetGraph);
        if (context != null)
        {
          var lookupContext = clipboardContext.SafeLookup<ClipboardContext>();
          if (lookupContext != null)
          {
            lookupContext.Add(typeof(IInputModeContext), context);
          }
        }
        RaiseItemsPasting();
        // With a folding view, pasting goes into the master graph below the view's local root, and
        // the caller's callback gets the view copy instead; copies that have no item in the view
        // are not reported.
        var foldingView = targetGraph.SafeLookup<IFoldingView>();
        INode rootNode;
        if (foldingView != null)
        {
          rootNode = foldingView.LocalRoot;
          targetGraph = foldingView.Manager.MasterGraph;
          var viewCallback = elementPasted;
          elementPasted = (original, copy) =>
          {
            if (viewCallback != null)
            {
              var viewCopy = ToViewItem(foldingView, copy);
              if (viewCopy != null)
              {
                viewCallback(original, viewCopy);
              }
            }
          };
        }
        else
        {
          rootNode = null;
        }
        ElementCopiedCallback callback;
        // The helper's Paste step runs before the caller's callback, so the callback sees the copy
        // after the helper's Paste has run.
        if (elementPasted == null)
        {
          callback = new ElementCopiedCallback(OnPaste);
        }
        else
        {
          callback = (original, copy) =>
          {
            OnPaste(original, copy);
            elementPasted(original, copy);
          };
        }
        FoldingManager manager = foldingView != null ? foldingView.Manager : null;
        IContextLookupChainLink link = null;
        if (foldingView != null)
        {
          link = RegisterFoldingManager(targetGraph, manager);
        }
        try
        {
          Paste(ClipboardGraph, filter, targetGraph, rootNode, callback, targetFilter);
          // After pasting below a local root, each view enlarges its representation of that root
          // so it encloses the new content.
          if (foldingView != null)
          {
            foreach (var view in manager.Views)
            {
              if (rootNode != null)
              {
                var localRoot = view.GetViewItem<INode>(rootNode);
                if (localRoot != null)
                {
                  view.Graph.GetGroupingSupport().EnlargeGroupNode(localRoot, true);
                }
              }
            }
          }
          RaiseItemsPasted();
        }
        finally
        {
          UnregisterFoldingManager(targetGraph, link);
        }
      }
      finally
      {
        clipboardContext = null;
      }
    }

    /// <summary>
    /// The helper is found on the source item, but the entry is stored under the clipboard copy,
    /// because later paste steps only see clipboard items.
    /// </summary>
    protected virtual void OnCut([NotNull] IModelItem original, [NotNull] IModelItem copy)
    {
      var helper = GetClipboardHelper(original);
      if (helper != null)
      {
        object tag = helper.Cut(clipboardContext, original);
        helperData[copy] = new HelperData(helper, tag);
      }
    }

    [CanBeNull]
    protected virtual IClipboardHelper GetClipboardHelper([NotNull] IModelItem item)
    {
      return item.Lookup(typeof(IClipboardHelper)) as IClipboardHelper;
    }

    protected virtual void OnCopy([NotNull] IModelItem original, [NotNull] IModelItem copy)
    {
      var helper = GetClipboardHelper(original);
      if (helper != null)
      {
        object tag = helper.Copy(clipboardContext, original);
        helperData[copy] = new HelperData(helper, tag);
      }
    }

    /// <summary>
    /// Returns null when the item was copied without a helper, and also when the helper returned a
    /// null tag.
    /// </summary>
    [CanBeNull]
    public object GetClipboardHelperTag([NotNull] IModelItem clipboardItem)
    {
      var data = helperData[clipboardItem];
      if (data == null)
      {
        return null;
      }
      return data.Tag;
    }

    /// <summary>
    /// Looks up the entry by the copier's original; during Paste that is a clipboard item, so
    /// entries made by OnCut and OnCopy are found.
    /// </summary>
    protected virtual void OnPaste([NotNull] IModelItem original, [NotNull] IModelItem copy)
    {
      var data = helperData[original];
      if (data != null)
      {
        data.Helper.Paste(clipboardContext, copy, data.Tag);
      }
    }

    /// <summary>
    /// Gets or sets the graph that holds the clipboard contents.
    /// </summary>
    [NotNull]
    public IGraph ClipboardGraph
    {
      get
      {
        if (clipboardGraph == null)
        {
          clipboardGraph = CreateClipboardGraph();
        }
        return clipboardGraph;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        if (!ReferenceEquals(clipboardGraph, value))
        {
          ownsClipboardGraph = false;
          clipboardGraph = value;
        }
      }
    }

    /// <summary>
    /// The GetTarget overloads and the parameter factories are called back by the copier through
    /// PasteTargetProvider and forward to it; a null result means no target was found.
    /// </summary>
    [CanBeNull]
    protected virtual ILabelOwner GetTarget([NotNull] ILabel clipboardLabel)
    {
      return pasteTargetProvider.FindLabelOwner(clipboardLabel);
    }

    /// <summary>
    /// True when the owner's dummy style has the item registered among its dependents. Returns
    /// false for a null item, for owners without a dummy style, and for labels and bends as owners.
    /// </summary>
    protected static bool IsDummyFor([NotNull] IModelItem owner, [CanBeNull] IModelItem item)
    {
      if (owner is INode)
      {
        var nodeStyle = ((INode) owner).Style as DummyNodeStyle;
        if (item == null || nodeStyle == null)
        {
          return false;
        }
        return nodeStyle.Contains(item);
      }
      if (owner is IEdge)
      {
        var edgeStyle = ((IEdge) owner).Style as DummyEdgeStyle;
        if (item == null || edgeStyle == null)
        {
          return false;
        }
        return edgeStyle.Contains(item);
      }
      if (owner is IPort)
      {
        var portStyle = ((IPort) owner).Style as DummyPortStyle;
        if (item == null || portStyle == null)
        {
          return false;
        }
        return portStyle.Contains(item);
      }
      return false;
    }

    [CanBeNull]
    protected virtual IPortOwner GetTarget([NotNull] IPort clipboardPort)
    {
      return pasteTargetProvider.FindPortOwner(clipboardPort);
    }

    [CanBeNull]
    protected virtual IPort GetTarget([NotNull] IEdge clipboardEdge, bool atSource)
    {
      return pasteTargetProvider.FindPort(clipboardEdge, atSource);
    }

    [CanBeNull]
    protected virtual IEdge GetTarget([NotNull] IBend clipboardBend)
    {
      return pasteTargetProvider.FindBendOwner(clipboardBend);
    }

    /// <summary>
    /// ModeMask covers Selection, PreviousParent and AtLocation; if none of them is set, pasted
    /// nodes get no parent. Example: ParentNodeDetection = AllowSelf (256) gives 256 &amp; 255 = 0,
    /// so null is returned.
    /// </summary>
    [CanBeNull]
    protected virtual INode GetTarget([NotNull] INode clipboardNode)
    {
      if ((ParentNodeDetection & ParentNodeDetectionModes.ModeMask) == 0)
      {
        return null;
      }
      return pasteTargetProvider.FindParent(clipboardNode);
    }

    [CanBeNull]
    protected object GetClipboardId([NotNull] IModelItem clipboardItem)
    {
      return pasteTargetProvider.GetId(clipboardItem);
    }

    /// <summary>
    /// When set, FindParent hit-tests this point for a group node to paste into instead of using
    /// each node's center.
    /// </summary>
    internal PointD? PasteLocation { get; set; }

    /// <summary>
    /// Flags that steer FindParent and the selection-based reparenting in InitializeForPaste; see
    /// ParentNodeDetectionModes.
    /// </summary>
    [DefaultValue(ParentNodeDetectionModes.Selection | ParentNodeDetectionModes.PreviousParent)]
    public ParentNodeDetectionModes ParentNodeDetection { get; set; }

    /// <summary>
    /// Item types that may be copied because their owner is copied even when the filter rejects
    /// them; FilterWrapper evaluates this for the selection filter.
    /// </summary>
    [DefaultValue(GraphItemTypes.Edge | GraphItemTypes.NodeLabel | GraphItemTypes.EdgeLabel | GraphItemTypes.Port | GraphItemTypes.PortLabel | GraphItemTypes.Bend)]
    public GraphItemTypes IndependentCopyItems { get; set; }

    /// <summary>
    /// Item types whose copying forces their owner along: ClipboardCollector adds the owner as a
    /// dummy, and with Node set the ancestors of copied nodes become dummies too.
    /// </summary>
    [DefaultValue(GraphItemTypes.All)]
    public GraphItemTypes DependentCopyItems { get; set; }

    /// <summary>
    /// Item types that can be copied at all; items of other types are rejected by the filter
    /// wrappers and skipped by ClipboardCollector.
    /// </summary>
    [DefaultValue(GraphItemTypes.All)]
    public GraphItemTypes CopyItems { get; set; }

    [NotNull]
    protected virtual ILabelModelParameter GetLabelLayoutParameter([NotNull] GraphCopier copier, [NotNull] IGraph graph, [NotNull] ILabel label, [NotNull] ILabelOwner newOwner)
    {
      return pasteTargetProvider.CreateLabelLayoutParameter(copier, graph, label, newOwner);
    }

    [NotNull]
    protected virtual IPortLocationModelParameter GetPortLocationParameter([NotNull] GraphCopier copier, [NotNull] IGraph graph, [NotNull] IPort originalPort, [NotNull] IPortOwner newOwner)
    {
      return pasteTargetProvider.CreatePortLocationParameter(copier, graph, originalPort, newOwner);
    }

    [CanBeNull]
    protected virtual IEdge GetTargetFoldingEdge([NotNull] IEdge edge, [CanBeNull] FoldingEdgeStateId id)
    {
      return pasteTargetProvider.FindFoldingEdge(edge, id);
    }

    /// <summary>
    /// Determines whether the given item is a placeholder that only holds dependent items.
    /// </summary>
    public bool IsDummy([CanBeNull] IModelItem item)
    {
      if (item is IEdge)
      {
        return ((IEdge) item).Style is DummyStyleBase;
      }
      if (item is INode)
      {
        return ((INode) item).Style is DummyStyleBase;
      }
      if (item is IPort)
      {
        return ((IPort) item).Style is DummyStyleBase;
      }
      return false;
    }

    /// <summary>
    /// When set, InitializeForPaste does not treat edges with one dummy end as attachable to target
    /// items, and FindPort returns no port for an end whose opposite end owner is kept clipboard
    /// content.
    /// </summary>
    public bool OmitPartiallyConnectedEdges { get; set; }

    /// <summary>
    /// Returns the item unchanged when it already belongs to the view graph, otherwise its view
    /// representative, which may be null.
    /// </summary>
    private IModelItem ToViewItem(IFoldingView view, IModelItem item)
    {
      if (view.Graph.Contains(item))
      {
        return item;
      }
      return view.GetViewItem<IModelItem>(item);
    }

    /// <summary>
    /// Copies within one graph: the context has the same source and target, items rejected by the
    /// filter act as the existing targets, and the duplicate is offset by PasteDelta in a single
    /// round.
    /// </summary>
    public virtual void Duplicate([CanBeNull] IInputModeContext context, [NotNull] IGraph sourceGraph, [CanBeNull] Predicate<IModelItem> filter, [CanBeNull] ElementCopiedCallback elementDuplicated = null)
    {
      if (clipboardContext != null) throw new InvalidOperationException("Reentrant calls to clipboard methods are not supported.");
      try
      {
        clipboardContext = CreateContext(sourceGraph, sourceGraph);
        if (filter == null)
        {
          filter = item => true;
        }
        if (context != null)
        {
          var lookupContext = clipboardContext.SafeLookup<ClipboardContext>();
          if (lookupContext != null)
          {
            lookupContext.Add(typeof(IInputModeContext), context);
          }
        }
        RaiseItemsDuplicating();
        IGraph graph = sourceGraph;
        var foldingView = graph.SafeLookup<IFoldingView>();
        INode rootNode;
        ILookupDecorator decorator;
        FoldingManager manager = null;
        IContextLookupChainLink managerLink = null;
        IGraph masterGraph = null;
        IMapper<INode, bool> previousExpansionStates = null;
        IContextLookupChainLink dependencyLink = null;
        // Without folding, the decorator and the copy both use the source graph directly.
        if (foldingView == null)
        {
          decorator = graph.SafeLookup<ILookupDecorator>();
          rootNode = null;
        }
        else
        {
          manager = foldingView.Manager;
          rootNode = foldingView.LocalRoot;
          graph = manager.MasterGraph;
          masterGraph = manager.MasterGraph;
          decorator = graph.SafeLookup<ILookupDecorator>();
          // Any expansion-state mapper already on the master graph is taken out and replaced by
          // one reading the live view, so a reader of that key sees the view's current expansion
          // state; the finally block restores the previous mapper.
          previousExpansionStates = graph.MapperRegistry.GetMapper<INode, bool>(ExpansionStateMapperKey);
          if (previousExpansionStates != null)
          {
            graph.MapperRegistry.RemoveMapper(ExpansionStateMapperKey);
          }
          graph.MapperRegistry.AddMapper<INode, bool>(ExpansionStateMapperKey, Mappers.CreateMapper<INode, bool>(foldingView.IsExpanded));
          // From here on the filter judges master items through their view representatives.
          filter = new FoldingFilter(filter, sourceGraph).Accept;
          var viewCallback = elementDuplicated;
          elementDuplicated = (original, copy) =>
          {
            if (viewCallback != null)
            {
              var viewCopy = ToViewItem(foldingView, copy);
              var viewOriginal = ToViewItem(foldingView, original);
              if (viewCopy != null && viewOriginal != null)
              {
                viewCallback(viewOriginal, viewCopy);
              }
            }
          };
          managerLink = RegisterFoldingManager(masterGraph, manager);
          // Registers a dependency provider that lists view labels, ports and bends for items the
          // filter rejects and the view shows in a folding state.
          dependencyLink = decorator.AddConstant<IGraph, IClipboardDependencyProvider>(new FoldingDependencyProvider(foldingView, filter));
        }
        ElementCopiedCallback callback;
        if (elementDuplicated == null)
        {
          callback = new ElementCopiedCallback(OnPaste);
        }
        else
        {
          callback = (original, copy) =>
          {
            OnPaste(original, copy);
            elementDuplicated(original, copy);
          };
        }
        IContextLookupChainLink providerLink = null;
        try
        {
          pasteTargetProvider = new PasteTargetProvider(this);
          // Everything the filter rejects counts as an existing item that duplicates may attach
          // to.
          pasteTargetProvider.InitializeForDuplicate(clipboardContext, item => !filter(item));
          ElementCopiedCallback wrappedCallback = pasteTargetProvider.WrapCallback(callback);
          providerLink = decorator.AddConstant<IGraph, IGraphCopyTargetProvider>(pasteTargetProvider);
          // Source and target are the same graph; with folding this is the master graph, and
          // rootNode is the view's local root.
          DuplicateCopier.Copy(graph, filter, graph, rootNode, PasteDelta, wrappedCallback);
          pasteTargetProvider.EndRound();
          if (foldingView != null)
          {
            foreach (var view in manager.Views)
            {
              if (rootNode != null)
              {
                var localRoot = view.GetViewItem<INode>(rootNode);
                if (localRoot != null)
                {
                  view.Graph.GetGroupingSupport().EnlargeGroupNode(localRoot, true);
                }
              }
            }
          }
          RaiseItemsDuplicated();
        }
        finally
        {
          // Cleanup undoes each setup step and also runs when the copy throws; the mapper under
          // the expansion-state key is removed and the previous one, if any, is put back.
          UnregisterFoldingManager(masterGraph, managerLink);
          if (decorator != null)
          {
            if (providerLink != null)
            {
              decorator.RemoveLookup(typeof(IGraph), providerLink);
            }
            if (dependencyLink != null)
            {
              decorator.RemoveLookup(typeof(IGraph), dependencyLink);
            }
          }
          graph.MapperRegistry.RemoveMapper(ExpansionStateMapperKey);
          if (previousExpansionStates != null)
          {
            graph.MapperRegistry.AddMapper<INode, bool>(ExpansionStateMapperKey, previousExpansionStates);
          }
          pasteTargetProvider = null;
        }
      }
      finally
      {
        clipboardContext = null;
      }
    }

    /// <summary>
    /// Each raiser invokes its event only when a handler is attached, passing this clipboard and
    /// empty arguments.
    /// </summary>
    private void RaiseItemsCutting()
    {
      if (ItemsCutting != null)
      {
        ItemsCutting(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsCopying()
    {
      if (ItemsCopying != null)
      {
        ItemsCopying(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsPasting()
    {
      if (ItemsPasting != null)
      {
        ItemsPasting(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsDuplicating()
    {
      if (ItemsDuplicating != null)
      {
        ItemsDuplicating(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsCut()
    {
      if (ItemsCut != null)
      {
        ItemsCut(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsCopied()
    {
      if (ItemsCopied != null)
      {
        ItemsCopied(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsPasted()
    {
      if (ItemsPasted != null)
      {
        ItemsPasted(this, EventArgs.Empty);
      }
    }

    private void RaiseItemsDuplicated()
    {
      if (ItemsDuplicated != null)
      {
        ItemsDuplicated(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Besides the two graphs, the context answers lookups for the owning clipboard, for itself
    /// (this is how Paste and Duplicate find it to add an input mode context) and for values added
    /// through Add.
    /// </summary>
    private sealed class ClipboardContext : IGraphClipboardContext, ILookup
    {
      private readonly GraphClipboard clipboard;
      private readonly LookupMap lookups;

      public ClipboardContext(GraphClipboard clipboard)
      {
        this.clipboard = clipboard;
        lookups = new LookupMap();
      }

      public void Add(Type type, object value)
      {
        lookups.Add(type, value);
      }

      public object Lookup(Type type)
      {
        if (type == typeof(GraphClipboard))
        {
          return Clipboard;
        }
        if (type == typeof(ClipboardContext))
        {
          return this;
        }
        return lookups.Lookup(type);
      }

      public GraphClipboard Clipboard
      {
        get { return clipboard; }
      }

      public IGraph SourceGraph { get; internal set; }

      public IGraph TargetGraph { get; internal set; }
    }

    /// <summary>
    /// Identity ids: GetId returns the item and GetItem casts it back.
    /// </summary>
    private class DefaultIdProvider : IClipboardIdProvider
    {
      public object GetId(IGraphClipboardContext context, IModelItem item)
      {
        return item;
      }

      public IModelItem GetItem(IGraphClipboardContext context, object id)
      {
        return (IModelItem) id;
      }
    }

    /// <summary>
    /// Gathers the items one Copy call moves and acts as the copier's callback. Collect adds
    /// filtered items plus dummies, which are unselected owners needed by dependent items.
    /// OnItemCopied records ids and gives dummy copies dummy styles. As
    /// IClipboardDependencyProvider it reports the dependents registered on a dummy style, and as
    /// IFoldingEdgeStateStore it serves the folding edge states it recorded.
    /// </summary>
    private class ClipboardCollector : IClipboardDependencyProvider, IFoldingEdgeStateStore
    {
      private readonly Predicate<IModelItem> filter;
      private readonly ElementCopiedCallback callback;
      private readonly IGraphClipboardContext context;
      /// <summary>
      /// Owners copied only to carry dependents; an item is removed from this set again if it turns
      /// out to be copied itself.
      /// </summary>
      private readonly HashSet<IModelItem> dummies;
      private readonly IFoldingView foldingView;
      private readonly DictionaryMapper<IModelItem, object> ids;
      /// <summary>
      /// One dummy style per original node or edge, created on first need, so every registration
      /// for that item lands on the style its copy later receives.
      /// </summary>
      private readonly Dictionary<IModelItem, object> dummyStyles;
      /// <summary>
      /// Keyed by the id of a copied edge, holding every folding state of that edge recorded during
      /// the copy.
      /// </summary>
      private readonly Dictionary<object, FoldingEdgeStates> edgeStates;
      private readonly GraphItemTypes dependentCopyItems;
      private IndexedSet<IModelItem> items;
      private readonly GraphItemTypes copyItems;

      public ClipboardCollector(Predicate<IModelItem> filter, ElementCopiedCallback callback, IGraphClipboardContext context)
      {
        dummyStyles = new Dictionary<IModelItem, object>();
        edgeStates = new Dictionary<object, FoldingEdgeStates>();
        this.filter = filter;
        this.callback = callback;
        this.context = context;
        dependentCopyItems = this.context.Clipboard.DependentCopyItems;
        copyItems = this.context.Clipboard.CopyItems;
        dummies = new HashSet<IModelItem>();
        foldingView = context.SourceGraph.SafeLookup<IFoldingView>();
        // Uses the target graph's id dictionary, creating it when missing; protected Copy prepares
        // the same entry before constructing the collector.
        var idMappers = context.TargetGraph.MapperRegistry.GetMapper<IGraph, DictionaryMapper<IModelItem, object>>(IdMapperId);
        if (idMappers != null)
        {
          var mapper = idMappers[context.TargetGraph];
          if (mapper == null)
          {
            mapper = new DictionaryMapper<IModelItem, object>();
            idMappers[context.TargetGraph] = mapper;
          }
          ids = mapper;
          return;
        }
        ids = new DictionaryMapper<IModelItem, object>();
        context.TargetGraph.MapperRegistry.AddMapper<IGraph, DictionaryMapper<IModelItem, object>>(IdMapperId, Mappers.CreateConstantMapper<IGraph, DictionaryMapper<IModelItem, object>>(ids));
      }

      /// <summary>
      /// Valid only after Collect has built the set.
      /// </summary>
      public bool Contains(IModelItem item)
      {
        return items.Contains(item);
      }

      /// <summary>
      /// Returns null for items other than nodes and edges, which get no shared style here; ports
      /// and labels receive fresh dummy styles in OnItemCopied.
      /// </summary>
      private object GetDummyStyle(IModelItem item)
      {
        object style;
        if (!dummyStyles.TryGetValue(item, out style))
        {
          if (item is INode)
          {
            style = new DummyNodeStyle();
            dummyStyles.Add(item, style);
          }
          else if (item is IEdge)
          {
            style = new DummyEdgeStyle();
            dummyStyles.Add(item, style);
          }
        }
        return style;
      }

      public void OnItemCopied([NotNull] IModelItem original, [NotNull] IModelItem copy)
      {
        // Dummies are not reported onward, so helpers and callers do not see items that only stand
        // in for owners.
        if (callback != null && !dummies.Contains(original))
        {
          callback(original, copy);
        }
        // Every copy, dummy or not, is mapped to the id of its original; paste resolves targets
        // through these ids.
        object id = GetId(original);
        ids[copy] = id;
        var originalEdge = original as IEdge;
        // A copied edge touching a dummy port or owner keeps all its folding states, each keyed by
        // the ids of the master end owners and the collapse flags, plus its plain master state
        // with both flags false; the state currently shown in the view is marked current.
        if (foldingView != null && originalEdge != null && !dummies.Contains(original))
        {
          if (dummies.Contains(originalEdge.SourcePort) || dummies.Contains(originalEdge.SourcePort.Owner)
              || dummies.Contains(originalEdge.TargetPort) || dummies.Contains(originalEdge.TargetPort.Owner))
          {
            var states = foldingView.Manager.GetEdgeViewStates(originalEdge);
            if (states.Any())
            {
              var foldingStates = new FoldingEdgeStates();
              foreach (var state in states)
              {
                var stateId = state.Key;
                foldingStates.Add(state.Value.AsEdge(), GetId(stateId.CurrentMasterSource), GetId(stateId.CurrentMasterTarget), stateId.SourceIsCollapsed, stateId.TargetIsCollapsed);
              }
              foldingStates.Add(originalEdge, GetId(originalEdge.SourcePort.Owner), GetId(originalEdge.TargetPort.Owner), false, false);
              var currentId = new FoldingEdgeStateId(foldingView, foldingView.GetViewItem<IEdge>(originalEdge));
              foldingStates.SetCurrent(GetId(currentId.CurrentMasterSource), GetId(currentId.CurrentMasterTarget), currentId.SourceIsCollapsed, currentId.TargetIsCollapsed);
              edgeStates.Add(id, foldingStates);
            }
          }
        }
        // Dummy node and edge copies get the shared style that holds their registrations; ports
        // and labels get new empty dummy styles.
        if (dummies.Contains(original))
        {
          if (copy is INode)
          {
            context.TargetGraph.SetStyle((INode) copy, (DummyNodeStyle) GetDummyStyle(original));
          }
          else if (copy is IEdge)
          {
            context.TargetGraph.SetStyle((IEdge) copy, (DummyEdgeStyle) GetDummyStyle(original));
          }
          else if (copy is IPort)
          {
            context.TargetGraph.SetStyle((IPort) copy, new DummyPortStyle());
          }
          else if (copy is ILabel)
          {
            context.TargetGraph.SetStyle((ILabel) copy, new DummyLabelStyle());
          }
        }
        // A copied label whose original was registered on its owner's dummy style is registered
        // again under the copy: for node owners with the owner as value, for edge owners with the
        // folding state id of the owner's view edge in the target graph.
        var label = copy as ILabel;
        if (label == null)
        {
          return;
        }
        if (label.Owner is INode)
        {
          var nodeStyle = ((INode) label.Owner).Style as DummyNodeStyle;
          if (nodeStyle != null && nodeStyle.Contains(original))
          {
            nodeStyle.Register((INode) label.Owner, copy);
          }
        }
        else if (label.Owner is IEdge)
        {
          var edgeStyle = ((IEdge) label.Owner).Style as DummyEdgeStyle;
          if (edgeStyle != null && edgeStyle.Contains(original))
          {
            var targetView = context.TargetGraph.GetFoldingView();
            edgeStyle.Register(new FoldingEdgeStateId(targetView, (IEdge) targetView.GetViewItem<ILabelOwner>(label.Owner)), copy);
          }
        }
      }

      /// <summary>
      /// Ids come from the clipboard's IdProvider, using this collector's context.
      /// </summary>
      private object GetId(IModelItem item)
      {
        return context.Clipboard.IdProvider.GetId(context, item);
      }

      /// <summary>
      /// Looked up by original item, so only items that received a dummy style during Collect have
      /// dependents; all others get an empty sequence.
      /// </summary>
      public IEnumerable<IModelItem> GetDependents(IModelItem item)
      {
        object style;
        if (dummyStyles.TryGetValue(item, out style))
        {
          if (style is DummyNodeStyle)
          {
            return ((DummyNodeStyle) style).Items;
          }
          if (style is DummyEdgeStyle)
          {
            return ((DummyEdgeStyle) style).Items;
          }
          if (style is DummyPortStyle)
          {
            return ((DummyPortStyle) style).Items;
          }
          if (style is DummyLabelStyle)
          {
            return ((DummyLabelStyle) style).Items;
          }
        }
        return EmptyEnumerable<IModelItem>.Instance;
      }

      /// <summary>
      /// Returns the edge of the state that was current when copied, or null when nothing was
      /// recorded for the id.
      /// </summary>
      public IEdge GetFoldingEdge(object edgeId)
      {
        FoldingEdgeStates states;
        if (edgeStates.TryGetValue(edgeId, out states))
        {
          return states.GetCurrent();
        }
        return null;
      }

      /// <summary>
      /// Finds the recorded state matching the end ids and collapse flags; StateKey compares ids by
      /// reference.
      /// </summary>
      public IEdge GetFoldingEdge(object edgeId, object sourceId, object targetId, bool sourceCollapsed, bool targetCollapsed)
      {
        FoldingEdgeStates states;
        if (edgeStates.TryGetValue(edgeId, out states))
        {
          return states.Find(sourceId, targetId, sourceCollapsed, targetCollapsed);
        }
        return null;
      }

      private bool IsCopied(GraphItemTypes types)
      {
        return (copyItems & types) != 0;
      }

      /// <summary>
      /// Builds the item set in two passes. The edge pass takes filtered edges, with their end
      /// ports as dummies, and collects bends, labels and ports, making the edge a dummy when a
      /// collected dependent needs it. The node pass does the same for nodes, children before
      /// parents when groups exist, so a group first added as a dummy ancestor leaves the dummies
      /// once the group itself is found to be copied. Dummies are appended at the end.
      /// </summary>
      public void Collect(IGraph graph)
      {
        var collected = new IndexedSet<IModelItem>();
        // Assigned before the passes because AddDummyPort and AddDummyEdge consult items to skip
        // things already collected.
        items = collected;
        bool copyPorts = IsCopied(GraphItemTypes.Port);
        bool copyPortLabels = IsCopied(GraphItemTypes.PortLabel);
        // The edge pass is skipped when none of the edge-related types is copyable.
        if (IsCopied(GraphItemTypes.Edge | GraphItemTypes.EdgeLabel | GraphItemTypes.Port | GraphItemTypes.PortLabel | GraphItemTypes.Bend))
        {
          foreach (IEdge edge in graph.Edges)
          {
            // A collected edge stops being a dummy, and its end ports become dummies unless
            // collected, which in turn pulls in their owners.
            bool edgeCopied = IsCopied(GraphItemTypes.Edge) && filter(edge);
            if (edgeCopied)
            {
              collected.Add(edge);
              dummies.Remove(edge);
              AddDummyPort(edge.SourcePort);
              if (edge.TargetPort != edge.SourcePort)
              {
                AddDummyPort(edge.TargetPort);
              }
            }
            // Becomes true when a collected bend, label or port of this edge has a type in
            // DependentCopyItems.
            bool needsEdge = false;
            if (IsCopied(GraphItemTypes.Bend))
            {
              foreach (IBend bend in edge.Bends)
              {
                if (filter(bend))
                {
                  collected.Add(bend);
                  needsEdge |= (dependentCopyItems & GraphItemTypes.Bend) != 0;
                }
              }
            }
            if (IsCopied(GraphItemTypes.EdgeLabel))
            {
              foreach (ILabel label in edge.Labels)
              {
                if (filter(label))
                {
                  collected.Add(label);
                  needsEdge |= (dependentCopyItems & GraphItemTypes.EdgeLabel) != 0;
                }
              }
            }
            if (IsCopied(GraphItemTypes.Port | GraphItemTypes.PortLabel))
            {
              foreach (IPort port in edge.Ports)
              {
                if (copyPorts && filter(port))
                {
                  collected.Add(port);
                  dummies.Remove(port);
                  needsEdge |= (dependentCopyItems & GraphItemTypes.Port) != 0;
                  needsEdge |= AddPortLabels(port, collected);
                }
                else if (copyPortLabels && AddPortLabels(port, collected))
                {
                  if (!dummies.Contains(port) && !collected.Contains(port))
                  {
                    dummies.Add(port);
                  }
                  needsEdge = true;
                }
              }
            }
            // For an uncopied edge that the view shows in a folding state, the view edge's labels,
            // ports and bends are considered too, registered on the edge's dummy style under its
            // folding state id so paste can attach them to the same state.
            if (foldingView != null && !edgeCopied)
            {
              var viewEdge = foldingView.GetViewItem<IEdge>(edge);
              if (viewEdge != null && foldingView.IsInFoldingState(viewEdge))
              {
                var stateId = new FoldingEdgeStateId(foldingView, viewEdge);
                if ((dependentCopyItems & GraphItemTypes.EdgeLabel) != 0 && IsCopied(GraphItemTypes.EdgeLabel))
                {
                  foreach (ILabel label in viewEdge.Labels)
                  {
                    if (filter(label))
                    {
                      collected.Add(label);
                      needsEdge = true;
                      ((DummyEdgeStyle) GetDummyStyle(edge)).Register(stateId, label);
                    }
                  }
                }
                if ((dependentCopyItems & (GraphItemTypes.Port | GraphItemTypes.PortLabel)) != 0 && IsCopied(GraphItemTypes.Port | GraphItemTypes.PortLabel))
                {
                  var edgeState = foldingView.Manager.GetEdgeViewState(stateId);
                  // An independent source port of the folding edge whose labels were collected
                  // makes the master source node a dummy with that view port registered; the port
                  // itself is a dummy unless it is copied in its own right.
                  if (edgeState.SourcePortState == FoldingPortKind.Independent && IsCopied(GraphItemTypes.PortLabel) && AddPortLabels(viewEdge.SourcePort, collected))
                  {
                    var sourceNode = viewEdge.SourcePort.Owner as INode;
                    if (sourceNode != null)
                    {
                      sourceNode = foldingView.GetMasterItem<INode>(sourceNode);
                      if (!dummies.Contains(sourceNode))
                      {
                        dummies.Add(sourceNode);
                        ((DummyNodeStyle) GetDummyStyle(sourceNode)).Register(sourceNode, viewEdge.SourcePort);
                      }
                      if (!collected.Contains(viewEdge.SourcePort))
                      {
                        if (!IsCopied(GraphItemTypes.Port) || !filter(viewEdge.SourcePort))
                        {
                          dummies.Add(viewEdge.SourcePort);
                        }
                      }
                    }
                  }
                  if (edgeState.TargetPortState == FoldingPortKind.Independent && IsCopied(GraphItemTypes.PortLabel) && AddPortLabels(viewEdge.TargetPort, collected))
                  {
                    var targetNode = viewEdge.TargetPort.Owner as INode;
                    if (targetNode != null)
                    {
                      targetNode = foldingView.GetMasterItem<INode>(targetNode);
                      if (!dummies.Contains(targetNode))
                      {
                        dummies.Add(targetNode);
                        ((DummyNodeStyle) GetDummyStyle(targetNode)).Register(targetNode, viewEdge.TargetPort);
                      }
                      if (!collected.Contains(viewEdge.TargetPort))
                      {
                        if (!IsCopied(GraphItemTypes.Port) || !filter(viewEdge.TargetPort))
                        {
                          dummies.Add(viewEdge.TargetPort);
                        }
                      }
                    }
                  }
                  foreach (IPort port in viewEdge.Ports)
                  {
                    if (copyPorts && filter(port))
                    {
                      collected.Add(port);
                      needsEdge |= (dependentCopyItems & GraphItemTypes.Port) != 0;
                      ((DummyEdgeStyle) GetDummyStyle(edge)).Register(stateId, port);
                      needsEdge |= AddPortLabels(port, collected);
                    }
                    else if (copyPortLabels && AddPortLabels(port, collected))
                    {
                      if (!dummies.Contains(port) && !collected.Contains(port))
                      {
                        dummies.Add(port);
                      }
                      needsEdge = true;
                    }
                  }
                }
                if ((dependentCopyItems & GraphItemTypes.Bend) != 0 && IsCopied(GraphItemTypes.Bend))
                {
                  foreach (IBend bend in viewEdge.Bends)
                  {
                    if (filter(bend))
                    {
                      collected.Add(bend);
                      needsEdge = true;
                      ((DummyEdgeStyle) GetDummyStyle(edge)).Register(stateId, bend);
                    }
                  }
                }
              }
            }
            // An edge that is not copied but is needed by its dependents becomes a dummy, together
            // with its end ports and their owners.
            if (!edgeCopied & needsEdge)
            {
              AddDummyEdge(edge);
            }
          }
        }
        var groupingSupport = graph.GetGroupingSupport();
        // With group nodes, descendants come bottom-up, so ancestors are processed after their
        // children.
        IEnumerable<INode> nodes = groupingSupport.HasGroupNodes() ? groupingSupport.GetDescendantsBottomUp(null) : graph.Nodes;
        foreach (INode node in nodes)
        {
          bool nodeCopied = filter(node) && IsCopied(GraphItemTypes.Node);
          bool needsNode = false;
          if (nodeCopied)
          {
            collected.Add(node);
            dummies.Remove(node);
          }
          if (IsCopied(GraphItemTypes.Port | GraphItemTypes.PortLabel))
          {
            foreach (IPort port in node.Ports)
            {
              if (copyPorts && filter(port))
              {
                collected.Add(port);
                dummies.Remove(port);
                needsNode |= (dependentCopyItems & GraphItemTypes.Port) != 0;
                needsNode |= AddPortLabels(port, collected);
              }
              else if (copyPortLabels && AddPortLabels(port, collected))
              {
                // A node port kept only for its labels becomes a dummy, which also makes its owner
                // a dummy.
                AddDummyPort(port);
              }
            }
          }
          if (IsCopied(GraphItemTypes.NodeLabel))
          {
            foreach (ILabel label in node.Labels)
            {
              if (filter(label))
              {
                collected.Add(label);
                dummies.Remove(label);
                needsNode |= (dependentCopyItems & GraphItemTypes.NodeLabel) != 0;
              }
            }
          }
          // For an uncopied node shown collapsed, the collapsed view node's own labels and ports
          // are considered and registered on the node's dummy style.
          if (foldingView != null && !nodeCopied)
          {
            var viewNode = foldingView.GetViewItem<INode>(node);
            if (viewNode != null && !foldingView.IsExpanded(viewNode))
            {
              if ((dependentCopyItems & GraphItemTypes.NodeLabel) != 0 && IsCopied(GraphItemTypes.NodeLabel))
              {
                foreach (ILabel label in viewNode.Labels)
                {
                  if (filter(label))
                  {
                    collected.Add(label);
                    ((DummyNodeStyle) GetDummyStyle(node)).Register(node, label);
                    needsNode = true;
                  }
                }
              }
              if ((dependentCopyItems & (GraphItemTypes.Port | GraphItemTypes.PortLabel)) != 0 && IsCopied(GraphItemTypes.Port | GraphItemTypes.PortLabel))
              {
                foreach (IPort port in viewNode.Ports)
                {
                  if (copyPorts && filter(port))
                  {
                    collected.Add(port);
                    ((DummyNodeStyle) GetDummyStyle(node)).Register(node, port);
                    needsNode |= (dependentCopyItems & GraphItemTypes.Port) != 0;
                    needsNode |= AddPortLabels(port, collected);
                  }
                  else if (copyPortLabels && AddPortLabels(port, collected))
                  {
                    if (!dummies.Contains(port) && !collected.Contains(port))
                    {
                      dummies.Add(port);
                    }
                    ((DummyNodeStyle) GetDummyStyle(node)).Register(node, port);
                    needsNode = true;
                  }
                }
              }
            }
          }
          if (!nodeCopied & needsNode)
          {
            dummies.Add(node);
          }
          // With Node dependent, every ancestor of a copied or dummy node becomes a dummy,
          // stopping at the first one already marked. Example: node C inside group G inside group
          // H, only C passing the filter: G and H are added, and if H later passes the filter
          // itself it is removed from the dummies again.
          if ((dependentCopyItems & GraphItemTypes.Node) != 0 && (nodeCopied || dummies.Contains(node)))
          {
            var parent = graph.GetParent(node);
            while (parent != null && !dummies.Contains(parent))
            {
              dummies.Add(parent);
              parent = graph.GetParent(parent);
            }
          }
        }
        // Dummies are added to the copy set after all regular items.
        collected.AddRange(dummies);
        items = collected;
      }

      /// <summary>
      /// Collects the port's filtered labels; the result is true only when at least one was
      /// collected and PortLabel is a dependent type.
      /// </summary>
      private bool AddPortLabels(IPort port, IndexedSet<IModelItem> collected)
      {
        bool added = false;
        if (IsCopied(GraphItemTypes.PortLabel))
        {
          foreach (ILabel label in port.Labels)
          {
            if (filter(label))
            {
              collected.Add(label);
              added |= (dependentCopyItems & GraphItemTypes.PortLabel) != 0;
            }
          }
        }
        return added;
      }

      /// <summary>
      /// Adds an edge and, through AddDummyPort, its end ports and their owners; an end port whose
      /// owner is another edge pulls that edge in the same way. Items already dummies or collected
      /// stop the recursion.
      /// </summary>
      private void AddDummyEdge(IEdge edge)
      {
        if (!dummies.Contains(edge) && !items.Contains(edge))
        {
          dummies.Add(edge);
          AddDummyPort(edge.SourcePort);
          if (edge.TargetPort != edge.SourcePort)
          {
            AddDummyPort(edge.TargetPort);
          }
        }
      }

      /// <summary>
      /// Port owners that are nodes become dummies directly; owners that are edges go through
      /// AddDummyEdge.
      /// </summary>
      private void AddDummyPort(IPort port)
      {
        if (!dummies.Contains(port) && !items.Contains(port))
        {
          dummies.Add(port);
          var owner = port.Owner;
          if (!dummies.Contains(owner))
          {
            if (owner is IEdge)
            {
              AddDummyEdge((IEdge) owner);
            }
            else if (owner is INode)
            {
              dummies.Add(owner);
            }
          }
        }
      }
    }

    /// <summary>
    /// All folding states of one copied edge, keyed by master end ids and collapse flags, plus the
    /// key of the state shown at copy time.
    /// </summary>
    private class FoldingEdgeStates
    {
      private Dictionary<StateKey, IEdge> edges;
      private StateKey current;

      /// <summary>
      /// Dictionary.Add throws on a second edge with the same key.
      /// </summary>
      public void Add(IEdge edge, object sourceId, object targetId, bool sourceCollapsed, bool targetCollapsed)
      {
        if (edges == null)
        {
          edges = new Dictionary<StateKey, IEdge>();
        }
        edges.Add(new StateKey(sourceId, targetId, sourceCollapsed, targetCollapsed), edge);
      }

      public IEdge Find(object sourceId, object targetId, bool sourceCollapsed, bool targetCollapsed)
      {
        IEdge edge;
        if (edges != null && edges.TryGetValue(new StateKey(sourceId, targetId, sourceCollapsed, targetCollapsed), out edge))
        {
          return edge;
        }
        return null;
      }

      public void SetCurrent(object sourceId, object targetId, bool sourceCollapsed, bool targetCollapsed)
      {
        current = new StateKey(sourceId, targetId, sourceCollapsed, targetCollapsed);
      }

      /// <summary>
      /// Returns null when no current state was set or its key has no edge.
      /// </summary>
      public IEdge GetCurrent()
      {
        IEdge edge;
        if (current != null && edges != null && edges.TryGetValue(current, out edge))
        {
          return edge;
        }
        return null;
      }

      private class StateKey
      {
        private readonly object sourceId;
        private readonly object targetId;
        private readonly bool sourceCollapsed;
        private readonly bool targetCollapsed;

        public StateKey(object sourceId, object targetId, bool sourceCollapsed, bool targetCollapsed)
        {
          this.sourceId = sourceId;
          this.targetId = targetId;
          this.sourceCollapsed = sourceCollapsed;
          this.targetCollapsed = targetCollapsed;
        }

        /// <summary>
        /// Ids compare by reference with ==, so two keys match only when they hold the same id
        /// objects and the same flags.
        /// </summary>
        public override bool Equals(object obj)
        {
          var other = obj as StateKey;
          if (other != null)
          {
            return sourceId == other.sourceId && targetId == other.targetId && sourceCollapsed == other.sourceCollapsed && targetCollapsed == other.targetCollapsed;
          }
          return false;
        }

        public override int GetHashCode()
        {
          return (((sourceId != null ? sourceId.GetHashCode() : 0) * 379 + (sourceId != null ? sourceId.GetHashCode() : 0)) * 379 + (sourceCollapsed ? 1 : 0)) * 379 + (targetCollapsed ? 1 : 0);
        }
      }
    }

    /// <summary>
    /// Dummy styles draw nothing through void renderers; they mark an item as a dummy and carry its
    /// registered dependents.
    /// </summary>
    private class DummyNodeStyle : DummyStyleBase, INodeStyle, ICloneable
    {
      public override object Clone()
      {
        return new DummyNodeStyle();
      }

      public INodeStyleRenderer Renderer
      {
        get { return VoidNodeStyleRenderer.Instance; }
      }
    }

    private class DummyEdgeStyle : DummyStyleBase, IEdgeStyle, ICloneable
    {
      public override object Clone()
      {
        return new DummyEdgeStyle();
      }

      public IEdgeStyleRenderer Renderer
      {
        get { return VoidEdgeStyleRenderer.Instance; }
      }
    }

    private class DummyLabelStyle : DummyStyleBase, ILabelStyle, ICloneable
    {
      public override object Clone()
      {
        return new DummyLabelStyle();
      }

      public ILabelStyleRenderer Renderer
      {
        get { return VoidLabelStyleRenderer.Instance; }
      }
    }

    /// <summary>
    /// Maps each registered dependent item to a value: the owner node for node dummies, a folding
    /// edge state id for edge dummies. Registering the same item again overwrites its value. Clone
    /// returns a new empty style, so registrations are not carried to clones.
    /// </summary>
    private abstract class DummyStyleBase : ICloneable
    {
      private readonly Dictionary<IModelItem, object> items = new Dictionary<IModelItem, object>();

      public abstract object Clone();

      public void Register(object value, IModelItem item)
      {
        items[item] = value;
      }

      public bool Contains(IModelItem item)
      {
        return items.ContainsKey(item);
      }

      public IEnumerable<IModelItem> Items
      {
        get { return items.Keys; }
      }
    }

    private class DummyPortStyle : DummyStyleBase, IPortStyle, ICloneable
    {
      public override object Clone()
      {
        return new DummyPortStyle();
      }

      public IPortStyleRenderer Renderer
      {
        get { return VoidPortStyleRenderer.Instance; }
      }
    }

    /// <summary>
    /// Extends a core predicate over related items. Non-exclusive: accepted are items the core
    /// accepts plus items of independent types whose owner chain is accepted. Exclusive: the core
    /// acts as a veto, and items of dependent types pass without consulting their owners. Items
    /// outside copyItems are rejected in both modes.
    /// </summary>
    private class FilterWrapper
    {
      private readonly Predicate<IModelItem> coreFilter;
      private readonly IGraph graph;
      private readonly bool exclusive;
      private readonly GraphItemTypes independentItems;
      private readonly GraphItemTypes dependentItems;
      private readonly GraphItemTypes copyItems;
      private readonly bool independentEdges;
      private readonly Predicate<IModelItem> parentFilter;

      public FilterWrapper(Predicate<IModelItem> coreFilter, IGraph graph, bool exclusive, GraphItemTypes independentItems, GraphItemTypes dependentItems, GraphItemTypes copyItems, Predicate<IModelItem> parentFilter = null)
      {
        this.coreFilter = coreFilter;
        this.graph = graph;
        this.exclusive = exclusive;
        this.independentItems = independentItems;
        this.dependentItems = dependentItems;
        this.copyItems = copyItems;
        this.parentFilter = parentFilter;
        // True when edges cannot be dependent items, because edges are not copyable or not in the
        // dependent set; then an accepted edge still needs its ports accepted in non-exclusive
        // mode.
        independentEdges = (copyItems & GraphItemTypes.Edge) == 0 || (dependentItems & GraphItemTypes.Edge) == 0;
      }

      /// <summary>
      /// Each top-level call gets a fresh visited set, which the port branch uses to avoid walking
      /// back into edges it came from.
      /// </summary>
      public bool Accept(IModelItem item)
      {
        return Accept(item, new HashSet<IModelItem>());
      }

      public bool Accept(IModelItem item, HashSet<IModelItem> visited)
      {
        visited.Add(item);
        if (!copyItems.Includes(item))
        {
          return false;
        }
        // In exclusive mode this branch is taken when the core rejects the item, and Apply(true)
        // then rejects it. In non-exclusive mode it is taken when the core accepts, and the item
        // is accepted except for an edge with independentEdges set, which also needs both end
        // ports accepted.
        if (Apply(coreFilter(item)))
        {
          if (exclusive || !independentEdges || !(item is IEdge))
          {
            return Apply(true);
          }
          if ((dependentItems & GraphItemTypes.Edge) == GraphItemTypes.Edge)
          {
            return true;
          }
          var acceptedEdge = (IEdge) item;
          if (!Accept(acceptedEdge.SourcePort, visited))
          {
            return false;
          }
          return Accept(acceptedEdge.TargetPort, visited);
        }
        // A node rejected in non-exclusive mode follows its parent group when Node is an
        // independent type; with the default settings it is not, so this is skipped.
        if (item is INode && !exclusive && (independentItems & GraphItemTypes.Node) != 0)
        {
          var node = (INode) item;
          if (graph.Contains(node))
          {
            var parent = graph.GetParent(node);
            if (parent != null)
            {
              return Accept(parent, visited);
            }
          }
        }
        // Edges reaching here failed the core in non-exclusive mode or passed it in exclusive
        // mode; in exclusive mode a dependent edge is accepted.
        if (item is IEdge)
        {
          if (exclusive && (dependentItems & GraphItemTypes.Edge) != 0)
          {
            return true;
          }
          if ((independentItems & GraphItemTypes.Edge) == 0)
          {
            return false;
          }
          var edge = (IEdge) item;
          INode sourceNode, targetNode;
          // An edge between two nodes is accepted when both end nodes are accepted and, if an
          // owner check is set, both pass it. Example with default settings: an unselected edge
          // from selected node A to selected node B is copied.
          if ((sourceNode = edge.GetSourceNode()) != null && (targetNode = edge.GetTargetNode()) != null)
          {
            if (!Accept(sourceNode, visited))
            {
              return false;
            }
            if (!Accept(targetNode, visited))
            {
              return false;
            }
            if (parentFilter == null)
            {
              return true;
            }
            if (!parentFilter(sourceNode))
            {
              return false;
            }
            return parentFilter(targetNode);
          }
          // Edges ending at other edges: walks the chain of edges through their edge-port owners
          // and checks every node owner reached; the seen set keeps each edge from being queued
          // twice.
          var pending = new List<IEdge>();
          var seen = new Dictionary<IEdge, bool>();
          pending.Add(edge);
          seen[edge] = true;
          while (pending.Count > 0)
          {
            var current = pending[pending.Count - 1];
            pending.RemoveAt(pending.Count - 1);
            // In non-exclusive mode a chain edge that is accepted itself, or whose two ports both
            // are, needs no further checks; in exclusive mode a chain edge or port rejected by the
            // core rejects the whole edge.
            if (Apply(coreFilter(current)) || Apply(coreFilter(current.SourcePort) && coreFilter(current.TargetPort)))
            {
              if (exclusive)
              {
                return false;
              }
              continue;
            }
            var sourceOwner = current.SourcePort.Owner;
            if (sourceOwner is INode)
            {
              if (!Accept(sourceOwner, visited))
              {
                return false;
              }
              if (parentFilter != null && !parentFilter(sourceOwner))
              {
                return false;
              }
            }
            else
            {
              var sourceEdge = sourceOwner as IEdge;
              if (sourceEdge != null && !seen.ContainsKey(sourceEdge))
              {
                pending.Add(sourceEdge);
                seen[sourceEdge] = true;
              }
            }
            var targetOwner = current.TargetPort.Owner;
            if (targetOwner is INode)
            {
              if (!Accept(targetOwner, visited))
              {
                return false;
              }
              if (parentFilter != null && !parentFilter(targetOwner))
              {
                return false;
              }
            }
            else
            {
              var targetEdge = targetOwner as IEdge;
              if (targetEdge != null && !seen.ContainsKey(targetEdge))
              {
                pending.Add(targetEdge);
                seen[targetEdge] = true;
              }
            }
          }
          return true;
        }
        // Labels need their owner to pass the owner check. A dependent label type is accepted
        // outright in exclusive mode, an independent one follows its owner, and any other is
        // rejected.
        var label = item as ILabel;
        if (label != null)
        {
          if (parentFilter != null && !parentFilter(label.Owner))
          {
            return false;
          }
          if (label.Owner is INode)
          {
            if (exclusive && (dependentItems & GraphItemTypes.NodeLabel) != 0)
            {
              return true;
            }
            if ((independentItems & GraphItemTypes.NodeLabel) == 0)
            {
              return false;
            }
            return Accept(label.Owner, visited);
          }
          if (label.Owner is IEdge)
          {
            if (exclusive && (dependentItems & GraphItemTypes.EdgeLabel) != 0)
            {
              return true;
            }
            if ((independentItems & GraphItemTypes.EdgeLabel) == 0)
            {
              return false;
            }
            return Accept(label.Owner, visited);
          }
          if (label.Owner is IPort)
          {
            if (exclusive && (dependentItems & GraphItemTypes.PortLabel) != 0)
            {
              return true;
            }
            if ((independentItems & GraphItemTypes.PortLabel) == 0)
            {
              return false;
            }
            return Accept(label.Owner, visited);
          }
        }
        // Bends follow the same rules as labels, with their edge as owner.
        var bend = item as IBend;
        if (bend != null)
        {
          if (parentFilter != null && !parentFilter(bend.Owner))
          {
            return false;
          }
          if (exclusive && (dependentItems & GraphItemTypes.Bend) != 0)
          {
            return true;
          }
          if ((independentItems & GraphItemTypes.Bend) == 0)
          {
            return false;
          }
          return Accept(bend.Owner, visited);
        }
        // Ports follow their owner like labels do. When the owner kind's port defaults clean up
        // ports automatically, a port with adjacent edges is accepted only if one of those edges
        // is accepted or leads back to an accepted end.
        var port = item as IPort;
        if (port != null)
        {
          if (exclusive && (dependentItems & GraphItemTypes.Port) != 0)
          {
            return true;
          }
          if ((independentItems & GraphItemTypes.Port) == 0)
          {
            return false;
          }
          var owner = port.Owner;
          if (!Accept(owner, visited))
          {
            return false;
          }
          if (parentFilter != null && !parentFilter(owner))
          {
            return false;
          }
          var portDefaults = owner is INode ? graph.NodeDefaults.Ports : graph.EdgeDefaults.Ports;
          if (!portDefaults.AutoCleanUp)
          {
            return true;
          }
          IListEnumerable<IEdge> adjacentEdges = graph.Contains(port) ? graph.EdgesAt(port, AdjacencyTypes.All) : EmptyListEnumerable<IEdge>.Instance;
          if (adjacentEdges.Count <= 0)
          {
            return true;
          }
          // An edge not yet visited is judged on its own; an edge already visited counts if it is
          // a self-loop at this port or its opposite port is visited or accepted.
          foreach (var adjacentEdge in adjacentEdges)
          {
            if (!visited.Contains(adjacentEdge))
            {
              if (Accept(adjacentEdge, visited))
              {
                return true;
              }
              continue;
            }
            var otherPort = adjacentEdge.SourcePort == port ? adjacentEdge.TargetPort : adjacentEdge.SourcePort;
            if (otherPort == port)
            {
              return true;
            }
            if (visited.Contains(otherPort) || Accept(otherPort, visited))
            {
              return true;
            }
          }
          return false;
        }
        // Nodes and items without special rules: rejected in non-exclusive mode, accepted in
        // exclusive mode.
        return Apply(false);
      }

      /// <summary>
      /// Exclusive inverts the value: Apply(true) is false and Apply(false) is true when exclusive,
      /// and the value passes through otherwise.
      /// </summary>
      private bool Apply(bool value)
      {
        return exclusive ^ value;
      }
    }

    /// <summary>
    /// Memoizes a predicate per item; the first answer for an item is reused on every later call.
    /// </summary>
    private sealed class CachingPredicate<T>
    {
      private readonly Predicate<T> predicate;
      private readonly Dictionary<T, bool> cache;

      public CachingPredicate(Predicate<T> predicate)
      {
        this.predicate = predicate;
        cache = new Dictionary<T, bool>();
      }

      public bool Evaluate(T item)
      {
        bool result;
        if (cache.TryGetValue(item, out result))
        {
          return result;
        }
        result = predicate(item);
        cache.Add(item, result);
        return result;
      }
    }

    /// <summary>
    /// Applies a view-level predicate to master graph items. The constructor walks down from the
    /// view's local root through expanded groups and, for each collapsed group, maps all of its
    /// master descendants to the collapsed view node that stands for them.
    /// </summary>
    private sealed class FoldingFilter
    {
      private readonly Predicate<IModelItem> filter;
      private readonly INode localRoot;
      private readonly Dictionary<INode, INode> collapsedDescendants;
      private readonly IFoldingView foldingView;

      internal FoldingFilter(Predicate<IModelItem> filter, IGraph graph)
      {
        this.filter = filter;
        foldingView = graph.SafeLookup<IFoldingView>();
        if (foldingView != null)
        {
          localRoot = foldingView.LocalRoot;
          collapsedDescendants = new Dictionary<INode, INode>();
          IGraph masterGraph = foldingView.Manager.MasterGraph;
          // Iterative depth-first walk; only group nodes that have a view item are examined
          // further.
          var pending = new List<INode>();
          pending.AddRange(masterGraph.GetChildren(localRoot));
          while (pending.Count > 0)
          {
            var node = pending[pending.Count - 1];
            pending.RemoveAt(pending.Count - 1);
            var viewNode = foldingView.GetViewItem<INode>(node);
            if (viewNode == null)
            {
              continue;
            }
            if (!masterGraph.IsGroupNode(node))
            {
              continue;
            }
            // Expanded groups are descended into; a collapsed group stops the walk there, and its
            // descendants are recorded.
            if (foldingView.IsExpanded(viewNode))
            {
              pending.AddRange(masterGraph.GetChildren(node));
            }
            else
            {
              foreach (var descendant in masterGraph.GetGroupingSupport().GetDescendants(node))
              {
                collapsedDescendants.Add(descendant, viewNode);
              }
            }
          }
        }
      }

      /// <summary>
      /// The local root itself is excluded. Items the view shows, or that already are view items,
      /// are judged through their view item, and all others through AcceptHidden.
      /// </summary>
      internal bool Accept(IModelItem item)
      {
        if (localRoot == item)
        {
          return false;
        }
        IModelItem viewItem = foldingView.Graph.Contains(item) ? item : foldingView.GetViewItem<IModelItem>(item);
        if (viewItem != null)
        {
          return filter == null || filter(viewItem);
        }
        return AcceptHidden(item);
      }

      /// <summary>
      /// A hidden node is judged by the collapsed group that represents it and is rejected when
      /// there is none. Edges need both end owners accepted (one check for a self-loop), and
      /// labels, bends and ports follow their owner.
      /// </summary>
      private bool AcceptHidden(IModelItem item)
      {
        if (item is INode)
        {
          INode representative;
          if (!collapsedDescendants.TryGetValue((INode) item, out representative))
          {
            return false;
          }
          if (representative == null)
          {
            return false;
          }
          return filter == null || filter(representative);
        }
        if (item is IEdge)
        {
          var edge = (IEdge) item;
          IPortOwner sourceOwner = edge.SourcePort.Owner;
          IPortOwner targetOwner = edge.TargetPort.Owner;
          if (sourceOwner != targetOwner)
          {
            if (!Accept(sourceOwner))
            {
              return false;
            }
            return Accept(targetOwner);
          }
          return Accept(sourceOwner);
        }
        if (item is ILabel)
        {
          return Accept(((ILabel) item).Owner);
        }
        if (item is IBend)
        {
          return Accept(((IBend) item).Owner);
        }
        if (item is IPort)
        {
          return Accept(((IPort) item).Owner);
        }
        return false;
      }
    }

    /// <summary>
    /// Pairs the helper found on a source item with the tag it returned.
    /// </summary>
    private class HelperData
    {
      internal readonly IClipboardHelper Helper;
      internal readonly object Tag;

      public HelperData(IClipboardHelper helper, object tag)
      {
        Helper = helper;
        Tag = tag;
      }
    }

    /// <summary>
    /// Resolves where pasted items attach, for the copier. In standalone mode, a clipboard item's
    /// owner is resolved by id to the original item, if that still exists in the target graph. In
    /// target-driven mode, the dummy owner is replaced by target items chosen by the paste's target
    /// filter, taking the next unused node, edge or port, and MoveNext grants one copy round per
    /// target. Results are mapped to master items or folding view states when the target has a
    /// folding view.
    /// </summary>
    private sealed class PasteTargetProvider : IGraphCopyTargetProvider
    {
      private readonly GraphClipboard clipboard;
      /// <summary>
      /// Target candidates chosen by the paste target filter; empty for Duplicate and for pastes
      /// without a target filter.
      /// </summary>
      private List<INode> targetNodes;
      private List<IEdge> targetEdges;
      private List<IPort> targetPorts;
      /// <summary>
      /// Each enumerator is advanced before its first use, so Current holds the next unused target
      /// while the matching hasMore flag is true.
      /// </summary>
      private IEnumerator<INode> nodeEnumerator;
      private IEnumerator<IEdge> edgeEnumerator;
      private IEnumerator<IPort> portEnumerator;
      private bool hasMoreEdges;
      private bool hasMoreNodes;
      private bool hasMorePorts;
      /// <summary>
      /// Cleared when MoveNext grants a round for that kind and set again when a target of that
      /// kind is taken, so a round that takes nothing does not lead to another round of the same
      /// kind.
      /// </summary>
      private bool nodeConsumed;
      private bool edgeConsumed;
      private bool portConsumed;
      /// <summary>
      /// The clipboard item whose dummy owners stand for targets; null when the clipboard content
      /// does not hang off a single such owner.
      /// </summary>
      private IModelItem dummyOwner;
      /// <summary>
      /// True until the first EndRound; MoveNext uses it to allow one fallback round.
      /// </summary>
      private bool firstRound;
      private bool pasteStandalone;
      private IInputModeContext inputModeContext;
      private IGraphClipboardContext context;
      private IFoldingView sourceFoldingView;
      private IFoldingView targetFoldingView;
      private IGraph sourceGraph;
      private IGraph targetGraph;
      private IMapper<IModelItem, object> ids;
      private IFoldingEdgeStateStore edgeStateStore;
      /// <summary>
      /// For Paste, the IsDummy test on clipboard items; for Duplicate, the negation of the
      /// duplicate filter.
      /// </summary>
      private Predicate<IModelItem> isExcluded;
      /// <summary>
      /// Group node to put pasted nodes into, set by selection-based detection in
      /// InitializeForPaste.
      /// </summary>
      private INode reparentNode;
      /// <summary>
      /// Per-round mapping from clipboard ids to the target items and new ports chosen in this
      /// round; EndRound empties it.
      /// </summary>
      private readonly DictionaryMapper<object, IModelItem> targetMapping = new DictionaryMapper<object, IModelItem>();

      public PasteTargetProvider(GraphClipboard clipboard)
      {
        this.clipboard = clipboard;
      }

      /// <summary>
      /// Duplicate resolves ids directly from the graph's items: target view items are first mapped
      /// to their master items, then passed to the IdProvider. No targets are chosen, so pasting is
      /// standalone.
      /// </summary>
      public void InitializeForDuplicate(IGraphClipboardContext context, Predicate<IModelItem> excluded)
      {
        this.context = context;
        sourceFoldingView = context.SourceGraph.GetFoldingView();
        targetGraph = context.TargetGraph;
        sourceGraph = context.SourceGraph;
        inputModeContext = context.SafeLookup<IInputModeContext>();
        targetFoldingView = targetGraph.SafeLookup<IFoldingView>();
        ids = Mappers.CreateMapper<IModelItem, object>(item =>
        {
          if (targetFoldingView != null && targetGraph.Contains(item))
          {
            item = targetFoldingView.GetMasterItem<IModelItem>(item);
          }
          if (item == null)
          {
            return null;
          }
          return clipboard.IdProvider.GetId(context, item);
        });
        pasteStandalone = true;
        isExcluded = excluded;
        reparentNode = null;
      }

      /// <summary>
      /// Gathers target candidates, the clipboard's ids and the edge-state store, then decides
      /// between target-driven and standalone pasting by looking for a single dummy owner.
      /// </summary>
      public void InitializeForPaste([NotNull] IGraphClipboardContext context, [CanBeNull] Predicate<IModelItem> targetFilter, Predicate<IModelItem> excluded)
      {
        this.context = context;
        isExcluded = excluded;
        sourceGraph = context.SourceGraph;
        targetGraph = context.TargetGraph;
        inputModeContext = context.SafeLookup<IInputModeContext>();
        targetFoldingView = targetGraph.SafeLookup<IFoldingView>();
        reparentNode = null;
        // With a folding view, candidates come from the view graph.
        IListEnumerable<INode> candidateNodes = targetFoldingView != null ? targetFoldingView.Graph.Nodes : context.TargetGraph.Nodes;
        targetNodes = targetFilter != null ? new List<INode>(candidateNodes.Where(node => targetFilter(node))) : new List<INode>();
        IListEnumerable<IEdge> candidateEdges = targetFoldingView != null ? targetFoldingView.Graph.Edges : context.TargetGraph.Edges;
        targetEdges = targetFilter != null ? new List<IEdge>(candidateEdges.Where(edge => targetFilter(edge))) : new List<IEdge>();
        IListEnumerable<IPort> candidatePorts = targetFoldingView != null ? targetFoldingView.Graph.Ports : context.TargetGraph.Ports;
        targetPorts = targetFilter != null ? new List<IPort>(candidatePorts.Where(port => targetFilter(port))) : new List<IPort>();
        // Ids are read from the clipboard graph's dictionary that ClipboardCollector filled;
        // without one, an empty dictionary is used.
        var idMappers = sourceGraph.MapperRegistry.GetMapper<IGraph, DictionaryMapper<IModelItem, object>>(IdMapperId);
        if (idMappers != null)
        {
          var mapper = idMappers[sourceGraph];
          if (mapper == null)
          {
            mapper = new DictionaryMapper<IModelItem, object>();
            idMappers[sourceGraph] = mapper;
          }
          ids = mapper;
        }
        else
        {
          ids = new DictionaryMapper<IModelItem, object>();
        }
        var edgeStateStores = sourceGraph.MapperRegistry.GetMapper<IGraph, IFoldingEdgeStateStore>(ViewStateMapperId);
        if (edgeStateStores != null)
        {
          var store = edgeStateStores[sourceGraph];
          if (store != null)
          {
            edgeStateStore = store;
          }
        }
        // Scans the kept (non-dummy) edges. All of them must connect the same two owners, in
        // either direction. An edge with both ends on dummies is acceptable only as a self-loop or
        // when exactly two target nodes were chosen; one with a single dummy end only when
        // OmitPartiallyConnectedEdges is off; an edge between kept items ends the search.
        firstRound = true;
        bool singleOwner = true;
        dummyOwner = null;
        foreach (var edge in sourceGraph.Edges)
        {
          if (IsExcluded(edge))
          {
            continue;
          }
          if (dummyOwner != null)
          {
            var ownerEdge = dummyOwner as IEdge;
            if (ownerEdge == null)
            {
              dummyOwner = null;
              singleOwner = false;
              break;
            }
            bool sameDirection = ownerEdge.SourcePort.Owner == edge.SourcePort.Owner && ownerEdge.TargetPort.Owner == edge.TargetPort.Owner;
            bool reversed = ownerEdge.SourcePort.Owner == edge.TargetPort.Owner && ownerEdge.TargetPort.Owner == edge.SourcePort.Owner;
            if (!sameDirection && !reversed)
            {
              dummyOwner = null;
              singleOwner = false;
              break;
            }
          }
          bool sourceExcluded = IsExcluded(edge.SourcePort.Owner);
          bool targetExcluded = IsExcluded(edge.TargetPort.Owner);
          // Example: the clipboard holds edge E between dummy nodes A and B, and the target filter
          // picks nodes C and D. E becomes the dummy owner, and FindPort later attaches one end to
          // C and the other to D.
          if (sourceExcluded & targetExcluded)
          {
            if (edge.SourcePort.Owner == edge.TargetPort.Owner || targetNodes.Count == 2)
            {
              dummyOwner = edge;
              continue;
            }
            singleOwner = false;
            break;
          }
          if (clipboard.OmitPartiallyConnectedEdges || !(sourceExcluded | targetExcluded))
          {
            singleOwner = false;
            dummyOwner = null;
            break;
          }
          dummyOwner = edge;
        }
        // Kept node ports are checked next: ports sharing an owner with the current dummy owner
        // are fine, the first other one becomes the dummy owner, later ones must sit on the same
        // node as it, and anything else ends the search.
        if (singleOwner)
        {
          foreach (var port in sourceGraph.Ports)
          {
            if (IsExcluded(port))
            {
              continue;
            }
            if (port.Owner == dummyOwner || port.Owner is IEdge)
            {
              continue;
            }
            if (dummyOwner != null && SharesDummyOwner(port))
            {
              continue;
            }
            if (dummyOwner == null)
            {
              dummyOwner = port;
              continue;
            }
            var ownerPort = dummyOwner as IPort;
            if (ownerPort != null && ownerPort.Owner == port.Owner)
            {
              dummyOwner = port;
              continue;
            }
            dummyOwner = null;
            singleOwner = false;
            break;
          }
        }
        // Bends on dummy edges, then labels on dummy owners, are checked the same way.
        if (singleOwner)
        {
          foreach (var edge in sourceGraph.Edges)
          {
            foreach (var bend in edge.Bends)
            {
              if (!IsExcluded(bend.Owner))
              {
                continue;
              }
              if (dummyOwner != null && SharesDummyOwner(bend))
              {
                continue;
              }
              if (dummyOwner == null)
              {
                dummyOwner = bend;
                continue;
              }
              var ownerBend = dummyOwner as IBend;
              if (ownerBend != null && ownerBend.Owner == bend.Owner)
              {
                dummyOwner = bend;
                continue;
              }
              dummyOwner = null;
              singleOwner = false;
              break;
            }
          }
        }
        if (singleOwner)
        {
          foreach (var label in sourceGraph.Labels)
          {
            if (!IsExcluded(label.Owner))
            {
              continue;
            }
            if (dummyOwner != null && SharesDummyOwner(label))
            {
              continue;
            }
            if (dummyOwner == null)
            {
              dummyOwner = label;
              continue;
            }
            var ownerLabel = dummyOwner as ILabel;
            if (ownerLabel != null && ownerLabel.Owner == label.Owner)
            {
              dummyOwner = label;
              continue;
            }
            dummyOwner = null;
            break;
          }
        }
        // Finally every kept node must be related to the dummy owner; otherwise the dummy owner is
        // dropped and pasting becomes standalone.
        foreach (var node in sourceGraph.Nodes)
        {
          if (IsExcluded(node) || dummyOwner == null)
          {
            continue;
          }
          if (!SharesDummyOwner(node))
          {
            dummyOwner = null;
            break;
          }
        }
        // Target-driven mode: the enumerators are primed and every kind is marked consumed, so
        // MoveNext can grant the first round of each kind.
        if (dummyOwner != null)
        {
          nodeEnumerator = targetNodes.GetEnumerator();
          edgeEnumerator = targetEdges.GetEnumerator();
          portEnumerator = targetPorts.GetEnumerator();
          hasMoreNodes = nodeEnumerator.MoveNext();
          hasMoreEdges = edgeEnumerator.MoveNext();
          hasMorePorts = portEnumerator.MoveNext();
          nodeConsumed = true;
          edgeConsumed = true;
          portConsumed = true;
          return;
        }
        pasteStandalone = true;
        GraphClipboard owner = context.Clipboard;
        // Standalone with exactly one selected target node that is a group: pasted nodes are
        // reparented into it, and the paste offset is set so the pasted nodes' combined bounds are
        // centered on the group. Example: group center (200, 200) and pasted bounds centered at
        // (50, 50) give offset (150, 150) instead of (15, 15).
        if ((owner.ParentNodeDetection & ParentNodeDetectionModes.Selection) == ParentNodeDetectionModes.Selection && targetNodes.Count == 1)
        {
          INode targetNode = targetNodes[0];
          if (targetGraph.IsGroupNode(targetNode))
          {
            object targetId = owner.IdProvider.GetId(context, ToMasterOwner(targetNode));
            IRectangle targetLayout = targetNode.Layout;
            RectD bounds = RectD.Empty;
            foreach (var node in sourceGraph.Nodes.Where(n => !IsExcluded(n)))
            {
              // A pasted node whose id matches the group's id cancels the reparenting, unless
              // AllowSelf is set.
              if (GetId(node) != targetId || (owner.ParentNodeDetection & ParentNodeDetectionModes.AllowSelf) == ParentNodeDetectionModes.AllowSelf)
              {
                var boundsProvider = node.SafeLookup<IBoundsProvider>();
                if (boundsProvider != null && inputModeContext != null)
                {
                  bounds += boundsProvider.GetBounds(inputModeContext.CanvasControl.CanvasContext);
                }
                else
                {
                  bounds += node.Layout.ToRectD();
                }
              }
              else
              {
                targetNode = null;
                break;
              }
            }
            // If reparenting was cancelled, targetNode is null here, so the offset stays and
            // reparentNode ends up null.
            if (targetNode != null && !bounds.IsEmpty)
            {
              PointD offset = targetLayout.GetCenter() - ((IRectangle) bounds).GetCenter();
              owner.currentPasteOffset = offset;
            }
            reparentNode = targetNode;
          }
        }
      }

      /// <summary>
      /// Compares the owner of an item (a node counts as its own owner) with dummyOwner: for an
      /// edge either end owner, for a label, bend or port its owner, where a port's owner counts
      /// only when it is excluded. Throws for item kinds it does not handle.
      /// </summary>
      private bool SharesDummyOwner(IModelItem item)
      {
        IModelItem owner;
        if (item is INode)
        {
          owner = item;
        }
        else if (item is IPort)
        {
          owner = ((IPort) item).Owner;
        }
        else if (item is ILabel)
        {
          owner = ((ILabel) item).Owner;
        }
        else if (item is IBend)
        {
          owner = ((IBend) item).Owner;
        }
        else
        {
          throw new NotSupportedException("Item is not supported.");
        }
        if (dummyOwner is IEdge)
        {
          var ownerEdge = (IEdge) dummyOwner;
          return ownerEdge.SourcePort.Owner == owner || ownerEdge.TargetPort.Owner == owner;
        }
        if (dummyOwner is ILabel)
        {
          return ((ILabel) dummyOwner).Owner == owner;
        }
        if (dummyOwner is IPort)
        {
          IPortOwner portOwner = ((IPort) dummyOwner).Owner;
          if (!IsExcluded(portOwner))
          {
            return false;
          }
          return portOwner == owner;
        }
        if (dummyOwner is IBend)
        {
          return ((IBend) dummyOwner).Owner == owner;
        }
        throw new NotSupportedException("Item is not supported.");
      }

      /// <summary>
      /// Decides whether another copy round runs. Standalone or without a dummy owner: exactly one
      /// round. A dummy edge between two distinct dummy owners: one round, in which FindPort pairs
      /// both ends. Otherwise one round per remaining target of the kinds the dummy owner takes
      /// (nodes for edges and ports, edges for bends, nodes then edges then ports for labels); if
      /// the first call finds no target, one standalone round runs instead.
      /// </summary>
      public bool MoveNext()
      {
        if (dummyOwner == null || pasteStandalone)
        {
          return firstRound;
        }
        if (dummyOwner is IEdge)
        {
          var edge = (IEdge) dummyOwner;
          if (edge.SourcePort.Owner != edge.TargetPort.Owner && IsExcluded(edge.SourcePort.Owner) && IsExcluded(edge.TargetPort.Owner))
          {
            return firstRound;
          }
          if (hasMoreNodes && nodeConsumed)
          {
            nodeConsumed = false;
            return true;
          }
        }
        else if (dummyOwner is ILabel)
        {
          if (hasMoreNodes && nodeConsumed)
          {
            nodeConsumed = false;
            return true;
          }
          if (hasMoreEdges && edgeConsumed)
          {
            edgeConsumed = false;
            return true;
          }
          if (hasMorePorts && portConsumed)
          {
            portConsumed = false;
            return true;
          }
        }
        else if (dummyOwner is IPort)
        {
          if (hasMoreNodes && nodeConsumed)
          {
            nodeConsumed = false;
            return true;
          }
        }
        else if (dummyOwner is IBend)
        {
          if (hasMoreEdges && edgeConsumed)
          {
            edgeConsumed = false;
            return true;
          }
        }
        if (firstRound)
        {
          pasteStandalone = true;
          return true;
        }
        return false;
      }

      /// <summary>
      /// Targets chosen in one round must not carry over to the next.
      /// </summary>
      public void EndRound()
      {
        firstRound = false;
        targetMapping.Clear();
      }

      private bool IsExcluded(IModelItem item)
      {
        return isExcluded(item);
      }

      /// <summary>
      /// Nodes serve as their own view state id; edges become a FoldingEdgeStateId of their view
      /// edge, so a target folding view is required here.
      /// </summary>
      private object GetViewStateId(IModelItem item)
      {
        if (!(item is INode))
        {
          return new FoldingEdgeStateId(targetFoldingView, targetFoldingView.GetViewItem<IEdge>((IEdge) item));
        }
        return item;
      }

      /// <summary>
      /// Only nodes, edges and ports can be mapped; other kinds throw.
      /// </summary>
      private IModelItem ToMasterItem(IModelItem item)
      {
        if (item is INode)
        {
          return ToMasterOwner((INode) item);
        }
        if (item is IEdge)
        {
          return ToMasterOwner((IEdge) item);
        }
        if (item is IPort)
        {
          return ToMasterPort((IPort) item);
        }
        throw new NotSupportedException("Item is not supported.");
      }

      /// <summary>
      /// With a source folding view, an item counts when the view contains it in a folding state.
      /// Otherwise the clipboard decides: a port, bend or label counts when its owner's dummy style
      /// registered the item's original.
      /// </summary>
      private bool IsFoldingItem(IModelItem item)
      {
        if (sourceFoldingView != null)
        {
          if (!sourceFoldingView.Graph.Contains(item))
          {
            return false;
          }
          return sourceFoldingView.IsInFoldingState(item);
        }
        var port = item as IPort;
        if (port != null)
        {
          return IsDummyFor(port.Owner, context.Clipboard.IdProvider.GetItem(context, GetId(port)));
        }
        var bend = item as IBend;
        if (bend != null)
        {
          return IsDummyFor(bend.Owner, context.Clipboard.IdProvider.GetItem(context, GetId(bend)));
        }
        var label = item as ILabel;
        if (label != null)
        {
          return IsDummyFor(label.Owner, context.Clipboard.IdProvider.GetItem(context, GetId(label)));
        }
        return false;
      }

      /// <summary>
      /// Standalone: the owner id is resolved to the original owner, which must exist in the target
      /// (a label on a port present in the target graph is allowed without an original), and
      /// folding dependents go to the matching folding view state. Target-driven: the owner id maps
      /// to the target taken in this round, asking first for the next node, then edge, then port.
      /// </summary>
      internal ILabelOwner FindLabelOwner(ILabel label)
      {
        object ownerId = GetId(label.Owner);
        if (pasteStandalone)
        {
          IModelItem original = context.Clipboard.IdProvider.GetItem(context, ownerId);
          bool resolvable = IsTargetItem(original) || (original == null && label.Owner is IPort && targetGraph.Contains(label.Owner));
          if (!resolvable)
          {
            return null;
          }
          if (!IsFoldingItem(label))
          {
            return (ILabelOwner) original;
          }
          if (original is INode)
          {
            return targetFoldingView.Manager.GetNodeViewState((INode) GetViewStateId(original)).AsNode();
          }
          if (original is IEdge)
          {
            return targetFoldingView.Manager.GetEdgeViewState((FoldingEdgeStateId) GetViewStateId(original)).AsEdge();
          }
          if (original is IPort)
          {
            if (!targetFoldingView.IsInFoldingState(((IPort) label.Owner).Owner))
            {
              return (IPort) original;
            }
            return targetFoldingView.Manager.GetPortViewState((IPort) original).AsPort();
          }
          if (original != null || !(label.Owner is IPort))
          {
            return (ILabelOwner) original;
          }
          var resolver = targetGraph as IFoldingPortIdProvider;
          if (resolver == null)
          {
            return (ILabelOwner) original;
          }
          return targetFoldingView.Manager.GetPortViewStateById(resolver.GetPortStateId((IPort) label.Owner)).AsPort();
        }
        var target = targetMapping[ownerId] as ILabelOwner;
        if (target == null)
        {
          target = NextNode();
          if (target == null)
          {
            target = NextEdge();
            if (target == null)
            {
              target = NextPort();
            }
          }
          targetMapping[ownerId] = target;
        }
        if (target is IPort)
        {
          if (targetFoldingView == null)
          {
            return target;
          }
          var masterPort = targetFoldingView.GetMasterItem<ILabelOwner>(target);
          if (masterPort != null)
          {
            if (!targetFoldingView.IsInFoldingState(((IPort) target).Owner))
            {
              return (IPort) masterPort;
            }
            return targetFoldingView.Manager.GetPortViewState((IPort) masterPort).AsPort();
          }
          var resolver = targetGraph as IFoldingPortIdProvider;
          if (resolver == null)
          {
            return null;
          }
          return targetFoldingView.Manager.GetPortViewStateById(resolver.GetPortStateId((IPort) target)).AsPort();
        }
        if (target == null)
        {
          return target;
        }
        // Folding state is tested on the view target before it is converted to its master item,
        // whose view state then receives the label.
        bool inFoldingState = targetFoldingView != null && targetFoldingView.IsInFoldingState(target);
        target = (ILabelOwner) ToMasterItem(target);
        if (!inFoldingState)
        {
          return target;
        }
        object stateId = GetViewStateId(target);
        if (target is IEdge)
        {
          return targetFoldingView.Manager.GetEdgeViewState((FoldingEdgeStateId) stateId).AsEdge();
        }
        if (target is INode)
        {
          return targetFoldingView.Manager.GetNodeViewState((INode) stateId).AsNode();
        }
        return target;
      }

      /// <summary>
      /// Same scheme as FindLabelOwner, but target-driven mode takes only nodes.
      /// </summary>
      internal IPortOwner FindPortOwner(IPort port)
      {
        object ownerId = GetId(port.Owner);
        if (pasteStandalone)
        {
          IModelItem original = context.Clipboard.IdProvider.GetItem(context, ownerId);
          if (!IsTargetItem(original))
          {
            return null;
          }
          if (!IsFoldingItem(port))
          {
            return (IPortOwner) original;
          }
          if (original is INode)
          {
            return targetFoldingView.Manager.GetNodeViewState((INode) GetViewStateId(original)).AsNode();
          }
          return targetFoldingView.Manager.GetEdgeViewState((FoldingEdgeStateId) GetViewStateId(original)).AsEdge();
        }
        var target = targetMapping[ownerId] as IPortOwner;
        if (target == null)
        {
          target = NextNode();
          targetMapping[ownerId] = target;
        }
        if (target == null)
        {
          return target;
        }
        bool inFoldingState = targetFoldingView != null && targetFoldingView.IsInFoldingState(target);
        target = (IPortOwner) ToMasterItem(target);
        if (!inFoldingState)
        {
          return target;
        }
        if (target is INode)
        {
          return targetFoldingView.Manager.GetNodeViewState((INode) GetViewStateId(target)).AsNode();
        }
        return targetFoldingView.Manager.GetEdgeViewState((FoldingEdgeStateId) GetViewStateId(target)).AsEdge();
      }

      /// <summary>
      /// Ports are created rather than reused: the port's owner is resolved like other owners, and
      /// a new port with the original port as template is added to it.
      /// </summary>
      internal IPort FindPort(IEdge edge, bool atSource)
      {
        object sourcePortId = GetId(edge.SourcePort);
        object sourceOwnerId = GetId(edge.SourcePort.Owner);
        object targetPortId = GetId(edge.TargetPort);
        object targetOwnerId = GetId(edge.TargetPort.Owner);
        object portId = atSource ? sourcePortId : targetPortId;
        object ownerId = atSource ? sourceOwnerId : targetOwnerId;
        // With OmitPartiallyConnectedEdges, an end whose opposite end owner is kept clipboard
        // content gets no port.
        if (sourceOwnerId != targetOwnerId)
        {
          if (!(atSource ? IsExcluded(edge.TargetPort.Owner) : IsExcluded(edge.SourcePort.Owner)) && clipboard.OmitPartiallyConnectedEdges)
          {
            return null;
          }
        }
        IPortOwner owner;
        if (pasteStandalone)
        {
          owner = (IPortOwner) context.Clipboard.IdProvider.GetItem(context, ownerId);
          if (!IsTargetItem(owner))
          {
            return null;
          }
          return AddPort(owner, (IPort) context.Clipboard.IdProvider.GetItem(context, portId), context.Clipboard.FromClipboardCopier);
        }
        // Within a round, a port already created for this id is reused, and an owner already
        // chosen for this id receives the new port, so edges meeting there end on the same target.
        var port = targetMapping[portId] as IPort;
        if (port != null)
        {
          return port;
        }
        owner = targetMapping[ownerId] as IPortOwner;
        if (owner != null)
        {
          port = AddPort(ToMasterOwner(owner), (IPort) clipboard.IdProvider.GetItem(context, portId), clipboard.FromClipboardCopier);
          targetMapping[portId] = port;
          return port;
        }
        // Otherwise the next target node becomes the owner; when the other end is a dummy too, a
        // second target node is taken for it.
        owner = ToMasterOwner(NextNode());
        if (owner != null && sourceOwnerId != targetOwnerId)
        {
          if (IsExcluded((atSource ? edge.TargetPort : edge.SourcePort).Owner))
          {
            IPortOwner first = owner;
            IPortOwner second = ToMasterOwner(NextNode());
            if (second != null)
            {
              // Assigning the two nodes: keep the order if an original owner matches its node,
              // swap if the originals match crosswise, otherwise compare directions. Example:
              // original source at (0, 0) and target at (100, 0) give direction (-100, 0); if the
              // port parameters would put the source at (300, 0) on the first node and the target
              // at (100, 0) on the second, the new direction (200, 0) gives scalar product -20000,
              // so the nodes are swapped.
              bool assigned = false;
              IModelItem ownerOriginal = clipboard.IdProvider.GetItem(context, ownerId);
              if (ownerOriginal != null && ownerOriginal == first)
              {
                assigned = true;
              }
              else
              {
                IModelItem otherOriginal = clipboard.IdProvider.GetItem(context, atSource ? targetOwnerId : sourceOwnerId);
                if (otherOriginal != null && otherOriginal == second)
                {
                  assigned = true;
                }
                else if (ownerOriginal == second || otherOriginal == first)
                {
                  owner = second;
                  second = first;
                  assigned = true;
                }
              }
              if (!assigned)
              {
                PointD originalDirection = edge.SourcePort.GetLocation() - edge.TargetPort.GetLocation();
                IPortLocationModelParameter sourceParameter = edge.SourcePort.LocationParameter;
                IPortLocationModelParameter targetParameter = edge.TargetPort.LocationParameter;
                if (sourceParameter.Supports(first) && targetParameter.Supports(second))
                {
                  PointD sourceLocation = sourceParameter.Model.GetLocation(new SimplePort(first, sourceParameter), sourceParameter);
                  PointD targetLocation = targetParameter.Model.GetLocation(new SimplePort(second, targetParameter), targetParameter);
                  PointD newDirection = sourceLocation - targetLocation;
                  if (originalDirection.ScalarProduct(newDirection) < 0)
                  {
                    owner = second;
                    second = first;
                  }
                }
              }
              // The other end's owner is stored under its id, so the call for the opposite end
              // finds it in targetMapping.
              targetMapping[atSource ? targetOwnerId : sourceOwnerId] = ToViewItem<IPortOwner>(second);
            }
          }
        }
        if (owner != null)
        {
          targetMapping[ownerId] = ToViewItem<IPortOwner>(owner);
          port = AddPort(owner, (IPort) clipboard.IdProvider.GetItem(context, portId), context.Clipboard.FromClipboardCopier);
          targetMapping[portId] = port;
          return port;
        }
        return null;
      }

      /// <summary>
      /// Same scheme for bends, whose owners are edges; target-driven mode takes the next target
      /// edge.
      /// </summary>
      internal IEdge FindBendOwner(IBend bend)
      {
        object ownerId = GetId(bend.Owner);
        if (pasteStandalone)
        {
          var original = context.Clipboard.IdProvider.GetItem(context, ownerId) as IEdge;
          if (!IsTargetItem(original))
          {
            return null;
          }
          if (!IsFoldingItem(bend))
          {
            return original;
          }
          var originalStateId = new FoldingEdgeStateId(targetFoldingView, targetFoldingView.GetViewItem<IEdge>(original));
          return targetFoldingView.Manager.GetEdgeViewState(originalStateId).AsEdge();
        }
        var target = targetMapping[ownerId] as IEdge;
        if (target == null)
        {
          target = NextEdge();
          targetMapping[ownerId] = target;
        }
        if (target == null)
        {
          return target;
        }
        bool inFoldingState = targetFoldingView != null && targetFoldingView.IsInFoldingState(target);
        target = (IEdge) ToMasterOwner(target);
        if (!inFoldingState)
        {
          return target;
        }
        var stateId = new FoldingEdgeStateId(targetFoldingView, targetFoldingView.GetViewItem<IEdge>(target));
        return targetFoldingView.Manager.GetEdgeViewState(stateId).AsEdge();
      }

      /// <summary>
      /// Chooses the parent of a pasted node. While a dummy edge is being pasted between targets,
      /// kept nodes go to the root. Then, in order: a hit test at PasteLocation or the shifted node
      /// center, when AtLocation is set or a paste location is given and no reparent node was
      /// chosen; the reparent node; and, with PreviousParent, the nearest original ancestor still
      /// in the target graph.
      /// </summary>
      internal INode FindParent(INode node)
      {
        if (dummyOwner is IEdge && !IsExcluded(node))
        {
          return null;
        }
        IGraph originalGraph = sourceFoldingView != null ? sourceFoldingView.Manager.MasterGraph : sourceGraph;
        GraphClipboard owner = context.Clipboard;
        PointD? pasteLocation = owner.PasteLocation;
        if ((pasteLocation.HasValue || (owner.ParentNodeDetection & ParentNodeDetectionModes.AtLocation) == ParentNodeDetectionModes.AtLocation) && reparentNode == null)
        {
          object id = GetId(node);
          if (!context.TargetGraph.GetGroupingSupport().HasGroupNodes())
          {
            return null;
          }
          var original = (INode) owner.IdProvider.GetItem(context, id);
          PointD? location = owner.PasteLocation;
          if (original == null && !location.HasValue)
          {
            return null;
          }
          // Without a paste location, the probe point is the node's center shifted by PasteDelta.
          PointD center = location.HasValue ? location.Value : node.Layout.GetCenter() + owner.PasteDelta;
          INode groupNode = FindGroupNodeAt(original, center, context.TargetGraph, null);
          if (groupNode != null)
          {
            return (INode) ToMasterOwner(groupNode);
          }
          return null;
        }
        if (reparentNode != null)
        {
          return (INode) ToMasterOwner(reparentNode);
        }
        if ((owner.ParentNodeDetection & ParentNodeDetectionModes.PreviousParent) != ParentNodeDetectionModes.PreviousParent)
        {
          return null;
        }
        IGraph graph = targetFoldingView != null ? targetFoldingView.Manager.MasterGraph : targetGraph;
        INode parent = originalGraph.GetParent(node);
        while (parent != null)
        {
          var candidate = (INode) owner.IdProvider.GetItem(context, GetId(parent));
          if (candidate != null && graph.Contains(candidate))
          {
            // The ancestor is accepted with FullBounds, or when the node center lies within its
            // layout enlarged by twice PasteDelta. Example: the default delta gives a margin of
            // 30, so a parent at (0, 0, 100, 100) accepts centers from (-30, -30) to (130, 130).
            PointD margin = owner.PasteDelta * 2;
            RectD area = candidate.Layout.ToRectD().GetEnlarged(new InsetsD(margin.X, margin.Y, margin.X, margin.Y));
            if ((owner.ParentNodeDetection & ParentNodeDetectionModes.FullBounds) == ParentNodeDetectionModes.FullBounds)
            {
              return candidate;
            }
            if (area.Contains(node.Layout.GetCenter(), 0))
            {
              return candidate;
            }
          }
          parent = originalGraph.GetParent(parent);
        }
        return null;
      }

      /// <summary>
      /// Finds a group node containing the location, skipping the excluded original (unless
      /// AllowSelf) and ignoredNode. With an input mode context it uses the context's node hit
      /// tester, or else the canvas hit elements, and returns the first matching hit; without one
      /// it descends the hierarchy from the root, each time into a child group containing the
      /// point, and returns the deepest.
      /// </summary>
      [CanBeNull]
      private INode FindGroupNodeAt(INode excludedOriginal, PointD location, IGraph graph, INode ignoredNode)
      {
        bool allowSelf = (context.Clipboard.ParentNodeDetection & ParentNodeDetectionModes.AllowSelf) == ParentNodeDetectionModes.AllowSelf;
        if (inputModeContext != null && inputModeContext.CanvasControl != null)
        {
          var hitTester = inputModeContext.SafeLookup<IHitTester<INode>>();
          if (hitTester != null)
          {
            foreach (var hit in hitTester.EnumerateHits(inputModeContext, location))
            {
              if (hit == null || !graph.Contains(hit) || !graph.IsGroupNode(hit))
              {
                continue;
              }
              if (!allowSelf && ToMasterOwner(hit) == excludedOriginal)
              {
                continue;
              }
              if (hit == ignoredNode)
              {
                continue;
              }
              var shape = hit.SafeLookup<IShapeGeometry>();
              if (shape == null || shape.IsInside(location))
              {
                return hit;
              }
            }
            return null;
          }
          foreach (var element in inputModeContext.CanvasControl.HitElementsAt(location))
          {
            var hitNode = element.UserObject as INode;
            if (hitNode == null || !graph.Contains(hitNode) || !graph.IsGroupNode(hitNode))
            {
              continue;
            }
            if (!allowSelf && ToMasterOwner(hitNode) == excludedOriginal)
            {
              continue;
            }
            if (hitNode == ignoredNode)
            {
              continue;
            }
            var shape = hitNode.SafeLookup<IShapeGeometry>();
            if (shape == null || shape.IsInside(location))
            {
              return hitNode;
            }
          }
          return null;
        }
        // Children are examined in reverse order, so among overlapping sibling groups the one
        // listed last is chosen.
        INode parent = null;
        INode result = null;
        bool found = true;
        while (found)
        {
          found = false;
          foreach (var child in graph.GetChildren(parent).Reverse())
          {
            if (!graph.IsGroupNode(child))
            {
              continue;
            }
            if (!allowSelf && ToMasterOwner(child) == excludedOriginal)
            {
              continue;
            }
            if (child == ignoredNode)
            {
              continue;
            }
            var shape = child.SafeLookup<IShapeGeometry>();
            bool inside = shape == null ? child.Layout.Contains(location) : shape.IsInside(location);
            if (!inside)
            {
              continue;
            }
            result = child;
            parent = child;
            found = true;
            break;
          }
        }
        return result;
      }

      /// <summary>
      /// A placement advisor on the new owner's view item gets the first say. Otherwise the
      /// copier's parameter is kept when the old and new owner types match (for ports, their
      /// owners' types too), and the graph's label defaults for the new owner kind are used when
      /// they differ. Example: a label moved from an edge onto a node gets the node label default
      /// parameter.
      /// </summary>
      [NotNull]
      internal ILabelModelParameter CreateLabelLayoutParameter(GraphCopier copier, IGraph graph, ILabel label, ILabelOwner newOwner)
      {
        if (inputModeContext != null)
        {
          ILabelOwner viewOwner = ToViewItem<ILabelOwner>(newOwner);
          if (viewOwner == null)
          {
            viewOwner = newOwner;
          }
          var advisor = viewOwner.SafeLookup<ILabelPlacementAdvisor>();
          if (advisor != null)
          {
            var query = new LabelPlacementQuery(inputModeContext, newOwner, null);
            advisor.Advise(query);
            if (query.IsHandled && !query.UseDefault && query.Parameter != null)
            {
              return query.Parameter;
            }
          }
        }
        var originalPort = label.Owner as IPort;
        var newPort = newOwner as IPort;
        bool sameType = label.Owner.GetType() == newOwner.GetType();
        if (originalPort != null && newPort != null)
        {
          sameType &= originalPort.Owner.GetType() == newPort.Owner.GetType();
        }
        if (sameType)
        {
          return copier.GetLabelLayoutParameter(graph, label);
        }
        if (newOwner is IEdge)
        {
          return graph.EdgeDefaults.Labels.GetLayoutParameterInstance(newOwner);
        }
        if (newOwner is INode)
        {
          return graph.NodeDefaults.Labels.GetLayoutParameterInstance(newOwner);
        }
        var ownerPort = newOwner as IPort;
        if (ownerPort == null)
        {
          return null;
        }
        if (ownerPort.Owner is INode)
        {
          return graph.NodeDefaults.Ports.Labels.GetLayoutParameterInstance(newOwner);
        }
        if (ownerPort.Owner is IEdge)
        {
          return graph.EdgeDefaults.Ports.Labels.GetLayoutParameterInstance(newOwner);
        }
        return null;
      }

      /// <summary>
      /// The copier's parameter is kept when the port moves between owners of the same kind, node
      /// to node or edge to edge; otherwise the default port parameter of the new owner kind is
      /// used.
      /// </summary>
      internal IPortLocationModelParameter CreatePortLocationParameter(GraphCopier copier, IGraph graph, IPort originalPort, IPortOwner newOwner)
      {
        bool edgePort = originalPort.Owner is IEdge;
        if (edgePort ? newOwner is IEdge : newOwner is INode)
        {
          return copier.GetPortLocationParameter(graph, originalPort);
        }
        if (newOwner is INode)
        {
          return graph.NodeDefaults.Ports.GetLocationParameterInstance(newOwner);
        }
        return graph.EdgeDefaults.Ports.GetLocationParameterInstance(newOwner);
      }

      /// <summary>
      /// Only target-driven pasting uses the recorded folding states: with a state id the exact
      /// state is matched, and without one the state current at copy time is returned.
      /// </summary>
      internal IEdge FindFoldingEdge(IEdge edge, FoldingEdgeStateId id)
      {
        if (!pasteStandalone)
        {
          if (id != null)
          {
            if (edgeStateStore != null)
            {
              return edgeStateStore.GetFoldingEdge(GetId(edge), GetId(id.CurrentMasterSource), GetId(id.CurrentMasterTarget), id.SourceIsCollapsed, id.TargetIsCollapsed);
            }
            return null;
          }
          if (edgeStateStore != null)
          {
            return edgeStateStore.GetFoldingEdge(GetId(edge));
          }
          return null;
        }
        return null;
      }

      /// <summary>
      /// These interface members route through the clipboard's overridable methods, which call back
      /// into the Find and Create methods here.
      /// </summary>
      public ILabelOwner GetTarget(ILabel label)
      {
        return clipboard.GetTarget(label);
      }

      public IPortOwner GetTarget(IPort port)
      {
        return clipboard.GetTarget(port);
      }

      public IPort GetTarget(IEdge edge, bool atSource)
      {
        return clipboard.GetTarget(edge, atSource);
      }

      public IEdge GetTarget(IBend bend)
      {
        return clipboard.GetTarget(bend);
      }

      public INode GetTarget(INode node)
      {
        return clipboard.GetTarget(node);
      }

      public ILabelModelParameter GetLabelLayoutParameter(GraphCopier copier, IGraph graph, ILabel label, ILabelOwner newOwner)
      {
        return clipboard.GetLabelLayoutParameter(copier, graph, label, newOwner);
      }

      public IPortLocationModelParameter GetPortLocationParameter(GraphCopier copier, IGraph graph, IPort originalPort, IPortOwner newOwner)
      {
        return clipboard.GetPortLocationParameter(copier, graph, originalPort, newOwner);
      }

      public IEdge GetTargetFoldingEdge(IEdge edge, FoldingEdgeStateId id)
      {
        return clipboard.GetTargetFoldingEdge(edge, id);
      }

      public IInputModeContext GetInputModeContext()
      {
        return inputModeContext;
      }

      /// <summary>
      /// Takes the current target and advances; marking the kind consumed lets MoveNext grant
      /// another round of it.
      /// </summary>
      private INode NextNode()
      {
        if (hasMoreNodes)
        {
          INode node = nodeEnumerator.Current;
          hasMoreNodes = nodeEnumerator.MoveNext();
          nodeConsumed = true;
          return node;
        }
        return null;
      }

      private IEdge NextEdge()
      {
        if (hasMoreEdges)
        {
          IEdge edge = edgeEnumerator.Current;
          hasMoreEdges = edgeEnumerator.MoveNext();
          edgeConsumed = true;
          return edge;
        }
        return null;
      }

      private IPort NextPort()
      {
        if (hasMorePorts)
        {
          IPort port = portEnumerator.Current;
          hasMorePorts = portEnumerator.MoveNext();
          portConsumed = true;
          return port;
        }
        return null;
      }

      /// <summary>
      /// New ports go into the master graph when the target has a folding view; without a template,
      /// null parameter, style and tag are passed.
      /// </summary>
      private IPort AddPort(IPortOwner owner, [CanBeNull] IPort template, GraphCopier copier)
      {
        IGraph graph = targetFoldingView != null ? targetFoldingView.Manager.MasterGraph : targetGraph;
        if (template == null)
        {
          return graph.AddPort(owner, null, null, null);
        }
        return graph.AddPort(owner, GetPortLocationParameter(copier, graph, template, owner), copier.CopyPortStyle(graph, template), copier.CopyPortTag(template, template.Tag));
      }

      [CanBeNull]
      private IPortOwner ToMasterOwner([CanBeNull] IPortOwner owner)
      {
        if (targetFoldingView == null || owner == null)
        {
          return owner;
        }
        return targetFoldingView.GetMasterItem<IPortOwner>(owner);
      }

      [CanBeNull]
      private IPort ToMasterPort([CanBeNull] IPort port)
      {
        if (targetFoldingView == null || port == null)
        {
          return port;
        }
        return targetFoldingView.GetMasterItem<IPort>(port);
      }

      internal object GetId(IModelItem item)
      {
        return ids[item];
      }

      /// <summary>
      /// Returns false for null; with folding, membership is checked in the master graph.
      /// </summary>
      private bool IsTargetItem([CanBeNull] IModelItem item)
      {
        if (item == null)
        {
          return false;
        }
        if (targetFoldingView != null)
        {
          return targetFoldingView.Manager.MasterGraph.Contains(item);
        }
        return targetGraph.Contains(item);
      }

      private T ToViewItem<T>(T item) where T : class, IModelItem
      {
        if (targetFoldingView == null)
        {
          return item;
        }
        return targetFoldingView.GetViewItem<T>(item);
      }

      /// <summary>
      /// AdjustPastedItem runs after the given callback, so it sees the copy after the helper and
      /// caller steps.
      /// </summary>
      internal ElementCopiedCallback WrapCallback(ElementCopiedCallback callback)
      {
        if (callback != null)
        {
          return (original, copy) =>
          {
            callback(original, copy);
            AdjustPastedItem(original, copy);
          };
        }
        return new ElementCopiedCallback(AdjustPastedItem);
      }

      /// <summary>
      /// Moves copies that attach to existing items: edge ends and bends, labels and ports.
      /// </summary>
      private void AdjustPastedItem(IModelItem original, IModelItem copy)
      {
        var originalEdge = original as IEdge;
        if (originalEdge != null)
        {
          var copiedEdge = (IEdge) copy;
          var sourceNode = originalEdge.SourcePort.Owner as INode;
          var targetNode = originalEdge.TargetPort.Owner as INode;
          bool atSource = true;
          bool singleEnd, anyEnd;
          // Excluded ends are the existing items the edge attaches to; singleEnd means exactly one
          // such end, and atSource is false only when just the target end is existing.
          bool sourceExcluded = IsExcluded(sourceNode);
          bool targetExcluded = IsExcluded(targetNode);
          if (sourceExcluded)
          {
            anyEnd = true;
            singleEnd = !targetExcluded;
          }
          else if (targetExcluded)
          {
            singleEnd = true;
            atSource = false;
            anyEnd = true;
          }
          else
          {
            singleEnd = false;
            anyEnd = false;
          }
          if (anyEnd)
          {
            IEdge viewOriginal = ToViewItem(originalEdge) ?? originalEdge;
            IEdge viewCopy = ToViewItem(copiedEdge) ?? copiedEdge;
            // Standalone: each end on an existing node is moved to the original port's location
            // plus a small offset, dragged through its handle when it is the only such end. With
            // both ends existing, the bends shift by the larger offsets minus PasteDelta. Example:
            // offsets (3, 3) and the default delta give a bend shift of (-12, -12).
            if (pasteStandalone)
            {
              double offsetX = 0;
              double offsetY = 0;
              if (sourceExcluded)
              {
                IPort port = viewCopy.SourcePort;
                PointD location = viewOriginal.SourcePort.GetLocation();
                PointD offset = GetPortOffset(port);
                if (singleEnd)
                {
                  DragPort(port, location, offset);
                }
                else
                {
                  SetPortLocation(port, location + offset);
                }
                offsetX = offset.X;
                offsetY = offset.Y;
              }
              if (targetExcluded)
              {
                IPort port = viewCopy.TargetPort;
                PointD location = viewOriginal.TargetPort.GetLocation();
                PointD offset = GetPortOffset(port);
                if (singleEnd)
                {
                  DragPort(port, location, offset);
                }
                else
                {
                  SetPortLocation(port, location + offset);
                }
                offsetX = Math.Max(offsetX, offset.X);
                offsetY = Math.Max(offsetY, offset.Y);
              }
              if (!singleEnd)
              {
                var delta = new PointD(offsetX - clipboard.pasteDelta.X, offsetY - clipboard.pasteDelta.Y);
                foreach (var bend in viewCopy.Bends)
                {
                  var point = bend.SafeLookup<IMutablePoint>();
                  if (point != null)
                  {
                    point.Relocate(point.ToPointD() + delta);
                  }
                }
              }
            }
            else
            {
              // Target-driven: bends move by how far the attached end moved beyond PasteDelta.
              // Example: original end at (10, 10), copy end at (110, 60) and delta (15, 15) give a
              // bend shift of (85, 35).
              PointD originalLocation = atSource ? originalEdge.SourcePort.GetLocation() : originalEdge.TargetPort.GetLocation();
              PointD copyLocation = atSource ? copiedEdge.SourcePort.GetLocation() : copiedEdge.TargetPort.GetLocation();
              var delta = new PointD(copyLocation.X - originalLocation.X - clipboard.pasteDelta.X, copyLocation.Y - originalLocation.Y - clipboard.pasteDelta.Y);
              foreach (var bend in viewCopy.Bends)
              {
                var point = bend.SafeLookup<IMutablePoint>();
                if (point != null)
                {
                  point.Relocate(point.ToPointD() + delta);
                }
              }
              // With one existing end, the pasted node at the other end moves by the same amount
              // and, when groups exist, is placed into a group found at its new center shifted by
              // PasteDelta, ignoring the node itself.
              if (singleEnd)
              {
                INode copyOtherNode = atSource ? viewCopy.TargetPort.Owner as INode : viewCopy.SourcePort.Owner as INode;
                INode originalOtherNode = atSource ? originalEdge.TargetPort.Owner as INode : originalEdge.SourcePort.Owner as INode;
                if (copyOtherNode != null)
                {
                  var point = copyOtherNode.SafeLookup<IMutablePoint>();
                  if (point != null)
                  {
                    point.Relocate(point.ToPointD() + delta);
                  }
                  if (context.TargetGraph.GetGroupingSupport().HasGroupNodes())
                  {
                    var otherOriginal = (INode) context.Clipboard.IdProvider.GetItem(context, GetId(originalOtherNode));
                    INode newParent = FindGroupNodeAt(otherOriginal, copyOtherNode.Layout.GetCenter() + context.Clipboard.PasteDelta, context.TargetGraph, copyOtherNode);
                    if (newParent != null)
                    {
                      context.TargetGraph.SetParent(copyOtherNode, newParent);
                    }
                  }
                }
              }
            }
          }
        }
        else if (original is ILabel)
        {
          // A standalone label added to an existing owner is placed at the first candidate
          // parameter whose bounds differ from those of every other label of that owner.
          if (pasteStandalone && IsExcluded(((ILabel) original).Owner))
          {
            IModelItem viewCopy = ToViewItem(copy);
            var label = (ILabel) (viewCopy ?? copy);
            var parameterProvider = label.LayoutParameter.Model.SafeLookup<ILabelModelParameterProvider>();
            if (parameterProvider != null)
            {
              foreach (var parameter in parameterProvider.GetParameters(label, label.LayoutParameter.Model))
              {
                if (TryPlaceLabel(label, parameter))
                {
                  break;
                }
              }
            }
            else
            {
              // Without a parameter provider, the anchor is stepped by PasteDelta up to 16 times,
              // trying the finder's best parameter at each position. Example: with (15, 15), the
              // last try is 240 units right of and below the start.
              var parameterFinder = label.LayoutParameter.Model.SafeLookup<ILabelModelParameterFinder>();
              if (parameterFinder != null)
              {
                var layout = new OrientedRectangle(label.GetLayout());
                PointD delta = context.Clipboard.PasteDelta;
                bool placed = false;
                int attempts = 16;
                while (!placed && attempts-- > 0)
                {
                  layout.AnchorX += delta.X;
                  layout.AnchorY += delta.Y;
                  ILabelModelParameter parameter = parameterFinder.FindBestParameter(label, label.LayoutParameter.Model, layout);
                  placed = TryPlaceLabel(label, parameter);
                }
              }
            }
          }
        }
        else if (original is IPort && pasteStandalone && IsExcluded(((IPort) original).Owner))
        {
          // A standalone port added to an existing owner goes to the original port's location plus
          // the clamped offset, through IMutablePort when the copy has no view item.
          var viewCopy = (IPort) ToViewItem(copy);
          PointD location = ((IPort) ToViewItem(original) ?? (IPort) original).GetLocation();
          if (viewCopy == null)
          {
            var mutablePort = copy.SafeLookup<IMutablePort>();
            if (mutablePort != null)
            {
              var port = (IPort) copy;
              PointD offset = GetPortOffset(port);
              mutablePort.LocationParameter = mutablePort.LocationParameter.Model.CreateParameter(port.Owner, location + offset);
            }
          }
          else
          {
            PointD offset = GetPortOffset(viewCopy);
            targetGraph.SetPortLocation(viewCopy, location + offset);
          }
        }
        // Labels placed on existing owners are selected when the input mode context offers a graph
        // selection.
        if (inputModeContext != null && original is ILabel && IsExcluded(((ILabel) original).Owner))
        {
          IModelItem viewCopy = ToViewItem(copy);
          var selection = inputModeContext.GetGraphSelection();
          if (selection != null)
          {
            selection.SetSelected(viewCopy ?? copy, true);
          }
        }
      }

      /// <summary>
      /// Free means no other label of the owner has exactly the same bounds; only then is the
      /// parameter applied.
      /// </summary>
      private bool TryPlaceLabel([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter)
      {
        bool free = true;
        foreach (var other in label.Owner.Labels)
        {
          if (other == label)
          {
            continue;
          }
          if (other.LayoutParameter.Model.GetGeometry(other, other.LayoutParameter).GetBounds().Equals(parameter.Model.GetGeometry(label, parameter).GetBounds()))
          {
            free = false;
            break;
          }
        }
        if (!free)
        {
          return false;
        }
        SetLabelLayoutParameter(label, parameter);
        return true;
      }

      /// <summary>
      /// Tries IMutableLabel, then the target graph, then the folding view's master graph; if none
      /// applies, nothing changes.
      /// </summary>
      private void SetLabelLayoutParameter(ILabel label, [NotNull] ILabelModelParameter parameter)
      {
        var mutableLabel = label.SafeLookup<IMutableLabel>();
        if (mutableLabel != null)
        {
          mutableLabel.LayoutParameter = parameter;
          return;
        }
        if (targetGraph.Contains(label))
        {
          targetGraph.SetLabelLayoutParameter(label, parameter);
          return;
        }
        if (targetFoldingView != null && targetFoldingView.Manager.MasterGraph.Contains(label))
        {
          targetFoldingView.Manager.MasterGraph.SetLabelLayoutParameter(label, parameter);
        }
      }

      /// <summary>
      /// Creates the parameter from the port's current model at the new location and applies it in
      /// the same fallback order as SetLabelLayoutParameter.
      /// </summary>
      private void SetPortLocation(IPort port, PointD location)
      {
        IPortLocationModelParameter parameter = port.LocationParameter.Model.CreateParameter(port.Owner, location);
        var mutablePort = port.SafeLookup<IMutablePort>();
        if (mutablePort != null)
        {
          mutablePort.LocationParameter = parameter;
          return;
        }
        if (targetGraph.Contains(port))
        {
          targetGraph.SetPortLocationParameter(port, parameter);
          return;
        }
        if (targetFoldingView != null && targetFoldingView.Manager.MasterGraph.Contains(port))
        {
          targetFoldingView.Manager.MasterGraph.SetPortLocationParameter(port, parameter);
        }
      }

      /// <summary>
      /// A fifth of PasteDelta, clamped so the moved location stays within the owner node's bounds.
      /// Example: delta (15, 15), node (0, 0, 30, 30), port at (29, 10): x is clamped to 30, so the
      /// offset is (1, 3). Edge owners get the unclamped offset.
      /// </summary>
      private PointD GetPortOffset(IPort port)
      {
        PointD offset = clipboard.pasteDelta / 5;
        var node = port.Owner as INode;
        if (node != null)
        {
          PointD location = port.GetLocation();
          RectD bounds = node.Layout.ToRectD();
          double x = Math.Max(bounds.X, Math.Min(bounds.MaxX, location.X + offset.X));
          double y = Math.Max(bounds.Y, Math.Min(bounds.MaxY, location.Y + offset.Y));
          return new PointD(x - location.X, y - location.Y);
        }
        return offset;
      }

      /// <summary>
      /// Moves the port through its handle in two drags: first to the location shifted by
      /// PasteDelta, then, inside a group resize session for the owner node, to location plus
      /// offset. Without a context, a node owner or a handle, the location is set directly.
      /// </summary>
      private void DragPort(IPort port, PointD location, PointD offset)
      {
        var handle = port.SafeLookup<IHandle>();
        var node = port.Owner as INode;
        if (inputModeContext != null && node != null && handle != null)
        {
          handle.InitializeDrag(inputModeContext);
          handle.HandleMove(inputModeContext, location, location + clipboard.PasteDelta);
          handle.DragFinished(inputModeContext, location, location + clipboard.PasteDelta);
          var session = GroupResizeSession.Start(inputModeContext, node, false);
          handle.InitializeDrag(inputModeContext);
          handle.HandleMove(inputModeContext, location + clipboard.PasteDelta, location + offset);
          handle.DragFinished(inputModeContext, location + clipboard.PasteDelta, location + offset);
          if (session != null)
          {
            session.Apply();
            session.End();
          }
          return;
        }
        SetPortLocation(port, location + offset);
      }
    }

    /// <summary>
    /// Supplies dependents for Duplicate with folding. Items that the filter rejects and the view
    /// shows in a folding state contribute their view labels and ports (nodes), or labels, ports
    /// and bends (edges), plus view end ports that have no master port and sit on nodes not in a
    /// folding state.
    /// </summary>
    private class FoldingDependencyProvider : IClipboardDependencyProvider
    {
      private readonly IFoldingView foldingView;
      private readonly Predicate<IModelItem> filter;

      public FoldingDependencyProvider(IFoldingView foldingView, Predicate<IModelItem> filter)
      {
        this.foldingView = foldingView;
        this.filter = filter;
      }

      public IEnumerable<IModelItem> GetDependents(IModelItem item)
      {
        if (filter(item))
        {
          return EmptyEnumerable<IModelItem>.Instance;
        }
        if (item is INode)
        {
          var viewNode = foldingView.GetViewItem<INode>((INode) item);
          if (viewNode == null || !foldingView.IsInFoldingState(viewNode))
          {
            return EmptyEnumerable<IModelItem>.Instance;
          }
          var nodeDependents = new List<IModelItem>(viewNode.Labels);
          nodeDependents.AddRange(viewNode.Ports);
          return nodeDependents;
        }
        if (item is IEdge)
        {
          var viewEdge = foldingView.GetViewItem<IEdge>((IEdge) item);
          if (viewEdge == null || !foldingView.IsInFoldingState(viewEdge))
          {
            return EmptyEnumerable<IModelItem>.Instance;
          }
          var edgeDependents = new List<IModelItem>(viewEdge.Labels);
          edgeDependents.AddRange(viewEdge.Ports);
          edgeDependents.AddRange(viewEdge.Bends);
          if (foldingView.GetMasterItem<IPort>(viewEdge.SourcePort) == null && viewEdge.SourcePort.Owner is INode && !foldingView.IsInFoldingState(viewEdge.SourcePort.Owner))
          {
            edgeDependents.Add(viewEdge.SourcePort);
          }
          if (foldingView.GetMasterItem<IPort>(viewEdge.TargetPort) == null && viewEdge.TargetPort.Owner is INode && !foldingView.IsInFoldingState(viewEdge.TargetPort.Owner))
          {
            edgeDependents.Add(viewEdge.TargetPort);
          }
          return edgeDependents;
        }
        return EmptyEnumerable<IModelItem>.Instance;
      }
    }

    /// <summary>
    /// Lookup of recorded folding edge states by copied-edge id, optionally narrowed by end ids and
    /// collapse flags.
    /// </summary>
    private interface IFoldingEdgeStateStore
    {
      IEdge GetFoldingEdge(object edgeId);
      IEdge GetFoldingEdge(object edgeId, object sourceId, object targetId, bool sourceCollapsed, bool targetCollapsed);
    }

    /// <summary>
    /// Determines how the parent of pasted nodes is chosen.
    /// </summary>
    [Flags]
    public enum ParentNodeDetectionModes
    {
      /// <summary>
      /// Values below 256 are modes tested through ModeMask; AllowSelf and FullBounds are
      /// modifiers. Example: Selection | AllowSelf is 257, and 257 &amp; 255 = 1, so a mode is
      /// active.
      /// </summary>
      Root = 0,
      Selection = 1,
      PreviousParent = 2,
      AtLocation = 4,
      ModeMask = 255,
      AllowSelf = 256,
      FullBounds = 512,
    }
  }
}
