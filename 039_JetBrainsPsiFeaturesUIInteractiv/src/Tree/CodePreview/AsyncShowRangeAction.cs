/*
 * Works out which code ranges a preview panel should show for one document range of a project
 * file, adds highlighters, and hands the result to the panel under a queued read lock. Ranges come
 * from the language's IPreviewRangeBuilder when one exists, otherwise from the enclosing type
 * member declaration, otherwise from a default range. Ranges and HighlightingMap belong to the
 * base class and are filled in place, so the display step sees everything Action built.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Tree.CodePreview;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using JetBrains.Util.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tree.CodePreview
{
    internal class AsyncShowRangeAction : AsyncShowActionBase
    {
        private readonly IProjectFile myProjectFile;
        private readonly DocumentRange myMainRange;

        public AsyncShowRangeAction([NotNull] DocumentRange range, [NotNull] IProjectFile projectFile,
            [CanBeNull] IList<DocumentRange> highlightedRanges, [NotNull] OneToListMap<DocumentRange, IHighlighter> highlightingMap, [NotNull] CodePanel panel, [NotNull] List<DocumentRange> ranges)
            : base(panel, highlightingMap, ranges, highlightedRanges)
        {
            myProjectFile = projectFile;
            myMainRange = range;
        }

        /// <summary>
        /// Paths that find no PSI file or node still fill Ranges through BuildDefaultRange. Only an
        /// invalid project file returns before anything is displayed.
        /// </summary>
        protected override void Action()
        {
            if (!myProjectFile.IsValid())
                return;

            var file = myProjectFile.GetPrimaryPsiFile();
            if (file != null)
            {
                // The cookie covers node lookup, range building and reference lookup.
                using (CompilationContextCookie.GetOrCreate(file.GetResolveContext()))
                {
                    var mainNode = file.FindNodeAt(myMainRange);
                    if (mainNode != null)
                    {
                        var languageManager = Solution.GetComponent<ILanguageManager>();
                        var previewRangeBuilder = languageManager.TryGetService<IPreviewRangeBuilder>(mainNode.Language);
                        if (previewRangeBuilder != null)
                        {
                            // Each range from the language's builder passes through
                            // CodeRangeBuilder.AdjustRange before it is added.
                            Ranges.AddRange(previewRangeBuilder.BuildRanges(mainNode).Select(CodeRangeBuilder.AdjustRange));
                        }
                        else
                        {
                            var declaration = mainNode.GetContainingNode<ITypeMemberDeclaration>(true);
                            // A containing declaration whose document range is invalid counts as
                            // none and leads to the default range.
                            if (declaration != null && declaration.GetDocumentRange().IsValid())
                                CodeRangeBuilder.BuildRanges(declaration, Ranges, HighlightingMap);
                            else
                                CodeRangeBuilder.BuildDefaultRange(myProjectFile, myMainRange, Ranges);
                        }

                        // This runs after Ranges is filled because a highlighter is stored only
                        // under a range that contains it. The main range gets highlighters only
                        // from its references, while extra ranges are forced.
                        AddRangeHighlighter(file, myMainRange, false);
                        foreach (var range in HighlightedRanges)
                        {
                            AddRangeHighlighter(file, range, true);
                        }
                    }
                    else
                    {
                        CodeRangeBuilder.BuildDefaultRange(myProjectFile, myMainRange, Ranges);
                    }
                }
            }
            else
            {
                CodeRangeBuilder.BuildDefaultRange(myProjectFile, myMainRange, Ranges);
            }

            // Searches ranges in list order for the first highlighter with a valid range and uses
            // it as the location to show, or InvalidRange if none is found.
            Solution.Locks.QueueReadLock("AsyncShowRangeAction.Display", delegate
            {
                var founded = DocumentRange.InvalidRange;
                foreach (var range in Ranges)
                {
                    if (!HighlightingMap.ContainsKey(range))
                        continue;

                    foreach (var highlighter in HighlightingMap[range])
                    {
                        if (!highlighter.Range.IsValid)
                            continue;
                        founded = new DocumentRange(range.Document, highlighter.Range);
                        break;
                    }

                    // The inner break only leaves the highlighter loop, so this check stops the
                    // outer search at the first valid location.
                    if(founded.IsValid())
                        break;
                }

                Panel.Display(Ranges, HighlightingMap, founded);
            });
        }

        /// <summary>
        /// Adds highlighters for range under the first entry of Ranges that contains it. If no
        /// entry contains range, nothing is added.
        /// </summary>
        private void AddRangeHighlighter(IFile file, DocumentRange range, bool forceHighlight)
        {
            var context = new HihglighterContext(file.GetPsiServices().GetComponent<IDocumentMarkupManager>(), file.GetPsiServices().Locks);
            var references = file.FindReferencesAt(file.Translate(range));
            // With no references, a forced range gets one highlighter marked both read and use,
            // and an unforced one gets none.
            if (references.IsEmpty() && forceHighlight)
            {
                foreach (var existRange in Ranges)
                {
                    if(!existRange.Contains(ref range))
                        continue;
                    HighlightingMap.AddValue(existRange, new CodePanelHighlighter(range, ReferenceAccessType.READ | ReferenceAccessType.USE, file.GetSolution(), null, context));
                    break;
                }
                return;
            }

            // Each reference adds a highlighter spanning the whole range, not the reference. For
            // example, two references give two highlighters under the same key, each with its own
            // access type.
            foreach (var reference in references)
            {
                foreach (var existRange in Ranges)
                {
                    if(!existRange.Contains(ref range))
                        continue;
                    var languageService = file.Language.LanguageService();
                    // If the file's language has no language service, that reference adds nothing.
                    if (languageService != null)
                        HighlightingMap.AddValue(existRange, new CodePanelHighlighter(range, languageService.GetReferenceAccessType(reference), file.GetSolution(), null, context));
                    break;
                }
            }
        }
    }
}
