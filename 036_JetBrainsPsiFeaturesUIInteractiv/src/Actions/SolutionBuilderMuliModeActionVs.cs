/*
 * A checkable menu item that switches away from MelbeTra build. Update shows it checked when
 * MelbeTraBuildIsUsed is false, and hides and disables it when no IMelbeTraBuildSettingsManager is
 * available. Execute clears the flag, so overridden SolBuilderBuildActions forward to the next
 * handler again. SolutionBuilderMuliModeActionMelbeTra reads the same flag, so only one of the two
 * shows as checked.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
    [Action(typeof(Resources.Strings), "UseVSBuildActionText", Icon = typeof (SolBuilderDuoThemedIcons.VsShortcutOptionsPage), Id = 4188)]
    public class SolutionBuilderMuliModeActionVs : ICheckableAction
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
            presentation.Checked = !melbeTraBuildSettingsManager.MelbeTraBuildIsUsed.Value;
            return true;
        }

        public void Execute(IDataContext context)
        {
            IMelbeTraBuildSettingsManager melbeTraBuildSettingsManager = context.TryGetComponent<IMelbeTraBuildSettingsManager>();
            if (melbeTraBuildSettingsManager != null)
            {
                // This only clears the flag and does not toggle it;
                // SolutionBuilderMuliModeActionMelbeTra sets it back to true.
                melbeTraBuildSettingsManager.MelbeTraBuildIsUsed.Value = false;
            }
        }
    }
}
