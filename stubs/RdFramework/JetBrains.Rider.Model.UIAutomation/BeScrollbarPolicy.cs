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

    /// <summary>The policy of the flags: 1 allows the horizontal scroll bar, 2 the vertical one.</summary>
    public static explicit operator BeScrollbarPolicy(int flags) => new BeScrollbarPolicy((flags & 1) != 0, (flags & 2) != 0);
  }
}
