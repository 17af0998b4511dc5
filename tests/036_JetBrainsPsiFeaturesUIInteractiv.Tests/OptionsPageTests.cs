/*
 * Checks that the solution builder's heuristics options page carries its two project lists into
 * the build heuristics and back. A page is created from the container with the settings' context,
 * the test edits the never-build list on the left and the always-build list on the right, and the
 * heuristic holder is then queried. A second page, created afterwards, must start from the saved
 * lists, and emptying a list on the first page must write through as well.
 */
using JetBrains.Application.UI.Options;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Options;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class OptionsPageTests
  {
    [Test]
    public void TheHeuristicsPagesProjectsPickedAreNeverOrAlwaysBuilt()
    {
      using var ide = new BuilderSolution();
      var app = ide.AddProject("App");
      var lib = ide.AddProject("Lib");
      // The options dialog makes the page with the solution's components and its settings' context.
      ide.Container.Register(new OptionsSettingsSmartContext(ide.Settings));
      var page = (SolutionBuilderHeuristicsOptionsPage) ide.Container.Create(typeof(SolutionBuilderHeuristicsOptionsPage));
      var heuristics = ide.Get<ExceptionalProjectBuildHeuristicHolder>();

      // The page's first option is a pair of lists; the casts fix the left one as the never-build
      // list and the right one as the always-build list.
      var twoLists = (TwoItemViewModel) page.Options[0];
      var never = (SolutionProjectsViewModel) twoLists.LeftViewModel;
      var always = (SolutionProjectsViewModel) twoLists.RightViewModel;
      // The view checks the projects in its lists.
      never.SelectedProjects.Add(app.Guid);
      // Adding to SelectedProjects is followed by RaiseSelectionChanged, as the view does, and the
      // heuristics are queried only after each list has raised it.
      never.RaiseSelectionChanged();
      always.SelectedProjects.Add(lib.Guid);
      always.SelectedProjects.Add(app.Guid);
      always.RaiseSelectionChanged();
      // Worked: app is in both lists, so it reads as both never built and always built (true,
      // true), while lib is only in the always list (false, true); one list does not take a
      // project out of the other.
      Assert.That(new[] {heuristics.IsNeverBuild(app), heuristics.IsAlwaysBuild(app), heuristics.IsNeverBuild(lib), heuristics.IsAlwaysBuild(lib)},
        Is.EqualTo(new[] {true, true, false, true}));

      // Opened again, the page starts from the settings.
      var again = (SolutionBuilderHeuristicsOptionsPage) ide.Container.Create(typeof(SolutionBuilderHeuristicsOptionsPage));
      Assert.That(((SolutionProjectsViewModel) ((TwoItemViewModel) again.Options[0]).RightViewModel).SelectedProjects,
        Is.EquivalentTo(new[] {lib.Guid, app.Guid}));
      // Emptying the list and raising the change takes lib out of the always-built projects, so an
      // empty list is written through too.
      always.SelectedProjects.Clear();
      always.RaiseSelectionChanged();
      Assert.That(heuristics.IsAlwaysBuild(lib), Is.False);
    }
  }
}
