/*
 * A popup context that anchors a popup at a point in graph coordinates. CreateLayouter converts
 * the point to view coordinates, offsets it by the control's top-left screen position, and docks
 * the popup at that fixed point.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.UI.Extensions;
using zaldaNia.jalsaTro.UI;
using zaldaNia.Canvas.Geometry.Structs;

namespace JetBrains.Diagramming.Wrapper
{
  public class JalsaTroToolWindowPopupContext : PopupWindowContext
  {
    private readonly GraphControl myGraphControl;
    private readonly PointD myCoords;

    public JalsaTroToolWindowPopupContext(GraphControl graphControl, [NotNull] Lifetime lifetime, [CanBeNull] IActionManager actionManager, PointD coords) : base(lifetime, actionManager)
    {
      myGraphControl = graphControl;
      myCoords = coords;
    }

    public override IPopupLayouter CreateLayouter(Lifetime lifetime)
    {
      // The position is computed each time a layouter is created, not in the constructor.
      var position = myGraphControl.ToViewCoordinates(myCoords);
      var screenCoords = myGraphControl.GetElementBoundsInScreenPixels();
      var showHintPoint = new System.Windows.Point(
        screenCoords.TopLeft.X + position.X,
        screenCoords.TopLeft.Y + position.Y);

      return new DockingLayouter(lifetime, new StaticAnchoringRect(lifetime, showHintPoint));
    }
  }
}
