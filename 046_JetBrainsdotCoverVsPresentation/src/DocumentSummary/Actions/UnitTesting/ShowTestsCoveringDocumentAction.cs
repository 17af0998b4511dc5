/*
 * Opens a popup listing the unit tests that cover any statement of the current document. Update
 * and Execute share their guards: the action is off when the indicator reports zero coverage, when
 * there is no editor context, or when the document has no coverage markup. Execute collects
 * unit-test coverage details for every statement on the calling thread. It then gives the
 * covering-tests viewer a callback that gathers tests on a free-threaded task into the viewer's
 * sink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.Text;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.DocumentModel.DataContext;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions.UnitTesting
{
    [Action("Show &Covering Tests", VsShortcuts = new[] { "Control+Alt+K D", "Control+Alt+K Control+Alt+D" }, IdeaShortcuts = new[] { "Control+Alt+K D", "Control+Alt+K Control+Alt+D" })]
    internal class ShowTestsCoveringDocumentAction : IExecutableAction, INeedMainThreadToUpdateAction, IActionWithUpdateRequirement, IActionWithExecuteRequirement
    {
        public bool Update([NotNull] IDataContext context, [CanBeNull] ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            var errorStripeContext = context.GetData(DocumentCoverageErrorStripeIndicatorDataConstants.IndicatorContext);
            // The zero-coverage check applies only when invoked from the indicator; elsewhere the
            // context is null and the check is skipped.
            if (errorStripeContext != null && errorStripeContext.CoveragePercent == 0)
                return false;

            var documentEditorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
            if (documentEditorContext == null)
                return false;

            var manager = context.GetComponent<IDocumentCoverageMarkupProvider>();
            var markup = manager.TryGetCoverageMarkup(documentEditorContext.Document);
            return markup != null;
        }

        public void Execute([NotNull] IDataContext context, DelegateExecute nextExecute)
        {
            var errorStripeContext = context.GetData(DocumentCoverageErrorStripeIndicatorDataConstants.IndicatorContext);
            if (errorStripeContext != null && errorStripeContext.CoveragePercent == 0)
                return;

            var documentEditorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
            if (documentEditorContext == null)
                return;

            var documentCoverageMarkupProvider = context.GetComponent<IDocumentCoverageMarkupProvider>();
            var documentCoverageMarkup = documentCoverageMarkupProvider.TryGetCoverageMarkup(documentEditorContext.Document);

            if (documentCoverageMarkup == null)
                return;

            // Statements whose details are not unit-test details are dropped. ToList materialises
            // the list here, before the background task enumerates it.
            var statementCoverageDetailsList = documentCoverageMarkup
                .GetCoverageOver(documentEditorContext.Document.DocumentRange)
                .SelectNotNull(st => st.Second.CoverageDetails as IUnitTestsCoverageDetails).ToList();

            // No statement carries unit-test details, so no popup is shown.
            if (statementCoverageDetailsList.IsEmpty())
                return;

            var shellLocks = context.GetComponent<IShellLocks>();
            var coveringTestsViewer = context.GetComponent<CoveringTestsViewer>();
            var popupWindowContextSource = context.GetData(UIDataConstants.PopupWindowContextSource);
            coveringTestsViewer.ShowCoveringTests(
                new CoveredEntityInfo("Document", null, false),
                delegate(Lifetime lt, ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink)
                {
                    // The viewer supplies the lifetime and sink; the shell locks serve as the
                    // threading object for the task.
                    return CollectTestsCoveringStatements(lt, statementCoverageDetailsList, testsSink, shellLocks);
                }, null, popupWindowContextSource);
        }

        // Returns a task that ends once every statement's covering tests have been added to the
        // sink.
        private static Task CollectTestsCoveringStatements(
            Lifetime lifetime,
            IReadOnlyCollection<IUnitTestsCoverageDetails> statementCoverageDetailsList,
            ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink,
            IThreading threading)
        {
            // Runs free-threaded under the given lifetime, so gathering tests does not block the
            // thread that opened the popup.
            return threading.Tasks.StartNew(lifetime, Scheduling.FreeThreaded, () =>
            {
                foreach (var statementCoverageDetails in statementCoverageDetailsList)
                {
                    var tests = statementCoverageDetails.GetCoveringTests();
                    // The sink is shared with the viewer, so each batch is added under a lock on
                    // the sink itself. There is no deduplication here: a test covering several
                    // statements is added once per statement unless the sink discards repeats.
                    lock (testsSink)
                        testsSink.AddRange(tests);
                }
            });
        }

        // Returns the commit-all-documents requirement for this context, which covers both update
        // and execute.
        public IActionRequirement GetRequirement(IDataContext context)
        {
            return CommitAllDocumentsRequirement.TryGetInstance(context);
        }
    }
}
