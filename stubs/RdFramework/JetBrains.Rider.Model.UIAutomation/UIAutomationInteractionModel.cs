// Stand-in for the IDE's model of its UI automation's interaction (the IDE's UI, not rebuilt): the balloon, popup and UI
// element shown now (none when null), and the dialogs open.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class UIAutomationInteractionModel
  {
    public IViewableProperty<BeBalloon> CurrentBalloon { get; } = new ViewableProperty<BeBalloon>();

    public IViewableProperty<BePopup> CurrentPopup { get; } = new ViewableProperty<BePopup>();

    public IViewableProperty<BeControl> CurrentUIElement { get; } = new ViewableProperty<BeControl>();

    public IViewableList<BeDialog> ActiveDialogs { get; } = new ViewableList<BeDialog>();
  }
}
