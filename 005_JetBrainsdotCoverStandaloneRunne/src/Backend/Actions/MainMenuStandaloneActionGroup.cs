/*
 * Defines the standalone main menu as nested action groups. Each group's contents are given by its
 * constructor parameters, and the constructor bodies are empty. The main menu holds a File group
 * and a Help group. The File group holds the coverage provider group, options, settings layers and
 * Exit, split by two separators.
 */
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Actions
{
  [ActionGroup(Id)]
  internal class MainMenuStandaloneActionGroup : IAction
  {
    /// <summary>
    /// StandaloneRunnerTrait returns this same string as its MainMenuActionID, so the two must be
    /// changed together.
    /// </summary>
    public const string Id = "DotCover.MainMenuStandalone";

    public MainMenuStandaloneActionGroup(FileStandaloneActionGroup fileStandaloneActionGroup,
      HelpStandaloneActionGroup helpStandaloneActionGroup)
    {
      
    }
  }

  /// <summary>
  /// Inserted with the BeforeWith style; the ampersand makes F the access key of the File menu.
  /// </summary>
  [ActionGroup(ActionGroupInsertStyles.BeforeWith, Text = "&File",
               Id = 8955)]
  internal class FileStandaloneActionGroup : IAction
    {
      public FileStandaloneActionGroup(CoverageProviderActionGroup coverageProviderActionGroup,
        Separator separator, JetBrains.Application.UI.Options.Actions.ShowOptionsAction showOptionsAction,
        JetBrains.Application.UI.Options.ShowSettingsLayersDialogAction showSettingsLayersDialogAction,
        Separator separator2, JetBrains.dotCover.StandaloneRunner.Backend.Components.ExitApplicationAction exitApplicationAction)
      {
        
      }
    }
}
