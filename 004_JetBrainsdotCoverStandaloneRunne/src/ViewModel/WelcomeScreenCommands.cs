/*
 * Declares the welcome screen's routed commands as shared static instances; controls raise them,
 * and handlers attached through command bindings do the work.
 */
using System.Windows.Input;
namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public static class WelcomeScreenCommands
  {
    /// <summary>
    /// The commands get no name or owner type, so they are told apart only by reference to these
    /// fields.
    /// </summary>
    public static readonly RoutedCommand EditProfileCommand = new RoutedCommand();
    public static readonly RoutedCommand ProfileCommand = new RoutedCommand();
    public static readonly RoutedCommand LaunchNewProfile = new RoutedCommand();
    public static readonly RoutedCommand RemoveConfigurationCommand = new RoutedCommand();
    public static readonly RoutedCommand OpenRecentSnapshotCommand = new RoutedCommand();
    public static readonly RoutedCommand ExecuteMenuItemCommand = new RoutedCommand();
    public static readonly RoutedCommand RemoveRecentSnapshotCommand = new RoutedCommand();
    public static readonly RoutedCommand GoToPageCommand = new RoutedCommand();
  }
}
