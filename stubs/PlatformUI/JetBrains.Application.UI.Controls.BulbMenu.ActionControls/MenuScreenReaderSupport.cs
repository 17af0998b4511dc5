// Stand-in for the platform's announcements of menus to a screen reader (none listens here): the text said is kept last.
namespace JetBrains.Application.UI.Controls.BulbMenu.ActionControls
{
  public static class MenuScreenReaderSupport
  {
    public static string LastAnnouncement { get; private set; }

    public static void Announce(string text, System.Windows.Rect bounds) => LastAnnouncement = text;
  }
}
