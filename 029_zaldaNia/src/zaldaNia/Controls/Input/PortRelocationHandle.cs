using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;
using IGraph = zaldaNia.Graph.IGraph;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// Represents a <see cref="IHandle"/> implementation for re-defining the source/target port of an edge. 
  /// </summary>  
  /// <seealso cref="IPortCandidateProvider" />
  /// <seealso cref="IEdge" />
  /// <seealso cref="IHandle"/>
  [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class PortRelocationHandle : IHandle, IDragHandler
  {
    #region resources
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public static readonly ResourceKey
      GhostVisualizationPenKey =
        new ComponentResourceKey(typeof(PortRelocationHandle), "PortRelocationHandle.GhostVisualizationPen");

    #endregion

    #region state

    [CanBeNull]
    private readonly IGraph liveGraph;
    private readonly IEdge edge;
    private readonly bool isSourceHandle;

    private ISnappingProvider<IModelItem> snappingProvider;
    private ISnappingProvider<INode> nodeSnappingProvider;
    private IPortCandidate portCandidate;
    private PointD handleLocation;
    private bool dragging;
    [CanBeNull]
    private SimpleEdge edgeDummy;
    private SimpleEdge ghostEdge;
    private ICanvasObject hiddenCanvasObject;
    private ICanvasObject handleVisualization;
    private EdgeEndDragHelper dragHelper;
    private bool isSelected;
    private ILocation location;
    private IPort liveData;
    private IPort restoredPort;
    private IInputModeContext inputModeContext;
    private HandleHitTestPredicate handleProvider;

    /// <summary>
    /// One scratch port is reused to turn candidate parameters into points; its owner is set just
    /// before use and cleared afterwards.
    /// </summary>
    private readonly SimplePort tmpPort =
      new SimplePort(new SimpleNode(), FreePortLocationModel.Instance.CreateParameter(PointD.Origin));

    #endregion

    /// <summary>
    /// Creates a handle for the source or the target end of the given edge.
    /// </summary>
    /// <param name="graph">The graph that is changed for a live preview, or <see langword="null"/>.</param>
    /// <param name="edge">The edge whose port is relocated.</param>
    /// <param name="sourceEnd"><see langword="true"/> to relocate the source port, <see langword="false"/> to relocate the target port.</param>
    public PortRelocationHandle([CanBeNull] IGraph graph, [NotNull] IEdge edge, bool sourceEnd)
    {
      liveGraph = graph;
      this.edge = edge;
      isSourceHandle = sourceEnd;
      HandleProvider = HandleHitTestPredicates.Default;
      ConsiderCurrentItemPreference = true;
      AllowEdgeToEdgeConnections = true;
      HandleType = HandleType.Move;
      Cursor = Cursors.Hand;
      Visualization = Visualization.Dummy;
      EnableSnapping = true;
    }

    #region IPortCandidate Provider

    private readonly PortCandidateVisualizer<IPortCandidate> candidateVisualizer =
      new PortCandidateVisualizer<IPortCandidate>();

    private IEnumerable<IPortCandidate> candidateComputations;

    private IPortOwner currentCandidateOwner;
    private ICollection<IPortCandidate> ownedCandidateCompuations;

    /// <summary>
    /// Gets or sets whether only the candidates of the owner under the handle are considered.
    /// </summary>
    /// <remarks>
    /// The default is <see langword="true"/>.
    /// </remarks>
    [DefaultValue(true)]
    public bool EnableDefaultPortCandidates
    {
      get { return defaultPortCandidates; }
      set { defaultPortCandidates = value; }
    }

    private bool defaultPortCandidates = true;

    /// <summary>
    /// Gets or sets whether the port candidates are shown while dragging.
    /// </summary>
    /// <remarks>
    /// The default is <see langword="true"/>.
    /// </remarks>
    [DefaultValue(true)]
    public bool EnableSnapping
    {
      get { return snapping; }
      set { snapping = value; }
    }

    private bool snapping = true;

    /// <summary>
    /// Creates the <see cref="IPortCandidateDescriptor"/> that renders the port candidates.
    /// </summary>
    /// <returns>
    /// A descriptor for the port candidates.
    /// </returns>
    [NotNull]
    protected virtual IPortCandidateDescriptor CreateCandidateDescriptor()
    {
      return new DefaultPortCandidateDescriptor();
    }

    /// <summary>
    /// Creates the <see cref="IPortCandidateDescriptor"/> that renders the current port candidate.
    /// </summary>
    /// <returns>
    /// A descriptor for the current port candidate.
    /// </returns>
    [NotNull]
    protected virtual IPortCandidateDescriptor CreateCurrentCandidateDescriptor()
    {
      return new DefaultPortCandidateDescriptor()
        {
          CurrentCandidate = true,
          Size = 5
        };
    }

    /// <summary>
    /// Gets or sets the distance in view coordinates within which a candidate is snapped to.
    /// </summary>
    /// <remarks>
    /// The default is 50.
    /// </remarks>
    public double SnappingDistance
    {
      get { return snappingDistance; }
      set { snappingDistance = value; }
    }

    private double snappingDistance = 50;

    #endregion

    #region helper methods

    /// <summary>
    /// Creates an edge that visualizes how the edge will change if the port was currently dropped.
    /// </summary>
    /// <param name="edge">The edge to create the dummy for.</param>
    /// <returns>An edge between the corresponding end points.</returns>
    [NotNull]
    protected virtual SimpleEdge CreateDummyEdge([NotNull] IEdge edge)
    {
      // Cloned ports keep the original owners and parameters, so the dummy can be changed without
      // changing the edge.
      SimplePort sourcePortClone = new SimplePort(edge.SourcePort.Owner, edge.SourcePort.LocationParameter);
      sourcePortClone.Tag = edge.SourcePort.Tag;
      SimplePort targetPortClone = new SimplePort(edge.TargetPort.Owner, edge.TargetPort.LocationParameter);
      targetPortClone.Tag = edge.TargetPort.Tag;

      SimpleEdge dummyEdge = new SimpleEdge(sourcePortClone, targetPortClone);
      dummyEdge.Bends = edge.Bends;
      dummyEdge.Style = edge.Style;
      dummyEdge.Tag = edge.Tag;

      if (IsSourceHandle)
      {
        // The moved end gets a dynamic parameter on Location, so the dummy follows the handle
        // without being rebuilt.
        sourcePortClone.SetLocationParameter(FreePortLocationModel.Instance.CreateDynamicParameter(Location));
        return dummyEdge;
      }

      targetPortClone.SetLocationParameter(FreePortLocationModel.Instance.CreateDynamicParameter(Location));
      return dummyEdge;
    }

    /// <summary>
    /// Sets the <see cref="IEdge.SourcePort"/> or the <see cref="IEdge.TargetPort"/> of a dummy edge to the values located 
    /// at the current candidate.
    /// </summary>
    /// <param name="dummy">The dummy edge.</param>
    /// <param name="sourcePort"><see langword="true"/> if the source port of the dummy is updated.</param>
    /// <param name="portCandidate">The candidate to set.</param>
    protected virtual void UpdateDummyEdge([NotNull] SimpleEdge dummy, bool sourcePort, [NotNull] IPortCandidate portCandidate)
    {
      SimplePort port;
      if (sourcePort)
      {
        port = (SimplePort)dummy.SourcePort;
      }
      else
      {
        port = (SimplePort)dummy.TargetPort;
      }
      port.Owner = portCandidate.Owner;
      port.SetLocationParameter(portCandidate.LocationParameter);
    }

    #endregion

    /// <summary>
    /// Gets/sets whether the edge can be connected to ports that are owned by edges.
    /// </summary>
    /// <remarks>
    /// The default is <see langword="true"/>.
    /// </remarks>
    [DefaultValue(true)]
    public bool AllowEdgeToEdgeConnections
    {
      get { return allowEdgeToEdgeConnections; }
      set { allowEdgeToEdgeConnections = value; }
    }

    private bool allowEdgeToEdgeConnections = true;

    /// <summary>
    /// Gets/sets whether the edge can be connected to ports owned by itself or by edges that are attached to it.
    /// </summary>
    /// <remarks>
    /// The default is <see langword="false"/>.
    /// </remarks>
    [DefaultValue(false)]
    public bool ReconnectWithinNode
    {
      get { return reconnectWithinNode; }
      set { reconnectWithinNode = value; }
    }

    private bool reconnectWithinNode;

    /// <summary>
    /// Gets/sets whether a candidate for the current port is added if the provided candidates contain no valid one for it.
    /// </summary>
    /// <remarks>
    /// The default is <see langword="true"/>.
    /// </remarks>
    public bool AddExistingPort
    {
      get { return addExistingPort; }
      set { addExistingPort = value; }
    }

    private bool addExistingPort = true;
   
    #region implementation of IHandle

    /// <summary>
    /// Gets/sets which cursor is used to visualize this handle.
    /// </summary>
    /// <remarks>
    /// The default is <see cref="System.Windows.Input.Cursors.Hand"/>
    /// </remarks>
    public virtual Cursor Cursor { get; set; }

    /// <summary>
    /// Gets/sets which <see cref="HandleType"/> describes the semantic of this handle.
    /// </summary>
    /// <remarks>
    /// The default is <see cref="zaldaNia.Controls.Input.HandleType.Move"/>
    /// </remarks>
    public virtual HandleType HandleType { get; set; }

    /// <summary>
    /// Does nothing by default.
    /// </summary>
    /// <param name="evt">The click arguments.</param>
    public virtual void HandleClick(ClickEventArgs evt)
    {
    }

    /// <summary>
    /// Prepares the candidates and the preview for dragging the port.
    /// </summary>
    /// <param name="context">The context of the gesture.</param>
    /// <exception cref="InvalidOperationException">When using <see cref="zaldaNia.Controls.Input.Visualization.Live"/> and the edge is not within the graph.</exception>
    public virtual void InitializeDrag(IInputModeContext context)
    {
      // Live preview changes the graph itself, so a graph that holds the edge is required before
      // any state is changed.
      if (Visualization == Visualization.Live)
      {
        if (liveGraph == null || !liveGraph.Contains(edge))
        {
          throw new InvalidOperationException("Cannot show a live visualization: graph is null or edge is not contained in graph.");
        }
      }

      InputModeContext = context;
      IEditorModeContext editorContext = context.Lookup<IEditorModeContext>();
      if (editorContext!=null) editorContext.Add(Edge);

      // Exactly one of the two providers is set, and GetCurrentOwner uses whichever is set: nodes
      // only when edge-to-edge connections are off, any item otherwise.
      if (AllowEdgeToEdgeConnections)
      {
        snappingProvider = context.Lookup<ISnappingProvider<IModelItem>>();
        nodeSnappingProvider = null;
      }
      else
      {
        nodeSnappingProvider = context.Lookup<ISnappingProvider<INode>>();
        snappingProvider = null;
      }

      currentCandidateOwner = null;
      ownedCandidateCompuations = new List<IPortCandidate>();
      portCandidate = null;

      candidateComputations = GetPortCandidates(context, Edge, IsSourceHandle);

      CanvasControl canvasControl = context.CanvasControl;
      if (canvasControl != null)
      {
        candidateVisualizer.SetCanvas(canvasControl);
        candidateVisualizer.SetGroup(canvasControl.PreviewGroup);
        candidateVisualizer.SetCandidateDescriptor(CreateCandidateDescriptor());
        candidateVisualizer.SetCurrentCandidateDescriptor(CreateCurrentCandidateDescriptor());
      }

      // The handle location is taken from the port before dragging is switched on; the Location
      // property reads handleLocation only while dragging is true.
      handleLocation = (isSourceHandle ? edge.SourcePort : edge.TargetPort).GetLocation();
      dragging = true;

      handleVisualization = null;

      if (Visualization == Visualization.Dummy && canvasControl != null) //dummy preview
      {
        edgeDummy = CreateDummyEdge(edge);
        PrepareGraphForEditing(context, edge);
        IVisualCreator visual = CreateTemporaryVisualization(edgeDummy);
        handleVisualization = canvasControl.PreviewGroup.AddChild(visual, CanvasLevels.Top);
      }
      else if (Visualization == Visualization.Live && liveGraph != null)
      { //live preview
        // The defaults are wrapped before the first temporary port is created, so auto clean-up
        // cannot remove the original port once the edge leaves it.
        PrepareGraphForEditing(liveGraph);
        liveData = CreateDataForLiveEditing(IsSourceHandle ? edge.SourcePort.Owner : edge.TargetPort.Owner);
        // Keeps the port the edge had before the gesture, so cancel can reconnect to it and
        // finishing can remove it if it is left unused.
        restoredPort = isSourceHandle ? edge.SourcePort : edge.TargetPort; //store the persisting port
        SetPortOwner(liveData, edge);
      }
      else if (Visualization == Visualization.Ghost && canvasControl != null)
      {
        var location = (IsSourceHandle ? edge.TargetPort : edge.SourcePort).GetLocation();
        SimpleNode prototypeNode = new SimpleNode();
        SimplePort sourcePrototypePort = new SimplePort(prototypeNode, FreeNodePortLocationModel.Instance.CreateParameter(prototypeNode, location));
        // The ghost runs from the fixed far end to a port that follows the handle location.
        SimplePort targetPort = new SimplePort(new SimpleNode(), FreePortLocationModel.Instance.CreateDynamicParameter(Location));
        var pen = context.CanvasControl.LookupResource(GhostVisualizationPenKey) as Pen;
        ghostEdge = new SimpleEdge(sourcePrototypePort, targetPort)
        {
          Style = new PolylineEdgeStyle()
          {
            Pen = pen ?? Pens.Gray
          }
        };
        handleVisualization = canvasControl.InputModeGroup.AddChild(new GhostVisualizationCreator(this), CanvasLevels.Top);
      }

      // Created after the preview has been set up, and given the same Location object that the
      // preview reads.
      dragHelper = EdgeEndDragHelper.Create(context, Location, isSourceHandle, edge, true);

      var orthogonalEdgeEditingContext = context.Lookup<OrthogonalEdgeEditingContext>();
      if (orthogonalEdgeEditingContext != null && orthogonalEdgeEditingContext.IsEnabled())
      {
        orthogonalEdgeEditingContext.PrepareUpdate(edge);
      }
      // The edge helper is only looked up when there is no orthogonal editing context at all; a
      // context that is present but switched off prepares nothing.
      if (orthogonalEdgeEditingContext == null)
      {
        var orthogonalEdgeHelper = context.Lookup<OrthogonalEdgeEditingContext.EdgeHelper>();
        if (orthogonalEdgeHelper != null)
        {
          orthogonalEdgeHelper.Prepare(edge);
        }
      }

      var relocateEdgeController = context.Lookup<IEdgeRelocationHandler>() as RelocateEdgeController;
      if (relocateEdgeController != null && relocateEdgeController.IsActive())
      {
        relocateEdgeController.Initialize(new EdgeRelocationInfo(edge, isSourceHandle, Location.Copy(), RelocationType.Port, Location), isSourceHandle);
      }

      // When all candidates are offered, they are shown once at the start; with default candidates
      // they are shown only from HandleMove on.
      if (!defaultPortCandidates && EnableSnapping)
      {
        candidateVisualizer.ShowCandidates(candidateComputations, null);
      }
      // Passing null sets the dummy or live preview to the handle location before the first move.
      UpdatePortCandidate(null);
    }

    /// <summary>
    /// Lets the port candidate provider of the edge propose the candidates for the relocated end.
    /// </summary>
    [NotNull]
    protected virtual IEnumerable<IPortCandidate> GetPortCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourcePort)
    {
      var generator = edge.Lookup<IPortCandidateProvider>();

      var graph = GetGraph(context);
      
      IEnumerable<IPortCandidate> candidates;
      if (generator != null && graph != null)
      {
        if (sourcePort)
        {
          candidates = generator.GetSourceCandidates(context);
        }
        else
        {
          candidates = generator.GetTargetCandidates(context);
        }
      }
      else
      {
        candidates = ListEnumerable<IPortCandidate>.EMPTY;
      }

      // When no probably valid candidate stands for the current port, a candidate for that port is
      // put first, so the edge can always be dropped back where it was.
      if (addExistingPort)
      {
        var port = sourcePort ? edge.SourcePort : edge.TargetPort;

        // This loop runs through the candidates once more when they are returned, so the
        // provider's result must be enumerable more than once.
        foreach (var candidate in candidates)
        {
          if (candidate.Port == port && candidate.GetValidity() == PortCandidateValidity.PROBABLY_VALID)
          {
            return candidates;
          }
        }

        List<IPortCandidate> results = new List<IPortCandidate>();
        var currentPortCandidate = GetOwnedPortCandidate(port);
        if(currentPortCandidate!=null) results.Add(currentPortCandidate);
        results.AddRange(candidates);
        return results;
      }
      return candidates;
    }

    /// <summary>
    /// Filters the candidates from <see cref="GetPortCandidates(IInputModeContext,IEdge,bool)"/>
    /// </summary>
    [NotNull]
    protected virtual IEnumerable<IPortCandidate> GetFilteredPortCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourcePort)
    {
      return candidateComputations;
    }
    
    /// <summary>
    /// Creates a candidate for the given existing port.
    /// </summary>
    /// <param name="port">An existing port from which the candidate derives its properties.</param>
    /// <returns>An <see cref="IPortCandidate"/> that describes the specified port.</returns>
    [CanBeNull]
    protected virtual IPortCandidate GetOwnedPortCandidate([NotNull] IPort port)
    {
      return new VoidCandidate(port);
    }

    /// <summary>
    /// Updates the current candidate and the preview for the new location.
    /// </summary>
    public virtual void HandleMove(IInputModeContext context, PointD oldLocation, PointD location)
    {
      IEnumerable<IPortCandidate> candidates = GetFilteredPortCandidates(context, Edge, IsSourceHandle);
      IEnumerable<IPortCandidate> allCandidates = GetEnabledPortCandidates(context, location, candidates);
      if (snapping)
      {
        candidateVisualizer.UpdateCandidates(allCandidates);
      }

      IPortCandidate oldValidCandidate = portCandidate;
      IPortCandidate newCandidate = GetValidCandidate(context, location, allCandidates);

      // The candidate and the highlight are updated only when the candidate changes, so the
      // preview is not rebuilt on every mouse move.
      if (!Equals(newCandidate, oldValidCandidate)) //optimization
      {
        UpdatePortCandidate(newCandidate);

        if (snapping)
        {
          candidateVisualizer.UpdateCurrentCandidate(newCandidate);
        }
      }

      // While a candidate is snapped, the handle stays at the candidate location that
      // UpdatePortCandidate has set, instead of following the pointer.
      if (newCandidate != null)
      {
        location = Location.Copy();
      }
      UpdateLocation(location);

      // The drag helper is only updated for the dummy and live previews, since only those change
      // the shown edge.
      if (dragHelper != null)
      {
        if (Visualization == Visualization.Dummy ||
            Visualization == Visualization.Live)
        {
          dragHelper.Update();
        }
      }
    }

    /// <summary>
    /// Returns all port candidates that are enabled.
    /// </summary>
    [NotNull]
    protected virtual IEnumerable<IPortCandidate> GetEnabledPortCandidates([NotNull] IInputModeContext context, PointD location, [NotNull] IEnumerable<IPortCandidate> allCandidates)
    {
      // With default candidates only the candidates of the owner under the pointer are offered.
      // The list is rebuilt only when that owner changes and is reused otherwise.
      if (defaultPortCandidates)
      {
        var newOwner = GetCurrentOwner(context, location);
        // A null owner also counts as a change, so moving away from every owner empties the list;
        // candidates with no owner are then kept.
        if (currentCandidateOwner != newOwner)
        {
          currentCandidateOwner = newOwner;
          ownedCandidateCompuations.Clear();
          foreach (var candidate in allCandidates)
          {
            if (candidate.Owner == currentCandidateOwner)
            {
              // Edge-owned candidates that are probably invalid are kept here without the check
              // for chained edges; GetValidCandidate never picks them anyway.
              if (candidate.Owner is IEdge && candidate.GetValidity() != PortCandidateValidity.PROBABLY_INVALID)
              {
                if (!ReconnectWithinNode)
                {
                  var e = (IEdge)candidate.Owner;
                  if (Contains(e.SourcePort, Edge) ||
                      Contains(e.TargetPort, Edge)) //disallow dropping on self made edge
                  {
                    continue;
                  }
                }
              }
              ownedCandidateCompuations.Add(candidate);
            }
          }
        }
        return ownedCandidateCompuations;
      }
      return allCandidates;
    }

    /// <summary>
    /// Returns the item that is the current candidate owner if any exists.
    /// </summary>
    [CanBeNull]
    protected virtual IPortOwner GetCurrentOwner([NotNull] IInputModeContext context, PointD location)
    {
      IPortOwner newNodeOwner = null;
      if (nodeSnappingProvider != null)
      {
        // Only the first snapped node is used.
        var snappedNodes = nodeSnappingProvider.GetSnappedItems(context, location);

        foreach (INode snappedNode in snappedNodes)
        {
          newNodeOwner = snappedNode;
          break;
        }
      }
      else if (snappingProvider != null)
      {
        var snappedObjects = snappingProvider.GetSnappedItems(context, location);
        foreach (IModelItem snappedObject in snappedObjects)
        {
          // Items that are not port owners give null, and the loop goes on. Unless
          // ReconnectWithinNode is set, the edge itself is passed over in favour of a later owner,
          // but if it is the last item it is still returned.
          newNodeOwner = snappedObject as IPortOwner;

          if (newNodeOwner != null)
          {
            if (ReconnectWithinNode) break;
            if (newNodeOwner != Edge) break;
          }
        }
      }
      return newNodeOwner;
    }

    /// <summary>
    /// Updates the portCandidate to be the current hit
    /// </summary>
    protected virtual void UpdatePortCandidate([CanBeNull] IPortCandidate portCandidate)
    {
      // The highlight is moved first, because it needs the previous candidate that the next line
      // overwrites.
      UpdateCurrentCandidateHitTest(this.portCandidate, portCandidate);
      this.portCandidate = portCandidate;
      if (portCandidate != null)
      {
        if (Visualization == Visualization.Dummy && EdgeDummy != null)
        {
          UpdateDummyEdge(EdgeDummy, IsSourceHandle, portCandidate);
        }
        if (Visualization == Visualization.Live && liveData != null)
        {
          // Creates the new temporary port and moves the edge onto it before the old one is
          // removed, so the edge is always attached to a port that is still in the graph.
          var oldLiveData = liveData;
          liveData = CreateDataForLiveEditing(portCandidate.Owner);
          SetPortOwner(liveData, edge);
          // The old temporary port has no edges left at this point, because SetPortOwner moved the
          // edge away from it.
          liveGraph.Remove(oldLiveData);
        }
        // The scratch port turns the candidate's location parameter into a point; the handle then
        // jumps to that point.
        tmpPort.Owner = portCandidate.Owner;
        tmpPort.SetLocationParameter(portCandidate.LocationParameter);
        UpdateLocation(tmpPort.GetLocation());
        tmpPort.Owner = null;
      }
      else
      {
        if (Visualization == Visualization.Dummy && EdgeDummy != null)
        {
          // Without a candidate, the dummy's moved end stays on its original owner but follows the
          // handle through a dynamic free parameter.
          var voidPortCandidate = new VoidCandidate((IsSourceHandle ? Edge.SourcePort.Owner : Edge.TargetPort.Owner), FreePortLocationModel.Instance.CreateDynamicParameter(Location), PortCandidateValidity.PROBABLY_VALID);
          UpdateDummyEdge(EdgeDummy, IsSourceHandle, voidPortCandidate);
        }
        if (Visualization == Visualization.Live && liveData != null)
        {
          var oldLiveData = liveData;
          // Without a candidate the live preview falls back to a temporary port on the owner of
          // the original port, at the handle location.
          liveData = CreateDataForLiveEditing(restoredPort.Owner);
          SetPortOwner(liveData, edge);
          liveGraph.Remove(oldLiveData);
        }
      }
    }

    private bool handleNoPortHoveredInDummy = true;

    /// <summary>
    /// Gets or sets whether the owner of the current candidate is highlighted.
    /// </summary>
    [DefaultValue(true)]
    public bool HandleNoPortHoveredInDummy
    {
      get { return handleNoPortHoveredInDummy; }
      set
      {
        // The highlight is removed while the flag is still true, because
        // UpdateCurrentCandidateHitTest does nothing once it is false, and added only after the
        // flag is true again.
        if (handleNoPortHoveredInDummy != value)
        {
          if (!value && portCandidate != null)
          {
            UpdateCurrentCandidateHitTest(portCandidate, null);
          }

          handleNoPortHoveredInDummy = value;

          if (value && portCandidate != null)
          {
            UpdateCurrentCandidateHitTest(null, portCandidate);
          }
        }
      }
    }

    /// <summary>
    /// Moves the highlight from the owner of the old candidate to the owner of the new candidate.
    /// </summary>
    protected virtual void UpdateCurrentCandidateHitTest([CanBeNull] IPortCandidate oldCandidate, [CanBeNull] IPortCandidate newCandidate)
    {
      // Does nothing outside a gesture, because inputModeContext is null then.
      if (handleNoPortHoveredInDummy && inputModeContext != null)
      {
        if (!Equals(oldCandidate, newCandidate))
        {
          var highlightManager = inputModeContext.Lookup<IHighlightIndicatorManager<IModelItem>>();
          if (highlightManager != null)
          {
            // When both candidates share an owner the highlight stays as it is, so it does not
            // flicker.
            if (oldCandidate != null && newCandidate != null)
            {
              if (oldCandidate.Owner != newCandidate.Owner)
              {
                highlightManager.RemoveHighlight(oldCandidate.Owner);
                highlightManager.AddHighlight(newCandidate.Owner);
              }
            }
            else
            {
              if (oldCandidate != null) highlightManager.RemoveHighlight(oldCandidate.Owner);
              if (newCandidate != null) highlightManager.AddHighlight(newCandidate.Owner);
            }
          }
        }
      }
    }

    /// <summary>
    /// Cancels the gesture and restores the original state.
    /// </summary>
    public virtual void CancelDrag(IInputModeContext context, PointD originalLocation)
    {
      CleanupCanvasControl();
      UpdateCurrentCandidateHitTest(portCandidate, null);
      FinalizeCancel(context, originalLocation);
    }

    private void FinalizeCancel(IInputModeContext context, PointD originalLocation)
    {
      UpdateLocation(originalLocation);
      if (dragHelper != null)
      {
        dragHelper.Cancel();
        dragHelper = null;
      }
      CleanupContext(context);
      inputModeContext = null;
      if (Visualization == Visualization.Live && liveData != null)
      {
        // Reattaches the edge to the port stored at the start of the gesture before the temporary
        // port is removed, so the edge is never left pointing at a deleted port.
        liveGraph.SetPortOwner(Edge, isSourceHandle ? restoredPort : Edge.SourcePort, !isSourceHandle ? restoredPort : Edge.TargetPort);
        liveGraph.Remove(liveData);
        RestoreGraphAfterEditing(liveGraph);
        liveData = null;
      }
    }

    /// <summary>
    /// Completes the gesture and connects the edge to the current candidate, if any.
    /// </summary>
    public virtual void DragFinished(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      // The candidate is read before cleanup, because cleanup clears the highlight and the later
      // steps need the choice.
      var candidate = portCandidate;
      CleanupCanvasControl();
      UpdateCurrentCandidateHitTest(portCandidate, null);
      
      if (candidate != null)
      {
        if (dragHelper != null)
        {
          // The helper is updated once more so that it reflects the final location before it is
          // finished.
          dragHelper.Update();
          dragHelper.Finish();
          dragHelper = null;
        }
        // Cleanup comes before the ports change, so the hidden edge is shown again and the
        // previews are gone when the change happens.
        CleanupContext(context);
        inputModeContext = null;
        UpdateRelocatePort(context, Edge, IsSourceHandle, candidate, newLocation);

        if (Visualization == Visualization.Live && liveData != null)
        {
          // Removes the temporary live port before the defaults are restored; the edge is already
          // attached to the candidate's port by UpdateRelocatePort.
          liveGraph.Remove(liveData);
          liveData = null;
          RestoreGraphAfterEditing(liveGraph);

          // Auto clean-up was switched off while dragging, so the original port is removed here by
          // hand once no edge uses it and the owner's defaults ask for clean-up. This check must
          // come after RestoreGraphAfterEditing, which brings back the real AutoCleanUp value.
          if (liveGraph.GetEdges(restoredPort, EdgeKind.ALL).Count == 0 && liveGraph.GetPortDefaults(restoredPort.Owner).AutoCleanUp)
          {
            liveGraph.Remove(restoredPort);
          }
        }
      }
      else
      {
        // either there is no previews or Location is to far away
        // --> undoPreview
        FinalizeCancel(context, originalLocation);

        var handleInputMode = context.ParentInputMode as HandleInputMode;
        // Cancels the whole handle gesture only when every handle is a port relocation handle, so
        // other handles are not reset along with this one.
        if (handleInputMode != null && handleInputMode.Handles.All(handle => handle is PortRelocationHandle))
        {
          handleInputMode.CancelDragging();
        }
      }
    }

    /// <summary>
    /// Connects the relocated end of the edge to the port of the given candidate.
    /// </summary>
    protected virtual void UpdateRelocatePort([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourcePort, [NotNull] IPortCandidate portCandidate, PointD? suggestedLocation)
    {
      if (sourcePort)
      {
        SetNewPorts(context, edge, GetNewSourcePort(context, portCandidate, suggestedLocation), edge.TargetPort);
      }
      else
      {
        // The new port for the target end also comes from GetNewSourcePort; the method resolves
        // the candidate's port whichever end is moved.
        SetNewPorts(context, edge, edge.SourcePort, GetNewSourcePort(context, portCandidate, suggestedLocation));
      }
    }

    /// <summary>
    /// Gets the port that the given candidate stands for.
    /// </summary>
    [NotNull]
    protected virtual IPort GetNewSourcePort([NotNull] IInputModeContext context, [NotNull] IPortCandidate portCandidate, [CanBeNull] PointD? suggestedLocation)
    {
      return portCandidate.GetPort(context);
    }

    /// <summary>
    /// Sets the ports of the edge and notifies the editor input mode.
    /// </summary>
    protected virtual void SetNewPorts([NotNull] IInputModeContext context, [NotNull] IEdge edge, [NotNull] IPort sourcePort, [NotNull] IPort targetPort)
    {
      var graph = GetGraph(context);
      if (graph != null)
      {
        IPort oldSource = edge.SourcePort;
        IPort oldTarget = edge.TargetPort;

        // The old owners are taken before SetPortOwner, because the event needs the state as it
        // was before the change.
        IPortOwner oldSourceOwner = oldSource.Owner;
        IPortOwner oldTargetOwner = oldTarget.Owner;
        graph.SetPortOwner(edge, sourcePort, targetPort);
        GraphEditorInputMode editorInputMode = context.Lookup<GraphEditorInputMode>();
        if (editorInputMode != null)
        {
          EdgePortsChangedEventArgs undoUnit = new EdgePortsChangedEventArgs(
              edge,
              oldSource,
              oldTarget,
              oldSourceOwner,
              oldTargetOwner
          );
          editorInputMode.OnEdgePortsChanged(undoUnit);
        }
      }
    }

    private void CleanupCanvasControl()
    {
      candidateVisualizer.Cleanup();
    }
    #endregion

    #region provide context information

    /// <summary>
    /// Returns the closest valid candidate within the <see cref="SnappingDistance"/>.
    /// </summary>
    [CanBeNull]
    protected virtual IPortCandidate GetValidCandidate([NotNull] IInputModeContext context, PointD location, [NotNull] IEnumerable<IPortCandidate> candidates)
    {
      IPortCandidate validCandidate = null;
      // Compares squared distances so no square root is needed. With the default SnappingDistance
      // of 50 the limit is 2500, so a candidate 30 units away (squared 900) is accepted and one 60
      // units away (squared 3600) is not.
      double maximalSquaredDistance = ((SnappingDistance * SnappingDistance));

      var hitDummy = ConsiderCurrentItemPreference && HandleHitsDummy(context);
      foreach (IPortCandidate candidate in candidates)
      {
        IPortCandidate innerCandidate = candidate;
        // Candidates owned by edges are dropped when edge-to-edge connections are not allowed,
        // even if they came from the owner filter.
        if (!AllowEdgeToEdgeConnections && (innerCandidate.Owner is IEdge)) continue;
        if (AllowEdgeToEdgeConnections && innerCandidate.Owner is IEdge)
        {
          // Unless ReconnectWithinNode is set, edges that are attached to this edge, directly or
          // through a chain of edges, are skipped; connecting to them would make the edge depend
          // on itself.
          if (!ReconnectWithinNode)
          {
            var e = (IEdge)innerCandidate.Owner;
            if (Contains(e.SourcePort, Edge) ||
                Contains(e.TargetPort, Edge)) //disallow dropping on self made edge
            {
              continue;
            }
          }
        }
        // A dynamic candidate is resolved at the pointer only when the handle itself is hit and
        // its owner is the item under the pointer; otherwise it keeps its validity and is skipped
        // by the check that follows.
        if (innerCandidate.GetValidity() == PortCandidateValidity.DYNAMIC && hitDummy && GetCurrentOwner(context, location) == innerCandidate.Owner)
        {
          innerCandidate = GetProbablyValidCandidate(context, innerCandidate, location);
        }
        if (innerCandidate.GetValidity() == PortCandidateValidity.PROBABLY_VALID)
        {
          tmpPort.Owner = innerCandidate.Owner;
          tmpPort.SetLocationParameter(innerCandidate.LocationParameter);
          // Without view coordinates the world offset is multiplied by the zoom, which turns it
          // into view units. At zoom 2 a world offset of 20 becomes 40, squared 1600, which is
          // still under 2500.
          double newDist = (context.CanvasControl==null || !context.CanvasControl.UseViewCoordinates())
            ?  ((location - tmpPort.GetLocation()) * (context.CanvasControl != null ? context.CanvasControl.Zoom : 1)).SquaredVectorLength :
            (context.CanvasControl.ToViewCoordinates(location) - context.CanvasControl.ToViewCoordinates(tmpPort.GetLocation())).SquaredVectorLength;
          // Each accepted candidate lowers the limit to its own distance, so the loop ends with
          // the closest valid candidate. With equal distances the first one listed is kept.
          if (newDist < maximalSquaredDistance)
          {
            maximalSquaredDistance = newDist;
            validCandidate = innerCandidate;
          }
        }
      }
      // Detaches the scratch port again so that it holds no reference to the last owner it
      // measured.
      tmpPort.Owner = null;

      return validCandidate;
    }

    /// <summary>
    /// Resolves a dynamic candidate for the given location.
    /// </summary>
    [NotNull]
    protected virtual IPortCandidate GetProbablyValidCandidate([NotNull] IInputModeContext context, [NotNull] IPortCandidate portCandidate, PointD location)
    {
      return portCandidate.DeterminePortCandidate(context, location);
    }

    /// <summary>
    /// Determines whether dynamic candidates of the owner under the handle are resolved at the handle location
    /// while the handle itself is hit.
    /// </summary>
    [DefaultValue(true)]
    public bool ConsiderCurrentItemPreference
    {
      get { return currentItemPreference; }
      set { currentItemPreference = value; }
    }

    private bool currentItemPreference = true;

    /// <summary>
    /// Gets or sets how the gesture is previewed.
    /// </summary>
    /// <remarks>
    /// The default is <see cref="zaldaNia.Controls.Input.Visualization.Dummy" />.
    /// </remarks>
    /// <exception cref="InvalidOperationException">When set during a gesture.</exception>
    [DefaultValue(zaldaNia.Controls.Input.Visualization.Dummy)]
    public Visualization Visualization
    {
      get
      {
        return preview;
      }
      set
      {
        // InputModeContext is set only between InitializeDrag and the end of the gesture, so the
        // preview mode is fixed while dragging.
        if (InputModeContext != null)
        {
          throw new InvalidOperationException("The preview policy cannot be changed during a gesture.");
        }

        preview = value;
      }
    }

    private Visualization preview;

    /// <summary>
    /// Gets or sets the predicate that determines whether this handle is hit.
    /// </summary>
    [NotNull]
    public HandleHitTestPredicate HandleProvider
    {
      get { return handleProvider; }
      set { handleProvider = value; }
    }

    /// <summary>
    /// Gets whether this handle relocates the source port.
    /// </summary>
    protected bool IsSourceHandle
    {
      get { return isSourceHandle; }
    }

    /// <summary>
    /// Gets the edge whose port is relocated.
    /// </summary>
    [NotNull]
    protected IEdge Edge
    {
      get { return edge; }
    }

    /// <summary>
    /// Gets the dummy edge that previews the gesture.
    /// </summary>
    [CanBeNull]
    protected SimpleEdge EdgeDummy
    {
      get { return edgeDummy; }
    }

    /// <summary>
    /// Gets or sets the context of the current gesture.
    /// </summary>
    [CanBeNull]
    protected IInputModeContext InputModeContext
    {
      get { return inputModeContext; }
      set { inputModeContext = value; }
    }

    /// <summary>
    /// Determines whether the handle that the handle input mode currently drags is located at this handle.
    /// </summary>
    protected virtual bool HandleHitsDummy([NotNull] IInputModeContext context)
    {
      var handleInputMode = context.ParentInputMode as HandleInputMode;
      if (handleInputMode == null) return false;
      var cc = context.CanvasControl;
      // Locations are compared after MathExtensions.Copy, as values at the same moment.
      return cc!=null && cc.HitTestable != null && HandleProvider(this, cc.HitTestable) &&
             handleInputMode.Handle != null &&
             (MathExtensions.Copy(handleInputMode.Handle.Location) == MathExtensions.Copy(Location));
    }

    /// <summary>
    /// Gets the location of the handle.
    /// </summary>
    public virtual ILocation Location
    {
      get
      {
        // Created on first use and then kept, so everyone who reads Location gets the same live
        // object.
        if (location == null)
        {
          location = new PositionHandler(this);
        }
        return location;
      }
    }

    /// <summary>
    /// Creates the visual creator that renders the dummy edge.
    /// </summary>
    [NotNull]
    protected virtual IVisualCreator CreateTemporaryVisualization([NotNull] SimpleEdge dummy)
    {
      return new EdgeDummyVisualizationCreator(this);
    }

    /// <summary>
    /// Hides the edge and its selection indicator while the dummy is shown.
    /// </summary>
    /// <param name="context">The context of the gesture.</param>
    /// <param name="edge">The edge whose port is relocated.</param>
    protected virtual void PrepareGraphForEditing([NotNull] IInputModeContext context, [NotNull] IEdge edge)
    {
      hiddenCanvasObject = null;
      GraphModelManager modelManager = context.Lookup<GraphModelManager>();
      // Falls back to the GraphControl's own managers when the context does not provide them.
      if (modelManager == null && context.CanvasControl is GraphControl)
      {
        modelManager = ((GraphControl)context.CanvasControl).GraphModelManager;
      }
      if (modelManager != null)
      {
        ICanvasObject canvasObject = modelManager.GetCanvasObject(edge);
        if (canvasObject != null && canvasObject.Visible)
        {
          canvasObject.Visible = false;
          hiddenCanvasObject = canvasObject;
        }
      }

      ISelectionIndicatorManager<IModelItem> iSelectionIndicatorManager = context.Lookup<ISelectionIndicatorManager<IModelItem>>();
      if (iSelectionIndicatorManager == null && context.CanvasControl is GraphControl)
      {
        iSelectionIndicatorManager = ((GraphControl)context.CanvasControl).SelectionIndicatorManager;
      }
      if (iSelectionIndicatorManager != null)
      {
        isSelected = iSelectionIndicatorManager.Selection.IsSelected(edge);
        if (isSelected)
        {
          iSelectionIndicatorManager.RemoveSelection(edge);
        }
      }
      else
      {
        isSelected = false;
      }
    }

    /// <summary>
    /// Shows the edge and its selection indicator again.
    /// </summary>
    /// <param name="edge">The edge whose port is relocated.</param>
    /// <param name="canvas">The canvas that displays the edge.</param>
    protected virtual void ResetGraphAfterEditing([NotNull] IEdge edge, [CanBeNull] CanvasControl canvas)
    {
      if (hiddenCanvasObject != null)
      {
        hiddenCanvasObject.Visible = true;
        hiddenCanvasObject = null;
      }

      if (isSelected)
      {
        isSelected = false;
        var graphControl = canvas as GraphControl;
        ISelectionIndicatorManager<IModelItem> selection = null;
        if (graphControl != null)
        {
          selection = graphControl.SelectionIndicatorManager;
        }
        // The selection indicator is added back only when the edge is still selected.
        if (selection != null && selection.Selection.IsSelected(edge))
        {
          selection.AddSelection(edge);
        }
      }
    }

    private void CleanupContext(IInputModeContext context)
    {
      // Only the dummy and ghost previews set handleVisualization, so the edge is shown again only
      // in those modes.
      if (handleVisualization != null)
      {
        ResetGraphAfterEditing(edge, context.CanvasControl);
        handleVisualization.Remove();
        handleVisualization = null;
      }
      ghostEdge = null;
      dragging = false;
    }

    /// <summary>
    /// Gets the graph that is changed by this handle.
    /// </summary>
    /// <param name="ic">The context to obtain the graph from.</param>
    [CanBeNull]
    protected virtual IGraph GetGraph([CanBeNull] IInputModeContext ic)
    {
      // A live graph takes precedence over the graph of the context.
      if (liveGraph!=null)
      {
        return liveGraph;
      }
      if (ic != null)
      {
        return ic.GetGraph();
      }
      return null;
    }

    /// <summary>
    /// Stores the current location of the handle.
    /// </summary>
    /// <param name="location">The new location.</param>
    protected virtual void UpdateLocation(PointD location)
    {
      handleLocation = location;
    }
    #endregion

    #region helper

    /// <summary>
    /// Indicates whether an element is the owner or the source port or the target port of the current edge.
    /// </summary>
    private static bool Contains([NotNull] IPort element, [NotNull] IPortOwner edge)
    {
      // Walks the chain of edges that own the ports of element, depth first, and reports whether
      // edge is reached. The dictionary records visited edges so that cyclic edge-to-edge
      // connections end the walk instead of looping forever.
      IEdge sourceEdge = element.Owner as IEdge;
      if (element.Owner == edge) return true;
      if (sourceEdge == null) return false;

      if (sourceEdge == edge) return true;

      List<IEdge> stack = new List<IEdge>();
      Dictionary<IEdge, bool> consistedEdges = new Dictionary<IEdge, bool>();
      stack.Add(sourceEdge);
      consistedEdges[sourceEdge] = true;
      while (stack.Count > 0)
      {
        IEdge e = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        IEdge currentEdge = e;
        if (currentEdge == edge) return true;
        if (currentEdge != null)
        {
          IPortOwner o = currentEdge.SourcePort.Owner;
          if (o == edge) return true;
          var o2 = currentEdge.TargetPort.Owner;
          if (o2 == edge) return true;
          sourceEdge = o as IEdge;
          if (sourceEdge != null && !consistedEdges.ContainsKey(sourceEdge))
          {
            stack.Add(sourceEdge);
            consistedEdges[sourceEdge] = true;
          }
          sourceEdge = o2 as IEdge;
          if (sourceEdge != null && !consistedEdges.ContainsKey(sourceEdge))
          {
            stack.Add(sourceEdge);
            consistedEdges[sourceEdge] = true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Creates an invisible port at the location of the handle for the live preview.
    /// </summary>
    /// <param name="owner">The owner of the new port.</param>
    /// <returns>A new port in the graph for live preview.</returns>
    private IPort CreateDataForLiveEditing(IPortOwner owner)
    {
      return liveGraph.CreatePort(owner, FreePortLocationModel.Instance.CreateDynamicParameter(Location), VoidPortStyle.Instance, null);
    }

    /// <summary>
    /// Connects the relocated end of the edge to the given port.
    /// </summary>
    /// <param name="portForLiveEditing">The port for the live preview.</param>
    /// <param name="edge">The edge.</param>
    private void SetPortOwner(IPort portForLiveEditing, IEdge edge)
    {
      liveGraph.SetPortOwner(edge, isSourceHandle ? portForLiveEditing : edge.SourcePort, !isSourceHandle ? portForLiveEditing : edge.TargetPort);
    }
    #endregion

    #region live editing
    private void PrepareGraphForEditing(IGraph graph)
    {
      // Wraps the port defaults of edges, nodes and group nodes so that auto clean-up is reported
      // as off for the whole gesture. RestoreGraphAfterEditing must undo all three, or the graph
      // keeps the wrapper afterwards.
      graph.EdgeDefaults.Ports = new PortDefaultsWrapper(graph.EdgeDefaults.Ports);
      graph.NodeDefaults.Ports = new PortDefaultsWrapper(graph.NodeDefaults.Ports);
      graph.GroupNodeDefaults.Ports = new PortDefaultsWrapper(graph.GroupNodeDefaults.Ports);
    }

    private void RestoreGraphAfterEditing(IGraph graph)
    {
      var wrapper = graph.EdgeDefaults.Ports as PortDefaultsWrapper;
      if (wrapper != null)
      {
        graph.EdgeDefaults.Ports = wrapper.Wrapped;
      }
      wrapper = graph.NodeDefaults.Ports as PortDefaultsWrapper;
      if (wrapper != null)
      {
        graph.NodeDefaults.Ports = wrapper.Wrapped;
      }
      wrapper = graph.GroupNodeDefaults.Ports as PortDefaultsWrapper;
      if (wrapper != null)
      {
        graph.GroupNodeDefaults.Ports = wrapper.Wrapped;
      }
    }

    private class PortDefaultsWrapper : IPortDefaults
    {
      private IPortDefaults wrapped;

      IPortStyle IPortDefaults.Style
      {
        get
        {
          return wrapped.Style;
        }
        set
        {
          wrapped.Style = value;
        }
      }

      IPortLabelModelParameterFinder IPortDefaults.Labels
      {
        get
        {
          return wrapped.Labels;
        }
        set
        {
          wrapped.Labels = value;
        }
      }

      /// <summary>
      /// Always reports false while the wrapper is installed, so the graph keeps ports that lose
      /// their last edge during the live preview. Without this, the temporary ports and the
      /// original port could be removed between two moves.
      /// </summary>
      bool IPortDefaults.AutoCleanUp
      {
        get
        {
          return false;
        }
        set
        {
          wrapped.AutoCleanUp = value;
        }
      }

      bool IPortDefaults.ShareStyleInstance
      {
        get
        {
          return wrapped.ShareStyleInstance;
        }
        set
        {
          wrapped.ShareStyleInstance = value;
        }
      }


      IPortStyle IPortDefaults.GetStyle(IPortOwner owner)
      {
        return wrapped.GetStyle(owner);
      }

      ILocationModelParameter IPortDefaults.LocationParameter
      {
        get
        {
          return wrapped.LocationParameter;
        }
        set
        {
          wrapped.LocationParameter = value;
        }
      }

      bool IPortDefaults.ShareLocationParameterInstance
      {
        get
        {
          return wrapped.ShareLocationParameterInstance;
        }
        set
        {
          wrapped.ShareLocationParameterInstance = value;
        }
      }

      ILocationModelParameter IPortDefaults.GetLocationParameter(IPortOwner owner)
      {
        return wrapped.GetLocationParameter(owner);
      }

      public PortDefaultsWrapper(IPortDefaults wrapped)
      {
        Wrapped = wrapped;
      }

      public IPortDefaults Wrapped
      {
        get { return wrapped; }

        private set
        {
          wrapped = value;
        }
      }
    }
    #endregion

    /// <summary>
    /// Renders the ghost edge.
    /// </summary>
    private class GhostVisualizationCreator : IVisualCreator
    {
      private readonly PortRelocationHandle instance;

      public GhostVisualizationCreator(PortRelocationHandle instance)
      {
        this.instance = instance;
      }

      public Visual CreateVisual(IRenderContext context)
      {
        // The ghost edge is read on every render, so it has to exist as long as the visual is in
        // the canvas; CleanupContext removes the visual before it clears the ghost edge.
        SimpleEdge dummy = instance.ghostEdge;
        return dummy.Style.Renderer.GetVisualCreator(dummy, dummy.Style).CreateVisual(context);
      }

      public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        SimpleEdge dummy = instance.ghostEdge;
        return dummy.Style.Renderer.GetVisualCreator(dummy, dummy.Style).UpdateVisual(context,oldVisual);
      }
    }

    /// <summary>
    /// Renders the dummy edge with the visual creator of its style.
    /// </summary>
    private class EdgeDummyVisualizationCreator : IVisualCreator
    {
      private readonly PortRelocationHandle instance;

      public EdgeDummyVisualizationCreator(PortRelocationHandle instance)
      {
        this.instance = instance;
      }

      public Visual CreateVisual(IRenderContext context)
      {
        SimpleEdge dummy = instance.edgeDummy;
        return dummy.Style.Renderer.GetVisualCreator(dummy, dummy.Style).CreateVisual(context);
      }

      public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        SimpleEdge dummy = instance.edgeDummy;
        return dummy.Style.Renderer.GetVisualCreator(dummy, dummy.Style).UpdateVisual(context, oldVisual);
      }
    }

    /// <summary>
    /// Provides the location of the handle: the dragged location during a gesture, the port location otherwise.
    /// </summary>
    private class PositionHandler : ILocation
    {
      private readonly PortRelocationHandle handle;

      public PositionHandler(PortRelocationHandle handle)
      {
        this.handle = handle;
      }

      public double X
      {
        get
        {
          // During a gesture the handle reports the dragged location; otherwise it always follows
          // the current port.
          if (handle.dragging)
          {
            return handle.handleLocation.X;
          }
          return (handle.isSourceHandle ? handle.edge.SourcePort : handle.edge.TargetPort).GetLocation().X;
        }
      }

      public double Y
      {
        get
        {
          if (handle.dragging)
          {
            return handle.handleLocation.Y;
          }
          return (handle.isSourceHandle ? handle.edge.SourcePort : handle.edge.TargetPort).GetLocation().Y;
        }
      }
    }
  }
}
