/*
 * Defines the ignore action for the selected issues, shared by a menu variant and a popup variant.
 * The base enables itself through AnyErrorsInContext(context, false) and executes
 * SetIgnoreOnIssues(context, true). The popup variant reuses the base result, hides itself when
 * that result is false and replaces its text with the popup label.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
	public class IgnoreIssuesActionBase : OnIssuesActionBase
	{
		/// <summary>
		/// This is shared with the attribute on IgnoreIssuesAction, so the id stays in one place.
		/// </summary>
		public const string ACTION_ID = "ErrorsView.IgnoreIssues";
		public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			return AnyErrorsInContext(context, false);
		}

		public override void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			SetIgnoreOnIssues(context, true);
		}
	}
	
	[Action(IgnoreIssuesActionBase.ACTION_ID, typeof(Strings), "IgnoreErrorSActionText",
		Icon = typeof(SolutionAnalysisThemedIcons.IgnoreErrors), Id = 296)]
	public class IgnoreIssuesAction : IgnoreIssuesActionBase { }

	[Action("ErrorsView.IgnoreIssuesPopup", typeof(Strings), "IgnoreErrorSActionText",
		Icon = typeof(SolutionAnalysisThemedIcons.IgnoreErrors), Id = 299)]
	public class IgnoreIssuesPopupAction : IgnoreIssuesActionBase
	{
		public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			var res = base.Update(context, presentation, nextUpdate);
			// Visibility mirrors enablement, so a disabled popup entry is hidden rather than shown
			// greyed out.
			presentation.Visible = res;
			presentation.Text = Strings.IgnoreErrors_Text;
			return res;
		}
	}
}
