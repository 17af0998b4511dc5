/*
 * Decides whether to show a one-time notification that suggests the MelbeTra build and opens the
 * build options page when it is accepted. Subscribe reads three thresholds from settings, and a
 * VsBuildTimeSource then reports the start and duration of each non-incremental build. Each
 * finished build that is long enough, in a large enough solution made mostly of C# or Visual Basic
 * projects, adds one to a local counter. Once that counter reaches the threshold, the next build
 * start creates the notification and publishes it through the returned property.
 */
using System;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.DataFlow;
using JetBrains.IDE.FeatureSuggestion;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Properties;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.Util.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.FeatureSuggestion
{
  [SolutionComponent(InstantiationEx.FileSystemThread)]
  public class MelbeTraBuildSuggester : IFeatureSuggester
  {
    [NotNull] private readonly ISettingsStore mySettingsStore;
    [NotNull] private readonly ISolutionBuilder mySolutionBuilder;
    [NotNull] private readonly IMelbeTraBuildSettingsManager myMelbeTraBuildSettingsManager;
    [NotNull] private readonly IFeatureSuggestionNotificationProvider myNotificationProvider;
    [NotNull] private readonly IncrementalRunnerApplicabilityChecker myRunnerApplicabilityChecker;
    [NotNull] private readonly IViewableProjectsCollection myProjects;
    /// <summary>
    /// Reset to false on every Subscribe and raised to true once MelbeTra build is reported as in
    /// use; it is handed to NotifyDisableMeAspect.
    /// </summary>
    [NotNull] private readonly IProperty<bool> myDisableMe;
    [NotNull] private readonly IThreading myThreading;
    [NotNull] private readonly OptionsManager myOptionsManager;

    public MelbeTraBuildSuggester(
      Lifetime lifetime,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] ISolutionBuilder solutionBuilder,
      [NotNull] IMelbeTraBuildSettingsManager melbetraBuildSettingsManager,
      [NotNull] IFeatureSuggestionNotificationProvider notificationProvider,
      [NotNull] IncrementalRunnerApplicabilityChecker runnerApplicabilityChecker,
      [NotNull] IViewableProjectsCollection projects,
      [NotNull] IThreading threading,
      [NotNull] OptionsManager optionsManager)
    {
      mySettingsStore = settingsStore;
      mySolutionBuilder = solutionBuilder;
      myMelbeTraBuildSettingsManager = melbetraBuildSettingsManager;
      myNotificationProvider = notificationProvider;
      myRunnerApplicabilityChecker = runnerApplicabilityChecker;
      myProjects = projects;
      myThreading = threading;
      myOptionsManager = optionsManager;
      myDisableMe = new Property<bool>(lifetime, "MelbeTraBuildSuggester.DisableMe", false, true);
    }

    /// <summary>
    /// A new array and new aspect objects are built on every read, so each caller gets its own
    /// NotifyDisableMeAspect bound to the shared myDisableMe.
    /// </summary>
    public IFeatureSuggestionAspect[] Aspects => 
      new IFeatureSuggestionAspect[]
      {
        new NotifyDisableMeAspect(myDisableMe),
        DisableWhenSuggestionAcceptedAspect.Instance,
        new SuggestionShowsLimitAspect(maximumShowCount: 1)
      };

    /// <summary>
    /// Every piece of state created here, including the counter, the build time source and all
    /// subscriptions, lives only as long as the given lifetime, so each subscription counts long
    /// builds from zero.
    /// </summary>
    public IProperty<IFeatureSuggestion> Subscribe(Lifetime lifetime, FeatureSuggestionMode mode)
    {
      var suggestion = new Property<IFeatureSuggestion>(
        "MelbeTraBuildSuggester.Suggestion", null, true);

      myDisableMe.SetValue(false);
      myMelbeTraBuildSettingsManager.MelbeTraBuildIsUsed.WhenTrueOnce(lifetime, () => myDisableMe.Value = true);

      var boundSettings = mySettingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      // Thresholds are read once per subscription, so a setting changed later takes effect only at
      // the next Subscribe.
      var buildTimeTreshold = MelbeTraBuildSuggesterSettings.GetBuildTimeThreshold(boundSettings);
      var minProjectsCount = MelbeTraBuildSuggesterSettings.GetMinProjectsCount(boundSettings);
      var longBuildsThreshold = MelbeTraBuildSuggesterSettings.GetLongBuildsThreshold(boundSettings);

      var buildTimeSource = new VsBuildTimeSource(lifetime, mySolutionBuilder);
      var longBuildsCounter = 0;

      buildTimeSource.BuildStarted.Advise(lifetime, () =>
      {
        if (!myRunnerApplicabilityChecker.ApplicabilityState.Value.IsApplicable)
          return;

        // In KillScreenshots mode the long-build count is skipped, so any applicable build start
        // can create the notification. With the defaults, otherwise, two qualifying builds must
        // finish first, and the third build start shows it.
        if (longBuildsCounter < longBuildsThreshold && mode != FeatureSuggestionMode.KillScreenshots)
          return;

        if (suggestion.Value != null)
          return;

        // The provider may return null, and then nothing is shown for this build.
        var notification = myNotificationProvider.TryCreate(lifetime, GoToOptions, onEnableMe: null, onHideMe: null);
        if (notification == null)
          return;

        notification.ShortDescription = Strings.MelbeTraCanSignificantlyReduceBuild_Text;
        notification.SuggestionMessage =  Strings.MelbeTraCanSignificantlyReduceBuildTime_Text;
        notification.HelpTopicId = MelbeTraBuildHelpIds.SolutionBuildConfigHelpId;
        notification.IconId = SolBuilderDuoThemedIcons.SolBuilderDuoBuild.Id;
        notification.AcceptText = Strings.Configure_Text;

        notification.Lifetime.TryOnTermination(() => suggestion.SetValue(null));

        suggestion.SetValue(notification);
      });

      // Only finished builds are counted here, while the notification is created on a build start,
      // so a qualifying build affects the decision at the next build.
      buildTimeSource.BuildTime.ForEachValue(lifetime, (_, buildTime) =>
      {
        if (MakeSenseToEnableMelbeTraBuild(buildTime, buildTimeTreshold, minProjectsCount))
          longBuildsCounter++;
      });

      return suggestion;
    }

    /// <summary>
    /// Opening the options page is queued through the reentrancy guard instead of being run inside
    /// the notification callback.
    /// </summary>
    private void GoToOptions()
    {
      myThreading.ReentrancyGuard.Queue("Go to Build options", 
        () => myOptionsManager.BeginShowOptions("SolutionBuilderGeneralOptionsPage"));
    }

    /// <summary>
    /// True only when the build took at least the threshold, the incremental runner is applicable,
    /// there are at least minProjectsCount projects, and more than half of them are C# or Visual
    /// Basic.
    /// </summary>
    private bool MakeSenseToEnableMelbeTraBuild(
      TimeSpan buildTime, TimeSpan buildTimeTreshold, int minProjectsCount)
    {
      if (buildTime < buildTimeTreshold)
        return false;

      if (!myRunnerApplicabilityChecker.ApplicabilityState.Value.IsApplicable)
        return false;

      // The view lifetime ends when this lambda returns, so View is used only to count the
      // projects it reports during the call.
      return Lifetime.Using(viewLifetime =>
      {
        var totalProjects = 0;
        var managedLanguagesProjects = 0;
        myProjects.Projects.View(viewLifetime, (__, project) =>
        {
          totalProjects++;

          var language = project.ProjectProperties.DefaultLanguage;
          if (language == ProjectLanguage.CSHARP || language == ProjectLanguage.VBASIC)
            managedLanguagesProjects++;
        });

        if (totalProjects < minProjectsCount) 
          return false;

        // For 10 projects, 5 managed gives 0.5 and returns false, while 6 gives 0.6 and returns
        // true. If there are zero projects and minProjectsCount is 0, 0/0 is NaN and the
        // comparison is false.
        var managedPercentage = (double) managedLanguagesProjects / totalProjects;
        return managedPercentage > 0.5;
      });
    }
  }
}
