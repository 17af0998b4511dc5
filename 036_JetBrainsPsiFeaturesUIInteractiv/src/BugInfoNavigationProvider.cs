/*
 * Opens a bug-info view for a solution builder event when the user navigates to it. Only events of
 * the concrete SolutionBuilderEvent type are handled; any other event makes Navigate return false.
 */
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
	[SolutionComponent]
	public class BugInfoNavigationProvider : ISolutionBuilderEventNavigationProvider
	{
		private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;
		public BugInfoNavigationProvider(IMainWindowPopupWindowContext mainWindowPopupWindowContext)
		{
			myMainWindowPopupWindowContext = mainWindowPopupWindowContext;
		}

		/// <summary>
		/// Returns true once the view model has been executed for a handled event, and false for
		/// any other event.
		/// </summary>
		public bool Navigate(ISolutionBuilderEvent builderEvent)
		{
			var solutionBuilderCompileEvent = builderEvent as SolutionBuilderEvent;
			if (solutionBuilderCompileEvent == null)
			{
				return false;
			}

			// The popup window context stored at construction is passed to the view model for this
			// event.
			var bugInfoBuilder = new BugInfoViewModel(0, solutionBuilderCompileEvent, myMainWindowPopupWindowContext);
			bugInfoBuilder.Execute();
			return true;
		}
	}
}
