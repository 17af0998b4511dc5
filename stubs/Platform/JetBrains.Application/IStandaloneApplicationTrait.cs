// Stand-in for the platform's description of a standalone application to its host: its command-line help, its main
// menu and toolbar, and what starting it a second time does.
using JetBrains.UI.RichText;

namespace JetBrains.Application
{
  public interface IStandaloneApplicationTrait
  {
    RichText CommandLineHelpText { get; }

    /// <summary>The id of the main menu's action group; null for none.</summary>
    string MainMenuActionID { get; }

    string MainToolbarActionID { get; }

    SingleInstanceStandaloneProductBehaviorFlags SingleInstanceBehavior { get; }
  }
}
