/*
 * Shows a modal dialog for changing one inspection's severity and writes the chosen severity to
 * the settings store. The work is handed to the shell lock service under the text control's
 * lifetime. The dialog is built from the settings manager's current configurable severity and the
 * severity item's title and analysis mode. On confirmation, the value goes to either the file's
 * settings store or the layer picked in the dialog.
 */
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Intentions.Options;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Options
{
    [SolutionComponent]
    public class WpfConfigurableSeverityChangeWindowProvider : IConfigurableSeverityChangeWindowProvider
    {
        public void ShowSeverityWindow(HighlightingSettingsManager settingsManager, IPsiSourceFile sourceFile,
            string severityId, IUIApplicationSimple uiApplication, ISolution solution, ITextControl textControl)
        {
            // Passing the text control's lifetime ties the queued action to that editor, and all
            // dialog work below happens inside the action.
            solution.GetComponent<IShellLocks>().ExecuteOrQueueReadLock(textControl.Lifetime, "QueueTheAction", () =>
            {
                // The dialog's lifetime is nested in the solution-close lifetime, so closing the
                // solution also ends it; the finally block terminates it even if showing or saving
                // throws.
                var definition = Lifetime.Define(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime);
                var dialogLifetime = definition.Lifetime;
                try
                {
                    var dialog = new ChangeInspectionSeverityDialog(dialogLifetime);
                    var severityItem = settingsManager.TryGetSeverityItem(severityId);
                    // The initial severity is read through a lazy settings store that also takes
                    // editorconfig into account, so the dialog starts from the value in effect for
                    // this file.
                    dialog.Severity = settingsManager.GetConfigurableSeverity(severityId, sourceFile,
                        sourceFile.GetLazySettingsStoreWithEditorConfig(solution));
                    dialog.SeverityOptionsTitle = string.Format($"{severityItem.FullTitle}:");
                    // The Error choice is offered only when the severity item's solution analysis
                    // mode is not On.
                    dialog.CanBeError = severityItem.SolutionAnalysisMode != SolutionAnalysisMode.On;

                    bool? result = uiApplication.MainWindow.ShowDialogOverActiveWindow(dialog);
                    var saveResult = true;
                    // ShowDialogOverActiveWindow returns a nullable bool, so only an explicit true
                    // saves; false or null leaves the settings untouched.
                    if (result == saveResult)
                    {
                        var store = sourceFile.GetSettingsStore();
                        // With no layer picked, the file's own settings store receives the value;
                        // otherwise the picked layer's store context does.
                        if (dialog.SelectedSettingsLayer != null)
                            store = dialog.SelectedSettingsLayer.Model.SettingsStoreContext;
                        store.SetIndexedValue(HighlightingSettingsAccessor.InspectionSeverities, severityId,
                            dialog.Severity);
                    }
                }
                finally
                {
                    definition.Terminate();
                }
            });
        }
    }
}
