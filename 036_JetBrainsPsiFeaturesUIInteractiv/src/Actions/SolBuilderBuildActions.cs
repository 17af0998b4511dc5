/*
 * Maps action identifiers to build descriptors and turns each registered menu action into a build,
 * rebuild, clean, run or debug request. Each concrete subclass only passes an identifier, which
 * must be a key of the static descriptor table, plus a flag saying whether it overrides a command
 * through VsOverrideAction. Execute looks up the descriptor and, for selection variants, collects
 * target projects through GetSelection. It then hands the request to BuildRunnerComponent or calls
 * nextExecute so the next handler in the chain performs the command. Update sets visibility and
 * enablement, and defers to nextUpdate in the overridden cases where the next handler should
 * decide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Annotations;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Diagnostics;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions
{
    public abstract class SolBuilderBuildActions : IExecutableAction, INeedMainThreadToUpdateAction
    {
        /// <summary>
        /// Describes one action: Id is the lookup key, Target the build operation to start,
        /// IsSelection whether only selected projects are used, and PostBuild whether to run or
        /// debug afterwards.
        /// </summary>
        public struct ItemDesc
        {
            [NotNull]
            public readonly string Id;

            public bool IsSelection;

            public readonly RunOrDebug PostBuild;

            /// <summary>
            /// Null means nothing is built before running or debugging, as in the RunDontBuild and
            /// DebugDontBuild entries; Update never defers on debug mode for a null Target.
            /// </summary>
            public readonly IBuildSessionTarget Target;

            public ItemDesc([NotNull] string id, [CanBeNull] IBuildSessionTarget target, bool isSelection, RunOrDebug postBuild)
            {
                Id = id;
                Target = target;
                IsSelection = isSelection;
                PostBuild = postBuild;
            }

            public enum RunOrDebug
            {
                None,
                Run,
                Debug
            }
        }

        protected const string IdBuild = "SolBuilderDuo.Build";

        protected const string IdBuildSelection = "SolBuilderDuo.BuildSelection";

        protected const string IdClean = "SolBuilderDuo.Clean";

        protected const string IdCleanSelection = "SolBuilderDuo.CleanSelection";

        protected const string IdDebug = "SolBuilderDuo.Debug";

        protected const string IdDebugDontBuild = "SolBuilderDuo.DebugDontBuild";

        protected const string IdDebugSelection = "SolBuilderDuo.DebugSelection";

        protected const string IdRebuild = "SolBuilderDuo.Rebuild";

        protected const string IdRebuildSelection = "SolBuilderDuo.RebuildSelection";

        protected const string IdRun = "SolBuilderDuo.Run";

        protected const string IdRunDontBuild = "SolBuilderDuo.RunDontBuild";

        protected const string IdRuncSelection = "SolBuilderDuo.RunSelection";

        /// <summary>
        /// Public so the plain build, rebuild and clean descriptors can be reused elsewhere; the
        /// same values are also placed in ourMapDesc.
        /// </summary>
        public static readonly ItemDesc BuildActionDesc = new ItemDesc("SolBuilderDuo.Build", BuildSessionTarget.Build, false, ItemDesc.RunOrDebug.None);

        public static readonly ItemDesc RebuildActionDesc = new ItemDesc("SolBuilderDuo.Rebuild", BuildSessionTarget.Rebuild, false, ItemDesc.RunOrDebug.None);

        public static readonly ItemDesc CleanActionDesc = new ItemDesc("SolBuilderDuo.Clean", BuildSessionTarget.Clean, false, ItemDesc.RunOrDebug.None);

        /// <summary>
        /// Lookup table from action Id to descriptor. ToDictionary throws during type
        /// initialization if two entries share an Id, and an Id missing here makes Execute fail
        /// with KeyNotFoundException. For example, SolBuilderDuo.RunSelection maps to a Build
        /// target, selection only, then Run.
        /// </summary>
        private static readonly Dictionary<string, ItemDesc> ourMapDesc = new[]
        {
            BuildActionDesc,
            RebuildActionDesc,
            CleanActionDesc,
            new ItemDesc("SolBuilderDuo.Run", BuildSessionTarget.Build, false, ItemDesc.RunOrDebug.Run),
            new ItemDesc("SolBuilderDuo.Debug", BuildSessionTarget.Build, false, ItemDesc.RunOrDebug.Debug),
            new ItemDesc("SolBuilderDuo.BuildSelection", BuildSessionTarget.Build, true, ItemDesc.RunOrDebug.None),
            new ItemDesc("SolBuilderDuo.RebuildSelection", BuildSessionTarget.Rebuild, true, ItemDesc.RunOrDebug.None),
            new ItemDesc("SolBuilderDuo.CleanSelection", BuildSessionTarget.Clean, true, ItemDesc.RunOrDebug.None),
            new ItemDesc("SolBuilderDuo.RunSelection", BuildSessionTarget.Build, true, ItemDesc.RunOrDebug.Run),
            new ItemDesc("SolBuilderDuo.DebugSelection", BuildSessionTarget.Build, true, ItemDesc.RunOrDebug.Debug),
            new ItemDesc("SolBuilderDuo.RunDontBuild", null, false, ItemDesc.RunOrDebug.Run),
            new ItemDesc("SolBuilderDuo.DebugDontBuild", null, false, ItemDesc.RunOrDebug.Debug)
        }.ToDictionary((ItemDesc desc) => desc.Id);

        /// <summary>
        /// Key into ourMapDesc; several action classes may share one, e.g. the class-view build
        /// action and the BuildSelection action both use SolBuilderDuo.BuildSelection.
        /// </summary>
        private readonly string myActionId;

        /// <summary>
        /// True when the action overrides a command; Execute and Update then pass control to the
        /// next handler in several cases instead of acting themselves.
        /// </summary>
        private readonly bool myIsVsOverridden;

        /// <summary>
        /// sActionId must be a key of ourMapDesc; this is not checked here, so a wrong Id only
        /// fails later, when the table is looked up.
        /// </summary>
        protected SolBuilderBuildActions([NotNull] string sActionId, bool vsOverridden = false)
        {
            myActionId = sActionId;
            myIsVsOverridden = vsOverridden;
        }

        [NotNull]
        public static IProject[] GetSelection([NotNull] IDataContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            JetHashSet<IProjectElement> elements = (context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS) ?? EmptyArray<IProjectModelElement>.Instance).OfType<IProjectElement>().ToJetHashSet();
            // The current element may not be in the multi-selection, so it is added; the hash set
            // ignores it if it is already there.
            if (context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENT) is IProjectElement providedElement)
            {
                elements.Add(providedElement);
            }
            IProject[] selection = elements.Select((IProjectElement elem) => elem.GetProject()).Where((IProject project) => SolutionBuilderProjectUtil.IsProjectForBuilding(project)).Distinct()
                .ToArray();
            if (!selection.Any())
            {
                // The fallback needs a solution in the context; Execute calls this only after
                // checking that SOLUTION data is present.
                return ((IProjectCollection)context.Projects().Solution).GetAllProjects().Where((IProject x) => SolutionBuilderProjectUtil.IsProjectForBuilding(x)).ToArray();
            }
            return selection;
        }

        void IExecutableAction.Execute(IDataContext context, DelegateExecute nextExecute)
        {
            // Stops before the solution is loaded; the action only logs an error instead of
            // showing a message.
            if (context.GetData(ProjectModelDataConstants.SOLUTION) == null)
            {
                Logger.LogError("Please wait until solution will be loaded");
                return;
            }
            var legacyBuildRunner = context.TryGetComponent<BuildRunnerComponent>();
            var settingsManager = context.TryGetComponent<IMelbeTraBuildSettingsManager>();
            // Both components are needed even when the request goes to nextExecute, because the
            // settings manager decides which path is taken.
            if (legacyBuildRunner == null || settingsManager == null)
            {
                MessageBox.ShowError(Resources.Strings.ThereIsNoSolutionOpen_Text);
                return;
            }

            // Throws KeyNotFoundException if myActionId is not in ourMapDesc.
            ItemDesc desc = ourMapDesc[myActionId];
            // Non-selection actions pass a null selection instead of a project list.
            IProject[] selection = (desc.IsSelection ? GetSelection(context) : null);

            // With MelbeTra build turned off, an overridden action lets the next handler perform
            // the command, while a non-overridden one such as SolBuilderBuildActionsCleanRs still
            // uses the legacy runner. With MelbeTra build turned on, every action uses the legacy
            // runner.
            if (!settingsManager.MelbeTraBuildIsUsed.Value)
            {
                if (myIsVsOverridden)
                {
                    nextExecute();
                }
                else
                {
                    legacyBuildRunner.ExecuteBuildAction(desc, selection);
                }
            }
            else
            {
                legacyBuildRunner.ExecuteBuildAction(desc, selection);
            }
        }

        /// <summary>
        /// Returns whether the action is enabled; branches that return nextUpdate() let the next
        /// handler decide instead.
        /// </summary>
        bool IExecutableAction.Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            ISolution solution = context.GetData(ProjectModelDataConstants.SOLUTION);
            if (solution == null)
            {
                // Without a solution, an overridden action leaves the decision to the next
                // handler, while a non-overridden one is hidden and disabled.
                if (myIsVsOverridden)
                {
                    return nextUpdate();
                }
                presentation.Visible = false;
                return false;
            }
            presentation.Visible = true;
            var builder = solution.GetComponent<ISolutionBuilder>();
            // While the default builder is active, overridden actions defer to the next handler.
            if (builder.IsDefault() && myIsVsOverridden)
            {
                return nextUpdate();
            }
            // This is resolved before the readiness check, so a missing IDebugModeChecker fails
            // the assertion even while the builder is not ready.
            IDebugModeChecker debugModeChecker = solution.GetComponent<IDebugModeChecker>().NotNull("solution.GetComponent<IDebugModeChecker>()");
            // The action stays visible but disabled until the builder reports ready.
            if (!builder.IsReady.Value)
            {
                return false;
            }
            if (myIsVsOverridden)
            {
                ItemDesc desc = ourMapDesc[myActionId];
                // Actions that build (Target set) without running afterwards are deferred while
                // debugging, but Run variants and the no-build descriptors are not. Example: Clean
                // in debug mode returns nextUpdate(), while RunDontBuild falls through.
                if (desc.Target != null && desc.PostBuild != ItemDesc.RunOrDebug.Run && debugModeChecker.IsInDebugMode())
                {
                    return nextUpdate();
                }
                // A solution without a file path is also left to the next handler.
                if (solution.SolutionFilePath.IsEmpty)
                {
                    return nextUpdate();
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Overridden clean of the whole solution; SolBuilderBuildActionsCleanRs below uses the same
    /// descriptor without overriding, so it never forwards to nextExecute.
    /// </summary>
    [Action("SolBuilderDuo.Clean", typeof (Resources.Strings), "CleanActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoClean), Id = 526)]
    [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:885)")]
    public class SolBuilderBuildActionsClean : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsClean()
            : base("SolBuilderDuo.Clean", vsOverridden: true)
        {
        }
    }

    [Action("Clean", typeof (Resources.Strings), "CleanActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoClean), Id = 1109)]
    public class SolBuilderBuildActionsCleanRs : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsCleanRs()
            : base("SolBuilderDuo.Clean", vsOverridden: false)
        {
        }
    }

    [Action("SolBuilderDuo.BuildSelection", typeof (Resources.Strings), "BuildSelectionActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoBuildSelection), Id = 519)]
    [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:886)")]
    public class SolBuilderBuildActionsBuildSelection : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsBuildSelection()
            : base("SolBuilderDuo.BuildSelection", vsOverridden: true)
        {
        }
    }

    [Action("SolBuilderDuo.RebuildSelection", typeof (Resources.Strings), "RebuildSelectionActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoRebuildSelection), Id = 520)]
    [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:887)")]
    public class SolBuilderBuildActionsRebuildSelection : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsRebuildSelection()
            : base("SolBuilderDuo.RebuildSelection", vsOverridden: true)
        {
        }
    }

    [Action("SolBuilderDuo.CleanSelection", typeof (Resources.Strings), "CleanSelectionActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoCleanSelection), Id = 521)]
    [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:889)")]
    public class SolBuilderBuildActionsCleanSelection : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsCleanSelection()
            : base("SolBuilderDuo.CleanSelection", vsOverridden: true)
        {
        }
    }

    /// <summary>
    /// The class-view variants register separate actions but reuse the selection descriptors, so
    /// they act on the projects resolved by GetSelection.
    /// </summary>
    [Action("SolBuilderDuo.ClassViewProjectBuild", typeof (Resources.Strings), "BuildSelectionActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoBuildSelection), Id = 63321)]
    [VsOverrideAction("({5efc7975-14bc-11cf-9b2b-00aa00573819}:892)")]
    public class SolBuilderBuildActionsClassViewProjectBuild : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsClassViewProjectBuild()
            : base("SolBuilderDuo.BuildSelection", vsOverridden: true)
        {
        }
    }

    [Action("SolBuilderDuo.ClassViewProjectRebuild", typeof (Resources.Strings), "RebuildSelectionActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoRebuildSelection), Id = 74251)]
    [VsOverrideAction("({5EFC7975-14BC-11CF-9B2B-00AA00573819}:893)")]
    public class SolBuilderBuildActionsClassViewProjectRebuild : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsClassViewProjectRebuild()
            : base("SolBuilderDuo.RebuildSelection", vsOverridden: true)
        {
        }
    }

    [Action("SolBuilderDuo.ClassViewProjectClean", typeof (Resources.Strings), "CleanSelectionActionText", Icon = typeof (SolBuilderDuoThemedIcons.SolBuilderDuoCleanSelection), Id = 2995)]
    [VsOverrideAction("({5efc7975-14bc-11cf-9b2b-00aa00573819}:895)")]
    public class SolBuilderBuildActionsClassViewProjectClean : SolBuilderBuildActions
    {
        public SolBuilderBuildActionsClassViewProjectClean()
            : base("SolBuilderDuo.CleanSelection", vsOverridden: true)
        {
        }
    }
}
