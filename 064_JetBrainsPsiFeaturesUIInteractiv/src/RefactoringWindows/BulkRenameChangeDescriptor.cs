/*
 * Shows a set of rename items in an occurrence browser. The constructor hands all `MemberInfo`
 * items to the base as results, merges occurrences and lets root nodes collapse. `FileInfos` is
 * kept so a panel can read it later. The caller's lifetime also ends the descriptor's own
 * `LifetimeDefinition`. The exposed tree model is taken from the first occurrence section.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Refactorings.Rename.Fixes;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    public class BulkRenameChangeDescriptor : OccurrenceBrowserDescriptor
    {
        public BulkRenameChangeDescriptor([NotNull] IEnumerable<MemberInfo> fileInfos, ISolution solution, Lifetime lifetime) : base(solution)
        {
            FileInfos = fileInfos;
            MergeOccurrences = true;
            Title.Value = "Renaming elements ";
            RootNodesCollapsable = true;
            // When the passed lifetime ends, the descriptor's own lifetime is terminated as well,
            // so the browser state is released with its host.
            lifetime.AddAction(LifetimeDefinition.Terminate);
            // Each `MemberInfo` is cast to `IOccurrence` when the sequence is enumerated, so an
            // item that is not an occurrence makes the cast throw. Results are set at once, with
            // no progress reporting.
            SetResults(FileInfos.Cast<IOccurrence>().AsIList(), NullProgressIndicator.Instance);
        }

        public IEnumerable<MemberInfo> FileInfos { get; private set; }

        #region Overrides of OccurrenceBrowserDescriptor

        public override bool QuickSearchSupported
        {
            get { return false; }
        }

        public override TreeModel Model
        {
            get
            {
                // Returns null when there are no occurrence sections yet.
                return OccurrenceSections.Select(section => section.Model).FirstOrDefault();
            }
        }

        #endregion
    }
}
