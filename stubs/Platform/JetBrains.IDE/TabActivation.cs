// Stand-in for the IDE's ways a tab that a navigation opens is activated.
namespace JetBrains.IDE
{
  public enum TabActivation
  {
    Activate,
    Background,
    /// <summary>The tab that has the focus keeps it.</summary>
    KEEP_CURRENT
  }
}
