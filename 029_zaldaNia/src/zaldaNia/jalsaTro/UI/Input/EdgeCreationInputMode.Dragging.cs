using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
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
using Point = zaldaNia.Canvas.Geometry.Point;

namespace zaldaNia.jalsaTro.UI.Input {

  /// <summary>
  /// Provides an input mode for drag'n'drop edge creation.
  /// </summary>
  public partial class EdgeCreationInputMode : StateMachineInputMode {

    #region dragging
    /// <summary>
    /// Moves the drag point to the location of the target port candidate if it should be snapped to,
    /// or to the (snapped) <paramref name="location"/> otherwise.
    /// </summary>
    /// <param name="location">The current location.</param>
    protected virtual void UpdateDragLocation( PointD location ) {
      if ( dragHandler != null ) {
        // The target candidate is found before HandleMove so that SnapDraggedBend can snap to it in
        // the search for this move.
        UpdateTargetPortCandidate( location );
      }

      SnapState snapState = new SnapState( location );
      if ( dragHandler != null ) {
        // While a bend is armed, snapping is suppressed and earlier snap results are cleared, so
        // no stale snap lines remain.
        if ( isBendArmed ) {
          dragHandler.ClearSnapResults();
        } else {
          snapState = dragHandler.HandleMove( location );
        }
      }

      PointD dragLocation;
      // A target port candidate takes precedence over grid or line snapping when snapping to
      // candidates is on.
      if ( TargetPortCandidate != null && SnapToTargetCandidate ) {
        dragLocation = GetCandidateLocation( TargetPortCandidate, location );
      } else {
        dragLocation = snapState.Location;
      }
      DragPoint.Set( dragLocation );
      // The orthogonal bends must be updated after DragPoint is set, because UpdateOrthogonalBends
      // compares the source against DragPoint.
      UpdateOrthogonalBends( dragLocation );

      if ( dragHandler != null ) {
        PointD p = DragPoint.ToPointD();
        // The snap type is reported only if the final point equals the snapped location. If the
        // point was moved elsewhere, for example onto a candidate, it is reported as not snapped.
        SnapTypes snapType = p == snapState.Location ? snapState.SnapType : SnapTypes.NotSnapped;
        dragHandler.Dragged( location, new SnapState( p, snapType ) );
      }
    }

    private void UpdateOrthogonalBends( PointD location ) {
      if ( !OrthogonalEdgeCreation ) {
        return;
      }
      // Whether the last bend is moved vertically (kept at the previous point's X) or horizontally
      // depends on both the button state and the bend count. With the mouse down and an odd count,
      // or up and an even count, the segment into the last bend stays vertical; otherwise it stays
      // horizontal.
      bool aligned = isMouseDown == (DummyEdge.Bends.Count % 2 == 1);
      if ( DummyEdge.Bends.Count > 0 ) {
        // With one bend the reference point is the source port; with more it is the next-to-last
        // bend, because the last bend is the one being moved.
        PointD previousBendPoint = DummyEdge.Bends.Count <= 1
          ? DummyEdge.SourcePort.Location.ToPointD()
          : DummyEdge.Bends[DummyEdge.Bends.Count - 2].Location.ToPointD();
        if ( aligned ) {
          SetBendLocation( DummyEdge.Bends.Count - 1, new PointD( previousBendPoint.X, location.Y ) );
        } else {
          SetBendLocation( DummyEdge.Bends.Count - 1, new PointD( location.X, previousBendPoint.Y ) );
        }
        return;
      }

      // With no bends yet, one corner bend is added only when the drag point is off the source's
      // axis. For example, source (0,0) and drag (10,5) with the mouse down gives a bend at (0,5).
      PointD sourcePoint = DummyEdge.SourcePort.Location.ToPointD();
      if ( isMouseDown ) {
        if ( sourcePoint.X != DragPoint.X ) {
          AddBend( new PointD( sourcePoint.X, location.Y ) );
        }
      } else {
        if ( sourcePoint.Y != DragPoint.Y ) {
          AddBend( new PointD( location.X, sourcePoint.Y ) );
        }
      }
    }

    /// <summary>
    /// Cancels an edge creation process.
    /// </summary>
    /// <param name="t">The transition.</param>
    protected virtual void DragCanceled( Transition t ) {
      // The order is: notify that the gesture is canceling, detach from the graph and the visuals,
      // tear down the drag handler, and only then release ownership and raise the canceled events.
      OnGestureCanceling( CreateEventArgs() );
      UnsubscribeFromGraph();
      canvas.Visible = false;
      TargetPortCandidate = null;
      if ( dragHandler != null ) {
        dragHandler.CancelDrag();
        // The SnapSearching handler is detached before dragHandler is dropped, so a later drag
        // cannot call back into this gesture.
        dragHandler.SnapSearching -= SnapDraggedBend;
        dragHandler = null;
      }
      inputContext = null;
      Invalidate();
      ReleaseOwnership();
      OnGestureCanceled( CreateEventArgs() );
      OnCanceled( CreateEventArgs() );
    }

    /// <summary>
    /// Updates the dummy edge on drag.
    /// </summary>
    /// <param name="t">The transition.</param>
    protected virtual void DragUpdated( Transition t ) {
      var dragLocation = LastPrimaryLocation;
      UpdateDragLocation( dragLocation );
      // Runs only on a create-bend request (see the readyBend transitions), not on every move. A
      // bend is appended at the drag point; AddBend returns null, and nothing is added, when the
      // edge's segment locator is EdgeBendCreator.NoBends.
      AddSnappedBend( DragPoint.ToPointD() );
      Invalidate();
    }
    #endregion

    #region bends
    /// <summary>
    /// Adds a bend to the dummy edge at the given location and snaps it to the grid, if possible.
    /// </summary>
    [CanBeNull]
    protected virtual IBend AddSnappedBend( PointD location ) {
      IBend bend = AddBend( location );

      if ( InputModeContext != null && bend != null ) {
        IGridSnapper<IBend> snapper = InputModeContext.Get<IGridSnapper<IBend>>();
        if ( snapper != null ) {
          var p = new Point();
          p.Set( bend.Location );
          // The grid snapper is given the last bend, which is the bend just added by AddBend, and
          // a copy of its location. The bend is moved only if the snapper reports a change.
          if ( snapper.SnapToGrid( InputModeContext, dummyEdge.Bends[dummyEdge.Bends.Count - 1], p,
            SnapPolicy.ToNearest, SnapPolicy.ToNearest ) ) {
            SetBendLocation( bend, p.ToPointD() );
          }
        }
      }
      return bend;
    }

    /// <summary>
    /// Adds a bend to the dummy edge at the given location.
    /// </summary>
    /// <returns>The new bend or <c>null</c> if no bends may be created.</returns>
    [CanBeNull]
    protected virtual IBend AddBend( PointD location ) {
      IEdgeSegmentLocator locator = dummyEdge.Get<IEdgeSegmentLocator>();
      if ( locator == EdgeBendCreator.NoBends ) {
        return null;
      }
      // The casts assume the dummy edge's bends are a Bends list of OwnedLocation bends whose
      // locations are mutable Point instances. SetBendLocation depends on the same assumption.
      Bends bends = (Bends) DummyEdge.Bends;
      IBend bend = new OwnedLocation( DummyEdge, new Point( location.X, location.Y ) );
      bends.Add( bends.Count, bend );
      return bend;
    }

    private void HandleLastBendRemoval( Transition t ) {
      RemoveLastBend();
      RefreshSnapLines();
    }

    /// <summary>
    /// Removes the last bend of the dummy edge.
    /// </summary>
    protected virtual void RemoveLastBend() {
      if ( DummyEdge.Bends.Count > 0 ) {
        ((Bends) DummyEdge.Bends).Remove( DummyEdge.Bends[DummyEdge.Bends.Count - 1] );
      }
    }

    /// <summary>
    /// Moves the bend at the given index of the dummy edge.
    /// </summary>
    protected virtual void SetBendLocation( int index, PointD location ) {
      SetBendLocation( DummyEdge.Bends[index], location );
    }

    /// <summary>
    /// Moves the given bend of the dummy edge.
    /// </summary>
    protected virtual void SetBendLocation( [NotNull] IBend bend, PointD location ) {
      ((Point) ((OwnedLocation) bend).Location).Set( location );
    }
    #endregion

    #region setting up the edge
    private void CommitEdge( Transition t ) {
      OnGestureFinishing( CreateEventArgs() );
      UnsubscribeFromGraph();
      // A final drag update makes sure the bends reflect the release position before the points
      // are collected.
      UpdateDragLocation( LastPrimaryLocation );
      // When both port candidates exist, the end point is forced onto the target candidate's
      // location even if SnapToTargetCandidate is off.
      if ( SourcePortCandidate != null && TargetPortCandidate != null ) {
        PointD location = GetCandidateLocation( TargetPortCandidate, LastPrimaryLocation );
        DragPoint.Set( location );
        UpdateOrthogonalBends( location );
      }

      canvas.Visible = false;
      // The point list is the start point, then each remaining bend in order, then the drag point.
      // CreateEdge receives this whole path.
      List<IPoint> points = new List<IPoint>();
      points.Add( Point.Create( StartPoint.X, StartPoint.Y ) );
      // In orthogonal mode the last bend can coincide with the end point, within 0.001, when no
      // corner is needed. It is removed so the edge gets no zero-length segment.
      if ( OrthogonalEdgeCreation && DummyEdge.Bends.Count > 0 ) {
        PointD lastBendPoint = DummyEdge.Bends[DummyEdge.Bends.Count - 1].Location.ToPointD();
        if ( lastBendPoint.IsApproximately( DragPoint.ToPointD(), Epsilon ) ) {
          RemoveLastBend();
        }
      }
      foreach ( IBend bend in DummyEdge.Bends ) {
        points.Add( Point.Create( bend.Location ) );
      }
      points.Add( Point.Create( DragPoint ) );
      CreateEdge( new WrappedListEnumerable<IPoint>( points ) );
      TargetPortCandidate = null;

      if ( dragHandler != null ) {
        dragHandler.DragFinished( LastPrimaryLocation );
        dragHandler.SnapSearching -= SnapDraggedBend;
        dragHandler = null;
      }
      inputContext = null;
      Invalidate();
      ReleaseOwnership();
      OnGestureFinished( CreateEventArgs() );
    }
    #endregion

    /// <summary>
    /// Gets or sets the <see cref="System.Collections.Generic.IComparer&lt;INode>"/> instance 
    /// used to compare <see cref="INode"/>s.
    /// </summary>
    /// <remarks>
    /// If not set, the comparer is obtained from the <see cref="IInputModeContext"/>, or else
    /// derived from the <see cref="PortOwnerComparer"/>.
    /// </remarks>
    [CanBeNull]
    public IComparer<INode> NodeComparer {
      get {
        // Lookup order: an explicitly set comparer, then one from the context, then the
        // PortOwnerComparer wrapped in an adapter. If none of these exists, the result is null.
        if(nodeComparer != null) {
          return nodeComparer;
        }
        IComparer<INode> comparer = InputModeContext != null ? InputModeContext.Get<IComparer<INode>>() : null;
        if(comparer != null) {
          return comparer;
        }
        IComparer<IPortOwner> ownerComparer = PortOwnerComparer;
        if(ownerComparer != null) {
          return new ComparerAdapter<INode, IPortOwner>( ownerComparer );
        }
        return null;
      }
      set {
        nodeComparer = value;
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="System.Collections.Generic.IComparer&lt;IPortOwner>"/> instance 
    /// used to compare <see cref="IPortOwner"/>s.
    /// </summary>
    /// <remarks>
    /// If not set, the comparer is obtained from the <see cref="IInputModeContext"/>.
    /// </remarks>
    [CanBeNull]
    public IComparer<IPortOwner> PortOwnerComparer {
      get {
        // Returns null rather than throwing when nothing is set and there is no context.
        if(edgeComparer == null && InputModeContext == null) {
          return null;
        }
        return edgeComparer ?? InputModeContext.Get<IComparer<IPortOwner>>();
      }
      set {
        edgeComparer = value;
      }
    }

    /// <summary>
    /// Gets or sets the recognizer that determines whether the creation of a bend should be enforced.
    /// </summary>
    /// <exception cref="System.ArgumentNullException">When value is <c>null</c>.</exception>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public IEventFilter EnforceBendCreationRecognizer {
      get { return controlPressedRecognizer; }
      set {
        if(value == null) {
          throw new ArgumentNullException("value", "value cannot be null!");
        }
        controlPressedRecognizer = value;
      }
    }

    /// <summary>
    /// Gets or sets the graph this mode operates on.
    /// </summary>
    /// <remarks>
    /// This property is derived from the current <see cref="IInputModeContext"/> when not set.
    /// A given value will override the value from the context.
    /// </remarks>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public IGraph Graph {
      get {
        // Without an explicit graph, the graph comes from the context. GetRequired is used there,
        // and NotSupportedException is thrown when there is no context at all.
        if (graph == null) {
          if (InputModeContext == null) {
            throw new NotSupportedException("Cannot obtain graph instance without InputModeContext");
          }
          return InputModeContext.GetRequired<IGraph>();
        }
        return graph;
      }
      set {
        SetGraph(value);
      }
    }

    /// <summary>
    /// Provides a hook for subclasses when the <see cref="Graph"/> changes.
    /// </summary>
    protected virtual void OnGraphChanged(IGraph oldGraph, IGraph newGraph) {
      // nop, do nothing by default
    }

    /// <summary>
    /// Sets the graph and notifies <see cref="OnGraphChanged"/> if it differs from the current one.
    /// </summary>
    protected void SetGraph( IGraph newGraph ) {
      // The old graph is the explicit graph, else the one from the context, else null when there
      // is no context.
      IGraph oldGraph = graph ?? (InputModeContext != null ? InputModeContext.Get<IGraph>() : null);
      graph = newGraph;
      if(oldGraph != newGraph) {
        OnGraphChanged( oldGraph, newGraph );
      }
    }

    private static bool IsCandidateAccepted(IPortCandidate candidate) {
      return candidate.Validity == CandidateValidity.Valid;
    }

    private static bool IsCandidateValid(IPortCandidate candidate) {
      return candidate.Validity == CandidateValidity.Valid;
    }

    private static bool IsTouchUpPrimary(object sender, EventArgs args) {
      return TouchRecognizers.TouchUpPrimary.Filter( sender, args );
    }

    /// <summary>
    /// The result is the sign of the X difference only, so it is never affected by overflow.
    /// </summary>
    private static int CompareX(PointD p1, PointD p2) {
      double delta = p1.X - p2.X;
      if(delta > 0d) {
        return 1;
      }
      if(delta < 0d) {
        return -1;
      }
      return 0;
    }

    private static int CompareY(PointD p1, PointD p2) {
      double delta = p1.Y - p2.Y;
      if(delta > 0d) {
        return 1;
      }
      if(delta < 0d) {
        return -1;
      }
      return 0;
    }

    #region IHitTestable
    /// <summary>
    /// Hit-tests the renderers of candidate owners. When edge-to-edge connections are allowed,
    /// candidate edges are used, with node or edge owners tested according to their type; otherwise
    /// candidate nodes are used.
    /// </summary>
    private class EdgeHitTester : IHitTestable {
      private readonly EdgeCreationInputMode owner;

      public EdgeHitTester(EdgeCreationInputMode edgeCreationInputMode) {
        owner = edgeCreationInputMode;
      }

      public bool IsHit( PointD p, ICanvasContext ctx ) {
        if(owner.EdgeToEdgeConnectionsAllowed) {
          IEnumerable<IPortOwner> portOwners = owner.GetCandidateEdges();
          foreach (IPortOwner portOwner in portOwners) {
            if (portOwner is INode) {
              INode node = (INode)portOwner;
              INodeStyle style = node.Style;
              if (style.Renderer.GetHitTestable(node, style).IsHit(p, ctx)) {
                return true;
              }
            }
            else if (portOwner is IEdge) {
              IEdge edge = (IEdge)portOwner;
              IEdgeStyle style = edge.Style;
              if (style.Renderer.GetHitTestable(edge, style).IsHit(p, ctx)) {
                return true;
              }
            }
          }
          return false;
        } else {
          IEnumerable<INode> nodes = owner.GetCandidateNodes();
          foreach(INode n in nodes) {
            INodeStyle style = n.Style;
            if(style.Renderer.GetHitTestable(n, style).IsHit( p, ctx )) {
              return true;
            }
          }
        }
        return false;
      }
    }
    #endregion

    #region candidate enumeration
    /// <summary>
    /// An enumerable that lazily returns the candidates, placing dynamic candidates at a given location.
    /// </summary>
    private sealed class CandidateSequence : IEnumerable<IPortCandidate> {
      /// <summary>
      /// When the location is null, dynamic candidates are skipped rather than placed.
      /// </summary>
      private readonly PointD? primaryLocation;

      private readonly IInputModeContext modeContext;

      private IEnumerator<IPortCandidate> sourceEnumerator;

      /// <summary>
      /// Candidates are pulled from the source only on demand and cached. This lets several
      /// enumerators share one pass over the source.
      /// </summary>
      private readonly List<IPortCandidate> cachedCandidates = new List<IPortCandidate>();

      public CandidateSequence( IEnumerable<IPortCandidate> candidates, PointD? location,
        IInputModeContext context ) {
        modeContext = context;
        primaryLocation = location;
        sourceEnumerator = candidates.GetEnumerator();
      }

      [CanBeNull]
      private IPortCandidate GetCandidate( int idx ) {
        if(cachedCandidates.Count > idx) {
          return cachedCandidates[idx];
        }
        if(sourceEnumerator == null) {
          return null;
        }

        // Dynamic candidates are added to the cache only after being placed at the primary
        // location with WithLocation.
        while(cachedCandidates.Count <= idx && sourceEnumerator.MoveNext()) {
          IPortCandidate candidate = sourceEnumerator.Current;
          if(candidate.Validity != CandidateValidity.Dynamic) {
            cachedCandidates.Add( candidate );
          } else if(primaryLocation.HasValue) {
            cachedCandidates.Add( candidate.WithLocation( modeContext, primaryLocation.Value ) );
          }
        }

        // Once the source runs out, the enumerator is dropped, so later out-of-range requests
        // return null at once.
        if(cachedCandidates.Count <= idx) {
          sourceEnumerator = null;
          return null;
        }
        return cachedCandidates[idx];
      }

      /// <summary>
      /// Returns an enumerator that iterates through the collection.
      /// </summary>
      /// <returns>
      /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
      /// </returns>
      public IEnumerator<IPortCandidate> GetEnumerator() {
        return new CandidateEnumerator( this );
      }
      IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
      }

      private sealed class CandidateEnumerator : IEnumerator<IPortCandidate> {
        private CandidateSequence sequence;

        private IPortCandidate current;

        private int index = -1;

        public CandidateEnumerator( CandidateSequence candidateSequence ) {
          sequence = candidateSequence;
        }

        public void Dispose() {
          this.current = null;
          this.sequence = null;
        }

        public bool MoveNext() {
          ++index;
          current = sequence.GetCandidate( index );
          // A null candidate marks the end of the sequence, so the source must not contain null
          // entries.
          return current != null;
        }

        public void Reset() {
          index = -1;
          current = null;
        }
        object IEnumerator.Current {
          get {
            return Current;
          }
        }
        public IPortCandidate Current {
          get {
            return current;
          }
        }
      }
    }
    #endregion

    #region dummy edge visualizer
    private class DummyEdgeHandle : IVisualCreator {
      private readonly IEdge edge;
      private readonly EdgeCreationInputMode mode;

      public DummyEdgeHandle(IEdge dummyEdge, EdgeCreationInputMode edgeCreationInputMode) {
        edge = dummyEdge;
        mode = edgeCreationInputMode;
      }

      public Visual CreateVisual(IPaintContext ctx) {
        IEnumerable<IPortCandidate> portCandidates = mode.ShowPortCandidates
          ? mode.candidateNodes
          : EmptyEnumerable<IPortCandidate>.Instance;
        CanvasLayer container = new CanvasLayer();
        CanvasLayer candidateLayer = new CanvasLayer();
        foreach(IPortCandidate candidate in portCandidates) {
          ICanvasObjectDescriptor descriptor = candidate == mode.TargetPortCandidate
            ? mode.closestCandidateDescriptor
            : mode.candidateDescriptor;
          IVisualCreator creator = descriptor.GetVisualCreator( candidate );
          candidateLayer.Children.Add(creator.CreateVisual(ctx));
        }

        IEdgeStyle dummyEdgeStyle = edge.Style;
        IVisualCreator dummyCreator = dummyEdgeStyle.Renderer.GetVisualCreator( edge, dummyEdgeStyle );
        Visual dummyVisual = dummyCreator.CreateVisual( ctx );
        if(dummyVisual != null) {
          container.Children.Add(dummyVisual);
        }
        container.Children.Add(candidateLayer);
        return container;
      }

      public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) {
        IEnumerable<IPortCandidate> iCandidates = mode.ShowPortCandidates
          ? mode.candidateNodes
          : EmptyEnumerable<IPortCandidate>.Instance;
        CanvasLayer containerVisual = oldVisual as CanvasLayer;
        if(containerVisual == null) {
          return CreateVisual( ctx );
        }

        // the port candidate visuals are children of the last child of the container visual
        CanvasLayer candidateLayer = (CanvasLayer) containerVisual.Children[containerVisual.Children.Count - 1];
        IEnumerator<IPortCandidate> candidatesEnumerator = iCandidates.GetEnumerator();
        int index = 0;
        IList<Visual> candidateVisuals = candidateLayer.Children;

        while(index < candidateVisuals.Count && candidatesEnumerator.MoveNext()) {
          IPortCandidate candidate = candidatesEnumerator.Current;
          ICanvasObjectDescriptor descriptor = candidate == mode.TargetPortCandidate
            ? mode.closestCandidateDescriptor
            : mode.candidateDescriptor;
          // update existing candidate visuals
          Visual oldCandidateVisual = candidateVisuals[index];
          Visual newCandidateVisual = descriptor.GetVisualCreator( candidate ).UpdateVisual( ctx, oldCandidateVisual );
          if(newCandidateVisual != oldCandidateVisual) {
            candidateVisuals[index] = newCandidateVisual;
          }
          ++index;
        }

        // remove no longer used candidate visuals
        while(index < candidateVisuals.Count) {
          candidateVisuals.RemoveAt(candidateVisuals.Count - 1);
        }

        // add visuals for the remaining candidates
        while(candidatesEnumerator.MoveNext()) {
          IPortCandidate candidate = candidatesEnumerator.Current;
          ICanvasObjectDescriptor descriptor = candidate == mode.TargetPortCandidate
            ? mode.closestCandidateDescriptor
            : mode.candidateDescriptor;
          candidateVisuals.Add( descriptor.GetVisualCreator( candidate ).CreateVisual( ctx ) );
        }

        // at last we treat the dummy edge which always is the first child item
        IEdgeStyle dummyEdgeStyle = edge.Style;
        // The dummy visual exists only if the container has more than one child. CreateVisual may
        // have skipped it when the renderer returned null.
        Visual oldDummyVisual = containerVisual.Children.Count > 1 ? containerVisual.Children[0] : null;
        IVisualCreator dummyVisualCreator = dummyEdgeStyle.Renderer.GetVisualCreator( edge, dummyEdgeStyle );
        Visual newDummyVisual = dummyVisualCreator.UpdateVisual( ctx, oldDummyVisual );

        // The container is changed only when the renderer returns a different visual instance.
        // This keeps the dummy edge at index 0 and the candidate layer last.
        if(oldDummyVisual != newDummyVisual) {
          if(oldDummyVisual != null) {
            containerVisual.Children.RemoveAt( 0 );
          }
          if(newDummyVisual != null) {
            containerVisual.Children.Insert( 0, newDummyVisual );
          }
        }
        return containerVisual;
      }
    }
    #endregion

    /// <summary>
    /// Lets a comparer for a base type serve a derived item type, such as INode sorted by a
    /// PortOwnerComparer.
    /// </summary>
    private sealed class ComparerAdapter<TItem, TBase> : IComparer<TItem> where TItem : TBase {
      private readonly IComparer<TBase> comparer;

      public ComparerAdapter(IComparer<TBase> baseComparer) {
        comparer = baseComparer;
      }

      public int Compare(TItem x, TItem y) {
        return comparer.Compare( x, y );
      }
    }
  }
}
