/*
 * Registers two rebuild actions on the SolBuilderBuildActions base. One has id
 * SolBuilderDuo.Rebuild and numeric Id 525 and overrides the Visual Studio rebuild command. The
 * other is registered as Rebuild with Id 7132 and has no override.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  [ActionAttribute("SolBuilderDuo.Rebuild",
    typeof(Strings), nameof(Strings.RebuildActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRebuild),
    Id = 525)]
  [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:883)")] // ID_VS_REBUILD
  public class SolBuilderBuildActionsReBuild : SolBuilderBuildActions {
    public SolBuilderBuildActionsReBuild() : base("SolBuilderDuo.Rebuild", true) {
    }
  }

  [ActionAttribute("Rebuild",
    typeof(Strings), nameof(Strings.RebuildActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRebuild),
    Id = 7132)]
  public class SolBuilderBuildActionsReBuildRs : SolBuilderBuildActions {
    /// <summary>
    /// Uses the same identifier as the class above with false as the second argument. This is the
    /// variant that BuildTargetsActionsGroupRunOrCancel takes.
    /// </summary>
    public SolBuilderBuildActionsReBuildRs() : base("SolBuilderDuo.Rebuild", false) {
    }
  }
}
