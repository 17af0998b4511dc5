// Stand-in for the platform's ways typing in a popup menu jumps to its items.
namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public enum KeyboardAccelerationFlags
  {
    Default,
    NoAcceleration
  }
}
