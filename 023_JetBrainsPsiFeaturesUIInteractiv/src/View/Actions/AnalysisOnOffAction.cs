/*
 * Toggles solution-wide analysis on or off from the errors view, shown as a checkable action.
 * Update reads the per-solution HighlightingSettings.AnalysisEnabled value and ticks the action
 * only when it equals AnalysisScope.SOLUTION. Execute reads the same value and flips it, but only
 * after the user confirms. Switching off asks a Yes/No question and stores FILE. Switching on
 * shows the analysis service's warning and stores SOLUTION.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
	[Action("ErrorsView.AnalysisOnOff", typeof(Strings), "EnableSolutionWideAnalysisActionText",
		Icon = typeof(SolutionAnalysisThemedIcons.SolutionAnalysis), Id = 237)]
	public class AnalysisOnOffAction : ICheckableAction
	{
		/// <summary>
		/// Returns false when the context carries no solution, so there is no setting to show. Any
		/// scope other than SOLUTION leaves the action unchecked.
		/// </summary>
		public bool Update(IDataContext context, CheckedActionPresentation presentation)
		{
			var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
			if (solution == null) return false;
			var analysisScope = Shell.Instance.GetComponent<ISettingsStore>().GetValue(
				solution.ToDataContext(),
				(HighlightingSettings s) => s.AnalysisEnabled);
			presentation.Checked = analysisScope == AnalysisScope.SOLUTION;
			return true;
		}

		public void Execute(IDataContext context)
		{
			var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
			var solutionAnalysisService = SolutionAnalysisService.GetInstance(solution);
			var settingsStore = Shell.Instance.GetComponent<ISettingsStore>();
			bool analysisEnabled = settingsStore.GetValue(
				solution.ToDataContext(),
				(HighlightingSettings s) => s.AnalysisEnabled) == AnalysisScope.SOLUTION;
			// Reading the setting again here, instead of relying on the last Update, makes the
			// toggle follow the value stored at click time.
			if (analysisEnabled)
			{
				// The final false is passed as the dialog's default. The scope changes only when
				// the user answers Yes.
				if (MessageBox.ShowYesNo(Strings.TurnSolutionWideAnalysisOff_Text, Strings.SolutionWideAnalysis_Caption, false))
					settingsStore.SetValue(solution.ToDataContext(), (HighlightingSettings s) => s.AnalysisEnabled, AnalysisScope.FILE);
			}
			else
			{
				// The main window and branding are resolved only on this branch, because only the
				// enabling warning uses them.
				var mainWindow = Shell.Instance.GetComponent<IUIApplication>().MainWindow.TryGetPrimaryWindow();
				var windowBranding = Shell.Instance.GetComponent<IUIApplication>().WindowBranding;
				// SOLUTION is written only when the warning call returns true. Otherwise the scope
				// stays as it was.
				if (solutionAnalysisService.ShowEnablingAnalysisWarning(mainWindow, windowBranding))
					settingsStore.SetValue(solution.ToDataContext(), (HighlightingSettings s) => s.AnalysisEnabled, AnalysisScope.SOLUTION);
			}
		}
	}
}
