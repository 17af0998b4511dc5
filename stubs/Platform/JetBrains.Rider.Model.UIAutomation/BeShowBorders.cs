// Stand-in for the IDE's model's edges of a border that are drawn.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeShowBorders
  {
    None,
    All,
    Top,
    Bottom,
    TopBottom
  }
}
