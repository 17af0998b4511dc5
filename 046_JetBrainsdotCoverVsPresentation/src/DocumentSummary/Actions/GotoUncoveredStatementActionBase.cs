/*
 * Moves the caret to the nearest uncovered statement in the direction a subclass picks. Start
 * offsets come from the error stripe indicator context when present; otherwise they are read from
 * the document's coverage markup, filtered to uncovered statements and sorted. Update applies the
 * same editor, text control and coverage checks that Execute needs before moving. Execute then
 * locates the caret among the offsets by binary search and steps one place, wrapping at either
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.Text;
using JetBrains.Common.Util;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.DataContext;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions
{
    internal abstract class GotoUncoveredStatementActionBase : IExecutableAction
    {
        protected enum GotoStatementDirection
        {
            Next,
            Previous
        }

        protected abstract GotoStatementDirection Direction { get; }

        /// <summary>
        /// From the indicator, the action is enabled only when coverage is above zero and uncovered
        /// offsets exist; otherwise markup for the document must exist.
        /// </summary>
        public bool Update(IDataContext context, [CanBeNull] ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            var documentEditorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
            if (documentEditorContext == null)
                return false;

            var textControl = context.GetData(TextControlDataConstants.TEXT_CONTROL);
            if (textControl == null)
                return false;

            var errorStripeContext = context.GetData(DocumentCoverageErrorStripeIndicatorDataConstants.IndicatorContext);
            if (errorStripeContext != null)
            {
                return errorStripeContext.CoveragePercent > 0 &&
                       errorStripeContext.UncoveredStatementOffsets.Count > 0;
            }
            
            var documentCoverageMarkupProvider = context.TryGetComponent<IDocumentCoverageMarkupProvider>();
            if (documentCoverageMarkupProvider == null)
                return false;

            var documentCoverageMarkup = documentCoverageMarkupProvider.TryGetCoverageMarkup(documentEditorContext.Document);
            return documentCoverageMarkup != null;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            var documentEditorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);

            if (documentEditorContext == null)
                return;

            var textControl = context.GetData(TextControlDataConstants.TEXT_CONTROL);
            if (textControl == null)
                return;

            IReadOnlyList<int> startOffsets;

            var errorStripeContext = context.GetData(DocumentCoverageErrorStripeIndicatorDataConstants.IndicatorContext);
            if (errorStripeContext == null)
            {
                var documentCoverageMarkupProvider = context.GetComponent<IDocumentCoverageMarkupProvider>();
                var documentCoverageMarkup = documentCoverageMarkupProvider.TryGetCoverageMarkup(documentEditorContext.Document);

                if (documentCoverageMarkup == null)
                    return;

                var coverageOver = documentCoverageMarkup.GetCoverageOver(documentEditorContext.Document.DocumentRange);
                // Sorting is required because the binary search below needs ascending offsets; the
                // indicator's list in the other branch is used as given.
                startOffsets = coverageOver
                    .Where(s => !s.Second.CoverageDetails.IsCovered)
                    .Select(s => s.First.StartOffset)
                    .OrderBy(s => s)
                    .AsIReadOnlyList();
            }
            else
            {
                startOffsets = errorStripeContext.UncoveredStatementOffsets;
            }

            // Without uncovered statements there is nowhere to go, and indexing below would fail.
            if (startOffsets.IsEmpty())
                return;

            // A negative result is the bitwise complement of the insertion point. For offsets [10,
            // 40, 90] and caret 50, the result is ~2; for caret 40, it is 1.
            var positionIndex = startOffsets.BinarySearch(documentEditorContext.CaretOffset.Offset);

            int targetIndex;
            if (Direction == GotoStatementDirection.Next)
            {
                // Next from a miss takes the insertion point, from a hit the following entry.
                // Caret 50 gives index 2 (offset 90); caret 40 gives 2. Caret 100 gives 3, which
                // wraps to 0 (offset 10).
                targetIndex = positionIndex < 0 ? ~positionIndex : positionIndex + 1;
                if (targetIndex >= startOffsets.Count)
                    targetIndex = 0;
            }
            else
            {
                // Previous takes the entry before the insertion point or hit. Caret 50 gives index
                // 1 (offset 40); caret 40 gives 0 (offset 10). Caret 5 gives -1, which wraps to 2
                // (offset 90).
                targetIndex = positionIndex < 0 ? ~positionIndex - 1 : positionIndex - 1;
                if (targetIndex < 0)
                    targetIndex = startOffsets.Count - 1;
            }

            var targetStartOffset = startOffsets[targetIndex];
            // The view does not scroll when the target is already visible.
            textControl.Caret.MoveTo(
                new DocumentOffset(documentEditorContext.Document, targetStartOffset),
                CaretVisualPlacement.DontScrollIfVisible);
        }
    }
}
