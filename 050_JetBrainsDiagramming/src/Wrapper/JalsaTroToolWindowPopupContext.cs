/*
 * A popup context that anchors a popup at a world-coordinate point on a graph control.
 * CreateLayouter converts the point to view coordinates, adds the control's top-left corner in
 * screen pixels, and docks the popup to that fixed screen point.
 */
using zaldaNia.Canvas.Geometry.Structs;
using JetBrains.DataFlow;
using zaldaNia.jalsaTro.UI;
using JetBrains.Annotations;
using JetBrains.UI;
using JetBrains.UI.Avalon;
using JetBrains.UI.Extensions;

namespace JetBrains.Diagramming.Wrapper
{
  public class JalsaTroToolWindowPopupContext : PopupWindowContext
  {
    public JalsaTroToolWindowPopupContext( GraphControl graphControl, 
                                         [NotNull] Lifetime lifetime,
                                         [CanBeNull] IActionManager actionManager,
                                         PointD coords)
      : base(lifetime, actionManager)
    {
      myGraphControl = graphControl;
      myCoords = coords;
    }

    public override IPopupLayouter CreateLayouter(Lifetime lifetime)
    {
      // The conversion runs when the layouter is created, so it uses the view state current at
      // that moment.
      PointD coords = myGraphControl.WorldToView(myCoords);
      var bounds = myGraphControl.GetElementBoundsInScreenPixels();
      var anchor = new System.Windows.Point( bounds.TopLeft.X + coords.X, bounds.TopLeft.Y  + coords.Y );
      return new DockingLayouter(lifetime, new StaticAnchoringRect(lifetime, anchor));
    }

    private readonly GraphControl myGraphControl;
    private readonly PointD myCoords;
  }
}
