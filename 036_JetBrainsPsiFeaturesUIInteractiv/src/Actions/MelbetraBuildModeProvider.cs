/*
 * Registers a shell component that offers a solution builder mode with priority 20 and the fixed
 * title "MelbeTra", marked non-localizable, and whose mode reports
 * UseMsbuildSolutionBuilderFlag.No.
 */
using JetBrains.Application;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  [ShellComponent(default(Instantiation))]
  public class MelbetraBuildModeProvider : IBuilderModeProvider {
    private readonly IActionManager myActionManager;

    public MelbetraBuildModeProvider(IActionManager actionManager) {
      this.myActionManager = actionManager;
    }

    public int Priority => 20;
    public string Title => "MelbeTra".NON_LOCALIZABLE();

    public UseMsbuildSolutionBuilderFlag Mode => UseMsbuildSolutionBuilderFlag.No;

    /// <summary>
    /// The mode's action definition is looked up in the injected action manager on every call, not
    /// cached.
    /// </summary>
    public JetBrains.Application.UI.ActionsRevised.Loader.IActionDefWithId GetAction() {
      return myActionManager.Defs.GetActionDef<SolutionBuilderMuliModeActionMelbeTra>();
    }
  }
}
