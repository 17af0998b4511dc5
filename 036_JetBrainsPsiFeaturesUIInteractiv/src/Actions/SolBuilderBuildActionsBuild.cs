/*
 * Registers two build actions on the SolBuilderBuildActions base. One has id SolBuilderDuo.Build
 * and numeric Id 524 and overrides the Visual Studio build command. The other is registered as
 * Build with Id 4408 and has no override.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  [ActionAttribute("SolBuilderDuo.Build",
    typeof(Strings), nameof(Strings.BuildActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoBuild),
    Id = 524)]
  [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:882)")] // ID_VS_BUILD
  public class SolBuilderBuildActionsBuild : SolBuilderBuildActions {
    public SolBuilderBuildActionsBuild() : base("SolBuilderDuo.Build", true) {
    }
  }

  [ActionAttribute("Build",
    typeof(Strings), nameof(Strings.BuildActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoBuild),
    Id = 4408)]
  public class SolBuilderBuildActionsBuildRs : SolBuilderBuildActions {
    /// <summary>
    /// Passes the same identifier as the class above but false as the second argument. This is the
    /// variant that BuildTargetsActionsGroupRunOrCancel takes.
    /// </summary>
    public SolBuilderBuildActionsBuildRs() : base("SolBuilderDuo.Build", false) {
    }
  }
}
