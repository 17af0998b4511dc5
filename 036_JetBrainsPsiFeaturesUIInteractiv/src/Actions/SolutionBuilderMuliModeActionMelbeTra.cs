/*
 * A checkable menu item that switches building to MelbeTra build. Update shows it checked when
 * MelbeTraBuildIsUsed is true, and hides and disables it when no IMelbeTraBuildSettingsManager is
 * available. Execute sets the flag to true, which makes SolBuilderBuildActions route every request
 * to the legacy runner. SolutionBuilderMuliModeActionVs reads the same flag inverted, so only one
 * of the two shows as checked.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
    [Action(typeof(Resources.Strings), "UseMelbeTraBuildActionText", Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRun), Id = 8889)]
    public class SolutionBuilderMuliModeActionMelbeTra : ICheckableAction
    {
        public bool Update(IDataContext context, CheckedActionPresentation presentation)
        {
            IMelbeTraBuildSettingsManager melbeTraBuildSettingsManager = context.TryGetComponent<IMelbeTraBuildSettingsManager>();
            if (melbeTraBuildSettingsManager == null)
            {
                presentation.Checked = false;
                presentation.Visible = false;
                return false;
            }
            presentation.Checked = melbeTraBuildSettingsManager.MelbeTraBuildIsUsed.Value;
            return true;
        }

        public void Execute(IDataContext context)
        {
            IMelbeTraBuildSettingsManager melbeTraBuildSettingsManager = context.TryGetComponent<IMelbeTraBuildSettingsManager>();
            if (melbeTraBuildSettingsManager != null)
            {
                // This only sets the flag to true and does not toggle it; switching back is done
                // by SolutionBuilderMuliModeActionVs.
                melbeTraBuildSettingsManager.MelbeTraBuildIsUsed.Value = true;
            }
        }
    }
}
