/*
 * Keeps one evaluation container per iteration of a loop statement and shows one iteration at a
 * time in the editor. Callers append iterations through AddIteration or Last as evaluation
 * proceeds. AddAdornments and Highlightings then read only the entry at myInfo.VisibleIteration,
 * an index stored on the statement. The arrow adornments change that index and fire
 * myUpdateAdornmentsSignal so the adornments are recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
    internal class PredictiveLoopAdornmentsContainer : IPredictiveIterationsContainer
    {
        /// <summary>
        /// Holds one body container per iteration, in order, so the visible index selects directly
        /// into this list.
        /// </summary>
        private readonly List<PredictiveDebuggerContainer> myIterations = new List<PredictiveDebuggerContainer>();
        private readonly PredictiveAdornmentFactory myFactory;
        private readonly ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> myUpdateAdornmentsSignal;
        private readonly ILoopStatement myStatement;
        private readonly LoopIterationInfo myInfo;
        private readonly PredictiveDebuggerContainer.CurrentCodeContainer myCurrentCode;
        private readonly PredictiveDebuggerContainer myParent;

        public int Count => myIterations.Count;

        internal PredictiveLoopAdornmentsContainer(PredictiveAdornmentFactory factory,
            ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal, ILoopStatement statement,
            PredictiveDebuggerContainer.CurrentCodeContainer currentCode, PredictiveDebuggerContainer parent)
        {
            myFactory = factory;
            myUpdateAdornmentsSignal = updateAdornmentsSignal;
            myStatement = statement;
            myCurrentCode = currentCode;
            myParent = parent;
            // Iteration position is kept in the statement's persistent user data so it survives
            // rebuilding this container; a fresh info is created and stored when none was stored.
            myInfo = statement.PersistentUserData.GetOrCreateDataUnderLock(LoopIterationInfo.Key, statement, _ => new LoopIterationInfo());
        }

        public IPredictiveEvaluationContainer AddIteration()
        {
            var result =
                new PredictiveLoopBodyContainer(myUpdateAdornmentsSignal, myFactory, myCurrentCode, myParent);
            myIterations.Add(result);
            return result;
        }

        /// <summary>
        /// Returns the newest iteration, creating the first one when the list is empty so callers
        /// always get a container.
        /// </summary>
        public IPredictiveEvaluationContainer Last()
        {
            return myIterations.LastOrDefault() ?? AddIteration();
        }

        public void AddAdornments(List<IAdornment> collection)
        {
            // Clamps a stale index, e.g. one left over from a longer earlier run: with 3
            // iterations and VisibleIteration 5 it becomes 1 (Count - 2), and with no iterations
            // it becomes 0.
            if (myIterations.Count - 1 < myInfo.VisibleIteration)
                myInfo.VisibleIteration = Math.Max(0, myIterations.Count - 2);

            // These flags are computed after the clamp. empty and dummy mean there is no body to
            // show, first hides the back arrow and last hides the forward arrow. With 3
            // iterations, index 0 shows only the forward arrow and index 2 only the back arrow.
            var empty = myIterations.Count <= myInfo.VisibleIteration;
            var last = myIterations.Count <= myInfo.VisibleIteration + 1;
            var dummy = myInfo.VisibleIteration < 0;
            var first = myInfo.VisibleIteration <= 0;

            if (myIterations.IsEmpty()) return;
            // The read lock covers taking the pointer to the statement's first child, which
            // anchors every navigation adornment.
            using (ReadLockCookie.Create())
            {
                var treeNodePointer = myStatement.FirstChild.CreateTreeElementPointer();
                var color = myFactory.ColorCache.GetPredictiveDebuggerDataTipBackground();
                if (!first)
                {
                    collection.Add(new CustomAdornment(treeNodePointer, "ᐊ", color, myFactory.Theme, _ =>
                    {
                        // Only the visible index moves back; CurrentIteration is left as is.
                        myInfo.VisibleIteration--;
                        myUpdateAdornmentsSignal.Fire(VsDebugVisualizerComponent.CalculateAdornmentsMode.PredictiveContinue);
                    }));
                }

                collection.Add(new CustomAdornment(treeNodePointer,
                    Strings.CurrentIteration__Text.Format(myInfo.VisibleIteration), color, myFactory.Theme));

                if (!last)
                {
                    collection.Add(new CustomAdornment(treeNodePointer, "ᐅ", color, myFactory.Theme, _ =>
                    {
                        // Moving forward advances CurrentIteration as well, and then the signal
                        // asks for a PredictiveContinue recalculation.
                        myInfo.CurrentIteration++;
                        myInfo.VisibleIteration++;
                        myUpdateAdornmentsSignal.Fire(VsDebugVisualizerComponent.CalculateAdornmentsMode
                            .PredictiveContinue);
                    }));
                }
            }

            // Adds the body adornments of only the visible iteration, after the navigation ones.
            if (!empty && !dummy)
                myIterations[myInfo.VisibleIteration].AddAllAdornments(collection);
        }

        public IEnumerable<HighlightInfo> Highlightings()
        {
            // Uses the same range rules as AddAdornments but does not clamp, so an out-of-range
            // index yields no highlightings.
            if (myIterations.IsEmpty() ||
                myIterations.Count <= myInfo.VisibleIteration ||
                myInfo.VisibleIteration < 0)
                return Enumerable.Empty<HighlightInfo>();

            return myIterations[myInfo.VisibleIteration].AllHighlightings();
        }

        public void Clear()
        {
            foreach (var myIteration in myIterations)
                myIteration.Clear();
            myIterations.Clear();
        }
    }
}
