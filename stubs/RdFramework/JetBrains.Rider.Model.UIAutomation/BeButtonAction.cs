// Stand-in for the IDE's model of a button's action (the IDE's UI, not rebuilt): the click that the frontend fires.
using JetBrains.Collections.Viewable;
using JetBrains.Core;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeButtonAction
  {
    public Signal<Unit> Click { get; } = new Signal<Unit>();
  }
}
