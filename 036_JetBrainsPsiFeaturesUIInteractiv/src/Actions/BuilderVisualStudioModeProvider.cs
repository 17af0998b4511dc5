/*
 * Supplies the Visual Studio builder mode as an IBuilderModeProvider: its priority, display title
 * and solution-builder flag, plus the action definition that the switch controller adds to the
 * multi-mode group.
 */
using JetBrains.Application;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class BuilderVisualStudioModeProvider : IBuilderModeProvider
  {
    private readonly IActionManager myActionManager;

    public BuilderVisualStudioModeProvider(IActionManager actionManager)
    {
      myActionManager = actionManager;
    }

    /// <summary>
    /// The controller orders providers by this value, lowest first.
    /// </summary>
    public int Priority => 10;
    public string Title => "Visual Studio".NON_LOCALIZABLE();
    public UseMsbuildSolutionBuilderFlag Mode => UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders;

    /// <summary>
    /// Looks the definition up through the action manager on every call instead of caching it.
    /// </summary>
    public IActionDefWithId GetAction()
    {
      return myActionManager.Defs.GetActionDef<SolutionBuilderMuliModeActionVs>();
    }
  }
}
