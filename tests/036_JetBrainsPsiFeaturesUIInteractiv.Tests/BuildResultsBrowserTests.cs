/*
 * Checks when the build results tool window opens after a build finishes. The builds run as
 * ISolutionBuilder requests, and the checks read the instance of the BuildResultsBrowserDescriptor
 * window. The UIApplication class supplies shell locks to the UI components. The browser and
 * ToolWindowContents are requested before any build so that they exist while the builds run.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class BuildResultsBrowserTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    [Test]
    public void AFinishedBuildsResultsShowAsTheSettingsAsk()
    {
      using var ide = new BuilderSolution(new UIApplication());
      var app = ide.AddProject("App");
      var browser = ide.Get<BuildResultsBrowser>();
      ide.Get<ToolWindowContents>();
      var builder = ide.Get<ISolutionBuilder>();
      var window = ide.Get<ToolWindowManager>().Classes.GetItem<BuildResultsBrowserDescriptor>();

      // Build runs one request for App, adds one event of the given kind unless kind is null, and
      // finishes with the given outcome.
      void Build(BuildEventKind? kind, bool succeeded = true)
      {
        var request = builder.CreateBuildRequest(BuildSessionTarget.Build, new[] {app});
        builder.ExecuteBuildRequest(request);
        if (kind != null)
          request.AddEvent(new BuildEvent(kind.Value, "CS0168", @"C:\App\A.cs", 3, 5, 3, 9, "CS0168"), app);
        request.Finish(succeeded);
      }

      // By default a build shows its results when it has warnings or errors, or failed.
      Build(null);
      // A clean, successful build leaves the window uncreated, so Instance is null.
      Assert.That(window.Instance, Is.Null);
      Build(BuildEventKind.Warning);
      Assert.That(window.Instance.Visible.Value, Is.True);
      // The window shows the browser's pane.
      Assert.That(((BuildResultsBrowserContent) window.Instance.Content).BuildResultsBrowser, Is.SameAs(browser));
      window.Close();
      // A failed build with no events still opens the window; the ?. is there because the window
      // was closed and may not have an instance.
      Build(null, succeeded: false);
      Assert.That(window.Instance?.Visible.Value, Is.True);
      window.Close();

      // In Errors mode a warning alone no longer opens the window, while a failed build with an
      // error does.
      ide.Settings.SetValue((SolBuilderDuoViewSettings s) => s.ShowBuildResultsMode, ShowBuildResultsMode.Errors);
      Build(BuildEventKind.Warning);
      Assert.That(window.Instance, Is.Null);
      Build(BuildEventKind.Error, succeeded: false);
      Assert.That(window.Instance?.Visible.Value, Is.True);
    }

    [Test]
    public void AProjectsErrorWithoutALineShowsInTheResults()
    {
      using var ide = new BuilderSolution(new UIApplication());
      var app = ide.AddProject("App");
      ide.Get<BuildResultsBrowser>();
      ide.Get<ToolWindowContents>();
      var builder = ide.Get<ISolutionBuilder>();
      var window = ide.Get<ToolWindowManager>().Classes.GetItem<BuildResultsBrowserDescriptor>();

      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, new[] {app});
      builder.ExecuteBuildRequest(request);
      // The event has only a message, with no file or position, and is attached to the App
      // project.
      request.AddEvent(new BuildEvent(BuildEventKind.Error, "The project failed"), app);
      request.Finish(false);
      Assert.That(window.Instance?.Visible.Value, Is.True);
    }
  }
}
