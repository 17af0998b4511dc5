/*
 * Implements the edge-creation side of an interactive editing mode. It decides whether a gesture
 * may begin, finds source and target port candidates near the pointer, keeps a dummy preview edge
 * in step, and finally commits a real edge with bends inside an undo transaction.
 * StartEdgeCreation starts a gesture from a given source candidate and jumps straight into the
 * dragging state, while UpdateSourcePortCandidates resolves the source from the recorded start
 * point. Both paths reset the candidate properties and retarget the dummy edge's source port
 * through SetSourcePortOwner. CreateEdge later reads SourcePortCandidate and TargetPortCandidate
 * to connect ports, or falls back to the nodes under the first and last control points. The dummy
 * edge's style is shared state: it comes from EdgeStyle or the graph defaults and is reused as the
 * committed edge's style.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Input
{
    public partial class EdgeCreationInputMode : StateMachineInputMode
    {
        /// <summary>
        /// Current snap target during a drag. Its setter also keeps the target's owner highlighted
        /// in the SelectionInputMode found in the context, so assigning the field directly would
        /// skip the highlight bookkeeping.
        /// </summary>
        public IPortCandidate TargetPortCandidate
        {
            get { return targetCandidate; }
            protected set
            {
                if (targetCandidate != value)
                {
                    // Looked up only when the value actually changes. With no context, or no
                    // selection mode registered, the candidate is swapped without any
                    // highlighting.
                    SelectionInputMode<IModelItem> selection = InputModeContext != null ? LookupExtensions.Get<SelectionInputMode<IModelItem>>(InputModeContext) : null;
                    if (targetCandidate != null && value != null)
                    {
                        // Switching between two candidates of the same owner leaves the existing
                        // highlight in place; only a change of owner moves it.
                        if (selection != null && targetCandidate.Owner != value.Owner)
                        {
                            selection.RemoveHighlight(targetCandidate.Owner);
                            targetCandidate = value;
                            selection.AddHighlight(targetCandidate.Owner);
                            return;
                        }
                        targetCandidate = value;
                        return;
                    }
                    // At least one side is null here, so the old owner's highlight is removed
                    // before the swap and the new owner is highlighted afterwards. Example: null
                    // to a candidate only adds a highlight; a candidate to null only removes one.
                    if (targetCandidate != null && selection != null)
                    {
                        selection.RemoveHighlight(targetCandidate.Owner);
                    }
                    targetCandidate = value;
                    if (targetCandidate != null && selection != null)
                    {
                        selection.AddHighlight(targetCandidate.Owner);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a fresh mutable point at the origin. Its coordinates are set later, as
        /// StartEdgeCreation does for StartPoint through PointExtensions.Set.
        /// </summary>
        protected virtual IMutablePoint CreateStartPoint()
        {
            return new Point(0.0d, 0.0d);
        }

        protected virtual IMutablePoint CreateEndPoint()
        {
            return new Point(0.0d, 0.0d);
        }

        /// <summary>
        /// Visual for the preview edge's handle, bound to the dummy edge and to this mode.
        /// </summary>
        protected virtual IVisualCreator CreateDummyEdgeHandle()
        {
            return new DummyEdgeHandle(DummyEdge, this);
        }

        /// <summary>
        /// Reports whether the pointer is over a valid end. It is false while CanStartEdgeCreation
        /// holds. With ForceSnapToCandidate only a current target candidate counts. Otherwise any
        /// current candidate counts, then endHitTestable is tested at LastPrimaryLocation when a
        /// canvas exists, and every remaining case counts as a hit.
        /// </summary>
        protected virtual bool IsCandidateHit(object source, EventArgs args)
        {
            if (CanStartEdgeCreation())
            {
                return false;
            }
            if (ForceSnapToCandidate)
            {
                return targetCandidate != null;
            }
            if (targetCandidate != null)
            {
                return true;
            }
            if (endHitTestable != null)
            {
                if (this.Canvas != null)
                {
                    return endHitTestable.IsHit(LastPrimaryLocation, Canvas.Context);
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Starts a drag from the given source candidate instead of from a mouse press. Throws
        /// ArgumentNullException for a null candidate, and InvalidOperationException when the mode
        /// is not both installed and enabled, or when CanStop fails.
        /// </summary>
        public virtual void StartEdgeCreation([NotNull] IPortCandidate sourcePortCandidate)
        {
            if (sourcePortCandidate == null)
            {
                throw new ArgumentNullException("sourcePortCandidate", "sourcePortCandidate cannot be null!");
            }
            if (Installed && Enabled)
            {
                // Any gesture already in progress is cancelled before CanStop is checked.
                Cancel();
                if (CanStop())
                {
                    ResetStartPoint(null);
                    // The label port takes the candidate's owner and location parameter, so its
                    // Location gives the absolute start point. That point then feeds StartPoint, a
                    // synthetic event and LastPrimaryLocation, which later hit tests read.
                    candidateLabelPort.Owner = sourcePortCandidate.Owner;
                    candidateLabelPort.LocationModelParameter = GetLocationParameter(sourcePortCandidate, null);
                    PointExtensions.Set(StartPoint, candidateLabelPort.Location.ToPointD());
                    // Synthetic move event with no buttons or modifiers, so code that reads the
                    // last mouse event sees the pointer at the source port.
                    lastMouse2DEventArgs = new MouseInputEventArgs(MouseEventKind.Moved, PointExtensions.ToPointD(candidateLabelPort.Location), MouseButtonFlags.None, ModifierKeys.None, MouseButtonFlags.None, ModifierKeys.None);
                    LastPrimaryLocation = PointExtensions.ToPointD(candidateLabelPort.Location);
                    RequestOwnership();
                    ClearBends();
                    UpdateDummyEdgeStyle();

                    INode sourceNode = sourcePortCandidate.Owner as INode;

                    // Both candidates are cleared, and the target setter drops any highlight. The
                    // dummy target is moved back to the dummy node, raising OnTargetOwnerChanged
                    // only if it was elsewhere. UpdateSourcePortCandidates performs the same
                    // reset.
                    TargetPortCandidate = null;
                    SourcePortCandidate = null;
                    if (dummyEdge.TargetPort.Owner != dummyNode) {
                        OnTargetOwnerChanged(dummyEdge.TargetPort.Owner, dummyNode);
                    }
                    // currentHandle is set after the reset so the given candidate is kept. Only
                    // node owners retarget the dummy source port here; an edge owner leaves that
                    // port unchanged.
                    currentHandle = sourcePortCandidate;
                    if (sourceNode != null) {
                        SetSourcePortOwner(sourceNode, GetLocationParameter(sourcePortCandidate, null));
                    }
                    // The drag starts at the existing port's location. When the candidate has no
                    // port yet, it starts where the parameter's model places a temporary Port
                    // built only for this computation.
                    IPort instance = sourcePortCandidate.GetInstance();
                    if (instance != null) {
                        UpdateDragLocation(PointExtensions.ToPointD(instance.Location));
                    } else {
                        IPortLocationModelParameter parameter = GetLocationParameter(sourcePortCandidate, null);
                        IPortOwner owner = sourcePortCandidate.Owner;
                        Port new0 = new Port(parameter, owner);
                        UpdateDragLocation(parameter.Model.GetLocation(new0, parameter));
                    }
                    StartBendCreation(null);
                    Machine.CurrentState = draggingState;
                }
                else
                {
                    throw new InvalidOperationException("Cannot request mutex to start edge creation!");
                }
            }
            else
            {
                throw new InvalidOperationException("Cannot start edge creation in uninstalled or disabled mode!");
            }
        }

        /// <summary>
        /// Resolves where a port for the candidate would sit. An existing port supplies its own
        /// parameter. A Dynamic candidate supplies the parameter it yields at the given location,
        /// or the graph's default parameter for the owner when no location is given. Any other
        /// candidate supplies its fixed parameter. Every call in this file passes null, so Dynamic
        /// candidates get the owner default.
        /// </summary>
        [NotNull]
        private IPortLocationModelParameter GetLocationParameter(IPortCandidate candidate, PointD? location)
        {
            IPort port = candidate.GetInstance();
            if (port != null)
            {
                return port.LocationModelParameter;
            }
            if (candidate.Validity == CandidateValidity.Dynamic)
            {
                if (location.HasValue)
                {
                    return candidate.WithLocation(GetInputContext(), location.Value).LocationModelParameter;
                }
                return GraphExtensions.GetPortLocationParameter(Graph, candidate.Owner);
            }
            return candidate.LocationModelParameter;
        }

        /// <summary>
        /// EdgeStyle wins when set; otherwise a copy of the graph's default edge style is made with
        /// CloneStyle, which needs a non-null Graph.
        /// </summary>
        [NotNull]
        protected virtual IEdgeStyle CreateDefaultEdgeStyle()
        {
            return EdgeStyle ?? Graph.EdgeDefaults.CloneStyle();
        }

        /// <summary>
        /// Guard for beginning a gesture at LastPrimaryLocation. beginHitTestable is consulted only
        /// when a canvas is present. With ConnectToCandidatesOnly the point must also lie on a port
        /// owner that has a candidate provider and at least one acceptable candidate.
        /// </summary>
        protected virtual bool IsEdgeCreationAllowed(object source, EventArgs args)
        {
            PointD location = LastPrimaryLocation;
            if (beginHitTestable != null && this.Canvas != null)
            {
                if (!beginHitTestable.IsHit(location, this.Canvas.Context))
                {
                    return false;
                }
            }
            if (this.ConnectToCandidatesOnly)
            {
                IPortOwner owner = FindPortOwnerAt2(location);
                if (owner == null)
                {
                    return false;
                }
                IFilteredCandidateProvider provider = GetSourcePortOwnerCandidate(owner);
                if (provider == null)
                {
                    return false;
                }
                // Candidates are filtered by location only when ResolveSourcePortCandidates is on
                // and the resolution recognizer fires.
                bool resolve = ResolveSourcePortCandidates ? IsPortCandidateResolutionHit() : false;
                return FindTargetPortCandidate(provider, location, resolve) != null;
            }
            return true;
        }

        /// <summary>
        /// Edges count as source owners only when EdgeToEdgeConnectionsAllowed is set; otherwise
        /// only nodes are searched.
        /// </summary>
        [CanBeNull]
        protected virtual IPortOwner FindPortOwnerAt2(PointD sourcePoint)
        {
            if (EdgeToEdgeConnectionsAllowed)
            {
                return FindPortOwnerAt(sourcePoint);
            }
            return FindSourceNode(sourcePoint);
        }

        /// <summary>
        /// True only when bend creation is allowed and the control-key recognizer accepts the last
        /// event on the canvas. IsCandidateHit reports no hit in that case.
        /// </summary>
        protected virtual bool CanStartEdgeCreation()
        {
            return bendCreationAllowed && controlPressedRecognizer.Filter(this.Canvas, lastEventArgs);
        }

        /// <summary>
        /// Commits the gesture as a real edge, or returns null when there are no control points or
        /// no graph. The first and last control points stand for the two ends, and the points
        /// between them become bends.
        /// </summary>
        protected virtual IEdge CreateEdge(IListEnumerable<IPoint> controlPoints)
        {
            IListEnumerable<IPoint> controlPoints2 = controlPoints;
            IGraph currentGraph = Graph;
            if (controlPoints2 == null || currentGraph == null)
            {
                return null;
            }
            UndoEngine undoEngine = LookupExtensions.Get<UndoEngine>(currentGraph);
            ITransaction transaction = null;
            // All graph changes are grouped into one compound undo edit when the graph provides an
            // UndoEngine.
            if (undoEngine != null)
            {
                transaction = undoEngine.BeginCompoundEdit(CommandFactory.GetString("CreateEdge.UndoName"),
                                                           CommandFactory.GetString("CreateEdge.RedoName"));
            }
            IEdge edge = null;
            bool created = false;
            try
            {
                // With both candidates known, ports are created as needed and connected.
                // Otherwise, unless ConnectToCandidatesOnly is set, nodes are taken from candidate
                // owners that are nodes, or else found under the first and last control points.
                if (SourcePortCandidate != null && TargetPortCandidate != null)
                {
                    edge = CreateEdge(currentGraph, SourcePortCandidate, TargetPortCandidate);
                    created = true;
                }
                else if (!ConnectToCandidatesOnly)
                {
                    INode sourceNode = SourcePortCandidate != null ? SourcePortCandidate.Owner as INode : null;
                    if (sourceNode == null)
                    {
                        sourceNode = FindSourceNode(PointExtensions.ToPointD(controlPoints2[0]));
                    }
                    INode targetNode = TargetPortCandidate != null ? TargetPortCandidate.Owner as INode : null;
                    if (targetNode == null)
                    {
                        targetNode = FindTargetNode(PointExtensions.ToPointD(controlPoints2[controlPoints2.Count - 1]));
                    }
                    if (sourceNode != null && targetNode != null)
                    {
                        edge = CreateEdge(currentGraph, sourceNode, targetNode);
                        created = true;
                    }
                }
                // Existing bends are removed first, so the edge's bends come only from the
                // gesture's interior points.
                if (edge != null)
                {
                    GraphExtensions.RemoveAllBends(currentGraph, edge);
                    AddBendsToEdge(currentGraph, edge, controlPoints2);
                    OnEdgeCreated(new ItemEventArgs<IEdge>(edge));
                }
            }
            catch (Exception)
            {
                // On any exception the compound edit is cancelled and the exception is rethrown
                // unchanged.
                if (transaction != null)
                {
                    transaction.Cancel();
                }
                throw;
            }
            if (transaction != null)
            {
                // The edit is committed when an edge exists, or when a creator ran but returned
                // null and CancelEditImplicitly is false; every other outcome cancels it. Example:
                // ConnectToCandidatesOnly with a missing candidate leaves created false, so the
                // edit is cancelled.
                if (edge != null || (created && !CancelEditImplicitly))
                {
                    transaction.End();
                }
                else
                {
                    transaction.Cancel();
                }
            }
            return edge;
        }

        /// <summary>
        /// Decides the commit in CreateEdge when creation was attempted but produced no edge: true
        /// cancels the edit, false ends it.
        /// </summary>
        [DefaultValue(true)]
        public bool CancelEditImplicitly
        {
            get { return cancelEditFlag; }
            set { cancelEditFlag = value; }
        }

        /// <summary>
        /// Raised after the bends are added and before the compound edit ends, so changes that
        /// handlers make to the graph fall into the same undo step.
        /// </summary>
        protected virtual void OnEdgeCreated(ItemEventArgs<IEdge> args)
        {
            if (edgeCreatedHandler != null)
            {
                edgeCreatedHandler(this, args);
            }
        }

        /// <summary>
        /// Lock-free subscription: the handler field is read, a combined or reduced delegate is
        /// built, and Interlocked.CompareExchange writes it only if the field is still unchanged.
        /// If another thread swapped the field meanwhile, the loop retries with the new value.
        /// </summary>
        public event EventHandler<ItemEventArgs<IEdge>> EdgeCreated
        {
            add
            {
                {
                    EventHandler<ItemEventArgs<IEdge>> comparand = this.edgeCreatedHandler;
                    EventHandler<ItemEventArgs<IEdge>> previous;
                    do
                    {
                        previous = comparand;
                        EventHandler<ItemEventArgs<IEdge>> combined =
                            (EventHandler<ItemEventArgs<IEdge>>)Delegate.Combine(
                                previous, value);
                        comparand = Interlocked.CompareExchange(ref this.edgeCreatedHandler, combined, previous);
                    } while (comparand != previous);
                }
            }
            remove
            {
                {
                    EventHandler<ItemEventArgs<IEdge>> comparand = this.edgeCreatedHandler;
                    EventHandler<ItemEventArgs<IEdge>> previous;
                    do
                    {
                        previous = comparand;
                        EventHandler<ItemEventArgs<IEdge>> remaining =
                            (EventHandler<ItemEventArgs<IEdge>>)Delegate.Remove(
                                previous, value);
                        comparand = Interlocked.CompareExchange(ref this.edgeCreatedHandler, remaining, previous);
                    } while (comparand != previous);
                }
            }
        }

        /// <summary>
        /// Connects two candidates. A candidate without an existing port gets one through
        /// CreateInstance, and PortAdded is raised for each new port before PortBasedEdgeCreator
        /// connects them using the style from GetNewEdgeStyle.
        /// </summary>
        [CanBeNull]
        protected virtual IEdge CreateEdge([NotNull] IGraph graph, [NotNull] IPortCandidate sourcePortCandidate,
                                           [NotNull] IPortCandidate targetPortCandidate)
        {
            IPort instance = sourcePortCandidate.GetInstance();
            if (instance == null)
            {
                instance = sourcePortCandidate.CreateInstance(GetInputContext());
                OnPortAdded(new ItemEventArgs<IPort>(instance));
            }
            IPort instance2 = targetPortCandidate.GetInstance();
            if (instance2 == null)
            {
                instance2 = targetPortCandidate.CreateInstance(GetInputContext());
                OnPortAdded(new ItemEventArgs<IPort>(instance2));
            }
            return PortBasedEdgeCreator.Invoke(GetInputContext(), graph, instance, instance2, GetNewEdgeStyle());
        }

        /// <summary>
        /// Raises PortAdded for a port created while building an edge from candidates.
        /// </summary>
        protected virtual void OnPortAdded(ItemEventArgs<IPort> args)
        {
            if (itemChangedEvents != null)
            {
                itemChangedEvents(this, args);
            }
        }

        /// <summary>
        /// Uses the same compare-exchange retry loop as EdgeCreated, here on the itemChangedEvents
        /// field.
        /// </summary>
        public event SelectionChangedHandler<IPort> PortAdded
        {
            add
            {
                {
                    SelectionChangedHandler<IPort> comparand = this.itemChangedEvents;
                    SelectionChangedHandler<IPort> previous;
                    do
                    {
                        previous = comparand;
                        SelectionChangedHandler<IPort> combined =
                            (SelectionChangedHandler<IPort>)Delegate.Combine(
                                previous, value);
                        comparand = Interlocked.CompareExchange(ref this.itemChangedEvents, combined, previous);
                    } while (comparand != previous);
                }
            }
            remove
            {
                {
                    SelectionChangedHandler<IPort> comparand = this.itemChangedEvents;
                    SelectionChangedHandler<IPort> previous;
                    do
                    {
                        previous = comparand;
                        SelectionChangedHandler<IPort> remaining =
                            (SelectionChangedHandler<IPort>)Delegate.Remove(
                                previous, value);
                        comparand = Interlocked.CompareExchange(ref this.itemChangedEvents, remaining, previous);
                    } while (comparand != previous);
                }
            }
        }

        /// <summary>
        /// Creator helpers that take a context argument; both ignore it and pass null as the last
        /// argument of graph.CreateEdge.
        /// </summary>
        private static IEdge CreateEdgeFromPorts(IInputModeContext context, IGraph graph, IPort sourcePort, IPort targetPort, IEdgeStyle style)
        {
            return graph.CreateEdge(sourcePort, targetPort, style, null);
        }

        private static IEdge CreateEdgeFromNodes(IInputModeContext context, IGraph graph, INode sourceNode, INode targetNode, IEdgeStyle style)
        {
            return graph.CreateEdge(sourceNode, targetNode, style, null);
        }

        /// <summary>
        /// Style for the committed edge, checked in this order: the dummy edge's current style, so
        /// the result matches the preview; then EdgeStyle; then a copy of the graph defaults; and
        /// finally a new polyline style from the service registry.
        /// </summary>
        [NotNull]
        private IEdgeStyle GetNewEdgeStyle()
        {
            {
                if (dummyEdge != null)
                {
                    return dummyEdge.Style;
                }
                if (EdgeStyle != null)
                {
                    return EdgeStyle;
                }
                if (Graph != null)
                {
                    return Graph.EdgeDefaults.CloneStyle();
                }
                return ServiceRegistry.GetInstance().GetPolylineEdgeStyleFactory().Invoke();
            }
        }

        /// <summary>
        /// Only interior points become bends, because index 0 and Count-1 are the ends. Example:
        /// five points give three bends, from points 1 to 3, at bend indices 0 to 2; two points
        /// give none.
        /// </summary>
        protected virtual void AddBendsToEdge([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] IListEnumerable<IPoint> pointList)
        {
            for (int i = 1; i < pointList.Count - 1; i++)
            {
                graph.AddBend(edge, i - 1, PointExtensions.ToPointD(pointList[i]));
            }
        }

        /// <summary>
        /// Re-resolves the source side from StartPoint after the same candidate and dummy-target
        /// reset as StartEdgeCreation. No owner at that point cancels the gesture. Otherwise
        /// currentHandle becomes the best candidate from the owner's provider. If none is found,
        /// ConnectToCandidatesOnly cancels the gesture; without it, a new candidate with the
        /// graph's default parameter for the owner is used.
        /// </summary>
        protected virtual void UpdateSourcePortCandidates()
        {
            IPortOwner owner = FindPortOwnerAt2(PointExtensions.ToPointD(StartPoint));
            TargetPortCandidate = null;
            SourcePortCandidate = null;
            if (dummyEdge.TargetPort.Owner != dummyNode)
            {
                OnTargetOwnerChanged(dummyEdge.TargetPort.Owner, dummyNode);
            }
            if (owner == null)
            {
                Cancel();
                return;
            }
            IFilteredCandidateProvider provider = GetSourcePortOwnerCandidate(owner);
            if (provider != null)
            {
                PointD mouseLocation = PointExtensions.ToPointD(StartPoint);
                bool resolveSourcePortCandidates = ResolveSourcePortCandidates ? IsPortCandidateResolutionHit() : false;
                currentHandle = FindTargetPortCandidate(provider, mouseLocation, resolveSourcePortCandidates);
            }
            else
            {
                currentHandle = null;
            }
            if (currentHandle != null)
            {
                SetSourcePortOwner(owner, GetLocationParameter(currentHandle, null));
            }
            else if (ConnectToCandidatesOnly)
            {
                Cancel();
            }
            else
            {
                IPortLocationModelParameter locationModelParameter =
                    GraphExtensions.GetPortLocationParameter(Graph, owner);
                currentHandle = new PortCandidate(owner, locationModelParameter);
                SetSourcePortOwner(owner, locationModelParameter);
            }
            // Reached on every path except the early return, including after the
            // ConnectToCandidatesOnly cancel.
            UpdateDummyEdgeStyle();
        }

        /// <summary>
        /// Used for both source and target lookups, and always asks the provider for incoming
        /// candidates. Returns null when Graph is null.
        /// </summary>
        [CanBeNull]
        protected virtual IPortCandidate FindTargetPortCandidate([NotNull] IFilteredCandidateProvider provider, PointD location,
                                                                 bool resolveCandidates)
        {
            if (Graph != null)
            {
                IEnumerable<IPortCandidate> candidates = provider.GetIncomingCandidates(GetInputContext());
                // Location-based filtering applies only when resolveCandidates is set; otherwise
                // the sequence is built without a location.
                if (resolveCandidates)
                {
                    candidates = FilterCandidates(candidates, location);
                }
                else
                {
                    candidates = FilterCandidates(candidates, null);
                }
                // ChooseClosestCandidate is tried first. When it finds nothing,
                // FindClosestCandidateCore searches again with unlimited distance and the
                // IsCandidateAccepted predicate.
                IPortCandidate result = ChooseClosestCandidate(candidates, location);
                if (result != null)
                {
                    return result;
                }
                IInputModeContext context = GetInputContext();
                // The predicate delegate is created once and cached in candidateFilter.
                if (candidateFilter == null)
                {
                    candidateFilter = new Predicate<IPortCandidate>(IsCandidateAccepted);
                }
                return FindClosestCandidateCore(candidates, location, double.MaxValue, context, candidateFilter, true);
            }
            return null;
        }

        /// <summary>
        /// Wraps the candidates in a CandidateSequence together with the optional location and the
        /// input context.
        /// </summary>
        [NotNull]
        protected virtual IEnumerable<IPortCandidate> FilterCandidates([NotNull] IEnumerable<IPortCandidate> candidates,
                                                                       PointD? location)
        {
            return new CandidateSequence(candidates, location, GetInputContext());
        }

        /// <summary>
        /// Created on first use and cached, so later calls return the same context even if
        /// dragHandler changes afterwards.
        /// </summary>
        [NotNull]
        protected virtual IInputModeContext GetInputContext()
        {
            if (inputContext == null)
            {
                this.inputContext = CreateInputContext();
            }
            return this.inputContext;
        }

        [NotNull]
        protected virtual IInputModeContext CreateInputContext()
        {
            // With a dragHandler, the plain context is chained through it; otherwise the plain
            // context is returned.
            if (dragHandler != null)
            {
                return dragHandler.Chain(InputModeContext2.Create((IInputModeOwner)this));
            }
            return InputModeContext2.Create((IInputModeOwner)this);
        }

        /// <summary>
        /// Retargets the dummy edge's source port, which is assumed to be a Port.
        /// </summary>
        protected virtual void SetSourcePortOwner([NotNull] IPortOwner portOwner,
                                                  [NotNull] IPortLocationModelParameter locationModelParameter)
        {
            // The existing port object is changed in place, so the dummy edge keeps the same
            // source port instance. The cast throws InvalidCastException if that port is not a
            // Port.
            Port sourcePort = (Port)dummyEdge.SourcePort;
            sourcePort.Owner = portOwner;
            sourcePort.LocationModelParameter = locationModelParameter;
        }

        /// <summary>
        /// The dummy edge is cast to FoldedEdge to reach a writable Style, so a dummy edge of any
        /// other type makes this throw.
        /// </summary>
        protected virtual void SetDummyEdgeStyle([NotNull] IEdgeStyle style)
        {
            IEdgeStyle edgeStyle1 = style;
            ((FoldedEdge)DummyEdge).Style = edgeStyle1;
        }

        /// <summary>
        /// Setting this, even to null, immediately restyles the dummy edge; null falls back to a
        /// copy of the graph defaults.
        /// </summary>
        [CanBeNull]
        public IEdgeStyle EdgeStyle
        {
            get { return currentEdgeStyle; }
            set
            {
                this.currentEdgeStyle = value;
                UpdateDummyEdgeStyle();
            }
        }

        /// <summary>
        /// Single path for refreshing the preview: CreateDefaultEdgeStyle feeds SetDummyEdgeStyle,
        /// and both can be overridden.
        /// </summary>
        private void UpdateDummyEdgeStyle()
        {
            SetDummyEdgeStyle(CreateDefaultEdgeStyle());
        }
    }
}
