/*
 * Checks the builder switch: whether SwitchBuilder is visible, the order of the two entries in
 * BuilderMultiModeActionGroup, and how running each entry writes UseMsbuildSolutionBuilder. It
 * also checks the MelbeTraBuildIsUsed property that the build actions read.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class BuilderActionsTests
  {
    [Test]
    public void SwitchingTheBuilderChangesTheSettingAndTheMenusText()
    {
      using var ide = new BuilderSolution();
      var settings = ide.Get<IMelbeTraBuildSettingsManager>();
      var presentation = new ActionPresentation();
      // All three constructor arguments are null here; Update is given only the data context and
      // the presentation.
      Assert.That(new SwitchBuilder(null, null, null).Update(ide.Context, presentation), Is.True);
      Assert.That(presentation.Visible, Is.True);
      // The switch's menu holds both builders' entries, the IDE's first.
      var group = (IActionGroupDef) ide.Get<IActionManager>().Defs.GetActionDef<BuilderMultiModeActionGroup>();
      Assert.That(group.RawChildren, Is.EqualTo(new[] {ide.Get<IActionManager>().Defs.GetActionDef<SolutionBuilderMuliModeActionVs>(),
        ide.Get<IActionManager>().Defs.GetActionDef<SolutionBuilderMuliModeActionMelbeTra>()}));

      // Choosing the MelbeTra entry stores No in UseMsbuildSolutionBuilder.
      new SolutionBuilderMuliModeActionMelbeTra().Execute(ide.Context);
      Assert.That(ide.Settings.GetValue((SolBuilderDuoSettings s) => s.UseMsbuildSolutionBuilder), Is.EqualTo(UseMsbuildSolutionBuilderFlag.No));
      // Choosing the IDE's entry stores UseVisualStudioSolutionBuilders and turns
      // MelbeTraBuildIsUsed off, after which the MelbeTra entry reports unchecked.
      new SolutionBuilderMuliModeActionVs().Execute(ide.Context);
      Assert.That(settings.MelbeTraBuildIsUsed.Value, Is.False);
      Assert.That(ide.Settings.GetValue((SolBuilderDuoSettings s) => s.UseMsbuildSolutionBuilder), Is.EqualTo(UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders));
      var checkedPresentation = new CheckedActionPresentation();
      new SolutionBuilderMuliModeActionMelbeTra().Update(ide.Context, checkedPresentation);
      Assert.That(checkedPresentation.Checked, Is.False);
    }
  }
}
