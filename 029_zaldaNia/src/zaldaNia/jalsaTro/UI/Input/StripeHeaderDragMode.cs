/*
 * Drags a stripe by its header with the stripe's own position handle in place of the mode's usual
 * one, then puts the previous handle back when the drag finishes or is cancelled. StartDrag
 * hit-tests the press point for a header and swaps the handle before the base drag begins.
 */
namespace zaldaNia.jalsaTro.UI.Input
{
  using Canvas;
  using Canvas.Geometry.Structs;
  using Canvas.Input;
  using zaldaNia.jalsaTro.UI.Model;
  using System.Linq;
  using zaldaNia.jalsaTro.UI.Drawing;
  using Support;
  using Support.Extensions;

  public class StripeHeaderDragMode : MoveInputMode
  {
    /// <summary>
    /// Written only when StartDrag finds a stripe handle to swap in.
    /// </summary>
    private IPositionHandle oldPositionHandler;

    protected override void CancelDrag(Transition t)
    {
      base.CancelDrag(t);
      PositionHandler = oldPositionHandler;
    }

    protected override void StartDrag(Transition t)
    {
      PointD pointerLocationInModel = LastEventLocation;
      var highlight = RetrieveHighlight(pointerLocationInModel);
      if (highlight != null)
      {
        var stripePositionHandler = LookupExtensions.Get<IPositionHandle>(highlight.Stripe);
        if (stripePositionHandler != null)
        {
          // if the stripe has its own position handler, use that one while dragging
          this.oldPositionHandler = PositionHandler;
          PositionHandler = stripePositionHandler;
        }
      }
      // The swap has to happen before base.StartDrag so that the base drag uses the stripe's
      // handle.
      base.StartDrag(t);
    }

    protected override void FinishDrag(Transition t)
    {
      base.FinishDrag(t);
      // Recomputes the canvas content bounds after the move, but only if the command can run on
      // this canvas.
      if (CanvasControl.UpdateContentRectCommand.CanExecute(null, Canvas))
      {
        CanvasControl.UpdateContentRectCommand.Execute(null, Canvas);
      }
      PositionHandler = oldPositionHandler;
    }

    private LabelStripeBinding RetrieveHighlight(PointD queryLocation)
    {
      INode node = StripeSelectionInputMode.FindNodeAt(Canvas, InputModeContext, queryLocation);
      if (node != null)
      {
        var hitTester = LookupExtensions.Get<TableHitTester>(node);
        ICanvasContext canvasContext = GetCanvasContext();
        if (hitTester != null)
        {
          // The first hit whose Subregion flags include Header is returned. With no node, no
          // tester or no header hit, the result is null and StartDrag swaps no handle.
          return hitTester.EnumerateHits(canvasContext, queryLocation, node).FirstOrDefault(h => (h.Subregion & StripeHitParts.Header) != StripeHitParts.None);
        }
      }
      return null;
    }
  }
}
