/*
 * Builds the inline adornments and range highlights that the predictive debugger draws over source
 * code: value tags for evaluated properties and saved objects, warning and halt labels, a
 * clickable marker for possibly impure calls and a toggle for showing a call's inside prediction.
 * The constructor captures the shell locks, solution, live theme properties, the shared colour
 * painter, and the signal and current-code container it shares with the visualizer. Each adornment
 * method turns its tree node into a tree-element pointer under a read lock and passes the pointer,
 * not the node, to the adornment. The highlight methods only turn a node or tree range into a
 * document range at one layer above syntax highlighting.
 */
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.BulbMenu;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.Application.UI.Controls.BulbMenu.Items;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.DataStructures;
using JetBrains.Util.Logging;
using System;
using System.Windows;
using JetBrains.ProjectModel;
using JetBrains.Util.Media;
using JetBrains.Util.Threading;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
    internal class PredictiveAdornmentFactory
    {
        /// <summary>
        /// Reads the theme property on every call, so each adornment gets whatever theme is current
        /// when it is built.
        /// </summary>
        public ColorTheme Theme
        {
            get { return myTheme.Value; }
        }

        public ISolution Solution
        {
            get { return mySolution; }
        }

        public ClrTypeElementPainter ColorCache
        {
            get { return myColorCache; }
        }

        /// <summary>
        /// Lifetime of the owning component, handed to every saved-object action so those actions
        /// end with it.
        /// </summary>
        private readonly Lifetime myComponentLifetime;

        [NotNull] private readonly ShellLocks myShellLocks;
        [NotNull] private readonly ISolution mySolution;
        [NotNull] private readonly IEventProvider myVsDebugVisualizer;

        [NotNull]
        private readonly JetBrains.Platform.VisualStudio.SinceVs10.TextControl.MapTextControlIdsToTextViews
            myBackendFrontendMapping;

        private ITextControlManager myTextControlManager;
        [NotNull] private readonly BulbMenuComponent myBulbMenu;
        [NotNull] private readonly IProperty<ColorTheme> myTheme;
        [NotNull] private readonly IProperty<bool> myIsDarkTheme;
        [NotNull] private readonly ClrTypeElementPainter myColorCache;
        /// <summary>
        /// Logger obtained for the data-tip tree model type and shared by every tree model built in
        /// SavedObjectAdornment.
        /// </summary>
        [NotNull] private readonly ILogger myTreeModelLogger;
        /// <summary>
        /// Fired by a step-into click so the visualizer recalculates adornments in
        /// PredictiveUpdateAdornments mode.
        /// </summary>
        [NotNull] private readonly JetBrains.DataFlow.ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> myUpdateAdornmentsSignal;
        /// <summary>
        /// Shared slot holding the step-into container whose prediction is currently shown; null
        /// means none is shown.
        /// </summary>
        [NotNull] private readonly PredictiveDebuggerContainer.CurrentCodeContainer myCurrentCodeContainer;

        internal PredictiveAdornmentFactory(Lifetime componentLifetime, [NotNull] ITheming theming,
                                            [NotNull] ShellLocks shellLocks, [NotNull] ISolution solution,
                                            [NotNull] IEventProvider vsDebugVisualizer,
                                            [NotNull] JetBrains.Platform.VisualStudio.SinceVs10.TextControl.
                                                MapTextControlIdsToTextViews
                                                backendFrontendMapping, [NotNull] BulbMenuComponent bulbMenu,
                                            [NotNull] JetBrains.DataFlow.ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode>
                                                updateAdornmentsSignal,
                                                PredictiveDebuggerContainer.CurrentCodeContainer currentCodeContainer,
                                                ITextControlManager textControlManager, ClrTypeElementPainter colorCache)
        {
            myComponentLifetime = componentLifetime;
            myShellLocks = shellLocks;
            mySolution = solution;
            myVsDebugVisualizer = vsDebugVisualizer;
            myBackendFrontendMapping = backendFrontendMapping;
            myBulbMenu = bulbMenu;
            myUpdateAdornmentsSignal = updateAdornmentsSignal;
            myCurrentCodeContainer = currentCodeContainer;
            myColorCache = colorCache;
            // The live properties are stored, not their current values, so Theme follows later
            // theme switches.
            myTheme = theming.ColorThemeManager.CurrentTheme;
            myIsDarkTheme = theming.IsDarkTheme;
            myTextControlManager = textControlManager;

            myTreeModelLogger = Logger.GetLogger<PredictiveDataTipTreeModel>();
        }

        /// <summary>
        /// Accepts only IVSPredictiveEvaluation, because the adornment needs its Property; any
        /// other implementation throws rather than yielding null.
        /// </summary>
        public IAdornment EvaluationAdornment(ITreeNode treeNode, IPredictiveEvaluation evaluation)
        {
            var vsEvaluation = evaluation as IVSPredictiveEvaluation;
            if (vsEvaluation == null)
                throw new InvalidCastException("Predictive evaluation mismatch.");

            using (myShellLocks.UsingReadLock())
            {
                return new PredictivePropertyAdornment(treeNode.CreateTreeElementPointer(),
                                                       vsEvaluation.Property, Theme,
                                                       myColorCache);
            }
        }

        /// <summary>
        /// The action's factory ignores its argument and builds a new tree model from the same edge
        /// and snapshot each time it runs; the adornment gets a separate pointer to the node and
        /// the action's Action delegate.
        /// </summary>
        public IAdornment SavedObjectAdornment(ITreeNode treeNode, SavedEdge edge, DebuggerState2.Snapshot snapshot)
        {
            using (myShellLocks.UsingReadLock())
            {
                var action = new PredictiveAdornmentAction(myComponentLifetime,
                                                           treeNode.CreateTreeElementPointer(),
                                                           _ => new PredictiveDataTipTreeModel(edge, snapshot, myTreeModelLogger),
                                                           mySolution, myVsDebugVisualizer, myBackendFrontendMapping, myTextControlManager);

                return new PredictiveSavedObjectAdornment(treeNode.CreateTreeElementPointer(), snapshot, edge, 
                    myTheme.Value, action.Action, myColorCache);
            }
        }

        public IAdornment WarnAdornment(ITreeNode node, string message)
        {
            // The colour is fetched before the read lock is taken; only pointer creation and
            // construction run under it.
            var color = myColorCache.GetPredictiveDebuggerWarnColour();

            using (myShellLocks.UsingReadLock())
            {
                return new CustomAdornment(node.CreateTreeElementPointer(), message, color, Theme);
            }      
        }

        public IAdornment HaltAdornment(ITreeNode node, string message)
        {
            // Only null gets the default text; an empty message is shown as is.
            if (message == null)
                message = "The program halts here";

            var color = myColorCache.GetPredictiveDebuggerHaltColour();

            using (myShellLocks.UsingReadLock())
            {
                return new CustomAdornment(node.CreateTreeElementPointer(), message, color, Theme);
            }
        }

        /// <summary>
        /// Shows the possibly-impure label; clicking it opens a one-item bulb menu whose item runs
        /// the given action, so the expression is evaluated only on explicit request.
        /// </summary>
        public IAdornment ImpureAdornment(ITreeNode treeNode, Action action)
        {
            var color = myColorCache.GetPredictiveDebuggerWarnColour();

            using (ReadLockCookie.Create())
            {
                return new CustomAdornment(treeNode.CreateTreeElementPointer(), Strings.PossiblyImpureEvaluation_Text,
                    color, Theme, _ => myShellLocks.ReentrancyGuard.ExecuteOrQueue("PredictiveDebuggerContainer::ImpureWarn", () =>
                    {
                        // Runs through the reentrancy guard's ExecuteOrQueue, so the menu opens
                        // now when reentrancy allows and is queued under the given name otherwise.
                        var item = new BulbMenuItem(
                            new ExecutableItem(action),
                            Strings.EvaluatePossiblyMutatingExpression_Text, CommonThemedIcons.Bulb.Id,
                            RootAnchor.Instance);

                        // The popup is anchored at the mouse position, and its automation text
                        // includes the node's source text.
                        myBulbMenu.ShowBulbMenu(new[] { item }, new PopupWindowContextSource(lifetime => new MousePositionPopupWindowContext(lifetime)),
                            WindowlessControlAutomation.Create(Strings._MayInvolveAnImpureFunctionCallOrChange_Text.Format(treeNode.GetText())));
                    }));
            }
        }

        /// <summary>
        /// The label is fixed at creation: if this container is already current it reads as hide,
        /// otherwise as show. Clicking toggles the shared container and fires the update signal, so
        /// the adornments are rebuilt with the opposite label. Example: with Container null, a
        /// click sets it to this container and the rebuilt adornment offers hide; a second click
        /// sets it back to null.
        /// </summary>
        public IAdornment StepIntoAdornment(ITreeNode treeNode, IDeclaredElement element, PredictiveIntoDebuggerContainer container)
        {
            var color = myColorCache.GetPredictiveDebuggerDataTipBackground();

            var isCurrentForestVisible = myCurrentCodeContainer.Container == container;
            // The using declaration holds the lock until the method returns; the click handler
            // runs later, outside it.
            using var cookie = myShellLocks.UsingReadLock();
            var nodePtr = treeNode.CreateTreeElementPointer();
            var elementPtr = element.CreateElementPointer();
            return new CustomAdornment(nodePtr, isCurrentForestVisible ? 
                Strings.HideInsidePrediction_Text : Strings.PredictionInside_Text, color, Theme, _ =>
            {
                // Compared again at click time, since another step-into adornment may have changed
                // the container since this one was built.
                if (myCurrentCodeContainer.Container == container)
                {
                    myCurrentCodeContainer.Container = null;
                }
                else
                {
                    // The container is set inside a compilation context taken from the node's
                    // resolve context.
                    using (CompilationContextCookie.GetOrCreate(treeNode.GetResolveContext()))
                    {
                        var ctx = mySolution.GetComponent<IMainWindowPopupWindowContext>().Source;

                        myCurrentCodeContainer.Container = container;
                    }
                }
                
                // Fired after either branch, so both showing and hiding cause a recalculation.
                myUpdateAdornmentsSignal.Fire(VsDebugVisualizerComponent.CalculateAdornmentsMode.PredictiveUpdateAdornments);
            });
        }

        /// <summary>
        /// For an invocation the highlight narrows to its first child, falling back to the whole
        /// invocation if it has none; the action rides along inside a UserDataWrapper.
        /// </summary>
        public HighlightInfo ImpureHighlight(ITreeNode treeNode, Action action)
        {
            var node = treeNode;
            if (treeNode is IInvocationExpression)
            {
                var child = treeNode.FirstChild;
                if (child != null)
                    node = child;
            }

            var range = node.GetDocumentRange();
            return new HighlightInfo("MelbeTra Predictive impure function", range, AreaType.EXACT_RANGE,
                HighlighterLayer.SYNTAX + 1, new UserDataWrapper(action));
        }

        /// <summary>
        /// The condition only picks which of two highlight names is used; the range is always the
        /// whole node.
        /// </summary>
        public HighlightInfo ConditionHighlight(ITreeNode node, bool condition)
        {
            var range = node.GetDocumentRange();
            return new HighlightInfo(
                condition
                    ? "MelbeTra Predictive Debugger condition true"
                    : "MelbeTra Predictive Debugger condition false", range, AreaType.EXACT_RANGE,
                HighlighterLayer.SYNTAX + 1);
        }

        public HighlightInfo DeadcodeHighlight(TreeRange node)
        {
            var range = node.GetDocumentRange();
            return new HighlightInfo("MelbeTra Predictive Debugger dead code", range, AreaType.EXACT_RANGE,
                HighlighterLayer.SYNTAX + 1);
        }

        public HighlightInfo WarnHighlight(TreeRange range)
        {
            var docRange = range.GetDocumentRange();
            return new HighlightInfo("MelbeTra Predictive warn", docRange, AreaType.EXACT_RANGE, HighlighterLayer.SYNTAX + 1);
        }
        public HighlightInfo HaltHighlight(TreeRange range)
        {
            var docRange = range.GetDocumentRange();
            return new HighlightInfo("MelbeTra Predictive halt", docRange, AreaType.EXACT_RANGE, HighlighterLayer.SYNTAX + 1);
        }


        /// <summary>
        /// Requests each of the three colours once and discards the results; the calls are made
        /// only for their effect on the painter.
        /// </summary>
        public void InitColors()
        {
            myColorCache.GetPredictiveDebuggerDataTipBackground();
            myColorCache.GetPredictiveDebuggerWarnColour();
            myColorCache.GetPredictiveDebuggerHaltColour();
        }
    }
}
