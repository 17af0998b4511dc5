/*
 * Checks that ISolutionBuilderEventNavigationProvider opens a build event's file at the event's
 * position. Each test writes a source file into the solution's folder and adds it to App. It then
 * attaches events to a running request and reads the new entry in NavigationRequests. Entries
 * recorded before the call are skipped, so earlier entries in that shared list don't affect the
 * check.
 */
using System.IO;
using System.Linq;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class NavigationTests
  {
    /// <summary>The popups over the IDE's main window.</summary>
    private sealed class MainWindow : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    [Test]
    public void ABuildEventOpensItsFileAtItsLineAndColumn()
    {
      using var ide = new BuilderSolution(new MainWindow());
      var path = ide.Solution.Location.Directory.Combine("Navigated.cs");
      File.WriteAllText(path.FullPath, "class C\n{\n  void M() { int unused; }\n}\n");
      var app = ide.AddProject("App", null, "Navigated.cs");
      var builder = ide.Get<ISolutionBuilder>();
      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, new[] {app});
      builder.ExecuteBuildRequest(request);
      var warning = request.AddEvent(new BuildEvent(BuildEventKind.Warning, "The variable is never used", path.FullPath, 3, 18, 3, 24, "CS0168"), app);
      // This event has no file and no project, so Navigate returns false for it.
      var solutionEvent = request.AddEvent(new BuildEvent(BuildEventKind.Error, "The build failed"), null);
      var navigations = NavigationRequests.Requests.Count;

      var provider = ide.Get<ISolutionBuilderEventNavigationProvider>();
      Assert.That(provider.Navigate(request, solutionEvent), Is.False);
      Assert.That(provider.Navigate(request, warning), Is.True);
      // Single requires exactly one navigation recorded by the successful call.
      var navigation = NavigationRequests.Requests.Skip(navigations).Single();
      Assert.That(navigation.Key.Location, Is.EqualTo(path));
      Assert.That((navigation.Value.StartOffset, navigation.Value.EndOffset), Is.EqualTo((27, 33)));
    }

    [Test]
    public void ABuildEventPastTheFilesEndOpensTheFileAtItsEnd()
    {
      using var ide = new BuilderSolution(new MainWindow());
      var path = ide.Solution.Location.Directory.Combine("Shortened.cs");
      File.WriteAllText(path.FullPath, "class C\n{\n}");
      var app = ide.AddProject("App", null, "Shortened.cs");
      var builder = ide.Get<ISolutionBuilder>();
      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, new[] {app});
      builder.ExecuteBuildRequest(request);
      // The file was shortened after the build reported the warning.
      var warning = request.AddEvent(new BuildEvent(BuildEventKind.Warning, "The variable is never used", path.FullPath, 7, 1, 9, 1, "CS0168"), app);
      var navigations = NavigationRequests.Requests.Count;

      Assert.That(ide.Get<ISolutionBuilderEventNavigationProvider>().Navigate(request, warning), Is.True);
      var navigation = NavigationRequests.Requests.Skip(navigations).Single();
      // Both offsets are 10, where the last line "}" starts, in a text 11 characters long.
      Assert.That((navigation.Value.StartOffset, navigation.Value.EndOffset), Is.EqualTo((10, 10)));
    }
  }
}
