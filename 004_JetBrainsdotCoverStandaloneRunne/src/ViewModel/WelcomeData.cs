/*
 * Holds the logo, texts and title alignment for a welcome screen, all set once in the constructor.
 */
using System.Windows;
using JetBrains.UI.Icons;
namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public class WelcomeData
  {
    /// <summary>
    /// Only the logo, title and subtitle are required; the button title, list heading and title
    /// alignment fall back to "Profile", "Recently Profiled Configurations" and left.
    /// </summary>
    public WelcomeData(IconId logo, string title, string subtitle,
      string profileButtonTitle = "Profile",
      string historyListTitle = "Recently Profiled Configurations",
      TextAlignment titleAlignment = TextAlignment.Left)
    {
      Subtitle = subtitle;
      Title = title;
      Logo = logo;
      ProfileButtonTitle = profileButtonTitle;
      HistoryListTitle = historyListTitle;
      TitleAlignment = titleAlignment;
    }

    public IconId Logo { get; private set; }
    public string Title { get; private set; }
    public string Subtitle { get; private set; }

    public string ProfileButtonTitle { get; private set; }
    public string HistoryListTitle { get; private set; }

    public TextAlignment TitleAlignment { get; private set; }
  }
}
