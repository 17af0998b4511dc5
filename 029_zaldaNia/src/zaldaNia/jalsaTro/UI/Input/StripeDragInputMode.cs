using System;
using System.Windows;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides drag and drop feedback for <see cref="IStripe"/>s.
  /// </summary>
  /// <remarks>
  /// While a stripe is dragged over the canvas, a <see cref="StripeReparentMode2"/> determines the drop target
  /// and, if <see cref="ShowStripePreview"/> is set, a preview of the dragged stripe is shown at the mouse location.
  /// The bounds of the preview can be customized by overriding the <see cref="CreatePreviewBounds"/> method.
  /// </remarks>
  public class StripeDragInputMode : DragDropBehavior
  {
    /// <summary>
    /// Created on drag enter and cleared on drop, cancel or leave; every handler that uses it
    /// checks for null first, except RaiseDragOver.
    /// </summary>
    private StripeReparentMode2 reparentMode;
    private PointD startLocation;
    /// <summary>
    /// Stays null when ShowStripePreview is off, which makes SetMousePosition skip UpdatePreview.
    /// </summary>
    private INode previewNode;
    private ICanvasObjectGroup previewGroup;
    private IStripe dropStripe;
    private ITable previewTable;
    private IGraph previewGraph;
    private ICanvasObject previewObject;

    /// <summary>
    /// Occurs when the dragged stripe has been placed in a table.
    /// </summary>
    public event EventHandler<ItemEventArgs<IStripe>> StripeCreated;

    /// <summary>
    /// Creates a new instance that accepts <see cref="IStripe"/>s as drop data.
    /// </summary>
    public StripeDragInputMode() : base(typeof(IStripe))
    {
    }

    #region StripeReparentHandler stuff

    // Custom reparent handler that wraps the stripe before it is reparented.
    private class StripeReparentHandler : IStripeReparentHandler
    {
      private readonly IStripeReparentHandler wrapped;
      private readonly StripeDragInputMode owner;

      /// <summary>
      /// The wrapped handler comes from the caller's context, so the original validation rules
      /// still apply while the stripe actually inserted is swapped out.
      /// </summary>
      public StripeReparentHandler(IStripeReparentHandler wrapped, StripeDragInputMode owner)
      {
        this.wrapped = wrapped;
        this.owner = owner;
      }

      #region IStripeReparentHandler Members

      /// <summary>
      /// Always returns <see langword="true"/>
      /// </summary>
      public bool CanReparent(IInputModeContext context, IStripe stripe)
      {
        // Any stripe may be picked up, because the dropped stripe comes from outside the table and
        // the wrapped handler might reject it.
        return true;
      }

      public bool IsValidParent(IInputModeContext context, IStripe stripe, IStripe newParent, int index, ReparentGesture gesture)
      {
        return wrapped.IsValidParent(context, stripe, newParent, index, gesture);
      }

      public void Reparent(IInputModeContext context, IStripe movedStripe, IStripe newParent, int index, ReparentGesture gesture)
      {
        // The dragged stripe is never inserted itself; a new stripe is built from it, and a null
        // result means nothing is reparented.
        IStripe stripe = owner.ResolveReparentedStripe(context, newParent, movedStripe, index, gesture);
        if (stripe != null)
        {
          wrapped.Reparent(context, stripe, newParent, index, gesture);
        }
      }

      #endregion
    }

    // Provides the wrapping reparent handler to the drag context.
    private sealed class ReparentHandlerProvider
    {
      public StripeDragInputMode owner;
      public IInputModeContext context;

      /// <summary>
      /// Only the reparent handler is supplied; returning null for other types lets other services
      /// fall through to the wrapped context.
      /// </summary>
      public object GetService(object item, Type type)
      {
        if (type != typeof(IStripeReparentHandler))
        {
          return null;
        }
        // The wrapped handler is looked up again on each call, so it always belongs to the context
        // of the current drag step.
        return new StripeReparentHandler(context.Get<IStripeReparentHandler>(), owner);
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether a preview of the dragged stripe should be shown during dragging.
    /// </summary>
    public bool ShowStripePreview { get; set; } = true;

    #endregion

    #region Public methods

    #region Drag & Drop Handling

    /// <inheritdoc />
    public override void Cancel()
    {
      if (reparentMode != null)
      {
        // Passing the start location tells the reparent mode to undo any move it previewed.
        reparentMode.CancelDrag(GetContext(InputModeContext), startLocation);
      }
      reparentMode = null;
      // Remove runs after CancelDrag so the preview graph is cleared only once the reparent mode
      // is done with it.
      Remove();
      base.Cancel();
    }

    /// <summary>
    /// Creates the context for the reparent mode that supplies the wrapping <see cref="IStripeReparentHandler"/>.
    /// </summary>
    private IInputModeContext GetContext(IInputModeContext context)
    {
      ReparentHandlerProvider provider = new ReparentHandlerProvider();
      provider.context = context;
      provider.owner = this;
      // Each call wraps the current InputModeContext anew, so the lookup always gives the wrapping
      // handler instead of the plain one.
      return InputModeContext2.Create(provider.context.ParentInputMode, provider.context, new LookupHandler(provider.GetService));
    }

    /// <summary>
    /// Creates the stripe that is actually inserted when the <paramref name="movedStripe"/> is moved to the <paramref name="newParent"/> stripe.
    /// </summary>
    /// <remarks>
    /// Overwrite this method and return a different stripe in order to customize the resizing behavior.
    /// </remarks>
    /// <param name="context">The current input mode context.</param>
    /// <param name="newParent">The parent of the moved stripe after the operation.</param>
    /// <param name="movedStripe">The stripe that will be moved to the new parent.</param>
    /// <param name="index">The index of the moved stripe in the new parent.</param>
    /// <param name="gesture">The reparent gesture.</param>
    /// <returns>The stripe that will be used internally or <see langword="null"/>.</returns>
    [CanBeNull]
    protected virtual IStripe ResolveReparentedStripe(IInputModeContext context, [NotNull] IStripe newParent,
      [NotNull] IStripe movedStripe, int index, ReparentGesture gesture)
    {
      ITable table = newParent.Table;
      IStripe result = null;
      // A stripe that is neither a row nor a column gives a null result, and Reparent then does
      // nothing.
      if (movedStripe is TableRow)
      {
        TableRow parentRow = (TableRow) newParent;
        double height;
        // Dropping beside a stripe, or into a root stripe, keeps the target's size. Dropping into
        // a non-root stripe makes the child fill that parent.
        if (gesture != ReparentGesture.AddChild || StripeExtensions.IsRootStripe(newParent))
        {
          // no resize of the drop target
          height = table.RowDefaults.Size;
        }
        else
        {
          // the new row fills the parent row
          double vertInsets = newParent.Insets.VerticalInsets;
          // Parent insets are taken off so the child fits inside them. For example, a required
          // height of 120 with vertical insets of 20 gives a child of 100.
          height = StripeExtensions.GetRequiredHeight(parentRow) - vertInsets;
        }
        result = TableExtensions.AddRow(table, parentRow, index, height);
      }
      else if (movedStripe is TableColumn)
      {
        TableColumn parentColumn = (TableColumn) newParent;
        double width;
        if (gesture != ReparentGesture.AddChild || StripeExtensions.IsRootStripe(newParent))
        {
          // no resize of the drop target
          width = table.ColumnDefaults.Size;
        }
        else
        {
          // the new column fills the parent column
          double horizInsets = newParent.Insets.HorizontalInsets;
          width = StripeExtensions.GetRequiredWidth(parentColumn) - horizInsets;
        }
        result = TableExtensions.AddColumn(table, parentColumn, index, width);
      }
      return result;
    }

    /// <summary>
    /// Called when the stripe has been dropped.
    /// </summary>
    /// <param name="e">The drag event arguments.</param>
    protected override void RaiseDragDropped(DragEventArgs e)
    {
      // Without a stripe, RaiseDragEntered set no reparent mode and no effect, so the drop is
      // ignored and the base is not notified.
      if (dropStripe != null)
      {
        if (reparentMode != null)
        {
          // DragFinished makes the reparent permanent; the wrapping handler then builds the real
          // stripe and StripeChanged raises StripeCreated.
          reparentMode.DragFinished(GetContext(InputModeContext), startLocation, DropLocation);
        }

        reparentMode = null;
        Remove();
        // The content rect is updated after the preview is removed, so the preview node's bounds
        // cannot enlarge it.
        if (CanvasControl.UpdateContentRectCommand.CanExecute(null, Canvas))
        {
          CanvasControl.UpdateContentRectCommand.Execute(null, Canvas);
        }
        base.RaiseDragDropped(e);
      }
    }

    /// <summary>
    /// Removes the visual feedback.
    /// </summary>
    private void Remove()
    {
      if (previewGraph != null)
      {
        // previewObject and previewGroup are assumed set whenever previewGraph is, since
        // CreatePreview sets them together.
        previewObject.Remove();
        // When the stripe already belongs to a table, previewTable is that table, so clearing the
        // preview graph removes only the preview node.
        GraphExtensions.Clear(previewGraph);
        if (previewGroup != null)
        {
          previewGroup.Remove();
        }

        previewTable = null;
        previewNode = null;
        previewGraph = null;
      }
    }

    /// <summary>
    /// Cancels the drag when the mouse leaves the canvas.
    /// </summary>
    protected override void RaiseDragLeft(DragEventArgs e)
    {
      if (reparentMode != null)
      {
        // Leaving the canvas cancels the drag in full; entering again starts a new reparent mode
        // from the current location.
        reparentMode.CancelDrag(GetContext(InputModeContext), startLocation);
      }
      reparentMode = null;
      Remove();
      base.RaiseDragLeft(e);
    }
    #endregion

    /// <summary>
    /// Gets the stripe that is dragged.
    /// </summary>
    /// <returns>The <see cref="IStripe"/> in the drop data or <see langword="null"/>.</returns>
    [CanBeNull]
    protected virtual IStripe GetDropStripe()
    {
      return DropData as IStripe;
    }

    /// <summary>
    /// Called when the drag enters the canvas.
    /// </summary>
    /// <param name="e">The drag event args.</param>
    protected override void RaiseDragEntered(DragEventArgs e)
    {
      dropStripe = GetDropStripe();
      if (dropStripe == null)
      {
        // Rejecting here means no reparent mode is created, and RaiseDragOver, which uses
        // reparentMode without a check, must not be reached for this drag.
        e.Effects = DragDropEffects.None;
        return;
      }

      // Dropped stripes come from outside the canvas graph, so moving them into a different table
      // has to be allowed.
      reparentMode = new StripeReparentMode2(dropStripe) { ReparentToDifferentTableAllowed = true };
      reparentMode.StripeChanged += OnStripeChanged;
      reparentMode.InitializeDrag(GetContext(InputModeContext));
      // Keeping the start location lets cancel move the stripe back to where it started.
      startLocation = reparentMode.Location.ToPointD();

      base.RaiseDragEntered(e);

      // show the preview - if requested
      if (ShowStripePreview)
      {
        previewNode = null;
        if (Canvas is GraphControl)
        {
          // On a GraphControl the preview goes into the input mode group so it is drawn with the
          // other input feedback.
          previewGroup = Canvas.CreateGroupIn(((GraphControl)Canvas).InputModeGroup);
        }
        else
        {
          previewGroup = Canvas.CreateGroup();
        }
        previewObject = CreatePreview();
        // The preview is placed at once, so it does not appear at the origin before the first
        // mouse move.
        UpdatePreview(MousePosition.ToPointD());
      }
    }

    /// <summary>
    /// Updates the drop effect while dragging over the canvas.
    /// </summary>
    protected override void RaiseDragOver(DragEventArgs e)
    {
      base.RaiseDragOver(e);
      // The copy or move cursor appears only while the reparent mode has found a valid gesture.
      e.Effects = reparentMode.LastGesture != ReparentGesture.Invalid ? DragDropEffect : DragDropEffects.None;
    }

    /// <summary>
    /// Creates the preview node for the table of the dragged stripe and adds its visual to the canvas.
    /// </summary>
    private ICanvasObject CreatePreview()
    {
      previewGraph = new DefaultGraph();
      previewTable = CreatePreviewTable();
      // The node takes the table's layout size, so the preview matches how big the table is.
      previewNode = previewGraph.CreateNode(RectangleExtensions.ToRectD(previewTable.Layout),
        ServiceRegistry.GetDefault().GetTableNodeStyleFactory().Invoke(previewTable), null);

      return Canvas.Add(previewNode.Style.Renderer.GetVisualCreator(previewNode, previewNode.Style), CanvasStyleDescriptor.Instance, previewGroup);
    }

    /// <summary>
    /// Creates the table that is shown as preview of the dragged stripe.
    /// </summary>
    /// <remarks>
    /// If the stripe doesn't belong to a table, a new table is created that holds a copy of the stripe.
    /// </remarks>
    protected virtual ITable CreatePreviewTable()
    {
      ITable table = dropStripe.Table;
      if (table != null)
      {
        return table;
      }

      table = new DefaultTable();
      if (dropStripe is IRow)
      {
        IRow row = (IRow) dropStripe;
        table.AddRow(table.RootRow, 0, StripeExtensions.GetRequiredHeight(row), row.MinimumSize, row.Insets, row.Style, row.Tag);
        // The 300 wide helper column gives the lone row a visible width. It has no style and no
        // insets, so only the row is drawn.
        IColumn column = TableExtensions.AddColumn(table, 300d, VoidNodeStyle.Instance);
        table.SetStripeInsets(column, new InsetsD());
      }
      else if (dropStripe is IColumn)
      {
        IColumn column = (IColumn) dropStripe;
        table.AddColumn(table.RootColumn, 0, StripeExtensions.GetRequiredWidth(column), column.MinimumSize, column.Insets, column.Style, column.Tag);
        // The 300 high helper row does the same for a lone column.
        IRow row = TableExtensions.AddRow(table, 300d, VoidNodeStyle.Instance);
        table.SetStripeInsets(row, new InsetsD());
      }

      return table;
    }

    /// <summary>
    /// Called when the reparent mode placed the stripe.
    /// </summary>
    private void OnStripeChanged(object sender, ItemEventArgs<IStripe> args)
    {
      RaiseStripeCreated(args);
    }

    /// <summary>
    /// Moves the dragged stripe and its preview to the mouse location.
    /// </summary>
    protected override void SetMousePosition(PointD coordinates)
    {
      if (reparentMode != null)
      {
        // The reparent mode is moved before the base class updates the mouse position, so gesture
        // feedback keeps up with the pointer.
        reparentMode.HandleMove(GetContext(InputModeContext), startLocation, coordinates);
      }
      base.SetMousePosition(coordinates);
      if (previewNode != null)
      {
        UpdatePreview(coordinates);
      }
    }

    /// <summary>
    /// Raises the <see cref="StripeCreated"/> event.
    /// </summary>
    protected virtual void RaiseStripeCreated([NotNull] ItemEventArgs<IStripe> args)
    {
      if (StripeCreated != null)
      {
        StripeCreated(this, args);
      }
    }

    /// <summary>
    /// Sets the bounds of the preview node.
    /// </summary>
    private void UpdatePreview(PointD location)
    {
      previewGraph.SetBounds(previewNode, GetPreviewBounds(location));
      if (Canvas != null)
      {
        Canvas.Invalidate();
      }
    }

    private RectD GetPreviewBounds(PointD location)
    {
      return CreatePreviewBounds(location, previewNode.Layout.GetSize());
    }

    /// <summary>
    /// Factory method for providing the bounds of the preview node.
    /// </summary>
    /// <param name="mouseLocation">The location of the mouse.</param>
    /// <param name="size">The size of the preview node.</param>
    /// <returns>The bounds of the preview node</returns>
    protected virtual RectD CreatePreviewBounds(PointD mouseLocation, SizeD size)
    {
      // By default the mouse sits at the preview's top-left corner; override this to center it or
      // offset it.
      return new RectD(mouseLocation, size);
    }
    #endregion
  }
}
