/*
 * Checks when MelbeTraBuildSuggester offers the incremental builder. The settings give a
 * zero-second time threshold, a minimum of three projects and a long-build threshold of one. Each
 * Build runs and finishes a whole-solution request, and each one lasts longer than the last. The
 * Host class is registered in the shell and is also each request's runner. Its notifications
 * accept with the action the suggester passes in.
 */
using System.Collections.Generic;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.IDE.FeatureSuggestion;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.FeatureSuggestion;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class FeatureSuggestionTests
  {
    /// <summary>The IDE's notifications of suggested features, and its own builder, which builds everything.</summary>
    private sealed class Host : IFeatureSuggestionNotificationProvider, ISolutionBuilderRunner
    {
      /// <summary>
      /// Only onAccept is kept; the enable and hide callbacks are dropped.
      /// </summary>
      public FeatureSuggestionNotification TryCreate(Lifetime lifetime, System.Action onAccept, System.Action onEnableMe, System.Action onHideMe) =>
        new FeatureSuggestionNotification(lifetime, onAccept);

      public bool IsIncremental => false;
      public bool IsDefault() => true;
    }

    [Test]
    public void AfterLongBuildsOfManyManagedProjectsTheIncrementalBuilderIsSuggested()
    {
      var host = new Host();
      using var ide = new BuilderSolution(host);
      ide.Settings.SetValue((MelbeTraBuildSuggesterSettings s) => s.BuildTimeThresholdInSeconds, 0);
      ide.Settings.SetValue((MelbeTraBuildSuggesterSettings s) => s.MinProjectsCount, 3);
      ide.Settings.SetValue((MelbeTraBuildSuggesterSettings s) => s.LongBuildsThreshold, 1);
      var cpp = ide.AddProject("Native", ProjectLanguage.CPP);
      ide.AddProject("App", ProjectLanguage.CSHARP);
      var pages = new List<string>();
      // Every options page the IDE is asked to show is recorded by name.
      ide.Get<OptionsManager>().PageShowRequested.Advise(ide.Lifetime, pages.Add);
      var suggestion = ide.Get<MelbeTraBuildSuggester>().Subscribe(ide.Lifetime, FeatureSuggestionMode.Default);
      var solution = ide.Solution;
      var builder = ide.Get<ISolutionBuilder>();

      var builds = 0;
      void Build()
      {
        // host is the request's runner, so its IsIncremental of false and IsDefault of true
        // describe each build.
        var request = new SolutionBuilderRequest(ide.Lifetime, solution, BuildSessionTarget.Build, null, host);
        builder.ExecuteBuildRequest(request);
        // Each build takes longer than the one before: a time equal to the last one's would not be told again.
        System.Threading.Thread.Sleep(++builds * 5);
        request.Finish(true);
      }

      // Too few projects, then too few of them in C# or VB, make no build count.
      Build();
      // There are now three projects, but two of them are C++, so only one is in C# or VB.
      ide.AddProject("Tool", ProjectLanguage.CPP);
      Build();
      Build();
      Assert.That(suggestion.Value, Is.Null);

      // App, Tool and Lib leave two projects in C# or VB. With LongBuildsThreshold at 1, the first
      // build after this leaves the suggestion empty and the second shows it.
      ide.Solution.Projects.Remove(cpp);
      ide.AddProject("Lib", ProjectLanguage.VBASIC);
      Build();
      Assert.That(suggestion.Value, Is.Null);
      Build();
      var notification = (FeatureSuggestionNotification) suggestion.Value;
      Assert.That(notification, Is.Not.Null);
      // Accepting asks for the builder's general options page and clears the suggestion.
      notification.Accept();
      Assert.That(pages, Is.EqualTo(new[] {"SolutionBuilderGeneralOptionsPage"}));
      Assert.That(suggestion.Value, Is.Null);
    }
  }
}
