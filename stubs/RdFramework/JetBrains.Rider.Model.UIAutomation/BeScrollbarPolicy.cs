// Stand-in for the IDE's model of the scroll bars a panel may show.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeScrollbarPolicy
  {
    public BeScrollbarPolicy(bool allowHorizontalScrollbars, bool allowVerticalScrollbars)
    {
      AllowHorizontalScrollbars = allowHorizontalScrollbars;
      AllowVerticalScrollbars = allowVerticalScrollbars;
    }

    public bool AllowHorizontalScrollbars { get; }

    public bool AllowVerticalScrollbars { get; }
  }
}
