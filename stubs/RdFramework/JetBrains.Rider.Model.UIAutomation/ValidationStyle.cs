// Stand-in for the IDE's model's ways a control shows its validation.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum ValidationStyle
  {
    Icon,
    Border
  }
}
