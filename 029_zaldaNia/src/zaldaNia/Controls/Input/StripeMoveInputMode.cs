/*
 * Lets the user drag a table row or column and drop it before, after or inside another stripe,
 * possibly in a different table node. InitializeDrag records the stripe's original parent, table
 * and table node and shows a source ghost. Each HandleMove hit-tests the stripe under the pointer,
 * derives a ReparentPosition and updates the target ghost. DragFinished removes the ghosts and
 * applies the move through SetPosition inside one compound edit, while CancelDrag only clears
 * state. Applying a move captures the nodes and bends on the affected stripes, reparents through
 * the IReparentStripeHandler, reshapes the table nodes for inset changes, shifts the captured
 * content by how far each stripe moved, and grows the last leaf row or column so the table fills
 * its node. The per-drag fields are set by InitializeDrag and reset by DragFinished or CancelDrag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// A position handler that moves a <see cref="IStripe"/> to a new position or a new parent stripe.
  /// </summary>
  public class StripeMoveInputMode : IPositionHandler, IDragHandler
  {
    /// <summary>
    /// Canvas object showing the dragged stripe; created in InitializeDrag and removed when the
    /// drag finishes or is cancelled.
    /// </summary>
    private ICanvasObject sourceGhost;

    /// <summary>
    /// Offset between the drag start and the current pointer location, reset to the origin when a
    /// drag ends.
    /// </summary>
    private PointD relativeLocation;

    /// <summary>
    /// Canvas object marking the current drop target; it is replaced whenever the target stripe
    /// changes.
    /// </summary>
    private ICanvasObject targetGhost;

    /// <summary>
    /// Child context built by CreateChildContext, whose lookup is HandleLookup; it is null outside
    /// a drag.
    /// </summary>
    private IInputModeContext inputModeContext;

    private ITable originalTable;

    private INode originalTableNode;

    private IStripeHitTester hitTester;

    /// <summary>
    /// Stripe the current target ghost was created for, so UpdateTargetStripeGhost can tell whether
    /// the ghost can be reused.
    /// </summary>
    private IStripe targetGhostStripe;

    /// <summary>
    /// Parent of the moved stripe before the drag, reported in the StripeChanged event arguments.
    /// </summary>
    private IStripe originalParent;

    /// <summary>
    /// Occurs when the moved stripe has been reparented.
    /// </summary>
    public event EventHandler<StripeEventArgs> StripeChanged;

    /// <summary>
    /// Gets the current offset of the drag operation.
    /// </summary>
    public IPoint Location
    {
      // Returns the offset HandleMove last computed; it stays at the origin until the pointer
      // first moves.
      get { return relativeLocation; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StripeMoveInputMode"/> class.
    /// </summary>
    /// <param name="movedStripe">The <see cref="IStripe"/> that should be moved.</param>
    public StripeMoveInputMode([NotNull] IStripe movedStripe)
    {
      MovedStripe = movedStripe;
    }

    /// <summary>
    /// Gets the <see cref="IStripe"/> that is to be moved.
    /// </summary>
    [CanBeNull]
    public IStripe MovedStripe { get; private set; }

    /// <summary>
    /// Last position HandleMove computed; HandleLookup hands it out to lookups of a nullable
    /// ReparentPosition.
    /// </summary>
    internal ReparentPosition CurrentPosition { get; set; } = ReparentPosition.Invalid;

    /// <summary>
    /// When true, FindTarget searches whichever table lies under the pointer; otherwise it searches
    /// only the stripe's original table.
    /// </summary>
    internal bool SearchAllTables { get; set; }

    /// <summary>
    /// Gets the context of the current drag operation.
    /// </summary>
    [CanBeNull]
    protected IInputModeContext InputModeContext
    {
      get { return inputModeContext; }
    }

    /// <summary>
    /// Starts a drag operation.
    /// </summary>
    public void InitializeDrag(IInputModeContext context)
    {
      // A cleared MovedStripe, as after a finished or cancelled drag, makes this a no-op.
      if (MovedStripe != null)
      {
        IStripeCollection stripeCollection = LookupExtensions.SafeLookup<IStripeCollection>(context);
        if (stripeCollection != null)
        {
          // Registers the moved stripe with an IStripeCollection found in the context, if there is
          // one.
          stripeCollection.Add(MovedStripe);
        }
        // Must come before FindTableNode, which reads the graph from this child context.
        inputModeContext = CreateChildContext(context);
        relativeLocation = PointD.Origin;
        originalParent = StripeExtensions.GetParentStripe(MovedStripe);
        originalTable = MovedStripe.Table;
        originalTableNode = FindTableNode(originalTable);
        // Both the hit tester and the source ghost depend on the table node, so they are null when
        // no graph node holds the original table.
        hitTester = GetHitTester(originalTableNode);
        InitializeSourceGhost(context);
      }
    }

    /// <summary>
    /// Returns the IStripeHitTester registered on the table node, or null when there is no node.
    /// </summary>
    private static IStripeHitTester GetHitTester(INode tableNode)
    {
      if (tableNode != null)
      {
        return LookupExtensions.SafeLookup<IStripeHitTester>(tableNode);
      }
      return null;
    }

    /// <summary>
    /// Scans the graph's nodes in order and returns the first whose ITable lookup is this table, or
    /// null when the table, the graph or a match is missing.
    /// </summary>
    private INode FindTableNode(ITable table)
    {
      if (table == null)
      {
        return null;
      }
      IGraph graph = ContextExtensions.GetGraph(inputModeContext);
      if (graph == null)
      {
        return null;
      }
      return graph.Nodes.FirstOrDefault(node => LookupExtensions.SafeLookup<ITable>(node) == table);
    }

    /// <summary>
    /// Creates the ghost that marks the target stripe.
    /// </summary>
    [CanBeNull]
    protected virtual ICanvasObject CreateTargetGhost([NotNull] IInputModeContext context, [CanBeNull] IStripe stripe)
    {
      // No ghost is built without a stripe, a ghost provider for it, or a canvas control.
      if (stripe != null)
      {
        IStripeGhostProvider ghostProvider = LookupExtensions.SafeLookup<IStripeGhostProvider>(stripe);
        if (ghostProvider != null)
        {
          // The ghost is positioned relative to the node holding the target's table, which may
          // differ from the original table node.
          INode ghostParent = FindTableNode(stripe.Table);
          IVisualCreator ghostCreator = ghostProvider.GetGhostVisualCreator(InputModeContext, ghostParent, StripeGhostType.Target);
          if (context.CanvasControl != null)
          {
            return context.CanvasControl.InputModeGroup.AddChild(ghostCreator, CanvasObjectDescriptors.Visual);
          }
        }
      }
      return null;
    }

    /// <summary>
    /// No source ghost is shown when the moved stripe's table has no graph node.
    /// </summary>
    private void InitializeSourceGhost(IInputModeContext context)
    {
      if (originalTableNode == null)
      {
        return;
      }

      // init and show the ghost
      sourceGhost = CreateSourceGhost(context);
    }

    /// <summary>
    /// Creates the ghost that marks the moved stripe.
    /// </summary>
    [CanBeNull]
    protected virtual ICanvasObject CreateSourceGhost([NotNull] IInputModeContext context)
    {
      // Produces a Source-type ghost anchored at the original table node and adds it to the
      // canvas's input mode group.
      IStripeGhostProvider ghostProvider = LookupExtensions.SafeLookup<IStripeGhostProvider>(MovedStripe);
      if (ghostProvider != null)
      {
        IVisualCreator ghostCreator = ghostProvider.GetGhostVisualCreator(InputModeContext, originalTableNode, StripeGhostType.Source);
        if (context.CanvasControl != null)
        {
          return context.CanvasControl.InputModeGroup.AddChild(ghostCreator, CanvasObjectDescriptors.Visual);
        }
      }
      return null;
    }

    /// <summary>
    /// Moves the ghost stripe to its new position during a drag operation. 
    /// </summary>        
    public void HandleMove(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      if (MovedStripe != null)
      {
        // The offset is stored for the Location property; hit-testing below uses the absolute new
        // location.
        relativeLocation = newLocation - originalLocation;
        StripeSubregion subregion = FindTarget(newLocation);
        if (subregion == null)
        {
          // With no valid stripe under the pointer the position becomes Invalid, which hides the
          // target ghost.
          CurrentPosition = ReparentPosition.Invalid;
          targetGhost = UpdateTargetStripeGhost(context, targetGhost, null, ReparentPosition.Invalid, RectD.Empty);
          sourceGhost = UpdateSourceStripeGhost(context, sourceGhost, MovedStripe, ReparentPosition.Invalid);
          return;
        }

        INode tableNode = subregion.TableNode;
        RectD targetBounds = StripeExtensions.GetAbsoluteBounds(subregion.Stripe, tableNode, context);
        ReparentPosition position = GetReparentPosition(context, newLocation, MovedStripe, subregion, targetBounds);
        CurrentPosition = position;
        // Trims the absolute bounds to the half or inner area the drop will occupy before the
        // ghost is updated.
        targetBounds = CorrectTargetRect(targetBounds, position, subregion.Stripe);
        targetGhost = UpdateTargetStripeGhost(context, targetGhost, subregion.Stripe, position, targetBounds);
        sourceGhost = UpdateSourceStripeGhost(context, sourceGhost, MovedStripe, position);
        return;
      }
      CurrentPosition = ReparentPosition.Invalid;
    }

    /// <summary>
    /// Updates the target ghost during a drag operation.
    /// </summary>
    [CanBeNull]
    protected virtual ICanvasObject UpdateTargetStripeGhost(
      [NotNull] IInputModeContext context,
      [CanBeNull] ICanvasObject targetGhost,
      [CanBeNull] IStripe targetStripe,
      ReparentPosition position,
      RectD targetBounds)
    {
      // The same target as last time keeps its ghost; only its visibility follows whether the
      // position is valid.
      if (targetGhost != null && targetStripe == targetGhostStripe)
      {
        targetGhost.Visible = position != ReparentPosition.Invalid;
        targetGhost.Invalidate();
      }
      else
      {
        // A ghost no longer in a group has already been removed, so Remove is skipped for it.
        if (targetGhost != null && targetGhost.Group != null)
        {
          targetGhost.Remove();
        }
        targetGhost = CreateTargetGhost(context, targetStripe);
        if (targetGhost != null)
        {
          targetGhost.Visible = position != ReparentPosition.Invalid;
          targetGhost.Invalidate();
        }
      }
      // Remembered even when it is null, so a later null target reuses the current ghost.
      targetGhostStripe = targetStripe;
      return targetGhost;
    }

    /// <summary>
    /// Updates the source ghost during a drag operation.
    /// </summary>
    /// <param name="context">The current <see cref="IInputModeContext"/>.</param>
    /// <param name="sourceGhost">The ghost to update.</param>
    /// <param name="movedStripe">The <see cref="IStripe"/> to move.</param>
    /// <param name="position">The current <see cref="ReparentPosition"/>.</param>
    [CanBeNull]
    protected virtual ICanvasObject UpdateSourceStripeGhost(
      [NotNull] IInputModeContext context,
      [CanBeNull] ICanvasObject sourceGhost,
      [CanBeNull] IStripe movedStripe,
      ReparentPosition position)
    {
      // Returns the given ghost unchanged; subclasses can override this to restyle or move it.
      return sourceGhost;
    }

    /// <summary>
    /// Finds the table node under the location, either the hit node itself or its nearest ancestor
    /// with a table, then returns the first subregion of that table accepted by
    /// IsValidTargetInAnyTable. tableNode comes back null whenever no subregion can be searched.
    /// </summary>
    [CanBeNull]
    private StripeSubregion FindTargetInAnyTable(PointD location, out INode tableNode)
    {
      tableNode = null;
      if (InputModeContext == null)
      {
        return null;
      }

      IEnumerator<INode> hits = null;
      // A node hit tester in the context takes precedence; otherwise canvas elements whose user
      // object is a node are hit-tested.
      IHitTester<INode> nodeHitTester = LookupExtensions.SafeLookup<IHitTester<INode>>(InputModeContext);
      if (nodeHitTester != null)
      {
        hits = nodeHitTester.EnumerateHits(InputModeContext, location).GetEnumerator();
      }
      CanvasControl canvas = InputModeContext.CanvasControl;
      if (hits == null)
      {
        if (canvas == null)
        {
          return null;
        }
        // NodeEnumerator adapts the canvas hits to nodes; the filter guarantees each UserObject is
        // an INode.
        hits = new NodeEnumerator(canvas.HitElementsAt(InputModeContext, location, canvas.RootGroup,
          canvasObject => canvasObject.UserObject is INode).GetEnumerator());
      }

      // only the topmost hit is considered
      if (hits.MoveNext())
      {
        INode hit = hits.Current;
        if (LookupExtensions.SafeLookup<ITable>(hit) != null)
        {
          tableNode = hit;
        }
        else
        {
          // A hit node that is not itself a table is walked up its grouping ancestors until one
          // carrying a table is found, such as a node placed inside a table.
          IGraph graph = ContextExtensions.GetGraph(InputModeContext);
          if (graph != null && graph.Contains(hit))
          {
            foreach (INode ancestor in GroupingExtensions.GetGrouping(graph).GetAncestors(hit))
            {
              if (ancestor != null && LookupExtensions.SafeLookup<ITable>(ancestor) != null)
              {
                tableNode = ancestor;
                break;
              }
            }
          }
        }
      }

      if (tableNode == null)
      {
        return null;
      }
      IStripeHitTester tableHitTester = GetHitTester(tableNode);
      if (tableHitTester == null)
      {
        // A table node without a stripe hit tester cannot be searched, so it is not reported.
        tableNode = null;
        return null;
      }
      return tableHitTester.EnumerateHits(InputModeContext, location, tableNode).FirstOrDefault(IsValidTargetInAnyTable);
    }

    /// <summary>
    /// Determines the stripe subregion below the given location.
    /// </summary>
    [CanBeNull]
    protected virtual StripeSubregion FindTarget(PointD location)
    {
      // Both branches store the table node on the returned subregion, because HandleMove and
      // SetPosition read it from there.
      INode tableNode;
      if (SearchAllTables)
      {
        StripeSubregion subregion = FindTargetInAnyTable(location, out tableNode);
        if (subregion != null)
        {
          subregion.TableNode = tableNode;
        }
        return subregion;
      }

      tableNode = originalTableNode;
      // Relies on the hit tester and table node captured in InitializeDrag; only the first valid
      // subregion counts.
      StripeSubregion result = hitTester.EnumerateHits(InputModeContext, location, tableNode).FirstOrDefault(IsValidTarget);
      if (result != null)
      {
        result.TableNode = tableNode;
      }
      return result;
    }

    /// <summary>
    /// Corrects the target rectangle used to display the target ghost.
    /// </summary>
    protected virtual RectD CorrectTargetRect(RectD targetBounds, ReparentPosition position, [NotNull] IStripe targetStripe)
    {
      // Reduces the target's absolute bounds to the area the drop would take. A negative inset
      // shrinks that edge: for a row 40 high, After cuts 20 off the top and leaves the lower half,
      // while Before leaves the upper half. Child strips the stripe's own insets from the sides
      // across it. Any other stripe type or position yields an empty rectangle.
      switch (position)
      {
        case ReparentPosition.After:
          if (targetStripe is IRow)
          {
            return targetBounds.GetEnlarged(new InsetsD(0, -targetBounds.Height / 2, 0, 0));
          }
          if (targetStripe is IColumn)
          {
            return targetBounds.GetEnlarged(new InsetsD(-targetBounds.Width / 2, 0, 0, 0));
          }
          return RectD.Empty;
        case ReparentPosition.Child:
          InsetsD insets = targetStripe.Insets;
          if (targetStripe is IRow)
          {
            return targetBounds.GetEnlarged(new InsetsD(-insets.Left, 0, -insets.Right, 0));
          }
          if (targetStripe is IColumn)
          {
            return targetBounds.GetEnlarged(new InsetsD(0, -insets.Top, 0, -insets.Bottom));
          }
          return RectD.Empty;
        case ReparentPosition.Before:
          if (targetStripe is IRow)
          {
            return targetBounds.GetEnlarged(new InsetsD(0, 0, 0, -targetBounds.Height / 2));
          }
          if (targetStripe is IColumn)
          {
            return targetBounds.GetEnlarged(new InsetsD(0, 0, -targetBounds.Width / 2, 0));
          }
          return RectD.Empty;
        default:
          return RectD.Empty;
      }
    }

    /// <summary>
    /// Determines where the moved stripe would be placed relative to the target subregion.
    /// </summary>
    protected virtual ReparentPosition GetReparentPosition(
      [NotNull] IInputModeContext context,
      [NotNull] IPoint location,
      [NotNull] IStripe sourceStripe,
      [CanBeNull] StripeSubregion targetSubregion,
      RectD targetBounds)
    {
      // Returns Invalid when there is no target, no IReparentStripeHandler in the context, or the
      // handler declines to reparent the moved stripe.
      if (targetSubregion == null)
      {
        return ReparentPosition.Invalid;
      }
      IReparentStripeHandler reparentHandler = LookupExtensions.SafeLookup<IReparentStripeHandler>(context);
      if (reparentHandler == null)
      {
        return ReparentPosition.Invalid;
      }
      if (!reparentHandler.ShouldReparent(context, MovedStripe))
      {
        return ReparentPosition.Invalid;
      }

      IStripe targetStripe = targetSubregion.Stripe;
      ReparentPosition position = ReparentPosition.Invalid;
      // Dropping on the stripe body asks for a child position; dropping on a header chooses Before
      // or After by pointer location.
      if (targetSubregion.GetSubregionType() == StripeSubregionTypes.Stripe)
      {
        position = ReparentPosition.Child;
      }
      else
      {
        position = GetSiblingPosition(targetStripe, location, targetBounds, position);
      }

      IStripe newParent = StripeExtensions.GetParentStripe(targetStripe);
      // The index is worked out against the target's parent, as a sibling insertion would use it,
      // and passed to the handler's validity check.
      int index = GetInsertionIndex(MovedStripe, targetStripe, position, newParent);
      if (reparentHandler.IsValidParent(context, MovedStripe, targetSubregion.Stripe, index, position))
      {
        return position;
      }
      // Only a refused Child drop gets a second chance; a refused sibling drop is final.
      if (position != ReparentPosition.Child)
      {
        return ReparentPosition.Invalid;
      }

      // fall back to a sibling position
      ReparentPosition siblingPosition = GetSiblingPosition(targetStripe, location, targetBounds, position);
      index = GetInsertionIndex(MovedStripe, targetStripe, siblingPosition, newParent);
      if (!reparentHandler.IsValidParent(context, MovedStripe, targetSubregion.Stripe, index, siblingPosition))
      {
        return ReparentPosition.Invalid;
      }
      return siblingPosition;
    }

    /// <summary>
    /// Splits the bounds at their center along the stacking axis. For a row with top 100 and height
    /// 40 the center is 120: a pointer at y 115 gives Before, at 125 After, and exactly 120 gives
    /// Before.
    /// </summary>
    private ReparentPosition GetSiblingPosition(IStripe stripe, IPoint location, RectD bounds, ReparentPosition defaultPosition)
    {
      if (stripe is IRow)
      {
        return location.Y <= GeometryExtensions.GetCenter(bounds).Y ? ReparentPosition.Before : ReparentPosition.After;
      }
      if (stripe is IColumn)
      {
        return location.X <= GeometryExtensions.GetCenter(bounds).X ? ReparentPosition.Before : ReparentPosition.After;
      }
      return defaultPosition;
    }

    private IInputModeContext CreateChildContext(IInputModeContext context)
    {
      // Layers HandleLookup over the given context, which supplies this mode, the current
      // position, a void snap context and a node reparent handler that refuses everything.
      return InputModeContextFactory.Create(context.ParentInputMode, context, HandleLookup);
    }

    /// <summary>
    /// Cancels the drag operation.
    /// </summary>
    public void CancelDrag(IInputModeContext context, PointD originalLocation)
    {
      // A fresh child context is needed because a completed drag leaves the field null.
      inputModeContext = CreateChildContext(context);
      if (sourceGhost != null && sourceGhost.Group != null)
      {
        sourceGhost.Remove();
      }
      if (targetGhost != null && targetGhost.Group != null)
      {
        targetGhost.Remove();
      }
      targetGhostStripe = null;
      sourceGhost = null;
      relativeLocation = PointD.Origin;
      targetGhost = null;
      // MovedStripe is cleared first, so the SetPosition call below returns at once and the table
      // structure stays unchanged.
      MovedStripe = null;
      SetPosition(originalLocation);
      originalTableNode = null;
      originalTable = null;
      inputModeContext = null;
    }

    /// <summary>
    /// Finishes the drag operation and reparents the moved stripe.
    /// </summary>
    public void DragFinished(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      inputModeContext = CreateChildContext(context);
      if (sourceGhost != null && sourceGhost.Group != null)
      {
        sourceGhost.Remove();
      }
      if (targetGhost != null && targetGhost.Group != null)
      {
        targetGhost.Remove();
      }
      targetGhostStripe = null;
      // Wraps the whole reparenting, including content moves and reshapes, in one undoable unit.
      CompoundEdit edit = new CompoundEdit("Reparent Stripe", "Reparent Stripe");
      edit.Begin(InputModeContext);
      // Ghosts are removed before the move is applied, and the drop target is hit-tested again at
      // the final location.
      SetPosition(newLocation);
      edit.Commit(InputModeContext);
      sourceGhost = null;
      relativeLocation = PointD.Origin;
      targetGhost = null;
      originalTableNode = null;
      originalTable = null;
      MovedStripe = null;
      inputModeContext = null;
    }

    /// <summary>
    /// Reparents the moved stripe according to the given location.
    /// </summary>
    public void SetPosition(PointD location)
    {
      // Does nothing without a moved stripe, a valid subregion, or a position other than Invalid.
      if (MovedStripe == null)
      {
        return;
      }
      StripeSubregion subregion = FindTarget(location);
      if (subregion == null)
      {
        return;
      }
      INode tableNode = subregion.TableNode;
      // Uses the stripe's absolute layout here, while HandleMove uses GetAbsoluteBounds with the
      // context.
      RectD targetBounds = StripeExtensions.GetAbsoluteLayout(subregion.Stripe, tableNode);
      ReparentPosition position = GetReparentPosition(InputModeContext, location, MovedStripe, subregion, targetBounds);
      if (position == ReparentPosition.Child)
      {
        ReparentAsChild(subregion.Stripe, tableNode);
        return;
      }
      if (position == ReparentPosition.Before || position == ReparentPosition.After)
      {
        ReparentAsSibling(subregion.Stripe, position, tableNode);
      }
    }

    /// <summary>
    /// Moves the node's top-left by how much the table insets grew, so existing stripes keep their
    /// place, and sizes the node to the table layout. Example: if the left inset grows from 0 to
    /// 20, the new left edge is 20 further left. HandleReshape and ReshapeFinished are then called
    /// in that order.
    /// </summary>
    private static void UpdateTableNodeBounds(ITable table, IReshapeHandler reshapeHandler, RectD originalBounds, InsetsD originalInsets, IInputModeContext context)
    {
      if (reshapeHandler != null)
      {
        InsetsD insets = TableExtensions.GetInsets(table);
        PointD topLeft = originalBounds.TopLeft - new PointD(insets.Left - originalInsets.Left, insets.Top - originalInsets.Top);
        SizeD size = RectangleExtensions.GetSize(table.Layout);
        RectD newBounds = new RectD(topLeft, new SizeD(size.Width, size.Height));
        reshapeHandler.HandleReshape(context, originalBounds, newBounds);
        reshapeHandler.ReshapeFinished(context, originalBounds, newBounds);
      }
    }

    /// <summary>
    /// Reparents the moved stripe as the first child (index 0) of the target. States and reshape
    /// bounds are captured before Reparent, because the content deltas and the inset compensation
    /// compare old values with the layout after the change.
    /// </summary>
    private void ReparentAsChild(IStripe targetStripe, INode tableNode)
    {
      IReparentStripeHandler reparentHandler = LookupExtensions.SafeLookup<IReparentStripeHandler>(inputModeContext);
      if (reparentHandler == null)
      {
        return;
      }
      IDictionary<IStripe, StripeState> states = new Dictionary<IStripe, StripeState>();
      CaptureMovedStates(targetStripe, states, inputModeContext);
      ITable targetTable;
      IReshapeHandler targetReshapeHandler;
      RectD sourceBounds;
      InsetsD sourceInsets;
      RectD targetBounds;
      InsetsD targetInsets;
      IReshapeHandler sourceReshapeHandler = InitializeReshapes(targetStripe, tableNode, out targetTable, out targetReshapeHandler,
        out sourceBounds, out sourceInsets, out targetBounds, out targetInsets);
      reparentHandler.Reparent(inputModeContext, MovedStripe, targetStripe, 0, ReparentPosition.Child);
      // Raised after the structural change but before node bounds and content are adjusted.
      OnStripeChanged(new StripeEventArgs(MovedStripe, originalParent, originalTable));
      UpdateTableNodeBounds(originalTable, sourceReshapeHandler, sourceBounds, sourceInsets, inputModeContext);
      UpdateTableNodeBounds(targetTable, targetReshapeHandler, targetBounds, targetInsets, inputModeContext);
      // Content is moved along the moved stripe's axis, using the states captured for both the
      // source and the target stripes.
      MoveStripeContents(states, originalTableNode, MovedStripe, inputModeContext);
      FitTableToNode(originalTableNode, originalTable);
      FitTableToNode(tableNode, targetTable);
    }

    /// <summary>
    /// Creates a child row or column under parent at index inside one compound edit, with snapping
    /// voided and node reparenting refused, then shifts the captured content and refits the table
    /// to its node.
    /// </summary>
    internal static IStripe AddStripe(ITable table, IStripe parent, int index, double size, INode tableNode, IInputModeContext context)
    {
      IInputModeContext childContext = InputModeContextFactory.Create(context.ParentInputMode, context, (item, type) =>
      {
        if (type == typeof(SnapContext))
        {
          return SnapContext.CreateVoidInstance();
        }
        if (type == typeof(IReparentNodeHandler))
        {
          return NoReparentHandler.Instance;
        }
        return null;
      });
      CompoundEdit edit = new CompoundEdit("Add Stripe", "Add Stripe");
      edit.Begin(childContext);
      IDictionary<IStripe, StripeState> states = new Dictionary<IStripe, StripeState>();
      CaptureStates(parent, tableNode, states, childContext);
      RectD originalBounds;
      InsetsD originalInsets;
      IReshapeHandler reshapeHandler = InitializeReshape(table, tableNode, childContext, out originalBounds, out originalInsets);
      IStripe newStripe;
      // A column parent gets a child column; any other parent is cast to IRow and gets a child
      // row.
      if (parent is IColumn)
      {
        newStripe = table.CreateChildColumn((IColumn) parent, size, null, null, null, null, index);
      }
      else
      {
        newStripe = table.CreateChildRow((IRow) parent, size, null, null, null, null, index);
      }
      UpdateTableNodeBounds(table, reshapeHandler, originalBounds, originalInsets, childContext);
      MoveStripeContents(states, tableNode, newStripe, childContext);
      FitTableToNode(tableNode, table);
      edit.Commit(childContext);
      return newStripe;
    }

    /// <summary>
    /// Only grows the table: if the node is taller or wider than the table, the last leaf row or
    /// column takes the difference. Example: a node 300 high holding a table 280 high adds 20 to
    /// the last leaf row. A table larger than its node is left as it is.
    /// </summary>
    private static void FitTableToNode(INode tableNode, ITable table)
    {
      if (tableNode == null || table == null)
      {
        return;
      }
      IRectangle tableLayout = table.Layout;
      IRectangle nodeLayout = tableNode.Layout;
      double heightDifference = nodeLayout.Height - tableLayout.Height;
      double widthDifference = nodeLayout.Width - tableLayout.Width;
      if (heightDifference > 0)
      {
        IRow lastRow = StripeExtensions.GetLeafRows(table.RootRow).LastOrDefault();
        if (lastRow != null)
        {
          table.SetSize(lastRow, StripeExtensions.GetActualHeight(lastRow) + heightDifference);
        }
      }
      if (widthDifference > 0)
      {
        IColumn lastColumn = StripeExtensions.GetLeafColumns(table.RootColumn).LastOrDefault();
        if (lastColumn != null)
        {
          table.SetSize(lastColumn, StripeExtensions.GetActualWidth(lastColumn) + widthDifference);
        }
      }
    }

    /// <summary>
    /// Starts reshapes on the original table node and, only when the drop lands in a different
    /// table node, on the target node too, recording each node's bounds and table insets. The
    /// source handler is returned and everything else comes back through out parameters, with empty
    /// values where no handler exists.
    /// </summary>
    private IReshapeHandler InitializeReshapes(IStripe targetStripe, INode tableNode, out ITable targetTable,
      out IReshapeHandler targetReshapeHandler, out RectD sourceBounds, out InsetsD sourceInsets,
      out RectD targetBounds, out InsetsD targetInsets)
    {
      IReshapeHandler sourceReshapeHandler = null;
      sourceBounds = RectD.Empty;
      sourceInsets = InsetsD.Empty;
      targetReshapeHandler = null;
      targetInsets = InsetsD.Empty;
      targetBounds = RectD.Empty;
      if (originalTable != null && originalTableNode != null)
      {
        sourceInsets = TableExtensions.GetInsets(originalTable);
        sourceReshapeHandler = LookupExtensions.SafeLookup<IReshapeHandler>(originalTableNode);
        if (sourceReshapeHandler != null)
        {
          sourceReshapeHandler.InitializeReshape(InputModeContext);
          sourceBounds = GeometryExtensions.ToRectD(sourceReshapeHandler.Bounds);
        }
      }

      targetTable = null;
      // A drop inside the original table leaves targetTable null, so that node is reshaped only
      // once, through the source handler.
      if (tableNode != null && originalTableNode != tableNode)
      {
        targetTable = targetStripe.Table;
      }
      if (targetTable != null)
      {
        targetInsets = TableExtensions.GetInsets(targetTable);
        targetReshapeHandler = LookupExtensions.SafeLookup<IReshapeHandler>(tableNode);
        if (targetReshapeHandler != null)
        {
          targetReshapeHandler.InitializeReshape(InputModeContext);
          targetBounds = GeometryExtensions.ToRectD(targetReshapeHandler.Bounds);
        }
      }
      return sourceReshapeHandler;
    }

    /// <summary>
    /// Starts a reshape on the table node and returns its handler with the node's starting bounds
    /// and the table's insets; it returns null with empty values when the table, node or handler is
    /// missing.
    /// </summary>
    private static IReshapeHandler InitializeReshape(ITable table, INode tableNode, IInputModeContext context,
      out RectD originalBounds, out InsetsD originalInsets)
    {
      IReshapeHandler reshapeHandler = null;
      originalBounds = RectD.Empty;
      originalInsets = InsetsD.Empty;
      if (table != null && tableNode != null)
      {
        originalInsets = TableExtensions.GetInsets(table);
        reshapeHandler = LookupExtensions.SafeLookup<IReshapeHandler>(tableNode);
        if (reshapeHandler != null)
        {
          reshapeHandler.InitializeReshape(context);
          originalBounds = GeometryExtensions.ToRectD(reshapeHandler.Bounds);
        }
      }
      return reshapeHandler;
    }

    /// <summary>
    /// Groups the captured stripes by how far each one moved, then runs one content move per
    /// distinct offset, so content of stripes that shifted equally moves together.
    /// </summary>
    private static void MoveStripeContents(IDictionary<IStripe, StripeState> states, INode tableNode, IStripe stripe, IInputModeContext context)
    {
      bool isColumn = stripe is IColumn;
      IDictionary<PointD, ContentMove> moves = new Dictionary<PointD, ContentMove>();
      foreach (IStripe capturedStripe in states.Keys)
      {
        AddContentMove(moves, states, capturedStripe, isColumn, context);
      }
      foreach (PointD delta in moves.Keys)
      {
        MoveContent(delta, moves[delta], tableNode, context);
      }
    }

    /// <summary>
    /// Snapshots the stripes GetAllStripes yields for the moved stripe in the original table node.
    /// When the target lies in another table, it also snapshots those for the target stripe in the
    /// target table node.
    /// </summary>
    private void CaptureMovedStates(IStripe targetStripe, IDictionary<IStripe, StripeState> states, IInputModeContext context)
    {
      ITable targetTable = targetStripe.Table;
      if (targetTable == originalTable || targetTable == null)
      {
        if (originalTableNode != null)
        {
          foreach (IStripe stripe in StripeExtensions.GetAllStripes(MovedStripe))
          {
            states[stripe] = CaptureState(stripe, originalTableNode, context);
          }
        }
        return;
      }

      if (originalTableNode != null)
      {
        foreach (IStripe stripe in StripeExtensions.GetAllStripes(MovedStripe))
        {
          states[stripe] = CaptureState(stripe, originalTableNode, context);
        }
      }
      INode targetTableNode = FindTableNode(targetTable);
      if (targetTableNode != null)
      {
        foreach (IStripe stripe in StripeExtensions.GetAllStripes(targetStripe))
        {
          states[stripe] = CaptureState(stripe, targetTableNode, context);
        }
      }
    }

    /// <summary>
    /// Snapshots every stripe GetAllStripes yields for the given stripe, all relative to the same
    /// table node.
    /// </summary>
    private static void CaptureStates(IStripe stripe, INode tableNode, IDictionary<IStripe, StripeState> states, IInputModeContext context)
    {
      foreach (IStripe relatedStripe in StripeExtensions.GetAllStripes(stripe))
      {
        states[relatedStripe] = CaptureState(relatedStripe, tableNode, context);
      }
    }

    /// <summary>
    /// Works like ReparentAsChild, but inserts the moved stripe next to the target under the
    /// target's parent at an index adjusted for its own removal.
    /// </summary>
    private void ReparentAsSibling(IStripe targetStripe, ReparentPosition position, INode tableNode)
    {
      IReparentStripeHandler reparentHandler = LookupExtensions.SafeLookup<IReparentStripeHandler>(inputModeContext);
      if (reparentHandler == null)
      {
        return;
      }
      IDictionary<IStripe, StripeState> states = new Dictionary<IStripe, StripeState>();
      CaptureMovedStates(targetStripe, states, inputModeContext);
      ITable targetTable;
      IReshapeHandler targetReshapeHandler;
      RectD sourceBounds;
      InsetsD sourceInsets;
      RectD targetBounds;
      InsetsD targetInsets;
      IReshapeHandler sourceReshapeHandler = InitializeReshapes(targetStripe, tableNode, out targetTable, out targetReshapeHandler,
        out sourceBounds, out sourceInsets, out targetBounds, out targetInsets);
      IStripe newParent = StripeExtensions.GetParentStripe(targetStripe);
      int index = GetInsertionIndex(MovedStripe, targetStripe, position, newParent);
      reparentHandler.Reparent(inputModeContext, MovedStripe, newParent, index, position);
      OnStripeChanged(new StripeEventArgs(MovedStripe, originalParent, originalTable));
      UpdateTableNodeBounds(originalTable, sourceReshapeHandler, sourceBounds, sourceInsets, inputModeContext);
      UpdateTableNodeBounds(targetTable, targetReshapeHandler, targetBounds, targetInsets, inputModeContext);
      MoveStripeContents(states, originalTableNode, MovedStripe, inputModeContext);
      FitTableToNode(originalTableNode, originalTable);
      FitTableToNode(tableNode, targetTable);
    }

    /// <summary>
    /// Converts the target's index into an insertion index under the new parent, allowing for the
    /// moved stripe's removal when both share a parent. Example with a shared parent: target 2,
    /// moved 4, After gives 3; target 3, moved 1, After stays 3; Before with target 3, moved 1
    /// gives 2. Under a different parent, After always adds one.
    /// </summary>
    private static int GetInsertionIndex(IStripe movedStripe, IStripe targetStripe, ReparentPosition position, IStripe newParent)
    {
      int index = StripeExtensions.GetIndex(targetStripe);
      if (position == ReparentPosition.After)
      {
        if (newParent == StripeExtensions.GetParentStripe(movedStripe))
        {
          if (index < StripeExtensions.GetIndex(movedStripe))
          {
            index++;
          }
        }
        else
        {
          index++;
        }
      }
      if (position == ReparentPosition.Before && newParent == StripeExtensions.GetParentStripe(movedStripe))
      {
        if (index > StripeExtensions.GetIndex(movedStripe))
        {
          index--;
        }
      }
      return index;
    }

    /// <summary>
    /// Raises the <see cref="StripeChanged"/> event.
    /// </summary>
    protected virtual void OnStripeChanged([NotNull] StripeEventArgs args)
    {
      // The args carry the stripe together with its original parent and table, not the new ones.
      if (StripeChanged != null)
      {
        StripeChanged(this, args);
      }
    }

    /// <summary>
    /// Records the stripe's absolute bounds in the given table node and the nodes and bends
    /// TableContent.Collect assigns to it, so the content can be shifted after the layout changes.
    /// </summary>
    private static StripeState CaptureState(IStripe stripe, INode tableNode, IInputModeContext context)
    {
      HashSet<INode> nodes = new HashSet<INode>();
      HashSet<IBend> bends = new HashSet<IBend>();
      ICollection<IStripe> stripes = new List<IStripe> { stripe };
      TableContent.Collect(context, stripes, nodes, bends, tableNode);
      StripeState state = new StripeState
      {
        Bounds = StripeExtensions.GetAbsoluteBounds(stripe, tableNode, context),
        TableNode = tableNode
      };
      state.Bends.AddRange(bends);
      state.Nodes.AddRange(nodes);
      return state;
    }

    private static void MoveContent(PointD delta, ContentMove contentMove, INode tableNode, IInputModeContext context)
    {
      // Drives an item move handler through the usual drag sequence: prepare session, initialize
      // drag, start, move by delta, finish drag, finish session.
      ItemMoveHandler<IModelItem> moveHandler = new ItemMoveHandler<IModelItem>();
      foreach (INode node in contentMove.Nodes)
      {
        moveHandler.Add(tableNode, node);
      }
      foreach (IBend bend in contentMove.Bends)
      {
        // Bends removed from the graph since the capture are skipped.
        IGraph graph = ContextExtensions.GetGraph(context);
        if (graph != null && graph.Contains(bend))
        {
          moveHandler.Add(tableNode, bend);
        }
      }

      ItemMoveSession session = new ItemMoveSession();
      session.Prepare(context);
      moveHandler.InitializeDrag(context);
      session.Start(context);
      moveHandler.HandleMove(context, PointD.Origin, PointD.Origin + delta);
      moveHandler.DragFinished(context, PointD.Origin, PointD.Origin + delta);
      session.Finish(context);
    }

    /// <summary>
    /// Compares the stripe's current top-left with its captured one and adds its content to the
    /// move bucket for that offset. Only the stacking axis counts: a column that moved from x 100
    /// to x 160 gives the offset (60, 0). Unmoved stripes add nothing.
    /// </summary>
    private static void AddContentMove(IDictionary<PointD, ContentMove> moves, IDictionary<IStripe, StripeState> states,
      IStripe stripe, bool isColumn, IInputModeContext context)
    {
      StripeState state = states[stripe];
      // States come from the same dictionary's keys, so the lookup always finds an entry.
      if (state == null)
      {
        return;
      }
      RectD newBounds = StripeExtensions.GetAbsoluteBounds(stripe, state.TableNode, context);
      PointD oldTopLeft = state.Bounds.TopLeft;
      if (newBounds.TopLeft == oldTopLeft)
      {
        return;
      }
      PointD delta = isColumn
        ? new PointD(newBounds.TopLeft.X - oldTopLeft.X, 0)
        : new PointD(0, newBounds.TopLeft.Y - oldTopLeft.Y);
      ContentMove contentMove;
      if (!moves.TryGetValue(delta, out contentMove))
      {
        contentMove = new ContentMove();
        moves[delta] = contentMove;
      }
      contentMove.Nodes.AddRange(state.Nodes);
      contentMove.Bends.AddRange(state.Bends);
    }

    /// <summary>
    /// Accepts the stripe body or any subregion with the Header flag, provided rows are dropped on
    /// rows and columns on columns.
    /// </summary>
    private bool IsValidTargetInAnyTable(StripeSubregion subregion)
    {
      if (subregion.GetSubregionType() == StripeSubregionTypes.Stripe
          || (subregion.GetSubregionType() & StripeSubregionTypes.Header) != 0)
      {
        if (MovedStripe is IRow && subregion.Stripe is IRow)
        {
          return true;
        }
        if (MovedStripe is IColumn)
        {
          return subregion.Stripe is IColumn;
        }
        return false;
      }
      return false;
    }

    /// <summary>
    /// Same rule as IsValidTargetInAnyTable, applied to hits in the original table.
    /// </summary>
    private bool IsValidTarget(StripeSubregion subregion)
    {
      if (subregion.GetSubregionType() == StripeSubregionTypes.Stripe
          || (subregion.GetSubregionType() & StripeSubregionTypes.Header) != 0)
      {
        if (MovedStripe is IRow && subregion.Stripe is IRow)
        {
          return true;
        }
        if (MovedStripe is IColumn)
        {
          return subregion.Stripe is IColumn;
        }
        return false;
      }
      return false;
    }

    /// <summary>
    /// Answers lookups made through the child context; any other type gets null from this function.
    /// </summary>
    private object HandleLookup(object item, Type type)
    {
      if (type == typeof(SnapContext))
      {
        return SnapContext.CreateVoidInstance();
      }
      if (type == typeof(StripeMoveInputMode))
      {
        return this;
      }
      if (type == typeof(ReparentPosition?))
      {
        return CurrentPosition;
      }
      if (type == typeof(IReparentNodeHandler))
      {
        // Refuses every node reparenting, so node moves made while repositioning content leave
        // group membership unchanged.
        return NoReparentHandler.Instance;
      }
      return null;
    }

    /// <summary>
    /// Exposes canvas hit enumeration as nodes by casting each canvas object's UserObject; the
    /// caller's filter only yields objects whose user object is a node.
    /// </summary>
    private class NodeEnumerator : IEnumerator<INode>
    {
      private readonly IEnumerator<ICanvasObject> canvasObjects;

      public NodeEnumerator(IEnumerator<ICanvasObject> canvasObjects)
      {
        this.canvasObjects = canvasObjects;
      }

      public void Dispose()
      {
        canvasObjects.Dispose();
      }

      public bool MoveNext()
      {
        return canvasObjects.MoveNext();
      }

      public void Reset()
      {
        canvasObjects.Reset();
      }

      object IEnumerator.Current
      {
        get { return Current; }
      }

      public INode Current
      {
        get { return (INode) canvasObjects.Current.UserObject; }
      }
    }

    /// <summary>
    /// Node reparent handler that never recognizes a gesture, never accepts a parent and does
    /// nothing in Reparent.
    /// </summary>
    private class NoReparentHandler : IReparentNodeHandler
    {
      public static NoReparentHandler Instance = new NoReparentHandler();

      public bool IsReparentGesture(IInputModeContext context, INode node)
      {
        return false;
      }

      public bool ShouldReparent(IInputModeContext context, INode node)
      {
        return false;
      }

      public bool IsValidParent(IInputModeContext context, INode node, INode newParent)
      {
        return false;
      }

      public void Reparent(IInputModeContext context, INode node, INode newParent)
      {
      }
    }

    /// <summary>
    /// Snapshot of a stripe taken before a structural change: its absolute bounds, the table node
    /// they are relative to, and the nodes and bends it contains.
    /// </summary>
    private class StripeState
    {
      public RectD Bounds;
      public INode TableNode;
      public readonly List<INode> Nodes = new List<INode>();
      public readonly List<IBend> Bends = new List<IBend>();
    }

    /// <summary>
    /// Nodes and bends that share one movement offset and are moved in a single MoveContent call.
    /// </summary>
    private class ContentMove
    {
      public readonly List<INode> Nodes = new List<INode>();
      public readonly List<IBend> Bends = new List<IBend>();
    }
  }
}
