// Stand-in for the IDE's model's direction in which a grid lays out its elements.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum GridOrientation
  {
    Horizontal,
    Vertical
  }
}
