/*
 * Builds the edge-creation gesture as a state machine, and installs the command and preview
 * support around it. Predicates such as IsCandidateHit and CanDragBend decide each transition, and
 * handlers set the cursor, refresh snap lines, or commit or cancel the edge. The preview object is
 * added to the canvas on Install and made visible by StartBendCreation, and IsCreationInProgress
 * reads that visibility. While a drag is shown, the mode listens to the graph's removal events:
 * removing the source cancels, and removing the target clears the target candidate. Uninstall
 * takes the canvas object, the command binding and the graph subscription back out before calling
 * the base.
 */
using System;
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
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// An <see cref="IInputMode"/> that allows the user to create new edges via drag gestures.
  /// </summary>
  public partial class EdgeCreationInputMode : StateMachineInputMode
  {
    /// <summary>
    /// Sets up every state and transition. draggingState is kept in a field, unlike the other new
    /// states, so code outside this method can refer to it.
    /// </summary>
    protected override void ConfigureMachine(StateMachine machine, State startState, State canceledState, State stoppedState, State finishedState)
    {
      draggingState = machine.CreateState();
      var readyBegin = machine.CreateState();
      var readyEnd = machine.CreateState();
      var prepared = machine.CreateState();
      var dragFromNode = machine.CreateState();
      var readyBend = machine.CreateState();
      var idle = machine.CreateState();

      //set some user readable state tags
      draggingState.Tag = "Dragging";
      readyBegin.Tag = "Armed Begin";
      readyEnd.Tag = "Armed End";
      prepared.Tag = "Prepared";
      dragFromNode.Tag = "Source Node Dragging";
      readyBend.Tag = "Armed Bend";
      startState.Tag = "Start";
      finishedState.Tag = "Finished";
      canceledState.Tag = "Canceled";
      stoppedState.Tag = "Stopped";
      idle.Tag = "No Pointer Down";

      // AnyOf accepts when either predicate accepts, so a touch prepare request or any event that
      // allows edge creation moves the machine to prepared.
      IEventFilter beginRecognizer = RecognizerFactory.AnyOf(new IEventFilter[] {
          RecognizerFactory.Create(new EventFilterPredicate(IsPrepareTouchRequested)),
          RecognizerFactory.Create(new EventFilterPredicate(IsEdgeCreationAllowed))
      });

      // AllOf needs both filters to accept the same event: a generic move or drag that is also a
      // touch drag.
      IEventFilter draggedRecognizer = RecognizerFactory.AllOf(new IEventFilter[] {
          MovedOrDraggedRecognizer,
          RecognizerFactory.Create(new EventFilterPredicate(IsDraggedTouchRequested))
      });

      // Shared by several states: a primary touch release before the drag leaves the node returns
      // to startState, and after it goes to idle, keeping the edge in progress.
      EventFilterPredicate touchUpRecognizer = IsTouchUpPrimary;

      // Both transitions out of startState are guarded by edge-creation checks. The second also
      // reports ActionStarted feedback and, through EnterArmedBegin, sets the cursor and the start
      // point.
      machine.AddTransition(startState, readyBegin, IsEdgeCreationAllowed, ShowBeginCursor);
      machine.AddTransition(startState, prepared, beginRecognizer,
                            EventRecognizerExtensions.And(
                              CreateInputFeedbackTransition(zaldaNia.Canvas.Input.InputEventArgs.FeedbackType.ActionStarted, null),
                              new TransitionHandler(EnterArmedBegin)));

      machine.AddTransition(readyBegin, canceledState, IsCancelRequested, ClearCursor);
      machine.AddTransition(readyBegin, prepared, IsPrepareRequested,
                            EventRecognizerExtensions.And(
                              CreateInputFeedbackTransition(zaldaNia.Canvas.Input.InputEventArgs.FeedbackType.ActionStarted, null),
                              new TransitionHandler(ResetStartPoint)));
      machine.AddTransition(readyBegin, prepared, beginRecognizer,
                            EventRecognizerExtensions.And(
                              CreateInputFeedbackTransition(zaldaNia.Canvas.Input.InputEventArgs.FeedbackType.ActionStarted, null),
                              new TransitionHandler(ResetStartPoint)));
      // Self-loop that keeps readyBegin armed while creation remains allowed. The Always
      // transition below lets any other event leave to finishedState with the cursor cleared.
      machine.AddTransition(readyBegin, readyBegin, IsEdgeCreationAllowed, DoNothing);
      machine.AddTransition(readyBegin, finishedState, RecognizerFactory.Always, ClearCursor);

      machine.AddTransition(prepared, canceledState, IsCancelRequested, DragCanceled);
      machine.AddTransition(prepared, canceledState, IsCancelTouchRequested, DragCanceled);
      // A mouse or touch drag from prepared enters dragFromNode. The pointer is still over the
      // source node there, so no preview is shown yet.
      machine.AddTransition(prepared, dragFromNode, IsDraggedRequested, OnDragInitialized);
      machine.AddTransition(prepared, readyBegin, IsCreateBendRequested);
      machine.AddTransition(prepared, dragFromNode, IsDraggedTouchRequested, OnDragInitialized);
      // A primary touch release before any drag returns to startState without a handler.
      machine.AddTransition(prepared, startState, touchUpRecognizer);

      machine.AddTransition(dragFromNode, canceledState, IsCancelRequested, DragCanceled);
      machine.AddTransition(dragFromNode, canceledState, IsCancelTouchRequested, DragCanceled);
      // The preview starts only when the pointer leaves the hit area of the node that owns
      // currentHandle. StartBendCreation then shows the dummy edge and subscribes to the graph.
      machine.AddTransition(dragFromNode, draggingState, IsNotOverNodeHit, StartBendCreation);
      // Finishing, clicking or lifting the finger while still over the source node abandons the
      // gesture through DragCanceled and returns to startState.
      machine.AddTransition(dragFromNode, startState, IsCreateBendRequested, DragCanceled);
      machine.AddTransition(dragFromNode, startState, IsFinishRequested, DragCanceled);
      machine.AddTransition(dragFromNode, startState, IsCreateBendTouchRequested, DragCanceled);
      machine.AddTransition(dragFromNode, startState, IsFinishTouchRequested, DragCanceled);
      // Drags that stay over the source node loop back and are ignored.
      machine.AddTransition(dragFromNode, dragFromNode, IsDraggedTouchRequested, IgnoreEvent);
      machine.AddTransition(dragFromNode, startState, touchUpRecognizer, DragCanceled);
      machine.AddTransition(dragFromNode, dragFromNode, IsDraggedRequested, IgnoreEvent);

      machine.AddTransition(draggingState, canceledState, IsCancelRequested, DragCanceled);
      machine.AddTransition(draggingState, canceledState, IsCancelTouchRequested, DragCanceled);
      // In draggingState, bend removal and orientation toggling loop back. Hitting a port
      // candidate arms the end, and hitting a bend location arms a bend. The remaining move or
      // drag events update the preview through OnDragFinished.
      machine.AddTransition(draggingState, draggingState, CanRemoveBend, HandleLastBendRemoval);
      machine.AddTransition(draggingState, draggingState, CanToggleSegmentOrientation, ToggleOrientation);
      machine.AddTransition(draggingState, draggingState, CanRemoveBendTouch, HandleLastBendRemoval);
      machine.AddTransition(draggingState, readyEnd, IsCandidateHit, ShowEndCursor);
      machine.AddTransition(draggingState, readyBend, IsBendCreationHit, ShowBendCursor);
      machine.AddTransition(draggingState, draggingState, IsDraggedTouchRequested, OnDragFinished);
      // A touch bend request or a touch release goes to idle, so a later touch can continue the
      // same edge.
      machine.AddTransition(draggingState, idle, IsCreateBendTouchRequested);
      machine.AddTransition(draggingState, idle, touchUpRecognizer);
      machine.AddTransition(draggingState, draggingState, IsMovedOrDraggedRequested, OnDragFinished);

      machine.AddTransition(readyBend, canceledState, IsCancelRequested, DragCanceled);
      machine.AddTransition(readyBend, canceledState, IsCancelTouchRequested, DragCanceled);
      machine.AddTransition(readyBend, readyBend, CanRemoveBendTouch, HandleLastBendRemoval);
      // Extra, non-primary touch devices are swallowed while a bend is armed.
      machine.AddTransition(readyBend, readyBend, IsNonPrimaryDevice);
      // These self-loops flip isBendArmed through EnterArmedBend and ExitArmedBend, and only
      // re-run the drag update when the flag actually changes.
      machine.AddTransition(readyBend, readyBend, IsDisableSnappingRequested, EnterArmedBend);
      machine.AddTransition(readyBend, readyBend, IsEnableSnappingRequested, ExitArmedBend);
      machine.AddTransition(readyBend, readyBend, CanRemoveBend, HandleLastBendRemoval);
      // A bend request commits the armed bend through DragUpdated and returns to dragging. The
      // touch version goes to idle instead.
      machine.AddTransition(readyBend, draggingState, IsCreateBendRequested, DragUpdated);
      machine.AddTransition(readyBend, readyBend, CanToggleSegmentOrientation, ToggleOrientation);
      machine.AddTransition(readyBend, idle, IsCreateBendTouchRequested, DragUpdated);
      machine.AddTransition(readyBend, idle, touchUpRecognizer, ClearBendCursor);
      // Moving onto a candidate switches to the end cursor. Moving over another bend location
      // stays armed and updates the drag.
      machine.AddTransition(readyBend, readyEnd, CanDragEndHandle, ShowEndCursor);
      machine.AddTransition(readyBend, readyBend, CanDragBend, OnDragFinished);
      machine.AddTransition(readyBend, draggingState, draggedRecognizer, ClearBendCursor);

      machine.AddTransition(readyEnd, canceledState, IsCancelRequested, DragCanceled);
      machine.AddTransition(readyEnd, canceledState, IsCancelTouchRequested, DragCanceled);
      machine.AddTransition(readyEnd, readyEnd, IsDisableSnappingRequested, EnterArmedBend);
      machine.AddTransition(readyEnd, readyEnd, IsEnableSnappingRequested, ExitArmedBend);
      machine.AddTransition(readyEnd, readyEnd, CanRemoveBend, HandleLastBendRemoval);
      // Only readyEnd reaches finishedState with CommitEdge, by mouse or touch finish.
      machine.AddTransition(readyEnd, finishedState, IsFinishRequested, CommitEdge);
      machine.AddTransition(readyEnd, readyEnd, CanRemoveBendTouch, HandleLastBendRemoval);
      machine.AddTransition(readyEnd, finishedState, IsFinishTouchRequested, CommitEdge);
      machine.AddTransition(readyEnd, idle, touchUpRecognizer, ClearEndCursor);
      machine.AddTransition(readyEnd, readyEnd, CanDragEndHandle, OnDragFinished);
      machine.AddTransition(readyEnd, readyBend, CanDragBend, ShowBendCursor);
      machine.AddTransition(readyEnd, draggingState, draggedRecognizer, ClearEndCursor);

      machine.AddTransition(idle, canceledState, IsCancelRequested, DragCanceled);
      machine.AddTransition(idle, canceledState, IsCancelTouchRequested, DragCanceled);
      // After a touch release, a new primary touch-down re-arms the end or a bend, depending on
      // which hit test accepts it. A drag goes straight back to dragging.
      machine.AddTransition(idle, readyEnd, HandleTouchSourceDrag, ShowEndCursor);
      machine.AddTransition(idle, readyBend, HandleTouchBendDrag, ShowBendCursor);
      machine.AddTransition(idle, draggingState, draggedRecognizer, OnDragFinished);
    }

    /// <summary>
    /// Accepts only mouse or touch movement events, and then only when the pointer is over a valid
    /// bend location.
    /// </summary>
    private bool CanDragBend(object sender, EventArgs e)
    {
      if (MovedOrDraggedRecognizer.Filter(sender, e) ||
          DraggedRecognizerTouch.Filter(sender, e)) {
        return IsBendCreationHit(sender, e);
      }
      return false;
    }

    private bool IsNonPrimaryDevice(object sender, EventArgs e)
    {
      // Accepts only touch events whose device is not the primary one. All other event types yield
      // false.
      return e is Touch2DEventArgs && !((Touch2DEventArgs) e).Device.IsPrimaryDevice;
    }

    /// <summary>
    /// Same shape as CanDragBend, but the hit test looks for a target port candidate.
    /// </summary>
    private bool CanDragEndHandle(object sender, EventArgs e)
    {
      if (MovedOrDraggedRecognizer.Filter(sender, e) ||
          DraggedRecognizerTouch.Filter(sender, e)) {
        return IsCandidateHit(sender, e);
      }
      return false;
    }

    /// <summary>
    /// Sets the begin cursor, then records the current location as the start point and clears
    /// isBendArmed.
    /// </summary>
    private void EnterArmedBegin(Transition transition)
    {
      ShowBeginCursor(transition);
      ResetStartPoint(transition);
    }

    /// <summary>
    /// The guard keeps repeated enable-snapping events from re-running OnDragFinished when the flag
    /// is already clear.
    /// </summary>
    private void ExitArmedBend(Transition transition)
    {
      if (isBendArmed) {
        isBendArmed = false;
        OnDragFinished(transition);
      }
    }

    private void EnterArmedBend(Transition transition)
    {
      if (!isBendArmed) {
        isBendArmed = true;
        OnDragFinished(transition);
      }
    }

    /// <summary>
    /// Orientation can be toggled only for orthogonal creation with zero or one bend. With two or
    /// more bends, the existing segments already fix the direction.
    /// </summary>
    private bool CanToggleSegmentOrientation(object sender, EventArgs e)
    {
      return OrthogonalEdgeCreation && DummyEdge.Bends.Count < 2 &&
             ToggleSegmentOrientationRecognizer.Filter(sender, e);
    }

    private void DoNothing(Transition transition)
    {
    }

    private void ToggleOrientation(Transition transition)
    {
      // isMouseDown is first set from the drag direction in StartBendCreation. This flips it, and
      // the snap lines are rebuilt to match.
      isMouseDown = !isMouseDown;
      RefreshSnapLines();
    }

    private void IgnoreEvent(Transition transition)
    {
    }

    /// <summary>
    /// Escape always qualifies. The remove-bend gesture qualifies with no bends. With exactly one
    /// bend it qualifies only in orthogonal mode. Examples: Count 0 gives true; Count 1 gives true
    /// if orthogonal, else false; Count 2 gives false.
    /// </summary>
    protected virtual bool CanCancelOrRemoveBend(object eventSource, EventArgs eventArg)
    {
      if (InputGestures.EscapePressed.Filter(eventSource, eventArg)) {
        return true;
      }
      if (!RemoveBendRecognizer.Filter(eventSource, eventArg)) {
        return false;
      }
      if (DummyEdge.Bends.Count < 1) {
        return true;
      }
      return OrthogonalEdgeCreation && DummyEdge.Bends.Count < 2;
    }

    /// <summary>
    /// Returns true when the handle's owner is not a node, so no node-hit test is needed. With a
    /// node but no canvas it returns false, and otherwise it returns true once LastPrimaryLocation
    /// misses the node's style hit area.
    /// </summary>
    protected virtual bool IsNotOverNodeHit(object eventSource, EventArgs eventArg)
    {
      INode node = currentHandle != null ? currentHandle.Owner as INode : null;
      if (node != null) {
        IHitTestable hitTestable = node.Style.Renderer.GetHitTestable(node, node.Style);
        if (this.Canvas == null) {
          return false;
        }
        return !hitTestable.IsHit(LastPrimaryLocation, Canvas.Context);
      }
      return true;
    }

    /// <summary>
    /// Requires at least one bend on the dummy edge, so removal never runs on an empty bend list.
    /// </summary>
    protected virtual bool CanRemoveBend(object eventSource, EventArgs eventArg)
    {
      return RemoveBendRecognizer.Filter(eventSource, eventArg) && DummyEdge.Bends.Count > 0;
    }

    private bool CanRemoveBendTouch(object sender, EventArgs e)
    {
      return RemoveBendRecognizerTouch.Filter(sender, e) && DummyEdge.Bends.Count > 0;
    }

    /// <summary>
    /// Snap lines are refreshed on every primary touch-down, even when the candidate hit test then
    /// fails.
    /// </summary>
    private bool HandleTouchSourceDrag(object sender, EventArgs e)
    {
      if (TouchRecognizers.TouchDownPrimary.Filter(sender, e)) {
        RefreshSnapLines();
        return RecognizerFactory.Create(new EventFilterPredicate(IsCandidateHit)).Filter(sender, e);
      }
      return false;
    }

    private bool HandleTouchBendDrag(object sender, EventArgs e)
    {
      if (TouchRecognizers.TouchDownPrimary.Filter(sender, e)) {
        RefreshSnapLines();
        return RecognizerFactory.Create(new EventFilterPredicate(IsBendCreationHit)).Filter(sender, e);
      }
      return false;
    }

    /// <summary>
    /// Also used on readyBegin transitions, so a new gesture never inherits an armed bend from a
    /// previous one.
    /// </summary>
    private void ResetStartPoint(Transition transition)
    {
      isBendArmed = false;
      StartPoint.Set(LastPrimaryLocation);
    }

    public override void Install(IInputModeContext context)
    {
      // The base install runs first. The command binding and the preview object are added only
      // when a canvas control exists.
      base.Install(context);
      if (context.CanvasControl != null) {
        context.CanvasControl.CommandBindings.Add(beginEdgeCreationBinding);
        // The preview is added hidden. StartBendCreation makes it visible, and
        // IsCreationInProgress depends on that.
        canvas = context.CanvasControl.Add((object) EdgeVisualCreator, CanvasStyleDescriptor.DynamicDirtyInstance);
        canvas.Visible = false;
      }
    }

    /// <summary>
    /// Determines whether the command that starts edge creation can be executed in the context of the control this input mode is installed to.
    /// </summary>
    /// <param name="sender">The command sender.</param>
    /// <param name="e">The query arguments</param>
    private void OnCanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
    {
      // The same four conditions are checked again in OnExecuteCommand.
      e.CanExecute = Installed && Enabled && !IsOwnershipHeld() && CanStop();
      // The or-assignment only ever sets Handled to true, so a handler that already marked it
      // handled is not undone.
      e.Handled |= e.CanExecute;
    }

    /// <summary>
    /// Handler for the command that starts edge creation when executed in the context of the control this input mode is installed to.
    /// </summary>
    /// <param name="sender">The command sender.</param>
    /// <param name="e">The execution arguments</param>
    private void OnExecuteCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // Repeats the CanExecute conditions, because execution can be requested without a prior
      // CanExecute query.
      if (!Installed || !Enabled || IsOwnershipHeld() || !CanStop()) {
        return;
      }
      if (e.Parameter == null) {
        return;
      }
      // The parameter kinds are tried in turn: port, then node, then port candidate. An item that
      // is not in the graph, or a node without a usable candidate, falls through to the next check
      // and otherwise leaves the command unhandled.
      if (e.Parameter is IPort) {
        var port = e.Parameter as IPort;
        if (Graph.Contains(port)) {
          StartEdgeCreation(new PortCandidate(port));
          e.Handled = true;
          return;
        }
      }
      if (e.Parameter is INode) {
        var node = e.Parameter as INode;
        if (Graph.Contains(node)) {
          IFilteredCandidateProvider provider = GetSourcePortOwnerCandidate(node);
          if (provider != null) {
            // For a node, the candidate is searched at the center of the node's layout.
            IPortCandidate candidate = FindTargetPortCandidate(provider, node.Layout.GetCenterPoint(), false);
            if (candidate != null) {
              StartEdgeCreation(candidate);
              e.Handled = true;
              return;
            }
          }
        }
      }
      if (e.Parameter is IPortCandidate) {
        var portCandidate = (IPortCandidate) e.Parameter;
        if (Graph.Contains(portCandidate.Owner)) {
          StartEdgeCreation(portCandidate);
          e.Handled = true;
        }
      }
    }

    public override void Uninstall(IInputModeContext context)
    {
      // Cleanup runs in reverse order of Install and StartBendCreation, and the base uninstall
      // runs last.
      if (canvas != null) {
        canvas.Remove();
        canvas = null;
      }
      if (context.CanvasControl != null) {
        context.CanvasControl.CommandBindings.Remove(beginEdgeCreationBinding);
      }
      UnsubscribeFromGraph();
      base.Uninstall(context);
    }

    /// <summary>
    /// Tells whether an edge is currently being created.
    /// </summary>
    public virtual bool IsCreationInProgress {
      get {
        // True only between StartBendCreation showing the preview and the preview being hidden or
        // removed.
        return canvas != null && canvas.Visible;
      }
    }

    private void ShowBeginCursor(Transition transition)
    {
      PreferredCursor = ValidBeginCursor;
    }

    private void ClearCursor(Transition transition)
    {
      PreferredCursor = null;
    }

    private void ShowBendCursor(Transition transition)
    {
      PreferredCursor = ValidBendCursor;
      RefreshSnapLines();
    }

    private void ClearBendCursor(Transition transition)
    {
      PreferredCursor = null;
      RefreshSnapLines();
    }

    private void ShowEndCursor(Transition transition)
    {
      PreferredCursor = ValidEndCursor;
      RefreshSnapLines();
    }

    private void ClearEndCursor(Transition transition)
    {
      PreferredCursor = null;
      RefreshSnapLines();
    }

    /// <summary>
    /// The order matters: the drag handler is set up and its initialization finished before snap
    /// lines are built. Only then is the preview shown, positioned and invalidated, and the graph
    /// subscription made between the starting and started notifications.
    /// </summary>
    private void StartBendCreation(Transition transition)
    {
      OnGestureStarting(CreateEventArgs());
      PointD sourceLocation = DummyEdge.SourcePort.Location.ToPointD();
      // Cleared before GetInputContext is called for the new drag handler.
      inputContext = null;
      dragHandler = CreateBreakRecognizer();
      PointD location = LastPrimaryLocation;
      dragHandler.InitializeDrag(GetInputContext(), location);
      // Removing before adding ensures SnapSearching holds at most one subscription of this
      // handler across repeated gestures.
      dragHandler.SnapSearching -= SnapDraggedBend;
      if (dragHandler.IsInitializing) {
        dragHandler.SnapSearching += SnapDraggedBend;
      }
      dragHandler.FinishInitialization();
      if (dragHandler.Enabled) {
        BuildSnapLines();
      }
      CompassDirection direction = GetDragDirection(location - sourceLocation);
      // The flag comes from whether the numeric value of the initial drag direction, from the
      // source port to the pointer, is even. ToggleOrientation flips it later.
      isMouseDown = (int) direction % 2 == 0;
      canvas.Visible = true;
      UpdateDragLocation(location);
      canvas.Invalidate();
      SubscribeToGraph(Graph);
      OnGestureStarted(CreateEventArgs());
    }

    /// <summary>
    /// currentGraph is stored even when null, so UnsubscribeFromGraph knows whether there is
    /// anything to detach.
    /// </summary>
    private void SubscribeToGraph([NotNull] IGraph graph)
    {
      currentGraph = graph;
      if (currentGraph != null) {
        graph.NodeRemoved += OnNodeRemoved;
        graph.PortRemoved += OnPortRemoved;
        graph.EdgeRemoved += OnEdgeRemoved;
      }
    }

    private void UnsubscribeFromGraph()
    {
      // The field is cleared before detaching. The local copy keeps the graph available for the
      // removals below.
      IGraph graph = currentGraph;
      if (currentGraph != null) {
        currentGraph = null;
        graph.NodeRemoved -= OnNodeRemoved;
        graph.PortRemoved -= OnPortRemoved;
        graph.EdgeRemoved -= OnEdgeRemoved;
      }
    }

    private void OnPortRemoved(object sender, ItemEventArgs<IPort> args)
    {
      // A removed target candidate port only clears that candidate. A removed source port
      // cancels editing, whether or not a target candidate exists.
      if (TargetPortCandidate != null && TargetPortCandidate.GetInstance() == args.Item) {
        // The owner is captured before the candidate is cleared, so OnTargetOwnerChanged receives
        // the old owner and null.
        IPortOwner owner = TargetPortCandidate.Owner;
        TargetPortCandidate = null;
        OnTargetOwnerChanged(owner, null);
      }
      if (SourcePortCandidate != null && SourcePortCandidate.GetInstance() == args.Item) {
        Cancel();
      }
    }

    private void OnNodeRemoved(object sender, ItemEventArgs<INode> args)
    {
      HandleOwnerRemoved(args.Item);
    }

    /// <summary>
    /// Checks run in order: a removed source owner cancels, and a removed target owner clears only
    /// the target. Any other removal also cancels when no source candidate is set.
    /// </summary>
    private void HandleOwnerRemoved(IPortOwner owner)
    {
      if (SourcePortCandidate != null && SourcePortCandidate.Owner == owner) {
        Cancel();
        return;
      }
      if (TargetPortCandidate != null && TargetPortCandidate.Owner == owner) {
        IPortOwner targetOwner = TargetPortCandidate.Owner;
        TargetPortCandidate = null;
        OnTargetOwnerChanged(targetOwner, null);
        return;
      }
      if (SourcePortCandidate == null) {
        Cancel();
      }
    }

    private void OnEdgeRemoved(object sender, ItemEventArgs<IEdge> args)
    {
      // Edges are passed as port owners, so removing an edge that owns the source or target
      // candidate is handled the same way as removing a node.
      HandleOwnerRemoved(args.Item);
    }
  }
}
