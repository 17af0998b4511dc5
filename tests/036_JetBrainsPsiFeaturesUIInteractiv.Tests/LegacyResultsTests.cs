/*
 * Checks the older build events browser. A BuildSession gets one warning, one error and one output
 * event that belong to no project. Its descriptor is made under the shell's reentrancy guard. The
 * error-filter and show-warnings actions then run against a context that answers with that
 * descriptor. Shown lists the kind and message of each displayed event occurrence in order.
 */
using System;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class LegacyResultsTests
  {
    [Test]
    public void TheOlderBrowserShowsABuildsErrorsAndItsWarningsWhenAsked()
    {
      using var ide = new BuilderSolution();
      var session = new BuildSession(ide.Solution.Location, ide.Solution, BuildSessionTarget.Build, new FileSystemPath[0], "Debug", "Any CPU", false, false);
      // All three events are solution-level: they go into BuildEventsNonProject with no project.
      foreach (var (kind, message) in new[] {(SolBuildEventKind.Warning, "CS0168"), (SolBuildEventKind.Error, "CS0103"), (SolBuildEventKind.Output, "Build started")})
        session.BuildEventsNonProject.Add(new SolBuildEvent(kind, new BuildEventPlainMessageHolder(message), null, DateTime.Now));
      var locks = ide.Get<IShellLocks>();
      SolBuildEventsBrowserDescriptor descriptor = null;
      // The results' panel makes its descriptor under the guard.
      locks.ReentrancyGuard.Execute("Show the build results", () => descriptor = new SolBuildEventsBrowserDescriptor(ide.Lifetime, session,
        ide.Solution, (_, __) => true, ide.Get<IPsiServices>(), ide.Settings, locks, new JetBrains.Application.UI.Progress.UITaskExecutor()));
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Results", TreeModelBrowser.TREE_MODEL_DESCRIPTOR, _ => descriptor);
      string[] Shown() => descriptor.OccurrenceSections.SelectMany(section => section.Occurrences).OfType<BuildEventOccurrence>()
        .Select(occurrence => occurrence.BuildEvent.Kind + " " + occurrence.BuildEvent.Message).ToArray();

      // A build with errors shows them alone.
      Assert.That(descriptor.ShowWarnings, Is.False);
      var errorsOnly = new CheckedActionPresentation();
      ((ICheckableAction) new SolBuildEventsFilterErrorsActions()).Update(ide.Context, errorsOnly);
      Assert.That(errorsOnly.Checked, Is.True);

      ((ICheckableAction) new SolBuildEventsShowWarningsActions()).Execute(ide.Context);
      // Turning warnings on brings back the warning and the output line; this pumps while fewer
      // than three are shown.
      JetDispatcher.Run(() => Shown().Length < 3, TimeSpan.FromSeconds(5));
      Assert.That(Shown(), Is.EqualTo(new[] {"Warning CS0168", "Error CS0103", "Output Build started"}));
      ((ICheckableAction) new SolBuildEventsShowWarningsActions()).Execute(ide.Context);
      JetDispatcher.Run(() => Shown().Length > 1, TimeSpan.FromSeconds(5));
      Assert.That(Shown(), Is.EqualTo(new[] {"Error CS0103"}));
    }
  }
}
