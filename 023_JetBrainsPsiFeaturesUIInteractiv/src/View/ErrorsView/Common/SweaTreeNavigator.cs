/*
 * Opens the target for an errors-tree node. For a file node, it jumps to the file's issue with the
 * smallest navigation offset among issues from the group, honouring the ignored-issue switch. If
 * there are none, it opens the file in the editor instead. The focus flag chooses between
 * activating the tab and opening it in the background.
 */
using System.Linq;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl;
using IIssueGroup = JetBrains.MelbeTra.Daemon.SolutionAnalysis.IIssueGroup;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common
{
	internal class SweaTreeNavigator
	{
		public void Navigate(ISolution solution, IssueSourceFileProvider provider, IIssueGroup issueGroup, bool showIgnoredIssues, PopupWindowContextSource popupWindowContextSource, bool transferFocus)
		{
			var psiSourceFile = provider.GetPsiSourceFile();

			// A missing or invalid source file ends the call with no navigation.
			if (psiSourceFile == null || !psiSourceFile.IsValid())
				return;

			// Aggregate keeps the current issue when the next offset is equal or greater. With
			// offsets 40, 10 and 10 the first 10 is chosen, and an empty sequence leaves null.
			var firstPriorityIssue = issueGroup
				.GetIssues(psiSourceFile.Ptr(), showIgnoredIssues)
				.Aggregate((IIssue) null, (current, issue) => current != null && issue.NavigationOffset >= current.NavigationOffset ? current : issue);

			if (firstPriorityIssue != null)
			{
				IssueOccurrence.Create(firstPriorityIssue, provider.GetEnvoy()).Navigate(popupWindowContextSource, transferFocus);
			}
			else
			{
				var editorManager = solution.GetComponent<IEditorManager>();
				// The module's target framework is passed, so the editor opens the file in the
				// context of the same framework.
				var openFileOptions = new OpenFileOptions(
					transferFocus ? TabActivation.Activate : TabActivation.Background,
					psiSourceFile.PsiModule.TargetFrameworkId,
					TabOptions.Default,
					FileView.Default);

				var projectFile = psiSourceFile.ToProjectFile();
				// Project files open through the project model. Other files open only if they are
				// navigable by path, and otherwise nothing opens.
				if (projectFile != null)
				{
					editorManager.OpenProjectFileAsync(projectFile, openFileOptions);
				}
				else if (psiSourceFile is INavigateablePsiSourceFile navigatablePsiSourceFile)
				{
					editorManager.OpenFileAsync(navigatablePsiSourceFile.NavigationPath, openFileOptions);
				}
			}
		}

		public void Navigate(IIssueOccurrence occurrence, PopupWindowContextSource popupWindowContextSource, bool transferFocus)
		{
			occurrence.Navigate(popupWindowContextSource, transferFocus);
		}
	}
}
