/*
 * Describes the standalone runner to the host: main menu by id, with no toolbar, no command-line
 * help text and no single-instance behaviour flags.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerTrait : IStandaloneApplicationTrait
  {
    public RichText CommandLineHelpText { get { return null; } }

    /// <summary>
    /// Must equal MainMenuStandaloneActionGroup.Id, which holds the same literal.
    /// </summary>
    public string MainMenuActionID { get { return "DotCover.MainMenuStandalone"; } }

    public string MainToolbarActionID { get { return null; } }

    public SingleInstanceStandaloneProductBehaviorFlags SingleInstanceBehavior { get { return SingleInstanceStandaloneProductBehaviorFlags.None;} }
  }
}
