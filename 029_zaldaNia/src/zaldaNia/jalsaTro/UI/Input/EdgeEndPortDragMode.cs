using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Drag mode for the port handle of an <see cref="IEdge"/> which ensures that the edge remains connected 
  /// to a port when dragging it, and also reports new port candidates while the handle is dragged.
  /// </summary>
  /// <remarks>
  /// Usually there is no need to use or subclass this class since it is completely handled by the input mode implementation.
  /// </remarks>
  public class EdgeEndPortDragMode : EdgeEndDragInputMode
  {
    /// <summary>
    /// Created lazily by CandidateDescriptor and then reused, so that HighlightCandidate always
    /// reads and writes the same descriptor instance.
    /// </summary>
    private ICanvasObjectDescriptor snapPreviewCandidateDescriptor;
    private IEnumerable<IPortCandidate> candidates;
    private IPortOwner currentOwner;
    private ICollection<IPortCandidate> currentPortCandidates;
    private IHitEnumerator<IModelItem> portModel;
    private IHitEnumerator<INode> selectionModel;
    private IPortCandidate lastSnapCandidate;
    private bool edgeToEdge;
    private bool cyclicDependencies;
    private bool resolvePortCandidates;
    private IEventFilter portCandidateResolutionRecognizer;
    /// <summary>
    /// Holds every canvas object added for displayed candidates, so that
    /// RemoveCurrentPortCandidates can take them all off the canvas again when the owner changes,
    /// on cancel and on finish.
    /// </summary>
    private readonly List<ICanvasObject> currentUndoable = new List<ICanvasObject>();
    private Cursor cursor = Cursors.Hand;
    private HandleType type = HandleType.Move;
    private bool useExistingCandidates = true;
    private bool showHitPortOwnerCandidatesOnly = true;
    private double maximumSnapDistance = 50;
    /// <summary>
    /// Scratch port whose owner and parameter are overwritten for each candidate, so candidate
    /// locations can be measured without creating a real port per candidate.
    /// </summary>
    private readonly Port emptyPort = new Port(AnchoredPortLocationModel.Instance.CreateParameter(PointD.Origin), new DefaultNode());

    /// <summary>
    /// Initializes a new <see cref="EdgeEndPortDragMode"/> instance.
    /// </summary>
    /// <param name="graph">The graph instance.</param>
    /// <param name="edge">The currently selected edge.</param>
    /// <param name="sourceEnd"><code>true</code> iff the handle will change the source port, otherwise <code>false</code></param>
    /// <seealso cref="InitializeDrag(IInputModeContext)"/>
    /// <seealso cref="EdgeEndDragInputMode"/>
    public EdgeEndPortDragMode([CanBeNull]IGraph graph, [NotNull]IEdge edge, bool sourceEnd)
      : base(graph, edge, sourceEnd)
    {
      // The constructor sets these three defaults explicitly, because the backing fields would
      // otherwise start out as false or null.
      PortCandidateResolutionRecognizer = InputGestures.ShiftPressed;
      ResolvePortCandidates = true;
      EdgeToEdgeConnectionsAllowed = true;
    }

    /// <summary>
    /// Gets or sets whether only the candidates of the port owner under the mouse are shown and considered.
    /// </summary>
    public bool ShowHitPortOwnerCandidatesOnly
    {
      get
      {
        return showHitPortOwnerCandidatesOnly;
      }
      set
      {
        showHitPortOwnerCandidatesOnly = value;
      }
    }

    /// <summary>
    /// Called to get the descriptor that is used to display the port candidates.
    /// </summary>
    /// <returns>The port candidate descriptor.</returns>
    [NotNull]
    protected virtual ICanvasObjectDescriptor CreateCandidateDescriptor()
    {
      return new DefaultPortCandidateDescriptor();
    }

    /// <summary>
    /// Gets or sets the maximum distance in which the port candidate should be snapped to the owner of the port.
    /// </summary>
    /// <remarks>
    /// The value is the distance in view coordinates, i.e. the distance is corrected with the current zoom factor of the canvas.
    /// </remarks>
    public double MaximumSnapDistance
    {
      get { return maximumSnapDistance; }
      set { maximumSnapDistance = value; }
    }


    /// <summary>
    /// Updates the given <paramref name="dummy"/> edge to match the given <paramref name="edge"/>.
    /// </summary>
    /// <remarks>
    /// The dragged end of the dummy is placed at the current handle location using 
    /// <see cref="AnchoredPortLocationModel"/>.
    /// </remarks>
    /// <param name="dummy">The dummy to update.</param>
    /// <param name="edge">The actual edge.</param>
    protected override void CopyEdgeToDummy([NotNull] FoldedEdge dummy, [NotNull] IEdge edge)
    {
      base.CopyEdgeToDummy(dummy, edge);
      if (SourceEnd)
        ((Port)dummy.SourcePort).LocationModelParameter = AnchoredPortLocationModel.Instance.CreateLocationParameter(Location);
      else
        ((Port)dummy.TargetPort).LocationModelParameter = AnchoredPortLocationModel.Instance.CreateLocationParameter(Location);
    }

    /// <summary>
    /// Updates the given <paramref name="dummy"/> edge to match the given port candidate
    /// <paramref name="candidate"/> on the source or target port.
    /// </summary>
    /// <remarks>
    /// Implementors should override this method if they want to provide a specialized mapping from 
    /// the given candidate instance to the given dummy edge instance.
    /// The default implementation uses <see cref="IPortCandidate.Owner"/> and the
    /// <see cref="IPortCandidate.LocationModelParameter"/> of the candidate to update the dummy edge.
    /// </remarks>
    /// <param name="dummy">The dummy edge to update.</param>
    /// <param name="source">if set to <see langword="true"/> the source port is updated, otherwise the target port.</param>
    /// <param name="candidate">The candidate instance.</param>
    protected virtual void SetDummyPort([NotNull]FoldedEdge dummy, bool source, [NotNull]IPortCandidate candidate)
    {
      var dummyPort = (Port)(source ? dummy.SourcePort : dummy.TargetPort);
      dummyPort.Owner = candidate.Owner;
      dummyPort.LocationModelParameter = candidate.LocationModelParameter;
    }

    /// <summary>
    /// Get or sets whether edges-to-edge connections are allowed at all.
    /// </summary>
    /// <remarks>
    /// If this property is set to <see langword="false" />, only ports can be used as the target
    /// locator. The default value is <see langword="true" /> which allows arbitrary connections between edges and ports.
    /// </remarks>
    [DefaultValue(true)]
    public bool EdgeToEdgeConnectionsAllowed
    {
      get { return edgeToEdge; }
      set { edgeToEdge = value; }
    }


    /// <summary>
    /// Gets or sets whether cyclic path dependencies may be produced.
    /// </summary>
    /// <remarks>
    /// If this property is set to <see langword="true" />, port candidates may be used
    /// whose owners are edges, and which are already connected to the edge being edited and thus would 
    /// produce a cyclic path dependency. The default value is <see langword="false" />.
    /// </remarks>
    [DefaultValue(false)]
    public bool CyclicPortDependenciesAllowed
    {
      get { return cyclicDependencies; }
      set { cyclicDependencies = value; }
    }

    /// <summary>
    /// Gets or sets whether existing ports can be used as new source/target for the edge.
    /// </summary>
    /// <remarks>
    /// If this property is set to <see langword="false" />, only new ports can be used as the target
    /// locator. The default value is <see langword="true" />, in which case the old port on
    /// the edge to be moved will be available as new target locator.
    /// </remarks>
    public bool AddExistingPort
    {
      get { return useExistingCandidates; }
      set { useExistingCandidates = value; }
    }

    /// <summary>
    /// Gets or sets the handle type.
    /// </summary>
    /// <remarks>
    /// The default value is <see cref="HandleType.Move"/>.
    /// </remarks>
    public override HandleType Type
    {
      get { return type; }
      set { type = value; }
    }

    /// <summary>
    /// Returns or sets the cursor to use while the mouse button is pressed
    /// and the handle is being moved.
    /// </summary>
    /// <remarks>
    /// The default value is <code>Cursors.Hand</code>.
    /// </remarks>
    public override Cursor Cursor
    {
      get { return cursor; }
      set { cursor = value; }
    }


    /// <summary>
    /// The descriptor is created on demand using <see cref="CreateCandidateDescriptor"/>.
    /// </summary>
    private ICanvasObjectDescriptor CandidateDescriptor 
    {
      get 
      {
        // HighlightCandidate casts the result to DefaultPortCandidateDescriptor, so an override of
        // CreateCandidateDescriptor has to return that type or a subclass of it.
        return snapPreviewCandidateDescriptor ?? (snapPreviewCandidateDescriptor = CreateCandidateDescriptor());
      }
    }

    /// <summary>
    /// Initializes the move operation, i.e., initializes the dummy edge that is displayed during
    /// editing and gets all the possible port candidates.
    /// </summary>
    public override void InitializeDrag(IInputModeContext inputModeContext)
    {
      // Only one of the two hit enumerators is kept. HandleMove tests portModel first, so with
      // edge-to-edge connections any model item that is a port owner can be hit, and otherwise
      // only nodes can.
      if (EdgeToEdgeConnectionsAllowed)
      {
        portModel = inputModeContext.Get<IHitEnumerator<IModelItem>>();
        selectionModel = null;
      }
      else 
      {
        portModel = null;
        selectionModel = inputModeContext.Get<IHitEnumerator<INode>>();
      }
      currentOwner = null;
      currentPortCandidates = new List<IPortCandidate>();
      lastSnapCandidate = null;
      // The candidates are collected once per drag, and HandleMove filters them again on every
      // move.
      candidates = GetPortCandidates(inputModeContext, Edge, SourceEnd);
      var canvas = inputModeContext.CanvasControl;
      base.InitializeDrag(inputModeContext);
      // When candidates are shown per hit owner, nothing is drawn yet, and HandleMove registers
      // them as the mouse reaches an owner.
      if (!ShowHitPortOwnerCandidatesOnly)
        RegisterPortCandidatesToModel(canvas, candidates);
      // Called with null so the dummy edge starts attached to the original owner at the handle
      // location.
      UpdateClosestCandidate(null);
    }

    private void RegisterPortCandidatesToModel(CanvasControl canvasControl, IEnumerable<IPortCandidate> candidates)
    {
      // Without an input mode context nothing is added, and so nothing is tracked for later
      // removal.
      if (InputModeContext != null)
      {
        foreach (var c in candidates)
        {
          currentUndoable.Add(canvasControl.Add(c, CandidateDescriptor));
        }
      }
    }

    /// <summary>
    /// This implementation retrieves the port candidates from a possibly provided
    /// <see cref="ICandidateProvider"/> of the edge. It returns the candidates depending on the
    /// value of <paramref name="sourcePort"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If <see cref="AddExistingPort"/> is <code>true</code> and no valid candidate for the current
    /// source/target port of the edge exists, the candidate created by <see cref="CreateCandidate"/>
    /// is added in front of the other candidates.
    /// </para>
    /// <para>
    /// Subclasses may override this method to specialize the determination of the candidates.
    /// </para>
    /// </remarks>
    /// <param name="context">The context.</param>
    /// <param name="edge">The currently edited edge.</param>
    /// <param name="sourcePort">if set to <see langword="true"/> the source port is edited.</param>
    /// <returns>
    /// the set of port candidates to select the potential location of the currently selected port 
    /// on its owner.
    /// </returns>
    [NotNull]
    protected virtual IEnumerable<IPortCandidate> GetPortCandidates([NotNull]IInputModeContext context, [NotNull] IEdge edge, bool sourcePort)
    {
      var provider = edge.Get<ICandidateProvider>();
      IEnumerable<IPortCandidate> result;
      IGraph graph = ResolveGraph(context);
      if (provider != null && graph != null)
      {
        result = sourcePort ? provider.GetIncomingCandidates(context) : provider.GetOutgoingCandidates(context);
      }
      else
      {
        result = EmptyEnumerable<IPortCandidate>.Instance;
      }
      if (AddExistingPort)
      {
        var currentPort = sourcePort ? edge.SourcePort : edge.TargetPort;
        foreach (var candidate in result)
        {
          // If the current port is already offered as a valid candidate, the result is returned
          // unchanged, which avoids adding a duplicate of it.
          if (candidate.GetInstance() == currentPort && candidate.Validity == CandidateValidity.Valid)
            return result;
        }
        // The existing-port candidate goes first. FindBestCandidate only replaces a result when
        // the distance is strictly smaller, so on a tie with another candidate the existing port
        // wins.
        var list = new List<IPortCandidate>();
        var portCandidate = CreateCandidate(currentPort);
        if (portCandidate != null)
        {
          list.Add(portCandidate);
        }

        list.AddRange(result);
        return list;
      }
      return result;
    }

    /// <summary>
    /// Obtains the <see cref="IPortCandidate"/> instance that corresponds to or represents
    /// the <paramref name="currentPort"/>.
    /// </summary>
    /// <remarks>
    /// The result of this method is used when <see cref="AddExistingPort"/>
    /// is set to <see langword="true"/> to allow moving the edge back to its port.
    /// </remarks>
    /// <param name="currentPort">The port instance to query.</param>
    /// <returns>
    /// The port candidate that corresponds to the port instance or <see langword="null"/>.
    /// </returns>
    protected virtual IPortCandidate CreateCandidate([NotNull]IPort currentPort)
    {
      return new PortCandidate(currentPort);
    }

    /// <summary>
    /// Handles the movement of the given handle.
    /// </summary>
    /// <returns>
    /// Overrides the default implementation of <see cref="EdgeEndDragInputMode.HandleMove(IInputModeContext,PointD,PointD)" />
    /// to update the dummy edge instance according to the registered port candidates.
    /// </returns>
    public override bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      // In this mode the displayed candidates follow the owner under the mouse and are rebuilt
      // only when that owner changes, for example from null to a node.
      if (showHitPortOwnerCandidatesOnly)
      {
        // find the port owner under the mouse
        IPortOwner owner = null;
        if (portModel != null) 
        {
          foreach (IModelItem item in IInputModeOwner.EnumerateHits<IModelItem>(portModel, newLocation, inputModeContext)) 
          {
            // The first hit that is a port owner is taken. If no hit qualifies, owner stays null,
            // and only candidates whose owner is null remain.
            owner = item as IPortOwner;
            if (owner != null)
              break;
          }
        }
        else if (selectionModel != null) 
        {
          owner = IInputModeOwner.EnumerateHits<INode>(selectionModel, newLocation, inputModeContext).FirstOrDefault();
        }
        if (currentOwner != owner)
        {
          RemoveCurrentPortCandidates();
          currentOwner = owner;
          currentPortCandidates.Clear();
          foreach (var candidate in candidates)
          {
            if (candidate.Owner != currentOwner)
              continue;
            // don't snap to edges connected to us
            if (candidate.Owner is IEdge && candidate.Validity != CandidateValidity.Invalid && !CyclicPortDependenciesAllowed)
            {
              var ownerEdge = (IEdge) candidate.Owner;
              if (GraphExtensions.IsReachable(ownerEdge.SourcePort, Edge) || GraphExtensions.IsReachable(ownerEdge.TargetPort, Edge))
                continue;
            }
            currentPortCandidates.Add(candidate);
          }
          RegisterPortCandidatesToModel(inputModeContext.CanvasControl, currentPortCandidates);
        }
      }
      IPortCandidate oldSnapCandidate = GetClosestPort();
      IPortCandidate snappedCandidate = FindBestCandidate(inputModeContext, newLocation, showHitPortOwnerCandidatesOnly ? currentPortCandidates : candidates);
      // The highlight and the dummy edge are refreshed only when the snap target actually changes.
      if (!Equals(snappedCandidate, oldSnapCandidate))
        UpdateClosestCandidate(snappedCandidate);
      if (snappedCandidate != null)
      {
        // use the location of the snapped candidate
        newLocation = this.ToPointD();
      }
      return base.HandleMove(inputModeContext, originalLocation, newLocation);
    }

    /// <summary>
    /// Adjusts the visual appearance to the given closest candidate.
    /// </summary>
    protected virtual void UpdateClosestCandidate([CanBeNull]IPortCandidate closest)
    {
      HighlightCandidate(closest);
      lastSnapCandidate = closest;
      if (closest != null)
      {
        if (ShowDummyEdge)
        {
          if (DummyEdge != null)
          {
            SetDummyPort(DummyEdge, SourceEnd, closest);
          }
        }
        // Places the scratch port on the candidate to obtain its exact location, which then
        // becomes the handle position.
        emptyPort.Owner = closest.Owner;
        emptyPort.LocationModelParameter = closest.LocationModelParameter;
        SetPosition(emptyPort.Location.ToPointD());
      }
      else if (ShowDummyEdge)
      {
        if (DummyEdge != null)
        {
          // attach the dummy to the original owner at the current location
          IPortOwner owner = SourceEnd ? Edge.SourcePort.Owner : Edge.TargetPort.Owner;
          PortCandidate candidate = new PortCandidate(owner, AnchoredPortLocationModel.Instance.CreateLocationParameter(Location));
          SetDummyPort(DummyEdge, SourceEnd, candidate);
        }
      }
    }

    // sets all the necessary flags and fields for the specified candidate
    private void HighlightCandidate(IPortCandidate candidate)
    {
      IPortCandidate oldCandidate = ((DefaultPortCandidateDescriptor) CandidateDescriptor).portCandidate;
      IPortCandidate newCandidate = candidate;
      ((DefaultPortCandidateDescriptor)CandidateDescriptor).portCandidate = newCandidate;
      if (InputModeContext != null)
      {
        if (!Equals(oldCandidate, newCandidate))
        {
          var highlightManager = InputModeContext.Get<SelectionInputMode<IModelItem>>();

          if (highlightManager != null)
          {
            // A change from one candidate to another with the same owner leaves the highlight
            // untouched.
            if (oldCandidate == null) // the new candidate must be non-null then
              highlightManager.AddHighlight(newCandidate.Owner);
            else if (newCandidate == null) // the old candidate must be non-null then
              highlightManager.RemoveHighlight(oldCandidate.Owner);
            else if (oldCandidate.Owner != newCandidate.Owner)
            {
              highlightManager.RemoveHighlight(oldCandidate.Owner);
              highlightManager.AddHighlight(newCandidate.Owner);
            }
          }
        }
      }
    }


    private IPortCandidate GetClosestPort()
    {
      return lastSnapCandidate;
    }


    /// <summary>
    /// Cancels the move operation and removes the displayed port candidates.
    /// </summary>
    public override void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
    {
      RemoveCurrentPortCandidates();
      HighlightCandidate(null);
      base.CancelDrag(inputModeContext, originalLocation);
    }


    /// <summary>
    /// Removes the displayed port candidates and connects the edge to the closest candidate, if any.
    /// </summary>
    public override void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      // Captured before the cleanup calls, since HighlightCandidate(null) resets only the
      // descriptor, not lastSnapCandidate.
      IPortCandidate closest = lastSnapCandidate;
      RemoveCurrentPortCandidates();
      HighlightCandidate(null);
      if (closest != null) 
      {
        // The base completion runs first. The reconnection follows afterwards, so the base changes
        // do not overwrite the new port.
        base.DragFinished(inputModeContext, originalLocation, newLocation);

        SetPortFromCandidate(inputModeContext, Edge, SourceEnd, closest, newLocation);
      } 
      else 
      {
        // no transition
        base.CancelDrag(inputModeContext, originalLocation);
      }
    }

    /// <summary>
    /// Connects the dragged end of the <paramref name="edge"/> to the port created from 
    /// the given <paramref name="portCandidate"/>.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="edge">The edge to reconnect.</param>
    /// <param name="setSourcePort">if set to <see langword="true"/> the source port is set, otherwise the target port.</param>
    /// <param name="portCandidate">The candidate to connect to.</param>
    /// <param name="suggestedLocation">Optional suggested location of the new port.</param>
    protected virtual void SetPortFromCandidate([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool setSourcePort, [NotNull] IPortCandidate portCandidate, PointD? suggestedLocation)
    {
      if (setSourcePort)
        SetEdgePorts(context, edge, CreatePort(context, portCandidate, suggestedLocation), edge.TargetPort);
      else
        SetEdgePorts(context, edge, edge.SourcePort, CreatePort(context, portCandidate, suggestedLocation));
    }

    /// <summary>
    /// Gets the new port from the location and the candidate.
    /// Implementors can override this method to provide a mapping from the
    /// port candidate instance to a port owner and a port location.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="candidate">The candidate to convert.</param>
    /// <param name="suggestedLocation">Optional suggested location at which a new port
    /// is expected to be set.</param>
    [NotNull]
    protected virtual IPort CreatePort([NotNull] IInputModeContext context, [NotNull] IPortCandidate candidate, PointD? suggestedLocation)
    {
      return candidate.CreateInstance(context);
    }

    /// <summary>
    /// Reconnects the <paramref name="edge"/> to the given ports using the graph of the context.
    /// </summary>
    protected virtual void SetEdgePorts([NotNull] IInputModeContext context, [NotNull] IEdge edge, [NotNull] IPort sourcePort, [NotNull] IPort targetPort)
    {
      var graph = ResolveGraph(context);
      if (graph != null)
      {
        graph.ReconnectEdge(edge, sourcePort, targetPort);
      }
    }

    /// <summary>
    /// Clean up stuff and remove all current port candidates from the canvas.
    /// </summary>
    private void RemoveCurrentPortCandidates() 
    {
      foreach (ICanvasObject o in currentUndoable) {
        o.Remove();
      }
      currentUndoable.Clear();
    }

    /// <summary>
    /// Finds the valid candidate whose location is closest to the given location
    /// within <see cref="MaximumSnapDistance"/>.
    /// </summary>
    /// <remarks>
    /// Implementors can override this method to refine the snapping, which by default only
    /// provides a distance based snapping.
    /// </remarks>
    /// <param name="context">The input mode context.</param>
    /// <param name="location">The uncorrected location.</param>
    /// <param name="candidates">The port candidates to consider.</param>
    /// <returns>The closest port candidate, may be <see langword="null"/>.</returns>
    [CanBeNull]
    protected virtual IPortCandidate FindBestCandidate([NotNull]IInputModeContext context, PointD location, [NotNull] IEnumerable<IPortCandidate> candidates)
    {
      IPortCandidate result = null;
      // Without a canvas the zoom counts as 1. At zoom 2, the distance 50 becomes 25 world units,
      // and the squared limit becomes 625.
      double zoom = context.CanvasControl != null ? context.CanvasControl.Zoom : 1;
      double maximumSafeDistance = maximumSnapDistance / zoom;
      double maximumSquaredSafeDistance = maximumSafeDistance * maximumSafeDistance;
      bool resolutionActive = ResolvePortCandidates && IsPortResolutionActive(context);
      foreach (var portCandidate in candidates)
      {
        IPortCandidate currentCandidate = portCandidate;
        if (EdgeToEdgeConnectionsAllowed)
        {
          // Repeats the cycle test from HandleMove, because the full candidate list is searched
          // when ShowHitPortOwnerCandidatesOnly is false.
          if (!CyclicPortDependenciesAllowed 
            && (currentCandidate.Owner is IEdge))
          {
            var edge = (IEdge)currentCandidate.Owner;
            if (GraphExtensions.IsReachable(edge.SourcePort, Edge) || GraphExtensions.IsReachable(edge.TargetPort, Edge))
              continue;
          }
        }
        else if (portCandidate.Owner is IEdge)
        {
          continue;
        }
        // Dynamic candidates are resolved only while the resolution gesture is active and only for
        // the owner under the mouse. All others stay dynamic and are skipped below.
        if (resolutionActive && currentCandidate.Validity == CandidateValidity.Dynamic)
        {
          // resolve a dynamic candidate of the current owner at the actual location
          if (currentOwner == currentCandidate.Owner)
            currentCandidate = ResolveCandidate(context, currentCandidate, location);
        }

        if (currentCandidate.Validity != CandidateValidity.Valid)
          continue;

        emptyPort.Owner = currentCandidate.Owner;
        emptyPort.LocationModelParameter = currentCandidate.LocationModelParameter;

        double squaredDist = (location - emptyPort.Location.ToPointD()).SquaredVectorLength;
        // The limit shrinks to each accepted distance, so the nearest valid candidate wins.
        // Because the comparison is strict, an earlier candidate wins a tie.
        if (squaredDist < maximumSquaredSafeDistance)
        {
          maximumSquaredSafeDistance = squaredDist;
          result = currentCandidate;
        }
      }
      return result;
    }

    /// <summary>
    /// Resolves a dynamic <paramref name="candidate"/> for the given <paramref name="location"/>.
    /// </summary>
    [NotNull]
    protected virtual IPortCandidate ResolveCandidate([NotNull]IInputModeContext context, [NotNull]IPortCandidate candidate, PointD location)
    {
      return candidate.WithLocation(context, location);
    }

    /// <summary>
    /// Gets or sets whether resolution of port candidates should be supported.
    /// </summary>
    [DefaultValue(true)]
    public bool ResolvePortCandidates
    {
      get { return resolvePortCandidates; }
      set { resolvePortCandidates = value; }
    }

    /// <summary>
    /// Gets or sets the filter that recognizes requests for temporary
    /// resolution of dynamic port candidates.
    /// </summary>
    /// <remarks>
    /// The default value is <see cref="InputGestures.ShiftPressed"/>, which
    /// resolves dynamic port candidates while the shift key is pressed.
    /// </remarks>
    [NotNull]
    public IEventFilter PortCandidateResolutionRecognizer 
    {
      get { return portCandidateResolutionRecognizer; }
      set { portCandidateResolutionRecognizer = value; }
    }

    /// <summary>
    /// Called in <see cref="FindBestCandidate"/> to check whether the <see cref="PortCandidateResolutionRecognizer"/>
    /// recognizes the last mouse event of the parent <see cref="HandleInputMode"/> while this handle is dragged.
    /// </summary>
    protected virtual bool IsPortResolutionActive([NotNull]IInputModeContext context)
    {
      if (context.ParentInputMode is HandleInputMode) 
      {
        HandleInputMode handleInputMode = (HandleInputMode) context.ParentInputMode;
        if (handleInputMode.LastMouse2DEventArgs != null && PortCandidateResolutionRecognizer.Filter(this, handleInputMode.LastMouse2DEventArgs)) 
        {
          if (handleInputMode.CurrentHandle != null) 
          {
            // Resolution applies only while the handle being dragged is this one, which is
            // detected by comparing its location with this mode's location.
            return handleInputMode.CurrentHandle.Location.ToPointD() == Location.ToPointD();
          }
        }
      }
      return false;
    }
  }
}
