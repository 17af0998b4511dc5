/*
 * Builds the label and icon for nodes in the solution-wide errors tree: issue occurrences,
 * missing-file issues, source files and project-model envoys. Each Present method builds a
 * RichText and may apply styling. It then assigns the text only when it differs from the item's
 * current text. Styling uses the shared IErrorsTreeContext for the ignored-issue switch, the issue
 * group used for counting, and the issue set that reports files awaiting reanalysis. IterateFiles
 * expands a file, envoy, missing-file issue or group into the source files that those style
 * decisions examine.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Icons.Special.ThemedIcons;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using IIssueGroup = JetBrains.MelbeTra.Daemon.SolutionAnalysis.IIssueGroup;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common
{
	internal class SweaTreeItemsPresenter
	{
		readonly IErrorsTreeContext myContext;

		public SweaTreeItemsPresenter([NotNull] IErrorsTreeContext context)
		{
			myContext = context;
		}

		public void PresentMissingFileIssue([NotNull] MissingFileIssueOccurrence value, [NotNull] IPresentableItem presentableItem)
		{
			RichText richText;

			// For a valid issue, the file part comes from PresentProjectFile, which also replaces
			// the node's icon. For an invalid issue, the invalid icon is added to the existing
			// images without clearing them.
			if (value.Issue.IsValid)
			{
				richText = RichText.Format(new RichText(Strings._FileIsMissing_Text), PresentProjectFile(value.Issue.File, presentableItem));
			}
			else
			{
				richText = new RichText(Strings.FileIsMissing_Text);
				presentableItem.Images.Add(SweaPresenterResources.INVALID_ISSUE_NODE_ICON);
			}

			ApplyStyle(value, richText);
			UpdateRichTextIfNeeded(presentableItem, richText);
		}

		public void PresentIssue([NotNull] IIssueOccurrence occurrence, [NotNull] IPresentableItem presentableItem, [CanBeNull] IIssueInfoCache issueInfoCache = null, bool applyStyle = true)
		{
			var issue = occurrence.Issue;
			// CRLF pairs become spaces so a multi-line message fits on one tree row.
			var richText = new RichText(issue.Message.Replace("\r\n", " ").NON_LOCALIZABLE());
			presentableItem.Images.Clear();
			// An invalid issue gets the invalid icon. A valid issue gets the error icon for ERROR
			// severity and the warning icon for any other severity.
			var icon = issue.IsValid
				           ? GetIssueSeverity(occurrence, issue, issueInfoCache) == Severity.ERROR
					             ? SweaPresenterResources.ERROR_NODE_ICON
					             : SweaPresenterResources.WARNING_NODE_ICON
				           : SweaPresenterResources.INVALID_ISSUE_NODE_ICON;
			presentableItem.Images.Add(icon);

			if (applyStyle)
			{
				ApplyStyle(occurrence, richText);
			}

			UpdateRichTextIfNeeded(presentableItem, richText);
		}

		static Severity GetIssueSeverity([NotNull] IIssueOccurrence occurrence, [NotNull] IIssue issue, [CanBeNull] IIssueInfoCache issueInfoCache)
		{
			// When a cache is supplied, its severity wins over the issue's own severity.
			return issueInfoCache != null ? issueInfoCache.GetInfo(occurrence).IssueSeverity : issue.GetSeverity();
		}

		/// <summary>
		/// An envoy that resolves to no source file produces empty text. Styling is still applied
		/// to it, because ApplyStyle looks at the envoy itself.
		/// </summary>
		public void PresentProjectFile([CanBeNull] ProjectModelElementEnvoy envoy, [NotNull] IPresentableItem presentableItem, bool applyStyle = true)
		{
			var sourceFile = IssueSourceFileProvider.GetPsiSourceFile(envoy);
			RichText richText;
			if (sourceFile != null)
				richText = PresentProjectFile(sourceFile.Ptr(), presentableItem);
			else richText = string.Empty;

			if (applyStyle)
			{
				ApplyStyle(envoy, richText);
			}

			UpdateRichTextIfNeeded(presentableItem, richText);
		}

		public void PresentProjectFile([NotNull] SourceFilePtr sourceFilePtr, [NotNull] IPresentableItem presentableItem, bool applyStyle = true)
		{
			var sourceFile = sourceFilePtr.File;
			RichText richText;
			if (sourceFile != null)
				richText = PresentProjectFile(sourceFile.Ptr(), presentableItem);
			else richText = string.Empty;

			if (applyStyle)
			{
				ApplyStyle(sourceFilePtr, richText);
			}

			UpdateRichTextIfNeeded(presentableItem, richText);
		}

		/// <summary>
		/// Source-generated files show their display name and their language's icon, or the invalid
		/// icon if no service is found. Other files must map to a project file (this is asserted)
		/// and show its presentable project path.
		/// </summary>
		RichText PresentProjectFile(SourceFilePtr ptr, [NotNull] IPresentableItem presentableItem)
		{
			var file = ptr.File;
			RichText richText;
			IconId icon;
			IProject project;
			if (file.IsSourceGeneratedFile())
			{
				richText = new RichText(file.DisplayName);
				icon = PsiProjectFileTypeCoordinator.Instance.TryGetService(file.LanguageType)?.Icon
				       ?? SpecialThemedIcons.InvalidIcon.Id;
				project = file.GetProject();
			}
			else
			{
				var projectFile = Assertion.NotNull(file.ToProjectFile(), "sf.ToProjectFile()");
				richText = new RichText(projectFile.GetPresentableProjectPath().NON_LOCALIZABLE());
				icon = Shell.Instance.GetComponent<ProjectModelElementPresentationService>().GetIcon(projectFile);
				project = projectFile.GetProject();
			}

			// A framework suffix such as " <net48>" is appended when the module has no framework
			// id, the file has no project, or the project does not target exactly one framework. A
			// project targeting two frameworks therefore shows the suffix.
			if (file.PsiModule.TargetFrameworkId.IsNullOrDefault() || project == null || !project.TargetFrameworkIds.IsSingle())
				richText.Append(" <{0}>".FormatEx(file.PsiModule.TargetFrameworkId.PresentableString).NON_LOCALIZABLE(), SweaPresenterResources.ADDITIONAL_INFO_STYLE);

			presentableItem.Images.Clear();
			presentableItem.Images.Add(icon);

			if (!myContext.CanSetIssueCount)
			{
				return richText;
			}

			// The count honours ShowIgnoredIssues, so ignored issues are counted only when they
			// are shown. A count of 0 adds nothing, 1 uses the singular word and anything above 1
			// uses the plural.
			var issueCount = myContext.IssueGroup.GetIssueCount(ptr, myContext.ShowIgnoredIssues);

			if (issueCount > 0)
			{
				var issuesStr = issueCount > 1 ? Strings.Issues_Text : Strings.Issue_Text;
				richText.Append(Strings.___Text.Format(issueCount, issuesStr), SweaPresenterResources.ADDITIONAL_INFO_STYLE);
			}

			return richText;
		}

		static void UpdateRichTextIfNeeded(IPresentableItem presentableItem, RichText richText)
		{
			if (!richText.Equals(presentableItem.RichText))
			{
				presentableItem.RichText = richText;
			}
		}

		/// <summary>
		/// The ignored and to-be-reanalyzed styles are decided separately and can both be applied,
		/// with the ignored style set first.
		/// </summary>
		void ApplyStyle(object dataItem, [NotNull] RichText richText)
		{
			var issueIsIgnored = IsIgnored(dataItem);
			bool issueIsToBeReanalyzed;

			var issue = dataItem as IIssueOccurrence;
			if (issue == null)
			{
				// For non-occurrence items, All returns true on an empty file sequence. So an item
				// that expands to no files gets the reanalysis style whenever envoy styling is
				// allowed.
				issueIsToBeReanalyzed =
					myContext.CanSetStyleForEnvoy &&
					IterateFiles(dataItem).All(IsToBeReanalyzed);
			}
			else
			{
				// An invalid occurrence is always styled as pending reanalysis.
				issueIsToBeReanalyzed = !issue.Issue.IsValid || IsToBeReanalyzed(issue.Issue.File.File);
			}

			if (issueIsIgnored)
			{
				SetIsIgnored(richText);
			}

			if (issueIsToBeReanalyzed)
			{
				SetIsToBeReanalyzed(richText);
			}
		}

		public void SetIsIgnored(RichText richText)
		{
			richText.SetStyle(SweaPresenterResources.IGNORED_STYLE);
		}

		public void SetIsToBeReanalyzed(RichText richText)
		{
			richText.SetStyle(SweaPresenterResources.TO_BE_REANALYZED_STYLE);
		}

		bool IsIgnored(object dataItem)
		{
			// When ignored issues are hidden, nothing is styled as ignored.
			if (!myContext.ShowIgnoredIssues)
				return false;
			
			if (dataItem is IIssueOccurrence issueOccurrence)
				return issueOccurrence.Issue.Ignored;

			if (!myContext.CanSetStyleForEnvoy)
				return false;

			switch (dataItem)
			{
				case SourceFilePtr _:
				case ProjectModelElementEnvoy _:
				{
					var issueGroup = myContext.IssueGroup;
					// A file or envoy counts as ignored when none of its files has a non-ignored
					// issue. For example, a file whose three issues are all ignored gives
					// GetIssueCount(ptr, false) == 0.
					return IterateFiles(dataItem).All(file => issueGroup.GetIssueCount(file.Ptr(), false) == 0);
				}
				case IIssueGroup issueGroup:
					return issueGroup.GetIssueCount(false) == 0;
			}

			return false;
		}

		/// <summary>
		/// The iterator is lazy, so the project walk runs only when a caller enumerates the
		/// results. It does not short-circuit a later All.
		/// </summary>
		IEnumerable<IPsiSourceFile> IterateFiles(object dataItem)
		{
			switch (dataItem)
			{
				case SourceFilePtr ptr:
				{
					if (ptr.File is { } sourceFile) yield return sourceFile;
					break;
				}
				case ProjectModelElementEnvoy envoy:
				{
					var projectModelElement = envoy.GetValidProjectElement();

					// single project file
					if (projectModelElement is IProjectFile projectFile2
					    && projectFile2.ToSourceFile(envoy.TargetFrameworkId) is { } sourceFile)
					{
						yield return sourceFile;
						break;
					}

					// currently this branch handles project too
					if (projectModelElement is null)
						yield break;

					var projectFiles = new List<IProjectFile>();
					projectModelElement.Accept(new ProjectFilesCollectVisitor(projectFiles));
					foreach (var projectFile in projectFiles)
					{
						if (projectFile.ToSourceFile() is { } sourceFile1)
							yield return sourceFile1;
					}

					break;
				}
				case MissingFileIssueOccurrence occurrence:
				{
					if (occurrence.Issue.File.File is { } sourceFile) yield return sourceFile;
					break;
				}
				case IIssueGroup _:
				{
					// Unlike the other cases, this one yields ptr.File without a null check.
					// IsToBeReanalyzed treats a null file as pending.
					foreach (var sourceFilePtr in ((IIssueGroup) dataItem).GetFilesWithIssues(myContext.ShowIgnoredIssues))
						yield return sourceFilePtr.File;
					break;
				}
			}
		}

		/// <summary>
		/// Null and invalid files both count as pending reanalysis, as do files the issue set
		/// flags.
		/// </summary>
		bool IsToBeReanalyzed([CanBeNull] IPsiSourceFile file)
		{
			return file == null || !file.IsValid() || myContext.IssueSet.IsFileToBeReanalyzed(file.Ptr());
		}
	}
}
