// Stand-in for the IDE's model's kinds of a margin around a control.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum BeMargin
  {
    None,
    Small,
    Medium,
    Large
  }
}
