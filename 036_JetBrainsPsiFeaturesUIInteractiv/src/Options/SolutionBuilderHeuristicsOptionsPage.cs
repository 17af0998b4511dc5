/*
 * Builds an options page that, when a real solution is open, shows two project checklists side by
 * side: one for projects never to build and one for projects always to build. Each list starts
 * from the id set read from its setting. It writes its current selection back to that same setting
 * whenever its view model raises SelectionChanged. The combined control is enabled only while
 * UseMsbuildSolutionBuilder equals OnlyIfSupportedBySrc. With no solution, or a solution whose
 * owner is not real, the page shows a prompt text and nothing else.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using static JetBrains.MelbeTra.Features.SolBuilderDuo.Src.SolBuilderDuoThemedIcons;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.Application.Help;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Options
{
    [OptionsPage(PID, "Heuristics", typeof(SolBuilderDuoEnableHeuristics), ParentId = SolutionBuilderOptionsPage.PID,
        HelpKeyword = HelpId.OptionsSolBuilderHeuristics, Sequence = 200,
        NameResourceType = typeof(Strings), NameResourceName = "HeuristicsOptionPageTitle")]
    public class SolutionBuilderHeuristicsOptionsPage : CustomSimpleOptionsPage
    {
        public const string PID = "SolutionBuilderHeuristicsOptionsPage";

        public SolutionBuilderHeuristicsOptionsPage([NotNull] Lifetime lifetime, [NotNull] OptionsSettingsSmartContext optionsSettingsSmartContext, ISolution solution = null) : base(lifetime, optionsSettingsSmartContext)
        {
            // The early return means no view models, handlers or bindings are created, so the page
            // holds only the prompt.
            if (solution == null || !solution.SolutionOwner.IsRealSolutionOwner)
            {
                AddText(Strings.PleaseOpenSolution_Text_Text);
                return;
            }

            // The id set decoded here becomes the view model's SelectedProjects, and the project
            // view clears and refills that same set in place before raising SelectionChanged.
            var neverBuildProjectsIdList = SolutionBuilderNextSettingsUtil.GetIdListFromSettingsValue(
                optionsSettingsSmartContext.GetValue((SolutionBuilderNextSettings s) => s.NeverBuildProjects));
            var neverBuildProjectsViewModel = new SolutionProjectsViewModel(solution, neverBuildProjectsIdList);

            neverBuildProjectsViewModel.SelectionChanged += () =>
            {
                // Selection changes that arrive after the page lifetime has ended are ignored, so
                // a closed page never writes settings.
                if (lifetime.IsTerminated)
                    return;
                // The whole current set is re-encoded each time, so the setting is replaced rather
                // than patched.
                var settingsValue =
                    SolutionBuilderNextSettingsUtil.GetSettingsValueFromIdList(neverBuildProjectsViewModel
                        .SelectedProjects);
                optionsSettingsSmartContext.SetValue((SolutionBuilderNextSettings s) => s.NeverBuildProjects,
                    settingsValue);
            };

            // Mirrors the never-build list, but reads and writes AlwaysBuildProjects with its own
            // set, so the two lists are independent.
            var alwaysBuildProjectsIdList = SolutionBuilderNextSettingsUtil.GetIdListFromSettingsValue(
                optionsSettingsSmartContext.GetValue((SolutionBuilderNextSettings s) => s.AlwaysBuildProjects));
            var alwaysBuildProjectsViewModel = new SolutionProjectsViewModel(solution, alwaysBuildProjectsIdList);

            alwaysBuildProjectsViewModel.SelectionChanged += () =>
            {
                if (lifetime.IsTerminated)
                    return;
                var settingsValue =
                    SolutionBuilderNextSettingsUtil.GetSettingsValueFromIdList(
                        alwaysBuildProjectsViewModel.SelectedProjects);
                optionsSettingsSmartContext.SetValue((SolutionBuilderNextSettings s) => s.AlwaysBuildProjects,
                    settingsValue);
            };

            var headLeft = "Projects that should NEVER be built:";
            var headRight = "Projects that should ALWAYS be built:";
            // The string headings become RichText titles; the never list is placed on the left and
            // the always list on the right.
            var twoProjectsViewModel = new TwoItemViewModel(headLeft, headRight, neverBuildProjectsViewModel, alwaysBuildProjectsViewModel);

            RegisterWord(headLeft);
            RegisterWord(headRight);
            
            // The list holds one entry; ForEach binds IsEnabled only for entries implementing
            // IOptionCanBeEnabled, to the flag value OnlyIfSupportedBySrc.
            new List<IOptionEntity> 
            {
                AddCustomOption(twoProjectsViewModel),
            }.ForEach(x =>
            {
                if (x is IOptionCanBeEnabled)
                {
                    AddBinding<SolBuilderDuoSettings, UseMsbuildSolutionBuilderFlag>(x, BindingStyle.IsEnabledProperty,
                        s => s.UseMsbuildSolutionBuilder, y => y.Equals(UseMsbuildSolutionBuilderFlag.OnlyIfSupportedBySrc));
                }
            });
        }

    }
}
