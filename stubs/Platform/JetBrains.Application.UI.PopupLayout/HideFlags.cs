// Stand-in for the IDE's reasons to hide a popup window.
namespace JetBrains.Application.UI.PopupLayout
{
  [System.Flags]
  public enum HideFlags
  {
    None = 0,
    Escape = 1,
    Deactivated = 2,
    Scrolling = 4,
    All = Escape | Deactivated | Scrolling,
    FadeAnimation = 8,
    DeactiveOwnerOnClose = 16,
    Default = All | FadeAnimation,
    HideOnApplicationDeactivation = 32
  }
}
