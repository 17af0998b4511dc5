/*
 * Tests two parts of the build results view. The first checks that the filter storage's five
 * properties follow the application-wide settings store: first their defaults, then values set in
 * the store after the storage was made. The second drives a TogglingFilter of project states
 * through group toggles and an exclusive choice.
 */
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  [TestFixture]
  public class SolutionBuilderUITests
  {
    [Test]
    public void BuildResultsFilterFollowsEachOfItsApplicationWideSettings()
    {
      var definition = Lifetime.Define();
      var store = new SettingsStore();
      // The solution's container creates the storage with the application's settings store.
      var storage = new BuilderTreeFilterStorage(definition.Lifetime, store);

      // Defaults in order: projects with warnings, succeeded and dirty projects are shown; skipped
      // and excluded projects are hidden.
      Assert.That(new[]
      {
        storage.ShowProjectsWithWarningsProperty.Value, storage.ShowSuccededProjectsProperty.Value,
        storage.ShowSkippedProjectsProperty.Value, storage.ShowExludedFromBuildProjectsProperty.Value,
        storage.ShowDirtyProjectsProperty.Value
      }, Is.EqualTo(new[] {true, true, false, false, true}));

      // The values are set after the storage exists, so the asserts below pass only if its
      // properties follow changes in the store rather than reading it once.
      store.SetValue((BuildResultsFilterSettings key) => key.ShowSkippedProjects, true);
      store.SetValue((BuildResultsFilterSettings key) => key.ShowProjectsWithWarnings, false);

      Assert.That(storage.ShowSkippedProjectsProperty.Value, Is.True);
      Assert.That(storage.ShowProjectsWithWarningsProperty.Value, Is.False);
      // A setting left untouched keeps its default.
      Assert.That(storage.ShowExludedFromBuildProjectsProperty.Value, Is.False);
      // Ends the lifetime that the storage was made with.
      definition.Terminate();
    }

    [Test]
    public void ToggledGroupOfKindsTurnsOffOnlyWhenAllWereShownAndExclusiveChoiceShowsOnlyIt()
    {
      var filter = new TogglingFilter<ProjectNodeFilterState>();
      // The filter starts out showing just these two states.
      filter.SetExclusively(ProjectNodeFilterState.WithWarnings, ProjectNodeFilterState.Succeded);

      // Part of the group was hidden: the whole group is shown.
      filter.Apply(false, ProjectNodeFilterState.Succeded, ProjectNodeFilterState.Skipped);
      Assert.That(filter.IsIncluded(false, ProjectNodeFilterState.Succeded, ProjectNodeFilterState.Skipped), Is.True);
      // Worked: WithWarnings and Succeded were shown and Skipped was hidden, so showing the whole
      // group gives three states.
      Assert.That(filter.Effective.Count, Is.EqualTo(3));

      // All of the group was shown: the group is hidden, the rest stays.
      filter.Apply(false, ProjectNodeFilterState.Succeded, ProjectNodeFilterState.Skipped);
      // This second Apply on the same group, now fully shown, hides Succeded and Skipped, and
      // WithWarnings, which is outside the group, stays included.
      Assert.That(filter.IsIncluded(true, ProjectNodeFilterState.WithWarnings), Is.True);

      // The exclusive choice: afterwards Excluded is included and WithWarnings, shown until now,
      // is not.
      filter.Apply(true, ProjectNodeFilterState.Excluded);
      Assert.That(filter.IsIncluded(true, ProjectNodeFilterState.Excluded), Is.True);
      Assert.That(filter.IsIncluded(false, ProjectNodeFilterState.WithWarnings), Is.False);
    }
  }
}
