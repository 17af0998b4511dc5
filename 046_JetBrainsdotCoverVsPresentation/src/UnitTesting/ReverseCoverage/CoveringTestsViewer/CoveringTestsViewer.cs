/*
 * Shows which tests cover a statement or a code entity by calling PopupTestsViewer.ShowTests with
 * a caption built from the entity and test counts. The statement overload highlights the statement
 * for as long as the popup lives. The file-and-line overload supplies a code-coordinates data
 * rule, and the shortest overload passes no rules and lets the viewer define its own lifetime.
 * BuildCaption and BuildTestsCountString compose the rich-text caption.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;
using CollectTestsAsyncDelegate = JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels.TestsViewModel.CollectTestsAsyncDelegate;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer;

[SolutionComponent]
public class CoveringTestsViewer
{
    /// <summary>
    /// Names of this length or longer are cut to 47 characters plus "...".
    /// </summary>
    private const int MaxCoveredEntityNameLength = 50;
    private readonly PopupTestsViewer.PopupTestsViewer myPopupTestsViewer;
    private readonly ICoveredStatementHighlighter myCoveredStatementHighlighter;

    public CoveringTestsViewer(PopupTestsViewer.PopupTestsViewer popupTestsViewer, ICoveredStatementHighlighter coveredStatementHighlighter)
    {
        myPopupTestsViewer = popupTestsViewer;
        myCoveredStatementHighlighter = coveredStatementHighlighter;
    }

    public void ShowCoveringTests(
        DocumentRange statementDocumentRange, string documentFileName, int lineNumber,
        CollectTestsAsyncDelegate collectTestsAsync,
        IWin32Window ownerWindow, PopupWindowContextSource popupWindowContextSource)
    {
        var statementHighlightingLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
        // The bracket highlights the statement now and hides the highlighting when this lifetime
        // ends; this lifetime then becomes the popup's lifetime, so the highlight lasts exactly as
        // long as the popup.
        statementHighlightingLifetimeDefinition.Lifetime.AddBracket(
            () => myCoveredStatementHighlighter.HighlightStatement(statementDocumentRange),
            () => myCoveredStatementHighlighter.HideHighlighting());

        // A statement has kind "Statement", no name and singular grammar, giving "Statement is
        // ...".
        ShowCoveringTests(
            new CoveredEntityInfo("Statement", null, false),
            documentFileName, lineNumber,
            collectTestsAsync,
            ownerWindow, popupWindowContextSource,
            statementHighlightingLifetimeDefinition);
    }

    public void ShowCoveringTests(
        [CanBeNull] CoveredEntityInfo coveredEntity, string documentFileName, int lineNumber,
        CollectTestsAsyncDelegate collectTestsAsync,
        IWin32Window ownerWindow, PopupWindowContextSource popupWindowContextSource,
        LifetimeDefinition? lifetimeDefinition = null)
    {
        // Coordinates always point to column 1 of the given line.
        ShowCoveringTestsImpl(
            coveredEntity, collectTestsAsync,
            () => DataRules.AddRule<CodeCoords>(
                "CoveringTestsViewer.CodeCoords",
                PopupTestsViewerDataConstants.CODE_COORDS,
                _ => new CodeCoords(documentFileName, lineNumber, 1)),
            ownerWindow, popupWindowContextSource,
            lifetimeDefinition);
    }

    public void ShowCoveringTests(
        [CanBeNull] CoveredEntityInfo coveredEntity,
        CollectTestsAsyncDelegate collectTestsAsync,
        IWin32Window ownerWindow, PopupWindowContextSource popupWindowContextSource)
    {
        ShowCoveringTestsImpl(coveredEntity, collectTestsAsync, () => new List<IDataRule>(), ownerWindow,
            popupWindowContextSource, null);
    }

    private void ShowCoveringTestsImpl(
        [CanBeNull] CoveredEntityInfo coveredEntity,
        CollectTestsAsyncDelegate collectTestsAsync, Func<IList<IDataRule>> getDataRules,
        IWin32Window ownerWindow, PopupWindowContextSource popupWindowContextSource,
        LifetimeDefinition? lifetimeDefinition = null)
    {
        // The caption is rebuilt from whatever counts the view model passes in, with the entity
        // captured here.
        myPopupTestsViewer.ShowTests(
            collectTestsAsync,
            (totalTestsCount, failedTestsCount, outdatedTestsCount) =>
                BuildCaption(coveredEntity, totalTestsCount, failedTestsCount, outdatedTestsCount),
            getDataRules,
            ownerWindow, popupWindowContextSource,
            lifetimeDefinition);
    }

    private static RichText BuildCaption(
        [CanBeNull] CoveredEntityInfo coveredEntity, int totalTestsCount, int failedTestsCount, int outdatedTestsCount)
    {
        RichText resultCaption;
        var boldStyle = new TextStyle {FontStyle = JetFontStyles.Bold};
        // Without an entity the caption starts with the generic "Code is ".
        if (coveredEntity == null)
        {
            resultCaption = new RichText("Code is ");
        }
        else
        {
            resultCaption = new RichText(coveredEntity.Kind);
            if (!string.IsNullOrEmpty(coveredEntity.Name))
            {
                // A 60-character name becomes its first 47 characters plus "...", 50 in total; a
                // 49-character name is shown whole.
                var entityNameToShow = coveredEntity.Name.Length < MaxCoveredEntityNameLength
                    ? coveredEntity.Name
                    : coveredEntity.Name.Substring(0, MaxCoveredEntityNameLength - 3) + "...";
                resultCaption.Append(" " + entityNameToShow, boldStyle);
            }

            resultCaption.Append(coveredEntity.IsPlural ? " are " : " is ", TextStyle.Default);
        }

        // For example, 3 tests with 1 failed and 0 outdated gives "Method Foo is covered by 3
        // tests", then "1 test failed", then "No outdated tests" on separate lines.
        if (totalTestsCount == 0)
        {
            resultCaption.Append("not covered by tests");
        }
        else
        {
            resultCaption.Append("covered by ").Append(BuildTestsCountString(totalTestsCount));
        }

        // An uncovered entity gets a single-line caption with no failed or outdated lines.
        if (totalTestsCount == 0) return resultCaption;
        resultCaption.Append("\n", TextStyle.Default);
        if (failedTestsCount > 0)
        {
            resultCaption.Append(BuildTestsCountString(failedTestsCount)).Append(" failed");
        }
        else
        {
            resultCaption.Append("No failed tests");
        }

        resultCaption.Append("\n");
        if (outdatedTestsCount > 0)
        {
            resultCaption.Append(BuildTestsCountString(outdatedTestsCount)).Append(" outdated");
        }
        else
        {
            resultCaption.Append("No outdated tests");
        }

        return resultCaption;
    }

    private static RichText BuildTestsCountString(int count)
    {
        var richText = new RichText(count.ToString(), new TextStyle {FontStyle = JetFontStyles.Bold});
        // Only a count of exactly 1 drops the "s", so 0 becomes "0 tests"; the number is bold and
        // the word is plain.
        richText.Append($" test{(count == 1 ? "" : "s")}", TextStyle.Default);
        return richText;
    }
}
